/*
 * Passes uninstall requests to the WAS app manager and turns its progress callbacks into UI
 * events. Single, multi and cancel requests all give WasWrapper RegisterWasEventNotify as the
 * callback. That callback packs its arguments into JsonData and, on the UI scheduler,
 * UninstallCallback maps the numeric event type to an event name, updates the app's AppModel and
 * broadcasts through EventMediator. Separately, Init watches a vconf key, and an app id written
 * there raises the install/uninstall and app-change events.
 */
using System;
using System.Threading.Tasks;
using Tizen.Security;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using LitJson;
using CommonStore.Common;

namespace Tizen.TV.Service.CommonStore
{
    public class UninstallWrapper
    {
        public static void Init()
        {
            AppsLogger.Log();

            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_UNINSTALL,OnWASAppUnInstall,null);
            AppsLogger.Log("Finish");
        }

        private static void UninstallCallback(JsonData data)
        {
            AppsLogger.Log(data);

            // Without an event type there is nothing to map, so no model is updated and no event
            // is sent.
            if(data["eventType"] == null)
            {
                AppsLogger.Log("eventType is empty!!!");
                return;
            }

            // The integer set by RegisterWasEventNotify is cast back to the enum here. A type not
            // listed below keeps its integer value in eventType.
            switch ((AppManager.CallBackEventType)(int)data["eventType"])
            {
                case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_START:
                    data["eventType"] = "EVENT_UNINSTALL_START";
                    break;
                case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_PROGRESS:
                    data["eventType"] = "EVENT_UNINSTALL_PROGRESS";
                    break;
                case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS:
                    data["eventType"] = "EVENT_UNINSTALL_SUCCESS";
                    break;
                case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_ERROR:
                    data["eventType"] = "EVENT_UNINSTALL_FAILED";
                    // The failure popup is shown before the model update and before the
                    // EVENT_UNINSTALL_FAILED broadcast.
                    ShowFailToUninstallMsgBox(data);
                    break;
                case AppManager.CallBackEventType.WAS_EVENT_MULTI_UNINSTALL_COMPLETE:
                    data["eventType"] = "EVENT_MULTI_UNINSTALL_COMPLETE";
                    break;
            }
            // The model is updated with the already renamed event type, and listeners then get the
            // id under both app_id and appID.
            AppModel model = AppModelContainer.GetAppModel((string)data["app_id"]);
            model.UpdateFromInstallCB(data);
            data["appID"] = data["app_id"];
            EventMediator.Trigger((string)data["eventType"], data);
        }

        private static void RegisterWasEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            // The empty task only moves the work onto the UI scheduler as a continuation, where
            // UninstallCallback and the event handlers run.
            Task.Factory.StartNew(() =>
            {}).ContinueWith((t) =>
            {
                AppsLogger.Log("storeId = " + storeId + ", type = " + type.ToString() + ", progress = " + progress.ToString());

                JsonData data = new JsonData();
                data["app_id"] = storeId;
                // The enums are stored as ints because JsonData holds primitives, and
                // UninstallCallback casts them back.
                data["eventType"] = (int)type;
                data["progress"] = progress;
                data["errorCode"] = (int)errorcode;

                UninstallCallback(data);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private static void OnWASAppUnInstall(IntPtr node,IntPtr userData)
        {
            // The app id is read from the key's current value when the change is reported.
            string appID = VconfWrapper.GetString (CommonDefines.MEMORY_WAS_APP_UNINSTALL);
            JsonData json = new JsonData();

            json["appID"] = appID;
            AppsLogger.Log("OnWASAppUnInstall appID = " + appID);
            EventMediator.Trigger("EVENT_APP_INSTALL_UNINSTALL", json);
            // The same id is sent twice: wrapped in JSON for the first event and as a plain string
            // for the second.
            EventMediator.Trigger("EVENT_WAS_APP_CHANGE", appID);
        }
        public static void UninstallApp(string appID)
        {
            AppsLogger.Log("UninstallApp start.");
            // Beta-test apps and apps in BuiltInAppDictionary use the (id, true, handler)
            // overload, but only if WAS exposes UninstallApp. Otherwise they, like all other apps,
            // fall through to the forced InstallControl call.
            if (BetaTestDataManager.Instance.IsBetaTestApp(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
            {
                AppsLogger.Log("Uninstall beta test app.");
                WasWrapper.UninstallApp(appID, true, (AppManager.InstallEventHandler)RegisterWasEventNotify);
            }
            else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
            {
                AppsLogger.Log("After Leave,  Uninstall built in app.");
                WasWrapper.UninstallApp(appID, true, (AppManager.InstallEventHandler)RegisterWasEventNotify);
            }
            else
            {
                AppsLogger.Log("use original api to Uninstall was app");
                WasWrapper.UninstallApp(new InstallControl(appID) { IsForced = true }, RegisterWasEventNotify);
            }
            AppsLogger.Log("UninstallApp end.");
        }

        public static void MultiUninstallApps(object appIDList)
        {
            AppsLogger.Log();
            // Input that is null or not JsonData returns quietly, and no uninstall starts.
            JsonData apps = appIDList as JsonData;
            if (apps == null)
            {
                return;
            }
            int appNumber = apps.Count;
            AppsLogger.Log("count = " + appNumber);
            string[] appIDs = new string[appNumber];
            int cnt = 0;
            // Every element must have an app_id. The array is sized from apps.Count, so the ids
            // fill it exactly and appNumber matches.
            foreach (JsonData app in apps)
            {
                appIDs[cnt] = app["app_id"].ToString();
                cnt += 1;
            }
            AppsLogger.Log("appIDs = " + appIDs);
            WasWrapper.MultiUninstallApps(appIDs, appNumber, RegisterWasEventNotify, IntPtr.Zero);
            AppsLogger.Log("end.");
        }

        public static void CancelMutilUnInstallApps()
        {
            AppsLogger.Log();
            // The same callback is passed, so events caused by the cancellation go through
            // UninstallCallback as well.
            WasWrapper.CancelMultiUninstallApps(RegisterWasEventNotify);
            AppsLogger.Log("");
        }

        private static void ShowFailToUninstallMsgBox(JsonData data)
        {
            AppsLogger.Log("fail to Uninstall");
            JsonData param = new JsonData();
            param["msgBoxType"] = 21;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, param, null);
        }
    }
}
