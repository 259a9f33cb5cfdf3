/*
 * Keeps an in-memory cache of vconf settings for a fixed set of keys and keeps it current through
 * change notifications. One shared instance uses reflection over the three nested key classes to
 * seed each key path with a null value and an unregistered-callback flag. Each typed getter reads
 * the platform value on first use and registers a change callback once per key. Later calls return
 * the cached value, which the callback overwrites. Keys outside the seeded set are never read from
 * the platform, and the getters return null, false or 0 for them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.SAFCommonPluginLog;

namespace Tizen.TV.Service.ParentLockPlugin
{
    public class VconfWrapper
    {
        /// <summary>
        /// The constructor is private, so every caller shares this single cache, created when the
        /// type is first initialized.
        /// </summary>
        public static VconfWrapper Instance = new VconfWrapper();

        /// <summary>
        /// The constructor reads these fields' values through reflection, so the key paths, not the
        /// field names, become cache keys.
        /// </summary>
        public static class StringKeys
        {
            public static readonly string VCONF_DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
            public static readonly string VCONF_DB_COMSS_INFOLINKVERSION = "db/comss/infolinkversion";
        }

        public static class BoolKeys
        {
            public static readonly string VCONF_DB_MENU_SECURITY_PARENTAL_LOCK = "db/menu/security/parental-lock";
            public static readonly string VCONF_DB_MENU_BROADCASTING_CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";
            public static readonly string VCONF_DB_MENU_SYSTEM_ADULT_CONTENT_LOCK = "db/menu/system/adult_content_lock";
            public static readonly string VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK = "db/menu/broadcasting/program-rating-lock";
        }

        public static class IntKeys
        {
            public static readonly string VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB = "db/menu/broadcasting/program-rating-lock-dvb";
        }

        /// <summary>
        /// Maps a key path to its boxed cached value, where null means not read yet. The stored
        /// type comes from whichever typed getter first fills the entry. Reading that key later
        /// through a getter of another type makes the final cast throw.
        /// </summary>
        private Dictionary<string, object> DB = new Dictionary<string, object>();
        /// <summary>
        /// Becomes true once a change callback is registered, so each key gets at most one
        /// registration.
        /// </summary>
        private Dictionary<string, bool> DB_CallbackAdded = new Dictionary<string, bool>();

        private VconfWrapper()
        {
            // Fields from all three key classes go into one list, so every key is seeded the same
            // way whatever its type.
            List<global::System.Reflection.FieldInfo> DBList = new List<global::System.Reflection.FieldInfo>();

            foreach (var field in typeof(StringKeys).GetFields())
            {
                DBList.Add(field);
            }

            foreach (var field in typeof(BoolKeys).GetFields())
            {
                DBList.Add(field);
            }

            foreach (var field in typeof(IntKeys).GetFields())
            {
                DBList.Add(field);
            }

            foreach (var field in DBList)
            {
                string key = field.Name;
                // The fields are static, so GetValue takes null. Two fields with the same path
                // would collapse into one cache entry.
                string DB_KEY_VCONF = field.GetValue(null) as string;
                PluginLogger.I("Init vconf DB - " + key + ": " + DB_KEY_VCONF);
                // Seeding with null is what lets the getters tell a known but unread key from an
                // unknown one.
                DB[DB_KEY_VCONF] = null;
                DB_CallbackAdded[DB_KEY_VCONF] = false;
            }
        }

        /// <summary>
        /// Returns the cached string and reads the platform only while the entry is null. It
        /// returns null for unseeded keys.
        /// </summary>
        public string GetStringVconf(string vconfKeyName)
        {
            if (DB.ContainsKey(vconfKeyName))
            {
                if (DB[vconfKeyName] == null)
                {
                    PluginLogger.I("Getting vconf value at first time: " + vconfKeyName);
                    // If this read yields null, the entry stays null, so the next call reads again
                    // and this call returns null.
                    DB[vconfKeyName] = Tizen.TV.System.Vconf.GetString(vconfKeyName);
                }
                else
                {
                    PluginLogger.I("Use cached vconf value: " + vconfKeyName);
                }
                // Add Callback
                if (DB_CallbackAdded.ContainsKey(vconfKeyName) && DB_CallbackAdded[vconfKeyName] == false)
                {
                    PluginLogger.I("Adding vconf callback for: " + vconfKeyName);
                    // Registration comes after the first read, so a change made between the two is
                    // only picked up at the next change notification.
                    Tizen.TV.System.Vconf.NotifyKeyChanged(
                        vconfKeyName,
                        (node, userData) =>
                        {
                            Tizen.TV.System.VconfKeyNode keyNode = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);
                            string key = Tizen.TV.System.Vconf.KeynodeGetName(ref keyNode);
                            string value = Tizen.TV.System.Vconf.KeynodeGetStr(ref keyNode);
                            PluginLogger.I("[VconfCallback] changed key name : " + key + ", value: " + value);
                            // The entry is updated under the captured requested key, not under the
                            // name reported in the node.
                            DB[vconfKeyName] = value;
                        },
                        IntPtr.Zero);
                    DB_CallbackAdded[vconfKeyName] = true;
                }
                // An unseeded key and a still-null value both fall through to the log message and
                // the null return.
                if (DB[vconfKeyName] != null)
                {
                    return (string)DB[vconfKeyName];
                }
            }
            PluginLogger.I("Please init vconf key first! keyName: " + vconfKeyName);
            return null;
        }

        public bool GetBoolVconf(string vconfKeyName)
        {
            if (DB.ContainsKey(vconfKeyName))
            {
                if (DB[vconfKeyName] == null)
                {
                    PluginLogger.I("Getting vconf value at first time: " + vconfKeyName);
                    // The status result is ignored, and the out value is cached as a boxed bool,
                    // so the entry is non-null from now on.
                    Tizen.TV.System.Vconf.GetBool(vconfKeyName, out bool value);
                    DB[vconfKeyName] = value;
                }
                // Add Callback
                if (DB_CallbackAdded.ContainsKey(vconfKeyName) && DB_CallbackAdded[vconfKeyName] == false)
                {
                    PluginLogger.I("Adding vconf callback for: " + vconfKeyName);
                    Tizen.TV.System.Vconf.NotifyKeyChanged(
                        vconfKeyName,
                        (node, userData) =>
                        {
                            Tizen.TV.System.VconfKeyNode keyNode = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);
                            string key = Tizen.TV.System.Vconf.KeynodeGetName(ref keyNode);
                            int value = Tizen.TV.System.Vconf.KeynodeGetBool(ref keyNode);
                            PluginLogger.I("[VconfCallback] changed key name : " + key + ", value: " + value);
                            bool? cachedValue = null;
                            // The notified int is mapped to a bool: 0 gives false, and any other
                            // value, such as 1 or 2, gives true.
                            if (value == 0)
                            {
                                cachedValue = false;
                            }
                            else
                            {
                                cachedValue = true;
                            }
                            DB[vconfKeyName] = cachedValue;
                        },
                        IntPtr.Zero);
                    DB_CallbackAdded[vconfKeyName] = true;
                }
                if (DB[vconfKeyName] != null)
                {
                    return (bool)DB[vconfKeyName];
                }
            }
            PluginLogger.I("Please init vconf key first! keyName: " + vconfKeyName);
            // A real stored false and an unseeded key return the same value here.
            return false;
        }
        public int GetIntVconf(string vconfKeyName)
        {

            if (DB.ContainsKey(vconfKeyName))
            {
                if (DB[vconfKeyName] == null)
                {
                    PluginLogger.I("Getting vconf value at first time: " + vconfKeyName);
                    // As with bool, the out value is cached even if the read fails, so the
                    // platform is not asked again until a notification arrives.
                    Tizen.TV.System.Vconf.GetInt(vconfKeyName, out int value);
                    DB[vconfKeyName] = value;
                }
                else
                {
                    PluginLogger.I("Use cached vconf value: " + vconfKeyName);
                }

                // Add Callback
                if (DB_CallbackAdded.ContainsKey(vconfKeyName) && DB_CallbackAdded[vconfKeyName] == false)
                {
                    PluginLogger.I("Adding vconf callback for: " + vconfKeyName);
                    Tizen.TV.System.Vconf.NotifyKeyChanged(
                        vconfKeyName,
                        (node, userData) =>
                        {
                            Tizen.TV.System.VconfKeyNode keyNode = Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(node);
                            string key = Tizen.TV.System.Vconf.KeynodeGetName(ref keyNode);
                            int value = Tizen.TV.System.Vconf.KeynodeGetInt(ref keyNode);
                            PluginLogger.I("[VconfCallback] changed key name : " + key + ", value: " + value);
                            // The cache takes the int straight from the node, with no mapping.
                            DB[vconfKeyName] = value;
                        },
                        IntPtr.Zero);
                    DB_CallbackAdded[vconfKeyName] = true;
                }
                if (DB[vconfKeyName] != null)
                {
                    return (int)DB[vconfKeyName];
                }
            }
            PluginLogger.I("Please init vconf key first! keyName: " + vconfKeyName);
            // An unseeded key returns 0, which callers cannot tell apart from a real stored 0.
            return 0;
        }
    }
}
