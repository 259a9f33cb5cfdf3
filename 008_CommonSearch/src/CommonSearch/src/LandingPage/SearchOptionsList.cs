/*
 * Bottom-aligned strip holding a horizontal list of search options, filled with a single
 * "Settings" entry. The entry is a SearchOptionModel with view type 30000 in the data list, which
 * the SearchOptionsBridge takes as its only group, so the item indexes the list reports match
 * positions in data. When focus moves to an item, the strip speaks the option title, the item text
 * and a button label through the voice guide. Clicking item 0 opens the settings popup. SetFocus
 * and IsFocused let the owner move focus into the list and check whether any item holds it.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchOptionsList : Layout
    {
        /// <summary>
        /// The layout and the list inside it use the same height constant, so the list fills the
        /// whole strip vertically.
        /// </summary>
        private static readonly int LIST_LAYOUT_H = CommonDefine.SEARCH_OPTIONS_LIST_H;
        private static readonly int LIST_H = CommonDefine.SEARCH_OPTIONS_LIST_H;
        private static readonly int LIST_TITLE_GAP = 2;
        private static readonly ushort LIST_LEFT_PADDING = 11;
        protected ListH list;
        private SearchOptionsBridge bridge;
        private List<object> data = new List<object>();

        public SearchOptionsList()
        {
            SearchLogger.Log("---start---");
            Name = "SearchOptionsList_bgLayout";
            UnitSizeHeight = LIST_LAYOUT_H;

            LayoutParam.Align = Aligns.BOTTOM_CENTER;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_ASSIGNED_SIZE;
            LayoutParam.Padding.Top = 0;

            LayoutParam.ItemGap = 0;

            // Extents take start, end, top and bottom, so the list is inset 11 units at the start
            // and 5 at the top.
            list = new ListH("P_ListH_01")
            {
                Name = "optionList",
                UnitSizeHeight = LIST_H,
                TitleGap = LIST_TITLE_GAP,
                Padding = new Extents(LIST_LEFT_PADDING, 0, 5, 0),
            };

            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            list.ClippingEnabled = false;
            list.PressFeedbackEnabled = true;
            list.SubtitleMotionType = "PushKeep";
            list.BounceBackEnabled = false;
            Add(list);

            // The only entry, so it always sits at index 0, which the click handler relies on.
            SearchOptionModel setting = new SearchOptionModel();
            setting.viewType = 30000;
            setting.name = "Settings";
            setting.imageUrl = ResourceManager.ICON_SEARCH_SETTING;
            setting.text = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS;

            data.Add(setting);

            // The bridge keeps this same list, so data[e.param[3]] in List_ListEvent reads the
            // entry the list shows.
            bridge = new SearchOptionsBridge(data);
            list.SetBridge(bridge);
            bridge.SetTitleText(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION);

            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += List_ListEvent;
        }

        void List_ListEvent(object sender, ListBase.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            if (e.EventType == ListBase.ListEventType.FOCUS_CHANGED)
            {
                // Speaks only when both params are not -1; param[3] is used as the item index into
                // data.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    // E.g. for the Settings entry: the search-option title, then the
                    // privacy-settings text, then the button word, joined by commas.
                    string tts = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_SEARCH_OPTION + ", "
                       + (data[e.param[3]] as SearchOptionModel)?.text + ","
                       + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
                    SearchLogger.Log("tts:" + tts);
                    FunctionProvider.Instance.VoiceGuide(tts);
                }
            }
        }
        void List_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            // Index 0 is the Settings entry added in the constructor.
            if (e.ItemIndex == 0)
            {
                PopupManager.Instance.CreatePopup("setting_popup", "");
            }
        }
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            // The list is unhooked and disposed only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                list.ItemClickEvent -= List_ItemClickEvent;
                list.Unparent();
                list.Dispose();
            }
            base.Dispose(type);
        }

        public void SetFocus()
        {
            SearchLogger.Log("-----start");
            SearchLogger.Log(" Set Focus to option list view ");
            // Group 0, item 0: the first and only option.
            list.SetFocusTo(0, 0);
            SearchLogger.Log("-----end");
        }

        public bool IsFocused()
        {
            // A negative group or item index means no item has focus.
            list.GetFocusedItemIndex(out int g, out int i);
            if (g >= 0 && i >= 0)
            {
                SearchLogger.Log("focused groupIndex = " + g + ", itemIndex = " + i);
                return true;
            }
            return false;
        }
        
    }
}
