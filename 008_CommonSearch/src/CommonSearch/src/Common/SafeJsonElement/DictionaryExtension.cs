/*
 * Converts dictionaries to JSON text or to SafeJsonElement wrappers, and adds tolerant extension
 * methods on a nullable JsonElement. When the value is missing or of the wrong kind, these methods
 * return null, 0, false or a default enumerator instead of throwing. FromObject is the common
 * path: it serializes any object with the shared relaxed-escaping options, parses the text, and
 * clones the root. Both dictionary helpers and the SafeJsonElement wrapper rely on it.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Tizen.TV.Service.CommonSearch
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// A null dictionary makes FromObject return null, and calling ToString on an empty
        /// nullable gives "", so the result is never null.
        /// </summary>
        public static string ToJsonString(this IDictionary<string, object> dic)
        {
            return JsonExtension.FromObject(dic).ToString();
        }

        public static SafeJsonElement ToSafeJsonElement(this IDictionary<string, object> dic)
        {
            JsonElement? e = JsonExtension.FromObject(dic);
            return SafeJsonElement.Parse(e);
        }
    }

    public static class JsonExtension
    {
        public static JsonElement? GetValue(this JsonElement? element, string name)
        {
            // Returns the property as a child element, or null when the element is missing, is not
            // an object, or lacks the name.
            if (element != null && element?.ValueKind == JsonValueKind.Object)
            {
                if (((JsonElement)element).TryGetProperty(name, out JsonElement e))
                    return e;
            }
            return null;
        }

        /// <summary>
        /// Gives the array length, and 0 for null, objects, strings and numbers alike, so 0 does
        /// not prove an empty array.
        /// </summary>
        public static int Count(this JsonElement? element)
        {
            if (element?.ValueKind == JsonValueKind.Array)
            {
                return element?.GetArrayLength() ?? 0;
            }
            return 0;
        }

        public static JsonElement? GetValueAt(this JsonElement? element, int index)
        {
            if (element?.ValueKind == JsonValueKind.Array)
            {
                // The lifted comparison accepts only 0 through length minus 1. For a 3-item array,
                // an index of 3 or -1 falls through to null.
                if (index > -1 && index < element?.GetArrayLength())
                {
                    return element?[index];
                }
            }
            return null;
        }

        public static bool ContainsKey(this JsonElement? element, string name)
        {
            if (element?.ValueKind == JsonValueKind.Object)
            {
                return element?.TryGetProperty(name, out var _) ?? false;
            }
            return false;
        }

        /// <summary>
        /// The number must fit in Int32. A value of 2.5 or 3000000000 gives false here, though
        /// 3000000000 passes IsLong.
        /// </summary>
        public static bool IsInt(this JsonElement? element)
        {
            return element?.ValueKind == JsonValueKind.Number
                && element?.TryGetInt32(out var _) == true;
        }

        public static bool IsLong(this JsonElement? element)
        {
            return element?.ValueKind == JsonValueKind.Number
                && element?.TryGetInt64(out var _) == true;
        }

        public static bool IsDouble(this JsonElement? element)
        {
            return element?.ValueKind == JsonValueKind.Number
                && element?.TryGetDouble(out var _) == true;
        }

        /// <summary>
        /// Non-numbers, fractions and values outside Int32 all return 0, so a real 0 cannot be told
        /// apart from a failed read.
        /// </summary>
        public static int GetInt(this JsonElement? element)
        {
            if (element?.ValueKind == JsonValueKind.Number && element.Value.TryGetInt32(out int r))
            {
                return r;
            }
            return 0;
        }

        public static bool GetBoolean(this JsonElement? element)
        {
            if (element?.ValueKind == JsonValueKind.True || element?.ValueKind == JsonValueKind.False)
            {
                return element?.GetBoolean() ?? false;
            }
            return false;
        }

        /// <summary>
        /// Null, non-arrays and empty arrays all get the default enumerator rather than an
        /// exception.
        /// </summary>
        public static JsonElement.ArrayEnumerator EnumerateArray(this JsonElement? element)
        {
            bool validAry = element?.ValueKind == JsonValueKind.Array
                && element?.GetArrayLength() > 0;

            if (validAry)
                return element?.EnumerateArray() ?? default(JsonElement.ArrayEnumerator);

            return default(JsonElement.ArrayEnumerator);
        }

        public static JsonElement.ObjectEnumerator EnumerateObject(this JsonElement? element)
        {
            bool validAry = element?.ValueKind == JsonValueKind.Object;

            if (validAry)
                return element?.EnumerateObject() ?? default(JsonElement.ObjectEnumerator);

            return default(JsonElement.ObjectEnumerator);
        }

        /// <summary>
        /// Serializing and re-parsing turns arbitrary objects, including dictionaries holding
        /// JsonElement values, into one element tree. Clone is required because the document is
        /// disposed at the end of the using block, and the root element would otherwise point into
        /// released memory.
        /// </summary>
        public static JsonElement? FromObject(object value)
        {
            if (value == null) return null;

            string str = JsonSerializer.Serialize(value, jso);
            using (JsonDocument document = JsonDocument.Parse(str))
            {
                return document.RootElement.Clone();
            }
        }


        /// <summary>
        /// UnsafeRelaxedJsonEscaping leaves non-ASCII and HTML-sensitive characters unescaped in
        /// the text that FromObject produces.
        /// </summary>
        public static JsonSerializerOptions jso = new JsonSerializerOptions
        {
            Encoder = global::System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };
    }
}
