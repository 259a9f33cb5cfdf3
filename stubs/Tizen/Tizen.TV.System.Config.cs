// Stand-in for the platform API `Tizen.TV.System.Config`: system_info and the product's feature keys, read
// from the settings of settings.json; a key that is not there throws, as on a device that lacks it.
using System;

namespace Tizen.TV.System.Config
{
    public enum SystemInfoKeye
    {
        SYSTEM_INFO_FEATURE_DTV_TYPE,
        tizen_build_version,
        HotelPVODAppsVisibility,
        KEY_PLATFORM_SMART_TYPE,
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
