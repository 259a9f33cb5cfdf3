// Stand-in for the platform API `Tizen.Uix.VoiceControl`, written from its callers in this repo.
namespace Tizen.Uix.VoiceControl
{
    internal static class NamespaceMarker { }
}
