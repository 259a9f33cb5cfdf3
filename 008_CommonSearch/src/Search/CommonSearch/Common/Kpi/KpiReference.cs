/*
 * Shared KPI names: service name, group tag prefix and page names for ChangePage. They are public
 * static fields without readonly, so any code can reassign them.
 */
namespace Tizen.TV.Service.CommonSearch
{
    public static class KpiConstants
    {
        public static string serviceName = "23_search";
        public static string searchGroupTagPrefix = "search_result_";
        public static class PageName
        {
            public static string LandingPage = "LANDING_PAGE";
            public static string PartialResultPage = "PARTIAL_RESULT_PAGE";
            public static string FullscreenResultPage = "FULLSCREEN_RESULT_PAGE";
            public static string DetailPage = "DETAIL_PAGE";
        }
    }
}
