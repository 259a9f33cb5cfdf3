/*
 * Receives voice UI data over a Tizen message port and sends commands to the voice client. The
 * static Instance opens the local port "CNVOICE_ASSISTANT_API" and starts listening the first time
 * the class is used. Incoming bundles are routed by key to the search or home UI data singletons.
 * SendMessage reuses the same port to reach a remote app port, and Finish detaches the handler and
 * stops listening.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;
using System.Linq;

namespace Tizen.TV.Service.CNCapsule
{
    public class MessageConnectionStub
    {
        private string cmd;
        private string para;

        private MessagePort messagePort;
        private RemotePort _remotePort;

        public static readonly MessageConnectionStub Instance = new MessageConnectionStub();

        private static MessageConnectionStub instance = null;

        public MessageConnectionStub()
        {
            try
            {
                messagePort = new MessagePort("CNVOICE_ASSISTANT_API", false);

                if (messagePort == null)
                {
                    Logger.Log("----- messagePort == null, error !!! return !!! ");
                    return;
                }
                else
                {
                    Logger.Log("MessageConnection... ");

                    messagePort.MessageReceived += OnMessageReceived;
                    messagePort.Listen();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("listenMessagePort Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// Checks "CNSearch_Data" before "CNMedia_Data" and returns after the first one found. A
        /// bundle carrying both updates only the search data, and a bundle with neither is ignored.
        /// </summary>
        void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                Logger.Log("OnMessageReceived");

                string itemList;
                e.Message.TryGetItem("CNSearch_Data", out itemList);
                if (itemList != null)
                {
                    Logger.Log("[search items] " + itemList.ToString());
                    SearchUiData.Instance.SetUiData(itemList);

                    return;
                }

                e.Message.TryGetItem("CNMedia_Data", out itemList);
                if (itemList != null)
                {
                    Logger.Log("[home items] " + itemList.ToString());
                    HomeUiData.Instance.SetUiData(itemList);

                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("[Error]" + ex);
            }
        }

        /// <summary>
        /// Wraps msg as the "command" item alongside fixed "data" and "type" strings. The using
        /// block disposes the Bundle after sending, and send failures are only logged.
        /// </summary>
        public void SendMessage(string msg)
        {
            Logger.Log("sendMessage to voice-client");
            using (Bundle bundle = new Bundle())
            {
                bundle.AddItem("command", msg);
                bundle.AddItem("data", "data from cnvoice-assistant");
                bundle.AddItem("type", "type from cnvoice-assistant");

                try
                {
                    Logger.Log("send " + msg);
                    messagePort.Send(bundle, "org.tizen.voice-client", "VOICE_CLIENT_HMP_API");
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.Message);
                }
            }
        }

        public void Init()
        {
            Logger.Log("Init...");
        }

        /// <summary>
        /// Undoes the constructor's setup, so no further messages reach OnMessageReceived
        /// afterwards.
        /// </summary>
        public void Finish()
        {
            messagePort.MessageReceived -= OnMessageReceived;
            messagePort.StopListening();

            Logger.Log("Finish...");
        }
    }
}
