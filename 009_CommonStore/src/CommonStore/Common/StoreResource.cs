/*
 * Loads localized store text from resource assemblies at runtime and looks strings up by ID.
 * LoadResourceAssemblies loads a main assembly and a per-language satellite assembly from the
 * store application's shared resource folder. It keeps the resource type in a static field and
 * sets its culture by reflection. GetText calls that type's lookup method by reflection and falls
 * back to the ID itself, so IDs come back unchanged until a load has found the type.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;

namespace Tizen.TV.Service.CommonStore
{
    public class StoreResources
    {
        /// <summary>
        /// Null until a load finds the type, which makes GetText return its input unchanged.
        /// </summary>
        static Type storeResourceType;
        /// <summary>
        /// Looked up on the first GetText call after a load and then cached, so it stays bound even
        /// if a later load replaces storeResourceType.
        /// </summary>
        static MethodInfo methodGetStringValueFromSID;
        public StoreResources()
        {
        }
        public static void LoadResourceAssemblies(string langPath)
        {
            AppsLogger.Log("Start, langPath = " + langPath, AppsLogger.LogLevel.LOG_ERROR);
            ApplicationInfo application = new ApplicationInfo("com.quavilor.tv.store");
            if(application == null)
            {
                AppsLogger.Log("appinfo is null,return", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            string storeShareResPath = application.SharedResourcePath;

            try
            {
                AppsLogger.Log("Start, storeShareResPath = " + storeShareResPath, AppsLogger.LogLevel.LOG_ERROR);
                // The paths are concatenated without a separator, so SharedResourcePath must end
                // with one. langPath is used both as the subfolder name and as the culture name;
                // for example, "en-US" loads en-US/StoreTextResources.resources.dll and sets
                // culture en-US.
                Assembly storeTextResourceAssm = AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + "StoreTextResources.dll");
                AppsLogger.Log("Start, resource path = " +  storeShareResPath + langPath + "/StoreTextResources.resources.dll", AppsLogger.LogLevel.LOG_ERROR);
                Assembly resourceAssem = AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + langPath + "/StoreTextResources.resources.dll");
                storeResourceType = storeTextResourceAssm?.GetType("StoreTextResources.TVResources.Resources");
                if (storeResourceType != null)
                {
                    AppsLogger.Log("storeResourceType is not null.", AppsLogger.LogLevel.LOG_ERROR);
                    object[] obj = { new CultureInfo(langPath) };
                    // Any failure, such as a missing file or an unknown culture name, lands in the
                    // catch block and is only logged.
                    storeResourceType.GetMethod("SetCulture").Invoke(null, obj);
                    AppsLogger.Log("test 111.", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception:" + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
            application.Dispose();
            AppsLogger.Log("End", AppsLogger.LogLevel.LOG_ERROR);
        }

        public static string GetText(string sid)
        {
            AppsLogger.Log("sid = " + sid, AppsLogger.LogLevel.LOG_ERROR);
            string result = null;
            if (storeResourceType != null)
            {
                AppsLogger.Log("storeResourceType is not null", AppsLogger.LogLevel.LOG_ERROR);
                // The lookup method takes two arguments; the second is passed as null.
                object[] obj = { sid, null };
                if(methodGetStringValueFromSID == null)
                {
                    methodGetStringValueFromSID = storeResourceType.GetMethod("GetStringValueFromSID");
                }
                result = methodGetStringValueFromSID?.Invoke(null, obj) as string;
            }
            AppsLogger.Log("result = " + result, AppsLogger.LogLevel.LOG_ERROR);
            // A null result means no type, method or entry was found. The ID itself is returned,
            // e.g. "COM_TV_SID_DELETED_SUCCESSFULLY" when no resources are loaded.
            if (result == null)
            {
                return sid;
            }
            return result;
        }
    }
}
