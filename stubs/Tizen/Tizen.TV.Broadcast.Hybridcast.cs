// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast`: the Live, service-finder and TV Plus APIs,
// over the TV service's channel list (`memory/tvservice/channels`). A TV Plus deep link tunes its channel.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public interface IServiceFinder
    {
        bool GetServiceIDByLiveChannel(LiveContentActivity activity, LiveChannelAttribute channel, out ulong serviceId);
        bool GetServiceIDByProgramSourceID(LiveContentActivity activity, string programSourceId, out ulong serviceId);
    }

    public enum HybridcastEvent { LiveUpdateComplete = 0, ChannelChanged }

    public delegate void HybridcastEventHandler(HybridcastEvent eventName, int param1, int param2, int param3);

    public interface IEventSubscriber
    {
        void SetEventHandler(HybridcastEventHandler handler);
        bool SubscribeEvent(HybridcastEvent e);
        bool UnsubscribeEvent(HybridcastEvent e);
    }

    public static class HybridcastAPIFactory
    {
        private static readonly Api api = new Api();

        public static ILive GetLiveAPI() => api;
        public static IServiceFinder GetServiceFinderAPI() => api;
        public static ITVPlus GetTVPlusAPI() => api;
        public static IEventSubscriber GetEventSubscriber() => new Subscriber();

        /// <summary>Channel-list updates: a change of `memory/tvservice/channels` is LiveUpdateComplete.</summary>
        private class Subscriber : IEventSubscriber
        {
            private HybridcastEventHandler handler;
            private readonly global::System.Action<string> watcher;

            public Subscriber() { watcher = v => handler?.Invoke(HybridcastEvent.LiveUpdateComplete, 0, 0, 0); }
            public void SetEventHandler(HybridcastEventHandler h) => handler = h;
            public bool SubscribeEvent(HybridcastEvent e) { Platform.Watch("memory/tvservice/channels", watcher); return true; }
            public bool UnsubscribeEvent(HybridcastEvent e) { Platform.Unwatch("memory/tvservice/channels", watcher); return true; }
        }

        private class Api : ILive, IServiceFinder, ITVPlus
        {
            public bool GetFreesiaVersion(ref string version)
            {
                version = Platform.Get("db/tvplus/freesia_version");
                return !string.IsNullOrEmpty(version);
            }

            private static List<LiveChannelAttribute> Attributes() => Channel.All().Where(c => string.IsNullOrEmpty(c.ProviderId)).Select(c => new LiveChannelAttribute
            {
                Major = c.Major,
                Minor = c.Minor,
                ChannelNumber = c.ChannelNumber,
                ProgramSourceID = c.SourceId,
                ChannelName = c.Name,
                ServiceId = c.ServiceId,
            }).ToList();

            public bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
            {
                channels = Attributes();
                return channels.Count > 0;
            }

            public bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute config)
            {
                config = null;
                string json = Platform.Get("db/mw/mso_config");
                if (string.IsNullOrEmpty(json))
                {
                    return false;
                }
                using var doc = JsonDocument.Parse(json);
                if (!doc.RootElement.TryGetProperty("config", out var c))
                {
                    return false;
                }
                string S(string k) => c.TryGetProperty(k, out var v) ? v.ToString() : "";
                config = new LiveMSOConfigAttribute
                {
                    DeviceType = S("strDeviceType"),
                    Headend = S("headend"),
                    ZipCode = S("zipcode"),
                    AdditionalInfoWithJsonFormat = c.GetRawText(),
                    AntennaMode = int.TryParse(S("antenna"), out var a) ? a : 0,
                    SourceType = int.TryParse(S("source"), out var t) ? t : -1,
                    ServiceMode = 0,
                };
                return true;
            }

            public bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
            {
                channels = new List<LiveChannelAttribute>();
                return false;
            }

            public bool GetServiceIDByLiveChannel(LiveContentActivity activity, LiveChannelAttribute channel, out ulong serviceId)
            {
                serviceId = channel?.ServiceId ?? 0;
                return serviceId != 0;
            }

            public bool GetServiceIDByProgramSourceID(LiveContentActivity activity, string programSourceId, out ulong serviceId)
            {
                serviceId = Channel.All().FirstOrDefault(c => c.SourceId == programSourceId)?.ServiceId ?? 0;
                return serviceId != 0;
            }

            public bool GetServiceIdFromOnTVProviderAndService(string providerId, string serviceId, out ulong tcServiceId)
            {
                tcServiceId = Channel.All().FirstOrDefault(c => c.ProviderId == providerId && c.TVPlusServiceId == serviceId)?.ServiceId ?? 0;
                return tcServiceId != 0;
            }

            public bool SetDeepLink(string json)
            {
                using var doc = JsonDocument.Parse(json);
                if (!doc.RootElement.TryGetProperty("TCServiceId", out var id) || !ulong.TryParse(id.ToString(), out var service)
                    || !Channel.All().Any(c => c.ServiceId == service))
                {
                    return false;
                }
                Platform.Set("memory/tvservice/current_service", service);
                Platform.Show("tvplus-deeplink " + service + " " + (doc.RootElement.TryGetProperty("service_id", out var sid) ? sid.ToString() : ""));
                return true;
            }
        }
    }
}
