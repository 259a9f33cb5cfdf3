// Stand-in for the platform library `Tizen.TV.Service.Flux.SAF` (the SAF application framework): the event
// mediator, data collections and view models, local storage, the focus manager wrapper, base views and the
// UI task scheduler. Written from the callers in this repo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    public delegate void _EventHandler(object o);

    /// <summary>JSON text to and from LitJson data.</summary>
    public static class JsonHelper
    {
        public static LitJson.JsonData ParseJson(string json) => string.IsNullOrEmpty(json) ? null : LitJson.JsonMapper.ToObject(json);
        public static T ParseJson<T>(string json) => global::System.Text.Json.JsonSerializer.Deserialize<T>(json);
        public static string Convert2Json(object value) => value is LitJson.JsonData d ? d.ToJson() : global::System.Text.Json.JsonSerializer.Serialize(value);
    }

    /// <summary>Named events: On adds a handler, Trigger calls the handlers of that name, Remove takes them away.</summary>
    public static class EventMediator
    {
        private static readonly Dictionary<string, _EventHandler> table = new Dictionary<string, _EventHandler>();

        public static void On(string name, _EventHandler handler)
        {
            lock (table)
            {
                table[name] = table.TryGetValue(name, out var h) ? h + handler : handler;
            }
        }

        public static void Remove(string name, _EventHandler handler = null)
        {
            lock (table)
            {
                if (!table.TryGetValue(name, out var h))
                {
                    return;
                }
                h = handler == null ? null : h - handler;
                if (h == null)
                {
                    table.Remove(name);
                }
                else
                {
                    table[name] = h;
                }
            }
        }

        public static void Trigger(string name, object para = null)
        {
            _EventHandler h;
            lock (table)
            {
                table.TryGetValue(name, out h);
            }
            h?.Invoke(para);
        }
    }

    /// <summary>A list of models.</summary>
    public class DataCollectionBase
    {
        public List<object> DataList { get; set; } = new List<object>();
        public int ModelSize => DataList?.Count ?? 0;
        public virtual void AddModel(object model) => InsertModel(DataList.Count, model);
        public virtual void InsertModel(int index, object model, bool notify = true)
        {
            index = Math.Min(Math.Max(index, 0), DataList.Count);
            DataList.Insert(index, model);
            if (notify)
            {
                OnCollectionChanged(new global::System.Collections.Specialized.NotifyCollectionChangedEventArgs(global::System.Collections.Specialized.NotifyCollectionChangedAction.Add, model, index));
            }
        }
        public virtual void RemoveModel(int index)
        {
            if (index >= 0 && index < DataList.Count)
            {
                RemoveModel(index, true, 1);
            }
        }
        public object GetModel(int index) => index >= 0 && index < ModelSize ? DataList[index] : null;
        public List<object> GetDataList() => DataList;
        public virtual void ClearAll() => DataList.Clear();

        // Members the Store (009) calls: the list tells its views what changed.
        public event global::System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        protected void OnCollectionChanged(global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => CollectionChanged?.Invoke(this, e);

        public virtual void RemoveModel(int index, bool notify, int count = 1)
        {
            for (int i = 0; i < count && index >= 0 && index < DataList.Count; i++)
            {
                object old = DataList[index];
                DataList.RemoveAt(index);
                if (notify)
                {
                    OnCollectionChanged(new global::System.Collections.Specialized.NotifyCollectionChangedEventArgs(global::System.Collections.Specialized.NotifyCollectionChangedAction.Remove, old, index));
                }
            }
        }

        public virtual void MoveModel(int fromIndex, int toIndex)
        {
            if (fromIndex < 0 || fromIndex >= DataList.Count || toIndex < 0 || toIndex >= DataList.Count)
            {
                return;
            }
            object item = DataList[fromIndex];
            DataList.RemoveAt(fromIndex);
            DataList.Insert(toIndex, item);
            OnCollectionChanged(new global::System.Collections.Specialized.NotifyCollectionChangedEventArgs(global::System.Collections.Specialized.NotifyCollectionChangedAction.Move, item, toIndex, fromIndex));
        }
    }

    public class ViewModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public IBaseView View { get; private set; }
        protected List<DataCollectionBase> Collections { get; } = new List<DataCollectionBase>();
        public List<DataCollectionBase> DataCollectionList => Collections;

        public void ClearAll()
        {
            foreach (var c in Collections)
            {
                c.ClearAll();
            }
        }

        public ViewModelBase() { }
        public ViewModelBase(object model) { }
        public ViewModelBase(IBaseView view) { View = view; }

        /// <summary>Stores the value and tells the bound views which property changed.</summary>
        protected bool SetProperty<T>(ref T field, T value, [global::System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        public void AddCollection(DataCollectionBase collection)
        {
            if (collection != null && !Collections.Contains(collection))
            {
                Collections.Add(collection);
            }
        }
    }

    /// <summary>Key-value storage of the app, kept in memory for the run.</summary>
    public class LocalStorage
    {
        public static LocalStorage instance = new LocalStorage();
        public static LocalStorage Instance => instance;
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();

        private string file;

        /// <summary>Given a storage file path, the items are kept in that file (its name, under the setting
        /// `local_storage_dir`, default the program's data/ folder), so they are there on the next start.</summary>
        public void Init(string appId = null)
        {
            if (appId == null || !appId.StartsWith("/"))
            {
                return;
            }
            // A file in a folder of this machine (a USB storage) is kept where it is; a device path goes under the folder.
            string dir = global::System.IO.Directory.Exists(global::System.IO.Path.GetDirectoryName(appId)) ? null : Platform.Get("local_storage_dir", global::System.IO.Path.Combine(AppContext.BaseDirectory, "data"));
            file = dir == null ? appId : global::System.IO.Path.Combine(dir, global::System.IO.Path.GetFileName(appId));
            lock (items)
            {
                items.Clear();
                if (global::System.IO.File.Exists(file))
                {
                    foreach (var kv in global::System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(global::System.IO.File.ReadAllText(file)))
                    {
                        items[kv.Key] = kv.Value;
                    }
                }
            }
        }

        private void Save()
        {
            if (file != null)
            {
                global::System.IO.Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(file));
                global::System.IO.File.WriteAllText(file, Newtonsoft.Json.JsonConvert.SerializeObject(items));
            }
        }

        /// <summary>An item not set in this run is the one the device kept: the setting local_storage/KEY.</summary>
        public string GetItem(string key) { lock (items) { return items.TryGetValue(key, out var v) ? v : Platform.Get("local_storage/" + key); } }
        public void SetItem(string key, string value) { lock (items) { items[key] = value; Save(); } }
        public void RemoveItem(string key) { lock (items) { items.Remove(key); Save(); } }
        public void Clear() { lock (items) { items.Clear(); Save(); } }
    }

    public class SAFFocusMgr
    {
        private static readonly SAFFocusMgr instance = new SAFFocusMgr();
        public static SAFFocusMgr GetInstance() => instance;
        public FluxView GetFocus() => FocusManager.Instance.GetCurrentFocusView() as FluxView;
        public void SetFocus(View view, bool animation = false) => FocusManager.Instance.SetCurrentFocusView(view);
        public FluxView DeactiveFocusedView { get; set; }
        public void ClearFocus() => FocusManager.Instance.ClearFocus();
    }

    public class ViewInfo
    {
        public string uuid;
        public object param;
        public object SearchYouTubeAdditionalParam;
        public ViewInfoItem currentViewInfo = new ViewInfoItem();
        public ViewInfoItem navigateViewInfo = new ViewInfoItem();
    }

    /// <summary>A view of a SAF app or plug-in.</summary>
    public class SAFBaseView
    {
        public virtual void RenderView(ViewInfo info = null) { }
        public virtual void ShowView(ViewInfo info = null) { }
        public virtual void HideView(ViewInfo info = null) { }
        public virtual void DestroyView(ViewInfo info = null) { }
        public virtual void UpdateView(ViewInfo info = null) { }
        public virtual void PauseView(ViewInfo info = null) { }
        public virtual void WinFocusChange(bool focusGained) { }
    }

    /// <summary>Runs continuations on the main loop.</summary>
    public class UITaskSchedulerService
    {
        public static UITaskSchedulerService Instance { get; } = new UITaskSchedulerService();
        private readonly LoopScheduler scheduler = new LoopScheduler();
        public TaskScheduler GetUITaskScheduler() => scheduler;

        private class LoopScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) => Platform.Post(() => TryExecuteTask(task));
            protected override bool TryExecuteTaskInline(Task task, bool previouslyQueued) => Thread.CurrentThread == Platform.MainThread && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => Enumerable.Empty<Task>();
        }
    }

    /// <summary>What a view hands to the next view (navigateViewInfo) and keeps for its own return (currentViewInfo).</summary>
    public class ViewInfoItem
    {
        public string ViewID;
        public object Parameter;
        public FluxView FocusWidget;
        public string focusWidgetID;
        public FluxView ParentView;
        public bool IsDestroyView;
    }

    public class PropertyChangedEventArgs : global::System.ComponentModel.PropertyChangedEventArgs
    {
        public PropertyChangedEventArgs(string propertyName) : base(propertyName) { }
    }

    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);

    /// <summary>A model whose property changes are told to its views.</summary>
    public class ModelBase
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName, object value = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A view the Router creates by its class name and shows, hides, pauses and resumes.</summary>
    public interface IBaseView
    {
        void RenderView(ViewInfo viewInfo = null);
        void ShowView(ViewInfo viewInfo = null);
        void HideView(ViewInfo viewInfo = null);
        void ResumeView(ViewInfo viewInfo = null);
        void PauseView(ViewInfo viewInfo = null);
        void DestroyView(ViewInfo viewInfo = null);
    }

    /// <summary>The focused widget as SAF hands it round.</summary>
    public class FluxViewEx
    {
        public FluxView FocusWidget { get; set; }
        public int FocusWidgetGroupIndex { get; set; } = -1;
        public int FocusWidgetItemIndex { get; set; } = -1;
        public void Dispose() => FocusWidget = null;
    }

    /// <summary>The app's view stack. Navigate creates the view of that class name in the app (once), hides the
    /// current view and shows the new one; Back hides the top view and shows the one below it again with the
    /// ViewInfo it was left with.</summary>
    public class Router
    {
        private static readonly Router instance = new Router();
        private readonly Dictionary<string, IBaseView> views = new Dictionary<string, IBaseView>();
        private readonly List<KeyValuePair<string, ViewInfo>> history = new List<KeyValuePair<string, ViewInfo>>();

        public static Router GetInstance() => instance;

        private IBaseView GetView(string name, global::System.Reflection.Assembly caller = null)
        {
            if (views.TryGetValue(name, out var view))
            {
                return view;
            }
            // the program's views, then a plug-in's own
            var type = new[] { global::System.Reflection.Assembly.GetEntryAssembly(), caller }.Where(a => a != null)
                .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && typeof(IBaseView).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null)
            {
                Platform.Log("E", "SAF", "no view named " + name, "", "", 0);
                return null;
            }
            view = (IBaseView)Activator.CreateInstance(type, true);
            var nameProperty = type.GetProperty("ViewName");
            if (nameProperty != null && nameProperty.CanWrite && nameProperty.GetValue(view) == null)
            {
                nameProperty.SetValue(view, name);
            }
            views[name] = view;
            return view;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Navigate(string name, ViewInfo viewInfo = null, object from = null, object to = null)
        {
            viewInfo ??= new ViewInfo();
            bool fresh = !views.ContainsKey(name);
            var view = GetView(name, global::System.Reflection.Assembly.GetCallingAssembly());
            if (view == null)
            {
                return;
            }
            if (history.Count > 0)
            {
                var top = history[history.Count - 1];
                history[history.Count - 1] = new KeyValuePair<string, ViewInfo>(top.Key, viewInfo);
                if (!IsPopup(name))
                {
                    views[top.Key].HideView(viewInfo);
                }
                if (top.Key == name)
                {
                    history.RemoveAt(history.Count - 1);
                }
                else
                {
                    history.RemoveAll(h => h.Key == name);
                }
            }
            history.Add(new KeyValuePair<string, ViewInfo>(name, viewInfo));
            if (fresh)
            {
                view.RenderView(viewInfo);
            }
            view.ShowView(viewInfo);
        }

        public void Back(ViewInfo viewInfo = null)
        {
            if (history.Count == 0)
            {
                return;
            }
            var top = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            views[top.Key].HideView(viewInfo ?? top.Value);
            if (history.Count > 0 && !IsPopup(top.Key))
            {
                var below = history[history.Count - 1];
                views[below.Key].ShowView(viewInfo ?? below.Value);
            }
        }

        public void ClearHistory(bool keepCurrent) => ClearHistory();

        public void ClearHistory()
        {
            if (history.Count > 1)
            {
                history.RemoveRange(0, history.Count - 1);
            }
        }

        /// <summary>A popup view (named ...Popup...) shows over the page under it, which stays shown.</summary>
        private static bool IsPopup(string name) => name.Contains("Popup");

        public int GetListCount() => history.Count(h => !IsPopup(h.Key));
        public string GetCurViewName() => history.Count > 0 ? history[history.Count - 1].Key : null;
        public IBaseView GetCurrentView() => history.Count > 0 ? views[history[history.Count - 1].Key] : null;
    }

    public class RouterController
    {
        private static readonly RouterController instance = new RouterController();
        public static RouterController GetInstance() => instance;
        public IBaseView GetCurrentView() => Router.GetInstance().GetCurrentView();
    }
}
