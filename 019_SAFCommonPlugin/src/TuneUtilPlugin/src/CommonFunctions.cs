/*
 * Static helpers for a tuning plugin. They read and cache vconf settings (country code, IP-control
 * flag, selected MVPD, MSO config JSON), classify the channel type, and split channel numbers into
 * major and minor parts. They also resolve service IDs through the Hybridcast and TVService APIs,
 * read or switch the live tuner source, and hand tuning off to a separate app in AOV mode. Each
 * cached value is loaded lazily on its first read, and that first load also registers
 * OnVconfCallBack for the key so later changes overwrite the cache. GetChannelType combines
 * GetDeviceType and GetTVSource, both read from MsoConfig, with GetIpControl; LaunchAOVMode feeds
 * that type, the parsed channel number and GetMvpdType into launch data.
 */
using System;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFAPI;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Source = Tizen.TV.Broadcast.TVService.Types.Source;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class CommonFunctions
    {
        /// <summary>
        /// Cached vconf values shared by all callers; an empty string (or null for the JSON) means
        /// not loaded yet, and OnVconfCallBack replaces them when the key changes.
        /// </summary>
        private static string countryCode = string.Empty;
        private static string ipControl = string.Empty;
        private static JObject jsonMsoConfig = null;
        private static string mvpdType = string.Empty;

        /// <summary>
        /// MsoConfig(vconf) Json object
        /// </summary>
        public static JObject MsoConfig
        {
            get
            {
                // Only a null cache triggers a read, so once parsed the object is reused until
                // OnVconfCallBack replaces or clears it.
                if (jsonMsoConfig == null)
                {
                    string strMsoConfig = Vconf.GetString(CommonDefines.VCONF_DB_MW_MSO_CONFIG);
                    PluginLogger.I("msoConfig: " + strMsoConfig);
                    if (string.IsNullOrEmpty(strMsoConfig) == false)
                    {
                        // JObject.Parse throws on malformed JSON, and nothing here catches it, so
                        // the exception reaches whoever read MsoConfig, such as GetDeviceType or
                        // GetTVSource.
                        jsonMsoConfig = JObject.Parse(strMsoConfig);
                    }
                    // Registration happens on the loading path, so later edits to the key reach
                    // OnVconfCallBack rather than needing a fresh read here.
                    Vconf.NotifyKeyChanged(CommonDefines.VCONF_DB_MW_MSO_CONFIG, OnVconfCallBack, IntPtr.Zero);
                }
                return jsonMsoConfig;
            }
        }

        public static string GetMvpdType()
        {
            // Loads and subscribes only while the cache equals string.Empty; afterwards the cached
            // value is returned and refreshed only by OnVconfCallBack.
            if (mvpdType == string.Empty)
            {
                mvpdType = Vconf.GetString(CommonDefines.VCONF_DB_SELECTED_MVPD);
                Vconf.NotifyKeyChanged(CommonDefines.VCONF_DB_SELECTED_MVPD, OnVconfCallBack, IntPtr.Zero);
            }
            PluginLogger.I("mvpdType: " + mvpdType);
            return mvpdType;
        }

        public static string GetChannelType()
        {
            PluginLogger.I();
            string strChannelType = "";
            string strIPControl = GetIpControl();
            string strDeviceType = GetDeviceType();

            // Order matters: the RF test runs first, so a configured TV source or device type P, Y
            // or N wins even when the IP-control flag says "IP". Comparisons are case-sensitive,
            // and ?. turns a null device type or flag into a failed test instead of an exception.
            if (strDeviceType?.Equals("P") == true || strDeviceType?.Equals("Y") == true || strDeviceType?.Equals("N") == true || GetTVSource() == (int)SAFTvSource.SAF_TV_SOURCE_TV)
            {
                PluginLogger.I("----- it is RF");
                strChannelType = "RF";
            }
            else if (strIPControl?.Equals("IP") == true)
            {
                PluginLogger.I("----- it is IP");
                strChannelType = "IP";
            }
            else if (strIPControl?.Equals("MBR") == true || strDeviceType?.Equals("X") == true)
            {
                PluginLogger.I("----- it is MBR");
                strChannelType = "MBR";
            }
            else
            {
                // Callers such as LaunchAOVMode treat "undefined" as a type with no tuning path.
                strChannelType = "undefined";
                PluginLogger.I("----- channel type undefined");
            }
            return strChannelType;
        }

        public static string GetIpControl()
        {
            PluginLogger.I();
            // IsNullOrEmpty means an empty vconf value is read again, and the key registered
            // again, on every call until a non-empty value arrives.
            if (string.IsNullOrEmpty(ipControl))
            {
                ipControl = Vconf.GetString(CommonDefines.VCONF_DB_MVPD_IS_IPCONTROL);
                Vconf.NotifyKeyChanged(CommonDefines.VCONF_DB_MVPD_IS_IPCONTROL, OnVconfCallBack, IntPtr.Zero);
            }
            PluginLogger.I("is IPControl:" + ipControl);
            return ipControl;
        }

        public static string GetDeviceType()
        {
            PluginLogger.I();
            string strDeviceType = string.Empty;
            JObject objConfig = MsoConfig;
            // Without a parsed config the result is the empty string; with a config but no
            // "config" or "strDeviceType" entry, ?. yields null instead, so callers must handle
            // both.
            if (objConfig == null)
            {
                return strDeviceType;
            }

            PluginLogger.I("objConfig: " + objConfig.ToString());
            strDeviceType = objConfig["config"]?["strDeviceType"]?.ToString();
            PluginLogger.I("deviceType: " + strDeviceType);
            return strDeviceType;
        }

        public static string GetCountrycode()
        {
            PluginLogger.I();
            if (string.IsNullOrEmpty(countryCode))
            {
                countryCode = Vconf.GetString(CommonDefines.VCONF_DB_COMSS_COUNTRYCODE);
                PluginLogger.I("countryCode: " + countryCode);
                Vconf.NotifyKeyChanged(CommonDefines.VCONF_DB_COMSS_COUNTRYCODE, OnVconfCallBack, IntPtr.Zero);
            }
            PluginLogger.I("countryCode: " + countryCode);
            return countryCode;
        }

        /// <summary>
        /// Native vconf change callback; node points to a VconfKeyNode whose key name is read as an
        /// ANSI string. Each branch rereads the key from vconf instead of taking the value from the
        /// node, and names that match no branch are ignored.
        /// </summary>
        public static void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyNodeName = Marshal.PtrToStringAnsi(keyNode.keyname);
            PluginLogger.I("keyNode name: " + keyNodeName);
            if (keyNodeName == CommonDefines.VCONF_DB_COMSS_COUNTRYCODE)
            {
                PluginLogger.I("VCONF_DB_COMSS_COUNTRYCODE");
                countryCode = Vconf.GetString(CommonDefines.VCONF_DB_COMSS_COUNTRYCODE);
                PluginLogger.I("countrycode changed = " + countryCode);
            }
            else if (keyNodeName == CommonDefines.VCONF_DB_MVPD_IS_IPCONTROL)
            {
                ipControl = Vconf.GetString(CommonDefines.VCONF_DB_MVPD_IS_IPCONTROL);
                PluginLogger.I("ipControl changed = " + ipControl);

            }
            else if (keyNodeName == CommonDefines.VCONF_DB_SELECTED_MVPD)
            {
                mvpdType = Vconf.GetString(CommonDefines.VCONF_DB_SELECTED_MVPD);
                PluginLogger.I("mvpdType changed = " + mvpdType);

            }
            else if (keyNodeName == CommonDefines.VCONF_DB_MW_MSO_CONFIG)
            {
                string strMso_Config = Vconf.GetString(CommonDefines.VCONF_DB_MW_MSO_CONFIG);
                PluginLogger.I("Mso_config changed = " + strMso_Config);
                // An empty value resets the cache to null, so the next MsoConfig read loads it
                // again from vconf.
                jsonMsoConfig = string.IsNullOrEmpty(strMso_Config) ? null : JObject.Parse(strMso_Config);

            }
        }

        public static bool IsCountryUsingListofChannels()
        {
            // Reads vconf directly on each call and does not use the cached countryCode; the match
            // is case-insensitive, so "us" also returns true.
            return Vconf.GetString(CommonDefines.VCONF_DB_COMSS_COUNTRYCODE).Equals("US", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Get the major and minor values from the channel number
        /// </summary>
        /// <param name="strChannelNum">channel number</param>
        /// <param name="major">out param for major channel</param>
        /// <param name="minor">out param for minor channel</param>
        public static void GetMajorMinorChannel(string strChannelNum, ref int major, ref int minor)
        {
            PluginLogger.I("strChannelNum: " + strChannelNum);
            // Null, empty, "0", "-" and "." leave major and minor exactly as the caller passed
            // them, so callers must pre-set defaults (LaunchAOVMode uses 0).
            if (strChannelNum != null && strChannelNum.Length > 0 && strChannelNum != "0" && strChannelNum != "-" && strChannelNum != ".")
            {
                char[] charSeparators = new char[] { '-', '.' };
                string[] result;
                // Either separator splits, so "7-2" and "7.2" both give parts "7" and "2"; only
                // the first two parts are used, so "1-2-3" gives major 1, minor 2.
                result = strChannelNum.Split(charSeparators);
                if (result != null && result.Length > 1)
                {
                    major = int.Parse(result[0], global::System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // No separator: the whole string is the major, e.g. "15" gives major 15 and
                    // minor stays unchanged.
                    major = int.Parse(strChannelNum, global::System.Globalization.CultureInfo.InvariantCulture);
                }

                if (result != null && result.Length > 1)
                {
                    // int.Parse throws FormatException for a non-numeric part, e.g. "7-" splits
                    // into "7" and "" and fails here; the exception is not caught in this method.
                    minor = int.Parse(result[1], global::System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                PluginLogger.I("major/minor is 0. Use sourceId !! ");
            }
            PluginLogger.I("major: " + major + ", minor: " + minor);
        }

        public static int GetTVSource()
        {
            // Stays SAF_TV_SOURCE_UNDEFINED when there is no config, or when the source entry is
            // missing or not an integer.
            int iSource = (int)SAFTvSource.SAF_TV_SOURCE_UNDEFINED;
            string strSource = "";
            JObject objConfig = MsoConfig;
            if (objConfig != null)
            {
                strSource = objConfig["config"]?["source"]?.ToString();
                PluginLogger.I("tv source:" + strSource);

                try
                {
                    // A missing entry gives a null string, which int.Parse rejects with
                    // ArgumentNullException; that is caught below like any format error, e.g. "3"
                    // gives 3 but "tv" leaves the default.
                    iSource = int.Parse(strSource, global::System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    PluginLogger.E("Exception message : " + e.Message);
                    PluginLogger.E("strSource is not INT Type!!");
                }
            }
            return iSource;
        }

        public static bool IsAOVMode()
        {
            bool isAOVMode = false;
            try
            {
                // Any exception from the read is treated as AOV mode being off.
                Vconf.GetBool("db/multi-assistant/aov_normal_off", out isAOVMode);
            }
            catch (Exception e)
            {
                isAOVMode = false;
                PluginLogger.E("----- exception error " + e);
            }
            PluginLogger.I("----- AOV MODE VAL: " + isAOVMode);
            if (isAOVMode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Print whole log
        /// </summary>
        /// <param name="str">log string</param>
        public static void PrintWholeLog(string str)
        {
            PluginLogger.I("*************************** start");
            try
            {
                if (str != "" && str != null)
                {
                    PluginLogger.I("str Length = " + str.Length);
                    // Strings are logged in chunks of 400 characters; a string of 400 or fewer
                    // goes in one line.
                    if (str.Length <= 400)
                    {
                        PluginLogger.I("[0] : " + str);
                    }
                    else
                    {
                        int count = 0;
                        int tempLength = 400;

                        // Example: length 1000 gives count 3, logged as [0] 0–399, [1] 400–799 and
                        // [2] 800–999. A length that is an exact multiple of 400, such as 800,
                        // gives one extra final chunk that is empty.
                        count = str.Length / 400 + 1;
                        PluginLogger.I("count = " + count.ToString());

                        for (int i = 0; i < count; i++)
                        {
                            tempLength = 400;
                            if (i == 0)
                            {
                                PluginLogger.I("[" + i + "] : " + str.Substring(0, tempLength));
                            }
                            else if (i == count - 1)
                            {
                                // The last chunk takes everything from i*400 to the end, so it may
                                // be shorter than 400.
                                PluginLogger.I("[" + i + "] : " + str.Substring(i * tempLength));
                            }
                            else if ((i != 0) && (i != count - 1))
                            {
                                PluginLogger.I("[" + i + "] : " + str.Substring(i * tempLength, 400));
                            }
                        }

                    }
                }
                else
                {
                    PluginLogger.I("string error");
                }
            }
            catch (Exception exception)
            {
                // Any exception while chunking is logged and the method still writes the end
                // marker.
                PluginLogger.E("Catch Exception : " + exception);
            }
            PluginLogger.I("*************************** end");
        }

        /// <summary>
        /// Launch AOV module
        /// </summary>
        /// <param name="channelType">RF or IP or MBR</param>
        /// <param name="channelNum">channel number</param>
        /// <param name="sourceId">source ID</param>
        public static void LaunchAOVMode(string channelType, string channelNum, string sourceId)
        {
            PluginLogger.E("AOV Mode - Tune by AOV module");
            // Tuning is delegated to another app by launch request; the extra data keys below
            // define what that app receives for each channel type.
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "com.quavilor.tv.aov-service";
            int major = 0, minor = 0;
            // major and minor stay 0 when channelNum is empty or one of the placeholders; a
            // non-numeric channelNum throws here, before the try below, so it reaches the caller.
            GetMajorMinorChannel(channelNum, ref major, ref minor);
            PluginLogger.I("major:" + major + ", minor:" + minor);
            switch (channelType)
            {
                // MBR sends the parsed major and minor plus the configured source from MsoConfig.
                case "MBR":
                    appControl.ExtraData?.Add("tune_cmd", "tune_stb");
                    appControl.ExtraData?.Add("major", major.ToString());
                    appControl.ExtraData?.Add("minor", minor.ToString());
                    appControl.ExtraData?.Add("source", GetTVSource().ToString());
                    break;
                // RF sends only a service ID computed from sourceId and channelNum.
                case "RF":
                    appControl.ExtraData?.Add("tune_cmd", "tune_live_tv");
                    appControl.ExtraData?.Add("service", Tune.GetTCServiceIDForRF(sourceId, channelNum).ToString());
                    break;
                // IP sends the raw channel number, the parsed major, and the cached MVPD type.
                case "IP":
                    appControl.ExtraData?.Add("tune_cmd", "tune_ip");
                    appControl.ExtraData?.Add("channel_number", channelNum);
                    appControl.ExtraData?.Add("major", major.ToString());
                    appControl.ExtraData?.Add("type", GetMvpdType());
                    break;
                // Any other type, including "undefined" from GetChannelType, returns without
                // sending a request.
                default:
                    PluginLogger.E("No matched tuning type, return");
                    return;
            }

            PluginLogger.I("AppContorl including tune info will send to aov-service...");
            try
            {
                // Only the send is guarded; a launch failure is logged and not reported to the
                // caller.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                PluginLogger.E("Exception error = " + e.Message);
            }
            PluginLogger.I("AppContorl including tune info will send to aov-service... end.");
        }

        public static bool GetTCServiceIdByProgramSourceID(string sourceId, out ulong serviceID)
        {
            serviceID = 0;
            ulong outputID = 0;
            // The first lookup only checks that the finder is available; the call below fetches
            // the finder again.
            IServiceFinder pServiceFinderAPI = HybridcastAPIFactory.GetServiceFinderAPI();
            if (pServiceFinderAPI == null)
            {
                PluginLogger.I("pServiceFinderAPI Null");
                return false;
            }

            // The lookup's own return value is not checked, so true below means only that the
            // finder was available, with serviceID set to whatever the lookup wrote.
            HybridcastAPIFactory.GetServiceFinderAPI().GetServiceIDByProgramSourceID(LiveContentActivity.LCA_LIVE_CONTENT_TV, sourceId, out outputID);
            PluginLogger.I("output: " + outputID);
            try
            {
                serviceID = outputID;
                PluginLogger.I("TCServiceId: " + serviceID);
            }
            catch (Exception exception)
            {
                PluginLogger.E("Catch Exception : " + exception);
                return false;
            }
            return true;
        }

        public static bool GetMajorAndMinor(string serviceID, out int major, out int minor)
        {
            // -1 marks a failed lookup; on success both are overwritten with the service's values.
            major = -1;
            minor = -1;

            using (IService cService = TVServiceAPI.Instance().CreateService())
            {
                int result;
                ServiceData sData = new ServiceData();
                CriteriaHelper cHelper = new CriteriaHelper();

                cHelper.Fetch(ServiceDataTag.MAJOR);
                cHelper.Fetch(ServiceDataTag.MINOR);
                cHelper.Fetch(ServiceDataTag.SERVICE_ID);
                // The query asks for at most one service whose SERVICE_ID equals the given string
                // and fetches its major and minor fields.
                cHelper.Where(Criteria.SERVICE_ID, serviceID);

                result = cService.FindService(cHelper, sData, true);
                // Any result not greater than ServiceError.NONE counts as failure; the using block
                // still disposes the service on this early return.
                if (result <= (int)ServiceError.NONE)
                {
                    PluginLogger.E("liverecommend", "t_ConverActionDataFromSourceId fail findservice");
                    return false;
                }

                major = sData.GetMajor();
                minor = sData.GetMinor();

                PluginLogger.I("major: " + major + ", minor: " + minor);
            }
            return true;
        }

        public static string GetChannelNumber(string serviceID)
        {
            // Returns the empty string when the lookup fails, otherwise the service's channel
            // number as text.
            string retValue = "";
            using (IService cService = TVServiceAPI.Instance().CreateService())
            {
                int result;
                ServiceData sData = new ServiceData();
                CriteriaHelper cHelper = new CriteriaHelper();

                cHelper.Fetch(ServiceDataTag.MAJOR);
                cHelper.Fetch(ServiceDataTag.MINOR);
                cHelper.Fetch(ServiceDataTag.CHANNEL_NUMBER);
                cHelper.Fetch(ServiceDataTag.SERVICE_ID);
                cHelper.Where(Criteria.SERVICE_ID, serviceID);
                result = cService.FindService(cHelper, sData, true);

                if (result <= (int)ServiceError.NONE)
                {
                    PluginLogger.E("liverecommend", "t_ConverActionDataFromSourceId fail findservice");
                    return "";
                }
                retValue = sData.GetChannelNumber().ToString();
                PluginLogger.I("channelNumber ==" + retValue);
            }
            return retValue;
        }

        public static string GetTCServiceIdFromProviderIDAndServiceID(string provider_id, string service_id)
        {
            PluginLogger.I("GetServiceIdFromOnTVProviderAndService inputData, provider_id = " + provider_id + ",  service_id = " + service_id);
            ITVPlus mpITVPlus = HybridcastAPIFactory.GetTVPlusAPI();
            if (mpITVPlus == null)
            {
                PluginLogger.E("Can't get TVPlus API.");
                return string.Empty;
            }

            // On success the ulong ID is returned as a decimal string; a missing API or a failed
            // lookup both give string.Empty, so callers test with IsNullOrEmpty.
            if (mpITVPlus.GetServiceIdFromOnTVProviderAndService(provider_id, service_id, out ulong tcServiceId) == true)
            {
                PluginLogger.I("GetServiceIdFromOnTVProviderAndService TCServiceID = " + tcServiceId);
                return tcServiceId.ToString();
            }
            return string.Empty;
        }

        public static int GetCurrentSource()
        {
            // Queries the LIVE_TUNER_1 profile; if no source control is created, the result is
            // Source.UNDEFINED cast to int.
            using (ISourceControl cSourceControl = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance().CreateSourceControl(Tizen.TV.Broadcast.TVService.Types.Profile.LIVE_TUNER_1, (ushort)0))
            {
                Source eSource = Source.UNDEFINED;
                int iRet = 0;

                if (cSourceControl != null)
                {
                    // iRet is only logged; the method returns whatever value eSource holds after
                    // the call.
                    iRet = cSourceControl.GetCurrentSourceInfo(ref eSource);
                }
                PluginLogger.I($"GetCurrentSourceInfo returned {eSource}, ret : {iRet}");
                return (int)eSource;
            }
        }

        public static int ChangeTVSource()
        {
            using (ISourceControl cSourceControl = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance().CreateSourceControl(Tizen.TV.Broadcast.TVService.Types.Profile.LIVE_TUNER_1, (ushort)0))
            {
                // The target source comes from MsoConfig through GetTVSource and is cast directly
                // to the Source enum.
                int tvSource = GetTVSource();
                int iRet = 0;

                if (cSourceControl != null)
                {
                    iRet = cSourceControl.SetSource((Source)tvSource, "");
                }

                PluginLogger.I($"ChangeTVSource : {tvSource}, ret : {iRet}");
                // Returns 0 when no source control was created, otherwise the SetSource result.
                return iRet;
            }
        }

        /// <summary>
        /// GetTCServiceIdForVC
        /// </summary>
        /// <param name="model">service model</param>
        public static bool GetTCServiceIdForVC(JObject model)
        {
            PluginLogger.I("in");
            // Both keys must be present in model; a missing key makes the indexer return null and
            // ToString throws.
            string strServiceId = model["service_id"].ToString();
            string strProviderId = model["provider_id"].ToString();

            JObject inputData = new JObject();
            inputData["onTvProviderId"] = strProviderId;
            // inputData is built only for the log line; the lookup below takes the two strings
            // directly.
            inputData["onTvServiceId"] = strServiceId;

            PluginLogger.I("GetServiceIdFromOnTVProviderAndService inputData: " + inputData.ToString());
            string tcServiceId = GetTCServiceIdFromProviderIDAndServiceID(strProviderId, strServiceId);
            PluginLogger.I("GetServiceIdFromOnTVProviderAndService output: " + tcServiceId);

            // Only success is reported; the resolved service ID is not returned to the caller.
            if (string.IsNullOrEmpty(tcServiceId) == true)
            {
                return false;
            }
            return true;
        }
    }

}
