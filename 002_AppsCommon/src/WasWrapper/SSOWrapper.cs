/*
 * Queries the SSO login status and returns it as an int, logging any exception instead of throwing
 * it.
 */
using System;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.AppsCommon
{
    public class SSOWrapper
    {
        public static void Init()
        {
            AppsCommonLogger.Debug("");
        }

        public static int GetSSOLoginState()
        {
            AppsCommonLogger.Debug("");
            int ret = 0;
            try
            {
                ret = Sso.Sso.GetLoginStatus();
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exceptions : " + ex);
            }

            // A thrown exception leaves ret at 0, and a -1 result is also turned into 0, so
            // callers see both cases as the same value.
            if (ret == -1)
                ret = 0;

            AppsCommonLogger.Debug("Sso.GetLoginStatus()  ret = " + ret.ToString());

            return ret;

        }
    }
}
