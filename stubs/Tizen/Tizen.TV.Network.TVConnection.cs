// Stand-in for the platform API `Tizen.TV.Network.TVConnection`: the TV's network profile and Wi-Fi switch,
// kept in the settings (`memory/dnet/gateway`, `db/wifi/enabled`).
namespace Tizen.TV.Network.TVConnection
{
    public static class NetworkProfileAPIs
    {
        public static int ConnProfileCheckDefaultGateway(ref bool exist)
        {
            exist = Platform.GetBool("memory/dnet/gateway");
            return 0;
        }
    }

    public class IsOnlineEventArgs : global::System.EventArgs
    {
        public int Result { get; internal set; }
    }

    public static class NetworkAPIs
    {
        /// <summary>An online check: a handler added gets the answer (0 online) on the main loop.</summary>
        public static event global::System.EventHandler<IsOnlineEventArgs> IsOnlineAsyncStateEventArgs
        {
            add { Platform.Post(() => value(null, new IsOnlineEventArgs { Result = Platform.GetInt("memory/dnet/status") != 0 ? 0 : -1 })); }
            remove { }
        }
    }

    public static class WifiAPIs
    {
        public static int GetWifiState(ref int state)
        {
            state = Platform.GetInt("db/wifi/enabled");
            return 0;
        }

        /// <summary>Turning Wi-Fi on connects to a saved network after a second (or fails when none is saved).</summary>
        public static int SetWifiState(bool on)
        {
            Platform.Set("db/wifi/enabled", on ? 1 : 0);
            if (on)
            {
                Platform.AddTimer(1000, () =>
                {
                    bool saved = !string.IsNullOrEmpty(Platform.Get("db/wifi/saved_networks"));
                    if (saved)
                    {
                        Platform.Set("memory/dnet/gateway", 1);
                        Platform.Set("memory/dnet/status", 1);
                    }
                    Tizen.Network.WiFi.WiFiManager.Raise(saved ? Tizen.Network.WiFi.WiFiConnectionState.Connected : Tizen.Network.WiFi.WiFiConnectionState.Failure);
                    return false;
                });
            }
            return 0;
        }
    }
}
