// Stand-in for the platform API `Tizen.TV.System.Information`: system settings, kept as the settings
// `system_settings/<key name>` of settings.json.
namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        LocaleCountry,
        LocaleLanguage,
        LocaleDefault,
        NetworkStatus,
        HybridTvActivationToken,
        WizardDisclaimerAgree,
        LocaleCountryCode,
    }

    public static class SystemSettings
    {
        private static string Key(SystemSettingsKey key) => "system_settings/" + key;

        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            value = Platform.Get(Key(key));
            return value != null ? 0 : -1;
        }

        public static int GetValueInt(SystemSettingsKey key, out int value)
        {
            value = Platform.GetInt(Key(key));
            return Platform.TryGet(Key(key), out _) ? 0 : -1;
        }

        public static int SetValueInt(SystemSettingsKey key, int value)
        {
            Platform.Set(Key(key), value);
            return 0;
        }

        public delegate void ChangedCallback(SystemSettingsKey key, global::System.IntPtr userData);

        private static readonly global::System.Collections.Generic.Dictionary<SystemSettingsKey, global::System.Action<string>> changed = new global::System.Collections.Generic.Dictionary<SystemSettingsKey, global::System.Action<string>>();

        /// <summary>The callback runs when `set system_settings/KEY VALUE` (or the code) changes the setting.</summary>
        public static int SetChangedCb(SystemSettingsKey key, ChangedCallback callback, global::System.IntPtr userData)
        {
            UnsetChangedCb(key);
            global::System.Action<string> w = _ => callback(key, userData);
            changed[key] = w;
            Platform.Watch(Key(key), w);
            return 0;
        }

        public static int UnsetChangedCb(SystemSettingsKey key)
        {
            if (changed.Remove(key, out var w))
            {
                Platform.Unwatch(Key(key), w);
            }
            return 0;
        }

        public static int SetValueString(SystemSettingsKey key, string value)
        {
            Platform.Set(Key(key), value);
            return 0;
        }
    }
}
