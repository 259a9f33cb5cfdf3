/*
 * Defines one KPI event type per class, each with a fixed eventName and a constructor that fills
 * the items list inherited from KpiCategory in a fixed order. The values come from constructor
 * arguments and from StateMachine state read at construction time. An event therefore has to be
 * built while that state still describes the search it reports. KpiLogger creates these objects
 * and calls Send on them. Boolean state is always written as "y" or "n", and the one-argument
 * KpiItem form for appver and target_group leaves the value to KpiItem.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV001 : KpiCategory
    {
        protected override string eventName { get { return "VOICE_SEARCH"; } }
        /// <summary>
        /// resultCount and firstResultCategory arrive as strings; KpiLogger.SendKpiEV001 defaults
        /// them to "0" and "na".
        /// </summary>
        public EV001(string resultCount, string firstResultCategory) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
            // A null voiceParameters array is reported as an empty string; otherwise its entries
            // are comma-joined.
            items.Add(new KpiItem(KpiKey.parameter, StateMachine.SearchQueryState.voiceParameters == null ? "" : string.Join(",", StateMachine.SearchQueryState.voiceParameters)));
            string keyword = StateMachine.SearchQueryState.voiceKeywords != null ? string.Join(",", StateMachine.SearchQueryState.voiceKeywords) : "";
            items.Add(new KpiItem(KpiKey.keyword, keyword));
            // The length is taken from the joined keyword string, so commas count: keywords "a"
            // and "bc" give "a,bc" and a keyword_length of "4".
            items.Add(new KpiItem(KpiKey.keyword_length, keyword.Length.ToString()));
            items.Add(new KpiItem(KpiKey.result_n, resultCount));
            // dms reflects isDeepMediaSearchResult as "y" or "n".
            items.Add(new KpiItem(KpiKey.dms, StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n"));
            items.Add(new KpiItem(KpiKey.result_category, firstResultCategory));
            items.Add(new KpiItem(KpiKey.context_id, StateMachine.SearchQueryState.contextID));
            items.Add(new KpiItem(KpiKey.contextual_search, StateMachine.SearchQueryState.isContextualSearchResult ? "y" : "n"));
        }
    }

    public class EV002 : KpiCategory
    {
        protected override string eventName { get { return "IME_SEARCH"; } }
        public EV002(string resultCount, string firstResultCategory) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            // For IME searches the keyword comes from EntryViewState.inputKeyword rather than the
            // voice keyword list.
            items.Add(new KpiItem(KpiKey.keyword, StateMachine.EntryViewState.inputKeyword));
            items.Add(new KpiItem(KpiKey.keyword_length, StateMachine.EntryViewState.inputKeyword.Length.ToString()));
            items.Add(new KpiItem(KpiKey.result_n, resultCount));
            items.Add(new KpiItem(KpiKey.dms, StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n"));
            items.Add(new KpiItem(KpiKey.yt, StateMachine.SearchResultViewState.isYoutubeResultShow ? "y" : "n"));
            items.Add(new KpiItem(KpiKey.autokeyword, StateMachine.SearchQueryState.isAutoKeyword ? "y" : "n"));
            // search_method uses KpiLogger's priority order: history, then voice, then deeplink,
            // then ime.
            items.Add(new KpiItem(KpiKey.search_method, KpiLogger.Instance.GetSearchMethod()));
            items.Add(new KpiItem(KpiKey.search_domain, CommonFunction.GetCallerID()));
            items.Add(new KpiItem(KpiKey.expected_category, KpiLogger.Instance.expectedCategory));
            items.Add(new KpiItem(KpiKey.result_category, firstResultCategory));
        }
    }

    public class EV003_VW : KpiCategory
    {
        protected override string eventName { get { return "VW_SELECT"; } }
        public EV003_VW(string type, string itemCategory, int location, string title, string genre, string cpname, string price, string voiceSelect) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.type, type));
            // Only the partial result view reports "partial"; every other shownViewType, including
            // none shown, reports "full".
            items.Add(new KpiItem(KpiKey.screen, StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE ? "partial" : "full"));
            items.Add(new KpiItem(KpiKey.category, itemCategory));
            items.Add(new KpiItem(KpiKey.location, location.ToString()));
            items.Add(new KpiItem(KpiKey.search_method, KpiLogger.Instance.GetSearchMethod()));
            items.Add(new KpiItem(KpiKey.title, title));
            items.Add(new KpiItem(KpiKey.genre, genre));
            items.Add(new KpiItem(KpiKey.cpname, cpname));
            items.Add(new KpiItem(KpiKey.price, price));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
            items.Add(new KpiItem(KpiKey.voice_select, voiceSelect));
        }
    }

    public class EV004 : KpiCategory
    {
        protected override string eventName { get { return "VIEWMORE"; } }
        public EV004(string method) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.method, method));
        }
    }

    public class EV005 : KpiCategory
    {
        protected override string eventName { get { return "OPEN_IME"; } }
        public EV005(string method) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            // caller is read from CommonFunction.GetCallerID at construction, the same source
            // EV002 uses for search_domain.
            items.Add(new KpiItem(KpiKey.caller, CommonFunction.GetCallerID()));
            items.Add(new KpiItem(KpiKey.method, method));
        }
    }
    
    public class EV006 : KpiCategory
    {
        protected override string eventName { get { return "CLOSE_IME"; } }
        /// <summary>
        /// du is passed through unchanged as a string supplied by the caller.
        /// </summary>
        public EV006(string method, string du) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.caller, CommonFunction.GetCallerID()));
            items.Add(new KpiItem(KpiKey.method, method));
            items.Add(new KpiItem(KpiKey.du, du));
        }
    }

    public class EV007 : KpiCategory
    {
        protected override string eventName { get { return "HISTORY"; } }
        public EV007(string type, int order, string status, string keyword) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.type, type));
            // order is converted with int.ToString, so 3 becomes "3".
            items.Add(new KpiItem(KpiKey.order, order.ToString()));
            items.Add(new KpiItem(KpiKey.status, status));
            items.Add(new KpiItem(KpiKey.keyword, keyword));
        }
    }

    public class EV008 : KpiCategory
    {
        protected override string eventName { get { return "VOICE_HINT"; } }
        public EV008(string searchUtterance) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            // hint_matched is "y" when VoiceHintCollection finds a matching voice hint for the
            // utterance, otherwise "n".
            items.Add(new KpiItem(KpiKey.hint_matched, VoiceHintCollection.Instance.isThereAnyMatchedVoiceHint(searchUtterance)?"y":"n"));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
        }
    }
}   //namespace Tizen.TV.Service.CommonSearch
