/*
 * Keeps the search UI and query state in static nested classes, so every reader sees one
 * process-wide copy, and a value stays until something overwrites or clears it.
 * EnterPointState.ChangeState derives the launch fields from the extras of a received app control.
 * CheckPreloading reads the same preload extra without changing anything. ClearState methods reset
 * the launch, query and voice groups to their defaults. The entry, result-view, detail and Bixby
 * flags have no reset here and keep their values across launches.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The global state of the search UI and of the current query, shared by the views, view models and voice modules.
    /// EnterPointState is set from the launch request of SearchAll:
    ///   extra "enterpoint"  all | voice | firstscreen | firstscreen_recent | ug (default all)
    ///   extra "keyword"     a keyword to search at once (from Eden, or from another app)
    ///   extra "json"        the raw voice query of a voice launch
    ///   extra "launch_from" home | eden | vif | bixby | assistant (a third-party voice assistant)
    ///   extra "preloading"  true: started in the background, not shown ("sidebar" for the sidebar preload)
    /// </summary>
    public static class StateMachine
    {
        /// <summary>
        /// Which result view is shown; SearchResultViewState.shownViewType starts at the landing
        /// page.
        /// </summary>
        public enum Shown_View_Type
        {
            INIT_LANDING_PAGE_VIEW_TYPE,
            FULL_SEARCH_RESULT_VIEW_TYPE,
            PARTIAL_SEARCH_RESULT_VIEW_TYPE,
        }

        public static class EnterPointState
        {
            public static string enterPoint = CommonDefine.EnterPointType.ALL;
            public static string caller = "";
            public static string strKeyWords = "";
            public static string strJson = "";
            public static bool preloading = false;
            public static bool isSidebarPreloading = false;
            public static bool launchFromHome = false;
            public static bool launchFromEden = false;
            public static bool launchFromOtherApps = false;
            public static bool launchFromVIF = false;
            public static bool launchFromBixby = false;
            public static bool launchFromThirdPartVoiceAssistant = false;
            public static bool IsBixbyLaunchCommand = false;
            public static bool isReLaunchFromHidePartial = false;
            public static bool isDoingForceExit = false;
            public static bool searchFromHistoryList = false;
            public static bool isSeroTV = false;
            public static bool isTTSInit = false;
            public static int searchCount = 0;

            /// <summary>
            /// Returns the extra as a string, or null when data is not an
            /// AppControlReceivedEventArgs or the key is missing.
            /// </summary>
            private static string Extra(object data, string key)
            {
                var appControl = (data as AppControlReceivedEventArgs)?.ReceivedAppControl;
                if (appControl != null && appControl.ExtraData.TryGet(key, out string value))
                {
                    return value;
                }
                return null;
            }

            /// <summary>True when the launch request only preloads SearchAll in the background.</summary>
            public static bool CheckPreloading(object data)
            {
                // Same preload test as ChangeState: "true" and "sidebar" both count, while any
                // other value or no extra does not.
                string preload = Extra(data, "preloading");
                return preload == "true" || preload == "sidebar";
            }

            /// <summary>
            /// Overwrites every launch field it derives. IsBixbyLaunchCommand,
            /// isReLaunchFromHidePartial, isDoingForceExit and searchFromHistoryList are not
            /// touched here, so ClearState must run first when they must not carry over.
            /// </summary>
            public static void ChangeState(object data)
            {
                var appControl = (data as AppControlReceivedEventArgs)?.ReceivedAppControl;
                // A request without an app control leaves caller empty and treats every extra as
                // absent, so all launch flags end false and enterPoint is ALL.
                caller = appControl?.CallerApplicationId ?? "";
                string preload = Extra(data, "preloading");
                preloading = preload == "true" || preload == "sidebar";
                // Example: preloading=sidebar sets both preloading and isSidebarPreloading, while
                // preloading=true sets only preloading.
                isSidebarPreloading = preload == "sidebar";
                // The enterpoint value is taken as given; only a missing extra falls back to ALL.
                enterPoint = Extra(data, "enterpoint") ?? CommonDefine.EnterPointType.ALL;
                strJson = Extra(data, "json") ?? "";
                string launchFrom = Extra(data, "launch_from") ?? "";
                launchFromHome = launchFrom == "home";
                // An assistant launch counts as a VIF launch too, so launch_from=assistant sets
                // both launchFromVIF and launchFromThirdPartVoiceAssistant.
                launchFromVIF = launchFrom == "vif" || launchFrom == "assistant";
                launchFromThirdPartVoiceAssistant = launchFrom == "assistant";
                launchFromBixby = launchFrom == "bixby";
                strKeyWords = Extra(data, "keyword") ?? "";
                // Both keyword flags need a non-empty keyword. keyword=abc with launch_from=eden
                // sets launchFromEden, and the same keyword with any other launch_from, or none,
                // sets launchFromOtherApps. An empty keyword sets neither flag.
                launchFromEden = strKeyWords != "" && launchFrom == "eden";
                launchFromOtherApps = strKeyWords != "" && launchFrom != "eden";
                SearchLogger.Log($"enterPoint={enterPoint}, caller={caller}, keyword={strKeyWords}, launchFrom={launchFrom}, preloading={preloading}");
            }

            /// <summary>
            /// Resets the launch fields; isSeroTV, isTTSInit and searchCount stay as they are and
            /// carry over between launches.
            /// </summary>
            public static void ClearState()
            {
                enterPoint = CommonDefine.EnterPointType.ALL;
                caller = "";
                strKeyWords = "";
                strJson = "";
                preloading = false;
                isSidebarPreloading = false;
                launchFromHome = false;
                launchFromEden = false;
                launchFromOtherApps = false;
                launchFromVIF = false;
                launchFromBixby = false;
                launchFromThirdPartVoiceAssistant = false;
                IsBixbyLaunchCommand = false;
                isReLaunchFromHidePartial = false;
                isDoingForceExit = false;
                searchFromHistoryList = false;
            }
        }

        /// <summary>
        /// Entry and IME flags; there is no reset method, so they keep their values until written.
        /// </summary>
        public static class EntryViewState
        {
            public static string inputKeyword = "";
            public static bool isIMEShown = false;
            public static bool isIMEInputFinish = false;
            public static bool isUSBKeyboard = false;
            public static bool isFromVoiceQueryFullscreen = false;
        }

        public static class SearchResultViewState
        {
            public static Shown_View_Type shownViewType = Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE;
            public static string currentParsingRestID = "";
            public static string currentBestMatchParsingRestID = "";
            public static bool isBestMatchShown = false;
            public static bool isNoResultShown = false;
            public static bool isLoadingViewShow = false;
            /// <summary>
            /// The only flag in this group that starts true.
            /// </summary>
            public static bool isFirstInLandingPage = true;
            public static bool isYoutubeResultShow = false;
            public static bool isYoutubeLocked = false;
        }

        public static class SearchQueryState
        {
            public static string currentQuery = "";
            public static string currentBody = "";
            public static string currentFullUtterance = "";
            public static string searchType = "";
            public static string uuid = "";
            public static string contextID = "";
            public static string conversationID = "";
            public static string voiceCallerAppID = "";
            /// <summary>
            /// The voice lists are null, not empty, by default and after ClearState, so readers
            /// must check for null.
            /// </summary>
            public static List<string> voiceKeywords = null;
            public static List<string> voiceParameters = null;
            /// <summary>
            /// Not derived from voiceKeywords here; ClearState zeroes it together with the lists.
            /// </summary>
            public static int numOfVoiceKeywords = 0;
            public static bool isVoiceQuery = false;
            public static bool isAutoKeyword = false;
            public static bool isUsingHistory = false;
            public static bool isContextualSearchResult = false;
            public static bool isDeepMediaSearchResult = false;

            /// <summary>
            /// Resets every query field, setting the voice lists back to null.
            /// </summary>
            public static void ClearState()
            {
                currentQuery = "";
                currentBody = "";
                currentFullUtterance = "";
                searchType = "";
                uuid = "";
                contextID = "";
                conversationID = "";
                voiceCallerAppID = "";
                voiceKeywords = null;
                voiceParameters = null;
                numOfVoiceKeywords = 0;
                isVoiceQuery = false;
                isAutoKeyword = false;
                isUsingHistory = false;
                isContextualSearchResult = false;
                isDeepMediaSearchResult = false;
            }
        }

        /// <summary>
        /// Raw voice-interface data and its utterance flags; ClearState resets all four.
        /// </summary>
        public static class VIFState
        {
            public static string rawData = "";
            public static string fallbackMessage = "";
            public static bool isPlayUtterance = false;
            public static bool isFullscreenNeeded = false;

            public static void ClearState()
            {
                rawData = "";
                fallbackMessage = "";
                isPlayUtterance = false;
                isFullscreenNeeded = false;
            }
        }

        /// <summary>
        /// DetailViewState and BixbyActionType have no reset and hold their flags until written.
        /// </summary>
        public static class DetailViewState
        {
            public static bool isShown = false;
            public static bool launchFromAOV = false;
        }

        public static class BixbyActionType
        {
            public static bool isNeedShowSearchResultView = false;
        }
    }
}
