// Stand-in for the platform API `Tizen.TV.Multimedia.ContentService`: USB storage plug and unplug. A USB storage
// is plugged while the setting `memory/usb/connected` is 1; changing it calls the registered callback.
using System;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ErrorCode { None = 0, InvalidParameter = -1 }

    public enum StorageEvent { Add = 0, Remove = 1 }

    public struct StorageHandle
    {
        public IntPtr Handle;
    }

    public delegate void StoragesNotificationCB(IntPtr userData, StorageEvent eventType, ref StorageHandle storages);

    public static class StorageMgr
    {
        public static ErrorCode SetUsbCallBack(StoragesNotificationCB callback, IntPtr userData)
        {
            if (callback == null)
            {
                return ErrorCode.InvalidParameter;
            }
            Platform.Watch("memory/usb/connected", value =>
            {
                var handle = new StorageHandle();
                callback(userData, value == "1" || value == "true" ? StorageEvent.Add : StorageEvent.Remove, ref handle);
            });
            return ErrorCode.None;
        }
    }
}
