/*
 * Turns one preview-data entry into a selectable tile in the apps tab and decides what a selection
 * does. Run builds the single CompATCategoryTileElement, fills its UIJson from PreviewManager by
 * InstanceID, and hides the tile when that data is blank. OnSelected parses the selected element's
 * UIJson and passes two gates, the disclaimer agreement and the common nudge message. It then logs
 * a KPI event and switches on the "type" field to deep-link into the store app, launch or update
 * an installed app, or ask for a PIN. The PIN and update popups reply through callbacks that read
 * the instanceID and element fields, so those fields must still hold the values set by OnSelected
 * and Run when the reply arrives.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab;
using Newtonsoft.Json.Linq;


namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Component registered under CLASS_ID, with Alloc as the factory that builds one for a given
    /// instance ID.
    /// </summary>
    class CompATCategoryTile : Component
    {
        public static readonly string CLASS_ID = "d/apps.tab.content.layer.tile";
        /// <summary>
        /// The only element of this component. Run creates it and OnExit clears it.
        /// UpdatePopupCallback reads its UIJson, so it is null before Run and after OnExit.
        /// </summary>
        private CompATCategoryTileElement element;
        /// <summary>
        /// Set by OnSelected from the selected element's parent. It is compared with "SETTING-0-0"
        /// and "SETTING-0-1" to pick the settings branch and the action PinPopupCallback takes.
        /// </summary>
        private string instanceID;

        public AppsCommonDefine.ATSubMenu ATMenuOption;

        private static string MENU_KEY = "http://developer.quavilor.com/tizen/metadata/menu";

        public CompATCategoryTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            AppsCommonLogger.Debug("CompATCategoryTile " + InstanceID);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompATCategoryTile(parent, instanceId);
        }

        /// <summary>
        /// Recreates the element on every call, then loads this instance's preview JSON. Blank or
        /// whitespace data makes the tile invisible and returns before base.Run. So base.Run runs
        /// only when data exists, or after an exception has been caught and logged.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("Run : " + InstanceID + " / " + syncCount);

            try
            {
                using (new CheckTime("CompATCategoryTile:" + InstanceID, "Run"))
                {
                    element = new CompATCategoryTileElement(this);
                    Elements = new Element[]
                    {
                        element
                    };
                }

                AppsCommonLogger.Debug("CompATCategoryTile  InstanceID = " + InstanceID);
                string data = PreviewManager.GetInstance().Data(InstanceID);

                if (string.IsNullOrWhiteSpace(data))
                {
                    Visible = false;
                    return;
                }
                AppsCommonLogger.Debug("  DATA: " + data);
                // CurrentElement is assigned only on the non-blank path, after UIJson already
                // holds the data.
                element.UIJson = data;
                CurrentElement = element;

            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }

            base.Run(syncCount);
        }

        /// <summary>
        /// Base cleanup runs first, while element and Elements are still set, and only then are
        /// both cleared.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            AppsCommonLogger.Debug("OnExit " + InstanceID);
            element = null;
            Elements = null;
        }

        /// <summary>
        /// Null elements are ignored. The order is fixed: disclaimer check, then nudge, then type
        /// dispatch. base.OnSelected is reached only when both gates pass. Any exception, such as
        /// UIJson that is not valid JSON, is logged and swallowed.
        /// </summary>
        public override void OnSelected(Element element)
        {
            try
            {
                if (element == null)
                {
                    AppsCommonLogger.Debug("element is invalid.");
                    return;
                }


                AppsCommonLogger.Debug("OnSelected, element.Parent : " + element.Parent + ", id : " + element.Parent?.ID);
                AppsCommonLogger.Debug("element : " + element.UIJson);
                // Stored before any early return, so the popup callbacks can later tell which
                // settings tile was chosen.
                instanceID = element.Parent?.InstanceID;

                var jsonObj = JObject.Parse(element.UIJson);
                AppsCommonLogger.Debug("type:" + jsonObj["type"]);

                // Without agreement, and when B2B support is off, only the preview-guide tile
                // reacts, by opening the first-time setup. Every other type returns silently.
                if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                {
                    AppsCommonLogger.Debug("User has not agreed the terms.");
                    if (jsonObj["type"]?.ToString() == "VPATPreviewGuide")
                    {
                        DisplaySmartHubSetup();
                    }
                    return;
                }

                // When Message.Show returns true, the nudge popup takes over this selection, so no
                // KPI log or action follows.
                if (Message.Show(Message.Type.V2C_SHOWA_COMMON_NUDGE, "com.quavilor.tv.store", true))
                {
                    AppsCommonLogger.Debug("Nudge popup is shown");
                    return;
                }

                // Each known type logs one KPI event before acting. A missing or unknown type only
                // logs the type and app id, then falls through to base.OnSelected.
                switch (jsonObj["type"]?.ToString())
                {
                    case "VPATAppContentTile":
                        // Every lookup here is null-checked, so missing fields become null values
                        // in the KPI payload instead of throwing.
                        var jsonObj_AC = new JObject
                        {
                            { "appid", jsonObj["extra_app_id"] == null? null:jsonObj["extra_app_id"].ToString() },
                            { "appposition", jsonObj["content_detail"]?["content_position"]?.ToString() },
                            { "categoryname", jsonObj["content_detail"]?["row_title"]?.ToString() },
                            { "categoryposition", jsonObj["content_detail"]?["row_position"]?.ToString() }
                        };
                        AppsTabKPILogger.AddEventLog("APPLISTCLICK", jsonObj_AC);
                        DeeplinkAppsDetail(element);
                        break;
                    case "VPATDownloadaedAppTile":
                        // This branch requires extra_app_id. If it is absent, ToString on null
                        // throws, the outer catch logs it, and nothing launches.
                        var jsonObj_DAT = new JObject
                        {
                            { "appid", jsonObj["extra_app_id"].ToString() },
                            { "appposition", jsonObj["content_detail"] == null?  null:jsonObj["content_detail"]["content_position"]?.ToString() },
                            { "categoryname", jsonObj["content_detail"]?["row_title"]?.ToString() },
                            { "categoryposition", jsonObj["content_detail"]?["row_position"]?.ToString() }
                        };
                        AppsTabKPILogger.AddEventLog("APPLISTCLICK", jsonObj_DAT);
                        // Installed apps go through the update check, which either launches the
                        // app or asks about updating. Apps that are not installed open the store
                        // detail page instead.
                        if (WasWrapper.IsInstalledApp(jsonObj["extra_app_id"].ToString()))
                        {
                            CheckNeedUpdate(element);
                        } else
                        {
                            DeeplinkAppsDetail(element);
                        }
                        break;
                    case "VPATGroupContentTile":
                        var jsonObj_GR = new JObject
                        {
                            { "categoryname", jsonObj["title"] == null ? null:jsonObj["title"].ToString() },
                            { "categoryposition", jsonObj["content_detail"]?["row_position"]?.ToString() }
                        };
                        AppsTabKPILogger.AddEventLog("GROUPCONTENTSCLICK", jsonObj_GR);

                        DeeplinkAppsGroupPage(element);
                        break;
                    // Genre tiles differ from group tiles only in the KPI event name. Both open
                    // the store group page, using extra_app_id as the category id.
                    case "VPATGenreContentTile":
                        var jsonObj_GE = new JObject
                        {
                            { "categoryname", jsonObj["title"] == null ? null : jsonObj["title"].ToString() },
                            { "categoryposition", jsonObj["content_detail"]?["row_position"]?.ToString() }
                        };
                        AppsTabKPILogger.AddEventLog("GENRECLICK", jsonObj_GE);

                        DeeplinkAppsGroupPage(element);
                        break;
                    case "VPATSettingOptionTile":
                        var jsonObj_ST = new JObject
                        {
                            { "categoryname", jsonObj["title"] == null ? null : jsonObj["title"].ToString() }
                        };
                        AppsTabKPILogger.AddEventLog("SETTINGSCLICK", jsonObj_ST);

                        // SETTING-0-0 opens the store settings. While the apps lock status is "1"
                        // and ShowFullList is false, a PIN popup comes first, and its callback
                        // opens the settings page.
                        if (instanceID == "SETTING-0-0")
                        {
                            AppsCommonLogger.Debug("click setting tile");
                            if (BrazilLockManager.Instance.GetAppsLockStatus() == "1" && !BrazilLockManager.Instance.ShowFullList)
                            {
                                AppsCommonLogger.Debug("pop up");
                                ShowAppsTabPinPopup();
                            }
                            else
                            {
                                DeeplinkAppsSettingPage();
                            }
                        }

                        // SETTING-0-1 acts only when the lock status is "1", through the PIN
                        // popup. Its callback marks the PIN accepted and shows the full list.
                        // Otherwise this tile does nothing beyond the KPI log.
                        if (instanceID == "SETTING-0-1")
                        {
                            AppsCommonLogger.Debug("click apps tile");
                            if (BrazilLockManager.Instance.GetAppsLockStatus() == "1")
                            {
                                ShowAppsTabPinPopup();
                            }
                        }
                        break;
                    default:
                        AppsCommonLogger.Debug("Error type, type = " + jsonObj["type"] + ",  appid = " + jsonObj["extra_app_id"]);
                        break;
                }

                base.OnSelected(element);
            }
            catch (System.Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Opens the disclaimer flow with LaunchType.FIRST. Failures are logged by message only.
        /// </summary>
        private void DisplaySmartHubSetup()
        {
            try
            {
                AppsCommonLogger.Debug();
                Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.FIRST, null, null, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception: " + e.Message);
            }
        }


        /// <summary>
        /// Asks the service manager to run the AppsTabBRPinPopupInfo command, with PinPopupCallback
        /// registered as the reply handler.
        /// </summary>
        private void ShowAppsTabPinPopup()
        {
            AppsCommonLogger.Debug();

            string sName = "AppsTabBRPinPopupInfo";
            var dict = new Dictionary<string, string>
            {
                { "command", "AppsTabBRPinPopupInfo" }
            };
            Singleton<AppsServiceManager>.GetInstance().InvokeService(sName, dict, PinPopupCallback);
        }

        /// <summary>
        /// Ignores obj and acts only on the instanceID saved by OnSelected. For any other instance
        /// ID it does nothing.
        /// </summary>
        private void PinPopupCallback(object obj)
        {
            AppsCommonLogger.Debug("PinPopupCallback");
            if (instanceID == "SETTING-0-0")
            {
                DeeplinkAppsSettingPage();
            }
            if (instanceID == "SETTING-0-1")
            {
                BrazilLockManager.Instance.PinAccepted = true;
                Singleton<AppsTabDataManager>.GetInstance().DisplayFullList();
            }
        }

        /// <summary>
        /// Requests a yellow yes/no message box through the same service manager. The answer is
        /// handled by UpdatePopupCallback.
        /// </summary>
        private void ShowAppsTabNeedUpdatePopup()
        {
            AppsCommonLogger.Debug();

            string sName = "AppsTabMessageBoxPopupInfo";
            var dict = new Dictionary<string, string>
            {
                { "type", ((int)MessageBoxDefine.MessageBoxPopupType.YELLOW_TYPE_YES_NO).ToString() },
                { "command", "AppsTabMessageBoxPopupInfo" }
            };
            Singleton<AppsServiceManager>.GetInstance().InvokeService(sName, dict, UpdatePopupCallback);
        }

        /// <summary>
        /// Reads button_clicked from a string dictionary. "0" installs the app using the title and
        /// icon from WasWrapper.GetAppInfo, and "1" launches the current version. Any other value,
        /// or a result that is not a dictionary, does nothing. The app id comes from the element
        /// field built in Run, not from the element passed to OnSelected.
        /// </summary>
        private void UpdatePopupCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Debug("UpdatePopupCallback");
                var result = obj as Dictionary<string, string>;
                if (result != null && result.TryGetValue("button_clicked", out var strValue)
                    && !string.IsNullOrEmpty(strValue))
                {
                    if (strValue == "0")
                    {
                        AppsCommonLogger.Debug("Update now");
                        AppsTabKPILogger.AddEventLog("UPDATE", null);

                        var appid = JObject.Parse(element.UIJson)["extra_app_id"]?.ToString();
                        var installNeedData = WasWrapper.GetAppInfo(appid);
                        // When GetAppInfo returns null, no install starts, although the UPDATE
                        // event has already been logged.
                        if (installNeedData != null)
                        {
                            InstallManager.Instance.InstallApp(appid, "", false, false, installNeedData["app_title"]?.ToString(), installNeedData["app_icon_path"]?.ToString());                         
                        }
                    }
                    else if (strValue == "1")
                    {
                        AppsCommonLogger.Debug("Update latter, just launch the app");
                        AppsTabKPILogger.AddEventLog("UPDATELATER", null);

                        LaunchWebApp(element);
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("UpdatePopupCallback: " + e.Message);            
            }
        }

        /// <summary>
        /// Looks up the installed app's info and does nothing when it is null. is_need_update is
        /// compared with the exact string "True". A JSON boolean true turns into "True" through
        /// ToString and shows the update popup. Any other value, including a missing one, launches
        /// the app directly.
        /// </summary>
        private void CheckNeedUpdate(Element SelectedElement)
        {
            AppsCommonLogger.Debug();
            var installedAppInfo = WasWrapper.GetAppInfo(JObject.Parse(SelectedElement.UIJson)["extra_app_id"]?.ToString());
            if (installedAppInfo != null)
            {
                var IsNeedUpdate = installedAppInfo["is_need_update"]?.ToString();
                AppsCommonLogger.Debug("IsNeedUpdate = " + IsNeedUpdate);
                if (IsNeedUpdate == "True")
                {
                    AppsCommonLogger.Debug("This app needs to be updated");
                    ShowAppsTabNeedUpdatePopup();
                }
                else
                {
                    AppsCommonLogger.Debug("It has updated to the latest version");
                    LaunchWebApp(SelectedElement);
                }
            }
        }

        /// <summary>
        /// Built-in apps, as reported by BetaTestDataManager, are sent through
        /// AppControl.SendLaunchRequest. Other apps go through DownloadableApplications.AppLaunch.
        /// In both paths, the CallerId extra is added only when ExtraData is non-null.
        /// </summary>
        private void LaunchWebApp(Element SelectedElement)
        {
            var appid = JObject.Parse(SelectedElement.UIJson)["extra_app_id"]?.ToString();
            AppsCommonLogger.Debug("LaunchWebApp appid = " + appid);
            Tizen.Applications.AppControl launchRequest = new Tizen.Applications.AppControl();
            launchRequest.ApplicationId = appid;
            if (BetaTestDataManager.Instance.IsBuiltInApp(appid))
            {
                AppsCommonLogger.Debug("launch built in app.");
                if (launchRequest.ExtraData != null)
                {
                    launchRequest.ExtraData.Add("CallerId", "com.quavilor.tv.store");
                }
                Tizen.Applications.AppControl.SendLaunchRequest(launchRequest);
            }
            else
            {
                AppsCommonLogger.Debug("launchRequest.ExtraData :" + launchRequest?.ExtraData);
                var launch = new Tizen.TV.DownloadableApplications.AppLaunch();
                if (launchRequest?.ExtraData != null)
                {
                    launchRequest?.ExtraData.Add("CallerId", "com.quavilor.tv.store");
                }
                launch.SendLaunchRequest(launchRequest);
            }
        }

        /// <summary>
        /// Opens the store app's detail page, with Sub_Menu set to "detail" and widget_id set to
        /// the tile's extra_app_id.
        /// </summary>
        private void DeeplinkAppsDetail(Element SelectedElement)
        {
            AppsCommonLogger.Debug("[Perf][Appstore Detail Entering] Start");
            var appid = JObject.Parse(SelectedElement.UIJson)["extra_app_id"]?.ToString();
            AppsCommonLogger.Debug("DeeplinkAppsDetail detail appid = " + appid);
            Tizen.Applications.AppControl launchRequest = new Tizen.Applications.AppControl();
            launchRequest.ApplicationId = "com.quavilor.tv.store";
            if (launchRequest.ExtraData != null)
            {
                launchRequest.ExtraData.Add("Sub_Menu", "detail");
                launchRequest.ExtraData.Add("widget_id", appid);
            }
            Tizen.Applications.AppControl.SendLaunchRequest(launchRequest);
        }

        /// <summary>
        /// Same launch pattern as the detail page, but with Sub_Menu set to "group" and the tile's
        /// extra_app_id sent as category_id.
        /// </summary>
        private void DeeplinkAppsGroupPage(Element SelectedElement)
        {
            var category_id = JObject.Parse(SelectedElement.UIJson)["extra_app_id"]?.ToString();
            AppsCommonLogger.Debug("DeeplinkAppsGroupPage category_id = " + category_id);
            Tizen.Applications.AppControl launchRequest = new Tizen.Applications.AppControl();
            launchRequest.ApplicationId = "com.quavilor.tv.store";
            if (launchRequest.ExtraData != null)
            {
                launchRequest.ExtraData.Add("Sub_Menu", "group");
                launchRequest.ExtraData.Add("category_id", category_id);
            }
            Tizen.Applications.AppControl.SendLaunchRequest(launchRequest);
        }

        /// <summary>
        /// Opens the store settings page. It is reached either from the settings tile directly or
        /// from PinPopupCallback.
        /// </summary>
        private void DeeplinkAppsSettingPage()
        {
            AppsCommonLogger.Debug("[Perf][Appstore Setting Entering] Start");
            AppsCommonLogger.Debug("DeeplinkAppsSettingPage");
            Tizen.Applications.AppControl launchRequest = new Tizen.Applications.AppControl();
            launchRequest.ApplicationId = "com.quavilor.tv.store";
            if (launchRequest.ExtraData != null)
            {
                launchRequest.ExtraData.Add("Sub_Menu", "setting");
            }
            Tizen.Applications.AppControl.SendLaunchRequest(launchRequest);
        }
    }
}
