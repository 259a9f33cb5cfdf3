using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Represents extension attributes of an application loaded as apps list.
    /// </summary>
    [JsonObject]
    public class Extension
    {
        /// <summary>
        /// The app is locked or not.
        /// </summary>
        [JsonProperty("is_lock")]
        public bool is_lock { get; set; }

        /// <summary>
        /// The tile image url of in OCF applicaiton.
        /// </summary>
        [JsonProperty("source_icon_url")]
        public string source_icon_url { get; set; }

        /// <summary>
        /// The tile image file path of in OCF applicaiton.
        /// </summary>
        [JsonProperty("appicon")]
        public string appicon { get; set; }
    }
}
