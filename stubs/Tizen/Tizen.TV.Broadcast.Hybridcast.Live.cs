// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast.Live`: the tunable channels, from the TV
// service's channel list.
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public class LiveChannelAttribute
    {
        public int Major { get; internal set; }
        public int Minor { get; internal set; }
        public int ChannelNumber { get; internal set; }
        public string ProgramSourceID { get; internal set; }
        public string ChannelName { get; internal set; }
        internal ulong ServiceId { get; set; }
    }

    public interface ILive
    {
        bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
        bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels);
    }
}
