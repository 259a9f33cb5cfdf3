/*
 * Loads localized text resources at runtime from another application's shared resource folder and
 * reads strings from them through reflection. LoadAppsLanguageResource reads the system default
 * locale and converts it to a .NET culture name. It then loads the neutral resource assembly and
 * the satellite assembly for that culture and calls the resource type's static SetCulture. GetText
 * and UpdateCulture depend on that load having set storeResourceType; until then GetText returns
 * the sid unchanged and UpdateCulture does nothing. All state lives in static fields shared by
 * every caller.
 */
using System;
using System.Reflection;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.System.Information;
using System.Runtime.Loader;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsLanguageResources
    {
        /// <summary>
        /// Null until LoadResourceAssemblies finds the resource type; every public lookup checks it
        /// first.
        /// </summary>
        private static Type storeResourceType;
        /// <summary>
        /// Looked up once on the first GetText call after the type is loaded, then reused.
        /// </summary>
        private static MethodInfo methodGetStringValueFromSID;
        private static void LoadResourceAssemblies(string langPath)
        {
            AppsCommonLogger.Debug("Start, langPath = " + langPath);

            ApplicationInfo appinfo = new ApplicationInfo("com.quavilor.tv.store");
            if (null == appinfo)
            {
                AppsCommonLogger.Debug("appinfo is null,return");
                return;
            }
            // File names are appended to this path directly, so it has to end with a separator for
            // them to resolve.
            string storeShareResPath = appinfo.SharedResourcePath;

            try
            {
                AppsCommonLogger.Debug("Start, storeShareResPath = " + storeShareResPath);
                Assembly storeResource = AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + @"StoreTextResources.dll");

                AppsCommonLogger.Debug("Start, resource path = " + storeShareResPath + langPath + @"/StoreTextResources.resources.dll");
                // The returned Assembly is not kept; the satellite assembly for the culture folder
                // is loaded into the default context only for its side effect.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + langPath + @"/StoreTextResources.resources.dll");
                storeResourceType = storeResource?.GetType("StoreTextResources.TVResources.Resources");
                if (storeResourceType != null)
                {
                    AppsCommonLogger.Debug("storeResourceType is not null.");
                    // langPath also serves as the culture name; a name that .NET does not know
                    // makes CultureInfo throw, and the catch below logs it.
                    object[] cultureInfoArray = { new CultureInfo(langPath) };
                    storeResourceType.GetMethod("SetCulture").Invoke(null, cultureInfoArray);
                    AppsCommonLogger.Debug("test 111.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception:" + e.ToString());
            }
            // Placed after the try block, so it is reached whether or not loading threw.
            appinfo.Dispose();

            AppsCommonLogger.Debug("End");
        }

        public static void UpdateCulture()
        {
            try
            {
                AppsCommonLogger.Debug("UpdateCulture");
                if (storeResourceType != null)
                {
                    AppsCommonLogger.Debug("storeResourceType is not null.");
                    string menuLanguage = "";
                    SystemSettings.GetValueString(SystemSettingsKey.LocaleDefault, out menuLanguage);
                    AppsCommonLogger.Debug("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));
                    // Re-reads the current system locale, so calling this after a language change
                    // switches lookups without reloading the assemblies.
                    object[] cultureInfoArray = { new CultureInfo(TizenToDotnetLocale(menuLanguage)) };
                    storeResourceType.GetMethod("SetCulture").Invoke(null, cultureInfoArray);
                    AppsCommonLogger.Debug("UpdateCulture end.");
                }

            }catch(Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }
        }

        public static string GetText(string sid)
        {
            AppsCommonLogger.Debug("sid = " + sid);
            string result = null;
            if (storeResourceType != null)
            {
                AppsCommonLogger.Debug("storeResourceType is not null");
                // The second slot is null because GetStringValueFromSID takes two parameters, and
                // Invoke requires the array length to match.
                object[] param = { (string)sid, null };
                if (null == methodGetStringValueFromSID)
                {
                    methodGetStringValueFromSID = storeResourceType.GetMethod("GetStringValueFromSID");
                }
                // The result is null if the method is not found or returns something other than a
                // string.
                result = methodGetStringValueFromSID?.Invoke(null, param) as string;
            }
            AppsCommonLogger.Debug("result = " + result);
            if (null == result)
            {
                // Falls back to the sid itself, so callers get displayable text even when no
                // resource is loaded or the lookup fails.
                return sid;
            }
            return result;
        }
        
        private static string TizenToDotnetLocale(string localeLanguage)
        {
            // Drops a codeset suffix, e.g. "en_US.UTF-8" becomes "en_US".
            if (localeLanguage.Contains("."))
            {
                localeLanguage = localeLanguage.Substring(0, localeLanguage.IndexOf('.'));
            }

            // Remaps only the locale names listed below; any other name passes through unchanged
            // to the final replacement.
            switch (localeLanguage)
            {
                // language from UX Guide
                case "az_AZ":
                    localeLanguage = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    localeLanguage = "bs";
                    break;
                // Change ckb-I or ckb_I to ckb_IQ.
                case "ckb-I":
                case "ckb_I":
                    localeLanguage = "ckb_IQ";
                    break;
                case "kok_I":
                    localeLanguage = "kok_IN";
                    break;
                case "sr_RS":
                    localeLanguage = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    localeLanguage = "uz-Cyrl-UZ";
                    break;

                // language from plt
                case "pa_PK":
                    localeLanguage = "pa-IN";
                    break;
                case "ha_NG":
                    localeLanguage = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    localeLanguage = "ku";
                    break;
                case "mni_I":
                    localeLanguage = "mni_IN";
                    break;
                case "sat_I":
                    localeLanguage = "sat_IN";
                    break;
                case "mai_I":
                    localeLanguage = "mai_IN";
                    break;
            }

            // Underscores become hyphens, e.g. "ckb_I" maps to "ckb_IQ" and returns "ckb-IQ", and
            // "en_US" returns "en-US"; hyphens in mapped values such as "az-Cyrl-AZ" stay as they
            // are.
            return localeLanguage.Replace('_', '-');
        }

        public static void LoadAppsLanguageResource()
        {
            string menuLanguage = "";
            SystemSettings.GetValueString(SystemSettingsKey.LocaleDefault, out menuLanguage);
            AppsCommonLogger.Debug("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));
            // Must run before GetText or UpdateCulture can produce localized text.
            LoadResourceAssemblies(TizenToDotnetLocale(menuLanguage));
        }
    }

}
