// Replacement for the ContentsBrowserDetail app's detail view, written from its caller (008 DHDetailView).
using System;
using LitJson;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.ContentsBrowserDetail
{
    /// <summary>The detail page of a content: its id and the data its caller hands over (the search uuid, extra parameters).</summary>
    public class CommonTerra : SAFBaseView
    {
        private readonly View parent;
        private readonly string contentId;
        private TextLabel label;

        public CommonTerra(View parent, string callerId, string contentId, Action exitCallback, string mode)
        {
            this.parent = parent;
            this.contentId = contentId;
        }

        public override void RenderView(ViewInfo info = null)
        {
            label = new TextLabel("content " + contentId + " " + ((info?.navigateViewInfo.Parameter as JsonData)?.ToJson() ?? "")) { Name = "ContentsBrowserDetail" };
            parent.Add(label);
        }

        public override void DestroyView(ViewInfo info = null)
        {
            parent.Remove(label);
        }
    }
}
