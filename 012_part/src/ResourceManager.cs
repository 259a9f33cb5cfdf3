/*
 * Loads the popup's text resource assemblies into the default load context: the main
 * PluginTextResources.dll and the satellite for the current locale. The locale is read from system
 * settings and converted from Tizen form to a .NET culture name, which also names the satellite's
 * folder. NetErrorPopupView.Init calls LoadDll, and every exception on this path is caught there
 * and only logged, so a failed load does not stop Init.
 */
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System.Information;
using System;
using System.Runtime.Loader;


namespace Tizen.TV.Service.NetErrorPopup
{
    /// <summary>
    /// Manage multiple resources entity class
    /// </summary>
    public class ResourceManager
    {
        /// <summary>
        /// singleton ResourceMaganer
        /// </summary>
        public static ResourceManager Instance = new ResourceManager();

        /// <summary>
        /// Load dll about multiple languages
        /// </summary>
        public void LoadDll()
        {
            PluginLogger.I("");
            try
            {
                PluginLogger.I("start load text resources dll");
                /*get language*/
                string menuLanguage = "";//en
                // For example, "en_US.UTF-8" becomes "en_US" after the dot is stripped, then
                // "en-US" after the underscore is replaced.
                SystemSettings.GetValueString(SystemSettingsKey.LocaleCountry, out menuLanguage);
                Tizen.TV.Service.SAFCommonPluginLog.PluginLogger.I("menu language = " + menuLanguage
                     + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));
                LoadResourceAssemblies(TizenToDotnetLocale(menuLanguage));

            }
            catch (Exception e)
            {
                PluginLogger.E("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Keeps only the part before the first dot, maps the listed Tizen codes to .NET names,
        /// then turns underscores into hyphens. For example, "ckb_I" becomes "ckb_IQ" and then
        /// "ckb-IQ", and "uz_UZ@cyrillic" becomes "uz-Cyrl-UZ". A null locale throws here, which
        /// LoadDll catches.
        /// </summary>
        private string TizenToDotnetLocale(string locale)
        {
            PluginLogger.I("");
            // remove the '.' string
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }
            switch (locale)
            {
                case "az_AZ":
                    locale = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ckb-I":
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    locale = "pa-IN";
                    break;
                case "ha_NG":
                    locale = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
            }
            // The replace runs after the switch, so mapped results that still contain underscores
            // also end up hyphenated.
            return locale.Replace('_', '-');
        }

        /// <summary>
        /// load lib
        /// </summary>
        /// <param name="langPath"></param>
        private void LoadResourceAssemblies(string langPath)
        {
            PluginLogger.I("");
            String bridgeShareResPath = "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/";
            PluginLogger.I("Start, bridgeShareResPath = " + bridgeShareResPath);
            // The main assembly is loaded first and the satellite second. The satellite path is
            // the base folder, then the culture name, then the file name, e.g.
            // ".../en-US/PluginTextResources.resources.dll". A missing file throws, and LoadDll
            // catches it.
            var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(bridgeShareResPath + "PluginTextResources.dll");
            PluginLogger.I("Start, resource path = " + bridgeShareResPath + langPath + "/PluginTextResources.resources.dll");
            AssemblyLoadContext.Default.LoadFromAssemblyPath(bridgeShareResPath + langPath + "/PluginTextResources.resources.dll");
            PluginLogger.I("End");
        }
    }
}
