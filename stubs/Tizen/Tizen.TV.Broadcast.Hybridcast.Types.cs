// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast.Types`: Hybridcast type names.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity { None = 0, LIVE_MAIN, Set, LCA_LIVE_CONTENT_TV, App, UserSelectNone, Watching, ContentActivityNone = None }

    public static class TVAntennaMode
    {
        public const int NONE = -1;
        public const int AIR = 0;
        public const int CABLE = 1;
        public const int SATELLITE = 2;
    }

    public class LiveChannelAttribute
    {
        public int Major { get; internal set; }
        public int Minor { get; internal set; }
        public int ChannelNumber { get; internal set; }
        public string ProgramSourceID { get; internal set; }
        public string ChannelName { get; internal set; }
        internal ulong ServiceId { get; set; }
    }

}
