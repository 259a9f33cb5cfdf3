/*
 * Receives voice interaction callbacks and turns them into search actions. A search callback hands
 * its bundle to VIFSearch, which takes the raw search term from the bundle's raw key or, failing
 * that, from VoiceInteractionSearchTerm. VIFSearch passes the term to RunVIFSearch, which parses
 * it with VoiceQueryGenerator, writes the results into StateMachine, raises events and requests a
 * compound search from ServerAPI. Navigation, screen-fit and ordinal-selection callbacks are
 * answered by raising view events, and each override returns false where it declines the command.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.VoiceInteraction;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// VoiceInteractionMgr creates instances of this class and starts and stops listening on them.
    /// </summary>
    class MyHandler : VoiceInteractionHandler
    {
        public MyHandler()
        {
            SearchLogger.Log("[VIF] VoiceInteractionHandler created.");
        }

        /// <summary>
        /// Always reports SERVICE as the application state.
        /// </summary>
        protected override VoiceApplicationState AppState()
        {
            return VoiceApplicationState.SERVICE;
        }

        /// <summary>
        /// Title selection is logged and declined with false.
        /// </summary>
        protected override bool OnTitleSelection(string title)
        {
            SearchLogger.Log("OnTitleSelection = " + title);
            return false;
        }

        protected override bool OnSearch(Bundle bundle)
        {
            SearchLogger.Log("OnSearch");
            return VIFSearch(bundle);
        }

        /// <summary>
        /// Follows the same path as OnSearch, except that EnterPointState.searchCount is reset to 0
        /// first.
        /// </summary>
        protected override bool OnDefaultSearch(Bundle bundle)
        {
            SearchLogger.Log("OnDefaultSearch");
            StateMachine.EnterPointState.searchCount = 0;
            return VIFSearch(bundle);
        }

        /// <summary>
        /// Returns false for a null bundle, a failed fallback lookup or an empty term. Once
        /// RunVIFSearch has been called it returns true, even when RunVIFSearch stops early on an
        /// empty parsed keyword, because that method returns nothing.
        /// </summary>
        public bool VIFSearch(Bundle bundle)
        {
            FunctionProvider.Instance.PerformanceCheck("VIF_ON_SEARCH");
            string searchTermRaw = "";

            if (bundle != null)
            {
                SearchLogger.Log("Bundle Count: " + bundle.Count);

                // Every key is logged, but only the raw key's value is kept as the search term.
                foreach (var key in bundle.Keys)
                {
                    string value;
                    bundle.TryGetItem(key, out value);
                    SearchLogger.Log(" * * * key[" + key + "]: " + value);
                    if (key == "raw")
                    {
                        searchTermRaw = value;
                        SearchLogger.Log("searchTermRaw = " + searchTermRaw);
                    }
                }
            }
            else
            {
                SearchLogger.Log("No bundle! Cannot proceed the VIFSearch scenario! / Result Code : Fail");
                return false;
            }

            // The framework lookup is tried only when raw is absent or empty. An exception from
            // it, or an empty result, ends the search with false.
            if (searchTermRaw == "" || searchTermRaw == null)
            {
                try
                {
                    searchTermRaw = VoiceInteractionSearchTerm.GetStringDataFromSearchTerm(bundle, VoiceSearchTermField.SEARCH_TERM_RAW);
                    SearchLogger.Log("searchTermRaw = " + searchTermRaw);
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                    SearchLogger.Log("There is error happening during get search_term_raw... / Result Code : Fail");
                    return false;
                }
                if (searchTermRaw == "" || searchTermRaw == null)
                {
                    SearchLogger.Log("There is no searchTerm / Result Code : Fail");
                    return false;
                }
            }


            RunVIFSearch(searchTermRaw);
            FunctionProvider.Instance.PerformanceCheck("SHOW_VOICE_RESULT_END");
            SearchLogger.Log("Result Code : Success");
            return true;
        }

        /// <summary>
        /// Public so that VoiceInteractionMgr can start a search from a raw term without a bundle.
        /// The view data is cleared before parsing, so even a term that yields an empty keyword
        /// leaves the view cleared.
        /// </summary>
        public void RunVIFSearch(string searchTermRaw)
        {
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
            VoiceQueryGenerator vqg = new VoiceQueryGenerator(searchTermRaw);
            if (vqg.searchKeyword == "")
            {
                SearchLogger.Log("There is no data from VIF! / Result Code : Fail");
                return;
            }
            // All StateMachine fields are written before the COMMONSEARCH_UPDATE_VIF_STATE event
            // and the server request, so listeners see this query's values. The rawData and
            // currentFullUtterance set here are what UtteranceRecommenderController.SetState
            // reads.
            StateMachine.EnterPointState.preloading = false;
            StateMachine.EnterPointState.launchFromBixby = false;
            StateMachine.EnterPointState.launchFromVIF = true;
            StateMachine.VIFState.isPlayUtterance = vqg.isPlayUtterance;
            StateMachine.VIFState.isFullscreenNeeded = vqg.isFullscreenNeeded;
            StateMachine.VIFState.rawData = searchTermRaw;
            SearchLogger.Log("searchKeyword =" + vqg.searchKeyword);
            SearchLogger.Log("searchQueryBody =" + vqg.searchQueryBody);
            SearchLogger.Log("searchFullUtterance =" + vqg.searchFullUtterance);
            SearchLogger.Log("is Play Utterance : " + StateMachine.VIFState.isPlayUtterance);
            SearchLogger.Log("is Full Screen Needed : " + StateMachine.VIFState.isFullscreenNeeded);
            SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType = " + StateMachine.SearchResultViewState.shownViewType.ToString());
            FunctionProvider.Instance.PerformanceCheck("SHOW_VOICE_RESULT_START");
            StateMachine.EntryViewState.inputKeyword = vqg.searchKeyword;
            StateMachine.SearchQueryState.conversationID = vqg.conversationID;
            StateMachine.SearchQueryState.isVoiceQuery = true;
            StateMachine.SearchQueryState.voiceParameters = vqg.searchParams;
            StateMachine.SearchQueryState.voiceKeywords = vqg.searchKeywords;
            StateMachine.SearchQueryState.currentFullUtterance = vqg.searchFullUtterance;
            StateMachine.SearchQueryState.numOfVoiceKeywords = vqg.searchKeywords.Count;
            StateMachine.SearchQueryState.voiceCallerAppID = vqg.searchCaller;
            // Any caller id that does not contain the system voice client id, including an empty
            // one, is treated as a third-party voice assistant.
            if (!vqg.searchCaller.Contains("org.tizen.voice-client"))
            {
                StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant = true;
            }
            else
            {
                StateMachine.EnterPointState.launchFromThirdPartVoiceAssistant = false;
            }
            // Fallback takes precedence: when isFallback and isVPS are both true, the message is
            // (fallback).
            if (vqg.isFallback)
            {
                StateMachine.VIFState.fallbackMessage = "(fallback)";
            }
            else if(vqg.isVPS)
            {
                StateMachine.VIFState.fallbackMessage = "(presearch)";
            }
            else
            {
                StateMachine.VIFState.fallbackMessage = "";
            }

            // EV008 is sent only when the KPI page is the landing page and the landing view still
            // has its initial view type.
            if (KpiLogger.Instance.currentPage == KpiConstants.PageName.LandingPage)
            {
                if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                {
                    KpiLogger.Instance.SendKpiEV008(vqg.searchFullUtterance);
                }
            }
            
            

            // Event to notify search request to landing page (only if the source of request is not landing page)
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE);

            // The caller id gets a prefix to form the source, so a caller X becomes voice_X.
            ServerAPI.Instance.RequestCompoundSearch(vqg.searchKeyword, vqg.searchQueryBody, "voice_" + vqg.searchCaller, vqg.conversationID,vqg.domain);
        }

        /// <summary>
        /// FULL_SCREEN is handled like the MORE navigation command. EXIT_FULL_SCREEN and every
        /// other mode return false.
        /// </summary>
        protected override bool OnChangeScreenFitMode(MediaFunctionMode value)
        {
            SearchLogger.Log(value.ToString());
            if (value == MediaFunctionMode.EXIT_FULL_SCREEN)
            {
                return false;
            }
            else if (value == MediaFunctionMode.FULL_SCREEN)
            {
                if (UpArrow.CheckArrowShowCondition())
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, "MORE");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Only MORE is handled, and only when UpArrow.CheckArrowShowCondition allows it; the event
        /// carries the string MORE.
        /// </summary>
        protected override bool OnNavigation(VoiceNavigation vn)
        {
            SearchLogger.Log(vn.ToString());
            if (vn == VoiceNavigation.MORE)
            {
                if (UpArrow.CheckArrowShowCondition())
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_NAVIGATION, "MORE");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Selections are ignored while the detail view is shown. The enum's integer value is
        /// passed on as the ordinal, and any value of 0 or below is rejected.
        /// </summary>
        protected override bool OnSelection(VoiceSelection vs)
        {
            SearchLogger.Log(vs.ToString());
            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("Detail View is shown, return");
                return false;
            }

            int selection = (int)vs;
            if (selection <= 0)
            {
                SearchLogger.Log("VoiceSelection idx is not valid!");
                return false;
            }
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_VOICE_ORDINAL_SELECTION, selection);
            return true;
        }
    }
}
