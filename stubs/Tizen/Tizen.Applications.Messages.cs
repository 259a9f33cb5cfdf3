// Stand-in for the platform API `Tizen.Applications.Messages`: message ports. A message typed as
// `message PORT KEY=VALUE ...` reaches the local port of that name; a message sent to another app is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications.Messages
{
    public class RemoteValues
    {
        public string AppId { get; internal set; }
        public string PortName { get; internal set; }
        public bool Trusted { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public Bundle Message { get; internal set; }
        public RemoteValues Remote { get; internal set; }
    }

    public class MessagePort : IDisposable
    {
        private static readonly List<MessagePort> listening = new List<MessagePort>();

        public MessagePort(string portName, bool trusted)
        {
            PortName = portName;
            Trusted = trusted;
        }

        public string PortName { get; }
        public bool Trusted { get; }
        public bool Listening { get; private set; }
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void Listen()
        {
            Listening = true;
            listening.Add(this);
        }

        public void StopListening()
        {
            Listening = false;
            listening.Remove(this);
        }

        public void Send(Bundle message, string remoteAppId, string remotePortName, bool trusted = false)
        {
            Platform.Show($"message {remoteAppId} {remotePortName} " + string.Join(" ", message.Keys.Select(k => k + "=" + message.GetItem(k))));
        }

        internal static void Deliver(string port, Dictionary<string, string> data)
        {
            var b = new Bundle();
            foreach (var kv in data)
            {
                b.AddItem(kv.Key, kv.Value);
            }
            var targets = listening.Where(p => p.PortName == port).ToList();
            if (targets.Count == 0)
            {
                Platform.Log("W", "Platform", "no port listens on " + port, "", "", 0);
            }
            foreach (var p in targets)
            {
                p.MessageReceived?.Invoke(p, new MessageReceivedEventArgs { Message = b, Remote = new RemoteValues { AppId = "", PortName = port } });
            }
        }

        public void Dispose() => StopListening();
    }

    public class RemotePort
    {
        public RemotePort(string appId, string portName, bool trusted)
        {
            AppId = appId;
            PortName = portName;
            Trusted = trusted;
        }

        public string AppId { get; }
        public string PortName { get; }
        public bool Trusted { get; }
    }
}
