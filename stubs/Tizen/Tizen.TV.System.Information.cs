// Stand-in for the platform API `Tizen.TV.System.Information`: system settings, kept as the settings
// `system_settings/<key name>` of settings.json.
namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        LocaleCountry,
        LocaleLanguage,
        LocaleDefault,
        StoreDemomode,
        SystemInfoSdkEmulator,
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
    }
}
