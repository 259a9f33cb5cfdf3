/*
 * Plain data types that Newtonsoft.Json fills from server replies. Each reply type derives from
 * ResponseBase, which holds a stat string, an Error and an HttpResult. Each one adds its own
 * payload: a configuration with an SpConfig, a list of LineupInfor, or a list of RegionInfor that
 * each hold CityInfor entries. JsonProperty attributes give the JSON key wherever it differs from
 * the member name.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace CSServiceProvider.Model
{
    public class HttpResult
    {
        /// <summary>
        /// Starts at -1, which is not an HTTP status code, so a result whose code was never set can
        /// be told apart from a real reply.
        /// </summary>
        public long httpCode { get; set; } = -1;
        public HttpStatus httpStatus { get; set; } = HttpStatus.eHttp_OK;
    }

    public class Error
    {
        [JsonProperty]
        public string code { get; set; } = "1015401";
        [JsonProperty]
        public string msg { get; set; } = "Response error";
        [JsonProperty]
        public string desc { get; set; }
    }

    public class ResponseBase
    {
        [JsonProperty]
        public string stat { get; set; }
        [JsonProperty]
        public Error err { get; set; }
        public HttpResult httpResult { get; set; }
    }
    public class SpConfig
    {
        /// <summary>
        /// SpConfig uses public fields, not properties; JsonProperty with no name maps each field
        /// to the JSON key of the same spelling.
        /// </summary>
        [JsonProperty]
        public bool all_lineups_queryable;
        [JsonProperty]
        public string sp_type;
        [JsonProperty]
        public string sample_zipcode;
        [JsonProperty]
        public string service_list;
        [JsonProperty]
        public string default_guide;
    }

    public class ConfigurationResponse : ResponseBase
    {
        [JsonProperty("sp_supported")]
        public bool sp_supported { get; set; }

        [JsonProperty]
        public SpConfig sp_config { get; set; }
    }

    public class LineupInfor
    {
        [JsonProperty("mso_id")]
        public string str_mso_id { get; set; }

        [JsonProperty("mso_name")]
        public string str_mso_name { get; set; }

        [JsonProperty("lineup_id")]
        public string str_lineup_id { get; set; }

        [JsonProperty("lineup_name")]
        public string str_lineup_name { get; set; }

        [JsonProperty("device_type")]
        public string str_device_type { get; set; }

        /// <summary>
        ///   Multiple Broadcasting Receiver.
        /// </summary>
        [JsonProperty("mbr_name")]
        public string str_mbr_name { get; set; }
    }

    public class LineupResponse : ResponseBase
    {
        [JsonProperty]
        public List<LineupInfor> lineupList { get; set; }
    }

    public class CityInfor
    {
        [JsonProperty]
        public string zipcode { get; set; }

        [JsonProperty]
        public string name { get; set; }
    }

    public class RegionInfor
    {
        [JsonProperty]
        public string name { get; set; }

        /// <summary>
        /// The JSON key children is mapped onto cityList, so each region's nested entries become
        /// CityInfor objects.
        /// </summary>
        [JsonProperty("children")]
        public List<CityInfor> cityList { get; set; }
    }

    public class RegionListResponse : ResponseBase
    {
        [JsonProperty]
        public List<RegionInfor> regionList { get; set; }
    }
}
