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

    public static class SourceList
    {
        public static int GetSourceList(out List<SourceItem> items)
        {
            items = (Platform.Get("memory/tvservice/sources") ?? "").Split(',', global::System.StringSplitOptions.RemoveEmptyEntries)
                .Select((n, i) => new SourceItem { connectionState = 1, detectedName = n, editName = n, sourceType = i, uniqueKey = n }).ToList();
            return 0;
        }
    }
}
