// Replacement for LitJson (not served by the registry): JsonData, JsonMapper and JsonType as the code calls
// them. Parsing and writing are done by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData : IEnumerable
    {
        private JsonType type;
        private object value;
        private List<JsonData> list;
        private List<KeyValuePair<string, JsonData>> dict;

        public JsonData() { }
        public JsonData(string v) { Set(JsonType.String, v); }
        public JsonData(int v) { Set(JsonType.Int, v); }
        public JsonData(long v) { Set(JsonType.Long, v); }
        public JsonData(double v) { Set(JsonType.Double, v); }
        public JsonData(bool v) { Set(JsonType.Boolean, v); }
        /// <summary>
        /// This stub wraps any object by converting it with JToken.FromObject, and null gives a
        /// None value. LitJson accepts only bool, int, long, double, string or JsonData here and
        /// throws ArgumentException for anything else.
        /// </summary>
        public JsonData(object v)
        {
            var d = v is JsonData j ? j : FromToken(v == null ? JValue.CreateNull() : JToken.FromObject(v));
            type = d.type; value = d.value; list = d.list; dict = d.dict;
        }

        private void Set(JsonType t, object v) { type = t; value = v; list = null; dict = null; }

        public bool IsArray => type == JsonType.Array;
        public bool IsObject => type == JsonType.Object;
        public bool IsString => type == JsonType.String;
        public bool IsInt => type == JsonType.Int;
        public bool IsLong => type == JsonType.Long;
        public bool IsDouble => type == JsonType.Double;
        public bool IsBoolean => type == JsonType.Boolean;

        public JsonType GetJsonType() => type;

        public void SetJsonType(JsonType t)
        {
            if (t == type)
            {
                return;
            }
            type = t;
            value = null;
            list = t == JsonType.Array ? new List<JsonData>() : null;
            dict = t == JsonType.Object ? new List<KeyValuePair<string, JsonData>>() : null;
        }

        private List<KeyValuePair<string, JsonData>> Dict()
        {
            if (type == JsonType.None)
            {
                SetJsonType(JsonType.Object);
            }
            if (dict == null)
            {
                throw new InvalidOperationException("JsonData is not an object");
            }
            return dict;
        }

        private List<JsonData> List()
        {
            if (type == JsonType.None)
            {
                SetJsonType(JsonType.Array);
            }
            if (list == null)
            {
                throw new InvalidOperationException("JsonData is not an array");
            }
            return list;
        }

        /// <summary>
        /// This stub gives 0 for values that are neither an array nor an object, while LitJson
        /// throws InvalidOperationException in that case.
        /// </summary>
        public int Count => type == JsonType.Array ? list.Count : type == JsonType.Object ? dict.Count : 0;

        public ICollection<string> Keys => Dict().Select(kv => kv.Key).ToList();

        public bool ContainsKey(string key) => type == JsonType.Object && dict.Any(kv => kv.Key == key);

        /// <summary>The member of that name, or null.</summary>
        public JsonData GetValue(string key) => ContainsKey(key) ? this[key] : null;

        /// <summary>
        /// In LitJson, reading a missing key throws KeyNotFoundException; this stub returns null
        /// instead.
        /// </summary>
        public JsonData this[string key]
        {
            get
            {
                foreach (var kv in Dict())
                {
                    if (kv.Key == key)
                    {
                        return kv.Value;
                    }
                }
                return null; // a missing member reads as null, as the callers test it (x["key"] != null)
            }
            set
            {
                var d = Dict();
                int i = d.FindIndex(kv => kv.Key == key);
                var entry = new KeyValuePair<string, JsonData>(key, value);
                if (i >= 0)
                {
                    d[i] = entry;
                }
                else
                {
                    d.Add(entry);
                }
            }
        }

        public JsonData this[int index]
        {
            get => type == JsonType.Object ? dict[index].Value : List()[index];
            set
            {
                if (type == JsonType.Object)
                {
                    dict[index] = new KeyValuePair<string, JsonData>(dict[index].Key, value);
                }
                else
                {
                    List()[index] = value;
                }
            }
        }

        public int Add(object v)
        {
            List().Add(v as JsonData ?? new JsonData(v));
            return list.Count - 1;
        }

        /// <summary>Adds a member to an object.</summary>
        public void Add(string key, object v)
        {
            this[key] = v as JsonData ?? new JsonData(v);
        }

        public void Clear()
        {
            list?.Clear();
            dict?.Clear();
        }

        public bool Remove(object keyOrItem)
        {
            if (type == JsonType.Object && keyOrItem is string k)
            {
                return dict.RemoveAll(kv => kv.Key == k) > 0;
            }
            return type == JsonType.Array && list.Remove(keyOrItem as JsonData);
        }

        public IEnumerator GetEnumerator()
        {
            if (type == JsonType.Object)
            {
                return dict.Select(kv => kv.Value).GetEnumerator();
            }
            return (list ?? new List<JsonData>()).GetEnumerator();
        }

        public static implicit operator JsonData(string v) => new JsonData(v);
        public static implicit operator JsonData(int v) => new JsonData(v);
        public static implicit operator JsonData(long v) => new JsonData(v);
        public static implicit operator JsonData(double v) => new JsonData(v);
        public static implicit operator JsonData(bool v) => new JsonData(v);

        /// <summary>
        /// LitJson throws InvalidCastException unless the value holds a string; this stub turns
        /// numbers and booleans into text and gives null for a value with no content.
        /// </summary>
        public static explicit operator string(JsonData d) => d?.value == null ? null : d.type == JsonType.String ? (string)d.value : d.ToString();
        public static explicit operator int(JsonData d) => Convert.ToInt32(d.Scalar(), CultureInfo.InvariantCulture);
        public static explicit operator long(JsonData d) => Convert.ToInt64(d.Scalar(), CultureInfo.InvariantCulture);
        public static explicit operator double(JsonData d) => Convert.ToDouble(d.Scalar(), CultureInfo.InvariantCulture);
        /// <summary>
        /// Unlike LitJson, which throws InvalidCastException for anything but a boolean, this stub
        /// also parses a string such as "true" and converts numbers.
        /// </summary>
        public static explicit operator bool(JsonData d) => d.type == JsonType.String ? bool.Parse((string)d.value) : Convert.ToBoolean(d.Scalar(), CultureInfo.InvariantCulture);

        private object Scalar()
        {
            if (type == JsonType.Object || type == JsonType.Array || value == null)
            {
                throw new InvalidCastException("JsonData holds no " + "scalar value");
            }
            return value;
        }

        internal JToken ToToken()
        {
            switch (type)
            {
                case JsonType.Object:
                    var o = new JObject();
                    foreach (var kv in dict)
                    {
                        o[kv.Key] = kv.Value?.ToToken() ?? JValue.CreateNull();
                    }
                    return o;
                case JsonType.Array:
                    return new JArray(list.Select(x => x?.ToToken() ?? JValue.CreateNull()));
                case JsonType.None:
                    return JValue.CreateNull();
                default:
                    return new JValue(value);
            }
        }

        internal static JsonData FromToken(JToken t)
        {
            var d = new JsonData();
            switch (t.Type)
            {
                case JTokenType.Object:
                    d.SetJsonType(JsonType.Object);
                    foreach (var p in ((JObject)t).Properties())
                    {
                        d.dict.Add(new KeyValuePair<string, JsonData>(p.Name, p.Value.Type == JTokenType.Null ? null : FromToken(p.Value)));
                    }
                    break;
                case JTokenType.Array:
                    d.SetJsonType(JsonType.Array);
                    foreach (var x in t)
                    {
                        d.list.Add(x.Type == JTokenType.Null ? null : FromToken(x));
                    }
                    break;
                case JTokenType.Integer:
                    long l = t.Value<long>();
                    if (l >= int.MinValue && l <= int.MaxValue)
                    {
                        d.Set(JsonType.Int, (int)l);
                    }
                    else
                    {
                        d.Set(JsonType.Long, l);
                    }
                    break;
                case JTokenType.Float:
                    d.Set(JsonType.Double, t.Value<double>());
                    break;
                case JTokenType.Boolean:
                    d.Set(JsonType.Boolean, t.Value<bool>());
                    break;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    break;
                default:
                    d.Set(JsonType.String, t.ToString());
                    break;
            }
            return d;
        }

        public string ToJson() => ToToken().ToString(Formatting.None);

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Object:
                case JsonType.Array:
                    return ToJson();
                case JsonType.Boolean:
                    return (bool)value ? "True" : "False";
                case JsonType.None:
                    return "";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => string.IsNullOrWhiteSpace(json) ? null : JsonData.FromToken(JToken.Parse(json));

        public static T ToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public static string ToJson(object obj) => obj is JsonData d ? d.ToJson() : JsonConvert.SerializeObject(obj);
    }

    public class JsonException : Exception
    {
        public JsonException(string message) : base(message) { }
    }
}
