/*
 * Gathers device identity values for outgoing requests. SmartTVClient, AToken, FirmwareVersion and
 * DUID each ask CurlManager to fill a header name and value, and return them as a key/value pair
 * that can be added to a header dictionary as is. LocalTime builds such a pair itself from the
 * clock. LangCode, GetModelName and GetChipset return plain strings from the curl helper, system
 * info and vconf.
 */
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Network.Curl;
using Tizen.TV.Logger;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using System;

namespace CSServiceProvider
{
    class DeviceInfo
    {
        #region Device information
        public static KeyValuePair<string, string> SmartTVClient()
        {
            Tizen.TV.Network.Curl.CurlManager.GetSmartTVClient(out StringBuilder header, out StringBuilder value);
            return new KeyValuePair<string, string>(header.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> AToken()
        {
            Tizen.TV.Network.Curl.CurlManager.GetATokenValue(out StringBuilder header, out StringBuilder value);
            return new KeyValuePair<string, string>(header.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> FirmwareVersion()
        {
            Tizen.TV.Network.Curl.CurlManager.GetFirmwareVersion(out StringBuilder header, out StringBuilder value);
            return new KeyValuePair<string, string>(header.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> DUID()
        {
            Tizen.TV.Network.Curl.CurlManager.GetDUIDValue(out StringBuilder header, out StringBuilder value);
            return new KeyValuePair<string, string>(header.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> LocalTime()
        {
            // The zzz specifier appends the local UTC offset as +hh:mm, so the value carries its
            // own zone. DateTime.Now is already local, so the ToLocalTime call leaves it
            // unchanged.
            string format = "yyyy-MM-ddTHH:mm:sszzz";
            string strTime = null;
            DateTime time = DateTime.Now;

            time = time.ToLocalTime();

            strTime = time.ToString(format);

            return new KeyValuePair<string, string>("LocalTime", strTime);
        }

        public static string LangCode()
        {
            Tizen.TV.Network.Curl.CurlManager.GetLangCodeQuery(out StringBuilder langCode);
            // The query is expected as name=value: "lang=en" splits into two parts and returns
            // "en". No "=" or more than one gives another count, which returns the empty string.
            string[] strSplit = langCode.ToString().Split("=");
            if (strSplit.Length == 2)
                return strSplit[1];
            else
            {
                Log.Err("Failed to get LangCode");
                return "";
            }
        }

        public static string GetModelName()
        {
            return system_info.GetString(SystemInfoKeye.Model);
        }

        public static string GetChipset()
        {
            string modelName = VconfUtil.GetString("db/comss/modelid");

            // The model id is cut at its first two underscores. For "A_B_SERO_X" the delimiters
            // sit at 1 and 3, the middle part "B" becomes the base name, and "SERO_X" is the code
            // tested below, giving "B_SERO".
            int firstDelimiter = modelName.IndexOf('_');
            int secDelimiter = modelName.IndexOf('_', firstDelimiter + 1);
            string chipsetCode = modelName.Substring(secDelimiter + 1);
            modelName = modelName.Substring(firstDelimiter + 1, secDelimiter - firstDelimiter - 1);

            // Order matters because the tests use Contains: FHD_FRAME is checked before FRAME. A
            // FRAME code adds a suffix only for the LS03AP model, and other codes leave the base
            // name as is.
            if (chipsetCode.Contains("SERO"))
            {
                // SERO, SERO_ACR5
                modelName += "_SERO";
            }
            else if (chipsetCode.Contains("UHD_PJT"))
            {
                modelName += "_UHD_PJT";
            }
            else if (chipsetCode.Contains("FHD_FRAME"))
            {
                modelName += "_FHD_FRAME";
            }
            else if (chipsetCode.Contains("FHD_QTV"))
            {
                modelName += "_FHD";
            }
            else if (chipsetCode.Contains("WALL"))
            {
                modelName += "_WALL";
            }
            else if (chipsetCode.Contains("FRAME"))
            {
                if (GetModelName() == "LS03AP")
                    modelName += "_FRAME43";
            }
            Log.Info("chipsetName = [" + modelName + "]");
            return modelName;
        }
        #endregion
    }
}
