/*
 * Decides whether the device is in the EWBS case, which needs the FMS flag to be 1 and the vconf
 * country code to be "ID". Also stores the EWBS area code in vconf.
 */
using Tizen.TV.Logger;

namespace CSServiceProvider
{
    class EwbsUtil
    {
        static int ewbsSupport = -1;
        /// <summary>
        /// Check is EWBS case
        /// </summary>
        public static bool CheckIfEWBSCase()
        {
            Log.Err($"ewbsSupport = { ewbsSupport}");
            // The flag starts at -1 and is re-read from feature config until it equals 1. Once it
            // is 1 it stays cached for the process.
            if (ewbsSupport != 1)
            {
                ewbsSupport = FmsUtil.GetEwbsFMSValue();
            }

            if (ewbsSupport != 1)
            {
                Log.Err("Not EWBS case.");
                return false;
            }
            else
            {
                string countryCode = VconfUtil.GetCountryCode();
                Log.Err("strCountryCode : " + countryCode);
                if ("ID" == countryCode)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        ///  Set EWBS Area code entered by user 
        /// </summary>
        public static void SetEWBSZipCode(string strCityZipCode)
        {
            Log.Err("strCityZipCode:" + strCityZipCode);

            // Any length other than five stores "00000" instead.
            if (strCityZipCode.Length == 5)
            {
                VconfUtil.SetString("db/menu/broadcasting/ewbs_area_code", strCityZipCode);
            }
            else
            {
                VconfUtil.SetString("db/menu/broadcasting/ewbs_area_code", "00000");
            }
        }
    }
}
