/*
 * Invokes a named service once it reports ready. The readiness poll runs off the main thread
 * through ATThreadManager, and the service call itself runs either there or back on the main
 * thread. If the service never becomes ready, the user is shown a toast instead.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsServiceManager : Singleton<AppsServiceManager> 
    {
        /// <summary>
        /// Together with RETRY_SLEEP_TIME_MSEC this bounds the wait: up to 20 readiness checks with
        /// a 1000 ms sleep after each failed one, about 20 seconds in total.
        /// </summary>
        private readonly int RETRY_MAX_NUM = 20;
        private readonly int RETRY_SLEEP_TIME_MSEC = 1000;
        private AppsServiceManager() {}
        public void InvokeService(string command, Dictionary<string, string> param, ServiceManager.ReplyCallback replyCB = null, bool useMainthread = false)
        {
            AppsCommonLogger.Debug("");
            // When InvokeService is called from a worker thread, this task runs inline, so the
            // caller itself sleeps through the retries.
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(
                delegate
                {
                    AppsCommonLogger.Debug("");
                    int retryCount = 1;
                    bool isServiceReady = false;
                    do
                    {
                        if (Singleton<ServiceManager>.GetInstance().IsServiceReady(command)){
                            isServiceReady = true;
                            if (useMainthread){
                                // Marshals the service call to the main thread with high priority
                                // and deadlock checking, passing a null argument. The loop breaks
                                // right after handing it over.
                                ATThreadManager.GetInstance().SendTaskToMainThread<FSEventManager.Object>(delegate(FSEventManager.Object s) {
                                    AppsCommonLogger.Debug("Invoke Service in main thread,command = ", command);
                                    ServiceManager.GetInstance().InvokeService(command, param, replyCB);
                                }, null, true, FSEventManager.Priority.PRIORITY_HIGH);
                            }else{
                                AppsCommonLogger.Debug("Invoke Service command : ", command);
                                ServiceManager.GetInstance().InvokeService(command, param, replyCB);
                            }
                            break;
                        }else{
                            Thread.Sleep(RETRY_SLEEP_TIME_MSEC);
                            // retryCount is incremented here after its old value is logged. After
                            // the 20th failed check it reaches 21 and the loop ends.
                            AppsCommonLogger.Debug("service is not ready, command & retryNubm : ", command  + " & "  + retryCount++);
                        }
                    }while(retryCount <= RETRY_MAX_NUM);
                    // Reached only when every check failed. The toast text comes from the
                    // localized resources, and the timeout value passed is "5".
                    if (!isServiceReady){
                        AppControl toastIntent = new AppControl()
                        {
                            ApplicationId = "org.tizen.alert-syspopup"
                        };
                        toastIntent.ExtraData.Add("type", "toast");
                        toastIntent.ExtraData.Add("text", AppsLanguageResources.GetText("TV_SID_FEATURE_CURRENTLY_UNAVAIL_TRY_AGAIN"));
                        toastIntent.ExtraData.Add("timeout", "5");
                        toastIntent.ExtraData.Add("app_name", "com.quavilor.tv.store");
                        Singleton<AppsLaunchUtil>.GetInstance().LaunchApp(toastIntent, null);
                    }
                    return null;
                }
            );
        }
        /// <summary>
        /// A single, non-blocking readiness check with no retry, unlike InvokeService.
        /// </summary>
        public bool IsViewPluginReady(string command){
            bool isReady = Singleton<ServiceManager>.GetInstance().IsServiceReady(command);
            AppsCommonLogger.Debug("command : " + command + " & Is Service Ready? " + isReady);
            return isReady;
        }
    }
}
