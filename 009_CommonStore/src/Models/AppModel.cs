/*
 * Holds the local install state of one store app and tells listeners when that state changes. Init
 * and Reset reload the state from the system's app or package info. UpdateFromInstallCB moves the
 * state along as download and install events arrive, and falls back to Reset on failure, cancel or
 * uninstall. Both paths fill the installed fields through UpdateInstalledFlags. InstallStatus,
 * InstallProgress, IsLock and AppIconUrl raise a property change, keyed by the constants below,
 * only when the value actually changes; writes straight to their backing fields raise nothing.
 */
using System;


using System.Security.Cryptography;
using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /**
     * @brief The AppModel class
     */
    public class AppModel : ModelBase
    {
        /**
         * @brief local app installed status type
         */
        public enum AppInstallStatus
        {
            Status_None,
            Status_Installing,
            Status_ReInstalling,
            Status_Installed
        }

        /// <summary>
        /// Keys passed to RaisePropertyChanged, so a listener can tell which of the four properties
        /// changed.
        /// </summary>
        public const string ProPertyChange_InstallStatus = "InstallStatus";
        public const string ProPertyChange_InstallProgress = "InstallProgress";
        public const string ProPertyChange_LockStatus = "LockStatus";
        public const string ProPertyChange_AppIconUrl = "AppIconUrl";

        public string AppId { get; set; }
        public string app_title { get; set; }
        public int app_featured { get; set; }
        public string app_installed_path { get; set; }
        public string app_size { get; set; }
        public string app_tizen_id { get; set; }
        public bool is_multi_screen2 { get; set; }
        public bool is_need_update { get; set; }
        public bool is_removable { get; set; }
        public bool is_hidden { get; set; }
        public int installed_source_type { get; set; }

        public string appIconUrl { get; set; } = "";

        /// <summary>
        /// Backing field of InstallStatus; the constructor writes it directly, so creating a model
        /// raises no change.
        /// </summary>
        private AppInstallStatus installStatus;

        public bool IsUsbInstall { get; set; }  = false;

        public bool IsReinstall { get; set; } = false;

        #region interface property definations
        public AppInstallStatus InstallStatus
        {
            get
            {
                return installStatus;
            }
            set
            {
                if (installStatus != value)
                {
                    installStatus = value;
                    RaisePropertyChanged(ProPertyChange_InstallStatus, value);
                }
            }
        }

        /// <summary>
        /// -1 means there is no progress to show. It is -1 on creation, in Reset and after install
        /// success, and it is forced to 100 once the download finishes.
        /// </summary>
        private int installProgress = -1;
        public int InstallProgress
        {
            get
            {
                return installProgress;
            }
            set
            {
                if (installProgress != value)
                {
                    installProgress = value;
                    RaisePropertyChanged(ProPertyChange_InstallProgress, value);
                }
            }
        }

        /// <summary>
        /// Backing field of IsLock. Reset clears it directly, so that clear raises no LockStatus
        /// change, while UpdateInstalledFlags goes through IsLock and does notify.
        /// </summary>
        private bool is_lock = false;
        public bool IsLock
        {
            get
            {
                return is_lock;
            }
            set
            {
                AppsLogger.Log("Test 000");
                if (is_lock != value)
                {
                    AppsLogger.Log("Test 111");
                    is_lock = value;
                    RaisePropertyChanged(ProPertyChange_LockStatus, value);
                }
            }
        }

        public string AppIconUrl
        {
            get
            {
                return appIconUrl;
            }
            set
            {
                if (appIconUrl != value)
                {
                    AppsLogger.Log("Test update url");
                    appIconUrl = value;
                    RaisePropertyChanged(ProPertyChange_AppIconUrl, value);
                }
            }
        }
        #endregion
        /**
         * @brief Constructor
         */
        public AppModel(string appId = "")
        {
            // Fields and backing fields are set directly, so no change fires. app_size starts at
            // "1" and is_removable at true; the rest start empty, zero or false. The app counts as
            // not installed until Init or Reset asks the system.
            AppsLogger.Log("New AppModel, appId = " + appId);
            AppId = appId;
            installStatus = AppInstallStatus.Status_None;
            installProgress = -1;

            app_title = "";
            app_featured = 0;
            app_installed_path = "";
            app_size = "1";
            app_tizen_id = "";
            is_multi_screen2 = false;
            is_need_update = false;
            is_removable = true;
            is_hidden = false;
            installed_source_type = 0;

            appIconUrl = "";

            IsUsbInstall = false;
            IsReinstall = false;
        }

        /**
         * @brief Init
         * @return void
         */
        public void Init()
        {
            AppsLogger.Log("");
            // Init does nothing beyond Reset.
            Reset();
        }

        /**
         * @brief Reset local model data 
         * @return void
         */
        public void Reset()
        {
            JsonData data = null;
            try
            {
                AppsLogger.Log("this.AppId = " + AppId);
                // Written to the field, so clearing progress here raises no InstallProgress
                // change.
                installProgress = -1;
                // Built-in apps are looked up by their native package name, all others by their
                // app id.
                if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
                {
                    data = WasWrapper.GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(this.AppId));
                }
                else
                {
                    data = WasWrapper.GetAppInfo(this.AppId);
                }
                AppsLogger.Log("AppId: " + AppId + ", data:" + data);
                // Only a JSON object counts as installed; a null or non-object answer falls
                // through to Status_None.
                if (data != null && data.IsObject == true)
                {
                    UpdateInstalledFlags(data);
                    InstallStatus = AppInstallStatus.Status_Installed;
                    AppsLogger.Log("Reset end.");
                    return;
                }
            }
            catch (Exception e)
            {
                // An exception from the lookup or from UpdateInstalledFlags ends here, and the
                // model finishes as Status_None. If data was already fetched, the flags below are
                // left as they were.
                AppsLogger.Log("Reset Exception = " + e.Message);
            }

            // Flags are cleared only when nothing came back; a non-null, non-object answer keeps
            // the old values. AppIconUrl goes through its property and notifies, while is_lock
            // does not.
            if (data == null)
            {
                is_lock = false;
                is_need_update = false;
                IsUsbInstall = false;
                is_multi_screen2 = false;
                AppIconUrl = "";
            }

            InstallStatus = AppInstallStatus.Status_None;
            AppsLogger.Log("End!");
        }

        /**
         * @brief Sets installed status,progress and appid while installing
         * @param[in] data
         * @return void
         */
        public void UpdateFromInstallCB(JsonData data)
        {
            // Returns without change when data, or its eventType or app_id entry, is null. The
            // payload's app_id is not compared with AppId here.
            if (data == null)
            {
                AppsLogger.Log("data is empty!!!");
                return;
            }

            if (data["eventType"] == null)
            {
                AppsLogger.Log("eventType is empty!!!");
                return;
            }

            if (data["app_id"] == null)
            {
                AppsLogger.Log("app_id is empty!!!");
                return;
            }

            string eventType = (string)data["eventType"];

            switch (eventType)
            {
                case "EVENT_DOWNLOAD_PROGRESS":
                    AppsLogger.I(data.ToString());
                    // Progress is set before the icon check, which reads installProgress and acts
                    // only from 50 up.
                    InstallProgress = (int)data["progress"];
                    InstallStatus = AppInstallStatus.Status_Installing;
                    //Try to get appIconUrl model while installing.This is only for the installing of the server.
                    GetAppIconWhileInstallFromServer();
                    break;
                case "EVENT_DOWNLOAD_SUCCESS":
                    AppsLogger.I(data.ToString());
                    InstallProgress = 100;
                    InstallStatus = AppInstallStatus.Status_Installing;
                    //Try to get appIconUrl model while installing.This is only for the installing of the server.
                    GetAppIconWhileInstallFromServer();
                    break;
                case "EVENT_INSTALL_PROGRESS":
                    // Install progress keeps the bar at 100 and leaves InstallStatus as it is.
                    InstallProgress = 100;
                    GetAppIconWhileInstallFromServer();
                    break;
                case "EVENT_INSTALL_SUCCESS":
                    AppsLogger.Log(data);
                    // Clears progress and rereads installed data the same way Reset does, then
                    // marks the app Installed.
                    InstallProgress = -1;
                    if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
                    {
                        string packageName = BetaTestDataManager.Instance.GetNativeAppPackageName(AppId);
                        UpdateInstalledFlags(WasWrapper.GetPackageInfo(packageName));
                    }
                    else
                    {
                        UpdateInstalledFlags(WasWrapper.GetAppInfo(AppId));
                    }
                    InstallStatus = AppInstallStatus.Status_Installed;
                    break;
                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_INSTALL_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                case "EVENT_UNINSTALL_SUCCESS":
                    // Failure, cancel and uninstall all rebuild state with Reset, which ends at
                    // Status_None unless the system still reports the app. Any other eventType
                    // falls out of the switch with no change.
                    AppsLogger.Log(data);
                    Reset();
                    break;
            }
        }

        /**
         * @brief Get AppIcon while installing from server.
         *This can be remove if the downloaded data always first download appicon data then apk file.
         */
        private void GetAppIconWhileInstallFromServer()
        {
            AppsLogger.Log("AppId = " + AppId + ",appIconUrl = " + appIconUrl);
            // Fetches only while the icon is still empty. At progress 30 nothing happens; at 55
            // with an empty URL it fetches. An empty result is tried again on the next event, and
            // a non-empty one is never refetched here.
            if (installProgress >= 50 &&  string.IsNullOrEmpty(appIconUrl))
            {
                AppIconUrl = CommonFunctions.GetDownloadAppIconWhileInstallFromServer(AppId);
                AppsLogger.Log("AppIconUrl = " + AppIconUrl);
            }
        }

        /**
         * @brief Updates local model's installed data
         */
        private void UpdateInstalledFlags(JsonData data)
        {
            // In the check below, && binds tighter than ||, so the app_id match is required only
            // for apps that are not built in. Null data always returns with nothing changed.
            AppsLogger.Log(" this.AppId = " + AppId);
            //check data
            if (data == null || BetaTestDataManager.Instance.IsBuiltInApp(AppId) == false && this.AppId != data["app_id"].ToString())
            {
                AppsLogger.Log("wrong appid!");
                return;
            }

            // Copies each field from data in order. IsLock goes through its property and may raise
            // LockStatus.
            app_title = data["app_title"].ToString();
            app_featured = (int)data["app_featured"];
            app_installed_path = data["app_installed_path"].ToString();
            app_size = data["app_size"].ToString();
            app_tizen_id = data["app_tizen_id"].ToString();
            IsLock = (bool)data["is_lock"];
            is_multi_screen2 = (bool)data["is_multi_screen2"];
            is_need_update = (bool)data["is_need_update"];
            is_removable = (bool)data["is_removable"];
            is_hidden = (bool)data["is_hidden"];
            installed_source_type = (int)data["installed_source_type"];

            //appIconUrl has updated while installed and don't have default data,so must set as "" default
            AppsLogger.Log("5");
            // A finished install or refresh clears any reinstall marker.
            IsReinstall = false;

            // Built-in apps take the icon from iconPath; other apps get it from
            // GetDownloadAppThumbnail on the same data.
            if (BetaTestDataManager.Instance.IsBuiltInApp(AppId))
            {
                AppIconUrl = data["iconPath"].ToString();
            }
            else
            {
                AppIconUrl = CommonFunctions.GetDownloadAppThumbnail(data);
            }

            AppsLogger.Log("this.AppId = " + AppId + ", this.AppIconUrl = " + AppIconUrl);

            // An install path containing "/opt/media", for example "/opt/media/USB1/app", marks
            // the app as USB-installed; any other path clears the flag.
            if (app_installed_path.IndexOf("/opt/media") > -1)
            {
                IsUsbInstall = true;
            }
            else
            {
                IsUsbInstall = false;
            }

            AppsLogger.Log("UpdateInstalledFlags end!");
        }
    }
}
