// Stand-in for the platform API `Tizen.TV.System.Mbr` (the remote that controls a set-top box): the channel
// sent to the box is kept as the setting `memory/mbr/channel` ("major-minor") with its source.
namespace Tizen.TV.System.Mbr
{
    public static class Mbr
    {
        public static int SendChannelNumberWithSourceType(int major, int minor, int source)
        {
            Platform.Set("memory/mbr/source", source);
            Platform.Set("memory/mbr/channel", major + "-" + minor);
            return 0;
        }

        public delegate void EventCallback(global::System.IntPtr userData, string eventData);

        private static readonly global::System.Collections.Generic.Dictionary<EventCallback, global::System.Action<string>> events = new global::System.Collections.Generic.Dictionary<EventCallback, global::System.Action<string>>();

        /// <summary>An event from the box is the setting `memory/mbr/event` (its JSON text).</summary>
        public static int RegisterEventCallback(EventCallback callback, global::System.IntPtr userData, ReceiveType type)
        {
            global::System.Action<string> w = v => callback(userData, v);
            events[callback] = w;
            Platform.Watch("memory/mbr/event", w);
            return 0;
        }

        public static int UnregisterEventCallback(EventCallback callback, global::System.IntPtr userData)
        {
            if (events.Remove(callback, out var w))
            {
                Platform.Unwatch("memory/mbr/event", w);
            }
            return 0;
        }

        /// <summary>The provider set for the box's remote: the setting `memory/mbr/activate_data`.</summary>
        public static int SetMbrActivateData(int fromType, string headend, string deviceType, string mbrName)
        {
            Platform.Set("memory/mbr/activate_data", fromType + "|" + headend + "|" + deviceType + "|" + mbrName);
            return 0;
        }

        public static int GetActivityInfo(out ActivityInfo info)
        {
            info = new ActivityInfo();
            return 0;
        }

        public static int GetActivityInfoBySourceForStb(int sourceType, out ActivityInfoUnit info)
        {
            info = new ActivityInfoUnit { source = sourceType };
            return 0;
        }
    }

    public enum ReceiveType { ForegroundType = 0, BackgroundType }

    public enum MbrEventMessage { MbrEvent_None = 0, MbrEvent_SharedData = 1 }

    public class ActivityInfoUnit
    {
        public int source;
        public string deviceType = "";
        public string mbrName = "";
    }

    public class ActivityInfo
    {
        public global::System.Collections.Generic.List<ActivityInfoUnit> units = new global::System.Collections.Generic.List<ActivityInfoUnit>();
    }
}

namespace Tizen.TV.System.Mbr.IntegrityMode
{
    public static class IntegrityModeInfo { }
}
