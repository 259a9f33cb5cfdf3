// Stand-in for the platform API `Tizen.Uix.VoiceControl`, written from its callers in this repo.
namespace Tizen.Uix.VoiceControl
{
    internal static class NamespaceMarker { }

    /// <summary>The voice control client: its language is the setting db/voice/language.</summary>
    public static class VoiceControlClient
    {
        public static void Initialize() { }
        public static string CurrentLanguage => Platform.Get("db/voice/language", "en_US");
    }
}
