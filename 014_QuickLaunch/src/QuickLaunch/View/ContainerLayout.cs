/*
 * Layout that fills its parent in both directions, stretches its width to the UI area, and places
 * its children at the bottom right with no gap between them.
 */
using Tizen.TV.FLUX.Component;

namespace QuickLaunch.View
{
    internal class ContainerLayout : Layout
    {
        public ContainerLayout() : base()
        {
            Log.E("ContainerLayout Create");
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.ExpandWidthToUIArea = true;
            LayoutParam.Align = Aligns.BottomRight;
            LayoutParam.ItemGap = 0;
        }
    }
}
