/*
 * Builds store-server GET URLs, sends each one through the "SAFRestPlugin" utility plug-in, and
 * routes the reply. Each Get… method stores the id returned by SendRequest in its own field.
 * RestReceive compares a reply's id with those fields to choose the event to trigger. Only the
 * latest id of each request kind is kept, so a reply to an earlier request of the same kind
 * matches no field and raises no event. The query parameters come from SetHttpParm, which the
 * constructor runs once. These fields keep their values until SetHttpParm is called again.
 */
using System;
using LitJson;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Requests of the Apps tab to the store server, through the Rest plug-in. Each answer triggers the event that
    /// its manager waits for, with the Rest plug-in's reply ({id, status, data}) as parameter.
    /// </summary>
    public class AppsCommonServerAPI
    {
        private static AppsCommonServerAPI instance = new AppsCommonServerAPI();

        private string modelid;
        private string countrycode;
        private string vdlangcode;
        private string firmcode;

        /// <summary>
        /// Rest ids of the last request of each kind. Each is "" until a request is sent, or when
        /// sending failed.
        /// </summary>
        private string mainRestID = "";
        private string editorChoiceRestID = "";
        private string recommendationRowRestID = "";
        private string recommendedRestID = "";

        /// <summary>
        /// When it is non-empty, it is sent as If-None-Match on every kind of request.
        /// </summary>
        public string EtagValue { get; set; } = "";

        private AppsCommonServerAPI()
        {
            SetHttpParm();
        }

        public static AppsCommonServerAPI GetInstance()
        {
            return instance;
        }

        public void SetHttpParm()
        {
            // Device info values are used first, with vconf as the fallback when they are null.
            modelid = AppsDeviceInfo.Instance.Modelid ?? VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_MODELID);
            countrycode = AppsDeviceInfo.Instance.Countrycode ?? VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE);
            string language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE) ?? "";
            // Keeps the part before the first '.': "en_US.UTF-8" becomes "en_US", and a value with
            // no '.' is used whole.
            vdlangcode = language.Contains(".") ? language.Substring(0, language.IndexOf('.')) : language;
            firmcode = WasWrapper.GetInfolinkVer();
        }

        public void GetMainData()
        {
            // Fixed paging start=1, rows=10, numapps=100; the reply is handled through mainRestID
            // in RestReceive.
            string strUrl = "store/marketplace/v2/categories/home?" + CombineHeaderParm() + "&start=1&rows=10&numapps=100";
            mainRestID = SendRequest(strUrl);
        }

        public string GetEditorChoiceData(string categoryID, int page, int perpage = 30)
        {
            // page and perpage go into the URL unchecked; perpage defaults to 30.
            string strUrl = "apps/marketplace/v2/dynamic/" + categoryID + "/apps?" + CombineHeaderParm() + "&page=" + page + "&perpage=" + perpage;
            editorChoiceRestID = SendRequest(strUrl);
            return editorChoiceRestID;
        }

        public string GetRecommendationRowData()
        {
            // No paging arguments: applimit=14 and sort=popularity are fixed.
            string strUrl = "apps/marketplace/v1/categories/apps?" + CombineHeaderParm() + "&start=1&applimit=14&sort=popularity";
            recommendationRowRestID = SendRequest(strUrl);
            return recommendationRowRestID;
        }

        public string GetRecommendedData()
        {
            string strUrl = "store/firstscreen/v2/accelerator/APPS?" + CombineHeaderParm();
            recommendedRestID = SendRequest(strUrl);
            return recommendedRestID;
        }

        private string CombineHeaderParm()
        {
            // Milliseconds since the Unix epoch, so each URL differs from the previous one even
            // when the other parameters are the same.
            long timeStamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            // The values are concatenated without URL encoding.
            return "modelid=" + modelid + "&countrycode=" + countrycode + "&vdlangcode=" + vdlangcode
                + "&resolution=" + AppsCommonDefine.RESOLUTION + "&firmcode=" + firmcode + "&timestamp=" + timeStamp;
        }

        private string SendRequest(string url)
        {
            try
            {
                // A new plug-in instance is made for each request and configured in order: Init,
                // then timeout, then headers, then the send.
                IUtilityPlugInBase restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
                if (restPlugin == null)
                {
                    AppsCommonLogger.Error("restPlugin is null");
                    return "";
                }
                restPlugin.CallAPI("Init", null);
                restPlugin.CallAPI("SetTimeout", new object[] { 10000, 3 });
                restPlugin.CallAPI("SetHeader", new object[] { "X-VD-Caller", AppsCommonDefine.AppsPackageName });
                if (!string.IsNullOrEmpty(EtagValue))
                {
                    restPlugin.CallAPI("SetHeader", new object[] { "If-None-Match", EtagValue });
                }
                AppsCommonLogger.Debug("url = " + url);
                // The call returns the request's id at once, and RestReceive gets the reply later.
                // A null result becomes "", which the caller stores as its id.
                return restPlugin.CallAPI("SendRequestAsync", new object[] { url, "GET", new UIPlugInEventHandler(RestReceive) })?.ToString() ?? "";
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("SendRequest Exception = " + ex.Message);
            }
            return "";
        }

        private void RestReceive(object sender, object obj)
        {
            JsonData rspObj;
            try
            {
                // A reply that cannot be parsed is logged and dropped, so the waiting manager
                // receives no event at all.
                rspObj = JsonMapper.ToObject(obj?.ToString());
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("RestReceive Exception = " + ex.Message);
                return;
            }
            string restID = rspObj?["id"]?.ToString();
            string status = rspObj?["status"]?.ToString();
            AppsCommonLogger.Debug("restID = " + restID + ", status = " + status);
            // Only the string "200" counts as success.
            bool ok = status == "200";

            // The comparisons run in this order, and the first matching field wins.
            if (restID == mainRestID)
            {
                // For main data, 503 also passes the reply on as ready. Any other status triggers
                // the retry event instead of sending null.
                if (ok || status == "503")
                {
                    EventMediator.Trigger(AppsCommonDefine.EVENT_MAIN_DATA_READY, rspObj);
                }
                else
                {
                    AppsCommonLogger.Error("main data request failed, status = " + status);
                    EventMediator.Trigger(AppsCommonDefine.EVENT_RETRY_REQUEST_MAIN_DATA, null);
                }
            }
            else if (restID == editorChoiceRestID)
            {
                // The other kinds receive null on failure, so their handlers must accept a null
                // parameter.
                EventMediator.Trigger(AppsCommonDefine.EVENT_EDITOR_CHOICE_DATA_READY, ok ? rspObj : null);
            }
            else if (restID == recommendationRowRestID)
            {
                EventMediator.Trigger(AppsCommonDefine.EVENT_RECOMMENDATION_ROW_DATA_READY, ok ? rspObj : null);
            }
            else if (restID == recommendedRestID)
            {
                EventMediator.Trigger(AppsCommonDefine.EVENT_RECOMMENDED_DATA_READY, ok ? rspObj : null);
            }
        }
    }
}
