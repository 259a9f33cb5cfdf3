/*
 * Gathers the string and number constants the provider-setup code shares: configuration key paths
 * and their values, setup status strings, application ids, extra-data and message-port keys and
 * commands, remote key names, page names, error texts, layout sizes, HTTP codes and timeouts,
 * feature keys and mobile setup fields. Every comparison against these values is by exact string
 * or number. Changing a value here therefore stops it from matching anything stored or sent under
 * the old one.
 */
using System.Runtime.CompilerServices;

namespace CSServiceProvider
{
    /// <summary>
    /// CommonDefines. might be used as Constant defines or formula
    /// </summary>
    public static class CommonDefines
    {
        /// <summary>
        /// Paths of vconf configuration keys, each naming one stored setting. In vconf, keys under
        /// db/ persist across reboots, while keys under memory/ are held in memory only, so the
        /// prefix is part of the key's behaviour and must be kept exactly.
        /// </summary>
        public const string Vconf_Key_CountryCode = "db/comss/countrycode";
        public const string Vconf_Key_ModelId = "db/comss/modelid";
        public const string Vconf_Key_InfolinkVersion = "db/comss/infolinkversion";
        public const string Vconf_Key_Enlarge = "db/menu/system/accessibility/focuszoom";
        public const string Vconf_Key_HighContrast = "db/menu/system/accessibility/highcontrast";
        public const string Vconf_Key_DisclaimerAgree = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";
        public const string Vconf_Key_Atoken = "db/comss/atoken";
        public const string Vconf_Key_Duid = "db/comss/duid";
        public const string Vconf_Key_InternetStatus = "db/menu/network/internet_status";
        public const string Vconf_Key_MenuLanguage = "db/menu_widget/language";
        public const string Vconf_Key_AccessibilityTts = "db/setting/accessibility/tts";
        public const string Vconf_Key_Support_Setting = "db/ontv/support_setting";
        public const string Vconf_Key_ZipCode = "db/menu/system/zip_code";
        public const string Vconf_Key_SmartHub_SetupProvider = "db/menu/smarthub/setup_provider";
        public const string Vconf_Key_Ontv_SetupProvider = "db/menu/smart_hub/ontvsetting/setupprovider";
        public const string Vconf_Key_Provider_SetupInfor = "db/provider_setup/info";
        public const string Vconf_Key_Entered_Zipcode = "db/provider_setup/entered_zipcode";
        public const string Vconf_Key_Menu_Entry_Support = "db/ontv/menu_entry_support";
        /// <summary>
        /// Six HDMI keys, numbered 1 to 6, but only four HDMI line-up keys below, so ports 5 and 6
        /// have no line-up key here.
        /// </summary>
        public const string Vconf_Key_Sysman_Hdmi1 = "memory/sysman/hdmi1";
        public const string Vconf_Key_Sysman_Hdmi2 = "memory/sysman/hdmi2";
        public const string Vconf_Key_Sysman_Hdmi3 = "memory/sysman/hdmi3";
        public const string Vconf_Key_Sysman_Hdmi4 = "memory/sysman/hdmi4";
        public const string Vconf_Key_Sysman_Hdmi5 = "memory/sysman/hdmi5";
        public const string Vconf_Key_Sysman_Hdmi6 = "memory/sysman/hdmi6";
        public const string Vconf_Key_Wizard_PnpSource = "db/wizard/pnp_source";
        public const string Vconf_Key_Mbr_PnpSource = "db/mbr/pnpsource";
        public const string Vconf_Key_Mbr_PnpMsoName = "db/mbr/pnpmsoname";
        public const string Vconf_Key_Ontv_GuideKey = "db/ontv/guidekey_action";
        public const string Vconf_Key_ProviderSetup_AntennaLineup = "db/provider_setup/antenna_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi1Lineup = "db/provider_setup/hdmi1_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi2Lineup = "db/provider_setup/hdmi2_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi3Lineup = "db/provider_setup/hdmi3_lineup_info";
        public const string Vconf_Key_ProviderSetup_Hdmi4Lineup = "db/provider_setup/hdmi4_lineup_info";
        /// <summary>
        /// Declared static readonly rather than const, so the value is read at run time instead of
        /// being compiled into each place that uses it.
        /// </summary>
        public static readonly string NUMBERPAD_STATUS = "memory/function-osd/number_pad_show";
        public static readonly int MAX_TEXT_LEN = 20;

        /// <summary>
        /// Values compared against or written to the configuration keys. The disclaimer pair are
        /// integers, while the others are strings.
        /// </summary>
        public const string Vconf_Value_Online = "ONLINE";
        public const string Vconf_Value_Support_Setting_Yes = "Yes";
        public const string Vconf_Value_Support_Setting_No = "No";
        public const int Vconf_Value_Disclaimer_Agree = 1;
        public const int Vconf_Value_Disclaimer_Disagree = 0;

        /// <summary>
        /// The status strings that follow are the values listed for this key. They are lowercase
        /// with underscores and must be spelled exactly, because they are matched as whole strings.
        /// </summary>
        public const string Vconf_Key_ProviderSetup_Status = "db/provider_setup/status";
        public const string Status_Initialized = "initialized_value";
        public const string Status_Network_Disconnect = "network_disconnect";
        public const string Status_Disclaimer_Disagree = "disclaimer_disagree";
        public const string Status_Zipcode_Not_Support = "zipcode_not_support";
        public const string Status_Only_Support_Zipcode = "only_support_zipcode";
        public const string Status_No_Valid_Provider = "no_valid_provider";
        public const string Status_Invalid_Source = "invalid_source";
        public const string Status_User_Only_Set_Zipcode = "user_only_set_zipcode";
        public const string Status_User_Select_Skip_Zipcode = "user_select_skip_zipcode";
        public const string Status_User_Select_Valid_Provider = "user_select_valid_provider";
        public const string Status_User_Select_Skip_Provider = "user_select_skip_provider";
        public const string Status_User_Select_Provider_Not_Listed = "user_select_provider_not_listed";
        public const string Status_User_Select_Have_No_Provider = "user_select_have_no_provider";

        /// <summary>
        /// Package name and application id hold the same string, which CommonData.PKG_ID also
        /// holds. CsSp_AppID_Mbr is a different application id.
        /// </summary>
        public const string CsSp_Package_Name = "com.quavilor.tv.CSSP";
        public const string CsSp_AppID = "com.quavilor.tv.CSSP";
        public const string CsSp_AppID_Mbr = "com.quavilor.tv.CSSPMBR";
        public const string Wizard_AppID = "org.tizen.wizard";
        /// <summary>
        /// Key names and values of extra data and messages exchanged with other applications. Both
        /// sides look them up by these exact strings.
        /// </summary>
        public const string Launch_Type = "Launch_Type";
        public const string Launch_Type_Oobe_Restart = "Oobe_Restart";
        public const string Page_Direction = "Page_Direction";
        public const string Total_Step_Count = "Total_Step_Count";
        public const string Current_Step_Num = "Current_Step_Num";
        public const string Wizard_Entry_Type = "Wizard_Entry_Type";
        public const string Native_AppID = "Native_AppID";
        public const string CSharp_AppID = "CSharp_AppID";
        public const string First_Showing_Page = "First_Showing_Page";
        public const string Oobe_Restart_Case = "Oobe_Restart_Case";
        public const string Wizard_Pnp = "WIZARD_PNP";
        public const string Wizard_Init_Setup = "WIZARD_INIT_SETUP";
        public const string Wizard_SmartHub_Setup = "WIZARD_SMARTHUB_SETUP";
        public const string Wizard_Tv_Setup = "WIZARD_TV_SETUP";
        public const string Wizard_Hotplug_Setup = "WIZARD_HOTPLUG_SETUP";
        public const string Wizard_Universal_Remote_Setup = "WIZARD_UNIVERSAL_REMOTE_SETUP";
        public const string Wizard_Provider_Setup = "WIZARD_PROVIDER_SETUP";
        public const string Wizard_Mobile_Initial_Setup = "WIZARD_MOBILE_INITIAL_SETUP";
        public const string Wizard_Provider_Recommend_Setup = "WIZARD_PROVIDER_RECOMMEND_SETUP";
        public const string Page_Direction_Next = "next";
        public const string Page_Direction_Previous = "previous";
        /// <summary>
        /// Command strings sent over the message port. MessagePort_From and MessagePort_To below
        /// name the local and remote ports, and renaming either one breaks delivery between them.
        /// </summary>
        public const string MessagePort_Cmd_Skip = "Skip_Page";
        public const string MessagePort_Cmd_Show = "Show_Page";
        public const string MessagePort_Cmd_Goto_Prev = "Goto_Prev";
        public const string MessagePort_Cmd_Goto_Next = "Goto_Next";
        public const string MessagePort_Cmd_Exit_App = "Exit_App";
        public const string MessagePort_Cmd_Show_Next_Btn = "Show_Next_Btn";
        public const string MessagePort_Cmd_Show_Skip_Btn = "Show_Skip_Btn";
        public const string MessagePort_Cmd_Hide_Loading = "Hide_Loading";
        public const string MessagePort_Cmd_Support = "Support";
        public const string MessagePort_Cmd_NotSupport = "NotSupport";
        public const string Message_From_Csharp = "Message_From_Csharp";
        public const string Current_Csharp_Page = "Current_Csharp_Page";
        public const string MessagePort_From = "CSServiceProvider_MessagePort";
        public const string MessagePort_To = "UGProviderSetup_MessagePort";
        public const string Message_Type = "Message_Type";
        public const string Exit_Csharp_App = "Exit_Csharp_App";
        public const string Init_Csharp_App = "Init_Csharp_App";
        public const string Hide_Csharp_App = "Hide_Csharp_App";
        public const string Show_Page_Name = "Show_Page_Name";
        public const string Hide_Page_Name = "Hide_Page_Name";
        public const string Init_Bnr_For_Oobe = "Init_Bnr_For_Oobe";
        public const string Need_Ontv_Setting = "Need_Ontv_Setting";
        public const string Mobile_Oobe_Setup = "Mobile_Oobe_Setup";

        /// <summary>
        /// Key names as reported by key events. CSSPCheckBox compares against them after
        /// UIUtil.ReverseKey and treats Return and KP_Enter alike as Enter. The XF86 names are X
        /// keysym names.
        /// </summary>
        public const string Key_Left = "Left";
        public const string Key_Right = "Right";
        public const string Key_Exit = "XF86Exit";
        public const string Key_Return = "XF86Back";
        public const string Key_Enter = "Return";
        public const string Key_Enter_InDigital = "KP_Enter";
        public const string Key_Up = "Up";
        public const string Key_Down = "Down";
        public const string Key_More = "XF86More";
        public const string Key_Color = "XF86Color";

        public const string Source_Display_Only = "DISPLAY_ONLY";

        /// <summary>
        /// Identifiers of pages and a menu item, used as plain string tags.
        /// </summary>
        public const string MenuitemAboutServiceProvider = "about-service-provider";
        public const string ZipCodePage = "ZipCodePage";
        public const string ProviderSelPage = "ProviderSelPage";
        public const string ProviderCompletePage = "ProviderCompletePage";
        /// <summary>
        /// Fixed error texts, lowercase with spaces, so any comparison must match them exactly.
        /// </summary>
        public const string InvalidZipcode = "invalid zipcode";
        public const string InvalidParameter = "invalid parameter";
        public const string DataNotFound = "data not found";
        public const string Bnr_ProviderSetup_Cid = "BNR_CLIENT_ID_PLACEHOLDER";
        public const string Bnr_ProviderSetup_AppName = "OOBEProvider";
        /// <summary>
        /// Values naming the kind of zipcode entry, plus a separate all-location case string, all
        /// lowercase and matched exactly.
        /// </summary>
        public const string ZipCode_Type_List = "list";
        public const string ZipCode_Type_Zipcode = "zipcode";
        public const string All_Location_Case = "all_location_case";
        /// <summary>
        /// CommonData.SetCacheMsoConfig checks Change_Provider_SecondPopup_Yes. When a setting
        /// carries that popup method, only the method field of the primary cache is updated.
        /// </summary>
        public const string Change_Provider_FirstPopup_Yes = "first_yes";
        public const string Change_Provider_SecondPopup_Yes = "second_yes";
        public const string Default_Value = "defaultValue";
        /// <summary>
        /// Layout sizes given as plain integers. Their unit isn't fixed here, so use them with the
        /// same unit as existing callers.
        /// </summary>
        public const int TOP_H_LANDSCAPE = 13;
        public const int TOP_H_PORTRAIT = 30;
        public const int Btn_Width_In_TopPart = 25;
        public const int Int_EWBS_Support = 1;

        /// <summary>
        /// -1 lies outside the HTTP status range of 100 to 599, so it can't be confused with a real
        /// response code.
        /// </summary>
        public const int Response_HttpCode_Invalid = -1;
        public const int Response_HttpCode_200 = 200;
        public const int Response_HttpCode_400 = 400;
        public const int Response_HttpCode_500 = 500;
        public const int Response_HttpCode_503 = 503;
        public const int Response_HttpCode_404 = 404; // [NotFound]
        /// <summary>
        /// Retry count for HTTP connections, a plain count unlike the two timeouts below it.
        /// </summary>
        public const int Hsc_Http_Connect_Retry = 3;
        public const int Hsc_Http_Connect_Timeout = 3;  //sec
        public const int Hsc_Http_Response_Timeout = 32; //sec

        /// <summary>
        /// Feature configuration keys of the form prefix/featureconf/name. Several contain a
        /// product. or autodetection. segment, which is part of the key and must be kept.
        /// </summary>
        public const string Fms_Key_Ewbs_Support = "com.quavilor/featureconf/ewbs_support";
        public const string Fms_Key_Rf_Tuner_Support = "com.quavilor/featureconf/product.connectivity.rf_tuner_support";
        public const string Fms_Key_Mbr_Support = "com.quavilor/featureconf/mbr_support";
        public const string Fms_Key_Projector_Support = "com.quavilor/featureconf/projector_feature_support";
        public const string Fms_Key_SmartMonitor_Support = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        public const string Fms_Key_Flip_Support = "com.quavilor/featureconf/pensee_support";
        public const string Fms_Key_Kiosk_Support = "com.quavilor/featureconf/product.kiosk_feature_support";
        public const string Fms_Key_Product_Type = "com.quavilor/featureconf/product.product_type";
        public const string Fms_Key_TheWall_Version = "com.quavilor/featureconf/the_wall_version";
        public const string Fms_Key_Mvpd_Support = "com.quavilor/featureconf/autodetection.mvpd_support";
        public const string Fms_Key_Osd_Resolution_Height = "com.quavilor/featureconf/product.osd_resolution_height";
        public const string Fms_Key_Device_Sid = "com.quavilor/featureconf/product.device_sid";


        /// <summary>
        /// Field names and values for the mobile setup exchange, in lower or camel case and matched
        /// exactly.
        /// </summary>
        public const string Mobile_Oobe_Step = "step";
        public const string Mobile_Oobe_Request = "request";
        public const string Mobile_Oobe_Submit = "submit";
        public const string Mobile_Oobe_Action = "action";
        public const string Mobile_Oobe_GetUiData = "getUiData";
        public const string Mobile_Oobe_SetAddress = "setAddress";
        public const string Mobile_Oobe_SetProvider = "setProvider";
        /// <summary>
        /// Absolute path under /dev/shm, a memory-backed file system on Linux, so the region list
        /// file does not survive a reboot.
        /// </summary>
        public const string Mobile_Oobe_RegionList_File = "/dev/shm/regionlist.txt";
    };
}
