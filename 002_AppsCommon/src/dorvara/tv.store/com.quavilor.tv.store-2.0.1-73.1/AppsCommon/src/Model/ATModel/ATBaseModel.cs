/*
 * Base for UI models: joins ClassID and InstanceID into a component id and serializes the object's
 * JSON-visible properties as UIJson.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsCommon
{
    public class ATBaseModel
    {
        [JsonIgnore]
        public string InstanceID { get; set; }

        [JsonIgnore]
        public string ClassID { get; set; }

        [JsonIgnore]
        public string ComponentID { get { return Component.ComponentID(ClassID, InstanceID); } }

        [JsonIgnore]
        public string UIJson { get { return JObject.FromObject(this).ToString(Formatting.None); } }
    }
}
