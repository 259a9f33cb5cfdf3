/*
 * Figures out why the device has no network connection, shows a two-button popup for that cause,
 * and acts on the user's choice. ShowNetworkPopup gets a cause from GetConnectionErrorType and
 * sends it to one of three popup builders. Each builder subscribes OnPopupButtonClicked to the
 * shared ToastPopupController, and that handler removes itself on the first button event.
 * Confirming either launches the network settings app, turns Wi-Fi on and watches the connection
 * state, or launches a connection-test app. The Wi-Fi subscription made in ConnectNetwork is
 * removed on Connected, Failure or Disconnected, or in Terminate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Network.WiFi;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Action.AppLaunch;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Action.ToastPopup.Popup;
using QuickLaunch.System.AppLaunch;
using QuickLaunchAppTextResource;
using Log = Tizen.TV.Service.CoBA.Common.Log;

namespace QuickLaunch.Action.Network
{
    internal class NetworkHandler : Singleton<NetworkHandler>
    {
        /// <summary>
        /// The causes GetConnectionErrorType can report. ErrorCommon covers a present gateway, a
        /// non-wireless network, a Wi-Fi state other than 0, and every caught exception.
        /// </summary>
        public enum ErrorType
        {
            NoSettingInfo,
            WifiOff,
            ErrorCommon
        }

        /// <summary>
        /// Has no setup work. The only subscription kept across calls is made in ConnectNetwork.
        /// </summary>
        public void Initialize()
        {
        }

        public void Terminate()
        {
            // Drops the Wi-Fi subscription left behind when a connection attempt never reported
            // Connected, Failure or Disconnected.
            WiFiManager.ConnectionStateChanged -= OnWiFiConnectionStateChanged;
        }

        /// <summary>
        /// Checks run in a fixed order and the first deciding one wins. A default gateway gives
        /// ErrorCommon, and so does a network type other than "Wireless". Wireless with zero saved
        /// configurations gives NoSettingInfo. Saved configurations with Wi-Fi state 0 give
        /// WifiOff. Anything else falls through to ErrorCommon.
        /// </summary>
        private ErrorType GetConnectionErrorType()
        {
            // 1. Gateway Check
            try
            {
                var existGateway = false;
                Tizen.TV.Network.TVConnection.NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref existGateway);
                Log.E($"Gateway : {existGateway}");

                if (existGateway)
                {
                    return ErrorType.ErrorCommon;
                }
            }
            catch
            {
                Log.E("Gateway Exception");
                return ErrorType.ErrorCommon;
            }

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.NETWORK_TYPE, out var networkType);
            Log.E($"Network type : {networkType}");
            // string.Equals is ordinal and case-sensitive, and a null networkType from an unset
            // config compares unequal, so it also returns ErrorCommon.
            if (!string.Equals(networkType, "Wireless"))
            {
                Log.E("Not wireless");
                return ErrorType.ErrorCommon;
            }

            // 2. Information Ccheck
            var setupInfoCount = 0;
            try
            {
                // Enumerating inside the try means a failure while reading saved configurations
                // maps to ErrorCommon instead of escaping.
                setupInfoCount = WiFiManager.GetWiFiConfigurations().ToList().Count;
                Log.E($"Setup Info Count : {setupInfoCount}");
            }
            catch
            {
                Log.E("Get Setup info Exception");
                return ErrorType.ErrorCommon;
            }

            if (setupInfoCount == 0)
            {
                return ErrorType.NoSettingInfo;
            }

            // 3. WIFI On Check
            var state = 0;
            try
            {
                Tizen.TV.Network.TVConnection.WifiAPIs.GetWifiState(ref state);
                Log.E($"WIFI State : {state}");
                // Only 0 is treated as Wi-Fi off. A nonzero state means Wi-Fi is on yet
                // unconnected, which reaches the generic error below.
                if (state == 0)
                {
                    return ErrorType.WifiOff;
                }
            }
            catch
            {
                Log.E("Get WIFI State Exception");
                return ErrorType.ErrorCommon;
            }

            return ErrorType.ErrorCommon;
        }

        public void ShowNetworkPopup()
        {
            Log.E("ShowNetworkPopup");
            switch (GetConnectionErrorType())
            {
                case ErrorType.NoSettingInfo:
                    ShowNoSettingInfo();
                    break;
                case ErrorType.WifiOff:
                    ShowWifiOff();
                    break;
                case ErrorType.ErrorCommon:
                    ShowNetworkErrorCommon();
                    break;
                default:
                    Log.E("It's not defined error type");
                    break;
            }
        }

        private void ShowNoSettingInfo()
        {
            Log.E("ShowNoSettingInfo");
            var payload = new Dictionary<string, string>
            {
                {"title", TextResource.Resources.TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION},
                {"text", TextResource.Resources.TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS},
                {"btn1_txt", TextResource.Resources.TV_SID_CONNECT},
                {"btn2_txt", TextResource.Resources.SID_CANCEL},
            };
            Singleton<ToastPopupController>.GetInstance().ShowPopup(payload, TwoButtonPopupView.TwoButtonPopupType.NoSetting);
            // The subscription is one-shot: OnPopupButtonClicked removes it on the first button
            // event, whichever popup raised it.
            Singleton<ToastPopupController>.GetInstance().OnPopupButton += OnPopupButtonClicked;
        }

        private void LaunchNetworkSetting()
        {
            Log.E("LaunchNetworkSetting");
            var payload = new Dictionary<string, string>
            {
                { "caller_id", DB.PACKAGE_NAME},
                { "start_page", "NetworkWireless" },
            };
            // Passes this package as caller_id and NetworkWireless as start_page, with splash and
            // boost turned off.
            AppLauncher.Launch(AppLaunchConstants.NetworkSettingAppID, needSplash: false, needBoost: false, extraData: payload);
        }

        private void ShowWifiOff()
        {
            Log.E("ShowWifiOff");
            var payload = new Dictionary<string, string>
            {
                {"title", TextResource.Resources.TV_SID_CBJAN_NO_WIFI_CONNECTION},
                {"text", TextResource.Resources.COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE},
                {"btn1_txt", TextResource.Resources.TV_SID_CONNECT},
                {"btn2_txt", TextResource.Resources.SID_CANCEL},
            };
            Singleton<ToastPopupController>.GetInstance().ShowPopup(payload, TwoButtonPopupView.TwoButtonPopupType.WifiOff);
            Singleton<ToastPopupController>.GetInstance().OnPopupButton += OnPopupButtonClicked;
        }

        private void ConnectNetwork()
        {
            Log.E("ConnectNetwork");
            // Wi-Fi is switched on before subscribing. The connecting toast then covers the wait
            // until OnWiFiConnectionStateChanged sees a final state.
            Tizen.TV.Network.TVConnection.WifiAPIs.SetWifiState(true);
            WiFiManager.ConnectionStateChanged += OnWiFiConnectionStateChanged;
            ShowNetworkConnectingToast();
        }

        /// <summary>
        /// Only Connected, Failure and Disconnected end the wait; any other state keeps the
        /// subscription. On Failure or Disconnected the connecting toast is hidden before the error
        /// popup appears. Exceptions are logged and swallowed so none reach the event source.
        /// </summary>
        private void OnWiFiConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            Log.E($"OnWiFiConnectionStateChanged {e.State}");
            try
            {
                if (e.State == WiFiConnectionState.Connected)
                {
                    ShowNetworkConnectedToast();
                    WiFiManager.ConnectionStateChanged -= OnWiFiConnectionStateChanged;
                }
                else if (e.State == WiFiConnectionState.Failure || e.State == WiFiConnectionState.Disconnected)
                {
                    WiFiManager.ConnectionStateChanged -= OnWiFiConnectionStateChanged;
                    Singleton<ToastPopupController>.GetInstance().HideToast();
                    ShowNetworkErrorCommon();
                }
            }
            catch (Exception exception)
            {
                Log.E(exception.Message);
            }
        }

        private void ShowNetworkErrorCommon()
        {
            Log.E("ShowNetworkErrorCommon");
            var payload = new Dictionary<string, string>
            {
                {"title", TextResource.Resources.TV_SID_FRAMETV_NETWORK_ERROR},
                {"text", TextResource.Resources.TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION},
                {"btn1_txt", TextResource.Resources.TV_SID_TROUBLESHOOT},
                {"btn2_txt", TextResource.Resources.SID_CANCEL},
            };
            Singleton<ToastPopupController>.GetInstance().ShowPopup(payload, TwoButtonPopupView.TwoButtonPopupType.ErrorCommon);
            Singleton<ToastPopupController>.GetInstance().OnPopupButton += OnPopupButtonClicked;
        }

        private void LaunchTroubleShootPage()
        {
            Log.E("LaunchTroubleShootPage");
            var payload = new Dictionary<string, string>
            {
                {"caller_id",  DB.PACKAGE_NAME},
            };
            AppLauncher.Launch(AppLaunchConstants.SmartHubConnectionTestAppID, needSplash: false, needBoost: false, extraData: payload);
        }

        /// <summary>
        /// Unsubscribes first, so a popup opened by the chosen action (such as
        /// ShowNetworkErrorCommon after a failed connect) starts with a fresh subscription. Index 1
        /// is logged as a cancel, matching btn2_txt being Cancel in every payload here. Any other
        /// index runs the confirm action for the popup type.
        /// </summary>
        private void OnPopupButtonClicked(int index, TwoButtonPopupView.TwoButtonPopupType type)
        {
            Singleton<ToastPopupController>.GetInstance().OnPopupButton -= OnPopupButtonClicked;
            if (index == 1)
            {
                Log.E($"{type} popup was canceled.");
                return;
            }

            // A popup type not listed here takes no action after confirm.
            switch (type)
            {
                case TwoButtonPopupView.TwoButtonPopupType.NoSetting:
                    LaunchNetworkSetting();
                    break;
                case TwoButtonPopupView.TwoButtonPopupType.WifiOff:
                    ConnectNetwork();
                    break;
                case TwoButtonPopupView.TwoButtonPopupType.ErrorCommon:
                    LaunchTroubleShootPage();
                    break;
            }
        }

        private void ShowNetworkConnectingToast()
        {
            Log.E("ShowNetworkConnectToast");
            // The longer duration spans the connection wait, and a failure hides the toast early.
            Singleton<ToastPopupController>.GetInstance()
                .ShowToast(TextResource.Resources.TV_SID_CBJAN_CONNECTING_WIFI_NW, 10000);
        }

        private void ShowNetworkConnectedToast()
        {
            Log.E("ShowNetworkConnectToast");
            // A shorter duration than the connecting toast, shown once Connected arrives.
            Singleton<ToastPopupController>.GetInstance().ShowToast(TextResource.Resources.TV_SID_CONNECTED_POINT, 3000);
        }
    }
}
