/*
 * Defines plain data models for history items and two button views. A base model carries viewType;
 * the keyword model adds text, index, a voice-query flag and raw data; the tip model adds name,
 * icon, tip text and a disable flag. One view is an icon button with an attached multi-line
 * tooltip, and the other is a round-capsule text button sized for keywords. The tooltip text is
 * written and read through SetTipText and GetTipText, and the tooltip is disposed with the button
 * on explicit disposal.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using static Tizen.NUI.VisualMaps;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class HistoryItemBaseModel
    {
        public string viewType;

        public HistoryItemBaseModel() { }
    }

    public class KeywordItemModel : HistoryItemBaseModel
    {
        public string Text;
        public int index;
        public bool isVoiceQuery;
        public string rawData;

        public KeywordItemModel() { }
    }

    public class TipIconButtonItemModel : HistoryItemBaseModel
    {
        public string name;
        public string iconResourceURL;
        public string tipText;
        public bool disable;

        public TipIconButtonItemModel() { }
    }

    class TipIconButton : ButtonBasicIcon
    {
        /// <summary>
        /// Public mutable statics read in the constructor, so changing them affects only buttons
        /// created afterwards.
        /// </summary>
        static public int TOOLTIP_MAX_WIDTH = 50;

        static public int ICON_SIZE = 8;

        public Tooltip tooltip;

        public TipIconButton(string presetName = "C_ButtonBasicIcon_01", string name = null)
            : base(presetName, name)
        {
            UnitSizeHeight = ICON_SIZE;
            UnitSizeWidth = ICON_SIZE;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;

            this.tooltip = new Tooltip("C_TooltipMultiLine_02", "C_TooltipMultiLine_02");
            // The tooltip is attached with its arrow at the bottom; its maximum width is set after
            // attaching, and its layout is updated last.
            AttachTooltip(this.tooltip, Tooltip.ArrowImagePosition.Bottom);
            this.tooltip.MultiLineMaxWidth = TOOLTIP_MAX_WIDTH;
            FunctionProvider.Instance.UpdateLayout(this.tooltip);
        }

        public void SetTipText(string tip)
        {
            tooltip.Label = tip;
        }

        public string GetTipText()
        {
            return tooltip.Label;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");
            if (type == (DisposeTypes.Explicit))
            {
                // The tooltip is released only on explicit disposal, and repeated calls stop at
                // the Disposed guard.
                tooltip.Unparent();
                tooltip.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("-----end");

        }
    }


    class KButtonBasicText : ButtonBasicText
    {
        /// <summary>
        /// Public mutable statics read in the constructor as the initial unit size, so later
        /// changes apply only to new buttons.
        /// </summary>
        static public int ITEM_W = 35;
        static public int ITEM_H = 8;

        public KButtonBasicText(string presetName = "C_ButtonBasicText_01", string name = "keyword_item")
            : base(presetName, name, CapsuleTypes.RoundCapsule)
        {
            UnitSizeHeight = KButtonBasicText.ITEM_H;
            UnitSizeWidth = KButtonBasicText.ITEM_W;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            Focusable = true;
        }
    }

}
