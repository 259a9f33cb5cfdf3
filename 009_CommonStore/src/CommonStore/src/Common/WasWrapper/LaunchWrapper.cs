/*
 * Launches a store app along one of several paths chosen from its arguments, then handles the
 * launch result that comes back asynchronously. LaunchApp first reads the app info from
 * WasWrapper. If the app is flagged for uninstall, it shows a message box and fires
 * EVENT_LAUNCH_RESULT without launching. Otherwise it chooses one of three deeplink variants, a
 * native AUL launch or a normal plugin launch, and passes the current focus widget and
 * LaunchCallback along. LaunchCallback parses the JSON result and, on the UI task scheduler,
 * raises events, records KPI logs or marks an app model as installing.
 */
using LitJson;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.Input;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CommonStore;
using Tizen.TV.Service.Flux.MVC;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonStore
{
    public class LaunchWrapper
    {
        public static void Init()
        {
            AppsLogger.Log("");
        }

        public static void LaunchApp(string appID, string contentID = "", string payload = "")
        {
            AppsLogger.Log("launchApp, appID: " + appID);

            // A null app info skips the uninstall check, and the launch goes ahead as usual.
            JsonData appInfo = WasWrapper.GetAppInfo(appID);
            if (appInfo != null && (bool)appInfo["is_need_uninstall"])
            {
                AppsLogger.Log("need uninstall.");

                JsonData popupData = new JsonData();
                popupData["msgBoxType"] = (JsonData)(int)CommonDefines.BoxType.BoxType_OnlyMassege;
                popupData["app_id"] = (JsonData)appID;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupData, null);

                // The same EVENT_LAUNCH_RESULT event that LaunchCallback raises for SSO and
                // mismatch results is fired here, so a blocked launch still ends with a result
                // event for the app ID.
                JsonData resultEvt = new JsonData();
                resultEvt["eventType"] = (JsonData)"EVENT_LAUNCH_RESULT";
                resultEvt["appID"] = appID;
                EventMediator.Trigger((string)resultEvt["eventType"], resultEvt);

                return;
            }

            // The focus widget is captured before launching and handed to every plugin launch
            // below; the native path does not use it.
            FluxViewEx lastFocusWgt = StoreFocusController.GetCurrentFocus();

            AppsLogger.Log("launchApp, lastFocusWgt.FocusWidget: " + lastFocusWgt.FocusWidget);
            string callerId = "com.quavilor.tv.store";

            // Branch order matters: content ID plus payload wins, then payload alone, then content
            // ID alone, and null and "" count as equal. For example, contentID "" with payload "p"
            // takes the second branch with an empty content ID.
            if (contentID != "" && contentID != null && payload != "" && payload != null)
            {
                AppsLogger.Log("launch type deeplink, contentID = " + contentID + ",payload = " + payload);
                AppLaunchPluginWrapper.Instance.LaunchApp("deeplink", appID, callerId, contentID, "", payload, null, LaunchCallback, lastFocusWgt.FocusWidget);
            }
            else if (payload != "" && payload != null)
            {
                AppsLogger.Log("launch type deeplink, payload = " + payload);
                AppLaunchPluginWrapper.Instance.LaunchApp("deeplink", appID, callerId, "", "", payload, null, LaunchCallback, lastFocusWgt.FocusWidget);
            }
            else if (contentID != "" && contentID != null)
            {
                AppsLogger.Log("launch type deeplink, contentID = " + contentID);
                AppLaunchPluginWrapper.Instance.LaunchApp("deeplink", appID, callerId, contentID, "", "", null, LaunchCallback, lastFocusWgt.FocusWidget);
            }
            else if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
            {
                AppsLogger.Log("launch type native");
                WasWrapper.LaunchAppWithAUL(BetaTestDataManager.Instance.GetNativeAppPackageName(appID));
            }
            else
            {
                AppsLogger.Log("launch type normal");
                // By this point payload is always null or "", because any non-empty payload was
                // handled above.
                AppLaunchPluginWrapper.Instance.LaunchApp("normal", appID, callerId, "", "", payload, null, LaunchCallback, lastFocusWgt.FocusWidget);
            }
        }

        /// <summary>
        /// Receives the plugin's result object and parses its string form as JSON.
        /// </summary>
        private static void LaunchCallback(object obj)
        {
            AppsLogger.Log("LaunchCallback obj = " + obj.ToString());
            // An empty task is started only to chain a continuation onto the UI task scheduler, so
            // the model updates, popups and events below run on that scheduler and not on the
            // caller's thread.
            Task.Factory.StartNew(() =>
            {
                return;
            })
            .ContinueWith(t => {
                JsonData launchResult = JsonMapper.ToObject(obj.ToString());
                AppsLogger.Log("launchResult = " + launchResult);
                if (launchResult == null)
                {
                    AppsLogger.Log("launchResult = null.");
                    return;
                }

                // A result with no "result" key is ignored.
                if (launchResult.ContainsKey("result"))
                {
                    int result = (int)launchResult["result"];
                    AppsLogger.Log("result = " + result);
                    // SSO, resolution mismatch and genre mismatch all fire EVENT_LAUNCH_RESULT
                    // with the app ID taken from the result. Only SSO and resolution mismatch also
                    // add a KPI record; genre mismatch adds none.
                    if ((result == (int)CommonDefines.PlatLaunchResult.LaunchResult_SSO) || (result == (int)CommonDefines.PlatLaunchResult.LaunchResult_RESOLUTION_MISMATCH) || (result == (int)CommonDefines.PlatLaunchResult.LaunchResult_GENRE_MISMATCH))
                    {
                        AppsLogger.Log("result is 13/14/15");
                        JsonData resultEvt = new JsonData();
                        resultEvt["eventType"] = (JsonData)"EVENT_LAUNCH_RESULT";
                        resultEvt["appID"] = launchResult["appId"];
                        EventMediator.Trigger((string)resultEvt["eventType"], resultEvt);

                        if (result == (int)CommonDefines.PlatLaunchResult.LaunchResult_SSO)
                        {
                            AppsKPILogger.AddEventLog("P10_SSO", null);
                        }
                        else if (result == (int)CommonDefines.PlatLaunchResult.LaunchResult_RESOLUTION_MISMATCH)
                        {
                            AppsKPILogger.AddEventLog("P11_UPDATE", null);
                        }
                    }
                    else if (result == (int)CommonDefines.PlatLaunchResult.LaunchResult_INSTALLING)
                    {
                        // The app model from the container is reset to Installing with progress 0.
                        // An app ID that is not in the container changes nothing.
                        string installAppId = launchResult["appId"].ToString();
                        AppModel installingApp = AppModelContainer.GetAppModel(installAppId);
                        if (installingApp != null)
                        {
                            installingApp.InstallStatus = AppModel.AppInstallStatus.Status_Installing;
                            installingApp.InstallProgress = 0;
                            AppsLogger.Log("appId : " + installAppId + ",  " + "Status is : Installing");
                        }
                    }
                    else if(result == (int)CommonDefines.PlatLaunchResult.LaunchResult_SSO_UPDATE)
                    {
                        AppsLogger.Log("update kpi");
                        if (launchResult.ContainsKey("kpi") && launchResult["kpi"] != null)
                        {
                            // Both values default to 0, so missing keys record no KPI. Login is
                            // checked first: login 1 with update 1 records only SSOSIGNIN, and an
                            // update KPI is recorded only when login is neither 1 nor 2.
                            int sso_result = 0;
                            int update_result = 0;
                            if (launchResult["kpi"].ContainsKey("login"))
                            {
                                sso_result = (int)launchResult["kpi"]["login"];
                            }
                            if (launchResult["kpi"].ContainsKey("update"))
                            {
                                update_result = (int)launchResult["kpi"]["update"];
                            }
                            AppsLogger.Log("update kpi, login = " + sso_result + ",update = " + update_result);
                            if (sso_result == 1)
                            {
                                AppsKPILogger.AddEventLog("SSOSIGNIN", null);
                            }
                            else if (sso_result == 2)
                            {
                                AppsKPILogger.AddEventLog("SSOCANCEL", null);
                            }
                            else if (update_result == 1)
                            {
                                AppsKPILogger.AddEventLog("UPDATE", null);
                            }
                            else if (update_result == 2)
                            {
                                AppsKPILogger.AddEventLog("UPDATELATER", null);
                            }

                        }
                        return;
                    }
                    else
                    {
                        // For every other result code, the parsed result is marked with
                        // bLaunchUpdate = 1 and forwarded unchanged as
                        // EVENT_LAUNCH_WRAPPER_UPDATE_EVENT.
                        AppsLogger.Log("Post event to install controller.");
                        launchResult["bLaunchUpdate"] = 1;
                        EventMediator.Trigger("EVENT_LAUNCH_WRAPPER_UPDATE_EVENT", launchResult);
                    }
                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }
    }
}
