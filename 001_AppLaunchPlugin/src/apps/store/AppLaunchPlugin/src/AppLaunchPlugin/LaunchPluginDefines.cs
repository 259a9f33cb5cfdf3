using System;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Launch plugin defines
    /// </summary>
    internal class LaunchPluginDefines
    {
        /// <summary>
        /// Application type
        /// </summary>
        public enum AppType
        {
            /// <summary>
            /// native app
            /// </summary>
            eNativeApp = 0,

            /// <summary>
            /// web app
            /// </summary>
            eWebApp = 1,

            /// <summary>
            /// CS# app
            /// </summary>
            eCsharpApp = 2
        };

        /// <summary>
        /// Launch_Helper return val
        /// </summary>
        public enum LAUNCH_HELPER_RETURN_VAL
        {
            /// <summary>
            /// launch app success
            /// </summary>
            LAUNCH_SUCCEED = 1,

            /// <summary>
            /// parameter error
            /// </summary>
            PARAMA_ERROR = 2,

            /// <summary>
            /// parameter normal
            /// </summary>
            PARAMA_NORMAL = 3,

            /// <summary>
            /// enter detail
            /// </summary>
            ENTERINTO_DETAIL = 4,

            /// <summary>
            /// need uninstall
            /// </summary>
            NEED_TO_UNINSTALL = 5,

            /// <summary>
            /// display login popup
            /// </summary>
            DISPLAY_LOGIN_POPUP = 6,

            /// <summary>
            /// display update popup
            /// </summary>
            DISPLAY_UPDATE_POPUP = 7,

            /// <summary>
            ///  need account certification
            /// </summary>
            NEED_ACCOUNT_CERTIFICATION = 8,

            /// <summary>
            /// deny age verified
            /// </summary>
            DENY_AGE_VERIFIED = 9,

            /// <summary>
            /// need install apps
            /// </summary>
            NEED_INSTALL_APPS = 10,

            /// <summary>
            /// update success
            /// </summary>
            UPDATE_SUCCESS = 11,

            /// <summary>
            /// not enough storage
            /// </summary>
            NOT_ENOUGH_STORAGE = 12,

            /// <summary>
            /// gamepad popup canceled
            /// </summary>
            GAMEPAD_POPUP_CANCELED = 13,

            /// <summary>
            /// gamepad connection guide
            /// </summary>
            GAMEPAD_CONNECTION_GUIDE = 14,

            /// <summary>
            /// game tnc canceled
            /// </summary>
            GAME_TNC_CANCELED = 15,

            /// <summary>
            /// popup expired
            /// </summary>
            POPUP_EXPIRED = 16,

            /// <summary>
            /// popup terminated
            /// </summary>
            POPUP_TERMINATED = 17,

            /// <summary>
            /// display gamepad popup
            /// </summary>
            DISPLAY_GAMEPAD_POPUP = 18,

            /// <summary>
            /// terminate popup canceled
            /// </summary>
            TERMINATE_POPUP_CANCELED = 19,

            /// <summary>
            /// uninstall success
            /// </summary>
            UNINSTALL_APP_SUCCESS = 20,

            /// <summary>
            /// Exception raised when send response
            /// </summary>
            SEND_RESPONSE_EXCEPTION = -1000
        }

        /// <summary>
        /// Launch_Helper app type
        /// </summary>
        public enum LaunchType
        {
            /// <summary>
            /// no param
            /// </summary>
            eEmpty = 0,

            /// <summary>
            /// normal launch
            /// </summary>
            eNormal = 1,

            /// <summary>
            /// generic launch
            /// </summary>
            eNative = 2,

            /// <summary>
            /// force launch
            /// </summary>
            eForce = 3,

            /// <summary>
            /// deep link launch
            /// </summary>
            eDeeplink = 4,

            /// <summary>
            /// preload launch
            /// </summary>
            ePreload = 5,

            /// <summary>
            /// background launch
            /// </summary>
            eBackground = 6,

            /// <summary>
            /// background and deep link launch
            /// </summary>
            eBackgroundAndDeeplink = 7,
        };

        /// <summary>
        /// These ids are const, so their values are copied into every assembly that reads them at
        /// compile time. Changing one means rebuilding those assemblies as well.
        /// </summary>
        public const string NETFLIX_APPID = "Netflix";
        public const string AMAZON_APPID = "AmazonInstantVideo";
        public const string YOUTOBE_APPID = "YouTobe";
        public const string YOUTUBE_PATH = "rtc/memory/WebApp/9Ur5IzDKqV.TizenYouTube_URL";
        public const string YOUTUBE_FILE_PATH = "/opt/usr/apps/voltapps/youtube_file.txt";

        /// <summary>
        /// This is a mutable static field, not a const. Readers get the current value at run time,
        /// and any code in the process can overwrite it.
        /// </summary>
        public static string AppLaunchPluginVersion = "1.23.05221";

        /// <summary>
        /// Static readonly fixes the value once the type initializes. Unlike a const, it is read at
        /// run time rather than copied into callers.
        /// </summary>
        public static readonly string DB_GAMINGHUB_SUPPORTED_CLOUDGAMES = "db/gamehome/gamelist";

        /// <summary>
        /// Launch type.
        /// </summary>
        public const string LAUNCHTYPE_DEFAULT = "default";
        /// <summary>
        /// The capitalization of these strings is part of the value, for example "BackGround" and
        /// "PreLoad". An ordinal comparison against a differently cased string will not match.
        /// </summary>
        public const string LAUNCHTYPE_FORCE = "ForceLaunch";
        public const string LAUNCHTYPE_DEEPLINK = "DeepLink";
        public const string LAUNCHTYPE_PRELOAD = "PreLoad";
        public const string LAUNCHTYPE_BACKGROUND = "BackGround";
        public const string LAUNCHTYPE_BCANDDEEPLINK = "BackgroundAndDeeplink";

        /// <summary>
        /// popup type
        /// </summary>
        public const string POPUP_TYPE_SMALL_BOTTOM = "P_PopupSmallBottom_01";


        /// <summary>
        /// Popup type.
        /// </summary>
        public enum PopupType
        {
            /// <summary>
            /// NONE and MAX are sentinels outside the real range of 0 to 7. MAX equals the count of
            /// real popup types, so new types go before it and MAX must grow with them.
            /// </summary>
            NONE = -1,
            NeedLoginPopup = 0,
            NeedUpdatePopup = 1,
            CSFUpdatePopup = 2,
            GamepadConnectionPopup = 3,
            AccountAgeTooSmallPopup = 4,
            AccountNoAgeInfoPopup = 5,
            PinPopup = 6,
            ToastPopup = 7,
            MAX = 8 //end
        };

        #region AAF Plugin
        /// <summary>
        /// eAccountAppCheck
        /// </summary>
        public enum LAUNCH_HELPER_CHECK_INSTALL
        {
            /// <summary>
            /// CHECK_INSTALL_WAS_ERROR
            /// </summary>
            CHECK_INSTALL_WAS_ERROR = -2,
            /// <summary>
            /// CHECK_INSTALL_NOT_INSTALLED
            /// </summary>
            CHECK_INSTALL_NOT_INSTALLED
        };

        /// <summary>
        /// eCheckAppGamepad
        /// </summary>
        public enum LAUNCH_HELPER_CHECK_GAMEPAD
        {
            /// <summary>
            /// GAMEPAD_ERROR
            /// </summary>
            GAMEPAD_ERROR = -1,

            /// <summary>
            /// GAMEPAD_NOT_CONNECTED
            /// </summary>
            GAMEPAD_NOT_CONNECTED,

            /// <summary>
            /// GAMEPAD_CONNECTED
            /// </summary>
            GAMEPAD_CONNECTED
        };

        /// <summary>
        /// eCheckAppDualshock
        /// </summary>
        public enum LAUNCH_HELPER_CHECK_DUALSHOCK
        {
            /// <summary>
            /// DUALSHOCK_ERROR
            /// </summary>
            DUALSHOCK_ERROR = -1,

            /// <summary>
            /// DUALSHOCK_NOT_CONNECTED
            /// </summary>
            DUALSHOCK_NOT_CONNECTED,

            /// <summary>
            /// DUALSHOCK_CONNECTED
            /// </summary>
            DUALSHOCK_CONNECTED
        };

        /// <summary>
        /// eAccountAppSignIn
        /// </summary>
        public enum LAUNCH_HELPER_LOGIN_STATE
        {
            /// <summary>
            /// SSO_SHOW_ERROR
            /// </summary>
            SSO_SHOW_ERROR = -2,

            /// <summary>
            /// SSO_LOGIN_STATE_ERROR
            /// </summary>
            SSO_LOGIN_STATE_ERROR,

            /// <summary>
            /// SSO_LOGIN_CANCELED_BY_USER
            /// </summary>
            SSO_LOGIN_CANCELED_BY_USER,

            /// <summary>
            /// SSO_LOGIN_ALREADY_LOGEDIN
            /// </summary>
            SSO_LOGIN_ALREADY_LOGEDIN,

            /// <summary>
            /// SSO_LOGIN_SUCCESS_BY_USER
            /// </summary>
            SSO_LOGIN_SUCCESS_BY_USER,

            /// <summary>
            /// SSO_LOGIN_FAILED
            /// </summary>
            SSO_LOGIN_FAILED
        };


        /// <summary>
        /// eAccountAppLogin
        /// </summary>
        public enum LAUNCH_HELPER_TNC_AGREE
        {
            /// <summary>
            /// SSO_SHOW_TNC_AGREED_ERROR
            /// </summary>
            SSO_SHOW_TNC_AGREED_ERROR = -2,

            /// <summary>
            /// SSO_TNC_AGREED_STATE_ERROR
            /// </summary>
            SSO_TNC_AGREED_STATE_ERROR,

            /// <summary>
            /// SSO_TNC_AGREED_CANCELED_BY_USER
            /// </summary>
            SSO_TNC_AGREED_CANCELED_BY_USER,

            /// <summary>
            /// SSO_TNC_AGREED_SUCCESS_BY_USER
            /// </summary>
            SSO_TNC_AGREED_SUCCESS_BY_USER,

            /// <summary>
            /// SSO_TNC_AGREED_ALREADY_AGREED
            /// </summary>
            SSO_TNC_AGREED_ALREADY_AGREED
        };
        #endregion

        #region MAS Plugin

        /// <summary>
        /// MasAppDetail enter detail page
        /// </summary>
        public enum LAUNCH_HELPER_DETAIL_PAGE
        {
            /// <summary>
            /// DETAIL_PAGE_ERROR
            /// </summary>
            DETAIL_PAGE_ERROR = -1,

            /// <summary>
            /// DETAIL_PAGE_GAME
            /// </summary>
            DETAIL_PAGE_GAME,

            /// <summary>
            /// DETAIL_PAGE_APPS
            /// </summary>
            DETAIL_PAGE_APPS
        };

        /// <summary>
        /// MasAppAccountCertification
        /// </summary>
        public enum LAUNCH_HELPER_ACCOUNT_CERTIFICATION
        {
            /// <summary>
            /// ERROR_CERTIFICATION
            /// </summary>
            ERROR_CERTIFICATION = -1,

            /// <summary>
            /// NEED_CERTIFICATION
            /// </summary>
            NEED_CERTIFICATION,

            /// <summary>
            /// ALREADY_CERTIFICATED
            /// </summary>
            ALREADY_CERTIFICATED
        };

        /// <summary>
        /// MasAppLaunchApp
        /// </summary>
        public enum LAUNCH_HELPER_LAUNCH_APP
        {
            /// <summary>
            /// LAUNCH_APP_FAILED
            /// </summary>
            LAUNCH_APP_FAILED = -1,

            /// <summary>
            /// LAUNCH_APP_SUCCESS
            /// </summary>
            LAUNCH_APP_SUCCESS,

            /// <summary>
            /// LAUNCH_APP_PARAM_ERROR
            /// </summary>
            LAUNCH_APP_PARAM_ERROR

        };

        /// <summary>
        /// MasAppCheckUpdate
        /// </summary>
        public enum LAUNCH_HELPER_UPDATE
        {
            /// <summary>
            /// NOT_ENOUGH_MEMORY
            /// </summary>
            NOT_ENOUGH_MEMORY = -1,

            /// <summary>
            /// GET_MEMORY_ERROR
            /// </summary>
            GET_MEMORY_ERROR,

            /// <summary>
            /// ERROR_UPDATE
            /// </summary>
            ERROR_UPDATE,

            /// <summary>
            /// UPDATE_LATER
            /// </summary>
            UPDATE_LATER,

            /// <summary>
            /// UPDATING
            /// </summary>
            UPDATING,

            /// <summary>
            /// SUCCESS_UPDATE
            /// </summary>
            SUCCESS_UPDATE,

            /// <summary>
            /// UPDATE_NONE
            /// </summary>
            UPDATE_NONE
        };


        /// <summary>
        /// MasAppTerminateApp
        /// </summary>
        public enum LAUNCH_HELPER_POPUP_RETURN_VAL
        {
            /// <summary>
            /// POPUP_AUL_LAUNCH_FAILED
            /// </summary>
            POPUP_AUL_LAUNCH_FAILED = -1,

            /// <summary>
            /// POPUP_LOGIN_SIGNIN
            /// </summary>
            POPUP_LOGIN_SIGNIN,

            /// <summary>
            /// POPUP_LOGIN_CANCELED
            /// </summary>
            POPUP_LOGIN_CANCELED,
            /// <summary>
            /// POPUP_UPDATE
            /// </summary>
            POPUP_UPDATE,

            /// <summary>
            /// POPUP_UPDATE_LATER
            /// </summary>
            POPUP_UPDATE_LATER,

            /// <summary>
            /// POPUP_UPDATE_CANCEL
            /// </summary>
            POPUP_UPDATE_CANCEL,

            /// <summary>
            /// POPUP_PIN_CANCEL
            /// </summary>
            POPUP_PIN_CANCEL,
            /// <summary>
            /// POPUP_PIN_UNLOCK_SUCCESS
            /// </summary>
            POPUP_PIN_UNLOCK_SUCCESS,

            /// <summary>
            /// POPUP_GAMEPAD_OPEN
            /// </summary>
            POPUP_GAMEPAD_OPEN,

            /// <summary>
            /// POPUP_GAMEPAD_CANCELED
            /// </summary>
            POPUP_GAMEPAD_CANCELED,
            /// <summary>
            /// POPUP_GAMEPAD_CONNECTION_GUIDE
            /// </summary>
            POPUP_GAMEPAD_CONNECTION_GUIDE,

            /// <summary>
            /// POPUP_OK_CERTIFICATION
            /// </summary>
            POPUP_OK_CERTIFICATION,

            /// <summary>
            /// POPUP_OK_AUTHENTICATE
            /// </summary>
            POPUP_OK_AUTHENTICATE,

            /// <summary>
            /// POPUP_ABNORMAL_CASE
            /// </summary>
            POPUP_ABNORMAL_CASE,

            /// <summary>
            /// CONTINUE_LOGIC
            /// </summary>
            CONTINUE_LOGIC,

            /// <summary>
            /// POPUP_TIMEOUT
            /// </summary>
            POPUP_TIMEOUT,

            /// <summary>
            /// POPUP_TERMINATED
            /// </summary>
            POPUP_TERMINATED_BY_USER,

            /// <summary>
            /// POPUP_TERMINATE_CANCELED
            /// </summary>
            POPUP_TERMINATE_CANCELED,

            /// <summary>
            /// TERMINATE_APP_SUCCESS
            /// </summary>
            TERMINATE_APP_SUCCESS,

            /// <summary>
            /// TERMINATE_APP_FAILED
            /// </summary>
            TERMINATE_APP_FAILED,
        };


        /// <summary>
        /// Popup result, as LAUNCH_HELPER_POPUP_RETURN_VAL
        /// </summary>
        public enum PopupResult
        {
            /// <summary>
            /// Each member takes its number from LAUNCH_HELPER_POPUP_RETURN_VAL, whose members
            /// after -1 are implicit, so reordering or inserting there shifts these values too.
            /// Currently RESULT_OK is 0, RESULT_FAIL is 1, RESULT_UPDATE is 2 and
            /// RESULT_UPDATELATER is 3.
            /// </summary>
            RESULT_OK = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_LOGIN_SIGNIN,
            RESULT_FAIL = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_LOGIN_CANCELED,
            RESULT_UPDATE = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE,
            RESULT_UPDATELATER = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE_LATER,
            /// <summary>
            /// The gamepad results are 7, 8 and 9, skipping the PIN results at 5 and 6.
            /// </summary>
            PopupGamepadGameLoad = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_OPEN,
            PopupGamepadCancel = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_CANCELED,
            PopupGamepadGuide = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_CONNECTION_GUIDE,
            /// <summary>
            /// These share values with RESULT_UPDATE (2) and RESULT_UPDATELATER (3). A switch
            /// cannot list both names for one value, and ToString of 2 or 3 may yield either name.
            /// CLOSED_WITHOUT_ACTION is 4.
            /// </summary>
            WEB_EVENT_POPUP_RESULT_CONFIRM = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE,
            WEB_EVENT_POPUP_RESULT_CANCELED = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE_LATER,
            WEB_EVENT_POPUP_RESULT_CLOSED_WITHOUT_ACTION = LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE_CANCEL,
        };

        /// <summary>
        /// Event codes 13 to 19 overlap numerically with LAUNCH_HELPER_RETURN_VAL values 13 to 19,
        /// such as GAMEPAD_POPUP_CANCELED. A bare int carrying one of them can only be read once it
        /// is known which set it came from.
        /// </summary>
        public const int PLUGIN_EVENT_SHOW_SSO_LOGIN_POPUP = 13;
        public const int PLUGIN_EVENT_SHOW_UPDATE_POPUP = 14;
        public const int PLUGIN_EVENT_SHOW_PIN_POPUP = 15;
        public const int PLUGIN_EVENT_SHOW_GAMEPAD_POPUP = 16;
        public const int PLUGIN_EVENT_ENTER_DETAIL = 17;
        public const int PLUGIN_EVENT_START_UPDAING = 18;
        public const int PLUGIN_EVENT_KPIINFO = 19;



        /// <summary>
        /// Download and install events occupy 100 to 111. Keep them clear of the 130 and 150 blocks
        /// below so the ranges stay distinct.
        /// </summary>
        public const int WAS_EVENT_INSTALL_START = 100;
        public const int WAS_EVENT_DOWNLOAD_PROGRESS = 101;
        public const int WAS_EVENT_DOWNLOAD_SUCCESS = 102;
        public const int WAS_EVENT_DOWNLOAD_FAILED = 103;
        public const int WAS_EVENT_DOWNLOAD_CANCELED = 104;
        public const int WAS_EVENT_INSTALL_PLUGIN = 105;
        public const int WAS_EVENT_DOWNLOAD_PLUGIN_FAILED = 106;
        public const int WAS_EVENT_INSTALL_PLUGIN_SUCCESS = 107;
        public const int WAS_EVENT_INSTALL_PLUGIN_FAILED = 108;

        public const int WAS_EVENT_INSTALL_PROGRESS = 109;
        public const int WAS_EVENT_INSTALL_SUCCESS = 110;
        public const int WAS_EVENT_INSTALL_FALIED = 111;

        /// <summary>
        /// Cancel results start at 130, leaving 112 to 129 unused.
        /// </summary>
        public const int WAS_EVENT_INSTALL_CANCELED_SUCCESS = 130;
        public const int WAS_EVENT_INSTALL_CANCELED_FAILED = 131;

        /// <summary>
        /// Launch results are 150 to 155. Like the other blocks, they are const and are compiled
        /// into callers as literals.
        /// </summary>
        public const int PLUGIN_LAUNCH_RESULT_LAUNCHED = 150;
        public const int PLUGIN_LAUNCH_RESULT_LAUNCH_START = 151;
        public const int PLUGIN_LAUNCH_RESULT_RESUME = 152;
        public const int PLUGIN_LAUNCH_RESULT_RESUME_FAILED = 153;
        public const int PLUGIN_LAUNCH_RESULT_SHOWED = 154;
        public const int PLUGIN_LAUNCH_RESULT_FAILED = 155;


        #endregion
    }
}
