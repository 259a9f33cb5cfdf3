/*
 * Owns the MyHandler that listens for voice interaction commands and offers start, ensure, stop
 * and direct-search calls on it through Instance. Starting creates the handler and begins
 * listening, retrying every 5000 ms on failure. Stopping keeps the handler, so a later
 * EnsureVIFListening restarts listening on the same object.
 */
using System;
using System.Threading.Tasks;
using Tizen.Applications.CoreBackend;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.Uix.VoiceControl;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The class is for managing VoiceInteractionMgr module.
    /// It is possible to create only one instance since it is implemented using singleton.
    /// </summary>
    class VoiceInteractionMgr
    {
        public static readonly VoiceInteractionMgr Instance = new VoiceInteractionMgr();
        /// <summary>
        /// Null until a start succeeds, and reset to null after a failed start so that the retry
        /// builds a new handler.
        /// </summary>
        private MyHandler myHandler = null;

        public VoiceInteractionMgr()
        {

        }

        public void Init()
        {
            SearchLogger.Log("[VIF] Init called!");
            StartVIFListening();
        }

        /// <summary>
        /// This method is async void and recursive: each failure waits 5000 ms and calls it again,
        /// with no limit on attempts. The first caller is not blocked by the wait.
        /// </summary>
        public async void StartVIFListening()
        {
            SearchLogger.Log("");
            if (myHandler == null)
            {
                try
                {
                    myHandler = new MyHandler();
                    myHandler.StartListeningVoiceInteractionAction();
                }
                catch (Exception e)
                {
                    myHandler = null;
                    SearchLogger.Log("VIF Connection Failed! Wait for 5000 ms and reconnect...");
                    SearchLogger.Log(e.ToString());
                    await Task.Delay(5000);
                    StartVIFListening();
                }
            }
            else
            {
                SearchLogger.Log("Already init!");
            }
        }

        public void EnsureVIFListening()
        {
            SearchLogger.Log("[VIF] EnsureVIFListening called!");
            if (myHandler != null)
            {
                myHandler.StartListeningVoiceInteractionAction();
            }
            else
            {
                StartVIFListening();
            }
        }

        public void StopVIFListening()
        {
            SearchLogger.Log("");
            if (myHandler != null)
            {
                myHandler.StopListeningVoiceInteractionAction();
            }
        }

        /// <summary>
        /// Does nothing until a handler exists.
        /// </summary>
        public void RunVIFSearch(string searchTermRaw)
        {
            if(myHandler != null)
            {
                myHandler.RunVIFSearch(searchTermRaw);
            }
        }
    }
}
