using LitJson;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The JSONObject is a class that can be serialized / deserialized in the form of Json.
    /// In order for JSONObject to perform serialization / deserialization, it is necessary to define a class, instance, and name mapping that match the data in the Json document.
    /// </summary>
    class JSONObject
    {
        /// <summary>
        /// This method is used to convert the current object to a string in Json format.
        /// </summary>
        /// <returns>The converted string.</returns>
        public string getSerializedJSONString()
        {
            // LitJson serializes the runtime type, so subclass members such as
            // VoiceQueryBody.search are included.
            return JsonMapper.ToJson(this);
        }

        /// <summary>
        /// This method is used to convert the current object to an instance of JsonData class.
        /// </summary>
        /// <returns>Json document.</returns>
        public JsonData getJSONDataObject()
        {
            // This round-trips through a string, so the JsonData is a separate copy. Later changes
            // to this object do not show up in it.
            return JsonMapper.ToObject(getSerializedJSONString());
        }
    }
}
