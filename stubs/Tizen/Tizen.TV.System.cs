// Stand-in for the platform API `Tizen.TV.System`: vconf, read from and written to the settings of
// settings.json, with change callbacks.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.System
{
    [StructLayout(LayoutKind.Sequential)]
    public struct VconfKeyNode
    {
        public IntPtr keyname;
        public int type;
        public IntPtr value;
        public int intValue => Platform.GetInt(Marshal.PtrToStringAnsi(keyname) ?? "");
    }

    public static class Vconf
    {
        public delegate void VconfCallBack(IntPtr node, IntPtr userData);

        private static readonly Dictionary<(string, VconfCallBack), Action<string>> callbacks = new Dictionary<(string, VconfCallBack), Action<string>>();
        private static readonly Dictionary<string, IntPtr> nodes = new Dictionary<string, IntPtr>();

        /// <summary>The key node handed to callbacks: a VconfKeyNode in native memory, one per key.</summary>
        private static IntPtr Node(string key)
        {
            lock (nodes)
            {
                if (!nodes.TryGetValue(key, out var p))
                {
                    p = Marshal.AllocHGlobal(Marshal.SizeOf<VconfKeyNode>());
                    // Only keyname is filled and type and value stay zero, so intValue and the
                    // KeynodeGet readers look the setting up by name when they are called and see
                    // its value at that moment, unlike vconf, whose key node carries the key's
                    // type and value from the time of the change.
                    Marshal.StructureToPtr(new VconfKeyNode { keyname = Marshal.StringToHGlobalAnsi(key) }, p, false);
                    nodes[key] = p;
                }
                return p;
            }
        }

        public static bool ContainsKey(string key) => Platform.TryGet(key, out _);

        public static string GetString(string key) => Platform.Get(key);

        public static int GetInt(string key, out int value)
        {
            value = Platform.GetInt(key);
            return Platform.TryGet(key, out _) ? 0 : -1;
        }

        public static int GetBool(string key, out bool value)
        {
            value = Platform.GetBool(key);
            return Platform.TryGet(key, out _) ? 0 : -1;
        }

        public static int GetDouble(string key, out double value)
        {
            value = double.TryParse(Platform.Get(key), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;
            return Platform.TryGet(key, out _) ? 0 : -1;
        }

        public static int SetString(string key, string value) { Platform.Set(key, value); return 0; }
        public static int SetInt(string key, int value) { Platform.Set(key, value); return 0; }
        public static int SetBool(string key, bool value) { Platform.Set(key, value ? 1 : 0); return 0; }
        public static int SetDouble(string key, double value) { Platform.Set(key, value); return 0; }

        public static int NotifyKeyChanged(string key, VconfCallBack callback, IntPtr userData)
        {
            lock (callbacks)
            {
                if (callbacks.ContainsKey((key, callback)))
                {
                    return -1;
                }
                Action<string> w = _ => callback(Node(key), userData);
                callbacks[(key, callback)] = w;
                Platform.Watch(key, w);
            }
            return 0;
        }

        public static int IgnoreKeyChanged(string key, VconfCallBack callback)
        {
            lock (callbacks)
            {
                if (!callbacks.Remove((key, callback), out var w))
                {
                    return -1;
                }
                Platform.Unwatch(key, w);
            }
            return 0;
        }

        public static string KeynodeGetName(ref VconfKeyNode node) => Marshal.PtrToStringAnsi(node.keyname);
        public static string KeynodeGetStr(ref VconfKeyNode node) => Platform.Get(KeynodeGetName(ref node) ?? "");
        public static int KeynodeGetInt(ref VconfKeyNode node) => Platform.GetInt(KeynodeGetName(ref node) ?? "");
        public static int KeynodeGetBool(ref VconfKeyNode node) => Platform.GetBool(KeynodeGetName(ref node) ?? "") ? 1 : 0;
        public static double KeynodeGetDbl(ref VconfKeyNode node) => double.TryParse(KeynodeGetStr(ref node), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;

        public static int NotifyKeyChanged(string key, VconfCallBack callback)
        {
            return NotifyKeyChanged(key, callback, IntPtr.Zero);
        }
    }
}
