// Stand-in for the platform API `Tizen.TV.Broadcast.TVService`: the TV service. The current source is the
// setting `memory/tvservice/current_source` (a Source name), the tuned service `memory/tvservice/current_service`,
// and the channel list the setting `memory/tvservice/channels` (a JSON array of channels).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    /// <summary>One channel of the channel list.</summary>
    internal class Channel
    {
        public ulong ServiceId;
        public int Major;
        public int Minor;
        public int ChannelNumber;
        public string SourceId;
        public string Name;
        public string ProviderId;
        public string TVPlusServiceId;

        internal static List<Channel> All()
        {
            var list = new List<Channel>();
            string json = Platform.Get("memory/tvservice/channels");
            if (string.IsNullOrEmpty(json))
            {
                return list;
            }
            using var doc = JsonDocument.Parse(json);
            foreach (var c in doc.RootElement.EnumerateArray())
            {
                string Str(string k) => c.TryGetProperty(k, out var v) ? v.ToString() : null;
                int Int(string k) => int.TryParse(Str(k), out var i) ? i : 0;
                list.Add(new Channel
                {
                    ServiceId = ulong.TryParse(Str("service_id"), out var id) ? id : 0,
                    Major = Int("major"),
                    Minor = Int("minor"),
                    ChannelNumber = Int("channel_number"),
                    SourceId = Str("source_id"),
                    Name = Str("name"),
                    ProviderId = Str("provider_id"),
                    TVPlusServiceId = Str("tvplus_service_id"),
                });
            }
            return list;
        }
    }

    public class CriteriaHelper
    {
        internal readonly List<ulong> Fetched = new List<ulong>();
        internal readonly Dictionary<Criteria, string> Conditions = new Dictionary<Criteria, string>();

        public void Fetch(ServiceDataTag tag) => Fetched.Add((ulong)tag);
        public void Fetch(ulong tag) => Fetched.Add(tag);
        public void Fetch(Criteria criteria) => Fetched.Add((ulong)criteria);
        public void Where(Criteria criteria, string value) => Conditions[criteria] = value;
        public void Where(Criteria criteria, int value) => Conditions[criteria] = value.ToString(CultureInfo.InvariantCulture);
        public void Where(Criteria criteria, ChannelType value) => Conditions[criteria] = value.ToString();

        internal bool Matches(Channel c)
        {
            return (!Conditions.TryGetValue(Criteria.SERVICE_ID, out var id) || c.ServiceId.ToString(CultureInfo.InvariantCulture) == id)
                && (!Conditions.TryGetValue(Criteria.ChannelType, out var type) || new ServiceData { Channel = c }.GetChannelType().ToString() == type);
        }
    }

    public static class NavigationModeHelper
    {
        public static void GetNavigationCriteria(NavigationMode mode, ref CriteriaHelper criteria) { }
        public static void GetNavigationCriteria(NavigationMode mode, ref CriteriaHelper criteria, NavigationSortMode sortMode) { }
    }

    public class ServiceData
    {
        internal Channel Channel { get; set; }

        public int GetMajor() => Channel?.Major ?? -1;
        public int GetMinor() => Channel?.Minor ?? -1;
        public int GetChannelNumber() => Channel?.ChannelNumber ?? -1;
        public ChannelType GetChannelType() => string.IsNullOrEmpty(Channel?.ProviderId) ? ChannelType.Normal : ChannelType.TVPlusLinearChannel;
        public ulong GetServiceId() => Channel?.ServiceId ?? 0;
        public string GetServiceName() => Channel?.Name;

        public object Get(ServiceDataTag tag)
        {
            switch (tag)
            {
                case ServiceDataTag.MAJOR: return GetMajor();
                case ServiceDataTag.MINOR: return GetMinor();
                case ServiceDataTag.CHANNEL_NUMBER: return GetChannelNumber();
                case ServiceDataTag.SERVICE_ID: return Channel?.ServiceId ?? 0;
                case ServiceDataTag.SERVICE_NAME: return Channel?.Name;
                case ServiceDataTag.ONTV_JSON_META:
                    return JsonSerializer.Serialize(new Dictionary<string, string> { ["provider_id"] = Channel?.ProviderId, ["service_id"] = Channel?.TVPlusServiceId });
                default: return null;
            }
        }
    }

    public class TVServiceAPI
    {
        private static readonly TVServiceAPI instance = new TVServiceAPI();

        public static TVServiceAPI Instance() => instance;

        public ISourceControl CreateSourceControl(Profile profile, ushort index) => new SourceControl();
        public IService CreateService() => new ServiceFinder();
        public IServiceNavigation CreateServiceNavigation(Profile profile, int index) => new ServiceFinder();

        private class SourceControl : ISourceControl
        {
            private const string Key = "memory/tvservice/current_source";

            public int GetCurrentSourceInfo(ref Source source)
            {
                if (!Enum.TryParse(Platform.Get(Key), out source))
                {
                    source = Source.UNDEFINED;
                    return -1;
                }
                return 0;
            }

            public int SetSource(Source source)
            {
                if (!Enum.IsDefined(source) || source == Source.UNDEFINED)
                {
                    return -1;
                }
                Platform.Set(Key, source.ToString());
                return 0;
            }

            public int SetSource(Source source, string option) => SetSource(source);

            public int SetSource(Source source, ulong serviceId)
            {
                int ret = SetSource(source);
                if (ret == 0)
                {
                    Platform.Set("memory/tvservice/current_service", serviceId);
                }
                return ret;
            }

            public void Dispose() { }
        }

        private class ServiceFinder : IService, IServiceNavigation
        {
            public int FindService(CriteriaHelper criteria, ServiceData data, bool firstOnly)
            {
                var found = Channel.All().FirstOrDefault(criteria.Matches);
                if (found == null)
                {
                    return -1;
                }
                data.Channel = found;
                return 1;
            }

            public int GetServiceList(CriteriaHelper criteria, List<ServiceData> list)
            {
                list.AddRange(Channel.All().Where(criteria.Matches).Select(c => new ServiceData { Channel = c }));
                return list.Count;
            }

            public int GetServiceList(CriteriaHelper criteria, List<ServiceData> list, TvMode mode, ServiceListType listType, bool includeHidden) => GetServiceList(criteria, list);

            /// <summary>The channel being watched: the setting memory/tvservice/current_service_id.</summary>
            public int GetCurrentServiceInfo(CriteriaHelper criteria, ServiceData data)
            {
                data.Channel = Channel.All().FirstOrDefault(c => c.ServiceId.ToString(CultureInfo.InvariantCulture) == Platform.Get("memory/tvservice/current_service_id"));
                return data.Channel == null ? -1 : 0;
            }

            public int GetTvMode(TvMode mode)
            {
                mode.antennaMode = Enum.TryParse(Platform.Get("memory/tvservice/antenna_mode"), out AntennaMode a) ? a : AntennaMode.AntennaAir;
                mode.serviceMode = Enum.TryParse(Platform.Get("memory/tvservice/service_mode"), out ServiceMode m) ? m : ServiceMode.ServiceDtv;
                return 0;
            }

            public void Dispose() { }
        }
    }
}
