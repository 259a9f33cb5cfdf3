/*
 * Holds a zip code and a city name that Newtonsoft.Json maps to and from the JSON keys strZipCode
 * and strCityName, both starting out empty.
 */
using Newtonsoft.Json;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Filter;
using CSServiceProvider.Model;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider.MobileOOBE
{
    public class DataFiled
    {
        [JsonProperty("strZipCode")]
        public string strZipCode { get; set; } = string.Empty;
        [JsonProperty("strCityName")]
        public string strCityName { get; set; } = string.Empty;
    }
}
