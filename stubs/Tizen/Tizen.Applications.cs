// Stand-in for the platform API `Tizen.Applications`: the application life cycle run as a text program loop
// (launch request from the command line, then commands on standard input), app controls and running contexts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.Applications
{
    public class ApplicationInfo : IDisposable
    {
        public string ApplicationId { get; internal set; }
        public string PackageId { get; internal set; }
        internal ApplicationInfo() { }
        /// <summary>An installed app: its program lies at /usr/apps/APPID/bin/APPID.</summary>
        public ApplicationInfo(string applicationId) { ApplicationId = applicationId; PackageId = applicationId; }
        public string ExecutablePath => "/usr/apps/" + ApplicationId + "/bin/" + ApplicationId;
        public string SharedResourcePath => AppContext.BaseDirectory.TrimEnd('/', '\\') + "/";
        public void Dispose() { }
        /// <summary>The app's metadata: the setting `app_metadata/APPID`, a JSON object of key and value.</summary>
        public IDictionary<string, string> Metadata => System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(Platform.Get("app_metadata/" + ApplicationId, "{}"));
    }

    public class DirectoryInfo
    {
        public string Resource => Path.Combine(AppContext.BaseDirectory, "res") + "/";
        public string Data => Path.Combine(AppContext.BaseDirectory, "data") + "/";
        public string SharedResource => Resource;
    }

    public class LocaleChangedEventArgs : EventArgs
    {
        public LocaleChangedEventArgs(string locale) { Locale = locale; }
        public string Locale { get; }
    }

    public class LowMemoryEventArgs : EventArgs { }

    public class AppControlReceivedEventArgs : EventArgs
    {
        public AppControlReceivedEventArgs(ReceivedAppControl appControl) { ReceivedAppControl = appControl; }
        public ReceivedAppControl ReceivedAppControl { get; }
    }

    public abstract class Application : IDisposable
    {
        public static Application Current { get; private set; }
        public ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo();
        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();
        public string Name => ApplicationInfo.ApplicationId;
        public string Version => typeof(Application).Assembly.GetName().Version?.ToString() ?? "1.0.0";

        protected Application()
        {
            Current = this;
            ApplicationInfo.ApplicationId = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name;
            ApplicationInfo.PackageId = ApplicationInfo.ApplicationId;
        }

        public abstract void Run(string[] args);
        public abstract void Exit();
        public void Dispose() { }
    }

    /// <summary>The life cycle as GUIDE.md describes it, on one main-loop thread.</summary>
    public class CoreApplication : Application
    {
        private bool exitRequested;
        private bool created;
        internal bool Resumed { get; private set; }

        public event EventHandler Created;

        protected virtual void OnCreate() { Created?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnTerminate() { }
        protected virtual void OnLocaleChanged(LocaleChangedEventArgs e) { }
        protected virtual void OnRegionFormatChanged(EventArgs e) { }
        protected virtual void OnLowMemory(EventArgs e) { }
        protected virtual void OnLowMemory(LowMemoryEventArgs e) { }
        protected virtual void OnLowBattery(EventArgs e) { }

        /// <summary>Whether the app shows a window; a hidden window pauses the app.</summary>
        internal virtual bool IsVisible => true;

        internal void RequestResume()
        {
            Platform.Post(() =>
            {
                if (created && !Resumed && !exitRequested && IsVisible)
                {
                    Resumed = true;
                    OnResume();
                }
            });
        }

        internal void RequestPause()
        {
            Platform.Post(() =>
            {
                if (Resumed)
                {
                    Resumed = false;
                    OnPause();
                }
            });
        }

        internal static ReceivedAppControl ParseRequest(IList<string> args, string selfId)
        {
            var ac = new ReceivedAppControl { ApplicationId = selfId, Operation = AppControlOperations.Default, CallerApplicationId = "" };
            for (int i = 0; i < args.Count; i++)
            {
                string a = args[i];
                string next = i + 1 < args.Count ? args[i + 1] : "";
                switch (a)
                {
                    case "--operation": ac.Operation = next; i++; break;
                    case "--app-id": ac.ApplicationId = next; i++; break;
                    case "--caller": ac.CallerApplicationId = next; i++; break;
                    case "--uri": ac.Uri = next; i++; break;
                    case "--extra":
                        int eq = next.IndexOf('=');
                        if (eq > 0)
                        {
                            ac.ExtraData.Add(next.Substring(0, eq), next.Substring(eq + 1));
                        }
                        i++;
                        break;
                }
            }
            return ac;
        }

        internal static List<string> SplitArgs(string line)
        {
            var list = new List<string>();
            var cur = new System.Text.StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '\\' && i + 1 < line.Length && line[i + 1] == '"') { cur.Append('"'); any = true; i++; }
                else if (c == '"') { quoted = !quoted; any = true; }
                else if (c == ' ' && !quoted) { if (any) { list.Add(cur.ToString()); cur.Clear(); any = false; } }
                else { cur.Append(c); any = true; }
            }
            if (any)
            {
                list.Add(cur.ToString());
            }
            return list;
        }

        private void DeliverAppControl(ReceivedAppControl ac)
        {
            OnAppControlReceived(new AppControlReceivedEventArgs(ac));
        }

        private static bool IsBackgroundLaunch(ReceivedAppControl ac)
        {
            return ac.ExtraData.TryGet("launch_type", out string t) && t == "preload"
                || ac.ExtraData.TryGet("__K_BG_LAUNCH", out string b) && b == "enable";
        }

        /// <summary>
        /// The platform runs its own event loop and raises these callbacks from system events. Here
        /// OnCreate, the first app control and resume come from the command-line arguments. Each
        /// line of standard input is then run as a command until Exit is called or input ends, and
        /// pause and terminate follow.
        /// </summary>
        public override void Run(string[] args)
        {
            Platform.MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LoopContext());
            Platform.Watch("db/menu_widget/language", lang => OnLocaleChanged(new LocaleChangedEventArgs(lang)));

            OnCreate();
            created = true;
            var first = ParseRequest(args, ApplicationInfo.ApplicationId);
            DeliverAppControl(first);
            if (!IsBackgroundLaunch(first))
            {
                RequestResume();
            }
            Platform.Pump(0);

            string line;
            while (!exitRequested && (line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int sp = line.IndexOf(' ');
                string cmd = sp < 0 ? line : line.Substring(0, sp);
                string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                try
                {
                    RunCommand(cmd, rest);
                }
                catch (Exception e)
                {
                    Platform.Log("E", "Platform", $"command '{line}' failed: {e}", "", "", 0);
                }
                Platform.Pump(0);
            }
            Platform.Pump(0);
            if (Resumed)
            {
                Resumed = false;
                OnPause();
            }
            OnTerminate();
            Platform.RunPosted();
            Console.Out.Flush();
        }

        private void RunCommand(string cmd, string rest)
        {
            switch (cmd)
            {
                case "key":
                    Tizen.NUI.Window.DeliverKey(rest);
                    break;
                case "keydown":
                    Tizen.NUI.Window.DeliverKey(rest, Tizen.NUI.Key.StateType.Down);
                    break;
                case "keyup":
                    Tizen.NUI.Window.DeliverKey(rest, Tizen.NUI.Key.StateType.Up);
                    break;
                case "text":
                    Tizen.NUI.Window.DeliverText(rest);
                    break;
                case "ime":
                    Tizen.TV.FLUX.Component.InputFieldStack.DeliverImeCommand(rest);
                    break;
                case "appcontrol":
                    var ac = ParseRequest(SplitArgs(rest), ApplicationInfo.ApplicationId);
                    DeliverAppControl(ac);
                    if (!IsBackgroundLaunch(ac))
                    {
                        Tizen.NUI.Window.Instance.ShowByPlatform();
                        RequestResume();
                    }
                    break;
                case "message":
                    var words = SplitArgs(rest);
                    if (words.Count > 0)
                    {
                        var data = new Dictionary<string, string>();
                        foreach (var w in words.Skip(1))
                        {
                            int eq = w.IndexOf('=');
                            if (eq > 0)
                            {
                                data[w.Substring(0, eq)] = w.Substring(eq + 1);
                            }
                        }
                        Messages.MessagePort.Deliver(words[0], data);
                    }
                    break;
                case "bixby":
                    var bw = SplitArgs(rest);
                    if (bw.Count > 0)
                    {
                        Tizen.Bixby.Bixby.Deliver(bw[0], bw.Skip(1).Where(w => w.IndexOf('=') > 0).ToDictionary(w => w.Substring(0, w.IndexOf('=')), w => w.Substring(w.IndexOf('=') + 1)));
                    }
                    break;
                case "set":
                    int sp = rest.IndexOf(' ');
                    if (sp > 0)
                    {
                        Platform.Set(rest.Substring(0, sp), rest.Substring(sp + 1).Trim());
                    }
                    break;
                case "wait":
                    Platform.Pump(int.TryParse(rest, out int ms) ? ms : 0);
                    break;
                case "dump":
                    Tizen.NUI.Window.Dump();
                    break;
                case "get":
                    Platform.Show("setting " + rest + " " + Platform.Get(rest, ""));
                    break;
                default:
                    Platform.Log("E", "Platform", "unknown command: " + cmd, "", "", 0);
                    break;
            }
        }

        public override void Exit()
        {
            exitRequested = true;
        }

        /// <summary>The app asked to exit: no more keys reach it.</summary>
        internal bool ExitRequested => exitRequested;

        private class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Platform.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == Platform.MainThread)
                {
                    d(state);
                }
                else
                {
                    using var done = new ManualResetEventSlim();
                    Platform.Post(() => { d(state); done.Set(); });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
        /// <summary>Runs the callback once, when the main loop is idle.</summary>
        public bool AddIdle(Delegate callback)
        {
            Platform.Post(() => callback?.DynamicInvoke());
            return true;
        }
    }

    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
        public const string View = "http://tizen.org/appcontrol/operation/view";
        public const string Pick = "http://tizen.org/appcontrol/operation/pick";
    }

    public enum AppControlReplyResult { Failed = -1, Succeeded = 0, AppStarted = 1, Canceled = 2 }

    public enum AppControlLaunchMode { Single = 0, Group }

    public delegate void AppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result);

    public class AppControl
    {
        public AppControl() { }
        /// <summary>
        /// The flag is ignored here; on the platform it lets the reply callback also receive
        /// AppStarted once the target launches.
        /// </summary>
        public AppControl(bool enableAppStartedResultEvent) { }

        public string Operation { get; set; }
        public string ApplicationId { get; set; }
        public string Uri { get; set; }
        public string Mime { get; set; }
        public string Category { get; set; }
        public AppControlLaunchMode LaunchMode { get; set; }
        public ExtraDataCollection ExtraData { get; } = new ExtraDataCollection();

        public static void SendLaunchRequest(AppControl launchRequest)
        {
            SendLaunchRequest(launchRequest, null);
        }

        public static void SendLaunchRequest(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            if (launchRequest == null)
            {
                throw new ArgumentNullException(nameof(launchRequest));
            }
            // Nothing is launched and the reply callback is never called. The request is only
            // recorded through Platform.RecordLaunch, with Mime, Category and LaunchMode dropped
            // and any Uri added as a uri pair. The platform launches the target and passes its
            // reply to the callback.
            Platform.RecordLaunch(launchRequest.ApplicationId ?? "", launchRequest.Operation, launchRequest.Uri == null ? launchRequest.ExtraData.Pairs() : launchRequest.ExtraData.Pairs().Append(new KeyValuePair<string, string>("uri", launchRequest.Uri)));
        }

        public static Task<AppControlResult> SendLaunchRequestAsync(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            SendLaunchRequest(launchRequest, replyAfterLaunching);
            // Completes at once with None, while the platform's task completes with the result of
            // the launch.
            return Task.FromResult(AppControlResult.None);
        }

        public class ExtraDataCollection
        {
            private readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

            internal IEnumerable<KeyValuePair<string, string>> Pairs()
            {
                return items.Select(kv => new KeyValuePair<string, string>(kv.Key, kv.Value is IEnumerable<string> l && !(kv.Value is string) ? string.Join(",", l) : kv.Value?.ToString()));
            }

            private int IndexOf(string key) => items.FindIndex(kv => kv.Key == key);

            public void Add(string key, string value)
            {
                if (IndexOf(key) >= 0)
                {
                    throw new ArgumentException("key already exists: " + key);
                }
                items.Add(new KeyValuePair<string, object>(key, value));
            }

            public void Add(string key, IEnumerable<string> value)
            {
                if (IndexOf(key) >= 0)
                {
                    throw new ArgumentException("key already exists: " + key);
                }
                items.Add(new KeyValuePair<string, object>(key, value.ToList()));
            }

            public object Get(string key)
            {
                int i = IndexOf(key);
                if (i < 0)
                {
                    throw new KeyNotFoundException(key);
                }
                return items[i].Value;
            }

            public T Get<T>(string key) where T : class => Get(key) as T;

            public bool TryGet(string key, out string value)
            {
                int i = IndexOf(key);
                value = i >= 0 ? items[i].Value as string : null;
                return value != null;
            }

            public bool TryGet(string key, out IEnumerable<string> value)
            {
                int i = IndexOf(key);
                value = i >= 0 ? items[i].Value as IEnumerable<string> : null;
                return value != null;
            }

            public IEnumerable<string> GetKeys() => items.Select(kv => kv.Key).ToList();

            public bool Exists(string key) => IndexOf(key) >= 0;

            public bool Remove(string key)
            {
                int i = IndexOf(key);
                if (i >= 0)
                {
                    items.RemoveAt(i);
                }
                return i >= 0;
            }

            public int Count() => items.Count;
        }
    }

    public enum AppControlResult { None = 0 }

    public class ReceivedAppControl : AppControl
    {
        public string CallerApplicationId { get; internal set; }
        /// <summary>
        /// Always false in this stub; on the platform it tells whether the caller asked for a
        /// reply.
        /// </summary>
        public bool IsReplyRequested => false;

        public void ReplyToLaunchRequest(AppControl replyRequest, AppControlReplyResult result)
        {
            // Only prints the reply through Platform.Show, whereas the platform sends it back to
            // the caller's reply callback.
            Platform.Show("reply " + CallerApplicationId + " " + result + " " + string.Join(" ", replyRequest.ExtraData.Pairs().Select(kv => kv.Key + "=" + kv.Value)));
        }
    }

    public static class ApplicationManager
    {
        public static bool IsRunning(string applicationId)
        {
            lock (Platform.RunningApps)
            {
                return Platform.RunningApps.ContainsKey(applicationId ?? "");
            }
        }

        /// <summary>Window attachment to another app's window (a wizard page over the wizard); only logged.</summary>
        public static void AttachWindow(string parentAppId, string childAppId) => Tizen.Log.Info("AppManager", $"attach {childAppId} to {parentAppId}");
        public static void DetachWindow(string appId) => Tizen.Log.Info("AppManager", $"detach {appId}");

        /// <summary>
        /// Gives an ApplicationInfo for any id, with the package id set to the app id, where the
        /// platform looks the app up among installed ones.
        /// </summary>
        public static ApplicationInfo GetInstalledApplication(string applicationId) => new ApplicationInfo { ApplicationId = applicationId, PackageId = applicationId };

        public static void TerminateBackgroundApplication(ApplicationRunningContext context)
        {
            lock (Platform.RunningApps)
            {
                Platform.RunningApps.Remove(context.ApplicationId);
            }
            Platform.Show("terminate " + context.ApplicationId);
        }
    }

    public class ApplicationRunningContext : IDisposable
    {
        public enum AppState { Undefined = 0, Foreground, Background, Service, Terminated }

        private readonly string appId;

        public ApplicationRunningContext(string applicationId)
        {
            bool running;
            lock (Platform.RunningApps)
            {
                running = Platform.RunningApps.ContainsKey(applicationId ?? "");
            }
            if (!running)
            {
                throw new InvalidOperationException(applicationId + " is not running");
            }
            appId = applicationId;
        }

        public string ApplicationId => appId;

        public AppState State
        {
            get
            {
                lock (Platform.RunningApps)
                {
                    // Only Foreground, Background or Terminated come from the stub's running-app
                    // table; Service and Undefined never appear, though the platform can report
                    // them.
                    return Platform.RunningApps.TryGetValue(appId, out bool fg) ? (fg ? AppState.Foreground : AppState.Background) : AppState.Terminated;
                }
            }
        }

        public void Dispose() { }
    }
}

namespace Tizen.Applications
{
    public class Bundle : IDisposable
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        public IEnumerable<string> Keys => items.Keys.ToList();
        public int Count => items.Count;
        /// <summary>
        /// A key already present is overwritten here, where the platform's Bundle throws an
        /// ArgumentException.
        /// </summary>
        public void AddItem(string key, string value) => items[key] = value;
        public void AddItem(string key, IEnumerable<string> value) => items[key] = value.ToArray();
        /// <summary>
        /// A missing key gives null here, while the platform's Bundle throws an ArgumentException.
        /// </summary>
        public object GetItem(string key) => items.TryGetValue(key, out var v) ? v : null;
        public T GetItem<T>(string key) => items.TryGetValue(key, out var v) && v is T t ? t : default;
        public bool Contains(string key) => items.ContainsKey(key);
        public bool RemoveItem(string key) => items.Remove(key);
        public void Dispose() { }
        public bool TryGetItem(string key, out string value)
        {
            value = items.TryGetValue(key, out var v) ? v as string : null;
            return value != null;
        }
    }
}

namespace Tizen.Applications
{
    /// <summary>An installed package; its version is the setting `package/<id>/version`.</summary>
    public enum PackageType { Tpk = 0, Wgt }

    public class Package
    {
        public string Id { get; internal set; }
        public string Version { get; internal set; }
        public string RootPath { get; internal set; }
        public string IconPath { get; internal set; }
        public string InstalledTime { get; internal set; }
        public bool IsPreloaded { get; internal set; }
        public bool IsRemovable { get; internal set; } = true;
    }

    public static class PackageManager
    {
        /// <summary>An installed package: its version is the setting `package/<id>/version`; its root is this program's folder.</summary>
        public static Package GetPackage(string packageId) => new Package { Id = packageId, Version = Platform.Get("package/" + packageId + "/version", "1.0.0"), RootPath = AppContext.BaseDirectory };
    }
}
