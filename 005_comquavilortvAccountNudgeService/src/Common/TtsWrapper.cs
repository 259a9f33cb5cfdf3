/*
 * Speaks text through the platform text-to-speech client, but only while the accessibility TTS
 * setting is on. The constructor creates the client and watches that setting. Init prepares the
 * client and hooks its state and error events; it is called directly or from the setting callback
 * once the setting turns on. Play checks the setting and the init flag, then Run acts on the
 * client's current state: it reads at once when Ready, appends to speech already playing when
 * asked to continue, or parks the text in strNeedRead until TtsStateChanged sees Ready. Long text
 * is either cut to the client's maximum size or split into chunks, and Deinitialize stops watching
 * the setting and releases the client.
 */
using System;
using Tizen.Uix.Tts;
using static NudgeService.Common.TtsWrapper;
using Tizen.Applications;
using Tizen.TV.System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;

namespace NudgeService.Common
{
    public class TtsWrapper
    {
        #region members
        /// <summary>
        /// Built when the type is first used, so the constructor's client creation and setting
        /// watch run at that point; Instance always hands back this object.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();
        public static TtsWrapper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Null when creating the client threw or after Deinitialize; each method that touches the
        /// client checks it first and returns early.
        /// </summary>
        private TtsClient client = null;
        /// <summary>
        /// Holds one text waiting for the Ready state; a second call made before Ready replaces it
        /// rather than queuing behind it.
        /// </summary>
        private string strNeedRead = null;
        /// <summary>
        /// Starts at 1900 and doubles as a marker: while it still equals 1900 and the client is
        /// Ready, the real limit is read from client.MaxTextSize, after which it is not read again.
        /// </summary>
        private uint maxTextSize = 1900;

        /// <summary>
        /// Set once Init has prepared the client; Play and Stop do nothing until it is true, and it
        /// is never cleared.
        /// </summary>
        private bool bTtsInit = false;
        #endregion
        public TtsWrapper()
        {
            Logger.Info("new TtsClient start");
            try
            {
                client = new TtsClient();
            }
            catch (Exception e)
            {
                Logger.Info("new TtsClient error" + e);
            }
            Logger.Info("new TtsClient end");

            // Lets a TTS setting that is switched on after start-up still reach Init through
            // ttsChangedCallBack.
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", new Vconf.VconfCallBack(ttsChangedCallBack), new IntPtr(0));
        }

        // can't get propery in ctor
        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }

        #region Method
        public void Init()
        {
            // Returns early without a client, with the setting off, or when it already ran, so the
            // event handlers are attached and Prepare is called at most once per object.
            Logger.Info("@alex, init in~");

            // BASEUI-15563 INITIALIZING few second and then return
            if (null == client)
            {
                Logger.Info("tts client null");
                return;
            }

            if (false == isTtsOn() || true == bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }

            client.CurrentMode = Mode.ScreenReader;
            client.StateChanged += TtsStateChanged;
            client.ErrorOccurred += ErrorOccuredChanged;
            client.Prepare();
            bTtsInit = true;
            Logger.Info("init out");
        }

        /// <summary>
        /// Reads the key's current value instead of using the change data, and acts only on a
        /// switch to on before initialization; switching the setting off does not deinitialize.
        /// </summary>
        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        {
            Logger.Info("tts value changed");

            bool isTtsOn;
            Vconf.GetBool("db/setting/accessibility/tts", out isTtsOn);
            if (true == isTtsOn && false == bTtsInit)
            {
                Init();
                bTtsInit = true;
            }
        }

        /// <summary>
        /// split string array
        /// </summary>
        /// <param name="longString"></param>
        /// <returns></returns>
        bool getSplitStringArray(string longString, out IEnumerable<string> stringEnumable)
        {
            Logger.Info("");

            // Splits longString into pieces of maxTextSize minus 100 characters; without a client
            // it returns false and a null output. With the default 1900 the size is 1800, so 4000
            // characters give (4000 + 1799) / 1800 = 3 pieces of 1800, 1800 and 400; an empty
            // string gives none.
            stringEnumable = null;

            if (null == client)
            {
                Logger.Err("tts client null");
                return false;
            }
            

            // One-time refresh of the limit from the client, done only while the marker value 1900
            // is still in place and the client is Ready.
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }

            int chunkSize = (int)maxTextSize - 100; //original chunkSize is 1900, add safe zone, chunkSize is 1800
            int chunkCount = (longString.Length + chunkSize - 1) / chunkSize;
            // The sequence is lazy, so the substrings are only built when the caller enumerates
            // it.
            stringEnumable = Enumerable.Range(0, chunkCount).Select(i => longString.Substring(i * chunkSize, Math.Min(chunkSize, longString.Length - i * chunkSize)));

            return true;
        }

        private string getMaxText(string srcStr)
        {
            // Keeps only the first maxTextSize characters and drops the rest, e.g. 2500 characters
            // with a limit of 1900 become 1900; without a client it returns an empty string.
            Logger.Info("getMaxText!");
            if (null == client)
            {
                Logger.Info("tts client null");
                return "";
            }

            // Same one-time refresh of the limit as in getSplitStringArray.
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }

            if(srcStr.Length > maxTextSize)
            {
                Logger.Info("contents length is too long");
                srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
                Logger.Info("convert contents size is : " + srcStr.Length);
            }

            Logger.Info("src string length = " + srcStr.Length);

            return srcStr;
        }
        #endregion
        public void Deinitialize()
        {
            Logger.Info("Deinitialize func in");

            // Stops watching the setting first, so later setting changes can no longer trigger
            // Init.
            Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", new Vconf.VconfCallBack(ttsChangedCallBack));

            // When the setting is off or Init never ran, it returns here and the client is left
            // undisposed.
            if (false == isTtsOn() || false == bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }

            if (client != null)
            {
                client.StateChanged -= TtsStateChanged;
                client.ErrorOccurred -= ErrorOccuredChanged;
                // Speech that is playing or paused is stopped before Unprepare, a client already
                // Ready is only unprepared, and the client is then disposed and cleared, so later
                // calls return at their null checks.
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
                client = null;
            }
        }

        private bool isTtsOn()
        {
            // Read fresh on every call, so Play, Stop and Init follow the setting's value at that
            // moment.
            bool ttsOn = false;
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            Logger.Info("ttsOn is : " + ttsOn);
            return ttsOn;
        }

        public void Stop()
        {
            if (null == client)
            {
                Logger.Info("tts client null");
                return;
            }

            if (false == isTtsOn() || false == bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            // Stops only while Playing; in any other state the call just logs.
            if (client.CurrentState == State.Playing)
            {
                Logger.Info("stop playing tts");
                client.Stop();
                Logger.Info("current state = " + client.CurrentState);
            }
            else
            {
                Logger.Info("tts is not playing");
            }
        }
        public void Play(string contents, bool flagHandleLongText = false, bool ifContinue = false)
        {
            // Null or empty text, a setting that is off, or a client that was never initialized
            // each end the call before Run. flagHandleLongText picks splitting over truncation;
            // ifContinue appends to speech already playing instead of interrupting it.
            if (String.IsNullOrEmpty(contents))
            {
                Logger.Info("tts text is null or empty, return");
                return;
            }

            Logger.Info(" contents.length:" + contents.Length);

            if (false == isTtsOn() || false == bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            Run(contents, flagHandleLongText, ifContinue);
        }

        private void Run(string contents, bool flagHandlLongText = false, bool ifContinue = false)
        {
            if (null == client)
            {
                Logger.Info("tts client null");
                return;
            }

            Logger.Info("Contents.length : " + contents.Length + ",Contents : " + contents);
            Logger.Info("currentState: " + client.CurrentState);

            // Moves the client toward Ready: from Created it calls Prepare, from Paused it stops,
            // and from Playing it stops unless ifContinue is set.
            switch (client.CurrentState)
            {
                case State.Created:
                    client.Prepare();
                    break;
                case State.Playing:
                    Logger.Info("ifContinue22222:" + ifContinue);
                    if (false == ifContinue)
                    {
                        client.Stop();
                    }
                    else
                    {
                        //To avoid UNHANDLED KER_ERROR: 233(Index out of range) at TtsApp.cs:337
                        //I just wait for play, then call setText, then call strNeed.
                        Logger.Info("");
                        // When continuing, the chunks or truncated text are added to the speech in
                        // progress and the method returns without calling Play, because the client
                        // is already playing.
                        if (true == flagHandlLongText)
                        {
                            Logger.Info("flagHandlLongText TRUE");

                            IEnumerable<string> splitString;
                            getSplitStringArray(contents, out splitString);
                            if (splitString != null)
                            {
                                foreach (string s in splitString)
                                {
                                    Logger.Info("---CHUNK[" + s + "]CHUNK---");
                                    client.AddText(s, null, 0, 0); // client private data
                                }
                            }
                            else
                            {
                                Logger.Err("splitString is null");
                            }
                        }
                        else
                        {
                            contents = getMaxText(contents);
                            client.AddText(contents, null, 0, 0);// client private data
                        }
                        return;
                    }
                    break;
                case State.Ready:
                    break;
                case State.Paused:
                    client.Stop();
                    break;
            }


            Logger.Info("current state = " + client.CurrentState);

            try
            {
                // If the client is not Ready yet, for example right after Prepare from Created,
                // the text is parked for TtsStateChanged, which truncates it with getMaxText even
                // when splitting was asked for.
                if (client.CurrentState != State.Ready)
                {
                    Logger.Info("CurrentState is not ready, need to wait state==ready");
                    strNeedRead = contents;
                }
                else
                {
                    if (true == flagHandlLongText)
                    {
                        IEnumerable<string> splitString;
                        getSplitStringArray(contents, out splitString);
                        foreach (string s in splitString)
                        {
                            // split string and read part and part
                            Logger.Info("---CHUNK[" + s + "]CHUNK---");
                            client.AddText(s, null, 0, 0); // client private data
                        }
                    }
                    else
                    {
                        contents = getMaxText(contents);
                        client.AddText(contents, null, 0, 0);// client private data
                    }

                    // All text is added first so this single Play call has everything queued.
                    client.Play();
                }
            }
            catch (Exception e)
            {
                // Failures from AddText or Play are only logged, so Play's caller never sees them.
                Logger.Info(e.Message);
            }
        }

        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            if (null == client)
            {
                Logger.Info("tts client null");
                return;
            }

            Logger.Info("State Changed, Previous State: "
                    + e.Previous + " /Current State: " + e.Current);

            // Checks the client's own state rather than e.Current; on Ready with parked text it
            // truncates, queues and plays it, then clears strNeedRead so the text is read only
            // once.
            if (client.CurrentState == State.Ready)
            {
                if (!String.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = getMaxText(strNeedRead);
                    client.AddText(strNeedRead, null, 0, 0);
                    strNeedRead = null;
                    client.Play();
                }
            }
            else
            {
                Logger.Info("");
            }
        }


        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            // Errors are only logged; no state is reset and no parked text is dropped.
            Logger.Info("error occurred, and error=" + e.ErrorMessage);
        }

    }
}
