// Stand-in for the platform API `Tizen.TV.System.Config`: system_info and the product's feature keys, read
// from the settings of settings.json; a key that is not there throws, as on a device that lacks it.
using System;

namespace Tizen.TV.System.Config
{
    public enum SystemInfoKeye
    {
        ApplicationVersion,
        ChinaEuroTrainingCenter,
        ChinaVersion,
        DtvType,
        HOTEL_PVOD_APPS_VISIBILITY,
        HasHotelMode,
        HotelPVODAppsVisibility,
        KEY_PLATFORM_SMART_TYPE,
        MODEL_YEAR,
        Model,
        OPEN_API_BASE,
        PlatformSmartType,
        SW_VER,
        SYSTEM_INFO_FEATURE_DTV_TYPE,
        SYSTEM_INFO_KEY_INT_OS_TYPE,
        ServerType,
        TIZEN_BUILD_DATE,
        TIZEN_PLATFORM_TYPE,
        TunerSupported,
        VCONFKEY_SETAPPL_VISUAL_DECELERATION_EFFECT_BOOL_INT,
        tizen_build_version,
    }

    public enum SystemInfoDtvTypeE
    {
        SYSTEM_INFO_DTV_TYPE_ATSC = 0,
        SYSTEM_INFO_DVB_TYPE_DVB = 1,
    }

    public enum SystemInfoSmartControlTypeE
    {
        T_KEY_NORMAL = 0,
        T_KEY_SAS2 = 8,
        T_KEY_SCOS = 10,
        T_KEY_FP3 = 11,
        T_KEY_SAS3 = 13,
        T_KEY_SAS4 = 14,
        T_KEY_FP4 = 15,
    }

    public enum SystemInfoPlatformTypeE
    {
        QUANTUM_128 = 0,
        QUANTUM_256 = 1,
    }

    public static class system_info
    {
        private static string Value(string key)
        {
            if (!Platform.TryGet(key, out var v))
            {
                throw new InvalidOperationException("no such system_info key: " + key);
            }
            return v;
        }

        public static int GetInt(SystemInfoKeye key) => GetCustomInt(key.ToString());
        public static bool GetBool(SystemInfoKeye key) => GetCustomBoolean(key.ToString());
        public static bool GetCustomBool(string key) => GetCustomBoolean(key);
        public static int GetCustomInt(string key) => int.Parse(Value(key));
        public static bool GetCustomBoolean(string key)
        {
            string v = Value(key);
            return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
        }
        public static string GetCustomString(string key) => Value(key);
        public static string GetString(SystemInfoKeye key) => Value(key.ToString());
        public static bool GetBoolean(SystemInfoKeye key) => GetCustomBoolean(key.ToString());
    }
}
