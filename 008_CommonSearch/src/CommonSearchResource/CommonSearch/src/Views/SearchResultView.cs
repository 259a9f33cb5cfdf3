/*
 * Runs the search result screen: a hidden background layout holds a vertical scroll view whose
 * rows are a best-match list (results[0]) followed by one list per category that has data, plus
 * loading, no-result and go-to-top items. RenderView must run first; it subscribes to
 * EventMediator events and builds the layout, and DestoryView removes the same subscriptions and
 * disposes what was built. A keyword change clears the rows, shows loading and asks the view model
 * to fetch. When best-match data arrives, the first row is filled, and a short timer later adds
 * the category rows and the go-to-top item. Focus, key, voice and TTS handlers all share
 * curListIndex, totalListCount and static StateMachine flags. Clicking an item logs a KPI event,
 * records the selection, checks the parental lock and launches the item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.Flux.SAF;
using SearchTextResources.TextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.NUI.UIComponents;
using Tizen.TV.Service.CommonSearch;
using Tizen.TV.Application;
using Tizen.TV.System.Information;
using System.Linq;
using Log = Tizen.Log;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Owned by a ViewManager. It places every widget inside the parent layout passed to the
    /// constructor and calls back into the ViewManager to move the root layout, set padding and
    /// hand focus to the entry view.
    /// </summary>
    class SearchResultView
    {
        /// <summary>
        /// Resolved from the container in the constructor. It stays null if resolving throws, and
        /// it is disposed and cleared in DestoryView.
        /// </summary>
        private SearchResultViewModel searchResultViewModel = null;

        private ViewManager viewManager;
        /// <summary>
        /// Rows in on-screen order: index 0 is the best-match row and later indexes are category
        /// rows. ClearSearchResultView removes every row except index 0, so this list can hold one
        /// row while totalListCount is 0.
        /// </summary>
        private List<ResultListLayout> results = new List<ResultListLayout>();
        private Layout parentLayout;
        private Layout bgLayout;
        private NoResultLayout noResultLayout;
        private BestMatchLoadingLayout loadingLayout;

        /// <summary>
        /// Created on the first ShowBestMatchLoading call. It is only added to scrollViewV by
        /// ShowCategoryLists, which places it after the last category row.
        /// </summary>
        private GotoTopScrollItem goToTopBgLayout = null;

        private ScrollView scrollViewV = null;
        /// <summary>
        /// Single-shot timer that calls ShowCategoryLists. It is created once and restarted by
        /// StartShowEachCategoryTimer.
        /// </summary>
        private Timer showEachCategoryTimer = null;
        /// <summary>
        /// Delays the end of the partial-to-full switch by the animation time chosen in
        /// ChangePartialToFull.
        /// </summary>
        private Timer partialToFullTimer = null;
        /// <summary>
        /// Runs only while the partial result view is shown. Each key, list or voice event sets its
        /// interval back to the full timeout, and when it fires the app exits.
        /// </summary>
        private Timer partialTimeoutTimer = null;

        /// <summary>
        /// Debounces TTS after focus moves. Focus changes within 200 ms reuse this timer instead of
        /// starting a second one.
        /// </summary>
        private Timer ttsSendTimer = null;
        /// <summary>
        /// Item index from the latest FocusChanged list event. It is only logged by
        /// VoiceOrdinalSelection.
        /// </summary>
        private int focusedItemIndex = 0;
        /// <summary>
        /// Number of live rows in results. CreateCategoryList increments it, RemoveResultList
        /// decrements it, and ClearSearchResultView resets it to 0.
        /// </summary>
        private int totalListCount = 0;
        /// <summary>
        /// Index in results of the row that holds focus. SetFocusToNthList is the only writer apart
        /// from the reset in ClearSearchResultView.
        /// </summary>
        private int curListIndex = 0;

        /// <summary>
        /// False until the first spoken read after a clear. That first read also announces the
        /// search results and, in full view, the keyword.
        /// </summary>
        private bool isFirstEnterTTsReaded = false;
        /// <summary>
        /// Set as soon as StartShowEachCategoryTimer runs, so the many callers that check it start
        /// the category rows at most once per search.
        /// </summary>
        private bool isEachCategoryShown = false;
        /// <summary>
        /// Height of the partial view. Its Y position is always computed as SCREEN_H minus this
        /// value.
        /// </summary>
        private int currentPartialViewHigh = CommonDefine.PARTIAL_SCREEN_HEIGHT;

        /// <summary>
        /// Name of the row last announced by TTS. VoiceGuide compares it with the current row to
        /// decide whether to speak the category header again.
        /// </summary>
        private string preFocusedListName = "";

        /// <summary>
        /// Stores the parent and the manager, then takes the view model from the container. Any
        /// exception is only logged, which leaves searchResultViewModel null.
        /// </summary>
        public SearchResultView(Layout parent, ViewManager viewManager)
        {
            parentLayout = parent;
            this.viewManager = viewManager;
            try
            {
                object tmp = TinyIoCContainers.Instance.Resolve<SearchResultViewModel>();
                searchResultViewModel = tmp as SearchResultViewModel;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Returns null before RenderView has built the layout and after DestoryView has run.
        /// </summary>
        public ScrollView GetScrollView()
        {
            return scrollViewV;
        }

        /// <summary>
        /// Hides the results and resets the shown type to the landing page. The next non-empty
        /// keyword in TextChangedCB then calls ShowResultView again and hides the landing page.
        /// </summary>
        public void HideResultView()
        {
            SearchLogger.Log("-----start");
            if (bgLayout != null)
            {
                bgLayout.Hide();
            }
            StateMachine.SearchResultViewState.isBestMatchShown = false;
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Reveals the background layout built by CreateBGView and marks the full result view as
        /// the shown type.
        /// </summary>
        public void ShowResultView()
        {
            SearchLogger.Log("-----start");
            if (bgLayout != null)
            {
                bgLayout.Show();
            }
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Registers one handler per event and then builds the background view. Each handler
        /// registered here is removed in DestoryView, so a new event subscription needs a matching
        /// Remove there.
        /// </summary>
        public void RenderView()
        {
            SearchLogger.Log("-----start");
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, OnBestMatchDataReady);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, ShowNoResult);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, ShowServerErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, ShowRecoverableServerErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, ShowNetworkErrorPopup);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, LanguageChangeCB);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, TextChangedCB);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, ClearAllData);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, ShowBestMatchLoading);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, VoiceNavigation);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, VoiceOrdinalSelection);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, ChangePartialToFull);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, OnUpdateUSBData);

            CreateBGView();
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Fires once after PARTIAL_DEFAULT_TIMEOUT ms with no activity in partial mode. It
        /// disposes its own timer before triggering COMMONSEARCH_EXIT, and returning false stops
        /// further ticks.
        /// </summary>
        private bool PartialTimoutTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("partialTimeoutTimer is timeout for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT.ToString() + "ms, searchall going to exit.");
            if (partialTimeoutTimer != null)
            {
                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
            return false;
        }

        /// <summary>
        /// On resume it refreshes the info layout of the focused row and marks the KPI page-enter
        /// time as "na".
        /// </summary>
        public void ResumeView()
        {
            SearchLogger.Log("");
            ResultListViewResume();
            KpiLogger.Instance.UpdateKpiPGEnterTime("na");
        }

        private void ResultListViewResume()
        {
            SearchLogger.Log("");
            // Does nothing except log when no rows exist, for example on the first resume before
            // any search.
            if (parentLayout != null && results?.Count > 0)
            {
                SearchLogger.Log("-----set focus to " + curListIndex + "th list named:" + GetCurList()?.Name + " and update infoLayout");
                results[curListIndex]?.ShowInfoLayoutChildView();
                return;
            }
            SearchLogger.Log("Init...");
        }

        /// <summary>
        /// clear all date show on screen, best match list & all rows list
        /// </summary>
        private void ClearAllData(object o = null)
        {
            // Triggered by COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA. It clears both the
            // widgets and the view-model data through ClearSearchResult.
            SearchLogger.Log("-----");
            ClearSearchResult();
        }

        /// <summary>
        /// Handles a keyword change. Old results are cleared first, even when the payload later
        /// proves invalid, so the stale rows never stay on screen under a new keyword.
        /// </summary>
        private void TextChangedCB(object o)
        {
            SearchLogger.Log("-----start");
            ClearSearchResult();

            // Gives up when the payload is null, is not a SafeJson, or lacks a non-null "keyword"
            // value. The inputKeyword left from the previous search stays unchanged in that case.
            if (o == null || (o as SafeJson)?.ContainsKey("keyword") == false || (o as SafeJson)?.GetValue("keyword") == null)
            {
                SearchLogger.Log("-----o == null, return !!!");
                return;
            }
            StateMachine.EntryViewState.inputKeyword = (o as SafeJson)["keyword"].ToString();

            // An empty keyword (for example, the user erased all input) clears the tracked
            // best-match request ID. It shows no loading and fetches nothing.
            if (StateMachine.EntryViewState.inputKeyword.Length == 0)
            {
                StateMachine.SearchResultViewState.currentBestMatchParsingRestID = "";
                SearchLogger.Log("keyword is empty, do not show loading , do not search , return !!!");
                return;
            }

            // The first real keyword typed on the landing page switches to the result view before
            // loading is shown, so the loading layout appears in a visible parent.
            if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                ShowResultView();
                viewManager.HideLandingPageView();
                FunctionProvider.Instance.UpdateLayout(parentLayout);
            }

            // Also creates the go-to-top, no-result and loading layouts on the first call. Later
            // code assumes they exist.
            ShowBestMatchLoading();

            // Voice entry with saved JSON fetches through the voice path and skips the KPI page
            // change. If the saved JSON does not parse, nothing is fetched and loading stays on
            // screen.
            if (StateMachine.EnterPointState.enterPoint == "voice" && StateMachine.EnterPointState.strJson != "")
            {
                var Json = SafeJsonElement.Parse(StateMachine.EnterPointState.strJson);
                if (Json != null)
                {
                    searchResultViewModel.FetchVoiceData(StateMachine.EntryViewState.inputKeyword, Json);
                    
                }
                else
                {
                    SearchLogger.Log("----- error !!! JsonHelper parse voice json data == NULL !!!! !!! StateMachine.EnterPointState.strJson = " + StateMachine.EnterPointState.strJson);
                }
            }
            else
            {
                searchResultViewModel.FetchBestMatch(StateMachine.EntryViewState.inputKeyword);
                KpiLogger.Instance.ChangePage(KpiConstants.PageName.FullscreenResultPage);
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Tears the view down in order. Events are unsubscribed first so that no handler runs on
        /// half-disposed widgets, then the rows, timers and child layouts are disposed, and finally
        /// the view model.
        /// </summary>
        public void DestoryView()
        {
            SearchLogger.Log("-----DestoryView start");

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS, OnBestMatchDataReady);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS, ShowNoResult);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, ShowServerErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, ShowRecoverableServerErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP, ShowNetworkErrorPopup);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, LanguageChangeCB);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, TextChangedCB);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, ClearAllData);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, ShowBestMatchLoading);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, VoiceNavigation);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, VoiceOrdinalSelection);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, ChangePartialToFull);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, OnUpdateUSBData);


            // Removes rows 1 and up and resets the counters. Only results[0] is left for the block
            // further down to dispose.
            ClearSearchResultView();

            ThumbInfoView.Instance.DestroyInfoView();
            // Only this timer is stopped here. The TTS, partial-timeout and partial-to-full timers
            // are not handled in this method.
            if (showEachCategoryTimer != null)
            {
                showEachCategoryTimer.Stop();
                showEachCategoryTimer.Tick -= ShowEachCategoryTimerCB;
                showEachCategoryTimer.Dispose();
                showEachCategoryTimer = null;
            }

            // The go-to-top, no-result, loading and first-row layouts are released only inside
            // this block, so they are skipped when the scroll view was never built.
            if (scrollViewV != null)
            {
                scrollViewV.KeyEvent -= ScrollViewV_KeyEvent;

                if (goToTopBgLayout != null)
                {
                    goToTopBgLayout.gotoTopIcon.KeyEvent -= GotoTopIcon_KeyEvent;
                    goToTopBgLayout.gotoTopIcon.Execute -= GotoTopIcon_Execute;
                    goToTopBgLayout.Unparent();
                    goToTopBgLayout.Dispose();
                    goToTopBgLayout = null;
                }

                if (noResultLayout != null)
                {
                    noResultLayout.Unparent();
                    noResultLayout.DestoryView();
                    noResultLayout = null;
                }

                if (loadingLayout != null)
                {
                    StateMachine.SearchResultViewState.isLoadingViewShow = false;
                    loadingLayout.Unparent();
                    loadingLayout.DestoryView();
                    loadingLayout = null;
                }

                // Unhooks the list handlers attached in CreateCategoryList and disposes the
                // best-match row, leaving a null entry in results.
                if (results != null && results.Count > 0)
                {
                    results[0].GetList().ItemClickEvent -= ItemClicked;
                    results[0].GetList().KeyEvent -= KeyEventHandler;
                    results[0].GetList().KeyEvent -= FirstListLayout_KeyEvent;
                    results[0].GetList().ListEvent -= OnLinearEvent;
                    results[0].Unparent();
                    results[0].Dispose();
                    results[0] = null;
                }

                scrollViewV.Unparent();
                scrollViewV.Dispose();
                scrollViewV = null;
            }

            if (bgLayout != null)
            {
                bgLayout.Unparent();
                bgLayout.Dispose();
                bgLayout = null;
            }

            // DestoryView is the only place the resolved view model is disposed.
            if (searchResultViewModel != null)
            {
                searchResultViewModel.Dispose();
                searchResultViewModel = null;
            }
            SearchLogger.Log("-----DestoryView end");
        }

        /// <summary>
        /// Called after the screen size changes. In partial mode it re-anchors the view to the new
        /// bottom edge using the saved partial height.
        /// </summary>
        public void ScreenAngleChangedReset()
        {
            SearchLogger.Log("----- SCREEN_W=[" + CommonDefine.SCREEN_W + ", SCREEN_H=[" + CommonDefine.SCREEN_H + "]");

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- update partial view Y position for portrait mode ");
                viewManager.SetSearchRootLayoutePositionY(CommonDefine.SCREEN_H - currentPartialViewHigh);
            }

            // The isSeroTV case shows all category rows right away, as long as the caller is the
            // search-all app, categories exist and the view is not partial.
            if (!isEachCategoryShown && CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName() && searchResultViewModel.DomainList.DomainSize() > 0 && StateMachine.EnterPointState.isSeroTV
                 && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- For Sero TV , display all retult lists when user input keywords ");
                StartShowEachCategoryTimer();
            }
        }

        /// <summary>
        /// Moves focus into the results only when a best-match row is shown. Otherwise focus goes
        /// back to the entry view, except for deep-link entries and partial mode.
        /// </summary>
        public void SetFocus()
        {
            SearchLogger.Log("-----");
            if (StateMachine.SearchResultViewState.isBestMatchShown)
            {
                try
                {
                    SearchLogger.Log(" Set Focus to full search view -------");

                    // In partial mode, gaining focus restarts the inactivity timeout from the full
                    // PARTIAL_DEFAULT_TIMEOUT. Any old timer is disposed first, so only one ever
                    // runs.
                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                    {
                        if (partialTimeoutTimer != null)
                        {
                            partialTimeoutTimer.Stop();
                            partialTimeoutTimer.Tick -= PartialTimoutTimerTick;
                            partialTimeoutTimer.Dispose();
                            partialTimeoutTimer = null;
                        }
                        SearchLogger.Log("create partialTimeoutTimer for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT.ToString() + "ms");
                        partialTimeoutTimer = new Timer(CommonDefine.PARTIAL_DEFAULT_TIMEOUT);
                        partialTimeoutTimer.Tick += PartialTimoutTimerTick;
                        partialTimeoutTimer.Start();
                    }

                    // goToTopBgLayout is created by ShowBestMatchLoading. Any exception in this
                    // block is caught and logged below, and focus stays where it was.
                    if (goToTopBgLayout.isCurrentFocused)
                    {
                        SearchLogger.Log("last focus is gotoTopIcon");
                        FocusManager.Instance.SetCurrentFocusView(goToTopBgLayout.gotoTopIcon);
                    }
                    else
                    {
                        FocusManager.Instance.SetCurrentFocusView(GetCurList());
                    }

                    SearchLogger.Log("isEachCategoryShown : " + isEachCategoryShown);
                    SearchLogger.Log("totalListCount : " + totalListCount);
                    // In full view, focusing the results is one of the triggers that adds the
                    // category rows, if they are not shown yet.
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName() && !isEachCategoryShown && searchResultViewModel.DomainList.DomainSize() > 0 && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
                    {
                        SearchLogger.Log("");
                        StartShowEachCategoryTimer();
                    }
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                }
            }
            else
            {
                SearchLogger.Log("-----error GetCurList() == null || best match did not shown");
                // For entries from the recent-first-screen or "ug" deep links, focus is left alone
                // while results are not yet shown.
                if (StateMachine.EnterPointState.enterPoint == "firstscreen_recent" || StateMachine.EnterPointState.enterPoint == "ug")
                {
                    SearchLogger.Log("deeplink search, don't set focus to entryview.");
                    return;
                }
                if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    viewManager.SetFocusToEntryView();
                }
            }
        }

        /// <summary>
        /// Runs when best-match parsing succeeds. It clears the old rows, fills or reuses the first
        /// row, shows it, and may launch a single exact voice match directly.
        /// </summary>
        private void OnBestMatchDataReady(object o)
        {
            SearchLogger.Log("-----");

            // A launch from the voice triggers can deliver data while the landing page is still
            // visible. In that case the result view is switched on here, because TextChangedCB did
            // not do it.
            if (StateMachine.EnterPointState.launchFromVIF || StateMachine.EnterPointState.launchFromBixby)
            {
                SearchLogger.Log("launchFromVIF");
                // if landing page is visible, need call show result view .
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                {
                    // Hides the landing page and re-lays out the parent, in the same order
                    // TextChangedCB uses.
                    SearchLogger.Log("ug list show");
                    ShowResultView();
                    viewManager.HideLandingPageView();
                    FunctionProvider.Instance.UpdateLayout(parentLayout);
                }
            }

            // Resets totalListCount to 0 and drops the category rows. The code below then restores
            // totalListCount to exactly 1 for the best-match row.
            ClearSearchResultView();

            // An empty first category counts as no result, even when other categories have data.
            if (searchResultViewModel.CategoryLists[0].GetDataList().Count == 0)
            {
                SearchLogger.Log("----- error !!! best match Collection.GetDataList().Count == 0, return !!! ");
                ShowNoResult(null);
                return;
            }

            try
            {
                // First search: builds the best-match row through CreateCategoryList, which also
                // hooks its handlers and sets totalListCount to 1.
                if (results.Count == 0)
                {
                    SearchLogger.Log("----- create top result best match category list");
                    DataBridge bridge = new DataBridge(searchResultViewModel.CategoryLists[0].GetDataList());
                    CreateCategoryList(searchResultViewModel.DomainList.GetDomainByIndex(0), bridge);
                }
                else if (results[0] != null && results[0].GetList() != null)
                {
                    // Later searches reuse the same row and swap in its data rather than
                    // rebuilding, so handlers stay attached.
                    SearchLogger.Log("----- top result best match list already exsit , re-use");
                    results[0].ResetData(searchResultViewModel.CategoryLists[0].GetDataList());
                    results[0].GetList().GetFocusedItemIndex(out int curGroupIndex, out int curItemIndex);
                    SearchLogger.Log("----- current focus groupIndex : " + curGroupIndex + ", itemIdex :" + curItemIndex);
                    // (-1, -1) means the list has no focus. If focus is inside the list past the
                    // first item, it goes back to item 0; for example, focus at (0, 3) is moved to
                    // (0, 0), while (0, 0) is left as it is.
                    if (curGroupIndex != -1 && curItemIndex != -1)
                    {
                        SearchLogger.Log("----- current focus in first list, clear it");
                        if (curItemIndex > 0)
                        {
                            results[0].GetList().SetFocusTo(0, 0);
                        }
                    }
                    // Undoes the opacity of 0 that ClearSearchResult set when the keyword changed.
                    results[0].Opacity = 1f;
                    // Set by hand because this path skips CreateCategoryList, which is what
                    // normally counts rows.
                    totalListCount = 1;
                }

                // Titles must be set after the data reset so that the best-match title shows the
                // new keyword.
                ResetCategoryTitle();
                FunctionProvider.Instance.UpdateLayout(scrollViewV);
                FunctionProvider.Instance.UpdateLayout(results[0]);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception" + e);
            }
            // Shows the row, decides focus, starts the storage search and may start the category
            // rows.
            try
            {
                ShowBestMatchCategoryList();
            }
            catch (StackOverflowException e)
            {
                SearchLogger.Log("Exception: " + e);
            }

            // A voice launch that plays an utterance counts the best-match models flagged
            // isExactMatched. For example, five models with only index 2 flagged give num = 1, and
            // model 2 is launched at index 2. With two or more flagged, or none, the window is
            // shown and activated instead.
            if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
            {
                int num = 0;

                int result0Index = 0;
                bool isOnlyOneModelExactMatched = false;
                List<object> modelList = searchResultViewModel.CategoryLists[0].GetDataList();
                BaseModel ModelExactMatched = null;
                for(int i = 0; i < modelList.Count; ++i)
                {
                    BaseModel model = modelList[i] as BaseModel;
                    if (model != null && model.isExactMatched)
                    {
                        num++;
                        ModelExactMatched = model;
                        result0Index = i;
                    }
                }
                if (num == 1)
                {
                    isOnlyOneModelExactMatched = true;
                }
                else
                {
                    isOnlyOneModelExactMatched = false;
                }

                if (isOnlyOneModelExactMatched)
                {
                    SearchLogger.Log("isPlayUtterance is true, 1 exact matched result, deeplink directly");
                    ItemClickedImpl(ModelExactMatched, result0Index);
                    // Returns early so the history-list focus step below is skipped once an item
                    // has been launched.
                    return;
                }
                else
                {
                    SearchLogger.Log("isPlayUtterance is true, more result, show view");
                    viewManager.ShowParentView();
                    Tizen.NUI.Window.Instance.Activate();
                }
            }

            // A keyword picked from the landing-page history gets focus here. The flag is cleared
            // so that later results do not steal focus.
            if (StateMachine.EnterPointState.searchFromHistoryList)
            {
                SearchLogger.Log("Landing Page's keyword selection case, set focus is triggered!");
                SetFocus();
                StateMachine.EnterPointState.searchFromHistoryList = false;
            }
        }

        /// <summary>
        /// Appends one row. results and scrollViewV are added in the same order, so a row's index
        /// in results matches its position among the rows. The first row (totalListCount == 0) gets
        /// the grouping-top scroll type and an extra key handler.
        /// </summary>
        private void CreateCategoryList(string listName, DataBridge bridge)
        {
            SearchLogger.Log("----- start, listName : " + listName + ", bridge.GetItemCount(): " + bridge.GetItemCount(0));
            ResultListLayout tempLayout;
            if (totalListCount == 0)
            {
                // Only the first row listens for Up/Down with FirstListLayout_KeyEvent, which
                // keeps focus from leaving partial mode.
                tempLayout = new ResultListLayout(ScrollView.ScrollItemLayout.ScrollTypes.LIST_HORIZONTAL_GROUPING_TOP, listName);
                tempLayout.KeyEvent += FirstListLayout_KeyEvent;
            }
            else
            {
                tempLayout = new ResultListLayout(default, listName);
            }
            // Every row's list shares the same key, click and list-event handlers. They find the
            // row through the sender or curListIndex.
            tempLayout.GetList().KeyEvent += KeyEventHandler;
            tempLayout.GetList().SetBridge(bridge);
            tempLayout.GetList().ItemClickEvent += ItemClicked;
            tempLayout.GetList().ListEvent += OnLinearEvent;
            results.Add(tempLayout);
            scrollViewV.Add(tempLayout);
            totalListCount++;
            SearchLogger.Log("----- end, resultsList.Count : " + results.Count + ", totalListCount: " + totalListCount);
        }

        /// <summary>
        /// Key handler on the first row. Any key-down records whether a USB keyboard was used and
        /// counts as partial-mode activity. It returns true only to consume Up, and to consume Down
        /// in partial mode.
        /// </summary>
        private bool FirstListLayout_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if (FunctionProvider.IsUSBKeyboard(e))
                {
                    StateMachine.EntryViewState.isUSBKeyboard = true;
                }
                else
                {
                    StateMachine.EntryViewState.isUSBKeyboard = false;
                }
                SearchLogger.Log("StateMachine.EntryViewState.isUSBKeyboard = " + StateMachine.EntryViewState.isUSBKeyboard);
                if (partialTimeoutTimer != null)
                {
                    SearchLogger.Log("reset partialTimeoutTimer to " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT.ToString() + "ms");
                    // Treats the key as activity: the partial timeout interval is set back to the
                    // full PARTIAL_DEFAULT_TIMEOUT.
                    partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
                }
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        // Up always leaves the first row for the entry view, except in partial
                        // mode where there is no entry view to go to. The key is consumed in both
                        // cases.
                        if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                        {
                            viewManager.SetFocusToEntryView();
                        }
                        return true;
                    case "Down":
                        // In partial mode only the best-match row exists, so Down is swallowed
                        // rather than passed on.
                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets each row title. Row 0 reads as best match for the keyword, only for the search-all
        /// caller. Rows 1 and up use DomainCollection's category name for their list name.
        /// </summary>
        private void ResetCategoryTitle()
        {
            SearchLogger.Log("----- start");
            if (results[0] != null && CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
            {
                // The VIF fallback message is appended after the keyword title only on debug or
                // performance firmware.
                if (StateMachine.VIFState.fallbackMessage != "" && FunctionProvider.Instance.IsDebugOrPerfFirmwareBuildType())
                {
                    (results[0].GetList().GetBridge() as DataBridge)?.SetTitleText(
                        CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_MIX_CAJUL_BEST_MATCH_FOR
                            , StateMachine.EntryViewState.inputKeyword) + " " + StateMachine.VIFState.fallbackMessage);
                }
                else
                {
                    (results[0].GetList().GetBridge() as DataBridge)?.SetTitleText(
                        CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_MIX_CAJUL_BEST_MATCH_FOR
                            , StateMachine.EntryViewState.inputKeyword));
                }
            }

            // Starts at 1 because row 0 was handled above. Null entries are logged and skipped.
            for (int i = 1; i < totalListCount; i++)
            {
                if(results[i] != null)
                {
                    string categoryName = DomainCollection.GetCategoryName(results[i]?.GetList().Name);
                    SearchLogger.Log("----- categoryName : " + categoryName);
                    (results[i].GetList().GetBridge() as DataBridge)?.SetTitleText(categoryName);
                }
                else
                {
                    SearchLogger.Log("----- resultsList[i] === null !!!! why ??? ");
                }                
            }
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Shows the filled best-match row. If the data list is null or empty it falls back to the
        /// no-result view.
        /// </summary>
        private void ShowBestMatchCategoryList()
        {
            SearchLogger.Log("----- start");
            FunctionProvider.Instance.PerformanceCheck("SHOW_SEARCH_RESULT_START");
            SearchLogger.Log("-----BestMatchCollection.Instance.ModelSize:" + searchResultViewModel.CategoryLists[0].ModelSize);
            SearchLogger.Log("StateMachine.EnterPointState.enterPoint " + StateMachine.EnterPointState.enterPoint);
            // Uses DataList here, while OnBestMatchDataReady checked GetDataList(). Both must be
            // non-empty for the row to be shown.
            if (searchResultViewModel.CategoryLists[0].DataList?.Count > 0)
            {
                // The header logo is shown with the partial top padding only when both
                // voice-launch flags are true.
                if (StateMachine.EnterPointState.launchFromVIF && StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant)
                {
                    ProviderLogo.Instance.ShowHeaderLogo(ProviderLogo.PARTIAL_TOP_PADDING);
                }
                else
                {
                    ProviderLogo.Instance.HideHeaderLogo();
                }
                StateMachine.SearchResultViewState.isBestMatchShown = true;
                HideNoResultText();
                FunctionProvider.Instance.UpdateLayout(scrollViewV);
                // A popup keeps focus. This return also skips the storage search request and the
                // category-row start below.
                if (PopupManager.Instance.isPopupCreated)
                {
                    SearchLogger.Log("has popup view , no need set focus");
                    return;
                }
                else
                {
                    // Focus moves into the results only once IME input has finished or for a VIF
                    // launch. Otherwise focus stays in the entry view while the user types.
                    if (StateMachine.EntryViewState.isIMEInputFinish || StateMachine.EnterPointState.launchFromVIF)
                    {
                        SearchLogger.Log("IMEInputFinish: " + StateMachine.EntryViewState.isIMEInputFinish);
                        SearchLogger.Log("launchFromVIF: " + StateMachine.EnterPointState.launchFromVIF);
                        SearchLogger.Log("isIMEInputFinish is true or launchFromVIF is true, set focus to full search view");
                        SetFocus();
                    }
                }
                // Only the search-all caller asks CSFWrapper for storage results for the same
                // keyword. The apps-search caller skips it.
                if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                {
                    SearchLogger.Log("----- start CSFWrapper.Instance.RequestData");

                    CSFWrapper.Instance.RequestData(StateMachine.EntryViewState.inputKeyword, true);

                    SearchLogger.Log("----- end CSFWrapper.Instance.RequestData");
                }
                else
                {
                    SearchLogger.Log("--- It's Apps Search, skip CSF Search (USB Search)!");
                }
                // On an isSeroTV set the category rows are added right away. Elsewhere they are
                // added only when typing came from a USB keyboard, when the IME is hidden, or when
                // the keyword came from history, so that they do not appear under an open
                // on-screen keyboard.
                if (!isEachCategoryShown && CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName() && searchResultViewModel.DomainList.DomainSize() > 0 && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    if (StateMachine.EnterPointState.isSeroTV)
                    {
                        SearchLogger.Log("----- For Sero TV , display all retult lists when user input keywords ");
                        StartShowEachCategoryTimer();
                    }
                    else
                    {
                        SearchLogger.Log("----- For 16:9 TV isUSBKeyboard=" + StateMachine.EntryViewState.isUSBKeyboard);
                        SearchLogger.Log("----- Is IME Shown = " + StateMachine.EntryViewState.isIMEShown);
                        SearchLogger.Log("----- Is Search From History = " + StateMachine.EnterPointState.searchFromHistoryList);
                        if (StateMachine.EntryViewState.isUSBKeyboard || !StateMachine.EntryViewState.isIMEShown
                            || StateMachine.EnterPointState.searchFromHistoryList)
                        {
                            StartShowEachCategoryTimer();
                        }
                    }
                }
            }
            else
            {
                SearchLogger.Log("BestMatchTopResultCollection.Instance.DataList.Count == 0");
                // error case : show no result
                ShowNoResult(null);
            }
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Builds the background and scroll view only once. Later calls just log, so RenderView can
        /// run again without duplicating layouts.
        /// </summary>
        private void CreateBGView()
        {
            SearchLogger.Log("-----start");
            if (bgLayout == null)
            {
                // Fills its parent and is focusable. It starts hidden and stays hidden until
                // ShowResultView.
                bgLayout = new Layout(LayoutTypes.Linear);
                bgLayout.Name = "searchResultBgLayout";
                bgLayout.Focusable = true;
                bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                bgLayout.LayoutParam.Align = Aligns.CenterHorizontal;
                parentLayout.Add(bgLayout);
                bgLayout.Hide();

                // The named style string picks the component look. The scroll bar stays off until
                // ShowCategoryLists turns it on.
                scrollViewV = new ScrollView("C_ScrollViewV_02")
                {
                    Name = "scrollViewV",
                    ExpandClippingWidthToUIArea = false,
                    ScrollBarEnabled = false,
                };
                scrollViewV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                // The height follows the content, so the scroll view grows as rows are added.
                scrollViewV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToContentSize;

                // The gap between rows is set on the internal animatable layout when the style
                // provides one. The same gap is used in the go-to-top offset.
                Layout animatableScrollLayout = scrollViewV.GetElement("AnimatableScrollLayout") as Layout;
                if (animatableScrollLayout != null)
                {
                    animatableScrollLayout.LayoutParam.ItemGap = CommonDefine.RESULT_SCROLLVIEW_ITEM_GAP;
                }
                scrollViewV.KeyEvent += ScrollViewV_KeyEvent;
                bgLayout.Add(scrollViewV);
            }
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Handles Left/Right only from detent key devices, which move between rows instead of
        /// within them. Right goes to the first item of the next row; Left goes to the last item of
        /// the previous row. Other keys and devices return false.
        /// </summary>
        private bool ScrollViewV_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
            SearchLogger.Log("e.Key.DeviceClass : " + e.Key.DeviceClass);
            SearchLogger.Log("e.Key.DeviceSubClass : " + e.Key.DeviceSubClass);
            if (e.Key.State == Key.StateType.Down && FunctionProvider.IsDetentKeyDevice(e))
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Right":
                        // On the last row, Right hands off to FocusManager with a downward move
                        // instead of a row index.
                        if (curListIndex + 1 < totalListCount)
                        {
                            results[curListIndex + 1].GetList().SetFocusTo(0, 0);
                        }
                        else
                        {
                            FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
                        }
                        // Scrolls so the newly focused view is fully on screen, without animation.
                        scrollViewV.RequestChildOnScreen(SAFFocusMgr.GetInstance().GetFocus(), false);
                        return true;
                    case "Left":
                        // From the go-to-top icon, Left goes to the last item of the last row. For
                        // example, with 3 rows and 6 items in row 2, focus goes to (0, 5).
                        if (FocusManager.Instance.GetCurrentFocusView() == goToTopBgLayout.gotoTopIcon)
                        {
                            if (results[totalListCount - 1].GetList().GetBridge() is DataBridge lastBridge)
                            {
                                results[totalListCount - 1].GetList().SetFocusTo(0, lastBridge.GetItemCount(0) - 1);
                            }
                        }
                        else
                        {
                            // curListIndex 0 has no previous row, so Left returns to the entry
                            // view.
                            if (curListIndex > 0)
                            {
                                if (results[curListIndex - 1].GetList().GetBridge() is DataBridge prevBridge)
                                {
                                    results[curListIndex - 1].GetList().SetFocusTo(0, prevBridge.GetItemCount(0) - 1);
                                }
                                scrollViewV.RequestChildOnScreen(SAFFocusMgr.GetInstance().GetFocus(), false);
                            }
                            else
                            {
                                viewManager.SetFocusToEntryView();
                            }
                        }
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Relies on ShowBestMatchLoading having created noResultLayout. In partial mode the
        /// no-result height replaces the partial height, so ScreenAngleChangedReset keeps this
        /// height after a rotation.
        /// </summary>
        private void ShowNoResultText()
        {
            noResultLayout.ShowView();
            FunctionProvider.Instance.UpdateLayout(scrollViewV);

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                currentPartialViewHigh = CommonDefine.PARTIAL_SCREEN_NO_RESULT_HEIGHT;
                viewManager.SetSearchRootLayoutePositionY(CommonDefine.SCREEN_H - currentPartialViewHigh);
            }
            else
            {
                viewManager.SetSearchRootLayoutePositionY(0);
            }
            FunctionProvider.Instance.UpdateLayout(noResultLayout);
        }

        /// <summary>
        /// Speaks once focus has stayed put for 200 ms, then disposes its own timer so the next
        /// focus change creates a fresh one.
        /// </summary>
        private bool ttsSendTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("ttsSendTimer is timeout for 200ms, tts sendding.");
            if (ttsSendTimer != null)
            {
                ttsSendTimer.Stop();
                ttsSendTimer.Tick -= ttsSendTimerTick;
                ttsSendTimer.Dispose();
                ttsSendTimer = null;
            }
            VoiceGuide();
            return false;
        }

        /// <summary>
        /// Every list event counts as partial-mode activity. FocusChanged schedules TTS,
        /// ItemFocusLost forgets the spoken row, and RequestNextData updates curListIndex.
        /// </summary>
        private void OnLinearEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("-----e.EventType:" + e.EventType);
            if (partialTimeoutTimer != null)
            {
                SearchLogger.Log("reset partialTimeoutTimer to " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT.ToString() + "ms");
                partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
            }
            if (e.EventType == NList.ListEventType.FocusChanged)
            {
                // param[0..1] hold the previous group/item and param[2..3] the new ones. -1 in the
                // new pair means focus left the list, and nothing is spoken.
                if (e.param[2] != -1 && e.param[3] != -1)
                {
                    SearchLogger.Log("-----pre focus group index e.param[0]=" + e.param[0]);
                    SearchLogger.Log("-----pre focus item index  e.param[1]=" + e.param[1]);
                    SearchLogger.Log("-----current focus group index e.param[2]=" + e.param[2]);
                    SearchLogger.Log("-----current focus item index  e.param[3]=" + e.param[3]);
                    focusedItemIndex = e.param[3];

                    // When TTS is on, an existing timer only has its interval set back to 200. A
                    // new timer is created only when none is pending, so quick scrolling does not
                    // stack reads.
                    if (SystemSettingsWrapper.Instance.GetTtsSupport())
                    {
                        SearchLogger.Log("support tts");
                        if (ttsSendTimer != null)
                        {
                            ttsSendTimer.Interval = 200;
                        }
                        else
                        {
                            SearchLogger.Log("create ttsSendTimer for 200ms");
                            ttsSendTimer = new Timer(200);
                            ttsSendTimer.Tick += ttsSendTimerTick;
                            ttsSendTimer.Start();
                        }
                    }
                    else
                    {
                        SearchLogger.Log("does not support tts");
                    }
                }
            }
            else if (e.EventType == NList.ListEventType.ItemFocusLost)
            {
                // Clearing the name makes the next spoken read include the row title and item
                // count again.
                preFocusedListName = "";
            }
            else if (e.EventType == NList.ListEventType.RequestNextData)
            {
                // Treated as a sign that this list is now active. The list's grandparent is its
                // ResultListLayout, whose index in results becomes curListIndex.
                if (sender is NList tmp)
                {
                    SearchLogger.Log("-----:" + tmp.Name);

                    if (tmp.GetParent()?.GetParent() is ResultListLayout resultListLayout)
                    {
                        SearchLogger.Log("-----:" + resultListLayout.Name);
                        SetFocusToNthList(results.IndexOf(resultListLayout));
                    }
                }
                SearchLogger.Log("-----curListIndex=" + curListIndex);
            }
        }

        /// <summary>
        /// Builds the row prefix for TTS, for example "title, &lt;category&gt;, 3 &lt;items&gt;, "
        /// for a titled row of 3 items; the singular resource is used when the count is 1. It also
        /// records the row name as announced.
        /// </summary>
        private string GetCurrentListCommonTtsString()
        {
            string ttsString = "";

            if (results[curListIndex] != null)
            {
                if (results[curListIndex].GetList().GetBridge() is DataBridge bridge)
                {
                    if (!string.IsNullOrEmpty(bridge.GetTitleText(0)))
                    {
                        ttsString += bridge.GetTitleText(0) + ", " + Resources.COM_SID_CATEGORY + ", ";
                    }
                    if (bridge.GetItemCount(0) > 0)
                    {
                        ttsString += bridge.GetItemCount(0) + " ";
                        if (bridge.GetItemCount(0) == 1)
                        {
                            ttsString += Resources.COM_TV_SID_VOICE_GUIDE_ITEM + ", ";
                        }
                        else
                        {
                            ttsString += Resources.COM_TV_SID_VOICE_GUIDE_TIMTES + ", ";
                        }
                    }
                }
                // The name is recorded even when the bridge is not a DataBridge and the prefix
                // stays empty.
                preFocusedListName = results[curListIndex].Name;
            }

            return ttsString;
        }
        /// <summary>
        /// Speaks the focused item. It returns without speaking when no item is focused.
        /// </summary>
        void VoiceGuide(object o = null)
        {
            BaseModel currentModel = GetCurItem();
            if (currentModel == null)
            {
                SearchLogger.Log("-----model == null, return !!! ");
                return;
            }
            SearchLogger.Log("-----curListIndex : " + curListIndex);
            // The first read after a clear adds a "search results" lead. In full view it also adds
            // the keyword, which the partial view leaves out.
            if (!isFirstEnterTTsReaded)
            {
                SearchLogger.Log("read first enter tts");
                string ttsString = "";

                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    ttsString = Resources.COM_SEARCH_RESULTS + ", ";
                }
                else
                {
                    ttsString = Resources.COM_SEARCH_RESULTS + ", " + Resources.COM_TV_SEARCH_KEYWORD
                            + ", " + StateMachine.EntryViewState.inputKeyword + ", ";
                }

                ttsString += GetCurrentListCommonTtsString();
                ttsString += currentModel.GetTtsText();
                FunctionProvider.Instance.VoiceGuide(ttsString);

                isFirstEnterTTsReaded = true;
                SearchLogger.Log("end");
            }
            else
            {
                // Staying in the same row speaks only the item. Moving to another row repeats the
                // row prefix.
                if (preFocusedListName == results[curListIndex]?.Name)
                {
                    SearchLogger.Log("category not change, read normal tts");
                    FunctionProvider.Instance.VoiceGuide(currentModel.GetTtsText());
                }
                else
                {
                    SearchLogger.Log("category changed, read category tts");
                    // Starts with a space, while the first-read branch starts with the results
                    // lead.
                    string ttsString = " ";

                    ttsString += GetCurrentListCommonTtsString();
                    ttsString += currentModel.GetTtsText();

                    FunctionProvider.Instance.VoiceGuide(ttsString);
                    SearchLogger.Log("end");
                }
            }
        }

        /// <summary>
        /// Click handler shared by all rows. It checks that the sender's bridge has data, reads the
        /// model at the clicked index, sends the KPI event, may start the category rows, and then
        /// launches the item.
        /// </summary>
        private void ItemClicked(object sender, NList.ItemClickEventArgs e)
        {
            SearchLogger.Log("-----start e.Type = " + e.Type);
            SearchLogger.Log("-----start e.GroupIndex = " + e.GroupIndex);
            SearchLogger.Log("-----start e.ItemIndex = " + e.ItemIndex);

            if (sender is NList tmp && tmp != null)
            {
                SearchLogger.Log("-----:" + tmp.Name);
                // Covers both a non-DataBridge bridge and a row whose data has not arrived, where
                // the item count is below 1.
                if (!(tmp.GetBridge() is DataBridge bridge) || bridge.GetItemCount(0) < 1)
                {
                    SearchLogger.Log("-----error! bridge is null or not receive data yet");
                    return;
                }

                // Reads by item index only; e.GroupIndex is passed on to the KPI lookup of
                // domains.
                BaseModel curModel = bridge.GetData(e.ItemIndex) as BaseModel;
                if (curModel == null)
                {
                    SearchLogger.Log("curModel is null");
                    return;
                }
                SendSelectItemKpi(curModel, e.GroupIndex, e.ItemIndex, "n");

                // In full view a click on the best-match row can be the first trigger that adds
                // the category rows. They are built before the launch below.
                if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName() && !isEachCategoryShown && searchResultViewModel.DomainList.DomainSize() > 0 && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
                {
                    SearchLogger.Log("");
                    StartShowEachCategoryTimer();
                }
                ItemClickedImpl(curModel, e.ItemIndex);
            }
        }

        /// <summary>
        /// Sends the item-selection KPI. Position is 1-based, so item 0 is reported as 1.
        /// voiceSelect is "n" for clicks and "y" for voice ordinals. Any exception is logged and
        /// the event is dropped.
        /// </summary>
        private void SendSelectItemKpi(BaseModel itemModel, int groupIndex,int itemIndex, string voiceSelect = "na")
        {
            try
            {
                if (itemModel == null)
                {
                    SearchLogger.Log("-----itemModel == null, return !!! ");
                    return;
                }

                string category = "";

                // groupIndex indexes the model's domains directly. A model with no domains sends
                // no event.
                if (itemModel.domains != null && itemModel.domains.Count > 0)
                {
                    category = DomainCollection.GetCategoryName(itemModel.domains[groupIndex]);
                }
                else
                {
                    SearchLogger.Log("domains empty, return !!! ");
                    return;
                }
                string genre = "na";
                string CPname = "na";
                string CPprice = "na";
                string actiontype = "na";
                // The partial view reports every selection under the "voice search" category,
                // whatever the item's domain.
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    category = "voice search";
                }

                // Only types that start with "umd" and are longer than three characters get a
                // genre and an action type. All others send "na" for both.
                if (itemModel.type.Length > 3 && itemModel.type.Substring(0, 3) == "umd")
                {
                    genre = itemModel.genre;

                    // The action type follows availableType: a single provider gives "deeplink:"
                    // plus the provider name and price, several providers or channels give the
                    // detail page, and one channel gives "tune:" plus the channel name.
                    if ((itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION
                        || (itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION)
                    {
                        CPname = (itemModel as ProgramModel)?.programCpName;
                        CPprice = itemModel.price;
                        actiontype = "deeplink:" + CPname;
                    }
                    else if ((itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS)
                    {
                        actiontype = "page:Detail";
                    }
                    else if ((itemModel as ProgramModel)?.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
                    {
                        actiontype = "tune:" + (itemModel as ProgramModel)?.channelName;
                    }
                    else if (!string.IsNullOrEmpty((itemModel as ChannelModel)?.channelName))
                    {
                        actiontype = "tune:" + (itemModel as ChannelModel)?.channelName;
                    }
                }
                // Sends the model's group tag, title, position, search ID and entity position with
                // the values chosen above.
                KpiLogger.Instance.SendKpiEV003_VW(itemModel.type, category, itemIndex + 1, itemModel.title, genre, CPname, CPprice, voiceSelect,
                                                    itemModel.group_tag, itemModel.group_title, itemModel.group_pos, itemModel.search_id, itemModel.entity_pos, actiontype);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        private void ItemClickedImpl(BaseModel itemModel, int itemIndex)
        {
            SearchLogger.Log("");
            // The exit method is set to "select" before the network check, so it is recorded even
            // when the launch stops at the network popup.
            KpiLogger.Instance.pgExitMethod = "select";
            // Without a network only the check-network popup is shown. The sentence request,
            // recent-selection record and launch are all skipped.
            if (!FunctionProvider.Instance.GetNetworkState())
            {
                PopupManager.Instance.CreatePopup("ask_check_network");
                SearchLogger.Log("-----network error!");
                return;
            }

            try
            {
                if (itemModel == null)
                {
                    SearchLogger.Log("-----itemModel == null, return !!! ");
                    return;
                }

                // With the viewing-history privacy setting on, the selected item's raw data, the
                // query uuid and the search type are sent as JSON with the keyword and item index.
                if (SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy())
                {
                    SearchLogger.Log("Privacy == true, call sentence API");
                    Dictionary<string, object> body = new Dictionary<string, object>()
                    {
                        {"uuid", StateMachine.SearchQueryState.uuid},
                        {"search_type", StateMachine.SearchQueryState.searchType},
                        {"selected", itemModel.rawData.ToDictionary()},
                    };
                    int itemToIndex = itemIndex;
                    SearchLogger.Log("itemToIndex: " + itemToIndex + ", body: " + body.ToJsonString());
                    ServerAPI.Instance.RequestSentences(StateMachine.EntryViewState.inputKeyword, itemToIndex, body.ToJsonString());

                }
                else
                {
                    SearchLogger.Log("Privacy == false, do nothing");
                }
                // Only the search-all caller adds the selection to the recent-selection
                // collection.
                if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                {
                    RecentSearchSelectionCollection.Instance.AddItem(itemModel.search_id, itemModel.type, itemModel.title, itemModel.imagePath, (string)itemModel.rawData);
                }

                // A locked item does not launch here. IsLock shows the PIN popup and launches
                // later, when the PIN is accepted.
                if (!IsLock(itemModel))
                {
                    Run(itemModel);
                }

            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Checks the adult lock for program, channel and VC channel models through the parent-lock
        /// plugin (single rating or multi-rating JSON), and for game models through the game rating
        /// plugin. Returns true when a PIN popup was raised.
        /// </summary>
        private bool IsLock(BaseModel itemModel)
        {
            if (itemModel is ProgramModel || itemModel is ChannelModel || itemModel is VCChannelModel)
            {
                if (ParentLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue)
                    || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(itemModel.originalMultiRatingJsonString))
                {
                    // Removes any earlier PIN listener first, so only the most recently chosen
                    // item launches. The new listener removes itself and then runs the item it
                    // captured.
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT,
                            o =>
                            {
                                SearchLogger.Log("Pins correct.");
                                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                                Run(itemModel);
                            });
                    // The parent-lock popup name differs from the game one used below.
                    PopupManager.Instance.CreatePopup("pippopup");
                    return true;
                }
            }
            else if (itemModel is GameModel)
            {
                if (GHRatingLockPluginWrapper.Instance.CheckAdultLock(itemModel.originalRatingValue))
                {
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                    EventMediator.On(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT,
                            o =>
                            {
                                SearchLogger.Log("Pins correct.");
                                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT);
                                Run(itemModel);
                            });
                    PopupManager.Instance.CreatePopup("game_pinpopup");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Final launch step, reached from ItemClickedImpl or from the PIN listener. It hands the
        /// model to RunDetail.
        /// </summary>
        private void Run(BaseModel itemModel)
        {
            SearchLogger.Log("----- start");
            if (itemModel == null)
            {
                SearchLogger.Log("-----itemModel == null, return !!! ");
                return;
            }
            SearchLogger.Log("-----type[" + itemModel.type + "], ***** title[" + itemModel.title + "]");
            RunDetail.Instance.LaunchSearchItem(itemModel);
            SearchLogger.Log("----- end");
        }

        private NList GetCurList()
        {
            // Indexes results directly with curListIndex. Callers depend on SetFocusToNthList,
            // RemoveResultList and ClearSearchResultView keeping that index pointing at a row.
            return results[curListIndex].GetList();
        }

        private BaseModel GetCurItem()
        {
            // Returns null when the row has no bridge or no item is focused (a negative item
            // index). VoiceGuide then speaks nothing.
            if (GetCurList()?.GetBridge() == null)
            {
                SearchLogger.Log("----- (GetCurList())?.GetBridge() == null");
                return null;
            }
            GetCurList().GetFocusedItemIndex(out int currentGroupIndex, out int currentItemIndex);

            SearchLogger.Log("----- after GetFocusedItemIndex : " + currentItemIndex);
            if (currentItemIndex < 0)
            {
                return null;
            }
            return (GetCurList()?.GetBridge() as DataBridge)?.GetData(currentItemIndex, 0) as BaseModel;
        }

        /// <summary>
        /// Switches the partial view to full screen. A uint argument is the animation delay in ms.
        /// Any other argument, including null from VoiceNavigation, uses 500 ms and first asks
        /// UpArrow whether the switch is allowed.
        /// </summary>
        private void ChangePartialToFull(object o = null)
        {
            SearchLogger.Log("----- start");

            // A uint caller skips the arrow-condition check; others are refused while that check
            // fails.
            if (!(o is uint) && !UpArrow.CheckArrowShowCondition())
            {
                SearchLogger.Log("----- Ambient or ArtStore app is on, not change to full screen");
                return;
            }

            // Full screen has no inactivity exit, so the partial timeout is disposed before the
            // shown type changes.
            if (partialTimeoutTimer != null)
            {
                SearchLogger.Log("close partialTimeoutTimer before change to full view");
                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }

            // The shown type changes before the UI-type call. If that call throws, the method
            // returns with the state already marked full screen.
            StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;
            try
            {
                AppContextExtension.SetUIType(UIType.Fullscreen);

                viewManager.SetSearchRootLayoutOpacity(1);
                UIType uiType = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + uiType);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return;
            }

            ProviderLogo.Instance.PartialToFull();

            // Gives the best-match row its full-screen focus colour, if the row exists.
            if (results.Count > 0)
            {
                results[0].SetFocusColor();
                FunctionProvider.Instance.UpdateLayout(results[0]);
            }

            // The full view leaves room for the entry view at the top, unlike the zero padding of
            // partial mode.
            viewManager.SetBgViewTopPadding(CommonDefine.ENTRY_VIEW_AREA_UNIT_H);
            FunctionProvider.Instance.UpdateLayout(scrollViewV);

            //Play animation
            uint animationDelayTime = 500;
            // For example, 0u means no animation: the root layout is placed at Y 0 right away and
            // the timer fires with no delay. Any other value starts the animation, and the timer
            // waits that long.
            if(o is uint)
            {
                SearchLogger.Log("----- animation delay is set to " + animationDelayTime);
                animationDelayTime = (uint) o;
            }
            if (viewManager?.GetSearchRootLayout() != null)
            {
                if (animationDelayTime != 0)
                {
                    ViewAnimation.Instance.PartialToFullViewAnimationStart(viewManager.GetSearchRootLayout());
                }
                SearchLogger.Log("----- clear theme background color chip ");
                // Drops the theme background chip and turns the root background on, since the
                // partial view was shown without it.
                viewManager.GetSearchRootLayout().ClearBackground();
                try
                {
                    viewManager.GetSearchRootLayout().BackgroundEnabled = true;
                }
                catch (Exception e)
                {
                    SearchLogger.Log("----- error : " + e);
                }
                if (animationDelayTime == 0)
                {
                    viewManager.SetSearchRootLayoutePositionY(0);
                }
            }

            // Restarting replaces any pending switch, so only one end-of-animation tick runs.
            if (partialToFullTimer != null)
            {
                partialToFullTimer.Stop();
                partialToFullTimer.Tick -= PartialToFullTimerTick;
                partialToFullTimer.Dispose();
                partialToFullTimer = null;
            }
            partialToFullTimer = new Timer(animationDelayTime);
            partialToFullTimer.Tick += PartialToFullTimerTick;
            partialToFullTimer.Start();

            // Shows the current keyword in the entry view, which the partial view did not display.
            viewManager?.SetEntryViewKeyword(StateMachine.EntryViewState.inputKeyword);
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Completes the switch after the delay. It adds the category rows if needed, makes the
        /// window opaque, ends the animation, focuses the first row, disposes the timer and records
        /// the full-screen page-enter time.
        /// </summary>
        private bool PartialToFullTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("----- start");
            // Unlike the other callers, this check does not test the shown type, since the type
            // was just set to full screen.
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName() && !isEachCategoryShown && searchResultViewModel.DomainList.DomainSize() > 0)
            {
                StartShowEachCategoryTimer();
            }
            SearchLogger.Log("-----Window.Instance.SetTransparency(false)");
            Tizen.NUI.Window.Instance.SetTransparency(false);

            ViewAnimation.Instance.PartialToFullViewAnimationEnd();
            if (results.Count > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(results[0].GetList());
            }

            if (partialToFullTimer != null)
            {
                partialToFullTimer.Stop();
                partialToFullTimer.Tick -= PartialToFullTimerTick;
                partialToFullTimer.Dispose();
                partialToFullTimer = null;
            }

            try
            {
                KpiLogger.Instance.UpdateKpiPGEnterTime(KpiConstants.PageName.FullscreenResultPage);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("----- Exception " + ex);
            }

            SearchLogger.Log("----- end");
            return false;
        }

        /// <summary>
        /// Shared key handler for every row's list. It tracks the keyboard type on key-down and
        /// runs the voice step command on XF86VoiceControl. It always returns false, so the list
        /// still handles the key itself.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
                SearchLogger.I("----- curListIndex : " + curListIndex);
                if (FunctionProvider.IsUSBKeyboard(e))
                {
                    StateMachine.EntryViewState.isUSBKeyboard = true;
                }
                else
                {
                    StateMachine.EntryViewState.isUSBKeyboard = false;
                }
                SearchLogger.Log("StateMachine.EntryViewState.isUSBKeyboard = " + StateMachine.EntryViewState.isUSBKeyboard);

                if (e.Key.KeyPressedName == "XF86VoiceControl")
                {
                    MoveToNthProcess();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Only sets curListIndex. Callers move the actual focus themselves.
        /// </summary>
        private void SetFocusToNthList(int nth)
        {
            curListIndex = nth;
            SearchLogger.Log("-----set focus to " + curListIndex + "th list named:" + GetCurList()?.Name);
        }

        /// <summary>
        /// Applies a voice step command read from system settings. MOVE_DOWN_BY_N and MOVE_UP_BY_N
        /// move by rows, and MOVE_NTH focuses item number step in the current row; left and right
        /// moves are ignored.
        /// </summary>
        private void MoveToNthProcess()
        {
            SearchLogger.Log("-----start");
            int indexBy = -1;
            SystemSettings.GetValueString(SystemSettingsKey.VoiceactionAction, out string action);
            SystemSettings.GetValueInt(SystemSettingsKey.VoiceactionStep, out int step);
            SearchLogger.Log("action=" + action + ", step=" + step);
            switch (action)
            {
                case "MOVE_DOWN_BY_N":
                    // Moves only when the target row exists. For example, with 4 rows, at row 1
                    // with step 2: 4 > 3, so focus goes to row 3; with step 3 the command is only
                    // logged.
                    if (totalListCount > curListIndex + step)
                    {
                        SetFocusToNthList(curListIndex + step);
                        FocusManager.Instance.SetCurrentFocusView(GetCurList());
                    }
                    else
                    {
                        SearchLogger.Log("----- error~ curFocusListIndex + step out of range !!!");
                    }
                    break;
                case "MOVE_UP_BY_N":
                    // Moving up stops at row 0. For example, row 1 with step 2 gives -1 and is
                    // refused.
                    if ((curListIndex - step) >= 0)
                    {
                        SetFocusToNthList(curListIndex - step);
                        FocusManager.Instance.SetCurrentFocusView(GetCurList());
                    }
                    else
                    {
                        SearchLogger.Log("----- error~ curFocusListIndex - step out of range !!!");
                    }
                    break;
                case "MOVE_NTH":
                    indexBy = step;
                    break;
                case "MOVE_LEFT_BY_N":
                    break;
                case "MOVE_RIGHT_BY_N":
                    break;
                default:
                    break;
            }

            // indexBy is still -1 unless MOVE_NTH ran. Step 0 is accepted and focuses the first
            // item.
            if (indexBy >= 0)
            {
                GetCurList()?.SetFocusTo(0, indexBy);
            }

            SearchLogger.Log("-----end");
        }

        private void VoiceNavigation(object o = null)
        {
            SearchLogger.Log("-----start");
            // Triggered by COMMONSEARCH_VOICE_NAVIGATION. A null action is ignored, and any action
            // counts as partial-mode activity.
            if (o == null)
            {
                return;
            }
            string action = o as string;

            SearchLogger.Log("action : " + action);

            if (partialTimeoutTimer != null)
            {
                SearchLogger.Log("reset partialTimeoutTimer to " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT.ToString() + "ms");
                partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
            }

            // "MORE" logs the view-more KPI and page-out, then switches to full screen with the
            // default animation.
            if (action == "MORE")
            {
                KpiLogger.Instance.SendKpiEV004("viewmore");
                KpiLogger.Instance.SendKpiPageOut("viewmore");
                ChangePartialToFull();
            }
            SearchLogger.Log("-----end");
            return;
        }

        /// <summary>
        /// Selects the Nth item that the user sees by voice. The ordinal is 1-based and counts from
        /// the first fully visible item of the current row. It focuses that item, sends a voice KPI
        /// and launches it.
        /// </summary>
        void VoiceOrdinalSelection(object o = null)
        {
            SearchLogger.Log("-----start");
            if (o == null)
            {
                return;
            }
            // The payload must be a boxed int; other types throw on this cast.
            int index = (int)o;

            SearchLogger.Log("action : " + index);

            int targetItemIndex = -1;
            int targetListIndex = -1;

            SearchLogger.I("----- curListIndex : " + curListIndex + " curFocusedItemIndex : " + focusedItemIndex);
            if (partialTimeoutTimer != null)
            {
                SearchLogger.Log("reset partialTimeoutTimer to " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT.ToString() + "ms");
                partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
            }
            targetListIndex = curListIndex;
            results[curListIndex].GetList().GetFirstCompleteVisibleItemIndex(out int visibleGroupIndex, out int visibleItemIndex);
            SearchLogger.Log("----- focusedGroupIndex1 : " + visibleGroupIndex + " focusedItemIndex1 : " + visibleItemIndex);
            // For example, first fully visible item 4 and ordinal 2 give target 4 + 2 - 1 = 5.
            targetItemIndex = visibleItemIndex + index - 1;
            SearchLogger.I("----- targetListIndex : " + targetListIndex + " targetItemIndex : " + targetItemIndex);
            // Focus moves before the range check below, so an index past the end still reaches
            // SetFocusTo.
            if (targetItemIndex >= 0 && targetListIndex >= 0)
            {
                SearchLogger.I("");
                results[targetListIndex].GetList().SetFocusTo(0, targetItemIndex);
            }

            // A negative target, a missing bridge or a target at or past the item count ends here
            // without a launch.
            if (targetItemIndex < 0 || results[curListIndex].GetList().GetBridge() == null || targetItemIndex >= results[curListIndex].GetList().GetBridge().GetItemCount(0))
            {
                SearchLogger.E("----- error !!! targetItemIndex < 0 || targetItemIndex >= resultsList[curListIndex].GetBridge().GetItemCount(0) !!! return !!!");
                return;
            }
            // The KPI uses group 0 and "y" for a voice selection, then the normal click path runs.
            BaseModel targetModel = (results[curListIndex].GetList().GetBridge() as DataBridge)?.GetData(targetItemIndex, 0) as BaseModel;
            if (targetModel != null)
            {
                SendSelectItemKpi(targetModel, 0,targetItemIndex ,"y");
                ItemClickedImpl(targetModel, targetItemIndex);
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Resets everything for a new search. The best-match row is kept but hidden with opacity 0
        /// and its data emptied, so OnBestMatchDataReady can reuse it. The go-to-top item is
        /// detached, and the view-model data is cleared last.
        /// </summary>
        private void ClearSearchResult()
        {
            SearchLogger.Log("-----");
            if (results != null && results.Count > 0)
            {
                SearchLogger.Log("----- Reset Best Match List Data");
                // Opacity 0 keeps the old items from flashing before the new data arrives.
                results[0].Opacity = 0;//clear pre item
                results[0].ClearData();

                goToTopBgLayout.Unparent();
            }

            ClearSearchResultView();

            searchResultViewModel.ClearSearchResultData();
        }

        private void ClearSearchResultView()
        {
            SearchLogger.Log("-----");
            // Hides the logo, loading and no-result views. It removes the category rows but keeps
            // the best-match row, then resets every counter and flag for the next result.
            ProviderLogo.Instance.HideHeaderLogo();
            HideBestMatchLoading(null);
            HideNoResultText();
            // Removes from the last row down to row 1, so each RemoveAt leaves the indexes still
            // to visit in place. For example, totalListCount 4 removes rows 3, 2 and 1.
            for (int i = (totalListCount - 1); i > 0; i--)
            {
                RemoveResultList(i);
            }

            // Hide and Unparent both use ?. because this can run before ShowBestMatchLoading has
            // created the go-to-top item.
            goToTopBgLayout?.Hide();
            goToTopBgLayout?.Unparent();
            FunctionProvider.Instance.UpdateLayout(parentLayout);
            isFirstEnterTTsReaded = false;
            StateMachine.SearchResultViewState.isBestMatchShown = false;
            isEachCategoryShown = false;
            curListIndex = 0;
            totalListCount = 0;
            focusedItemIndex = 0;
            preFocusedListName = "";

            // The timer is only stopped, not disposed. StartShowEachCategoryTimer restarts the
            // same instance later.
            if (showEachCategoryTimer != null)
            {
                showEachCategoryTimer.Stop();
            }
        }

        /// <summary>
        /// Shows the no-result view. It runs for the no-results event and for the empty-data
        /// fallbacks. The logo choice comes first, so it also happens when the guard below returns.
        /// </summary>
        private void ShowNoResult(object o)
        {
            SearchLogger.Log("-----");
            if(StateMachine.EnterPointState.launchFromVIF && StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant)
            {
                ProviderLogo.Instance.ShowHeaderLogo(ProviderLogo.PARTIAL_NO_RESULT_TOP_PADDING);
            }
            else
            {
                ProviderLogo.Instance.HideHeaderLogo();
            }
            // If the best-match category has models, this is ignored, so a late no-result event
            // cannot hide results that are already shown.
            if (searchResultViewModel.CategoryLists[0].ModelSize > 0)
            {
                SearchLogger.Log("----- error ----- BestMatchTopResultCollection.Instance.ModelSize > 0, not show no result text !!! ");
                return;
            }
            HideBestMatchLoading(null);
            ShowNoResultText();

            StateMachine.SearchResultViewState.isNoResultShown = true;
            // In partial mode the no-result view gets a fresh inactivity timeout, which exits the
            // app if there is no activity.
            if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                if (partialTimeoutTimer != null)
                {
                    partialTimeoutTimer.Stop();
                    partialTimeoutTimer.Tick -= PartialTimoutTimerTick;
                    partialTimeoutTimer.Dispose();
                    partialTimeoutTimer = null;
                }
                SearchLogger.Log("create partialTimeoutTimer for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT.ToString() + "ms");
                partialTimeoutTimer = new Timer(CommonDefine.PARTIAL_DEFAULT_TIMEOUT);
                partialTimeoutTimer.Tick += PartialTimoutTimerTick;
                partialTimeoutTimer.Start();
            }

            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("has popup view , no need set focus");
            }
            else
            {
                // Focus returns to the entry view for the recent-first-screen entry, or for a
                // voice entry outside partial mode, and the IME show method is recorded as
                // "launch". With a popup open, focus is left alone.
                if (StateMachine.EnterPointState.enterPoint == "firstscreen_recent" || (StateMachine.EnterPointState.enterPoint == "voice" && (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)))
                {
                    SearchLogger.Log("set focus to entry view");
                    KpiLogger.Instance.IMEShowMethod = "launch";
                    viewManager.SetFocusToEntryView();
                }
            }
        }

        private void HideNoResultText()
        {
            // The no-result flag is cleared only when the layout exists.
            if (noResultLayout != null)
            {
                noResultLayout.Hide();
                StateMachine.SearchResultViewState.isNoResultShown = false;
            }
        }

        /// <summary>
        /// Creates the go-to-top, no-result and loading layouts on first use, then shows loading.
        /// The no-result and loading layouts are added to scrollViewV, so CreateBGView must have
        /// run first.
        /// </summary>
        private void ShowBestMatchLoading(object o = null)
        {
            SearchLogger.Log("show best match loading");
            HideNoResultText();
            if (goToTopBgLayout == null)
            {
                // The go-to-top item's offset is the row scroll offset plus the list height plus
                // the row gap. Its extra height is the focused background height minus the list
                // height, so it lines up with a list row.
                goToTopBgLayout = new GotoTopScrollItem(ScrollView.ScrollItemLayout.ScrollTypes.LIST_HORIZONTAL_GROUPING, ResultListLayout.LIST_SCROLL_OFFSET + ResultListLayout.LIST_H + CommonDefine.RESULT_SCROLLVIEW_ITEM_GAP, ResultListLayout.LIST_FOCUSED_BG_UNIT_H - ResultListLayout.LIST_H);
                goToTopBgLayout.Hide();
                goToTopBgLayout.gotoTopIcon.KeyEvent += GotoTopIcon_KeyEvent;
                goToTopBgLayout.gotoTopIcon.Execute += GotoTopIcon_Execute;
            }

            // Created hidden. ShowNoResultText reveals it only when there are no results.
            if (noResultLayout == null)
            {
                noResultLayout = new NoResultLayout();
                scrollViewV.Add(noResultLayout);
                noResultLayout.Hide();
            }

            if (loadingLayout == null)
            {
                loadingLayout = new BestMatchLoadingLayout();
                scrollViewV.Add(loadingLayout);
            }

            // Re-lays out the inner scroll layout so the loading item takes its place at once.
            loadingLayout.Show();
            FunctionProvider.Instance.UpdateLayout((scrollViewV.GetElement("AnimatableScrollLayout") as Layout));
            SearchLogger.Log("---loading show---");
            StateMachine.SearchResultViewState.isLoadingViewShow = true;
        }

        /// <summary>
        /// Return on the go-to-top icon scrolls back to the first row and consumes the key. Execute
        /// covers other ways of activating it.
        /// </summary>
        private bool GotoTopIcon_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                GotoTopList();
                return true;
            }
            return false;
        }

        private void GotoTopIcon_Execute(object sender, Component.ExecuteEventArgs e)
        {
            GotoTopList();
        }

        private void GotoTopList()
        {
            // Scrolls with animation to the best-match row, makes it current, and focuses its
            // first item.
            scrollViewV.RequestChildOnScreen(results[0], true);
            SetFocusToNthList(0);
            FocusManager.Instance.SetCurrentFocusView(GetCurList());
            GetCurList()?.SetFocusTo(0, 0);
        }

        /// <summary>
        /// Hides loading without removing it, so it can be shown again for the next keyword.
        /// </summary>
        private void HideBestMatchLoading(object o)
        {
            SearchLogger.Log("-----");
            if (loadingLayout != null)
            {
                StateMachine.SearchResultViewState.isLoadingViewShow = false;
                loadingLayout.Hide();
                SearchLogger.Log("---loading hide---");
            }
        }

        /// <summary>
        /// Timer step after StartShowEachCategoryTimer has built the rows. It turns on the scroll
        /// bar and appends the go-to-top item after the last category row. It gives up and clears
        /// isEachCategoryShown when no best-match row is shown.
        /// </summary>
        private void ShowCategoryLists()
        {
            SearchLogger.Log("----- start");
            if (!(StateMachine.SearchResultViewState.isBestMatchShown))
            {
                SearchLogger.Log("top result list has not shown, it maybe has some issue");
                isEachCategoryShown = false;
                return;
            }
            if (scrollViewV != null)
            {
                scrollViewV.ScrollBarEnabled = true;

                // Appended last, so it sits below every category row that exists at this moment.
                scrollViewV.Add(goToTopBgLayout);
                goToTopBgLayout.Show();
                FunctionProvider.Instance.UpdateLayout(scrollViewV);
                
            }

            // Signals that the detail background layout can be created now that all rows are
            // present.
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT);
            SearchLogger.Log("----- end");
        }

        private bool ShowEachCategoryTimerCB(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("-----");
            // Returning false makes the 50 ms timer fire once per start.
            ShowCategoryLists();

            return false;
        }

        /// <summary>
        /// Marks the categories as shown first, so repeat triggers are skipped. It then restarts
        /// the single-shot timer and builds a row for each category from 1 up to CATEGORY_COUNT_MAX
        /// - 1 that has models.
        /// </summary>
        private void StartShowEachCategoryTimer()
        {
            SearchLogger.Log("-----");
            isEachCategoryShown = true;
            if (showEachCategoryTimer == null)
            {
                showEachCategoryTimer = new Timer(50);
                showEachCategoryTimer.Tick += ShowEachCategoryTimerCB;
            }

            // Stop then Start restarts the count from zero even if a tick was pending.
            showEachCategoryTimer.Stop();
            showEachCategoryTimer.Start();

            try
            {
                // The rows are built right away, before the timer fires, so ShowCategoryLists can
                // place the go-to-top item after them.
                if(CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                {
                    for (int i = 1; i < CommonDefine.CATEGORY_COUNT_MAX; i++)
                    {
                        if (searchResultViewModel.CategoryLists[i].ModelSize > 0)
                        {
                            DataBridge bridge = new DataBridge(searchResultViewModel.CategoryLists[i].GetDataList());
                            CreateCategoryList(searchResultViewModel.DomainList.GetDomainByIndex(i), bridge);
                        }
                    }
                    ResetCategoryTitle();
                }
            }
            catch (StackOverflowException e)
            {
                SearchLogger.Log("Exception: " + e);
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception : " + e);
            }
        }

        private void ShowServerErrorPopup(object o)
        {
            SearchLogger.Log("-----");
            // The server error popup receives the event payload as text; a non-string payload
            // becomes null.
            PopupManager.Instance.CreatePopup("server_return_error", o as string);
        }

        private void ShowRecoverableServerErrorPopup(object o)
        {
            SearchLogger.Log("-----");
            PopupManager.Instance.CreatePopup("recoverable_server_error Popup");
        }

        private void ShowNetworkErrorPopup(object o)
        {
            SearchLogger.Log("-----");
            PopupManager.Instance.CreatePopup("ask_check_network");
        }

        /// <summary>
        /// On a language change it rebuilds row titles and refreshes list data only when results
        /// are shown. The no-result text is always refreshed when that layout exists.
        /// </summary>
        private void LanguageChangeCB(object para)
        {
            SearchLogger.Log("-----");
            if (StateMachine.SearchResultViewState.isBestMatchShown)
            {
                ResetCategoryTitle();
                UpdateAllLists();
            }
            noResultLayout?.RestText();
        }

        private void UpdateAllLists()
        {
            // Asks each live row's DataBridge to refresh its items so their text follows the new
            // language.
            for (int i = 0; i < totalListCount; i++)
            {
                if (results[i].GetList().GetBridge() != null)
                {
                    (results[i].GetList().GetBridge() as DataBridge)?.UpdateData();
                }
            }
        }

        /// <summary>
        /// Positions the root layout. Partial mode puts it at SCREEN_H minus the default partial
        /// height with no top padding. Full mode puts it at Y 0 with room for the entry view.
        /// </summary>
        public void SetPartialView(bool isPartialView)
        {
            if (isPartialView)
            {
                currentPartialViewHigh = CommonDefine.PARTIAL_SCREEN_HEIGHT;
                viewManager.SetSearchRootLayoutePositionY(CommonDefine.SCREEN_H - currentPartialViewHigh);
                viewManager.SetBgViewTopPadding(0);
            }
            else
            {
                viewManager.SetSearchRootLayoutePositionY(0);
                viewManager.SetBgViewTopPadding(CommonDefine.ENTRY_VIEW_AREA_UNIT_H);
            }
        }

        /// <summary>
        /// Handles storage data changes. "UPDATE" refreshes one item of a category row,
        /// "UPDATE_ALL" updates every storage row type, and other actions are only logged.
        /// int.Parse throws on an index that is not an integer string.
        /// </summary>
        private void OnUpdateUSBData(object para)
        {
            SearchLogger.Log("----- start para = " + para);

            if(para is LitJson.JsonData jsonData)
            {
                SafeJson json = SafeJson.Parse(jsonData);
                // The payload is expected to be LitJson data; anything else is ignored.
                string action = (string)json["action"];

                switch(action){
                    case "UPDATE":
                        UpdateUSBContentRows((string)json["category"]
                                                , int.Parse((string)json["index"], CultureInfo.InvariantCulture));
                    break;
                    case "UPDATE_ALL":
                        UpdateAllUSBTypeRows((string)json["updateType"]);
                    break;
                    default:
                        SearchLogger.Log("----- action=" + action);
                    break;
                }
            }

            SearchLogger.Log("----- end");
        }

        private void UpdateUSBContentRows(string domainName, int index)
        {
            SearchLogger.Log("----- start domainName = " + domainName 
                            + ", index = " + index);
            // -1 means the domain is unknown and nothing is updated.
            int collectionIndex = searchResultViewModel.DomainList.Index(domainName);
            if (collectionIndex > -1)
            {
                for (int i = 0; i < totalListCount; i++)
                {
                    // Matches by the domain name appearing in the row name. Only the first visible
                    // matching row with data and a bridge is updated.
                    if (results[i]?.Name.Contains(domainName) == true)
                    {
                        if (results[i]?.Visibility == true && results[i].GetList().GetBridge() != null
                            && searchResultViewModel.CategoryLists[collectionIndex].ModelSize > 0)
                        {
                            (results[i].GetList().GetBridge() as DataBridge)?.UpdateItem(index);
                            break;
                        }
                    }
                }
            }
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Brings one storage row in line with its category data. A matching row with data has its
        /// data reset; a matching row without data is removed. With no matching row, a new one is
        /// added when updateType is "REQUEST_DATA_REAY".
        /// </summary>
        private void UpdateUSBTypeRow(string domainName, string updateType)
        {
            SearchLogger.Log("----- start domainName=" + domainName);
            int collectionIndex = searchResultViewModel.DomainList.Index(domainName);
            // Index 0 is the best-match category and -1 is unknown, so both are left alone.
            if (collectionIndex > 0)
            {
                // Scans from the last row down to row 1 and stops at the first row whose name
                // contains the domain.
                for (int i = totalListCount - 1; i > 0; i--)
                {
                    SearchLogger.Log("-----results[" + i + "]");
                    if (results[i].Name.Contains(domainName))
                    {
                        if (searchResultViewModel.CategoryLists[collectionIndex] != null && searchResultViewModel.CategoryLists[collectionIndex].ModelSize > 0)
                        {
                            SearchLogger.Log(domainName + "USB removed, reset data");
                            (results[i].GetList().GetBridge() as DataBridge)?.NotifyDataReset(true);
                            // After the data reset, if the go-to-top icon holds focus, it is
                            // scrolled back into view because the rows above it may have changed
                            // size.
                            if (FocusManager.Instance.GetCurrentFocusView() == goToTopBgLayout.gotoTopIcon)
                            {
                                SearchLogger.Log("-----");
                                scrollViewV.RequestChildOnScreen(goToTopBgLayout);
                            }
                        }
                        else
                        {
                            SearchLogger.Log("----- remove " + domainName);
                            // If the removed row holds focus, focus first moves up so that it is
                            // not left on a disposed list.
                            if (FocusManager.Instance.GetCurrentFocusView() != goToTopBgLayout.gotoTopIcon && curListIndex == i)//focus is on this category
                            {
                                SearchLogger.Log("-----");
                                FocusManager.Instance.MoveFocus(View.FocusDirection.Up);
                                RemoveResultList(i);
                            }
                            else if(FocusManager.Instance.GetCurrentFocusView() == goToTopBgLayout.gotoTopIcon)
                            {
                                SearchLogger.Log("-----");
                                RemoveResultList(i);
                                scrollViewV.RequestChildOnScreen(results[totalListCount - 1]);
                            }
                            else
                            {
                                SearchLogger.Log("-----");
                                RemoveResultList(i);

                            }
                        }
                        // Returns after handling the first match, so at most one row changes per
                        // call.
                        return;
                    }
                }

                if (updateType == "REQUEST_DATA_REAY")
                {
                    SearchLogger.Log("-----");
                    var tmp = FocusManager.Instance.GetCurrentFocusView();
                    // Detaches the go-to-top item and adds it again after the new row, so it stays
                    // last. Its focus is restored if it had focus.
                    goToTopBgLayout.Unparent();
                    AddCategoryList(domainName);
                    scrollViewV.Add(goToTopBgLayout);
                    if(tmp == goToTopBgLayout.gotoTopIcon)
                    {
                        FocusManager.Instance.SetCurrentFocusView(goToTopBgLayout.gotoTopIcon);
                    }
                }
            }
            SearchLogger.Log("----- end");
        }

        private void UpdateAllUSBTypeRows(string updateType)
        {
            SearchLogger.Log("----- start");
            // A storage removal resets the best-match row data before the category rows are
            // updated.
            if (updateType == "STORAGE_REMOVED")
            {
                SearchLogger.Log("-----need reset");
                (results[0].GetList().GetBridge() as DataBridge)?.NotifyDataReset(true); 
            }

            // Category rows are updated only in full view and once they exist. Each storage type
            // is checked only if its domain index is above 0.
            if(StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                if (isEachCategoryShown)
                {
                    if(searchResultViewModel.DomainList.Index("USB_MUSIC") > 0)
                    {
                        UpdateUSBTypeRow("USB_MUSIC", updateType);
                    }
                    if(searchResultViewModel.DomainList.Index("USB_PHOTO") > 0)
                    {
                        UpdateUSBTypeRow("USB_PHOTO", updateType);
                    }
                    if(searchResultViewModel.DomainList.Index("USB_VIDEO") > 0)
                    {
                        UpdateUSBTypeRow("USB_VIDEO", updateType);
                    }

                    FunctionProvider.Instance.UpdateLayout(scrollViewV);
                }
            }
            SearchLogger.Log("----- end");
        }

        /// <param name="domain">ex)USB_VIDEO...</param>
        private void AddCategoryList(string domain)
        {
            // Adds a category row at the end for the domain if its category has models. The new
            // row is titled at once, because ResetCategoryTitle is not called here.
            int collectionIndex = searchResultViewModel.DomainList.Index(domain);
            SearchLogger.Log("domain : " + domain + ", index : " + collectionIndex);
            if (searchResultViewModel.CategoryLists[collectionIndex].ModelSize > 0)
            {
                DataBridge bridge = new DataBridge(searchResultViewModel.CategoryLists[collectionIndex].GetDataList());
                CreateCategoryList(searchResultViewModel.DomainList.GetDomainByIndex(collectionIndex), bridge);
                // The row just created by CreateCategoryList is the last one, at totalListCount -
                // 1.
                string categoryName = DomainCollection.GetCategoryName(results[totalListCount - 1]?.GetList().Name);
                SearchLogger.Log("----- categoryName : " + categoryName);
                (results[totalListCount - 1]?.GetList().GetBridge() as DataBridge)?.SetTitleText(categoryName);
            }
        }

        private void RemoveResultList(int index)
        {
            // Detaches the row's list handlers, disposes the row and removes it from results, so
            // later rows shift down one index.
            if (results != null && results[index] != null)
            {
                SearchLogger.Log("remove list : " + results[index].Name);

                results[index].GetList().ItemClickEvent -= ItemClicked;
                results[index].GetList().KeyEvent -= KeyEventHandler;
                results[index].GetList().ListEvent -= OnLinearEvent;

                results[index].Unparent();
                results[index].Dispose();
                results[index] = null;
                results.RemoveAt(index);

                totalListCount--;

                // Keeps curListIndex on a valid row. For example, with curListIndex 3, removing
                // row 2 makes it 2; removing row 3 also makes it 2. Index 0 never moves.
                if (curListIndex >= index && curListIndex > 0)
                {
                    SetFocusToNthList(curListIndex - 1);
                }
            }
        }

        /// <summary>
        /// Adds impression data for rows that are fully on screen and named. Each row's position is
        /// its 1-based index over the number of categories with data; for example, row 1 with three
        /// non-empty categories gives "2/3". It also gathers each shown row's content impressions.
        /// </summary>
        public void GetRowImpressionData(ref Dictionary<string, Dictionary<KpiKey, string>> rowData, ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {

            // groupNum counts non-empty categories in the view model, not rows in results, so it
            // can differ from totalListCount.
            int groupNum = 0;
            for(int i = 0; i < searchResultViewModel.CategoryLists.Length; ++i)
            {
                if(searchResultViewModel.CategoryLists[i].DataList?.Count > 0)
                {
                    groupNum += 1;
                }
            }

            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].CheckRowFullyShow() && !string.IsNullOrEmpty(results[i].Name))
                {
                    // Keyed by row name, so a row with the same name overwrites its earlier entry.
                    rowData[results[i].Name] = new Dictionary<KpiKey, string>() {
                        {KpiKey.group_title, results[i].GetList()?.Name},
                        {KpiKey.group_tag, KpiConstants.searchGroupTagPrefix + results[i].GetList()?.Name},
                        {KpiKey.group_pos, (i + 1).ToString() + "/" + groupNum.ToString()} };
                    results[i].CheckContentImpression(ref contentData, results[i].GetList()?.Name, KpiConstants.searchGroupTagPrefix + results[i].GetList()?.Name, (i + 1).ToString() + "/" + groupNum.ToString());
                }
            }
        }
    }
}
