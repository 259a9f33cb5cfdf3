using Tizen.TV.System;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Static pass-throughs to Vconf. Every read and write logs the key and value at error level.
    /// </summary>
    public class VconfWrapper
    {
        /// <summary>
        /// Get a boolean value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be get</param>
        public static bool GetBool(string key)
        {
            bool value = false;
            Vconf.GetBool(key, out value);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
            return value;
        }

        /// <summary>
        /// Get a double value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be get</param>
        public static double GetDouble(string key)
        {
            double value = 0;
            Vconf.GetDouble(key, out value);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
            return value;
        }

        /// <summary>
        /// Get a integer value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be get</param>
        public static int GetInt(string key)
        {
            int value = 0;
            Vconf.GetInt(key, out value);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
            return value;
        }

        /// <summary>
        /// Get a string value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be get</param>
        public static string GetString(string key)
        {
            string value = Vconf.GetString(key);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
            return value;
        }

        /// <summary>
        /// Set the integer value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be set</param>
        /// <param name="value">Value to be set</param>
        public static void SetInt(string key, int value)
        {
            Vconf.SetInt(key, value);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Set the string value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be set</param>
        /// <param name="value">Value to be set</param>
        public static void SetString(string key, string value)
        {
            Vconf.SetString(key, value);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Set the boolean value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be set</param>
        /// <param name="value">Value to be set</param>
        public static void SetBool(string key, bool value)
        {
            Vconf.SetBool(key, value);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Set the double value of the VCONF (Virtual Configuration) key
        /// </summary>
        /// <param name="key">Key to be set</param>
        /// <param name="value">Value to be set</param>
        public static void SetDouble(string key, double value)
        {
            Vconf.SetDouble(key, value);
            AppsLogger.Log("key = " + key + " value = "+ value, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// userData must be null or a boxed IntPtr. Any other type throws InvalidCastException on
        /// the unboxing cast.
        /// </summary>
        public static void NotifyKeyChanged(string key, Vconf.VconfCallBack callback, object userData = null)
        {
            // A null userData becomes IntPtr.Zero.
            global::System.IntPtr data = userData == null ? global::System.IntPtr.Zero : (global::System.IntPtr)userData;
            Vconf.NotifyKeyChanged(key, callback, data);
        }

        /// <summary>
        /// Pass the callback used with NotifyKeyChanged for the same key.
        /// </summary>
        public static void IgnoreKeyChanged(string key, Vconf.VconfCallBack callback)
        {
            Vconf.IgnoreKeyChanged(key, callback);
        }

    }
}
