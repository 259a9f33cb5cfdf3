/*
 * Lazily creates a network utility plug-in on the shared instance and forwards a Wi-Fi connect
 * request to it. Init returns false on a null plug-in or an exception, leaving isInit false so a
 * later call retries, and true once created or when already initialised. ConnectWifi calls Init
 * when needed but ignores its result. The null-conditional call then returns null when no plug-in
 * exists.
 */
using LitJson;
using System;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    public class NetworkUtilPluginWrapper
    {
        bool isInit;
        Tizen.TV.Service.SAFSdk.IUtilityPlugInBase networkUtilPlugIn;
        private static NetworkUtilPluginWrapper instance = new NetworkUtilPluginWrapper();
        public NetworkUtilPluginWrapper()
        {
        }

        public static NetworkUtilPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }
        public bool Init()
        {
            SearchLogger.Log("");
            try
            {
                if (!isInit)
                {
                    networkUtilPlugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
                    if(networkUtilPlugIn == null)
                    {
                        SearchLogger.Log("Create networkUtilPlugIn failed.");
                        return false;
                    }
                    SearchLogger.Log("Create networkUtilPlugIn success.");
                    isInit = true;
                    return true;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
                return false;
            }

            return true;
        }

        public object ConnectWifi()
        {
            SearchLogger.Log("");
            if (!isInit)
            {
                Init();
            }
            // The cast selects the params-array overload with a null argument array and passes the
            // plug-in's result back unchanged.
            var ret = networkUtilPlugIn?.CallAPI("ConnectWifi", (object[])null);
            SearchLogger.Log("ret = " + ret);
            return ret;
        }

    }
}
