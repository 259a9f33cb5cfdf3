/*
 * Launches installed apps by deep link and shows the test popups. LaunchApp maps the given app ID
 * through AppDB and fills an AppControl's extra data with the operation, caller and payload, then
 * hands it to the shared AppLaunch. The payload is either the caller's string as is, or one built
 * by MakePayload. MakePayload reads the app's search-format metadata, puts the content ID into its
 * placeholder, and by default wraps the result in a one-field JSON object. ShowMSGBox first
 * initializes the PopupView singleton with the currently focused view, then fills a parameter
 * object for the chosen popup type and shows it.
 */
using System;
using System.Text.Json;
using System.Text.Encodings.Web;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX.Builder;

namespace Tizen.TV.Service.SAFTest
{
    class CommonFunctions
    {
        private static AppDB appDB = new AppDB();
        /// <summary>
        /// A single launcher is shared by every LaunchApp call.
        /// </summary>
        private static AppLaunch appLaunch = new AppLaunch();

        /// <summary>
        /// When isUsedPayload is false, contentID is a content ID and is turned into a payload by
        /// MakePayload. When it is true, contentID is sent unchanged as the payload.
        /// </summary>
        public static void LaunchApp(string appID, string contentID, string callerId = "", bool isUsedPayload = false)
        {
            AppControl appControl = new AppControl();

            var appDB = new AppDB();
            // The mapped ID, not the appID argument, becomes the AppControl target. The raw appID
            // is still what MakePayload receives below.
            var appId = appDB.GetAppId(appID);

            PluginLogger.I("appId = " + appId);
            appControl.ApplicationId = appId;
            // Every extra-data write uses ?., so a null ExtraData skips all keys while the launch
            // request is still sent.
            appControl.ExtraData?.Add("Operation", "DeepLink");
            // An empty or null callerId falls back to the plugin's own ID for all three
            // caller-related keys.
            if (!String.IsNullOrEmpty(callerId))
            {
                appControl.ExtraData?.Add("CallerId", callerId);
                appControl.ExtraData?.Add("Entry", callerId);
                appControl.ExtraData?.Add("RelocateBelowApp", callerId);
            }
            else
            {
                appControl.ExtraData?.Add("CallerId", "com.quavilor.tv.SAFCommonPlugin");
                appControl.ExtraData?.Add("Entry", "com.quavilor.tv.SAFCommonPlugin");
                appControl.ExtraData?.Add("RelocateBelowApp", "com.quavilor.tv.SAFCommonPlugin");
            }

            if (!isUsedPayload)
            {
                appControl.ExtraData?.Add("PayLoad", MakePayload(appID, contentID).ToString());
            }
            else
            {
                appControl.ExtraData?.Add("PayLoad", contentID);
            }

            // A failed launch is only logged, and the caller gets no result or exception.
            try
            {
                appLaunch.SendLaunchRequest(appControl, IntPtr.Zero);
            }
            catch (Exception e)
            {
                PluginLogger.E(e.Message);
            }
        }
        /// <summary>
        /// System.Text.Json keeps the property name as declared, so a serialized instance looks
        /// like {"values":"..."}.
        /// </summary>
        public class Values
        {
            public string values
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Example: metadata format {"id":"%%CONTENT_ID%%"} and content ID abc give {"id":"abc"}.
        /// That string is returned as is when isEVLEDEX is true, and otherwise becomes
        /// {"values":"{\"id\":\"abc\"}"}.
        /// </summary>
        public static string MakePayload(string input_appId, string input_contentId, bool isEVLEDEX = false)
        {
            string ret = "";
            string CONTS_VALUE = "%%CONTENT_ID%%";
            AppDB appDB = new AppDB();
            DownloadableApp da = appDB.GetDownloadableApp(input_appId);
            string sPayload = "";
            // If the app is not found, da is null and a null app ID is passed to ApplicationInfo.
            // The using block disposes the info once the metadata is read.
            using (ApplicationInfo appInfo = new ApplicationInfo(da?.AppId))
            {
                // TryGetValue sets sPayload to null when the key is absent, which the empty check
                // below handles.
                appInfo?.Metadata.TryGetValue("http://quavilor.com/tv/metadata/search.format", out sPayload);
            }
            if (string.IsNullOrEmpty(sPayload))
            {
                // Without a format, the content ID alone is the payload.
                sPayload = input_contentId;
            }
            else
            {
                // Replace substitutes every occurrence of the placeholder, not just the first.
                sPayload = sPayload.Replace(CONTS_VALUE, input_contentId);
            }

            if (isEVLEDEX)
            {
                ret = sPayload;
            }
            else
            {
                // The relaxed encoder leaves characters such as &, < and non-ASCII text unescaped.
                // Quotes and backslashes are still escaped, as JSON requires.
                var options = new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                Values value = new Values();
                value.values = sPayload;
                ret = JsonSerializer.Serialize<Values>(value, options).ToString();
            }
            PluginLogger.I(ret);
            return ret;
        }

        /// <summary>
        /// Init must run before Show, because Show uses the state Init sets up. An unrecognized
        /// type still calls Show, with an empty parameter object.
        /// </summary>
        public static void ShowMSGBox(FluxView bgView, string callerId, string type, JObject paramData = null)
        {
            PopupView.Instance.Init(bgView, callerId, null, (FluxView)FocusManager.Instance.GetCurrentFocusView());

            JObject param = new JObject();

            switch (type)
            {
                case "PINGPONG":
                    param["popupType"] = "PINGPONG";
                    param["title"] = "PING TEST";
                    param["message"] = "PING TEST SUCCESS";
                    param["buttonNum"] = 1;
                    param["button0Text"] = "OK";
                    param["defaultFocus"] = 0;
                    param["timer"] = 60000;
                    break;
                case "DeeplinkTest":
                    {
                        String appId = "";
                        String payload = "";
                        Boolean isUsedPayload = false;

                        // Missing or null keys keep the defaults: an empty appId, an empty payload
                        // and false. Boolean.Parse accepts only true or false text, ignoring case
                        // and surrounding spaces; any other value throws FormatException.
                        if (paramData != null)
                        {
                            if (paramData.ContainsKey("appID") && paramData["appID"] != null)
                                appId = paramData["appID"].ToString();

                            if (paramData.ContainsKey("payload") && paramData["payload"] != null)
                                payload = paramData["payload"].ToString();

                            if (paramData.ContainsKey("isUsedPayload") && paramData["isUsedPayload"] != null)
                                isUsedPayload = Boolean.Parse(paramData["isUsedPayload"].ToString());
                        }

                        string message = "App ID : " + appId + "\n";
                        // For a raw payload, the message shows it directly. Otherwise it shows the
                        // deep-link ID and the payload MakePayload would build from it.
                        if(isUsedPayload)
                        {
                            message += "Payload : " + payload + "\n";
                        }
                        else
                        {
                            message += "Deeplink ID : " + payload + "\n";
                            message += "Payload : " + MakePayload(appId, payload) + "\n";
                        }

                        // The ID is stored under both appID and appId with the same value. The
                        // payload and isUsedPayload keys are written again further down with
                        // identical values.
                        param["popupType"] = "DeeplinkTest";
                        param["title"] = "Deeplink Test";
                        param["appID"] = appId;
                        param["payload"] = payload;
                        param["isUsedPayload"] = isUsedPayload;
                        param["message"] = message;
                        param["buttonNum"] = 2;
                        param["button0Text"] = "Launch";
                        param["button1Text"] = "Cancel";
                        param["defaultFocus"] = 0;
                        param["timer"] = 60000;
                        param["appId"] = appId;
                        param["payload"] = payload;
                        param["isUsedPayload"] = isUsedPayload;
                        PluginLogger.I("message = " + message);
                        break;
                    }
                // SUCCESS and FAIL differ only in popupType and message text. Both report the
                // outcome of adding a continue-watching item.
                case "SUCCESS":
                    param["popupType"] = "SUCCESS";
                    param["title"] = "Add Continue Watching Item";
                    param["message"] = "Success add continue watching item.";
                    param["buttonNum"] = 1;
                    param["button0Text"] = "OK";
                    param["defaultFocus"] = 0;
                    param["timer"] = 60000;
                    break;
                case "FAIL":
                    param["popupType"] = "FAIL";
                    param["title"] = "Add Continue Watching Item";
                    param["message"] = "Fail add continue watching item. please check values.";
                    param["buttonNum"] = 1;
                    param["button0Text"] = "OK";
                    param["defaultFocus"] = 0;
                    param["timer"] = 60000;
                    break;
                default:
                    break;
            }

            PopupView.Instance.Show(param);
        }
    }
}
