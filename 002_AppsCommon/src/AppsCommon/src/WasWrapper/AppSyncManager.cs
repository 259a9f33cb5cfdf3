/*
 * Turns the app-sync list reported by the platform's app manager into tiles for a batch install,
 * and remembers which apps are part of the current sync. Init sets up a vconf key listener and
 * subscribes to two app-manager events. When the key changes to 1, StartSync sends an AppSync
 * request on a worker thread. The list callback drops hidden or non-displayable entries, records
 * each new store id in a shared static dictionary, and passes the new tiles to InstallManager as
 * one multi-install event. A Success or Stop result clears that dictionary and triggers a
 * completion event, so ValidateAppidInAppSyncList can only return true between a sync list and the
 * end of that sync.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SAFAPI;
using Tizen.TV.Service.Sso;
using static Tizen.TV.DownloadableApplications.AppManager;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppSyncManager
    {
        static AppManager wasAppManager = new AppManager();
        /// <summary>
        /// Both key and value are the store id, so this works as a set of ids announced since the
        /// last Success or Stop result.
        /// </summary>
        static Dictionary<string, string> AppSyncDict = new Dictionary<string, string>();

        /// <summary>
        /// Each call adds another key listener and another pair of event subscriptions, so calling
        /// it more than once makes each callback run more than once.
        /// </summary>
        public static void Init()
        {
            AppsCommonLogger.Debug();
            ListenAppsyncChanged();
            wasAppManager.SyncResultNotify += SyncResultCB;
            wasAppManager.SyncListNotify += SyncListCB;
        }

        private static void SyncResultCB(object sender, SyncResultEventArgs EventArgs)
        {
            // Any other result keeps the recorded ids, so later duplicate checks and validation
            // still see them.
            if (EventArgs.Result == AppManager.SyncResult.Success || EventArgs.Result == AppManager.SyncResult.Stop)
            {
                AppsCommonLogger.Debug("SyncResultCB EventArgs.Result = " + EventArgs.Result.ToString());
                AppsCommonLogger.Debug("App Sync finished,  clear the AppSync List");
                AppSyncDict.Clear();
                EventMediator.Trigger("EVENT_APP_SYNC_COMPLETED", null);
            }
        }

        private static void SyncListCB(object sender, MgrListEventArgs EventArgs)
        {
            try
            {
                if (EventArgs == null)
                {
                    AppsCommonLogger.Debug("EventArgs is null.");
                    return;
                }
                AppsCommonLogger.Debug("SyncListCB EventArgs.Count = " + EventArgs.Count.ToString());

                List<TileData> installList = new List<TileData>();

                // An entry is skipped if it is flagged as a hidden install, if IsDisplay is not 1,
                // or if State is not 1. For example, an entry with IsDisplay 0 goes neither into
                // the dictionary nor into the install list.
                for (int i = 0; i < EventArgs.Count; i++)
                {
                    string appId = EventArgs.AppsList[i].StoreId;
                    if (EventArgs.AppsList[i].IsHiddenInstall
                        || EventArgs.AppsList[i].IsDisplay != 1
                        || EventArgs.AppsList[i].State != 1)
                    {
                        AppsCommonLogger.Debug("Skip hidden app, appid = " + appId);
                        continue;
                    }
                    // If a later list reports an id again before the dictionary is cleared, no new
                    // tile is made, so each app gets at most one tile per sync.
                    if (!AppSyncDict.ContainsKey(appId))
                    {
                        AppsCommonLogger.Debug("AppSync app,  appid = " + appId);
                        AppSyncDict.Add(appId, appId);

                        // The four fields of this JSON object are what GetDownloadAppThumbnail
                        // gets to choose the icon path from.
                        JsonData input = new JsonData();
                        input["app_id"] = appId;
                        input["app_title"] = EventArgs.AppsList[i].Title;
                        input["app_icon_path"] = EventArgs.AppsList[i].AppIcon;
                        input["panel_icon"] = EventArgs.AppsList[i].AppPanelIcon;

                        string appIcon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(input);
                        AppsCommonLogger.Debug("AppSync appId = " + appId + ", appIcon = " + appIcon);
                        TileData tileData = new TileData();
                        tileData.extra_app_id = appId;
                        tileData.title = EventArgs.AppsList[i].Title;
                        tileData.type = "VPATDownloadaedAppTile";
                        tileData.focused_icon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(input);
                        tileData.install_progress = 0;
                        installList.Add(tileData);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("This app already in AppSync list, appid = " + appId);
                        continue;
                    }
                }
                AppsCommonLogger.Debug("installList.Count = " + installList.Count.ToString());
                // The install event is sent even when installList is empty, for example when every
                // entry was filtered out or was already recorded.
                InstallManager.Instance.HandleAppStatusEvent("AppStartMultiInstall",
                       "AppStartMultiInstall", null, installList);
            }
            catch (Exception ex)
            {
                // An exception stops the loop part-way: ids added before it stay in the
                // dictionary, but no install event is sent for them.
                AppsCommonLogger.Error("SyncListCB Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a root object whose InstallAppIcon array holds one entry with appId and appIcon,
        /// then writes its text to the vconf key, replacing whatever that key held before.
        /// </summary>
        private static void SaveInstalledAppIcon(string appId, string appIcon)
        {
            try
            {
                AppsCommonLogger.Debug("SaveInstalledAppIcon appId = " + appId + ", appIcon = " + appIcon);

                JsonData InstallAppIcon_array = new JsonData();
                InstallAppIcon_array.Add("appId", appId);
                InstallAppIcon_array.Add("appIcon", appIcon);

                JsonData root = new JsonData();
                root["InstallAppIcon"] = new JsonData();
                root["InstallAppIcon"].SetJsonType(JsonType.Array);
                root["InstallAppIcon"].Add(InstallAppIcon_array);

                VconfWrapper.SetString(AppsCommonDefine.VCONF_APPSTORE_APP_ICON, root.ToString());
                AppsCommonLogger.Debug("SaveInstalledAppIcon End.");
            }
            catch(Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Returns false when the dictionary is empty or the id is unknown. A null id returns false
        /// without error while the dictionary is empty; otherwise ContainsKey throws, the exception
        /// is caught, and the result stays false.
        /// </summary>
        public static bool ValidateAppidInAppSyncList(string appID)
        {
            bool Isvalid = false;
            AppsCommonLogger.Debug("ValidateAppidInAppSyncList appID = " + appID);
            try
            {        
                if (AppSyncDict != null && AppSyncDict.Count == 0)
                {
                    Isvalid = false;
                }
                else if (AppSyncDict != null && AppSyncDict.ContainsKey(appID))
                {
                    AppsCommonLogger.Debug("This app already exist in AppSyncList");
                    Isvalid = true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("ValidateAppidInAppSyncList Exception = " + e.Message);
            }
            return Isvalid;
        }

        private static void OnAppSyncFinished()
        {
            AppsCommonLogger.Debug("OnAppSyncFinished");
        }

        // This function is to listen memory/was/appsync key.
        // The StartSync is to request the AppSync mapping , but StartSync may be fail
        // if the user quick open the VApp in half minute.
        // Because the widget-service will trigger StartSync if invoke SdpGetSubscribeCount ,
        // and  memory/was/appsync also 1 in the first half minute because Appsync not finished.
        // So, when memory/was/appsync  changed , it means the Appsync is finished,  we trigger StartSync again.
        private static void ListenAppsyncChanged()
        {
            try
            {
                AppsCommonLogger.Debug("listen memory/was/appsync");

                AppsCommonLogger.Debug("memory/was/appsync = " + VconfWrapper.GetInt(AppsCommonDefine.MEMORY_WAS_APP_SYNC));
                // The current value is only logged here, so a key that is already 1 when Init runs
                // does not start a sync; only a later change fires the callback.
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_SYNC, OnAppSyncCallback, null);

                AppsCommonLogger.Debug("listen memory/was/appsync end!");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("ListenAppsyncChanged Exception = " + ex.Message);
            }
        }

        private static void OnAppSyncCallback(IntPtr node, IntPtr userNode)
        {
            // The value is read again from vconf instead of from the node pointer. Only 1 starts a
            // sync; any other value is ignored.
            int memory_was_appsync = VconfWrapper.GetInt(AppsCommonDefine.MEMORY_WAS_APP_SYNC);
            AppsCommonLogger.Debug("OnAppSyncCallback memory/was/appsync = " + memory_was_appsync);
            if (memory_was_appsync == 1)
            {
                AppsCommonLogger.Debug("memory/was/appsync changed to 1,  call wasAppManager.AppSync again!");
                StartSync();
            }
        }

        public static void StartSync()
        {
            try
            {
                // The request runs on the worker thread so that the vconf callback does not wait
                // for AppSync. The catch below only handles failures in queuing the task, not
                // exceptions thrown inside the lambda.
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                new WorkerTask((param) =>
                {
                    AppsCommonLogger.Debug("StartSync IN");

                    // The task itself returns null, so nothing is passed back to the caller. What
                    // the manager reports later goes to the handlers subscribed in Init.
                    wasAppManager.AppSync(IntPtr.Zero);
                    return null;
                }),
                null
                );
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("ex:" + ex.Message);
            }
        }

        /// <summary>
        /// Starts at None and returns Fail if GetAppSyncStatus throws, so this method never throws
        /// itself.
        /// </summary>
        public static AppSyncStatus GetAppSyncState()
        {
            AppsCommonLogger.Debug();
            AppSyncStatus status = AppSyncStatus.None;

            try
            {
                wasAppManager.GetAppSyncStatus(out status);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
                status = AppSyncStatus.Fail;
            }
            AppsCommonLogger.Debug("status = " + status.ToString());
            return status;
        }
    }
}
