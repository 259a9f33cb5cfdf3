/*
 * Small fixed-size frame holding one icon button with a tooltip and a voice prompt for going to
 * the full view, plus a static check for whether the arrow may be shown.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonSearch
{
    internal class UpArrow : Layout
    {
        public ButtonBasicIcon arrow;
        Tooltip tip;
        /// <summary>
        /// Icon color preset passed to the button; it is cleared on explicit disposal.
        /// </summary>
        Dictionary<string, object> propMap = new Dictionary<string, object>() { { "IconColor", "CP_Info170" } };

        public UpArrow() : base(LayoutTypes.FrameLayout)
        {
            SearchLogger.Log("---start---");
            Name = "upArrowLayout";

            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.Align = Aligns.TopLeft;
            LayoutParam.Padding.Top = 1;

            arrow = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                UnitSize = new UnitSize(7, 7),
                IconResourceURL = ResourceManager.ICON_PARTIAL_VIEW_ARROW_UP,
                IconSize = new UnitSize(4, 4),
                IconPropertyMap = propMap
            };

            arrow.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200A";

            tip = new Tooltip("C_TooltipMultiLine_02", TextResources.Resources.TV_SID_SEARCH_CDAUG_GO_TO_FULL_VIEW);

            arrow.AttachTooltip(tip, Tooltip.ArrowImagePosition.Bottom);

            // On focus the voice guide reads the full-view text followed by the button label.
            arrow.FocusGained += Arrow_FocusGained;

            Add(arrow);
            SearchLogger.Log("---start---");
        }

        private void Arrow_FocusGained(object sender, global::System.EventArgs e)
        {
            FunctionProvider.Instance.VoiceGuide(TextResources.Resources.TV_SID_SEARCH_CDAUG_GO_TO_FULL_VIEW + ", " + TextResources.Resources.COM_TV_SID_BUTTON, false);
        }

        protected override void Dispose(DisposeTypes type)
        {
            SearchLogger.Log("---start---");
            // The guard turns a second Dispose call into a no-op, so this class does not free the
            // tooltip and button twice.
            if (Disposed)
            {
                return;
            }
            // Children are freed only on explicit disposal: the tooltip first, then the button it
            // is attached to, each unparented before Dispose.
            if (type == DisposeTypes.Explicit)
            {
                tip.Unparent();
                tip.Dispose();

                arrow.Unparent();
                arrow.Dispose();
                propMap.Clear();
            }
            base.Dispose(type);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Returns false when an ambient or art store app is running or when AOV mode is on,
        /// checked in that order; otherwise true.
        /// </summary>
        public static bool CheckArrowShowCondition()
        {
            if (TVStatusGetter.Instance.IsAmbientOrArtStoreType())
            {
                SearchLogger.Log("----- Ambient or ArtStore app is on, not show arrow up icon");
                return false;
            }

            if (AOVController.Instance.IsAOVModeOn())
            {
                SearchLogger.Log("----- AOV mode is on, not show arrow up icon");
                return false;
            }

            return true;
        }
    }
}
