// Stand-in for the platform API `Tizen.TV.Broadcast.ServiceProvider`: the TV's detection of the set-top box's
// provider (ACR). The selected port is the setting `memory/serviceprovider/selected_port` (-1: none); the
// recommendation status and list are `memory/serviceprovider/reco_status` and `memory/serviceprovider/reco_list`
// (a JSON list of GeneralMsoInfo). Nothing detected unless a setting says so.
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.ServiceProvider
{
    public static class ServiceProviderCommonDefines
    {
        public enum SPACSRecoStatus { SP_NO_RECOMMENDATION = 0, SP_SINGLE_RECOMMENDATION, SP_MULTI_RECOMMENDATION }

        public class GeneralMsoInfo
        {
            public int mso_id { get; set; }
            public string mso_name { get; set; }
            public int headend_id { get; set; }
            public string headend_name { get; set; }
            public string headend_mbr_name { get; set; }
            public string headend_device_type { get; set; }
            public string zip_code { get; set; }
            public string zip_city_name { get; set; }
        }
    }

    public static class ServiceProvider
    {
        public static bool GetServiceProviderSelectedPort(ref global::System.IntPtr port)
        {
            port = (global::System.IntPtr)Platform.GetInt("memory/serviceprovider/selected_port", -1);
            return (int)port >= 0;
        }

        public static ServiceProviderCommonDefines.SPACSRecoStatus GetServiceProviderRecoStatus(ref int port)
        {
            return (ServiceProviderCommonDefines.SPACSRecoStatus)Platform.GetInt("memory/serviceprovider/reco_status", 0);
        }

        public static List<ServiceProviderCommonDefines.GeneralMsoInfo> GetServiceProviderList(ref int port)
        {
            string json = Platform.Get("memory/serviceprovider/reco_list", "");
            return string.IsNullOrEmpty(json) ? new List<ServiceProviderCommonDefines.GeneralMsoInfo>()
                : global::System.Text.Json.JsonSerializer.Deserialize<List<ServiceProviderCommonDefines.GeneralMsoInfo>>(json);
        }

        public static bool IsZipRecommendable(ref string zipcode)
        {
            return Platform.GetBool("memory/serviceprovider/zip_recommendable");
        }
    }
}
