// Replacement for the platform plug-in SAFNetworkUtilPlugin, written from its callers here (008, 009 and 002 NetworkUtilPluginWrapper, 009 ServerAPI).
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;

namespace Stubs.Plugins
{
    /// <summary>
    /// The TV's network state, read from the settings, and the Wi-Fi connect request.
    /// Called through CallAPI("CheckNetworkAsync", {Action&lt;JObject, object&gt;, userData}) and CallAPI("ConnectWifi", null).
    /// </summary>
    public class SAFNetworkUtilPlugin : UtilityPlugIn
    {
        /// <summary>Values of "result" in the CheckNetworkAsync answer.</summary>
        public const int RESULT_CONNECTED = 0;
        public const int RESULT_NOT_CONNECTED = 1;
        public const int RESULT_NO_GATEWAY = 2;

        /// <summary>
        /// Checks the network in the background and answers callback({"result", "networkType", "wifiEnabled"}, userData).
        /// </summary>
        public void CheckNetworkAsync(Action<JObject, object> callback, object userData = null)
        {
            PluginLogger.I("");
            Task.Run(() =>
            {
                JObject answer = CheckNetwork();
                PluginLogger.I("answer = " + answer.ToString(Newtonsoft.Json.Formatting.None));
                callback?.Invoke(answer, userData);
            });
        }

        /// <summary>Turns Wi-Fi on so that the TV connects to a saved network: 0 when asked, -1 when none is saved.</summary>
        public int ConnectWifi()
        {
            string saved = Vconf.GetString("db/wifi/saved_networks");
            PluginLogger.I("saved networks = " + saved);
            if (string.IsNullOrEmpty(saved))
            {
                return -1;
            }
            return WifiAPIs.SetWifiState(true);
        }

        private JObject CheckNetwork()
        {
            string networkType = Vconf.GetString("db/menu/network/network_type") ?? "Wired";
            Vconf.GetInt("db/wifi/enabled", out int wifiEnabled);
            Vconf.GetInt("memory/dnet/status", out int status);
            bool gateway = false;
            NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref gateway);

            int result = RESULT_CONNECTED;
            if (status == 0 || (networkType == "Wireless" && wifiEnabled == 0))
            {
                result = RESULT_NOT_CONNECTED;
            }
            else if (!gateway)
            {
                result = RESULT_NO_GATEWAY;
            }
            JObject answer = new JObject();
            answer["result"] = result;
            answer["networkType"] = networkType;
            answer["wifiEnabled"] = wifiEnabled;
            return answer;
        }
    }
}
