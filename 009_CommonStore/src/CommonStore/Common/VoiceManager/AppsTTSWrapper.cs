/*
 * Speaks text through the platform text-to-speech client while the accessibility TTS setting is
 * on. One shared instance creates the client and watches the setting. Init prepares the client in
 * screen-reader mode and hooks its events, and the setting callback calls Init when TTS is
 * switched on later. Play passes text to Run, which stops, appends or defers depending on the
 * client's state. Deferred text waits in strNeedRead until TtsStateChanged sees Ready and plays
 * it. Deinitialize unhooks everything and disposes the client, after which calls return early.
 */
using global::System;
using Tizen.TV.System;
using Tizen.Uix.Tts;

namespace Tizen.TV.Service.CommonStore
{
    public class AppsTTSWrapper
    {

        /// <summary>
        /// Null if construction threw or after Deinitialize; the methods using it check for null
        /// first.
        /// </summary>
        private TtsClient client;
        private static readonly AppsTTSWrapper instance = new AppsTTSWrapper();
        /// <summary>
        /// Holds at most one pending text; a newer deferred Play overwrites an older one that has
        /// not been played yet.
        /// </summary>
        private string strNeedRead;
        /// <summary>
        /// Starting cap in characters, replaced by the client's own limit once the client reports
        /// Ready (see GetMaxText).
        /// </summary>
        private uint maxTextSize = 1900;

        /// <summary>
        /// Keeps Init from hooking the event handlers twice, and gates Play and Stop.
        /// </summary>
        private bool bTtsInit = false;
        public static AppsTTSWrapper GetInstance()
        {
            return instance;
        }

        public AppsTTSWrapper()
        {
            AppsLogger.Log("new TtsClient start", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                client = new TtsClient();
                AppsLogger.Log("new TtsClient end", AppsLogger.LogLevel.LOG_ERROR);
                // The watcher is registered even when TTS is off, so turning the setting on later
                // runs Init through TtsChangedCallBack.
                VconfWrapper.NotifyKeyChanged("db/setting/accessibility/tts", TtsChangedCallBack, IntPtr.Zero);
            }catch(Exception e)
            {
                AppsLogger.Log("new TtsClient exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }

        public void Init()
        {
            AppsLogger.Log("2022-04-19, init in~" , AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                if (client == null) {
                    AppsLogger.Log("tts client null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                // Returns when the setting is off or initialization already happened, so the
                // handlers stay subscribed only once.
                if(!IsTtsOn() || bTtsInit)
                {
                    AppsLogger.Log("Tts is off", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged += new EventHandler<StateChangedEventArgs>(TtsStateChanged);
                client.ErrorOccurred += new EventHandler<ErrorOccurredEventArgs>(ErrorOccuredChanged);
                // Readiness is reported through StateChanged; text arriving before Ready is
                // deferred by Run and played from TtsStateChanged.
                client.Prepare();
                bTtsInit = true;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Init() exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("init out" , AppsLogger.LogLevel.LOG_ERROR);

        }

        private void TtsChangedCallBack(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("tts value changed", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // Only the off-to-on change acts here; switching TTS off leaves the client
                // prepared.
                if(IsTtsOn() && !bTtsInit)
                {
                    Init();
                    bTtsInit = true;
                }
            }catch(Exception e)
            {
                AppsLogger.Log("tts exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private string GetMaxText(string srcStr)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                if (client == null)
                {
                    AppsLogger.Log("tts client null", AppsLogger.LogLevel.LOG_ERROR);
                    return "";
                }
                // The value 1900 also marks "limit not yet fetched": the client's limit is read
                // once, when the client is Ready and the cap still equals 1900.
                if (client.CurrentState == State.Ready && maxTextSize == 1900)
                {
                    maxTextSize = client.MaxTextSize;
                }

                // With a cap of 1900, a 2500-character string keeps its first 1900 characters;
                // shorter strings pass unchanged.
                if (srcStr.Length > maxTextSize)
                {
                    srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("tts exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("src string length = " + srcStr.Length, AppsLogger.LogLevel.LOG_ERROR);
            return srcStr;
        }

        public void Deinitialize()
        {
            AppsLogger.Log("Deinitialize func in", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // The setting watcher is removed before the early return, so it is dropped even
                // when the client is left untouched.
                VconfWrapper.IgnoreKeyChanged("db/setting/accessibility/tts", TtsChangedCallBack);
                if (!IsTtsOn() || !bTtsInit)
                {
                    AppsLogger.Log("Tts is off", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                bTtsInit = false;
                if (client != null)
                {
                    client.StateChanged -= TtsStateChanged;
                    client.ErrorOccurred -= ErrorOccuredChanged;
                    // Playing or paused clients are stopped and unprepared here; the next check
                    // handles clients that were already Ready.
                    if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                    {
                        client.Stop();
                        client.Unprepare();
                    }
                    if (client.CurrentState == State.Ready)
                    {
                        client.Unprepare();
                    }
                    client.Dispose();
                    // Clearing the field makes later Init, Stop and Run calls return early instead
                    // of touching a disposed client.
                    client = null;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("tts exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private bool IsTtsOn()
        {
            bool bIsTtsOn = false;

            bIsTtsOn = VconfWrapper.GetBool("db/setting/accessibility/tts");
            AppsLogger.Log("IsTtsOn() : " + bIsTtsOn , AppsLogger.LogLevel.LOG_ERROR);

            return bIsTtsOn;
        }

        public void Stop()
        {
            try
            {
                if (client == null) {
                    AppsLogger.Log("tts client null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                if(!IsTtsOn() || !bTtsInit)
                {
                    AppsLogger.Log("ttsOn is turn off, do not play tts voice, return", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                // Only a playing client is stopped; a paused one is left as it is.
                if (client.CurrentState == State.Playing)
                {
                    AppsLogger.Log("stop playing tts" , AppsLogger.LogLevel.LOG_ERROR);
                    client.Stop();
                    AppsLogger.Log("current state = " + client.CurrentState, AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    AppsLogger.Log("tts is not playing" , AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("tts exception: " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public void Play(string contents, bool ifContinue = false)
        {
            if (string.IsNullOrEmpty(contents))
            {
                AppsLogger.Log("tts text is null or empty, return", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            AppsLogger.Log(" contents.length:" + contents.Length + ",bTtsInit :"+ bTtsInit, AppsLogger.LogLevel.LOG_ERROR);

            // Text is dropped, not deferred, when the setting is off or Init has not completed.
            if(!IsTtsOn() || !bTtsInit)
            {
                AppsLogger.Log("ttsOn is turn off, do not play tts voice, return", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            Run(contents, ifContinue);
        }

        private void Run(string contents, bool ifContinue = false)
        {
            if (client == null) {
                AppsLogger.Log("tts client null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            AppsLogger.Log("Contents.length : " + contents.Length + ",Contents : " + contents, AppsLogger.LogLevel.LOG_ERROR);

            AppsLogger.Log("currentState: " + client.CurrentState, AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // Unavailable triggers Prepare and then falls through to deferral. Playing either
                // stops for the new text or, with ifContinue, appends it to the queue and returns
                // without calling Play again. Paused is stopped so the new text replaces the old.
                switch (client.CurrentState)
                {
                    case State.Unavailable:
                        client.Prepare();
                        break;
                    case State.Playing:
                        {
                            AppsLogger.Log("ifContinue22222:" + ifContinue, AppsLogger.LogLevel.LOG_ERROR);
                            if (!ifContinue)
                            {
                                client.Stop();
                            }
                            else
                            {
                                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                                contents = GetMaxText(contents);
                                client.AddText(contents, null, 0, 0);
                                return;
                            }
                            break;
                        }
                    case State.Paused:
                        client.Stop();
                        break;
                }

                AppsLogger.Log("current state = " + client.CurrentState, AppsLogger.LogLevel.LOG_ERROR);

                // If the client is not Ready yet, for instance right after Prepare, the text is
                // kept in strNeedRead and played once the state changes.
                if (client.CurrentState == State.Ready)
                {
                    contents = GetMaxText(contents);
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    AppsLogger.Log("CurrentState is not ready, need to wait state==ready", AppsLogger.LogLevel.LOG_ERROR);
                    strNeedRead = contents;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("tts Exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            if (client == null) {
                AppsLogger.Log("tts client null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            AppsLogger.Log("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current, AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // Checks the client's current state rather than the event's. strNeedRead is
                // cleared before Play, so the pending text plays once.
                if((client.CurrentState == State.Ready) && !string.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = GetMaxText(strNeedRead);
                    client.AddText(strNeedRead, null, 0, 0);
                    strNeedRead = null;
                    client.Play();
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("tts Exception : " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

        }

        /// <summary>
        /// Errors are only logged; any pending text stays in strNeedRead.
        /// </summary>
        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            AppsLogger.Log("error occurred, and error=" + e.ErrorMessage, AppsLogger.LogLevel.LOG_ERROR);
        }
    }
}
