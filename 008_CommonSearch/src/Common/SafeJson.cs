/*
 * Wraps a LitJson JsonData so lookups can be chained without null checks. A missing member, an
 * out-of-range index or a non-container yields null, and that null simply propagates along the
 * chain. Instances are made only through Parse, which never wraps null.
 */
using LitJson;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Null-safe access to LitJson data, the LitJson twin of SafeJsonElement: a missing member reads as null.
    /// </summary>
    public class SafeJson
    {
        private readonly JsonData data;

        private SafeJson(JsonData data)
        {
            this.data = data;
        }

        public static SafeJson Parse(JsonData data)
        {
            return data == null ? null : new SafeJson(data);
        }

        public static SafeJson Parse(object obj)
        {
            // Accepts an existing wrapper as is, wraps JsonData, and parses a non-empty string
            // with JsonMapper.ToObject. Null, an empty string and any other type give null.
            if (obj is SafeJson sj)
            {
                return sj;
            }
            if (obj is JsonData jd)
            {
                return Parse(jd);
            }
            return obj is string s && s.Length > 0 ? Parse(JsonMapper.ToObject(s)) : null;
        }

        public bool ContainsKey(string name)
        {
            // Checks IsObject first, so arrays and scalars report no member.
            return data.IsObject && data.ContainsKey(name);
        }

        public SafeJson GetValue(string name)
        {
            return ContainsKey(name) ? Parse(data[name]) : null;
        }

        public SafeJson this[string name] => GetValue(name);

        /// <summary>
        /// Index 3 on a three-element array fails the bound check and gives null, as does any index
        /// on a non-array.
        /// </summary>
        public SafeJson this[int index] => data.IsArray && index >= 0 && index < data.Count ? Parse(data[index]) : null;

        public static explicit operator string(SafeJson sj)
        {
            return sj?.data == null ? null : (string)sj.data;
        }

        public override string ToString()
        {
            return data?.ToString() ?? "";
        }
    }
}
