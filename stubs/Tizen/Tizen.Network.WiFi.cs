// Stand-in for the platform API `Tizen.Network.WiFi`: saved Wi-Fi networks (`db/wifi/saved_networks`, a comma
// list) and connection-state events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Network.WiFi
{
    /// <summary>
    /// Saved networks are read from the comma list, trimmed, with empty entries dropped; Raise
    /// sends connection-state changes to subscribers.
    /// </summary>
    public enum WiFiConnectionState { Failure = -1, Disconnected = 0, Association, Configuration, Connected }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public WiFiConnectionState State { get; internal set; }
    }

    public class WiFiConfiguration
    {
        public WiFiConfiguration(string name) { Name = name; }
        public string Name { get; }
    }

    public static class WiFiManager
    {
        public static event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        public static IEnumerable<WiFiConfiguration> GetWiFiConfigurations()
        {
            return (Platform.Get("db/wifi/saved_networks") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(n => new WiFiConfiguration(n.Trim())).ToList();
        }

        internal static void Raise(WiFiConnectionState state)
        {
            ConnectionStateChanged?.Invoke(null, new ConnectionStateChangedEventArgs { State = state });
        }
    }
}
