/*
 * Gathers the constant values the Apps tab service shares. These cover package names,
 * feature-configuration and settings key strings, and event names passed between components. They
 * also cover UI class and category IDs, enums for views, thumbnails, menus, app status and message
 * boxes, layout sizes and scales, and the keys read from server JSON responses. Nothing here has
 * behaviour: every member is a const, a static field or an enum, so callers read them directly
 * with no call order to respect. Const values are copied into calling code at compile time, while
 * static readonly fields are read at run time, so changing a const means rebuilding every assembly
 * that uses it.
 */
using System;

namespace Tizen.TV.Service.AppsCommon
{
    public static class AppsCommonDefine
    {
        /// <summary>
        /// Declared static readonly rather than const, so code in other assemblies reads the
        /// current value at run time instead of a copy fixed when it was compiled.
        /// </summary>
        public static readonly string AppsVersion = "7.23.12111";
        public const string AppsPackageName = "com.quavilor.tv.store";
        /// <summary>
        /// Unlike its neighbours this field is neither const nor readonly, so any code may reassign
        /// it at run time and every later reader gets the new value.
        /// </summary>
        public static string NetFlix_ID = "3201907018807";
        public const string PKG_NAME_APPSTAB_BP = "com.quavilor.tv.home.apps";
        public const string PKG_NAME_SYSPOPUP = "org.tizen.alert-syspopup";
        public const string PKG_NAME_SAFCOMMONPLUGIN = "com.quavilor.tv.SAFCommonPlugin";

        // Feature configuration keys
        public const string FMSKeyInfoStart = "com.quavilor/featureconf/";
        /// <summary>
        /// Each FMSKeyInfo key is the FMSKeyInfoStart prefix followed by a feature name, so a key
        /// can also be built or recognised by that prefix. Width and height keys come in separate
        /// pairs, one pair for the panel and one for graphics.
        /// </summary>
        public const string FMSKeyInfoPanelResolutionWidth = "com.quavilor/featureconf/panel_resolution_width";
        public const string FMSKeyInfoPanelResolutionHeight = "com.quavilor/featureconf/panel_resolution_height";
        public const string FMSKeyInfoB2bOptionSupport = "com.quavilor/featureconf/product.b2b_option_support";
        public const string FMSKeyInfoGraphicsMaxResolutionWidth = "com.quavilor/featureconf/graphics.max_resolution_width";
        public const string FMSKeyInfoGraphicsMaxResolutionHeight = "com.quavilor/featureconf/graphics.max_resolution_height";

        // AppsCommon MenuEvent
        public const string EVENT_MAIN_DATA_READY = "EVENT_MAIN_DATA_READY";
        /// <summary>
        /// Each EVENT_ constant in this block holds a string identical to its own name, so logs and
        /// string comparisons show the same text as the code. EVENT_PIN_ACCEPTED further down does
        /// not follow this, its value lacking the EVENT_ prefix.
        /// </summary>
        public const string EVENT_RECOMMENDED_DATA_READY = "EVENT_RECOMMENDED_DATA_READY";
        public const string EVENT_EDITOR_CHOICE_DATA_READY = "EVENT_EDITOR_CHOICE_DATA_READY";
        public const string EVENT_BEST_APPS_DATA_READY = "EVENT_BEST_APPS_DATA_READY";
        public const string EVENT_RECOMMENDATION_ROW_DATA_READY = "EVENT_RECOMMENDATION_ROW_DATA_READY";
        public const string EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE = "EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE";
        public const string EVENT_PARSE_RECOMMEND_DATA_COMPLETE = "EVENT_PARSE_RECOMMEND_DATA_COMPLETE";
        public const string EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE = "EVENT_PARSE_EDITORCHOICE_DATA_COMPLETE";
        public const string EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE = "EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE";
        public const string EVENT_DEACTIVE_HIDE_POPUP = "EVENT_DEACTIVE_HIDE_POPUP";
        public const string EVENT_RETRY_REQUEST_MAIN_DATA = "EVENT_RETRY_REQUEST_MAIN_DATA";
        public const string EVENT_ON_APPS_TAB_FOCUSED = "EVENT_ON_APPS_TAB_FOCUSED";
        public const string EVENT_MAINTAIN_BASIC_APPS_LIST = "EVENT_MAINTAIN_BASIC_APPS_LIST";
        public const string EVENT_NO_MAIN_CONTENT_DATA = "EVENT_NO_MAIN_CONTENT_DATA";
        public const string EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE = "EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE";
        public const string EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE = "EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE";
        public const string EVENT_UPDATE_DOWNLOADED_LIST = "EVENT_UPDATE_DOWNLOADED_LIST";
        public const string EVENT_UPDATE_START = "EVENT_UPDATE_START";
        public const string EVENT_APP_LIST_SYNC = "EVENT_APP_LIST_SYNC";
        public const string EVENT_APP_SYNC_COMPLETED = "EVENT_APP_SYNC_COMPLETED";
        public const string EVENT_APP_SYNC_FAILED  = "EVENT_APP_SYNC_FAILED";
        public const string EVENT_INSTALL_SUCCESS  = "EVENT_INSTALL_SUCCESS";
        public const string EVENT_UNINSTALL_SUCCESS = "EVENT_UNINSTALL_SUCCESS";

        // AppsTab ClassID
        public const string CLASSID_APPSTAB = "d/apps.tab";
        /// <summary>
        /// The content class IDs extend the tab ID with dotted suffixes, tab then content then
        /// layer then tile, so each ID begins with the full text of the one before it.
        /// </summary>
        public const string CLASSID_CONTENT_CATEGORY = "d/apps.tab.content";
        public const string CLASSID_CONTENT_LAYER = "d/apps.tab.content.layer";
        public const string CLASSID_CONTENT_TILE = "d/apps.tab.content.layer.tile";

        // AppsTab CategoryID
        public const string CategoryID_Content = "CategoryID_Content";
        // AppsTab Tile Type
        public class AppsTileType
        {
            /// <summary>
            /// Tile types are compared as exact strings, so each value, VPATDownloadaedAppTile
            /// included, must keep its spelling wherever it is matched.
            /// </summary>
            public const string VPATAppContentTile = "VPATAppContentTile";
            public const string VPATDownloadaedAppTile = "VPATDownloadaedAppTile";
            public const string VPATGroupContentTile = "VPATGroupContentTile";
            public const string VPATGenreContentTile = "VPATGenreContentTile";
            public const string VPATSettingOptionTile = "VPATSettingOptionTile";
            public const string VPATPreviewGuide = "VPATPreviewGuide";
        }
        // AppsTab CategoryID Type
        public class CategoryIdType
        {
            /// <summary>
            /// Category IDs are upper-case strings. Downloaded is also the base of
            /// ATDOWNLOADED_CATEGORY_SETCTION_INSTANCEID further down.
            /// </summary>
            public const string Recommended = "RECOMMENDED";
            public const string Downloaded = "DOWNLOADED";
            public const string PopularThisWeek = "POPULAR_THIS_WEEK";
            public const string EditorsChoice = "EDITORSCHOICE";
            public const string GroupContent = "GROUPCONTENT";
            public const string GenreContent = "GENRE";
            public const string SettingOption = "SETTING";
            public const string ProvidedByQuavilor = "PROVIDEDBYQUAVILOR";
            public const string BESTAPPS = "BESTAPPS";
            public const string ATLiveTVBanner = "ATLIVETVBANNER";
        }
        public const string POPUP_TYPE_SMALL_BOTTOM = "P_PopupSmallBottom_01";

        //-------------------------------------------------
        // Desription: Thumbnail resource

        //-------------------------------------------------
        public const string AppDefaultThumbnail = "apps_default_thumbnail_198x198.png";
        /// <summary>
        /// Two icon file names whose names carry their sizes, 152x152 for the regular one and
        /// 208x208 for the _8K one.
        /// </summary>
        public const string FileName_AppLauncher_WasAppIcon = "152x152.png";
        public const string FileName_AppLauncher_WasAppIcon_8K = "208x208.png";

        // Terra ClassID
        public const string CLASSID_TERRABOTTOM = "s/terra.bottom";

        // MediaTop ClassID
        public const string CLASSID_MEDIACATEGORY = "d/media.category";

        // LiveTVBanner ClassID
        public const string CLASSID_LIVETVBANNER = "s/livetv.banner_layer.tvp";

        // messagebox command
        public const string COMMAND_MESSAGEBOX = "AppsTabMessageBoxPopupInfo";

        // User Dicitionary Key
        public const string KEY_BUTTON_CLICKED = "button_clicked";

        // internal Message
        public const string EVENT_PIN_ACCEPTED = "PIN_ACCEPTED";

        /// <summary>
        /// Interval in milliseconds: 2 hours × 60 minutes × 60 seconds × 1000 = 7,200,000.
        /// </summary>
        public static readonly int TimeOfRefreshAppsTab = 7200000;   // 2 Hours.
        /// <summary>
        /// In the same unit as the refresh interval above, so 30000 is a 30-second wait.
        /// </summary>
        public static readonly int TimeOfRetryGetMainData = 30000;

        //1080p or 4K
        public static readonly string RESOLUTION = "1080";

        // for db
        public static readonly string DB_COMSS_DUID            = "db/comss/duid";
        public static readonly string DB_COMSS_MODELID         = "db/comss/modelid";
        public static readonly string DB_COMSS_COUNTRYCODE     = "db/comss/countrycode";
        public static readonly string DB_MENU_WIDGET_LANGUAGE  = "db/menu_widget/language";

        public static readonly string DB_SMARTHUB_TEARMS_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public static readonly string DB_COMSS_ATOKEN          = "db/comss/atoken";

        /// <summary>
        /// Each launcher list has its own db/ key. The keys in this class fall into db/ and memory/
        /// groups, and the memory/ ones are gathered under the MEMORY_ and VCONF_ names further
        /// down.
        /// </summary>
        public static readonly string DB_EDEN_LAUNCHER_LIST        = "db/eden/launcher/list";
        public static readonly string DB_GAME_HOME_LAUNCHER_LIST   = "db/gamehome/launcher/list";
        public static readonly string DB_WORKSPACE_LAUNCHER_LIST   = "db/workspace/launcher/list";
        public static readonly string DB_AMBIENT_LAUNCHER_LIST     = "db/lifestylehome/launcher/list";
        public static readonly string DB_LifePlus_LAUNCHER_LIST    = "db/lifeplus/launcher/list";
        public static readonly string DB_APPSTORE_BR_LOCK          = "db/appstore/brazil_lock_status";

        // MENU_DB_KEY
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM    = "db/menu/system/accessibility/focuszoom";

        //20171128 - for API
        public static readonly string DB_WAS_BTGID        = "db/was/btgid";

        public static readonly string DB_SETTING_PARENTAL_LOCK = "db/menu/security/parental-lock";

        // Add To Home Type.
        public static readonly string DB_ADDTOHOME_TYPE = "db/first_screen/add_to_home_type";

        //Memory Key Define
        public static readonly string MEMORY_WAS_APP_SYNC = "memory/was/appsync";
        public static readonly string MEMORY_WAS_APP_CHANGE = "memory/was/app_change";   // for auto update.
        public static readonly string MEMORY_WAS_APP_INSTALL = "memory/was/app_install";
        public static readonly string MEMORY_WAS_APP_UNINSTALL = "memory/was/app_uninstall";

        public static readonly string MEMORY_DATA_SERVICE_READY = "memory/data-service/ready";

        public static readonly string VCONF_FIRSTSCREEN_STATE = "memory/volt/firstscreen_state";

        public static readonly string VCONF_EDEN_SHOW_STATUS  = "memory/eden/show_status";
        public static readonly string VCONF_EDEN_CURRENT_PAGE = "memory/eden/current_page";
        public static readonly string VCONF_EDEN_CURRENT_TAB  = "memory/eden/current_tab";

        public static readonly string DB_APPSTORE_APP_CACHE = "db/appstore/apps_cache";

        public static readonly string VCONF_APPSTORE_APP_ICON = "memory/appstore/apps_icon";

        //check supported model.
        public static readonly string DB_APPSTORE_IS_APPSTAB_SUPPORT  = "db/appstore/is_appstab_support";

        /// <summary>
        /// View numbers are explicit, so the int stored or compared for a view stays fixed even if
        /// members are reordered.
        /// </summary>
        public enum ViewType
        {
            eMainView = 0,
            eDetailView = 1,
            eGroupView = 2,
        }

        /// <summary>
        /// Members after eThumbnailNone take implicit values counting up by one: eRecommendedIcon
        /// is 1 and eDetailScreenShotThumbnail is 9.
        /// </summary>
        public enum ThumbnailType
        {
            eThumbnailNone = 0,

            eRecommendedIcon,   // RECOMMENDED
            ePopularThisWeekIcon, // POPULAR_THIS_WEEK
            eDownloadedIcon,  // DOWNLOADED
            eSettingIcon,       // SETTING

            eDetailBigIcon,     //detail view big icon
            eDetailRelatedAppIcon, //detail view related app icon

            eAppContentIcon,           // AppContent
            eAppContentThumbnail,    // AppContent

            eDetailScreenShotThumbnail,// detail screen shot

            /// <summary>
            /// eThumbnailTypeMax comes to 10, one past the last real type, so it can size an array
            /// indexed by type or end a loop. Inserting a member before it shifts it and every
            /// later value.
            /// </summary>
            eThumbnailTypeMax
        }

        /// <summary>
        /// Implicit numbering makes Delete 0 and ViewDetail 5.
        /// </summary>
        public enum LongpressMenuItems
        {
            Delete = 0 ,
            AddToHome,
            Lock,
            Move,
            Reinstall,
            ViewDetail,

            /// <summary>
            /// MAX is 6, equal to the count of real menu items before it.
            /// </summary>
            MAX,
        }

        /// <summary>
        /// Values run from None at 0 to AppRemoved at 3.
        /// </summary>
        public enum AppStatus
        {
            None = 0,
            AppInstalling,
            AppInstalled,
            AppRemoved,
            /// <summary>
            /// The upper-case aliases share the values above, so NONE == None. Enum.ToString on a
            /// shared value may return either name, and a switch cannot list both names of one
            /// value as separate cases.
            /// </summary>
            NONE = None,
            INSTALLING = AppInstalling,
            INSTALLED = AppInstalled,
            REMOVED = AppRemoved,
        }

        /// <summary>
        /// Lists the same actions as LongpressMenuItems in a different order: None is 0 and Delete
        /// is 2 here, while Delete is 0 there. Converting between the two enums must therefore go
        /// by name or an explicit map, not by casting the number.
        /// </summary>
        public enum ATSubMenu
        {
            None = 0,
            Move,
            Delete,
            AddToHome,
            Reinstall,
            Lock,
            ViewDetail
        }

        /// <summary>
        /// Every message box type carries an explicit number, so an int received elsewhere maps to
        /// a fixed member regardless of declaration order.
        /// </summary>
        public enum MsgBoxType
        {
            eMsgBoxTypeNone = 0,
            eMsgBoxTypeMemoryFullConnectUsbInstall = 1,
            eMsgBoxTypeDldBeforeRate =2,
            eMsgBoxTypeAppsyncError = 3,
            eMsgBoxTypeNetworkError = 4,
            eMsgBoxTypeInstallFail = 5,
            eMsgBoxTypeRequireNetwork = 6,
            eMsgBoxTypeInvalidCoupon = 7,
            eMsgBoxTypeRateing = 8,
            eMsgBoxTypePin = 9,
            eMsgBoxTypeLatestVersionsOfAllApps = 10,
            eMsgBoxTypeServerErrorGuide = 11,
            eMsgBoxTypeDeleteMyApps = 12,
            /// <summary>
            /// Value 13 is skipped after 12, and 39 after 38, so casting 13 or 39 gives a value
            /// Enum.IsDefined reports as undefined.
            /// </summary>
            eMsgBoxTypeFailDownload = 14,
            eMsgBoxTypeCanntDownloadtousb = 15,
            eMsgBoxTypeSmarthubInfo = 16,
            eMsgBoxTypeNetwork = 17,
            eMsgBoxTypeOptionMenu = 18,
            eMsgBoxTypeContextMenu = 19,
            eMsgBoxTypeDevelop = 20,
            eMsgBoxTypeFailToUninstall = 21,
            eMsgBoxTypeNotSupportMls = 22,
            eMsgBoxTypeUsbNotConnect = 23,
            eMsgBoxTypeSmarthubInfoView = 24,
            eMsgBoxTypeNoAppDelete = 25,
            eMsgBoxTypeDim = 26,
            eMsgBoxTypeAppCanNotDelete = 27,
            eMsgBoxTypeFailAddToHome = 28,
            eMsgBoxTypeDldBeforeAddHome = 29,
            eMsgBoxTypeAlreadyAddAppHomeScreen = 30,
            eMsgBoxTypeRechedMaxximumItemAllowed = 31,
            eMsgBoxTypeInsufficientToUpdate = 32,
            eMsgBoxTypeInsufficientToDownload = 33,
            eMsgBoxTypeInsufficientToDownloadInternal = 34,
            eMsgBoxTypeLaunchHelper = 35,
            eMsgBoxTypeExpiredApp = 36,
            eMsgBoxTypeNeedSignInSso = 37,
            eMsgBoxTypeSetHeaderFail = 38,
            eMsgBoxTypePressReturnButton = 40,
            eMsgBoxTypeConnectSeverError = 41,
            eMsgBoxTypeStoreVersion = 42,
            eMsgBoxTypeFunctionNotSupport = 43,
            eMsgBoxTypeNetworkErrorPopupHTV = 44,
            eMsgBoxTypeServerErrorNetwork = 45,
            eMsgBoxTypeAppNotSupport = 46,
            eMsgBoxTypeGroupEmpty = 47,
            eMsgBoxTypeEUUserCount = 48,
            eMsgBoxTypeBetaTestError = 49,
            eMsgBoxTypeIsNeedUpdate = 50,
            eMsgBoxTypeTermsAgreement = 51,
            /// <summary>
            /// eMsgBoxTypeMax is 100, a ceiling rather than a count, since the highest real member
            /// is 51.
            /// </summary>
            eMsgBoxTypeMax = 100,
            /// <summary>
            /// The shorter aliases reuse existing values; for example ConfirmMsgBox is 51 like
            /// eMsgBoxTypeTermsAgreement, so the two names compare equal.
            /// </summary>
            None = eMsgBoxTypeNone,
            NetErrorMsgBox = eMsgBoxTypeNetworkError,
            BrokenContentsMsgBox = eMsgBoxTypeDeleteMyApps,
            ConfirmMsgBox = eMsgBoxTypeTermsAgreement,
            AppUpdateMsgBox = eMsgBoxTypeIsNeedUpdate,
        }

        /// <summary>
        /// Screenshot and icon sizes are stored as strings, not ints, so code that does arithmetic
        /// on them must parse them first. Screenshots are 312 by 175, while icons and promoted
        /// icons are square.
        /// </summary>
        public static readonly string SCREENSHOT_W = "312";
        public static readonly string SCREENSHOT_H = "175";
        public static readonly string APPICON_W    = "80";
        public static readonly string APPICON_H    = "80";
        public static readonly string PROMOTED_ICON_W = "304";
        public static readonly string PROMOTED_ICON_H = "304";

        // font family
        public static readonly string FONT_TYPE_400 = "QuavilorOneUI_400";
        /// <summary>
        /// The font names differ only in their trailing weight number: 400, 500 or 600.
        /// </summary>
        public static readonly string FONT_TYPE_500 = "QuavilorOneUI_500";
        public static readonly string FONT_TYPE_600 = "QuavilorOneUI_600";

        // color type
        public static readonly string TEXT_COLOR_CHIP_BASIC_1100 = "CC_Basic1100";
        public static readonly string TEXT_COLOR_CHIP_BASIC_180  = "CC_Basic180";
        public static readonly string TEXT_COLOR_PRESET_INFO_1100 = "CP_Info1100";
        public static readonly string TEXT_COLOR_PRESET_PLANE_200 = "CP_Plane200";
        public static readonly string TEXT_COLOR_PRESET_PLANE_220 = "CP_Plane220";
        public static readonly string TEXT_COLOR_PRESET_PLANE_110 = "CP_Plane110";
        
        /// <summary>
        /// Each FONT_SIZE value matches the number in its name.
        /// </summary>
        public static readonly int FONT_SIZE_12 = 12;
        public static readonly int FONT_SIZE_16 = 16;
        public static readonly int FONT_SIZE_20 = 20;
        public static readonly int FONT_SIZE_24 = 24;
        public static readonly int FONT_SIZE_28 = 28;
        public static readonly int FONT_SIZE_32 = 32;

        /// <summary>
        /// Each list height is header plus tile height, as the trailing comments give, e.g. 13 + 15
        /// = 28 here.
        /// </summary>
        public static readonly int APP_RECOMMEND_CATEGORY_LIST_H  = 28; // header 13, tile 15
        /// <summary>
        /// 22 + 27 = 49, so changing either part means updating this sum too.
        /// </summary>
        public static readonly int APP_APPS_CONTENT_CATEGORY_LIST_H  = 49; // header 22, tile 27
        public static readonly int APP_DOWNLOADED_CATEGORY_LIST_H = 28; // header 13, tile 15
        /// <summary>
        /// 22 + 15 = 37: the taller 22 header of the content row with the 15 tile of the smaller
        /// rows.
        /// </summary>
        public static readonly int APP_GROUP_CONTENT_CATEGORY_LIST_H = 37; // header 22, tile 15
        public static readonly int APP_GENRE_CATEGORY_LIST_H     = 28; // header 13, tile 15
        /// <summary>
        /// The setting row's 38 has no header and tile breakdown given.
        /// </summary>
        public static readonly int APP_SETTING_CATEGORY_LIST_H   =  38;

        /// <summary>
        /// Gaps between items and groups in each row, kept separate per row type so one row's
        /// spacing can change without touching the others.
        /// </summary>
        public static readonly int APPS_RECOMMENDED_LIST_GROUP_GAP = 14;
        public static readonly int APPS_DOWNLOAD_LIST_ITEM_GAP    = 2;
        public static readonly int APPS_APP_LIST_ITEM_GAP         = 3;
        public static readonly int APPS_GENRE_LIST_ITEM_GAP       = 3;
        public static readonly int APPS_GROUP_CONTENT_LIST_ITEM_GAP = 4;

        public static readonly int APPS_SETTING_OPTION_ITEM_GAP = 3;

        public static readonly int APPS_APP_LIST_MAININFO_ITEM_GAP = 2;
        public static readonly int APPS_APP_LIST_MAININFO_TEXT_W   = 26;
        public static readonly int APPS_APP_LIST_MAININFO_LEFT_PADING = 2;

        public static readonly int APPS_PREVIEW_GUIDE_WIDTH = 217;
        public static readonly int APPS_PREVIEW_GUIDE_HEIGHT= 35;
        public static readonly int APPS_PREVIEW_GUIDE_PORTRIAIT_WIDTH = 100;
        public static readonly int APPS_PREVIEW_GUIDE_PADDING_LEFT = 9;
        public static readonly int APPS_PREVIEW_GUIDE_PADDING_TOP = 2;
        public static readonly int APPS_PREVIEW_GUIDE_PADDING_BOTTOM = 2;
        public static readonly int APPS_PREVIEW_GUIDE_ITEM_GAP      = 4;
        public static readonly int APPS_PREVIEW_GUIDE_TITLE_W = 110;
        public static readonly int APPS_PREVIEW_GUIDE_TITLE_PORTRIAIT_W = 90;
        public static readonly int APPS_PREVIEW_GUIDE_TITLE_H = 10;

        public static readonly int APPS_PREVIEW_BUTTON_WIDTH = 43;
        public static readonly int APPS_PREVIEW_BUTTON_HEIGHT= 9;

        /// <summary>
        /// These are multipliers applied to a tile's size, and the suffix is the factor times 100.
        /// So APPS_FOCUSED_SCALE_138 enlarges by 38% and APPS_FOCUSED_SCALE_100 leaves the size
        /// unchanged.
        /// </summary>
        public static readonly float APPS_FOCUSED_SCALE_120 = 1.2f;
        public static readonly float APPS_FOCUSED_SCALE_110 = 1.1f;
        public static readonly float APPS_FOCUSED_SCALE_138 = 1.38f;
        public static readonly float APPS_SELECTED_SCALE_122 = 1.22f;
        public static readonly float APPS_FOCUSED_SCALE_100 = 1f;

        public static readonly int APPS_CONTENT_CATEGORY_TILE_W = 40;
        public static readonly int APPS_CONTENT_CATEGORY_TILE_H = 35;
        public static readonly int GENRE_CATEGORY_TILE_W = 34;
        public static readonly int GENRE_CATEGORY_TILE_H = 14;
        public static readonly int GENRE_CATEGORY_IMAGE_W = 8;
        public static readonly int GENRE_CATEGORY_IMAGE_H = 8;
        public static readonly int GENRE_CATEGORY_TEXT_W = 20;
        public static readonly int GENRE_CATEGORY_TEXT_H = 5;
        /// <summary>
        /// The group tile is 53 by 23, 2 wider and 2 taller than the 51 by 21 text background
        /// below. That leaves 1 on each side, matching the 1-unit left and top text paddings.
        /// </summary>
        public static readonly int GROUP_CATEGORY_TILE_W = 53;
        public static readonly int GROUP_CATEGORY_TILE_H = 23;
        public static readonly int GROUP_TEXTBGLAYOUT_W = 51;
        public static readonly int GROUP_TEXTBGLAYOUT_H = 21;
        public static readonly int GROUP_CATEGORY_TEXTLAYOUT_PADDING_LEFT = 1;
        public static readonly int GROUP_CATEGORY_TEXTLAYOUT_PADDING_TOP  = 1;
        public static readonly int GROUP_CATEGORY_MAINTEXT_W = 51;
        /// <summary>
        /// The right-to-left widths of main and sub text are 49, 2 less than the 51 used left to
        /// right.
        /// </summary>
        public static readonly int GROUP_CATEGORY_MAINTEXT_RTL_W = 49;
        public static readonly int GROUP_CATEGORY_MAINTEXT_H = 12;
        public static readonly int GROUP_CATEGORY_SUBTEXT_W = 51;
        public static readonly int GROUP_CATEGORY_SUBTEXT_RTL_W = 49;
        public static readonly int GROUP_CATEGORY_SUBTEXT_H = 8;
        public static readonly int SETTING_CATEGORY_TILE_W = 22;
        public static readonly int SETTING_CATEGORY_TILE_H = 24;
        public static readonly int SETTING_CATEGORY_ICON_W = 8;
        public static readonly int SETTING_CATEGORY_ICON_H = 8;

        public static readonly int SETTING_UNLOCK_ICON_W = 8;
        public static readonly int SETTING_UNLOCK_ICON_H = 8;

        //Download Category
        public static readonly int DOWNLOAD_CATEGORY_TILE_W       = 14;
        /// <summary>
        /// Download tiles are square at 14 by 14, and the progress circle width of 11 equals
        /// PROGRESS_CIRCLE_W.
        /// </summary>
        public static readonly int DOWNLOAD_CATEGORY_TILE_H       = 14;
        public static readonly int DOWNLOAD_CATEGORY_INFO_W      = 15;
        public static readonly int DOWNLOAD_CATEGORY_INFOTRAY_H  = 4;
        public static readonly int DOWNLOAD_CATEGORY_PROGRESSCIRCLE_W = 11;
        public static readonly int DOWNLOAD_CATEGORY_PROGRESSCIRCLE_H = 12;
        public static readonly int PROGRESS_CIRCLE_W                  = 11;

        /// <summary>
        /// The value is CategoryIdType.Downloaded followed by "-0", and it must keep this exact
        /// text to match.
        /// </summary>
        public const string ATDOWNLOADED_CATEGORY_SETCTION_INSTANCEID = "DOWNLOADED-0";

        // Server response keys
        public const string RESPONSE_KEY_DATA = "data";
        /// <summary>
        /// These are JSON property names read from server responses. The constant names do not
        /// always echo their values: RESPONSE_KEY_CONTENTS holds "rsp" and RESPONSE_KEY_RESULT
        /// holds "apps", so go by the value when matching response JSON.
        /// </summary>
        public const string RESPONSE_KEY_CONTENTS = "rsp";
        public const string RESPONSE_KEY_STAT = "stat";
        public const string RESPONSE_KEY_RESULT = "apps";
        public const string CONTENTS_RESPONSE_RESULT_CODE_FAIL = "fail";
        public const string CONTENTS_RESPONSE_KEY_ITEMS = "items";
        public const string CONTENTS_RESPONSE_KEY_PAGE = "page";
        public const string JSON_KEY_APP_ID = "id";
        /// <summary>
        /// JSON_KEY_ICON_REPLACE and TEMPLATE_KEY_ICON_R hold the same "icon_r" text, so either
        /// name reads the same field.
        /// </summary>
        public const string JSON_KEY_ICON_REPLACE = "icon_r";
        public const string TEMPLATE_KEY_TITLE = "title";
        public const string TEMPLATE_KEY_SCREENSHOT_PATH = "screenshot";
        public const string TEMPLATE_KEY_ICON = "icon";
        public const string TEMPLATE_KEY_ICON_R = "icon_r";
        public const string TEMPLATE_KEY_ADMIN_APP = "adminApp";
        /// <summary>
        /// These are literal brace tokens, not format indices, so string.Format would throw on
        /// them. They have to be replaced as plain substrings.
        /// </summary>
        public const string RESOLUTION_W = "{w}";
        public const string RESOLUTION_H = "{h}";
    }
}
