// Stand-in for the platform API `Tizen.TV.Service.SourceList`: the TV's input sources, from the setting
// `memory/tvservice/sources` (a comma list of source names).
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.SourceList
{
    public class SourceItem
    {
        public int connectionState;
        public string detectedName;
        public string editName;
        public int sourceType;
        public string uniqueKey;
    }

    public class USBData
    {
        public string devicePath;
        public int deviceType;
    }

    public static class SourceList
    {
        /// <summary>A USB source's mount folder: the USB storage of `memory/usb/mount_paths` of the same name.</summary>
        public static int GetUsbData(string uniqueKey, out USBData data)
        {
            var path = (Platform.Get("memory/usb/mount_paths") ?? "").Split(',', global::System.StringSplitOptions.RemoveEmptyEntries)
                .FirstOrDefault(p => global::System.IO.Path.GetFileName(p.TrimEnd('/')) == uniqueKey);
            data = new USBData { devicePath = path ?? "", deviceType = 0 };
            return path != null ? 0 : -1;
        }

        public static int GetSourceList(out List<SourceItem> items)
        {
            items = (Platform.Get("memory/tvservice/sources") ?? "").Split(',', global::System.StringSplitOptions.RemoveEmptyEntries)
                .Select((n, i) => new SourceItem { connectionState = 1, detectedName = n, editName = n, sourceType = i, uniqueKey = n }).ToList();
            // each plugged USB storage is a source of its own, of the USB type (53), named by its folder
            if (Platform.Get("memory/usb/connected") == "1")
            {
                items.AddRange((Platform.Get("memory/usb/mount_paths") ?? "").Split(',', global::System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => global::System.IO.Path.GetFileName(p.Trim().TrimEnd('/')))
                    .Select(n => new SourceItem { connectionState = 1, detectedName = n, editName = n, sourceType = 53, uniqueKey = n }));
            }
            return 0;
        }
    }
}
