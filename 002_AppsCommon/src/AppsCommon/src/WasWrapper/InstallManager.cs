/*
 * Tracks the install and removal of store apps and sends each status change to whichever process
 * role this instance was given. Init records the role and subscribes to four vconf keys. Their
 * callbacks read the changed key, mostly on a worker thread, and pass each result to
 * HandleAppStatusEvent. In the "Business Process" role that method updates the downloaded list
 * through WASAppListManager; in the "Presentation Process" role it updates StoreAppsDictionary on
 * the main thread and raises AppStatusNotifyEvent. InstallApp and UninstallApp choose between
 * beta-test, built-in and ordinary paths, and InstallApp also writes the app id and icon into the
 * app-icon key that OnAppChangeFromAppstore reads.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Process-wide single instance, reached only through Instance because the constructor is
    /// private.
    /// </summary>
    public class InstallManager
    {
        /// <summary>
        /// Created eagerly when the type is first used, so Instance never returns null.
        /// </summary>
        private static InstallManager instance = new InstallManager();
        /// <summary>
        /// Stays empty until Init runs. HandleAppStatusEvent only acts when this matches one of the
        /// two role strings, so events that arrive before Init are logged and dropped.
        /// </summary>
        private string processType = "";
        /// <summary>
        /// Set to true from outside this class. OnWASAppChange acts only while it is true, and
        /// resets it only after raising OnUSBChangedEvent in the business process.
        /// </summary>
        public bool bUSBChanged = false;
        /// <summary>
        /// Keyed by app id and written only by UpdateStoreAppInfo. Init empties it, so entries from
        /// before a re-init are lost.
        /// </summary>
        public Dictionary<string, StoreAppInfo> StoreAppsDictionary = new Dictionary<string, StoreAppInfo>();

        private InstallManager() { }

        /// <summary>
        /// Must be called once per process before any install event matters. It stores the role
        /// that every later callback branches on, then hooks the four keys to their handlers.
        /// </summary>
        public void Init(string currentProcess)
        {
            AppsCommonLogger.Debug("Init = " + currentProcess);
            processType = currentProcess;
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_CHANGE, OnWASAppChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, OnAppChangeFromAppstore);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_INSTALL, OnInstalledApp);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_UNINSTALL, OnUnInstallApp);
            StoreAppsDictionary.Clear();
        }

        /// <summary>
        /// Runs directly on the notifying thread, not the worker thread. Outside the business
        /// process the flag is left set, so no USB refresh happens there.
        /// </summary>
        private void OnWASAppChange(IntPtr node, IntPtr userData)
        {
            try
            {
                if (bUSBChanged)
                {
                    AppsCommonLogger.Debug("Only handle WASAppChange event in USB in / out case.");
                    if (processType == "Business Process")
                    {
                        AppsCommonLogger.Debug("OnWASAppChange,  refresh downloaded list.");
                        OnUSBChangedEvent?.Invoke();
                        bUSBChanged = false;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// The key is read inside the worker task, so the id seen is whatever the key holds when
        /// the task runs. A null id raises no event.
        /// </summary>
        private void OnUnInstallApp(IntPtr node, IntPtr userData)
        {
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object tk) =>
            {
                AppsCommonLogger.Debug("OnAppUnInstall start.");
                string appId = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_UNINSTALL);
                if (appId != null)
                {
                    HandleAppStatusEvent(appId, "AppRemoved");
                }
                AppsCommonLogger.Debug("OnAppUnInstall end.");
                return null;
                }, null);
        }

        /// <summary>
        /// The new app's info is fetched and turned into a tile. A null tile, or one marked hidden,
        /// raises no AppInstalled event, so hidden apps never reach the downloaded list.
        /// </summary>
        private void OnInstalledApp(IntPtr node, IntPtr userData)
        {
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object tk) =>
            {
                AppsCommonLogger.Debug("OnInstallApp start.");
                string appId = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_INSTALL);
                LitJson.JsonData appInfo = WasWrapper.GetAppInfo(appId);
                TileData td = WASAppListManager.Instance.GetNewTileData(appInfo);
                if (td != null && !td.is_hidden)
                {
                    HandleAppStatusEvent(appId, "AppInstalled", td);
                }
                AppsCommonLogger.Debug("OnInstallApp end.");
                return null;
                }, null);
        }

        /// <summary>
        /// Parses the JSON stored under the app-icon key on a worker thread. Only one section is
        /// handled per change, in a fixed priority: InstallAppIcon, then RemoveApp, then LockApp. A
        /// missing or unparsable value ends in the error log. The try block only covers queueing
        /// the task; exceptions inside the task are not caught here.
        /// </summary>
        private void OnAppChangeFromAppstore(IntPtr node, IntPtr userData)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((object tk) =>
                {
                    AppsCommonLogger.Debug("OnAppChangeFromAppstore start.");
                    LitJson.JsonData appIconObj = GetAppIcon();
                
                    if (appIconObj != null && appIconObj["InstallAppIcon"] != null)
                    {
                        AppsCommonLogger.Debug("Install app.");
                        TileData tile = new TileData();
                        // Only the first entry that has both appId and appIcon is used; the break
                        // stops after it.
                        foreach (LitJson.JsonData tmp in appIconObj["InstallAppIcon"])
                        {
                            if (tmp != null && tmp["appId"] != null && tmp["appIcon"] != null)
                            {
                                tile.extra_app_id = tmp["appId"].ToString();
                                tile.focused_icon = tmp["appIcon"].ToString();
                                tile.type = "VPATDownloadaedAppTile";

                                // An empty icon string means no icon was saved with the install
                                // request, so the icon is looked up by app id instead. For
                                // example, an entry {"appId":"A","appIcon":""} gets its
                                // focused_icon from GetDownloadAppIconWhileInstallFromServer("A").
                                if (tmp["appIcon"].ToString() == "")
                                {
                                    tile.focused_icon = AppsCommonFunction.Instance.GetDownloadAppIconWhileInstallFromServer(tile.extra_app_id);
                                }
                                else
                                {
                                    tile.focused_icon = tmp["appIcon"].ToString();
                                }
                                AppsCommonLogger.Debug("installingApp appId = " + tmp["appId"].ToString() + ", appIcon = " + tmp["appIcon"].ToString());
                                break;
                            }
                        }
                        HandleAppStatusEvent(tile.extra_app_id, "AppStartInstall", tile);
                    }
                    else if (appIconObj != null && appIconObj["RemoveApp"] != null)
                    {
                        AppsCommonLogger.Debug("Remove app.");
                        // Unlike the install section, every valid entry here raises its own
                        // AppRemoved event.
                        foreach (LitJson.JsonData tmp in appIconObj["RemoveApp"])
                        {
                            if (tmp != null && tmp["appId"] != null)
                            {
                                AppsCommonLogger.Debug("Remove appId = " + tmp["appId"].ToString());
                                HandleAppStatusEvent(tmp["appId"].ToString(), "AppRemoved");
                            }
                        }
                    }
                    else if (appIconObj != null && appIconObj["LockApp"] != null)
                    {
                        AppsCommonLogger.Debug("app lock status changed");
                        // Lock changes affect the list as a whole, so no app id is passed. The
                        // business process reacts by asking for a full list refresh.
                        HandleAppStatusEvent("", "LockApp");
                    }
                    else
                    {
                        AppsCommonLogger.Debug("error occur.");
                    }

                    AppsCommonLogger.Debug("OnAppChangeFromAppstore end.");
                    return null;
                    }, null);
            } catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Single entry point for all status strings. installApp is used by AppInstalled and
        /// AppStartInstall, and installList only by AppStartMultiInstall. Unknown status strings
        /// fall through without effect, and any exception is logged and swallowed.
        /// </summary>
        public void HandleAppStatusEvent(string appid, string appInstallStatus, TileData installApp = null,
            List<TileData> installList = null)
        {
            try
            {
                AppsCommonLogger.Debug("HandleAppStatusEvent appid = " + appid + ", appInstallStatus = " + appInstallStatus);
                if (processType == "Business Process")
                {
                    AppsCommonLogger.Debug("handle event in BusinessProcess");
                    switch (appInstallStatus)
                    {
                        case "AppInstalled":
                            {
                                WASAppListManager.Instance.AddInsatallApp(installApp);
                                break;
                            }
                        case "AppRemoved":
                            {
                                // The beta-test record is dropped before the list entry so a
                                // removed beta app is no longer treated as one by later install or
                                // uninstall calls.
                                if (BetaTestDataManager.Instance.IsBetaTestApp(appid))
                                {
                                    BetaTestDataManager.Instance.RemoveBetaTestApp(appid);
                                }
                                WASAppListManager.Instance.RemoveInsatalledApp(appid);
                                break;
                            }
                        case "AppStartInstall":
                            {
                                AppsCommonLogger.Debug("Need show progress in Downloaded list,  install_progress = 0.");
                                // Progress 0 makes the downloaded list show a just-started
                                // install. A null tile is still passed on to AddInsatallApp.
                                if (installApp != null)
                                {
                                    installApp.install_progress = 0;
                                }
                                WASAppListManager.Instance.AddInsatallApp(installApp);
                                break;
                            }
                        case "AppStartMultiInstall":
                            {
                                AppsCommonLogger.Debug("Install Multi app,  count = " + (installList?.Count));
                                // With a null list the comparison is null > 0, which is false, so
                                // both a null and an empty list skip the call.
                                if (installList?.Count > 0)
                                {
                                    WASAppListManager.Instance.InsatallMultiApp(installList);
                                }
                                break;
                            }
                        case "LockApp":
                            {
                                WASAppListManager.Instance.NeedUpdateDownloadedList(IntPtr.Zero, IntPtr.Zero);
                                break;
                            }
                        default: break;
                    }
                }
                // Business process will handle update Downloaded list, it need notify to Presentation process.
                else if (processType == "Presentation Process" )
                {
                    // The work is queued to the main thread with appid, status and tile captured.
                    // UpdateAppInfoWhileDownload runs before the handlers are invoked, so
                    // subscribers see StoreAppsDictionary already updated for this event.
                    Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread((object tk) =>
                    {
                        if (appInstallStatus == "LockApp")
                        {
                            AppsCommonLogger.Debug("don't need handle this event in PresentationProcess.");
                            return;
                        }
                        AppsCommonLogger.Debug("handle event in PresentationProcess");
                        AppInstallNotify msg = new AppInstallNotify();
                        msg.appId = appid;
                        msg.appInstallStatus = appInstallStatus;
                        UpdateAppInfoWhileDownload(appid, appInstallStatus, installApp);
                        appTileEventHandlers?.Invoke(this, msg);
                    }, null);
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Acts only when a tile is supplied, and takes the id from the tile's extra_app_id rather
        /// than the appId argument. An AppRemoved from OnUnInstallApp carries no tile and so leaves
        /// the dictionary unchanged. For example, AppStartInstall for a tile with id "X" stores X
        /// with progress 0 and status AppInstalling, and a later AppInstalled sets progress -1 and
        /// status AppInstalled.
        /// </summary>
        private void UpdateAppInfoWhileDownload(string appId, string appInstallStatus, TileData installApp = null)
        {
            AppsCommonLogger.Debug("appId : " + appId + ", installApp : " + (installApp == null ? null : installApp.ToString()));
            if (installApp != null)
            {
                switch (appInstallStatus)
                {
                    case "AppStartInstall":
                        {
                            // Add a new one or update status
                            UpdateStoreAppInfo(installApp.extra_app_id, 0, AppsCommonDefine.AppStatus.AppInstalling);
                            break;
                        }
                    case "AppInstalled":
                        {
                            UpdateStoreAppInfo(installApp.extra_app_id, -1, AppsCommonDefine.AppStatus.AppInstalled);
                            break;
                        }
                    case "AppRemoved":
                        {
                            UpdateStoreAppInfo(installApp.extra_app_id, -1, AppsCommonDefine.AppStatus.AppRemoved);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Public add/remove accessors that forward to the private event, so outside code can
        /// subscribe but only this class can raise it.
        /// </summary>
        public event global::System.EventHandler<object> AppStatusNotifyEvent
        {
            add { appTileEventHandlers += value; }
            remove { appTileEventHandlers -= value; }
        }

        private event global::System.EventHandler<object> appTileEventHandlers;
        /// <summary>
        /// Raised only from OnWASAppChange, in the business process, while bUSBChanged is set.
        /// </summary>
        public event AppsUSBDelegate OnUSBChangedEvent;

        public delegate void AppsUSBDelegate();

        /// <summary>
        /// Writes an empty string to the app-icon key. After that, GetAppIcon finds no cached value
        /// and returns null.
        /// </summary>
        public void ClearAppIconCache()
        {
            try
            {
                AppsCommonLogger.Debug("ClearAppIconCache");
                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, "");
                AppsCommonLogger.Debug("ClearAppIconCache end");
            } catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the parsed JSON from the app-icon key. It returns null when the key is null or
        /// empty, or when reading or parsing throws.
        /// </summary>
        public LitJson.JsonData GetAppIcon()
        {
            try
            {
                AppsCommonLogger.Debug("GetAppIcon");
                string cachedIcon = VconfWrapper.GetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON);
                AppsCommonLogger.Debug("GetAppIcon cachedIcon = " + cachedIcon);

                if (string.IsNullOrEmpty(cachedIcon))
                {
                    AppsCommonLogger.Debug("There is no cached icon.");
                }
                else
                {
                    return LitJson.JsonMapper.ToObject(cachedIcon);
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Start install was app by appid.
        /// </summary>
        /// <param name="appID">The app id needed to install.</param>
        /// <param name="path">When install downloaded app, need set downloadPath</param>
        public void InstallApp(string appID, string path = "", bool bPremiumGame = false, bool bMultiScreen = false
            ,string title = "", string iconUrl = "")
        {
            AppsCommonLogger.Debug("appID: " + appID + ",path :" + path + " ,iconUrl:"+ iconUrl);

            // A request for an app that is already installing returns at once, and the icon key is
            // not rewritten.
            if (WasWrapper.IsInstallingApp(appID))
            {
                AppsCommonLogger.Debug("[InstallController] installApp already installing");
                return;
            }

            if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
            {
                AppsCommonLogger.Debug("Install Beta Test app, appID = "+appID);
                // Beta-test apps are installed through an AppControl whose extra data carries the
                // id. Built-in beta apps also get the built-in and install-now flags. This branch
                // passes no event callback, so RegisterWasEventNotify is not attached.
                AppControl betaTestAppInfo = new AppControl();
                betaTestAppInfo.ExtraData?.Add("id", appID);
                if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    AppsCommonLogger.Debug("install built in app.");
                    betaTestAppInfo.ExtraData?.Add("built_in_app", "true");
                    betaTestAppInfo.ExtraData?.Add("install_now", "true");
                }
                else
                {
                    AppsCommonLogger.Debug("Install Beta Test was app.");
                }
                WasWrapper.InstallApp(betaTestAppInfo);
            }
            else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID))
            {
                AppsCommonLogger.Debug("reinstall built in app.");
                // Built-in apps that are not on the beta list are reinstalled with the same flags,
                // and with the event callback so the list refreshes on success or failure.
                AppControl builtInApp = new AppControl();
                builtInApp.ExtraData?.Add("id", appID);
                builtInApp.ExtraData?.Add("built_in_app", "true");
                builtInApp.ExtraData?.Add("install_now", "true");
                WasWrapper.InstallApp(builtInApp, RegisterWasEventNotify);
            }
            else
            {
                AppsCommonLogger.Debug("use original api to install was app");
                // Ordinary store apps use InstallControl. The optional path is set only for apps
                // that were already downloaded.
                InstallControl control = new InstallControl(appID);

                control.InstallPath = path;
                WasWrapper.InstallApp(control, RegisterWasEventNotify);
            }
            AppsCommonLogger.Debug("");
            // Runs for all three branches once the request is issued. It overwrites the icon key,
            // which OnAppChangeFromAppstore then reads to show the installing tile.
            SaveInstalledAppIcon(appID, iconUrl);
        }

        /// <summary>
        /// Replaces the whole key value with a one-element list, for example
        /// {"InstallAppIcon":[{"appId":"A","appIcon":"u"}]}, so only the latest install request is
        /// kept there.
        /// </summary>
        private void SaveInstalledAppIcon(string appId, string appIcon)
        {
            try
            {
                AppsCommonLogger.Debug("SaveInstalledAppIcon appId = "+appId+ ", appIcon = "+appIcon);
                // add to list
                LitJson.JsonData installAppObj = new LitJson.JsonData();
                installAppObj.Add("appId", appId);
                installAppObj.Add("appIcon", appIcon);

                LitJson.JsonData installedAppIcon = new LitJson.JsonData();
                installedAppIcon["InstallAppIcon"] = new LitJson.JsonData();
                // The value is forced to an array before Add, so the entry is appended as a list
                // element.
                installedAppIcon["InstallAppIcon"].SetJsonType(LitJson.JsonType.Array);
                installedAppIcon["InstallAppIcon"].Add(installAppObj);

                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, installedAppIcon.ToString());
                AppsCommonLogger.Debug("SaveInstalledAppIcon End.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception e = " + ex.Message);
            }
        }


        /// <summary>
        /// Install event callback. Every listed failure or cancel event, and the success event,
        /// causes the same full refresh of the downloaded list. Progress and any other event types
        /// only reach the default log branch.
        /// </summary>
        private void RegisterWasEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            try
            {
                AppsCommonLogger.Debug("installEvent : appId = " + storeId + ", eventType = " + type + ", progress = " + progress + ", errorCode = " + errorcode);
                switch (type)
                {
                    case AppManager.CallBackEventType.WasEventDownloadFail:
                    case AppManager.CallBackEventType.WasEventInstallFail:
                    case AppManager.CallBackEventType.WasEventInstallDiskFull:
                    case AppManager.CallBackEventType.WasEventInstallAccountRequire:
                    case AppManager.CallBackEventType.WasEventDownloadSetCancel:
                        {
                            AppsCommonLogger.Debug("Failed to install app,  hide progress and remove from Downloaded list. appId = " + storeId);
                            WASAppListManager.Instance.NeedUpdateDownloadedList(IntPtr.Zero, IntPtr.Zero);
                            break;
                        }
                    case AppManager.CallBackEventType.WasEventInstallSuccess:
                        {
                            AppsCommonLogger.Debug("WAS_EVENT_INSTALL_SUCCESS, appId = " + storeId);
                            WASAppListManager.Instance.NeedUpdateDownloadedList(IntPtr.Zero, IntPtr.Zero);
                            break;
                        }
                    default:
                        {
                            AppsCommonLogger.Debug("Need check more about this event! eventType = " + type);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Update specific app status
        /// </summary>
        public void UpdateStoreAppInfo(string appId, int progress = -1, AppsCommonDefine.AppStatus status = AppsCommonDefine.AppStatus.None)
        {
            // Adds the app if it is new, otherwise overwrites both fields. Defaults are not kept
            // values: a call with only an id resets progress to -1 and status to None. For
            // example, UpdateStoreAppInfo("X", 0, AppInstalling) followed by
            // UpdateStoreAppInfo("X") leaves X at -1 and None.
            AppsCommonLogger.Debug("appId = " + appId + ", progress = " + progress +",status = "+status);
            try
            {
                if (!StoreAppsDictionary.ContainsKey(appId))
                {
                    // Add new one
                    AppsCommonLogger.Debug("added new one");
                    StoreAppInfo newApp = new StoreAppInfo();
                    newApp.appId = appId;
                    newApp.installProgress = progress;
                    newApp.status = status;

                    StoreAppsDictionary.Add(appId, newApp);
                    AppsCommonLogger.Debug("StoreAppsDictionary.Count = " + StoreAppsDictionary.Count);
                }
                else
                {
                    // Update the existing one
                    AppsCommonLogger.Debug("App " + appId + " has existed in StoreAppsDictionary. need update its status");
                    // The key is known to be present, so appInfo is null only if a null value was
                    // stored for it.
                    StoreAppsDictionary.TryGetValue(appId, out StoreAppInfo appInfo);
                    AppsCommonLogger.Debug("appInfo :" + appInfo?.ToString());
                    if (appInfo != null)
                    {
                        appInfo.installProgress = progress;
                        appInfo.status = status;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("ex:"+ex.Message);
            }
        }

        /// <summary>
        ///  Uninstall was app by appid.
        /// </summary>
        /// <param name="appID">The app id needed to uninstallled.</param>
        public void UninstallApp(string appID)
        {
            // The beta and built-in branches both require the WAS "UninstallApp" method to exist.
            // When it is absent, either kind of app falls through to the forced InstallControl
            // uninstall.
            AppsCommonLogger.Debug("UninstallApp start.");
            if (BetaTestDataManager.Instance.IsBetaTestApp(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
            {
                
                AppsCommonLogger.Debug("Uninstall beta test app.");
                WasWrapper.UninstallApp(appID, true, RegisterWasEventNotify);

            }
            else if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appID) && WasWrapper.IsWASMethodExist("UninstallApp"))
            {
                AppsCommonLogger.Debug("After Leave,  Uninstall built in app.");
                WasWrapper.UninstallApp(appID, true, RegisterWasEventNotify);
            }
            else
            {
                AppsCommonLogger.Debug("use original api to Uninstall was app");
                // appID can't be NULL
                InstallControl control = new InstallControl(appID);
                // Forced, so the ordinary uninstall path is not stopped by the app's own state.
                control.IsForced = true;
                WasWrapper.UninstallApp(control, RegisterWasEventNotify);
            }
            AppsCommonLogger.Debug("UninstallApp end.");
        }

        /// <summary>
        /// Returns the single eager instance created at type load.
        /// </summary>
        public static InstallManager Instance
        {
            get { return instance; }
        }

    }

    /// <summary>
    /// Per-app download state used by the presentation process. A progress of -1 means no progress
    /// value applies, and status None is the starting status.
    /// </summary>
    public class StoreAppInfo
    {
        public string appId;
        public AppsCommonDefine.AppStatus status;
        public int installProgress;

        public StoreAppInfo()
        {
            appId = null;
            status = AppsCommonDefine.AppStatus.None;
            installProgress = -1;
        }
    }

    /// <summary>
    /// Event payload with neutral defaults: empty id and status strings, zero event type and error
    /// code, and progress -1.
    /// </summary>
    public class AppInstallEventData
    {
        public string appId { get; set; }
        public int eventType { get; set; }
        public int progress { get; set; }
        public int errorCode { get; set; }
        public string appInstallStatus { get; set; }

        public AppInstallEventData()
        {
            appId = "";
            eventType = 0;
            progress = -1;
            errorCode = 0;
            appInstallStatus = "";
        }
    }
}
