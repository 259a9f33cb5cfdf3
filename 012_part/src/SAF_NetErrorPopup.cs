/*
 * Plugin entry point that the host framework drives through UIPlugIn overrides. Init, Show and
 * Hide forward to the shared NetErrorPopupView instance, while the remaining lifecycle hooks do
 * nothing and GetData returns null. Popup content therefore reaches the view only through Show's
 * viewinfo.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.NetErrorPopup
{
    class NetErrorPopupPlugIn : UIPlugIn
    {
        public NetErrorPopupPlugIn()
        {
            PluginLogger.I("");
        }

        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("");
            // Must precede Show: this gives the view its parent layout and callback and loads the
            // text assemblies.
            NetErrorPopupView.Instance.Init(parentView, callerID, callback);
        }

        /// <summary>
        /// Show the net error popup
        /// </summary>
        /// <param name="viewinfo"></param>
        public override void Show(object viewinfo = null)
        {
            NetErrorPopupView.Instance.Show(viewinfo);
        }


        /// <summary>
        /// Hide the net error popup
        /// </summary>
        /// <param name="viewinfo"></param>
        public override void Hide(object viewinfo = null)
        {
            // viewinfo is ignored here. Any popup that is showing is removed, and the host gets a
            // hidden event before the callback is cleared.
            NetErrorPopupView.Instance.HideErrorPopup();
        }


        public override void Active(object viewinfo = null)
        {
        }

        public override void Deactive(object viewinfo = null)
        {
        }

        public override void Render(object viewinfo = null)
        {
        }

        public override void Destroy(object viewinfo = null)
        {
        }

        public override void Pause(object viewinfo = null)
        {
        }

        public override void Resume(object viewinfo = null)
        {
        }

        public override void SetFocus(object viewinfo = null)
        {
        }

        /// <summary>
        /// Does nothing, so data passed here never changes the popup.
        /// </summary>
        public override void SetData(object mdata)
        {
        }

        public override object GetData()
        {
            return null;
        }
    }
}
