namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Keys of the KPI log items; the names are sent as they are.
    /// </summary>
    public enum KpiKey
    {
        appver, target_group, screen, current_page, previous_page, caller, location, status, type, method, parameter,
        keyword, keyword_length, autokeyword, search_method, search_domain, enter_method, exit_method, hint_matched,
        result_n, result_category, expected_category, category, order, group_pos, group_tag, group_title,
        entity_pos, entity_id, title, genre, cpname, specified_cpname, price, license_type, context_id,
        contextual_search, action_info, track_info, voice_select, va, du, dms, yt,
    }
}
