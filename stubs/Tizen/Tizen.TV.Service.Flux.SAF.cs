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
        public virtual void AddModel(object model) => DataList.Add(model);
        public virtual void InsertModel(int index, object model, bool notify = false) => DataList.Insert(Math.Min(Math.Max(index, 0), DataList.Count), model);
        public virtual void RemoveModel(int index)
        {
            if (index >= 0 && index < DataList.Count)
            {
                DataList.RemoveAt(index);
            }
        }
        public object GetModel(int index) => index >= 0 && index < ModelSize ? DataList[index] : null;
        public List<object> GetDataList() => DataList;
        public virtual void ClearAll() => DataList.Clear();
    }

    public class ViewModelBase
    {
        public ViewModelBase() { }
        public ViewModelBase(object model) { }
    }

    /// <summary>Key-value storage of the app, kept in memory for the run.</summary>
    public class LocalStorage
    {
        public static LocalStorage instance = new LocalStorage();
        public static LocalStorage Instance => instance;
        private readonly Dictionary<string, string> items = new Dictionary<string, string>();

        /// <summary>A storage file in a folder of this machine (a USB storage) is read and written as JSON; others stay in memory.</summary>
        public void Init(string appId = null)
        {
            if (appId != null && global::System.IO.Path.IsPathRooted(appId) && global::System.IO.Directory.Exists(global::System.IO.Path.GetDirectoryName(appId)))
            {
                file = appId;
                if (global::System.IO.File.Exists(file))
                {
                    foreach (var kv in Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(global::System.IO.File.ReadAllText(file)) ?? new Dictionary<string, string>())
                    {
                        items[kv.Key] = kv.Value;
                    }
                }
            }
        }
        private string file;
        /// <summary>An item not set in this run is the one the device kept: the setting local_storage/KEY.</summary>
        public string GetItem(string key) { lock (items) { return items.TryGetValue(key, out var v) ? v : Platform.Get("local_storage/" + key); } }
        public void SetItem(string key, string value) { lock (items) { items[key] = value; if (file != null) { global::System.IO.File.WriteAllText(file, Newtonsoft.Json.JsonConvert.SerializeObject(items)); } } }
        public void RemoveItem(string key) { lock (items) { items.Remove(key); } }
        public void Clear() { lock (items) { items.Clear(); } }
    }

    public class SAFFocusMgr
    {
        private static readonly SAFFocusMgr instance = new SAFFocusMgr();
        public static SAFFocusMgr GetInstance() => instance;
        public FluxView GetFocus() => FocusManager.Instance.GetCurrentFocusView() as FluxView;
        public void SetFocus(View view, bool animation = false) => FocusManager.Instance.SetCurrentFocusView(view);
    }

    public class ViewInfo
    {
        public string uuid;
        public object param;
        public object SearchYouTubeAdditionalParam;
        public NavigateViewInfo navigateViewInfo = new NavigateViewInfo();
    }

    public class NavigateViewInfo
    {
        public object Parameter;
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
}
