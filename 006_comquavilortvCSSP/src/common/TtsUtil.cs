/*
 * Drives a single screen-reader TtsClient from the accessibility TTS setting in vconf. Init
 * subscribes to changes of that key and calls Create. Create disposes the client when the setting
 * is off, or builds and prepares a new one when it is on. Preparation finishes asynchronously:
 * OnStateChanged sets isReady when the client reports Ready and plays any text that Play parked in
 * waitPlayText. OnTerminate unhooks the events, stops, unprepares and disposes the client, and
 * stops watching the key.
 */
using Tizen.Uix.Tts;
using Tizen.TV.System;

using System;



namespace CSServiceProvider
{
    public class TtsUtil
    {
        public static TtsUtil Instance{
            get { return instance; }
        }
        
        private static readonly TtsUtil instance = new TtsUtil();

        private TtsClient client = null;
        /// <summary>
        /// Holds only the latest text requested while the client was not ready; a later Play call
        /// replaces it before it is spoken.
        /// </summary>
        private string waitPlayText = string.Empty;
        /// <summary>
        /// Set once Create has prepared a client; Play and ConcatTtsText do nothing while it is
        /// false.
        /// </summary>
        private bool isTtsInit = false; 
        /// <summary>
        /// Mirrors whether the last state change reported Ready; Create clears it because a fresh
        /// client starts unprepared.
        /// </summary>
        private bool isReady = false;

        public void Init()
        {
            Log.Start();
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", OnTtsChanged, System.IntPtr.Zero);
            Create();
        }
        
        public void Create()
        {
            Log.Start();
            try
            {
                if (!IsTtsOn()){
                    Log.Err("tts is off.");
                    if (client != null)
                    {
                        // Handlers are removed first, so the state changes caused by Stop and
                        // Unprepare do not reach OnStateChanged. The client is then unprepared
                        // from whichever state it is in and disposed.
                        client.StateChanged -= OnStateChanged;
                        client.ErrorOccurred -= OnErrorOccured;
                        if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                        {
                            client.Stop();
                            client.Unprepare();
                        }
                        else if (client.CurrentState == State.Ready)
                        {
                            client.Unprepare();
                        }
                        client.Dispose();
                        client = null;
                    }
                    return;
                }

                client = new TtsClient(); 
                Log.Err($"isReady = {isReady},Current state = {client.CurrentState}");
                // The mode is set before Prepare, because it can only be changed while the client
                // is still in the Created state.
                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged +=OnStateChanged;
                client.ErrorOccurred += OnErrorOccured;
                client.Prepare(); 
                isTtsInit = true;
                isReady = false;
            }
            catch (System.Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Runs on each change of the TTS key and rebuilds or tears down the client through Create.
        /// </summary>
        void OnTtsChanged(System.IntPtr node, System.IntPtr userData){
            Log.Info("");
            Create();
        }

        /// <summary>
        /// Speaks ttsText at once only when the client is Ready and OnStateChanged has confirmed
        /// it; otherwise the text is parked and OnStateChanged speaks it when Ready arrives.
        /// </summary>
        public void Play(string ttsText)
        {
            try
            {
                if (!IsTtsOn() || isTtsInit == false){
                    Log.Err("tts is off.");
                    return;
                }
                
                Log.Info("Current state: " + client.CurrentState);

                // Moves the client toward Ready: a Created client is prepared, and a playing or
                // paused one is stopped, so new text interrupts the old.
                switch (client.CurrentState) {
                    case State.Created:
                        client.Prepare();
                        break;
                    case State.Playing:
                        client.Stop();
                        break;
                    case State.Paused:
                        client.Stop();
                        break;
                }
                Log.Err($"isReady = {isReady},Current state = {client.CurrentState}");
                if (client.CurrentState == State.Ready && isReady == true){
                    client.AddText(ttsText, null, 0, 0);
                    client.Play();
                }
                else{
                    Log.Err("CurrentState is not ready, need to wait");
                    waitPlayText = ttsText;
                }
            }
            catch (System.Exception e)
            {
                Log.All(e.ToString());
            }
        }

        void OnErrorOccured(object sender, ErrorOccurredEventArgs e)
        {
            Log.Info("Error occurred: " + e.ErrorMessage);
        }

        /// <summary>
        /// Called by the client on each state change. isReady tracks whether the new state is
        /// Ready. On Ready, any parked text is queued, played, then cleared so it plays once.
        /// </summary>
        void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                Log.Info(string.Format("preState: {0}, curState: {1}", e.Previous, e.Current));
                if(client == null)
                {
                    Log.Err("Null client");
                    return;
                }   

                Log.Err($"isReady = {isReady},Current state = {client.CurrentState}");            
                if (client.CurrentState == State.Ready)
                {
                    isReady = true;
                    if(!string.IsNullOrEmpty(waitPlayText))
                    {
                        client.AddText(waitPlayText, null, 0, 0); 
                        client.Play();
                        waitPlayText = string.Empty;
                    }
                }            
                else
                {
                    isReady = false;
                }           
            }
            catch (System.Exception e2)
            {
                Log.All(e2.ToString());
            }
        }

        /// <summary>
        /// Reads the setting from vconf on every call, so callers see the current value rather than
        /// a cached one.
        /// </summary>
        public bool IsTtsOn()
        { 
            bool ttsOn = false;
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            Log.Info("ttsOn: " + ttsOn);
            return ttsOn;
        }

        /// <summary>
        /// Releases the client in the same order as the off path of Create and drops the vconf
        /// subscription made in Init; when no client exists, nothing is released.
        /// </summary>
        public void OnTerminate(){
            Log.Info("");
            try
            {
                if (client != null)
                {
                    client.StateChanged -= OnStateChanged;
                    client.ErrorOccurred -= OnErrorOccured;
                    if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                    {
                        client.Stop();
                        client.Unprepare();
                    }
                    else if (client.CurrentState == State.Ready)
                    {
                        client.Unprepare();
                    }
                    client.Dispose();
                    client = null;
                    Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", OnTtsChanged);
                }
            }
            catch (System.Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Builds screen-reader text. It returns empty when TTS is off or no client was prepared;
        /// otherwise it joins the non-empty parts with segSymbol. For example, ("Next", "button")
        /// gives "Next, button" and ("", "button") gives "button". On an exception it returns
        /// sourceText.
        /// </summary>
        public string ConcatTtsText(string sourceText, string subText, string segSymbol=", "){
            try
            {
                if (!IsTtsOn() || false == isTtsInit )
                {
                    return "";
                }
                Log.Err("sourceText:" + sourceText);
                Log.Err("subText:" + subText);

                if(!string.IsNullOrEmpty(sourceText) && !string.IsNullOrEmpty(subText))
                {
                    return sourceText + segSymbol + subText;
                }
                else if(string.IsNullOrEmpty(sourceText) && string.IsNullOrEmpty(subText))
                {
                    return string.Empty;
                }
                else if(string.IsNullOrEmpty(subText)){
                    return sourceText;
                }
                else{
                    return subText;
                }
            }
            catch(Exception e)
            {
                Log.All(e.ToString());
                return sourceText;
            }
        }
    }
}
