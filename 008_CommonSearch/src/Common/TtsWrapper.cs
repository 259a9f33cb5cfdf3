/*
 * Speaks text through one Tizen TTS client in screen-reader mode, shared by all callers through
 * GetInstance. Init creates and prepares the client, Play speaks or defers text, and
 * OnStateChanged replays deferred text once the client reports Ready. Deinitialize tears the
 * client down. A failed Init leaves the client null, which makes Play do nothing.
 */
using System;
using Tizen.Uix.Tts;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Screen-reader speech (the voice guide). The callers check the TTS setting before Init.
    /// </summary>
    public class TtsWrapper
    {
        private static readonly TtsWrapper instance = new TtsWrapper();
        private TtsClient client = null;
        /// <summary>
        /// Holds at most one deferred text; a later deferral overwrites an earlier one.
        /// </summary>
        private string textToRead = null;

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        public void Init()
        {
            // Repeated Init calls keep the existing client.
            if (client != null)
            {
                return;
            }
            try
            {
                client = new TtsClient();
                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged += OnStateChanged;
                client.Prepare();
            }
            catch (Exception e)
            {
                SearchLogger.Log("tts init error : " + e.Message);
                client = null;
            }
        }

        public void Deinitialize()
        {
            if (client == null)
            {
                return;
            }
            // Unsubscribes first, so state changes during teardown do not replay deferred text.
            client.StateChanged -= OnStateChanged;
            if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
            {
                client.Stop();
            }
            client.Unprepare();
            client.Dispose();
            client = null;
        }

        /// <summary>Speaks the text; with isNeedQueue the text follows what is being spoken, else it replaces it.</summary>
        public void Play(string text, bool isNeedQueue = false)
        {
            if (client == null || string.IsNullOrEmpty(text))
            {
                return;
            }
            // Without queueing, speech in progress is stopped so the new text replaces it.
            if (client.CurrentState == State.Playing && !isNeedQueue)
            {
                client.Stop();
            }
            // In any state other than Ready or Playing, the text is kept and spoken later from
            // OnStateChanged.
            if (client.CurrentState != State.Ready && client.CurrentState != State.Playing)
            {
                textToRead = text;
                return;
            }
            // When already playing, the added text waits behind the current speech and Play is not
            // called again.
            client.AddText(text, null, 0, 0);
            if (client.CurrentState == State.Ready)
            {
                client.Play();
            }
        }

        private void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.Current == State.Ready && !string.IsNullOrEmpty(textToRead))
            {
                // The pending text is cleared before Play so a later Ready does not speak it
                // twice. It is replayed without queueing.
                string text = textToRead;
                textToRead = null;
                Play(text);
            }
        }
    }
}
