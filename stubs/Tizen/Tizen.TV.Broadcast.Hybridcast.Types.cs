// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast.Types`: Hybridcast type names.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity { None = 0, LIVE_MAIN, Set, LCA_LIVE_CONTENT_TV, App, UserSelectNone, Watching, ContentActivityNone = None,
        UserSelectWizard, Default, NotRunning, NOT_LIVE, LcaNone = None }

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
        public string IconUrl { get; internal set; }
        public int UrlIndex { get; internal set; }
    }

    /// <summary>The TV's sources (the values of the platform's source table).</summary>
    public enum Source
    {
        Atv = 0, Dtv, Radio, Av1, Av2, Av3, Svideo1, Comp1, Pc1, HDMI1, HDMI2, HDMI3, HDMI4, Stb, Rvu, Appmgr, Media,
    }

    public enum AntennaMode { Air = 0, Cable, Satellite }

    public enum ServiceMode { Atv = 0, Dtv, AtvDtv }
}
