// Replacement for the platform popup plug-ins: what the message box and the PIN popup share.
using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;

namespace Stubs.Plugins
{
    /// <summary>
    /// A popup plug-in: the view it is shown on, the Init callback that hears its events, the popup, the JSON given
    /// to Show, and the timer that hides it when nothing happens for mSeconds.
    /// </summary>
    public abstract class PopupPlugIn : UIPlugIn
    {
        protected FluxView parent;
        protected UIPlugInEventHandler callback;
        protected PopupBottom popup;
        protected Timer timer;
        protected JObject info = new JObject();
        protected uint mSeconds = 60 * 1000;

        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("callerID = " + callerID);
            parent = parentView;
            this.callback = callback;
        }

        protected void StartTimer()
        {
            if (timer == null)
            {
                timer = new Timer(mSeconds);
                timer.Tick += TimerTick;
            }
            timer.Interval = mSeconds;
            timer.Start();
        }

        protected void StopTimer()
        {
            timer?.Stop();
        }

        private bool TimerTick(object source, EventArgs e)
        {
            PluginLogger.I("timeout");
            Hide();
            return false;
        }
    }
}
