/*
 * Singleton wrapper around the SAFAPITestPlugin UI plugin. Init creates the plugin once, and
 * ShowView initializes it with the current focus and the app name, then shows it. IsShowing
 * reports whether ShowView has been called.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /** 
    * SAFTestPluginWrapper warpper SAFTestPlugin for CommonSearch
    */
    class SAFTestPluginWrapper
    {
        private static readonly SAFTestPluginWrapper instance = new SAFTestPluginWrapper();

        private bool isInit = false;
        private UIPlugIn safTestPlugin = null;

        private bool isShowing = false;
        public bool IsShowing => isShowing;


        private SAFTestPluginWrapper()
        {
            SearchLogger.Log();
        }

        public static SAFTestPluginWrapper Instance => instance;

        /// <summary>
        /// Returns true when the plugin already exists or was just created. It returns false when
        /// creation returns null or throws, and isInit stays false so a later call tries again.
        /// </summary>
        public bool Init()
        {
            try
            {
                if (!isInit)
                {
                    safTestPlugin = UIPlugInFactory.Instance.CreateUIPlugIn("SAFAPITestPlugin");
                    if (safTestPlugin == null)
                    {
                        SearchLogger.Log("Create SAFTestPlugin failed.");
                        return false;
                    }

                    SearchLogger.Log("Create SAFTestPlugin success.");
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


        /// <summary>
        /// Expects Init to have returned true first. Otherwise the plugin is null, the call throws
        /// inside the try, and only the message is logged.
        /// </summary>
        public void ShowView()
        {
            try { 
                SearchLogger.Log();
                isShowing = true;
                safTestPlugin.Init(SAFFocusMgr.GetInstance().GetFocus(), CommonFunction.GetSearchAllAppName(), null);
                safTestPlugin.Show(null);
            }
            catch (Exception e)
            {
                SearchLogger.Log("SAFTestPluginWrapper exception = " + e.Message);
            }
        }
    }
}
