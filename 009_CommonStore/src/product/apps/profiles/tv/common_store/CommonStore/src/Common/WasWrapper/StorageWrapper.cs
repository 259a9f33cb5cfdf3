/*
 * Reports external USB storage to the store in two ways. GetStorages builds a JSON snapshot of the
 * connected devices when asked. Init registers usbEvent with StorageMgr, so plug and unplug events
 * become EVENT_CONNECT_STORAGE and EVENT_DISCONNECT_STORAGE. Events reach EventMediator through
 * task continuations scheduled on the UI task scheduler, so the triggers run on the UI thread.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Container;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Flux.Util;
using Tizen.TV.Logger;
using Tizen.TV.Multimedia.ContentService;
using System.Threading.Tasks;
using LitJson;
using WASConnect;




namespace Tizen.TV.Service.CommonStore
{
    public class StorageWrapper
    {
        /// <summary>
        /// Holds the delegate given to StorageMgr, so it stays referenced while the callback is
        /// registered.
        /// </summary>
        private static StoragesNotificationCB storageUSBCallback;


        public static void Init()
        {
            AppsLogger.Log($"", AppsLogger.LogLevel.LOG_ERROR);
            AddListener();
            AppsLogger.Log("Finish", AppsLogger.LogLevel.LOG_ERROR);
        }



        /// <summary>
        /// Returns null when no external storage is connected. Otherwise it returns an object with
        /// count and storage_devices, where storage_devices is a string holding a JSON array with
        /// one object per device, not a nested JsonData.
        /// </summary>
        public static JsonData GetStorages()
        {
            AppsLogger.Log(" to get USB list ", AppsLogger.LogLevel.LOG_ERROR);

            StorageList storageList = new StorageList(StorageDeviceType.External);
            AppsLogger.Log("storage list :" + storageList, AppsLogger.LogLevel.LOG_ERROR);

            if (storageList == null)
            {
                AppsLogger.Log(" get storage fail", AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }

            int usbCount = storageList.GetListCount();
            AppsLogger.Log("get USB list count: " + usbCount, AppsLogger.LogLevel.LOG_ERROR);

            if (usbCount == 0)
            {
                AppsLogger.Log("no storage connected", AppsLogger.LogLevel.LOG_ERROR);
                storageList.Dispose();
                return null;
            }

            JsonData param = new JsonData();
            param["count"] = usbCount;
            List<string> dataItemList = new List<string>();

            for (int i = 0; i < usbCount; i++)
            {
                JsonData paramItem = new JsonData();
                StorageItem item = new StorageItem(storageList, i);
                if (item != null)
                {
                    paramItem["storage_id"] = item.Id;
                    paramItem["storage_name"] = item.Name;
                    paramItem["storage_availablesize"] = item.AvailableSize.ToString();
                    paramItem["storage_totalsize"] = item.TotalSize.ToString();
                    paramItem["storage_mountpath"] = item.MountPath;
                    paramItem["storage_serialnumber"] = item.SerialNumber;
                    paramItem["storage_vendor"] = item.Vendor;
                    paramItem["storage_index"] = item.Index;
                    paramItem["storage_address"] = item.Address;
                    paramItem["storage_bus"] = item.Bus;
                    paramItem["storage_class"] = (int)item.Class;
                    AppsLogger.Log("get USB list device info: " + paramItem, AppsLogger.LogLevel.LOG_ERROR);
                    dataItemList.Add(paramItem.ToString());
                    // Each StorageItem is disposed once its values are copied, and the list is
                    // disposed before returning.
                    item.Dispose();
                }
                // Rebuilt after each item, so after the loop it holds all devices; for example,
                // two devices give "[{...},{...}]".
                string usbList = string.Join(",", dataItemList.ToArray());
                usbList = "[" + usbList + "]";
                param["storage_devices"] = usbList;
            }
            AppsLogger.Log("param: " + param, AppsLogger.LogLevel.LOG_ERROR);
            storageList.Dispose();
            return param;
        }


        // USB event
        private static void AddListener()
        {
            storageUSBCallback = new StoragesNotificationCB(usbEvent);
            SetUSBEvent(storageUSBCallback);
        }


        /// <summary>
        /// The StorageItem wraps the handle on the callback's thread. The first task only logs, and
        /// the continuation on the UI scheduler raises the event with null data and then disposes
        /// the item. The event carries no device details, and event types other than Add and Remove
        /// trigger nothing.
        /// </summary>
        private static void usbEvent(IntPtr user_data, StorageEvent eventtype, ref StorageHandle storages)
        {
            StorageItem item = new StorageItem(storages);
            AppsLogger.Log("item : " + item, AppsLogger.LogLevel.LOG_ERROR);
            // move 'EventMediator's Trigger" to dispatcher task 
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("receive usbEvent", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }).ContinueWith(t =>
            {
                AppsLogger.Log("send usbEvent to Main thread.", AppsLogger.LogLevel.LOG_ERROR);
                if (item == null)
                {
                    AppsLogger.Log("item is null!", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                switch (eventtype)
                {
                    case StorageEvent.Remove:
                        AppsLogger.Log("StorageEvent.Remove", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_DISCONNECT_STORAGE", null);
                        break;
                    case StorageEvent.Add:
                        AppsLogger.Log("StorageEvent.Add", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_CONNECT_STORAGE", null);
                        break;
                    default: break;
                }
                item.Dispose();
                AppsLogger.Log("usbEvent end", AppsLogger.LogLevel.LOG_ERROR);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }
        /// <summary>
        /// Registration runs on a background task. A non-None error code is only logged, and the
        /// continuation logs the end on the UI scheduler in either case.
        /// </summary>
        public static void SetUSBEvent(StoragesNotificationCB eventCb)
        {
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("Set USBEvent start ", AppsLogger.LogLevel.LOG_ERROR);
                ErrorCode errorCode = StorageMgr.SetUsbCallBack(eventCb, IntPtr.Zero); ;
                if (errorCode != ErrorCode.None)
                {
                    AppsLogger.E("errorCode error: " + errorCode);
                }
                return;
            }).ContinueWith(t =>
            {
                AppsLogger.E("Set USBEvent end ");
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }
    }
}
