/*
 * Shows the recent search keywords as a horizontal list inside a top-aligned linear layout, fed by
 * a HistoryBridge built from RecentKeywordCollection. The constructor wires item clicks, list
 * events and an EventMediator subscription. When that event fires, the bridge is reloaded from the
 * collection and the whole layout is shown or hidden by keyword count. Focus events build a spoken
 * guide string, and clicks either rerun a voice query, hand a text keyword to the search entry, or
 * open the clear-all popup. Explicit disposal removes the subscriptions and releases the list and
 * bridge.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    class RecentSearchKeywordList : Layout
    {
        // Layout Settings
        public static readonly int LAYOUT_H = CommonDefine.RECENT_KEYWORD_LIST_H;
        /// <summary>
        /// Space above the list inside the layout; the layout itself is LAYOUT_H units high and its
        /// width follows the parent.
        /// </summary>
        private static readonly int LAYOUT_TOP_PADDING = 3;
        // List Settings
        private static readonly int LIST_H = 16;
        private static readonly int LIST_TITLE_GAP = 2;
        private static readonly int LIST_ITEM_GAP = 2;
        private static readonly ushort LIST_LEFT_PADDING = 25;
        private static readonly ushort LIST_RIGHT_PADDING = 8;
        private ListH list;
        private HistoryBridge bridge;
        /// <summary>
        /// Set on each MOVE_IN and cleared after the first focused item is announced, so the
        /// section title and keyword count are spoken once per entry into the list rather than on
        /// every focus move.
        /// </summary>
        private bool isFirstIn = true;
        /// <summary>
        /// Spoken first, followed by a comma, when an item is focused while StateMachine still
        /// marks the landing page as first entered; nothing in this class assigns it.
        /// </summary>
        public string firstInLandingPageTtsPrefix = "";
        public RecentSearchKeywordList() : base(LayoutTypes.LINEAR)
        {
            SearchLogger.Log("---start---");
            Name = "RecentSearchKeywordBgLayout";
            UnitSizeHeight = LAYOUT_H;
            LayoutParam.Align = Aligns.TOP_CENTER;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.SAME_WITH_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            LayoutParam.ItemGap = 0;
            LayoutParam.Padding.Left = 0;
            LayoutParam.Padding.Top = LAYOUT_TOP_PADDING;
            list = new ListH("P_ListH_01")
            {
                Name = "RecentSearchKeywordList",
                UnitSizeHeight = LIST_H,
                ColumnGap = LIST_ITEM_GAP,
                TitleGap = LIST_TITLE_GAP,
                Padding = new Extents(LIST_RIGHT_PADDING, LIST_LEFT_PADDING, 0, 0),
            };
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SAME_WITH_PARENT;
            list.ClippingEnabled = false;
            list.PressFeedbackEnabled = true;
            list.SubtitleMotionType = "PushKeep";
            list.BounceBackEnabled = false;
            list.Focusable = true;
            // The bridge is seeded with the collection's current list here; later changes reach it
            // only through OnRecentKeywordChanged, which calls ResetData.
            bridge = new HistoryBridge(RecentKeywordCollection.Instance.GetHistoryItemModelDataList());
            list.SetBridge(bridge);
            bridge.SetTitleText(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_RECENT_SEARCHES);
            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += List_ListEvent;
            Add(list);

            // Kept for the lifetime of the control; Dispose removes this same handler on explicit
            // disposal, so the two calls must stay paired.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, OnRecentKeywordChanged);
            SearchLogger.Log("---end---");
        }

        public void SetFocusToFirstItem()
        {
            SearchLogger.Log("-----start");
            list.SetFocusTo(0, 0);
            SearchLogger.Log("-----end");
        }

        public void SetFocusToLastItem()
        {
            SearchLogger.Log("-----start");
            // Passes the keyword count plus one as the item index in group 0; with 3 keywords this
            // asks for index 4.
            list.SetFocusTo(0, RecentKeywordCollection.Instance.GetKeywordsCount() + 1);
            SearchLogger.Log("-----end");
        }

        public void SetFocus()
        {
            SearchLogger.Log("-----start");
            SearchLogger.Log(" Set Focus to history list view -------keyword count: " +
                             RecentKeywordCollection.Instance.GetKeywordsCount().ToString());
            // Unlike SetFocusToFirstItem, this does nothing when the collection holds no keywords.
            if (RecentKeywordCollection.Instance.GetKeywordsCount() > 0)
            {
                list.SetFocusTo(0, 0);
            }
            SearchLogger.Log("-----end");
        }

        private void List_ListEvent(object sender, ListBase.ListEventArgs e)
        {
            SearchLogger.Log("EventType = " + e.EventType.ToString());
            try
            {
                // Focusability follows the list's MOVE_IN and MOVE_OUT events, and MOVE_IN also
                // rearms the title announcement.
                if (e.EventType == ListBase.ListEventType.MOVE_IN)
                {
                    isFirstIn = true;
                    list.Focusable = true;
                }
                else if (e.EventType == ListBase.ListEventType.MOVE_OUT)
                {
                    list.Focusable = false;
                }
                if (e.EventType == ListBase.ListEventType.ITEM_FOCUSED)
                {
                    // e.data is cast to an object array, and nothing is spoken when its second
                    // element is null; param[2] and param[3] are passed to the bridge in the same
                    // roles as the click handler's group and item index.
                    var data = (object[])e.data;
                    if (data[1] != null)
                    {
                        SearchLogger.Log("e.data[0] : " + data[0]);
                        SearchLogger.Log("e.data[1] : " + data[1]);

                        SearchLogger.Log("e.param[0] : " + e.param[0].ToString());
                        SearchLogger.Log("e.param[1] : " + e.param[1].ToString());
                        SearchLogger.Log("e.param[2] : " + e.param[2].ToString());
                        SearchLogger.Log("e.param[3] : " + e.param[3].ToString());

                        // The string is built in order: the optional landing-page prefix, then the
                        // title, category word and count on the first focus after entry, then the
                        // focused item. Example with 3 keywords, first focus on "news": history
                        // title, category word, "3 ", the plural word, then "news," and the button
                        // word.
                        string tts = "";
                        if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                        {
                            StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                            tts += firstInLandingPageTtsPrefix + ",";
                        }

                        if (isFirstIn)
                        {
                            tts += SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBJUL_SEARCH_HISTORY + "," +
                                   SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ",";
                            tts += RecentKeywordCollection.Instance.GetKeywordsCount().ToString() + " ";
                            // Exactly one keyword picks the singular word; zero or more than one
                            // picks the other word.
                            if (RecentKeywordCollection.Instance.GetKeywordsCount() == 1)
                            {
                                tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                            }
                            else
                            {
                                tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                            }
                            SearchLogger.Log("tts:" + tts);
                            isFirstIn = false;
                        }

                        // Only KEYWORD and DELETE_BUTTON add item text; any other view type leaves
                        // just the prefix and header parts.
                        string viewType = bridge.GetItemViewType(e.param[2], e.param[3]);
                        if (viewType == "KEYWORD")
                        {
                            KeywordItemModel itemData = (KeywordItemModel)bridge.GetData(e.param[3]);
                            // A null model leaves the keyword text empty, so only the comma and
                            // the button word are appended.
                            tts += itemData?.Text + "," + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
                        }
                        else if (viewType == "DELETE_BUTTON")
                        {
                            TipIconButtonItemModel itemData = (TipIconButtonItemModel)bridge.GetData(e.param[3]);
                            tts += SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL + ", " +
                                   SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
                        }
                        SearchLogger.Log("tts:" + tts);
                        FunctionProvider.Instance.VoiceGuide(tts, false);
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception while reading the event data or building the speech is logged with
                // its stack trace and swallowed here.
                SearchLogger.E("Exception : " + exception.StackTrace);
            }
        }

        private void List_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            //Check the sender Type, 
            if (sender is ListH)
            {
                SearchLogger.Log("focused item index = " + e.ItemIndex.ToString());

                //Check the viewtype. only support 2 types, keyword and delete button.                
                string type = bridge.GetItemViewType(e.GroupIndex, e.ItemIndex);
                SearchLogger.Log("Clicked Item ViewType : " + type);
                if (type == "KEYWORD")
                {
                    SearchLogger.Log("-----start");
                    //try searching keyword
                    var data = bridge.GetData(e.ItemIndex) as KeywordItemModel;
                    try
                    {
                        // Voice-origin history entries are replayed from their raw voice data.
                        // Text entries set searchFromHistoryList first, then put the keyword into
                        // the search entry and move focus there, in that order.
                        if (data != null && data.isVoiceQuery)
                        {
                            SearchLogger.Log("history data is Voice query.");
                            VoiceInteractionMgr.Instance.RunVIFSearch(data.rawData);
                        }
                        else
                        {
                            SearchLogger.Log("history data is text query.");
                            StateMachine.EnterPointState.searchFromHistoryList = true;
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, data?.Text);
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, null);
                        }
                    }
                    catch (Exception exception)
                    {
                        SearchLogger.Log("Catch Exception : " + exception);
                    }

                    // Sent after the try block, so it is reported even if the search step threw;
                    // the position is one-based, so item index 0 reports 1.
                    KpiLogger.Instance.SendKpiEV007("recent", e.ItemIndex + 1, "on", data?.Text);
                    SearchLogger.Log("-----end");
                }
                //Open the Clear Confirm popup.
                else if (type == "DELETE_BUTTON")
                {
                    var data = bridge.GetData(e.ItemIndex) as TipIconButtonItemModel;
                    // A missing or disabled clear-all model makes the click do nothing.
                    if ((data != null) && (!data.disable))
                    {
                        PopupManager.Instance.CreatePopup("ask_clear_all_recent_searches_popup", "");
                        // Reports the button's position as keyword count plus one, one place after
                        // the last keyword in one-based numbering; with 5 keywords it reports 6.
                        KpiLogger.Instance.SendKpiEV007("remove", RecentKeywordCollection.Instance.GetKeywordsCount() + 1, "on", "na");
                    }
                }
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Repeat calls return at once.
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");
            // Cleanup happens only on explicit disposal. The mediator subscription and list
            // handlers are removed before the list is unparented and disposed.
            if (type == DisposeTypes.Explicit)
            {
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, OnRecentKeywordChanged);
                list.ItemClickEvent -= List_ItemClickEvent;
                list.ListEvent -= List_ListEvent;
                list.Unparent();
                bridge.Clear();
                list.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        private void OnRecentKeywordChanged(object para)
        {
            SearchLogger.Log("---start---");
            // The bridge is reloaded before visibility is decided; zero keywords hides the whole
            // layout, not just the list.
            bridge.ResetData(RecentKeywordCollection.Instance.GetHistoryItemModelDataList());
            if (RecentKeywordCollection.Instance.GetKeywordsCount() > 0)
            {
                Show();
            }
            else
            {
                Hide();
            }
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// make sure there is item in list.
        /// </summary>
        /// <returns></returns>
        public bool IsFocused()
        {
            // Returns true only when both the group index and the item index reported by the list
            // are non-negative.
            list.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (groupIndex >= 0 && itemIndex >= 0)
            {
                SearchLogger.Log("focused groupIndex = " + groupIndex.ToString() + ", itemIndex = " +
                                 itemIndex.ToString());
                return true;
            }

            return false;
        }
    }
}
