// Stand-in for the platform library `Tizen.TV.Service.CoBA.Core` (CoBA): the service command registry that the
// home program's widgets register with and that other parts invoke, and the package paths. In memory.
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public interface IHandleService
    {
        void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback);
    }

    /// <summary>Commands registered by widgets; InvokeService hands a command to its widget on the main loop.</summary>
    public class ServiceManager : Singleton<ServiceManager>
    {
        public delegate void ReplyCallback(Dictionary<string, string> reply);

        private readonly Dictionary<string, IHandleService> commands = new Dictionary<string, IHandleService>();

        public void RegisterCommand(string command, string doxygen, IHandleService handler)
        {
            lock (commands)
            {
                commands[command] = handler;
            }
        }

        public void UnregisterCommand(object command)
        {
            lock (commands)
            {
                commands.Remove(command as string ?? "");
            }
        }

        public bool IsServiceReady(string command)
        {
            lock (commands)
            {
                return commands.ContainsKey(command);
            }
        }

        public void InvokeService(string command, Dictionary<string, string> values, ReplyCallback callback = null)
        {
            IHandleService handler;
            lock (commands)
            {
                commands.TryGetValue(command, out handler);
            }
            if (handler == null)
            {
                Platform.Log("E", "CoBA", "no service for command " + command, "", "", 0);
                return;
            }
            Platform.Post(() => handler.OnCommand(command, values ?? new Dictionary<string, string>(), callback));
        }
    }

    /// <summary>Installed packages: a package's folder is the running program's folder (GUIDE.md).</summary>
    public class PackageManagerAgent : Singleton<PackageManagerAgent>
    {
        public string Path(string packageId) => AppContext.BaseDirectory.TrimEnd('/', '\\');
    }

    /// <summary>A CoBA component of the home program: a class id and an instance id.</summary>
    public partial class Component : Tizen.TV.Service.CoBA.BPI.Entity
    {
        /// <summary>The id of a component instance: "classId/instanceId".</summary>
        public static string ComponentID(string classId, string instanceId) => classId + "/" + instanceId;
    }
}

namespace Tizen.TV.Service.CoBA.Core
{
    using Tizen.TV.Service.CoBA.BPI;

    public delegate Component DelegateFork(Component parent, string instanceId);

    public interface IComponentFactory
    {
        bool GetComponents(ref ComponentVersionManager cvm);
    }

    public class ComponentAgent
    {
        public ComponentAgent(DelegateFork fork, int version)
        {
            Fork = fork;
            Version = version;
        }

        public DelegateFork Fork { get; }
        public int Version { get; }
    }

    /// <summary>Component classes by class id, filled by the component factories; creates a component from its
    /// component id ("classId/instanceId").</summary>
    public class ComponentVersionManager
    {
        private static readonly Dictionary<string, ComponentAgent> agents = new Dictionary<string, ComponentAgent>();

        public bool Add(string classId, ComponentAgent agent)
        {
            if (agents.TryGetValue(classId, out var old) && old.Version >= agent.Version)
            {
                return false;
            }
            agents[classId] = agent;
            return true;
        }

        public static Component Create(string componentId, Component parent)
        {
            int cut = componentId?.LastIndexOf('/') ?? -1;
            if (cut <= 0 || !agents.TryGetValue(componentId.Substring(0, cut), out var agent))
            {
                return null;
            }
            return agent.Fork(parent, componentId.Substring(cut + 1));
        }
    }

    /// <summary>Where a component's children come from.</summary>
    public class ComponentCache
    {
        public ComponentCache() { }
        public ComponentCache(Component component) { }

        public virtual bool GetItems(out string[] items)
        {
            items = new string[0];
            return false;
        }
    }

    public class ComponentControl
    {
        public ComponentControl(Component component, ComponentCache cache)
        {
            Cache = cache;
        }

        public ComponentCache Cache { get; }
    }

    public enum ChildEvent { Add, Remove, FocusGained, FocusLost }

    public class AddToHomeManager
    {
        public enum AddToHomeFrom { NONE, APPS }
    }

    public partial class Component
    {
        protected ComponentControl m_control;
        private readonly List<Component> children = new List<Component>();

        /// <summary>A component asked the home to redraw it (UpdateItem / UpdateAll): the home's view layer listens.</summary>
        public static event Action<Component> Updated;

        /// <summary>A component re-read its children (UpdateAll): the home creates the views below it anew.</summary>
        public static event Action<Component> Reloaded;

        public Component(Component parent, string classId, string instanceId)
        {
            Parent = parent;
            ID = classId;
            InstanceID = instanceId;
        }

        public IList<Component> Children => children;
        public bool IsRunning { get; private set; }

        public static Component Alloc(Component parent, string instanceId) => null;

        /// <summary>Runs the component: its children (from its cache) are created and run.</summary>
        public virtual void Run(int syncCount = 0)
        {
            IsRunning = true;
            AppListManager.GetInstance().Add(this);
            UpdateElements();
            ReloadChild();
        }

        public virtual void OnShow() { }
        public virtual void OnHide() { }

        public virtual void OnExit()
        {
            IsRunning = false;
            AppListManager.GetInstance().Remove(this);
            foreach (var c in children.ToArray())
            {
                c.OnExit();
            }
            children.Clear();
        }

        public virtual void OnSelected(Element element) { }
        public virtual string VoiceName() => null;
        public virtual bool WantToFocus(ref int priority) => Visible;
        public virtual bool WantToAddSource(ref int priority, string componentId) => false;
        public virtual void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from) { }
        public virtual void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from) { }
        public virtual bool WantToAddApp(ref int priority, string storeId) => false;
        public virtual void AddApp(string storeId) { }
        public virtual void OnChildEvent(ChildEvent type, Component comp) { }

        /// <summary>Re-reads the children from the cache: new ones are created and run, gone ones exit.</summary>
        public void ReloadChild()
        {
            string[] items = null;
            if (m_control?.Cache == null || !m_control.Cache.GetItems(out items) || items == null)
            {
                items = new string[0];
            }
            var old = new List<Component>(children);
            children.Clear();
            foreach (string id in items)
            {
                var c = old.Find(o => ComponentID(o.ID, o.InstanceID) == id);
                if (c != null)
                {
                    old.Remove(c);
                    children.Add(c);
                    continue;
                }
                c = ComponentVersionManager.Create(id, this);
                if (c == null)
                {
                    continue;
                }
                children.Add(c);
                c.Run(0);
                OnChildEvent(ChildEvent.Add, c);
            }
            foreach (var o in old)
            {
                o.OnExit();
                OnChildEvent(ChildEvent.Remove, o);
            }
        }

        public void UpdateElements()
        {
            foreach (var e in Elements ?? new Element[0])
            {
                e?.Update();
            }
        }

        public void UpdateItem()
        {
            Updated?.Invoke(this);
        }

        /// <summary>Updates this component and all below it (children re-read, elements updated), then redraws.</summary>
        public void UpdateAll()
        {
            UpdateElements();
            foreach (var c in children.ToArray())
            {
                c.ReloadChild();
                c.UpdateAllQuiet();
            }
            Reloaded?.Invoke(this);
            UpdateItem();
        }

        private void UpdateAllQuiet()
        {
            UpdateElements();
            foreach (var c in children.ToArray())
            {
                c.ReloadChild();
                c.UpdateAllQuiet();
            }
        }
    }

    /// <summary>The running components, by class id.</summary>
    public class AppListManager : Singleton<AppListManager>
    {
        private readonly List<Component> running = new List<Component>();

        internal void Add(Component c)
        {
            if (!running.Contains(c))
            {
                running.Add(c);
            }
        }

        internal void Remove(Component c)
        {
            running.Remove(c);
        }

        public void GetComponents(string classId, ref List<Component> list)
        {
            list = list ?? new List<Component>();
            list.AddRange(running.FindAll(c => c.ID == classId));
        }
    }

    public static class CategoryManager
    {
        public static void UpdateChild(Component category)
        {
            category.ReloadChild();
            category.UpdateAll();
        }
    }

    public interface IContentStatusListener
    {
        void OnUpdate(string id);
    }

    /// <summary>The home's content store: data (JSON) and child lists by id; Notify tells the listeners of an id.</summary>
    public class PreviewManager : Singleton<PreviewManager>
    {
        private static readonly Dictionary<string, string> data = new Dictionary<string, string>();
        private static readonly Dictionary<string, List<string>> childs = new Dictionary<string, List<string>>();
        private static readonly List<KeyValuePair<string, IContentStatusListener>> listeners = new List<KeyValuePair<string, IContentStatusListener>>();

        public PreviewManager() { }

        public void Set(string id, string values, bool save)
        {
            lock (data)
            {
                data[id] = values;
            }
        }

        public void Set(string id, string key, string value, bool save)
        {
            lock (data)
            {
                var o = data.TryGetValue(id, out var s) && !string.IsNullOrEmpty(s) ? Newtonsoft.Json.Linq.JObject.Parse(s) : new Newtonsoft.Json.Linq.JObject();
                o[key] = value;
                data[id] = o.ToString(Newtonsoft.Json.Formatting.None);
            }
        }

        public void Get(string id, string key, ref string value)
        {
            string s = Data(id);
            value = string.IsNullOrEmpty(s) ? value : Newtonsoft.Json.Linq.JObject.Parse(s)[key]?.ToString() ?? value;
        }

        public string Data(string id)
        {
            lock (data)
            {
                return id != null && data.TryGetValue(id, out var s) ? s : null;
            }
        }

        public void SetChilds(string id, List<string> list, bool save)
        {
            lock (data)
            {
                childs[id] = new List<string>(list);
            }
        }

        public string[] Childs(string id)
        {
            lock (data)
            {
                return id != null && childs.TryGetValue(id, out var l) ? l.ToArray() : new string[0];
            }
        }

        public void Remove(string id, bool save)
        {
            lock (data)
            {
                data.Remove(id);
                childs.Remove(id);
            }
        }

        public void Update(string id) => Notify(id);

        public void Notify(string id)
        {
            KeyValuePair<string, IContentStatusListener>[] all;
            lock (listeners)
            {
                all = listeners.ToArray();
            }
            foreach (var l in all)
            {
                if (l.Key == id)
                {
                    l.Value.OnUpdate(id);
                }
            }
        }

        public void RegisterContentStatusListener(IContentStatusListener listener, string id)
        {
            lock (listeners)
            {
                listeners.Add(new KeyValuePair<string, IContentStatusListener>(id, listener));
            }
        }

        public void UnregisterContentStatusListener(IContentStatusListener listener, string id)
        {
            lock (listeners)
            {
                listeners.RemoveAll(l => l.Key == id && l.Value == listener);
            }
        }
    }

    public enum CompEventType { Run, Selected, Show, Hide, Focused, Exit }
    public enum CompNotifyType { None }

    public static class Mask
    {
        [Flags]
        public enum EventType : uint { Run = 1, Selected = 2, Show = 4, Hide = 8, Focused = 16, Exit = 32 }
    }

    public interface IComponentListener
    {
        bool OnCompPreCondition(CompEventType eventType, object obj);
        void OnCompPostCondition(CompEventType eventType, object obj);
        void OnCompNotify(CompNotifyType notifyType, object obj);
    }

    /// <summary>Listeners of component events (run, select, show, hide, focus), by mask.</summary>
    public class ComponentObserver : Singleton<ComponentObserver>
    {
        private readonly Dictionary<IComponentListener, uint> subscribers = new Dictionary<IComponentListener, uint>();

        public void SubscribeListener(IComponentListener listener, uint mask)
        {
            subscribers[listener] = mask;
        }

        public void UnsubscribeListener(IComponentListener listener, uint mask)
        {
            subscribers.Remove(listener);
        }
    }

    /// <summary>Values of the home's database that components watch.</summary>
    public class Vdb : Singleton<Vdb>
    {
        public enum StringKey { CURRENT_PAGE }
        public enum IntegerKey { NONE }

        private readonly Dictionary<StringKey, List<IChangeValue>> listeners = new Dictionary<StringKey, List<IChangeValue>>();

        public void RegisterListener(StringKey key, IChangeValue listener)
        {
            if (!listeners.TryGetValue(key, out var l))
            {
                listeners[key] = l = new List<IChangeValue>();
            }
            l.Add(listener);
        }
    }

    public interface IChangeValue
    {
        void OnChangeValue(Vdb.StringKey key, string value);
        void OnChangeValue(Vdb.IntegerKey key, int value);
        void OnChangeValue(string key, object value);
    }
}
