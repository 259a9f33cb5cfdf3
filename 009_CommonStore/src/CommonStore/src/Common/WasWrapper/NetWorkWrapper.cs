/*
 * Reports network availability through a default-gateway check and gates actions on it.
 * GetNetworkStatus writes the check result into a shared static flag, and NetWorkStatusChanged
 * compares incoming statuses against that flag to decide whether to announce a change.
 * CheckNetWork skips the check in SDK emulator and retail mode; otherwise it may show a network
 * error popup anchored to the caller's focus widget.
 */
using System;
using System.Net.NetworkInformation;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.Input;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.CommonStore;
using Tizen.TV.Service.Flux.MVC;

namespace Tizen.TV.Service.CommonStore
{
    public class NetWorkWrapper
    {
        /// <summary>
        /// Last known network state, shared by all methods; it is false until GetNetworkStatus
        /// first runs.
        /// </summary>
        private static bool bNetWorkNormal;
        public static void Init()
        {
            AppsLogger.Log("");
        }

        public static bool GetNetworkStatus()
        {
            try
            {
                NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref bNetWorkNormal);
                AppsLogger.Log("bNetWorkNormal = " + bNetWorkNormal);
            }
            catch (Exception ex)
            {
                // A failing gateway check is treated as a working network, so CheckNetWork then
                // lets the action proceed instead of showing an error.
                AppsLogger.Log("GetNetworkStatus Exception = " + ex.Message);
                bNetWorkNormal = true;
            }

            return bNetWorkNormal;
        }

        static void SetNetworkConnectionListener()
        {
            AppsLogger.Log("");
        }

        /// <summary>
        /// Fires the change event only when the status differs from the stored flag. The flag
        /// itself is not updated here, so repeated calls with the same new status each fire until
        /// GetNetworkStatus refreshes it.
        /// </summary>
        static void NetWorkStatusChanged(bool status)
        {
            if (!bNetWorkNormal.Equals(status))
            {
                AppsLogger.Log("The network status has changed.");
                EventMediator.Trigger("EVENT_NETWORK_STATUS_CHANGED", null);
            }
        }

        public static bool CheckNetWork(FluxViewEx lastFocusWidget, bool showErrPopup = true)
        {
            if (CommonStatusFunction.IsSDKEmulator())
            {
                return true;
            }
            if (CommonStatusFunction.IsRetailMode())
            {
                return true;
            }
            AppsLogger.I("showErrPopup:" + showErrPopup);
            // When the network is down, false is returned whether or not the popup is shown.
            if (!GetNetworkStatus())
            {
                if (showErrPopup)
                {
                    AppsLogger.Log("show network abnormal popup");
                    JsonData popupData = new JsonData();
                    popupData["msgBoxType"] = (JsonData)(int)CommonDefines.BoxType.BoxType_NetworkError;
                    PopupController.ShowPopup(CommonDefines.PopupType.NetworkErrorPopup, lastFocusWidget, popupData, null);
                }
                else
                {
                    AppsLogger.Log("not show network abnormal popup");
                }
                return false;
            }
            return true;
        }
    }
}
