// Stand-in for the platform library `Tizen.TV.Service.CoBA.BPI` (CoBA): the home program's widget registry
// (which widget shows, with which dim) and its main thread. In memory; shown widgets are logged.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    public enum DimType { NONE, DIM }

    public partial class BPIFactory : Singleton<BPIFactory>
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

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>What the home shows of a component: its elements (UIJson each) and the current one.</summary>
    public class Entity
    {
        public string ID { get; protected set; }
        public string InstanceID { get; protected set; }
        public Entity Parent { get; protected set; }
        public Element[] Elements { get; set; }
        public Element CurrentElement { get; set; }
        public bool Visible { get; set; } = true;
        public object Node => this;
    }

    /// <summary>One element of an entity: the JSON its view plug-in draws (its "type" names the plug-in), and the
    /// long-press menu attached to it.</summary>
    public class Element
    {
        public Element(Entity parent, string json = null)
        {
            Parent = parent;
            UIJson = json;
        }

        public Entity Parent { get; }
        public string ElementID => Parent?.InstanceID;
        public string UIJson { get; set; }
        public List<MenuItem> Menu { get; set; } = new List<MenuItem>();

        public virtual void Update() { }
    }

    /// <summary>An item of a tile's long-press menu.</summary>
    public class MenuItem
    {
        public string Title { get; set; }
        public bool Enable { get; set; } = true;
        public bool Visible { get; set; } = true;

        public virtual void Update() { }
        public virtual void OnSelected() { }
    }

    public enum BPIEvent { Show, LongShow, Hide }

    public interface OnBPIListener
    {
        void OnBPIEvent(BPIEvent e);
    }

    public partial class BPIFactory
    {
        private readonly List<OnBPIListener> bpiListeners = new List<OnBPIListener>();

        public static BPIFactory GetExtInstance() => GetInstance();

        public void RegisterEvent(OnBPIListener listener)
        {
            bpiListeners.Add(listener);
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            bpiListeners.Remove(listener);
        }

        /// <summary>The home shows or hides its page: the registered listeners get the event.</summary>
        public void SendEvent(BPIEvent e)
        {
            foreach (var l in bpiListeners.ToArray())
            {
                l.OnBPIEvent(e);
            }
        }

        public void RequestLoadPage(object node)
        {
            Platform.Log("I", "BPI", "load page " + (node as Entity)?.ID, "", "", 0);
        }
    }
}
