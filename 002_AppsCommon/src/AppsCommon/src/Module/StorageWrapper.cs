/*
 * Registers a USB storage callback with StorageMgr and turns each add or remove notification into
 * a flag on InstallManager. No notification is handled until Init is called.
 */
using System;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
    public class StorageWrapper
    {
        private static StorageWrapper instance = new StorageWrapper();
        /// <summary>
        /// Static so the delegate handed to StorageMgr stays referenced after AddListener returns.
        /// Each Init call replaces it with a new one.
        /// </summary>
        private static StoragesNotificationCB storageUSBCallback;

        public static StorageWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        public void Init(){
            AppsCommonLogger.Debug("");
            AddListener();
            AppsCommonLogger.Debug("Init end");
        }

        private void AddListener(){
            AppsCommonLogger.Debug("");
            storageUSBCallback = new StoragesNotificationCB(usbEvent);
            this.SetUSBEvent(storageUSBCallback);
        }

        /// <summary>
        /// Add and Remove both only set bUSBChanged, so consumers learn that something changed but
        /// not which device or in which direction. Other event types are ignored, and exceptions
        /// are logged, not rethrown.
        /// </summary>
        private void usbEvent(global::System.IntPtr user_data, StorageEvent eventtype, ref StorageHandle storages)
        {
            try
            {
                switch (eventtype)
                {
                    case StorageEvent.Remove:
                        AppsCommonLogger.Debug("StorageEvent.Remove");
                        InstallManager.Instance.bUSBChanged = true;
                        break;
                    case StorageEvent.Add:
                        AppsCommonLogger.Debug("StorageEvent.Add");
                        InstallManager.Instance.bUSBChanged = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e){
                AppsCommonLogger.Debug("Exception = " + e.Message); //@LINT:IGNORE
            }
        }

        public void SetUSBEvent(StoragesNotificationCB eventCb)
        {
            try
            {
                // From the main thread the registration is queued to a worker, so the surrounding
                // try only covers the hand-off. A non-None error code is logged, not returned.
                // IntPtr.Zero is passed as user data.
                ATThreadManager.GetInstance().SendTaskToWorkerThread(delegate {
                    AppsCommonLogger.Debug("Set USBEvent start ");
                    ErrorCode errorCode = StorageMgr.SetUsbCallBack(eventCb, IntPtr.Zero);
                    if (errorCode != ErrorCode.None) {
                        AppsCommonLogger.Debug("errorCode error: " + errorCode);
                    }

                    AppsCommonLogger.Debug("Set USBEvent end ");
                    return null;
                });
            }
            catch (Exception e){
                AppsCommonLogger.Debug("Exception = " + e.Message); //@LINT:IGNORE
            }
        }
    }
}
