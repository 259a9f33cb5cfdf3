/*
 * Holds a single shared KpiLogger that tracks the current and previous page, the page entry time
 * and pending IME and exit methods, and sends every KPI event. Callers set up state in order.
 * SetViewManager must come before CheckImpressionPerRow, and UpdateKpiPGEnterTime must come before
 * SendKpiPageOut, which otherwise sends nothing. Some send methods read and then reset a public
 * field, so a value set there is reported once. Impression checks remember every row and content
 * key already sent, so each key is reported at most once over the instance's life.
 */
using SearchTextResources;
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.Uix.VoiceControl;

namespace Tizen.TV.Service.CommonSearch
{
    public class KpiLogger
    {
        /// <summary>
        /// Single shared instance; the class's own methods also go through Instance when sending
        /// page events.
        /// </summary>
        public static readonly KpiLogger Instance = new KpiLogger();

        /// <summary>
        /// The string values of these nested constant classes are the method values written into
        /// the events.
        /// </summary>
        public static class PGExitMethod
        {
            public const string SELECT_ITEM = "select";
            public const string TO_FULL_SCREEN_BY_KEY = "up";
            public const string TO_FULL_SCREEN_BY_VOICE = "viewmore";
            public const string PRESS_RETURN = "return";
            public const string PRESS_EXIT = "exit";
            public const string ETC = "na";
        }

        public static class EV004Method
        {
            public const string KEY = "up";
            public const string VOICE = "viewmore";
        }

        public static class EV005Method
        {
            public const string APP_LAUNCH = "launch";
            public const string SCROLL_DOWN = "scrolldown";
            public const string SCROLL_UP = "scrollup";
            public const string ETC = "na";
        }
        public static class EV006Method
        {
            public const string UP = "up";
            public const string RETURN = "return";
            public const string EXIT = "exit";
            public const string OK = "OK";
            public const string ETC = "na";
        }

        /// <summary>
        /// Both pages start as "na" and change only through UpdateKpiPGEnterTime or ChangePage.
        /// </summary>
        public string currentPage { get; private set; } = "na";
        public string prevPage { get; private set; } = "na";
        /// <summary>
        /// Stays null until UpdateKpiPGEnterTime runs, and SendKpiPageOut returns early in that
        /// case.
        /// </summary>
        private string kpiPGEnterTime;
        public string pgExitMethod = "na";
        /// <summary>
        /// SendKpiEV005 reads this and resets it to "na", so it has to be set before each call.
        /// </summary>
        public string IMEShowMethod = "na";
        public string IMEHideMethod = "na";
        public string expectedCategory = "";

        //FirstView impression data
        private HashSet<string> rowImpressionKeyData = new HashSet<string>();
        /// <summary>
        /// Nothing in this class clears either set, so a key sent once is filtered out of every
        /// later impression check.
        /// </summary>
        private HashSet<string> contentImpressionKeyData = new HashSet<string>();
        private ViewManager viewManager;

        public void SetViewManager(ViewManager v)
        {
            viewManager = v;
        }

        /// <summary>
        /// Checks in priority order: a history query returns "history" even when it is also a voice
        /// query. A non-voice first search from the specific caller ID or the "firstscreen_recent"
        /// enter point returns "deeplink", and all other cases return "ime".
        /// </summary>
        public string GetSearchMethod()
        {
            if(StateMachine.SearchQueryState.isUsingHistory)
            {
                return "history";
            }
            if(StateMachine.SearchQueryState.isVoiceQuery)
            {
                return "voice";
            }
            SearchLogger.Log("searchCount = " + StateMachine.EnterPointState.searchCount);
            SearchLogger.Log("caller = " + StateMachine.EnterPointState.caller);
            SearchLogger.Log("enterPoint = " + StateMachine.EnterPointState.enterPoint);
            // The deeplink case applies only while searchCount is exactly 1; a second search from
            // the same caller falls through to "ime".
            if (StateMachine.EnterPointState.searchCount == 1)
            {
                if (StateMachine.EnterPointState.caller == "com.quavilor.tv.ContentsBrowser" || StateMachine.EnterPointState.enterPoint == "firstscreen_recent")
                {
                    return "deeplink";
                }
            }            
            return "ime";
        }
        private string GetVoiceSearchSource()
        {
            SearchLogger.Log("searchCount = " + StateMachine.EnterPointState.searchCount);
            // A partial view on the first search returns "tv". Later partial searches return
            // "partial", a full view returns "full", and any other view returns "na".
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE && StateMachine.EnterPointState.searchCount == 1)
            {
                return "tv";
            }
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                return "partial";
            }            
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
            {
                return "full";
            }
            return "na";
        }

        /// <summary>
        /// Always restarts the entry time, but switches pages only for a name other than "na" and
        /// the current page. Called with no argument it just resets the timer.
        /// </summary>
        public void UpdateKpiPGEnterTime(string pageName = "na")
        {
            kpiPGEnterTime = TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ");
            SearchLogger.Log("Update kpiPGEnterTime = " + kpiPGEnterTime);
            // Moving from LANDING_PAGE to PARTIAL_RESULT_PAGE sets prevPage to LANDING_PAGE;
            // repeating the same name leaves both unchanged.
            if (pageName != "na" && pageName != currentPage)
            {
                prevPage = currentPage;
                currentPage = pageName;
                SearchLogger.Log("[PageChanged] " + prevPage + " -> " + currentPage);
            }
        }

        public void ChangePage(string pageName)
        {
            // Like UpdateKpiPGEnterTime but rejects null or empty names instead of "na" and does
            // not touch the entry time.
            if (String.IsNullOrEmpty(pageName) == false && pageName != currentPage)
            {
                prevPage = currentPage;
                currentPage = pageName;
                SearchLogger.Log("[PageChanged] " + prevPage + " -> " + currentPage);
            }
        }
        public void UpdateFirstExpectedCategory(string v)
        {
            expectedCategory = v;
        }

        public void SendKpiPageOut(string exitMethod, bool isLandingPageOut = false)
        {

            // Without a recorded entry time no page event is sent and pgExitMethod is not reset.
            if (String.IsNullOrEmpty(kpiPGEnterTime) || kpiPGEnterTime.Length <= 0)
            {
                SearchLogger.Log("-----error!!! String.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0");
                return;
            }

            // du is the difference between the current time and kpiPGEnterTime after
            // ConvertStringToUTCTime, integer-divided by 1000; a difference of 12500 yields "12".
            long du = (TimeMgr.ConvertStringToUTCTime(TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ")) - TimeMgr.ConvertStringToUTCTime(kpiPGEnterTime)) / 1000;
            // isLandingPageOut takes precedence over the shown view type.
            if (isLandingPageOut)
            {
                Instance.SendKpiPG002(du.ToString(), "na", exitMethod);
            }
            else if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                Instance.SendKpiPG001(du.ToString(), exitMethod);
            }
            else
            {
                Instance.SendKpiPG003(du.ToString(), "na", exitMethod);
            }
            // Resets after any event is sent, so a stale exit method is not reused for the next
            // page.
            Instance.pgExitMethod = "na";
        }

        public void SendKpiEV001(string resultCount = "0", string firstResultCategory="na")
        {
            new EV001(resultCount, firstResultCategory).Send();
        }

        public void SendKpiEV002(string resultCount = "0", string firstResultCategory="na")
        {
            new EV002(resultCount, firstResultCategory).Send();
        }

        /// <summary>
        /// EV003_VW is always sent; the group and entity arguments default to "" so callers passing
        /// only the first eight get no click event.
        /// </summary>
        public void SendKpiEV003_VW(string type, string itemCategory, int location, string title, string genre, string cpname, string price, string voiceSelect, string group_tag="", string group_title="", string group_pos="", string entity_id="", string entity_pos="", string action_info="")
        {
            new EV003_VW(type, itemCategory, location, title, genre, cpname, price, voiceSelect).Send();
            // All six group and entity strings must be non-empty for a content click to follow.
            if (group_tag !="" && group_title !="" && group_pos !="" && entity_id !="" && entity_pos !="" && action_info != "")
            {
                // The privacy setting chooses between the _VW click with entity_id and action_info
                // and the plain EV901.
                if(SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy())
                    new EV901_VW(type, itemCategory, location, title, genre, cpname, price, voiceSelect, group_tag, group_title, group_pos, entity_id, entity_pos, action_info).Send();
                else
                    new EV901(type, itemCategory, location, title, genre, cpname, price, voiceSelect, group_tag, group_title, group_pos, entity_id, entity_pos, action_info).Send();
            }
                
        }

        public void SendKpiEV004(string method)
        {
            new EV004(method).Send();
        }

        public void SendKpiEV005()
        {
            // Consumes IMEShowMethod and then resets it to "na".
            new EV005(IMEShowMethod).Send();
            IMEShowMethod = "na";
        }

        public void SendKpiEV006(string method, string du)
        {
            new EV006(method, du).Send();
        }

        public void SendKpiEV007(string type, int order, string status, string keyword)
        {
            new EV007(type, order, status, keyword).Send();
        }

        public void SendKpiEV008(string searchUtterance)
        {
            // Voice hint events are skipped when the query came from history.
            if(!StateMachine.SearchQueryState.isUsingHistory)
            {
                new EV008(searchUtterance).Send();
            }
        }
        
        public void SendKpiPG001(string du, string exitMethod)
        {
            new PG001(du, exitMethod).Send();
        }

        public void SendKpiPG002(string du, string enterMethod, string exitMethod)
        {
            new PG002(du, enterMethod, exitMethod).Send();
        }

        public void SendKpiPG003(string du, string enterMethod, string exitMethod)
        {
            new PG003(du, enterMethod, exitMethod).Send();
        }
        
        /// <summary>
        /// Requires SetViewManager first, since viewManager is used without a null check.
        /// ViewManager fills both dictionaries, already-seen keys are dropped, new ones are
        /// recorded, and only what remains is sent.
        /// </summary>
        public void CheckImpressionPerRow()
        {
            // Check and Send KPI first.
            Dictionary<string, Dictionary<KpiKey, string>> rowKeyDataDictionary = new Dictionary<string, Dictionary<KpiKey, string>>();
            Dictionary<string, Dictionary<KpiKey, string>> contentKeyDataDictionary = new Dictionary<string, Dictionary<KpiKey, string>>();
            viewManager.GetImpressionData(ref rowKeyDataDictionary, ref contentKeyDataDictionary);

            /* Impression per Row */
            foreach (var item in rowKeyDataDictionary)
            {
                // For example, a first call with rows A and B sends EV903 with both, and a later
                // call with A, B and C sends only C.
                if (rowImpressionKeyData.Contains(item.Key))
                {
                    rowKeyDataDictionary.Remove(item.Key);
                }
                else
                {
                    rowImpressionKeyData.Add(item.Key);
                }
            }
            // No group event is sent when every row was already reported.
            if (rowKeyDataDictionary.Count > 0)
            {
                new EV903(rowKeyDataDictionary).Send();
            }

            /* Impression per Content in a Row*/
            foreach (var item in contentKeyDataDictionary)
            {
                if (contentImpressionKeyData.Contains(item.Key))
                {
                    contentKeyDataDictionary.Remove(item.Key);
                }
                else
                {
                    contentImpressionKeyData.Add(item.Key);
                }
            }
            if (contentKeyDataDictionary.Count > 0)
            {
                // Content impressions use EV900_VW, which includes entity_id, when the
                // viewing-history privacy setting returns true, and EV900 otherwise.
                if(SystemSettingsWrapper.Instance.GetViewingHistoryPrivacy())
                    new EV900_VW(contentKeyDataDictionary).Send();
                else
                    new EV900(contentKeyDataDictionary).Send();
            }
        }

        /// <summary>
        /// Only logs; it releases nothing and leaves the impression sets and page state intact.
        /// </summary>
        public void Dispose()
        {
            SearchLogger.Log("-----");
        }
    }   //class KpiLogger
}   //namespace Tizen.TV.Service.CommonSearch
