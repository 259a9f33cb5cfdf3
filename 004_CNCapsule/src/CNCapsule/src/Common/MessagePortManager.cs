/*
 * Links this app and the voice client over a Tizen message port. Init opens a local port and
 * listens. Each incoming bundle must carry a data item and may carry a key item, which is stored
 * on DataManager; DataManager.ParseData then turns the data into an event type that picks which
 * ViewManager action runs. For outgoing traffic, Send packs a command and a data string into a
 * bundle for the voice client's remote port, with wrappers for TTS start and stop, item selection
 * and IoT messages. After Release unhooks and stops the port, Send does nothing.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// The message port to the voice app: each message is parsed and handed to the view manager by its event type;
    /// TTS start/stop, the selected item and the IoT state go back to the voice client.
    /// </summary>
    class MessagePortManager
    {
        public static readonly MessagePortManager Instance = new MessagePortManager();
        public static readonly string LOCAL_PORT = "CNCAPSULE_PORT";
        public static readonly string REMOTE_APP_ID = "org.tizen.voice-client";
        public static readonly string REMOTE_PORT = "VOICE_CLIENT_HMP_API";

        private MessagePort messagePort;

        public void Init()
        {
            Logger.Log("");
            messagePort = new MessagePort(LOCAL_PORT, false);
            // The handler is attached before Listen, so a message that arrives as soon as
            // listening starts is not missed.
            messagePort.MessageReceived += OnMessageReceived;
            messagePort.Listen();
        }

        public void Release()
        {
            Logger.Log("");
            if (messagePort != null)
            {
                messagePort.MessageReceived -= OnMessageReceived;
                messagePort.StopListening();
                // Clearing the field makes Send return early, and a second Release call does
                // nothing.
                messagePort = null;
            }
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            string data;
            // A message without a data item is logged and dropped, so a key item sent on its own
            // is ignored.
            if (!e.Message.TryGetItem("data", out data))
            {
                Logger.Log("no data");
                return;
            }
            string keyCode;
            if (e.Message.TryGetItem("key", out keyCode))
            {
                // The key is stored before parsing, so ParseData and the ViewManager action chosen
                // below can both read it.
                DataManager.Instance.keyCodeFromBixManager = keyCode;
            }
            switch (DataManager.Instance.ParseData(data))
            {
                case CommonDefine.MessagePortEventType.ShowView:
                    ViewManager.Instance.ShowView();
                    break;
                case CommonDefine.MessagePortEventType.TTSFinished:
                    ViewManager.Instance.SetTTSFinished();
                    break;
                case CommonDefine.MessagePortEventType.Select:
                    ViewManager.Instance.Select();
                    break;
                case CommonDefine.MessagePortEventType.PageOperation:
                    ViewManager.Instance.OperatePage();
                    break;
                case CommonDefine.MessagePortEventType.FarFieldCmd:
                    ViewManager.Instance.HandleFarFieldCmd();
                    break;
                // Any other event type does nothing.
                default:
                    break;
            }
        }

        private void Send(string command, string text)
        {
            if (messagePort == null)
            {
                return;
            }
            // The bundle is disposed when the block ends, even if sending throws; a send failure
            // is only logged and never reaches the caller.
            using (Bundle bundle = new Bundle())
            {
                bundle.AddItem("command", command);
                bundle.AddItem("data", text);
                try
                {
                    messagePort.Send(bundle, REMOTE_APP_ID, REMOTE_PORT);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.Message);
                }
            }
        }

        public void SendStarTTSCmd(string text)
        {
            Logger.Log(text);
            // The flag is cleared even for empty text, where no startTTS command goes out.
            ViewManager.Instance.ttsFinished = false;
            if (!string.IsNullOrEmpty(text))
            {
                Send("startTTS", text);
            }
        }

        public void SendStopTTSCmd()
        {
            Logger.Log("");
            Send("stopTTS", "");
        }

        public void SendItemSelectedCmd(string actionId, string domain, string index)
        {
            Logger.Log(actionId + " " + domain + " " + index);
            // For example, actionId a1, domain weather and index 2 give
            // {"actionid":"a1","domain":"weather","index":"2"}.
            Send("itemSelected", "{\"actionid\":\"" + actionId + "\",\"domain\":\"" + domain + "\",\"index\":\"" + index + "\"}");
        }

        public void SendMsgToVCClientForIoT(string msg)
        {
            Logger.Log(msg);
            Send("iot", msg);
        }
    }
}
