/*
 * Holds the string keys and numeric tags the tune utility plugin shares: channel data and channel
 * type names, configuration key paths, an app identifier, and the service data tag numbers used to
 * read fields from TV service records. ChannelList uses Service_Data_Tag_e.ONTV_JSON_META both to
 * request metadata in the navigation criteria and to read it from each returned service. The RF
 * and MBR strings in ChannelType match the values GetChannelNumberList branches on.
 */
namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class CommonDefines
    {
        /// <summary>
        /// Names the two kinds of channel identifier that callers can ask for: source ID and
        /// channel number.
        /// </summary>
        public static class ChannelDataType
        {
            public const string SOURCE_ID = "SOURCEID";
            public const string CHANNEL_NUMBER = "CHANNELNUMBER";
        }

        /// <summary>
        /// "undefined" and "IP" have no branch in GetChannelNumberList, so passing either one
        /// produces "-1" for every channel.
        /// </summary>
        public static class ChannelType
        {
            public const string CHANNEL_TYPE_UNDEFINED = "undefined";
            public const string CHANNEL_TYPE_RF = "RF";
            public const string CHANNEL_TYPE_MBR = "MBR";
            public const string CHANNEL_TYPE_IP = "IP";
        }

        /// <summary>
        /// Path-style keys for configuration values. They are static readonly fields rather than
        /// const, so they are read at run time instead of being copied into callers at build time.
        /// </summary>
        public static readonly string VCONF_DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public static readonly string VCONF_DB_MVPD_IS_IPCONTROL = "db/mvpd_list/is_ipcontrol";
        public static readonly string VCONF_DB_MW_MSO_CONFIG = "db/mw/mso_config";
        public static readonly string VCONF_DB_SELECTED_MVPD = "db/mvpd_list/selected_mvpd";
        public static readonly string TVPLUS_APP_ID = "YOUR_TVPLUS_APP_ID";

        /// <summary>
        /// Numbers here are cast to ServiceDataTag, so each value must match the tag the TV service
        /// expects. Values are not in declaration order, so check a new entry against the numbers
        /// already used rather than its position. MIN and MAX sit just outside the real tags: the
        /// lowest listed tag is 1 and the highest is 121.
        /// </summary>
        public enum Service_Data_Tag_e
        {
            SERVICE_DATA_TAG_MIN = -1,
            CHANNEL_TYPE = 1,
            CHANNEL_NUMBER = 2,
            SERVICE_PROFILE = 3,
            FREQUENCY = 4,
            BANDWIDTH = 5,
            MODULATION = 6,
            SYMBOL_RATE = 7,
            POLARISATION = 93,
            LNA = 8,
            DIGITAL = 9,
            GROUP_ID = 10,
            SYNC_SERVICE = 11,
            TUNE_TIME = 85,
            SIGNAL_STRENGTH = 99,
            SIGNAL_QUALITY = 100,
            BIT_ERROR_RATE = 102,
            FIRST_SGNL_LOSS_TIME = 109,
            SERVICE_ID = 12,
            MAJOR = 13,
            MINOR = 14,
            PROGRAM_NUMBER = 15,
            SERVICE_NAME = 16,
            SERVICE_TYPE = 17,
            TRANSPORT_STREAM_ID = 18,
            VIDEO_ENCODE_TYPE = 19,
            VIDEO_PID = 20,
            PROGRAM_CLOCK_REFERENCE_PID = 21,
            LOCKED_MODE = 22,
            REMEMBERED = 23,
            REMEMBERED_BY_SI = 24,
            ELIMINATED = 25,
            HIDE_GUIDE = 26,
            HIDDEN = 27,
            SERVICE_3D = 28,
            SCRAMBLED = 29,
            SCRAMBLED_IN_PMT = 101,
            DEFAULT_SERVICE = 30,
            RESOLUTION_INFO_TYPE = 117,
            RESOLUTION_INFO_WIDTH = 118,
            RESOLUTION_INFO_HEIGHT = 119,
            RESOLUTION_INFO_FR_NUM = 120,
            RESOLUTION_INFO_FR_DENOM = 121,
            MFT_TYPE = 31,
            MFT_FREQUENCY = 32,
            AUTO_COLOR = 33,
            COLOR_SYSTEM = 34,
            SOUND_SYSTEM = 35,
            CROSS_TALK_NR = 36,
            SOURCE_ID = 37,
            SUB_VIDEO_PID_3D = 38,
            SUB_VIDEO_ENCODE_TYPE_3D = 39,
            STREAM_COUNT = 111,
            META_DATA_FORMAT = 112,
            NETWORK_ID = 40,
            ORIGINAL_NETWORK_ID = 41,
            LCN = 42,
            HD_LCN = 43,
            HD_SIMULCAST = 44,
            SERVICE_STATE = 45,
            GUIDANCE = 46,
            BOUQUET_ID = 65,
            PROVIDER_ID = 68,
            PROVIDER_NAME = 69,
            MULTILANG_SERVICE_NAME_LANG = 86,
            MULTILANG_SERVICE_NAME = 87,
            SHORT_SERVICE_NAME = 88,
            DEFAULT_AUTHORITY_ID = 89,
            DEFAULT_AUTHORITY = 90,
            NUMERIC_SELECT = 91,
            DATA_STREAM = 92,
            RUNNING_STATUS = 94,
            EIT_PF_FLAG = 95,
            CAROUSEL_ID = 106,
            HIERARCHY_PRIORITY = 47,
            RCT_PID = 98,
            PLP_ID = 48,
            LOCKED_TIME_START = 49,
            LOCKED_TIME_END = 50,
            FREESAT_ID = 51,
            FREESAT_ADULT_SERVICE = 52,
            FREESAT_REGION = 53,
            DP_SERVICE_ID = 54,
            DP_TRANSPORT_STREAM_ID = 55,
            DP_SERVICE_THEME = 56,
            HD_VIRTUAL_SERVICE_ID = 57,
            NC_SERVICE_LOOKED_BY_SI = 61,
            /// <summary>
            /// SERVICE_FAV and FAVORITE_ID both equal 63, so they compare equal, and converting 63
            /// back to a name may give either one.
            /// </summary>
            SERVICE_FAV = 63,
            FAVORITE_ID = 63,
            FAVORITE_ORDER = 64,
            TRANSPONDER_ID = 75,
            SATELLITE_ID = 71,
            LOGO_ID = 103,
            LOGO_VERSION = 104,
            TALTANEX_GENRE = 114,
            /// <summary>
            /// The tag ChannelList uses to fetch and read each service's JSON metadata.
            /// </summary>
            ONTV_JSON_META = 110,
            RELATED_ANTENNA_MODE = 115,
            SERVICE_DATA_TAG_MAX = 122
        }
    }
}
