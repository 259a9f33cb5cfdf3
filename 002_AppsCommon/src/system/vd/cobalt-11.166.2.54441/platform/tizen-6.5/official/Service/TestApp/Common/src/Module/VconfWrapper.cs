/*
 * Thin static wrapper over the platform Vconf key-value store. Each getter reads a key through the
 * matching Vconf call and each setter writes one, and both log the key and value at debug level.
 * NotifyKeyChanged and IgnoreKeyChanged pass a change callback for a key straight through to Vconf
 * to register or remove it.
 */
using System;
using Tizen.TV.System;

namespace Tizen.TV.Service.AppsCommon
{
    public class VconfWrapper
    {
        public static bool GetBool(string key)
        {
            bool value = false;

            Vconf.GetBool(key, out value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value.ToString());

            return value;
        }

        public static double GetDouble(string key)
        {
            double value = 0.0f;

            Vconf.GetDouble(key, out value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value.ToString());

            return value;
        }

        public static int GetInt(string key)
        {
            int value = 0;

            Vconf.GetInt(key, out value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value.ToString());

            return value;
        }

        public static string GetString(string key)
        {
            // Unlike the other getters, the value comes from the return value rather than an out
            // parameter, so a null result reaches the caller; string concatenation logs it as
            // empty.
            string value = Vconf.GetString(key);
            AppsCommonLogger.Debug("key = " + key + " value = " + value);

            return value;
        }

        public static void SetInt(string key, int value)
        {
            Vconf.SetInt(key, value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Vconf.SetString(key, value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value);
        }

        public static void SetBool(string key, bool value)
        {
            Vconf.SetBool(key, value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value.ToString());
        }

        public static void SetDouble(string key, double value)
        {
            Vconf.SetDouble(key, value);
            AppsCommonLogger.Debug("key = " + key + " value = " + value.ToString());
        }

        public static void NotifyKeyChanged(string key, Vconf.VconfCallBack callback, object userData = null)
        {
            // userData must be null or a boxed IntPtr, because any other object makes this
            // unboxing cast throw InvalidCastException before the callback is registered. Null is
            // passed as IntPtr.Zero.
            IntPtr userDataPtr = (userData == null) ? IntPtr.Zero : (IntPtr)userData;
            Vconf.NotifyKeyChanged(key, callback, userDataPtr);
        }

        public static void IgnoreKeyChanged(string key, Vconf.VconfCallBack callback)
        {
            Vconf.IgnoreKeyChanged(key, callback);
        }
    }
}
