/*
 * Data shape for a voice search body: search holds condition, intent, domain and queries, and each
 * query holds a condition and field/keyword pairs. JSONObject turns it into JSON through LitJson.
 */
namespace Tizen.TV.Service.CommonSearch
{
    class VoiceQueryBody : JSONObject
    {
        public Search search;
        public class Search
        {
            public string condition { get; set; }
            public string intent { get; set; }
            public string domain { get; set; }
            public Query[] queries { get; set; }
        }
        public class Query
        {
            public string condition { get; set; }
            public Field[] fields { get; set; }
        }
        public class Field
        {
            public string field { get; set; }
            public string keyword { get; set; }
        }
    }
}
