/*
 * Static wrapper over one WAS AppDB and one AppManager, both held in static fields. GetAppInfo
 * copies an AppDB record into a LitJson object with app_* keys. App lists come from
 * AppDB.GetAppListJson, called by reflection. HandleAppListData normalises them and records
 * beta-test apps in BetaTestDataManager's dictionaries. IsInstalledApp and UninstallApp read those
 * dictionaries, so built-in apps are recognised only after GetPackageNameFromWas or
 * GetAppListWithBetaTestApp has run. Install, uninstall, monitor and lock calls forward to WAS and
 * only log exceptions, so callers learn of failures only through the handlers they pass.
 */
using System;
using System.Reflection;
using LitJson;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// The Apps tab's calls to WAS (installed web apps): app info and lists, install, uninstall, lock, install monitor.
    /// </summary>
    public class WasWrapper
    {
        private static AppDB wasAppDB = new AppDB();
        private static AppManager wasAppManager = new AppManager();

        /// <summary>
        /// Returns null when WAS has no app with this id or the lookup throws; IsInstalledApp reads
        /// null as not installed.
        /// </summary>
        public static JsonData GetAppInfo(string appID)
        {
            AppsCommonLogger.Debug("appID: " + appID);
            try
            {
                DownloadableApp info = wasAppDB.GetDownloadableApp(appID);
                if (info == null)
                {
                    return null;
                }
                JsonData ret = new JsonData();
                ret["app_id"] = info.StoreId;
                ret["app_title"] = info.Title;
                ret["app_installed_path"] = info.InstalledPath;
                ret["app_icon_path"] = info.IconPath;
                ret["app_panel_icon_path"] = info.AppsPanelIconPath;
                ret["app_version"] = info.Version;
                ret["install_date"] = info.InstallDate;
                ret["app_tizen_id"] = info.AppId;
                ret["app_package_name"] = info.PackageName;
                ret["app_category"] = info.WidgetCategory;
                ret["app_runtitle"] = info.Runtitle;
                ret["type"] = info.Type;
                // Size, use count and featured are cast to int before being stored in JsonData.
                ret["app_size"] = (int)info.Size;
                ret["use_count"] = (int)info.UseCount;
                ret["app_index"] = info.AppIndex;
                ret["app_featured"] = (int)info.Featured;
                ret["app_type"] = info.AppType.ToString();
                ret["installState"] = info.InstallState;
                ret["is_hidden"] = info.IsHidden;
                ret["is_removable"] = info.IsRemovable;
                ret["is_display"] = info.IsDisplay;
                ret["is_lock"] = info.IsLocked;
                ret["is_need_update"] = info.IsNeedUpdate;
                ret["installed_source_type"] = info.InstalledSourceType;
                ret["is_multi_screen2"] = info.IsMultiScreen2;
                ret["is_usb_app"] = info.IsUSBApp;
                return ret;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("GetAppInfo Exception: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// {"applist": [...]}: the installed apps, then the built-in beta test apps.
        /// </summary>
        public static JsonData GetAppListWithBetaTestApp()
        {
            // The array is created first, so the result always has an "applist" array, empty if
            // both fetches fail.
            JsonData finalAppList = new JsonData();
            finalAppList["applist"] = new JsonData();
            finalAppList["applist"].SetJsonType(JsonType.Array);
            try
            {
                // false fetches the regular installed apps, and HandleAppListData keeps every one
                // of them.
                JsonData tmpAppInfo = GetAppListJson(false);
                if (tmpAppInfo != null && tmpAppInfo["app_list"] != null)
                {
                    HandleAppListData(finalAppList, tmpAppInfo["app_list"], false);
                }
                // true fetches built-in test apps, and only the beta-test ones are added to the
                // list.
                JsonData tmpBuiltInAppInfo = GetAppListJson(true);
                if (tmpBuiltInAppInfo != null && tmpBuiltInAppInfo["app_list"] != null)
                {
                    HandleAppListData(finalAppList, tmpBuiltInAppInfo["app_list"], true);
                }
            }
            catch (Exception e)
            {
                // An exception in the second fetch keeps the apps already added by the first.
                AppsCommonLogger.Debug("GetAppListWithBetaTestApp exception : " + e.Message);
            }
            AppsCommonLogger.Debug("FinalAppList Count = " + finalAppList["applist"].Count);
            return finalAppList;
        }

        /// <summary>
        /// Fills the beta test and built-in app dictionaries from the built-in apps of WAS.
        /// </summary>
        public static void GetPackageNameFromWas()
        {
            try
            {
                // This list is discarded; the call matters only for what AddBetaTestAppInfo writes
                // to BetaTestDataManager's dictionaries.
                JsonData finalAppList = new JsonData();
                finalAppList["applist"] = new JsonData();
                finalAppList["applist"].SetJsonType(JsonType.Array);
                JsonData tmpBuiltInAppInfo = GetAppListJson(true);
                if (tmpBuiltInAppInfo != null && tmpBuiltInAppInfo["app_list"] != null)
                {
                    HandleAppListData(finalAppList, tmpBuiltInAppInfo["app_list"], true);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("GetPackageNameFromWas exception : " + e.Message);
            }
        }

        /// <summary>
        /// Renames WAS list keys to the keys GetAppInfo uses, such as title to app_title and size
        /// to app_size. Where a value is null, ?? substitutes is_removable 1, an empty installed
        /// path and 0 for the other flags.
        /// </summary>
        private static void HandleAppListData(JsonData finalAppList, JsonData tmpAppList, bool bBuildInAPP)
        {
            foreach (JsonData jsonAppData in tmpAppList)
            {
                JsonData appInfo = new JsonData();
                appInfo["app_id"] = jsonAppData["app_id"];
                appInfo["app_title"] = jsonAppData["title"];
                appInfo["app_version"] = jsonAppData["version"];
                appInfo["app_icon_path"] = jsonAppData["icon_path"];
                appInfo["app_category"] = jsonAppData["app_category"];
                appInfo["app_installed_path"] = jsonAppData["installed_path"] ?? "";
                appInfo["app_package_name"] = jsonAppData["package_name"];
                appInfo["app_size"] = jsonAppData["size"];
                appInfo["use_count"] = jsonAppData["use_count"];
                appInfo["app_featured"] = jsonAppData["featured"] ?? 0;
                appInfo["is_hidden"] = jsonAppData["is_hidden"] ?? 0;
                appInfo["is_removable"] = jsonAppData["is_removable"] ?? 1;
                appInfo["is_lock"] = jsonAppData["is_lock"] ?? 0;
                appInfo["is_need_update"] = jsonAppData["is_need_update"] ?? 0;
                appInfo["is_multi_screen2"] = jsonAppData["is_multi_screen2"] ?? 0;
                appInfo["is_usb_app"] = jsonAppData["is_usb_app"] ?? 0;

                string strbtg = jsonAppData["target_group_tag"]?.ToString();
                string strbtgType = jsonAppData["target_group_type"]?.ToString();
                // An app is beta test when target_group_tag is non-empty and target_group_type is
                // "CB" or "OB". Tag "g1" with type "OB" qualifies; a tag with type "XX" does not.
                bool isBetaTest = !string.IsNullOrEmpty(strbtg) && (strbtgType == "CB" || strbtgType == "OB");
                // Regular apps always go into the list; built-in apps go in only when they are
                // beta test.
                if (!bBuildInAPP || isBetaTest)
                {
                    finalAppList["applist"].Add(appInfo);
                }
                if (isBetaTest)
                {
                    // app_id must be present here, because ToString is called on it without a null
                    // check.
                    AddBetaTestAppInfo(jsonAppData["app_id"].ToString(), strbtg, bBuildInAPP,
                        jsonAppData["package_name"]?.ToString(), jsonAppData["version"]?.ToString());
                }
            }
        }

        /// <summary>
        /// An existing entry is updated only for a built-in app (package, builtinApp "Y", tag,
        /// installed), and its BetaAppVersion stays unchanged. A regular app already in the
        /// dictionary leaves the entry untouched. A new entry records every field, including the
        /// version.
        /// </summary>
        private static void AddBetaTestAppInfo(string appid, string btgid, bool bBuildInAPP, string packagename, string version)
        {
            AppsCommonLogger.Debug("AddBetaTestAppInfo appid = " + appid + ", btgid = " + btgid + ", bBuildInAPP = " + bBuildInAPP);
            if (BetaTestDataManager.Instance.betaAppDictionary.ContainsKey(appid))
            {
                if (bBuildInAPP)
                {
                    BetaTestAppInfo info = BetaTestDataManager.Instance.betaAppDictionary[appid];
                    info.packageName = packagename;
                    info.builtinApp = "Y";
                    info.betaTargetGroupTag = btgid;
                    info.IsBetaVersionInstalled = true;
                }
            }
            else
            {
                BetaTestAppInfo info = new BetaTestAppInfo();
                info.appid = appid;
                info.betaTargetGroupTag = btgid;
                info.builtinApp = bBuildInAPP ? "Y" : "N";
                info.packageName = packagename;
                info.IsBetaVersionInstalled = true;
                info.BetaAppVersion = version;
                BetaTestDataManager.Instance.betaAppDictionary.Add(appid, info);
            }
            // Each built-in beta app is added once to BuiltInAppDictionary, keyed and valued by
            // appid; UninstallApp reads this dictionary.
            if (bBuildInAPP && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appid))
            {
                BetaTestDataManager.Instance.BuiltInAppDictionary.Add(appid, appid);
            }
        }

        /// <summary>
        /// Returns null when AppDB has no matching method. Otherwise it calls AppDB.GetAppListJson
        /// by reflection with an AppControl whose extra data chooses the list.
        /// </summary>
        private static JsonData GetAppListJson(bool bBuildInAPP)
        {
            if (!IsWASMethodExist("GetAppListJson"))
            {
                AppsCommonLogger.Debug("GetAppListJson() function is not exist");
                return null;
            }
            AppControl request = new AppControl();
            if (bBuildInAPP)
            {
                // These extra-data pairs request the built-in test apps; the values in the else
                // branch are passed to WAS exactly as written.
                request.ExtraData.Add("built_in_app", "true");
                request.ExtraData.Add("test_app_only", "true");
            }
            else
            {
                request.ExtraData.Add("app_featured", "3");
                request.ExtraData.Add("view_mode", "2");
            }
            var method = typeof(AppDB).GetMethod("GetAppListJson");
            // The result is null when the method is not found or returns something that is not a
            // string.
            string ret = method?.Invoke(wasAppDB, new object[] { request }) as string;
            // An empty result or the literal "null" gives null. Any other text is parsed, and
            // malformed text throws into the caller's catch.
            return string.IsNullOrEmpty(ret) || ret == "null" ? null : JsonMapper.ToObject(ret);
        }

        public static bool IsInstalledApp(string appID)
        {
            // Built-in apps recorded by AddBetaTestAppInfo count as installed without asking WAS.
            if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
            {
                return true;
            }
            return GetAppInfo(appID) != null;
        }

        public static bool IsInstallingApp(string appID)
        {
            if (appID == null)
            {
                return false;
            }
            // Matches on app.Id among the apps WAS reports as installing; a null id returns false
            // before that query.
            return wasAppManager.GetInstallingApps().Exists(app => app.Id == appID);
        }

        public static void InstallApp(AppControl installRequest)
        {
            InstallApp(installRequest, null);
        }

        public static void InstallApp(AppControl installRequest, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                // IntPtr.Zero is passed as the third argument; a null handler is passed as given.
                wasAppManager.InstallApp(installRequest, InstallEventNotify, IntPtr.Zero);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
            }
        }

        public static void InstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsCommonLogger.Debug("InstallApp id = " + installControl.Id);
                wasAppManager.Install(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
            }
        }

        public static void UninstallApp(string appId, bool bForceUninstall, AppManager.InstallEventHandler UnInstallEventNotify)
        {
            try
            {
                AppControl request = new AppControl();
                request.ExtraData.Add("id", appId);
                // Built-in apps take priority: they get built_in_app and never force_uninstall,
                // even when bForceUninstall is true.
                if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                {
                    request.ExtraData.Add("built_in_app", "true");
                }
                else if (bForceUninstall)
                {
                    request.ExtraData.Add("force_uninstall", "true");
                }
                wasAppManager.UninstallApp(request, UnInstallEventNotify, IntPtr.Zero);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.Message);
            }
        }

        public static void UninstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsCommonLogger.Debug("UninstallApp id = " + installControl.Id);
                wasAppManager.Uninstall(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
            }
        }

        public static void MonitorWebAppInstallStatus(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                wasAppManager.MonitorInstall(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("ex:" + e.Message);
            }
        }

        public static void SetAppLock(string appID, int flag)
        {
            try
            {
                AppsCommonLogger.Debug("appID:" + appID + ", flag: " + flag);
                // The int is cast to AppLock without a range check.
                wasAppDB.SetAppLock(appID, (AppLock)flag);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        public static string GetInfolinkVer()
        {
            return VconfWrapper.GetString("db/comss/infolinkversion");
        }

        public static bool IsWASMethodExist(string methodName)
        {
            // Only "GetAppListJson" (AppDB) and "UninstallApp" (AppManager) are recognised; any
            // other name returns false.
            Type type = methodName == "GetAppListJson" ? typeof(AppDB) : methodName == "UninstallApp" ? typeof(AppManager) : null;
            if (type == null)
            {
                return false;
            }
            foreach (MethodInfo method in type.GetMethods())
            {
                // Substring match: any public method whose name contains methodName counts, so an
                // overload or a longer name also matches.
                if (method.Name.IndexOf(methodName) != -1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
