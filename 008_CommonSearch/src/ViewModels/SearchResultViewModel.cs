/*
 * Drives the search result screens. It links the supplied domain and category collections into the
 * result collection and exposes them through `DomainList` and `CategoryLists`. A fetch clears old
 * results, records the keyword, then either asks the server or parses voice JSON passed in.
 * `SearchResultDataReady` runs when parsing ends and raises result or error events. For partial
 * result views, it also switches the utterance recommender's state.
 */
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Integrated viewmodel for all types of search results.
    /// </summary>
    class SearchResultViewModel : ViewModelBase
    {
        public SearchResultCollection searchResultCollection;

        /// <summary>
        /// Reads through `searchResultCollection`, so it reflects whatever domain collection the
        /// constructor or later code assigned there.
        /// </summary>
        public DomainCollection DomainList
        {
            get { 
                return searchResultCollection.domainCollection; 
            }
        }

        public CategoryCollection[] CategoryLists
        {
            get
            {
                return searchResultCollection.categoryCollections.getCollectionArray();
            }
        }


        /// <summary>
        /// Sent to the server with best match requests; each `FetchBestMatch` or `FetchVoiceData`
        /// call overwrites it.
        /// </summary>
        private string searchMethod = "text";

        /// <summary>
        /// `collectionB` and `collectionC` are attached to `collectionA`, so the two properties
        /// above return exactly these instances until reassigned.
        /// </summary>
        public SearchResultViewModel(SearchResultCollection collectionA, DomainCollection collectionB, CategoryCollections collectionC) : base(null)
        {
            SearchLogger.Log("start");
            searchResultCollection = collectionA;
            searchResultCollection.BindParseFinishAction(SearchResultDataReady);
            searchResultCollection.domainCollection = collectionB;
            searchResultCollection.categoryCollections = collectionC;
        }

        /// <summary>
        /// Every failure case triggers the no-results event before any popup. Unlike the entry view
        /// model, `o` is passed on as a string, with "" when it is null.
        /// </summary>
        private void SearchResultDataReady(eParseResultType result, object o = null)
        {
            SearchLogger.Log("result: " + result.ToString());

            if (result == eParseResultType.TYPE_SUCCESS_PROCEED)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS);
                // The recommender state changes only when the partial result view is the one
                // shown; the full view gets just the event.
                if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                    UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialResultState);
            }
            else if (result == eParseResultType.TYPE_FAIL_NO_RESULTS)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                    UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialNoResultState);
            }
            else if (result == eParseResultType.TYPE_FAIL_SERVER_ERROR)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                //NCPR2_Customization Start
                string priorityData = "";
                if (o != null)
                    priorityData = o.ToString();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3, priorityData);
                //NCPR2_Customization End
            }
            else if (result == eParseResultType.TYPE_FAIL_VDCURL_ERROR)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP);
            }

            else if (result == eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                string priorityData = "";
                if (o != null)
                    priorityData = o.ToString();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13, priorityData);
            }
        }

        public void Dispose()
        {
            SearchLogger.Log("-----");
            searchResultCollection.UnBindParseFinishAction(SearchResultDataReady);
            searchResultCollection.Dispose();
        }

        /// <summary>
        /// It fetches data from server for best match keyword and refreshes data.
        /// </summary>
        /// <param name="keyword">user input keyword</param>
        public void FetchBestMatch(string keyword)
        {
            SearchLogger.Log("-----inputed keyword : " + keyword);

            // Cleared before the request so results from the previous keyword are not shown
            // alongside new ones.
            ClearSearchResultData();
            // "voice" is chosen only when no JSON was passed at entry and the entry point is
            // "voice". For example, entry point "voice" with a non-empty `strJson` still gives
            // "text".
            if (StateMachine.EnterPointState.strJson.Length <= 0 && StateMachine.EnterPointState.enterPoint == "voice")
            {
                SearchLogger.Log(" MainView.mainViewData.enterPoint == org.tizen.voice-app, set method == voice");
                searchMethod = "voice";
            }
            else
            {
                SearchLogger.Log(" MainView.mainViewData.enterPoint != org.tizen.voice-app, set method == text");
                searchMethod = "text";
            }
            StateMachine.EntryViewState.inputKeyword = keyword;
            // Only the search-all caller gets a best match request with the method. Any other
            // caller gets an individual data request, which does not take the method.
            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
            {
                ServerAPI.Instance.RequestBestMatch(keyword, searchMethod);
            } else
            {
                ServerAPI.Instance.RequestIndividualData(keyword);
            }
        }

        public void FetchVoiceData(string keyword, SafeJsonElement jsonData)
        {
            SearchLogger.Log("-----inputed keyword : " + keyword);

            ClearSearchResultData();
            searchMethod = "voice";
            StateMachine.EntryViewState.inputKeyword = keyword;            
            // No server request is made here; the supplied JSON is parsed directly, and its
            // completion still arrives through `SearchResultDataReady`.
            searchResultCollection.ParseVoiceData(jsonData);

        }

        public void ClearSearchResultData()
        {
            searchResultCollection.ClearAllCollection();
        }
    }
}
