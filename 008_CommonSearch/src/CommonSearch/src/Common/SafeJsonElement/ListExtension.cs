/*
 * Wraps the list as the value of a "root" key so that it goes through the dictionary serialization
 * path. The "root" child is then read back, either as JSON text or as a SafeJsonElement.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonSearch
{
    public static class ListExtension
    {
        public static string ToJsonString<T>(this IList<T> list)
        {
            var dic = new Dictionary<string, object> { { "root", list } };
            return dic.ToSafeJsonElement()["root"].ToString();
        }

        public static SafeJsonElement ToSafeJsonElement<T>(this IList<T> list)
        {
            var dic = new Dictionary<string, object> { { "root", list } };
            return dic.ToSafeJsonElement()["root"];
        }
    }
}
