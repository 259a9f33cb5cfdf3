/*
 * Records Store usage for the KPI logger: page visits with their duration, and single events, each
 * sent under a short code. Init builds the name-to-code table and the open-page table and must run
 * first, since every call ignores names missing from the table. EnterPage closes the previous page
 * through LeavePage and starts a timer. SetPageOptionD adds fields to the open page, and LeavePage
 * adds the duration, sends the page and closes it. Sending happens only when CanSend allows it,
 * and all state is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// KPI log of the Store (service "24_apps"): page enter/leave with their duration, and click events.
    /// Sent only when the Smart Hub terms are agreed and the data service is ready.
    /// </summary>
    public class AppsKPILogger
    {
        private const string serviceName = "24_apps";

        /// <summary>
        /// Maps page names and event names alike to their codes.
        /// </summary>
        private static Dictionary<string, string> eventItems = new Dictionary<string, string>();
        /// <summary>
        /// An open page holds a JsonData with startTime and optional d fields; null means the page
        /// is not open.
        /// </summary>
        private static Dictionary<string, JsonData> pageKPIInfo = new Dictionary<string, JsonData>();

        public static string prePageName = "";
        public static string curPageName = "";

        private static readonly string[] pages =
        {
            "P01_MAIN", "P02_SETTINGS", "P03_DETAIL", "P04_GROUPCONTENTS", "P05_GENRE", "P06_AUTOUPDATEFAIL",
            "P07_USBINSTALL", "P08_DELETEAPPS", "P09_LOCKUNLOCK", "P10_SSO", "P11_UPDATE",
        };

        private static readonly string[] events =
        {
            "BIGBANNERCLICK", "APPLISTCLICK", "DOWNLOADEDAPPSCLICK", "GROUPCONTENTSCLICK", "CLOUDCONTENTSCLICK", "GENRECLICK",
            "SSOCLICK", "SERACHCLICK", "SETTINGSCLICK", "LONGPRESS", "LPADDTOHOME", "LPDELETEAPP", "LPREINSTALL", "LPVIEWDETAILS",
            "LPCANCEL", "SETTINGSAUTOUPDATE", "SETTINGSAPPCLICK", "SETTINGSADDTOHOME", "SETTINGSDELETE", "SETTINGSLOCK",
            "SETTINGSMOVE", "SETTINGSREINSTALL", "SETTINGSVIEWDETAILS", "DETAILPAGEINSTALL", "DETAILPAGECANCEL",
            "DETAILPAGEAPPOPEN", "DETAILPAGEADDTOHOME", "DETAILPAGERATING", "DETAILPAGEMORE", "DETAILSCREENSHOT",
            "DETAILRELATEDAPP", "GROUPAPPCLICK", "GENREAPPCLICK", "UPDATEDELETEAPPS", "UPDATECANCEL", "UPDATEDELETECANCEL",
            "INSTALLCHOOSEDEVICE", "INSTALLCANCEL", "DELETESELECTALL", "DELETEDELETE", "DELETECANCEL", "GENREFOCUSED",
            "MOREINFOOK", "LOCKUNLOCKNUMBER", "LOCKUNLOCKCANCEL", "SSOSIGNIN", "SSOCANCEL", "UPDATE", "UPDATELATER",
            "SETTINGUPDATEALL", "SETTINGCOPYRIGHT",
        };

        public static void Init()
        {
            AppsLogger.Log("KPI Init Start");
            eventItems.Clear();
            pageKPIInfo.Clear();
            curPageName = "";
            prePageName = "";
            for (int i = 0; i < pages.Length; i++)
            {
                // Codes follow array order: P01_MAIN gets PG001, P03_DETAIL gets PG003 and
                // BIGBANNERCLICK gets EV001. Reordering an array changes the codes sent.
                eventItems[pages[i]] = "PG" + (i + 1).ToString("D3");
                pageKPIInfo[pages[i]] = null;
            }
            for (int i = 0; i < events.Length; i++)
            {
                eventItems[events[i]] = "EV" + (i + 1).ToString("D3");
            }
        }

        private static bool CanSend()
        {
            // The terms-agreed key must read 1 and the data-service key must be true; otherwise
            // logs are built but dropped.
            return VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_TEARMS_AGREE) == 1 && VconfWrapper.GetBool(CommonDefines.MEMORY_DATA_SERVICE_READY);
        }

        public static void AddEventLog(string eventName, JsonData optionD = null)
        {
            AppsLogger.Log("AddEventLog, eventName = " + eventName);
            try
            {
                if (!eventItems.ContainsKey(eventName))
                {
                    AppsLogger.Log("AddEventLog, unknown event name " + eventName);
                    return;
                }
                // Options are built even when CanSend later refuses to send.
                string d = optionD == null ? "" : BuildDes(optionD);
                if (CanSend())
                {
                    Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems[eventName], d);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers never see an exception.
                AppsLogger.Log("Exception e = " + ex.Message);
            }
        }

        public static void EnterPage(string eventName, JsonData optionD = null)
        {
            AppsLogger.Log("EnterPage, curPageName = " + curPageName + ", eventName = " + eventName);
            if (!eventItems.ContainsKey(eventName))
            {
                return;
            }
            // Entering another page sends the current one first; re-entering the same page keeps
            // its timer running.
            if (curPageName != eventName)
            {
                LeavePage(curPageName);
            }
            // prePageName becomes the old page, or the same page on re-entry.
            prePageName = curPageName;
            curPageName = eventName;
            // A page that is already open keeps its start time and ignores the new optionD.
            if (pageKPIInfo[eventName] == null)
            {
                JsonData info = new JsonData();
                // The start time is stored in whole seconds of UTC ticks.
                info["startTime"] = DateTime.Now.ToUniversalTime().Ticks / TimeSpan.TicksPerSecond;
                pageKPIInfo[eventName] = info;
                SetPageOptionD(eventName, optionD);
            }
        }

        public static void LeavePage(string eventName = "")
        {
            if (string.IsNullOrEmpty(eventName))
            {
                // With no name given, this closes the current page; curPageName itself is left as
                // is.
                eventName = curPageName;
            }
            if (!eventItems.ContainsKey(eventName) || !pageKPIInfo.ContainsKey(eventName) || pageKPIInfo[eventName] == null)
            {
                return;
            }
            try
            {
                JsonData info = pageKPIInfo[eventName];
                long endTime = DateTime.Now.ToUniversalTime().Ticks / TimeSpan.TicksPerSecond;
                // Duration in seconds as a string: start 100 and end 145 give du "45".
                SetPageOptionD(eventName, new JsonData { ["du"] = (endTime - (long)info["startTime"]).ToString() });
                string d = info.ContainsKey("d") ? BuildDes(info["d"]) : "";
                if (CanSend())
                {
                    Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems[eventName], d);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception e = " + ex.Message);
            }
            // Cleared even after a failure, so the next EnterPage starts a new timer.
            pageKPIInfo[eventName] = null;
        }

        public static void SetPageOptionD(string pageName, JsonData jsonObj = null)
        {
            // Options attach only to an open page and only from a JSON object. Later values for
            // the same key overwrite earlier ones.
            if (jsonObj == null || !pageKPIInfo.ContainsKey(pageName) || pageKPIInfo[pageName] == null || !jsonObj.IsObject)
            {
                return;
            }
            JsonData info = pageKPIInfo[pageName];
            if (!info.ContainsKey("d"))
            {
                info["d"] = new JsonData();
            }
            foreach (string key in jsonObj.Keys)
            {
                // Values are stored as their ToString text.
                info["d"][key] = jsonObj[key]?.ToString();
            }
        }

        private static string BuildDes(JsonData obj)
        {
            if (obj == null || !obj.IsObject)
            {
                return "";
            }
            List<string> items = new List<string>();
            foreach (string key in obj.Keys)
            {
                items.Add(key + "=" + obj[key]?.ToString());
            }
            // Joins key=value pairs in key order inside braces and escapes every & in the result.
            // For example, {"du":"45","pos":"a&b"} gives {du=45;pos=a%26b}.
            return Regex.Replace("{" + string.Join(";", items) + "}", "&", "%26");
        }
    }
}
