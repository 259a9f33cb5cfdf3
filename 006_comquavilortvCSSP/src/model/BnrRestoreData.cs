/*
 * Plain JSON data holders for a restore record: headend, country code, zipcode with city name,
 * source settings, device type, MSO details, and lineup and provider names. JsonProperty
 * attributes fix the JSON key names, so the C# names, such as strHeadend, can differ. Strings
 * default to empty, integers to -1 and nested objects to new instances, so when a key is absent
 * from the JSON the member keeps that default instead of being null.
 */
using Newtonsoft.Json;

namespace CSServiceProvider
{
	public class BnrZipCode
    {
        [JsonProperty("zipcode")]
        public string zipcode { get; set; } = string.Empty;

        [JsonProperty("cityname")]
        public string cityname { get; set; } = string.Empty;
    }

	/// <summary>
	/// -1 stands for unset, so a real value of 0 can be told apart from a missing one.
	/// </summary>
	public class BnrSource
    {
        [JsonProperty("etvsource")]
        public int etvsource { get; set; } = -1;

        [JsonProperty("etvsourcetype")]
        public int etvsourcetype { get; set; } = -1;

        [JsonProperty("antennamode")]
        public int antennamode { get; set; } = -1;

        [JsonProperty("servicemode")]
        public int servicemode { get; set; } = -1;
    }

    /// <summary>
    /// Uses public fields rather than properties; Newtonsoft.Json maps both through JsonProperty.
    /// </summary>
    public class MsoData
    {
        [JsonProperty("id")]
        public string id = string.Empty;

        [JsonProperty("name")]
        public string name = string.Empty;

        [JsonProperty("type")]
        public string type = string.Empty;
    }

    public class BnrRestoreData
    {
        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft.Json writes and reads it under its own
        /// field name, bAllLocSelected.
        /// </summary>
        public bool bAllLocSelected = false;

        [JsonProperty("headend")]
        public string strHeadend { get; set; } = string.Empty;

        [JsonProperty("countrycode")]
        public string strCountryCode { get; set; } = string.Empty;

        [JsonProperty("zipcode")]
        public BnrZipCode zipcode { get; set; } = new BnrZipCode();

        [JsonProperty("source")]
        public BnrSource source { get; set; } = new BnrSource();

        [JsonProperty("devicetype")]
        public string strDeviceType { get; set; } = string.Empty;

        [JsonProperty("mso")]
        public MsoData mso { get; set; } = new MsoData();

        [JsonProperty("mbrname")]
        public string strMbrName { get; set; } = string.Empty;

        [JsonProperty("lineupid")]
        public string strLineUpID { get; set; } = string.Empty;

        [JsonProperty("providername")]
        public string strProviderName { get; set; } = string.Empty;

        [JsonProperty("guideact")]
        public string strGuideAct { get; set; } = string.Empty;
    }
}
