/*
 * Starts app uninstalls and shows a success toast once per operation. Each entry point records
 * whether the uninstall is single or multi and subscribes ShowSuccessToast to the matching event
 * before handing off to UninstallWrapper. The handler unsubscribes from both events as soon as it
 * sees enough progress or a completion event.
 */
using Tizen.TV.Service.Flux.Component;
using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    public class UninstallMgr
    {
        private UninstallMgr instance = new UninstallMgr();
        public UninstallMgr Instance { get { return instance; } }
        /// <summary>
        /// Static and overwritten by each call, so it reflects only the most recently started
        /// uninstall.
        /// </summary>
        private static bool isMultiUninstall;
        public static bool IsMultiUninstall { get { return isMultiUninstall; } }
        private UninstallMgr()
        {
        }

        public static void UninstallApp(string appID)
        {
            AppsLogger.Log("appID: "+ appID, AppsLogger.LogLevel.LOG_ERROR);
            isMultiUninstall = false;
            // Subscribing before the wrapper call lets events raised by that call reach the
            // handler.
            EventMediator.On("EVENT_UNINSTALL_PROGRESS", ShowSuccessToast);
            UninstallWrapper.UninstallApp(appID);
        }

        public static void MultiUninstallApps(object appIDList)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            isMultiUninstall = true;
            EventMediator.On("EVENT_MULTI_UNINSTALL_COMPLETE", ShowSuccessToast);
            UninstallWrapper.MultiUninstallApps(appIDList);
        }

        private static void ShowSuccessToast(object obj)
        {
            AppsLogger.Log("obj:"+obj.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            JsonData objJson = obj as JsonData;
            if(objJson != null)
            {
                // The toast fires at progress 50 or more, or on multi-uninstall completion; e.g.
                // progress 30 is ignored and 50 shows it. Both subscriptions are removed first, so
                // later events do not repeat the toast.
                if ((objJson["progress"] != null && (int)objJson["progress"] >= 50) ||
                    objJson["eventType"].ToString() == "EVENT_MULTI_UNINSTALL_COMPLETE")
                {
                    AppsLogger.Log("show delete success toast", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Remove("EVENT_UNINSTALL_PROGRESS", ShowSuccessToast);
                    EventMediator.Remove("EVENT_MULTI_UNINSTALL_COMPLETE", ShowSuccessToast);
                    ToastPopupView.Instance.ShowView(StoreResources.GetText("COM_TV_SID_DELETED_SUCCESSFULLY"),
                        CommonDefines.ToastType.eDefault);
                }
            }
        }
    }
}
