/*
 * Adapts the host's plugin lifecycle onto the shared SAFTestMainView singleton. Init, Show and
 * Hide are forwarded to that view, GetData returns null, and the other hooks (SetData, Render,
 * SetFocus, Destroy, Active, Deactive, Resume, Pause) do nothing.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFTest;

namespace Tizen.TV.Service.SAFTest
{
    class SAFTestPlugin : UIPlugIn
    {
        public SAFTestPlugin()
        {
            PluginLogger.I("Created");
        }

        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            // The parent view, caller ID and optional callback are passed on unchanged, so the
            // main view decides where it attaches and whom it reports to.
            SAFTestMainView.Instance.Init(parentView, callerID, callback);
        }

        public override void SetData(object mdata)
        {
        }

        public override object GetData()
        {
            return null;
        }

        public override void Show(object viewinfo = null)
        {
            // Any view info passed by the host is ignored; the singleton shows its own state.
            SAFTestMainView.Instance.Show();
        }

        public override void Hide(object viewinfo = null)
        {
            SAFTestMainView.Instance.Hide();
        }

        public override void Render(object viewinfo = null)
        {

        }

        public override void SetFocus(object viewinfo = null)
        {

        }

        public override void Destroy(object viewinfo = null)
        {

        }

        public override void Active(object viewinfo = null)
        {

        }

        public override void Deactive(object viewinfo = null)
        {

        }

        public override void Resume(object viewinfo = null)
        {

        }

        public override void Pause(object viewinfo = null)
        {

        }
    }
}
