/*
 * Keeps a list of USB storage devices for a popup and refreshes it whenever storage is connected
 * or disconnected. Both storage events restart a 300 ms timer, so a burst of events leads to one
 * refresh. On the tick, GetUsbStorages reads the storage JSON and loads its "storage_devices" part
 * into usbCollection, or clears the collection when no JSON comes back. CreateDataList then copies
 * the collection's items into dataList, which is published through DataList. Last, an update event
 * reports whether the list is empty.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A UsbInstallViewModel class.
    /// </summary>
    public class UsbInstallViewModel : ViewModelBase
    {
        public List<object> DataList
        {
            get
            {
                return dataList;
            }
            set
            {
                SetProperty(ref dataList, value, "DataList");
            }
        }

        private ListItemCollection usbCollection = new ListItemCollection("UsbInstallPopupView", "UsbInstallPopupView");
        private List<object> dataList = new List<object>();
        /// <summary>
        /// Constructor of UsbInstallViewModel class.
        /// </summary>
        public UsbInstallViewModel(IBaseView view) : base(view)
        {
            AppsLogger.Log("UsbInstallViewModel", AppsLogger.LogLevel.LOG_ERROR);
            // Both events share one handler, because each of them only schedules a full re-read of
            // the devices.
            EventMediator.On("EVENT_CONNECT_STORAGE", OnStorageEvent);
            EventMediator.On("EVENT_DISCONNECT_STORAGE", OnStorageEvent);
        }

        public void GetUsbStorages()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData jsonObject = StorageWrapper.GetStorages();
            AppsLogger.Log("GetUsbStorages-storage :" + jsonObject, AppsLogger.LogLevel.LOG_ERROR);
            // A null result clears the collection through Parse(null), so after the last device is
            // removed the popup list ends up empty.
            if(jsonObject == null)
            {
                Parse(null);
                return;
            }
            JsonData jsonObject2 = JsonMapper.ToObject(jsonObject["storage_devices"].ToString());
            AppsLogger.Log("storage jsonObject : " + jsonObject2, AppsLogger.LogLevel.LOG_ERROR);
            // A null device list returns without calling Parse, so usbCollection keeps whatever it
            // held before.
            if (jsonObject2 == null)
            {
                return;
            }
            Parse(jsonObject2);
        }

        private void Parse(JsonData jsonObject)
        {
            AppsLogger.Log("Parse jsonObject == " + jsonObject, AppsLogger.LogLevel.LOG_ERROR);
            if (jsonObject == null)
            {
                usbCollection.Clear();
                return;
            }
            usbCollection.SetCollection(jsonObject);
        }

        public List<object> CreateDataList()
        {
            AppsLogger.Log("CreateDataList", AppsLogger.LogLevel.LOG_ERROR);
            // The same list object is cleared and refilled on every call, so any holder of an
            // earlier DataList reference sees the new contents.
            dataList.Clear();
            AppsLogger.Log("dataList count : " + dataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            foreach (ListItemModel item in usbCollection.GetDataList())
            {
                dataList.Add(item);
            }
            AppsLogger.Log("dataList.Count : " + dataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            return dataList;
        }

        private Tizen.NUI.Timer getUsbDeviceListTimer;
        private void OnStorageEvent(Object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Disposing a pending timer before making a new one debounces events. For example, a
            // connect at 0 ms and a disconnect at 200 ms give a single refresh at about 500 ms.
            if (getUsbDeviceListTimer != null)
            {
                AppsLogger.Log(" remove getUsbDeviceListTimer ", AppsLogger.LogLevel.LOG_ERROR);
                getUsbDeviceListTimer.Stop();
                getUsbDeviceListTimer.Dispose();
                getUsbDeviceListTimer = null;
            }
            if (getUsbDeviceListTimer == null)
            {
                AppsLogger.Log(" add getUsbDeviceListTimer ", AppsLogger.LogLevel.LOG_ERROR);
                getUsbDeviceListTimer = new Tizen.NUI.Timer(300);
                getUsbDeviceListTimer.Tick += GetUsbDeviceListTimerTick;
                getUsbDeviceListTimer.Start();
            }
        }

        private bool GetUsbDeviceListTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            AppsLogger.Log("GetAllUsbDeviceListTimerTick time out", AppsLogger.LogLevel.LOG_ERROR);
            GetUsbStorages();
            DataList = CreateDataList();
            AppsLogger.Log("OnStorageEvent : " + DataList, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("DataList : " + DataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            if (DataList.Count == 0)
            {
                // The event argument is true when no devices were found and false when at least
                // one was found.
                EventMediator.Trigger("EVENT_UPDATE_USB_INSTALL_POPUP_LIST", true);
            }
            else
            {
                EventMediator.Trigger("EVENT_UPDATE_USB_INSTALL_POPUP_LIST", false);
            }
            // Returning false from a NUI Tick handler stops the timer, so each debounced burst
            // causes at most one refresh.
            return false;
        }
    }
}
