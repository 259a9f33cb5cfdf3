/*
 * Decides from the server configuration response how the provider setup wizard asks for a
 * location: by zip code, from a provider list, or by free input. Init checks the country and
 * either fetches the configuration, with ConfigurationRequestCB as its callback, or goes straight
 * to the region list. The callback stores the support setting and tells the wizard pages whether
 * to show. GetPnpMode, GetProviderDisPlayState and UpdateHeadendType build on each other, turning
 * the cached response into a mode, then a display state, then a lineup request type. In the EWBS
 * case, zip code mode is forced however the response reads.
 */
using System;
using System.Text.RegularExpressions;
using CSServiceProvider.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CSServiceProvider
{
    /// <summary>
    /// Setting data provider
    /// </summary>
    public class SettingDataProvider
    {
        /// <summary>
        /// Init setting data
        /// </summary>
        public static void Init()
        {
            Log.Info("");
            CheckConfiguration();
        }

        /// <summary>
        /// check configuration
        /// </summary>
        private static void CheckConfiguration()
        {
            Log.Start();
            // An empty country code from the terms page means neither request is sent, so the
            // wizard gets no page visibility messages from this path.
            string strCountryCode = VconfUtil.GetCountryCodeFromTermsPage();
            string configCountry = VconfUtil.GetStringField("db/ontv/support_setting", "strCountry");
            if (strCountryCode != string.Empty)
            {
                // The stored country comes from the strCountry field that ConfigurationRequestCB
                // writes. A match means the stored settings already fit this country, so only the
                // region list is requested.
                if (strCountryCode != configCountry)
                {
                    Log.Err($"SendRequest called.");
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, ConfigurationRequestCB, true);
                }
                else
                {
                    // Request region list
                    ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null);
                }
            }
        }

        /// <summary>
        /// Configuration request call back
        /// </summary>
        public static void ConfigurationRequestCB()
        {
            Log.Start();

            // Stays NotSupport when the request fails or the server reports no support, so both
            // wizard pages are hidden in those cases unless EWBS applies.
            string ProvVisiable = "NotSupport";
            ConfigurationResponse configRspInfor = ApiRequest.Instance.GetConfigurationResp();
            if (configRspInfor?.httpResult?.httpStatus == HttpStatus.eHttp_OK)
            {
                // The JSON holds the country it was fetched for, which CheckConfiguration later
                // compares. When not supported, only strCountry and strProSetting ("No") are
                // written.
                JObject jsonSupportSetting = new JObject();
                jsonSupportSetting["strCountry"] = VconfUtil.GetCountryCodeFromTermsPage();
                jsonSupportSetting["strProSetting"] = configRspInfor.sp_supported ? "Yes" : "No";

                if (configRspInfor.sp_supported)
                {
                    ProvVisiable = "Support";
                    // If sp_config is null these fields are stored as null values rather than
                    // being left out.
                    jsonSupportSetting["sp_type"] = configRspInfor?.sp_config?.sp_type;
                    jsonSupportSetting["all_lineups_queryable"] = configRspInfor?.sp_config?.all_lineups_queryable;
                    jsonSupportSetting["sample_zipcode"] = configRspInfor?.sp_config?.sample_zipcode;
                    jsonSupportSetting["default_guide"] = configRspInfor?.sp_config?.default_guide;
                    jsonSupportSetting["service_list"] = configRspInfor?.sp_config?.service_list;
                }
                VconfUtil.SetString("db/ontv/support_setting", jsonSupportSetting.ToString());
                ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null);
            }
            else
            {
                // On failure the cached responses and every stored zip code and provider value are
                // cleared, and the status is set to initialized_value, so setup starts again from
                // nothing.
                Log.Err("Configuration request failed");
                ApiRequest.Instance.ResetConfigurationResp();
                ApiRequest.Instance.ResetLineupResp();
                VconfUtil.SetString("db/ontv/support_setting", "");
                VconfUtil.SetString("db/menu/system/zip_code", "");
                VconfUtil.SetString("db/provider_setup/entered_zipcode", "");
                VconfUtil.SetString("db/menu/smarthub/setup_provider", "");
                VconfUtil.SetString("db/provider_setup/status", "initialized_value");
            }

            // EWBS overrides the server answer, even after a failed request: the zip code page is
            // shown and provider selection is hidden.
            if (EwbsUtil.CheckIfEWBSCase())
            {
                MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
            }
            else
            {
                MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", ProvVisiable);
                MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", ProvVisiable);
            }
        }

        /// <summary>
        /// Get provider display state
        /// </summary>
        /// <returns></returns>
        public static DisplayState GetProviderDisPlayState()
        {
            // NONE is also what the caller gets if anything in the try block throws, since the
            // exception is only logged.
            DisplayState nDisState = DisplayState.PROVIDER_DISPLAY_NONE;
            try
            {
                ConfigurationResponse configuration = ApiRequest.Instance.GetConfigurationResp();
                switch (GetPnpMode())
                {
                    case PnpMode.PNP_LOC_NONE:   // No configuration response
                        nDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        break;
                    case PnpMode.PNP_LOC_MODE1:
                        // ZIP CODE mode
                        if (configuration?.sp_config?.all_lineups_queryable == true)
                            nDisState = DisplayState.PROVIDER_DISPLAY_ALL_LOC;
                        else
                            nDisState = DisplayState.PROVIDER_DISPLAY_NO_LOC;

                        break;
                    case PnpMode.PNP_LOC_MODE2:
                        // Provider list mode
                        if (VconfUtil.GetCountryCode() == "KR")
                        {
                            nDisState = DisplayState.PROVIDER_DISPLAY_KR;
                        }
                        else if (VconfUtil.GetCountryCode() == "PH")
                        {
                            nDisState = DisplayState.PROVIDER_DISPLAY_PH;
                        }
                        else
                        {
                            nDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        }

                        break;
                    case PnpMode.PNP_LOC_MODE3:
                        // Provider input mode
                        nDisState = DisplayState.PROVIDER_DISPLAY_NO_INPUT;
                        break;
                    default:
                        nDisState = DisplayState.PROVIDER_DISPLAY_NONE;
                        break;
                }
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
            Log.Err($"nDisState = {nDisState}");
            return nDisState;
        }

        /// <summary>
        /// Get PNP mode
        /// </summary>
        /// <returns></returns>
        public static PnpMode GetPnpMode()
        {
            Log.Start();
            // This check comes before the configuration is read, so EWBS gives zip code mode even
            // when no response is cached.
            if (EwbsUtil.CheckIfEWBSCase())
                return PnpMode.PNP_LOC_MODE1;

            PnpMode nPnpMode = PnpMode.PNP_LOC_NONE;
            ConfigurationResponse configure = ApiRequest.Instance.GetConfigurationResp();
            // Without a response or sp_config the mode is NONE, which GetProviderDisPlayState
            // turns into PROVIDER_DISPLAY_NONE.
            if (configure == null || configure?.sp_config == null)
            {
                Log.Err($"Configuration is invalid.");
                return nPnpMode;
            }
            Log.Err($"sp_type:{configure?.sp_config?.sp_type},all_lineups_queryable:{configure?.sp_config?.all_lineups_queryable}");

            // CompareTo is case-sensitive, so "ZipCode" would not match and would fall through to
            // provider input mode.
            if (configure.sp_config.sp_type.CompareTo("zipcode") == 0)// Zip code mode
            {
                nPnpMode = PnpMode.PNP_LOC_MODE1;
            }
            else if (configure.sp_config.sp_type.CompareTo("list") == 0)// Provider list mode
            {
                nPnpMode = PnpMode.PNP_LOC_MODE2;
            }
            else // Provider input mode
            {
                nPnpMode = PnpMode.PNP_LOC_MODE3;
            }
            Log.Err($"nPnpMode:{nPnpMode}");
            return nPnpMode;
        }

        /// <summary>
        /// Update head end type by zip code
        /// </summary>
        /// <param name="strCityZipCode"></param>
        /// <returns></returns>
        public static ServerApiType UpdateHeadendType(string strCityZipCode)
        {
            Log.Err($"strCityZipCode = {strCityZipCode}");
            ConfigurationResponse configure = ApiRequest.Instance.GetConfigurationResp();
            // Example: ALL_LOC with "" asks for all locations, while ALL_LOC with "12345" asks by
            // zip code. KR ignores the zip code, and PH and NONE reach the default, which asks by
            // zip code.
            switch (SettingDataProvider.GetProviderDisPlayState())
            {

                case DisplayState.PROVIDER_DISPLAY_KR:
                    return ServerApiType.Lineups_Zipcode;
                case DisplayState.PROVIDER_DISPLAY_ALL_LOC:
                    if (strCityZipCode == "")
                    {
                        return ServerApiType.Lineups_AllLocations;
                    }
                    return ServerApiType.Lineups_Zipcode;
                case DisplayState.PROVIDER_DISPLAY_NO_LOC:
                    return ServerApiType.Lineups_Zipcode;
                case DisplayState.PROVIDER_DISPLAY_NO_INPUT:
                    return ServerApiType.Lineups_AllLocations;
                default:
                    return ServerApiType.Lineups_Zipcode;
            }
        }

        /// <summary>
        /// Numeric-only field no input
        /// </summary>
        /// <returns></returns>
        public static bool IsNumZipCode()
        {
            ConfigurationResponse configRspInfor = ApiRequest.Instance?.GetConfigurationResp();
            string strSimpleCode = configRspInfor?.sp_config?.sample_zipcode;
            Log.Err("strSimpleCode: " + strSimpleCode);
            // When the server gives no sample zip code, the result depends only on whether this is
            // the EWBS case.
            if (!string.IsNullOrEmpty(strSimpleCode))
            {
                // Needs at least two digits, with commas allowed only between digits. For example
                // "12345" and "1,234" match, while "7", "A1B 2C3" and ",12" do not.
                string regularEx = "^[0-9]+[,]*[0-9]+$";
                Regex regex = new Regex(regularEx);

                if (regex.IsMatch(strSimpleCode))
                {
                    return true;
                }
                return false;
            }
            return EwbsUtil.CheckIfEWBSCase();
        }
    }
}
