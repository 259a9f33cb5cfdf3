/*
 * Tracks the apps reported by WAS app sync and hands each visible, not yet seen app to the install
 * flow. Init watches a vconf key and subscribes to two AppManager events; when the key becomes 1,
 * StartSync runs AppSync on a worker task. The sync-list handler filters the reported apps,
 * records each new one in a shared static dictionary and passes it to InstallWrapper. A success or
 * aborted sync result clears that dictionary and raises EVENT_APP_SYNC_COMPLETED. Both handlers do
 * their work as continuations on the UI task scheduler, while ValidateAppidInAppSyncList reads the
 * dictionary from whichever thread calls it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using CommonStore.Common;

namespace Tizen.TV.Service.CommonStore
{
    public class SyncWrapper
    {
        /// <summary>
        /// Single shared AppManager used to start syncs, query sync status and deliver both sync
        /// events.
        /// </summary>
        private static AppManager wasAppManager = new AppManager();
        /// <summary>
        /// Used as a set: key and value are both the store id. It holds the apps already handed to
        /// InstallWrapper in the current sync round and is emptied only by a success or aborted
        /// result.
        /// </summary>
        private static Dictionary<String, String> AppSyncDict = new Dictionary<String, String>();

        public static void Init()
        {
            AppsLogger.Log();
            ListenAppsyncChanged();
            // The handlers are attached here, so the sync events reach this class only after Init
            // has run.
            wasAppManager.SyncResultNotify += new AppManager.SyncEventHandler(SyncResultCB);

            wasAppManager.SyncListNotify += new AppManager.SyncListEventHandler(SyncListCB);
        }

        private static void SyncResultCB(object sender, SyncResultEventArgs EventArgs)
        {
           // The empty task exists only so that the continuation, which holds the real work, runs
           // on the UI scheduler.
           Task.Factory.StartNew(() =>
                {   }).ContinueWith((t) =>
            {
                 // Any other result leaves the dictionary as it is, so apps from the unfinished
                 // round stay registered and are not added again if they are listed again.
                 if (EventArgs.Result == AppManager.SyncResult.AppManager_SYNC_RESULT_SUCCESS || EventArgs.Result == AppManager.SyncResult.AppManager_SYNC_RESULT_ABORTED)
                  {
                      AppsLogger.Log("SyncResultCB EventArgs.Result = " + EventArgs.Result.ToString());
    
                    //  Clear sync apps map
                    AppsLogger.Log("App Sync finished,  clear the AppSync List");
                    AppSyncDict.Clear();
    
                    EventMediator.Trigger("EVENT_APP_SYNC_COMPLETED", null);
                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private static void SyncListCB(object sender, MgrListEventArgs EventArgs)
        {
            // This catch covers only the scheduling of the tasks. An exception thrown inside the
            // continuation is stored in the returned task and is not caught here.
            try
            {
               Task.Factory.StartNew(() =>
                { }).ContinueWith((t) =>
                {
                    if (EventArgs == null)
                    {
                        AppsLogger.Log("EventArgs is null.");
                        return;
                    }
                    AppsLogger.Log("SyncListCB EventArgs.Count = " + EventArgs.Count.ToString());

                    for (int i = 0; i < EventArgs.Count; i++)
                    {
                        string appid = EventArgs.AppsList[i].StoreId;
                        // An app is skipped if it is a hidden install, if its display value is not
                        // DISPLAY_APP_STORE, or if its state is anything other than 1.
                        if (EventArgs.AppsList[i].IsHiddenInstall || EventArgs.AppsList[i].IsDisplay != (Int32)DISPLAY_ENUM.DISPLAY_APP_STORE || EventArgs.AppsList[i].State != 1)
                        {
                            AppsLogger.Log("Skip hidden app, appid = " + appid);
                            continue;
                        }

                        // Dedupes within a sync round, so an app listed by two callbacks is added
                        // and monitored only once.
                        if (!AppSyncDict.ContainsKey(appid))
                        {
                            AppsLogger.Log("AppSync app,  appid = " + appid);
                            AppSyncDict.Add(appid, appid);
                            var listModel = new ListItemModel(){
                                Id = appid,
                                MainText = EventArgs.AppsList[i].Title,
                            };
                            // This JsonData is built only to give GetDownloadAppThumbnail the id,
                            // title and icon paths under the keys it reads.
                            JsonData data = new JsonData();

                            data["app_id"] = appid;
                            data["app_title"] = EventArgs.AppsList[i].Title;
                            data["app_icon_path"] = EventArgs.AppsList[i].AppIcon;
                            data["panel_icon"] = EventArgs.AppsList[i].AppPanelIcon;
                            listModel.Icon = CommonFunctions.GetDownloadAppThumbnail(data);
                            
                            // The app is first added as a sync item and then watched for install
                            // status changes under the same id.
                            InstallWrapper.AddSyncApp(listModel);
                            InstallWrapper.MonitorAppInstallStatus(appid);
                        }
                        else
                        {
                            AppsLogger.Log("This app already in AppSync list, appid = " + appid);
                        }
                    }
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());   
            }
            catch (Exception e)
            {
                AppsLogger.Log("SyncListCB Exception = " + e.Message);
            }
        }

        // appid is already in AppSyncDict, return true
        public static bool ValidateAppidInAppSyncList(string appID)
        {
            // Returns false for an empty dictionary, an unknown id or an exception, and true only
            // when the id is present.
            bool retVal = false;

            AppsLogger.Log("ValidateAppidInAppSyncList appID = " + appID);
            try
            {
                if (AppSyncDict != null && AppSyncDict.Count == 0)
                {
                    retVal = false;
                }
                else if (AppSyncDict != null && AppSyncDict.ContainsKey(appID))
                {
                    AppsLogger.Log("This app already exist in AppSyncList");
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("ValidateAppidInAppSyncList Exception = " + ex.Message);
            }
            return retVal;
        }

        private static void OnAppSyncFinished()
        {
            AppsLogger.Log();
            MyAppsCollection.Instance.Refresh();
        }

        private static void ListenAppsyncChanged()
        {
            try
            {
                AppsLogger.Log("listen memory/was/appsync");
                AppsLogger.Log("memory/was/appsync = " + VconfWrapper.GetInt(CommonDefines.MEMORY_WAS_APP_SYNC).ToString());

                // After this registration, every change of the key calls OnAppSyncCallback.
                VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_SYNC,OnAppSyncCallback,null);

                AppsLogger.Log("listen memory/was/appsync end!");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ListenAppsyncChanged Exception = " + e.Message);
            }
        }

        private static void OnAppSyncCallback(IntPtr node,IntPtr userNode)
        {
            int appSync = VconfWrapper.GetInt(CommonDefines.MEMORY_WAS_APP_SYNC);
            AppsLogger.Log("OnAppSyncCallback memory/was/appsync = " + appSync.ToString());

            // Only the value 1 starts a new sync. Any other value is just logged.
            if (appSync == 1)
            {
                AppsLogger.Log("memory/was/appsync changed to 1,  call wasAppManager.AppSync again!");
                StartSync();
            }
        }

        public static void StartSync()
        {
            try
            {
                AppsLogger.Log("StartSync IN");

                // AppSync runs on a thread-pool task, off the caller's thread, and the
                // continuation only logs its end on the UI scheduler. The catch below sees
                // scheduling errors only, not errors raised inside AppSync.
                Task.Factory.StartNew(() =>
                {
                    AppsLogger.Log("AppSync in child thread");
                    wasAppManager.AppSync(IntPtr.Zero);
                }).ContinueWith((t) => {
                    AppsLogger.Log("AppSync END.");
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static AppManager.AppSyncStatus GetAppSyncState()
        {
            AppsLogger.Log();
            // If GetAppSyncStatus throws, this default is replaced with AppManager_SYNC_FAILED
            // before the value is returned.
            AppManager.AppSyncStatus status = AppManager.AppSyncStatus.AppManager_SYNC_FINISH;
            try
            {
                wasAppManager.GetAppSyncStatus(out status);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
                status = AppManager.AppSyncStatus.AppManager_SYNC_FAILED;
            }
            AppsLogger.Log("status = " + status.ToString());
            return status;
        }
    }
}
