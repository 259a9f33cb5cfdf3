// Stand-in for the platform API `Tizen.TV.Service.VoiceInteraction.Resoutceparser`, written from its callers in this repo.
namespace Tizen.TV.Service.VoiceInteraction.Resoutceparser
{
    internal static class NamespaceMarker { }
}
