using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace QuickLaunch.Config
{
    /// <summary>
    /// This class is used in order to get system environment depending on product-specific
    /// </summary>
    class EnvironmentConfig
    {        
        static readonly string VCONF_COUNTRY = "db/system/country";
        /// <summary>
        /// Cached after the first successful read. Later calls do not re-read the setting.
        /// </summary>
        static int? countryId = null;
        private static int CountryId
        {
            get
            {
                if (countryId == null)
                {
                    try
                    {
                        int value;
                        Vconf.GetInt(VCONF_COUNTRY, out value);
                        countryId = value;
                    }
                    catch (Exception e)
                    {
                        Log.E("Fail to get '" + VCONF_COUNTRY + "'. error " + e.Message);
                        // On failure, -1 is returned and nothing is cached, so the next access
                        // retries the read.
                        return -1;
                    }
                }

                Log.E(VCONF_COUNTRY + " is " + countryId.ToString());
                return (int)countryId;
            }
        }

        /// <summary>
        /// Cached the same way as the country id.
        /// </summary>
        static SystemInfoDtvTypeE? dtvType = null;
        private static SystemInfoDtvTypeE DTVType
        {
            get
            {
                if (dtvType == null)
                {
                    try
                    {
                        dtvType = (SystemInfoDtvTypeE)system_info.GetInt(SystemInfoKeye.SYSTEM_INFO_FEATURE_DTV_TYPE);
                    }
                    catch (Exception e)
                    {
                        Log.E("Fail to get 'DTV type'. error " + e.Message);
                        // The zero value is returned on failure without caching it, so a later
                        // access reads the system info again.
                        return (SystemInfoDtvTypeE)0;
                    }
                }

                Log.E("DTV type is " + dtvType.ToString());
                return (SystemInfoDtvTypeE)dtvType;
            }
        }

        static readonly string VCONF_MAINTENANCE_MODE = "db/menu/maintenance_mode";
        /// <summary>
        /// Is set maintenance mode condition.
        /// </summary>
        public static bool IsMaintenanceMode()
        {
            // Not cached, so every call reads the setting again.
            try
            {
                int value;
                Vconf.GetInt(VCONF_MAINTENANCE_MODE, out value);
                Log.E(string.Format("{0} is {1}", VCONF_MAINTENANCE_MODE, value));
                // Only a stored value of 1 counts as maintenance mode. Any other value, or a
                // failed read, yields false.
                return (value == 1) ? true : false;
            }
            catch (Exception e)
            {
                Log.E("Fail to get " + VCONF_MAINTENANCE_MODE + ", err = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks that the current model is a European model.
        /// </summary>
        public static bool IsEuropeanModel()
        {
            // CountryId is read twice here and logs on each read. A failed read gives -1, which
            // matches neither id, so the DVB check below decides.
            if (CountryId == 23 || CountryId == 37)
            {
                return true;
            }

            // 1: DVB
            if (IsDtvType())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks that the current model is a DVB-model (sold in Europe or not)..
        /// </summary>
        public static bool IsDtvType()
        {
            // 1: DVB
            if (DTVType == SystemInfoDtvTypeE.SYSTEM_INFO_DVB_TYPE_DVB)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks whether T&C are agreed.
        /// </summary>
        public static bool IsTnCAgreed()
        {
            bool isTnCAgreed = Disclaimer.GetInstance().IsDisclaimerAgreeDefault();
            Log.E(string.Format("IsTnCAgreed : {0}", isTnCAgreed));
            return isTnCAgreed;
        }

        /// <summary>
        /// Checks the Network connection.
        /// </summary>
        public static bool IsNetworkConnected()
        {
            bool isConnected = FSNetworkUtil.FlagNetworkConnected();
            Log.E(string.Format("IsNetworkConnected : {0}", isConnected));
            return isConnected;
        }

        /// <summary>
        /// Checks the SSO force login condition.
        /// </summary>
        /// <returns>true: enforce login is processed, false: enforce login not does not need to be processed.</returns>
        public static bool IsSSOEnforceCondition()
        {
            bool isSsoEnforceCondition = Sso.CheckEnforceLoginCondition();
            Log.E(string.Format("IsSSOEnforceCondition {0}", isSsoEnforceCondition));
            return isSsoEnforceCondition;
        }

        /// <summary>
        /// Checks the SSO is login.
        /// </summary>
        /// <returns>true: already Logined, false: not yet Login</returns>
        public static bool IsSSOLogin()
        {
            // Only a status of exactly 1 counts as logged in. Every other status returns false.
            bool isSsoLogin = (Sso.GetLoginStatus() == 1);
            Log.E(string.Format("IsSSOLogin {0}", isSsoLogin));
            return isSsoLogin;
        }

        /// <summary>
        /// Gets the number of account repositories in SSO service
        /// </summary>
        /// <returns>Account Num</returns>
        public static int GetAccountCount()
        {
            int accountNum = Sso.GetAccountNumber();
            Log.E(string.Format("GetAccountCount {0}", accountNum));
            return accountNum;
        }

        /// <summary>
        /// Checks the SSO temporary Logout condition.
        /// </summary>
        /// <returns>true: temporary Logout policy is applied, false: temporary Logout policy is not applied</returns>
        public static bool IsSsoTemporaryLogoutCondition()
        {
            bool isSsoTemporaryLogoutCondition = Sso.CheckTemporaryLogoutCondition();
            Log.E(string.Format("IsSsoTemporaryLogoutCondition {0}", isSsoTemporaryLogoutCondition));
            return isSsoTemporaryLogoutCondition;
        }
    }
}
