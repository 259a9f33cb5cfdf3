/*
 * Gathers the search service's shared constants in one static class with nested static groups and
 * enums: event names, local-storage keys, layout sizes in grid units, category and item codes,
 * view-type numbers, channel-service tags, input sources, app and feature-key identifiers, popup
 * message types and key names. None of these groups has a method. Members declared const are
 * copied into each caller at compile time, so they can be switch case labels or enum initializers,
 * as ViewType does with ItemViewType. Members declared static readonly are read at run time and
 * cannot serve either role. SCREEN_W, SCREEN_H and the PARTIAL_ fields are neither const nor
 * readonly, so any code can overwrite them, and every later reader sees the new value.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    public static class CommonDefine
    {
        /// <summary>
        /// Static readonly rather than const, so callers read the string at run time instead of
        /// holding a compiled-in copy; code in other assemblies sees a changed value without being
        /// rebuilt.
        /// </summary>
        public static readonly string SEARCHALL_VERSION = "7.23.12040";

        /// <summary>
        /// Not readonly: any code can assign SCREEN_W and SCREEN_H at run time, and every later
        /// reader gets the assigned value. The starting pair 240 by 135 has the ratio 16:9 (240/15
        /// = 16, 135/15 = 9).
        /// </summary>
        public static int SCREEN_W = 240;
        public static int SCREEN_H = 135;

        /// <summary>
        /// Static readonly, so this value and the counts after it are fixed once the class is
        /// initialised and cannot be reassigned the way SCREEN_W can.
        /// </summary>
        public static readonly int CATEGORY_COUNT_MAX = 14;
        public static readonly int FIRST_SHOW_THUMB_COUNT = 6;

        public static readonly int IMAGE_CACHE_COUNT = 16;

        /// <summary>
        /// Event names are static readonly strings, not const, so they cannot be case labels in a
        /// switch; callers must compare them with if/else or equality checks. Every value equals
        /// its field name except COMMONSEARCH_FULLSEARCH_NO_RESULTS.
        /// </summary>
        public static class Event
        {
            public static readonly string COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS = "COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS";
            public static readonly string COMMONSEARCH_SHOW_AUTO_KEYWORDS = "COMMONSEARCH_SHOW_AUTO_KEYWORDS";
            /// <summary>
            /// The value contains a SHOW_ segment that the field name lacks, so code matching raw
            /// event strings must use this value and not text built from the field name.
            /// </summary>
            public static readonly string COMMONSEARCH_FULLSEARCH_NO_RESULTS = "COMMONSEARCH_SHOW_FULLSEARCH_NO_RESULTS";

            public static readonly string COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3 = "COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_3";
            public static readonly string COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13 = "COMMONSEARCH_SHOW_SERVER_ERROR_POPUP_4_13";
            public static readonly string COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP = "COMMONSEARCH_SHOW_NETWORK_ERROR_POPUP";
            public static readonly string COMMONSEARCH_EXIT = "COMMONSEARCH_EXIT";
            public static readonly string COMMONSEARCH_FORCE_EXIT = "COMMONSEARCH_FORCE_EXIT";

            public static readonly string COMMONSEARCH_PINS_CORRECT = "COMMONSEARCH_PINS_CORRECT";

            public static readonly string COMMONSEARCH_CHANGE_HIGH_CONTRAST = "COMMONSEARCH_CHANGE_HIGH_CONTRAST";
            public static readonly string COMMONSEARCH_CHANGE_ENLARGE = "COMMONSEARCH_CHANGE_ENLARGE";
            public static readonly string COMMONSEARCH_CHANGE_LANGUAGE = "COMMONSEARCH_CHANGE_LANGUAGE";

            public static readonly string COMMONSEARCH_OSD_REVERSE = "COMMONSEARCH_OSD_REVERSE";
            public static readonly string COMMONSEARCH_FACTORY_SMARTHUB_RESET = "COMMONSEARCH_FACTORY_SMARTHUB_RESET";
            public static readonly string COMMONSEARCH_CHANGE_CHANNEL_INFO = "COMMONSEARCH_CHANGE_CHANNEL_INFO";

            public static readonly string COMMONSEARCH_TEXT_CHANGE = "COMMONSEARCH_TEXT_CHANGE";
            public static readonly string COMMONSEARCH_AUTO_KEYWORDS_RESPONSE = "COMMONSEARCH_AUTO_KEYWORDS_RESPONSE";
            public static readonly string COMMONSEARCH_BEST_MATCH_RESPONSE = "COMMONSEARCH_BEST_MATCH_RESPONSE";
            public static readonly string COMMONSEARCH_DOMAIN_LIST_RESPONSE = "COMMONSEARCH_DOMAIN_LIST_RESPONSE";
            public static readonly string COMMONSEARCH_DOMAIN_LIST_UPDATED = "COMMONSEARCH_DOMAIN_LIST_UPDATED";
            public static readonly string COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE = "COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE";
            public static readonly string COMMONSEARCH_UPDATE_TVINFO = "COMMONSEARCH_UPDATE_TVINFO";

            public static readonly string COMMONSEARCH_MENU_LANGUAGE_CHANGED = "COMMONSEARCH_MENU_LANGUAGE_CHANGED";

            public static readonly string COMMONSEARCH_SHOW_CHOOSER_VIEW = "COMMONSEARCH_SHOW_CHOOSER_VIEW";
            public static readonly string COMMONSEARCH_DESTORY_CHOOSER_VIEW = "COMMONSEARCH_DESTORY_CHOOSER_VIEW";
            public static readonly string COMMONSEARCH_HIDE_CHOOSER_VIEW = "COMMONSEARCH_HIDE_CHOOSER_VIEW";

            public static readonly string COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA = "COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA";
            public static readonly string COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING = "COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING";
            public static readonly string COMMONSEARCH_SEAL_INIT_READY = "COMMONSEARCH_SEAL_INIT_READY";
            public static readonly string COMMONSEARCH_SET_FOUCS_TO_ENTRY = "COMMONSEARCH_SET_FOUCS_TO_ENTRY";
            public static readonly string COMMONSEARCH_SET_KEYWORD_TO_ENTRY = "COMMONSEARCH_SET_KEYWORD_TO_ENTRY";

            public static readonly string COMMONSEARCH_ROOTLAYOUT_ANGLE_CHANGED = "COMMONSEARCH_ROOTLAYOUT_ANGLE_CHANGED";

            public static readonly string COMMONSEARCH_VOICE_NAVIGATION = "COMMONSEARCH_VOICE_NAVIGATION";
            public static readonly string COMMONSEARCH_VOICE_ORDINAL_SELECTION = "COMMONSEARCH_VOICE_ORDINAL_SELECTION";

            public static readonly string COMMONSEARCH_PARSE_UG_DATA_SUCCESS = "COMMONSEARCH_PARSE_UG_DATA_SUCCESS";
            public static readonly string COMMONSEARCH_HIDE_IME_PANEL = "COMMONSEARCH_HIDE_IME_PANEL";
            public static readonly string COMMONSEARCH_SHOW_IME_PANEL = "COMMONSEARCH_SHOW_IME_PANEL";
            public static readonly string COMMONSEARCH_PARTIAL_TO_FULL = "COMMONSEARCH_PARTIAL_TO_FULL";

            public static readonly string COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT = "COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT";
            public static readonly string COMMONSEARCH_SHOW_PARENT_VIEW = "COMMONSEARCH_SHOW_PARENT_VIEW";
            public static readonly string COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED = "COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED";
            public static readonly string COMMONSEARCH_HIDE_PARENT_VIEW = "COMMONSEARCH_HIDE_PARENT_VIEW";
            public static readonly string COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW = "COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW";
            public static readonly string COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW = "COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW";
            public static readonly string COMMONSEARCH_UPDATE_USB_DATA = "COMMONSEARCH_UPDATE_USB_DATA";
            public static readonly string COMMONSEARCH_UPDATE_APP_STATE = "COMMONSEARCH_UPDATE_APP_STATE";
            public static readonly string COMMONSEARCH_UPDATE_GAME_STATE = "COMMONSEARCH_UPDATE_GAME_STATE";
            public static readonly string COMMONSEARCH_UPDATE_VIF_STATE = "COMMONSEARCH_UPDATE_VIF_STATE";
        }

        public static class LocalStorageKey
        {
            /// <summary>
            /// The field is readonly but the List it points to is not, so callers can still add,
            /// remove or reorder keys through it. Keys are stored exactly as written, including the
            /// PascalCase UseUSBData and TunableCheck next to the snake_case rest, and nothing
            /// checks for duplicates.
            /// </summary>
            public static readonly List<string> LocalStorageKeyList = new List<string>()
            {
                "domain_cache_data",
                "domain_cache_time",
                "domain_cache_country",
                "recent_keywords",
                "recent_search_selection",
                "ug_data",
                "banner_image",
                "voicehint_cache_data",
                "voicehint_cache_time",
                "voicehint_cache_lang",
                "UseUSBData",
                "TunableCheck",
                "launch_count"
            };
        }

        /// <summary>
        /// Integer sizes named UNIT, declared static readonly: they are fixed after type
        /// initialization and, unlike the SCREEN_ fields, cannot be reassigned.
        /// </summary>
        public static readonly int ENTRY_VIEW_AREA_UNIT_H = 18;
        public static readonly int ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H = 4;
        public static readonly int ENTRY_VIEW_HEADER_LOGO_TEXT_UNIT_W = 23;
        public static readonly int ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W = 23;
        public static readonly int RESULT_VIEW_NO_RESULT_UNIT_W = 119;
        public static readonly int RESULT_VIEW_NO_RESULT_UNIT_H = 20;
        public static readonly int RESULT_VIEW_NO_RESULT_UNIT_TOP_PADDING = 19;

        /// <summary>
        /// With RESULT_ITEM_UNIT_H = 23, the three widths give the ratios in their names: 15/23 ≈
        /// 0.65 (near 2/3 ≈ 0.67), 23/23 = 1, and 40/23 ≈ 1.74 (near 16/9 ≈ 1.78).
        /// </summary>
        public static readonly int RESULT_ITEM_UNIT_2_3_W = 15;
        public static readonly int RESULT_ITEM_UNIT_1_1_W = 23;
        public static readonly int RESULT_ITEM_UNIT_16_9_W = 40;
        public static readonly int RESULT_ITEM_UNIT_H = 23;
        public static readonly int RESULT_INFO_UNIT_H = 8;
        /// <summary>
        /// Declared ushort unlike its int neighbours: in arithmetic with an int it is promoted to
        /// int, and any value assigned to it must fit in 0–65535.
        /// </summary>
        public static readonly ushort RESULT_INFO_UNIT_L_R_PADDING = 11;
        public static readonly int RESULT_INFO_CP_LOGO_UNIT_W_H = 7;
        public static readonly int RESULT_SCROLLVIEW_ITEM_GAP = 0;
        public static readonly int RESULT_VIEW_GOTO_TOP_ICON_UNIT_H = 9;
        public static readonly int RESULT_VIEW_GOTO_TOP_LAYOUT_UNIT_H = 19;

        /// <summary>
        /// Landing-page heights and gaps use the same integer unit style as the result sizes above;
        /// all are static readonly and fixed after initialization.
        /// </summary>
        public static readonly int LANDING_PAGE_BANNER_H = 20;
        public static readonly int LANDING_PAGE_CONTENT_LIST_H = 42;
        public static readonly int RECENT_KEYWORD_LIST_H = 25;
        public static readonly int SEARCH_OPTIONS_LIST_H = 41;
        public static readonly int LANDING_PAGE_SCROLL_OFFSET = 20;
        public static readonly int LANDING_PAGE_SCROLL_ITEM_GAP = 2;
        public static readonly int SEARCH_OPTION_ITEM_W = 35;

        /// <summary>
        /// Plain int constants rather than an enum, so any int can be passed where a state is
        /// expected; only 0, 1 and 2 have names here.
        /// </summary>
        public static class AppState
        {
            public const int UN_INSTALLED = 0;
            public const int UN_LOCKED = 1;
            public const int LOCKED = 2;
        }

        /// <summary>
        /// Short codes kept const so they can be switch case labels. All thirteen values are
        /// distinct, so each code maps back to exactly one field.
        /// </summary>
        public static class CategoryID
        {
            public const string INTERNET = "WEB";
            public const string APPS = "APP";
            public const string CHANNELS = "CH";
            public const string LIVE_TV = "EPG";
            public const string TV_PLUS = "TVP";
            public const string TV_SHOW = "TV";
            public const string YOUTUBE = "YT";
            public const string MOVIES = "MV";
            public const string CNVOD = "CN";
            public const string ART = "ART";
            public const string AMBIENT = "AMB";
            public const string GAME = "GAM";
            public const string TOP_RESULTS  = "TR";
        };

        public static class CategoryName
        {
            /// <summary>
            /// Const strings are compiled into every caller, so a changed value reaches callers
            /// only when they are rebuilt.
            /// </summary>
            public const string IMGO = "?�果互联网电�?";
            public const string TENCENT = "NewTV?�光";
            public const string IQIYI = "?�河奇异??";
            public const string YOUKU_CIBN = "CIBN优喵影视";
            public const string YOUKU_HUASHU = "华数优喵影视";
        }

        /// <summary>
        /// Each value is the age itself from 3 to 19, so casting such an age to this enum names it
        /// directly. RATING_NO_LIMIT is -1, and RATING_AGE_31 stands apart with no members for
        /// 20–30. Casting any other int still compiles and gives an unnamed value.
        /// </summary>
        public enum ProgramAgeRatingValue
        {
            RATING_NO_LIMIT = -1,
            RATING_AGE_3 = 3,
            RATING_AGE_4 = 4,
            RATING_AGE_5 = 5,
            RATING_AGE_6 = 6,
            RATING_AGE_7 = 7,
            RATING_AGE_8 = 8,
            RATING_AGE_9 = 9,
            RATING_AGE_10 = 10,
            RATING_AGE_11 = 11,
            RATING_AGE_12 = 12,
            RATING_AGE_13 = 13,
            RATING_AGE_14 = 14,
            RATING_AGE_15 = 15,
            RATING_AGE_16 = 16,
            RATING_AGE_17 = 17,
            RATING_AGE_18 = 18,
            RATING_AGE_19 = 19,
            RATING_AGE_31 = 31,
        };

        /// <summary>
        /// DEFAULT is an alias of NONE (both 0), so ToString on 0 may return either name. The rest
        /// count up from 1 without explicit numbers: ONE_CP_ONE_OPTION = 1, ONE_CP_MORE_OPTION = 2,
        /// ONE_CHANNEL = 3, MORE_CP_OR_CHANNELS = 4. Inserting a member in the middle renumbers
        /// those after it.
        /// </summary>
        public enum ProgramAvailableType
        {
            NONE = 0,
            DEFAULT = NONE,
            ONE_CP_ONE_OPTION = 1,
            ONE_CP_MORE_OPTION,
            ONE_CHANNEL,
            MORE_CP_OR_CHANNELS
        };

        /// <summary>
        /// Const strings, usable as switch case labels. They are case-sensitive: the USB group is
        /// upper case while the rest are lower case, so an ordinal comparison with "usb" does not
        /// match ESA_PARSE_USB_DATA.
        /// </summary>
        public static class ItemType
        {
            public const string ESA_PARSE_TOP_RESULT_BEST_MATCH = "best_match";
            public const string ESA_PARSE_UMD_CHANNEL_DATA = "umd_channel";
            public const string ESA_PARSE_UMD_EPG_DATA = "umd_epg";
            public const string ESA_PARSE_TVSHOW_DATA = "umd_show";
            public const string ESA_PARSE_MOVIE_DATA = "umd_movie";
            public const string ESA_PARSE_APP_DATA = "app";
            public const string ESA_PARSE_VC_DATA = "vc";
            public const string ESA_PARSE_VC_TVOD_DATA = "vc_tvod";
            public const string ESA_PARSE_IMGO_DATA = "imgo";
            public const string ESA_PARSE_YOUTUBE_DATA = "youtube";
            public const string ESA_PARSE_WEB_DATA = "web";
            public const string ESA_PARSE_WEB_APP = "webapp";
            public const string ESA_PARSE_TENCENT_DATA = "tencent";
            public const string ESA_PARSE_IQIYI_DATA = "iqiyi";
            public const string ESA_PARSE_YOUKU_DATA = "youku";
            public const string ESA_PARSE_ART_DATA = "art";
            public const string ESA_PARSE_AMBIENT_DATA = "ambient";
            public const string ESA_PARSE_GAME_DATA = "game_hub";
            public const string ESA_PARSE_USB_DATA = "USB";
            public const string ESA_PARSE_USB_MUSIC_DATA = "USB_MUSIC";
            public const string ESA_PARSE_USB_PHOTO_DATA = "USB_PHOTO";
            public const string ESA_PARSE_USB_VIDEO_DATA = "USB_VIDEO";
        };

        /// <summary>
        /// Numbers fall into bands: 0–13 for thumbnail views, 10000–10005 for recent views, 20001
        /// for the delete button, 30000 for the settings option, and -1 for undefined. Because they
        /// are const, the ViewType enum below can use them as initializers.
        /// </summary>
        public static class ItemViewType
        {
            public const int THUMB_WEB_VIEW = 0;
            public const int THUMB_APPS_VIEW = 1;
            public const int THUMB_PROGRAM_VIEW = 2;
            public const int THUMB_CHANNEL_VIEW = 3;
            public const int THUMB_VIDEO_VIEW = 4;
            public const int THUMB_VC_CHANNEL_VIEW = 5;
            public const int THUMB_PROGRAM_MORE_ICON_VIEW = 6;
            public const int THUMB_YOUTUBE_VIEW = 7;
            public const int THUMB_UG_VIEW = 8;
            public const int THUMB_UG_MORE_VIEW = 9;
            public const int THUMB_ART_VIEW = 10;
            public const int THUMB_AMBIENT_VIEW = 11;
            public const int THUMB_USB_VIEW = 12;
            public const int THUMB_GAME_VIEW = 13;
            /// <summary>
            /// THUMB_RECENT_VIEW opens the 10000 band and the RECENT_ entries follow at
            /// 10001–10005; a new recent kind must pick a number not already used, including 20001
            /// and 30000.
            /// </summary>
            public const int THUMB_RECENT_VIEW = 10000;
            public const int RECENT_THUMB_APPS_VIEW = 10001;
            public const int RECENT_THUMB_ART_VIEW = 10002;
            public const int RECENT_THUMB_AMBIENT_VIEW = 10003;
            public const int RECENT_THUMB_GAME_VIEW = 10004;
            public const int RECENT_THUMB_PROGRAM_VIEW = 10005;

            public const int RECENT_DELETE_BUTTON = 20001;
            public const int SEARCH_OPTION_SETTINGS = 30000;

            public const int UNDEFINED = -1;
        };

        /// <summary>
        /// Explicit numbers are not in declaration order (POLARISATION = 93 sits among single
        /// digits), so a member's position says nothing about its value. SERVICE_DATA_TAG_MIN = -1
        /// and SERVICE_DATA_TAG_MAX = 122 lie outside every listed tag, the highest of which is
        /// 121.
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
            /// SERVICE_FAV and FAVORITE_ID both equal 63, so ToString on 63 may return either name,
            /// and a switch over this enum cannot have a separate case for each.
            /// </summary>
            SERVICE_FAV = 63,
            FAVORITE_ID = 63,
            FAVORITE_ORDER = 64,
            TRANSPONDER_ID = 75,
            SATELLITE_ID = 71,
            LOGO_ID = 103,
            LOGO_VERSION = 104,
            AIRTEL_GENRE = 114,
            ONTV_JSON_META = 110,
            RELATED_ANTENNA_MODE = 115,
            SERVICE_DATA_TAG_MAX = 122,
        };

        /// <summary>
        /// Only the first member has a number; each later one adds 1, so SOURCE_TYPE_TV = 0,
        /// SOURCE_TYPE_HDMI1 = 13, SOURCE_DUAL_VIEW_DTV = 23 and SOURCE_TYPE_HYBRID_TV = 31.
        /// Inserting or reordering a member shifts every value after it.
        /// </summary>
        public enum Source_e
        {
            SOURCE_TYPE_UNDEFINED = -1,
            SOURCE_TYPE_TV,
            SOURCE_TYPE_AV1,
            SOURCE_TYPE_AV2,
            SOURCE_TYPE_AV3,
            SOURCE_TYPE_SVIDEO1,
            SOURCE_TYPE_SVIDEO2,
            SOURCE_TYPE_SVIDEO3,
            SOURCE_TYPE_COMP1,
            SOURCE_TYPE_COMP2,
            SOURCE_TYPE_COMP3,
            SOURCE_TYPE_PC1,
            SOURCE_TYPE_PC2,
            SOURCE_TYPE_PC3,
            SOURCE_TYPE_HDMI1,
            SOURCE_TYPE_HDMI2,
            SOURCE_TYPE_HDMI3,
            SOURCE_TYPE_HDMI4,
            SOURCE_TYPE_SCART1,
            SOURCE_TYPE_SCART2,
            SOURCE_TYPE_SCART3,
            SOURCE_TYPE_DVI1,
            SOURCE_TYPE_DVI2,
            SOURCE_TYPE_DVI3,
            SOURCE_DUAL_VIEW_DTV,
            SOURCE_DUAL_VIEW_HDMI,
            SOURCE_DUAL_VIEW_AV,
            SOURCE_DUAL_VIEW_SCART,
            SOURCE_DUAL_VIEW_COMP,
            SOURCE_DUAL_VIEW_PC,
            SOURCE_TYPE_PLAYBACK,
            SOURCE_TYPE_ANALYSIS,
            SOURCE_TYPE_HYBRID_TV,
        };

        /// <summary>
        /// IDs are kept as strings even where they are all digits, so no integer range applies and
        /// no leading digit can be lost; WEB_APP_ID has a dotted package-style form instead.
        /// </summary>
        public static class WidgetID
        {
            public const string AMAZON_APP_ID = "3201910019365";
            public const string YOUTUBE_APP_ID = "111299001912";
            public const string WEB_APP_ID = "org.tizen.browser";
            public const string IMOG_APP_ID = "3201511006181";
            public const string TENCENT_APP_ID = "3201711015216";
            public const string IQIYI_APP_ID = "3201712015317";
            public const string YOUKU_CIBN_APP_ID = "3201610010820";
            public const string YOUKU_HUASHU_APP_ID = "3201908019072";
        };

        /// <summary>
        /// CHANNEL_TYPE_UNDEFINED is lower case while the three real types are upper case; ordinal
        /// comparisons must match that case.
        /// </summary>
        public static class ChannelType
        {
            public const string CHANNEL_TYPE_UNDEFINED = "undefined";
            public const string CHANNEL_TYPE_RF = "RF";
            public const string CHANNEL_TYPE_MBR = "MBR";
            public const string CHANNEL_TYPE_IP = "IP";
        }

        /// <summary>
        /// Lower-case tokens; a plain string comparison is case-sensitive, so "Free" would not
        /// equal FREE.
        /// </summary>
        public static class LicenseInfo
        {
            public const string RENT = "rental";
            public const string FREE = "free";
            public const string PURCHASE = "purchase";
            public const string SUBSCRIPTION = "subscription";
            public const string AUTHENTICATION = "authentication";
        };

        /// <summary>
        /// 0x04 is decimal 4, well below the 0xE0–0xE3 block, which the other four fields fill in
        /// consecutive order.
        /// </summary>
        public static readonly int KEYBOARD_LANGUAGE_CHINESE = 0x04;
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_TRADITIONAL = 0xE0;
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_SIMPLIFIED = 0xE1;
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_HONGKONG = 0xE2; //224-226
        public static readonly int KEYBOARD_LANGUAGE_CHINESE_SINGAPORE = 0xE3; //227

        /// <summary>
        /// Each value is a full key path, and all of them share one prefix up to "featureconf/";
        /// only the last segment differs, several with a dotted sub-group such as product. or
        /// graphics.
        /// </summary>
        public static class FMSName
        {
            public const string THE_WALL_OR_MICROLED_SUPPORT = "com.quavilor/featureconf/the_wall_version";
            public const string PRODUCT_MANUFACTURER = "com.quavilor/featureconf/product.manufacturer";
            public const string PRODUCT_TYPE = "com.quavilor/featureconf/product.product_type";
            public const string DISPLAY_ROTATOR_SUPPORTED = "com.quavilor/featureconf/display_rotator_supported";
            public const string BOOSERVICE_PERF_MODE = "com.quavilor/featureconf/bootservice.perf_mode";
            public const string IS_KR_LOCAL_SET = "com.quavilor/featureconf/searchall.adult_lock";
            public const string SMART_MONITOR_SUPPORTED = "com.quavilor/featureconf/product.smart_monitor_feature_support";
            public const string PANEL_RESOLUTION_WIDTH = "com.quavilor/featureconf/panel_resolution_width";
            public const string VOICE_RECOG_SUPPORT = "com.quavilor/featureconf/voice.voice_recognition_support";
            public const string FRAME_TV_SUPPORT = "com.quavilor/featureconf/frame_tv";
            public const string AMBIENT_SCREEN_SUPPORT = "com.quavilor/featureconf/ambient_screen_support";
            public const string SCREEN_RESOLUTION = "com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution";
            public const string MAX_RESOLUTION_WIDTH = "com.quavilor/featureconf/graphics.max_resolution_width";
            public const string MAX_RESOLUTION_HEIGHT = "com.quavilor/featureconf/graphics.max_resolution_height";
        }

        /// <summary>
        /// Like SCREEN_W and SCREEN_H, these are plain static fields that any code can reassign.
        /// PARTIAL_DEFAULT_TIMEOUT is uint, so it cannot hold a negative value, and an operation
        /// that mixes it with an int is carried out as long.
        /// </summary>
        public static int PARTIAL_SCREEN_HEIGHT = 74;
        public static int PARTIAL_SCREEN_NO_RESULT_HEIGHT = 35;
        public static int PARTIAL_ARROW_UP_H_W = 4;
        public static uint PARTIAL_DEFAULT_TIMEOUT = 60000;

        /// <summary>
        /// Values are mostly snake_case tokens, but RECOVERABLE_SERVER_ERR contains a space and the
        /// word Popup and PIP_POPUP has no separator, so any match must use these exact strings.
        /// </summary>
        public static class MessageType
        {
            public const string ASK_CHECK_NETWORK = "ask_check_network";
            public const string ASK_CHECK_TERMS_AND_CONDITIONS = "ask_check_terms_condition";
            public const string APP_SYNC_NOT_COMPLETED = "app_sync_not_completed";
            public const string SERVER_RETURN_ERR = "server_return_error";
            public const string RECOVERABLE_SERVER_ERR = "recoverable_server_error Popup";
            public const string PIP_POPUP = "pippopup";
            public const string GAME_PIN_POPUP = "game_pinpopup";
            public const string SEARCH_VERSION_POPUP = "search_version_popup";
            public const string BIXBY_DEBUG_POPUP = "bix_debug_popup";
            public const string ASK_CLEAR_ALL_RECENT_SEARCHES = "ask_clear_all_recent_searches_popup";
            public const string ASK_CLEAR_ALL_RECENT_SELECTIONS = "ask_clear_all_recent_selections_popup";
            public const string SETTINGS_POPUP = "setting_popup";
        }

        /// <summary>
        /// ALL has the same text as DOMAIN_ALL ("all"), so a bare string cannot show whether it is
        /// an entry point or a domain.
        /// </summary>
        public static class EnterPointType
        {
            public const string ALL = "all";
            public const string VOICE = "voice";
            public const string FIRST_SCREEN = "firstscreen";
            public const string RECENT_SEARCH = "firstscreen_recent";
            public const string UG = "ug";
        }

        public static class CoBA
        {
            /// <summary>
            /// Nested two levels deep, so callers write CommonDefine.CoBA.CategoryNames.GAME; each
            /// value has a d/ prefix and a .category suffix.
            /// </summary>
            public static class CategoryNames
            {
                public const string GAME = "d/game.category";
                public const string ART = "d/art.category";
                public const string MEDIA = "d/media.category";
            }
        }

        /// <summary>
        /// Static readonly rather than const, so the C# compiler does not treat code under if
        /// (SUPPORT_DS5) as unreachable; that code is still compiled and type-checked.
        /// </summary>
        public static readonly bool SUPPORT_DS5 = false;

        /// <summary>
        /// Top-level const strings that sit outside any nested group. DOMAIN_APP is the plural
        /// "apps".
        /// </summary>
        public const string DOMAIN_ALL = "all";
        public const string DOMAIN_APP = "apps";
        public const string DOMAIN_AMBIENT = "ambient";
        public const string PERFORMANCE_SEARCH_SERVER_RESPONSE = "SEARCH_SERVER_RESPONSE";

        public static class KeyName
        {
            /// <summary>
            /// XF86 key names; an ordinal comparison with a key event's name must match the case
            /// exactly.
            /// </summary>
            public const string Search = "XF86Search";
            public const string Exit = "XF86Exit";
            public const string Back = "XF86Back";
        }

        /// <summary>The keys of TuneUtil's major/minor answer.</summary>
        public static class Key
        {
            public const string MajorKey = "major";
            public const string MinorKey = "minor";
        }

        /// <summary>
        /// APP here is "app", which differs from CategoryID.APPS ("APP") only in case, so an
        /// ordinal comparison treats the two as different.
        /// </summary>
        public static class ContextID
        {
            public const string GAME_HUB = "gamehub";
            public const string APP = "app";
            public const string ART = "art";
            public const string AMBIENT = "ambient";
        }

        public static class RequestState
        {
            /// <summary>
            /// Lower-case status words; "OK" would not match in an ordinal comparison.
            /// </summary>
            public const string OK = "ok";
            public const string FAIL = "fail";
        }

        public static class Popup
        {
            /// <summary>
            /// Named small integers 0, 1 and 2, with no other meaning attached in this class.
            /// </summary>
            public const int INDEX_ZERO = 0;
            public const int NUM_ONE = 1;
            public const int NUM_TWO = 2;
        }

        /// <summary>
        /// Members take their numbers from ItemViewType, which works only because those fields are
        /// const. VIEW_TYPE_VERTICAL and VIEW_TYPE_HORIZON both equal 2 (THUMB_PROGRAM_VIEW), so
        /// ToString on 2 may give either name, and a switch cannot list both.
        /// VIEW_TYPE_RECENT_LIFESTYLE takes the art value 10002.
        /// </summary>
        public enum ViewType
        {
            VIEW_TYPE_VERTICAL = ItemViewType.THUMB_PROGRAM_VIEW,
            VIEW_TYPE_HORIZON = ItemViewType.THUMB_PROGRAM_VIEW,
            VIEW_TYPE_GRIDVIEW = ItemViewType.THUMB_PROGRAM_MORE_ICON_VIEW,
            VIEW_TYPE_RECENT_APP = ItemViewType.RECENT_THUMB_APPS_VIEW,
            VIEW_TYPE_RECENT_LIFESTYLE = ItemViewType.RECENT_THUMB_ART_VIEW,
            VIEW_TYPE_RECENT_GAME = ItemViewType.RECENT_THUMB_GAME_VIEW,
            VIEW_TYPE_RECENT_PROGRAM = ItemViewType.RECENT_THUMB_PROGRAM_VIEW,
        }
    }
}
