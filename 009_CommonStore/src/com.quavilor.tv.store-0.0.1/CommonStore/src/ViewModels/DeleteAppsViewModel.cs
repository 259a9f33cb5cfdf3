/*
 * Backs a delete-apps popup by listing storage devices and the apps on the chosen one.
 * CreateDeviceList puts internal memory at index 0, with its path in SubText, and appends one
 * entry per mounted USB storage. FetchData takes an index into that list, fetches apps from the
 * entry's path into deleteAppsCollection, rebuilds DataList and raises
 * EVENT_DELETEPOPUP_LIST_DATA_CHANGED, so CreateDeviceList has to run before FetchData.
 * GetLowMemoryList separately reports, as a JSON array, which devices have less free space than
 * pending installs need.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using Tizen.NUI;


namespace Tizen.TV.Service.CommonStore
{
    internal class DeleteAppsViewModel : ViewModelBase
    {
        /// <summary>
        /// CreateDataList and CreateDeviceList clear and refill these same list instances, so a
        /// list a caller received earlier changes with them.
        /// </summary>
        private List<object> dataList = new List<object>();
        private List<object> deviceList = new List<object>();
        public List<object> DataList
        { 
            get { 
                    return dataList;
                }
            
            set { SetProperty(ref dataList, value); }
        }
        public List<object> DeviceList
        { 
            get { 
                    return deviceList;
                 } 
        } 
            
        private ListItemCollection deleteAppsCollection = new ListItemCollection(null, null);

        /// <summary>
        /// Starts at 0, the internal-memory slot. FetchData(0) right after construction returns
        /// without fetching, which is why FetchAppData loads the internal path directly.
        /// </summary>
        private int deviceIndex;
        public int DeviceIndex
        {
            get { return deviceIndex; }
            set { deviceIndex = value; }
        }

        /// <summary>
        /// storage holds the most recent StorageWrapper.GetStorages result and is overwritten both
        /// by CreateDeviceList and by the timer tick.
        /// </summary>
        private Timer getUsbDeviceListTimer = null;
        private JsonData storage = null;
        public DeleteAppsViewModel(IBaseView view) : base(view)
        {
            AppsLogger.Log("");
            this.deviceIndex = 0;
        }

        /// <summary>
        /// Loads apps from internal memory, the same path as device entry 0, without touching
        /// deviceIndex.
        /// </summary>
        public void FetchAppData()
        {
            this.deleteAppsCollection.Fetch("/opt/usr/home");
        }

        public List<object> CreateDataList()
        {
            AppsLogger.Log("");
            this.dataList.Clear();
            foreach (ListItemModel item in this.deleteAppsCollection.GetDataList())
            {
                dataList.Add(item);
            }
            return dataList;
        }
        public List<object> CreateDeviceList()
        {
            AppsLogger.Log("");
            this.deviceList.Clear();
            
            ListItemModel deviceModel = new ListItemModel();
            deviceModel.MainText = StoreResources.GetText("BDP_SID_POPUP_DEPTH2_INTERNAL_FLASH_MEMORY_TEXT");
            deviceModel.SubText = "/opt/usr/home";
            deviceModel.SubText2 = DeviceInfo.Instance.AvailableMemory.ToString();
            this.deviceList.Add(deviceModel);

            // Any timer left from an earlier call is stopped and disposed, so at most one is
            // pending.
            if (getUsbDeviceListTimer != null)
            {
                AppsLogger.Log(" remove getUsbDeviceListTimer ");
                getUsbDeviceListTimer.Stop();
                getUsbDeviceListTimer.Dispose();
                getUsbDeviceListTimer = null;
           }
            
            if (getUsbDeviceListTimer == null)
            {
                AppsLogger.Log(" add getUsbDeviceListTimer ");
                // Fires once about 300 ms later, because the tick handler returns false.
                getUsbDeviceListTimer = new Timer(300);
                getUsbDeviceListTimer.Tick += GetUsbDeviceListTimerTick;
                getUsbDeviceListTimer.Start();
            }      
                
            // The USB entries come from the storage read made here. The tick refreshes only the
            // storage field and does not rebuild deviceList.
            storage = StorageWrapper.GetStorages();
            if (storage != null)
            {
                var parsedUsbJson = JsonMapper.ToObject(storage["storage_devices"].ToString());
                for (int i = 0; i < parsedUsbJson?.Count; i++)
                {
                    ListItemModel usbModel = new ListItemModel();
                    usbModel.MainText = (parsedUsbJson[i]["storage_name"]).ToString();
                    usbModel.SubText = (parsedUsbJson[i]["storage_mountpath"]).ToString();
                    // USB free space is converted from KB with ConvertSize, while the internal
                    // entry uses the raw AvailableMemory value.
                    usbModel.SubText2 = ConvertFunction.ConvertSize((parsedUsbJson[i]["storage_availablesize"]).ToString(), "KB", "B", false, false);
                    deviceList.Add(usbModel);
                }
            }

            return deviceList;
        }
        bool GetUsbDeviceListTimerTick(object source, Timer.TickEventArgs e)
        {
            AppsLogger.Log("GetAllUsbDeviceListTimerTick time out");
            storage = StorageWrapper.GetStorages();
            return false;
        }

        public List<object> UpdateDeviceList()
        {
            return this.CreateDeviceList();
        }

        public void FetchData(int index)
        {
            AppsLogger.Log("");
            AppsLogger.Log("index = " + index);
            // Picking the already selected device does nothing, so repeated selection causes no
            // refetch or event.
            if (this.deviceIndex == index)
            {
                AppsLogger.Log("same index, do not need to fetch data again");
                return;
            }
            this.deviceIndex = index;
            // A cast into deviceList, so index has to be within the list built by
            // CreateDeviceList.
            string path = ((ListItemModel)deviceList[index]).SubText;
            AppsLogger.Log("path = " + path);      
            this.deleteAppsCollection.Fetch(path);
            this.DataList = this.CreateDataList();
            this.CheckData();
        }

        /// <summary>
        /// Raises the change event whenever dataList is non-null, even if the new list is empty.
        /// </summary>
        void CheckData()
        {
            AppsLogger.Log("");
            if (this.dataList != null)
            {
                EventMediator.Trigger("EVENT_DELETEPOPUP_LIST_DATA_CHANGED", null);
            }
        }
        /// <summary>
        /// Works like AutoUpdateViewModel's version but returns the entries as a top-level array
        /// and reports internal memory as "/opt/usr/home" instead of "tv". It returns null when
        /// WasWrapper gives no data.
        /// </summary>
        public JsonData GetLowMemoryList()
        {
            AppsLogger.Log("");
            JsonData jsData = WasWrapper.GetDeviceNeedMemory(1); 
            if (jsData == null)
            {
                AppsLogger.Log("jsData ==null");
                return null;
            }

            AppsLogger.Log("!!!! :"+jsData);
            
            JsonData deviceDataItem = new JsonData();
            deviceDataItem.SetJsonType(JsonType.Array);
            foreach (JsonData data in jsData["devicelist"])
            {
                JsonData obj = new JsonData();
                long needMemory = ConvertFunction.GetSize((string)data["need_memory"], "B");
                AppsLogger.Log("needMemory:" + needMemory.ToString());
                AppsLogger.Log("device_path:"+ data["device_path"]);
                if (data["device_path"] !=null && ((string)data["device_path"]).Equals("tv"))
                {
                    obj["device_path"] = "/opt/usr/home";
                    long availableMemory = DeviceInfo.Instance.AvailableMemory;
                    availableMemory = ConvertFunction.GetSize(availableMemory.ToString(),"B");
                    if (availableMemory < needMemory)
                    {
                        obj["need_memory"] = (needMemory - availableMemory);
                        deviceDataItem.Add(obj);
                    }
                }
                else
                {
                    JsonData jsonObject = null;
                    int usbCount = 0;
                    // This local storage hides the field, so the field keeps its value.
                    JsonData storage = StorageWrapper.GetStorages();
                    if (storage != null)
                    {
                        if (storage["storage_devices"] != null)
                        {
                            jsonObject = JsonMapper.ToObject(storage["storage_devices"].ToString());
                        }
                    
                        if (storage["count"] != null)
                        {
                            usbCount = (int)storage["count"];
                        }
                        AppsLogger.Log("usbCount : " + usbCount );
                    }
                    JsonData usbItem = null;
                    if (jsonObject != null)
                    {
                        for (int i = 0; i < usbCount; i++)
                        {
                            usbItem = jsonObject[i];

                            AppsLogger.Log("obj['device_path'] : " + data["device_path"] );
                            AppsLogger.Log("usbItem['storage_mountpath'] : " + usbItem["storage_mountpath"] );
                            if (data["device_path"] != null)
                            {
                                // A USB entry matches only when device_path equals its mount path
                                // plus "/"; with a null mount path the right side is just "/".
                                if ((data["device_path"]).ToString() == (usbItem["storage_mountpath"])?.ToString() + "/")
                                {
                                    obj["device_path"] = (data["device_path"]).ToString();
                                    long availableMemory = long.Parse(usbItem["storage_availablesize"]?.ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                                    availableMemory = ConvertFunction.GetSize(availableMemory.ToString() + "KB", "B");
                                    AppsLogger.Log( "availableMemory : " + availableMemory +",needMemory :" + needMemory );
                                    // For example, needMemory 1000 and availableMemory 400 add
                                    // need_memory 600 for this path.
                                    if (availableMemory < needMemory)
                                    {
                                        obj["need_memory"] = (needMemory - availableMemory);
                                        deviceDataItem.Add(obj);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            AppsLogger.Log("deviceList:" + deviceDataItem);
            return deviceDataItem;
        }
    }
}
