/*
 * Gathers, in one place, the string names and integer codes that the store app's views, widgets,
 * popups, events, deep links and settings keys share, so that code which sends a value and code
 * which matches it use the same literal. Nothing here runs. Most members are const, which C#
 * copies into every using assembly at compile time; a few are static readonly and are read at run
 * time. Several constants only reuse another constant's value, so two spellings compare equal. The
 * nested enums name integer codes, and the MsgBoxType family also shares numbers across enums
 * through aliases.
 */
namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Static holder, so it is never instantiated. Members are reached as CommonDefines.Name, and
    /// the nested enums as CommonDefines.MsgBoxType and so on. Changing a const value only reaches
    /// other assemblies when they are rebuilt against the new value.
    /// </summary>
    public static class CommonDefines
    {
        /// <summary>
        /// Package and app ids are literal strings that are compared exactly. The AppsPackageName
        /// value also appears, written out by hand, inside CACHIMAGEEPATH and FSDMPATH further
        /// down. Changing one without the others leaves those paths naming the old package
        /// directory.
        /// </summary>
        public const string AppsPackageName = "com.quavilor.tv.store";
        public const string SearchAllPackageName = "com.quavilor.tv.searchall";
        public const string VoicePackageName = "org.tizen.voice-client";
        public const string SafPackageName = "com.quavilor.tv.safLaunchBridge";
        public const string SafCommonPlugin = "com.quavilor.tv.SAFCommonPlugin";
        /// <summary>
        /// Held as text, not a number, so callers compare or pass it as a string.
        /// </summary>
        public const string TizenAPIVersion = "7.0";

        /// <summary>
        /// This is the HTML numeric character reference for the left-to-right mark, not the raw
        /// character. It only becomes the mark where the text is parsed as markup; shown as plain
        /// text, it appears as the literal eight characters.
        /// </summary>
        public const string LTR_MARKER = "&#x200e;";

        #region UI
        #region const infomations
        /// <summary>
        /// Unlike the const members, these two are static readonly. Other assemblies read them at
        /// run time instead of baking the value in, so a change here takes effect without
        /// rebuilding callers. RESOLUTION is a string, so a numeric use has to parse it.
        /// </summary>
        public static readonly string AppsVersion = "7.23.12111";
        public static readonly string RESOLUTION = "1080";
        #endregion

        #region string
        // View
        public const string VIEW_DEFAULT = "DefaultView";
        /// <summary>
        /// View ids are dot-free names. VIEW_ROOTLAYOUT and VIEW_LOADING below carry a "Base."
        /// prefix instead. Several widget names later in the class begin with one of these ids
        /// followed by a dot.
        /// </summary>
        public const string VIEW_MAIN = "MainView";
        public const string VIEW_DETAIL = "DetailView";
        public const string VIEW_SETTING = "SettingView";
        public const string VIEW_MAINGROUP = "MainGroupView";
        public const string VIEW_HOTEL = "HotelGuestView";
        public const string VIEW_SMARTHUB = "SmartHubView";
        public const string VIEW_SEARCHALL = "SearchAllView";
        public const string VIEW_BRAZILLOCK = "BrazilLockView";

        // View.RootLayout
        public const string VIEW_ROOTLAYOUT = "Base.RootLayout";
        public const string VIEW_LOADING = "Base.LoadingView";

        // View.MainView
        public const string VIEW_MAINBGLAYOUT = "MainBgLayout";
        public const string VIEW_MAINHEADERBG = "MainHeaderBG";
        public const string VIEW_MAINHEADER = "MainHeader";
        public const string VIEW_MAINHEADERBUTTONAREA = "HeaderButtonArea";

        // View.DetailView
        public const string VIEW_DETAIL_BGLAYOUT = "DetailBgLayout";
        /// <summary>
        /// The detail layout names are bare strings, without the "DetailView." prefix that the
        /// detail widget names below use. A lookup by name must use them exactly as written.
        /// </summary>
        public const string VIEW_DETAIL_BIGIMAGELAYOUT = "BigThumbnailViewLayout";
        public const string VIEW_DETAIL_BIGIMAGE = "BigThumbnailView";
        public const string VIEW_DETAIL_INSTALLPROGRESSBAR = "InstallProgressBar";
        public const string VIEW_DETAIL_TITLEANDCATEGORYLAYOUT = "TitleAndCategoryLayout";
        public const string VIEW_DETAIL_APPTITLE = "AppTitle";
        public const string VIEW_DETAIL_CATEGORYLINEVIEW = "CategoryLineViewTextBox";
        public const string VIEW_DETAIL_CLOSEBUTTONLAYOUT = "closeButtonLayout";
        public const string VIEW_DETAIL_PREVIOUSBUTTONLAYOUT = "preViousButtonLayout";
        public const string VIEW_DETAIL_PRE_CLOSE_LAYOUT = "preAndCloseLayout";
        public const string VIEW_DETAIL_INFOLAYOUT = "InfoLayout";
        public const string VIEW_DETAIL_BUTTONLAYOUT = "ButtonLayout";
        public const string VIEW_DETAIL_DESCLAYOUT = "DescLayout";
        public const string VIEW_DETAIL_SCROLLVIEW = "DetailScroll";
        public const string VIEW_DETAIL_SCROLLVIEWBG = "ScrollBgLayout";

        // Popup.
        public const string VIEW_POPUP_DELETEAPP = "DeleteAppPopupView";
        /// <summary>
        /// Most popup ids end in "View". VIEW_POPUP_MESSAGEBOX, VIEW_POPUP_CONTEXTMENU,
        /// VIEW_POPUP_RATING and VIEW_POPUP_SMARTHUBINFO do not, so build or compare them only
        /// through these constants.
        /// </summary>
        public const string VIEW_POPUP_DETAILMORE = "DetailMorePopupView";
        public const string VIEW_POPUP_AUTOUPDATE = "AutoUpdatePopupView";
        public const string VIEW_POPUP_USBINSTALL = "UsbInstallPopupView";
        public const string VIEW_POPUP_DEVELOPER = "DevModeSettingPopupView";
        public const string VIEW_POPUP_MESSAGEBOX = "MessageBoxPopup";
        public const string VIEW_POPUP_PIN = "PinPopupView";
        public const string VIEW_POPUP_CONTEXTMENU = "ContextMenuPopup";
        public const string VIEW_POPUP_RATING = "RatingPopup";
        public const string VIEW_POPUP_DEEPLINK_THIRDPARTY = "DeepLink3rdPartyPopupView";
        public const string VIEW_POPUP_COPYRIGHT = "SettingCopyRightPopupView";
        public const string VIEW_POPUP_SMARTHUBINFO = "SmartHubInfoPopup";
        public const string VIEW_POPUP_USERCOUNT = "SettingUserCountPopupView";
        public const string VIEW_POPUP_ACTIVATION = "ActivationPopupView";

        #region CategoryType
        /// <summary>
        /// Category types are upper-case strings matched as whole values. RELATEDAPPS and
        /// SCREENSHOT belong to the detail page, while the others name main-page row kinds.
        /// </summary>
        public const string CategoryType_APPLIST = "APPLIST";
        public const string CategoryType_GROUP_APP = "GROUP_APP";
        public const string CategoryType_DEEPLINK = "DEEPLINK";
        /// <summary>
        /// The value of CategoryType_DOWLOADED is "EMPTY", not a form of its name. Code that tests
        /// a category string against the downloaded row has to see "EMPTY". No other category
        /// constant has that value.
        /// </summary>
        public const string CategoryType_DOWLOADED = "EMPTY";
        public const string CategoryType_CATEGORY = "CATEGORY";
        public const string CategoryType_GENRE = "GENRE";
        public const string CategoryType_DETAIL_RELATEDAPPS = "RELATEDAPPS";
        public const string CategoryType_DETAIL_SCREENSHOT = "SCREENSHOT";
        public const string CategoryType_SETTING = "SETTING";
        public const string CategoryType_PROMOTEDAPPS = "PROMOTEDAPPS";
        public const string CategoryType_RECOMMENDATIONROW = "RECOMMENDATIONROW";
        #endregion

        #region DeepLink

        /// <summary>
        /// C#'s string == is ordinal, so these deep-link names match case-sensitively. "Detail"
        /// would not equal DeepLink_Detail, and smartHubInfo is the only mixed-case value.
        /// </summary>
        public const string DeepLink_Main = "main"; // empty
        public const string DeepLink_Detail = "detail"; // 2017020500000
        public const string DeepLink_Setting = "setting"; // gui / api
        public const string DeepLink_Group = "group"; // NEW / BEST / TOPRATE ...
        public const string DeepLink_Hotel = "hotel"; // Launch by hotelview factory start
        public const string DeepLink_Search = "search";
        public const string DeepLink_SmartHubInfo = "smartHubInfo"; // Launch by smarthub info
        public const string DeepLink_InsufficientPopup = "insufficient"; //Alert on reset memory insufficient popup
        /// <summary>
        /// These eight short names are aliases. Each takes the value of the DeepLink_ constant on
        /// its right, so MAIN == "main" and DETAIL == "detail". Code may use either spelling, and
        /// both compare equal.
        /// </summary>
        public const string MAIN = DeepLink_Main;
        public const string DETAIL = DeepLink_Detail;
        public const string SETTING = DeepLink_Setting;
        public const string GROUP = DeepLink_Group;
        public const string HOTEL = DeepLink_Hotel;
        public const string SEARCH = DeepLink_Search;
        public const string SMARTHUBINFO = DeepLink_SmartHubInfo;
        public const string INSUFFICIENT = DeepLink_InsufficientPopup;
        /// <summary>
        /// Unlike the upper-case event names, this value is lower camel case, "msgBoxType". Any key
        /// lookup using it must match that case.
        /// </summary>
        public const string strMsgBoxType = "msgBoxType";
        /// <summary>
        /// Each SAF_EVENT_ name copies the value of an EVENT_ constant declared further down. C#
        /// resolves const references regardless of declaration order, as long as there is no cycle,
        /// so SAF_EVENT_EXIT_APP is "EVENT_EXIT_APP". A handler registered under either name
        /// therefore receives the same string.
        /// </summary>
        public const string SAF_EVENT_SETUP_AFTER_SHOW_MAINVIEW = EVENT_SETUP_AFTER_SHOW_MAINVIEW;
        public const string SAF_EVENT_EXIT_APP = EVENT_EXIT_APP;
        public const string SAF_EVENT_HIDE_APP = EVENT_HIDE_APP;
        public const string SAF_EVENT_WINDOW_RESIZED_ON_FLIP = EVENT_WINDOW_RESIZED_ON_FLIP;
        public const string SAF_EVENT_BIXBY_ACTION_DEEPLINK = EVENT_BIXBY_ACTION_DEEPLINK;
        public const string SAF_EVENT_SAVE_MEMORY = EVENT_SAVE_MEMORY;
        public const string SAF_EVENT_RESET_THUMBNAIL = EVENT_RESET_THUMBNAIL;
        public const string SAF_EVENT_EXIT_AD_VIEW = EVENT_EXIT_AD_VIEW;
        public const string SAF_EVENT_RESET_SETTING_VIEW_STATUS = EVENT_RESET_SETTING_VIEW_STATUS;
        public const string SAF_EVENT_MAIN_SET_FOCUS = EVENT_MAIN_SET_FOCUS;
        public const string SAF_EVENT_ENTER_DEEPLINK_MODE = EVENT_ENTER_DEEPLINK_MODE;
        public const string SAF_EVENT_MAIN_SET_DEFAULT_FOCUS = EVENT_MAIN_SET_DEFAULT_FOCUS;
        public const string SAF_EVENT_DEEPLINK_MENU_PARENTALOCK = EVENT_DEEPLINK_MENU_PARENTALOCK;

        #endregion


        #region Widgets name
        // View.MainView
        public const string Name_Main_SSO_Button = "MainView.SSO";
        /// <summary>
        /// Each value here starts with "MainView.", the same text as VIEW_MAIN followed by a dot.
        /// The prefix is typed out, not built from VIEW_MAIN, so renaming the view id does not
        /// rename its widgets.
        /// </summary>
        public const string Name_Main_Search_Button = "MainView.Search";
        public const string Name_Main_Setting_Button = "MainView.Setting";
        public const string Name_Main_Close_Button = "MainView.Close";
        public const string Name_Main_Banner_View = "MainView.BannerView";
        public const string Name_Main_App_List = "MainView.AppList";
        public const string Name_Main_DownLoad_List = "MainView.DownloadList";
        public const string Name_Main_PromotedApps_List = "MainView.PromotedAppsList";
        public const string Name_Main_RecommendationRow_List = "MainView.RecommendationRowList";
        public const string Name_Main_Category_List = "MainView.CategoryList";
        public const string Name_Main_Genre_List = "MainView.GenreList";
        public const string Name_Main_DeepLink_List = "MainView.DeepLinkList";
        public const string Name_Main_Pre_Button = "MainView.Previous";
        /// <summary>
        /// The layout and footer names from here are bare strings with no view prefix, unlike the
        /// button and list names above.
        /// </summary>
        public const string Name_Main_Pre_Button_Layout = "MainPreBtLayout";
        public const string Name_Footer_MinIcon = "FooterMinIcon";
        public const string Name_Footer_MaxIcon = "FooterMaxIcon";
        public const string Name_Footer_CloseIcon = "FooterCloseIcon";

        // View.SettingView
        public const string Name_Setting_List = "SettingView.List";
        /// <summary>
        /// Setting widget names repeat the VIEW_SETTING value "SettingView" as a prefix, again as
        /// literal text.
        /// </summary>
        public const string Name_Setting_Option = "SettingView.OptionList";
        public const string Name_Setting_CopyRight = "SettingView.CopyRight";
        public const string Name_Setting_UpdateAll = "SettingView.UpdateAll";

        public const string Name_Setting_AutoUpdate = "SettingView.AutoUpdate";
        /// <summary>
        /// Switcher, LockSwitcherBg and the later layout names carry no "SettingView." prefix, so
        /// they are matched only by their bare text.
        /// </summary>
        public const string Name_Setting_Switcher = "Switcher";
        public const string Name_Setting_LockSwitch = "SettingView.LockSwitch";
        public const string Name_Setting_LockSwitcherBg = "LockSwitcherBg";
        public const string Name_Setting_LockSwitcher = "LockSwitcher";
        public const string Name_Setting_Close_Button = "SettingView.Close";
        public const string Name_Setting_UserCount_Button = "SettingView.UserCount";
        public const string Name_Setting_Pre_Button = "SettingView.Previous";
        public const string Name_Setting_Pre_Button_Layout = "SettingPreBtLayout";
        public const string Name_Setting_SettingBGView = "SettingBGView";
        public const string Name_Setting_MovePromotion = "MovePromotion";
        public const string Name_Setting_HeaderBg = "SettingHeaderBg";
        public const string Name_Setting_Header = "SettingHeader";
        public const string Name_Setting_SwitchBgLayout = "SwitchBgLayout";
        public const string Name_Setting_MemoryLayout = "MemoryLayout";
        public const string Name_Setting_SettingProgressBar = "SettingProgressBar";

        // View.LockView
        public const string Name_LockView_LockViewBG = "LockViewBGLayout";
        public const string Name_LockView_HeaderBg = "LockViewHeaderBg";
        public const string Name_LockView_Header = "LockViewHeader";

        // View.DetailView
        public const string Name_Detail_AddToHome_Button = "DetailView.AddToHome";
        /// <summary>
        /// Detail widget names begin with the VIEW_DETAIL value. Name_Detail_List is spelled
        /// "DetailView.ReleatedList", and lookups must use that exact spelling.
        /// </summary>
        public const string Name_Detail_Install_Button = "DetailView.Install";
        public const string Name_Detail_Rating_Button = "DetailView.Rating";
        public const string Name_Detail_More_Button = "DetailView.More";
        public const string Name_Detail_List = "DetailView.ReleatedList";
        public const string Name_Detail_List_Screen = "DetailView.ScreenList";
        public const string Name_Detail_PreviousButton = "DetailView.PreviousButton";
        public const string Name_Detail_CloseButton = "DetailView.CloseButton";
        public const string Name_Detail_DefaultStarLayout = "DefaultStarLayout";
        public const string Name_Detail_DefaultStar = "DefaultStar";
        public const string Name_Detail_PrivilegeLayout = "PrivilegeLayout";
        public const string Name_Detail_LineViewLayout = "LineViewLayout";
        public const string Name_Detail_DescriptionLayout = "DescriptionLayout";
        public const string Name_Detail_DescriptionView = "DescriptionView";
        public const string Name_Detail_PrivilegeView = "PrivilegeView";

        /// <summary>
        /// These box and view names inside the detail info area are bare strings with no view
        /// prefix.
        /// </summary>
        public const string Name_Detail_RateBox = "RateBox";
        public const string Name_Detail_SizeBox = "SizeBox";
        public const string Name_Detail_DeveloperBox = "DeveloperBox";
        public const string Name_Detail_ControllerBox = "ControllerBox";
        public const string Name_Detail_PriceBox = "PriceBox";
        public const string Name_Detail_UpdateDateView = "UpdateDateView";
        public const string Name_Detail_VersionView = "VersionView";
        public const string Name_Detail_LanguageView = "LanguageView";
        public const string Name_Detail_BetaView = "BetaView";

        // View.GroupView
        public const string Name_Group_Grid_View = "MainGroupView.GridList";
        /// <summary>
        /// Name_Group_Grid_View above uses "MainGroupView.", the VIEW_MAINGROUP value, as its
        /// prefix. The group header and button names from here on are bare.
        /// </summary>
        public const string Name_Group_GroupBGView = "GroupBGView";
        public const string Name_Group_HeaderBg = "GroupHeaderBg";
        public const string Name_Group_Header = "GroupHeader";
        public const string Name_Group_Pre_Button_Layout = "GroupPreBtLayout";
        public const string Name_Group_Pre_Button = "GroupPreButton";
        public const string Name_Group_Close_Button = "GroupCloseButton";

        // View.CommonPopup
        public const string POPUP_TYPE_SMALL_BOTTOM = "P_PopupSmallBottom_01";
        /// <summary>
        /// Popup style names follow their own pattern, a "P_" prefix with a numbered suffix,
        /// unrelated to the view and widget naming above.
        /// </summary>
        public const string POPUP_TYPE_BASIC_BOTTOM_02 = "P_PopupBasicBottom_02";

        // View.RatingPopup
        public const string Name_Popup_Rating_List = "RatingPopup.RatingList";

        // View.ContextMenuPopup
        public const string Name_Popup_ContextMenu_List = "ContextMenuPopup.List";

        // View.AutoUpdatePopup
        public const string Name_Popup_AutoUpdate_DeviceList = "AutoUpdatePopupView.DeviceList";

        // View.DeleteAppPopup
        public const string Name_Popup_DeleteAPP_DropDown_Button = "DeleteAppPopupView.DropDown";
        /// <summary>
        /// The popup widget names in these sections begin with their popup's id plus a dot. For
        /// example, "DeleteAppPopupView." matches VIEW_POPUP_DELETEAPP, "RatingPopup." matches
        /// VIEW_POPUP_RATING and "UsbInstallPopupView." matches VIEW_POPUP_USBINSTALL.
        /// </summary>
        public const string Name_Popup_DeleteAPP_DropDown_List = "DeleteAppPopupView.DropDownList";
        public const string Name_Popup_DeleteAPP_List = "DeleteAppPopupView.List";

        // View.DevModeSettingPopupView
        public const string Name_Popup_Developer_On_Button = "DevModeSettingPopupView.On";
        public const string Name_Popup_Developer_Off_Button = "DevModeSettingPopupView.Off";
        public const string Name_Popup_Developer_Input_Button = "DevModeSettingPopupView.Input";

        // View.UsbInstallPopupView
        public const string Name_Popup_UsbInstall_UsbList = "UsbInstallPopupView.UsbList";
        #endregion
        #endregion
        #endregion

        #region EVENT
        //Common
        public const string EVENT_ROTATION_CHANGED = "EVENT_ROTATION_CHANGED";
        /// <summary>
        /// Event values are compared as strings. Most equal their own identifier, so a value seen
        /// at run time maps back to the constant of the same name. EVENT_ID and
        /// EVENT_PREBUTTON_CLICK are the exceptions.
        /// </summary>
        public const string EVENT_SETUP_AFTER_SHOW_MAINVIEW = "EVENT_SETUP_AFTER_SHOW_MAINVIEW"; //for common task

        //Event.ProcessFlow
        public const string EVENT_ID = "EVENT_ID_";
        /// <summary>
        /// EVENT_ID, declared just above, is "EVENT_ID_". It is the only event value ending in an
        /// underscore, so it is not a complete event name like its neighbours.
        /// </summary>
        public const string EVENT_REQUEST_FAILED = "EVENT_REQUEST_FAILED";
        public const string EVENT_EXIT_APP = "EVENT_EXIT_APP";
        public const string EVENT_HIDE_APP = "EVENT_HIDE_APP";

        //Event.DataSetup
        public const string EVENT_MAIN_DATA_READY = "EVENT_MAIN_DATA_READY";
        /// <summary>
        /// A listener keyed by string cannot tell two constants with the same value apart. A new
        /// event therefore needs a value no other constant here uses, unless it is meant as an
        /// alias like the SAF_EVENT_ names.
        /// </summary>
        public const string EVENT_RECOMMENDED_DATA_READY = "EVENT_RECOMMENDED_DATA_READY";
        public const string EVENT_GROUP_DATA_READY = "EVENT_GROUP_DATA_READY";
        public const string EVENT_DETAIL_DATA_READY = "EVENT_DETAIL_DATA_READY";
        public const string EVENT_IAP_DATA_READY = "EVENT_IAP_DATA_READY";
        public const string EVENT_GRADE_POINT_RESULT_READY = "EVENT_GRADE_POINT_RESULT_READY";
        public const string EVENT_UPDATE_GRADE_POINT = "EVENT_UPDATE_GRADE_POINT";
        public const string EVENT_COPYRIGHT_DATA_READY = "EVENT_COPYRIGHT_DATA_READY";
        public const string EVENT_EU_USERCOUNT_DATA_READY = "EVENT_EU_USERCOUNT_DATA_READY";
        public const string EVENT_EDITOR_CHOICE_DATA_READY = "EVENT_EDITOR_CHOICE_DATA_READY";
        public const string EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE = "EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE";
        public const string EVENT_START_REQUEST_BEST_APPS_DATA = "EVENT_START_REQUEST_BEST_APPS_DATA";
        public const string EVENT_BEST_APPS_DATA_READY = "EVENT_BEST_APPS_DATA_READY";
        public const string EVENT_SAVE_BEST_APPS_DATA_TO_CACHE = "EVENT_SAVE_BEST_APPS_DATA_TO_CACHE";
        public const string EVENT_RECOMMENDATION_ROW_DATA_READY = "EVENT_RECOMMENDATION_ROW_DATA_READY";
        public const string EVENT_REQUEST_RECOMMENDATION_ROW_SERVER_DATA = "EVENT_REQUEST_RECOMMENDATION_ROW_SERVER_DATA";
        public const string EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE = "EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE";

        public const string EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY = "EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY";
        public const string EVENT_BETATEST_APP_TERMS_DATA_READY = "EVENT_BETATEST_APP_TERMS_DATA_READY";
        public const string EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY = "EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY";
        public const string EVENT_UPDATE_INSTALL_FOR_BETATEST = "EVENT_UPDATE_INSTALL_FOR_BETATEST";
        public const string EVENT_BETATEST_APP_AUTHENTICATION_FAILED = "EVENT_BETATEST_APP_AUTHENTICATION_FAILED";
        public const string EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED = "EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED";


        #region EVENT_MAINVIEW
        // MainView
        public const string EVENT_SHOW_DETAIL = "EVENT_SHOW_DETAIL";
        public const string EVENT_SHOW_MAIN_CONTENT = "EVENT_SHOW_MAIN_CONTENT";
        public const string EVENT_SHOW_MAIN_EMPTY_CONTENT = "EVENT_SHOW_MAIN_EMPTY_CONTENT";
        #endregion
        #region EVENT_GROUPVIEW
        // GroupView
        public const string EVENT_SHOW_GROUP = "EVENT_SHOW_GROUP";
        public const string EVENT_UPDATE_GROUP = "EVENT_UPDATE_GROUP";
        public const string EVENT_SHOW_GROUP_EMPTY = "EVENT_SHOW_GROUP_EMPTY";
        #endregion
        #region EVENT_DETAILVIEW
        // DetailView
        public const string EVENT_SET_DETAIL_DEFAULT_FOCUS = "EVENT_SET_DETAIL_DEFAULT_FOCUS";
        /// <summary>
        /// The value of EVENT_PREBUTTON_CLICK is "EVENT_MOUSE_CLICK", not "EVENT_PREBUTTON_CLICK".
        /// Anything that matches on the literal, or logs it, sees the mouse-click text. No other
        /// constant in this class has that value.
        /// </summary>
        public const string EVENT_PREBUTTON_CLICK = "EVENT_MOUSE_CLICK";
        public const string EVENT_SHOW_PRE_CLOSE_BUTTON = "EVENT_SHOW_PRE_CLOSE_BUTTON";
        public const string EVENT_SYNC_RATTING_STATE = "EVENT_SYNC_RATTING_STATE";
        #endregion

        #region EVENT_WidgetUpdate

        //App Status
        //To Detail InstallProgressBar
        public const string EVENT_DOWNLOAD_START = "EVENT_DOWNLOAD_START";
        public const string EVENT_DOWNLOAD_PROGRESS = "EVENT_DOWNLOAD_PROGRESS";
        public const string EVENT_DOWNLOAD_SUCCESS = "EVENT_DOWNLOAD_SUCCESS";
        public const string EVENT_DOWNLOAD_FAILED = "EVENT_DOWNLOAD_FAILED";
        public const string EVENT_DOWNLOAD_CANCELED = "EVENT_DOWNLOAD_CANCELED";
        public const string EVENT_INSTALL_PROGRESS = "EVENT_INSTALL_PROGRESS";
        public const string EVENT_INSTALL_SUCCESS = "EVENT_INSTALL_SUCCESS";
        public const string EVENT_INSTALL_FAILED = "EVENT_INSTALL_FAILED";
        public const string EVENT_UNINSTALL_START = "EVENT_UNINSTALL_START";
        public const string EVENT_UNINSTALL_PROGRESS = "EVENT_UNINSTALL_PROGRESS";
        public const string EVENT_UNINSTALL_SUCCESS = "EVENT_UNINSTALL_SUCCESS";
        public const string EVENT_UNINSTALL_FAILED = "EVENT_UNINSTALL_FAILED";
        public const string EVENT_MULTI_UNINSTALL_COMPLETE = "EVENT_MULTI_UNINSTALL_COMPLETE";
        public const string EVENT_LAUNCH_RESULT = "EVENT_LAUNCH_RESULT";
        public const string EVENT_UPDATE_START = "EVENT_UPDATE_START";

        //To Setting AppDetailInfo
        public const string EVENT_APP_LIST_SYNC = "EVENT_APP_LIST_SYNC";
        public const string EVENT_APP_SYNC_COMPLETED = "EVENT_APP_SYNC_COMPLETED";
        public const string EVENT_APP_SYNC_FAILED = "EVENT_APP_SYNC_FAILED";
        public const string EVENT_APP_NUMBER_CHANGE = "EVENT_APP_NUMBER_CHANGE";

        //To Detail InstallProgressBar
        public const string EVENT_MYAPP_ITEM_ADDED = "EVENT_MYAPP_ITEM_ADDED";
        public const string EVENT_START_MOVE = "EVENT_START_MOVE";

        //To SettingUserCountPopup
        public const string EVENT_SIGN_STATE_UPDATE = "EVENT_SIGN_STATE_UPDATE";

        public const string EVENT_NETWORK_STATUS_CHANGED = "EVENT_NETWORK_STATUS_CHANGED";
        public const string EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST = "EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST";
        public const string EVENT_MAINTAIN_BASIC_APPS_LIST = "EVENT_MAINTAIN_BASIC_APPS_LIST";
        public const string EVENT_ADD_BASIC_APP_ITEM = "EVENT_ADD_BASIC_APP_ITEM";
        public const string EVENT_REMOVE_BASIC_APP_ITEM = "EVENT_REMOVE_BASIC_APP_ITEM";
        public const string EVENT_UPDATE_MAIN_DOWNLOAD_LIST = "EVENT_UPDATE_MAIN_DOWNLOAD_LIST";
        public const string EVENT_MAIN_LIST_DRAWDONE = "EVENT_MAIN_LIST_DRAWDONE";
        public const string EVENT_SCROLL_LIST_ON_SCREEN = "EVENT_SCROLL_LIST_ON_SCREEN";
        public const string EVENT_MAIN_SET_FOCUS = "EVENT_MAIN_SET_FOCUS";
        public const string EVENT_MAIN_SET_DEFAULT_FOCUS = "EVENT_MAIN_SET_DEFAULT_FOCUS";
        public const string EVENT_MAIN_UPDATE_LAYOUT = "EVENT_MAIN_UPDATE_LAYOUT";
        public const string EVENT_UPDATE_INSTALL_ICON_FOR_COMMON_DETAIL = "EVENT_UPDATE_INSTALL_ICON_FOR_COMMON_DETAIL";
        public const string EVENT_LAUNCH_WRAPPER_UPDATE_EVENT = "EVENT_LAUNCH_WRAPPER_UPDATE_EVENT";

        //To Detail UpdateAppDeleteCheckList
        public const string EVENT_DELETEPOPUP_LIST_DATA_CHANGED = "EVENT_DELETEPOPUP_LIST_DATA_CHANGED";

        //To Common PopupViewEdcjs
        public const string MSG_POPUP_BUTTON_CLICKED = "MSG_POPUP_BUTTON_CLICKED";
        /// <summary>
        /// These two use a MSG_ prefix instead of EVENT_, but they are compared the same way, as
        /// whole strings.
        /// </summary>
        public const string MSG_POPUP_PRESS_RETURN = "MSG_POPUP_PRESS_RETURN";
        #endregion

        #region EVENT_AD

        public const string EVENT_REQUEST_AD = "EVENT_REQUEST_AD";
        public const string EVENT_IMPRESSION_AD = "EVENT_IMPRESSION_AD";
        public const string EVENT_HOVER_AD = "EVENT_HOVER_AD";
        public const string EVENT_CLICK_AD = "EVENT_CLICK_AD";
        public const string EVENT_CLOSE_AD = "EVENT_CLOSE_AD";
        public const string EVENT_UPDATE_AD_DATA = "EVENT_UPDATE_AD_DATA";
        public const string EVENT_REFRESH_BANNER_VIEW = "EVENT_REFRESH_BANNER_VIEW";

        #endregion
        #region EVENT_PopupView

        //Application Lifecycle
        public const string EVENT_ON_ACTIVE = "EVENT_ON_ACTIVE";
        public const string EVENT_ON_DEACTIVE = "EVENT_ON_DEACTIVE";
        public const string EVENT_DEACTIVE_HIDE_POPUP = "EVENT_DEACTIVE_HIDE_POPUP";
        public const string EVENT_PRESSDIM_HIDE_MENU = "EVENT_PRESSDIM_HIDE_MENU";

        public const string EVENT_PIN_ACCEPTED = "EVENT_PIN_ACCEPTED";
        public const string EVENT_PIN_ACCEPTED_LOCKVIEW = "EVENT_PIN_ACCEPTED_LOCKVIEW";
        public const string EVENT_PIN_HIDE_LOCKVIEW = "EVENT_PIN_HIDE_LOCKVIEW";

        //To PopupViewForUsbList
        public const string EVENT_CONNECT_STORAGE = "EVENT_CONNECT_STORAGE";
        public const string EVENT_DISCONNECT_STORAGE = "EVENT_DISCONNECT_STORAGE";
        public const string EVENT_SHOW_USB_INSTALL_POPUP = "EVENT_SHOW_USB_INSTALL_POPUP";
        public const string EVENT_UPDATE_USB_INSTALL_POPUP_LIST = "EVENT_UPDATE_USB_INSTALL_POPUP_LIST";

        //To PopupViewForIAP
        public const string EVENT_DETAIL_IAP_CHANGE = "EVENT_DETAIL_IAP_CHANGE";

        //To PopupView
        public const string EVENT_MAIN_UPDATE_FOCUSRULE = "EVENT_MAIN_UPDATE_FOCUSRULE";

        #region _BANNER_OPACITY_
        /// <summary>
        /// EVENT_EXIT_AD_VIEW is also published as SAF_EVENT_EXIT_AD_VIEW through the alias near
        /// the top, so both names carry the same value.
        /// </summary>
        public const string EVENT_EXIT_AD_VIEW = "EVENT_EXIT_AD_VIEW";
        public const string EVENT_UPDATE_AD_VIEWABLE = "EVENT_UPDATE_AD_VIEWABLE";
        public const string EVENT_RESET_BANNER_OPACITY = "EVENT_RESET_BANNER_OPACITY";
        #endregion
        #region EVENT_VCONF_SUPPORT
        public const string EVENT_WAS_APP_CHANGE = "EVENT_WAS_APP_CHANGE";
        public const string EVENT_APP_INSTALL_UNINSTALL = "EVENT_APP_INSTALL_UNINSTALL";
        public const string EVENT_HIGH_CONTRAST_CHANGE = "EVENT_HIGH_CONTRAST_CHANGE";
        public const string EVENT_ENLARGE_CHANGE = "EVENT_ENLARGE_CHANGE";
        #endregion
        #region EVENT_SETTINGVIEW
        public const string EVENT_SETTING_LIST_FOCUS = "EVENT_SETTING_LIST_FOCUS";
        public const string EVENT_SETTING_CHECK_DATA_COUNT = "EVENT_SETTING_CHECK_DATA_COUNT";
        public const string EVENT_SETTING_OPTION_LIST_REFRESH = "EVENT_SETTING_OPTION_LIST_REFRESH";
        public const string EVENT_SETTING_OPTION_HIDE = "EVENT_SETTING_OPTION_HIDE";
        public const string EVENT_DELETE_APP_POPUP_HIDE = "EVENT_DELETE_APP_POPUP_HIDE";
        public const string EVENT_EU_USER_COUNT_POPUP_HIDE = "EVENT_EU_USER_COUNT_POPUP_HIDE";
        #endregion
        #region EVENT_TITLE
        public const string EVENT_MAIN_UPDATE_TITLE = "EVENT_MAIN_UPDATE_TITLE";
        public const string EVENT_SETTING_UPDATE_TITLE = "EVENT_SETTING_UPDATE_TITLE";
        #endregion
        #region EVENT_VOICE
        public const string EVENT_VOICE_CONTROL_MAIN = "EVENT_VOICE_CONTROL_MAIN";
        public const string EVENT_BIXBY_ACTION_DEEPLINK = "EVENT_BIXBY_ACTION_DEEPLINK";
        #endregion
        #region EVENT_BIXBY
        /// <summary>
        /// The ACTION_ values use a dotted "area.Action" form, unlike the upper-case event strings,
        /// so they cannot collide with any EVENT_ value in this class.
        /// </summary>
        public const string ACTION_APP_SETTING = "tvApps.MoveApp";
        public const string ACTION_OPEN_SETTINGS = "tvSettings.OpenSettings";
        public const string ACTION_CLOSE_SETTINGS = "tvSettings.CloseSettings";
        public const string ACTION_APP_SEARCH = "tvApps.SearchApp";
        public const string ACTION_LAUNCHER_OPEN = "tvLauncher.Open";
        public const string ACTION_LAUNCHER_CLOSE = "tvLauncher.Close";
        #endregion

        public const string EVENT_RESET_FOCUS_FOR_MODEL_REMOVED = "EVENT_RESET_FOCUS_FOR_MODEL_REMOVED";
        public const string EVENT_ENTER_DEEPLINK_MODE = "EVENT_ENTER_DEEPLINK_MODE";
        public const string EVENT_DEEPLINK_TO_SMARTHUB_VIEW = "EVENT_DEEPLINK_TO_SMARTHUB_VIEW";
        #endregion

        #endregion

        #region FMS

        /// <summary>
        /// FMSKeyInfoStart is the shared prefix of every FMS key below. Those keys spell the prefix
        /// out in full instead of concatenating it, so changing the prefix means editing each key
        /// as well.
        /// </summary>
        public const string FMSKeyInfoStart = "com.quavilor/featureconf/";
        public const string FMSKeyInfoPanelResolutionWidth = "com.quavilor/featureconf/panel_resolution_width";
        public const string FMSKeyInfoPanelResolutionHeight = "com.quavilor/featureconf/panel_resolution_height";
        public const string FMSKeyInfoGraphicsMaxResolutionWidth = "com.quavilor/featureconf/graphics.max_resolution_width";
        public const string FMSKeyInfoGraphicsMaxResolutionHeight = "com.quavilor/featureconf/graphics.max_resolution_height";
        public const string FMSKeyInfoAppFWPillarboxResolution = "com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution";
        public const string FMSKeyInfoStoreModeMovieRemovalThreshold = "com.quavilor/featureconf/store_mode_movie_removal_threshold";
        public const string FMSKeyInfoB2bOptionSupport = "com.quavilor/featureconf/product.b2b_option_support";
        public const string FMSKeyInfoTheWallSupport = "com.quavilor/featureconf/the_wall_support";
        public const string FMSKeyInfoProductAppsAutoUpgrade = "com.quavilor/featureconf/product.apps_auto_upgrade";

        #endregion

        #region is hotel
        public const string EVENT_RENDER_HEADER_AFTER_FIRSTLIST_DONE = "EVENT_RENDER_HEADER_AFTER_FIRSTLIST_DONE";
        public const string EVENT_DELAY_TO_SETAPPID_FOR_FIRSTLIST = "EVENT_DELAY_TO_SETAPPID_FOR_FIRSTLIST";
        #endregion

        #region No downloaded app
        public const string EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP = "EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP";
        #endregion

        #region Parental Lock
        public const string EVENT_PARENTALLOCK_STATUS_CHANGED = "EVENT_PARENTALLOCK_STATUS_CHANGED";

        //Deeplink
        public const string EVENT_DEEPLINK_MENU_PARENTALOCK = "EVENT_DEEPLINK_MENU_PARENTALOCK";
        #endregion


        #region Activation
        public const string EVENT_DISPLAY_ACTIVATION_POPUP = "EVENT_DISPLAY_ACTIVATION_POPUP";
        #endregion

        #region CACHIMAGEEPATH
        /// <summary>
        /// Both directory paths end with a slash, so a file name can be appended directly. Both sit
        /// under the data directory of the package named by AppsPackageName, but that segment is
        /// literal text.
        /// </summary>
        public const string CACHIMAGEEPATH = "/home/owner/apps_rw/com.quavilor.tv.store/data/ImageCache/";
        public const string FSDMPATH = "/home/owner/apps_rw/com.quavilor.tv.store/data/fsdm/";
        #endregion

        #region Flip
        /// <summary>
        /// EVENT_WINDOW_RESIZED_ON_FLIP has the alias SAF_EVENT_WINDOW_RESIZED_ON_FLIP.
        /// EVENT_QUIT_FROM_MENUBAR_ON_FLIP has no SAF_EVENT_ counterpart.
        /// </summary>
        public const string EVENT_WINDOW_RESIZED_ON_FLIP = "EVENT_WINDOW_RESIZED_ON_FLIP";
        public const string EVENT_QUIT_FROM_MENUBAR_ON_FLIP = "EVENT_QUIT_FROM_MENUBAR_ON_FLIP";
        #endregion

        /// <summary>
        /// EVENT_RESET_SETTING_VIEW_STATUS is also exposed as SAF_EVENT_RESET_SETTING_VIEW_STATUS.
        /// EVENT_SET_HEADER_BUTTON_ICON_RESOURCES is not aliased.
        /// </summary>
        public const string EVENT_RESET_SETTING_VIEW_STATUS = "EVENT_RESET_SETTING_VIEW_STATUS";
        public const string EVENT_SET_HEADER_BUTTON_ICON_RESOURCES = "EVENT_SET_HEADER_BUTTON_ICON_RESOURCES";

        /// <summary>
        /// Members take implicit values in order: eLinearNone 0, eLinearMainBanner 1 through
        /// eLinearMainDeeplink 6, eLinearDetail 7, eLinearDetailThumbnail 8, eLinearSetting 9,
        /// eLinearDetailScreenShot 10, eLinearMainPromotedApps 11, eLinearMainRecommendationRow 12
        /// and eLinearMax 13. Inserting a member anywhere renumbers everything after it, so stored
        /// or compared numbers would shift.
        /// </summary>
        public enum LinearType
        {
            eLinearNone,

            //Main
            eLinearMainBanner,
            eLinearMainApp,
            eLinearMainDownload,
            eLinearMainCategory,
            eLinearMainGenre,
            eLinearMainDeeplink,

            // Detail
            eLinearDetail,
            eLinearDetailThumbnail,

            // Setting
            eLinearSetting,

            //Detail ScreenShot
            eLinearDetailScreenShot,

            /// <summary>
            /// The promoted-apps and recommendation-row main rows sit after the detail and setting
            /// members. They are 11 and 12, not next to the other main-row values 1 to 6.
            /// </summary>
            eLinearMainPromotedApps,
            eLinearMainRecommendationRow,

            /// <summary>
            /// eLinearMax equals the count of members before it, 13, which makes it usable as a
            /// bound. It stays correct only while new members are placed before it.
            /// </summary>
            eLinearMax,
        };

        /// <summary>
        /// Implicit numbering from eListNone 0 to eListDeleteDropdown 7, with eListMax 8 equal to
        /// the number of members before it.
        /// </summary>
        public enum ListType
        {
            eListNone,

            eListAutoUpdate,
            eListUsbInstall,
            eListOptionSetting,
            eListOptionLongPress,
            eListDeleteApps,
            eListRatingStar,
            eListDeleteDropdown,

            eListMax,
        }

        /// <summary>
        /// eGridNone 0, eGridTypeGroupView 1, eGridTypeHotelView 2.
        /// </summary>
        public enum GridType
        {
            eGridNone,
            eGridTypeGroupView,
            eGridTypeHotelView,
        }

        /// <summary>
        /// NONE is pinned to -1, so ToastPopup starts at 0 and the rest count up to
        /// SmartHubInfoPopup 16 and MAX 17. Because NONE is negative, MAX equals the number of real
        /// popup kinds.
        /// </summary>
        public enum PopupType
        {
            NONE = -1,
            ToastPopup,
            MessageBox,
            NetworkErrorPopup,
            PinPopup,
            ContextMenu,
            RatingPopup,
            DeletePopup,
            LockAppsPinPopup,
            DetailMorePopup,
            AutoUpdatePopup,
            UsbInstallPopup,
            DeveloperPopup,
            DeepLink3rdPartyPopup,
            SettingCopyRightPopup,
            SettingUserCountPopup,
            SettingActivationPopup,
            SmartHubInfoPopup,
            MAX,
            /// <summary>
            /// MsgBox is assigned MessageBox, so both names are the value 1. It does not shift MAX,
            /// because an explicit assignment takes no new number. When two names share a value,
            /// Enum.ToString and Enum.GetName do not guarantee which name they return.
            /// </summary>
            MsgBox = MessageBox,
        };

        public enum ViewType
        {
            eMainView,
            eDetailView,
            eGroupView
        }
        public enum BackGroundType
        {
            eBgNone,
            eBgGray,
            eBgBlack,
        }

        /// <summary>
        /// eDimTypeNone is -1, and the real kinds run 0 to 3. eDimTypeMax is 4, the count of real
        /// kinds.
        /// </summary>
        public enum DimType
        {
            eDimTypeNone = -1,
            eDimLoading,
            eDimLongpress,
            eDimPopup,
            eDimDeleteAppItem,
            eDimTypeMax,
        }

        /// <summary>
        /// Values run implicitly from eMsgBoxTypeNone 0 through eMsgBoxTypeDeleteMyApps 12. Each
        /// explicit assignment below restarts the count. The MessageBoxType, BoxType and
        /// CommonMsgBoxType enums take their numbers from members here, so renumbering this enum
        /// changes them too.
        /// </summary>
        public enum MsgBoxType
        {
            eMsgBoxTypeNone,                         //none
            eMsgBoxTypeMemoryFullConnectUsbInstall,  //Memory space is insufficient to download. Connect a USB storage device and download the selected app.
            eMsgBoxTypeDldBeforeRate,		         //You need to download the app before you can rate it.
            eMsgBoxTypeAppsyncError,		         //Failed to get the list of downloadable apps. Error code []
            eMsgBoxTypeNetworkError,		         //Failed to connect to the network. Check the network status and try again.
            eMsgBoxTypeInstallFail,			         //Installation failed.
            eMsgBoxTypeRequireNetwork,		         //Internet connection required.\nSet up your network now?
            eMsgBoxTypeInvalidCoupon,		         //This coupon was not accepted. Try another coupon.
            eMsgBoxTypeRateing,
            eMsgBoxTypePin,					         //Incorrect PIN.
            eMsgBoxTypeLatestVersionsOfAllApps,	     //Your apps are up-to-date.
            eMsgBoxTypeServerErrorGuide,             //System error. Try again later.
            eMsgBoxTypeDeleteMyApps,                 //Unable to delete from My Apps.  Error code [%d].
            /// <summary>
            /// Pinned to 14, so the value 13 belongs to no member. From here the count continues:
            /// eMsgBoxTypeCanntDownloadtousb 15, eMsgBoxTypeDevelop 20, eMsgBoxTypeFailAddToHome
            /// 28, eMsgBoxTypeRechedMaxximumItemAllowed 31, and so on up to
            /// eMsgBoxTypeSetHeaderFail 38.
            /// </summary>
            eMsgBoxTypeFailDownload = 14,            //Download failed.
            eMsgBoxTypeCanntDownloadtousb,           //Cannot download to the USB device. Restart the app or connect a different USB device.
            eMsgBoxTypeSmarthubInfo,                 //SmartHub Info internal testing copy
            eMsgBoxTypeNetwork,                      //InstallPopup network error - confirm if app is offline installed
            eMsgBoxTypeOptionMenu,                   //InstallPopup - confirm if lock is possible
            eMsgBoxTypeContextMenu,                  //ContextPopup - Delete is not possible(double-check)
            eMsgBoxTypeDevelop,                      //There are unavailable features with the current developer mode, continue on with the change?..
            eMsgBoxTypeFailToUninstall,              //Failed to delete.
            eMsgBoxTypeNotSupportMls,                //Cannot update some apps. Download the latest apps from the Apps Store.
            eMsgBoxTypeUsbNotConnect,                //Error has occurred as there is no USB connected.
            eMsgBoxTypeSmarthubInfoView,             //SmartHub Info - Popup above the info view
            eMsgBoxTypeNoAppDelete,                  //Press thenPopup with no app to delete
            eMsgBoxTypeDim,                          //Enter DimView press - Popup when enter DimMode
            eMsgBoxTypeAppCanNotDelete,              //DeleteApp - Pop-up where apps cannot be deleted when selecting apps cannot be deleted
            eMsgBoxTypeFailAddToHome,                //FirstScreen -Failed to add to Home
            eMsgBoxTypeDldBeforeAddHome,             //Download this app first to add to Home
            eMsgBoxTypeAlreadyAddAppHomeScreen,      // app was added to first screen already.
            eMsgBoxTypeRechedMaxximumItemAllowed,    //Reached the maximum number of items that can be added to Home. Apps can be uninstalled from Home.
            eMsgBoxTypeInsufficientToUpdate,		 //Insufficient memory to update the app. Connect a USB storage device and update the selected app.
            eMsgBoxTypeInsufficientToDownload,       //Insufficient memory to download new apps. Connect a USB storage device and download the selected app.
            eMsgBoxTypeInsufficientToDownloadInternal,       //Insufficient memory to download new apps. Check the memory space in your TV.
            eMsgBoxTypeLaunchHelper,                //Launch helper that communicates to specific plugin depending on msg id
            eMsgBoxTypeExpiredApp,                 //This app has expired.
            eMsgBoxTypeNeedSignInSso,               // need sin-in to try to launch app with login
            eMsgBoxTypeSetHeaderFail,               // Failed to change the header
            /// <summary>
            /// Pinned to 40, so 39 is unused. The members after it count on from 41 to
            /// eMsgBoxTypeBetaTestError 49. Adding more than one member before this line pushes the
            /// earlier count to 40 or beyond. C# accepts the resulting duplicate values silently,
            /// so two names would then share a number.
            /// </summary>
            eMsgBoxTypePressReturnButton = 40,      //Enter DimView press - Popup when enter DimMode
            eMsgBoxTypeConnectSeverError,           //Unable to connect to the server. Please try again later.
            eMsgBoxTypeStoreVersion,                //Apps Version Info - The Apps updated view
            eMsgBoxTypeFunctionNotSupport,          //future popup
            eMsgBoxTypeNetworkErrorPopupHTV,        //network error popup
            eMsgBoxTypeServerErrorNetwork,          //System error. Try again later.
            eMsgBoxTypeAppNotSupport,               //The software does not support the current model.
            eMsgBoxTypeGroupEmpty,                  //The apps that do not activated.
            eMsgBoxTypeEUUserCount,
            eMsgBoxTypeBetaTestError,               //The beta test app cannot be installed or downloaded
            /// <summary>
            /// eMsgBoxTypeMax is fixed at 100, not one past the last member. It is not a member
            /// count, and values 50 to 99 are free.
            /// </summary>
            eMsgBoxTypeMax = 100,
            /// <summary>
            /// These three are aliases, not new codes. ONE_BUTTON_POPUP is 11, the same as
            /// eMsgBoxTypeServerErrorGuide, while NORMAL_CLOSE_APP_NO_FOCUS and CloseApp are both
            /// 40, the same as eMsgBoxTypePressReturnButton.
            /// </summary>
            ONE_BUTTON_POPUP = eMsgBoxTypeServerErrorGuide,
            NORMAL_CLOSE_APP_NO_FOCUS = eMsgBoxTypePressReturnButton,
            CloseApp = eMsgBoxTypePressReturnButton,
        }

        // Other spellings of the message box types.
        public enum MessageBoxType
        {
            /// <summary>
            /// Each member takes a MsgBoxType number, so a cast through int converts between the
            /// two enums. AddToHomeFailed and AlreadyExistInHome are both 28,
            /// eMsgBoxTypeFailAddToHome, so they are indistinguishable at run time. NetworkError is
            /// 4 and AppNotSupport is 46.
            /// </summary>
            AddToHomeFailed = MsgBoxType.eMsgBoxTypeFailAddToHome,
            AlreadyExistInHome = MsgBoxType.eMsgBoxTypeFailAddToHome,
            /// <summary>
            /// AddToHomeFail is 31, the value of eMsgBoxTypeRechedMaxximumItemAllowed, not 28 like
            /// AddToHomeFailed. The two similar names therefore carry different codes.
            /// </summary>
            AddToHomeFail = MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed,
            NetworkError = MsgBoxType.eMsgBoxTypeNetworkError,
            AppNotSupport = MsgBoxType.eMsgBoxTypeAppNotSupport,
        }

        /// <summary>
        /// BoxType_NetworkError is 4 and BoxType_OnlyMassege is 46. These equal
        /// MessageBoxType.NetworkError and MessageBoxType.AppNotSupport, so a value cast between
        /// these enums keeps its meaning.
        /// </summary>
        public enum BoxType
        {
            BoxType_NetworkError = MsgBoxType.eMsgBoxTypeNetworkError,
            BoxType_OnlyMassege = MsgBoxType.eMsgBoxTypeAppNotSupport,
        }

        public enum CommonMsgBoxType
        {
            /// <summary>
            /// POPUP_CLOSE_APP is 40, the same number as MsgBoxType.CloseApp and
            /// NORMAL_CLOSE_APP_NO_FOCUS.
            /// </summary>
            POPUP_CLOSE_APP = MsgBoxType.eMsgBoxTypePressReturnButton,
        }

        // Results of the app launch plug-in.
        public enum PlatLaunchResult
        {
            /// <summary>
            /// The codes are explicit and not contiguous: 0, 10, 13, 14, 15, 16. Casting any other
            /// integer to this enum still succeeds, and only Enum.IsDefined shows that it has no
            /// name. An unlisted code such as 11 reaches callers as an unnamed value.
            /// </summary>
            LaunchResult_SUCCESS = 0,
            LaunchResult_INSTALLING = 10,
            LaunchResult_SSO = 13,
            LaunchResult_RESOLUTION_MISMATCH = 14,
            LaunchResult_GENRE_MISMATCH = 15,
            LaunchResult_SSO_UPDATE = 16,
        }

        // Results of the network check of the network utility plug-in: with the network up, a failed request is the server's.
        public enum NetworkCheckResult
        {
            /// <summary>
            /// Explicit 0, 1 and 2. ErrorConnectFail being 0 makes it the default value of an
            /// uninitialised NetworkCheckResult field.
            /// </summary>
            ErrorConnectFail = 0,
            ErrorNotConnected = 1,
            ErrorNoGateway = 2,
        }

        public enum ToastType
        {
            /// <summary>
            /// eDefault is -1, so eStartUpdate is 0 and the update stages run 0 to 3, with
            /// eDimUpdateAll 4. The default of an uninitialised ToastType field is therefore
            /// eStartUpdate, not eDefault.
            /// </summary>
            eDefault = -1,
            eStartUpdate,
            eUpdating,
            eUpdateFailed,
            eUpdateComplete,
            eDimUpdateAll
        };

        // Type of app search category
        public enum ThumbnailType
        {
            /// <summary>
            /// Implicit values from eThumbnailNone 0 to eDetailScreenShotLargerThumbnail 10.
            /// eThumbnailTypeMax is 11, the count of members before it.
            /// </summary>
            eThumbnailNone,
            eRecommendedIcon,
            ePopularThisWeekIcon,
            eDownloadedIcon,
            eSettingIcon,
            eDetailBigIcon,
            eDetailRelatedAppIcon,
            eAppContentIcon,
            eAppContentThumbnail,
            eDetailScreenShotThumbnail,
            eDetailScreenShotLargerThumbnail,
            eThumbnailTypeMax,
        };

        public enum OptionListItems
        {
            /// <summary>
            /// The explicit numbers 0 to 5 equal what C# would assign anyway. Writing them out
            /// keeps each item's code fixed even if the members are reordered.
            /// </summary>
            Delete = 0,
            AddToHome = 1,
            Lock = 2,
            Move = 3,
            Reinstall = 4,
            ViewDetail = 5,
        };

        public enum SyncEvent
        {
            /// <summary>
            /// Explicit 0 and 1. InstallButtonClicked is also the default value of an uninitialised
            /// SyncEvent.
            /// </summary>
            InstallButtonClicked = 0,
            RattingButtonClicked = 1,
        };

        public enum ChangeType
        {
            eAdd,
            eRemove,
        }

        /// <summary>
        /// EVENT_RESET_THUMBNAIL is the value behind SAF_EVENT_RESET_THUMBNAIL near the top.
        /// </summary>
        public const string EVENT_RESET_THUMBNAIL = "EVENT_RESET_THUMBNAIL";

        /// <summary>
        /// These are configuration key paths, not values. Keys under db/ and memory/ follow the
        /// Tizen vconf naming, where the first segment chooses the storage backend and memory/ keys
        /// are not kept across reboots.
        /// </summary>
        public static readonly string DB_COMSS_MODELID = "db/comss/modelid";
        public static readonly string DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public static readonly string DB_COMSS_DUID = "db/comss/duid";
        public static readonly string DB_COMSS_HWDUID = "db/comss/hwduid";
        /// <summary>
        /// DB_COMSS_PRE_HWDUID starts with "rtc/db/" rather than "db/", so it is a different key
        /// from anything under db/comss.
        /// </summary>
        public static readonly string DB_COMSS_PRE_HWDUID = "rtc/db/comss/pre_hwduid";
        public static readonly string DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
        public static readonly string DB_MENU_SMARTHUB_APP_AUTO_UPDATE = "db/apps/auto_update";
        public static readonly string DB_COBALT_YOUTUBE_UPDATE = "db/cobalt/evergreen/update";
        public static readonly string DB_ADDTOHOME_TYPE = "db/first_screen/add_to_home_type";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";
        public static readonly string DB_SDK_DEVELOPER_MODE = "db/sdk/develop/mode";
        public static readonly string DB_SDK_DEVELOPER_IP = "db/sdk/develop/ip";
        public static readonly string DB_SMARTHUB_RESET = "db/smarthub/reset/apps";
        public static readonly string DB_EDEN_LAUNCHER_LIST = "db/eden/launcher/list";
        public static readonly string DB_GAME_HOME_LAUNCHER_LIST = "db/gamehome/launcher/list";
        public static readonly string DB_WORKSPACE_LAUNCHER_LIST = "db/workspace/launcher/list";
        public static readonly string DB_AMBIENT_LAUNCHER_LIST = "db/lifestylehome/launcher/list";
        public static readonly string DB_LifePlus_LAUNCHER_LIST = "db/lifeplus/launcher/list";
        public static readonly string DB_SMARTHUB_TEARMS_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public static readonly string DB_INSPECT = "db/rwi/inspected_appid";
        public static readonly string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";
        public static readonly string DB_ADAG_VCONF_AD_MONIKER = "db/adagent/ad-moniker";
        public static readonly string DB_SETTING_PARENTAL_LOCK = "db/menu/security/parental-lock";

        public static readonly string DB_WAS_BTGID = "db/was/btgid";

        public static readonly string DB_APPSTORE_BR_LOCK = "db/appstore/brazil_lock_status";
        public static readonly string DB_APPSTORE_APP_CACHE = "db/appstore/apps_cache";
        /// <summary>
        /// Despite the VCONF_ name, this key lives under memory/, not db/ like the other appstore
        /// keys around it.
        /// </summary>
        public static readonly string VCONF_APPSTORE_APP_ICON = "memory/appstore/apps_icon";
        public static readonly string DB_APPSTORE_IS_APPSTAB_SUPPORT = "db/appstore/is_appstab_support";

        /// <summary>
        /// The memory/was keys are volatile under the vconf naming, so anything reading them gets
        /// values set since the last boot, not persisted ones.
        /// </summary>
        public static readonly string MEMORY_WAS_APP_SYNC = "memory/was/appsync";
        public static readonly string MEMORY_WAS_APP_CHANGE = "memory/was/app_change";
        public static readonly string MEMORY_WAS_APP_INSTALL = "memory/was/app_install";
        public static readonly string MEMORY_WAS_APP_UNINSTALL = "memory/was/app_uninstall";
        public static readonly string MEMORY_WAS_NOFITY_APPID = "memory/was/notify_app_id";

        public static readonly string MEMORY_HOTEL_FACTORYMODE = "memory/ephotel/hotelmenu/hotelfactorymode";
        public static readonly string MEMORY_DATA_SERVICE_READY = "memory/data-service/ready";

        public const string EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID = "EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID";
        public const string EVENT_REFRESH_GROUP_GENRE_LIST = "EVENT_REFRESH_GROUP_GENRE_LIST";

        public const string EVENT_NEED_SHOW_LOADING_ON_ACTIVE = "EVENT_NEED_SHOW_LOADING_ON_ACTIVE";
        //update Icon status
        public const string EVENT_UPDATE_ICON_STATUS = "EVENT_UPDATE_ICON_STATUS";
        public const string EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW = "EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW";
        /// <summary>
        /// EVENT_SAVE_MEMORY is the value behind SAF_EVENT_SAVE_MEMORY near the top.
        /// </summary>
        public const string EVENT_SAVE_MEMORY = "EVENT_SAVE_MEMORY";

        public static string NetFlix_ID = "3201907018807";
    }
}
