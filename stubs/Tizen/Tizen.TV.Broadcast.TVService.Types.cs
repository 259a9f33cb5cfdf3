// Stand-in for the platform API `Tizen.TV.Broadcast.TVService.Types`: broadcast type names.
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Profile { LIVE_TUNER_1 = 0, LIVE_TUNER_2 }

    public enum Source { UNDEFINED = -1, TV = 0, AV1, COMP1, HDMI1, HDMI2, HDMI3, HDMI4, USB }
}
