/*
 * Speaks text through the platform TTS client as a single shared instance, gated by the
 * accessibility TTS setting read from vconf. The constructor creates the client and subscribes to
 * changes of that setting, so turning the setting on later runs Init, which prepares the client in
 * screen-reader mode and sets the initialized flag. Play and Stop do nothing unless the setting is
 * on and that flag is set. Play hands text to Run, which acts on the client's current state and
 * parks the text in a pending field when the client is not yet Ready. The state-changed handler
 * speaks that parked text once the client reaches Ready, and Deinitialize unsubscribes, unprepares
 * and disposes the client.
 */
using System;
using Tizen.Uix.Tts;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    class LaunchPluginTTSWrapper
    {
        // Thread safe singleton instance
        private static readonly LaunchPluginTTSWrapper instance = new LaunchPluginTTSWrapper();

        // Private data members
        private bool bTTSOn;
        /// <summary>
        /// Stays null if construction failed and after Deinitialize; the methods after the
        /// constructor that use it check for null first.
        /// </summary>
        private TtsClient ttsClient;
        /// <summary>
        /// Text waiting for the client to reach Ready; only the most recent request is kept, since
        /// Run overwrites it and the state handler clears it after queuing.
        /// </summary>
        private string strNeedRead;
        /// <summary>
        /// Set by Init once Prepare is called, cleared by Deinitialize, and also written directly
        /// by SetTTSAvailable and the vconf callback; Play and Stop require it to be true.
        /// </summary>
        private bool bTtsInit;
        /// <summary>
        /// Upper bound on spoken length; it starts at 1900, and GetMaxText replaces it with the
        /// client's own limit the first time the client is seen in Ready.
        /// </summary>
        private uint maxTextSize = 1900;

        // get instance of LaunchPluginTTSWrapper
        public static LaunchPluginTTSWrapper GetInstance()
        {
            return instance;
        }

        // constructor
        public LaunchPluginTTSWrapper()
        {
            LaunchPluginLogger.Log("");
            try
            {
                // An exception from creating the client is caught below, leaving ttsClient null
                // and the wrapper inert.
                ttsClient = new TtsClient();
                LaunchPluginLogger.Log("new ttsClient end");

                // Registered only when the client was created, since an exception above skips this
                // line; Deinitialize removes the registration.
                VconfWrapper.NotifyKeyChanged("db/setting/accessibility/tts", TtsChangedCallBack);
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("new ttsClient error : " + ex);
            }
        }

        // check whether TTS setting is on
        public bool IsTtsOn()
        {
            // Reads the setting afresh on every call rather than trusting the cached field, so a
            // change made since the last call is seen immediately.
            bTTSOn = VconfWrapper.GetBool("db/setting/accessibility/tts");
            LaunchPluginLogger.Log("bTTSOn :" + bTTSOn);
            return bTTSOn;
        }

        // get the max number of text size
        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }

        // initialize TTS
        public void Init()
        {
            LaunchPluginLogger.Log("");

            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }

                // Returning when already initialized means a repeated call does not attach the
                // event handlers a second time.
                if (!IsTtsOn() || bTtsInit)
                {
                    LaunchPluginLogger.Log("Tts is off");
                    return;
                }

                // Set the current mode of 'TtsClient'.
                ttsClient.CurrentMode = Mode.ScreenReader;
                // Add a state changed event handler to 'TtsClient'.
                ttsClient.StateChanged += TtsStateChanged;
                // Add a error occurred event handler to 'TtsClient'.
                ttsClient.ErrorOccurred += ErrorOccuredChanged;
                // Prepare 'TtsClient'.
                ttsClient.Prepare();
                // Only reached when Prepare did not throw, so a failed Prepare leaves the flag
                // false.
                bTtsInit = true;
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("tts exception: " + ex.Message);
            }
            LaunchPluginLogger.Log("init out");
        }

        // Set noref tts availability
        public void SetTTSAvailable(bool noNeedReadTTS)
        {
            LaunchPluginLogger.Log("noNeedReadTTS :" + noNeedReadTTS);
            // The argument is inverted: passing true clears the flag so Play and Stop return
            // early, while passing false sets it, letting Play proceed even if Init has not run.
            bTtsInit = !noNeedReadTTS;
        }

        // when tts vconf values change ,this func will be triggerd
        private void TtsChangedCallBack(IntPtr node, IntPtr userData)
        {
            LaunchPluginLogger.Log("tts value changed");

            try
            {
                // Only the off-to-on transition matters here; turning the setting off leaves the
                // client and flag untouched, and Play checks the setting itself.
                if (VconfWrapper.GetBool("db/setting/accessibility/tts") && !bTtsInit)
                {
                    Init();
                    bTtsInit = true;
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("tts exception: " + ex.Message);
            }
        }

        // cut the text to its first maxTextSize characters if it is too long
        private string GetMaxText(string srcStr)
        {
            LaunchPluginLogger.Log("");
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return "";
                }

                // The client's own limit is read only in Ready; until then the 1900 default
                // applies.
                if (ttsClient.CurrentState == State.Ready && maxTextSize == 1900)
                {
                    maxTextSize = ttsClient.MaxTextSize;
                }
                if (srcStr.Length > maxTextSize)
                {
                    // For example, with a limit of 1900, a 2500-character string is cut to its
                    // first 1900 characters; a 300-character string passes through unchanged.
                    srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("tts exception: " + ex.Message);
            }
            LaunchPluginLogger.Log("src string length = " + srcStr.Length);
            return srcStr;
        }

        // deinitialize tts instance
        public void Deinitialize()
        {
            LaunchPluginLogger.Log("Deinitialize func in");
            try
            {
                // Unsubscribing happens before the checks, so the setting callback is removed even
                // when the client is left in place below.
                VconfWrapper.IgnoreKeyChanged("db/setting/accessibility/tts", TtsChangedCallBack);

                // When the setting is off or Init never completed, the client is neither
                // unprepared nor disposed.
                if (!IsTtsOn() || !bTtsInit)
                {
                    LaunchPluginLogger.Log("Tts is off");
                    return;
                }

                bTtsInit = false;
                // Deprepare 'TtsClient'.
                if (ttsClient != null)
                {

                    ttsClient.StateChanged -= TtsStateChanged;
                    ttsClient.ErrorOccurred -= ErrorOccuredChanged;
                    // Playback is stopped before unpreparing; the Ready check below covers a
                    // client that was prepared but idle.
                    if (ttsClient.CurrentState == State.Playing || ttsClient.CurrentState == State.Paused)
                    {
                        ttsClient.Stop();
                        // Unprepare 'TtsClient'.
                        ttsClient.Unprepare();
                    }
                    if (ttsClient.CurrentState == State.Ready)
                    {
                        // Unprepare 'TtsClient'.
                        ttsClient.Unprepare();
                    }
                    // Destroy 'TtsClient'.
                    ttsClient.Dispose();
                    // Nulling the field makes later calls to Init, Stop, Run and the state handler
                    // return early.
                    ttsClient = null;
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("tts exception: " + ex.Message);
            }
        }

        // when launch another app, plz tts stop
        public void Stop()
        {
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }

                if (!IsTtsOn() || !bTtsInit)
                {
                    LaunchPluginLogger.Log("ttsOn is turn off, do not play tts voice, return");
                    return;
                }

                // Stop 'TtsClient'.
                if (ttsClient.CurrentState == State.Playing)
                {
                    LaunchPluginLogger.Log("stop playing tts");
                    // Only Playing is stopped; a Paused client is left paused.
                    ttsClient.Stop();
                    LaunchPluginLogger.Log("current state = " + ttsClient.CurrentState);

                }
                else
                {
                    LaunchPluginLogger.Log("tts is not playing");
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("tts exception: " + ex.Message);
            }
        }

        // tts read contents
        public void Play(string contents, bool ifContinue = false)
        {
            if (String.IsNullOrEmpty(contents))
            {
                LaunchPluginLogger.Log("tts text is null or empty, return");
                return;
            }
            LaunchPluginLogger.Log(" contents.length:" + contents.Length + ",content:" + contents);

            // Both conditions are checked here rather than in Run, so text arriving while TTS is
            // disabled is dropped, not parked.
            if (!IsTtsOn() || !bTtsInit)
            {
                LaunchPluginLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            Run(contents, ifContinue);
        }

        // according to current state to perform difference operation
        private void Run(string contents, bool ifContinue = false)
        {
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }
                LaunchPluginLogger.Log("Contents.length : " + contents.Length + ",Contents : " + contents);

                LaunchPluginLogger.Log("currentState: " + ttsClient.CurrentState.ToString());
                // Run 'TtsClient'.
                switch (ttsClient.CurrentState)
                {
                    case State.Created:
                        // Prepare 'TtsClient'.
                        ttsClient.Prepare();
                        break;
                    case State.Playing:
                        LaunchPluginLogger.Log("ifContinue22222:" + ifContinue);
                        // Without ifContinue, current speech is cut off so the new text replaces
                        // it; with it, the text is queued behind what is playing, and Play is not
                        // called again since playback is already running.
                        if (!ifContinue)
                        {
                            ttsClient.Stop();
                        }
                        else
                        {
                            LaunchPluginLogger.Log("");
                            // It has been checked that it is playing, AddText to queue.
                            contents = GetMaxText(contents);
                            ttsClient.AddText(contents, null, 0, 0);
                            return;
                        }
                        break;
                    // A paused client is stopped rather than resumed, so the new text replaces the
                    // paused speech.
                    case State.Paused:
                        // Stop 'TtsClient'.
                        ttsClient.Stop();
                        break;
                }
                LaunchPluginLogger.Log("current state = " + ttsClient.CurrentState);
                // Reached after any Stop or Prepare above; Ready means the text is queued and
                // played at once, while any other state parks it.
                if (ttsClient.CurrentState == State.Ready)
                {
                    // Play 'TtsClient'.
                    contents = GetMaxText(contents);
                    ttsClient.AddText(contents, null, 0, 0);
                    ttsClient.Play();
                }
                else
                {
                    LaunchPluginLogger.Log("CurrentState is not ready, need to wait state==ready");
                    // Stored untruncated; TtsStateChanged cuts it to the limit when it is finally
                    // queued.
                    strNeedRead = contents;
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("tts exception: " + ex.Message);
            }
        }

        // the callback of 'TtsClient' state.(paused, playing, ready, created)
        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                if (ttsClient == null)
                {
                    LaunchPluginLogger.Log("tts client null");
                    return;
                }
                LaunchPluginLogger.Log("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);

                // The client's current state is tested instead of e.Current, and only when text is
                // waiting; other transitions are just logged.
                if (ttsClient.CurrentState == State.Ready && !String.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = GetMaxText(strNeedRead);
                    ttsClient.AddText(strNeedRead, null, 0, 0);
                    // Cleared before Play so the same text is not queued again on the next
                    // transition to Ready.
                    strNeedRead = null;
                    ttsClient.Play();
                }
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("tts exception: " + ex.Message);
            }
        }

        // when occur tts error, will call this function.
        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            // Errors are only logged; no state is reset and any parked text stays pending.
            LaunchPluginLogger.Log("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
