/*
 * Finds the package's shared resource folder and loads text resource assemblies for each language.
 * BASE_PATH is resolved from the package manager on first use and then cached. Text converts the
 * current menu language and calls LoadTextResourceByCultureInfo, which loads the assembly for that
 * language once and records it in dllCultures. ImagePath appends a relative path to the same base
 * folder.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab
{
    public static class ATResourceHelper
    {
        private static string basePath = null;
        private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceGameHome.resources.dll";
        /// <summary>
        /// Languages whose resource assembly has loaded. A language is added only after a
        /// successful load, so a failed load is tried again on the next call.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        public static readonly string PACKAGE_ID = "com.quavilor.tv.store";
        private static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    AppsCommonLogger.Debug(PACKAGE_ID + " Resource Base Path : [ " + basePath + " ]");
                }
                return basePath;
            }
        }

        public static string Text(string propertyName)
        {
            // A null property name is logged and returns null before any language work.
            if (propertyName == null)
            {
                AppsCommonLogger.Debug("No Property Name ==> return...");
                return default;
            }

            string menuLanguage = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            var cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

            LoadTextResourceByCultureInfo(menuLanguage);
            string result = null;
            try
            {
                AppsCommonLogger.Debug("cultureInfo : " + cultureInfo + " - " + propertyName + " : " + result);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug(ex.ToString());
            }

            return result;
        }

        private static void LoadTextResourceByCultureInfo(string menuLanguage)
        {
            try
            {
                string dotnetLanguage = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                // already loaded
                if (dllCultures.Contains(dotnetLanguage))
                {
                    AppsCommonLogger.Debug("[" + dotnetLanguage + "] resource already loaded");
                    return;
                }

                // Combines BASE_PATH with the .NET locale name as a subfolder that holds the
                // resource assembly.
                string loadPath = BASE_PATH + "/" + dotnetLanguage + "/";
                AppsCommonLogger.Debug("Load dll path : " + loadPath);
                // Loading into the default context keeps the assembly for the life of the process.
                // Any exception here is caught below, and the language stays unrecorded.
                var lib1 =
                    global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(loadPath + TEXT_RESOURCE_LOCAL_DLL);

                if (lib1 == null)
                {
                    AppsCommonLogger.Debug("Failed LoadFromAssemblyPath");
                    return;
                }

                AppsCommonLogger.Debug(lib1.FullName);
                dllCultures.Add(dotnetLanguage);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug(ex.ToString());
            }
        }

        /// <summary>
        /// No separator is added here. With a base ending in shared/res/, a path of img/a.png gives
        /// shared/res/img/a.png under the package folder.
        /// </summary>
        public static string ImagePath(string path)
        {
            return BASE_PATH + path;
        }
    }
}
