/*
 * Serves the zip-code page of a mobile-driven TV setup. OnMessageFromMobile answers getUiData with
 * a UI data payload and handles setAddress by sending a lineup request whose callback replies
 * later. UI data needs the configuration response and, for Korea, the region list. When either is
 * missing, the class requests it and polls once a second for up to 32 ticks. Each reply echoes the
 * incoming message with its request or submit part replaced by a response object and error code,
 * and goes to the wizard over a message port. The latest message and parsed address sit in fields
 * shared with those later callbacks.
 */
using System;
using CSServiceProvider;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;
using TextResources = CSSPTextResources.TextResources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.BnrControllerService;
using Tizen.Uix.Tts;

namespace CSServiceProvider.MobileOOBE
{
    /// <summary>
    /// JSON wrapper that maps the "data" key onto the DataFiled object whose zip code and city name
    /// SelectConfigForMobile reads.
    /// </summary>
    public class SubmitField
    {
        [JsonProperty("data")] public DataFiled dataField { get; set; } = new DataFiled();
    }

    /// <summary>
    /// Top-level shape of a setAddress message; deserializing it reaches the address fields through
    /// submit.data.
    /// </summary>
    public class SetAddressMsg
    {
        [JsonProperty("submit")] public SubmitField submitField { get; set; } = new SubmitField();
    }

    public class ZipCodeMobileOOBE
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so every caller goes through this
        /// property.
        /// </summary>
        public static ZipCodeMobileOOBE Instance { get; } = new ZipCodeMobileOOBE();
        /// <summary>
        /// Polling timer started while UI data is missing. requestDataTimerSecs counts its ticks
        /// and is reset to zero before each start.
        /// </summary>
        private Timer requestDataTimer = null;
        private int requestDataTimerSecs = 0;

        /// <summary>
        /// Parsed setAddress message, set in OnMessageFromMobile and read later by
        /// SelectConfigForMobile when the server reply arrives.
        /// </summary>
        private SetAddressMsg setAddressMsg = null;
        
        /// <summary>
        /// Raw text of the most recent mobile message. The timer callback and the setAddress
        /// callback both build their replies from it, so a newer message replaces the one they
        /// answer.
        /// </summary>
        private string messageFromMobile = "";

        private ZipCodeMobileOOBE()
        {
            Log.Start();
        }

        /// <summary>
        /// Builds {rsp:{state:[{name, city:[{name, code}]}], stat:"ok"}} from the cached region
        /// list, using each city's zip code as its code. With no cached regions it returns the
        /// stored raw region response parsed as JSON instead. Any exception yields null.
        /// </summary>
        private JObject AssembleCityListForKR()
        {
            try
            {
                var regionInfors = ApiRequest.Instance.GetRegionListResp()?.regionList;
                if (regionInfors == null || regionInfors.Count <= 0)
                {
                    Log.Err("GetCachCityListForMobile failed.");
                    return JObject.Parse(JsonConvert.SerializeObject(ApiRequest.Instance.strRegionsResp));
                }
                JObject dataObj = new JObject();
                {
                    dataObj["rsp"] = new JObject();
                }
                JArray stateArray = new JArray();
                for (int i = 0; i < regionInfors.Count; i++)
                {
                    JObject stateInfor = new JObject();
                    stateInfor["name"] = regionInfors[i].name;
                    JArray cityListArray = new JArray();
                    for (int j = 0; j < regionInfors[i].cityList.Count; j++)
                    {
                        JObject cityInfor = new JObject();
                        cityInfor["name"] = regionInfors[i].cityList[j].name;
                        cityInfor["code"] = regionInfors[i].cityList[j].zipcode;
                        cityListArray.Add(cityInfor);
                    }
                    stateInfor["city"] = cityListArray;
                    stateArray.Add(stateInfor);
                }
                dataObj["rsp"]["state"] = stateArray;
                dataObj["rsp"]["stat"] = "ok";
                return dataObj;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return null;
        }
        /// <summary>
        /// Builds the getUiData reply: the incoming message without its request key, plus error "0"
        /// and a response holding the address tree (Korea only), provider notice, an empty geo
        /// detection object, the pre-configured location, the country and the EWBS flag. Status is
        /// OK when IsReady is true or the EWBS case holds, and FAIL otherwise. If an exception is
        /// thrown, the original message is sent back unchanged.
        /// </summary>
        private void AssembleZipCodeUiData(string strMessageFromMobile, bool IsReady)
        {
            Log.Err();
            JObject submitJsonObj = null;
            try
            {
                submitJsonObj = JObject.Parse(strMessageFromMobile);
                if (submitJsonObj == null)
                {
                    Log.Err("wrong message.");
                    MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strMessageFromMobile);
                }
                string CountryCode = VconfUtil.GetCountryCode();
                SettingViewInfo g_curSettingViewInfo = CommonData.curSettingViewInfo;
                // Outside auto-setup mode the location is refreshed into the shared setting info
                // before it is copied into the reply.
                if (!BnrUtil.Instance.isAutoSetupMode)
                {
                    CCommonUtil.GetLocationInfor(ref g_curSettingViewInfo);
                }

                JObject responseObj = new JObject();
                responseObj["action"] = "getUiData";
                responseObj["data"] = new JObject();

                if (CountryCode == "KR")
                {
                    responseObj["data"]["address"] = AssembleCityListForKR();
                }

                ConfigurationResponse configurationResponse = (ApiRequest.Instance)?.GetConfigurationResp();
                JObject jsonObjpnp_notice_result = new JObject();
                jsonObjpnp_notice_result["rsp"] = new JObject();
                jsonObjpnp_notice_result["rsp"]["stat"] = "ok";
                jsonObjpnp_notice_result["rsp"]["pnp_provider_avail"] = "";
                jsonObjpnp_notice_result["rsp"]["default_guide"] = "No";
                jsonObjpnp_notice_result["rsp"]["sample_zipcode"] = configurationResponse?.sp_config?.sample_zipcode;
                JArray arrMsoInfoList = new JArray();
                JObject obj = new JObject();
                obj["name"] = "";
                arrMsoInfoList.Add(obj);
                jsonObjpnp_notice_result["rsp"]["mso_list"] = arrMsoInfoList;
                if (g_curSettingViewInfo.bAllLocSelected)
                {
                    jsonObjpnp_notice_result["rsp"]["pnp_all_provider"] = "Yes";
                }
                else
                {
                    jsonObjpnp_notice_result["rsp"]["pnp_all_provider"] = "No";
                }

                // Location mode is "1" for a zipcode-type provider config, "2" for a list type
                // when not all locations are selected, and "3" otherwise, including when the
                // configuration response is missing.
                if (configurationResponse?.sp_config?.sp_type == "zipcode")
                {
                    jsonObjpnp_notice_result["rsp"]["pnp_location_mode"] = "1";
                }
                else if (configurationResponse?.sp_config?.sp_type == "list" && !g_curSettingViewInfo.bAllLocSelected)
                {
                    jsonObjpnp_notice_result["rsp"]["pnp_location_mode"] = "2";
                }
                else
                {
                    jsonObjpnp_notice_result["rsp"]["pnp_location_mode"] = "3";
                }
                responseObj["data"]["pnp_notice_result"] = jsonObjpnp_notice_result;
                JObject jsonObjgeo_detection_result = new JObject();
                jsonObjgeo_detection_result["rsp"] = new JObject();
                responseObj["data"]["geo_detection_result"] = jsonObjgeo_detection_result;

                responseObj["data"]["pre_configure_result"] = new JObject();
                responseObj["data"]["pre_configure_result"]["strCityName"] = g_curSettingViewInfo.strCityName;
                responseObj["data"]["pre_configure_result"]["strZipCode"] = g_curSettingViewInfo.strCityZipCode;
                responseObj["data"]["pre_configure_result"]["bAllLocation"] = g_curSettingViewInfo.bAllLocSelected;

                responseObj["data"]["Country"] = CountryCode;
                responseObj["data"]["ewbs"] = (EwbsUtil.CheckIfEWBSCase() ? "Yes" : "No");

                if (IsReady || EwbsUtil.CheckIfEWBSCase())
                {
                    responseObj["status"] = "OK";
                    responseObj["statusDescription"] = "";
                }
                else
                {
                    responseObj["status"] = "FAIL";
                    responseObj["statusDescription"] = "";
                }
                if (submitJsonObj != null)
                {
                    submitJsonObj.Remove("request");
                    submitJsonObj["error"] = "0";
                    submitJsonObj["response"] = responseObj;
                    Log.All(submitJsonObj.ToString());
                    SendZipCodeUIData(submitJsonObj.ToString());
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strMessageFromMobile);
            }
        }

        /// <summary>
        /// Applies the stored address once the lineup request returns. In the EWBS case it only
        /// stores the zip code and succeeds. Otherwise it needs a non-empty lineup list and an HTTP
        /// OK status. It then copies city name and zip code into the shared setting info and saves
        /// the cache and vconf values. Failures set a message and the server's error code, or code
        /// 1015401 when the list is empty. An exception returns false.
        /// </summary>
        private bool SelectConfigForMobile(ref string strErrorMsg, ref string strErrorCode)
        {
            try
            {
                if (EwbsUtil.CheckIfEWBSCase())
                {
                    EwbsUtil.SetEWBSZipCode(setAddressMsg.submitField.dataField.strZipCode);
                    strErrorMsg = "";
                    strErrorCode = "0";
                    return true;
                }

                var lineupResp = (ApiRequest.Instance).GetLineupResp();
                if (lineupResp == null || lineupResp.lineupList == null || lineupResp.lineupList.Count <= 0)
                {
                    Log.Err("no lineuplist.");
                    strErrorMsg = string.Format(TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, "1015401");
                    strErrorCode = "1015401";
                    return false;
                }

                Log.Err("e_status = " + (lineupResp)?.httpResult?.httpStatus + ",str_error_code = " + (lineupResp)
                    ?.err
                    ?.code + ",str_error_msg = " + (lineupResp)?.err?.msg);
                if (CSServiceProvider.Model.HttpStatus.eHttp_OK
                    == (lineupResp)?.httpResult?.httpStatus)
                {
                    SettingViewInfo g_curSettingViewInfo = CommonData.curSettingViewInfo;

                    g_curSettingViewInfo.strCityName = setAddressMsg.submitField.dataField.strCityName;
                    g_curSettingViewInfo.strCityZipCode = setAddressMsg.submitField.dataField.strZipCode;
                    // An empty zip code marks all locations as selected; a non-empty one leaves
                    // the flag as it was.
                    if (string.IsNullOrEmpty(g_curSettingViewInfo.strCityZipCode))
                    {
                        g_curSettingViewInfo.bAllLocSelected = true;
                    }

                    Log.Err("SetMSOCacheConfig");
                    CommonData.SetCacheMsoConfig(g_curSettingViewInfo);
                    CCommonUtil.SetEnteredZipCodeVconf(g_curSettingViewInfo);
                    CCommonUtil.SetProviderVconf(g_curSettingViewInfo);

                    strErrorMsg = "";
                    strErrorCode = "0";
                    return true;
                }
                // Three server messages, compared case-insensitively, are shown as an invalid zip
                // code. Any other error shows the server-connection text with the server's code.
                var error = (lineupResp)?.err?.msg?.ToLowerInvariant();
                if ("invalid zipcode" == error || "invalid parameter" == error || "data not found" == error)
                {
                    strErrorMsg = TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN;
                }
                else
                {
                    strErrorMsg = string.Format(TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, (lineupResp)?.err?.code);
                }
                strErrorCode = (lineupResp)?.err?.code;
                return false;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Server callback for the setAddress lineup request. It turns SelectConfigForMobile's
        /// result into a setAddress reply built from the stored mobile message and sends it to the
        /// wizard.
        /// </summary>
        private void SetAddressReqProviderListCB()
        {
            try
            {
                Log.Err("server reply response");

                string strErrorMsg = "";
                string strErrorCode = "";

                bool bRet = SelectConfigForMobile(ref strErrorMsg, ref strErrorCode);

                SubmitDataResult submitResult;
                submitResult.strAction = "setAddress";
                submitResult.strStatus = (bRet ? "OK" : "FAIL");
                submitResult.strStatusDescription = strErrorMsg;
                submitResult.strError = strErrorCode;

                string strJson = AssembleSubmitActionResult(messageFromMobile, submitResult);
                Log.Err("sent data to mobile");
                MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strJson);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Returns true only when a configuration response exists without an HTTP error and, for
        /// Korea, a region list is available. Otherwise it sends the missing request and returns
        /// false, so each call that finds data missing sends that request again.
        /// </summary>
        private bool CheckUiDataReadyForMobile()
        {
            try
            {
                Log.Start();
                ConfigurationResponse configurationResponse = (ApiRequest.Instance)?.GetConfigurationResp();
                if (configurationResponse == null || configurationResponse?.httpResult?.httpStatus == CSServiceProvider.Model.HttpStatus.eHttp_ERROR)
                {
                    Log.Err("SendRequest called.");
                    ApiRequest.Instance?.SendRequest(ServerApiType.Configuration,
                        new ApiRequest.ServerCallBack(SettingDataProvider.ConfigurationRequestCB), true, "", false);
                    return false;
                }
                if (VconfUtil.GetCountryCode() == "KR")
                {
                    if (!ApiRequest.Instance!.CheckRegionListAvailable())
                    {
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance?.SendRequest(ServerApiType.RegionList, null, true, "", false);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Entry point for each mobile message. For getUiData it reports page support to the
        /// wizard, then replies at once if data is ready or else starts the one-second polling
        /// timer. For setAddress it deserializes the address, picks the lineup API from the zip
        /// code and sends a request whose callback replies later. An empty zip code that does not
        /// map to the all-locations lineup is answered at once with error 100. pageSupport and
        /// bIsFirstShow are filled by ZipCodePageUtil.CheckToSkip for the caller.
        /// </summary>
        public void OnMessageFromMobile(string message, ref PageSupported pageSupport, ref bool bIsFirstShow)
        {
            try
            {
                Log.Err("message = " + message);
                string strPage = "";
                string strAction = "";
                // Stored before parsing, so callbacks that fire later answer this message.
                messageFromMobile = message;
                CCommonUtil.ParseMobileOOBEMsgEvent(message, ref strPage, ref strAction);
                if (strPage == "ZipCodePage" && strAction == "getUiData")
                {
                    pageSupport = ZipCodePageUtil.CheckToSkip(ref bIsFirstShow);
                    // When the page is not supported, the UI data is still sent (status FAIL
                    // unless the EWBS case holds), and both the zip-code and provider pages are
                    // reported as not supported.
                    if (pageSupport == PageSupported.NotSupported)
                    {
                        AssembleZipCodeUiData(message, false);
                        MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "NotSupport");
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                        return;
                    }
                    MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                    // In the EWBS case the provider selection page is reported as not supported
                    // even though the zip-code page is.
                    if (EwbsUtil.CheckIfEWBSCase())
                    {
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                    }
                    else
                    {
                        MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "Support");
                    }
                    if (CheckUiDataReadyForMobile())
                    {
                        AssembleZipCodeUiData(message, true);
                    }
                    else
                    {
                        requestDataTimerSecs = 0;
                        TimerUtil.StartTimer(ref requestDataTimer, 1000, WaitingTimeOutForMobileCB);
                    }
                }
                else if (strPage == "ZipCodePage" && strAction == "setAddress")
                {
                    setAddressMsg = StringUtil.Deserialize<SetAddressMsg>(message);
                    var serviceApiType = SettingDataProvider.UpdateHeadendType(setAddressMsg.submitField.dataField.strZipCode);
                    if (string.Empty != setAddressMsg.submitField.dataField.strZipCode || ServerApiType.Lineups_AllLocations == serviceApiType)
                    {
                        Log.Err("SendRequest called.");
                        ApiRequest.Instance?.SendRequest(serviceApiType,
                            new ApiRequest.ServerCallBack(SetAddressReqProviderListCB), true, setAddressMsg.submitField.dataField.strZipCode, false);
                    }
                    else
                    {
                        SubmitDataResult submitResult;
                        submitResult.strAction = "setAddress";
                        submitResult.strStatus = "FAIL";
                        submitResult.strStatusDescription = TextResources.Resources.TV_SID_NEED_TO_ENTER_ZIP_CODE;
                        submitResult.strError = "100";

                        string strJson = AssembleSubmitActionResult(message, submitResult);
                        Log.Err("sent data to mobile");
                        MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strJson);
                    }
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        /// <summary>
        /// For Korea the payload is written to a shared-memory file, and the wizard receives only a
        /// ReadFromFile: marker followed by that file's path. Other countries get the JSON
        /// directly.
        /// </summary>
        void SendZipCodeUIData(string strJson)
        {
            Log.Err("sent data to mobile");
            if (VconfUtil.GetCountryCode() == "KR")
            {
                WriteFile(strJson);
                strJson = "ReadFromFile:";
                strJson += "/dev/shm/regionlist.txt";
            }
            MessagePortUtil.Instance.SendMessageToWizard("Mobile_Oobe_Setup", strJson);
        }
        /// <summary>
        /// Turns the incoming message into a reply. It removes submit, adds a response with action,
        /// empty data, status and description, and sets error to the result's code. If parsing
        /// throws, the original message is returned unchanged.
        /// </summary>
        private string AssembleSubmitActionResult(string strMessageFromMobile, SubmitDataResult submitResult)
        {
            string strJson = string.Empty;
            try
            {
                Log.Err("strMessageFromMobile = " + strMessageFromMobile);

                JObject submitJsonObj = JObject.Parse(strMessageFromMobile);
                if (submitJsonObj == null)
                {
                    Log.Err("reader.parse failed,this is not a json format");
                    return strMessageFromMobile;
                }

                JObject responseObj = new JObject();
                responseObj["action"] = submitResult.strAction;
                responseObj["data"] = "";
                responseObj["status"] = submitResult.strStatus;
                responseObj["statusDescription"] = submitResult.strStatusDescription;

                submitJsonObj.Remove("submit");
                submitJsonObj["response"] = responseObj;
                submitJsonObj["error"] = submitResult.strError;

                strJson = JsonConvert.SerializeObject(submitJsonObj);
                Log.Err("strJson: " + strJson);
                return strJson;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return strMessageFromMobile;
        }

        /// <summary>
        /// Timer tick, once per second. After 32 ticks (about 32 seconds) it sends the UI data with
        /// status FAIL unless the EWBS case holds. If data becomes ready first, it sends it with
        /// OK. Both paths stop the timer; returning true keeps waiting, and an exception also stops
        /// the timer.
        /// </summary>
        private bool WaitingTimeOutForMobileCB(object source, EventArgs args)
        {
            try
            {
                requestDataTimerSecs++;
                Log.Err($"requestDataTimerSecs = {requestDataTimerSecs}");
                if (requestDataTimerSecs >= 32)
                {
                    AssembleZipCodeUiData(messageFromMobile, false);
                    TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
                    return false;
                }
                if (CheckUiDataReadyForMobile())
                {
                    AssembleZipCodeUiData(messageFromMobile, true);
                    TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
                    return false;
                }
                Log.Err("Waiting request data.");
                return true;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            TimerUtil.StopTimer(ref requestDataTimer, WaitingTimeOutForMobileCB);
            return false;
        }

        /// <summary>
        /// Overwrites the file (append is false) with UTF-8 text. It is flushed and closed before
        /// SendZipCodeUIData passes the path to the wizard.
        /// </summary>
        void WriteFile(string fileData)
        {
            System.IO.StreamWriter txtFileWriter = new System.IO.StreamWriter("/dev/shm/regionlist.txt", false, System.Text.Encoding.UTF8);
            txtFileWriter.Write(fileData);
            txtFileWriter.Flush();
            txtFileWriter.Close();
        }

    }
}
