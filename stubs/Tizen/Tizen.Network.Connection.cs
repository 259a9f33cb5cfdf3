// Stand-in for the platform API `Tizen.Network.Connection`: the connection type follows the setting
// `memory/dnet/status` (0 disconnected, 1 Wi-Fi, 2 Ethernet).
using System;

namespace Tizen.Network.Connection
{
    public enum ConnectionType { Disconnected = 0, WiFi, Ethernet, Cellular, Bluetooth, Net_Proxy }
    public enum ConnectionState { Deactivated = 0, Disconnected, Connected }

    public class ConnectionTypeEventArgs : EventArgs
    {
        public ConnectionType ConnectionType { get; internal set; }
    }

    public class ConnectionItem
    {
        /// <summary>
        /// Clamped to 0..2 here, so this stub reports only Disconnected, Wi-Fi or Ethernet, never
        /// Cellular, Bluetooth or Net_Proxy as a device can.
        /// </summary>
        public ConnectionType Type => (ConnectionType)Math.Min(2, Math.Max(0, Platform.GetInt("memory/dnet/status")));
        public ConnectionState State => Type == ConnectionType.Disconnected ? ConnectionState.Disconnected : ConnectionState.Connected;
    }

    public static class ConnectionManager
    {
        private static EventHandler<ConnectionTypeEventArgs> handlers;
        private static readonly Action<string> watcher = v => handlers?.Invoke(null, new ConnectionTypeEventArgs { ConnectionType = CurrentConnection.Type });

        public static ConnectionItem CurrentConnection { get; } = new ConnectionItem();

        public static event EventHandler<ConnectionTypeEventArgs> ConnectionTypeChanged
        {
            add { if (handlers == null) { Platform.Watch("memory/dnet/status", watcher); } handlers += value; }
            remove { handlers -= value; if (handlers == null) { Platform.Unwatch("memory/dnet/status", watcher); } }
        }
    }
}
