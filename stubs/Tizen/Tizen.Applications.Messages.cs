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
            // Only prints the message through Platform.Show and ignores the trusted flag. The
            // platform API instead sends the bundle to the named port of the remote app.
            Platform.Show($"message {remoteAppId} {remotePortName} " + string.Join(" ", message.Keys.Select(k => k + "=" + message.GetItem(k))));
        }

        internal static void Deliver(string port, Dictionary<string, string> data)
        {
            if (RemotePort.Notify(port, data))
            {
                return;
            }
            var b = new Bundle();
            foreach (var kv in data)
            {
                b.AddItem(kv.Key, kv.Value);
            }
            if (port == "voice" && Tizen.TV.Service.VoiceInteraction.VoiceInteractionHandler.Deliver(data))
            {
                return;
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

}

namespace Tizen.Applications.Messages
{
    public enum State { Registered = 0, Unregistered }

    public class RemotePortStateChangedEventArgs : EventArgs
    {
        public State Status { get; internal set; }
    }

    /// <summary>Another app's port. It counts as registered; `message PORT Unregister=1` to it reports it gone.</summary>
    public class RemotePort : IDisposable
    {
        private static readonly List<RemotePort> watched = new List<RemotePort>();

        public RemotePort(string appId, string portName, bool trusted)
        {
            AppId = appId;
            PortName = portName;
            Trusted = trusted;
            watched.Add(this);
        }

        public string AppId { get; }
        public string PortName { get; }
        public bool Trusted { get; }
        public event EventHandler<RemotePortStateChangedEventArgs> RemotePortStateChanged;

        /// <summary>
        /// Always true in this stub, whereas the platform API reports whether the remote port is
        /// actually running.
        /// </summary>
        public bool IsRunning() => true;

        internal static bool Notify(string port, Dictionary<string, string> data)
        {
            if (!data.ContainsKey("Unregister"))
            {
                return false;
            }
            foreach (var r in watched.Where(r => r.PortName == port).ToList())
            {
                r.RemotePortStateChanged?.Invoke(r, new RemotePortStateChangedEventArgs { Status = State.Unregistered });
            }
            return true;
        }

        public void Dispose() => watched.Remove(this);
    }
}

namespace Tizen.Applications.MessagePort
{
    public static class MessagePortPlaceholder { }
}
