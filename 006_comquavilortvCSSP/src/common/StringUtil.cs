/*
 * JSON helpers over Newtonsoft.Json that log and swallow failures instead of throwing, plus a
 * newline joiner.
 */
using System;
using Newtonsoft.Json;

namespace CSServiceProvider
{
    /// <summary>
    /// Utils to string
    /// </summary>
    class StringUtil
    {
        public static T Deserialize<T>(string obj)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(obj);
            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }
            // Reached after a parse failure, such as malformed JSON or a null input; yields null
            // for reference types and the zero value for value types.
            return default(T);
        }

        public static string Serialize<T>(T obj)
        {
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.NullValueHandling = NullValueHandling.Ignore;
                // Members that are null or equal to their type's default, such as 0 or false, are
                // left out of the JSON.
                settings.DefaultValueHandling = DefaultValueHandling.Ignore;

                return JsonConvert.SerializeObject(obj, settings);
            }
            catch (Exception e)
            {
                Log.Err(e.Message + " : " + e.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Joins with a newline only when both parts are non-empty: ("a", "b") gives "a\nb", and
        /// ("", "b") gives "b".
        /// </summary>
        public static string SpliceMultiline(string str1, string str2)
        {
            if (string.IsNullOrEmpty(str1)) return str2;
            if (string.IsNullOrEmpty(str2)) return str1;
            return str1 + "\n" + str2;
        }
    }
}
