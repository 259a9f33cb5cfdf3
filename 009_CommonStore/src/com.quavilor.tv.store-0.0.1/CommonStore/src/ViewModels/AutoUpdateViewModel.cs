/*
 * Builds the list of storage devices that lack room for pending updates and publishes it through a
 * shared static collection for an auto-update popup. GetDeviceNeedMemory asks WasWrapper for each
 * device's required space, GetLowMemoryList compares it with free space on internal memory or on a
 * matching mounted USB storage, and Parse stores the shortfall entries in autoUpdateCollection.
 * CreateDataList then copies that collection for the view, so it only shows fresh data after
 * GetDeviceNeedMemory has run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Tizen.TV.Service.Flux.SAF;
using LitJson;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.TV.Service.CommonStore
{
    public class AutoUpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so every caller reads and overwrites the same popup data.
        /// </summary>
        public static ListItemCollection autoUpdateCollection = new ListItemCollection("AutoUpdatePopupView", "AutoUpdatePopupView");
        /// <summary>
        /// Produces an array of { device_path, need_memory } objects, where need_memory is how far
        /// free space falls short; devices with enough room are left out.
        /// </summary>
        private static void GetLowMemoryList(JsonData jsData)
        {
            // On a null response or a null devicelist the method returns before Parse, so the
            // collection keeps its previous contents.
            if (jsData == null || jsData["devicelist"] ==null)
            {
                return;
            }
            AppsLogger.Log(" jsData = " + jsData.ToString() );
            // The entries are gathered under a "deviceList" key and only that inner array is
            // handed to Parse.
            var deviceDataItem = new JsonData();
            deviceDataItem["deviceList"] = new JsonData();
            deviceDataItem["deviceList"].SetJsonType(JsonType.Array);
            foreach (JsonData data in jsData["devicelist"])
            {
                JsonData obj = new JsonData();
                long needMemory = ConvertFunction.GetSize((string)data["need_memory"], "B");
                AppsLogger.Log("needMemory:" + needMemory.ToString());
                AppsLogger.Log("device_path:"+ data["device_path"]);
                // The value "tv" marks internal memory, which is checked against
                // DeviceInfo.Instance.AvailableMemory.
                if (data["device_path"] !=null && ((string)data["device_path"]).Equals("tv"))
                {
                    AppsLogger.Log("internal memory" );
                    obj["device_path"] = (string)data["device_path"];
                    long availableMemory = DeviceInfo.Instance.AvailableMemory;
                    availableMemory = ConvertFunction.GetSize(availableMemory.ToString(),"B");
                    // For example, needMemory 500 and availableMemory 200 give an entry with
                    // need_memory 300, while availableMemory 600 adds nothing.
                    if (availableMemory < needMemory)
                    {
                        obj["need_memory"] = (needMemory - availableMemory);
                        deviceDataItem["deviceList"].Add(obj);
                    }
                }
                else
                {
                    AppsLogger.Log("USB Case, obj : " + data.ToString() );

                    JsonData jsonObject = null;
                    int usbCount = 0;
                    // Any entry other than "tv" is treated as USB, and the storage list is read
                    // again for each such entry.
                    JsonData storage = StorageWrapper.GetStorages();
                    AppsLogger.Log("storage:"+storage);
                    if (storage != null)
                    {
                        if (storage["storage_devices"] != null)
                        {
                            jsonObject = JsonMapper.ToObject(storage["storage_devices"].ToString());
                        }
                        
                        AppsLogger.Log("jsonObject : " + jsonObject );
                        if (storage["count"] != null)
                        {
                            usbCount = (int)storage["count"];
                        }
                        AppsLogger.Log("usbCount : " + usbCount );
                    }
                    JsonData deviceItem = null;
                    if (jsonObject != null)
                    {
                        for (int i = 0; i < usbCount; i++)
                        {
                            deviceItem = jsonObject[i];

                            AppsLogger.Log("obj['device_path'] : " + data["device_path"] );
                            AppsLogger.Log("deviceItem['storage_mountpath'] : " + deviceItem["storage_mountpath"] );
                            if (data["device_path"] != null)
                            {
                                // A device matches only when device_path equals its
                                // storage_mountpath with a trailing "/".
                                if ((data["device_path"]).ToString() == deviceItem["storage_mountpath"] + "/")
                                {
                                    obj["device_path"] = (data["device_path"]).ToString();
                                    long availableMemory = long.Parse(deviceItem["storage_availablesize"]?.ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                                    // Free space is given a "KB" suffix before GetSize is asked
                                    // for "B", so it is compared in the same unit as needMemory.
                                    availableMemory = ConvertFunction.GetSize(availableMemory.ToString() + "KB", "B");
                                    AppsLogger.Log( "availableMemory : " + availableMemory +",needMemory :" + needMemory );
                                    if (availableMemory < needMemory)
                                    {
                                        obj["need_memory"] = (needMemory - availableMemory);
                                        deviceDataItem["deviceList"].Add(obj);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            var jsonItems = deviceDataItem["deviceList"];
            AppsLogger.Log("jsonItems:" + jsonItems);
            Parse(jsonItems);
        }
        public static void GetDeviceNeedMemory()
        {
            AppsLogger.Log("");
            JsonData jsData = WasWrapper.GetDeviceNeedMemory(1); 
            if (jsData == null)
            {
                return;
            }
            GetLowMemoryList(jsData);
        }
        
        private static void Parse(JsonData jsonItems)
        {
            AppsLogger.Log("items.Count:"+jsonItems.Count.ToString());
            autoUpdateCollection.SetCollection(jsonItems);
        }

         /// <summary>
         /// Returns a fresh list on each call, holding the same item objects that
         /// autoUpdateCollection holds.
         /// </summary>
         public static List<object> CreateDataList()
        {
            List<object> autoUpdateList = new List<object>();
            foreach (ListItemModel item in autoUpdateCollection.GetDataList())
            {
                AppsLogger.Log("createAccDataList, device_path: " + item.MainText );
                autoUpdateList.Add(item);
            }
            return autoUpdateList;
        }
    }
    
}
