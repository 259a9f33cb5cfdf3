/*
 * Loads the store app's text resource assemblies from its shared resource folder and reads
 * localized strings from them through reflection. LoadResourceAssemblies has to run first: it
 * caches the resource type and sets its culture. Until then, or if no type was found, GetText
 * returns the id it was given.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Store Resources Mgr
    /// </summary>
    internal class ResourcesMgr
    {

        private static Type resourceType;

        private static MethodInfo methodGetStringValueFromSID;


        /// <summary>
        /// Load store resuorces
        /// </summary>
        /// <param name="langPath">Language Path</param>
        public static void LoadResourceAssemblies(string langPath)
        {
            ApplicationInfo storeAppInfo = new ApplicationInfo("com.quavilor.tv.store");
            if (storeAppInfo == null)
            {
                LaunchPluginLogger.Log("appinfo is null,return");
                return;

            }
            var storeShareResPath = storeAppInfo.SharedResourcePath;
            LaunchPluginLogger.Log("Start, storeShareResPath = " + storeShareResPath);
            LaunchPluginLogger.Log("Start, resource path = " + storeShareResPath + langPath + "/StoreTextResources.resources.dll");
            // No separator is added, so these paths rely on SharedResourcePath ending with one.
            // For example, langPath "fr-FR" loads the satellite from storeShareResPath +
            // "fr-FR/StoreTextResources.resources.dll".
            Assembly FoundationTextAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + "StoreTextResources.dll");
            AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + langPath + "/StoreTextResources.resources.dll");
            // Stays null if the assembly lacks this type, which switches GetText to returning ids
            // unchanged.
            resourceType = FoundationTextAssembly?.GetType("StoreTextResources.TVResources.Resources");

            if (resourceType != null)
            {
                LaunchPluginLogger.Log("storeResourceType is not null.");
                // langPath is used both as a folder name and as the culture name, so it must be a
                // valid culture name.
                object[] objArr = { new CultureInfo(langPath) };
                resourceType.GetMethod("SetCulture").Invoke(null, objArr);
                LaunchPluginLogger.Log("test 111.");

            }

            storeAppInfo.Dispose();
            LaunchPluginLogger.Log("End");

        }

        /// <summary>
        /// Gets Text
        /// </summary>
        /// <param name="sid">resource id</param>
        /// <returns>value of resource</returns>
        public static string GetText(string sid)
        {
            LaunchPluginLogger.I("sid = " + sid);
            string result = null;
            if (resourceType != null)
            {
                LaunchPluginLogger.I("storeResourceType is not null");
                object[] arr = { sid, null };
                // Resolved once, on the first lookup after the type is set, then reused.
                methodGetStringValueFromSID ??= resourceType.GetMethod("GetStringValueFromSID");
                // A result that is not a string becomes null through the as cast.
                result = methodGetStringValueFromSID?.Invoke(null, arr) as string;
            }
            LaunchPluginLogger.I("result = " + result);

            // For example, GetText("X") with no resources loaded returns "X".
            if (result == null)
                return sid;

            return result;
        }
    }
}
