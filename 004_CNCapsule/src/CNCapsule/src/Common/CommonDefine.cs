/*
 * Collects app-wide constants and a few shared mutable statics: app ids, a special model list,
 * resize policies, text colors, setting and logging keys, event names, UI unit sizes, several type
 * enums, and the VIF and detail-view flags. Most members are const or readonly. The UI sizing
 * fields, ORIENTATION, SpecialModelIds and the fields in the state classes are plain statics that
 * any code may change at run time, and those changes are seen process-wide.
 */
using System.Collections.Generic;
using Tizen.NUI;
using TextResouce = TextResources.TextResources;

namespace Tizen.TV.Service.CNCapsule
{
    public class CommonDefine
    {
        public static readonly string APP_ID = "com.quavilor.tv.cnvoice-assistant";
        /// <summary>
        /// Compared with the configured default assistant at startup. AppLauncher targets the same
        /// value as a literal, so the two must be changed together.
        /// </summary>
        public static readonly string BIXBY_VA_APP_ID = "org.tizen.voice-app";
        public static readonly string[] SpecialModelId_Str = {
            "20_NIKEL_UHD_CN3"
        };
        /// <summary>
        /// A mutable list copied from SpecialModelId_Str at type load, so entries added to this
        /// list do not change the array.
        /// </summary>
        public static List<string> SpecialModelIds = new List<string>(SpecialModelId_Str);
        /// <summary>
        /// Both the width and height fill names map to FILL_TO_PARENT; the names only mark which
        /// axis they are used for.
        /// </summary>
        public const Tizen.TV.FLUX.Component.ResizePolicyTypes W_ALL_FILL = Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT, H_ALL_FILL = Tizen.TV.FLUX.Component.ResizePolicyTypes.FILL_TO_PARENT;
        /// <summary>
        /// H_ALL_UNIT means a fixed size, H_ALL_SELF sizes to the children, and H_ALL_MORE keeps a
        /// minimum size.
        /// </summary>
        public const Tizen.TV.FLUX.Component.ResizePolicyTypes H_ALL_UNIT = Tizen.TV.FLUX.Component.ResizePolicyTypes.FIXED, H_ALL_SELF = Tizen.TV.FLUX.Component.ResizePolicyTypes.FIT_TO_CHILDREN, H_ALL_MORE = Tizen.TV.FLUX.Component.ResizePolicyTypes.KEEP_MINIMUM;
        /// <summary>
        /// White at 0.5 alpha. A new Color is built on every call, so callers can modify it without
        /// affecting each other.
        /// </summary>
        public static Color getCpLabelColor()
        {
            return new Color(1.0f, 1.0f, 1.0f, 0.5f);
        }

        /// <summary>
        /// The same white at 0.9 alpha, so response text appears stronger than the 0.5 label color.
        /// </summary>
        public static Color getResponseColor()
        {
            return new Color(1.0f, 1.0f, 1.0f, 0.9f);
        }

        public static class FMSKey
        {
            public const string LUXO_SUPPORT = "com.quavilor/featureconf/luxo.lighthome_support";
        }

        public static class KPILoggerDefines
        {
            /// <summary>
            /// Category and event-name constants pair up by log kind: select, view result and voice
            /// hint each have one category and one event name.
            /// </summary>
            public const string SERVICE_NAME = "24_localservice";
            public const string CATEGORY_SELECT = "EV007_VC";
            public const string CATEGORY_VIEW_RESULT = "EV005_VC";
            public const string CATEGORY_VOICE_HINT = "EV006_VC";
            public const string EVENT_NAME_SELECT = "VC_SELECT";
            public const string EVENT_NAME_VOICE_RESULT = "VC_VOICE_RESULT";
            public const string EVENT_NAME_VOICE_HINT = "VC_VOICE_HINTS";
        }

        public static class Event
        {
            /// <summary>
            /// These event names are static readonly rather than const, so callers read them at run
            /// time instead of compiling the values in.
            /// </summary>
            public static readonly string CNCAPSULE_EXIT = "CNCAPSULE_EXIT";
            public static readonly string CNCAPSULE_SHOW_SEARCH_HALF_VIEW = "CNCAPSULE_SHOW_SEARCH_HALF_VIEW";
            public static readonly string CNCAPSULE_CLEAR_SEARCH_DATA = "CNCAPSULE_CLEAR_SEARCH_DATA";
            public static readonly string CNCAPSULE_DESTROY_SEARCH_VIEW = "CNCAPSULE_DESTROY_SEARCH_VIEW";
            public static readonly string CNCAPSULE_HIDE_SEARCH_VIEW = "CNCAPSULE_HIDE_SEARCH_VIEW";
            public static readonly string CNCAPSULE_SEARCH_DATA_READY = "CNCAPSULE_SEARCH_DATA_READY";
        }

        public static class UI
        {
            public static readonly int SEARCH_VOD_ITEM_W = 352;
            public static readonly int SEARCH_VOD_ITEM_H = 200;

            public static readonly int TICKET_LIST_ITEM_HEIGHT = 10;
            public static readonly int RESTUARANT_LIST_ITEM_HEIGHT = 29;
            public static readonly int LANDSCAPE_SCREEN_WIDTH = 240;
            public static readonly int PORTRAIT_SCREEN_WIDTH = 135;
            public static readonly int SINGLE_LIST_SCROLL_DISTANCE = 50;

            /// <summary>
            /// Screen units default to a landscape layout. Height takes the portrait width (135)
            /// and width takes the landscape width (240), which gives a 240 by 135 unit grid. Both
            /// fields can be reassigned at run time.
            /// </summary>
            public static int SCREEN_HEIGHT_UNIT = CommonDefine.UI.PORTRAIT_SCREEN_WIDTH;
            public static int SCREEN_WIDTH_UNIT = CommonDefine.UI.LANDSCAPE_SCREEN_WIDTH;
            public static int RESPONSE_AREA_HEIGHT_UNIT = 27;

            public static readonly int DEFAULT_MOVIEITEM_COUNT_IN_SCREEN = 7;
            public static readonly int DEFAULT_CPITEM_COUNT_IN_SCREEN = 4;
            public static int DEFAULT_TAG_LIST_COUNT = 2;
            /// <summary>
            /// The current orientation, writable and set to landscape by default.
            /// </summary>
            public static Orientation ORIENTATION = Orientation.Landscape;    //landscape:0  Portrait:1
        }

        public static class SearchItemType
        {
            public const string ESA_PARSE_YOUKU_DATA = "youku";
            public const string ESA_PARSE_IQIYI_DATA = "iqiyi";
            public const string ESA_PARSE_TENCENT_DATA = "tencent";
            public const string ESA_PARSE_IMGO_DATA = "imgo";
        }
        public static class UiType
        {
            public const string UI_TYPE_MESSAGE = "message";
            public const string UI_TYPE_TEXT = "text";
            public const string UI_TYPE_FLIGHT_TICKET = "flight_ticket";
            public const string UI_TYPE_TRAIN_TICKET = "train_ticket";
            public const string UI_TYPE_RESTAURANT = "restaurant";
            public const string UI_TYPE_RESET = "reset";
            public const string UI_TYPE_IOT = "iot";
            public const string UI_TYPE_SSO = "sso";
            public const string UI_TYPE_SOURCE = "source";
            public const string UI_TYPE_UTILITY = "utility";
            public const string UI_TYPE_WEATHER_TODAY = "weather_today";
            public const string UI_TYPE_WEATHER_FUTURE = "weather_future";
            public const string UI_TYPE_WEATHER_WEEK = "weather_week";
            public const string UI_TYPE_WEATHER_INDEX = "weather_index";
            public const string UI_TYPE_WEATHER_SPECIAL_MOMENT = "weather_special_moment";
            public const string UI_TYPE_SEARCH = "search";
            public const string UI_TYPE_SOURCEPICK = "source_pick";
        }

        public static class DomainType
        {
            public const string DOMAIN_NO_RESULT = "no result";
            public const string DOMAIN_ENCYCLOPEDIA = "Baike";
        }

        /// <summary>
        /// Landscape is 0 and Portrait is 1. Every later name is an alias with the value 0, so a
        /// switch on this enum cannot tell those aliases apart from Landscape.
        /// </summary>
        public enum Orientation
        {
            Landscape,
            Portrait,
            LANDSCAPE = Landscape, HORIZONTAL = Landscape, Horizontal = Landscape, PORTRAIT_INVERTED = Landscape
        }

        /// <summary>
        /// Min (0) and Max (13) sit outside the real list kinds, which run from Restaurant (1) to
        /// MOVIE_SOURCE_PICKER (12).
        /// </summary>
        public enum ListType
        {
            Min,
            Restaurant,
            Ticket,
            SSO, // smart switch over
            SOURCE,
            IOT,
            RESET,
            Search,
            CAPSULE,
            MOVIE_COMMON,
            MOVIE_CP1,
            MOVIE_CP3,
            MOVIE_SOURCE_PICKER,
            Max
        }

        public enum SearchRequestType
        {
            Default,
            CpSupportSituation,
            ReturnSelected
        }

        /// <summary>
        /// Shared mutable state for the current voice result, readable and writable from anywhere
        /// in the process.
        /// </summary>
        public static class VIFState
        {
            public static bool isInit = false;
            public static string fallbackMessage = "";
            public static string rawData = "";
            public static string sessionId = "";
            public static bool isPlayUtterance = false;
            public static bool isFuzzySearch = false;
            public static bool isFullscreenNeeded = false;

            /// <summary>
            /// Resets only the fallback message, the raw data and the utterance flag. isInit,
            /// sessionId, isFuzzySearch and isFullscreenNeeded keep their values across calls.
            /// </summary>
            public static void ClearState()
            {
                fallbackMessage = "";
                rawData = "";
                isPlayUtterance = false;
            }
        }

        /// <summary>
        /// Static flags for the detail view, shared process-wide rather than held per view.
        /// </summary>
        public static class DetailViewState
        {
            public static bool isShown = false;
            public static bool launchFromAOV = false;
        }

        /// <summary>
        /// Min (0) and Max (5) bound the real linear layout kinds, which run from WeatherWeek (1)
        /// to WeatherToday (4).
        /// </summary>
        public enum LinearType
        {
            Min,
            WeatherWeek,
            WeatherIndex,
            LifeIndex,
            WeatherToday,
            Max
        }

        /// <summary>
        /// Only WeatherIndex (1) lies between the Min and Max bounds.
        /// </summary>
        public enum GridType
        {
            Min,
            WeatherIndex,
            Max
        }

        /// <summary>
        /// Settings key paths that callers pass as plain strings.
        /// </summary>
        public static class Vconf
        {
            public const string DEVICE_PSID = "db/adagent/psid";
            public const string DEVICE_DUID = "db/comss/duid";
            public const string DEVICE_MODEL_ID = "db/comss/modelid";
            public const string DEVICE_INFO_LINK = "db/comss/infolinkversion";
            public const string COUNTRY_CODE = "db/comss/countrycode";
            public const string LANGUAGE = "db/menu_widget/language";
            public const string DB_MENU_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
            public const string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
            public const string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";
            public const string EDEN_APPNAME = "db/first_screen/type";
            public const string DEFAULT_VA_APPID = "db/multi-assistant/default_assistant_appid";
            public const string VOICEAPP_STATUS = "db/voice-app/voice_app_status";
            public const string IOT_SERVER = "db/cnmedia/iot_app";
            public const string DIALECT_TTS = "db/mybixby/bixby_voice_eng";
        }

        /// <summary>
        /// Unknown (6) comes after the six named message types.
        /// </summary>
        public enum MessagePortEventType
        {
            ShowView,
            TTSFinished,
            AppLaunched,
            Select,
            PageOperation,
            FarFieldCmd,
            Unknown
        }

        public enum ViewResultType
        {
            Success,
            Invalid_Location,
            Invalid_Date,
            No_Search_Result,
            Error,
        }

        public enum FarFieldCmd
        {
            PLAY_MV_BY_VOICE,
            EXPAND,
            PLAY
        }

        public enum ViewState
        {
            /// <summary>
            /// View is running and visible
            /// </summary>
            RUNNING = 0,
            /// <summary>
            /// View is running but invisible
            /// </summary>
            HIDE,
            /// <summary>
            /// View is disposed 
            /// </summary>
            DISPOSED
        }
        public static class FarFieldActionType
        {
            public const string NONE = "";
            public const string SEARCH = "search";
            public const string OPEN = "open";
        }
    }
}
