/*
 * Shows recently selected search results as a content list whose data comes from
 * RecentSearchSelectionCollection through a DataBridge; the last item acts as a clear-all entry.
 * An EventMediator event reloads the bridge and shows or hides the list. Clicking a content item
 * launches it through RunDetail, first asking for a PIN when a game or broadcast item is
 * adult-locked. Focus events toggle the thumbnail info view and, on the initial landing page,
 * speak a guide string. list, infoLayout and the first-focus state come from ContentListBase.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    class RecentSearchSelectionList : ContentListBase
    {
        private DataBridge listBridge;
        public RecentSearchSelectionList() : base("RecentSearchSelection")
        {
            SearchLogger.Log("---start---");
            // The bridge is kept in listBridge; the focus handler reads that field, while the
            // other handlers fetch the bridge back through list.GetBridge().
            listBridge = new DataBridge(RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList());
            list.SetBridge(listBridge);
            listBridge.SetTitleText(SearchTextResources.TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_RECENTLY_VIEWED);
            list.ItemClickEvent += List_ItemClickEvent;
            list.ListEvent += OnListEvent;
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, OnRecentSelectionChanged);
            SearchLogger.Log("---end---");
        }

        private void OnRecentSelectionChanged(object para)
        {
            SearchLogger.Log("---start---");
            (list.GetBridge() as DataBridge)?.ResetData(RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionDataList());
            // An empty collection hides the list; otherwise it is shown and focus jumps to the
            // first item of group 0 after every reload.
            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 0)
                Hide();
            else
            {
                Show();
                list.SetFocusTo(0, 0);
            }
            SearchLogger.Log("---end---");
        }

        private void List_ItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex.ToString());
            // A bridge that is not a DataBridge yields null, which matches neither branch below,
            // so the click is ignored.
            var data = (list.GetBridge() as DataBridge)?.GetData(e.ItemIndex);
            //recent selection gives the chance to play the thing.
            if (data is BaseModel bmodel)
            {
                if (data is GameModel)
                {
                    // Games are checked with the game rating lock, program and channel types with
                    // the parental lock, both against the item's original rating value; any other
                    // BaseModel launches directly.
                    if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(bmodel.originalRatingValue))
                    {
                        // Any earlier PIN handler is removed first so only one pending launch is
                        // registered; the new handler removes itself on a correct PIN and then
                        // launches the item captured here.
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (o) =>
                        {
                            SearchLogger.Log("Game Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                            RunDetail.Instance.LaunchSearchItem(bmodel);
                        });
                        PopupManager.Instance.CreatePopup("game_pinpopup", "");
                        // Returning here leaves the launch to the PIN handler alone.
                        return;
                    }
                }
                else if (data is ProgramModel || data is ChannelModel || data is VCChannelModel)
                {
                    if (ParentLockPluginWrapper.Instance.CheckAdultLock(bmodel.originalRatingValue))
                    {
                        EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                        EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, (o) =>
                        {
                            SearchLogger.Log("Pins correct.");
                            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
                            RunDetail.Instance.LaunchSearchItem(bmodel);
                        });
                        PopupManager.Instance.CreatePopup("pippopup", "");
                        return;
                    }
                }
                RunDetail.Instance.LaunchSearchItem(bmodel);
            }
            else if (data is SearchOptionModel tipData && tipData.viewType == 20001)
            {
                PopupManager.Instance.CreatePopup("ask_clear_all_recent_selections_popup", "");
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");

            if (type == DisposeTypes.Explicit)
            {

                // Handlers and the mediator subscription are removed only on explicit disposal,
                // before the base class disposes its own parts.
                list.ListEvent -= OnListEvent;
                list.ItemClickEvent -= List_ItemClickEvent;
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, OnRecentSelectionChanged);
            }
            base.Dispose(type);
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Declared with new, so it hides rather than overrides the base OnListEvent; the
        /// constructor subscribes this version.
        /// </summary>
        private new void OnListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType.ToString());
            if (e.EventType == NList.ListEventType.ITEM_FOCUSED)
            {
                if (listBridge == null)
                    return;

                int focusedItemIndex = e.param[3];
                // The last item of group 0 is treated as the clear-all entry. With 4 items, focus
                // on index 3 hides the info view and is spoken as the clear-all button, while
                // indices 0 to 2 show infoLayout and speak the model's own TTS text.
                if (focusedItemIndex == listBridge.GetItemCount(0) - 1)
                {
                    ThumbInfoView.Instance.HideInfoView();
                }
                else
                {
                    ThumbInfoView.Instance.ShowInfoView(infoLayout);
                }
                // Speech needs both indices other than -1 and the initial landing page view; the
                // info view is updated before this check in every case.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    SearchLogger.Log("Current focused ItemIndex = " + e.param[3].ToString());
                    SearchLogger.Log("Current Show Type ==> " + StateMachine.SearchResultViewState.shownViewType.ToString());
                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                    {
                        string tts = "";
                        if (StateMachine.SearchResultViewState.isFirstInLandingPage)
                        {
                            StateMachine.SearchResultViewState.isFirstInLandingPage = false;
                            tts += firstInLandingPageTtsPrefix + ",";
                        }
                        // On the first focus after moving in, the title, category word and item
                        // count are spoken once and the flag is cleared; a single item picks the
                        // singular word.
                        if (isFirstFocusAfterMoveIn)
                        {
                            tts += listBridge.GetTitleText(0) + "," + SearchTextResources.TextResources.Resources.COM_SID_CATEGORY + ",";
                            tts += RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount().ToString() + " ";
                            if (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 1)
                            {
                                tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                            }
                            else
                            {
                                tts += SearchTextResources.TextResources.Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                            }
                            SearchLogger.Log("tts:" + tts);
                            isFirstFocusAfterMoveIn = false;
                        }

                        if (focusedItemIndex == listBridge.GetItemCount(0) - 1)
                        {
                            tts += SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL + "," +
                                   SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
                        }
                        else
                        {
                            tts += (listBridge.GetData(focusedItemIndex) as BaseModel)?.GetTtsText();
                        }
                        SearchLogger.Log("tts:" + tts);
                        FunctionProvider.Instance.VoiceGuide(tts, false);
                    }
                }
            }
            SearchLogger.Log("---end---");
        }
    }
}
