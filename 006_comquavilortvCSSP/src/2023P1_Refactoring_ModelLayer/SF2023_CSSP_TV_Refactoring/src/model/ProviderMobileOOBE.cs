/*
 * Handles provider-selection messages from the mobile setup flow through one shared instance.
 * OnMessageFromMobile reads the action and action name from a message. It then does one of two
 * things: it answers getUiData with the current filtered provider list, or it applies a
 * setProvider choice and acknowledges it. Both replies rewrite the incoming JSON, replacing its
 * request or submit node with a response node, and go to the wizard on the Mobile_Oobe_Setup port.
 * SetConfigForMobile uses the same filter result that the list reply is built from. Each handling
 * and assembly method catches and logs its own exceptions.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;
using CSServiceProvider.Filter;
using CSServiceProvider.CommonUtil;
using Tizen.TV.Broadcast.Hybridcast.Types;
namespace CSServiceProvider.MobileOOBE
{
    public class ProviderMobileOOBE
    {
        /// <summary>
        /// The private constructor keeps other code from creating a second instance.
        /// </summary>
        public static ProviderMobileOOBE Instance { get; } = new ProviderMobileOOBE();
        // 构造函数
        private ProviderMobileOOBE()
        {
            Log.Start();
        }
        // 处理来自移动设备的消息
        public void OnMessageFromMobile(string message, ref ProviderSelPage providerselpage)
        {
            // Messages other than the two ProviderSelPage actions fall through and nothing is sent
            // back. Any exception, such as a missing JSON field, is logged, and the phone also
            // gets no reply.
            try
            {
                Log.Err("message = " + message);
                string action = "";
                string actionName = "";
                // 解析消息
                CCommonUtil.ParseMobileOOBEMsgEvent(message, ref action, ref actionName);
                if (action == "ProviderSelPage" && actionName == "getUiData")
                {
                    // 获取UI页面提供商选择页面的数据
                    // double check if support when getting message
                    providerselpage.pageSupport = providerselpage.CheckToSkip();
                    // 将数据返回给移动设备
                    string strMsgFromWizard = AssembleProviderUiData(message);
                    Log.Err("sent data to mobile");
                    MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strMsgFromWizard);
                    // The NotSupport notice goes out on a separate ProviderSelPage port after the
                    // list reply, so the phone still receives the list first.
                    if (providerselpage.pageSupport == PageSupported.NotSupported)
                    {
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                    }
                }
                else if (action == "ProviderSelPage" && actionName == "setProvider")
                {
                    // 设置选择的提供商
                    JObject? messageJson = JObject.Parse(message) ?? null;
                    if (messageJson == null)
                    {
                        Log.Err("wrong message.");
                    }
                    else
                    {
                        // submit.data must carry index, size and item.MSO_ID; a missing node
                        // throws and skips the configuration, the backup and the reply. MSO_ID is
                        // only logged, because the choice is applied by position.
                        int iSelectedIndex = int.Parse(@messageJson["submit"]["data"]["index"].ToString(), CultureInfo.InvariantCulture);
                        int iUiLength = int.Parse(@messageJson["submit"]["data"]["size"].ToString(), CultureInfo.InvariantCulture);
                        string MSO_ID = @messageJson["submit"]["data"]["item"]["MSO_ID"].ToString();
                        Log.Err("msoID: " + MSO_ID);
                        // 配置提供商的设置
                        SetConfigForMobile(iSelectedIndex, iUiLength);
                    }

                    // The settings are backed up before replying, and the reply status is fixed:
                    // OK, an empty description and error "0".
                    BnrUtil.Instance.Backup();
                    SubmitDataResult submitResult = new SubmitDataResult();
                    submitResult.strAction = "setProvider";
                    submitResult.strStatus = "OK";
                    submitResult.strStatusDescription = "";
                    submitResult.strError = "0";

                    // 将结果返回给移动设备
                    string strMsgFromWizard = AssembleSubmitActionResult(message, submitResult);
                    Log.Err("sent data to mobile");
                    MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strMsgFromWizard);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Applies the phone's choice by its position (selectIndex) in the list of length items the
        /// phone showed. Entries before the last two go to SetFixedMsoData. Anything else,
        /// including an empty list or a negative index, resets the lineup and writes a
        /// configuration carrying at most an MBR name.
        /// </summary>
        private void SetConfigForMobile(int selectIndex, int length)
        {
            try
            {
                SettingViewInfo settingInfo = CommonData.curSettingViewInfo;
                CCommonUtil.GetLocationInfor(ref settingInfo);
                List<LineupInfo> m_vProviderList = Filter.Filter.Instance.GetFilterResult();

                Log.Err($"index : {selectIndex}, length : {length}");
                // With length 10, indexes 0 to 7 take the fixed-data branch and 8 or 9 land here,
                // as do -1 and any index when length is 0; for length 1 or 2, every index lands
                // here.
                if (length == 0 || selectIndex < 0 || selectIndex >= length - 2)
                {
                    SettingViewInfo temp = new SettingViewInfo();
                    settingInfo.SetLineUpInfo(temp);
                    // Only an index within 0 to length-1 picks up an MBR name, taken from the
                    // filter result at that same position.
                    if (m_vProviderList != null && selectIndex >= 0 && selectIndex < length)
                    {
                        Log.Err("mbr_name: " + m_vProviderList[selectIndex].msoMbrName);
                        settingInfo.strMbrName = m_vProviderList[selectIndex].msoMbrName;
                    }
                    settingInfo.bClrZipCode = false;

                    // The configuration is pushed in three steps: the MSO config, the vconf values
                    // (given the primary settings too), and the MBR name for the current wizard
                    // entry mode.
                    SliveProvider.Instance.SetMsoConfig(settingInfo, default(LiveContentActivity));
                    CCommonUtil.SetVconfsConfig(settingInfo, CommonData.primarySettingViewInfo);
                    MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, settingInfo);
                }
                else
                {
                    // For regular entries only this call runs, with settingInfo passed by
                    // reference; none of the three configuration calls above are made.
                    SliveProvider.Instance.SetFixedMsoData(ref settingInfo, selectIndex);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        // 组装提供商UI数据
        private string AssembleProviderUiData(string strMessageFromMobile)
        {
            // The getUiData reply is built from the incoming message itself, so any fields the
            // phone sent besides request are echoed back.
            Log.Err();
            JObject? jsonRootMessage = null;

            try
            {
                // 解析JSON数据
                jsonRootMessage = JObject.Parse(strMessageFromMobile);
                if (jsonRootMessage == null)
                {
                    Log.Err("wrong message.");
                    return strMessageFromMobile;
                }

                JObject jsonDataRoot = new JObject();
                JObject jsonResoneRoot = new JObject();

                List<LineupInfo>? mProviderList = Filter.Filter.Instance.GetFilterResult();
                if (mProviderList != null && mProviderList.Count > 0)
                {
                    JArray jArray = new JArray();
                    // Each LineupInfo becomes one provider_list element with eleven fixed keys,
                    // kept in list order so the index the phone later submits maps back to this
                    // order.
                    for (int i = 0; i < mProviderList.Count; i++)
                    {
                        JObject filterJson = new JObject();
                        filterJson["MSO_ID"] = mProviderList[i].msoID;
                        filterJson["MSO_NAME"] = mProviderList[i].msoName;
                        filterJson["MSO_SERVICE_TYPE"] = mProviderList[i].msoServiceType;
                        filterJson["HEADEND_ID"] = mProviderList[i].headendID;
                        filterJson["HEADEND_DTV"] = mProviderList[i].headendDTV;
                        filterJson["HEADEND_CITY"] = mProviderList[i].headendCity;
                        filterJson["DEVICE_NAME"] = mProviderList[i].deviceName;
                        filterJson["DEVICE_TYPE"] = mProviderList[i].deviceType;
                        filterJson["DEVICE_DISPLAY_NAME"] = mProviderList[i].deviceDisplayName;
                        filterJson["MSO_MBR_NAME"] = mProviderList[i].msoMbrName;
                        filterJson["LINE_UP_ID"] = mProviderList[i].lineupID;
                        jArray.Add(filterJson);
                    }
                    jsonDataRoot["provider_list"] = jArray;
                    jsonResoneRoot["status"] = "OK";
                }
                else
                {
                    // A null or empty result gives provider_list as an empty object rather than an
                    // array, with status FAIL; the rest of the reply is built the same way.
                    jsonDataRoot["provider_list"] = new JObject();
                    jsonResoneRoot["status"] = "FAIL";
                }

                jsonResoneRoot["action"] = "getUiData";
                jsonResoneRoot["data"] = jsonDataRoot;
                jsonResoneRoot["statusDescription"] = "";

                // request is replaced by response, and error is "0" in both outcomes; for example
                // {"request":{..},"x":1} becomes {"x":1,"error":"0","response":{..}}.
                jsonRootMessage.Remove("request");
                jsonRootMessage["error"] = "0";
                jsonRootMessage["response"] = jsonResoneRoot;

                // JObject.ToString produces indented JSON here, while the submit reply uses
                // compact serialization.
                string strJson = jsonRootMessage.ToString();
                Log.Err("strJson:" + strJson);
                return strJson;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            // After any exception, the incoming message is returned unchanged, so the caller sends
            // the phone its own request back.
            return strMessageFromMobile;
        }

        // 组装提交操作结果
        private string AssembleSubmitActionResult(string strMessageFromMobile, SubmitDataResult result)
        {
            string strJson = string.Empty;

            try
            {
                Log.Err("strMessageFromMobile = " + strMessageFromMobile);
                // 解析JSON数据
                JObject? jsonRootMessage = null;
                jsonRootMessage = JObject.Parse(strMessageFromMobile);
                if (jsonRootMessage == null)
                {
                    Log.Err("reader.parse failed,this is not a json format");
                    return strMessageFromMobile;
                }

                // Unlike the list reply, data is an empty string, and the action, status,
                // description and error all come from the SubmitDataResult passed in.
                JObject jsonResoneRoot = new JObject();

                jsonResoneRoot["action"] = result.strAction;
                jsonResoneRoot["data"] = "";
                jsonResoneRoot["status"] = result.strStatus;
                jsonResoneRoot["statusDescription"] = result.strStatusDescription;

                jsonRootMessage.Remove("submit");
                jsonRootMessage["response"] = jsonResoneRoot;
                jsonRootMessage["error"] = result.strError;

                strJson = JsonConvert.SerializeObject(jsonRootMessage);
                Log.Err("strJson: " + strJson);
                return strJson;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            // On a parse error or other exception the original message is returned, and
            // OnMessageFromMobile still sends it.
            return strMessageFromMobile;
        }
    }
}
