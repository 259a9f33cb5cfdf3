/*
 * Loads the parent-lock utility plugin once, when the singleton is first built, and forwards
 * adult-lock checks to it through CallAPI by method name. Each check turns the plugin's reply into
 * a bool, and it reports false when the plugin is missing or its reply cannot be parsed.
 */
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.UtilityCenter.SAF;
using Dynamicloader = Tizen.TV.Service.SAFSdk.Dynamicloader.SAFDynamicLoader;

namespace Tizen.TV.Service.CommonSearch
{
    /*
    * ParentLockPluginWrapper warpper ParentLockPlugin for CommonSearch
    */
    public class ParentLockPluginWrapper
    {
        private static readonly ParentLockPluginWrapper instance = new ParentLockPluginWrapper();

        private IUtilityPlugInBase plugIn = null;

        public static ParentLockPluginWrapper Instance => instance;

        private ParentLockPluginWrapper()
        {
            Init();
        }

        /// <summary>
        /// The plugin is created from a fixed assembly path and type name. If it comes back null,
        /// both checks below log and return false.
        /// </summary>
        private void Init()
        {
            // use full path.
            plugIn = FunctionProvider.UnsafeCreateUtiliyPlugin("/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFParentLockPlugin.dll", "Tizen.TV.Service.ParentLockPlugin.ParentLockPlugin");
        }

        // rating example: 8D 5D DV
        public bool CheckAdultLock(string rating = "")
        {
            if (plugIn == null)
            {
                SearchLogger.Log("ParentLockPlugin load failed!");
                return false;
            }

            string retValueString = plugIn.CallAPI("CheckAdultLock", new string[] { rating })?.ToString();
            // The reply's text must parse with bool.TryParse, so "True" or "false" work, but "1"
            // or "yes" yield false, as does a null reply.
            if (retValueString == null || !bool.TryParse(retValueString, out var retValue))
            {
                return false;
            }

            return retValue;
        }

        public bool CheckAdultLockUsingMultiJsonString(string jsonMultiString = "")
        {
            if (plugIn == null)
            {
                SearchLogger.Log("ParentLockPlugin load failed!");
                return false;
            }

            string retValueString = plugIn.CallAPI("CheckAdultLockUsingMultiJsonString", new string[] { jsonMultiString })?.ToString();
            if (retValueString == null || !bool.TryParse(retValueString, out var retValue))
            {
                return false;
            }

            return retValue;
        }
    }
}
