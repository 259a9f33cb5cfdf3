/*
 * Tunes the TV to a channel by one of several routes and then brings the TV viewer app to the
 * front. IP channels go through a source-type lookup that either builds a tune request for a local
 * HTTP service or, for RVU, only launches the viewer. MBR channels are passed to Mbr as
 * major/minor numbers together with the current TV source. RF channels are resolved to a service
 * ID, either from Hybridcast live channel lists or from a program source ID, and that ID is set on
 * a DTV source control. TV Plus channels are handed over as a JSON deep link instead, and every
 * other tune path ends in LaunchTVViewer.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Source = Tizen.TV.Broadcast.TVService.Types.Source;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System.Mbr;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class Tune
    {
        /// <summary>
        /// Async void, so control returns to the caller at the first await that is still pending.
        /// The viewer launch runs only after the HTTP request completes or fails. Major and minor
        /// are both parsed from channelNum, but only major goes into the URL.
        /// </summary>
        public static async void TuneIPChannel(string channelNum)
        {
            PluginLogger.I("channelNum = " + channelNum);
            string type = CommonFunctions.GetMvpdType();
            int major = 0;
            int minor = 0;

            CommonFunctions.GetMajorMinorChannel(channelNum, ref major, ref minor);
            PluginLogger.I("major:" + major + ", minor:" + minor);

            // A null URL comes from an unknown source type or from RVU. In either case the HTTP
            // step is skipped and the viewer is still launched; for RVU, GetMVPDType has already
            // launched it once.
            String url = MakeMVPDUrl(type, major);
            if (url != null)
            {
                await TuneMVPDChannel(url);
            }
            PluginLogger.I("");
            LaunchTVViewer();
            PluginLogger.I("End");
        }

        /// <summary>
        /// Maps the source type to an MVPD name and builds a GET URL on the local service. For
        /// example, type livetv_dish with major 7 gives a URL ending in /dish/tune/7. The TV source
        /// is read here only for logging.
        /// </summary>
        private static String MakeMVPDUrl(String strSourceType, Int32 major)
        {
            String strMVPDType = GetMVPDType(strSourceType);
            if (strMVPDType == null)
            {
                PluginLogger.E("strMVPDType is NULL. Check vconf value!!");
                return null;
            }

            int nTVSource = CommonFunctions.GetTVSource();
            PluginLogger.I("nTVSource : " + nTVSource + "==> 13 ~ 16 (HDMI 1~4)");
            String Url = "http://localhost:4000/api/v1/" + strMVPDType + "/tune/" + major;
            PluginLogger.I("MVPD Full URL : " + Url);
            return Url;
        }

        private static async global::System.Threading.Tasks.Task TuneMVPDChannel(String url)
        {
            ISourceControl pSourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Dtv, 0);

            // To distinguish from AirSource situation, get TvSource and set source.
            int nTVSource = CommonFunctions.GetTVSource();
            PluginLogger.I("nTVSource : " + nTVSource + "==> 13 ~ 16 (HDMI 1~4)");

            pSourceControl?.SetSource((Source)nTVSource);
            try
            {
                // The 60-second timeout bounds the await. A timeout or network error throws into
                // the catch below and is only logged, so TuneIPChannel goes on to launch the
                // viewer regardless. The response is not inspected.
                var httpClient = new HttpClient()
                {
                    Timeout = TimeSpan.FromMilliseconds(60000)
                };
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                await httpClient.SendAsync(request);
                request?.Dispose();
                httpClient?.Dispose();
                pSourceControl?.Dispose();
            }
            catch (Exception ex)
            {
                PluginLogger.E(ex.Message);
            }
        }

        /// <summary>
        /// Returns the MVPD path segment for the three known source types and null for any other.
        /// RVU is handled as a side effect: it launches the viewer right here and returns null, so
        /// no URL is built.
        /// </summary>
        private static String GetMVPDType(String strSourceType)
        {
            String strMVPDType = null;

            if (strSourceType == "livetv_rvu")
            {
                PluginLogger.I("rvu source");
                TuneRVUChannel();
                return null;
            }
            if (strSourceType == "livetv_directv")
            {
                PluginLogger.I("directv");
                strMVPDType = "directv";
            }
            else if (strSourceType == "livetv_dish")
            {
                PluginLogger.I("dish");
                strMVPDType = "dish";
            }
            else if (strSourceType == "livetv_twc")
            {
                PluginLogger.I("twc");
                strMVPDType = "twc";
            }

            return strMVPDType;
        }

        /// <summary>
        /// Launches the viewer without sending any tune request for the RVU channel.
        /// </summary>
        private static void TuneRVUChannel()
        {
            JObject jsonObj = new JObject();
            PluginLogger.I("");
            LaunchTVViewer();
            PluginLogger.I("End");
        }

        /// <summary>
        /// Unlike the IP path, this runs synchronously: Mbr receives major, minor and the current
        /// TV source number, and then the viewer is launched.
        /// </summary>
        public static void TuneMBRChannel(string channelNum)
        {
            int major = 0;
            int minor = 0;

            CommonFunctions.GetMajorMinorChannel(channelNum, ref major, ref minor);
            PluginLogger.I("MBR source, Tune to major:(" + major + ") - minor:(" + minor + ")");

            // To distinguish from AirSource situation, get TvSource and set source.
            int nTVSource = CommonFunctions.GetTVSource();
            PluginLogger.I("nTVSource : " + nTVSource + "==> 13 ~ 16 (HDMI 1~4)");

            Mbr.SendChannelNumberWithSourceType(major, minor, nTVSource);

            PluginLogger.I("");
            LaunchTVViewer();
            PluginLogger.I("End");
        }

        public static void TuneRFAntennaChannel(string channelNum, string sourceId)
        {
            PluginLogger.I("RF, channelNum:" + channelNum + ", sourceId:" + sourceId);
            ulong TCServiceId = 0;

            // A zero service ID, which is what a failed lookup returns, is still passed to
            // SetSource below.
            TCServiceId = GetTCServiceIDForRF(sourceId, channelNum);

            // The using block disposes the source control after the viewer launch. If creation
            // returned null, SetSource is skipped and retval stays 0 in the log.
            using (ISourceControl pSourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Dtv, 0))
            {
                int retval = 0;
                if (pSourceControl != null)
                {
                    retval = pSourceControl.SetSource((Source)CommonFunctions.GetTVSource(), TCServiceId);
                }
                PluginLogger.I(" RF Tune!!!    ret : " + retval + " Source : " + CommonFunctions.GetTVSource() + " / TCServiceId : " + TCServiceId);

                LaunchTVViewer();
            }

            PluginLogger.I("End");
        }

        /// <summary>
        /// Sends the launch request for the viewer app up to three times, stopping at the first
        /// attempt that does not throw. After the third failure the loop breaks on the fourth pass.
        /// Returns true on every path.
        /// </summary>
        private static bool LaunchTVViewer()
        {
            PluginLogger.I("");
            AppControl app_control = new AppControl();
            app_control.ApplicationId = "org.tizen.tv-viewer";
            bool isSuccessLaunchRequest = false;
            int retryCount = 0;
            do
            {
                retryCount++;
                if (retryCount > 3)
                {
                    PluginLogger.E("");
                    break;
                }
                try
                {
                    PluginLogger.I("");
                    AppControl.SendLaunchRequest(app_control);
                    isSuccessLaunchRequest = true;
                    PluginLogger.I("isSuccessLaunchRequest is true");
                }
                catch (Exception e)
                {
                    PluginLogger.E(e.Message);
                }
            } while (isSuccessLaunchRequest == false);

            return true;
        }

        /// <summary>
        /// Picks the lookup by country. Where a channel list is used, the service ID comes from the
        /// major/minor channel number. Elsewhere it comes from the program source ID, and an empty
        /// source ID gives 0.
        /// </summary>
        public static ulong GetTCServiceIDForRF(string sourceId = "", string channelNumber = "")
        {
            ulong serviceId = 0;

            if (CommonFunctions.IsCountryUsingListofChannels())
            {
                serviceId = GetUSChannelServiceID(channelNumber);
            }
            else
            {
                if (string.IsNullOrEmpty(sourceId))
                {
                    PluginLogger.E("channel source_id error");
                    return 0;
                }

                CommonFunctions.GetTCServiceIdByProgramSourceID(sourceId, out serviceId);
            }
            return serviceId;
        }

        /// <summary>
        /// Searches the featured channels first, then the tunable list, for an entry with matching
        /// major and minor. Every match overwrites tServiceId, so a match in the tunable list wins
        /// over one in the featured list. A result of 0 means no match, an empty number or no Live
        /// API.
        /// </summary>
        private static ulong GetUSChannelServiceID(string channelNumber)
        {
            ulong tServiceId = 0;

            if (string.IsNullOrEmpty(channelNumber))
            {
                PluginLogger.E("channelNumber error");
                return 0;
            }

            int major = 0;
            int minor = 0;
            CommonFunctions.GetMajorMinorChannel(channelNumber, ref major, ref minor);

            ILive live = HybridcastAPIFactory.GetLiveAPI();
            if (live == null)
            {
                PluginLogger.E("Error!!! Failed to get Live API.");
                return 0;
            }

            for (int i = 0; i < 2; i++)
            {
                List<LiveChannelAttribute> liveChannels = null;

                if (i == 0)
                    live.GetFeaturedChannels(LiveContentActivity.Set, out liveChannels);
                else
                    live.GetTunableChannelList(LiveContentActivity.Set, out liveChannels);

                if (liveChannels != null)
                {
                    foreach (LiveChannelAttribute liveChannel in liveChannels)
                    {
                        if (liveChannel.Major != major || liveChannel.Minor != minor) continue;
                        // A failing lookup for one channel is logged, and the scan continues with
                        // the next channel.
                        try
                        {
                            IServiceFinder serviceFinder = HybridcastAPIFactory.GetServiceFinderAPI();
                            if (serviceFinder != null)
                            {
                                serviceFinder.GetServiceIDByLiveChannel(LiveContentActivity.Set, liveChannel, out ulong serviceId);
                                tServiceId = serviceId;
                            }
                        }
                        catch (Exception ex)
                        {
                            PluginLogger.E(ex.Message);
                        }
                    }
                }
            }

            return tServiceId;
        }

        /// <summary>
        /// If tcServiceId is given, it is used as is. Otherwise it is derived from provider and
        /// service ID, and the pair must also pass GetTCServiceIdForVC, or the method returns false
        /// before any deep link is sent.
        /// </summary>
        public static bool TuneTVPlusChannel(string tcServiceId, string providerId, string serviceId, string linkType, string programId, string title)
        {
            string tchServiceId;
            if (!string.IsNullOrEmpty(tcServiceId))
            {
                tchServiceId = tcServiceId;
            }
            else
            {
                tchServiceId = CommonFunctions.GetTCServiceIdFromProviderIDAndServiceID(providerId, serviceId);
                if (!CommonFunctions.GetTCServiceIdForVC(new JObject { { "provider_id", providerId }, { "service_id", serviceId } }))
                {
                    PluginLogger.E("Invalid Service Id!!. Failed to TVPlus Tune.");
                    return false;
                }
            }

            // All fields go into one JSON string for SetDeepLink, and cert_flag is always Yes. The
            // result is false when the TV Plus API is unavailable.
            JObject objDeeplink = new JObject {
                {"TCServiceId", tchServiceId},
                {"cert_flag", "Yes"},
                {"link_type", linkType},
                {"provider_id", providerId},
                {"service_id", serviceId},
                {"program_id", programId},
                {"title", title}
            };

            ITVPlus tvPlus = HybridcastAPIFactory.GetTVPlusAPI();
            bool deepLinkResult = false;
            if (tvPlus != null)
            {
                deepLinkResult = tvPlus.SetDeepLink(objDeeplink.ToString());
                PluginLogger.I("deepLinkResult = " + deepLinkResult);
            }
            return deepLinkResult;
        }
    }
}
