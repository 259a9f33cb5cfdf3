// Stand-in for the platform API `Tizen.Bixby`: the voice assistant's action requests to this app. A request
// typed as `bixby ACTION KEY=VALUE ...` runs the handler registered for ACTION (`bixby state` asks for the
// application state); the handler's answer prints as `bixby-reply ACTION JSON`. Written from the callers here.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.Bixby
{
    /// <summary>
    /// Deliver numbers each action request with a key counting up from 1 and stores the action
    /// under it, so CompleteExecutionRequestHandler names the action in its reply and drops the
    /// key; an action with no handler only logs a warning, and a state request prints the
    /// ApplicationState, else the Response, that its handler set.
    /// </summary>
    public class ActionRequestEventArgs : EventArgs
    {
        public string ActionID { get; internal set; }
        public string Response { get; set; }
        public Bundle Parameters { get; internal set; }
        public int ActionHandlerKey { get; internal set; }
    }

    public class StateRequestEventArgs : EventArgs
    {
        public string ApplicationState { get; set; }
        public string Response { get; set; }
        public int AppStateHandlerKey { get; internal set; }
    }

    public class Bixby : IDisposable
    {
        private static Bixby instance;
        private readonly Dictionary<int, string> pending = new Dictionary<int, string>();
        private int nextKey = 1;

        public static Bixby Instance => instance ??= new Bixby();

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }
        public HandlerTable ActionExecutionRequestedEventHandler { get; } = new HandlerTable();

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string result)
        {
            pending.TryGetValue(actionHandlerKey, out string action);
            pending.Remove(actionHandlerKey);
            Platform.Show("bixby-reply " + action + " " + result);
        }

        public void Dispose() { }

        /// <summary>The app's answer to a state request: printed by Deliver from the event's ApplicationState.</summary>
        public void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string state) { }

        internal static void Deliver(string action, Dictionary<string, string> data)
        {
            var b = Instance;
            if (action == "state")
            {
                var s = new StateRequestEventArgs();
                b.ApplicationStateRequestedEventHandler?.Invoke(b, s);
                Platform.Show("bixby-state " + (s.ApplicationState ?? s.Response));
                return;
            }
            var handler = b.ActionExecutionRequestedEventHandler[action];
            if (handler == null)
            {
                Platform.Log("W", "Platform", "no Bixby handler for " + action, "", "", 0);
                return;
            }
            var e = new ActionRequestEventArgs { ActionID = action, Parameters = new Bundle(), ActionHandlerKey = b.nextKey++ };
            foreach (var kv in data)
            {
                e.Parameters.AddItem(kv.Key, kv.Value);
            }
            b.pending[e.ActionHandlerKey] = action;
            handler(b, e);
        }

        public class HandlerTable
        {
            private readonly Dictionary<string, EventHandler<ActionRequestEventArgs>> handlers = new Dictionary<string, EventHandler<ActionRequestEventArgs>>();

            public EventHandler<ActionRequestEventArgs> this[string actionId]
            {
                get => handlers.TryGetValue(actionId, out var h) ? h : null;
                set => handlers[actionId] = value;
            }
        }
    }
}
