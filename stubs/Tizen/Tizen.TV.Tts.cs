// Stand-in for the platform API `Tizen.TV.Tts`, written from its callers in this repo.
namespace Tizen.TV.Tts
{
    internal static class NamespaceMarker { }
}
