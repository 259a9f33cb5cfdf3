/*
 * Builds a full-width row, aligned right, that holds one focusable up-arrow icon button. When the
 * button gains focus it speaks a voice-guide string made of the move-to-top text and the button
 * label. The button field is public so owners can reach it, and explicit disposal unparents and
 * disposes it before the base.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    class GotoTop : Layout
    {
        public ButtonBasicIcon gotoTopIcon;

        public GotoTop() : base(LayoutTypes.Horizontal)
        {
            SearchLogger.Log("---start---");

            Name = "goToTopBgLayout";
            UnitSizeHeight = CommonDefine.RESULT_VIEW_GOTO_TOP_LAYOUT_UNIT_H;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.Align = Aligns.Right;

            gotoTopIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            gotoTopIcon.Name = "gotoTopIcon";
            gotoTopIcon.Focusable = true;

            gotoTopIcon.IconResourceURL = ResourceManager.ICON_PARTIAL_VIEW_ARROW_UP;
            gotoTopIcon.UnitSizeHeight = CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H;
            gotoTopIcon.UnitSizeWidth = CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H;
            // The focused scale is held at 1, so the icon does not enlarge on focus; UpdateLayout
            // then applies the settings.
            gotoTopIcon.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1f, 1f, 1f));
            gotoTopIcon.UpdateLayout();
            gotoTopIcon.FocusGained += GotoTopIcon_FocusGained;
            Add(gotoTopIcon);
            SearchLogger.Log("---end---");
        }

        private void GotoTopIcon_FocusGained(object sender, EventArgs e)
        {
            // The spoken text has the form "<move to top text>, <button text>".
            string tts = SearchTextResources.TextResources.Resources.TV_SID_EDEN_MOVE_TO_TOP + ", " + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
            FunctionProvider.Instance.VoiceGuide(tts);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Repeated Dispose calls return at once; the icon is released only on explicit
            // disposal.
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("---start---");
            if (type == DisposeTypes.Explicit)
            {
                gotoTopIcon.Unparent();
                gotoTopIcon.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("---end---");
        }
    }
}
