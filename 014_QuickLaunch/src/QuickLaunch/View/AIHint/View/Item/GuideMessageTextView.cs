/*
 * Makes a fixed-width, right-aligned, non-focusable panel that shows one centered line of bold
 * guide text over a background image. The text box's measured width decides the panel width:
 * CreateUI lays out the text first, then sets the panel slightly wider and adds the box.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.View;
using QuickLaunch.System;

namespace QuickLaunch.View.AIHint.View.Item
{
    class GuideMessageTextView : Layout
    {
        private TextBox text;

        public GuideMessageTextView()
        {
            UnitSize = new UnitSize(0, ViewConstants.GuideMessgeLayoutHeight);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.Align = Aligns.Right;
            Focusable = false;
            CreateUI();
            UpdateLayout();
        }

        private void CreateUI()
        {
            BackgroundImage = ResourceUtil.GetResourcePathOnlyPng("quicklaunch_voice_shadow.9");
            TextBox guideMessage = new TextBox("C_TextBoxSingleLine_01");
            ((FluxView)guideMessage).UnitSize = new UnitSize(0, ViewConstants.GuideMessgeLayoutHeight - 2);
            guideMessage.HorizontalAlign = HorizontalAlignment.Center;
            guideMessage.VerticalAlign = VerticalAlignment.Center;
            guideMessage.OverflowOption = 3;
            guideMessage.PointSize = Constant.T20;
            guideMessage.TextWeight = "QuavilorOneUI_700";
            guideMessage.Text = "Try Saying...";
            text = guideMessage;

            text.ThemeColor["TextColor"].ColorChip = "CC_Basic170";

            text.UpdateLayout();

            // UpdateLayout above must run first so the box's width is measured; the extra 2 units
            // match the 2 taken off the height.
            UnitSizeWidth = ((FluxView)text).UnitSizeWidth + 2;

            Add(text);
        }
    }
}
