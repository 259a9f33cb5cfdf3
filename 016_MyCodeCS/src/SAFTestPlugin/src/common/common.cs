/*
 * Holds shared constants and static helpers for launching an app by deeplink, building its payload
 * from app metadata, and filling the shared popup. LaunchApp resolves the target id through AppDB,
 * fills AppControl extra data, wraps a content id with MakePayload unless told the payload is
 * ready, and sends the request through AppLaunch. ShowMSGBox first initializes PopupView with the
 * currently focused view. It then builds a JObject of popup settings for the requested type and
 * passes it to PopupView.Show.
 */
using System;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Net.Http;
using System.Text;

namespace Tizen.TV.Service.SAFTest
{
    public static class CommonDefines
    {
        public const string NAME_SAF_TEST = "SAF_TEST";
        public static readonly string SAFTestPluginVersion = "3.22.09230";

        public static readonly int PIN_POPUP_W = 121;
        public static readonly int PIN_POPUP_H = 65;
        public static readonly int PIN_POPUP_PIN1LINE_W = 109;
        public static readonly int PIN_POPUP_PIN1LINE_H = 34;
    }   	


    class CommonFunctions
    {
            /// <summary>
            /// Static instances are shared by all calls: appLaunch sends requests in LaunchApp, and
            /// appDB looks up apps in MakePayload.
            /// </summary>
            static AppDB appDB = new AppDB();
            static AppLaunch appLaunch = new AppLaunch();

        // Launch APP
        public static void LaunchApp(string appID, string contentID, string callerId = "", bool isUsedPayload = false)
        {
            AppControl launchRequest = new AppControl();
            string app_id = new AppDB().GetAppId(appID);
                PluginLogger.I("appId = "+ app_id);
                launchRequest.ApplicationId = app_id;
                // The ?. means no extra data at all is added when ExtraData is null, yet the
                // launch is still sent.
                launchRequest.ExtraData?.Add("Operation", "DeepLink");
                // An empty or null callerId falls back to the plugin's own id for CallerId, Entry
                // and RelocateBelowApp alike.
                if (!string.IsNullOrEmpty(callerId))
                {
                    launchRequest.ExtraData?.Add("CallerId", callerId);
                    launchRequest.ExtraData?.Add("Entry", callerId);
                    launchRequest.ExtraData?.Add("RelocateBelowApp", callerId);
                }
                else
                {
                    launchRequest.ExtraData?.Add("CallerId", "com.quavilor.tv.SAFCommonPlugin");
                    launchRequest.ExtraData?.Add("Entry", "com.quavilor.tv.SAFCommonPlugin");
                    launchRequest.ExtraData?.Add("RelocateBelowApp", "com.quavilor.tv.SAFCommonPlugin");
                }
                // When isUsedPayload is false, contentID is treated as a bare content id and
                // wrapped by MakePayload. Otherwise it is sent unchanged as the complete payload.
                if (isUsedPayload == false)
                    launchRequest.ExtraData?.Add("PayLoad", MakePayload(appID, contentID));
                else
                    launchRequest.ExtraData?.Add("PayLoad", contentID);

                // Launch failures are only logged; the caller gets no signal that the launch did
                // not happen.
                try
                {
                    appLaunch.SendLaunchRequest(launchRequest, global::System.IntPtr.Zero);
                }
                catch (Exception e)
                {
                    PluginLogger.E(e.Message);
                }
        }

        /// <summary>
        /// Takes the app's metadata format string, replaces "%%CONTENT_ID%%" with the content id,
        /// and falls back to the raw content id when there is no format. For example, format
        /// "x=%%CONTENT_ID%%&amp;y=1" with id "123" gives "x=123&amp;y=1", which is then wrapped as
        /// {"values":"x=123&amp;y=1"} unless isEVLEDEX is true.
        /// </summary>
        public static string MakePayload(string input_appId, string input_contentId, bool isEVLEDEX = false)
        {
            string payload = "";
            string target_string = "%%CONTENT_ID%%";
            string values = "";
            using (var applicationInfo = new ApplicationInfo(appDB.GetDownloadableApp(input_appId)?.AppId))
            {
                // TryGetValue leaves values null when the key is absent; the IsNullOrEmpty check
                // below turns that into the fallback.
                if (applicationInfo != null)
                    applicationInfo.Metadata.TryGetValue("http://quavilor.com/tv/metadata/search.format", out values);
            }
            if (string.IsNullOrEmpty(values))
                values = input_contentId;
            else
                values = values.Replace(target_string, input_contentId);

            if (isEVLEDEX)
            {
                payload = values;
            }
            else {
                var options = new global::System.Text.Json.JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                payload = global::System.Text.Json.JsonSerializer.Serialize(new Values { values = values }, options).ToString();
            }
            PluginLogger.I(payload);
            return payload;
        }
        /// <summary>
        /// The property name becomes the single JSON key "values" in the serialized payload.
        /// </summary>
        public class Values
        {
            public string values { get; set; }
        }

        // MessageBox
        public static void ShowMSGBox(FluxView bgView, string callerId, string type, JObject paramData = null)
        {
            PopupView.Instance.Init(bgView, callerId, null, (FluxView)FocusManager.Instance.GetCurrentFocusView());
            JObject jsonParam = new JObject();
            switch (type)
            {
                case "PINGPONG":
                    jsonParam["popupType"] = "PINGPONG";
                    jsonParam["title"] = "PING TEST";
                    jsonParam["message"] = "PING TEST SUCCESS";
                    jsonParam["buttonNum"] = 1;
                    jsonParam["button0Text"] = "OK";
                    jsonParam["defaultFocus"] = 0;
                    jsonParam["timer"] = 60000;
                    break;

                case "DeeplinkTest":
                    {
                        string AppId = "";
                        string Payload = "";
                        bool isUsedPayload = false;
                        if (paramData != null)
                        {
                            // Each key is read only if present and non-null, so a missing key
                            // keeps the default empty string or false.
                            if (paramData.ContainsKey("appID") && paramData["appID"] !=null)
                                AppId = paramData["appID"].ToString();
                            if (paramData.ContainsKey("payload") && paramData["payload"] != null)
                                Payload = paramData["payload"].ToString();
                            // A JSON true turns into "True" through ToString, which bool.Parse
                            // accepts. Any non-boolean text throws FormatException.
                            if (paramData.ContainsKey("isUsedPayload") && paramData["isUsedPayload"] != null)
                                isUsedPayload = bool.Parse(paramData["isUsedPayload"].ToString());
                        }                      
                        string message = "App ID : " + AppId + "\n";

                        // With a ready-made payload the popup shows it directly. Otherwise it
                        // shows the content id and the payload MakePayload would build from it.
                        if(isUsedPayload)
                            message += "Payload : " + Payload + "\n";
                        else
                        {
                            message += "Deeplink ID : " + Payload + "\n";
                            message += "Payload : " + MakePayload(AppId, Payload) + "\n";
                        }

                        jsonParam["popupType"] = "DeeplinkTest";
                        jsonParam["title"] = "Deeplink Test";
                        jsonParam["appID"] = AppId;
                        jsonParam["payload"] = Payload;
                        jsonParam["isUsedPayload"] = isUsedPayload;
                        jsonParam["message"] = message;
                        jsonParam["buttonNum"] = 2;
                        jsonParam["button0Text"] = "Launch";
                        jsonParam["button1Text"] = "Cancel";
                        jsonParam["defaultFocus"] = 0;
                        jsonParam["timer"] = 60000;

                        // JObject keys are case-sensitive, so both "appID" and "appId" end up in
                        // the parameters. The payload and isUsedPayload assignments repeat the
                        // same values.
                        jsonParam["appId"] = AppId;
                        jsonParam["payload"] = Payload;
                        jsonParam["isUsedPayload"] = isUsedPayload;
                        PluginLogger.I("message = "+message);
                    }
                    break;
                case "SUCCESS":
                        jsonParam["popupType"] = "SUCCESS";
                        jsonParam["title"] = "Add Continue Watching Item";
                        jsonParam["message"] = "Success add continue watching item.";
                        jsonParam["buttonNum"] = 1;
                        jsonParam["button0Text"] = "OK";
                        jsonParam["defaultFocus"] = 0;
                        jsonParam["timer"] = 60000;
                    break;
                case "FAIL":
                    jsonParam["popupType"] = "FAIL";
                    jsonParam["title"] = "Add Continue Watching Item";
                    jsonParam["message"] = "Fail add continue watching item. please check values.";
                    jsonParam["buttonNum"] = 1;
                    jsonParam["button0Text"] = "OK";
                    jsonParam["defaultFocus"] = 0;
                    jsonParam["timer"] = 60000;
                    break;
                default:
                    break;
            }

            PopupView.Instance.Show(jsonParam);

        }
       
    }//class CommonFunctions
}
