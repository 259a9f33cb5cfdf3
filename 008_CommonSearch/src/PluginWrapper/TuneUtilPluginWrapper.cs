/*
 * Keeps one shared instance that loads a tuning utility plugin from a fixed DLL path and type
 * name, then forwards channel lookups and tune commands to it. Each request goes through the
 * plugin's `CallAPI`, named by a string, and gets back an untyped object that the method converts
 * to a list, number, string, dictionary or bool. Every public method first checks whether the
 * plugin loaded, then catches any exception. On any failure it returns a fallback value (null, 0,
 * "", false or -1) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    class TuneWrapper
    {
        /// <summary>
        /// Built eagerly when the type is first used, so the plugin load is tried once at that
        /// point; `Init` is private and called only from the constructor, so a failed load is not
        /// retried later.
        /// </summary>
        private static TuneWrapper instance = new TuneWrapper();
        /// <summary>
        /// Guards `Init` against loading twice; it is true only after the plugin object was
        /// created.
        /// </summary>
        private bool bInit = false;
        private IUtilityPlugInBase plugin = null;
        public bool IsUsedCacheMap = false;

        private TuneWrapper()
        {
            SearchLogger.Log();
            Init();
        }

        public static TuneWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        private void Init()
        {
            try
            {
                SearchLogger.E();
                if (!bInit)
                {
                    SearchLogger.Log();
                    // If this returns null or throws, `plugin` stays null, and every query below
                    // logs "plugin is null" and returns its fallback value.
                    plugin = FunctionProvider.UnsafeCreateUtiliyPlugin("/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFTuneUtilPlugin.dll", "Tizen.TV.Service.TuneUtilPlugin.TuneUtilPlugin");
                    if (plugin == null)
                    {
                        SearchLogger.Log("Create TunePlugin failed.");
                        bInit = false;
                        return;
                    }
                    else
                    {
                        SearchLogger.Log("Create TunePlugin success.");
                        bInit = true;
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
                return;
            }
        }

        public List<string> GetChannelNumberList()
        {
            if (plugin != null)
            {
                try
                {
                    List<string> channelNumList = new List<string>();
                    // The `as` cast gives null, rather than an exception, when the plugin returns
                    // something that is not a `List<string>`. An empty list is returned unchanged,
                    // so callers must handle null and empty separately.
                    channelNumList = plugin.CallAPI("GetChannelNumberList", null) as List<string>;
                    if (channelNumList != null && channelNumList.Count > 0)
                    {
                        SearchLogger.Log(" GetChannelNumberList get channel is success used slive api channelcount: " + channelNumList.Count);
                    }
                    return channelNumList;
                }
                catch (Exception e)
                {
                    SearchLogger.E(e.Message);
                    return null;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return null;
            }
        }


        public List<string> GetSourceIdList()
        {
            if (plugin != null)
            {
                try
                {
                    List<string> channelNumList = new List<string>();
                    // Same contract as `GetChannelNumberList`: a result of the wrong type gives
                    // null, and an empty list passes through.
                    channelNumList = plugin.CallAPI("GetSourceIdList", null) as List<string>;
                    if (channelNumList != null && channelNumList.Count > 0)
                    {
                        SearchLogger.Log(" GetSourceIDList get channel is success used slive api channelcount: " + channelNumList.Count);
                    }
                    return channelNumList;
                }
                catch (Exception e)
                {
                    SearchLogger.E(e.Message);
                    return null;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return null;
            }
        }

        public UInt64 GetServiceIDBYProgramID(string programSourceID)
        {
            if (plugin != null)
            {
                try
                {

                    object serviceId = plugin.CallAPI("GetServiceIDBYProgramSourceID", new object[] { programSourceID });
                    SearchLogger.Log("result: " + serviceId?.ToString());
                    
                    // A null result makes `Parse` throw, and so does negative or non-numeric text;
                    // the catch then returns 0. For example "1024" gives 1024, while "-1"
                    // overflows and gives 0, so 0 doubles as the failure value.
                    UInt64 result = UInt64.Parse(serviceId?.ToString(), CultureInfo.InvariantCulture);
                    return result;
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return 0;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return 0;
            }
        }

        public void GetMajroAndMinor(string serviceID, out int major, out int minor)
        {
            // Preset so a null plugin, an exception or a null dictionary leaves both outputs at
            // -1.
            major = -1;
            minor = -1;
            if (plugin != null)
            {
                try
                {

                    Dictionary<string, int> majorMinor = plugin.CallAPI("GetMajorAndMinorBYServiceID", new object[] { serviceID }) as Dictionary<string, int>;

                    // `TryGetValue` writes `default(int)` to its out argument when the key is
                    // missing, so a dictionary without this key sets the value to 0, not -1.
                    majorMinor?.TryGetValue(CommonDefine.Key.MajorKey, out major);
                    majorMinor?.TryGetValue(CommonDefine.Key.MinorKey, out minor);
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return;
            }

        }


        public string GetChannelNumber(string serviceID)
        {
            if (plugin != null)
            {
                try
                {
                    object majorMinor = plugin.CallAPI("GetChannelNumber", new object[] { serviceID });
                    // A null plugin result returns null, while an exception or a missing plugin
                    // returns "", so callers may see either empty marker.
                    return (majorMinor?.ToString());
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return "";
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return "";
            }
        }

        public UInt64 GetServiceIDForTVPLUS(string serviceID, string providerId)
        {
            if (plugin != null)
            {
                try
                {

                    object serviceId =  plugin.CallAPI("GetTVPLUSServiceID", new object[] { serviceID, providerId });
                    SearchLogger.Log("result: " + serviceId?.ToString());

                    // Parsed the same way as in `GetServiceIDBYProgramID`: a null result, negative
                    // text or non-numeric text throws and yields 0.
                    UInt64 result = UInt64.Parse(serviceId?.ToString(), CultureInfo.InvariantCulture);
                    return result;
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.Message);
                    return 0;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return 0;
            }
        }

        public bool SetTVPlusTune(string tcServiceID, string providerID, string serviceID, string linkType, string programID, string title)
        {
            if (plugin != null)
            {
                try
                {
                    bool ret;
                    // The plugin result is turned into text and parsed: "True" or "true" gives
                    // true, while null or any other text leaves `ret` false. The success flag of
                    // `TryParse` is discarded because `ret` already encodes the failure.
                    _ = bool.TryParse(plugin.CallAPI("SetTVPlusChannel", new object[] { tcServiceID, providerID, serviceID, linkType, programID, title })?.ToString(), out ret);
                    SearchLogger.Log("SetTVPlusTune  ret = " + ret.ToString());

 
                    return ret;
                }
                catch (Exception e)
                {

                    SearchLogger.Log(e.Message);
                    return false;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return false;
            }
        }

        public void SetTuneWithAOVChecking(string channelNumber, string sourceId)
        {
            if (plugin != null)
            {
                try
                {

                    // The plugin's return value is ignored, so callers get no signal of whether
                    // the tune happened; exceptions are only logged.
                    plugin.CallAPI("SetTuneWithAOVChecking", new object[] { channelNumber, sourceId });
                    
                }
                catch (Exception e)
                {

                    SearchLogger.Log(e.Message);
                    return;
                }
            }
            else
            {
                SearchLogger.Log("plugin is null");
                return ;
            }
        }
    }
}
