/*
 * Life-index weather view that toggles between a half and a full height. The constructor loads
 * life index data through the presenter and returns early on failure codes. Otherwise it builds
 * bgView via CreateBgView, then a clipped horizontal contentArea holding layout1 (location and
 * date) and layout2 (one FluxLifeIndexItemView per LifeIndex entry). Heights depend on orientation
 * and Expanded: landscape is 46 half and 62 full, and portrait is 48 half and 124 full. In
 * portrait, layout1 is also 54×12 when half and 54×46 when full. SlideUp, SlideDown and
 * UpdateLayout each reapply these values. An "Up" key expands the view, and Exit collapses it
 * unless IsExitProgram is true.
 */
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ViewManager = Tizen.TV.Service.CNCapsule.ViewManager;

namespace Tizen.TV.Service.CNCapsule
{
    using Log = Tizen.TV.Service.CNCapsule.Logger;
    class WeatherIndexView : ExpandableBaseView
    {
        Layout parentView;
        /// <summary>
        /// layout1 is 54×46 in landscape and in expanded portrait, and the 54×12 size is used only
        /// for collapsed portrait. The 54-wide text boxes fill layout1's width.
        /// </summary>
        private static readonly UnitSize LAYOUT_1_UNITSIZE = new UnitSize(54, 46);
        private static readonly UnitSize LAYOUT_1_HALF_PORTRAIT_UNITSIZE = new UnitSize(54, 12);
        private static readonly UnitSize LOCATION_TEXT_UNITSIZE = new UnitSize(54, 7);
        private static readonly UnitSize DATE_TEXT_UNITSIZE = new UnitSize(54, 5);
        private static readonly UnitSize LAYOUT_2_UNITSIZE = new UnitSize(106, 46);
        Layout layout1;
        TextBox locationText;
        TextBox dateText;
        Layout layout2;
        FluxLifeIndexItemView[] lifeIndexItemView;

        /// <summary>
        /// Passed to CreateBgView as the half height. The content area heights below are separate
        /// values.
        /// </summary>
        private const int BG_VIEW_HEIGHT = 92;
        private const int CONTENT_AREA_HALF_HEIGHT = 46;
        private const int CONTENT_AREA_HALF_PORTRAIT_HEIGHT = 48;
        private const int CONTENT_AREA_FULL_HEIGHT = 62;
        private const int CONTENT_AREA_ITEM_GAP = 6;
        private const int CONTENT_AREA_LEFT_PADDING = 37;
        private const int CONTENT_AREA_LEFT_PADDING_PORTRAIT = 14;

        public WeatherIndexView(Layout parentView) : base(parentView)
        {
            Log.Log();
            // Checked before anything is built. On a failure code the constructor returns with
            // result set and every widget left null.
            WeatherViewPresenter.ResultType parsingResult = WeatherViewPresenter.Instance.GetLifeIndexData();

            if (parsingResult == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
            {
                this.result = CommonDefine.ViewResultType.Invalid_Location;
                return;
            }

            if (parsingResult == WeatherViewPresenter.ResultType.FAILED)
            {
                this.result = CommonDefine.ViewResultType.Error;
                return;
            }

            this.parentView = parentView;
            this.responseView = new ResponseView();

            // bgFullY becomes bgView's unit Y when the view is expanded during UpdateLayout. The
            // provider name's right padding is set to match the content's 37-unit left padding.
            // Both are assigned before CreateBgView runs.
            bgFullY = 1;
            cpInfoRightPad = CONTENT_AREA_LEFT_PADDING;
            CreateBgView(BG_VIEW_HEIGHT); // default
            // cpName is only written after CreateBgView, since it is not created in this class.
            cpName.Text = Strings.CP_NAME_CHINA_WEATHER;

            //contents area
            contentArea = new Layout(LayoutTypes.HorizontalLayout);
            // Clipping to the bounding box hides any part of layout2 that exceeds contentArea's
            // assigned height, as in the half view.
            contentArea.ClippingMode = ClippingModeType.ClipToBoundingBox;
	        contentArea.UnitSizeHeight = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? CONTENT_AREA_HALF_HEIGHT : CONTENT_AREA_HALF_PORTRAIT_HEIGHT;  // default weather index height = 46
            contentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            contentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseAssignedSize;
            // No automatic rearranging: layout1 and layout2 sit side by side with a 6-unit gap
            // after the left padding (37 landscape, 14 portrait).
            contentArea.LayoutParam.Rearrange = RearrangeRules.None;
            contentArea.LayoutParam.ItemGap = CONTENT_AREA_ITEM_GAP;
            contentArea.LayoutParam.Padding.Left = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? CONTENT_AREA_LEFT_PADDING : CONTENT_AREA_LEFT_PADDING_PORTRAIT;
            wm.AddView(bgView, contentArea);

            //contents area - layout 1
            layout1 = new Layout(LayoutTypes.VerticalLayout) { UnitSize = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? LAYOUT_1_UNITSIZE : LAYOUT_1_HALF_PORTRAIT_UNITSIZE };
            layout1.LayoutParam.ItemGap = 0;
            layout1.LayoutParam.Align = Aligns.Left;
            wm.AddView(contentArea, layout1);

            //contents area - layout 1 - locationText
            locationText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = LOCATION_TEXT_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T36,
                TextWeight = "QuavilorOneUI_600",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = WeatherViewPresenter.Instance.strLocation
            };
            wm.AddView(layout1, locationText);

            //contents area - layout 1 - dateText
            dateText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = DATE_TEXT_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = WeatherViewPresenter.Instance.strDate + "/" + WeatherViewPresenter.Instance.strWeekDay
            };
            wm.AddView(layout1, dateText);

            //contents area - layout 2
            layout2 = new Layout(LayoutTypes.HorizontalLayout) { UnitSize = LAYOUT_2_UNITSIZE };
            layout2.LayoutParam.ItemGap = 2;
            layout2.LayoutParam.Align = Aligns.CenterHorizontal;
            layout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout2.LayoutParam.Rearrange = RearrangeRules.None;
            wm.AddView(contentArea, layout2);

            //set data of weatherIndex item
            RenderLifeIndexItem();

            this.isScrollable = false;
            bgView.UpdateLayout();

            // Set WeatherIndex half view
            contentArea.UnitSizeHeight = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? CONTENT_AREA_HALF_HEIGHT : CONTENT_AREA_HALF_PORTRAIT_HEIGHT;
            contentArea.UpdateLayout();
        }

        /// <summary>
        /// AddBgLayout(halfH) runs first so bgView exists before it is attached. The parent is
        /// aligned to the bottom so the background rises from the screen's lower edge, and the base
        /// step runs only after attachment and layout.
        /// </summary>
        protected override void CreateBgView(int halfH)
        {
            Log.Log();
            AddBgLayout(halfH);
            parentView.LayoutParam.Align = Aligns.Bottom;
            wm.AddView(parentView, bgView);
            parentView.UpdateLayout();

            base.CreateBgView(halfH);
        }

        /// <summary>
        /// A null LifeIndex adds nothing, and an empty one yields a zero-length array. Each call
        /// makes a new array and adds new items to layout2 without removing any earlier ones.
        /// </summary>
        public void RenderLifeIndexItem()
        {
            Log.Log();
            ArrayList lifeIndex = WeatherViewPresenter.Instance.LifeIndex;

            if (lifeIndex != null)
            {
                lifeIndexItemView = new FluxLifeIndexItemView[lifeIndex.Count];

                int itemCount = 0;
                foreach (Dictionary<string, string> item in lifeIndex)
                {
                    // The item is created before the try, so it is still added to layout2 when
                    // SetCustomResource throws. For example, an entry missing "dot_icon" is logged
                    // and shown without resources.
                    lifeIndexItemView[itemCount] = new FluxLifeIndexItemView();

                    try
                    {
                        lifeIndexItemView[itemCount].SetCustomResource(item["icon"], item["name"], item["value"], item["dot_icon"]);
                    }
                    catch (global::System.Exception e)
                    {
                        Log.Log(e.ToString());
                    }
                    wm.AddView(layout2, lifeIndexItemView[itemCount]);
                    itemCount++;
                }
            }
        }

        override protected void SlideUp(bool isUseAni = true)
        {
            Log.Log();
            base.SlideUp();
            // Full height is 62 in landscape and 124 in portrait. Only portrait needs layout1
            // grown back to 54×46, since landscape already uses that size.
            contentArea.UnitSizeHeight = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? CONTENT_AREA_FULL_HEIGHT : 124;
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait)
            {
                layout1.UnitSize = LAYOUT_1_UNITSIZE;
            }
            contentArea.UpdateLayout();
            // The full-view event is sent on every expand.
            KPILogger.Instance.SendViewEntryAsync("weather_index_full_view", DataManager.Instance.strKPISessionId);
        }

        public override void SlideDown()
        {
            Log.Log();
            // Ignored while the background animation is still running, so no height change and no
            // half-view event happen.
            if (!IsBgViewAnimationFinished())
                return;
            base.SlideDown();

            // Set WeatherIndex half view
            contentArea.UnitSizeHeight = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? CONTENT_AREA_HALF_HEIGHT : CONTENT_AREA_HALF_PORTRAIT_HEIGHT;
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait)
            {
                // Portrait shrinks layout1 to 54×12 to fit the 48-unit half height. Landscape
                // keeps 54×46 inside a height of 46.
                layout1.UnitSize = LAYOUT_1_HALF_PORTRAIT_UNITSIZE;
            }
            contentArea.UpdateLayout();
            KPILogger.Instance.SendViewEntryAsync("weather_index_half_view", DataManager.Instance.strKPISessionId);
        }

        /// <summary>
        /// Rotation handler. For example, turning to portrait while collapsed gives layout1 54×12,
        /// left padding 14 and height 48. The expanded branches leave layout1 unchanged, and in
        /// both orientations it is already 54×46 after SlideUp.
        /// </summary>
        public override void UpdateLayout()
        {
            Log.Log();
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
            {
                if (this.Expanded)
                {
                    // Keeps the expanded background at bgFullY.
                    bgView.UnitPositionY = bgFullY;
                    // Update WeatherIndex full view
                    contentArea.LayoutParam.Padding.Left = CONTENT_AREA_LEFT_PADDING;
                    contentArea.UnitSizeHeight = CONTENT_AREA_FULL_HEIGHT;
                    contentArea.UpdateLayout();
                }
                else
                {
                    // Update WeatherIndex half view
                    layout1.UnitSize = LAYOUT_1_UNITSIZE;
                    contentArea.LayoutParam.Padding.Left = CONTENT_AREA_LEFT_PADDING;
                    contentArea.UnitSizeHeight = CONTENT_AREA_HALF_HEIGHT;
                    contentArea.UpdateLayout();
                }
            }
            else
            {
                if (this.Expanded)
                {
                    bgView.UnitPositionY = bgFullY;
                    // Update WeatherIndex full view
                    contentArea.LayoutParam.Padding.Left = CONTENT_AREA_LEFT_PADDING_PORTRAIT;
                    contentArea.UnitSizeHeight = 124;
                    contentArea.UpdateLayout();
                }
                else
                {
                    // Update WeatherIndex half view
                    layout1.UnitSize = LAYOUT_1_HALF_PORTRAIT_UNITSIZE;
                    contentArea.LayoutParam.Padding.Left = CONTENT_AREA_LEFT_PADDING_PORTRAIT;
                    contentArea.UnitSizeHeight = CONTENT_AREA_HALF_PORTRAIT_HEIGHT;
                    contentArea.UpdateLayout();
                }
            }
            // Runs after contentArea is resized and before the base layout pass.
            OnRotate();
            base.UpdateLayout();
        }

        public override void ShowView()
        {
            SetResponse(WeatherViewPresenter.Instance.response);
            base.ShowView();
            // Sends the half-view event because the view is shown collapsed.
            KPILogger.Instance.SendViewEntryAsync("weather_index_half_view", DataManager.Instance.strKPISessionId);
        }

        public override string GetViewType()
        {
            return "weather_index";
        }

        public override void HandleBtnFromResView(string keyPressedName)
        {
            // Only "Up" while collapsed expands the view. Every other key, or "Up" when already
            // expanded, does nothing here.
            if (keyPressedName == "Up" && !this.Expanded)
                SlideUp(true);
        }

        public override void Exit()
        {
            // When IsExitProgram is false the view only collapses, and SlideDown itself does
            // nothing while the background is animating.
            if (!IsExitProgram())
            {
                SlideDown();
            }
        }
    }
}
