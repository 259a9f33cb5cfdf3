/*
 * Builds and sends KPI event logs for the account nudge flow. Init reads the caller app id and
 * nudge count from the launch app control and the wizard mode from vconf, and stores them in
 * static fields. SendEventLog uses KpiItems to map a category to an event name and a description
 * builder, then passes them to AddEventLogSync under the "sso" service name. Each description is
 * assembled from those static fields, so Init should run before any event is sent. Without Init,
 * the caller and wizard mode are concatenated as empty text and the nudge number stays "-1".
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;
using LoggerWrapper = Tizen.TV.Logger.Logger;

namespace NudgeService.Common.KPI
{

    public enum WizardTypeEnum
    {
        WIZARD_PNP,
        WIZARD_INIT_SETUP,
        WIZARD_TERMS_SETUP,
        WIZARD_SMARTHUB_SETUP,
        WIZARD_HOTPLUG_SETUP,
        WIZARD_SSO_SETUP,
        WIZARD_SSO_ALONE_SETUP,
        WIZARD_FULL_SSO_SETUP
    }

    public enum KPICategory
    {
        PG061,
    }

    /// <summary>
    /// Unlike System.Func, this delegate takes a string argument, and inside this namespace the
    /// name Func&lt;string&gt; used by KpiItems resolves to it, which is why GetLoginNudge(string)
    /// fits.
    /// </summary>
    public delegate TResult Func<out TResult>(string input);

    public class SSOKPILog
    {
        #region member
        static private string LOG_SERVICE_NAME = "sso";
        static private string LOG_CS_NAME = "customizationservice";

        static private long startTime = 0;
        static string Caller;
        static string launchCount = "-1";
        static string fromType;
        #endregion

        #region delegate
        /// <summary>
        /// Category table: the key string is the event name sent to the log, and the delegate
        /// builds the description from the optional input passed to SendEventLog.
        /// </summary>
        static Dictionary<KPICategory, KeyValuePair<string, Func<string>>> KpiItems = new Dictionary<KPICategory, KeyValuePair<string, Func<string>>>()
        { { KPICategory.PG061, KeyValuePair.Create(ConstDefinesSub.PG061KPIName, new Func<string>(GetLoginNudge)) } };
        #endregion

        #region public_method
        public static void SetCaller(string caller)
        {
            Logger.Start();
            Caller = caller;
            Logger.End();
        }

        public static string GetCaller()
        {
            Logger.Start();
            try
            {
                return Caller;
            }
            catch (Exception e)
            {
                Logger.Err(e.Message);
            };
            return null;
        }
        public static void Init(ReceivedAppControl appControl)
        {
            Logger.Start();
            if (appControl != null)
            {
                Caller = appControl.CallerApplicationId;
                // The comparison with true also covers a null ExtraData, where the call is
                // skipped, so a missing bundle or key resets the count to "-1".
                if (appControl.ExtraData?.TryGet("NUDGE_COUNT_FOR_BUNDLE", out launchCount) != true)
                {
                    launchCount = "-1";
                }

                Logger.Info("caller " + Caller + " launch count " + launchCount);
            }

            fromType = Vconf.GetString("memory/wizard/wizard_mode");
            // A wizard mode that WizardTypeMode.IsBelong rejects, including an unset one, is
            // reported as "SSO_ALONE_SETUP".
            if(WizardTypeMode.IsBelong(fromType))
            {
                Logger.Info("launch by wizard");
            } else
            {
                fromType = "SSO_ALONE_SETUP";
            }

            Logger.Info($"from type is [{fromType}]");

            Logger.End();
        }

        public static void SendEventLog(KPICategory eEvent, string input = null)
        {
            Logger.Info("");
            SendLogSync(ref eEvent, input);
        }

        private static string GetFromType()
        {
            string typeStr = "fromtype=" + fromType;
            return typeStr;
        }

        private static string GetLaunchType()
        {
            string typeStr = "";
            typeStr += "from=" + Caller + ";";
            typeStr += GetFromType();
            return typeStr;
        }

        private static string GetLaunchTypeAppName()
        {
            string typeStr = "";
            typeStr += "appname=" + Caller + ";";
            typeStr += GetFromType();
            return typeStr;
        }

        private static string GetEVCategory(KPICategory EVID)
        {
            string EVCategory = EVID.ToString();
            return EVCategory;
        }

        private static string GetEVEventName(KPICategory EVID)
        {
            string EVEventName;
            // A category missing from KpiItems gives an empty name instead of throwing.
            if (!KpiItems.ContainsKey(EVID))
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }

            EVEventName = KpiItems[EVID].Key;
            return EVEventName;
        }

        private static string GetEVDescription(KPICategory EVID, string input = null)
        {
            if (!KpiItems.ContainsKey(EVID))
            {
                Logger.Err("Error !!! No this  EVID");
                return "";
            }

            // A null builder gives a null description, which is passed to the logger unchanged.
            string EVDescription = KpiItems[EVID].Value?.Invoke(input);
            return EVDescription;
        }

        /// <summary>
        /// Name, category and description are looked up separately, so the category is always the
        /// enum text, such as "PG061", even when the name lookup fails.
        /// </summary>
        private static void SendLogSync(ref KPICategory eEvent, string input = null)
        {
            Logger.Info("");
            string EVID = GetEVEventName(eEvent);
            string EVCategory = GetEVCategory(eEvent);
            string EVDescription = GetEVDescription(eEvent, input);

            Logger.Info($"[Name] = {EVID}, [Category] = {EVCategory}, [Description] = {EVDescription}");
            try
            {
                Logger.Err("Try AddEventLogSync");
                // Exceptions from the platform logger are caught and logged here, so a failed KPI
                // send never reaches the caller.
                LoggerWrapper.AddEventLogSync(LOG_SERVICE_NAME, EVID, EVCategory, EVDescription);
            }
            catch (Exception e)
            {
                Logger.Err("KPI module exception = " + e.Message);
            }
        }

        /// <summary>
        /// The inputs argument is ignored, and the result has the form
        /// "{from=&lt;caller&gt;;fromtype=&lt;mode&gt;}".
        /// </summary>
        public static string GetDefaultDesc(string inputs)
        {
            string typeStr = "{";
            typeStr += GetLaunchType() + "}";
            return typeStr;
        }
        #endregion

        #region private_method
        /// <summary>
        /// get login nudge(account-nudeg service)
        /// </summary>
        /// <param name="input">param input</param>
        private static string GetLoginNudge(string input)
        {
            // With input "a", count "3", caller "x" and mode "SSO_ALONE_SETUP", this yields
            // "{a;nudge_no=3;from=x;fromtype=SSO_ALONE_SETUP}".
            string typeStr = "{" + input + ";nudge_no=" + launchCount + ";" + GetLaunchType() + "}";
            return typeStr;
        }

        #endregion
    }
}
