// Stand-in for the platform library `Tizen.TV.Service.CoBA.BPI` (CoBA): the home program's widget registry
// (which widget shows, with which dim) and its main thread. In memory; shown widgets are logged.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    public enum DimType { NONE, DIM }

    public class BPIFactory : Singleton<BPIFactory>
    {
        private readonly List<object> widgets = new List<object>();

        public int? MainThreadID() => Platform.MainThread?.ManagedThreadId;

        public void RegisterWidget(object widget)
        {
            widgets.Add(widget);
        }

        public void UnregisterWidget(object widget)
        {
            widgets.Remove(widget);
        }

        public void VisibleChange(bool visible, bool animation, DimType dim, bool focus)
        {
            Platform.Log("I", "BPI", "widget visible=" + visible + " dim=" + dim, "", "", 0);
        }
    }

    /// <summary>A widget that the home program shows over its screen (a popup), with its disposal helper.</summary>
    public abstract class ExternalWidget
    {
        protected void ComponentDispose<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }
    }
}
