/*
 * Builds the JObject that describes one message box: popupType as the enum's integer value, title,
 * message, button texts, buttonNum and defaultFocus. Defaults of one "SID_OK" button with focus 0
 * are set first, and each case overrides only what differs. All text comes from
 * AppsLanguageResources by SID. extraParams supplies the app title or free text for the cases that
 * read it.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// The content of each message box of the Apps tab (title, text, buttons) for the message box plug-in.
    /// </summary>
    public class AppsTabMsgBoxInfoProvider
    {
        private static AppsTabMsgBoxInfoProvider instance = new AppsTabMsgBoxInfoProvider();

        public static AppsTabMsgBoxInfoProvider Instance
        {
            get { return instance; }
        }

        public JObject GetMsgBoxInfo(AppsCommonDefine.MsgBoxType msgBoxType, JObject extraParams = null)
        {
            AppsCommonLogger.Debug("msgBoxType " + msgBoxType.ToString());
            JObject msgBoxInfo = new JObject();
            // Convert.ToInt32 turns the enum into its underlying number, which the plug-in
            // receives as popupType.
            msgBoxInfo["popupType"] = Convert.ToInt32(msgBoxType);
            msgBoxInfo["buttonNum"] = 1;
            msgBoxInfo["defaultFocus"] = 0;
            msgBoxInfo["button0Text"] = AppsLanguageResources.GetText("SID_OK");
            switch (msgBoxType)
            {
                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeNetworkError:
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_SID_ERROR_KR_ERROR");
                    msgBoxInfo["message"] = AppsLanguageResources.GetText("COM_TV_SID_NETWORK_NOT_CONNECTED");
                    break;

                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                    // The JObject indexer gives null for a missing key, so both a null extraParams
                    // and a missing app_title fall back to the generic delete message.
                    if (extraParams != null && extraParams["app_title"] != null)
                    {
                        // A literal "{0}" in the text is replaced, so app_title "Weather" appears
                        // where {0} stood; the other text is left as it is.
                        msgBoxInfo["message"] = AppsLanguageResources.GetText("COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM").Replace("{0}", extraParams["app_title"].ToString());
                    }
                    else
                    {
                        msgBoxInfo["message"] = AppsLanguageResources.GetText("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");
                    }
                    msgBoxInfo["button0Text"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                    msgBoxInfo["button1Text"] = AppsLanguageResources.GetText("COM_SID_CANCEL");
                    msgBoxInfo["buttonNum"] = 2;
                    // Focus starts on Cancel (button 1), so the user must move to Delete to
                    // confirm.
                    msgBoxInfo["defaultFocus"] = 1;
                    break;

                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeDim:
                    // The title falls back to the info SID when none is given, and the message
                    // becomes "" when contentText is missing.
                    msgBoxInfo["title"] = extraParams?["title"]?.ToString() ?? AppsLanguageResources.GetText("COM_SID_INFORMATION_M_INFO");
                    msgBoxInfo["message"] = extraParams?["contentText"]?.ToString() ?? "";
                    break;

                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeAppCanNotDelete:
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_SID_DELETE");
                    // These cases keep the default single OK button and focus 0, changing only the
                    // title and message.
                    msgBoxInfo["message"] = AppsLanguageResources.GetText("COM_TV_SID_BASIC_SET_APPS_DEVICE_CANNOT_DELETED");
                    break;

                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeFailAddToHome:
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_TV_SID_ADD_TO_HOME");
                    msgBoxInfo["message"] = AppsLanguageResources.GetText("COM_TV_SID_THIS_APP_ALREADEY_ADD_HOME_SCREEN");
                    break;

                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeRechedMaxximumItemAllowed:
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_SID_TOO_MANY_ITEMS");
                    msgBoxInfo["message"] = AppsLanguageResources.GetText("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");
                    break;

                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeFunctionNotSupport:
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_TV_SID_ADD_TO_HOME");
                    msgBoxInfo["message"] = AppsLanguageResources.GetText("COM_SID_MODE_NOTSUPPORT");
                    break;

                case AppsCommonDefine.MsgBoxType.eMsgBoxTypeIsNeedUpdate:
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_SID_UPDATE");
                    msgBoxInfo["message"] = AppsLanguageResources.GetText("COM_TV_SID_NEW_VERSION_AVAILABLE_UPDATE_NOW");
                    msgBoxInfo["button0Text"] = AppsLanguageResources.GetText("COM_SID_UPDATE");
                    msgBoxInfo["button1Text"] = AppsLanguageResources.GetText("COM_SID_OPEN");
                    msgBoxInfo["buttonNum"] = 2;
                    // defaultFocus stays 0, so Update is focused rather than Open.
                    break;

                default:
                    // Unlisted types get the info title, the contentText message and Close in
                    // place of OK.
                    msgBoxInfo["title"] = AppsLanguageResources.GetText("COM_SID_INFORMATION_M_INFO");
                    msgBoxInfo["message"] = extraParams?["contentText"]?.ToString() ?? "";
                    msgBoxInfo["button0Text"] = AppsLanguageResources.GetText("COM_SID_CLOSE");
                    break;
            }
            return msgBoxInfo;
        }
    }
}
