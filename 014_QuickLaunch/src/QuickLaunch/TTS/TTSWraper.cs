/*
 * Speaks text through a TtsClient in screen-reader mode, only while the vconf voice-guide key is
 * true. The constructor prepares the client, and if anything there throws, client stays null and
 * Play does nothing. Play stops any speech in progress. If the client is not Ready yet, Play keeps
 * only the latest text, and OnStateChanged speaks it once the client reaches Ready.
 */
using System;
using Tizen.TV.System;
using Tizen.Uix.Tts;

namespace QuickLaunch.TTS
{
    /// <summary>
    /// Screen-reader speech, spoken only while the voice guide (vconf db/setting/accessibility/tts) is on.
    /// </summary>
    internal class TTSWraper
    {
        public enum ContentPosition
        {
            Total,
        }

        private const string VCONF_TTS = "db/setting/accessibility/tts";
        private TtsClient client = null;
        private string textToRead = null;

        public TTSWraper()
        {
            try
            {
                client = new TtsClient();
                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged += OnStateChanged;
                client.Prepare();
            }
            catch (Exception e)
            {
                Log.E("new TtsClient error " + e.Message);
                client = null;
            }
        }

        private bool IsTTSOn()
        {
            Vconf.GetBool(VCONF_TTS, out bool ttsOn);
            return ttsOn;
        }

        public void Play(string contents, ContentPosition position)
        {
            if (client == null || string.IsNullOrEmpty(contents) || !IsTTSOn())
            {
                return;
            }

            try
            {
                // State is checked again after Stop; if the client is not back in Ready at that
                // point, the text is kept and waits for the state event.
                if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                {
                    client.Stop();
                }

                if (client.CurrentState != State.Ready)
                {
                    textToRead = contents;
                    return;
                }

                client.AddText(contents, null, 0, 0);
                client.Play();
            }
            catch (Exception e)
            {
                Log.E("tts play error " + e.Message);
            }
        }

        private void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.Current == State.Ready && !string.IsNullOrEmpty(textToRead))
            {
                // The pending text is cleared before Play, so a later Ready event does not speak
                // it a second time.
                string text = textToRead;
                textToRead = null;
                Play(text, ContentPosition.Total);
            }
        }
    }
}
