/*
 * Wraps vconf key access for plain string, int and bool values, and for keys whose string value
 * holds a JSON object. Those JSON keys are parsed into a JObject and then queried one field at a
 * time. The string and JSON-field getters catch exceptions and return a fallback (empty string,
 * -1, false or a null JObject), so a failed read looks like a missing value. GetInt and GetBool do
 * not catch. Higher-level checks build on these getters: the country-code choice driven by the
 * disclaimer flag, the support-setting, token and zipcode checks, and the read-modify-write of the
 * bSPLaunched field.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace CSServiceProvider
{
    public class VconfUtil
    {
        public static string GetString(string vconfKey)
        {
            string vconfValue = string.Empty;
            try
            {
                // If Vconf throws, the empty-string initializer is returned after logging.
                vconfValue = Vconf.GetString(vconfKey);
                Log.Err(vconfKey + ": " + vconfValue);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return vconfValue;
        }

        public static void SetString(string vconfKey, string vconfValue)
        {
            // Write failures are logged and not rethrown, so callers cannot tell whether the value
            // was stored.
            try
            {
                if (vconfValue == null)
                {
                    Log.Err("Set Empty value.");
                    Vconf.SetString(vconfKey, "");
                }

                Log.Err(vconfKey + ": " + vconfValue);
                Vconf.SetString(vconfKey, vconfValue);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        public static int GetInt(string vconfKey)
        {
            int vconfValue = -1;
            // The status in ret is only logged. The result is whatever Vconf left in the out
            // parameter, so the -1 initializer is not a fallback for a failed read.
            int ret = Vconf.GetInt(vconfKey, out vconfValue);

            Log.Err($"{vconfKey}: {vconfValue},status: {ret}");
            return vconfValue;
        }

        public static void SetInt(string vconfKey, int vconfValue)
        {
            Log.Err($"{vconfKey}: {vconfValue}");
            Vconf.SetInt(vconfKey, vconfValue);
        }

        public static bool GetBool(string vconfKey)
        {
            bool vconfValue = false;
            // As in GetInt, the status is only logged and the out value is returned whatever ret
            // says.
            int ret = Vconf.GetBool(vconfKey, out vconfValue);

            Log.Err($"{vconfKey}: {vconfValue},status: {ret}");
            return vconfValue;
        }

        public static JObject GetJObject(string vconfKey)
        {
            Log.Start();
            JObject vconfValueJson = null;
            try
            {
                string vconfValue = Vconf.GetString(vconfKey);
                Log.Err(vconfKey + ": " + vconfValue);

                // An empty stored value yields an empty JObject, so field lookups simply miss.
                // Malformed JSON or a Vconf failure leaves the result null after logging.
                if (vconfValue != String.Empty)
                {
                    vconfValueJson = JObject.Parse(vconfValue);
                }
                else
                {
                    vconfValueJson = new JObject();
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return vconfValueJson;
        }

        public static string GetStringField(JObject jVconf, string fieldName)
        {
            string fieldValue = string.Empty;
            try
            {
                if (jVconf.ContainsKey(fieldName))
                {
                    // JToken.ToString returns a string value without quotes, so {"name":"abc"}
                    // gives "abc". A nested object or array comes back as its JSON text.
                    fieldValue = jVconf[fieldName].ToString();
                }

                Log.Err(fieldName + " = " + fieldValue);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return fieldValue;
        }

        public static string GetStringField(string vconfKey, string fieldName)
        {
            string fieldValue = string.Empty;
            try
            {
                // Parses the key afresh on every call. If GetJObject returned null, ContainsKey
                // throws, which is caught and leaves the empty string.
                JObject vconfValue = VconfUtil.GetJObject(vconfKey);
                if (vconfValue.ContainsKey(fieldName))
                {
                    fieldValue = vconfValue[fieldName].ToString();
                }

                Log.Err(vconfKey + " = " + fieldValue);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return fieldValue;
        }

        public static int GetIntField(string vconfKey, string fieldName)
        {
            int fieldValue = -1;
            try
            {
                JObject vconfValue = VconfUtil.GetJObject(vconfKey);
                if (vconfValue.ContainsKey(fieldName))
                {
                    // Parsed with the invariant culture: "12" gives 12. A non-numeric value throws
                    // before assignment, so -1 is returned, the same as for a missing field.
                    fieldValue = int.Parse(vconfValue[fieldName].ToString(), CultureInfo.InvariantCulture);
                }

                Log.Err($"{fieldValue}: {fieldValue}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return fieldValue;
        }

        public static bool GetBoolField(string vconfKey, string fieldName)
        {
            bool fieldValue = false;
            try
            {
                JObject vconfValue = VconfUtil.GetJObject(vconfKey);
                if (vconfValue.ContainsKey(fieldName))
                {
                    // bool.Parse ignores case, and a JSON true prints as "True", so it parses. A
                    // value such as "1" or "yes" throws and the method returns false.
                    fieldValue = bool.Parse(vconfValue[fieldName].ToString());
                }

                Log.Err($"{fieldValue}: {fieldValue}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return fieldValue;
        }

        public static bool GetBoolField(JObject jVconf, string fieldName)
        {
            bool fieldValue = false;
            try
            {
                if (jVconf.ContainsKey(fieldName))
                {
                    fieldValue = bool.Parse(jVconf[fieldName].ToString());
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }

            Log.Err(fieldName + " = " + fieldValue.ToString());
            return fieldValue;
        }

        public static string GetCountryCodeFromCountryPage()
        {
            int subCode = -1;
            // The setting's return status is ignored and only the out value is checked: 66 or 47
            // map to "ID", 85 maps to "PH", and any other value gives an empty string.
            SystemSettings.GetValueInt(SystemSettingsKey.LocaleCountryCode, out subCode);
            Log.Err($"value = {subCode}");

            if (66 == subCode || 47 == subCode)
            {
                return "ID";
            }
            else if (85 == subCode)
            {
                return "PH";
            }

            return "";
        }

        public static string GetCountryCodeFromTermsPage()
        {
            Log.Start();
            return GetString("db/comss/countrycode");
        }

        public static string GetCountryCode()
        {
            string countryCode = string.Empty;

            // Until the disclaimer is agreed, the code comes from the system locale country
            // setting. After agreement it is the string stored at db/comss/countrycode.
            if (!GetDisclaimerAgree())
            {
                countryCode = GetCountryCodeFromCountryPage();
            }
            else
            {
                countryCode = GetCountryCodeFromTermsPage();
            }

            Log.Err("countryCode = " + countryCode);
            return countryCode;
        }

        public static bool GetDisclaimerAgree()
        {
            // True only for the stored value 1; 0, other numbers or a missing key give false.
            return 1 == GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree");
        }

        public static bool CheckSupportSetting()
        {
            try
            {
                string supportSettingFlag = GetStringField("db/ontv/support_setting", "strProSetting");

                // The comparison is exact and case-sensitive, so "yes" or a missing field gives
                // false.
                if ("Yes" == supportSettingFlag)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }

            return false;
        }

        public static bool CheckATokenAvailable()
        {
            try
            {
                string strAtoken = GetString("db/comss/atoken");
                Log.Err("strAtoken: " + strAtoken);
                // Any non-empty stored value counts as available. A failed read already returns an
                // empty string from GetString, so it reports false.
                return strAtoken != string.Empty;
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }

            return false;
        }

        public static bool GetCityName(ref bool bAllLocSelected, ref string strCityName)
        {
            // Both outputs are reset first, so callers get false and an empty name whenever the
            // fields are absent.
            bAllLocSelected = false;
            strCityName = "";

            try
            {
                // Each call parses the same JSON key separately, and both helpers catch their own
                // errors and return their fallbacks.
                bAllLocSelected = GetBoolField("db/menu/smarthub/setup_provider", "bAllLocSelected");
                strCityName = GetStringField("db/menu/smarthub/setup_provider", "strCityName");
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
                return false;
            }

            Log.Err($"bAllLocSelected = {bAllLocSelected},strCityName = {strCityName}");
            return true;
        }

        public static bool CheckEnteredZipcode()
        {
            try
            {
                Log.Err("");
                string zipCode = GetString("db/provider_setup/entered_zipcode");
                bool bAllLocSelected = false;
                string strCityName = string.Empty;
                // The return value of GetCityName is ignored; only its ref outputs are used.
                VconfUtil.GetCityName(ref bAllLocSelected, ref strCityName);
                // Selecting all locations counts as entered even with no zipcode. Otherwise a
                // non-empty stored zipcode is required.
                if (bAllLocSelected)
                {
                    return true;
                }
                else
                {
                    return (zipCode != string.Empty);
                }
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }

            return false;
        }

        public static void ObjectCopy(object DestObj, object SrcObj)
        {
            try
            {
                Log.Start();
                if (DestObj == null || SrcObj == null)
                {
                    Log.Err("paramter is null.");
                    return;
                }

                // Type.GetFields without flags returns the public fields, static ones included, of
                // the source's runtime type. Properties are not copied.
                var myobjectFields = SrcObj.GetType().GetFields();

                if (myobjectFields.Length > 0)
                {
                    foreach (var fi in myobjectFields)
                    {
                        // Copies are shallow, so reference-type fields end up shared. If DestObj
                        // is not of the source's type or a subtype, SetValue throws, the exception
                        // is logged, and the remaining fields are left uncopied.
                        fi.SetValue(DestObj, fi.GetValue(SrcObj));
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Err(exception.ToString());
            }
        }

        /// <summary>
        /// Set wasm sp running flag.
        /// </summary>
        /// <param name="bIsRunning">Is running or not.</param>
        public static void SetSpRunningFlag(bool bIsRunning)
        {
            Log.Err($"{bIsRunning}: {bIsRunning}");
            try
            {
                // Read-modify-write keeps every other field in the stored JSON, and an empty
                // stored value produces an object holding only bSPLaunched. If the stored JSON
                // cannot be parsed, GetJObject returns null, the indexer throws, and nothing is
                // written.
                JObject vconfValueObj = GetJObject("db/provider_setup/info");
                vconfValueObj["bSPLaunched"] = bIsRunning;
                Vconf.SetString("db/provider_setup/info", vconfValueObj.ToString());
            }
            catch (Exception exception)
            {
                Log.All(exception.ToString());
            }
        }
    }
}
