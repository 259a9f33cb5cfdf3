/*
 * Bridges this service to the Tizen TV backup-and-restore (Bnr) service, through one shared
 * instance. Init registers the app and, only if that succeeds, subscribes two static callbacks:
 * one for platform triggers and one for operation results. A restore trigger sets the auto-setup
 * flag and calls Restore; the RestoreComplete response then hands the returned JSON to
 * HandleRestoreData. HandleRestoreData applies the saved location to the current settings and then
 * reports success or failure back to Bnr. Backup serializes the current settings into JSON,
 * writing the marker "defaultValue" in place of empty strings, and ParseRestoreData turns those
 * markers back into empty strings.
 */
using System;
using CSServiceProvider.CommonUtil;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Service.Bnr;
using Tizen.TV.System;

namespace CSServiceProvider
{
    /// <summary>
    /// Singleton wrapper whose state (subscription handles, callback references, restored data,
    /// auto-setup flag) is shared by the instance methods and by the static callbacks, which reach
    /// it through Instance.
    /// </summary>
    public class BnrUtil
    {
        /// <summary>
        /// App id passed to every Bnr call that takes one: initialize, finalize, subscribe, report,
        /// backup and restore.
        /// </summary>
        private const string BnrAppId = "<BNR_APP_ID>";
        private const string BnrClientName = "OOBEProvider";

        /// <summary>
        /// Private, so Instance is the only object; the static callbacks depend on this.
        /// </summary>
        private BnrUtil()
        {
            Log.Start("", "CSServiceProvider/service/BnrUtil.cs", ".ctor");
        }

        public static BnrUtil Instance { get; } = new BnrUtil();

        /// <summary>
        /// Written by ParseRestoreData and read right after by HandleRestoreData; it stays null
        /// until a restore has been parsed.
        /// </summary>
        public BnrRestoreData bnrRestoreData;
        /// <summary>
        /// Stays -1 until the Bnr subscribe call fills it through ref; the unsubscribe calls pass
        /// whatever value it then holds.
        /// </summary>
        private int bnrTriggerHandler = -1;
        private int bnrResponseHandler = -1;
        /// <summary>
        /// Set to true only by a restore trigger; nothing in this class sets it back to false.
        /// </summary>
        public bool isAutoSetupMode = false;

        /// <summary>
        /// Hold the delegates handed to Bnr, so a reference to each callback lives for as long as
        /// its subscription does; the unsubscribe methods clear them.
        /// </summary>
        private Bnr.ResponseCallback cbResponseCallback = null;
        private Bnr.TriggerCallback cbTriggerCallback = null;
        

        public void Init()
        {
            Log.Start("", "CSServiceProvider/service/BnrUtil.cs", "Init");
            InitializeBnr();
        }

        public void InitializeBnr()
        {
            try
            {
                var ret = Bnr.Initialize(BnrAppId, BnrClientName);// Initialize BNR
                Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs","InitializeBnr");

                // Subscriptions are made only after a successful initialize, so a failed
                // initialize leaves both handles at -1 and no callbacks registered.
                if (ret == Bnr.ErrorCode.None)
                {
                    SubscribeTrigger();
                    SubscribeResponse();
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs","InitializeBnr");
            }
        }

        public bool GetAutoSetupFlag()
        {
            Log.Err($"isAutoSetupMode: {isAutoSetupMode}", "CSServiceProvider/service/BnrUtil.cs", "GetAutoSetupFlag");
            return isAutoSetupMode;
        }

        /// <summary>
        /// Unsubscribes both callbacks before Bnr.Finalize, so no callback is left registered
        /// against a finalized app id; failures are logged, not thrown.
        /// </summary>
        public void FinalizeBnr()
        {
            UnSubscribeTrigger();
            UnSubscribeResponse();
            Bnr.ErrorCode ret = Bnr.Finalize(BnrAppId);
            Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs", "FinalizeBnr");
        }

        public void SubscribeTrigger()
        {
            try
            {
                // Stores the delegate in the field first, so the reference passed to Bnr is the
                // same one the field keeps.
                cbTriggerCallback = SubscribeTriggerCB;
                var ret = Bnr.SubscribeTrigger(BnrAppId, cbTriggerCallback,
                    IntPtr.Zero, ref this.bnrTriggerHandler);
                Log.Err($"ret: {ret},bnrTriggerHandler: {bnrTriggerHandler}", "CSServiceProvider/service/BnrUtil.cs", "SubscribeTrigger");
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "SubscribeTrigger");
            }
        }
        public void UnSubscribeTrigger()
        {
            try
            {
                var ret = Bnr.UnsubscribeTrigger(this.bnrTriggerHandler);
                // Cleared even when the unsubscribe call returns an error code; only an exception
                // skips this line.
                cbTriggerCallback = null;
                Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs", "UnSubscribeTrigger");
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "UnSubscribeTrigger");
            }
        }

        public void SubscribeResponse()
        {
            try
            {
                cbResponseCallback = SubscribeResponseCB;
                var ret = Bnr.SubscribeResponse(BnrAppId, cbResponseCallback,
                    IntPtr.Zero, ref this.bnrResponseHandler);
                Log.Err($"ret: {ret},bnrResponseHandler: {bnrResponseHandler}", "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponse");
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponse");
            }
        }
        public void UnSubscribeResponse()
        {
            try
            {
                var ret = Bnr.UnsubscribeResponse(this.bnrResponseHandler);
                cbResponseCallback = null;
                Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs", "UnSubscribeResponse");
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "UnSubscribeResponse");
            }
        }

        public void ReportFailure()
        {
            try
            {
                var ret = Bnr.ReportFailure(BnrAppId);
                Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs" ,"ReportFailure");
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs" ,"ReportFailure");
            }
        }

        public void ReportSuccess()
        {
            try
            {
                var ret = Bnr.ReportSuccess(BnrAppId);
                Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs" ,"ReportSuccess");
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs" ,"ReportSuccess");
            }
        }

        public void Backup()
        {
            try
            {
                Log.Err("", "CSServiceProvider/service/BnrUtil.cs" ,"Backup");
                // AssembleBackUpResult returns an empty string if building the JSON threw, and
                // that empty string is still passed to Bnr.Backup.
                var ret = Bnr.Backup(BnrAppId, AssembleBackUpResult(), null);
                Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs" ,"Backup");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "Backup");
            }
        }

        public void Restore()
        {
            try
            {
                Log.Err("", "CSServiceProvider/service/BnrUtil.cs" , "Restore");
                // Only starts the restore; the data comes back later through SubscribeResponseCB
                // with RestoreComplete.
                var ret = Bnr.Restore(BnrAppId, null);
                Log.Err($"ret: {ret}", "CSServiceProvider/service/BnrUtil.cs" , "Restore");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs" , "Restore");
            }
        }

        /// <summary>
        /// Static because Bnr holds it as a delegate; it reaches the shared state through Instance.
        /// </summary>
        private static void SubscribeTriggerCB(Bnr.TriggerCode trigger)
        {
            try
            {
                Log.Err($"trigger: {trigger}", "CSServiceProvider/service/BnrUtil.cs", "SubscribeTriggerCB");
                switch (trigger)
                {
                    // No action is taken for a backup trigger beyond the log line above.
                    case Bnr.TriggerCode.Backup:
                    {
                        break;
                    }
                    case Bnr.TriggerCode.Restore:
                    {
                        // In the EWBS case the restore trigger is ignored, and the auto-setup flag
                        // is not set.
                        if(!EwbsUtil.CheckIfEWBSCase())
                        {
                            Instance.isAutoSetupMode = true;
                            Instance.Restore();
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "SubscribeTriggerCB");
            }
        }

        /// <summary>
        /// Runs for every Bnr result. Only RestoreComplete leads to further work; every other code
        /// is just logged, and respdata is read only in that case.
        /// </summary>
        private static void SubscribeResponseCB(Bnr.ResponseCode response, ref Bnr.ResponseData respdata, IntPtr userdata)
        {
            try
            {
                Log.Err($"response: {response}", "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponseCB");
                switch (response)
                {
                    case Bnr.ResponseCode.BackupComplete:
                    {
                        Log.Err("Backup is completed", "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponseCB");
                        break;
                    }
                    case Bnr.ResponseCode.RestoreComplete:
                    {
                        // When neither the support setting is on nor the EWBS case applies, the
                        // restored data is not applied and success is reported at once. If either
                        // check holds, the data goes through HandleRestoreData, which reports
                        // success or failure itself.
                        if(!VconfUtil.CheckSupportSetting() && !EwbsUtil.CheckIfEWBSCase())
                        {
                            Log.Err("Don't support Service Provider,need to report Success.", "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponseCB");
                            Instance.ReportSuccess();
                        }
                        else
                        {
                            Instance.HandleRestoreData(respdata.jsonrsp);
                        }
                        break;
                    }
                    case Bnr.ResponseCode.RestoreError:
                    {
                        Log.Err("Error happened", "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponseCB");
                        break;
                    }
                    case Bnr.ResponseCode.ServerNotReady:
                    {
                        Log.Err("Server is not responding. Try again later.", "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponseCB");
                        break;
                    }
                    default:
                    {
                        Log.Err($"INVALID value {response}", "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponseCB");
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "SubscribeResponseCB");
            }
        }

        /// <summary>
        /// Applies restored data only when the saved country code equals the current one; otherwise
        /// it clears the location fields. Any exception reports failure and returns early, so Bnr
        /// gets exactly one report per call.
        /// </summary>
        public void HandleRestoreData(string strRestoreData)
        {
            try
            {
                Log.Err("strRestoreData = "+strRestoreData, "CSServiceProvider/service/BnrUtil.cs", "HandleRestoreData");
                // ParseRestoreData catches its own errors, so a bad payload leaves bnrRestoreData
                // null or holding an older value. Being null makes the country-code check below
                // throw, which ends in ReportFailure.
                Instance.ParseRestoreData(strRestoreData);//parse out restore data and set to global variable
                SettingViewInfo curSetting = CommonData.curSettingViewInfo;
                string curCountryCode = VconfUtil.GetCountryCode();

                // Example: a backup made with country code "US" and restored on a set that now
                // returns "US" takes this branch; any other value clears the location instead.
                if (curCountryCode == bnrRestoreData.strCountryCode)//1. Check whether the country code is equal
                {
                    Log.Err("need to show the page with previous configs.", "CSServiceProvider/service/BnrUtil.cs", "HandleRestoreData");

                    curSetting.bAllLocSelected = bnrRestoreData.bAllLocSelected;
                    curSetting.strCityZipCode = bnrRestoreData.zipcode.zipcode;
                    curSetting.strCityName = bnrRestoreData.zipcode.cityname;
                    // Set to false in this branch, so the restored zip code is treated as kept
                    // rather than cleared.
                    curSetting.bClrZipCode = false;

                    // Country and provider are written as empty strings; only city name and the
                    // all-location flag are kept in this setup_provider value.
                    var expando = new JObject();
                    expando["strCityName"] = bnrRestoreData.zipcode.cityname;
                    expando["bAllLocSelected"] = curSetting.bAllLocSelected;
                    expando["strCountry"] = "";
                    expando["strProvider"] = "";
                    VconfUtil.SetString("db/menu/smarthub/setup_provider", expando.ToString());

                    VconfUtil.SetString("db/provider_setup/entered_zipcode", curSetting.strCityZipCode);
                    // Writes the updated settings to the cache after the vconf keys have been set.
                    CommonData.SetCacheMsoConfig(curSetting);
                }
                else//set Zipcode,city name to ""
                {
                    // Clears the location before caching, so a restore from a different country
                    // leaves no old zip code or city.
                    curSetting.strCityZipCode = "";
                    curSetting.strCityName = "";
                    curSetting.bAllLocSelected = false;
                    CommonData.SetCacheMsoConfig(curSetting);
                }          
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "HandleRestoreData");
                ReportFailure();
                return;
            }
            // Reached only when nothing above threw, including when the country codes differ.
            ReportSuccess();
        }

        /// <summary>
        /// Reverses the encoding of AssembleBackUpResult: the "defaultValue" marker becomes an
        /// empty string, and the all-location marker becomes an empty zip code plus a true flag.
        /// </summary>
        private void ParseRestoreData(string strRestoreData)
        {
            Log.Start("", "CSServiceProvider/service/BnrUtil.cs", "ParseRestoreData");
            try
            {
                bnrRestoreData = StringUtil.Deserialize<BnrRestoreData>(strRestoreData);
                
                // Example: a backup made with all locations selected holds zipcode
                // "all_location_case"; after this step zipcode is "" and bAllLocSelected is true.
                if(bnrRestoreData.zipcode.zipcode == "all_location_case")
                {
                    bnrRestoreData.zipcode.zipcode = "";
                    bnrRestoreData.bAllLocSelected = true;
                }
                else
                {
                    // A real zip code such as "10001" is kept as is, and the flag is set to false.
                    bnrRestoreData.zipcode.zipcode = bnrRestoreData.zipcode.zipcode == "defaultValue" ? string.Empty : bnrRestoreData.zipcode.zipcode;
                    bnrRestoreData.bAllLocSelected = false;
                }

                // Every string field is normalized the same way, so later code sees empty strings
                // rather than the marker.
                bnrRestoreData.zipcode.cityname = bnrRestoreData.zipcode.cityname == "defaultValue" ? string.Empty : bnrRestoreData.zipcode.cityname;
                bnrRestoreData.strHeadend = bnrRestoreData.strHeadend == "defaultValue" ? string.Empty : bnrRestoreData.strHeadend;
                bnrRestoreData.strDeviceType = bnrRestoreData.strDeviceType == "defaultValue" ? string.Empty : bnrRestoreData.strDeviceType;
                bnrRestoreData.strMbrName = bnrRestoreData.strMbrName == "defaultValue" ? string.Empty : bnrRestoreData.strMbrName;
                bnrRestoreData.strLineUpID = bnrRestoreData.strLineUpID == "defaultValue" ? string.Empty : bnrRestoreData.strLineUpID;
                bnrRestoreData.strGuideAct = bnrRestoreData.strGuideAct == "defaultValue" ? string.Empty : bnrRestoreData.strGuideAct;
                bnrRestoreData.strProviderName = bnrRestoreData.strProviderName == "defaultValue" ? string.Empty : bnrRestoreData.strProviderName;
                bnrRestoreData.mso.id = bnrRestoreData.mso.id == "defaultValue" ? string.Empty : bnrRestoreData.mso.id;
                bnrRestoreData.mso.name = bnrRestoreData.mso.name == "defaultValue" ? string.Empty : bnrRestoreData.mso.name;
                bnrRestoreData.mso.type = bnrRestoreData.mso.type == "defaultValue" ? string.Empty : bnrRestoreData.mso.type;
                bnrRestoreData.strCountryCode = bnrRestoreData.strCountryCode == "defaultValue" ? string.Empty : bnrRestoreData.strCountryCode;
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "ParseRestoreData");
            }
        }

        /// <summary>
        /// Builds the backup JSON from the current settings. Empty strings become "defaultValue" so
        /// every key holds a non-empty value, and the source fields are written as integers.
        /// Returns an empty string if anything throws.
        /// </summary>
        private string AssembleBackUpResult()
        {
            string backupResult = string.Empty;
            try
            {
                SettingViewInfo setting = CommonData.curSettingViewInfo;
                // Takes the guide setting from the primary settings rather than the current ones
                // before serializing.
                setting.strGuideAct = CommonData.primarySettingViewInfo.strGuideAct;
                // With no zip code set, location info is loaded into setting through ref before
                // the JSON is built.
                if(string.IsNullOrEmpty(setting.strCityZipCode))
                    CommonUtil.CCommonUtil.GetLocationInfor(ref setting);
                //assemble backup result
                var expando = new JObject();
                expando["zipcode"] = new JObject();

                // The all-location flag takes priority: the zip code is then written as the
                // marker, whatever zip code is set.
                if(setting.bAllLocSelected)
                {
                    expando["zipcode"]["zipcode"] = "all_location_case";
                }
                else
                {
                    expando["zipcode"]["zipcode"] = String.IsNullOrEmpty(setting.strCityZipCode) ? "defaultValue" : setting.strCityZipCode;
                }
                expando["zipcode"]["cityname"] = String.IsNullOrEmpty(setting.strCityName) ? "defaultValue" : setting.strCityName;
                expando["headend"] = String.IsNullOrEmpty(setting.strHeadEnd) ? "defaultValue" : setting.strHeadEnd;
                expando["devicetype"] = String.IsNullOrEmpty(setting.strDeviceType) ? "defaultValue" : setting.strDeviceType;
                expando["mbrname"] = String.IsNullOrEmpty(setting.strMbrName) ? "defaultValue" : setting.strMbrName;
                expando["lineupid"] = String.IsNullOrEmpty(setting.strLineUpID) ? "defaultValue" : setting.strLineUpID;
                expando["providername"] = String.IsNullOrEmpty(setting.strProviderName) ? "defaultValue" : setting.strProviderName;
                expando["guideact"] = String.IsNullOrEmpty(setting.strGuideAct) ? "defaultValue" : setting.strGuideAct;
                expando["source"] = new JObject();
                // Enum values are cast to int, so the backup stores their numeric values, not
                // their names.
                expando["source"]["etvsource"] = (int)setting.eTvSource;
                expando["source"]["etvsourcetype"] = (int)setting.eTvSourceType;
                expando["source"]["antennamode"] = (int)setting.antennaMode;
                expando["source"]["servicemode"] = (int)setting.serviceMode;
                expando["mso"] = new JObject();
                expando["mso"]["id"] = String.IsNullOrEmpty(setting.strMsoId) ? "defaultValue" : setting.strMsoId;
                expando["mso"]["name"] = String.IsNullOrEmpty(setting.strMsoName) ? "defaultValue" : setting.strMsoName;
                expando["mso"]["type"] = String.IsNullOrEmpty(setting.strMsoType) ? "defaultValue" : setting.strMsoType;
                string country_code = VconfUtil.GetCountryCode();
                expando["countrycode"] = String.IsNullOrEmpty(country_code) ? "defaultValue" : country_code;
                // The JSON is serialized and parsed again only to format it for the log; the
                // returned value below comes straight from expando.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(expando))?.ToString(), "CSServiceProvider/service/BnrUtil.cs", "AssembleBackUpResult");
                
                backupResult = expando.ToString();
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString(), "CSServiceProvider/service/BnrUtil.cs", "AssembleBackUpResult");
                // do nothing
            }

            // Empty when an exception was caught above; otherwise the formatted JSON object.
            return backupResult;
        }
    }
}
