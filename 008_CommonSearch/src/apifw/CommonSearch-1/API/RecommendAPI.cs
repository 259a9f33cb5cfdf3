/*
 * Fetches search recommendations and loads them into the shared RecommendationRowsCollection.
 * RequestTerraRecommendadData appends a query string built from device settings and TV status,
 * then sends it through RestAPI with RestReceive as the callback. RestReceive parses the reply
 * and, on the UI task scheduler, hands the whole parsed object to
 * RecommendationRowsCollection.Instance.Parse.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public static class RecommendAPI
    {
        /// <summary>
        /// This path has no trailing '?'. GetCommonHttpParameters supplies it as its first
        /// character.
        /// </summary>
        const string UG_RECOMMEND_API = "terra/service/v3/rec4search";

        public static void RequestTerraRecommendadData()
        {
            SearchLogger.Log();
            string url = UG_RECOMMEND_API + GetCommonHttpParameters();
            SearchLogger.Log("url: " + url);

            RestAPI.SendRequest(url, RestReceive);
        }

        private static string GetCommonHttpParameters()
        {
            SearchLogger.Log("GetCommonHttpParameters in");
            // Each entry is a key=value pair. vdvendorcode gets an empty value when IsLicenseModel
            // is false, so the key is always sent, and cpcount is fixed at 3.
            string[] commonHttpArgs = new string[]
            {
                "countrycode=" + SystemSettingsWrapper.Instance.GetCountrycode(),
                "modelid=" + SystemSettingsWrapper.Instance.GetModelID(),
                "guid=" + SystemSettingsWrapper.Instance.GetGuid(),
                "vdlangcode=" + SystemSettingsWrapper.Instance.GetLanguage(),
                "duid=" + SystemSettingsWrapper.Instance.GetDuId(),
                "vdvendorcode=" + ((TVStatusGetter.Instance.IsLicenseModel()) ? TVStatusGetter.Instance.GetVendorCode() : ""),
                "cpcount=3",
            };

            // The joined pairs render as ?countrycode=<code>&modelid=<id>&...&cpcount=3. The
            // resolution pairs below carry their own leading '&'.
            string strParament = "?" + string.Join("&", commonHttpArgs);
            SearchLogger.Log();

            // Width and height are the maximum resolution reported by TVStatusGetter, appended as
            // decimal integers.
            strParament += "&ui_resolution_w=" + TVStatusGetter.Instance.GetMaxResolutionWidth().ToString();
            strParament += "&ui_resolution_h=" + TVStatusGetter.Instance.GetMaxResolutionHeight().ToString();
            SearchLogger.Log("strParament = " + strParament);

            return strParament;
        }


        private static void RestReceive(object sender, object obj)
        {
            SearchLogger.Log();
            var rspObj = SafeJsonElement.Parse(obj?.ToString());
            SearchLogger.Log("rspObj: " + rspObj.ToString());
            string restID = rspObj["id"].ToString();
            // A reply without an id is dropped before any task is scheduled.
            if (rspObj["id"] == null)
            {
                SearchLogger.Log("id is null!!!");
                return;
            }

            try
            {
                Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to parse data...");


                }).ContinueWith(task =>
                {
                    SearchLogger.Log($"Receive data restID = {restID}");
                    SearchLogger.Log(rspObj.ToString());
                    // The full response object is passed, not a sub-node. Because this runs in the
                    // UI-scheduled continuation, the collection is updated on the UI thread.
                    RecommendationRowsCollection.Instance.Parse(rspObj);

                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("e.message = " + e.Message);
            }
        }

    }
}
