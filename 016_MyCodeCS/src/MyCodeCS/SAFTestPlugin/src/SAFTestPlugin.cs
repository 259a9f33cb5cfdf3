/*
 * Adapts the plugin host's lifecycle calls to the SAFTestMainView singleton. Init forwards the
 * parent view, caller ID and callback so the UI gets built, Show displays it and starts the test
 * server, and Hide disposes the views and stops the server. SetData ignores its argument and
 * GetData returns null, so no data passes through the plugin.
 */
using System;
using System.Text.Json;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.SAFTest
{
    internal class SAFTestPlugin : UIPlugIn
    {
        public SAFTestPlugin()
        {
            PluginLogger.I("");
        }

        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler? callback = null)
        {
            SAFTestMainView.Instance.Init(parentView, callerID, callback);
        }

        public override void SetData(Object mdata)
        {

        }

        public override Object? GetData()
        {
            return null;
        }

        public override void Show(Object? viewinfo = null)
        {
            SAFTestMainView.Instance.Show();
        }

        public override void Hide(Object? viewinfo = null)
        {
            SAFTestMainView.Instance.Hide();
        }
        public override void Render(Object? viewinfo = null)
        {
        }

        public override void SetFocus(Object? viewinfo = null)
        {
        }

        /// <summary>
        /// Destroy and the other empty overrides release nothing, so all teardown runs through
        /// Hide; the host must call Hide to dispose the views and stop the server.
        /// </summary>
        public override void Destroy(Object? viewinfo = null)
        {
        }

        public override void Active(Object? viewinfo = null)
        {
        }

        public override void Deactive(Object? viewinfo = null)
        {
        }

        public override void Resume(Object? viewinfo = null)
        {
        }

        public override void Pause(Object? viewinfo = null)
        {
        }
    }
}
