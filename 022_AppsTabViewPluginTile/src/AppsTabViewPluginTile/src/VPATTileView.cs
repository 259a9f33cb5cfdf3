/*
 * Runs an app tile in the apps tab and keeps its install progress and installed state in step with
 * the web app service (WAS) and the shared InstallManager store. Create and Update read the app id
 * and tile type from the entity's UI JSON. For the two app tile types, status notifications from
 * InstallManager, or one made by SetInstallNotify, go through HandleAppStatusEventInVPTile to
 * MonitorAppEvent. MonitorAppEvent registers a WAS callback once and replays the cached store
 * state through InstallCallback, and WAS callbacks are posted to the main thread and filtered by
 * currentAppId. InstallCallback writes the shared store record and calls the virtual
 * UpdateProgressCircle and UpdateInstallStatus hooks that subclasses override, and Destroy
 * unsubscribes and disposes the progress circle.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.IO;
using System.Threading;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// @defgroup VPATTileView
    /// @ingroup Tizen.TV.FLUX.ViewPlugin
    /// @{

    /// <summary>
    /// Base view plugin class for Tile
    /// </summary>
    class VPATTileView : ViewPluginBase
    {
        /// <summary>
        /// CLASS_ID for Base Tile View
        /// </summary>
        public static readonly string CLASS_ID = "VPATTileView";

        /// <summary>
        /// DOXYGEN for Base Tile View
        /// </summary>
        public static readonly string DOXYGEN = "Base";

        /// <summary>
        /// Set once in the constructor from ResourceManager.GetInstance() and protected, so
        /// subclasses share the same instance.
        /// </summary>
        protected ResourceManager rmInstance; //resource manager instance

        /// <summary>
        /// Holds the last value passed to UpdateDummyResource; it is stored before
        /// UpdateImageBasedOnDummy runs, so overrides can read it.
        /// </summary>
        protected bool isDummy;

        /// <summary>
        /// Null until a subclass calls CreateProgress with a non-null tile; while it is null,
        /// HideProgress and SetProgressValue do nothing. Destroy passes it by ref to EraseUtil for
        /// disposal.
        /// </summary>
        protected Tizen.TV.FLUX.Component.ProgressCircle? progressCircle = null;

        /// <summary>
        /// Makes MonitorAppEvent register the WAS status callback only once; UnMonitorAppEvent only
        /// clears this flag, so the next MonitorAppEvent registers again.
        /// </summary>
        private bool bAlreadyMonitorAppEvent = false;

	    /// <summary>
	    /// Holds the last notification built by SetInstallNotify and is set to null in Destroy for
	    /// the app tile types.
	    /// </summary>
	    private AppInstallNotify appInstallNotify;

        /// <summary>
        /// Tile size, you could change it in sub class.
        /// </summary>
        protected virtual UnitSize TileSize { get { return new UnitSize(25, 25); } }

        /// <summary>
        /// Tile size when portrait mode, you could change it in sub class.
        /// </summary>
        protected virtual UnitSize TileSize_Portraited { get { return new UnitSize(25, 25); } }

        /// <summary>
        /// Empty by default and not assigned in this class.
        /// </summary>
        protected string mainImageResource = string.Empty;

        protected string subAppIconResource = string.Empty;

        /// <summary>
        /// Comes from the "extra_app_id" key of the UI JSON and is null if that key is absent;
        /// every install notification and WAS callback is compared with it, and events for any
        /// other app are dropped.
        /// </summary>
        public string currentAppId = "";

        /// <summary>
        /// Comes from the "type" key; install tracking runs only for the exact strings
        /// "VPATAppContentTile" and "VPATDownloadaedAppTile", so the spelling must match what the
        /// JSON carries.
        /// </summary>
        public string appTileType = "";

        public VPATTileView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("");
            rmInstance = ResourceManager.GetInstance();

        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Alloc the view class
        /// </summary>
        /// <param name="parent">view plugin manager's memory image</param>
        /// <param name="instanceId">Instance ID</param>
        /// <returns></returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            // Factory for the base class id; the instance id is passed through unchanged.
            return new VPATTileView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            AppsCommonLogger.Debug("Create = " + ClassID + " - " + InstanceID);
            //Add your codes to create some component in myView

            var jobj = JObject.Parse(entity?.CurrentElement?.UIJson);

            // Install state is set up here, before base.Create runs.
            currentAppId = jobj["extra_app_id"]?.ToString();
            AppsCommonLogger.Debug("TileView is Create, currentAppId = " + currentAppId);

            appTileType = jobj["type"]?.ToString();
            if (appTileType == "VPATAppContentTile"
                || appTileType == "VPATDownloadaedAppTile")
            {
                // The handler is removed in Destroy under the same tile type check; until then the
                // singleton InstallManager holds a reference to this tile through its event.
                InstallManager.Instance.AppStatusNotifyEvent += HandleAppStatusEventInVPTile;
                // A progress indicator is needed only when the JSON carries a non-negative
                // "install_progress" and WAS does not report the app as installed.
                if (jobj["install_progress"] != null && (int)jobj["install_progress"] >= 0
                    && !WasWrapper.IsInstalledApp(currentAppId))
                {
                    AppsCommonLogger.Debug("Need show progress in Downloaded list.");
                    var currentAppSyncState = AppSyncManager.GetAppSyncState();
                    // During app sync (Fetching or Syncing) the JSON progress is written to the
                    // store as INSTALLING, so SetInstallNotify finds INSTALLING and starts
                    // monitoring. For example, progress 40 while Syncing gives a record of
                    // 40/INSTALLING, which SetInstallNotify turns into "AppInstalling", and
                    // MonitorAppEvent then replays a download progress event with the record's
                    // installProgress.
                    if (AppManager.AppSyncStatus.Fetching == currentAppSyncState ||
                        AppManager.AppSyncStatus.Syncing == currentAppSyncState)
                    {
                        AppsCommonLogger.Debug("This is AppSync status,  need show progress for AppSync app.");
                        InstallManager.Instance.UpdateStoreAppInfo(currentAppId, (int)jobj["install_progress"], AppsCommonDefine.AppStatus.INSTALLING);
                    }
                    SetInstallNotify();
                }
            }

            // The base create runs after the JSON handling above.
            base.Create(myView, entity);
        }

        /// <summary>
        /// Hook called from UpdateDummyResource; the base version only logs.
        /// </summary>
        public virtual void UpdateImageBasedOnDummy()
        {
            AppsCommonLogger.Debug("isDummy: " + isDummy);
        }

        public override void UpdateDummyResource(bool isDummy)
        {
            base.UpdateDummyResource(isDummy);

            // Stored before the hook call, so UpdateImageBasedOnDummy sees the new value.
            this.isDummy = isDummy;

            UpdateImageBasedOnDummy();
        }

        public override void Destroy()
        {
            AppsCommonLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            //Add your codes to dispose components in extended VTPLTileView

            AppsCommonLogger.Debug("TileView is deleted,  remove registered event! currentAppId = " + currentAppId);
            // Uses the same tile type check as Create, so only tiles that subscribed unsubscribe.
            if (appTileType == "VPATAppContentTile"
                || appTileType == "VPATDownloadaedAppTile")
            {
                InstallManager.Instance.AppStatusNotifyEvent -= HandleAppStatusEventInVPTile;

                // Clears the monitor flag; the appId argument is ignored.
                UnMonitorAppEvent(currentAppId);
                appInstallNotify = null;
            }
            // After this reset, a WAS callback still queued to the main thread no longer matches a
            // non-empty store id and is ignored.
            currentAppId = "";
            appTileType = "";

            // Disposes the circle created by CreateProgress; it goes through EraseUtil with a ref
            // argument.
            EraseUtil.DisposeAndEraseComponent<Tizen.TV.FLUX.Component.ProgressCircle>(ref progressCircle);

            base.Destroy();
        }

        public override void Hide()
        {
            // Only logs; base.Hide is not called.
            AppsCommonLogger.Debug($"Hide {ClassID} - {InstanceID} ");
        }

        public override void Show()
        {
            // Only logs; base.Show is not called.
            AppsCommonLogger.Debug("Show " + ClassID + " - " + InstanceID);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent); //base.OnFocused() will call UpdateAnimationState(). You could override UpdateAnimationState() to handle event for view state change.
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            AppsCommonLogger.Debug($"OnSelected {ClassID} - {InstanceID} ");
        }

        /// <summary>
        /// Acts only when the app id in the new JSON differs from the current one, that is, when
        /// the tile now shows another app.
        /// </summary>
        public override void Update(Entity entity)
        {
            AppsCommonLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);

            var jobj = JObject.Parse(entity?.CurrentElement?.UIJson);
	        var appidStr = jobj["extra_app_id"]?.ToString();
            AppsCommonLogger.Debug("Update Appid = " + appidStr);

            if (appidStr != currentAppId)
            {
                AppsCommonLogger.Debug("old AppId = " + currentAppId);

                // hide old install progress and remove old appId from UnMonitorAppEvent list
                if (appTileType == "VPATAppContentTile"
                    || appTileType == "VPATDownloadaedAppTile")
                {
                    HideProgress();
                    // Clearing the flag lets MonitorAppEvent register again for the new app id.
                    UnMonitorAppEvent(currentAppId);
                }

                // update for new appId object
                AppsCommonLogger.Debug("The tile appid was changed, updateAppId = " + appidStr);
                currentAppId = appidStr;
                // The tile type is re-read only on an app id change; with the same id, a changed
                // type is not picked up.
                appTileType = jobj["type"]?.ToString();

                // Unlike Create, only the downloaded app tile type sets up progress here, and the
                // InstallManager subscription made in Create stays unchanged.
                if (appTileType == "VPATDownloadaedAppTile"
                    && jobj["install_progress"] != null && (int)jobj["install_progress"] >= 0
                    && !WasWrapper.IsInstalledApp(currentAppId))
                {
                    AppsCommonLogger.Debug("Need show progress in Downloaded list.");
                    var currentAppSyncState = AppSyncManager.GetAppSyncState();
                    if (AppManager.AppSyncStatus.Fetching == currentAppSyncState ||
                        AppManager.AppSyncStatus.Syncing == currentAppSyncState)
                    {
                        AppsCommonLogger.Debug("This is AppSync status,  need show progress for AppSync app.");
                        InstallManager.Instance.UpdateStoreAppInfo(currentAppId, (int)jobj["install_progress"], AppsCommonDefine.AppStatus.INSTALLING);
                    }
                    SetInstallNotify();
                }
            }
        }

        /// <summary>
        /// Looks the app up in the shared InstallManager store and returns NONE when there is no
        /// record.
        /// </summary>
        private AppsCommonDefine.AppStatus GetAppInstallStatus(string appId)
        {
            StoreAppInfo appInfo = null;
            InstallManager.Instance.StoreAppsDictionary.TryGetValue(appId, out appInfo);
            AppsCommonLogger.Debug("appId : " + appId + ",appInfo :" + appInfo);
            if(appInfo != null)
            {
                return appInfo.status;
            }
            return AppsCommonDefine.AppStatus.NONE;
        }

        /// <summary>
        /// Maps the cached store status to one of the notification strings
        /// HandleAppStatusEventInVPTile understands. For example, REMOVED becomes "AppRemoved",
        /// which calls UpdateInstallStatus(false) and HideProgress. NONE and any other status
        /// become "AppNone", which matches no case and does nothing.
        /// </summary>
        private void SetInstallNotify()
        {
            AppsCommonLogger.Debug("SetInstallNotify");
            appInstallNotify = new AppInstallNotify();
            appInstallNotify.appId = currentAppId;
            var status = GetAppInstallStatus(currentAppId);
            AppsCommonLogger.Debug("status :" + status.ToString());
            switch (status)
            {
                case AppsCommonDefine.AppStatus.INSTALLING:
                    appInstallNotify.appInstallStatus = "AppInstalling";
                    break;
                case AppsCommonDefine.AppStatus.INSTALLED:
                    appInstallNotify.appInstallStatus = "AppInstalled";
                    break;
                case AppsCommonDefine.AppStatus.REMOVED:
                    appInstallNotify.appInstallStatus = "AppRemoved";
                    break;
                default:
                    appInstallNotify.appInstallStatus = "AppNone";
                    break;
            }

	        // The handler is called directly with this tile as sender, not raised through
	        // InstallManager, so only this tile reacts.
	        HandleAppStatusEventInVPTile(this, appInstallNotify);
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Falls back to 0 x 0 while there is no view.
            return MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }

        protected void UpdateTileSize()
        {
            // MyFluxView must be non-null here. Both sizes default to 25 x 25, so the portrait
            // choice only matters when a subclass overrides one of them.
            MyFluxView.UnitSize = PortraitMode ? TileSize_Portraited : TileSize;

            AppsCommonLogger.Debug(PortraitMode ? "TRUE" : "FALSE");
            AppsCommonLogger.Debug("UnitSize.Width = " + MyFluxView.UnitSize.Width);
            AppsCommonLogger.Debug("UnitSize.Height = " + MyFluxView.UnitSize.Height);
        }

        /// <summary>
        /// Hook called with true on install success and with false on install start, removal or
        /// failure; empty in the base.
        /// </summary>
        protected virtual void UpdateInstallStatus(bool bInstalled)
        {
        }

        /// <summary>
        /// Hook called from InstallCallback for start, progress and download or verify success,
        /// with the progress already normalised (0, raw value, or 100); empty in the base.
        /// </summary>
        protected virtual void UpdateProgressCircle(AppInstallEventData installEvent)
        {
        }

        /// <summary>
        /// Creates the circle once per tile; later calls do nothing while progressCircle is
        /// non-null. A null tile is ignored.
        /// </summary>
        protected void CreateProgress(Tizen.TV.FLUX.Component.ImageTileBase imageTile)
        {
            AppsCommonLogger.Debug("CreateProgress");

            if (imageTile == null)
            {
                AppsCommonLogger.Debug("imageTile is null, just return.");
                return;
            }
            if (progressCircle == null)
            {
                AppsCommonLogger.Debug("before create progress");
                try
                {
                    progressCircle = new Tizen.TV.FLUX.Component.ProgressCircle("C_ProgressCircle_01");
                    // Both dimensions use PROGRESS_CIRCLE_W, so the circle is square.
                    progressCircle.UnitSize = new UnitSize(AppsCommonDefine.PROGRESS_CIRCLE_W, AppsCommonDefine.PROGRESS_CIRCLE_W);
                    // Centre origin, centre pivot and PositionUsesPivotPoint together place the
                    // circle's centre at its parent's centre.
                    progressCircle.ParentOrigin = ParentOrigin.Center;
                    progressCircle.PivotPoint = PivotPoint.Center;
                    progressCircle.PositionUsesPivotPoint = true;

                    AppsCommonLogger.Debug("creating progress");
                    progressCircle.UpdateLayout();

                    (imageTile.GetElement("AdditionalInfo2") as Container)?.Add(progressCircle);
                }
                catch (Exception e)
                {
                    // Exceptions during creation are only logged.
                    AppsCommonLogger.Debug("exception: " + e.ToString());
                }

                AppsCommonLogger.Debug("after create progress");
            }
        }

        protected void HideProgress()
        {
            // Resets the value and text to 0 as well as hiding, so a later Show starts from 0
            // unless SetProgressValue sets a value.
            AppsCommonLogger.Debug("HideProgress");

            if (progressCircle != null)
            {
                progressCircle.Hide();
                progressCircle.CurrentValue = 0;
                progressCircle.CurrentValueText = "0";
            }
        }

        protected void SetProgressValue(int value)
        {
            try
            {
                AppsCommonLogger.Debug("progressValue = " + value);

                // -1 is the value that hides the circle, the same value InstallCallback and
                // MonitorAppEvent use for finished or removed apps. Any other value is shown as
                // given, with no clamping; for example, 55 shows the text "55".
                if (value == -1)
                {
                    HideProgress();
                    return;
                }

                AppsCommonLogger.Debug("progressCircle = " + progressCircle);
                if (progressCircle != null)
                {
                    progressCircle.Show();

                    progressCircle.CurrentValue = value;
                    progressCircle.CurrentValueText = value.ToString();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Receives InstallManager events and the direct call from SetInstallNotify. Payloads that
        /// are not AppInstallNotify are ignored.
        /// </summary>
        private void HandleAppStatusEventInVPTile(object sender, object param)
        {
            try
            {
                AppInstallNotify evt = param as AppInstallNotify;
                if (evt == null)
                {
                    return;
                }
                // Every app tile subscribes to the same singleton event, so each one drops
                // notifications for other apps.
                if (evt.appId != currentAppId)
                {
                    return;
                }
                AppsCommonLogger.Debug("HandleAppStatusEventInVPTile, appTileType = " + appTileType + ", currentAppId = " + currentAppId + ", appInstallStatus = " + evt.appInstallStatus);

                switch (evt.appInstallStatus)
                {
                    case "AppInstalled":
                        UpdateInstallStatus(true);
                        break;
                    // Both "AppInstalling" and "AppStartInstall" start monitoring; "UpdateApp" and
                    // any other string do nothing.
                    case "AppInstalling":
                        MonitorAppEvent(currentAppId);// Get progress of this appid and show ProgressView,  and change Status to Installing
                        break;
                    case "AppRemoved":
                        UpdateInstallStatus(false);
                        HideProgress();
                        break;
                    case "AppStartInstall":
                        MonitorAppEvent(currentAppId);// Get progress of this appid and show ProgressView,  and change Status to Installing
                        break;
                    case "UpdateApp":
                        break;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Registers the WAS callback when not already registered, then sends the cached store
        /// state through InstallCallback at once, so the tile shows the current state before the
        /// next WAS callback arrives.
        /// </summary>
        private void MonitorAppEvent(string appId)
        {
            AppsCommonLogger.Debug("MonitorAppEvent appId = " + appId);

            if (bAlreadyMonitorAppEvent)
            {
                AppsCommonLogger.Debug("Already Monitor AppEvent,  don't need Monitor again! appId = " + appId);
            }
            else
            {
                // RegisterWasEventNotify is the callback WAS calls with store id, event type,
                // progress and error code.
                WasWrapper.MonitorWebAppInstallStatus(new InstallControl(appId), RegisterWasEventNotify);
                bAlreadyMonitorAppEvent = true;
            }

            // add initialize install event in case WAS BE/FE lost progress data
            AppsCommonLogger.Debug("Add initialize install event, appId = " + appId);
            AppInstallEventData installEvent = new AppInstallEventData();
            installEvent.appId = appId;
            StoreAppInfo appInfo = null;
            InstallManager.Instance.StoreAppsDictionary.TryGetValue(appId, out appInfo);
            AppsCommonLogger.Debug("appInfo = " + appInfo);
            // For INSTALLING the cached progress is replayed; for INSTALLED and REMOVED, progress
            // -1 hides the circle. Any other status leaves eventType at its default value.
            if(appInfo != null)
            {
                AppsCommonLogger.Debug("appId = " + appId + ", status = " + appInfo.status.ToString());
                switch(appInfo.status)
                {
                    case AppsCommonDefine.AppStatus.INSTALLING:
                        installEvent.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS;
                        installEvent.progress = appInfo.installProgress;
                        break;
                    case AppsCommonDefine.AppStatus.INSTALLED:
                        installEvent.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS;
                        installEvent.progress = -1;
                        break;
                    case AppsCommonDefine.AppStatus.REMOVED:
                        installEvent.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS;
                        installEvent.progress = -1;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With no store record, a start event with progress 0 is sent, which
                // InstallCallback records as 0/INSTALLING.
                installEvent.eventType = (int)AppManager.CallBackEventType.WAS_EVENT_INSTALL_START;
                installEvent.progress = 0;
            }
            // The replayed event always carries the success error code.
            installEvent.errorCode = (int)AppManager.ErrorCodeEnum.WAS_SUCCESS;
            InstallCallback(installEvent);
        }

        private void UnMonitorAppEvent(string appId)
        {
            // Only resets the flag; the appId argument is not used.
            bAlreadyMonitorAppEvent = false;
        }

        /// <summary>
        /// WAS calls this, and the work is posted to the main thread, where UI updates and
        /// currentAppId checks happen. userData is not used.
        /// </summary>
        private void RegisterWasEventNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, nint userData)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>((s) =>
                {
                    AppsCommonLogger.Debug("storeId = " + storeId + ", type = " + type.ToString()
                        + ", progress = " + progress.ToString() + ", errorcode = " + errorcode.ToString());
                    AppInstallEventData installEvent = new AppInstallEventData();
                    installEvent.appId = storeId;
                    installEvent.eventType = (int)type;
                    installEvent.progress = progress;
                    installEvent.errorCode = (int)errorcode;

		            // The id is compared when the posted task runs, so a tile that was re-targeted
		            // or destroyed in the meantime ignores the callback.
		            if(storeId == currentAppId)
                    {
                        InstallCallback(installEvent);
                    }
                });
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Turns a WAS event into a store record plus UI hooks. Start and progress events record
        /// INSTALLING with progress 0 or the raw value. Download or verify success records
        /// INSTALLING with progress 100. Failures and uninstall start record -1/REMOVED, hide the
        /// circle and remove the app from the apps tab. Install success records -1/INSTALLED and
        /// hides the circle. Other events are only logged.
        /// </summary>
        private void InstallCallback(AppInstallEventData installEvent)
        {
            try
            {
                AppsCommonLogger.Debug("installEvent : appId = " + installEvent.appId + ", eventType = " + installEvent.eventType.ToString() + ", progress = " + installEvent.progress.ToString()
                    + ", errorCode = " + installEvent.errorCode.ToString());

                switch ((AppManager.CallBackEventType)installEvent.eventType)
                {
                    case AppManager.CallBackEventType.WAS_EVENT_INSTALL_START:
                        AppsCommonLogger.Debug("WAS_EVENT_INSTALL_START, appId = " + installEvent.appId);
                        // The start event's own progress is replaced by 0, so a start event always
                        // begins at 0.
                        installEvent.progress = 0;
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, installEvent.progress, AppsCommonDefine.AppStatus.INSTALLING);

                        UpdateProgressCircle(installEvent);
                        UpdateInstallStatus(false);
                        break;
                    case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_PROGRESS:
                        AppsCommonLogger.Debug("WAS_EVENT_DOWNLOAD_PROGRESS, progress = " + installEvent.progress.ToString());
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, installEvent.progress, AppsCommonDefine.AppStatus.INSTALLING);

                        UpdateProgressCircle(installEvent);
                        break;
                    case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_SUCCESS:
                    case AppManager.CallBackEventType.WAS_EVENT_VERIFY_SUCCESS:
                        AppsCommonLogger.Debug("WAS_EVENT_INSTALL_PROGRESS, progress = " + installEvent.progress.ToString());
                        // Download or verify success fixes the progress at 100 while the status
                        // stays INSTALLING, until install success arrives.
                        installEvent.progress = 100;
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, 100, AppsCommonDefine.AppStatus.INSTALLING);

                        UpdateProgressCircle(installEvent);
                        break;
                    case AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAIL:
                    case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_START:
                    case AppManager.CallBackEventType.WAS_EVENT_RECONFIG_FAIL:
                    case AppManager.CallBackEventType.WAS_EVENT_VERIFY_FAIL:
                    case AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_FAIL:
                        AppsCommonLogger.Debug("Failed to install app,  hide progress and remove from Downloaded list. appId = " + installEvent.appId);
                        // A failed install, failed uninstall, failed reconfig or the start of an
                        // uninstall all mark the app REMOVED with progress -1.
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, -1, AppsCommonDefine.AppStatus.REMOVED);
                        HideProgress();
                        UpdateInstallStatus(false);

                        // it needs to remove in AppsTab cached appInfo.
                        RemoveAppFromAppsTab(installEvent.appId);
                        break;
                    case AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS:
                        AppsCommonLogger.Debug("WAS_EVENT_INSTALL_SUCCESS, appId = " + installEvent.appId);
                        // Install success sets the status to INSTALLED with progress -1.
                        InstallManager.Instance.UpdateStoreAppInfo(installEvent.appId, -1, AppsCommonDefine.AppStatus.INSTALLED);
                        HideProgress();
                        UpdateInstallStatus(true);
                        break;
                    default:
                        AppsCommonLogger.Debug("Need check more about this event! eventType = " + installEvent.eventType.ToString());
                        break;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// On a worker thread, builds {"RemoveApp":[{"appId":appId}]} and writes it as a string to
        /// the VCONF_APPSTORE_APP_ICON vconf key. The catch here only covers posting the task.
        /// </summary>
        public void RemoveAppFromAppsTab(string appId)
        {
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((o) =>
                {
                    AppsCommonLogger.Debug("RemoveAppFromAppsTab appId = " + appId);

                    //Send crop update info : Handle App uninstall
                    var objRemove = new JObject();
                    objRemove.Add("appId", appId);

                    AppsCommonLogger.Debug("cachedApp is empty");
                    var arr5 = new JArray();
                    arr5.Add(objRemove);
                    var obj5 = new JObject();
                    obj5.Add("RemoveApp", arr5);

                    // Each call overwrites the key with a single-app RemoveApp list.
                    VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, obj5.ToString());

                    AppsCommonLogger.Debug("RemoveAppFromAppsTab End.");

                    // The task returns no result.
                    return null;
                },
                null
                );
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }
    }
    /// @}
}
