// Stand-in for the platform library `Tizen.TV.Service.CoBA2.Core` (CoBA 2): the home's text-to-speech player.
// Speech prints as `speak TEXT` when the TV's voice guide (db/setting/accessibility/tts) is on.
namespace Tizen.TV.Service.CoBA2.Core
{
    public static class TtsPlayer
    {
        public static bool FlagEnable() => Platform.GetBool("db/setting/accessibility/tts");

        public static void Play(string text)
        {
            Platform.Show("speak " + text);
        }
    }
}
