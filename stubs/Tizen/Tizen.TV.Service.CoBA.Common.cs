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
            public Object() { }
            public Object(object value) { Value = value; }
            public object Value { get; }
        }

        /// <summary>Runs the callback on the main loop.</summary>
        public static void Send<T>(FunctionCallback<T> callback, T obj, bool checkDeadlock = true, Priority priority = Priority.PRIORITY_NORMAL)
        {
            if (callback != null)
            {
                Platform.Post(() => callback(obj));
            }
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj, Priority priority) => Send(callback, obj, true, priority);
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
        public static bool IsTheWall => Platform.GetBool("com.quavilor/featureconf/product.the_wall");
    }

    public static class DB
    {
        public static string PACKAGE_NAME => Tizen.Applications.Application.Current?.ApplicationInfo.ApplicationId;
        /// <summary>The home package's folder (this program's folder, as every package here), ending in '/'.</summary>
        public static string PATH_ROOT => AppContext.BaseDirectory;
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
            global::System.Threading.Interlocked.Increment(ref Platform.Working);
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
                finally
                {
                    global::System.Threading.Interlocked.Decrement(ref Platform.Working);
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
}

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>Times a block of work into the log.</summary>
    public class CheckTime : IDisposable
    {
        private readonly string name;
        private readonly DateTime start = DateTime.Now;

        public CheckTime(string name, string tag = "")
        {
            this.name = name + " " + tag;
        }

        public void Dispose()
        {
            Platform.Log("D", "CoBA", name + " took " + (DateTime.Now - start).TotalMilliseconds + " ms", "", "", 0);
        }
    }

    public interface IFSDownloadManagerListener
    {
        void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url);
    }

    /// <summary>Downloads an image URL into a file on a worker thread; the listener hears the result on the main loop.</summary>
    public class FSDownloadManager
    {
        public class FSUrl
        {
            public FSUrl(string packageName, string caId, string url)
            {
                PackageName = packageName;
                CaId = caId;
                Url = url;
            }

            public string PackageName { get; }
            public string CaId { get; }
            public string Url { get; }
            public string FilePath { get; set; }
            public string fullfilename => FilePath;
            public string key => CaId;
        }

        public class FSInit
        {
            public string ImagePath { get; set; }
            public int DownloadableMax { get; set; }
            public int MaxSize { get; set; }
            public int MaxFileSize { get; set; }
        }

        private static FSInit settings;
        private readonly List<IFSGlobalHandler> handlers = new List<IFSGlobalHandler>();
        private readonly Dictionary<string, string> done = new Dictionary<string, string>();

        public static void Initialize(FSInit init) => settings = init;
        public static void Finish() => settings = null;
        public void Clear() { lock (done) { done.Clear(); } }
        public bool RemoveImage(string url) { lock (done) { return url != null && done.Remove(url); } }
        public void SubscribeHandler(IFSGlobalHandler handler) => handlers.Add(handler);
        public void UnsubscribeHandler(IFSGlobalHandler handler) => handlers.Remove(handler);

        /// <summary>The Store's form: the image servers of the catalogue are not reachable here, so the request is
        /// answered as failed and the callers keep their default images.</summary>
        public void RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener)
        {
            Platform.Log("I", "FSDownloadManager", "image not reachable: " + url?.Url, "", "", 0);
            Platform.Post(() =>
            {
                listener?.OnDownloadComplete(false, url);
                foreach (var h in handlers.ToArray())
                {
                    h.OnDownloadComponet(url, FSDLResult.FAIL);
                }
            });
        }

        /// <summary>The local file of a downloaded URL, or null before it is downloaded.</summary>
        public string GetPath(string url, bool check = true)
        {
            lock (done)
            {
                return url != null && done.TryGetValue(url, out var path) && global::System.IO.File.Exists(path) ? path : null;
            }
        }

        private static readonly global::System.Net.Http.HttpClient client = new global::System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public void RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener, string filePath)
        {
            url.FilePath = filePath;
            global::System.Threading.Tasks.Task.Run(async () =>
            {
                bool ok = false;
                try
                {
                    byte[] bytes = await client.GetByteArrayAsync(url.Url);
                    global::System.IO.Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(global::System.IO.Path.GetFullPath(filePath)));
                    global::System.IO.File.WriteAllBytes(filePath, bytes);
                    lock (done)
                    {
                        done[url.Url] = filePath;
                    }
                    ok = true;
                }
                catch (Exception e)
                {
                    Platform.Log("W", "CoBA", "download " + url.Url + " failed: " + e.Message, "", "", 0);
                }
                Platform.Post(() => listener?.OnDownloadComplete(ok, url));
            });
        }
    }
}
