/*
 * Keeps one shared dim overlay. Init creates a transparent, focusable root layout on the window's
 * default layer; RenderDim then builds a full-screen layout holding a component themed with the
 * "CC_Dim50" chip under that root and raises the root to the top. Init must run before RenderDim,
 * which otherwise only logs and returns. DestroyDim lowers the root and disposes the dim layout
 * and its child, keeping the root for reuse.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginDimView
    {
        private JObject dimParams = new JObject();
        private RootLayout pluginDimRoot;
        private Layout dimView;
        private Component child;
        private static LaunchPluginDimView instance = new LaunchPluginDimView();

        public static LaunchPluginDimView Instance { get { return instance; } }

        public void Init()
        {
            RenderDimRoot();
        }
        private void RenderDimRoot()
        {
            // Created once; later Init calls keep the same root.
            if (pluginDimRoot == null)
            {
                pluginDimRoot = new RootLayout(Window.Instance.GetDefaultLayer());
                pluginDimRoot.BackgroundColor = Color.Transparent;
                pluginDimRoot.Name = "dimRoot";
                pluginDimRoot.RaiseToTop();
                pluginDimRoot.Focusable = true;
            }
        }
        public RootLayout GetDimRoot()
        {
            // Returns null, after logging, until Init has run.
            if (pluginDimRoot != null)
            {
                return pluginDimRoot;
            }
            LaunchPluginLogger.Log("dimRoot is null");
            return null;
        }
        public Layout GetDimView()
        {
            if (dimView != null)
            {
                return dimView;
            }
            LaunchPluginLogger.Log("dimView is null");
            return null;
        }
        public void RenderDim(View parentView = null, JObject param = null)
        {
            LaunchPluginLogger.Log("");
            if (pluginDimRoot == null)
            {
                LaunchPluginLogger.Log("dimRoot is null");
                return;
            }
            // The stored parameters are replaced on each call, even by null.
            dimParams = param;
            // No parent view is passed here, so the dim is added under pluginDimRoot.
            RenderPopupDimView(LaunchPluginOSDDefines.Multi_SCREEN_W, LaunchPluginOSDDefines.Multi_SCREEN_H);
            if (dimView != null)
            {
                pluginDimRoot.UpdateLayout();
                pluginDimRoot.RaiseToTop();
            }
        }

        public void DestroyDim()
        {
            LaunchPluginLogger.Log("dimView:" + dimView);
            // Does nothing when no dim exists, so repeated calls have no effect.
            if (dimView != null)
            {
                pluginDimRoot.LowerToBottom();
                if (child != null)
                {
                    // The child is detached from dimView and disposed before dimView itself is
                    // disposed.
                    child.Unparent();
                    LaunchPluginCommonUtils.ComponentDispose(child);
                    child = null;
                }
                LaunchPluginCommonUtils.ComponentDispose(dimView);
                dimView = null;
            }
            LaunchPluginLogger.Log("dimView end");
        }
        private void RenderPopupDimView(int x, int y, View parentView = null)
        {
            LaunchPluginLogger.Log("");
            // An existing dim is destroyed first, so at most one dim layer exists under the root.
            if (dimView != null)
            {
                DestroyDim();
            }
            dimView = new Layout(LayoutTypes.Default);
            dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dimView.LayoutParam.ExpandWidthToUIArea = true;
            child = new Component();
            child.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            child.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            child.ThemeBackgroundColorChip = "CC_Dim50";
            dimView.Add(child);
            if (parentView != null)
            {
                parentView.Add(dimView);
            }
            else
            {
                pluginDimRoot.Add(dimView);
            }
            LaunchPluginLogger.Log("end");
        }
    }
}
