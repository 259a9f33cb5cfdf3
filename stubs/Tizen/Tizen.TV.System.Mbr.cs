// Stand-in for the platform API `Tizen.TV.System.Mbr` (the remote that controls a set-top box): the channel
// sent to the box is kept as the setting `memory/mbr/channel` ("major-minor") with its source.
namespace Tizen.TV.System.Mbr
{
    public static class Mbr
    {
        public static int SendChannelNumberWithSourceType(int major, int minor, int source)
        {
            Platform.Set("memory/mbr/source", source);
            Platform.Set("memory/mbr/channel", major + "-" + minor);
            return 0;
        }
    }
}
