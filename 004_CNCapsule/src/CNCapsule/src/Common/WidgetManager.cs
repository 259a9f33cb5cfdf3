using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>Adds the views of a screen to their parents and disposes of them all with the screen.</summary>
    class WidgetManager
    {
        private readonly List<View> views = new List<View>();

        public void AddView(View parent, View child)
        {
            if (parent == null || child == null)
            {
                return;
            }
            parent.Add(child);
            views.Add(child);
        }

        public void Dispose()
        {
            for (int i = views.Count - 1; i >= 0; i--)
            {
                CommonFunctions.DisposeView(views[i]);
            }
            views.Clear();
        }
    }
}
