/*
 * Tracks the mount path and name of each external USB storage device in one shared instance. Init
 * clears the list, fills it from a storage query and then registers a callback that updates the
 * list. On a mount the callback adds an entry; on an unmount it removes entries with that path and
 * then raises OnUsbRemove. CSFCollection.FilterValidData reads USBList to decide which results to
 * keep.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;
using static Tizen.TV.Multimedia.ContentService.StorageMgr;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFStorage
    {
        /// <summary>
        /// Returns the live list, not a copy, so callers also see changes made by the USB callback.
        /// </summary>
        public List<USBData> USBList
        {
            get
            {
                return usbList;
            }
        }

        private List<USBData> usbList = new List<USBData>();

        public class USBData
        {
            public string MountPath;
            public string Name;
        }

        public delegate void OnUsbRemoveDelegate();

        public OnUsbRemoveDelegate OnUsbRemove;

        public static CSFStorage Instance = new CSFStorage();

        private CSFStorage() { }

        public void Init()
        {
            // Clearing first stops a repeated Init from adding the same devices a second time.
            usbList.Clear();
            InitUSBList();
            AddUSBListener();
        }

        public void InitUSBList()
        {
            SearchLogger.Log("Get USB list");
            StorageList list = new StorageList(StorageDeviceType.ExternalUsb);
            int count = list.GetListCount();
            SearchLogger.Log("Get USB list count: " + count.ToString());
            for (int i = 0; i < count; i++)
            {
                USBData usbdata = new USBData();
                StorageItem item = new StorageItem(list, i);
                usbdata.MountPath = item.MountPath;
                usbdata.Name = item.Name;
                usbList.Add(usbdata);
                // Each StorageItem is disposed once its fields are copied, and the list is
                // disposed after the loop.
                item.Dispose();
            }
            list.Dispose();
        }

        private void AddUSBListener()
        {
            StorageMgr.SetUsbCallBack(new StoragesNotificationCB(UsbCallback), IntPtr.Zero);
        }

        /// <summary>
        /// Only Mounted and Unmounted events change the list; any other event type is only logged.
        /// </summary>
        private void UsbCallback(IntPtr userData, StorageEvent eventType, ref StorageHandle storages)
        {
            SearchLogger.Log("eventType = " + eventType.ToString());
            StorageItem item = new StorageItem(storages);
            if (item == null)
            {
                SearchLogger.E("item is null!");
                return;
            }
            SearchLogger.Log("MountPath = " + item.MountPath + ", Name = " + item.Name);
            if (eventType == StorageEvent.Unmounted)
            {
                string path = item.MountPath;
                for (int i = 0; i < usbList.Count; i++)
                {
                    if (usbList[i].MountPath == path)
                    {
                        usbList.RemoveAt(i);
                        // Stepping back after RemoveAt makes the loop check the element that moved
                        // into this index, so every entry with the path is removed.
                        i--;
                    }
                }

                // Raised after the removal, so a handler reads the updated list; it fires even
                // when no entry matched.
                OnUsbRemove?.Invoke();
            }
            else if (eventType == StorageEvent.Mounted)
            {
                USBData usbdata = new USBData();
                usbdata.MountPath = item.MountPath;
                usbdata.Name = item.Name;
                // A mount adds an entry without checking whether the path is already listed.
                usbList.Add(usbdata);
            }

            SearchLogger.Log("All USB list count : " + usbList.Count.ToString());
            foreach (var it in usbList)
            {
                SearchLogger.Log("MountPath = " + it.MountPath + ", Name = " + it.Name);
            }
            item.Dispose();
            SearchLogger.E("end");
        }
    }
}
