/*
 * Builds content and group impression events and content click events. The impression constructors
 * take a dictionary of per-item key/value maps, keep only entries that carry every required
 * KpiKey, and pipe-join each field across those entries. The fields therefore line up by position.
 * The _VW variants add entity_id, and on clicks also action_info; KpiLogger picks them when the
 * viewing-history privacy setting is on. previous_page and current_page come from the KpiLogger
 * singleton at construction time.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    public class EV900 : KpiCategory
    {
        protected override string eventName { get { return "CONTENT_IMPRESSION"; } }
        /// <summary>
        /// data maps an item key to that item's KpiKey values; the outer keys are not reported,
        /// only the inner values.
        /// </summary>
        public EV900(Dictionary<string, Dictionary<KpiKey, string>> data) : base()
        {
            List<string> group_title = new List<string>();
            List<string> group_pos = new List<string>();
            List<string> group_tag = new List<string>();
            List<string> entity_pos = new List<string>();
            foreach (var item in data)
            {
                // An entry missing any of the four keys is skipped for all lists, so index i of
                // every list belongs to the same entry. For example, entries {A: title T1, pos 0,
                // tag g, entity 1} and {B: title T2 only} give group_title "T1", not "T1|T2".
                if(item.Value.ContainsKey(KpiKey.group_title) && item.Value.ContainsKey(KpiKey.group_pos) && item.Value.ContainsKey(KpiKey.group_tag) && item.Value.ContainsKey(KpiKey.entity_pos))
                {
                    group_title.Add(item.Value[KpiKey.group_title]);
                    group_tag.Add(item.Value[KpiKey.group_tag]);
                    group_pos.Add(item.Value[KpiKey.group_pos]);
                    entity_pos.Add(item.Value[KpiKey.entity_pos]);
                }
            }
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiKey.current_page, KpiLogger.Instance.currentPage));
            // The join order follows the dictionary's enumeration order; with no qualifying
            // entries each field is an empty string.
            items.Add(new KpiItem(KpiKey.group_tag, string.Join("|", group_tag)));
            items.Add(new KpiItem(KpiKey.group_title, string.Join("|", group_title)));
            items.Add(new KpiItem(KpiKey.group_pos, string.Join("|", group_pos)));
            items.Add(new KpiItem(KpiKey.entity_pos, string.Join("|", entity_pos)));
        }
    }

    public class EV900_VW : KpiCategory
    {
        protected override string eventName { get { return "VW_CONTENT_IMPRESSION"; } }
        public EV900_VW(Dictionary<string, Dictionary<KpiKey, string>> data) : base()
        {
            List<string> group_title = new List<string>();
            List<string> group_pos = new List<string>();
            List<string> group_tag = new List<string>();
            List<string> entity_id = new List<string>();
            List<string> entity_pos = new List<string>();
            List<string> track_info = new List<string>();
            foreach (var item in data)
            {
                // Same filtering as EV900, but entity_id is also required, so an entry without it
                // is dropped here even though EV900 would keep it.
                if(item.Value.ContainsKey(KpiKey.group_title) && item.Value.ContainsKey(KpiKey.group_pos) && item.Value.ContainsKey(KpiKey.group_tag) && item.Value.ContainsKey(KpiKey.entity_id) && item.Value.ContainsKey(KpiKey.entity_pos))
                {
                    group_title.Add(item.Value[KpiKey.group_title]);
                    group_tag.Add(item.Value[KpiKey.group_tag]);
                    group_pos.Add(item.Value[KpiKey.group_pos]);
                    entity_id.Add(item.Value[KpiKey.entity_id]);
                    entity_pos.Add(item.Value[KpiKey.entity_pos]);
                    // track_info gets one "na" per accepted entry to stay aligned with the other
                    // lists, e.g. two entries give "na|na".
                    track_info.Add("na");
                }
            }
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiKey.current_page, KpiLogger.Instance.currentPage));
            items.Add(new KpiItem(KpiKey.group_tag, string.Join("|", group_tag)));
            items.Add(new KpiItem(KpiKey.group_title, string.Join("|", group_title)));
            items.Add(new KpiItem(KpiKey.group_pos, string.Join("|", group_pos)));
            items.Add(new KpiItem(KpiKey.entity_id, string.Join("|", entity_id)));
            items.Add(new KpiItem(KpiKey.track_info, string.Join("|", track_info)));
            items.Add(new KpiItem(KpiKey.entity_pos, string.Join("|", entity_pos)));
        }
    }

    public class EV901 : KpiCategory
    {
        protected override string eventName { get { return "CONTENT_CLICK"; } }
        /// <summary>
        /// Click fields arrive as single, already formatted strings; nothing is joined here.
        /// </summary>
        public EV901(string type, string itemCategory, int location, string title, string genre, string cpname, string price, string voiceSelect, string group_tag, string group_title, string group_pos, string entity_id, string entity_pos, string action_info) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.type, type));
            items.Add(new KpiItem(KpiKey.screen, StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE ? "partial" : "full"));
            items.Add(new KpiItem(KpiKey.category, itemCategory));
            // search_method is derived only from isVoiceQuery here, giving "Voice" or "IME". It
            // differs from KpiLogger.GetSearchMethod, which returns lowercase values and can also
            // return history or deeplink.
            items.Add(new KpiItem(KpiKey.search_method, StateMachine.SearchQueryState.isVoiceQuery ? "Voice" : "IME"));
            // The cpname and price arguments are reported under specified_cpname and license_type.
            items.Add(new KpiItem(KpiKey.specified_cpname, cpname));
            items.Add(new KpiItem(KpiKey.license_type, price));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
            items.Add(new KpiItem(KpiKey.voice_select, voiceSelect));
            items.Add(new KpiItem(KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiKey.current_page, KpiLogger.Instance.currentPage));
            items.Add(new KpiItem(KpiKey.group_tag, group_tag));
            items.Add(new KpiItem(KpiKey.group_title, group_title));
            items.Add(new KpiItem(KpiKey.group_pos, group_pos));
            // track_info is always the constant "na" for clicks.
            items.Add(new KpiItem(KpiKey.track_info, "na"));
            items.Add(new KpiItem(KpiKey.entity_pos, entity_pos));
        }
    }

    public class EV901_VW : KpiCategory
    {
        protected override string eventName { get { return "VW_CONTENT_CLICK"; } }
        /// <summary>
        /// Same as EV901 plus entity_id and action_info; KpiLogger sends this one instead of EV901
        /// when GetViewingHistoryPrivacy returns true.
        /// </summary>
        public EV901_VW(string type, string itemCategory, int location, string title, string genre, string cpname, string price, string voiceSelect, string group_tag, string group_title, string group_pos, string entity_id, string entity_pos, string action_info) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.type, type));
            items.Add(new KpiItem(KpiKey.screen, StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE ? "partial" : "full"));
            items.Add(new KpiItem(KpiKey.category, itemCategory));
            items.Add(new KpiItem(KpiKey.search_method, StateMachine.SearchQueryState.isVoiceQuery ? "Voice" : "IME"));
            items.Add(new KpiItem(KpiKey.specified_cpname, cpname));
            items.Add(new KpiItem(KpiKey.license_type, price));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
            items.Add(new KpiItem(KpiKey.voice_select, voiceSelect));
            items.Add(new KpiItem(KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiKey.current_page, KpiLogger.Instance.currentPage));
            items.Add(new KpiItem(KpiKey.group_tag, group_tag));
            items.Add(new KpiItem(KpiKey.group_title, group_title));
            items.Add(new KpiItem(KpiKey.group_pos, group_pos));
            items.Add(new KpiItem(KpiKey.entity_id, entity_id));
            items.Add(new KpiItem(KpiKey.action_info, action_info));
            items.Add(new KpiItem(KpiKey.track_info, "na"));
            items.Add(new KpiItem(KpiKey.entity_pos, entity_pos));
        }
    }

    public class EV903 : KpiCategory
    {
        protected override string eventName { get { return "GROUP_IMPRESSION"; } }
        /// <summary>
        /// Row-level impressions need only the three group keys; entity keys are ignored.
        /// </summary>
        public EV903(Dictionary<string, Dictionary<KpiKey, string>> data) : base()
        {
            List<string> group_title = new List<string>();
            List<string> group_pos = new List<string>();
            List<string> group_tag = new List<string>();
            foreach (var item in data)
            {
                if(item.Value.ContainsKey(KpiKey.group_title) && item.Value.ContainsKey(KpiKey.group_pos) && item.Value.ContainsKey(KpiKey.group_tag))
                {
                    group_title.Add(item.Value[KpiKey.group_title]);
                    group_tag.Add(item.Value[KpiKey.group_tag]);
                    group_pos.Add(item.Value[KpiKey.group_pos]);
                }
            }
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.previous_page, KpiLogger.Instance.prevPage));
            items.Add(new KpiItem(KpiKey.current_page, KpiLogger.Instance.currentPage));
            items.Add(new KpiItem(KpiKey.group_tag, string.Join("|", group_tag)));
            items.Add(new KpiItem(KpiKey.group_title, string.Join("|", group_title)));
            items.Add(new KpiItem(KpiKey.group_pos, string.Join("|", group_pos)));
        }
    }
}  //namespace Tizen.TV.Service.CommonSearch
