/*
 * Tracks whether the device has a network connection by subscribing to ConnectionManager's
 * type-change event. RegisterNetworkEvent subscribes once and seeds type and state from the
 * current connection. The handler keeps them updated, and UnregisterNetworkEvent detaches it.
 */
using System;
using Tizen.Network.Connection;

namespace Tizen.TV.Service.CommonSearch
{
    public class NetworkUtil
    {
        public static NetworkUtil Instance = new NetworkUtil();

        ConnectionState state;
        ConnectionType type;
        private bool isNetworkChangedCallbackRegistered = false;

        /// <summary>
        /// The flag prevents a second subscription. It is set before the current connection is
        /// read, so if that read throws, the handler stays attached and state keeps its default
        /// value.
        /// </summary>
        public void RegisterNetworkEvent()
        {
            try
            {
                if (isNetworkChangedCallbackRegistered)
                {
                    return;
                }

                ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
                isNetworkChangedCallbackRegistered = true;
                ConnectionItem current = ConnectionManager.CurrentConnection;
                type = current.Type;
                state = current.State;
            }
            catch (Exception e)
            {
                SearchLogger.Log("excpetion : " + e);
            }
        }

        public void UnregisterNetworkEvent()
        {
            try
            {
                if (!isNetworkChangedCallbackRegistered)
                {
                    return;
                }

                ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
                isNetworkChangedCallbackRegistered = false;
            }
            catch (Exception e)
            {
                SearchLogger.Log("excpetion : " + e);
            }
        }

        /// <summary>
        /// State is derived only from the new type. Any type except Disconnected counts as
        /// Connected.
        /// </summary>
        private void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            type = e.ConnectionType;
            if (e.ConnectionType != ConnectionType.Disconnected)
            {
                state = ConnectionState.Connected;
            }
            else
            {
                state = ConnectionState.Disconnected;
            }

            SearchLogger.Log($"OnConnectionTypeChanged State:{state}, type:{type}");
        }

        public bool GetIsNetworkChangedCallbackRegistered()
        {
            return isNetworkChangedCallbackRegistered;
        }

        /// <summary>
        /// Until registration reads the current connection, this returns the enum's default value.
        /// After unregistering, it returns the last recorded state.
        /// </summary>
        public ConnectionState GetCurrentNetworkState()
        {
            return state;
        }
    }
}
