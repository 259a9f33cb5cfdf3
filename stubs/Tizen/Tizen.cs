// Stand-in for the Tizen platform namespace `Tizen` (logging), plus the stand-in's own core:
// the settings store read from settings.json, the main loop with its virtual clock, and the record of
// launch requests. Written from the callers in this repo; not the platform's code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;

// The tests drive keys and time on the main loop of in-process plug-ins.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Tizen
{
    public static class InternalLog
    {
        /// <summary>
        /// This stub writes to standard error, where on the device InternalLog goes to the
        /// platform's dlog.
        /// </summary>
        public static void Info(string tag, string message, string file = "", string func = "", int line = 0) => Platform.Log("I", tag, message, file, func, line);
        public static void Warn(string tag, string message, string file = "", string func = "", int line = 0) => Platform.Log("W", tag, message, file, func, line);
        public static void Debug(string tag, string message, string file = "", string func = "", int line = 0) => Platform.Log("D", tag, message, file, func, line);
        public static void Error(string tag, string message, string file = "", string func = "", int line = 0) => Platform.Log("E", tag, message, file, func, line);
        public static void Fatal(string tag, string message, string file = "", string func = "", int line = 0) => Platform.Log("F", tag, message, file, func, line);
    }

    public enum TraceOption { TRACE_OPTION_NONE = 0 }
    public enum TraceEvent { NUI_INFO = 0 }

    /// <summary>Performance traces of the platform; kept in the log.</summary>
    public static class Tracer
    {
        public static void TraceValue(object option, string value) => Platform.Log("T", "Tracer", value, "", "", 0);
        public static void TraceBegin(object option, string value) => Platform.Log("T", "Tracer", "begin " + value, "", "", 0);
        public static void TraceEnd(object option) { }
    }

    public static class Log
    {
        /// <summary>
        /// Written to standard error here as level/tag, file name, member and line; on the device
        /// Tizen.Log writes to the platform's dlog instead.
        /// </summary>
        public static void Info(string tag, string message, [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string func = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0) => Platform.Log("I", tag, message, file, func, line);
        public static void Warn(string tag, string message, [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string func = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0) => Platform.Log("W", tag, message, file, func, line);
        public static void Debug(string tag, string message, [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string func = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0) => Platform.Log("D", tag, message, file, func, line);
        public static void Error(string tag, string message, [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerMemberName] string func = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0) => Platform.Log("E", tag, message, file, func, line);
    }

    /// <summary>The stand-in's core: settings, main loop, virtual clock, launch record.</summary>
    internal static class Platform
    {
        private static readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private static readonly Dictionary<string, List<Action<string>>> watchers = new Dictionary<string, List<Action<string>>>();
        internal static readonly Dictionary<string, string> Plugins = new Dictionary<string, string>();
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly AutoResetEvent wake = new AutoResetEvent(false);
        private static readonly List<TimerEntry> timers = new List<TimerEntry>();
        private static readonly object sync = new object();
        internal static readonly Dictionary<string, bool> RunningApps = new Dictionary<string, bool>();
        internal static Thread MainThread;
        internal static long Now;

        internal class TimerEntry
        {
            public long Due;
            public Func<bool> Fire;
            public uint Interval;
        }

        static Platform()
        {
            Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            string overlay = Environment.GetEnvironmentVariable("TIZEN_SETTINGS");
            if (!string.IsNullOrEmpty(overlay) && File.Exists(overlay))
            {
                Load(overlay);
            }
        }

        private static void Load(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            if (doc.RootElement.TryGetProperty("settings", out var s))
            {
                foreach (var p in s.EnumerateObject())
                {
                    settings[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                }
            }
            if (doc.RootElement.TryGetProperty("plugins", out var pl))
            {
                foreach (var p in pl.EnumerateObject())
                {
                    Plugins[p.Name] = p.Value.GetString();
                }
            }
        }

        internal static void Log(string level, string tag, string message, string file, string func, int line)
        {
            Console.Error.WriteLine($"{level}/{tag}: {Path.GetFileName(file)}: {func}({line}) > {message}");
        }

        /// <summary>What a user sees or hears: standard output.</summary>
        internal static void Show(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        #region settings
        internal static bool TryGet(string key, out string value)
        {
            lock (sync)
            {
                return settings.TryGetValue(key, out value);
            }
        }

        internal static string Get(string key, string fallback = null) => TryGet(key, out var v) ? v : fallback;

        internal static int GetInt(string key, int fallback = 0)
        {
            if (!TryGet(key, out var v))
            {
                return fallback;
            }
            if (bool.TryParse(v, out var b))
            {
                return b ? 1 : 0;
            }
            return int.TryParse(v, out var i) ? i : fallback;
        }

        internal static bool GetBool(string key, bool fallback = false)
        {
            if (!TryGet(key, out var v))
            {
                return fallback;
            }
            return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
        }

        internal static void Set(string key, object value)
        {
            string text = value is bool b ? (b ? "true" : "false") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            List<Action<string>> list;
            lock (sync)
            {
                if (settings.TryGetValue(key, out var old) && old == text)
                {
                    return;
                }
                settings[key] = text;
                list = watchers.TryGetValue(key, out var l) ? l.ToList() : null;
            }
            if (list != null)
            {
                foreach (var w in list)
                {
                    // Change callbacks come on the main loop; a library used without one gets them at once.
                    if (MainThread == null)
                    {
                        w(text);
                    }
                    else
                    {
                        Post(() => w(text));
                    }
                }
            }
        }

        internal static void Watch(string key, Action<string> callback)
        {
            lock (sync)
            {
                if (!watchers.TryGetValue(key, out var l))
                {
                    watchers[key] = l = new List<Action<string>>();
                }
                l.Add(callback);
            }
        }

        internal static void Unwatch(string key, Action<string> callback)
        {
            lock (sync)
            {
                if (watchers.TryGetValue(key, out var l))
                {
                    l.Remove(callback);
                }
            }
        }
        #endregion

        #region main loop
        internal static void Post(Action action)
        {
            posted.Enqueue(action);
            wake.Set();
        }

        internal static TimerEntry AddTimer(uint interval, Func<bool> fire)
        {
            var t = new TimerEntry { Due = Now + interval, Fire = fire, Interval = interval };
            lock (sync)
            {
                timers.Add(t);
            }
            return t;
        }

        internal static void RemoveTimer(TimerEntry t)
        {
            lock (sync)
            {
                timers.Remove(t);
            }
        }

        internal static void RunPosted()
        {
            while (posted.TryDequeue(out var a))
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Log("E", "Platform", "posted work failed: " + e, "", "", 0);
                }
            }
        }

        private static bool FireNextTimer(long until)
        {
            TimerEntry next;
            lock (sync)
            {
                next = timers.Where(t => t.Due <= until).OrderBy(t => t.Due).FirstOrDefault();
                if (next == null)
                {
                    return false;
                }
                timers.Remove(next);
            }
            Now = Math.Max(Now, next.Due);
            bool again = false;
            try
            {
                again = next.Fire();
            }
            catch (Exception e)
            {
                Log("E", "Platform", "timer failed: " + e, "", "", 0);
            }
            if (again)
            {
                next.Due = Now + Math.Max(1u, next.Interval);
                lock (sync)
                {
                    if (!timers.Contains(next))
                    {
                        timers.Add(next);
                    }
                }
            }
            return true;
        }

        /// <summary>Runs posted work and due timers; lets `ms` of virtual time pass, giving background work a little real time.</summary>
        internal static void Pump(int ms)
        {
            long until = Now + ms;
            var realEnd = DateTime.UtcNow.AddMilliseconds(Math.Min(ms, 3000));
            while (true)
            {
                RunPosted();
                Tizen.NUI.Window.LayoutPass();
                int grace = (int)Math.Max(0, Math.Min(30, (realEnd - DateTime.UtcNow).TotalMilliseconds));
                if (wake.WaitOne(grace))
                {
                    continue;
                }
                if (!FireNextTimer(until))
                {
                    RunPosted();
                    if (DateTime.UtcNow < realEnd && ms > 0 && (!posted.IsEmpty || HttpWatch.Busy || Volatile.Read(ref Working) > 0))
                    {
                        continue;
                    }
                    break;
                }
            }
            Now = Math.Max(Now, until);
        }
        #endregion

        private static readonly bool httpWatched = HttpWatch.Started;

        /// <summary>Requests to servers (HttpClient) are background work that `wait` lets finish: busy while one is
        /// under way and for a short while after one ends (the reply's handling starts the next request).</summary>
        private sealed class HttpWatch : IObserver<global::System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            private static int inFlight;
            private static long lastEnd;
            private static readonly IDisposable subscription = global::System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

            internal static bool Started => subscription != null;

            internal static bool Busy => (Volatile.Read(ref inFlight) > 0 || DateTime.UtcNow.Ticks - Interlocked.Read(ref lastEnd) < TimeSpan.TicksPerMillisecond * 300);

            public void OnNext(global::System.Diagnostics.DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this);
                }
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key.EndsWith("HttpRequestOut.Start"))
                {
                    Interlocked.Increment(ref inFlight);
                }
                else if (e.Key.EndsWith("HttpRequestOut.Stop"))
                {
                    Interlocked.Exchange(ref lastEnd, DateTime.UtcNow.Ticks);
                    if (Interlocked.Decrement(ref inFlight) < 0)
                    {
                        Interlocked.Exchange(ref inFlight, 0);
                    }
                }
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }

        #region launch requests
        internal static void RecordLaunch(string appId, string operation, IEnumerable<KeyValuePair<string, string>> extras)
        {
            var parts = new List<string> { "launch " + appId };
            if (!string.IsNullOrEmpty(operation))
            {
                parts.Add("op=" + operation);
            }
            bool background = false;
            foreach (var kv in extras)
            {
                parts.Add(kv.Key + "=" + kv.Value);
                background |= kv.Key == "__K_BG_LAUNCH" && kv.Value == "enable";
            }
            lock (RunningApps)
            {
                RunningApps[appId] = !background || (RunningApps.TryGetValue(appId, out var fg) && fg);
            }
            Show(string.Join(" ", parts));
        }
        #endregion

        /// <summary>Worker-thread tasks under way (CoBA's FSParallelThread): background work that `wait` lets finish.</summary>
        internal static int Working;
    }
}
