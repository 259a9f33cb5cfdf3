// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast.Live`: the tunable channels, from the TV
// service's channel list.
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    /// <summary>The content settings of the live source (its set-top box), from `memory/tvservice/mso_config`.</summary>
    public class LiveMSOConfigAttribute
    {
        public string DeviceType { get; set; } = "";
        public string Headend { get; set; } = "";
        public string ZipCode { get; set; } = "";
        public string AdditionalInfoWithJsonFormat { get; set; } = "";
        public int AntennaMode { get; set; } = -1;
        public int SourceType { get; set; } = -1;
        public int ServiceMode { get; set; } = -1;
    }

    public interface ILive
    {
        bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool GetLiveContentConfig(LiveContentActivity activity, out LiveMSOConfigAttribute config);
    }
}
