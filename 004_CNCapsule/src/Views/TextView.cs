/*
 * Shows a block of text that starts collapsed at the bottom of the screen and can expand to a
 * scrollable full view. The constructor takes the label and content from TextViewPresenter and
 * places a multi-line TextBox inside a scroll view. Orientation decides the side padding, the
 * scroll step in pixels and how many lines make a page. ShowView and UpdateLayout derive the full
 * text height and page count from the label's line count. SlideUp/BgViewAnimationFinished and
 * SlideDown switch between the 36-unit collapsed height and the taller expanded heights.
 */
using System;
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
    internal class TextView : ExpandableBaseView
    {
        private Layout parentView;
        private TextBox contentLabel;

        /// <summary>
        /// Together with contentLinePadding this gives 47.6 pixels per rendered line when computing
        /// contentFullSize.
        /// </summary>
        private const int contentFontSize = 28;

        private const float contentLinePadding = 19.6f;
        private const int lineSpaceing = 0;

        private const int bgHalfH = 80;
        private int contentFullSize;
        private int onePageLineCount;

        private const int LANDSCAPE_ONE_PAGE_LINE_COUNT = 16;
        private const int PORTRAIT_ONE_PAGE_LINE_COUNT = 32;

        /// <summary>
        /// Text with this many lines or fewer fits the collapsed view, so expanding is disabled.
        /// </summary>
        private const int HALF_MAX_LINE_COUNT = 6;

        private const int CONTENT_AREA_UNIT_HEIGHT = 36;

        public TextView(Layout parentView) : base(parentView)
        {
            Logger.Log("");
            this.parentView = parentView;

            // On presenter failure the view is flagged as an error and construction stops before
            // any layout is built.
            if (!TextViewPresenter.Instance.InitData())
            {
                result = CommonDefine.ViewResultType.Error;
                return;
            }

            CreateBgView(bgHalfH);
            cpName.Text = TextViewPresenter.Instance.label;


            contentArea = new Layout(LayoutTypes.ABSOLUTE);

            contentArea.UnitSizeHeight = CONTENT_AREA_UNIT_HEIGHT;
            contentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.BY_LAYOUTPARAM;
            contentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // PORTRAIT_INVERTED uses 45-unit side padding and every other orientation 10;
            // UpdateLayout applies the same values.
            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                contentArea.LayoutParam.Padding.Left = 45;
                contentArea.LayoutParam.Padding.Right = 45;
            }
            else
            {
                contentArea.LayoutParam.Padding.Left = 10;
                contentArea.LayoutParam.Padding.Right = 10;
            }
            wm.AddView(bgView, contentArea);

            contentBg = new Layout(LayoutTypes.ABSOLUTE);
            contentBg.LayoutParam.ItemGap = 0;
            contentBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            wm.AddView(contentArea, contentBg);

            contentBase = new Layout(LayoutTypes.ABSOLUTE)
            {
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN,
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                }
            };
            AddScrollView(contentBg, contentBase, CONTENT_AREA_UNIT_HEIGHT);

            // Although created from a single-line style, the label is switched to multi-line
            // below. Its height starts at the collapsed 36 units.
            contentLabel = new TextBox("C_TextBoxSingleLine_01");
            contentLabel.Text = TextViewPresenter.Instance.content;
            contentLabel.UnitSizeHeight = CONTENT_AREA_UNIT_HEIGHT;
            contentLabel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.BY_LAYOUTPARAM;
            contentLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentLabel.MultiLine = true;
            contentLabel.PointSize = contentFontSize;
            contentLabel.TextWeight = "QuavilorOneUI_400";
            contentLabel.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            contentLabel.LineGap = lineSpaceing;
            contentLabel.VerticalAlign = VerticalAlignment.Top;
            contentLabel.HorizontalAlign = HorizontalAlignment.Begin;
            wm.AddView(contentBase, contentLabel);

            scrollableView = scrollView;

            bgViewAnimation.AnimateTo(contentBg, "UnitSizeHeight", 72, CommonFunctions.animationFunction);

            // PORTRAIT_INVERTED pairs a 714-pixel scroll step with LANDSCAPE_ONE_PAGE_LINE_COUNT
            // (16 lines). Other orientations use 1475 pixels with PORTRAIT_ONE_PAGE_LINE_COUNT (32
            // lines).
            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                scrollStep = 714;
                onePageLineCount = LANDSCAPE_ONE_PAGE_LINE_COUNT;
            }
            else
            {
                scrollStep = 1475;
                onePageLineCount = PORTRAIT_ONE_PAGE_LINE_COUNT;
            }

            scrollView.scrollStep = scrollStep;

            responseView = new ResponseView();

            bgView.UpdateLayout();
        }

        /// <summary>
        /// Reapplies padding, lines per page and scroll step for the current orientation, then
        /// positions the background for the expanded or collapsed state. The text size and page
        /// count are recomputed only after the layout passes, so LineCount is read with the new
        /// padding applied.
        /// </summary>
        public override void UpdateLayout()
        {
            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                contentArea.LayoutParam.Padding.Left = 45;
                contentArea.LayoutParam.Padding.Right = 45;
                onePageLineCount = LANDSCAPE_ONE_PAGE_LINE_COUNT;
                scrollStep = 714;
            }
            else
            {
                contentArea.LayoutParam.Padding.Left = 10;
                contentArea.LayoutParam.Padding.Right = 10;
                onePageLineCount = PORTRAIT_ONE_PAGE_LINE_COUNT;
                scrollStep = 1475;
            }
            scrollView.scrollStep = scrollStep;

            if (Expanded)
            {
                setExpand();
                bgView.UnitPositionY = bgFullY;
            }
            else
            {
                bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - bgView.UnitSizeHeight;
            }

            contentArea.UpdateLayout();

            base.UpdateLayout();

            // For example, 20 lines give (28 + 19.6) × 20 = 952 pixels. With 16 lines per page, 20
            // lines give 20/16 = 1 plus 1 for the remainder, so 2 pages.
            contentFullSize = (int)((contentFontSize + contentLinePadding) * contentLabel.LineCount);
            pageCount = contentLabel.LineCount / onePageLineCount + (contentLabel.LineCount % onePageLineCount == 0 ? 0 : 1);
            contentLabel.SizeHeight = contentFullSize;

            OnRotate();
        }


        /// <summary>
        /// Unlike RestaurantView, the base CreateBgView runs before the background is moved so its
        /// top sits halfH units above the screen bottom.
        /// </summary>
        protected override void CreateBgView(int halfH)
        {
            AddBgLayout(halfH);
            wm.AddView(parentView, bgView);
            parentView.UpdateLayout();
            base.CreateBgView(halfH);
            bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - halfH;
        }

        /// <summary>
        /// Grows the label to the full text height so the scroll view can move across all of it.
        /// The viewport is 96 units in PORTRAIT_INVERTED and 193 otherwise.
        /// </summary>
        private void setExpand()
        {
            contentLabel.SizeHeight = contentFullSize;
            if (CommonDefine.UI.ORIENTATION == DisplayOrientation.PORTRAIT_INVERTED)
            {
                contentArea.UnitSizeHeight = 96;
                scrollBase.UnitSizeHeight = 96;
            }
            else
            {
                contentArea.UnitSizeHeight = 193;
                scrollBase.UnitSizeHeight = 193;
            }

            contentArea.UpdateLayout();
        }

        protected override void SlideUp(bool isUseAni = true)
        {
            Logger.Log("");

            // Scroll focus and the full-view key handler are installed only when the text spans
            // more than one page; otherwise the view expands without taking key input.
            if (pageCount > 1)
            {
                scrollView.Focusable = true;
                FocusManager.Instance.SetCurrentFocusView(scrollView);
                bgView.KeyEvent += KeyEventHandlerForFull;
            }

            base.SlideUp(true);
        }

        protected override void BgViewAnimationFinished(object sender, EventArgs e)
        {
            setExpand();
            base.BgViewAnimationFinished(sender, e);
        }

        public override void SlideDown()
        {
            Logger.Log("");
            // Returns while the background animation is unfinished, so collapse never overlaps the
            // expand animation.
            if (!IsBgViewAnimationFinished())
            {
                return;
            }

            // Label, content area and scroll viewport all go back to 36 units, and the scroll
            // offset returns to the top.
            contentArea.UnitSizeHeight = CONTENT_AREA_UNIT_HEIGHT;
            contentLabel.UnitSizeHeight = CONTENT_AREA_UNIT_HEIGHT;
            scrollBase.UnitSizeHeight = CONTENT_AREA_UNIT_HEIGHT;
            contentArea.UpdateLayout();
            contentBase.PositionY = 0;

            scrollView.Focusable = false;
            bgView.KeyEvent -= KeyEventHandlerForFull;

            base.SlideDown();
            FocusManager.Instance.ClearFocus();
            responseView?.SetFocus();
            bgView.UpdateLayout();
        }

        public override void ShowView()
        {
            Logger.Log("");
            // Computed here as well as in UpdateLayout so SlideUp has a page count before any
            // relayout has happened.
            contentFullSize = (int)((contentFontSize + contentLinePadding) * contentLabel.LineCount);
            pageCount = contentLabel.LineCount / onePageLineCount + (contentLabel.LineCount % onePageLineCount == 0 ? 0 : 1);

            SetResponse(TextViewPresenter.Instance.response);
            // Six lines or fewer show in full while collapsed, so expansion is disabled.
            if (contentLabel.LineCount <= HALF_MAX_LINE_COUNT)
            {
                DisableExpand();
            }
            base.ShowView();
        }

        public override string GetViewType()
        {
            return "text";
        }

        public override void HandleBtnFromResView(string keyPressedName)
        {
            // Expands only for keys that IsExpandOnKeyPressed accepts.
            if(IsExpandOnKeyPressed(keyPressedName))
                SlideUp(true);
        }

        public override void Exit()
        {
            // Collapses instead of exiting when IsExitProgram returns false.
            if (!IsExitProgram())
                SlideDown();
        }
    }
}
