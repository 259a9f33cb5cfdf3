/*
 * Central entry point for showing and tracking the Store's popups. ShowPopup sends the message,
 * PIN and network-error boxes to their plug-in wrappers and toasts straight to ToastPopupView.
 * Every other type that has a view name goes to the Router as a navigation carrying a
 * BasePopupPara. Two static fields record what is on screen: NotifyPopupShow and NotifyPopupHide
 * update them, both from here and from the popup views themselves, and HideView closes whatever
 * currentType names and clears both. Init must run for message-box button results and focus loss
 * to reach OnMsgPopupButtonClicked and OnDeactive.
 */
using System;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Shows the Store's popups: message boxes, PIN and network-error boxes through their plug-in wrappers, toasts, and the
    /// popup views through the Router; handles the message-box button results and hides the popups when the app loses focus.
    /// </summary>
    public static class PopupController
    {
        /// <summary>
        /// The message-box types of the "press return" (exit) and the insufficient-memory boxes.
        /// </summary>
        public enum MessageBoxType
        {
            /// <summary>
            /// Members take their values from CommonDefines.MsgBoxType, so a cast between the two
            /// enums keeps the same box value.
            /// </summary>
            PRESS_RETURN = CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton,
        }

        public enum MsgBoxType
        {
            Insufficient = CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal,
        }

        /// <summary>
        /// Guards Init: a second call returns before subscribing, so each handler is registered
        /// once.
        /// </summary>
        private static bool bInit = false;
        /// <summary>
        /// currentType holds the last popup shown of any tracked type, while currentBasicType holds
        /// only one of the three plug-in boxes. Both are NONE when nothing is recorded.
        /// </summary>
        private static CommonDefines.PopupType currentType = CommonDefines.PopupType.NONE;
        private static CommonDefines.PopupType currentBasicType = CommonDefines.PopupType.NONE;

        public static CommonDefines.PopupType CurrentBasicType
        {
            get
            {
                return currentBasicType;
            }
        }

        public static void Init()
        {
            AppsLogger.Log("bInit = " + bInit, AppsLogger.LogLevel.LOG_ERROR);
            if (bInit)
            {
                return;
            }
            bInit = true;
            EventMediator.On(CommonDefines.MSG_POPUP_BUTTON_CLICKED, OnMsgPopupButtonClicked);
            EventMediator.On(CommonDefines.EVENT_ON_DEACTIVE, OnDeactive);
        }

        public static void ShowPopup(CommonDefines.PopupType type, FluxViewEx lastFocus = null, JsonData data = null, object model = null)
        {
            AppsLogger.Log("type = " + type + ", data = " + data?.ToJson(), AppsLogger.LogLevel.LOG_ERROR);
            switch (type)
            {
                case CommonDefines.PopupType.MessageBox:
                    // The box type is read from data["msgBoxType"]; without it the wrapper gets
                    // eMsgBoxTypeNone.
                    CommonDefines.MsgBoxType boxType = GetMsgBoxType(data);
                    // The state is recorded before the wrapper shows the box, so IsPopupShow is
                    // already true while the box opens.
                    NotifyPopupShow(type);
                    MsgBoxPluginWrapper.Instance.ShowMsgBox(boxType, lastFocus, data);
                    break;
                case CommonDefines.PopupType.PinPopup:
                    NotifyPopupShow(type);
                    PinPopupPluginWrapper.Instance.lastFocusWgt = lastFocus;
                    PinPopupPluginWrapper.Instance.ShowPinPopup(data);
                    break;
                case CommonDefines.PopupType.NetworkErrorPopup:
                    NotifyPopupShow(type);
                    NetworkUtilPluginWrapper.Instance.ShowNetworkErrorPopup(GetMsgBoxType(data), lastFocus, data);
                    break;
                case CommonDefines.PopupType.ToastPopup:
                    // Toasts are not recorded with NotifyPopupShow, so they change neither
                    // IsPopupShow nor HideView. Missing text becomes an empty string, and a
                    // missing toastType becomes eDefault.
                    ToastPopupView.Instance.ShowView(data?["text"]?.ToString() ?? "", data != null && data.ContainsKey("toastType") ? (CommonDefines.ToastType)(int)data["toastType"] : CommonDefines.ToastType.eDefault);
                    break;
                default:
                    // A type with no view name is logged and ignored, and no state is recorded for
                    // it.
                    string viewName = GetPopupViewName(type);
                    if (viewName == null)
                    {
                        AppsLogger.Log("no popup view for " + type, AppsLogger.LogLevel.LOG_ERROR);
                        return;
                    }
                    BasePopupView.BasePopupPara para = new BasePopupView.BasePopupPara();
                    para.Type = type;
                    para.LastFocusV = lastFocus;
                    para.Param = data;
                    para.Model = model;
                    // The size is chosen from the type before navigation, and the para reaches the
                    // view as both the navigate and the current parameter.
                    SetPopupSize(para);
                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetPopupParent();
                    viewInfo.navigateViewInfo.ViewID = viewName;
                    viewInfo.navigateViewInfo.Parameter = para;
                    viewInfo.currentViewInfo.Parameter = para;
                    NotifyPopupShow(type);
                    Router.GetInstance().Navigate(viewName, viewInfo);
                    break;
            }
        }

        /// <summary>
        /// Reads the value through ToString and Convert.ToInt32, so a stored number and a numeric
        /// string both work, while a non-numeric string throws FormatException. Example:
        /// {"msgBoxType": 5} gives the MsgBoxType whose value is 5.
        /// </summary>
        private static CommonDefines.MsgBoxType GetMsgBoxType(JsonData data)
        {
            if (data != null && data.ContainsKey("msgBoxType") && data["msgBoxType"] != null)
            {
                return (CommonDefines.MsgBoxType)Convert.ToInt32(data["msgBoxType"].ToString());
            }
            return CommonDefines.MsgBoxType.eMsgBoxTypeNone;
        }

        /// <summary>
        /// Maps view-based popup types to routed view names; the plug-in types and the toast never
        /// reach here because ShowPopup handles them first.
        /// </summary>
        private static string GetPopupViewName(CommonDefines.PopupType type)
        {
            switch (type)
            {
                case CommonDefines.PopupType.LockAppsPinPopup:
                    return CommonDefines.VIEW_POPUP_PIN;
                case CommonDefines.PopupType.DeletePopup:
                    return CommonDefines.VIEW_POPUP_DELETEAPP;
                case CommonDefines.PopupType.DetailMorePopup:
                    return CommonDefines.VIEW_POPUP_DETAILMORE;
                case CommonDefines.PopupType.AutoUpdatePopup:
                    return CommonDefines.VIEW_POPUP_AUTOUPDATE;
                case CommonDefines.PopupType.UsbInstallPopup:
                    return CommonDefines.VIEW_POPUP_USBINSTALL;
                case CommonDefines.PopupType.DeveloperPopup:
                    return CommonDefines.VIEW_POPUP_DEVELOPER;
                case CommonDefines.PopupType.SettingCopyRightPopup:
                    return CommonDefines.VIEW_POPUP_COPYRIGHT;
                case CommonDefines.PopupType.SettingUserCountPopup:
                    return CommonDefines.VIEW_POPUP_USERCOUNT;
                case CommonDefines.PopupType.SettingActivationPopup:
                    return CommonDefines.VIEW_POPUP_ACTIVATION;
                case CommonDefines.PopupType.SmartHubInfoPopup:
                    return CommonDefines.VIEW_POPUP_SMARTHUBINFO;
                case CommonDefines.PopupType.RatingPopup:
                    return CommonDefines.VIEW_POPUP_RATING;
                default:
                    return null;
            }
        }

        private static void SetPopupSize(BasePopupView.BasePopupPara para)
        {
            switch (para.Type)
            {
                case CommonDefines.PopupType.DeletePopup:
                case CommonDefines.PopupType.UsbInstallPopup:
                    para.Width = 80;
                    para.Height = 135;
                    break;
                case CommonDefines.PopupType.DeveloperPopup:
                case CommonDefines.PopupType.SettingCopyRightPopup:
                    para.Width = 240;
                    para.Height = 70;
                    break;
                default:
                    para.Width = 240;
                    para.Height = 45;
                    break;
            }
        }

        /// <summary>
        /// A newer popup overwrites currentType, and only the three plug-in types also set
        /// currentBasicType. Example: a MessageBox followed by a RatingPopup leaves currentType as
        /// RatingPopup and currentBasicType as MessageBox.
        /// </summary>
        public static void NotifyPopupShow(CommonDefines.PopupType type, object obj = null)
        {
            AppsLogger.Log("type = " + type);
            currentType = type;
            if (type == CommonDefines.PopupType.MessageBox || type == CommonDefines.PopupType.PinPopup || type == CommonDefines.PopupType.NetworkErrorPopup)
            {
                currentBasicType = type;
            }
        }

        /// <summary>
        /// Each field is cleared only if it still names this type, so hiding a popup that has since
        /// been replaced leaves the newer one recorded.
        /// </summary>
        public static void NotifyPopupHide(CommonDefines.PopupType type, object obj = null)
        {
            AppsLogger.Log("type = " + type);
            if (currentType == type)
            {
                currentType = CommonDefines.PopupType.NONE;
            }
            if (currentBasicType == type)
            {
                currentBasicType = CommonDefines.PopupType.NONE;
            }
        }

        public static bool IsPopupShow()
        {
            return currentType != CommonDefines.PopupType.NONE;
        }

        public static bool BIsBasicPopupShow()
        {
            return currentBasicType != CommonDefines.PopupType.NONE;
        }

        /// <summary>
        /// Hides the popup on screen.
        /// </summary>
        public static void HideView()
        {
            AppsLogger.Log("currentType = " + currentType, AppsLogger.LogLevel.LOG_ERROR);
            // Dispatches on the recorded type: plug-in boxes hide through their wrappers, NONE
            // does nothing, and routed popups are closed by going back one view.
            switch (currentType)
            {
                case CommonDefines.PopupType.MessageBox:
                    MsgBoxPluginWrapper.Instance.HideView();
                    break;
                case CommonDefines.PopupType.PinPopup:
                    PinPopupPluginWrapper.Instance.HideView();
                    break;
                case CommonDefines.PopupType.NetworkErrorPopup:
                    NetworkUtilPluginWrapper.Instance.HideView();
                    break;
                case CommonDefines.PopupType.NONE:
                    break;
                default:
                    Router.GetInstance().Back();
                    break;
            }
            // Both fields are cleared after every branch, including one that only went back in the
            // Router.
            currentType = CommonDefines.PopupType.NONE;
            currentBasicType = CommonDefines.PopupType.NONE;
        }

        private static void OnMsgPopupButtonClicked(object obj)
        {
            if (!(obj is MsgBoxInfoProvider.MsgBoxEvent eve))
            {
                return;
            }
            AppsLogger.Log("msgBoxType = " + eve.msgBoxType + ", buttonIndex = " + eve.buttonIndex, AppsLogger.LogLevel.LOG_ERROR);
            // Any click first clears the recorded basic popup, and currentType too when it names
            // the same type. Only the first button (index 0) then runs an action below.
            NotifyPopupHide(currentBasicType);
            if (eve.buttonIndex != 0)
            {
                return;
            }
            switch (eve.msgBoxType)
            {
                case CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton:
                    EventMediator.Trigger(CommonDefines.EVENT_EXIT_APP, null);
                    break;
                case CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    if (eve.param != null)
                    {
                        // bUsbInstall counts as false when it is null, and the SSO popup opens
                        // even when there is no param.
                        SSOWrapper.SaveAppInfo(eve.param["appID"]?.ToString(), eve.param["icon"]?.ToString(), eve.param["appTitle"]?.ToString(),
                            eve.param["size"]?.ToString(), eve.param["bUsbInstall"] != null && (bool)eve.param["bUsbInstall"], null);
                    }
                    SSOWrapper.ShowSSOPopup();
                    break;
                case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    // A list with one entry uninstalls that app by its app_id; any other count,
                    // including zero, goes to MultiUninstallApps with the whole list.
                    if (eve.param?["app_list"] != null && eve.param["app_list"].Count == 1)
                    {
                        UninstallMgr.UninstallApp(eve.param["app_list"][0]["app_id"].ToString());
                    }
                    else if (eve.param?["app_list"] != null)
                    {
                        UninstallMgr.MultiUninstallApps(eve.param["app_list"]);
                    }
                    break;
                case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal:
                case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload:
                    // "Delete App": free space for the app that did not fit (its id and size go to the delete popup).
                    ShowPopup(CommonDefines.PopupType.DeletePopup, null, eve.param);
                    break;
                default:
                    break;
            }
        }

        private static void OnDeactive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Focus loss hides nothing here; it only relays EVENT_DEACTIVE_HIDE_POPUP to whatever
            // listens for it.
            EventMediator.Trigger(CommonDefines.EVENT_DEACTIVE_HIDE_POPUP, null);
        }
    }
}
