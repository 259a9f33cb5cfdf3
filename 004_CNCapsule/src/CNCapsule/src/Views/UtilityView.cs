/*
 * Builds a bottom-anchored capsule panel that shows a text card: an icon and a one-line title
 * above a thin divider, then a multi-line content label, all filled from the shared
 * TextViewPresenter instance. The constructor loads presenter data first and stops with an error
 * result if that fails. Otherwise it builds the background through the overridden CreateBgView and
 * nests contentArea, contentBg, the title row, the divider and contentBase in that order, then
 * turns expansion and scrolling off and attaches a ResponseView. Labels start empty and get their
 * text only in ShowView, after the base show runs. UpdateLayout reapplies the
 * orientation-dependent side padding before asking the parent and base to lay out again.
 */
using System.ComponentModel;
using Tizen.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    internal class UtilityView : ExpandableBaseView
    {
        private FLUX.Component.Layout parentView;
        /// <summary>
        /// Height in units handed to CreateBgView, which passes it to ViewManager.InitHalfBg and
        /// also uses it as bgView's UnitSizeHeight.
        /// </summary>
        private const int bgHalfH = 78;
        private FLUX.Component.Layout titleArea;
        private FLUX.Component.Layout titleIcon;
        private FLUX.Component.TextBox titleLabel;
        private FLUX.Component.Layout titleLineArea;
        private FLUX.Component.Layout titleLine;
        private FLUX.Component.TextBox contentLabel;

        public UtilityView(FLUX.Component.Layout parentView) : base(parentView)
        {
            Logger.Log();
            this.parentView = parentView;

            // initialize the data
            if (!TextViewPresenter.Instance.InitData())
            {
                // Returning here skips every layout step below, so no background or child views
                // exist when result is Error.
                result = CommonDefine.ViewResultType.Error;
                return;
            }

            // Assigned before CreateBgView, so the value is already set when that method makes its
            // base.CreateBgView call.
            cpInfoRightPad = 31;
            CreateBgView(bgHalfH);

            cpName.Text = TextViewPresenter.Instance.label;

            contentArea = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Absolute);
            contentArea.UnitSizeHeight = 31;
            contentArea.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Free;
            contentArea.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            // The same landscape and portrait padding values (31 and 10) are applied again in
            // UpdateLayout, so a change here must be made there too.
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
            {
                contentArea.LayoutParam.Padding.Left = 31;
                contentArea.LayoutParam.Padding.Right = 31;
            }
            else
            {
                contentArea.LayoutParam.Padding.Left = 10;
                contentArea.LayoutParam.Padding.Right = 10;
            }
            this.bgView.Add(contentArea);

            contentBg = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Absolute);
            // Light grey at 10% alpha, which gives the card a faint tint over the background.
            contentBg.BackgroundColor = new Color(0.85f, 0.85f, 0.85f, 0.1f);
            contentBg.LayoutParam.Padding.Left = 5;
            contentBg.LayoutParam.Padding.Right = 5;
            contentBg.LayoutParam.Padding.Bottom = 4;
            contentBg.LayoutParam.ItemGap = 0;
            contentBg.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            contentBg.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            contentArea.Add(contentBg);

            // title layout
            titleArea = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Linear);
            // Horizontal rearrange puts the 6x6 icon and the title side by side, and the title's
            // Expand width policy lets it take the rest of the row.
            titleArea.UnitSizeHeight = 10;
            titleArea.LayoutParam.ItemGap = 0;
            titleArea.LayoutParam.Align = FLUX.Component.Aligns.Middle;
            titleArea.LayoutParam.Rearrange = FLUX.Component.RearrangeRules.Horizontal;
            titleArea.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Free;
            titleArea.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            contentBg.Add(titleArea);

            // title icon
            titleIcon = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Absolute);
            titleIcon.UnitSize = new FLUX.UnitSize(6, 6);
            titleIcon.BackgroundImage = TextViewPresenter.Instance.titleIconUrl;
            titleIcon.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.ShrinkToFit;
            titleIcon.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.ShrinkToFit;
            titleArea.Add(titleIcon);

            // title label
            titleLabel = new FLUX.Component.TextBox("C_TextBoxSingleLine_01");
            // Left empty on purpose; ShowView sets the presenter's title.
            titleLabel.Text = "";
            titleLabel.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Expand;
            titleLabel.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            titleLabel.MultiLine = false;
            titleLabel.PointSize = FLUX.Component.Constant.T32;
            titleLabel.TextColor = new Color(1.0f, 1.0f, 1.0f, 0.7f);
            titleLabel.VerticalAlign = VerticalAlignment.Center;
            titleLabel.HorizontalAlign = HorizontalAlignment.Begin;
            titleArea.Add(titleLabel);

            titleLineArea = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Absolute);
            // Uses SizeHeight rather than UnitSizeHeight, so the divider strip stays one unit of
            // plain size tall. The titleLine inside it fits its size.
            titleLineArea.SizeHeight = 1;
            titleLineArea.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.ShrinkToFit;
            titleLineArea.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            titleLineArea.LayoutParam.Padding.Right = 3;
            titleLineArea.LayoutParam.Align = FLUX.Component.Aligns.Middle;
            contentBg.Add(titleLineArea);

            // title line
            titleLine = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Absolute);
            titleLine.BackgroundColor = new Color(0.85f, 0.85f, 0.85f, 0.2f);
            titleLine.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            titleLine.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            titleLineArea.Add(titleLine);

            contentBase = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Absolute);
            // Fixed area of 16 units with 3 units of top padding, which leaves room for the
            // 13-unit content label.
            contentBase.UnitSizeHeight = 16;
            contentBase.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Free;
            contentBase.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            contentBase.LayoutParam.Padding.Top = 3;
            contentBg.Add(contentBase);

            contentLabel = new FLUX.Component.TextBox("C_TextBoxSingleLine_01");
            contentLabel.Text = "";
            contentLabel.UnitSizeHeight = 13;
            contentLabel.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Free;
            contentLabel.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            // Multi-line is turned on even though the style name says single line. ShowView relies
            // on the LineCount that this produces.
            contentLabel.MultiLine = true;
            contentLabel.PointSize = FLUX.Component.Constant.T36;
            contentLabel.LineGap = 0;
            contentLabel.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            contentLabel.VerticalAlign = VerticalAlignment.Center;
            // Starts centred, and ShowView switches it to Begin when the content wraps to more
            // than one line.
            contentLabel.HorizontalAlign = HorizontalAlignment.Center;
            contentBase.Add(contentLabel);

            // Expansion and scrolling are both switched off, so the panel keeps its fixed height.
            DisableExpand();

            isScrollable = false;

            responseView = new ResponseView();

            // Run once, after every child is added, so sizes come from the finished tree.
            bgView.UpdateLayout();
        }

        protected override void CreateBgView(int halfH)
        {
            // The half background is set up with the same height before bgView is created and
            // added.
            ViewManager.Instance.InitHalfBg(halfH);
            // add background
            bgView = new FLUX.Component.Layout(FLUX.Component.LayoutTypes.Absolute)
            {
                UnitSizeHeight = halfH
            };
            bgView.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.Fit;
            bgView.LayoutParam.HeightResizePolicy = FLUX.Component.ResizePolicyTypes.Free;
            bgView.LayoutParam.Align = FLUX.Component.Aligns.Bottom;
            bgView.LayoutParam.ItemGap = 0;
            // Bottom padding keeps RESPONSE_AREA_HEIGHT_UNIT free below the content for the
            // response area.
            bgView.LayoutParam.Padding.Bottom = CommonDefine.UI.RESPONSE_AREA_HEIGHT_UNIT;
            this.parentView.Add(bgView);
            this.parentView.UpdateLayout();  // bgView size might be changed
            // Called last, once bgView is attached to parentView and laid out.
            base.CreateBgView(halfH);
        }

        public override void UpdateLayout()
        {
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
            {
                contentArea.LayoutParam.Padding.Left = 31;
                contentArea.LayoutParam.Padding.Right = 31;
            }
            else
            {
                contentArea.LayoutParam.Padding.Left = 10;
                contentArea.LayoutParam.Padding.Right = 10;
            }

            // Padding is set first, then OnRotate runs, then the parent and base layouts run, so
            // the layouts use the new padding.
            this.OnRotate();
            this.parentView.UpdateLayout();
            base.UpdateLayout();
        }

        public override void ShowView()
        {
            Logger.Log();
            base.ShowView();

            // Text is set after base.ShowView, using the presenter values loaded when the view was
            // built.
            titleLabel.Text = TextViewPresenter.Instance.title;
            contentLabel.Text = TextViewPresenter.Instance.content;
            // LineCount is read right after the text is set. For example, content that wraps to
            // two lines becomes left-aligned, while a single line stays centred.
            if (contentLabel.LineCount > 1)
            {
                contentLabel.HorizontalAlign = HorizontalAlignment.Begin;
            }
            // Passes the presenter's response on to the response area.
            SetResponse(TextViewPresenter.Instance.response);
        }

        public override string GetViewType()
        {
            // Fixed tag that identifies this view type to callers.
            return "utility";
        }
    }
}
