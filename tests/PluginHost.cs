using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.System;
using Xunit;

namespace Tests
{
    /// <summary>Plug-in tests share the platform stand-in's settings, so they run one at a time.</summary>
    [CollectionDefinition("platform", DisableParallelization = true)]
    public class PlatformCollection
    {
    }

    /// <summary>
    /// What a host program gives an in-process plug-in: settings it changes for the test (put back on Dispose),
    /// the user's output (launch requests, speech) and the main loop's keys and time.
    /// </summary>
    public sealed class PluginHost : IDisposable
    {
        /// <summary>
        /// Holds the value each key had before the test's first Set. Later Sets of the same key
        /// leave it unchanged, so Dispose puts back the value from before the test.
        /// </summary>
        private readonly Dictionary<string, string> saved = new Dictionary<string, string>();
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Taken before the constructor redirects Console, so that Dispose can give it back.
        /// </summary>
        private readonly TextWriter console = Console.Out;

        public PluginHost()
        {
            Servers.ServerHost.Start();
            // Launch requests and speech are read from Console output. Console is process-wide,
            // which is one reason these tests run one at a time.
            Console.SetOut(output);
        }

        public string Output => output.ToString();

        public void Set(string key, object value)
        {
            if (!saved.ContainsKey(key))
            {
                saved[key] = Vconf.GetString(key);
            }
            // A bool is stored as "1" or "0". Anything else is stored in invariant culture, so
            // numbers never take a locale's separators.
            Vconf.SetString(key, value is bool b ? (b ? "1" : "0") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public void Key(string name) => Tizen.NUI.Window.DeliverKey(name);

        public void Wait(int ms) => Tizen.Platform.Pump(ms);

        public void Dispose()
        {
            foreach (var kv in saved)
            {
                Vconf.SetString(kv.Key, kv.Value);
            }
            Console.SetOut(console);
        }
    }
}
