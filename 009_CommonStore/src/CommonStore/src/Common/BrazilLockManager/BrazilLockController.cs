using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The "lock apps panel" of Brazilian TVs: when it is on, a re-opened Store asks for the PIN first (BrazilLockView).
    /// </summary>
    public class BrazilLockController
    {
        private static BrazilLockController instance = new BrazilLockController();

        public static BrazilLockController Instance
        {
            get
            {
                return instance;
            }
        }

        public bool IsBrazilLockSupport()
        {
            bool support = "BR" == DeviceInfo.Instance.Countrycode && !CommonStatusFunction.IsLFDModel();
            AppsLogger.Log("IsBrazilLockSupport = " + support, AppsLogger.LogLevel.LOG_ERROR);
            return support;
        }

        public bool GetLockOptionStatus()
        {
            return "1" == VconfWrapper.GetString(CommonDefines.DB_APPSTORE_BR_LOCK);
        }

        public void SetLockOptionStatus(bool lockOn)
        {
            AppsLogger.Log("lockOn = " + lockOn, AppsLogger.LogLevel.LOG_ERROR);
            VconfWrapper.SetString(CommonDefines.DB_APPSTORE_BR_LOCK, lockOn ? "1" : "0");
        }

        public bool bNeedShowBrazilLockView()
        {
            return IsBrazilLockSupport() && GetLockOptionStatus();
        }

        public string GetMainHeaderTitle()
        {
            return StoreResources.GetText("COM_SID_APPSTORE_CDNOV_APPS");
        }

        /// <summary>
        /// Shows the lock view; after the PIN it goes on to the view named by nextView ("main", "setting", "detail").
        /// </summary>
        public void NavigateBrazilLockView(string nextView, string appId)
        {
            AppsLogger.Log("nextView = " + nextView + ", appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewID = CommonDefines.VIEW_BRAZILLOCK;
            viewInfo.currentViewInfo.Parameter = new AppsViewInfo { Title = nextView, AppID = appId };
            Router.GetInstance().Navigate(CommonDefines.VIEW_BRAZILLOCK, viewInfo);
        }
    }
}
