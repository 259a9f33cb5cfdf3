/*
 * Connects the store UI to the platform install service. InstallApp, UpdateApp and
 * CancelInstallApp send requests through WasWrapper with RegisterWasEventNotify as the progress
 * callback, and that callback moves onto the UI task scheduler before passing a JSON payload to
 * InstallCallback. InstallCallback maps the numeric callback type to named events such as
 * EVENT_DOWNLOAD_PROGRESS or EVENT_INSTALL_SUCCESS, updates the shared AppModel, and shows toasts,
 * voice guidance or failure popups. It then republishes the payload through EventMediator under
 * the event name and under a per-app EVENT_ID_ channel. Init must run first to hook activation,
 * vconf and launch-update events; installs already running when the app activates are adopted and
 * tracked in monitorAppList until UnmonitorApp releases them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;
using StoreCommon;

namespace Tizen.TV.Service.CommonStore
{
    public class InstallWrapper
    {
        /// <summary>
        /// Holds the app ids passed to MonitorAppInstallStatus, so UnmonitorApp can later stop the
        /// service's status monitoring for each of them. Entries are strings even though the list
        /// is typed as object. Ids are added without a duplicate check.
        /// </summary>
        private static List<object> monitorAppList = new List<object>();
        /// <summary>
        /// Subscribes the static handlers and must run before any install events are expected.
        /// Nothing guards against a second call, so calling it twice would register each handler
        /// twice.
        /// </summary>
        public static void Init()
        {
            AppsLogger.Log(string.Empty, AppsLogger.LogLevel.LOG_ERROR);

            // Each time the app becomes active, installs already running in the service are
            // queried so they can be shown in MyApps and monitored.
            EventMediator.On("EVENT_ON_ACTIVE", GetInstallingApps);
            AppsLogger.Log("1", AppsLogger.LogLevel.LOG_ERROR);

            // The vconf key holds the id of an app that was installed or uninstalled, and
            // OnWASAppInstall reads it back whenever it changes.
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_INSTALL, OnWASAppInstall, null);
            AppsLogger.Log("2", AppsLogger.LogLevel.LOG_ERROR);
            // Lets other components feed InstallCallback the same payload shape that
            // RegisterWasEventNotify builds: app_id, an integer eventType and optionally
            // bLaunchUpdate.
            EventMediator.On("EVENT_LAUNCH_WRAPPER_UPDATE_EVENT", InstallCallback);
            AppsLogger.Log("3", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// 处理后台安装结果通知回调
        /// </summary>
        private static void InstallNotifyCallback(object obj)
        {
            AppsLogger.Log(string.Empty, AppsLogger.LogLevel.LOG_ERROR);

            // Anything that is not a JsonData becomes null here and is rejected by the check
            // below.
            LitJson.JsonData data = obj as LitJson.JsonData;

            AppsLogger.Log("InstallNotifyCallback:" + data?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // Both eventType and appID are required, because they choose the event name and
                // the per-app channel that are fired at the end.
                if (data == null || data["eventType"] == null || data["appID"] == null)
                {
                    AppsLogger.Log("eventType || appID is empty!!!", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                // eventType must be the name of a SyncEvent member, as InstallApp produces with
                // ToString(). Any other text makes Enum.Parse throw, and the catch below only logs
                // it.
                CommonDefines.SyncEvent eventType = (CommonDefines.SyncEvent)Enum.Parse(typeof(CommonDefines.SyncEvent), data["eventType"].ToString());
                string appId = data["appID"].ToString();
                string evt = string.Empty;

                switch (eventType)
                {
                    case CommonDefines.SyncEvent.InstallButtonClicked:
                        AppsLogger.Log("InstallButtonClicked event", AppsLogger.LogLevel.LOG_ERROR);
                        evt = "EVENT_DOWNLOAD_START";
                        // Rewrites the payload in place, so subscribers see the event name instead
                        // of the SyncEvent name that came in.
                        data["eventType"] = evt;

                        // These fields are read only for a button click. InstallApp always sets
                        // all of them, so this path expects payloads built there.
                        string path = data["path"].ToString();
                        string title = data["title"].ToString();
                        string icon = data["icon"].ToString();
                        bool bPremiumGame = bool.Parse(data["bPremiumGame"].ToString());
                        bool bMultiScreen = bool.Parse(data["bMultiScreen"].ToString());
                        AppsLogger.Log("appID:" + appId + ",eventType:" + evt + ",path:" + path + ",bPremiumGame:" + bPremiumGame + ",bMultiScreen:" + bMultiScreen + ",title:" + title + ",icon:" + icon, AppsLogger.LogLevel.LOG_ERROR);

                        // Puts the app into MyApps in an installing state before the service
                        // reports any progress.
                        AddAppToMyapps(appId, path, title, icon);
                       
                        break;
                    case CommonDefines.SyncEvent.RattingButtonClicked:
                        AppsLogger.Log("RattingButtonClicked event", AppsLogger.LogLevel.LOG_ERROR);
                        evt = "EVENT_SYNC_RATTING_STATE";
                        data["eventType"] = evt;
                        AppsLogger.Log("appID:" + appId + ",eventType:" + evt + ",starNum:" + data["starNum"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        break;
                    default:
                        AppsLogger.Log("Unknow event", AppsLogger.LogLevel.LOG_ERROR);
                        break;
                }


                // Unknown events leave evt empty, so nothing is published for them.
                if (string.Empty != evt)
                {
                    EventMediator.Trigger(evt, data);
                    // The per-app channel lets a view that shows one app listen only to that app's
                    // events, whatever their type.
                    EventMediator.Trigger("EVENT_ID_" + appId, data);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("InstallNotifyCallback exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Native progress callback registered with every install, update, cancel and monitor
        /// request. The empty first task exists only so the continuation, which does the real work,
        /// runs on the UI task scheduler. InstallCallback and the AppModel and views it touches are
        /// therefore driven from that scheduler, not from the thread that delivered the callback.
        /// </summary>
        static void RegisterWasEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            Task.Factory.StartNew(new Action (	() => {
                return;
            })).ContinueWith ( t =>	{
                AppsLogger.Log("storeId = " + storeId + ", type = " + type.ToString() + ", progress = " + progress.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // eventType is stored as an int so InstallCallback can cast it back to
                // CallBackEventType. The key is app_id, not appID; InstallCallback copies it
                // across before publishing.
                InstallCallback(new LitJson.JsonData { ["app_id"] = storeId, ["eventType"] = (int)type, ["progress"] = (int)progress, ["errorCode"] = (int)errorcode});
            }  , UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// 处理程序安装结果通知回调
        /// </summary>
        private static void InstallCallback(object obj)
        {
            // Entry point for every service progress report, whether it comes from
            // RegisterWasEventNotify or from EVENT_LAUNCH_WRAPPER_UPDATE_EVENT. It validates the
            // payload, turns the integer eventType into an event-name string, applies side effects
            // for the event, updates the AppModel, then publishes.
            LitJson.JsonData data = obj as LitJson.JsonData;
            AppsLogger.Log(data, AppsLogger.LogLevel.LOG_ERROR);
            if (data == null)
            {
                AppsLogger.Log("data is empty!!!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            if (data["eventType"] == null)
            {
                AppsLogger.Log("eventType is empty!!!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            if (data["app_id"] == null)
            {
                AppsLogger.Log("app_id is empty!!!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // A value of 1 marks an update started from a launch, which reports through toasts;
            // any other value uses the normal popup and list handling.
            int bLaunchUpdate = 0;
            if (data["bLaunchUpdate"] != null)
            {
                bLaunchUpdate = (int) data["bLaunchUpdate"];
            }

            AppsLogger.Log("bLaunchUpdate : " + bLaunchUpdate, AppsLogger.LogLevel.LOG_ERROR);
            // The model for this app id is fetched once and shared by every branch below and by
            // UpdateFromInstallCB.
            AppModel model = AppModelContainer.GetAppModel((string)data["app_id"]);
            switch ((AppManager.CallBackEventType)(int)data["eventType"])
            {
                case AppManager.CallBackEventType.Install_Download_Start:
                    // The start of a download is published as a progress event. Listeners see it
                    // as the first progress step, and InstallProgress is reset to 0 below.
                    data["eventType"] = "EVENT_DOWNLOAD_PROGRESS";

                    // IsReinstall is set by InstallApp when the app was already installed, so the
                    // spoken text says reinstall instead of install.
                    if (model.IsReinstall && DeviceInfo.Instance.TTSOn)
                    {
                        StringBuilder builder = new StringBuilder();

                        //for smart+ TTS
                        string startText = StoreResources.GetText("COM_SID_START");
                        // For any language code containing "en", the resource text is replaced by
                        // the fixed word "started", so for example "<title> <reinstall text>
                        // started" is spoken.
                        if (DeviceInfo.Instance.Lang.Contains("en"))
                        {
                            startText = "started";
                        }

                        builder.Append(model.app_title).Append(" ").Append(StoreResources.GetText("TV_SID_REINSTALL")).Append(" ").Append(startText);
                        VoiceGuideMgr.Instance.VoiceGuide(builder.ToString(), false);
                    }
                    // Reset so that progress shown for a new download does not start from a value
                    // left by an earlier run.
                    model.InstallProgress = 0;

                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eStartUpdate);
                    }


                    break;
                case AppManager.CallBackEventType.Install_Download_Progress:
                    data["eventType"] = "EVENT_DOWNLOAD_PROGRESS";
                    break;
                case AppManager.CallBackEventType.Install_Download_Done:
                    data["eventType"] = "EVENT_DOWNLOAD_SUCCESS";
                    break;
                case AppManager.CallBackEventType.Install_Download_Failed:
                    data["eventType"] = "EVENT_DOWNLOAD_FAILED";

                    // A failed launch update only shows the update-failed toast. A normal install
                    // gets the error popup and is also removed from the Apps tab.
                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateFailed);
                    }
                    else
                    {
                        ShowInstallFailPopup(data);
                        RemoveAppFromAppsTab(model.AppId);
                    }
                    break;
                case AppManager.CallBackEventType.Install_Download_Cancelled:
                    data["eventType"] = "EVENT_DOWNLOAD_CANCELED";
                    // A cancelled download is always removed from the Apps tab, whatever
                    // bLaunchUpdate says.
                    RemoveAppFromAppsTab(model.AppId);
                    break;
                case AppManager.CallBackEventType.Install_Progress:
                    data["eventType"] = "EVENT_INSTALL_PROGRESS";
                    break;
                case AppManager.CallBackEventType.Install_Done:
                    data["eventType"] = "EVENT_INSTALL_SUCCESS";

                    if (model.IsReinstall && DeviceInfo.Instance.TTSOn)
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.Append(model.app_title).Append(" ").Append(StoreResources.GetText("TV_SID_REINSTALL")).Append(" ")
                            .Append(StoreResources.GetText("TV_SID_MIX_COMPLETE").Replace("{0}", " "));
                        VoiceGuideMgr.Instance.VoiceGuide(builder.ToString(), false);
                    }

                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateComplete);
                    }

                    //for beta test
                    if (BetaTestDataManager.Instance.IsBetaTestApp(model.AppId))
                    {
                        AppsLogger.Log("Install BetaTest app success.", AppsLogger.LogLevel.LOG_ERROR);
                        BetaTestDataManager.Instance.betaAppDictionary[model.AppId].IsBetaVersionInstalled = true;

                        BetaTestDataManager.Instance.UpdateActivationStateAfterInstall(model.AppId);
                    }

                    break;
                case AppManager.CallBackEventType.Install_Failed:
                    data["eventType"] = "EVENT_INSTALL_FAILED";

                    // Same split as Install_Download_Failed: a toast for launch updates, otherwise
                    // the popup and removal from the Apps tab.
                    if (bLaunchUpdate == 1)
                    {
                        DisplayToastWhileUpdating(CommonDefines.ToastType.eUpdateFailed);
                    }
                    else
                    {
                        ShowInstallFailPopup(data);
                        RemoveAppFromAppsTab(model.AppId);
                    }
                    break;
                // This and the cases below leave eventType as the original integer and add no side
                // effects.
                case AppManager.CallBackEventType.Notification_Silent_Update_Info:
                    AppsLogger.Log("Need check more about this event!", AppsLogger.LogLevel.LOG_ERROR);
                    break;
                case AppManager.CallBackEventType.Uninstall_Progress:
                case AppManager.CallBackEventType.Uninstall_Done:
                case AppManager.CallBackEventType.Uninstall_Failed:
                case AppManager.CallBackEventType.Cancel_Install_Success:
                case AppManager.CallBackEventType.Cancel_Install_Failed:
                default:
                    break;
            }
            // The model sees the payload after eventType has been rewritten to its event-name
            // string.
            model.UpdateFromInstallCB(data);
            // Copying app_id into appID gives subscribers the same key that InstallNotifyCallback
            // payloads use.
            data["appID"] = data["app_id"];
            // Publishes under the rewritten event name, then under "EVENT_ID_" plus the app id.
            // For example, app "123" finishing its download fires EVENT_DOWNLOAD_SUCCESS and then
            // EVENT_ID_123.
            EventMediator.Trigger((string)data["eventType"], data);
            string id = "EVENT_ID_" + data["app_id"]?.ToString();
            AppsLogger.I("trigger ID:" + id);
            EventMediator.Trigger(id, data);
        }

        /// <summary>
        /// Chooses the toast text from the toast type and passes the type on to ToastPopupView.
        /// appId is read only for eUpdating.
        /// </summary>
        public static void DisplayToastWhileUpdating(CommonDefines.ToastType type, string appId = null)
        {
            StringBuilder builder = new StringBuilder();
            builder.Clear();
            switch(type)
            {
                case CommonDefines.ToastType.eStartUpdate:
                    builder.Append(StoreResources.GetText("TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME"));
                    break;
                case CommonDefines.ToastType.eUpdating:
                    // For eUpdating the text embeds the model's current progress: an
                    // InstallProgress of 42 gives the updating message followed by "(42%)".
                    // Without appId or a model, the text stays empty and ShowView is still called.
                    if (appId != null)
                    {
                        AppModel app = AppModelContainer.GetAppModel(appId);
                        if (app != null)
                        {
                            builder.Append(StoreResources.GetText("COM_SID_UPDATING_MSG")).Append("(").Append(app.InstallProgress).Append("%)");
                        }
                    }            
                    break;
                case CommonDefines.ToastType.eUpdateComplete:
                    builder.Append(StoreResources.GetText("TV_UPDATE_COMPLETED"));
                    break;
                case CommonDefines.ToastType.eUpdateFailed:
                    builder.Append(StoreResources.GetText("TV_SID_APPS_CAAUG_UPDATE_FAILED_PLZ_TRY_AGAIN_LATER"));
                    break; 
            }

            ToastPopupView.Instance.ShowView(builder.ToString(), type);
        }



        /// <summary>
        /// Handler for changes to the MEMORY_WAS_APP_INSTALL vconf key. The callback arguments are
        /// ignored; the app id is read back from the key itself.
        /// </summary>
        private static void OnWASAppInstall(IntPtr node, IntPtr userData)
        {
            string appId = VconfWrapper.GetString(CommonDefines.MEMORY_WAS_APP_INSTALL) ;
            LitJson.JsonData data = new LitJson.JsonData();
            data["appID"] = appId;

            AppsLogger.Log("OnWASAppInstall appID = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            // The first event carries the app id. The second only signals that the set of apps
            // changed and carries no data.
            EventMediator.Trigger("EVENT_APP_INSTALL_UNINSTALL", data);
            EventMediator.Trigger("EVENT_WAS_APP_CHANGE", null);
        }

        /// <summary>
        /// Starts an install or reinstall. Calls made while the service already reports this app as
        /// installing are ignored. The UI is updated first through a synthetic InstallButtonClicked
        /// event, then one of three request forms is sent, and finally the reinstall flag and icon
        /// are recorded.
        /// </summary>
        public static void InstallApp(string appID, string path = "", bool bPremiumGame = false, bool bMultiScreen = false, string title = "", string iconUrl = "")
        {
            AppsLogger.Log("appID: " + appID + ",path :" + path + " ,iconUrl:" + iconUrl, AppsLogger.LogLevel.LOG_ERROR);

            if (WasWrapper.IsInstallingApp(appID))
            {
                AppsLogger.Log("[InstallController] installApp already installing", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // The payload matches what InstallNotifyCallback expects for InstallButtonClicked.
            // That call adds the app to MyApps and fires EVENT_DOWNLOAD_START before the service
            // is asked to do anything.
            LitJson.JsonData data = new LitJson.JsonData();
            data["eventType"] = CommonDefines.SyncEvent.InstallButtonClicked.ToString();
            data["appID"] = appID;
            data["path"] = path;
            data["bPremiumGame"] = bPremiumGame;
            data["bMultiScreen"] = bMultiScreen;
            data["title"] = title;
            data["icon"] = iconUrl;
            InstallNotifyCallback(data);


            //for beta test
            if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
            {
                AppsLogger.Log("Install Beta Test app, appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                // The beta-test id is saved to vconf before the install request goes out.
                BetaTestDataManager.Instance.SaveBTGIDToVconf(appID);

                AppControl control = new AppControl();
                control.ExtraData?.Add("id", appID);
                if(BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    //reinstall built-in inapp
                    AppsLogger.Log("install built in app.", AppsLogger.LogLevel.LOG_ERROR);
                    control.ExtraData?.Add("built_in_app", "true");
                    control.ExtraData?.Add("install_now", "true");
                }
                else
                {
                    AppsLogger.Log("Install Beta Test was app.", AppsLogger.LogLevel.LOG_ERROR);
                }
                WasWrapper.InstallApp(control, RegisterWasEventNotify);

            }
            else if(BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID))
            {
                //reinstall built-in inapp
                AppsLogger.Log("reinstall built in app.", AppsLogger.LogLevel.LOG_ERROR);

                AppControl control = new AppControl();
                control.ExtraData?.Add("id", appID);
                control.ExtraData?.Add("built_in_app", "true");
                control.ExtraData?.Add("install_now", "true");
                WasWrapper.InstallApp(control, RegisterWasEventNotify);
            }
            else
            {
                //install/update online store app
                AppsLogger.Log("use original api to install was app", AppsLogger.LogLevel.LOG_ERROR);
                InstallControl control = new InstallControl(appID) { InstallPath = path };
                WasWrapper.InstallApp(control, RegisterWasEventNotify);
            }

            // Checked after the request is sent. If the service already lists the app as
            // installed, this is a reinstall, which changes the spoken text in InstallCallback.
            if(WasWrapper.IsInstalledApp(appID))
            {
                AppsLogger.Log("This is reinstall case.", AppsLogger.LogLevel.LOG_ERROR);

               AppModelContainer.GetAppModel(appID).IsReinstall = true;
            }

            AppsLogger.Log(string.Empty, AppsLogger.LogLevel.LOG_ERROR);
            // The icon is saved on every path that gets past the already-installing check,
            // including an empty iconUrl.
            SaveInstalledAppIcon(appID, iconUrl);
        }

        /// <summary>
        /// Publishes the icon through vconf as JSON, for example
        /// {"InstallAppIcon":[{"appId":"123","appIcon":"&lt;url&gt;"}]}. Each call replaces the
        /// whole value, so only the latest app is held. Exceptions are logged and swallowed.
        /// </summary>
        private static void SaveInstalledAppIcon(string appId, string appIcon)
        {
            try
            {
                AppsLogger.Log("SaveInstalledAppIcon appId = " + appId + ", appIcon = " + appIcon, AppsLogger.LogLevel.LOG_ERROR);

                LitJson.JsonData data = new LitJson.JsonData();

                data.Add("appId", appId);
                data.Add("appIcon", appIcon);

                LitJson.JsonData json = new LitJson.JsonData();
                json["InstallAppIcon"] = new LitJson.JsonData();
                json["InstallAppIcon"].SetJsonType(LitJson.JsonType.Array);
                json["InstallAppIcon"].Add(data);
                VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, json.ToString());
                AppsLogger.Log("SaveInstalledAppIcon End.", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }


        }

        /// <summary>
        /// Writes {"RemoveApp":[{"appId":"&lt;id&gt;"}]} to the same vconf key that
        /// SaveInstalledAppIcon uses; only the top-level property name differs. Each call
        /// overwrites the previous value. Exceptions are logged and swallowed.
        /// </summary>
        public static void RemoveAppFromAppsTab(string appId)
        {
            try
            {
                AppsLogger.Log("RemoveAppFromAppsTab appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);

                LitJson.JsonData data = new LitJson.JsonData();
                data.Add("appId", appId);

                AppsLogger.Log("cachedApp is empty", AppsLogger.LogLevel.LOG_ERROR);
                    
                LitJson.JsonData json = new LitJson.JsonData();
                json["RemoveApp"] = new LitJson.JsonData();
                json["RemoveApp"].SetJsonType(LitJson.JsonType.Array);
                json["RemoveApp"].Add(data);
                VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, json.ToString());
                AppsLogger.Log("RemoveAppFromAppsTab End.", AppsLogger.LogLevel.LOG_ERROR);

               
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }


        /// <summary>
        /// Requests an update unless the app is already installing. EVENT_UPDATE_START is fired
        /// after the request is sent, and progress then arrives through RegisterWasEventNotify like
        /// an install.
        /// </summary>
        public static void UpdateApp(string appID)
        {
            AppsLogger.Log(string.Empty, AppsLogger.LogLevel.LOG_ERROR);

            if (WasWrapper.IsInstallingApp(appID))
            {
                AppsLogger.Log("[InstallController] UpdateApp already installing", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            InstallControl control = new InstallControl(appID);
            WasWrapper.UpdateApp(control, RegisterWasEventNotify);
            AppsLogger.Log("UpdateApp", AppsLogger.LogLevel.LOG_ERROR);
      
            LitJson.JsonData data = new LitJson.JsonData();
            data["eventType"] = "EVENT_UPDATE_START";
            data["appID"] = appID;
            EventMediator.Trigger("EVENT_UPDATE_START", data);
        }

        /// <summary>
        /// Only an app the service reports as installing can be cancelled. The request is refused
        /// while app sync has not started or is still running, and also when the app belongs to an
        /// auto-update or sync batch. Every refusal only logs and returns.
        /// </summary>
        public static void CancelInstallApp(string appID)
        {
            AppsLogger.Log("CancelInstallApp appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);

            if (WasWrapper.IsInstallingApp(appID))
            {
                AppManager.AppSyncStatus syncState = SyncWrapper.GetAppSyncState();
                AppsLogger.Log("syncState = " + syncState.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (syncState == AppManager.AppSyncStatus.Sync_Not_Started || syncState == AppManager.AppSyncStatus.Sync_InProgress)
                {
                    AppsLogger.Log("Sync not complete, can not cancel", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                else if (AutoUpdateWrapper.ValidateAppidInAutoUpdateList(appID))
                {
                    AppsLogger.Log("This app is in autoupdatelist,  can't cancel install.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                else if (SyncWrapper.ValidateAppidInAppSyncList(appID))
                {
                    AppsLogger.Log("This app is in AppSynclist,  can't cancel install.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                else
                {
                    // From 99% on, the download counts as finished. For example, a progress of 99
                    // refuses the cancel and 98 sends it.
                    if(AppModelContainer.GetAppModel(appID).InstallProgress >= 99)
                    {
                        AppsLogger.Log("Downloading is finished, can not cancel", AppsLogger.LogLevel.LOG_ERROR);
                        return;
                    }

                    // The outcome arrives later through RegisterWasEventNotify as a callback
                    // event. A cancelled download is removed from the Apps tab in InstallCallback.
                    WasWrapper.CancelInstallApp(new InstallControl(appID),RegisterWasEventNotify);
                    AppsLogger.Log("CancelInstallApp() ", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
        }

        /// <summary>
        /// Runs on EVENT_ON_ACTIVE. The service query runs on a pool thread, and the list is
        /// processed in a continuation on the UI task scheduler. The continuation sees
        /// installingList because it starts only after the first task has finished. The surrounding
        /// try covers only the scheduling; exceptions thrown inside either task body surface
        /// through the tasks, not through this catch.
        /// </summary>
        public static void GetInstallingApps(object obj)
        {
            try
            {
                AppsLogger.Log("GetInstallingApps IN.", AppsLogger.LogLevel.LOG_ERROR);
                LitJson.JsonData installingList = null;

                Task.Factory.StartNew(new Action (	() => {
                    AppsLogger.Log("GetInstallingApps in child thread", AppsLogger.LogLevel.LOG_ERROR);
                    installingList = WasWrapper.GetInstallingApps();
                    AppsLogger.Log("installingList = " + installingList?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                })).ContinueWith ( t =>    {
                    AppsLogger.Log("send InstallingApps data to Main thread.", AppsLogger.LogLevel.LOG_ERROR);
                    if (installingList != null && installingList.Count > 0)
                    {
                        foreach (LitJson.JsonData installingApp in installingList)
                        {
                            if (installingApp["app_id"] != null)
                            {
                                string appID = installingApp["app_id"].ToString();
                                string appTitle = installingApp["app_title"].ToString();
                                AppsLogger.Log("is_hidden_install = " + installingApp["is_hidden_install"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                                AppsLogger.Log(appID + " is installing.", AppsLogger.LogLevel.LOG_ERROR);

                                // Installs the service marks as hidden are skipped completely;
                                // they are neither shown nor monitored.
                                if (installingApp["is_hidden_install"] != null && (bool)installingApp["is_hidden_install"])
                                {
                                    AppsLogger.Log("it is hidden app, no need display on screen" , AppsLogger.LogLevel.LOG_ERROR);
                                    continue;
                                }

                                // Apps already handled by auto-update, by app sync or by the
                                // MyApps download list are left alone. This keeps the same install
                                // from being monitored or listed twice.
                                if (!AutoUpdateWrapper.ValidateAppidInAutoUpdateList(appID) && !SyncWrapper.ValidateAppidInAppSyncList(appID) && !MyAppsCollection.Instance.ValidateAppidInDownloadList(appID))
                                {
                                    // Monitoring re-attaches RegisterWasEventNotify, so progress
                                    // for an install started elsewhere reaches InstallCallback.
                                    // The app is then listed with its title and an empty path,
                                    // which sets IsUsbInstall to false.
                                    MonitorAppInstallStatus(appID);
                                    AddAppToMyapps(appID, "", appTitle);
                                }
                            }
                        }
                    }
                    AppsLogger.Log("GetInstallingApps END.", AppsLogger.LogLevel.LOG_ERROR);
                }  , UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetInstallingApps e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Each call adds the id to monitorAppList and registers a monitor with the service, so
        /// calling it twice for one app leaves two entries.
        /// </summary>
        public static void MonitorAppInstallStatus(string appID)
        {
            AppsLogger.Log("Monitor appId = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            monitorAppList.Add(appID);

            WasWrapper.MonitorWebAppInstallStatus(new InstallControl(appID), RegisterWasEventNotify);           
        }

        /// <summary>
        /// Lists a synced app in MyApps. If the detail page for that same app is open,
        /// EVENT_DOWNLOAD_START is fired so the page can switch to its downloading state; no event
        /// is fired for other views.
        /// </summary>
        public static void AddSyncApp(ListItemModel model)
        {
            AddAppToMyapps(model.Id, "", model.MainText, model.Icon);
            BaseView currentView = Tizen.TV.Service.Flux.SAF.RouterController.GetInstance().GetCurrentView() as BaseView;
            // Both the view name and the runtime type must match before the view is treated as a
            // DetailView.
            if (currentView != null && currentView.ViewName == "DetailView" && currentView is DetailView)
            {
                string strCurrentDetailAppid = (currentView as DetailView).AppId;
                if (strCurrentDetailAppid == model.Id)
                {
                    AppsLogger.Log("strCurrentDetailAppid = " + strCurrentDetailAppid, AppsLogger.LogLevel.LOG_ERROR);
                    LitJson.JsonData data = new LitJson.JsonData();
                    data["appID"] = model.Id;
                    data["eventType"] = "EVENT_DOWNLOAD_START";
                    EventMediator.Trigger("EVENT_DOWNLOAD_START", data);
                }
            }
        }

        /// <summary>
        /// Resets the shared AppModel to the installing state with progress 0, records path, title
        /// and icon, and adds a list entry to MyApps. The list entry itself carries only the id and
        /// title.
        /// </summary>
        private static void AddAppToMyapps(string appID, string path = "", string title = "", string icon = "")
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);

            ListItemModel model = new ListItemModel();
            model.Id = appID;
            model.MainText = title;
            AppModel tmpModel = AppModelContainer.GetAppModel(appID);
            tmpModel.AppIconUrl = icon;
            tmpModel.InstallProgress = 0;
            tmpModel.InstallStatus = AppModel.AppInstallStatus.Status_Installing;
            tmpModel.app_installed_path = path;
            tmpModel.app_title = title;
            // An install path containing "/opt/media" marks a USB install. For example,
            // "/opt/media/USB1/app.wgt" sets the flag, while the empty default gives -1 and clears
            // it.
            if (path.IndexOf("/opt/media") > -1)
            {
                tmpModel.IsUsbInstall = true;
            }
            else
            {
                tmpModel.IsUsbInstall = false;
            }

            MyAppsCollection.Instance.AddData(model);
        }

        /// <summary>
        /// Shows the install-failure message box unless the app belongs to an auto-update or sync
        /// batch, or sync checking has not finished. All exceptions are logged and swallowed.
        /// </summary>
        private static void ShowInstallFailPopup(LitJson.JsonData data)
        {
            try
            {
                AppsLogger.Log(string.Empty, AppsLogger.LogLevel.LOG_ERROR);

                if (data == null || data["app_id"] == null || data["errorCode"]==null)
                {
                    AppsLogger.Log("app_id or errorCode is null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                string appId = data["app_id"].ToString();

                if (AutoUpdateWrapper.ValidateAppidInAutoUpdateList(appId))
                {
                    AppsLogger.Log("This app is in autoupdatelist,  don't need show fail popup. appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                else if (SyncWrapper.ValidateAppidInAppSyncList(appId))
                {
                    AppsLogger.Log("This app is in AppSynclist,  don't need show fail popup. appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                string strAppName = "";

                AppManager.AppSyncStatus syncState = SyncWrapper.GetAppSyncState();
                AppsLogger.Log("syncState : " + syncState.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                AppsLogger.Log("WasWrapper.IsSkipTVSyncCheck : " + WasWrapper.IsSkipTVSyncCheck, AppsLogger.LogLevel.LOG_ERROR);

                // The popup appears only when IsSkipTVSyncCheck is true and app sync is neither
                // not started nor in progress; in every other combination the method returns
                // silently.
                if (!(WasWrapper.IsSkipTVSyncCheck == true && syncState != AppManager.AppSyncStatus.Sync_Not_Started && syncState != AppManager.AppSyncStatus.Sync_InProgress))
                {
                    AppsLogger.Log("no need show error popup while TVSync not complete or appsync not complete", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                AppsLogger.Log("ShowInstallFailPopup appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                strAppName= AppModelContainer.GetAppModel(appId)?.app_title;

                AppsLogger.Log(data, AppsLogger.LogLevel.LOG_ERROR);

                LitJson.JsonData popuptData = new LitJson.JsonData();
                popuptData["msgBoxType"] = 14;
                // The error text includes the title when one is known. For example, title "Foo"
                // with error 5 gives " (Foo: 5)", and an empty title gives " (5)".
                if (strAppName == "")
                {
                    popuptData["errorCode"] = " (" + data["errorCode"].ToString() + ")";
                }
                else
                {
                    popuptData["errorCode"] = " (" + strAppName + ": " + data["errorCode"].ToString() + ")";
                }


                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popuptData, null);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ShowInstallFailPopup exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Stops the service monitor for every id in monitorAppList and empties the list. It
        /// iterates a ToList snapshot, so removing entries inside the loop is allowed, and each
        /// duplicate id is unmonitored and removed in turn.
        /// </summary>
        public static void UnmonitorApp()
        {
            AppsLogger.Log(string.Empty, AppsLogger.LogLevel.LOG_ERROR);
            if (monitorAppList.Count > 0)
            {
                foreach (string appId in monitorAppList.ToList())
                {
                    AppsLogger.Log("app id : " + appId, AppsLogger.LogLevel.LOG_ERROR);
                    WasWrapper.UnmonitorWebAppInstallStatus(new InstallControl(appId));
                    monitorAppList.Remove(appId);
                }
            }
        }
    }
}
