/*
 * Builds lists of channel identifiers from three sources: the Hybridcast live API's tunable
 * channel list, a local HTTP service that answers with MVPD channels as JSON, and the TV service
 * navigation list, whose per-service JSON metadata gives TV Plus service and provider IDs.
 * GetChannelNumberList and GetSourceIdList both query the main live activity and store the query's
 * success in the static IsSliveActivated flag, so the flag reflects whichever of them ran last.
 * GetMVPDChannelNumberList blocks on GetMVPDChannelListTOServer and reads the "channels" array of
 * its reply. GetTVPlusChannelList returns nothing and instead appends to the static serviceIDList
 * and providerIDList, which callers read afterwards.
 */
using System.Collections.Generic;
using System;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Service.SAFCommonPluginLog;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Tizen.TV.Broadcast.Hybridcast.Exceptions;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class ChannelList
    {
        /// <summary>
        /// channelType picks the format. "RF" gives the major number or "major.minor", "MBR" gives
        /// the channel number, and any other value, including the default empty string, gives "-1".
        /// The list therefore always has one entry per tunable channel. Returns null only when the
        /// live API object is unavailable, and an empty list when the query fails or finds no
        /// channels.
        /// </summary>
        public static List<string> GetChannelNumberList(string channelType = "")
        {
            PluginLogger.I("");
            List<LiveChannelAttribute> channelAttrList = new List<LiveChannelAttribute>();
            ILive liveObj = HybridcastAPIFactory.GetLiveAPI();
            if (liveObj == null)
            {
                PluginLogger.E();
                return null;
            }
            bool bRet = false;
            bRet = liveObj.GetTunableChannelList(LiveContentActivity.LIVE_MAIN, out channelAttrList);
            // Records whether the query succeeded, even when it returned no channels, for other
            // code to check.
            IsSliveActivated = bRet;
            PluginLogger.I($"bRet = {bRet}, channelAttrList = {channelAttrList.Count} ");
            List<string> channelNumberList = new List<string>();
            if (bRet && channelAttrList.Count > 0)
            {
                for (int i = 0; i < channelAttrList.Count; i++)
                {
                    string channelNumber;
                    if (channelType == "RF")
                    {
                        string major = channelAttrList[i]?.Major.ToString();
                        string minor = channelAttrList[i]?.Minor.ToString();

                        // With Major 7 and Minor 2 the entry becomes "7.2". When the minor text is
                        // null or empty, only the major part is used.
                        if (string.IsNullOrEmpty(minor))
                        {
                            channelNumber = major;
                        }
                        else
                        {
                            channelNumber = major + "." + minor;
                        }
                    }
                    else if (channelType == "MBR")
                    {
                        channelNumber = channelAttrList[i]?.ChannelNumber.ToString();
                    }
                    else
                    {
                        channelNumber = "-1";
                    }
                    channelNumberList.Add(channelNumber);
                }
                PluginLogger.I($"ChannelNumber List Count ==== {channelNumberList.Count}");
                PluginLogger.I($"ChannelNumber List Value ==== {string.Join(", ", channelNumberList.ToArray())}");
            }
            return channelNumberList;
        }

        /// <summary>
        /// Runs the same live-API query as GetChannelNumberList and returns each channel's
        /// ProgramSourceID in list order. A null attribute entry adds a null item. It returns null
        /// when no live API object exists, and an empty list on failure or when there are no
        /// channels.
        /// </summary>
        public static List<string> GetSourceIdList()
        {
            PluginLogger.I("");
            bool bRet = false;
            List<LiveChannelAttribute> channelAttrList = new List<LiveChannelAttribute>();
            ILive liveObj = HybridcastAPIFactory.GetLiveAPI();
            if (liveObj == null)
            {
                PluginLogger.E();
                return null;
            }
            bRet = liveObj.GetTunableChannelList(LiveContentActivity.LIVE_MAIN, out channelAttrList);
            IsSliveActivated = bRet;
            PluginLogger.I(" bRet = " + bRet);
            PluginLogger.I(" channelAttrList = " + channelAttrList.Count);
            List<string> sourceIdList = new List<string>();
            if (bRet && channelAttrList.Count > 0)
            {
                for (int i = 0; i < channelAttrList.Count; i++)
                {
                    string sourceId;
                    sourceId = channelAttrList[i]?.ProgramSourceID;
                    sourceIdList.Add(sourceId);
                }
                PluginLogger.I("SourceId List Count ==== " + sourceIdList.Count);
                PluginLogger.I("SourceId List Value ==== " + string.Join(", ", sourceIdList.ToArray()));
            }
            return sourceIdList;
        }

        /// <summary>
        /// Blocks on the asynchronous HTTP call through Result. A null or empty reply leaves the
        /// list empty. The reply is expected to be an object with a "channels" array, and each
        /// element is cast to string, so {"channels":["501","502"]} yields "501" and "502".
        /// </summary>
        public static List<string> GetMVPDChannelNumberList()
        {
            PluginLogger.I("");
            JObject temp = new JObject();
            string channelListData = (GetMVPDChannelListTOServer()?.Result)?.ToString();
            if (!string.IsNullOrEmpty(channelListData))
            {
                // Wrapping the parsed reply under "channelList" lets the null check below tell "no
                // reply" apart from a parsed reply.
                temp.Add("channelList", JObject.Parse(channelListData));
            }
            List<string> mvpdChannelList = new List<string>();
            if (temp["channelList"] != null)
            {
                JArray tempChannelList = (JArray)temp["channelList"]["channels"];
                for (int i = 0; i < tempChannelList.Count; i++)
                {
                    mvpdChannelList.Add((string)tempChannelList[i]);
                }
            }
            PluginLogger.I("MVPD Channel Count ==== " + mvpdChannelList.Count);
            PluginLogger.I("MVPD Channel Value ==== " + string.Join(", ", mvpdChannelList.ToArray()));
            return mvpdChannelList;
        }

        /// <summary>
        /// Sends a GET with a 60-second timeout and returns the body text whatever the HTTP status
        /// code is. Any exception, including a timeout, is logged and turned into null.
        /// </summary>
        public static async Task<string> GetMVPDChannelListTOServer() 
        {
            string rtnData = null;
            string url = "http://localhost:4000/api/v1/info/getChannels";

            try
            {
                HttpClient httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromMilliseconds(60000);
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false);
                string responseString = await response.Content.ReadAsStringAsync();
                request?.Dispose();
                httpClient?.Dispose();
                PluginLogger.I("response: " + responseString);
                rtnData = responseString;
            }
            catch(Exception e)
            {
                PluginLogger.E(e.Message);
                return null;
            }
            return rtnData;
        }

        /// <summary>
        /// Reads the ONTV_JSON_META text of every service in the all-service navigation list for
        /// the DTV profile and parses each one as a JSON object. It appends service_id and
        /// provider_id whenever they are present. The two lists are filled independently, so a
        /// service that lacks one key makes their indexes drift apart. Nothing here clears the
        /// lists, so each call appends again.
        /// </summary>
        public static void GetTVPlusChannelList()
        {
            CriteriaHelper criteria = new CriteriaHelper();
            // Asks for the JSON metadata tag so that each returned ServiceData carries it for the
            // Get call below.
            criteria.Fetch((ulong)CommonDefines.Service_Data_Tag_e.ONTV_JSON_META);

            NavigationModeHelper.GetNavigationCriteria(NavigationMode.NAVIGATION_ALL_SERVICE_LIST, ref criteria);

            // The using block disposes the navigation object once the list has been read.
            using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.PROFILE_TV_DTV, 0))
            {
                var serviceList = new List<ServiceData>();

                serviceNavigation.GetServiceList(criteria, serviceList);

                foreach (var serviceData in serviceList)
                {
                    var result = serviceData.Get((ServiceDataTag)CommonDefines.Service_Data_Tag_e.ONTV_JSON_META).ToString();
                    CommonFunctions.PrintWholeLog(result);
                    JObject channelMeta = new JObject();
                    channelMeta["tvplusData"] = JObject.Parse(result.ToString());
                    if (channelMeta != null && channelMeta["tvplusData"] != null && channelMeta["tvplusData"]["service_id"] != null)
                    {
                        serviceIDList.Add(channelMeta["tvplusData"]["service_id"].ToString());
                    }
                    if (channelMeta != null && channelMeta["tvplusData"] != null && channelMeta["tvplusData"]["provider_id"] != null)
                    {
                        providerIDList.Add(channelMeta["tvplusData"]["provider_id"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Shared static state that only GetTVPlusChannelList fills.
        /// </summary>
        public static List<string> serviceIDList = new List<string> ();
        public static List<string> providerIDList = new List<string>();
        /// <summary>
        /// Set by both live-API list methods to the result of GetTunableChannelList.
        /// </summary>
        public static bool IsSliveActivated = false;
    }
}
