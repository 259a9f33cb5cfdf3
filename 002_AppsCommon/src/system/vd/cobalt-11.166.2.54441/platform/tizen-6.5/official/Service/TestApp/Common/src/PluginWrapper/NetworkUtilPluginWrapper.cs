/*
 * Gives callers a shared instance for network checks, creating a network utility plugin and an
 * error-popup plugin through the SAF factories on first use. CheckNetworkAsync forwards a named
 * function and its arguments to the utility plugin. GetNetworkStatus asks the connection profile
 * API whether a default gateway is reachable. CheckNetWork returns true at once on the SDK
 * emulator or in retail mode, and otherwise returns that gateway status.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Network.TVConnection;

namespace Tizen.TV.Service.AppsCommon
{
    public class NetworkUtilPluginWrapper
    {
        /// <summary>
        /// Created eagerly, but the constructor is public, so other instances can still be made,
        /// each with its own plugin fields and init flag.
        /// </summary>
        private static NetworkUtilPluginWrapper instance = new NetworkUtilPluginWrapper();
        public NetworkUtilPluginWrapper()
        {
        }

        public static NetworkUtilPluginWrapper Instance
        {
            get { return instance; }
        }

        private UIPlugIn netErrorPopupPlugIn = null;
        private IUtilityPlugInBase networkUtilPlugin = null;
        /// <summary>
        /// Set only after both factory calls return; if either throws, the exception is logged and
        /// the next Init call tries creation again.
        /// </summary>
        private bool bInit = false;

        private void Init()
        {
            try
            {
                AppsCommonLogger.Debug("");
                if (false == bInit)
                {
                    networkUtilPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
                    AppsCommonLogger.Debug("Create SAFNetworkUtilPlugin success.");
                    netErrorPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFNetErrorPopupPlugIn");
                    AppsCommonLogger.Debug("Create SAFNetErrorPopupPlugIn success.");
                    bInit = true;
                }
                AppsCommonLogger.Debug("");
            } catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }
        }

        public void CheckNetworkAsync(string functionName, object[] param)
        {
            try
            {
                // Called on every request, but it creates the plugins only until one attempt
                // succeeds.
                Init();
                AppsCommonLogger.Debug("CheckNetworkAsync");
                // Stays null when plugin creation failed, and the call is then skipped without any
                // error reaching the caller.
                if (null != networkUtilPlugin)
                {
                    networkUtilPlugin.CallAPI (functionName, param);
                    AppsCommonLogger.Debug("CheckNetworkAsync end!");
                }
            } catch (Exception ex)
            {
                AppsCommonLogger.Error("CheckNetworkAsync Exception = " + ex.Message);
            }
        }

        public bool GetNetworkStatus()
        {
            bool bNetWorkNormal = false;

            try
            {
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref bNetWorkNormal);
                AppsCommonLogger.Debug("bNetWorkNormal = " + bNetWorkNormal.ToString());
            } catch (Exception ex)
            {
                AppsCommonLogger.Error("GetNetworkStatus Exception = " + ex.Message);
                // An exception is reported as a working network, so a failing query makes callers
                // see true.
                bNetWorkNormal = true;
            }

            return bNetWorkNormal;
        }

        public bool CheckNetWork(bool showErrPopup = true)
        {
            if(AppsCommonFunction.Instance.IsSDKEmulator()) {
                return true;
            }
            if(AppsCommonFunction.Instance.IsRetailMode()) {
                return true;
            }
            AppsCommonLogger.Debug("showErrPopup:" + showErrPopup.ToString());
            // showErrPopup changes only what is logged here; the method returns false in both
            // branches.
            if (!GetNetworkStatus())
            {
                if (showErrPopup)
                {
                    AppsCommonLogger.Debug("show network abnormal popup");
                }
                else
                {
                    AppsCommonLogger.Debug("Don't need show network abnormal popup");
                }
                return false;
            }

            return true;
        }
    }

}
