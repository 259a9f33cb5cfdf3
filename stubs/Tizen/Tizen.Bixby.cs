// Stand-in for the platform API `Tizen.Bixby`: Bixby action requests. The program loop delivers a request
// typed as `message bixby action=ACTION key=value ...`; the app's answer is printed as `bixby-response KEY TEXT`.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.Bixby
{
    public class ActionRequestEventArgs : EventArgs
    {
        public string ActionId { get; internal set; }
        public string ActionHandlerKey { get; internal set; }
        public Bundle Parameters { get; internal set; }
    }

    public class StateRequestEventArgs : EventArgs
    {
        public object ApplicationState { get; set; }
        public string Response { get; set; }
    }

    public class Bixby : IDisposable
    {
        private static Bixby instance;
        private static int keys;

        public static Bixby Instance => instance ??= new Bixby();

        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler { get; } = new Dictionary<string, EventHandler<ActionRequestEventArgs>>();
        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }

        public void CompleteExecutionRequestHandler(string key, string response)
        {
            Platform.Show("bixby-response " + key + " " + response);
        }

        /// <summary>Delivers an action request (from the `message bixby ...` command).</summary>
        internal static bool Deliver(Dictionary<string, string> data)
        {
            if (instance == null || !data.TryGetValue("action", out var action))
            {
                return false;
            }
            if (action == "state")
            {
                var e = new StateRequestEventArgs();
                instance.ApplicationStateRequestedEventHandler?.Invoke(instance, e);
                Platform.Show("bixby-state " + (e.Response ?? e.ApplicationState?.ToString()));
                return true;
            }
            if (!instance.ActionExecutionRequestedEventHandler.TryGetValue(action, out var handler) || handler == null)
            {
                return false;
            }
            var bundle = new Bundle();
            foreach (var kv in data)
            {
                if (kv.Key != "action")
                {
                    bundle.AddItem(kv.Key, kv.Value);
                }
            }
            handler(instance, new ActionRequestEventArgs { ActionId = action, ActionHandlerKey = "req" + (++keys), Parameters = bundle });
            return true;
        }

        public void Dispose() { }
    }
}
