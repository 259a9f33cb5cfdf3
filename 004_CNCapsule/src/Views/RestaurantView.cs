/*
 * Shows a list of restaurants that starts collapsed as a short strip at the bottom of the screen
 * and can expand into a scrollable full list. The constructor loads data from
 * RestaurantViewPresenter and builds the layouts: background, content area with a title, and a
 * scroll view holding the list. The list starts empty and ShowView fills it one item per tick of a
 * zero-interval timer. Page count and scroll step depend on orientation and are recomputed in
 * UpdateLayout. SlideUp/BgViewAnimationFinished and SlideDown switch between the 23-unit collapsed
 * and the taller expanded content heights, moving focus and the key handler with them.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;

using NUIView = Tizen.NUI.BaseComponents.View;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using NUIKeyEvent = Tizen.NUI.BaseComponents.View.KeyEventArgs;
using DisplayOrientation = Tizen.TV.Service.CNCapsule.CommonDefine.Orientation;

namespace Tizen.TV.Service.CNCapsule
{
    internal class RestaurantView : ExpandableBaseView
    {
        private Layout parentView;
        /// <summary>
        /// Collapsed background height in units when the orientation is PORTRAIT_INVERTED;
        /// portraitBgHalfH is used for every other orientation.
        /// </summary>
        private int bgHalfH = 67;
        private int portraitBgHalfH = 76;
        private TextBox title;
        private ListVEx fullListView;
        private List<object> fullViewDataList;
        private int listHeightUnit;
        private int listHeightPixel;
        /// <summary>
        /// Height in units of one list row; scroll step, list height and page count are all
        /// multiples of it.
        /// </summary>
        private int listItemHeight = 24;
        private int itemSpace = 24;
        /// <summary>
        /// Drives the incremental filling of fullListView; it is kept in a field so Dispose can
        /// stop it.
        /// </summary>
        private Tizen.NUI.Timer addFullRestuarantDataTimer;
        /// <summary>
        /// Index of the next presenter item to add; reset to 0 each time AddFullListDataAsync
        /// starts.
        /// </summary>
        private int fullDataIndex;

        public RestaurantView(Layout parentView) : base(parentView)
        {
            Logger.Log("");
            this.parentView = parentView;
            // If the presenter has no usable data the view is marked as an error and the rest of
            // construction is skipped, so none of the layout fields are created.
            if (!RestaurantViewPresenter.Instance.InitData())
            {
                result = CommonDefine.ViewResultType.Error;
                return;
            }
            responseView = new ResponseView();
            // Passes 67 units for PORTRAIT_INVERTED and 76 otherwise, matching the heights
            // UpdateLayout and SlideDown restore.
            CreateBgView(CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED ? bgHalfH : portraitBgHalfH);


            cpName.Text = RestaurantViewPresenter.Instance.label;


            contentArea = new Layout(LayoutTypes.LINEAR);
            contentArea.UnitSizeHeight = 23;
            contentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.BY_LAYOUTPARAM;
            contentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentArea.LayoutParam.Rearrange = RearrangeRules.ALL;
            contentArea.LayoutParam.Align = Aligns.MIDDLE;
            contentArea.LayoutParam.ItemGap = 6;
            wm.AddView(bgView, contentArea);

            title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(54, 9),
                OverflowOption = TextOverflowOptions.ELLIPSE,
                PointSize = Constant.T40,
                TextWeight = "QuavilorOneUI_600",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1.0f),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = DataManager.Instance.strDomainName


            };
            wm.AddView(contentArea, title);


            contentBg = new Layout(LayoutTypes.ABSOLUTE)
            {
                UnitSize = new UnitSize(89, 23),
            };
            contentBg.LayoutParam.ItemGap = 0;
            wm.AddView(contentArea, contentBg);
            contentBase = new Layout(LayoutTypes.ABSOLUTE)
            {
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                }
            };
            AddScrollView(contentBg, contentBase, 23);
            scrollableView = scrollView;
            // Animates contentBg to 80 units during the background animation, which is when the
            // view expands.
            bgViewAnimation?.AnimateTo(contentBg, "UnitSizeHeight", 80, CommonFunctions.animationFunction);

            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                // One scroll step covers 4 rows in PORTRAIT_INVERTED and 7 rows otherwise,
                // measured in pixels.
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 4;
            }
            else
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 7;
            scrollView.scrollStep = scrollStep;

            listHeightUnit = RestaurantViewPresenter.Instance.items.Count * listItemHeight;
            listHeightPixel = RestaurantViewPresenter.Instance.items.Count * DisplayMetrics.Instance.UnitToPixel(listItemHeight);

            // Rounds up to whole pages. For example, with 10 items and 4 rows per step,
            // listHeightPixel is 10 rows and scrollStep is 4 rows, so 10/4 = 2 with a remainder,
            // giving 3 pages. No items gives 0 pages.
            pageCount = listHeightPixel / scrollStep + (listHeightPixel % scrollStep == 0 ? 0 : 1);
            contentBase.UnitSizeHeight = listHeightUnit;


            fullViewDataList = new List<object>();
            // Starts with an empty data list; rows are appended later by
            // AddFullListData_timer_Tick through AddData.
            fullListView = new ListVEx(CommonDefine.ListType.Restaurant, "P_ListV_01")
            {
                RowGap = itemSpace,
                UnitSizeHeight = listHeightUnit,
                Focusable = false,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                },
                Padding = new Extents(0, 0, 0, 0)
            };
            wm.AddView(contentBase, fullListView);
            fullListView.CreateBridge(fullViewDataList);
            fullListView.UpdateLayout();


            scrollableView = scrollView;

            bgView.UpdateLayout();
        }

        /// <summary>
        /// Reapplies every orientation-dependent size after a rotation. It updates the scroll step
        /// and page count, resizes the background, and either reapplies the expanded heights or
        /// anchors the collapsed background to the bottom of the screen. After that it relayouts
        /// and resets the list data.
        /// </summary>
        public override void UpdateLayout()
        {
            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 4;
                bgView.UnitSizeHeight = bgHalfH;
                ViewManager.Instance.SetHalfBg(bgHalfH);
            }
            else
            {
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 7;
                bgView.UnitSizeHeight = portraitBgHalfH;
                ViewManager.Instance.SetHalfBg(portraitBgHalfH);
            }
            scrollView.scrollStep = scrollStep;

            pageCount = listHeightPixel / scrollStep + (listHeightPixel % scrollStep == 0 ? 0 : 1);

            if (Expanded)
            {
                setExpanded();
                bgView.UnitPositionY = bgFullY;
            }
            else
            {
                // Keeps the bottom edge of the collapsed background on the bottom of the screen,
                // so only its height shows.
                bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - bgView.UnitSizeHeight;
            }

            OnRotate();
            contentArea.UpdateLayout();
            fullListView.ResetData();
            base.UpdateLayout();
        }

        /// <summary>
        /// Attaches the background to the parent and lays out the parent before positioning. It
        /// then places the background so its top is halfH units above the screen bottom.
        /// </summary>
        protected override void CreateBgView(int halfH)
        {
            Logger.Log("");

            AddBgLayout(halfH);
            wm.AddView(parentView, bgView);
            parentView.UpdateLayout();
            bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - halfH;

            base.CreateBgView(halfH);
        }

        /// <summary>
        /// Expanded heights are 96 units in PORTRAIT_INVERTED and 168 otherwise. scrollBase is set
        /// to the same value so the scroll viewport matches the content area.
        /// </summary>
        private void setExpanded()
        {
            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                contentArea.UnitSizeHeight = 96;
                scrollBase.UnitSizeHeight = 96;
            }
            else
            {
                contentArea.UnitSizeHeight = 168;
                scrollBase.UnitSizeHeight = 168;
            }

            contentArea.UpdateLayout();
        }

        /// <summary>
        /// Makes the scroll view focusable and focused and hooks the full-view key handler, so keys
        /// scroll the list while it is expanded. SlideDown removes the handler again.
        /// </summary>
        protected override void SlideUp(bool isUseAni = true)
        {
            Logger.Log("");

            scrollView.Focusable = true;
            FocusManager.Instance.SetCurrentFocusView(scrollView);
            bgView.KeyEvent += KeyEventHandlerForFull;

            base.SlideUp(true);
        }

        /// <summary>
        /// Expanded heights are applied only once the slide-up animation ends, not when it starts.
        /// </summary>
        protected override void BgViewAnimationFinished(object sender, EventArgs e)
        {
            Logger.Log("");

            setExpanded();
            base.BgViewAnimationFinished(sender, e);
        }

        public override void SlideDown()
        {
            Logger.Log("");
            // Ignores the request while the background animation is still running, so a collapse
            // cannot interleave with an expansion.
            if (!IsBgViewAnimationFinished())
            {
                return;
            }

            contentArea.UnitSizeHeight = 23;
            scrollBase.UnitSizeHeight = 23;

            contentArea.UpdateLayout();

            scrollView.Focusable = false;
            // Scrolls the list back to the top so it reopens at the first row.
            contentBase.PositionY = 0;
            bgView.KeyEvent -= KeyEventHandlerForFull;

            base.SlideDown();
            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                bgView.UnitSizeHeight = bgHalfH;
            }
            else
            {
                bgView.UnitSizeHeight = portraitBgHalfH;
            }
            // Recomputes the bottom anchor after restoring the orientation-specific collapsed
            // height.
            bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - bgView.UnitSizeHeight;
            FocusManager.Instance.ClearFocus();
            responseView?.SetFocus();
            parentView.UpdateLayout();
        }

        /// <summary>
        /// Adds one presenter item per tick. Each item is read as a dictionary whose "title",
        /// "text", "image" and "tag" entries become the model's name, address, image URL and
        /// price/star text. Returning true keeps the timer running; returning false after the last
        /// item stops it.
        /// </summary>
        private bool AddFullListData_timer_Tick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            if (fullDataIndex < RestaurantViewPresenter.Instance.items.Count)
            {
                var item = (Dictionary<string, string>)RestaurantViewPresenter.Instance.items[fullDataIndex++];
                RestaurantsModel data = new RestaurantsModel();
                data.name = item["title"];
                data.address = item["text"];
                data.image_url = item["image"];
                data.priceAndStar = item["tag"];

                fullListView.AddData(data);

                return true;
            }

            return false;
        }

        private void AddFullListDataAsync()
        {
            Logger.Log("");
            // A zero interval adds rows as fast as ticks arrive while still giving control back
            // between rows.
            addFullRestuarantDataTimer = new Tizen.NUI.Timer(0);
            addFullRestuarantDataTimer.Tick += AddFullListData_timer_Tick;
            fullDataIndex = 0;
            addFullRestuarantDataTimer.Start();
        }

        public override void ShowView()
        {
            SetResponse(RestaurantViewPresenter.Instance.response);
            // With fewer than two restaurants there is nothing more to show, so expanding is
            // turned off.
            if (RestaurantViewPresenter.Instance.items.Count < 2)
            {
                DisableExpand();
            }
            AddFullListDataAsync();
            base.ShowView();
        }
        public override void Dispose()
        {
            Logger.Log("");
            // Stops the timer before base disposal so no tick tries to add data to a disposed
            // list.
            if (addFullRestuarantDataTimer != null)
            {
                addFullRestuarantDataTimer.Stop();
                addFullRestuarantDataTimer.Dispose();
                addFullRestuarantDataTimer = null;
            }

            base.Dispose();
        }

        public override string GetViewType()
        {
            return "restaurant";
        }

        public override void HandleBtnFromResView(string keyPressedName)
        {
            // Expands only when the key reported by the response view is one that
            // IsExpandOnKeyPressed accepts.
            if (IsExpandOnKeyPressed(keyPressedName))
                SlideUp(true);
        }

        public override void Exit()
        {
            // Collapses the view instead of leaving it when IsExitProgram returns false.
            if (!IsExitProgram())
                SlideDown();

        }
    }
}
