/*
 * Builds, for a given popup type, a LitJson object that describes a message box: its type number,
 * localized title and message, button captions, button count, initially focused button and, in
 * some cases, a layout preset. One shared instance is exposed through Instance, and GetMsgBoxInfo
 * does all the work in one switch. It pulls text from StoreResources, device facts from
 * DeviceInfo, CommonStatusFunction, WasWrapper and system info, and optional values from the
 * caller's jsonParam. Some branches also have side effects: they write the caller's focusWgtName
 * into MsgBoxPluginWrapper.Instance.lastFocusWgtName or add a KPI event. MsgBoxEvent is the
 * matching shape for reporting back which popup produced an event and which button was pressed.
 */
using System;

namespace Tizen.TV.Service.CommonStore;

/// <summary>
/// Holds no instance fields, so every instance, including ones made through the public constructor,
/// gives the same output for the same arguments; the static Instance is simply the shared one.
/// </summary>
public class MsgBoxInfoProvider
{
    // Struct MsgBoxEvent : 팝업에서 발생한 이벤트에 대한 구조체
    public struct MsgBoxEvent
    {
        /// <summary>
        /// GetMsgBoxInfo writes popupType as Convert.ToInt32 of this same enum, so an event can be
        /// matched to the info it came from after the same conversion.
        /// </summary>
        public CommonDefines.MsgBoxType msgBoxType; // 팝업에서 발생한 event의 정보를 가지고 있는 구조체
        public int buttonIndex; // 어떤 버튼을 눌렀는지 : index(0 버튼 1 버튼)
        public LitJson.JsonData param; // 넘겨줄 param 팝업의 경우는 넘길게 전혀없음
    }

    // Instance
    private static MsgBoxInfoProvider msgBoxInfoinstance = new MsgBoxInfoProvider();

    // 레거시 처럼 팝업의 정보를 가지고 있는 클래스
    public MsgBoxInfoProvider()
    {
    }

    // instance를 가져가는 함수
    public static MsgBoxInfoProvider Instance
    {
        // Returns the object created eagerly by the static field initializer, so it is never null
        // and needs no lazy setup or locking.
        get
        {
            return msgBoxInfoinstance;
        }
    }

    // MsgBoxType을 받아서 Json 형식으로 Info를 리턴하는 함수
    public LitJson.JsonData GetMsgBoxInfo(CommonDefines.MsgBoxType msgBoxType, LitJson.JsonData jsonParam = null)
    {
        // Runs before the switch, so every call is logged with its type, including calls that fall
        // through to the default branch.
        AppsLogger.Log("msgBoxType " + msgBoxType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

        // A new object is created on each call, so results from different calls never share state.
        // Keys exist only if a branch sets them, which means message, button1Text or preset can be
        // absent from the result.
        LitJson.JsonData msgBoxInfo = new LitJson.JsonData();

        // 팝업의 Type에 따라서 각각의 팝업의 내용을 Json형태로 리턴함
        switch (msgBoxType)
        {
            case CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso: // Sso 로그인을 하기 위한 팝업의 정보
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso", AppsLogger.LogLevel.LOG_ERROR);

                // popupType is the enum's integer value and is repeated in every branch, so a
                // consumer can read the type back from the JSON alone.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso);
                msgBoxInfo["title"] = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN"); // 제목 SID_LOGIN_SIGN_IN
                msgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN"); // 내용 SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN
                msgBoxInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN"); // 버튼0 SID_LOGIN_SIGN_IN
                msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // 버튼1 SID_CANCEL
                msgBoxInfo["buttonNum"] = 2; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스

                // 250422 KPI
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋

                // Runs every time this branch builds the info, with no extra data, so the event
                // count follows calls to GetMsgBoxInfo for this type.
                AppsKPILogger.AddEventLog("P10_SSO", null);
                break;

            // Apart from popupType, this branch produces the same content as the
            // ServerErrorNetwork branch below, and neither sets a preset.
            case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork: // Network -> 인터넷 문제해결?로 Deeplink를 호출하는 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeNetwork", AppsLogger.LogLevel.LOG_ERROR);

                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeNetwork);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // 제목 SID_ERROR_KR_ERROR
                // The {0} placeholder in the guide text is replaced with the device's product
                // name; the ?. stops a null text from throwing at Replace.
                msgBoxInfo["message"] = StoreResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", DeviceInfo.Instance.ProductName); // 내용 PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG
                msgBoxInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_TROUBLESHOOT"); // 버튼0 SID_TROUBLESHOOT
                msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // 버튼1 SID_CANCEL
                msgBoxInfo["buttonNum"] = 2;
                msgBoxInfo["defaultFocus"] = 0;
                break;

            // Same title, message, buttons and focus as the Network case; only popupType differs,
            // so a consumer can tell the two apart.
            case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork: // ServerErrorNetwork
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork", AppsLogger.LogLevel.LOG_ERROR);

                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // 제목 SID_ERROR_KR_ERROR
                msgBoxInfo["message"] = StoreResources.GetText("PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG")?.Replace("{0}", DeviceInfo.Instance.ProductName); // 내용 PJT_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG
                msgBoxInfo["button0Text"] = StoreResources.GetText("COM_TV_SID_TROUBLESHOOT"); // 버튼0 SID_TROUBLESHOOT
                msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // 버튼1 SID_CANCEL
                msgBoxInfo["buttonNum"] = 2;
                msgBoxInfo["defaultFocus"] = 0;
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestError: // BetaTest에러
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestError", AppsLogger.LogLevel.LOG_ERROR);

                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeBetaTestError);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // 제목 SID_ERROR_KR_ERROR
                // Without a jsonParam, no message key is written, so this popup carries only a
                // title and one OK button.
                if (jsonParam != null) // 파라미터 생성하려면
                {
                    // The errorCode value is turned into text and appended after " : ". For
                    // example, errorCode 42 gives "<error code text> : 42".
                    msgBoxInfo["message"] = StoreResources.GetText("COM_SID_ERROR_CODE") + " : " + jsonParam["errorCode"]?.ToString();  // 내용 SID_ERROR_CODE : 파라미터에 있는 errorCode
                }
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // 버튼0 SID_OK
                msgBoxInfo["buttonNum"] = 1; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;
            case CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton: // 리턴 버튼에 관한 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton", AppsLogger.LogLevel.LOG_ERROR);

                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_EXIT"); // 제목 SID_EXIT
                msgBoxInfo["message"] = StoreResources.GetText("TV_SID_DO_YOU_WANT_TO_EXIT"); // 내용 SID_DO_YOU_WANT_TO_EXIT
                msgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_EXIT"); // 버튼0 SID_EXIT
                msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // 버튼1 SID_CANCEL
                msgBoxInfo["buttonNum"] = 2; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;

            // Single OK button with no preset; the message text comes only from resources and
            // ignores jsonParam.
            case CommonDefines.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed: // Home 영역에 추가할 수 있는 APP개수를 초과했을 때 띄우는 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed", AppsLogger.LogLevel.LOG_ERROR);

                // The enum member name is used exactly as it is declared in CommonDefines.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_TOO_MANY_ITEMS"); // 제목 SID_TOO_MANY_ITEMS
                msgBoxInfo["message"] = StoreResources.GetText("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN"); // 내용
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // 버튼0 SID_OK
                msgBoxInfo["buttonNum"] = 1; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeFailAddToHome: // 이미 Add 되었을 때 표시하는 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailAddToHome", AppsLogger.LogLevel.LOG_ERROR);

                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFailAddToHome);
                // Device checks run in a fixed order. The wall check comes first, then the LFD
                // model check, then the default. A device that passes both the wall and the LFD
                // checks gets the wall texts.
                if (CommonStatusFunction.IsTheWallSupport())
                {
                    msgBoxInfo["title"] = StoreResources.GetText("WALL_SID_ADD_TO_HOME"); // 제목 SID_ADD_TO_HOME
                    msgBoxInfo["message"] = StoreResources.GetText("WALL_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN"); // 내용
                }
                else if (CommonStatusFunction.IsLFDModel() == true)
                {
                    // Inside the LFD path only the title depends on the flip check; both LFD
                    // variants share the message set after the inner if/else.
                    if (CommonStatusFunction.IsFlipProduct() == true)
                    {
                        msgBoxInfo["title"] = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR"); // 제목 SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR
                    }
                    else
                    {
                        msgBoxInfo["title"] = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV"); // 제목 SID_HELP_ADDTOFAVORITES_KR_FAV
                    }
                    msgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN"); // 내용
                }
                else
                {
                    msgBoxInfo["title"] = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"); // 제목 SID_ADD_TO_HOME
                    msgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN"); // 내용
                }
                // Button, count, focus and preset are the same for all three device paths, so only
                // title and message vary.
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // 버튼0

                msgBoxInfo["buttonNum"] = 1; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeFunctionNotSupport: // Dual Edition을 할 수 없는 Model에 대한 팝업 의심됨
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFunctionNotSupport", AppsLogger.LogLevel.LOG_ERROR);

                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFunctionNotSupport);
                // Only the title depends on wall support here; the message, button and focus are
                // the same on every device, and no preset is set.
                if (CommonStatusFunction.IsTheWallSupport())
                {
                    msgBoxInfo["title"] = StoreResources.GetText("WALL_SID_ADD_TO_HOME"); // 제목 SID_ADD_TO_HOME
                }
                else
                {
                    msgBoxInfo["title"] = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"); // 제목 SID_ADD_TO_HOME
                }
                msgBoxInfo["message"] = StoreResources.GetText("COM_SID_MODE_NOTSUPPORT"); // 내용
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // 버튼0 SID_OK
                msgBoxInfo["buttonNum"] = 1; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete: // 기본앱에 대한 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete", AppsLogger.LogLevel.LOG_ERROR);

                // Single OK button with the small bottom preset; jsonParam is ignored in this
                // branch.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_DELETE"); // 제목 SID_DELETE
                msgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_BASIC_SET_APPS_DEVICE_CANNOT_DELETED"); // 내용
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // 버튼0 SID_OK
                msgBoxInfo["buttonNum"] = 1; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeFailToUninstall: // UnInstall 실패에 대한 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailToUninstall", AppsLogger.LogLevel.LOG_ERROR);

                // The texts are fixed, but the branch still reads jsonParam below for its focus
                // side effect.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFailToUninstall);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // 제목 SID_ERROR_KR_ERROR
                msgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_UNABLE_DELETE_TRY_LATER"); // 내용
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // 버튼0
                msgBoxInfo["buttonNum"] = 1; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋

                // When the caller passes focusWgtName, it is saved on the shared
                // MsgBoxPluginWrapper instance. This is a side effect of building the info, not of
                // showing it.
                if ((jsonParam != null) && (jsonParam["focusWgtName"] != null)) // json param에 포커스 위젯 명이 존재 한다면
                {
                    // 마지막 포커스 위젯 이름으로 저장한다.
                    AppsLogger.Log("para.focusWgtName:" + jsonParam["focusWgtName"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    // Overwrites any earlier saved name. When the param has no focusWgtName, the
                    // previous value stays as it was.
                    MsgBoxPluginWrapper.Instance.lastFocusWgtName = jsonParam["focusWgtName"].ToString();
                }
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeDim: // 일반적인 DIM 팝업 -> 정보팝업 or 정보 에러 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeDim", AppsLogger.LogLevel.LOG_ERROR);
                // The only branch whose title and message are supplied mostly by the caller, so
                // the same type can serve any one-button information popup.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeDim);

                // Default title used when the caller gives none. For example, jsonParam
                // {"contentText":"Done"} yields this title with the message "Done".
                string sTitle = StoreResources.GetText("COM_SID_INFORMATION_M_INFO"); // Information

                // A caller-supplied title replaces the default completely; an empty string would
                // still replace it.
                if (jsonParam != null && jsonParam["title"] != null)
                {
                    sTitle = jsonParam["title"]?.ToString();
                }

                // Starts empty, so a missing or null jsonParam gives a popup with a title and an
                // empty message rather than no message key.
                string sContent = "";

                // With jsonParam {"title":"A"} only, the result is title "A" and message "".
                if (jsonParam != null && jsonParam["contentText"] != null)
                {
                    sContent = jsonParam["contentText"]?.ToString();
                }

                // Both keys are always written in this branch, unlike branches that skip message
                // when a parameter is missing.
                msgBoxInfo["title"] = sTitle;
                msgBoxInfo["message"] = sContent;

                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // OK
                msgBoxInfo["buttonNum"] = 1;
                msgBoxInfo["defaultFocus"] = 0;
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide: // Server Error에 대한 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide", AppsLogger.LogLevel.LOG_ERROR);

                // The message and preset depend on jsonParam and its errorCode. With no jsonParam
                // at all, neither key is written and only title, button, count and focus remain.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // 제목 SID_ERROR_KR_ERROR

                //+ error code 처리를 서버 버전 스펙에 맞게 수정.
                if (jsonParam != null)
                {
                    // An errorCode that is present but renders as an empty string takes the else
                    // path, the same as a missing code.
                    if (jsonParam["errorCode"] != null && jsonParam["errorCode"].ToString().Length > 0)
                    {
                        // These two specific codes get a fixed message that does not include the
                        // code, and no preset is set for them.
                        if (jsonParam["errorCode"].ToString() == "1544001" || jsonParam["errorCode"].ToString() == "1544104") //check server disconnected error code -> show only normal message of server
                        {
                            // No preset is written on this path, so these two codes show without
                            // the small bottom preset that the other paths set.
                            msgBoxInfo["message"] = StoreResources.GetText("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH");
                        }
                        else
                        {
                            // Any other non-empty code fills the {0} placeholder. For example,
                            // code "9999" replaces {0} with 9999 in the maintenance text.
                            msgBoxInfo["message"] = StoreResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("{0}", jsonParam["errorCode"].ToString()); //+ error code 표시
                            msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                        }
                    }
                    else
                    {
                        // Removes the whole "({0})" token, parentheses included, so the
                        // maintenance text shows no empty brackets when there is no code.
                        msgBoxInfo["message"] = StoreResources.GetText("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE")?.Replace("({0})", ""); //+ error code 제거
                        msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                    }
                }
                //- error code 처리를 서버 버전 스펙에 맞게 수정.
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // OK
                // Set after the if/else, so one OK button with default focus 0 applies to every
                // path, including a null jsonParam.
                msgBoxInfo["buttonNum"] = 1;
                msgBoxInfo["defaultFocus"] = 0;
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport: // App Not Support에 대한 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport", AppsLogger.LogLevel.LOG_ERROR);

                // Fixed error popup with one OK button and the small preset; jsonParam is not
                // read.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // SID_ERROR_KR_ERROR
                msgBoxInfo["message"] = StoreResources.GetText("TV_SID_APP_CCJUL_NOT_SUPPORT_UR_DEVICE");
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // SID_OK
                msgBoxInfo["buttonNum"] = 1;
                msgBoxInfo["defaultFocus"] = 0;
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal: // Download 할 수 없으며 내부 스토리지가 부족할 경우 -> UnInstall하는 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal", AppsLogger.LogLevel.LOG_ERROR);

                // A two-button popup whose first button is labeled for deleting an app, presumably
                // to free space, with Cancel as the second.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE"); // SID_INSUFFICIENT_STORAGE_SPACE
                // Stays empty when no size is passed; the empty string is still handed to
                // ConvertSize below.
                string strInternalMemSize = ""; // 메모리의 사이즈 파라미터로 가져오기
                if (jsonParam != null && jsonParam["size"] != null)
                {
                    strInternalMemSize = jsonParam["size"]?.ToString();
                }

                string sProductName = DeviceInfo.Instance.ProductName;

                // Unlike some other branches, the GetText result here is used without ?. before
                // Replace.
                string sMsg = StoreResources.GetText("PJT_SID_NOT_ENOUGH_SOTRAGE_EXTERNAL").Replace("{0}", sProductName);
                // The message is the storage text, a blank line, then the required-space label and
                // whatever ConvertSize produces for the size string.
                msgBoxInfo["message"] = sMsg + "\n\n" + StoreResources.GetText("TV_SID_SPACE_REQUIRED") + " : " + ConvertFunction.ConvertSize(strInternalMemSize); // PJT_SID_NOT_ENOUGH_SOTRAGE_EXTERNAL로 수정
                msgBoxInfo["button0Text"] = StoreResources.GetText("TV_SID_DELETE_APP"); // TV_SID_DELETE_APP
                msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // SID_CANCEL
                msgBoxInfo["buttonNum"] = 2;
                msgBoxInfo["defaultFocus"] = 0;
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload: // Download 할 수 없으며 NAND 스토리지가 부족할 경우 -> UnInstall하는 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload", AppsLogger.LogLevel.LOG_ERROR);

                // Same layout as the internal-storage case; only the choice of main text differs.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_INSUFFICIENT_STORAGE_SPACE"); // SID_INSUFFICIENT_STORAGE_SPACE
                // Empty unless jsonParam carries a size; it is converted the same way as in the
                // internal case.
                string strMemSize = ""; // 메모리의 사이즈 파라미터로 가져오기
                if (jsonParam != null && jsonParam["size"] != null)
                {
                    strMemSize = jsonParam["size"]?.ToString();
                }

                string productName = DeviceInfo.Instance.ProductName;
                string message = "";

                // Logs the result of the same check that the if below uses to pick the text.
                AppsLogger.Log("IsTunerSupport : " + CommonStatusFunction.IsTunerSupport(), AppsLogger.LogLevel.LOG_ERROR);

                // Devices reporting tuner support get a text with no placeholder; the others get a
                // text whose {0} is filled with the product name.
                if (CommonStatusFunction.IsTunerSupport())
                {
                    message = StoreResources.GetText("REP.DEVICE.SCREEN_SID_CCDEC_MEMORY_LOW_TO_INSTALL_MORE_MEMORY_MSG");
                }
                else
                {
                    message = StoreResources.GetText("PJT_TV_SID_TV_MEMORY_LOW_TO_INSTALL_MORE_MEMORY_MSG").Replace("{0}", productName);
                }

                // 둘중 하나를 잘 골라서 제대로 된 msg를 설정한다. - 준비됨
                msgBoxInfo["message"] = message + "\n\n" + StoreResources.GetText("TV_SID_SPACE_REQUIRED") + " : " + ConvertFunction.ConvertSize(strMemSize); //TV_SID_SPACE_REQUIRED
                // Button 0 is the delete action and button 1 is Cancel, with focus on button 0
                // below.
                msgBoxInfo["button0Text"] = StoreResources.GetText("TV_SID_DELETE_APP"); // TV_SID_DELETE_APP
                msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // SID_CANCEL
                msgBoxInfo["buttonNum"] = 2;
                msgBoxInfo["defaultFocus"] = 0;
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps: // My App 에서 UnInstall 하려는 경우에 대한 팝업
                {
                    AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps", AppsLogger.LogLevel.LOG_ERROR);

                    // Two buttons, Delete and Cancel, with the small bottom preset.
                    msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps);
                    msgBoxInfo["title"] = StoreResources.GetText("COM_SID_DELETE"); // SID_DELETE
                    string contentText = "";
                    // With an app_title the prompt names the app. For example, app_title "Game"
                    // fills {0} with "Game"; otherwise a generic prompt about the selected items
                    // is used.
                    if (jsonParam != null && jsonParam["app_title"] != null)
                    {
                        contentText += StoreResources.GetText("COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM").Replace("{0}", jsonParam["app_title"]?.ToString());
                    }
                    else
                    {
                        contentText += StoreResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                    }

                    // Logs the final prompt text, which includes the caller's app title when one
                    // was given.
                    AppsLogger.Log("contentText :" + contentText, AppsLogger.LogLevel.LOG_ERROR);
                    msgBoxInfo["message"] = contentText; // 내용
                    msgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_DELETE"); // 버튼0 SID_DELETE
                    msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // 버튼1 SID_CANCEL
                    msgBoxInfo["buttonNum"] = 2; // 버튼 갯수
                    // The only branch in this method that sets defaultFocus to 1, so focus starts
                    // on the second button, Cancel, rather than on Delete.
                    msgBoxInfo["defaultFocus"] = 1; // 디폴트 포커스
                    msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                    break;
                }
            case CommonDefines.MsgBoxType.eMsgBoxTypeFailDownload: // 설치하지 못했다는 팝업
                {
                    AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeFailDownload", AppsLogger.LogLevel.LOG_ERROR);

                    // Error popup whose message may end with a caller-supplied code; it also
                    // performs the same focus-name side effect as the uninstall failure case.
                    msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeFailDownload);
                    msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // SID_ERROR_KR_ERROR
                    string append = "";
                    // append stays empty when there is no jsonParam or errorCode.
                    if (jsonParam != null && jsonParam["errorCode"] != null)
                    {
                        append = jsonParam["errorCode"].ToString();
                    }
                    // The space is always added. For example, errorCode 7 gives "<install failure
                    // text> 7", and with no code the message ends in a single trailing space.
                    msgBoxInfo["message"] = (StoreResources.GetText("TV_SID_UNABLE_INSTALL_PLZ_AGAIN_LATER") + " " + append); // 내용 SID_UNABLE_INSTALL_PLZ_AGAIN_LATER
                    msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // 버튼0 SID_OK
                    msgBoxInfo["buttonNum"] = 1; // 버튼 갯수
                    msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                    msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋

                    // Same rule as the uninstall failure branch: the name is stored on the shared
                    // wrapper only when it is present, and otherwise the previous value is left.
                    if ((jsonParam != null) && (jsonParam["focusWgtName"] != null)) // jsonParam에 위젯 이름이 있다면
                    {
                        // 마지막 포커스 위젯 이름으로 저장한다.
                        AppsLogger.Log("para.focusWgtName:" + jsonParam["focusWgtName"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        MsgBoxPluginWrapper.Instance.lastFocusWgtName = jsonParam["focusWgtName"].ToString();
                    }
                    break;
                }

            case CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion: // EntryMode에서 Version 정보 팝업에 대한 정보
                {
                    AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion", AppsLogger.LogLevel.LOG_ERROR);
                    // Version information popup. Its body exists only when WasWrapper returns
                    // debug data.
                    msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeStoreVersion);
                    msgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");

                    // The debug data is fetched fresh on every call, so the popup reflects the
                    // state at the time it is built.
                    LitJson.JsonData debug = WasWrapper.GetDebugInfo(); // 디버그의 정보를 WasWrapper를 통해서 가지고 옴
                    // When debug data is null, no message key is written and the popup shows only
                    // title and OK.
                    if (debug != null) // debug정보가 있다면
                    {
                        // Lines are joined with "\n" in a fixed order: app version, plugin
                        // version, country, server type, model id and SW version.
                        msgBoxInfo["message"] = "Apps: " + CommonDefines.AppsVersion + "\nSafCommonPlugin: " + CommonStatusFunction.GetPluginVersion("com.quavilor.tv.SAFCommonPlugin"); // 위젯 버전 정보
                        // The ?. keeps a null country value from throwing.
                        msgBoxInfo["message"] += "\nCountry: " + debug["country"]?.ToString(); // 국가 정보
                        msgBoxInfo["message"] += "\nServer Type: " + debug["server_type"]?.ToString(); // 서버 타입 정보
                        msgBoxInfo["message"] += "\nModel Id: " + debug["model_id"]?.ToString(); // 모델ID 정보
                        // The software version is read from system info rather than from the debug
                        // data, so it is present whenever debug data exists.
                        msgBoxInfo["message"] += "\nSW Version: " + Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.SW_VER); // SW 버전 정보
                    }
                    msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                    msgBoxInfo["buttonNum"] = 1;
                    msgBoxInfo["defaultFocus"] = 0;
                    break;
                }
            case CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty: // EntryMode에서 그룹 관련된 정보가 없을 시 띄우는 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty", AppsLogger.LogLevel.LOG_ERROR);

                // Title and message are fixed English text, not resource lookups, so they do not
                // follow the UI language.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty);
                msgBoxInfo["title"] = "Server Error";
                msgBoxInfo["message"] = "In server response data, there is no category data.";
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                msgBoxInfo["buttonNum"] = 1;
                msgBoxInfo["defaultFocus"] = 0;
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;
            case CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView: // 스마트허브의 정보 팝업?
                {
                    AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView", AppsLogger.LogLevel.LOG_ERROR);

                    // Diagnostic popup that lists numbered fields; the message key is always
                    // written in this branch.
                    msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView);
                    msgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    string appendMessage = "";
                    // Separate from the StoreVersion branch's fetch; each call asks WasWrapper
                    // again.
                    LitJson.JsonData debug = WasWrapper.GetDebugInfo();
                    if (debug != null)
                    {
                        // Eighteen numbered lines. duid comes from DeviceInfo, hwduid from vconf,
                        // sw_version from system info, and all the others from the debug data,
                        // with ?. turning a missing value into an empty string after the label.
                        appendMessage = (
                            "[1] apps_db_status : " + debug["apps_db_status"]?.ToString() +
                            "\n[2] category_type : " + debug["category_type"]?.ToString() +
                            "\n[3] chip_info : " + debug["chip_info"]?.ToString() +
                            "\n[4] country : " + debug["country"]?.ToString() +
                            "\n[5] duid : " + DeviceInfo.Instance.Duid +
                            "\n[6] hwduid : " + VconfWrapper.GetString(CommonDefines.DB_COMSS_HWDUID) +
                            "\n[7] firmware_version : " + debug["firmware_version"]?.ToString() +
                            "\n[8] hubsite_status : " + debug["hubsite_status"]?.ToString() +
                            "\n[9] lineup_model : " + debug["lineup_model"]?.ToString() +
                            "\n[10] local_set : " + debug["local_set"]?.ToString() +
                            "\n[11] local_time : " + debug["local_time"]?.ToString() +
                            "\n[12] mac_addr : " + debug["mac_addr"]?.ToString() +
                            "\n[13] model_id : " + debug["model_id"]?.ToString() +
                            "\n[14] product_type : " + debug["product_type"]?.ToString() +
                            "\n[15] server_type : " + debug["server_type"]?.ToString() +
                            "\n[16] sync_status : " + debug["sync_status"]?.ToString() +
                            "\n[17] webapp_launchfail : " + debug["webapp_launchfail"]?.ToString() +
                            "\n[18] sw_version : " + Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.SW_VER)
                        );
                    }
                    else
                    {
                        // Fallback text, so unlike the StoreVersion case the message is always
                        // present even when debug data is null.
                        appendMessage = "GetDebugInfo exception.";
                    }
                    msgBoxInfo["message"] = appendMessage;
                    msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                    msgBoxInfo["buttonNum"] = 1;
                    msgBoxInfo["defaultFocus"] = 0;
                    break;
                }
            case CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount: // EntryMode유저 정보?
                {
                    AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount", AppsLogger.LogLevel.LOG_ERROR);

                    // The body comes from a value saved earlier in local storage under
                    // EUUserCountData, not from jsonParam.
                    msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount);
                    msgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    // The cast assumes the stored item is a string or null; a null result becomes
                    // an empty string in the concatenation below.
                    string euUserCountText = (string)StoreLocalStorage.Instance.GetItem("EUUserCountData");
                    // Wrapped in line breaks. For example, a stored "12" becomes "\n12\n", and a
                    // null item becomes "\n\n".
                    msgBoxInfo["message"] = "\n" + euUserCountText + "\n";
                    msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK");
                    msgBoxInfo["buttonNum"] = 1;
                    msgBoxInfo["defaultFocus"] = 0;
                    break;
                }
            case CommonDefines.MsgBoxType.eMsgBoxTypeDevelop: // 개발자 모드 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeDevelop", AppsLogger.LogLevel.LOG_ERROR);

                // One Close button; the text depends on the current develop mode state.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeDevelop);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                // The two messages differ only in the On/Off status word; both give the same
                // restart instructions.
                if (CommonStatusFunction.IsDevelopMode())
                {
                    msgBoxInfo["message"] = "Develop Mode is in On status.\n To enable developer mode on a TV, turn it off and then restart it.\n You can turn the TV off by holding the power button for 2 seconds."; // Powerkey 2초 누르면 꺼지는 기능
                }
                else
                {
                    msgBoxInfo["message"] = "Develop Mode is in Off status.\n To enable developer mode on a TV, turn it off and then restart it.\n You can turn the TV off by holding the power button for 2 seconds."; // Powerkey 2초 누르면 꺼지는 기능
                }
                // This and the default branch are the ones that use Close instead of OK for the
                // single button.
                msgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_CLOSE"); // SID_CLOSE
                msgBoxInfo["buttonNum"] = 1;
                msgBoxInfo["defaultFocus"] = 0;
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp: // 만료되 WebApp에 대한 팝업
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp", AppsLogger.LogLevel.LOG_ERROR);
                // Two buttons, Delete and Cancel, with focus on Delete and the small preset.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE"); // SID_INFORMATION_KR_AENNAE
                // {0} is filled with the fixed word "app", not with the app's name, and the
                // generic delete question is appended after one space.
                msgBoxInfo["message"] = StoreResources.GetText("COM_TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL").Replace("{0}", "app") + " " + StoreResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                msgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_DELETE"); // SID_DELETE
                msgBoxInfo["button1Text"] = StoreResources.GetText("COM_SID_CANCEL"); // SID_CANCEL
                msgBoxInfo["buttonNum"] = 2; // 버튼 갯수
                msgBoxInfo["defaultFocus"] = 0; // 디폴트 포커스
                msgBoxInfo["preset"] = "P_PopupSmallBottom_01"; // 프리셋
                break;

            case CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV: // WebApp의 네트워크 에러
                AppsLogger.Log("CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV", AppsLogger.LogLevel.LOG_ERROR);
                // One-button network error with a fixed resource message; jsonParam is not read.
                msgBoxInfo["popupType"] = Convert.ToInt32(CommonDefines.MsgBoxType.eMsgBoxTypeNetworkErrorPopupHTV);
                msgBoxInfo["title"] = StoreResources.GetText("COM_SID_ERROR_KR_ERROR"); // SID_ERROR_KR_ERROR
                msgBoxInfo["message"] = StoreResources.GetText("COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK");
                msgBoxInfo["button0Text"] = StoreResources.GetText("SID_OK"); // SID_OK
                msgBoxInfo["buttonNum"] = 1;
                msgBoxInfo["defaultFocus"] = 0;
                break;
            // Catches any enum value without its own case, so the caller still gets a complete,
            // showable object.
            default: // 알 수 없는 팝업 타입일 때 기본 정보
                AppsLogger.Log("There is not such MsgBoxType: " + msgBoxType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // Uses the raw enum value, so an unknown type keeps its own number in popupType.
                msgBoxInfo["popupType"] = Convert.ToInt32(msgBoxType);
                // Placeholder title and message, paired with a single Close button and no preset.
                msgBoxInfo["title"] = "Default";
                msgBoxInfo["message"] = "Default";
                msgBoxInfo["button0Text"] = StoreResources.GetText("COM_SID_CLOSE"); // SID_CLOSE
                msgBoxInfo["buttonNum"] = 1;
                msgBoxInfo["defaultFocus"] = 0;
                break;
        }
        // Every branch leaves at least popupType, title, button0Text, buttonNum and defaultFocus
        // set. Message, button1Text and preset depend on the branch and the inputs.
        return msgBoxInfo;
    }
}
