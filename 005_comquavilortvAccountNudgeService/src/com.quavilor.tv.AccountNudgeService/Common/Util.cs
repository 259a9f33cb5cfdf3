/*
 * Static helpers for time stamps, right-to-left text markup, system toasts, spoken-text joining
 * and device queries. InitMenuLanguage reads the device locale, turns it into a .NET culture name
 * with TizenToDotnetLocale and stores it on the text resources, so it has to run before localized
 * strings are read through ResourceText.
 */
using System;
using System.Globalization;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.System.Information;
using Tizen.TV.UIFW.UIConfig;
using Logger = NudgeService.Common.Logger;
using ReceivedAppControl = Tizen.Applications.ReceivedAppControl;
using Tizen.TV.FLUX;

namespace NudgeService.Common
{
    public class Util
    {
        public static string GetImageUrlInSSOResource(string filename)
        {
            string fullPath = ResourceUtility.GetResourcePath("org.tizen.sso", filename);
            return fullPath;
        }

        public static int GetTimestamp()
        {
            // Whole seconds since the Unix epoch in UTC, truncated to an int.
            int timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

            Logger.Info("Time stamp: " + timestamp);

            return timestamp;
        }

        public static string GetKPITimeStamp()
        {
            // The 's' format is the sortable pattern yyyy-MM-ddTHH:mm:ss, in UTC and without a
            // zone suffix.
            string timestampString = DateTime.UtcNow.GetDateTimeFormats('s')[0].ToString();
            return timestampString;
        }

        public static bool IsOSDReversed()
        {
            return SystemProperty.Instance.UIDirection == UIDirection.RIGHT_TO_LEFT;
        }

        public static string ConvertBracketIfReverseOSD(string text)
        {
            string result = text;
            // The ampersand is escaped first so the left-to-right mark entities added below are
            // not escaped again.
            result = result.Replace("&", "&#38;");

            if (IsOSDReversed())
            {
                // In right-to-left layout each bracket is wrapped with a left-to-right mark, e.g.
                // "(a)" becomes "&#x200e;(a)&#x200e;".
                result = result.Replace("(", "&#x200e;(");
                result = result.Replace(")", ")&#x200e;");

                result = result.Replace("[", "&#x200e;[");
                result = result.Replace("]", "]&#x200e;");
            }

            return result;
        }

        public static void LaunchSystemToast(string message)
        {
            Logger.Start();

            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.alert-syspopup";
            appControl.Operation = "http://tizen.org/appcontrol/operation/default";
            appControl.ExtraData.Add("type", "toast");
            appControl.ExtraData.Add("text", message);
            appControl.ExtraData.Add("timeout", "4");
            AppControl.SendLaunchRequest(appControl);

            // Blocks the calling thread for one second after sending the launch request.
            Thread.Sleep(1000);

            Logger.End();
        }

        private static bool IsNotPauseSymbol(string s)
        {
            return s == ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON", null) || s == ResourceText.R("TV_SID_DISABLED", null);
        }

        /// <summary>
        /// An empty s1 returns s2 alone. When s2 equals either of the two resource strings above it
        /// is joined with a bare comma, otherwise with a comma and a space, e.g. "A" and "B" give
        /// "A, B".
        /// </summary>
        public static string ConcatTtsText(string s1, string s2)
        {
            Logger.Info(" ");
            if (s1 == "")
                return s2;
            if (IsNotPauseSymbol(s2))
                return (s1 + "," + s2);
            return (s1 + ", " + s2);
        }

        public static string GetAppVersion()
        {
            Package info = PackageManager.GetPackage("com.quavilor.tv.AccountNudgeService");
            // Yields null when no package information comes back.
            return info?.Version;
        }

        public static bool IsTextStartsWithEN(string src, string str)
        {
            CultureInfo enr = new CultureInfo("en-US");
            // Case-sensitive prefix test using en-US rules, so the result does not depend on the
            // current culture.
            return src.StartsWith(str, false, enr);
        }

        public static bool GetInternetConnState()
        {
            Logger.Start();
            bool isReady = false;
            // isReady is filled in through the ref argument by the network profile call.
            NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref isReady);
            Logger.End();
            return isReady;
        }

        public static void InitMenuLanguage()
        {
            Logger.Start();
            string menuLanguage;
            // Sets the culture that ResourceText.R uses by default from now on.
            SystemSettings.GetValueString(SystemSettingsKey.RegionalLocale, out menuLanguage);
            string dotNetMenuLanguage = TizenToDotnetLocale(menuLanguage);
            Logger.Err("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + dotNetMenuLanguage);

            TextResources.TextResources.Resources.Culture = new CultureInfo(dotNetMenuLanguage);

            Logger.End();
        }

        public static string TizenToDotnetLocale(string locale)
        {
            Logger.Err("menu language : " + locale);
            // Drops any encoding suffix first, e.g. "en_US.UTF-8" becomes "en_US".
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }
            Logger.Err("locale before change : " + locale);
            // Only the listed codes are remapped; anything else passes through, e.g. "uz_UZ"
            // becomes "uz-Cyrl-UZ" and "ckb_I" becomes "ckb_IQ".
            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;

                case "bs_BA":
                    locale = "bs";
                    break;

                case "ha_NG":
                    locale = "ha";
                    break;

                case "ks_IN":
                    locale = "ks";
                    break;

                case "ku_TR":
                    locale = "ku";
                    break;

                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;

                case "sr_RS":
                    locale = "sr";
                    break;

                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;

                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
            }
            // Underscores become hyphens last, so "en_US" ends as "en-US" and "ckb_IQ" as
            // "ckb-IQ".
            locale = locale.Replace('_', '-');
            Logger.Err("locale after change : " + locale);
            return locale;
        }
    }
}
