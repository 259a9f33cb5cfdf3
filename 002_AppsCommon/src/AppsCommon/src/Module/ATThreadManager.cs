/*
 * Routes work between the main thread and worker threads. It compares the current managed thread
 * ID with the main-thread ID captured once at construction, then either runs the delegate inline
 * or hands it on: to FSParallelThread when bound for a worker, or to FSEventManager.Send when
 * bound for the main thread.
 */
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.AppsCommon
{
    public class ATThreadManager : Singleton<ATThreadManager>
    {
        /// <summary>
        /// Captured once in the constructor. If it is null, the comparison in CheckMainThread is
        /// always false, so every caller is treated as a worker thread.
        /// </summary>
        private int? mainThreadID;
        private ATThreadManager() {
            mainThreadID = BPIFactory.GetInstance().MainThreadID();
        }

        public void SendTaskToWorkerThread(WorkerTask workerTask, object obj = null) {
            AppsCommonLogger.Debug("");
            if (CheckMainThread()) {
                AppsCommonLogger.Debug("main thread, send task to worker thread");
                FSParallelThread.Task(workerTask, obj, false, 5000);//task timeout 5s
            }else {
                AppsCommonLogger.Debug("worker thread, Invoke task directly");
                // Runs synchronously on the calling worker thread, so the caller blocks until the
                // task returns.
                if(workerTask != null) workerTask(obj);
                if(workerTask == null) AppsCommonLogger.Debug("workerTask is empty!!!");
            }
        }

        public void SendTaskToMainThread<T>(FSEventManager.FunctionCallback<T> callback, T obj = default, bool checkDeadlock = true, FSEventManager.Priority priority = FSEventManager.Priority.PRIORITY_NORMAL) {
            AppsCommonLogger.Debug("");
            if (CheckMainThread()) {
                AppsCommonLogger.Debug("main thread, Invoke task directly");
                if(callback != null) callback(obj);
                if(callback == null) AppsCommonLogger.Debug("callback is empty!!!");
            }else {
                AppsCommonLogger.Debug("worker thread, send task to main thread");
                FSEventManager.Send(callback, obj, checkDeadlock);
            }
        }

        private bool CheckMainThread() {
            int currentID = Thread.CurrentThread.ManagedThreadId;
            AppsCommonLogger.Debug("current thread = " + currentID + ", main thread = " + mainThreadID);
            if (currentID == mainThreadID)
                return true;
            return false;
        }
    }
}
