// Stand-in for the platform API `Tizen.TV.Service.VoiceInteraction`, written from its callers in this repo.
namespace Tizen.TV.Service.VoiceInteraction
{
    internal static class NamespaceMarker { }
}
