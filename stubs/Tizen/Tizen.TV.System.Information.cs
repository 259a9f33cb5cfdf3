// Stand-in for the platform API `Tizen.TV.System.Information`: system settings, kept as the settings
// `system_settings/<key name>` of settings.json.
using System;
using System.Collections.Generic;

namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        Accessibility_TtsSupport,
        CobaId,
        DeveloperModeEnable,
        EmulationMode,
        FirstScreenType,
        HybridTvActivationToken,
        ISO3166_COUNTRY_CODE,
        InternetAccessToken,
        LOCALE_LANGUAGE,
        LocaleCountry,
        LocaleCountryCode,
        LocaleDefault,
        LocaleLanguage,
        LocationCountryIso3166Alpha2,
        MenuLanguage,
        NetworkStatus,
        RegionalLocale,
        RetailMode,
        SYSTEM_SETTINGS_KEY_ATOKEN,
        SYSTEM_SETTINGS_KEY_CHANNEL_INFO_UPDATE_CHECK,
        SYSTEM_SETTINGS_KEY_DU_ID,
        SYSTEM_SETTINGS_KEY_EMC,
        SYSTEM_SETTINGS_KEY_INFO_LINK_VERSION,
        SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE,
        SYSTEM_SETTINGS_KEY_MODELID,
        SYSTEM_SETTINGS_KEY_PROGRAM_LOCK,
        SYSTEM_SETTINGS_KEY_PS_ID,
        SYSTEM_SETTINGS_KEY_SEARCH_ALL_CONTENT_PROVIDER,
        SYSTEM_SETTINGS_KEY_SEARCH_ALL_FONTENLARGE_SUPPORT,
        SYSTEM_SETTINGS_KEY_SEARCH_ALL_HIGHCONSTRAST_SUPPORT,
        SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET,
        SYSTEM_SETTINGS_KEY_SMARTHUB_RESET_SEARCH_ALL,
        SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG,
        SdkEmulator,
        SecurityLockPasswordString,
        StoreDemomode,
        SystemInfoSdkEmulator,
        TV_INFO_COUNTRY_IP_CONTROL,
        TV_INFO_MSO_CONFIG,
        TV_INFO_MVPD_TYPE,
        TermsAgreedForDataCollectionForImprovingProduct,
        UserTermsAndConditionsStatus,
        VD_CD_RATING_LEVEL_Setting_Changed,
        VoiceactionAction,
        VoiceactionStep,
        WizardDisclaimerAgree,
    }

    public delegate void SystemSettingsChangedCallback(SystemSettingsKey key, IntPtr userData);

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

        public static int GetValueBool(SystemSettingsKey key, out bool value)
        {
            value = Platform.GetBool(Key(key));
            return Platform.TryGet(Key(key), out _) ? 0 : -1;
        }

        public static int SetValueString(SystemSettingsKey key, string value)
        {
            Platform.Set(Key(key), value);
            return 0;
        }

        public static int SetValueBool(SystemSettingsKey key, bool value)
        {
            Platform.Set(Key(key), value ? 1 : 0);
            return 0;
        }

        private static readonly Dictionary<(SystemSettingsKey, SystemSettingsChangedCallback), Action<string>> callbacks = new Dictionary<(SystemSettingsKey, SystemSettingsChangedCallback), Action<string>>();

        /// <summary>The callback runs when the setting changes (`set system_settings/KEY VALUE`).</summary>
        public static int SetChangedCb(SystemSettingsKey key, SystemSettingsChangedCallback callback, IntPtr userData)
        {
            Action<string> w = v => callback(key, userData);
            callbacks[(key, callback)] = w;
            Platform.Watch(Key(key), w);
            return 0;
        }

        public static int UnsetChangedCb(SystemSettingsKey key, SystemSettingsChangedCallback callback = null)
        {
            foreach (var k in new List<(SystemSettingsKey, SystemSettingsChangedCallback)>(callbacks.Keys))
            {
                if (k.Item1 == key && (callback == null || k.Item2 == callback))
                {
                    Platform.Unwatch(Key(key), callbacks[k]);
                    callbacks.Remove(k);
                }
            }
            return 0;
        }

        public static int SetValueInt(SystemSettingsKey key, int value)
        {
            Platform.Set(Key(key), value);
            return 0;
        }
    }
}
