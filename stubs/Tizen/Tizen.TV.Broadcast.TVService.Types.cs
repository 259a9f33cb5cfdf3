// Stand-in for the platform API `Tizen.TV.Broadcast.TVService.Types`: broadcast type names.
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Profile { LIVE_TUNER_1 = 0, LIVE_TUNER_2, Tuner1 = LIVE_TUNER_1, Dtv = LIVE_TUNER_1, PROFILE_TV_DTV = LIVE_TUNER_1, Core = LIVE_TUNER_1 }

    public enum Source { UNDEFINED = -1, TV = 0, AV1, COMP1, HDMI1 = 13, HDMI2, HDMI3, HDMI4, USB }

    /// <summary>Service data tags (the values of the platform's service table).</summary>
    public enum ServiceDataTag : ulong { CHANNEL_NUMBER = 2, SERVICE_ID = 12, MAJOR = 13, MINOR = 14, SERVICE_NAME = 16, ONTV_JSON_META = 110 }

    public enum Criteria { SERVICE_ID = 12, ChannelType = 1, ServiceId = SERVICE_ID, Number = 2, Major = 13, Minor = 14, Name = 16 }

    public enum ServiceError { NONE = 0 }

    public enum NavigationSortMode { Number = 0, Name }

    public enum ServiceListType { Current = 0, All }

    public enum ChannelType { Normal = 0, TVPlusLinearChannel }

    public enum NavigationMode { NAVIGATION_ALL_SERVICE_LIST = 0, TVChannelAll = NAVIGATION_ALL_SERVICE_LIST }
    public enum AntennaMode { AntennaAir = 0, AntennaCable, Satl, Antenna = AntennaAir, Cable = AntennaCable }

    public enum ServiceMode { ServiceAtv = 0, ServiceDtv, ServiceAtvDtv }

    /// <summary>The tuner's mode: the settings `memory/tvservice/antenna_mode` and `memory/tvservice/service_mode`.</summary>
    public class TvMode
    {
        public AntennaMode antennaMode;
        public ServiceMode serviceMode;
    }
}
