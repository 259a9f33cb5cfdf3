// Stand-in for the platform API `Tizen.TV.Multimedia.ContentService`: USB storages and their content. A USB
// storage is a folder of this machine named in the setting `memory/usb/mount_paths` (a comma list); a keyword
// scan lists the files under it whose names contain the keyword, typed by their extension. A USB storage is
// plugged while the setting `memory/usb/connected` is 1; changing it calls the registered callback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tizen.TV.Multimedia.ContentService
{
    /// <summary>Media types (each spelling the callers use).</summary>
    public enum ItemMediaType
    {
        Other = 0, Folder = 1, Image = 2, Video = 3, Audio = 4, Text = 5, Voice = 6, Image360VR = 7, Video360VR = 8,
        Photo = Image, Music = Audio,
        CSF_ITEM_MEDIA_TYPE_IMAGE = Image, CSF_ITEM_MEDIA_TYPE_VIDEO = Video, CSF_ITEM_MEDIA_TYPE_AUDIO = Audio,
        CSF_ITEM_MEDIA_TYPE_VOICE = Voice, CSF_ITEM_MEDIA_TYPE_IMAGE_360VR = Image360VR, CSF_ITEM_MEDIA_TYPE_VIDEO_360VR = Video360VR,
        CSF_MAX_ITEM = 9,
    }

    public enum CONTENT_MEDIA_FORMAT { CSF_CONTENT_MEDIA_UNKNOWN = 0, CSF_CONTENT_MEDIA_JPEG, CSF_CONTENT_MEDIA_JPEG_360VR, CSF_CONTENT_MEDIA_MPEG, CSF_CONTENT_MEDIA_MPEG_360VR, CSF_CONTENT_MEDIA_MP3, CSF_CONTENT_MEDIA_WAV }
    public enum EventType { CSF_EVENT_TYPE_DISCOVER_CONTENT = 0, CSF_EVENT_TYPE_EXTRACT_COMPLETE }
    public enum ErrorCode { CSF_ERROR_NONE = 0, CSF_ERROR_FAIL = -1, None = CSF_ERROR_NONE, InvalidParameter = CSF_ERROR_FAIL }
    public enum StorageEvent { Mounted = 0, Unmounted, Add = Mounted, Remove = Unmounted }
    public enum StorageDeviceType { ExternalUsb = 0, External = ExternalUsb }
    public enum PageOrder { CSF_PAGE_ORDER_SORT = 0 }
    public enum Orientation { ORIENTATION_EXIF_ALIGN = 0 }
    public enum ExtendDevType { EXTEND_DEVICE_TYPE_STORAGE = 0 }
    public enum ThumbnailResultType { CSF_THUMB_RESULT_TYPE_SUCCESS = 0, CSF_THUMB_RESULT_TYPE_ERROR_COMMON = -1 }

    public struct AgentHandle
    {
        public IntPtr Handle;
    }

    public struct StorageHandle
    {
        public IntPtr Handle;
        internal int Index;
    }

    public delegate bool ContentCallback(IntPtr userData, AgentHandle agent, EventType eventType, int handle, string data);
    public delegate void StoragesNotificationCB(IntPtr userData, StorageEvent eventType, ref StorageHandle storages);
    public delegate bool ThumbnailCallback(ThumbnailResult result);

    public class GeneralParam
    {
        public string SourceName { get; set; }
        public string ScanPath { get; set; }
        public string SortCategory { get; set; }
        public string KeyWord { get; set; }
    }

    public class PageParam
    {
        public int Mask { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public bool NeedPadding { get; set; }
        public int GroupIndex { get; set; }
        public PageOrder Order { get; set; }
    }

    internal static class Usb
    {
        internal static List<string> Paths() => (Platform.Get("memory/usb/mount_paths") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToList();

        internal static ItemMediaType TypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": case ".png": case ".bmp": return ItemMediaType.Image;
                case ".mp4": case ".mkv": case ".avi": case ".ts": return ItemMediaType.Video;
                case ".mp3": case ".wav": case ".flac": case ".aac": return ItemMediaType.Audio;
                default: return ItemMediaType.Other;
            }
        }

        /// <summary>The number MEDIA_TYPE gives, read as a CONTENT_MEDIA_FORMAT and switched on by players: 2 photo, 3 video, 5 music.</summary>
        internal static int MediaTypeOf(string file)
        {
            switch (TypeOf(file))
            {
                case ItemMediaType.Image: return (int)CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_JPEG_360VR;
                case ItemMediaType.Video: return (int)CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_MPEG;
                case ItemMediaType.Audio: return (int)CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_MP3;
                default: return 0;
            }
        }
    }

    /// <summary>Scans a storage folder for files whose names contain the keyword.</summary>
    public class ContentAgent
    {
        private List<string> found = new List<string>();
        private int index;

        public int ItemCount => found.Count;

        public ErrorCode RequestList(GeneralParam param, ContentCallback callback, IntPtr userData)
        {
            if (param?.ScanPath == null || !Directory.Exists(param.ScanPath))
            {
                return ErrorCode.CSF_ERROR_FAIL;
            }
            string keyword = param.KeyWord ?? "";
            found = Directory.EnumerateFiles(param.ScanPath, "*", SearchOption.AllDirectories)
                .Where(f => Usb.TypeOf(f) != ItemMediaType.Other && Path.GetFileNameWithoutExtension(f).IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(f => f, StringComparer.Ordinal).ToList();
            // Each storage's scan reports its content; the extraction is complete after the last storage's.
            bool last = param.ScanPath == Usb.Paths().LastOrDefault();
            Platform.Post(() =>
            {
                callback(userData, new AgentHandle(), EventType.CSF_EVENT_TYPE_DISCOVER_CONTENT, 0, "");
                if (last)
                {
                    callback(userData, new AgentHandle(), EventType.CSF_EVENT_TYPE_EXTRACT_COMPLETE, 0, "");
                }
            });
            return ErrorCode.CSF_ERROR_NONE;
        }

        public void SetPageStyle(PageParam param) { }
        public void Disconnect() { }
        public void MoveToIndex(int i) => index = i;

        private string Current => index >= 0 && index < found.Count ? found[index] : null;

        public void GetItemValue(string key, ref int value)
        {
            if (Current == null) return;
            value = key == "MEDIA_TYPE" ? Usb.MediaTypeOf(Current) : 0;
        }

        public void GetItemValue(string key, ref string value)
        {
            if (Current == null) return;
            switch (key)
            {
                case "TITLE": value = Path.GetFileNameWithoutExtension(Current); break;
                case "FILE_PATH": value = Current; break;
                case "ID_CSF": value = index.ToString(); break;
                case "FORMAT": value = Path.GetExtension(Current).TrimStart('.').ToUpperInvariant(); break;
                default: value = ""; break;
            }
        }

        public void GetItemValue(string key, ref ulong value)
        {
            if (Current == null) return;
            var info = new FileInfo(Current);
            value = key == "SIZE" ? (ulong)info.Length : key == "MODIFIED_TIME" ? (ulong)new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeSeconds() : 0;
        }
    }

    public class StorageList : IDisposable
    {
        internal readonly List<string> Paths;
        public StorageList(StorageDeviceType type) { Paths = Platform.GetBool("memory/usb/connected") ? Usb.Paths() : new List<string>(); }
        public int Count => Paths.Count;
        public int GetListCount() => Count;
        public void Dispose() { }
    }

    public class StorageItem : IDisposable
    {
        public StorageItem(StorageList list, int index) { MountPath = list.Paths[index]; }
        public StorageItem(StorageHandle handle) { var p = Usb.Paths(); MountPath = handle.Index < p.Count ? p[handle.Index] : ""; }
        public string MountPath { get; }
        public string Name => Path.GetFileName(MountPath.TrimEnd('/'));
        public string devicePath => MountPath;
        public void Dispose() { }
        public string Id => Name;
        public int Index => Usb.Paths().IndexOf(MountPath);
        public string SerialNumber => Name;
        public string Vendor => "USB";
        public string Address => MountPath;
        public string Bus => "usb";
        public StorageDeviceType Class => StorageDeviceType.ExternalUsb;
        /// <summary>Sizes in KB from `memory/usb/free_kb` and `memory/usb/total_kb`.</summary>
        public long AvailableSize => Platform.GetInt("memory/usb/free_kb", 0);
        public long TotalSize => Platform.GetInt("memory/usb/total_kb", 0);
    }

    public static class StorageMgr
    {
        public static ErrorCode SetUsbCallBack(StoragesNotificationCB callback, IntPtr userData)
        {
            if (callback == null)
            {
                return ErrorCode.InvalidParameter;
            }
            // Plugging or unplugging reports each storage of `memory/usb/mount_paths` (one storage when none is named).
            Platform.Watch("memory/usb/connected", value =>
            {
                for (int i = 0; i < Math.Max(1, Usb.Paths().Count); i++)
                {
                    var handle = new StorageHandle { Index = i };
                    callback(userData, value == "1" || value == "true" ? StorageEvent.Add : StorageEvent.Remove, ref handle);
                }
            });
            return ErrorCode.None;
        }
    }

    public class ThumbnailResult
    {
        public ThumbnailResultType Thumb_error_code { get; set; }
        public int UserData { get; set; }
        public List<string> Save_path { get; set; }
        public string Origin_path { get; set; }
    }

    /// <summary>Thumbnails: the stand-in's thumbnail of a picture is the picture itself.</summary>
    public static class ThumbnailAdapter
    {
        public static int Init() => 0;
        public static void RequestCancelAll() { }

        public static ErrorCode RequestAsyncCheckJpeg(string path, ItemMediaType type, Orientation orientation, ExtendDevType devType, int width, int height,
            int count, bool a, bool b, List<string> savePaths, ThumbnailCallback callback, int userData)
        {
            Platform.Post(() => callback(new ThumbnailResult { Thumb_error_code = ThumbnailResultType.CSF_THUMB_RESULT_TYPE_SUCCESS, UserData = userData, Save_path = new List<string> { path }, Origin_path = path }));
            return ErrorCode.CSF_ERROR_NONE;
        }
    }
}
