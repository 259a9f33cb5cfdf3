/*
 * Decides how an app install request proceeds: a sign-in prompt, a direct install to internal
 * memory, a USB install popup, or a not-enough-space message box. InstallApp tests these
 * conditions in a fixed order and returns true only when it started the internal install. After
 * any outcome, if available memory is at or below a threshold, it asks internal storage to remove
 * unnecessary files and refreshes the memory info. The private singleton is used only to build
 * popup parameters through InitParam.
 */
using System.Runtime.CompilerServices;
using System;
using Tizen.Security;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.CommonStore
{
    public class InstallMgr
    {
        /// <summary>
        ///     If TestMemoryNotEnough parameter set to true,
        ///     when install an app, the message box for memory not enough should appear
        /// </summary>
        public static bool TestMemoryNotEnough { get; set; }

        private static InstallMgr instance = new InstallMgr();
        public InstallMgr Instance { get {return instance;} }

        private InstallMgr()
        {
        }

        /// <summary>
        /// Packs the popup fields into one JsonData object, storing the message box type as its
        /// integer value.
        /// </summary>
        private LitJson.JsonData InitParam(CommonDefines.MsgBoxType type, string appID, string appTitle, string appSize, Boolean bUsbInstall, string iconUrl = "")
        {
            LitJson.JsonData data = new LitJson.JsonData()
            {
                ["msgBoxType"] = (int)type,
                ["appID"] = appID,
                ["icon"] = iconUrl,
                ["appTitle"] = appTitle,
                ["size"] = appSize,
                ["bUsbInstall"] = bUsbInstall
            };
            return data;
        }

        public static bool InstallApp(string appID, string appTitle, string appSize, Boolean bUsbInstall, string iconUrl = "", FluxViewEx lastWgt = null)
        {
            AppsLogger.Log("appID = " + appID + ",lastWgt = " + lastWgt);
            // Stays false on every path except the direct internal install; the sign-in, USB and
            // message-box paths all return false.
            bool isInstalling = false;
            // 1cond - sign-in check
            if (!CommonStatusFunction.SkipCheckSSO() && SSOWrapper.GetSSOLoginState() == 0)
            {
                AppsLogger.Log("need signin.");

                LitJson.JsonData param = new LitJson.JsonData();
                param = instance.InitParam(CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso, appID, appTitle, appSize, bUsbInstall, iconUrl);
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox,
                    null, param);
            }
            // 2cond - internal memory is enough.
            else if (!TestMemoryNotEnough && IsInternalMemoryEnough(appSize))
            {
                AppsLogger.Log("internal memory is enough.");

                InstallWrapper.InstallApp(appID,
                    string.Empty, // input type - HDMI, USB..
                    false, // silent install
                    false, // from Game Launcher
                    appTitle,
                    iconUrl);
                isInstalling = true;
            }
            // 3cond - internal memory is not enough, and usb is not ready.
            else if (!bUsbInstall)
            {
                AppsLogger.Log("internal memory is not enough.");

                LitJson.JsonData param = new LitJson.JsonData();
                param = instance.InitParam(CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal, appID, appTitle, appSize, bUsbInstall, iconUrl);
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox,
                    lastWgt != null ? lastWgt : null, param);
            }
            // 4cond - usb is ready, and usb storage device(card) is enough.
            else if (IsStorageMemoryEnough(appSize))
            {
                AppsLogger.Log("external memory is enough.");

                // The USB path only raises an event for a popup; no install starts here.
                EventMediator.Trigger("EVENT_SHOW_USB_INSTALL_POPUP", null);
            }
            // 5cond - not enough memory in any case(usb, internal memory).
            else
            {
                AppsLogger.Log("external memory is not enough.");

                LitJson.JsonData param = new LitJson.JsonData();
                param = instance.InitParam(CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload, appID, appTitle, appSize, bUsbInstall, iconUrl);
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox,
                    lastWgt != null ? lastWgt : null, param);
            }

            AppsLogger.Log("DeviceInfo.Instance.AvailableMemory = " + DeviceInfo.Instance.AvailableMemory);

            // The threshold is scaled by 1024 * 1024 in long arithmetic to avoid int overflow; for
            // example, a threshold of 500 gives 524,288,000. This cleanup check runs after every
            // branch, including the sign-in prompt.
            if (DeviceInfo.Instance.AvailableMemory <= (DeviceInfo.Instance.MovieRemoveThreshold * 1024L * 1024L))
            {
                AppsLogger.Log("Memory reach threshold, Should remove files");

                try
                {
                    // Failures are logged, and the memory info is still refreshed afterwards.
                    int removedSize = InternalStorage.InternalStorageCleanupUnnecessaryFiles();
                    AppsLogger.Log("kBytes: " + removedSize);
                }
                catch (global::System.Exception e)
                {
                    AppsLogger.Log("exception e = " + e.Message);
                }

                DeviceInfo.Instance.UpdateMemoryInfo();
            }

            return isInstalling;
        }

        /// <summary>
        /// Passes the current available memory as a string with empty unit arguments for both
        /// sides.
        /// </summary>
        private static bool IsInternalMemoryEnough(string appSize)
        {
            AppsLogger.Log("appSize: " + appSize);
            return ConvertFunction.CompareSize(
                DeviceInfo.Instance.AvailableMemory.ToString(), appSize, "", "");
        }

        /// <summary>
        /// Returns false when the storage query gives null or a device count of 0. Otherwise it
        /// returns true at the first device whose available size, given with "KB" as its unit,
        /// passes CompareSize against appSize.
        /// </summary>
        private static bool IsStorageMemoryEnough(string appSize)
        {
            AppsLogger.Log("appSize: " + appSize);
            var mediaStorage = StorageWrapper.GetStorages();
            AppsLogger.Log("storage :" + mediaStorage);
            if (mediaStorage == null)
            {
                AppsLogger.Log("get storage fail");
                return false;
            }
            var mediaCount = (int)mediaStorage["count"];
            AppsLogger.Log("count :" + mediaCount);
            if (mediaCount == 0)
            {
                AppsLogger.Log("no device");
                return false;
            }
            if (mediaStorage != null)
            {
                var storageList = JsonMapper.ToObject(mediaStorage["storage_devices"].ToString());
                AppsLogger.Log("storageList :" + storageList);
                // If the parsed list is null, storageList?.Count is null, the comparison is false,
                // the loop never runs and the method returns false.
                for (var i = 0; i < storageList?.Count; i++)
                {
                    if (ConvertFunction.CompareSize
                    (storageList[i]["storage_availablesize"].ToString(),
                    appSize, "KB", ""))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
