// Stand-in for the platform library `Tizen.TV.Service.CoBA.Common` (CoBA): singletons, logging, the config
// adapter over vconf, network and system properties. Written from the callers in this repo.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Common
{
    public class Singleton<T> where T : class
    {
        private static T instance;
        private static readonly object padlock = new object();

        public static T GetInstance()
        {
            lock (padlock)
            {
                return instance ??= (T)Activator.CreateInstance(typeof(T), true);
            }
        }

        public static T Instance => GetInstance();
    }

    public static class Log
    {
        private const string TAG = "CoBA";
        public static void E(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Error(TAG, msg, file, func, line);
        public static void I(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Info(TAG, msg, file, func, line);
        public static void D(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Debug(TAG, msg, file, func, line);
        public static void W(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Warn(TAG, msg, file, func, line);
    }

    public interface IConfigIntListener
    {
        void OnChange(FSConfigAdapter.IntKey key, int changedValue);
    }

    /// <summary>Named configuration values, kept in vconf.</summary>
    public class FSConfigAdapter : Singleton<FSConfigAdapter>
    {
        public enum IntKey { DB_HIGH_CONSTRAST }
        public enum StrKey { NETWORK_TYPE, CURRENT_PAGE }

        private static readonly Dictionary<IntKey, string> intKeys = new Dictionary<IntKey, string>
        {
            { IntKey.DB_HIGH_CONSTRAST, "db/menu/system/accessibility/highcontrast" },
        };

        private static readonly Dictionary<StrKey, string> strKeys = new Dictionary<StrKey, string>
        {
            { StrKey.NETWORK_TYPE, "db/menu/network/network_type" },
            { StrKey.CURRENT_PAGE, "memory/coba/current_page" },
        };

        private readonly Dictionary<(IntKey, IConfigIntListener), Vconf.VconfCallBack> listeners = new Dictionary<(IntKey, IConfigIntListener), Vconf.VconfCallBack>();

        public bool GetConfigStr(StrKey key, out string value)
        {
            value = Vconf.GetString(strKeys[key]);
            return value != null;
        }

        public bool GetConfigInt(IntKey key, out int value)
        {
            return Vconf.GetInt(intKeys[key], out value) == 0;
        }

        public void RegisterConfigIntChanged(IntKey key, IConfigIntListener listener)
        {
            if (listeners.ContainsKey((key, listener)))
            {
                return;
            }
            Vconf.VconfCallBack cb = (node, data) =>
            {
                var keyNode = global::System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
                listener.OnChange(key, Vconf.KeynodeGetInt(ref keyNode));
            };
            listeners[(key, listener)] = cb;
            Vconf.NotifyKeyChanged(intKeys[key], cb, IntPtr.Zero);
        }

        public void UnregisterConfigIntChanged(IntKey key, IConfigIntListener listener)
        {
            if (listeners.Remove((key, listener), out var cb))
            {
                Vconf.IgnoreKeyChanged(intKeys[key], cb);
            }
        }
    }

    public static class FSEventManager
    {
        public static void Initialize() { }

        public delegate void FunctionCallback<T>(T obj);

        public enum Priority { PRIORITY_LOW, PRIORITY_NORMAL, PRIORITY_HIGH, NORMAL = PRIORITY_NORMAL, MidHigh = PRIORITY_HIGH }

        public class Object
        {
        }

        /// <summary>Runs the callback on the main loop.</summary>
        public static void Send<T>(FunctionCallback<T> callback, T obj, bool checkDeadlock = true, Priority priority = Priority.PRIORITY_NORMAL)
        {
            if (callback != null)
            {
                Platform.Post(() => callback(obj));
            }
        }
    }

    public static class FSNetworkUtil
    {
        /// <summary>Connected when the network state (`memory/dnet/status`) is not 0.</summary>
        public static bool FlagNetworkConnected() => Platform.GetInt("memory/dnet/status") != 0;
    }

    public static class FSSystemProperty
    {
        public static bool IsTizenLite => Platform.GetBool("com.quavilor/featureconf/tizen_lite");
        public static bool IsB2BSupport => Platform.GetBool("com.quavilor/featureconf/b2b.support");
    }

    public static class DB
    {
        public static string PACKAGE_NAME => Tizen.Applications.Application.Current?.ApplicationInfo.ApplicationId;
        public static void Initialize(string packageName, object option) { }
    }

    public delegate object WorkerTask(object param);

    /// <summary>Background work on a worker thread.</summary>
    public static class FSParallelThread
    {
        public static void Task(WorkerTask task, object param = null, bool waitResult = false, int timeout = 0)
        {
            if (task == null)
            {
                return;
            }
            var t = global::System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    task(param);
                }
                catch (Exception e)
                {
                    Platform.Log("E", "CoBA", "worker task failed: " + e, "", "", 0);
                }
            });
            if (waitResult)
            {
                t.Wait(timeout > 0 ? timeout : -1);
            }
        }
        public static void Initialize(int threadCount) { }
    }

    public static class FSLogger
    {
        public static string GetEnumName(Enum value) => value?.ToString();
        public static void Debug(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Debug("CoBA", msg, file, func, line);
        public static void Error(string msg = "", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Tizen.InternalLog.Error("CoBA", msg, file, func, line);
        public static void Initialize(string packageName, string tag, string logFile, string option) { }
    }

    /// <summary>Package-service definitions: how an app was installed (WAS `installed_source_type`).</summary>
    public static class NpsDefine
    {
        public static class AppInstallType
        {
            public const string STORE = "0";
            public const string PRELOAD = "1";
            public const string OTHER = "2";
        }
    }

    public enum FSDLResult { SUCCESS = 0, SKIP, FAIL }

    public interface IFSGlobalHandler
    {
        void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult result);
    }

    public interface IFSDownloadManagerListener
    {
        void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url);
    }

    /// <summary>The image download cache. The image servers are not reachable here: a request is answered as
    /// failed, so the callers keep their default images.</summary>
    public class FSDownloadManager
    {
        public class FSInit
        {
            public string ImagePath { get; set; }
            public int DownloadableMax { get; set; }
            public int MaxSize { get; set; }
            public int MaxFileSize { get; set; }
        }

        public class FSUrl
        {
            public string appId;
            public string key;
            public string url;
            public string fullfilename;

            public FSUrl(string appId, string key, string url)
            {
                this.appId = appId;
                this.key = key;
                this.url = url;
            }

            public override string ToString() => url;
        }

        private static FSInit settings;
        private readonly global::System.Collections.Generic.Dictionary<string, string> paths = new global::System.Collections.Generic.Dictionary<string, string>();
        private readonly global::System.Collections.Generic.List<IFSGlobalHandler> handlers = new global::System.Collections.Generic.List<IFSGlobalHandler>();

        public static void Initialize(FSInit init) => settings = init;
        public static void Finish() => settings = null;

        public string GetPath(string url) => url != null && paths.TryGetValue(url, out var p) ? p : null;

        public void RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener)
        {
            Platform.Log("I", "FSDownloadManager", "image not reachable: " + url?.url, "", "", 0);
            Platform.Post(() =>
            {
                listener?.OnDownloadComplete(false, url);
                foreach (var h in handlers.ToArray())
                {
                    h.OnDownloadComponet(url, FSDLResult.FAIL);
                }
            });
        }

        public void Clear() => paths.Clear();
        public bool RemoveImage(string url) => url != null && paths.Remove(url);
        public void SubscribeHandler(IFSGlobalHandler handler) => handlers.Add(handler);
        public void UnsubscribeHandler(IFSGlobalHandler handler) => handlers.Remove(handler);
    }
}
