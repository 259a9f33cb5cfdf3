/*
 * Caches vconf values for a fixed set of keys and keeps them current through change notifications.
 * The private constructor uses reflection to collect the public static fields of StringKeys,
 * BoolKeys and IntKeys, and seeds two dictionaries with each key string. DB maps a key to its
 * cached value, with null meaning not read yet, and DB_CallbackAdded records whether a change
 * callback is registered. GetStringVconf, GetBoolVconf and GetIntVconf read a key on first use,
 * register a one-time callback that overwrites its cache entry, and return the cached value; the
 * static getters reach them through Instance. SetNotifyKeyChangedEvents separately links several
 * keys to handlers that raise EventMediator events, and the Eden category list is parsed into a
 * cache of its own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Reads go through the shared Instance, so every caller sees the same cache and the same
    /// registered callbacks.
    /// </summary>
    public class VconfWrapper
    {
        /// Define new vconf key here
        public static class StringKeys
        {
            // VConf keys for custom property
            public static readonly string GPMURL_SEARCH = "rtc/db/comss/gpmurl/searchall";
            public static readonly string GPMURL_EDEN = "rtc/db/comss/gpmurl/eden";
            public static readonly string GPMURL_TERRA = "rtc/db/comss/gpmurl/terra";

            // VConf keys for Bixby2.0 support
            public static readonly string TVPLUS_SET_SERVICE_CALLER = "memory/applications/setservice_caller";
            public static readonly string EDEN_APPNAME = "db/first_screen/type";
            public static readonly string TARGETGROUPTAG_SEARCH = "rtc/db/comss/targetgrouptag/searchall";
            public static readonly string TARGETGROUPTAG_TERRA = "rtc/db/comss/targetgrouptag/terra";
            public static readonly string ATOKEN_STATUS = "db/volt/rest/atoken_state";
            public static readonly string GAME_RATING_LOCK = "db/gamehome/ratinglockvalue";

            public static readonly string EDEN_CATEGORY_LIST = "db/eden/category/list";
            public static readonly string HOME_CATEGORY = "memory/eden/current_page";
            public static readonly string HOME_TAB = "memory/eden/current_tab";

            public static readonly string CURRENT_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        }
        /// <summary>
        /// A key is picked up by the constructor through reflection just by being a public static
        /// field of one of these three classes. Which class it sits in only groups it; the getter
        /// used to read it decides whether it is read as a string, bool or int.
        /// </summary>
        public static class BoolKeys
        {
            public static readonly string CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";
            public static readonly string HW_KEYBOARD_INPUT_DETECTED = "memory/isf/hw_keyboard_input_detected";

            public static readonly string AOV_NORMAL_OFF = "db/multi-assistant/aov_normal_off";
        }
        public static class IntKeys
        {
            public static readonly string VIRTUAL_SERVICES = "db/mw/number_of_virtualservices";
            public static readonly string APP_CHANGE = "memory/was/app_change";
            public static readonly string AOV_MODE = "db/multi-assistant/aov_mode";
        }

        /// vconf Data Control
        public static VconfWrapper Instance = new VconfWrapper();

        /// <summary>
        /// Builds the set of known keys before any read. A getter given a key string that is not
        /// collected here never calls Vconf and returns its default.
        /// </summary>
        private VconfWrapper()
        {
            var keyList = new List<FieldInfo>();
            foreach (var keyField in typeof(StringKeys).GetFields())
                keyList.Add(keyField);
            foreach (var keyField in typeof(BoolKeys).GetFields())
                keyList.Add(keyField);
            foreach (var keyField in typeof(IntKeys).GetFields())
                keyList.Add(keyField);

            // Entries are written through the indexer rather than Add, so the same key string
            // appearing in two classes would overwrite its entry instead of throwing.
            foreach (var keyField in keyList)
            {
                var name = keyField.Name;
                var value = (string)keyField.GetValue(null);
                SearchLogger.Log("Init vconf DB - " + name + ": " + value);
                // Null in DB means "not read yet", which the getters test to decide between a
                // vconf read and the cached value.
                DB[value] = null;
                DB_CallbackAdded[value] = false;
            }
        }

        /// <summary>
        /// Holds a boxed string, bool or int per key, depending on which getter read it first.
        /// </summary>
        private Dictionary<string, Object> DB = new Dictionary<string, Object>();
        private Dictionary<string, bool> DB_CallbackAdded = new Dictionary<string, bool>();

        /// <summary>
        /// Returns the cached string, reading it from vconf on the first call and after any call
        /// that produced null. Unknown keys and null values both end at the log line and return
        /// null.
        /// </summary>
        public string GetStringVconf(string vconfKeyName)
        {
            if (DB.ContainsKey(vconfKeyName))
            {
                if (DB[vconfKeyName] == null)
                {
                    SearchLogger.Log("Getting vconf value at first time: " + vconfKeyName);
                    // If vconf yields null the entry stays null, so the next call reads vconf
                    // again instead of using the cache.
                    DB[vconfKeyName] = Vconf.GetString(vconfKeyName);
                }
                else
                {
                    SearchLogger.Log("Use cached vconf value: " + vconfKeyName);
                }
                // The flag makes each key register its change callback only once, however many
                // times it is read.
                if (DB_CallbackAdded.ContainsKey(vconfKeyName) && (DB_CallbackAdded[vconfKeyName] == false))
                {
                    SearchLogger.Log("Adding vconf callback for: " + vconfKeyName);
                    // The lambda captures vconfKeyName and writes the new value straight into DB,
                    // so later reads return it without calling vconf.
                    Vconf.NotifyKeyChanged(vconfKeyName, (node, userData) => {
                        var key = Marshal.PtrToStructure<VconfKeyNode>(node);
                        var changedName = Vconf.KeynodeGetName(ref key);
                        var changedValue = Vconf.KeynodeGetStr(ref key);
                        SearchLogger.Log("[VconfCallback] changed key name : " + changedName + ", value: " + changedValue);
                        DB[vconfKeyName] = changedValue;
                    });
                    DB_CallbackAdded[vconfKeyName] = true;
                }
                if (DB[vconfKeyName] != null)
                {
                    return (string)DB[vconfKeyName];
                }
            }
            SearchLogger.Log("Please init vconf key first! keyName: " + vconfKeyName);
            return null;
        }

        /// <summary>
        /// Works like GetStringVconf but stores a boxed bool. A key that is not known returns
        /// false, which callers cannot tell apart from a real false value.
        /// </summary>
        public bool GetBoolVconf(string vconfKeyName)
        {
            if (DB.ContainsKey(vconfKeyName))
            {
                if (DB[vconfKeyName] == null)
                {
                    SearchLogger.Log("Getting vconf value at first time: " + vconfKeyName);
                    Vconf.GetBool(vconfKeyName, out bool value);
                    DB[vconfKeyName] = value;
                }
                else
                {
                    SearchLogger.Log("Use cached vconf value: " + vconfKeyName);
                }
                if (DB_CallbackAdded.ContainsKey(vconfKeyName) && (DB_CallbackAdded[vconfKeyName] == false))
                {
                    SearchLogger.Log("Adding vconf callback for: " + vconfKeyName);
                    Vconf.NotifyKeyChanged(vconfKeyName, (node, userData) => {
                        var key = Marshal.PtrToStructure<VconfKeyNode>(node);
                        var changedName = Vconf.KeynodeGetName(ref key);
                        var changedValue = Vconf.KeynodeGetBool(ref key);
                        SearchLogger.Log("[VconfCallback] changed key name : " + changedName + ", value: " + changedValue);
                        // The key node's value is compared with 0, so any non-zero value is cached
                        // as true.
                        if (changedValue == 0)
                        {
                            DB[vconfKeyName] = false;
                        }
                        else
                        {
                            DB[vconfKeyName] = true;
                        }
                    });
                    DB_CallbackAdded[vconfKeyName] = true;
                }
                if (DB[vconfKeyName] != null)
                {
                    return (bool)DB[vconfKeyName];
                }
            }
            SearchLogger.Log("Please init vconf key first! keyName: " + vconfKeyName);
            return false;
        }

        /// <summary>
        /// Same caching and callback flow for integers; an unknown key returns 0, indistinguishable
        /// from a stored 0.
        /// </summary>
        public int GetIntVconf(string vconfKeyName)
        {
            if (DB.ContainsKey(vconfKeyName))
            {
                if (DB[vconfKeyName] == null)
                {
                    SearchLogger.Log("Getting vconf value at first time: " + vconfKeyName);
                    Vconf.GetInt(vconfKeyName, out int value);
                    DB[vconfKeyName] = value;
                }
                else
                {
                    SearchLogger.Log("Use cached vconf value: " + vconfKeyName);
                }
                if (DB_CallbackAdded.ContainsKey(vconfKeyName) && (DB_CallbackAdded[vconfKeyName] == false))
                {
                    SearchLogger.Log("Adding vconf callback for: " + vconfKeyName);
                    Vconf.NotifyKeyChanged(vconfKeyName, (node, userData) => {
                        var key = Marshal.PtrToStructure<VconfKeyNode>(node);
                        var changedName = Vconf.KeynodeGetName(ref key);
                        var changedValue = Vconf.KeynodeGetInt(ref key);
                        SearchLogger.Log("[VconfCallback] changed key name : " + changedName + ", value: " + changedValue);
                        DB[vconfKeyName] = changedValue;
                    });
                    DB_CallbackAdded[vconfKeyName] = true;
                }
                // After the first read this entry holds a boxed int, so the fall-through to 0 is
                // reached only for keys not in DB.
                if (DB[vconfKeyName] != null)
                {
                    return (int)DB[vconfKeyName];
                }
            }
            SearchLogger.Log("Please init vconf key first! keyName: " + vconfKeyName);
            return 0;
        }


        public static string GetTargetgrouptagSearch()
        {
            string strValue = Instance.GetStringVconf(StringKeys.TARGETGROUPTAG_SEARCH);
            SearchLogger.Log("targetgrouptag_search: " + strValue);
            return strValue;
        }

        public static string GetTargetgrouptagTerra()
        {
            string strValue = Instance.GetStringVconf(StringKeys.TARGETGROUPTAG_TERRA);
            SearchLogger.Log("targetgrouptag_terra: " + strValue);
            return strValue;
        }

        public static bool GetAOVNormalOffState()
        {
            bool value = Instance.GetBoolVconf(BoolKeys.AOV_NORMAL_OFF);
            SearchLogger.Log("aov_normal_off: " + value);
            return value;
        }

        /// <summary>
        /// Returns the configured app name, or a fixed app id when the value is null or empty.
        /// </summary>
        public static string GetEdenAppName()
        {
            string appname = Instance.GetStringVconf(StringKeys.EDEN_APPNAME);
            SearchLogger.Log("Get Vconf eden app name : " + appname);

            // Both null (key unread or unset) and an empty string lead to the fallback.
            if (string.IsNullOrEmpty(appname))
            {
                appname = "com.quavilor.tv.csfs";
            }

            SearchLogger.Log("Eden app name : " + appname);
            return appname;
        }

        public static bool GetCHLock()
        {
            bool value = Instance.GetBoolVconf(BoolKeys.CHANNEL_LOCK);
            SearchLogger.Log("value: " + value);
            return value;
        }

        public static string GetEdenGpmurl()
        {
            string gpmUrl = Instance.GetStringVconf(StringKeys.GPMURL_EDEN);
            SearchLogger.Log("value: " + gpmUrl);
            return gpmUrl;
        }

        public static string GetTerraGpmurl()
        {
            string gpmUrl = Instance.GetStringVconf(StringKeys.GPMURL_TERRA);
            SearchLogger.Log("value: " + gpmUrl);
            return gpmUrl;
        }

        public static string GetSearchGpmurl()
        {
            string gpmUrl = Instance.GetStringVconf(StringKeys.GPMURL_SEARCH);
            SearchLogger.Log("value: " + gpmUrl);
            return gpmUrl;
        }


        /// <summary>
        /// This handler and the ones below ignore the new value and only log the key and signal
        /// listeners through EventMediator.
        /// </summary>
        private void OnUpDateVirtualServiceCB(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");

            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string name = Vconf.KeynodeGetName(ref key);

            SearchLogger.Log("changed name : " + name);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_CHANNEL_INFO, null);
        }

        private void OnUpDateBixbyTVInfoDataVconfCB(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");

            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string name = Vconf.KeynodeGetName(ref key);
            SearchLogger.Log("changed name : " + name);

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO, null);
        }

        /// <summary>
        /// The locked-app information is refreshed before the event fires, so listeners see updated
        /// lock state when they react.
        /// </summary>
        private void OnAppChanged(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");
            FunctionProvider.Instance.GetAllDomainAppLockedInfo(true);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_APP_STATE, null);
        }

        /// <summary>
        /// The rating list is updated before the event is raised, matching the order used in
        /// OnAppChanged.
        /// </summary>
        private void OnGameRatingLockChanged(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");
            GHRatingLockPluginWrapper.Instance.UpdateRatingList();
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_GAME_STATE, null);
        }

        /// <summary>
        /// Reads the new value from the key node and hands it to the category parser; the result is
        /// not checked.
        /// </summary>
        private void OnEdenCategoryChanged(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");
            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            var s = Vconf.KeynodeGetName(ref key);
            var changedValue = Vconf.KeynodeGetStr(ref key);
            updateEdenCategoryCache(changedValue);
        }

        /// <summary>
        /// Expects JSON shaped as an object holding a "categories" array whose items carry an "id".
        /// For {"categories":[{"id":"a"},{"name":"b"}]} the cache becomes ["a"] and the method
        /// returns true. A parse failure or an empty array returns false and leaves the previous
        /// cache in place.
        /// </summary>
        private bool updateEdenCategoryCache(string vconfValue)
        {
            SafeJsonElement categoryJson = null;
            // Any parse exception is swallowed and treated the same as a null result.
            try { categoryJson = SafeJsonElement.Parse(vconfValue); } catch (Exception) { categoryJson = null; }

            if (categoryJson == null)
            {
                SearchLogger.Log("Err Parsing!");
                return false;
            }

            SearchLogger.Log("Parsed JSON: " + categoryJson);
            SearchLogger.Log("Count: " + categoryJson["categories"].Count);
            if (categoryJson["categories"].Count > 0)
            {
                // A fresh list replaces the old one, so ids removed from vconf also disappear from
                // the cache.
                EdenCategoryCache = new List<string>();
                for (int i = 0; i < categoryJson["categories"].Count; i++)
                {
                    // Items without an "id" are skipped rather than added as null.
                    if (categoryJson["categories"][i]["id"] != null)
                        EdenCategoryCache.Add((string)categoryJson["categories"][i]["id"]);
                }
                SearchLogger.Log("Categories: " + EdenCategoryCache.ToSafeJsonElement());
                return true;
            }
            return false;
        }
        private List<string> EdenCategoryCache;
        /// <summary>
        /// On the first call the list is read directly from vconf, not through DB, and the name
        /// must equal a cached id exactly. Later calls match when any cached id contains the name
        /// as a substring, so "movies_kids" matches "movies". If loading fails the cache stays null
        /// and the next call tries again.
        /// </summary>
        public bool IsCategorySupported(string cobaCategoryName)
        {
            if (EdenCategoryCache == null)
            {
                // Initializing EdenCategoryCache from Vconf:
                string vconfValue = Vconf.GetString(StringKeys.EDEN_CATEGORY_LIST);
                return (updateEdenCategoryCache(vconfValue) && EdenCategoryCache.Contains(cobaCategoryName));
            } else
            {
                foreach (string category in EdenCategoryCache)
                {
                    if (category.Contains(cobaCategoryName))
                    {
                        SearchLogger.Log("-----EdenCategoryCache:[" + category + "] Contains:[" + cobaCategoryName + "], return true.");
                        return true;
                    }
                }
                SearchLogger.Log("-----EdenCategoryCache not Contain:[" + cobaCategoryName + "], return false.");
                return false;
            }
        }

        public static string GetHomeCategory()
        {
            string strValue = Instance.GetStringVconf(StringKeys.HOME_CATEGORY);
            SearchLogger.Log("value: " + strValue);
            return strValue;
        }

        public static string GetHomeTab()
        {
            string strValue = Instance.GetStringVconf(StringKeys.HOME_TAB);
            SearchLogger.Log("value: " + strValue);
            return strValue;
        }


        /// <summary>
        /// Registers handlers separate from the per-key callbacks that the getters add, so the same
        /// key can have both. A CHANNEL_LOCK change raises the TV-info update event, while a
        /// virtual-service count change raises the channel-info event.
        /// </summary>
        public void SetNotifyKeyChangedEvents()
        {
            Vconf.NotifyKeyChanged(StringKeys.GPMURL_EDEN, this.OnUpDateBixbyTVInfoDataVconfCB);
            Vconf.NotifyKeyChanged(StringKeys.GPMURL_SEARCH, this.OnUpDateBixbyTVInfoDataVconfCB);
            Vconf.NotifyKeyChanged(BoolKeys.CHANNEL_LOCK, this.OnUpDateBixbyTVInfoDataVconfCB);
            Vconf.NotifyKeyChanged(IntKeys.VIRTUAL_SERVICES, this.OnUpDateVirtualServiceCB);
            Vconf.NotifyKeyChanged(IntKeys.APP_CHANGE, this.OnAppChanged);
            Vconf.NotifyKeyChanged(StringKeys.GAME_RATING_LOCK, this.OnGameRatingLockChanged);
            Vconf.NotifyKeyChanged(StringKeys.EDEN_CATEGORY_LIST, this.OnEdenCategoryChanged);
        }

    }
}
