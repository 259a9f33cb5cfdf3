/*
 * Wraps a nullable JsonElement so that lookups, type tests and conversions never throw on missing
 * or mismatched data; they yield an empty wrapper, 0, false or null instead. Child wrappers from
 * the name and index indexers are cached per key. Add rebuilds the whole element through a
 * dictionary round-trip and must clear both caches. Parsing logs bad input and returns an empty
 * wrapper, and equality treats any two empty wrappers as equal.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Tizen.TV.Service.CommonSearch
{
    public class SafeJsonElement
    {
        /// <summary>
        /// Caches the child wrappers returned by the indexers, so repeated access returns the same
        /// instance. Any change to JsonElement must clear both caches, as Add does.
        /// </summary>
        private Dictionary<string, SafeJsonElement> JsonPropCache = new Dictionary<string, SafeJsonElement>();
        private Dictionary<int, SafeJsonElement> JsonIndexCache = new Dictionary<int, SafeJsonElement>();

        public JsonElement? JsonElement
        {
            get; private set;
        }

        public SafeJsonElement()
        {
            JsonElement = default(JsonElement?);
        }

        SafeJsonElement(JsonElement? json)
        {
            JsonElement = json;
        }

        public static SafeJsonElement Parse(JsonElement? json)
        {
            return new SafeJsonElement(json);
        }

        /// <summary>
        /// A null, empty or malformed string gives a wrapper whose JsonElement is null; the failure
        /// is only logged.
        /// </summary>
        public static SafeJsonElement Parse(String jsonString)
        {
            JsonElement? je = null;

            if (!string.IsNullOrEmpty(jsonString))
            {
                try
                {
                    je = JsonSerializer.Deserialize<JsonElement?>(jsonString);
                }
                catch (Exception ex)
                {
                    SearchLogger.Log("JsonSerializer.Deserialize exception = " + ex.Message);
                }
            }

            return Parse(je);
        }

        public static SafeJsonElement Parse(object obj)
        {
            return new SafeJsonElement(JsonExtension.FromObject(obj));
        }

        /// <summary>
        /// A missing property, or a lookup on a non-object, returns a fresh empty wrapper that is
        /// not cached, so chains like a["x"]["y"] stay safe.
        /// </summary>
        public SafeJsonElement this[string prop_name]
        {
            get
            {
                if (JsonPropCache.ContainsKey(prop_name))
                {
                    return JsonPropCache[prop_name];
                }

                if (JsonElement.ContainsKey(prop_name))
                {
                    SafeJsonElement e = new SafeJsonElement(JsonElement.GetValue(prop_name));
                    JsonPropCache[prop_name] = e;
                    return e;
                }
                else
                {
                    return new SafeJsonElement((JsonElement?)default(JsonElement?));
                }
            }
        }

        /// <summary>
        /// For a 2-item array, index 2 or -1 returns an uncached empty wrapper.
        /// </summary>
        public SafeJsonElement this[int index]
        {
            get
            {
                if (JsonIndexCache.ContainsKey(index))
                {
                    return JsonIndexCache[index];
                }

                if (JsonElement != null && JsonElement?.ValueKind == JsonValueKind.Array)
                {
                    if (JsonElement.Count() > 0 && index >= 0 && index < JsonElement.Count())
                    {
                        SafeJsonElement e = new SafeJsonElement(JsonElement.GetValueAt(index));
                        JsonIndexCache[index] = e;
                        return e;
                    }
                }

                return new SafeJsonElement((JsonElement?)default(JsonElement?));
            }
        }

        public int Count
        {
            get { return JsonElement.Count(); }
        }

        /// <summary>
        /// Keys come from a dictionary round-trip. For arrays, primitives or empty wrappers,
        /// ToDictionary yields null and an empty list is returned.
        /// </summary>
        public ICollection<string> Keys
        {
            get
            {
                return ToDictionary()?.Keys ?? new List<string>();
            }
        }

        public bool IsObject
        {
            get { return JsonElement?.ValueKind == JsonValueKind.Object; }
        }

        public bool IsArray
        {
            get { return JsonElement?.ValueKind == JsonValueKind.Array; }
        }

        public bool IsString
        {
            get { return JsonElement?.ValueKind == JsonValueKind.String; }
        }

        public bool IsInt
        {
            get { return JsonElement.IsInt(); }
        }

        public bool IsLong
        {
            get { return JsonElement.IsLong(); }
        }

        public bool IsDouble
        {
            get { return JsonElement.IsDouble(); }
        }

        public bool IsBoolean
        {
            get
            {
                return (JsonElement?.ValueKind == JsonValueKind.True || JsonElement?.ValueKind == JsonValueKind.False);
            }
        }

        public bool ContainsKey(string prop_name)
        {
            return JsonElement.ContainsKey(prop_name);
        }

        public SafeJsonElement GetValue(string prop_name)
        {
            return new SafeJsonElement(JsonElement.GetValue(prop_name));
        }

        /// <summary>
        /// Rebuilds the element from the deserialized dictionary with the property set, so an
        /// existing key is overwritten. A wrapper that is empty or not an object is replaced by a
        /// one-property object; an empty wrapper given Add("a", 1) becomes {"a":1}. Both caches are
        /// cleared afterwards, because cached children still point at the old element and the
        /// indexers would otherwise return stale values.
        /// </summary>
        public void Add(string prop_name, object prop_value)
        {
            IDictionary<string, object> jobj = ToDictionary() ?? new Dictionary<string, object>();

            if (jobj.ContainsKey(prop_name))
                jobj[prop_name] = prop_value;
            else
                jobj.Add(prop_name, prop_value);

            this.JsonElement = JsonExtension.FromObject(jobj);

            this.JsonPropCache.Clear();
            this.JsonIndexCache.Clear();
        }

        public void Update(string prop_name, object prop_value)
        {
            this.Add(prop_name, prop_value);
        }

        public IDictionary<string, object> ToDictionary()
        {
            return ToObject<IDictionary<string, object>>();
        }

        /// <summary>
        /// Deserializes from ToString(), which returns the unquoted content for a string element. A
        /// string element holding "5" therefore gives 5 for ToObject&lt;int&gt;. An empty wrapper
        /// returns default(T) without logging, and a failed deserialize is logged and also returns
        /// default(T).
        /// </summary>
        public T ToObject<T>()
        {
            string str = this.ToString();
            T ret = default(T);

            if (!string.IsNullOrEmpty(str))
            {
                try
                {
                    ret = JsonSerializer.Deserialize<T>(str);
                }
                catch (Exception ex)
                {
                    SearchLogger.Log("JsonSerializer.Deserialize exception = " + ex.Message);
                }
            }

            return ret;
        }

        public JsonElement.ArrayEnumerator EnumerateArray()
        {
            return JsonElement.EnumerateArray();
        }

        public JsonElement.ObjectEnumerator EnumerateObject()
        {
            return JsonElement.EnumerateObject();
        }

        /// <summary>
        /// Returns null for a null or empty wrapper. A string element gives its unquoted content,
        /// while objects and arrays give their raw JSON text.
        /// </summary>
        public static implicit operator string(SafeJsonElement sj)
        {
            return sj?.JsonElement?.ToString();
        }

        public static explicit operator int(SafeJsonElement sj)
        {
            return sj == null ? 0 : sj.JsonElement.GetInt();
        }

        public static explicit operator bool(SafeJsonElement sj)
        {
            return sj == null ? false : sj.JsonElement.GetBoolean();
        }

        public static explicit operator SafeJsonElement(string jsonString)
        {
            return SafeJsonElement.Parse(jsonString);
        }

        public static implicit operator JsonElement?(SafeJsonElement sj)
        {
            return sj?.JsonElement;
        }

        /// <summary>
        /// An empty wrapper becomes a default JsonElement, whose ValueKind is Undefined.
        /// </summary>
        public static implicit operator JsonElement(SafeJsonElement sj)
        {
            return sj?.JsonElement ?? new JsonElement();
        }

        /// <summary>
        /// A null reference and a wrapper with no element compare as equal, so x == null is true
        /// for a missing property as well.
        /// </summary>
        public static bool operator ==(SafeJsonElement lhs, SafeJsonElement rhs)
        {
            if (lhs is null || lhs.JsonElement == null)
                return (rhs is null || rhs.JsonElement == null);

            if (rhs is null || rhs.JsonElement == null)
            {
                return false;
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(SafeJsonElement lhs, SafeJsonElement rhs)
        {
            return !(lhs == rhs);
        }

        public override string ToString()
        {
            if (JsonElement == null) return null;
            string str = JsonElement.ToString();
            return str;
        }

        /// <summary>
        /// Re-parses the element's text and serializes it again with indentation; an empty wrapper
        /// gives "".
        /// </summary>
        public string ToPrettyJsonString()
        {
            if (JsonElement == null) return "";

            var options = new JsonSerializerOptions { WriteIndented = true };

            using (JsonDocument document = JsonDocument.Parse(JsonElement.ToString()))
            {
                return JsonSerializer.Serialize(document.RootElement, options);
            }
        }

        /// <summary>
        /// A string is compared with ToString(), so a wrapper around the JSON string "abc" equals
        /// "abc".
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is string str)
            {
                return this.ToString() == str;
            }
            return this.Equals(obj as SafeJsonElement);
        }

        /// <summary>
        /// Elements are first compared by their compact serialized text, so the same properties in
        /// a different order do not match there. After that comes the struct's own Equals.
        /// </summary>
        public bool Equals(SafeJsonElement sj)
        {
            if (JsonElement == null)
            {
                if (sj is null || sj.JsonElement == null)
                    return true;
            }

            if (sj is null || sj.JsonElement == null)
            {
                return false;
            }

            if (ReferenceEquals(this, sj)) return true;
            var left = JsonSerializer.Serialize(JsonElement);
            var right = JsonSerializer.Serialize(sj.JsonElement);
            if (left == right) return true;

            return JsonElement.Equals(sj.JsonElement);
        }

        public override int GetHashCode()
        {
            return JsonElement.GetHashCode();
        }
    }
}
