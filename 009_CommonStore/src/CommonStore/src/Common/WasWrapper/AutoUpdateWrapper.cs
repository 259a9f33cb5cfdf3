/*
 * Tracks which apps the platform's app manager reports for automatic update and ends that tracking
 * once the update run finishes. Init subscribes two handlers to a shared AppManager, and
 * MonitorAppAutoUpdate starts the run on a worker thread. Both handlers move their work onto the
 * UI task scheduler. There, the list handler records each visible, active app in a static
 * dictionary and starts install monitoring for it. The result handler clears that dictionary and
 * unsubscribes once the run reports a finishing result. Other code can query the dictionary or
 * read the current run status.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// AutoUpdateWrapper Class Declaration
    /// This Class will take care of Auto Update Features
    /// </summary>
    public class AutoUpdateWrapper
    {
        /// <summary>
        /// Shared by every static member, so the events subscribed in Init and the monitoring and
        /// status calls all go to this one instance.
        /// </summary>
        static AppManager wasAppManager = new AppManager();
        /// <summary>
        /// Used as a set of store ids, with each key mapped to itself, so ContainsKey is the only
        /// lookup that matters; it is cleared when the run finishes.
        /// </summary>
        static Dictionary<String, String> autoUpdateAppDict = new Dictionary<String, String>();

        ///<summary>
        /// Register the AutoUpdate result and list events.
        /// </summary>
        public static void Init()
        {
            AppsLogger.Log("Enter", AppsLogger.LogLevel.LOG_ERROR);
            // Each call to Init adds one more subscription, so calling it twice without an
            // unsubscribe in between runs each handler twice per event.
            wasAppManager.AutoUpdateResultNotify += AutoUpdateResultCB;
            wasAppManager.AutoUpdateListNotify += AutoUpdateListCB;
        }

        /// <summary>
        /// Event for receiving auto updating result
        /// </summary>
        /// It is used to get event for Auto update App list result.
        /// <param name="sender"></param>
        /// <param name="EventArgs"></param>
        private static void AutoUpdateResultCB(object sender, AppManager.AutoUpdateResultEventArgs EventArgs)
        {
            // The empty task exists only so that the continuation runs on the UI scheduler, which
            // keeps all access to the dictionary on that thread.
            Task.Factory.StartNew(() =>
            {
            }).ContinueWith(t =>
            {
                // Only these two results end tracking; any other result leaves the dictionary and
                // both subscriptions in place for later notifications.
                if(EventArgs.Result == AppManager.AutoUpdateResult.SuccessGetMarket || EventArgs.Result == AppManager.AutoUpdateResult.SuccessNoCandidate)
                {
                    AppsLogger.Log("AutoUpdateResultCB EventArgs.Result = " + EventArgs.Result.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("Auto Update finished,  clear the autoUpdateAppList", AppsLogger.LogLevel.LOG_ERROR);
                    AutoUpdateWrapper.autoUpdateAppDict.Clear();
                    // After this, no further notifications are handled until Init subscribes
                    // again.
                    wasAppManager.AutoUpdateResultNotify -= AutoUpdateResultCB;
                    wasAppManager.AutoUpdateListNotify -= AutoUpdateListCB;
                    CommonOperation.OnCheckAutoUpdate();
                }
            }, Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Event for receiving new available Auto-updated App list
        /// </summary>
        /// It is used to get event for Auto update App list result in AutoUpdate App List.
        /// <param name="sender"></param>
        /// <param name="EventArgs"></param>
        private static void AutoUpdateListCB(object sender, MgrListEventArgs EventArgs)
        {
            try
            {
                // The argument check happens inside the continuation, so even a null list is
                // reported from the UI thread.
                Task.Factory.StartNew(() =>
                {
                }).ContinueWith(t =>
                {
                    if(EventArgs == null)
                    {
                        AppsLogger.Log("EventArgs is null.", AppsLogger.LogLevel.LOG_ERROR);
                        return;
                    }
                    AppsLogger.Log("AutoUpdateListCB EventArgs.Count = " + EventArgs.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    for(int i = 0; i < EventArgs.Count; i++)
                    {
                        String appID = EventArgs.AppsList[i].StoreId;
                        // An entry is skipped if it installs hidden, if IsDisplay is anything but
                        // 1, or if State is anything but 1; for example, IsDisplay 0 with State 1
                        // is still skipped.
                        if(EventArgs.AppsList[i].IsHiddenInstall == true || EventArgs.AppsList[i].IsDisplay != 1 || EventArgs.AppsList[i].State != 1)
                        {
                            AppsLogger.Log("Skip hidden app, appid = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                            continue;
                        }

                        // If one notification lists the same id twice, or a later notification
                        // repeats it, the id is added and monitored only once.
                        if(!AutoUpdateWrapper.autoUpdateAppDict.ContainsKey(appID))
                        {
                            AppsLogger.Log("Auto update app,  appid = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                            AutoUpdateWrapper.autoUpdateAppDict.Add(appID, appID);
                            InstallWrapper.MonitorAppInstallStatus(appID);
                        }
                        else
                        {
                            AppsLogger.Log("This app already in autoUpdate list, appid = " + appID, AppsLogger.LogLevel.LOG_ERROR);
                            continue;
                        }                   
                    }
                }, Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch(Exception ex)
            {
                // This catch covers only scheduling of the continuation; exceptions thrown inside
                // the continuation stay on the task it returns.
                AppsLogger.Log("AutoUpdateListCB Exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }             
        }

        /// <summary>
        /// Check the appID is in the autoUpdateList or not
        /// </summary>
        /// It is used to check if app is in AutoUpdate App List.
        /// <param name="appID"></param>
        public static bool ValidateAppidInAutoUpdateList(string appID)
        {
            bool AppInAutoUpdateList = false;
            AppsLogger.Log("ValidateAppidInAutoUpdateList appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);

            try
            {
                // An empty dictionary gives false, and so does a null one, because neither branch
                // runs and the initial value is kept.
                if(autoUpdateAppDict != null &&autoUpdateAppDict.Count == 0)
                {
                    AppInAutoUpdateList = false;
                }
                else if(autoUpdateAppDict != null && autoUpdateAppDict.ContainsKey(appID))
                {
                    AppsLogger.Log("This app already exist in AutoUpdateList", AppsLogger.LogLevel.LOG_ERROR);
                    AppInAutoUpdateList = true;
                }
            }
            catch(Exception ex)
            {
                AppsLogger.Log("ValidateAppidInAutoUpdateList Exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return AppInAutoUpdateList;
        }

        /// <summary>
        /// Starts the update run on a worker thread, passing IntPtr.Zero. The continuation runs on
        /// the UI scheduler whether or not that call threw; results arrive through the events
        /// subscribed in Init.
        /// </summary>
        public static void MonitorAppAutoUpdate()
        {
            try
            {
                AppsLogger.Log("MonitorAppAutoUpdate IN", AppsLogger.LogLevel.LOG_ERROR);

                Task.Factory.StartNew(() =>
                {
                    AppsLogger.Log("MonitorAppAutoUpdate in child thread", AppsLogger.LogLevel.LOG_ERROR);
                    wasAppManager.MonitorAppAutoUpdate(IntPtr.Zero);
                }).ContinueWith(t =>
                {
                    AppsLogger.Log("MonitorAppAutoUpdate END.", AppsLogger.LogLevel.LOG_ERROR);
                }, Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch(Exception ex)
            {
                AppsLogger.Log("ex:" + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Check app auto update status DONE_AUTOUPDATE, ONGOIN, FAIL_NOT_READY
        /// </summary>
        /// It is used to check MonitorAppAutoUpdate status.
        public static AppManager.AutoUpdateStatus CheckAppAutoUpdateState()
        {
            AppManager.AutoUpdateStatus status = new AppManager.AutoUpdateStatus();
            try
            {
                AppsLogger.Log("Enter", AppsLogger.LogLevel.LOG_ERROR);

                // The status is filled through the ref argument; if the call throws,
                // FAIL_NOT_READY is returned instead of the partly set value.
                wasAppManager.GetAppAutoUpdateStatus(ref status);
                AppsLogger.Log("Status : " + status.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                return status;
            }
            catch(Exception ex)
            {
                AppsLogger.Log("ex:" + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
                return AppManager.AutoUpdateStatus.FAIL_NOT_READY;
            }
        }
    }    
}
