/*
 * Records KPI events for the apps tab and sends them through
 * Tizen.TV.Logger.Logger.AddEventLogAsync. Each event is tagged with a category code looked up
 * from a fixed name table. Init fills that table on a worker thread, and until it has run every
 * name is unknown and each call returns early. One-off events go through AddEventLog. EnterPage
 * and LeavePage keep a per-page record of start time, end time and extra key/value data, so
 * leaving a page sends one event that carries its duration. All state is static and shared, and a
 * send happens only when the terms vconf value is 1 and the KPI service reports ready.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Every member is static and works on the shared tables below, so calls from different pages
    /// see and change the same current-page state.
    /// </summary>
    public class AppsTabKPILogger
    {
        /// <summary>
        /// Service name passed as the first argument of every send.
        /// </summary>
        private const string serviceName = "24_apps";

        /// <summary>
        /// Maps each page or event name to the category code sent with it. A name missing here is
        /// rejected by every public method.
        /// </summary>
        private static Dictionary<string, string> eventItems = new Dictionary<string, string>();
        /// <summary>
        /// Per-page records keyed by page name. A key holds null while its page is not open. While
        /// the page is open, it holds an object with startTime, endTime and an optional "d" object
        /// of string extras.
        /// </summary>
        private static LitJson.JsonData pageKPIInfo = new LitJson.JsonData();

        /// <summary>
        /// Set by EnterPage to the page that the latest call replaced.
        /// </summary>
        public static string prePageName = "";
        /// <summary>
        /// Page most recently entered; it is empty until the first EnterPage, and LeavePage with no
        /// argument closes this page.
        /// </summary>
        public static string curPageName = "";

        /// <summary>
        /// Rebuilds both tables from scratch and clears the current and previous page, so calling
        /// it again drops any open page records without sending them.
        /// </summary>
        private static void InitEventList()
        {
            eventItems.Clear();
            pageKPIInfo.Clear();
            curPageName = "";
            prePageName = "";

            //Page
            eventItems.Add("P01_MAIN", "PG001");
            eventItems.Add("P02_SETTINGS", "PG002");
            eventItems.Add("P03_DETAIL", "PG003");
            eventItems.Add("P04_GROUPCONTENTS", "PG004");
            eventItems.Add("P05_GENRE", "PG005");
            eventItems.Add("P06_AUTOUPDATEFAIL", "PG006");
            eventItems.Add("P07_USBINSTALL", "PG007");
            eventItems.Add("P08_DELETEAPPS", "PG008");
            eventItems.Add("P09_LOCKUNLOCK", "PG009");
            eventItems.Add("P10_SSO", "PG010");
            eventItems.Add("P11_UPDATE", "PG011");

            //Event
            eventItems.Add("BIGBANNERCLICK", "EV001");
            eventItems.Add("APPLISTCLICK", "EV002");
            eventItems.Add("DOWNLOADEDAPPSCLICK", "EV003");
            eventItems.Add("GROUPCONTENTSCLICK", "EV004");
            eventItems.Add("CLOUDCONTENTSCLICK", "EV005");
            eventItems.Add("GENRECLICK", "EV006");
            eventItems.Add("SSOCLICK", "EV007");
            eventItems.Add("SERACHCLICK", "EV008");
            eventItems.Add("SETTINGSCLICK", "EV009");
            eventItems.Add("LONGPRESS", "EV010");
            eventItems.Add("LPADDTOHOME", "EV011");
            eventItems.Add("LPDELETEAPP", "EV012");
            eventItems.Add("LPREINSTALL", "EV013");
            eventItems.Add("LPVIEWDETAILS", "EV014");
            eventItems.Add("LPCANCEL", "EV015");
            eventItems.Add("SETTINGSAUTOUPDATE", "EV016");
            eventItems.Add("SETTINGSAPPCLICK", "EV017");
            eventItems.Add("SETTINGSADDTOHOME", "EV018");
            eventItems.Add("SETTINGSDELETE", "EV019");
            eventItems.Add("SETTINGSLOCK", "EV020");
            eventItems.Add("SETTINGSMOVE", "EV021");
            eventItems.Add("SETTINGSREINSTALL", "EV022");
            eventItems.Add("SETTINGSVIEWDETAILS", "EV023");
            eventItems.Add("DETAILPAGEINSTALL", "EV024");
            eventItems.Add("DETAILPAGECANCEL", "EV025");
            eventItems.Add("DETAILPAGEAPPOPEN", "EV026");
            eventItems.Add("DETAILPAGEADDTOHOME", "EV027");
            eventItems.Add("DETAILPAGERATING", "EV028");
            eventItems.Add("DETAILPAGEMORE", "EV029");
            eventItems.Add("DETAILSCREENSHOT", "EV030");
            eventItems.Add("DETAILRELATEDAPP", "EV031");
            eventItems.Add("GROUPAPPCLICK", "EV032");
            eventItems.Add("GENREAPPCLICK", "EV033");
            eventItems.Add("UPDATEDELETEAPPS", "EV034");
            eventItems.Add("UPDATECANCEL", "EV035");
            eventItems.Add("UPDATEDELETECANCEL", "EV036");
            eventItems.Add("INSTALLCHOOSEDEVICE", "EV037");
            eventItems.Add("INSTALLCANCEL", "EV038");
            eventItems.Add("DELETESELECTALL", "EV039");
            eventItems.Add("DELETEDELETE", "EV040");
            eventItems.Add("DELETECANCEL", "EV041");
            eventItems.Add("GENREFOCUSED", "EV042");
            eventItems.Add("MOREINFOOK", "EV043");
            eventItems.Add("LOCKUNLOCKNUMBER", "EV044");
            eventItems.Add("LOCKUNLOCKCANCEL", "EV045");
            eventItems.Add("SSOSIGNIN", "EV046");
            eventItems.Add("SSOCANCEL", "EV047");
            eventItems.Add("UPDATE", "EV048");
            eventItems.Add("UPDATELATER", "EV049");
            eventItems.Add("SETTINGUPDATEALL", "EV050");
            eventItems.Add("SETTINGCOPYRIGHT", "EV051");

            // Each page name starts with a null record, which means the page is not open.
            pageKPIInfo["P01_MAIN"] = null;
            pageKPIInfo["P02_SETTINGS"] = null;
            pageKPIInfo["P03_DETAIL"] = null;
            pageKPIInfo["P04_GROUPCONTENTS"] = null;
            pageKPIInfo["P05_GENRE"] = null;
            pageKPIInfo["P06_AUTOUPDATEFAIL"] = null;
            pageKPIInfo["P07_USBINSTALL"] = null;
            pageKPIInfo["P08_DELETEAPPS"] = null;
            pageKPIInfo["P09_LOCKUNLOCK"] = null;
            pageKPIInfo["P10_SSO"] = null;
            pageKPIInfo["P11_UPDATE"] = null;
        }

        /// <summary>
        /// Returns at once; the tables are filled later on the worker thread, so a call made right
        /// after Init can still find them empty.
        /// </summary>
        public static void Init()
        {
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((o) =>
            {
                AppsCommonLogger.Debug("KPI Init Start");
                InitEventList();
                AppsCommonLogger.Debug("End");
                return null;
            }, null);
        }

        /// <summary>
        /// Sends one event with no duration. Unknown names are logged and dropped, and any
        /// exception is caught and only logged.
        /// </summary>
        public static void AddEventLog(string eventName, JObject optionD = null)
        {
            AppsCommonLogger.Debug("AddEventLog, eventName = " + eventName);
            try
            {
                if (false == eventItems.ContainsKey(eventName))
                {
                    AppsCommonLogger.Debug("AddEventLog, Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }
                // Extras are flattened by BuildDes, so {"appid":"a1","pos":"3"} becomes
                // "{appid=a1;pos=3}". With no extras the description is empty.
                string d = optionD == null ? "" : BuildDes(optionD);
                // The name check and formatting run first, but nothing is sent unless the terms
                // value is 1 and the KPI service is ready.
                if (VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1
                    && AppsCommonFunction.IsKpiServiceReady())
                {
                    AppsCommonLogger.Debug("AddEventLogAsync, sevice = 24_apps, eventName = " + eventName + ", category = " + eventItems[eventName] + ", d = " + d);
                    Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems[eventName], d);
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Opens a page record. It first closes the current page when the name changes, or when the
        /// same page is reopened with an "appid" in optionD that differs from the one stored in its
        /// "d" extras. Reopening the same page with the same appid or no appid keeps the existing
        /// record and its start time. Unlike AddEventLog, nothing here catches exceptions.
        /// </summary>
        public static void EnterPage(string eventName, LitJson.JsonData optionD = null)
        {
            AppsCommonLogger.Debug("EnterPage, curPageName = " + curPageName + ", eventName = " + eventName);
            if (false == eventItems.ContainsKey(eventName))
            {
                AppsCommonLogger.Debug("EnterPage, Logger instance is null or don't contain eventname key, Fail!");
                return;
            }
            // Leaving the old page sends its duration event and nulls its record before the new
            // one is made. On the first call curPageName is empty, which is not a known name, so
            // LeavePage just returns.
            if (curPageName != eventName)
            {
                LeavePage(curPageName);
            }
            else if (optionD != null && optionD.ContainsKey("appid") && null != pageKPIInfo[curPageName] && null != pageKPIInfo[curPageName]["d"] && pageKPIInfo[curPageName]["d"].ContainsKey("appid") && optionD["appid"].ToString() != pageKPIInfo[curPageName]["d"]["appid"].ToString())
            {
                // Same page with a different app: the old record is closed and nulled, so the
                // check below creates a fresh record with a new start time.
                LeavePage(curPageName);
            }
            else
            {
                AppsCommonLogger.Debug("EnterPage, Same page name, Don't need send KPI event.");
            }

            // prePageName is updated on every accepted call, even when the page did not change.
            prePageName = curPageName;
            curPageName = eventName;
            // A record is created only when none is open. After the branches above, that means a
            // new page, a changed appid, or a page already closed.
            if (null == pageKPIInfo[eventName])
            {
                pageKPIInfo[eventName] = new LitJson.JsonData();
                if (null != pageKPIInfo[eventName])
                {
                    pageKPIInfo[eventName]["d"] = null;
                    AppsCommonLogger.Debug("EnterPage 1");
                    long startTime = 0;

                    // Without consent or a ready service, startTime stays 0, but the record is
                    // still created.
                    if (VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1
                        && AppsCommonFunction.IsKpiServiceReady())
                    {
                        DateTime time = DateTime.Now;
                        time = time.ToUniversalTime();
                        // Dividing Ticks by TicksPerSecond gives whole seconds since the DateTime
                        // epoch in UTC, with the fraction dropped.
                        startTime = time.Ticks / TimeSpan.TicksPerSecond; // seconds(not millisecond)
                    }

                    pageKPIInfo[eventName]["startTime"] = startTime;
                    AppsCommonLogger.Debug("EnterPage, startTime = " + pageKPIInfo[eventName]["startTime"]);
                    pageKPIInfo[eventName]["endTime"] = null;

                    // Copies the caller's extras into the new record's "d" object; a null optionD
                    // leaves "d" null.
                    SetPageOptionD(eventName, optionD);
                }
            }
        }

        /// <summary>
        /// Closes a page record. It stamps the end time, adds the duration to "d" as "du", sends
        /// the page event, then nulls the record. An empty name means the current page.
        /// </summary>
        public static void LeavePage(string eventName = "")
        {
            try
            {
                AppsCommonLogger.Debug("LeavePage, eventName = " + eventName);
                if ("" == eventName)
                {
                    eventName = curPageName;
                }

                // Unknown names, and pages with no open record, return here without touching the
                // record.
                if (!(eventItems.ContainsKey(eventName)) || null == pageKPIInfo[eventName])
                {
                    AppsCommonLogger.Debug("LeavePage, Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }
                DateTime endTime = DateTime.Now;
                endTime = endTime.ToUniversalTime();
                pageKPIInfo[eventName]["endTime"] = endTime.Ticks / TimeSpan.TicksPerSecond; // seconds(not millisecond)
                AppsCommonLogger.Debug("LeavePage, endTime = " + pageKPIInfo[eventName]["endTime"]);

                LitJson.JsonData du = new LitJson.JsonData();
                // Duration is end minus start in seconds, stored as a string; for example, start
                // 5000 and end 5042 give du "42".
                du["du"] = (((long)pageKPIInfo[eventName]["endTime"] - (long)pageKPIInfo[eventName]["startTime"])).ToString();
                SetPageOptionD(eventName, du);

                // "d" is serialized, reparsed as a JObject and flattened, so the sent text has the
                // form "{key=value;...}" and includes "du".
                string d = (null == pageKPIInfo[eventName]["d"]) ? "" : BuildDes(JObject.Parse(pageKPIInfo[eventName]["d"].ToString()));

                if (VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1
                    && AppsCommonFunction.IsKpiServiceReady())
                {
                    AppsCommonLogger.Debug("AddEventLogAsync, sevice = 24_apps, eventName = " + eventName + ", category = " + eventItems[eventName] + ", d = " + d);
                    Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems[eventName], d);
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception e = " + ex.Message);
            }
            // Reached after a send or after a caught exception, but not after the early return
            // above, so a failed send still closes the record.
            pageKPIInfo[eventName] = null;
        }

        /// <summary>
        /// Only writes a log line; no state is released.
        /// </summary>
        public static void Dispose()
        {
            AppsCommonLogger.Debug("Dispose.");
        }

        /// <summary>
        /// Flattens a JSON object into "{k1=v1;k2=v2}", with a semicolon between pairs but none
        /// after the last, then replaces each "&amp;" with "%26". Returns "" on null input or on
        /// any exception.
        /// </summary>
        private static string BuildDes(JObject obj)
        {
            try
            {
                if (null == obj)
                {
                    return "";
                }
                string des = "{";
                int index = 0;
                // The object is read back as a string-to-string map, so each value is written as
                // its string form.
                Dictionary<string, string> jObjDic = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(obj.ToString());

                if (null != jObjDic)
                {
                    foreach (KeyValuePair<string, string> kvp in jObjDic)
                    {
                        ++index;
                        des += kvp.Key;
                        des += "=";
                        des += kvp.Value;
                        // Comparing against the count keeps a separator off the last pair; an
                        // empty object yields "{}".
                        if (index != jObjDic.Count)
                        {
                            des += ";";
                        }
                    }
                }
                des += "}";

                // Only ampersands are escaped; "=" and ";" inside keys or values pass through
                // unchanged.
                string finalDes = Regex.Replace(des, "&", "%26");
                AppsCommonLogger.Debug("BuildDes, finalDes = " + finalDes);
                return finalDes;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex : " + e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Merges the string key/value pairs of jsonObj into the open record's "d", overwriting
        /// keys that already exist. Does nothing when the page has no open record, the name is
        /// unknown or jsonObj is null.
        /// </summary>
        public static void SetPageOptionD(string pageName, LitJson.JsonData jsonObj = null)
        {
            if (null == pageKPIInfo[pageName] || !(eventItems.ContainsKey(pageName)) || null == jsonObj)
            {
                return;
            }

            // "d" is created on the first merge into the record.
            if (null == pageKPIInfo[pageName]["d"])
            {
                pageKPIInfo[pageName]["d"] = new LitJson.JsonData();
            }
            if (null != pageKPIInfo[pageName]["d"])
            {
                Dictionary<string, string> jsonDic = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(jsonObj != null ? jsonObj.ToString() : null);

                if (null != jsonDic)
                {
                    foreach (KeyValuePair<string, string> kvp in jsonDic)
                    {

                        // Later values replace earlier ones, so the "du" added by LeavePage
                        // overwrites any "du" a caller passed in.
                        pageKPIInfo[pageName]["d"][kvp.Key] = kvp.Value;
                    }
                }
            }
        }
    }
}
