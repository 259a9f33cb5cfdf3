/*
 * Shows a loading indicator on its own window layer. The constructor builds a full-window dimmed
 * root layout that holds a centered padding layout. PlayLoading sizes that layout for the current
 * orientation, attaches this control with its text and starts consuming keys, and StopLoading
 * tears everything down. PlayLoading must run before StopLoading, and StopLoading disposes the
 * object, so each instance serves one showing.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public class SPLoading : Loading
    {
        /// <summary>
        /// This layer is owned by the object: it is added to the window in the constructor and
        /// removed only on explicit disposal.
        /// </summary>
        private Layer layer;
        private FluxRootLayout rootLayout;
        private Layout paddingLayout;

        public SPLoading(string style = "C_Loading_01") : base(style)
        {
            Log.Info("CSSPLoading");
            layer = new Layer();
            Window.Instance.AddLayer(layer);
            rootLayout = new FluxRootLayout(layer, LayoutTypes.LINEAR)
            {
                Name = "root-loading",
                ThemeBackgroundColorChip = "CC_Dim50",
                ClippingMode = ClippingModeType.ClipChildren
            };
            // The root fills the whole layer so its dim background covers the window behind the
            // indicator.
            rootLayout.LayoutParam.Align = Aligns.CENTER;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayout.LayoutParam.ItemGap = 0;
            paddingLayout = new Layout(LayoutTypes.LINEAR)
            {
                Name = "paddingLayout",
                UnitSize = new UnitSize(240, 85),
            };
            paddingLayout.LayoutParam.Align = Aligns.CENTER;
            paddingLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            paddingLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_ITEM_SIZE;
            paddingLayout.LayoutParam.ItemGap = 0;
            paddingLayout.UpdateLayout();
            paddingLayout.Update();
            rootLayout.Add(paddingLayout);
            rootLayout.UpdateLayout();
            rootLayout.Update();
        }

        protected override void Dispose(DisposeTypes type)
        {
            Log.Info();
            // Only explicit disposal touches the window; the other dispose path leaves the layer
            // in place.
            if (type == DisposeTypes.Explicit)
            {
                if (layer != null)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }
            base.Dispose(type);
        }

        public void PlayLoading(string showingText)
        {
            Log.Info();
            // Landscape keeps the height of 85 set in the constructor, and any other orientation
            // uses 135.
            Window.WindowOrientation nowOrientation = Window.Instance.GetCurrentOrientation();
            Log.Err($"nowOrientation: {nowOrientation}");
            if (nowOrientation == Window.WindowOrientation.Landscape)
            {
                Log.Err("Window is not rotated");
                paddingLayout.UnitSizeHeight = 85;
            }
            else
            {
                Log.Start();
                paddingLayout.UnitSizeHeight = 135;
            }
            paddingLayout.UpdateLayout();
            rootLayout.UpdateLayout();

            UnitSize = new UnitSize(15, 15);
            Text1 = showingText;
            Text2 = "";
            // Focus plus the key handler keep key presses from reaching the views under the
            // overlay.
            Focusable = true;
            KeyEvent += OnKeyEvent;
            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.Update();
            // The layer is raised first and then the control, so the indicator sits above the
            // other layers and its siblings.
            layer.RaiseToTop();
            Show();
            RaiseToTop();
        }

        public void StopLoading()
        {
            Log.Info();
            // The handler is unsubscribed before disposal so the disposed control holds no
            // reference to it.
            KeyEvent -= OnKeyEvent;
            rootLayout?.Dispose();
            rootLayout = null;
            layer.Remove(this);
            // Explicit Dispose also removes and disposes the layer, so the instance cannot be
            // played again.
            Dispose();
        }

        /// <summary>
        /// Returning true marks every key event as consumed while the indicator has focus.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            return true;
        }
    }
}
