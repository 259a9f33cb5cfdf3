/*
 * Declares the shared enums, delegates and small interfaces of the provider set-up app, plus
 * CCommonUtil. CCommonUtil holds process-wide static state about how the wizard was entered and
 * whether OOBE is running. It also writes the chosen zip code, provider, line-up and guide
 * settings into vconf. SetVconfsConfig is the combined writer: it optionally clears the location
 * and then calls the four single writers in a fixed order. Provider and line-up values are stored
 * as compact JSON strings. The line-up key is chosen from the input source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System.Information;
using Types = Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider.CommonUtil
{
    /// <summary>
    /// Members count up from 0 in declaration order, so inserting one shifts every later value.
    /// </summary>
    public enum NextStepType
    {
        NEXT_STEP_SUCESS = 0,
        NEXT_STEP_SKIP,
        NEXT_STEP_BACK,
        NEXT_STEP_EXIT,
        NEXT_STEP_TERMINAL,
        NEXT_STEP_PROVIDER_NOT_LIST,
        NEXT_STEP_HAVE_NO_PROVIDER,
    }

    /// <summary>
    /// UNKNOW_CASE is -1 so that it stays apart from the real settings, which start at 0;
    /// wizardEntryMode starts with it.
    /// </summary>
    public enum SettingActiveData
    {
        UNKNOW_CASE = -1,
        PNP_SETTING = 0,
        ONTV_SETTING,
        LIVE_TV_SETTING,
        MBR_SETTING,
        HOT_PLUG_SETTING,
        TV_SETUP_SETTING,
        PROVIDER_SETUP_SETTING,
        PROVIDER_RECOMMEND_SETUP,
    }

    /// <summary>Entry types the wizard sends as the extra Wizard_Entry_Type.</summary>
    public enum WIZARD_TYPE
    {
        /// <summary>
        /// Values run 0 to 8 in order; they are compared as numbers when read from the wizard's
        /// extra.
        /// </summary>
        WIZARD_PNP = 0,
        WIZARD_INIT_SETUP,
        WIZARD_SMARTHUB_SETUP,
        WIZARD_TV_SETUP,
        WIZARD_HOTPLUG_SETUP,
        WIZARD_UNIVERSAL_REMOTE_SETUP,
        WIZARD_PROVIDER_SETUP,
        WIZARD_MOBILE_INITIAL_SETUP,
        WIZARD_PROVIDER_RECOMMEND_SETUP,
    }

    public enum TvSourceType { eTvSourceNone = 0, eTvSourceAntenna, eTvSourceStb, eTvSourceRVU, eTvSourceNoTV }

    public enum ProductType
    {
        ProductTypeTV = 0,
        ProductTypeProjector,
        ProductTypeSmartMonitor,
        ProductTypeFlip,
        ProductTypeQuavilorKiosk,
        ProductTypeTheWall,
        ProductTypeSignage,
        ProductTypeOscarp,
    }

    /// <summary>
    /// InvalidStatus at -1 stays apart from the 0 and 1 used for not supported and supported.
    /// </summary>
    public enum PageSupported { InvalidStatus = -1, NotSupported = 0, Supported }
    public enum ZipCodeStatus { ZIP_CODE_IS_NORMAL = 0, ZIP_CODE_IS_EMPTY, ZIP_CODE_IS_INVALID, ZIP_CODE_IS_CHECKING }
    public enum CHECK_DATA_SEQUENCE { CHECK_NONE = 0, CHECK_PRE_CONFIGURE }
    public enum CityParamter { CITY_NAME = 0, CITY_CODE }
    public enum DisplayState
    {
        PROVIDER_DISPLAY_NONE = 0,
        PROVIDER_DISPLAY_NO_LOC,
        PROVIDER_DISPLAY_ALL_LOC,
        PROVIDER_DISPLAY_NO_INPUT,
        PROVIDER_DISPLAY_KR,
        PROVIDER_DISPLAY_PH,
    }
    public enum PnpMode { PNP_LOC_NONE = 0, PNP_LOC_MODE1, PNP_LOC_MODE2, PNP_LOC_MODE3 }
    /// <summary>
    /// InvalidType at -1 marks no request; the real request kinds count from 0.
    /// </summary>
    public enum ServerApiType { InvalidType = -1, Configuration = 0, Lineups_Zipcode, Lineups_AllLocations, RegionList }
    public enum PopupID
    {
        PopupIdZipCodeIsEmpty = 0,
        PopupIdZipCodeIsInvalid,
        PopupIdZipCodeIsInvalidForProvider,
        PopupIdChangeProvider,
        PopupIdSkipChangeProvider,
        PopupIdSkipSettingProvider,
        PopupIdSkipSettingProviderForProvider,
        PopupIdNotConnectToServer,
        PopupIdNetworkError,
        PopupIdATokenNotAvailable,
        PopupIdNotifyServerDown,
        PopupIdNotifyInvalidHeader,
    }
    /// <summary>
    /// Tells a popup's listener why it closed: one of its two buttons, the back key, a timeout or
    /// being hidden by another view.
    /// </summary>
    public enum PopupBackEventType { Button1Click = 0, Button2Click, XF86BackClick, PopupTimeout, HideByOthers }
    public enum FocusedBtnIdx { Button1Focused = 0, Button2Focused }
    public enum InputFieldEventType { EmptyEvent = 0, DoneEvent, CancelEvent, HideByOthers, RequestRegionList }
    public enum FUNCTIONOSD_STATUS { OSD_CLEAR = 0, OSD_HIDDEN, NUMPAD_SHOW, IME_SHOW, LOCATION_POPUP_SHOW }
    public enum NumPadStatus { StatusDoneHidden = 0, StatusShowing, StatusReturnHidden }
    public enum ActionType { EnteredNone = 0, EnteredNumber, PressedEnter }

    /// <summary>
    /// The sender is the popup itself; the type of the data varies with the event.
    /// </summary>
    public delegate void CSSPPopupEventHandler<TData>(CSSPPopup sender, TData data);

    /// <summary>A layout whose children are found by name.</summary>
    public interface IFluxObject
    {
        /// <summary>
        /// The indexer returns dynamic, so member access on a looked-up child is bound only at run
        /// time, and a wrong name or type fails only then.
        /// </summary>
        dynamic this[string name] { get; }
    }

    /// <summary>A view shown over part of a page (IME entry, number pad).</summary>
    public interface IPartialView
    {
        void Show();
        void Hide();
    }

    /// <summary>Result of a phone (mobile OOBE) submit, sent back in its response.</summary>
    public struct SubmitDataResult
    {
        /// <summary>
        /// These fields are plain strings copied into the response.
        /// </summary>
        public string strAction;
        public string strStatus;
        public string strStatusDescription;
        public string strError;
    }

    /// <summary>Trace front-end of the CSSP logger.</summary>
    internal static class LogTracer
    {
        /// <summary>
        /// The caller-info parameters are filled at each call site, so the log names the real
        /// caller's file, member and line rather than this wrapper.
        /// </summary>
        public static void Err(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.Err(text, file, member, line);
        public static void Info(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.Info(text, file, member, line);
        public static void All(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.All(text, file, member, line);
        public static void Start(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.Start(text, file, member, line);
    }

    /// <summary>The app's shared state and the writers of the provider set-up settings.</summary>
    public static class CCommonUtil
    {
        /// <summary>
        /// Stays UNKNOW_CASE until set; SetFixedMsoData in SliveProvider passes it on to
        /// MbrApi.SetMbrNameToMbr.
        /// </summary>
        public static SettingActiveData wizardEntryMode = SettingActiveData.UNKNOW_CASE;
        /// <summary>The wizard's own entry type, as the KPI logs name it.</summary>
        public static WIZARD_TYPE wizardEntryType = (WIZARD_TYPE)(-1);
        /// <summary>
        /// These static fields are shared across the whole process, and every writer sees the
        /// others' changes.
        /// </summary>
        public static bool isDuringOOBE = false;
        public static bool isOOBERestarted = false;
        public static string WizardFirstShowingPageName = string.Empty;

        /// <summary>
        /// One Boost instance serves both UpdateCpuBoosting and ClearCpuBoosting.
        /// </summary>
        private static Tizen.TV.System.Boost.Boost boost = new Tizen.TV.System.Boost.Boost();

        public static bool IsNetworkEabled()
        {
            // The return value of GetValueInt is ignored; status 0 means not connected, and any
            // other value counts as enabled.
            SystemSettings.GetValueInt(SystemSettingsKey.NetworkStatus, out int status);
            Log.Err($"network status: {status}");
            return status != 0;
        }

        public static void UpdateCpuBoosting()
        {
            // Requests boosting for this app id and process; ClearCpuBoosting sends the matching
            // OFF request.
            var info = new Tizen.TV.System.Boost.BoostKeyInfo();
            info.keyEvent = Tizen.TV.System.Boost.BoostKeyEvent.BOOST_KEY_ON;
            boost.BoostRequestByAppId(CommonData.curAppID, Environment.ProcessId, ref info);
        }

        public static void ClearCpuBoosting()
        {
            var info = new Tizen.TV.System.Boost.BoostKeyInfo();
            info.keyEvent = Tizen.TV.System.Boost.BoostKeyEvent.BOOST_KEY_OFF;
            boost.BoostRequestByAppId(CommonData.curAppID, Environment.ProcessId, ref info);
        }

        /// <summary>
        /// Same caller-info forwarding as LogTracer, under upper-case names.
        /// </summary>
        public static void ALL(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.All(text, file, member, line);
        public static void TRACE_START(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.Start(text, file, member, line);
        public static void INFO(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.Info(text, file, member, line);
        public static void ERR(string text, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0) => Log.Err(text, file, member, line);

        public static void SetEnteredZipCodeVconf(SettingViewInfo info)
        {
            // The same zip code is written to two keys.
            VconfUtil.SetString(CommonDefines.Vconf_Key_Entered_Zipcode, info.strCityZipCode);
            VconfUtil.SetString(CommonDefines.Vconf_Key_ZipCode, info.strCityZipCode);
        }

        public static void SetProviderVconf(SettingViewInfo info)
        {
            // Stored compactly, for example {"strCityName":"","bAllLocSelected":false,...};
            // bAllLocSelected is stored as a JSON boolean, not a string.
            JObject provider = new JObject();
            provider["strCityName"] = info.strCityName;
            provider["bAllLocSelected"] = info.bAllLocSelected;
            provider["strTvSource"] = info.strTvSource;
            provider["strProviderName"] = info.strProviderName;
            provider["strDeviceType"] = info.strDeviceType;
            provider["strMsoId"] = info.strMsoId;
            provider["strMsoName"] = info.strMsoName;
            VconfUtil.SetString(CommonDefines.Vconf_Key_SmartHub_SetupProvider, provider.ToString(Newtonsoft.Json.Formatting.None));
        }

        public static void SetLineUpVconf(SettingViewInfo info, SettingViewInfo primaryInfo)
        {
            // The key follows info's source, with primaryInfo's source as the fallback. For
            // example, HDMI2 uses the Hdmi2 line-up key. A source with no key of its own falls
            // back to the primary's, and when both lack one nothing is written.
            string key = LineUpKey(info.eTvSource) ?? LineUpKey(primaryInfo.eTvSource);
            if (key == null)
            {
                Log.Err("no line-up key for source " + info.eTvSource);
                return;
            }
            JObject lineup = new JObject();
            lineup["strLineUpID"] = info.strLineUpID;
            lineup["strHeadEnd"] = info.strHeadEnd;
            lineup["strProviderName"] = info.strProviderName;
            lineup["strMbrName"] = info.strMbrName;
            VconfUtil.SetString(key, lineup.ToString(Newtonsoft.Json.Formatting.None));
        }

        public static void SetGuideActVconf(SettingViewInfo info)
        {
            VconfUtil.SetString(CommonDefines.Vconf_Key_Ontv_GuideKey, info.strGuideAct);
        }

        public static void SetVconfsConfig(SettingViewInfo info, SettingViewInfo primaryInfo)
        {
            Log.Start();
            // The location is cleared on the passed info before the writers run, so empty strings
            // are what gets stored.
            if (info.bClrZipCode)
            {
                info.strCityZipCode = string.Empty;
                info.strCityName = string.Empty;
            }
            // Order of the writes: zip code, provider, line-up, guide.
            SetEnteredZipCodeVconf(info);
            SetProviderVconf(info);
            SetLineUpVconf(info, primaryInfo);
            SetGuideActVconf(info);
        }

        public static void GetLocationInfor(ref SettingViewInfo info)
        {
            // The zip code comes from the entered-zip key, not from Vconf_Key_ZipCode.
            info.strCityZipCode = VconfUtil.GetString(CommonDefines.Vconf_Key_Entered_Zipcode);
            VconfUtil.GetCityName(ref info.bAllLocSelected, ref info.strCityName);
        }

        /// <summary>The two rows after the providers: "not listed" and "no provider".</summary>
        public static void AppendAdditionalItems(ref List<LineupInfo> lineupList)
        {
            // A null list is replaced through ref, so the caller receives the new list.
            if (lineupList == null)
            {
                lineupList = new List<LineupInfo>();
            }
            // The same resource string serves as both display name and device name; each call
            // appends both rows again, so calling twice gives duplicates.
            lineupList.Add(new LineupInfo { deviceDisplayName = CSSPTextResources.TextResources.Resources.TV_SID_SERVICE_PROVIDER_NOT_LISTED, deviceName = CSSPTextResources.TextResources.Resources.TV_SID_SERVICE_PROVIDER_NOT_LISTED });
            lineupList.Add(new LineupInfo { deviceDisplayName = CSSPTextResources.TextResources.Resources.TV_SID_DONOT_HAVE_SERVICE_PROVIDER, deviceName = CSSPTextResources.TextResources.Resources.TV_SID_DONOT_HAVE_SERVICE_PROVIDER });
        }

        /// <summary>Reads the page ("step") and the action of a phone message.</summary>
        public static void ParseMobileOOBEMsgEvent(string message, ref string page, ref string action)
        {
            // JObject.Parse throws on text that is not a JSON object, so malformed messages raise
            // here.
            JObject msg = JObject.Parse(message);
            // A missing step yields an empty page.
            page = msg[CommonDefines.Mobile_Oobe_Step]?.ToString() ?? string.Empty;
            // The action comes from the request object if present, otherwise from the submit
            // object; with neither, it is empty.
            JToken body = msg[CommonDefines.Mobile_Oobe_Request] ?? msg[CommonDefines.Mobile_Oobe_Submit];
            action = body?[CommonDefines.Mobile_Oobe_Action]?.ToString() ?? string.Empty;
            Log.Err($"page = {page}, action = {action}");
        }

        public static bool CheciIfHdmiSource(Types.Source source)
        {
            // Only the four HDMI inputs count.
            return source == Types.Source.HDMI1 || source == Types.Source.HDMI2 || source == Types.Source.HDMI3 || source == Types.Source.HDMI4;
        }

        /// <summary>
        /// Maps Atv and HDMI1 to HDMI4 to their line-up keys; any other source returns null, which
        /// SetLineUpVconf handles.
        /// </summary>
        private static string LineUpKey(Types.Source source)
        {
            switch (source)
            {
                case Types.Source.Atv:
                    return CommonDefines.Vconf_Key_ProviderSetup_AntennaLineup;
                case Types.Source.HDMI1:
                    return CommonDefines.Vconf_Key_ProviderSetup_Hdmi1Lineup;
                case Types.Source.HDMI2:
                    return CommonDefines.Vconf_Key_ProviderSetup_Hdmi2Lineup;
                case Types.Source.HDMI3:
                    return CommonDefines.Vconf_Key_ProviderSetup_Hdmi3Lineup;
                case Types.Source.HDMI4:
                    return CommonDefines.Vconf_Key_ProviderSetup_Hdmi4Lineup;
                default:
                    return null;
            }
        }
    }
}

namespace CSServiceProvider
{
    public enum PageEvent
    {
        PageGoNextPage = 0,
        PageGoNextPageAfterEnter,
        PageGoPrePage,
        PageSkipNextPage,
        PageTerminalApp,
        PageRefreshFocus,
        PageRefreshNoFocus,
        PageCancelFocus,
        PageCancelNoFocus,
        PageDoneFocus,
        PageDoneNoFocus,
        PagePressLeftKey,
        PagePressRightKey,
        PagePressReturnKey,
        PageCheckBoxUnCheck,
        PageShowImeOrNumpad,
        PageRequestRegionList,
    }

    /// <summary>
    /// Generic over sender and event so each page can raise events of its own type.
    /// </summary>
    public delegate void PageEventHandler<TSender, TEvent>(TSender sender, TEvent pageEvent);
}

namespace CSServiceProvider.Model
{
    /// <summary>
    /// eHttp_OK is 0, and any failure is the single eHttp_ERROR.
    /// </summary>
    public enum HttpStatus { eHttp_OK = 0, eHttp_ERROR }
}
