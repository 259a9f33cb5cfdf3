// Replacement for the ContentsBrowserDetail app's detail view, written from its caller (008 DHDetailView).
using System;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.ContentsBrowserDetail
{
    /// <summary>The detail page of a content: its id and the data its caller hands over (the search uuid, extra parameters).
    /// It takes the focus; Back calls the caller's exit callback.</summary>
    public class CommonTerra : SAFBaseView
    {
        private readonly View parent;
        private readonly string contentId;
        private readonly Action exitCallback;
        private TextLabel label;

        public CommonTerra(View parent, string callerId, string contentId, Action exitCallback, string mode)
        {
            this.parent = parent;
            this.contentId = contentId;
            this.exitCallback = exitCallback;
        }

        public override void RenderView(ViewInfo info = null)
        {
            label = new TextLabel("content " + contentId + " " + ((info?.navigateViewInfo.Parameter as JsonData)?.ToJson() ?? "")) { Name = "ContentsBrowserDetail" };
            label.KeyEvent += LabelKeyEventHandler;
            parent.Add(label);
            FocusManager.Instance.SetCurrentFocusView(label);
        }

        public override void DestroyView(ViewInfo info = null)
        {
            parent.Remove(label);
        }

        private bool LabelKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Back is taken whole (down and up), so that search's own Back handlers do not see its up
            if (e.Key.KeyPressedName == "XF86Back")
            {
                if (e.Key.State == Key.StateType.Up)
                {
                    exitCallback?.Invoke();
                }
                return true;
            }
            return false;
        }
    }
}
