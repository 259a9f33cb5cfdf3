/*
 * Wraps the TV's downloadable-application service behind static methods that return LitJson
 * objects or plain values to the store UI. Query methods read records from one shared AppDB
 * instance and copy each field into JSON under fixed keys. The install, update, uninstall and
 * monitor methods forward to one shared AppManager and report outcomes through the handler the
 * caller passes in. Beta-test and built-in apps come from a reflection-invoked GetAppListJson
 * call, and each matching entry is recorded in BetaTestDataManager; UninstallApp later reads
 * BuiltInAppDictionary, so those lists must be loaded before such an uninstall. Most methods catch
 * exceptions, log them and return null, zero, an empty value or nothing instead of rethrowing.
 */
using Tizen.Applications;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using Tizen.NUI;
using Tizen.TV.DownloadableApplications;
using static Tizen.TV.DownloadableApplications.AppManager;
using static Tizen.TV.Service.CommonStore.BetaTestJsonStructure;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds only static members, so every caller shares the same service handles and flags; there
    /// is no per-instance state.
    /// </summary>
    public class WasWrapper
    {
        private static Timer blockTimer = null;
        /// <summary>
        /// Set to true by GetTVSyncState once the service reports a finished database sync; nothing
        /// in this class sets it back to false.
        /// </summary>
        public static bool IsSkipTVSyncCheck = false;
        /// <summary>
        /// Shared handles used by the direct calls below; the reflection paths in GetAppListJson
        /// and UninstallApp create their own fresh AppDB and AppManager instead of using these.
        /// </summary>
        private static AppDB wasAppDB = new AppDB();
        private static AppLaunch wasAppLaunch = new AppLaunch();
        private static AppManager wasAppManager = new AppManager();
        private static Action<string> WasAppUpdateCallBack = null;
        /// <summary>
        /// Space held back from the free-space figure in GetUsedMemoryByte, equal to 70 × 1024 ×
        /// 1024 bytes, so the reported used space grows by this amount.
        /// </summary>
        private static long PRESERVED_SIZE = 73400320;   //70MB

        /// <summary>
        /// Starts the helper wrappers first and queries the sync state last, so IsSkipTVSyncCheck
        /// is already correct once Init returns.
        /// </summary>
        public static void Init()
        {
            AppsLogger.Log("");
            InstallWrapper.Init();
            UninstallWrapper.Init();
            AutoUpdateWrapper.Init();
            SyncWrapper.Init();
            StorageWrapper.Init();
            NetWorkWrapper.Init();
            LaunchWrapper.Init();
            GetTVSyncState();
        }

        /// <summary>
        /// Counts apps matching the feature and view-mode filter, defaulting to all apps in user
        /// mode. A null list and an exception both give 0, so a caller cannot tell an empty
        /// database from a failed query.
        /// </summary>
        public static int GetAppCount(
            APPFeature feature = APPFeature.All,
            APPViewMode viewMode = APPViewMode.MODE_USER)
        {
            AppsLogger.Log("");
            int count = 0;
            try
            {
                List<DownloadableApp> infoList = wasAppDB.GetAppList(feature, viewMode);
                if (infoList != null)
                {
                    count = infoList.Count;
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message);
            }

            AppsLogger.Log("GetAppCount count = " + count.ToString());

            return count;
        }

        /// <summary>
        /// Looks up one app by store id and flattens its record into JSON. Returns null both when
        /// the id is unknown and when the lookup throws. GetAppList and GetRecentlyUsedAppList
        /// build the same key set, so a key added or renamed here must be changed in all three for
        /// the shapes to stay the same.
        /// </summary>
        public static JsonData GetAppInfo(string appID)
        {
            AppsLogger.Log("appID: " + appID);

            try
            {
                JsonData ret = new JsonData();
                DownloadableApp info = wasAppDB.GetDownloadableApp(appID);
                if (info != null)
                {
                    // app_id carries the store id, while app_tizen_id further down carries the
                    // platform app id; the two ids differ and both are exposed.
                    ret["app_id"] = info.StoreId;
                    ret["app_title"] = info.Title;
                    ret["app_installed_path"] = info.InstalledPath;
                    ret["app_icon_path"] = info.IconPath;
                    ret["app_panel_icon_path"] = info.AppsPanelIconPath;
                    ret["app_version"] = info.Version;
                    ret["install_date"] = info.InstallDate;
                    ret["app_tizen_id"] = info.AppId;
                    ret["app_package_name"] = info.PackageName;
                    ret["app_widget_category"] = info.WidgetCategory;
                    ret["app_runtitle"] = info.Runtitle;
                    ret["type"] = info.Type;
                    ret["app_firstscreen_icon_path"] = info.FirstscreenIconPath;
                    // Size and use count are cast to int before storing; the enum fields below are
                    // written either as their numeric value (app_featured) or as their name string
                    // (app_type, is_premium_game), so consumers must read each in that form.
                    ret["app_size"] = (int)info.Size;
                    ret["use_count"] = (int)info.UseCount;
                    ret["app_index"] = info.AppIndex;
                    DownloadableApp.AppsFeature appFeatured = info.Featured;
                    ret["app_featured"] = (int)appFeatured;
                    DownloadableApp.AppsType appType = info.AppType;
                    ret["app_type"] = appType.ToString();
                    ret["installState"] = info.InstallState;
                    ret["is_hidden"] = info.IsHidden;
                    ret["is_support_voice"] = info.IsSupportVoice;
                    ret["is_support_gesture"] = info.IsSupportGesture;
                    ret["is_network"] = info.IsNetwork;
                    ret["is_removable"] = info.IsRemovable;
                    ret["is_display"] = info.IsDisplay;
                    ret["is_lock"] = info.IsLocked;
                    DownloadableApp.AppsPremiumGame premiumGame = info.IsPremiumGame;
                    ret["is_premium_game"] = premiumGame.ToString();
                    ret["is_need_login"] = info.IsNeedLogin;
                    ret["is_need_update"] = info.IsNeedUpdate;
                    ret["installed_source_type"] = info.InstalledSourceType;
                    ret["is_updated"] = info.IsUpdated;
                    ret["is_ticker"] = info.IsTicker;
                    ret["is_multi_screen2"] = info.IsMultiScreen2;
                    ret["is_multi_tasking"] = info.IsMultiTasking;
                    ret["is_usb_app"] = info.IsUSBApp;
                    ret["is_age_auth"] = info.IsAgeAuth;
                    ret["app_age_limit"] = info.AgeLimit;
                    ret["gamepad"] = info.Gamepad;
                    ret["is_need_uninstall"] = info.IsNeedUninstall;
                    AppsLogger.Log("ret: " + info.ToString());
                }
                // ret is filled only inside the null check, so the ternary turns an unknown id
                // into null rather than an empty object.
                return info != null ? ret : null;
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppInfo Exception: " + e?.ToString());
                return null;
            }
        }

        /// <summary>
        /// appFeatured or viewMode
        /// </summary>
        public static JsonData GetAppList(
            APPFeature feature = APPFeature.All,
            APPViewMode viewMode = APPViewMode.MODE_USER)
        {
            // Builds {applist:[...]} with one object per app matching the filter, using the same
            // keys as GetAppInfo. The array is typed before the loop so a null or empty result
            // still serializes as an empty array; an exception anywhere, even after some apps were
            // added, returns null instead of the partial list.
            JsonData res = new JsonData();
            res["applist"] = new JsonData();
            res["applist"].SetJsonType(JsonType.Array);

            try
            {
                List<DownloadableApp> infoList = wasAppDB.GetAppList(feature, viewMode);
                if (infoList != null)
                {
                    foreach (DownloadableApp info in infoList)
                    {
                        JsonData obj = new JsonData();
                        obj["app_id"] = info.StoreId;
                        obj["app_title"] = info.Title;
                        obj["app_installed_path"] = info.InstalledPath;
                        obj["app_icon_path"] = info.IconPath;
                        obj["app_panel_icon_path"] = info.AppsPanelIconPath;
                        obj["app_version"] = info.Version;
                        obj["install_date"] = info.InstallDate;
                        obj["app_tizen_id"] = info.AppId;
                        obj["app_package_name"] = info.PackageName;
                        obj["app_widget_category"] = info.WidgetCategory;
                        obj["app_runtitle"] = info.Runtitle;
                        obj["type"] = info.Type;
                        obj["app_firstscreen_icon_path"] = info.FirstscreenIconPath;
                        obj["app_size"] = (int)info.Size;
                        obj["use_count"] = (int)info.UseCount;
                        obj["app_index"] = info.AppIndex;
                        DownloadableApp.AppsFeature appFeatured = info.Featured;
                        obj["app_featured"] = (int)appFeatured;
                        DownloadableApp.AppsType appType = info.AppType;
                        obj["app_type"] = appType.ToString();
                        obj["installState"] = info.InstallState;
                        obj["is_hidden"] = info.IsHidden;
                        obj["is_support_voice"] = info.IsSupportVoice;
                        obj["is_support_gesture"] = info.IsSupportGesture;
                        obj["is_network"] = info.IsNetwork;
                        obj["is_removable"] = info.IsRemovable;
                        obj["is_display"] = info.IsDisplay;
                        obj["is_lock"] = info.IsLocked;
                        DownloadableApp.AppsPremiumGame premiumGame = info.IsPremiumGame;
                        obj["is_premium_game"] = premiumGame.ToString();
                        obj["is_need_login"] = info.IsNeedLogin;
                        obj["is_need_update"] = info.IsNeedUpdate;
                        obj["installed_source_type"] = info.InstalledSourceType;
                        obj["is_updated"] = info.IsUpdated;
                        obj["is_ticker"] = info.IsTicker;
                        obj["is_multi_screen2"] = info.IsMultiScreen2;
                        obj["is_multi_tasking"] = info.IsMultiTasking;
                        obj["is_usb_app"] = info.IsUSBApp;
                        obj["is_age_auth"] = info.IsAgeAuth;
                        obj["app_age_limit"] = info.AgeLimit;
                        obj["gamepad"] = info.Gamepad;
                        obj["is_need_uninstall"] = info.IsNeedUninstall;
                        res["applist"].Add(obj);
                    }
                }
                AppsLogger.Log("WasWrapper.GetAppList, data : " + res?.ToString());
                return res;
            } catch (Exception e)
            {
                AppsLogger.Log("GetAppList exception : " + e?.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds an app-style JSON record for a natively installed package; IsInstalledApp uses it
        /// for built-in apps. The same id is given to both the installed-application lookup and the
        /// package lookup. Returns null when the application is not installed, when the package
        /// lookup yields null, or on any exception.
        /// </summary>
        public static JsonData GetPackageInfo(string packageId)
        {
            AppsLogger.Log("packageId = " + packageId);
            try
            {
                ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(packageId);
                if (appInfo != null)
                {
                    Package appPkgInfo =  PackageManager.GetPackage(packageId);
                    AppsLogger.Log("appPkgInfo : " + appPkgInfo?.ToString());
                    JsonData pkgInfo = new JsonData();
                    if (appPkgInfo != null)
                    {
                        // Only id, icon, install time, preload and removable flags, version and
                        // root path come from the package; app_title repeats the id and the
                        // remaining keys are fixed values, so app_size is the string "1" here
                        // while GetAppInfo stores an int.
                        pkgInfo["app_id"] = appPkgInfo.Id;
                        pkgInfo["iconPath"] = appPkgInfo.IconPath;
                        pkgInfo["InstalledTime"] = appPkgInfo.InstalledTime;
                        pkgInfo["IsPreloaded"] = appPkgInfo.IsPreloaded;
                        pkgInfo["IsRemovable"] = appPkgInfo.IsRemovable;
                        pkgInfo["Version"] = appPkgInfo.Version;
                        pkgInfo["app_title"] = appPkgInfo.Id;
                        pkgInfo["app_featured"] = 1;
                        pkgInfo["app_installed_path"] = appPkgInfo.RootPath;
                        pkgInfo["app_size"] = "1";
                        pkgInfo["app_tizen_id"] = appPkgInfo.Id;
                        pkgInfo["is_lock"] = false;
                        pkgInfo["is_multi_screen2"] = false;
                        pkgInfo["is_need_update"] = false;
                        pkgInfo["is_removable"] = true;
                        pkgInfo["is_hidden"] = false;
                        pkgInfo["installed_source_type"] = 0;

                        AppsLogger.Log("pkgInfo : " + pkgInfo?.ToString());
                        return pkgInfo;
                    }
                }
                else
                {
                    AppsLogger.Log(packageId + " is not installed");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppInfo Exception: " + e?.ToString());
            }

            return null;
        }

        /// <summary>
        /// Merges two lists into one applist array: first every app from the normal WAS query, then
        /// only built-in entries whose target group type is CB or OB. As a side effect each tagged
        /// entry is registered in BetaTestDataManager. The result object is created before the try,
        /// so this never returns null; if a query fails the array simply lacks those entries.
        /// </summary>
        public static JsonData GetAppListWithBetaTestApp()
        {
            JsonData finalAppList = new JsonData();
            finalAppList["applist"] = new JsonData();
            finalAppList["applist"].SetJsonType(JsonType.Array);

            try
            {
                AppsLogger.Log("Prepare WasAppList");
                // false selects the normal store list; the parsed object's app_list array is what
                // HandleAppListData copies.
                JsonData tmpAppInfo = GetAppListJson(false);
                if (tmpAppInfo != null && tmpAppInfo["app_list"] != null)
                {
                    // HandleAppListData returns the same object it was given, so the reassignment
                    // keeps one array accumulating both passes.
                    finalAppList = HandleAppListData(finalAppList, tmpAppInfo["app_list"], false);
                }

                AppsLogger.Log("Prepare BuiltInAppList");
                // Built-in entries are appended after the normal ones with no de-duplication, so
                // an id returned by both queries appears twice in the array.
                JsonData tmpBuiltInAppInfo = GetAppListJson(true);
                if (tmpBuiltInAppInfo != null && tmpBuiltInAppInfo["app_list"] != null)
                {
                    finalAppList = HandleAppListData(finalAppList, tmpBuiltInAppInfo["app_list"], true);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppListWithBetaTestApp exception : " + e.Message);
            }

            AppsLogger.Log("FinalAppList Count = " + finalAppList["applist"]?.Count.ToString());

            CommonFunctions.PrintfWholeStr("GetAppListWithBetaTestApp = ", finalAppList?.ToString());

            return finalAppList;
        }
   
        /// <summary>
        /// Runs only the built-in query for its side effect: HandleAppListData registers each
        /// tagged built-in app in BetaTestDataManager, including its package name and the
        /// BuiltInAppDictionary entry that UninstallApp checks. The assembled list is only logged
        /// and then dropped.
        /// </summary>
        public static void GetPackageNameFromWas()
        {
            try
            {
                JsonData finalAppList = new JsonData();
                finalAppList["applist"] = new JsonData();
                finalAppList["applist"].SetJsonType(JsonType.Array);

                AppsLogger.Log("Prepare BuiltInAppList");
                JsonData tmpBuiltInAppInfo = GetAppListJson(true);
                if (tmpBuiltInAppInfo != null && tmpBuiltInAppInfo["app_list"] != null)
                {
                    finalAppList = HandleAppListData(finalAppList, tmpBuiltInAppInfo["app_list"], true);
                }

                AppsLogger.Log("FinalAppList Count = " + finalAppList["applist"]?.Count.ToString());

                CommonFunctions.PrintfWholeStr("GetAppListWithBetaTestApp = ", finalAppList?.ToString());
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetAppListWithBetaTestApp exception : " + e.Message);
            }
        }

        /// <summary>
        /// Copies each raw entry into the store's key names (title becomes app_title, tizen_id
        /// becomes app_tizen_id, index becomes app_index and so on) and appends it to finalAppList,
        /// which is changed in place and also returned. For the normal list every entry is kept;
        /// for the built-in list an entry is kept only when target_group_tag is non-empty and
        /// target_group_type is exactly CB or OB. A thrown exception stops the loop, but entries
        /// already appended stay in the returned list.
        /// </summary>
        private static JsonData HandleAppListData(JsonData finalAppList, JsonData tmpAppList, bool bBuildInAPP)
        {
            try
            {
                AppsLogger.Log("bBuildInAPP = " + bBuildInAPP.ToString());
                if (tmpAppList == null)
                {
                    AppsLogger.Log("tmpAppList is null");
                }

                // These two checks only log; a null list skips the loop and finalAppList comes
                // back unchanged.
                if (tmpAppList?.Count==0)
                {
                    AppsLogger.Log("app_list is 0");
                }

                if (tmpAppList != null)
                {
                    foreach (JsonData jsonAppData in tmpAppList)
                    {
                        JsonData appInfo = new JsonData();
                        appInfo["app_id"] = jsonAppData["app_id"];
                        appInfo["app_title"] = jsonAppData["title"];
                        appInfo["app_version"] = jsonAppData["version"];
                        appInfo["app_icon_path"] = jsonAppData["icon_path"];
                        appInfo["app_category"] = jsonAppData["app_category"];
                        appInfo["app_installed_path"] = jsonAppData["installed_path"];
                        appInfo["installState"] = jsonAppData["installState"];
                        appInfo["install_date"] = jsonAppData["install_date"];
                        appInfo["app_tizen_id"] = jsonAppData["tizen_id"];
                        appInfo["app_package_name"] = jsonAppData["package_name"];
                        appInfo["app_runtitle"] = jsonAppData["runtitle"];
                        appInfo["type"] = jsonAppData["type"];
                        appInfo["app_type"] = jsonAppData["app_type"];
                        appInfo["launch_type"] = jsonAppData["launch_type"];
                        appInfo["launch_user_data"] = jsonAppData["launch_user_data"];
                        appInfo["app_size"] = jsonAppData["size"];
                        appInfo["use_count"] = jsonAppData["use_count"];
                        appInfo["app_index"] = jsonAppData["index"];
                        appInfo["app_featured"] = jsonAppData["featured"];
                        appInfo["gamepad"] = jsonAppData["gamepad"];
                        appInfo["is_hidden"] = jsonAppData["is_hidden"];
                        appInfo["is_support_voice"] = jsonAppData["is_support_voice"];
                        appInfo["is_support_gesture"] = jsonAppData["is_support_gesture"];
                        appInfo["is_network"] = jsonAppData["is_network"];
                        appInfo["is_removable"] = jsonAppData["is_removable"];
                        appInfo["is_display"] = jsonAppData["is_display"];
                        appInfo["is_lock"] = jsonAppData["is_lock"];
                        appInfo["is_need_login"] = jsonAppData["is_need_login"];
                        appInfo["is_need_update"] = jsonAppData["is_need_update"];
                        appInfo["is_updated"] = jsonAppData["is_updated"];
                        appInfo["is_ticker"] = jsonAppData["is_ticker"];
                        appInfo["is_multi_screen2"] = jsonAppData["is_multi_screen2"];
                        appInfo["is_multi_tasking"] = jsonAppData["is_multi_tasking"];
                        appInfo["is_usb_app"] = jsonAppData["is_usb_app"];
                        appInfo["is_age_auth"] = jsonAppData["is_age_auth"];
                        appInfo["app_age_limit"] = jsonAppData["app_age_limit"];
                        appInfo["is_need_uninstall"] = jsonAppData["is_need_uninstall"];
                        appInfo["is_force_launch_support"] = jsonAppData["is_force_launch_support"];
                        appInfo["is_websdi_support"] = jsonAppData["is_websdi_support"];
                        appInfo["content_id"] = jsonAppData["content_id"];

                        appInfo["target_group_tag"] = jsonAppData["target_group_tag"];
                        appInfo["target_group_type"] = jsonAppData["target_group_type"];

                        // Read as strings for the filter below; when the entry yields no value, ?.
                        // gives null, which IsNullOrEmpty treats as having no tag.
                        string strbtg = jsonAppData["target_group_tag"]?.ToString();
                        string strbtgType = jsonAppData["target_group_type"]?.ToString();

                        // Example: a normal entry with no tag is appended but not registered; a
                        // built-in entry with a tag and type CB is appended and registered; a
                        // built-in entry whose type is neither CB nor OB is skipped entirely.
                        if (!bBuildInAPP)
                        {
                            finalAppList["applist"].Add(appInfo);
                        }
                        else if (bBuildInAPP && !string.IsNullOrEmpty(strbtg))
                        {
                            if (strbtgType == "CB" || strbtgType == "OB")
                            {
                                AppsLogger.Log("add app " + jsonAppData["app_id"].ToString());
                                finalAppList["applist"].Add(appInfo);
                            }
                        }

                        // Registration runs for both lists, whether or not the entry was appended.
                        // app_id, package_name and version are read with ToString, so a tagged
                        // entry that gives no value for one of them throws and the catch below
                        // ends the loop.
                        if (!string.IsNullOrEmpty(strbtg))
                        {
                            if (strbtgType == "CB" || strbtgType == "OB")
                            {
                                AppsLogger.Log("target_group_type = " + strbtgType);
                                AppsLogger.Log("target_group_tag = " + strbtg);
                                AddBetaTestAppInfo(jsonAppData["app_id"].ToString(), strbtg, bBuildInAPP,
                                    jsonAppData["package_name"].ToString(), jsonAppData["version"].ToString());
                            }
                        }
                    }
                }

                AppsLogger.Log("finalAppList Count = " + finalAppList["applist"].Count.ToString());
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }

            return finalAppList;

        }

        /// <summary>
        /// Records one beta app in betaAppDictionary keyed by store id. A new id gets a full
        /// record, with builtinApp "Y" or "N" from the flag and IsBetaVersionInstalled set. An
        /// existing id is changed only when the call comes from the built-in list with a tag: its
        /// package name, tag and installed flag are overwritten and builtinApp is forced to "Y",
        /// while its stored BetaAppVersion stays as it was.
        /// </summary>
        private static void AddBetaTestAppInfo(string appid, string btgid,bool bBuildInAPP, string packagename, string version)
        {
            AppsLogger.Log("AddBetaTestAppInfo appid = " + appid + ", btgid = "
                + btgid + ", bBuildInAPP = " + bBuildInAPP.ToString() + ", packagename = " + packagename);

            if (BetaTestDataManager.Instance.betaAppDictionary.ContainsKey(appid))
            {
                AppsLogger.Log("Already contain betaApp information.");
                // A normal-list call for an id already present changes nothing, while the built-in
                // list, processed second by GetAppListWithBetaTestApp, can turn a normal entry
                // into a built-in one.
                if (bBuildInAPP && !string.IsNullOrEmpty(btgid))
                {
                    AppsLogger.Log("Update packagename for Built-in app");
                    AppsLogger.Log("builtinApp = " + BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp);
                    AppsLogger.Log("NormalAppSupported = " + BetaTestDataManager.Instance.betaAppDictionary[appid].NormalAppSupported.ToString());
                    BetaTestDataManager.Instance.betaAppDictionary[appid].packageName = packagename;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp = "Y";
                    BetaTestDataManager.Instance.betaAppDictionary[appid].betaTargetGroupTag = btgid;
                    BetaTestDataManager.Instance.betaAppDictionary[appid].IsBetaVersionInstalled = true;
                }
            }
            else
            {
                // The version recorded here is the only place this class sets BetaAppVersion.
                BetaTestAppInfo info = new BetaTestAppInfo();
                info.appid = appid;
                info.betaTargetGroupTag = btgid;
                info.builtinApp = bBuildInAPP? "Y" : "N";
                info.packageName = packagename;
                info.IsBetaVersionInstalled = true;
                info.BetaAppVersion = version;
                AppsLogger.Log("Add app information to the Dictionary.");
                BetaTestDataManager.Instance.betaAppDictionary.Add(appid, info);
            }

            // BuiltInAppDictionary maps each id to itself and works as a set; the ContainsKey
            // guard keeps Dictionary.Add from throwing on a repeated id when the lists are loaded
            // again.
            if (bBuildInAPP && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appid))
            {
                AppsLogger.Log("Add built in app.");
                BetaTestDataManager.Instance.BuiltInAppDictionary.Add(appid, appid);
            }
        }

        /// <summary>
        /// Calls AppDB.GetAppListJson through reflection, passing an AppControl whose extra data
        /// selects either the built-in test apps or the normal list, and parses the returned string
        /// with JsonMapper. Returns null when the method is absent, when the result is null, empty
        /// or the literal text "null", or when the call or the parse throws.
        /// </summary>
        public static JsonData GetAppListJson(bool bBuildInAPP)
        {
            AppsLogger.Log("");
            try
            {
                if (IsWASMethodExist("GetAppListJson"))
                {
                    AppDB appDB = new AppDB();
                    // IsWASMethodExist accepts any public method whose name contains the string,
                    // so this exact-name lookup and its null check decide whether a callable
                    // method is actually found.
                    var method = appDB.GetType().GetMethod("GetAppListJson");
                    if (null != method)
                    {
                        AppControl request = new AppControl();
                        if (bBuildInAPP)
                        {
                            // All values are sent as strings; the built-in branch asks for test
                            // apps only, the other branch sends a featured filter and a view mode.
                            request.ExtraData?.Add("built_in_app", "true");
                            request.ExtraData?.Add("test_app_only", "true");
                        }
                        else
                        {
                            request.ExtraData?.Add("app_featured", "3");
                            request.ExtraData?.Add("view_mode", "2");
                        }

                        var param = new object[] { request };
                        var ret = method.Invoke(appDB, param);
                        // ret as string is null for a non-string result, so both text checks pass
                        // and that result's ToString() is parsed instead.
                        if (ret != null && (ret as string) != "null" && (ret as string) != "")
                        {
                            return JsonMapper.ToObject(ret.ToString());
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("GetAppListJson() function is not exit, need use old API");
                }
            } catch(Exception e)
            {
                AppsLogger.Log("exception: " + e?.ToString());
            }

            return null;
        }

        /// <summary>
        /// Uninstalls through AppManager.UninstallApp found by reflection, with the app id in the
        /// request's extra data. An id found in BuiltInAppDictionary is sent with built_in_app and
        /// never with force_uninstall, even when bForceUninstall is true. In this class that
        /// dictionary is filled by AddBetaTestAppInfo, so the built-in list must have been loaded
        /// first or a built-in app goes out as a normal one.
        /// </summary>
        public static void UninstallApp(string appId, bool bForceUninstall, AppManager.InstallEventHandler UnInstallEventNotify)
        {
            try
            {
                if (IsWASMethodExist("UninstallApp"))
                {
                    AppManager tmpAppManager = new AppManager();
                    var method = tmpAppManager.GetType().GetMethod("UninstallApp");
                    if (null != method)
                    {
                        AppControl request = new AppControl();
                        request.ExtraData?.Add("id", appId);

                        if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                        {
                            request.ExtraData?.Add("built_in_app", "true");
                        }
                        else if (bForceUninstall)
                        {
                            request.ExtraData?.Add("force_uninstall", "true");
                        }

                        // The array order must match the method's parameters: request, completion
                        // handler, then IntPtr.Zero as user data; a mismatch makes Invoke throw,
                        // which the catch below logs.
                        var param = new object[] { request, UnInstallEventNotify, IntPtr.Zero };
                        method.Invoke(tmpAppManager, param);
                        AppsLogger.Log("ret result = " + Convert.ToString(param[0]));
                    }
                }
                else
                {
                    AppsLogger.Log("GetAppListJson() function is not exit, need use old API");
                }
            } catch (Exception e)
            {
                AppsLogger.Log("exception: " + e?.ToString());
            }
        }
  

        /// <summary>
        /// Same JSON shape and key set as GetAppList, asking the service for appCount recent apps
        /// (30 by default); a null list gives an empty applist and an exception gives null.
        /// </summary>
        public static JsonData GetRecentlyUsedAppList(int appCount = 30)
        {
            AppsLogger.Log("");
            JsonData res = new JsonData();
            res["applist"] = new JsonData();
            res["applist"].SetJsonType(JsonType.Array);

            try
            {
                List<DownloadableApp> infoList = wasAppDB.GetRecentlyUsedAppList(appCount);
                if (infoList != null)
                {
                    foreach (DownloadableApp info in infoList)
                    {
                        JsonData obj = new JsonData();
                        obj["app_id"] = info.StoreId;
                        obj["app_title"] = info.Title;
                        obj["app_installed_path"] = info.InstalledPath;
                        obj["app_icon_path"] = info.IconPath;
                        obj["app_panel_icon_path"] = info.AppsPanelIconPath;
                        obj["app_version"] = info.Version;
                        obj["install_date"] = info.InstallDate;
                        obj["app_tizen_id"] = info.AppId;
                        obj["app_package_name"] = info.PackageName;
                        obj["app_widget_category"] = info.WidgetCategory;
                        obj["app_runtitle"] = info.Runtitle;
                        obj["type"] = info.Type;
                        obj["app_firstscreen_icon_path"] = info.FirstscreenIconPath;
                        obj["app_size"] = (int)info.Size;
                        obj["use_count"] = (int)info.UseCount;
                        obj["app_index"] = info.AppIndex;
                        DownloadableApp.AppsFeature appFeatured = info.Featured;
                        obj["app_featured"] = (int)appFeatured;
                        DownloadableApp.AppsType appType = info.AppType;
                        obj["app_type"] = appType.ToString();
                        obj["installState"] = info.InstallState;
                        obj["is_hidden"] = info.IsHidden;
                        obj["is_support_voice"] = info.IsSupportVoice;
                        obj["is_support_gesture"] = info.IsSupportGesture;
                        obj["is_network"] = info.IsNetwork;
                        obj["is_removable"] = info.IsRemovable;
                        obj["is_display"] = info.IsDisplay;
                        obj["is_lock"] = info.IsLocked;
                        DownloadableApp.AppsPremiumGame premiumGame = info.IsPremiumGame;
                        obj["is_premium_game"] = premiumGame.ToString();
                        obj["is_need_login"] = info.IsNeedLogin;
                        obj["is_need_update"] = info.IsNeedUpdate;
                        obj["installed_source_type"] = info.InstalledSourceType;
                        obj["is_updated"] = info.IsUpdated;
                        obj["is_ticker"] = info.IsTicker;
                        obj["is_multi_screen2"] = info.IsMultiScreen2;
                        obj["is_multi_tasking"] = info.IsMultiTasking;
                        obj["is_usb_app"] = info.IsUSBApp;
                        obj["is_age_auth"] = info.IsAgeAuth;
                        obj["app_age_limit"] = info.AgeLimit;
                        obj["gamepad"] = info.Gamepad;
                        obj["is_need_uninstall"] = info.IsNeedUninstall;
                        res["applist"].Add(obj);
                    }
                }
                return res;
            } 
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Copies the service's diagnostic fields into JSON. A null DebugInfo still returns a new
        /// empty JsonData rather than null; only an exception gives null.
        /// </summary>
        public static JsonData GetDebugInfo()
        {
            AppsLogger.Log("");

            try
            {
                JsonData ret = new JsonData();
                AppManager.DebugInfo info = wasAppManager.GetDebugInfo();
                if (info != null)
                {
                    ret["apps_db_status"] = info.AppsDBStatus;
                    ret["networks_status"] = info.NetworkStatus;
                    ret["hubsite_status"] = info.HubsiteStatus;
                    ret["sync_status"] = info.SyncStatus;
                    ret["server_type"] = info.ServerType;
                    ret["duid"] = info.Duid;
                    ret["country"] =info.Country;
                    ret["model_id"] = info.ModelId;
                    ret["mac_addr"] = info.Mac;
                    ret["firmware_version"] = info.FirmwareVer;
                    ret["sef_version"] = info.SefVer;
                    ret["wp_baseline"] = info.WPBaseline;
                    ret["local_time"] = info.LocalTime;
                    ret["product_type"] = info.ProductType;
                    ret["category_type"] = info.CategoryType;
                    ret["chip_info"] = info.ChipInfo;
                    ret["lineup_model"] = info.Lineup;
                    ret["local_set"] = info.LocalSet;
                    ret["wrt_db"] = info.WebRunTimeDataBase;
                    ret["webapp_launchfail"] = info.WebAppLaunchFail;
                    AppsLogger.Log("ret = " + info.ToString());
                }
                return ret;
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetDebugInfo Exception: " + e?.ToString());
                return null;
            }
        }

        /// <summary>
        /// Wraps the out-parameter rating into {rating: n}; returns null only when the service call
        /// throws.
        /// </summary>
        public static JsonData GetAppRating(string appID)
        {
            AppsLogger.Log("");
            try
            {
                JsonData ret = new JsonData();
                int rateValue;
                wasAppDB.GetAppRating(appID, out rateValue);
                ret["rating"] = rateValue;
                AppsLogger.Log("ret = " + ret?.ToString());
                return ret;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Passes the rating through with no range check; failures are logged and not reported to
        /// the caller.
        /// </summary>
        public static void SetAppRating(string appID, int rate)
        {
            try
            {
                AppsLogger.Log("appID: " + appID);
                wasAppDB.SetAppRating(appID, rate);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Reports "used/total" in bytes for the apps drive, falling back to the root drive when
        /// the apps directory is absent. Used space is total minus (free minus the reserve), so the
        /// reserve counts as used. Example: total 8000000000 and free 1000000000 give free
        /// 926599680, used 7073400320 and "7073400320/8000000000". Any exception returns "0/0".
        /// </summary>
        public static string GetUsedMemoryByte()
        {
            try
            {
                DriveInfo drive = new DriveInfo(Directory.Exists("/opt/usr/apps/") ? "/opt/usr/apps/" : "/"); // the drive of the apps, or of this machine
                AppsLogger.Log("drive.TotalFreeSpace : " + drive.TotalFreeSpace);
                AppsLogger.Log("drive.TotalSize : " + drive.TotalSize);
                long free = drive.TotalFreeSpace;
                // Free space at or below the reserve clamps to 0 instead of going negative, so
                // used then equals TotalSize and never exceeds it.
                if (free > PRESERVED_SIZE)
                {
                    free -= PRESERVED_SIZE;
                }
                else
                {
                    free = 0;
                }
                long used = drive.TotalSize - free;
                string ret = used.ToString() + "/" + drive.TotalSize.ToString();
                AppsLogger.Log("drive result : " + ret);

                return ret;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception : " + e.Message);
                return "0/0";
            }
        }

        /// <summary>
        /// Reads the CobaId system setting as a string; the out argument replaces the initial empty
        /// value. There is no catch here, so an exception from the settings call reaches the
        /// caller.
        /// </summary>
        public static string GetInfolinkVer()
        {
            string infolinkVer = string.Empty;
            Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.CobaId, out infolinkVer);

            AppsLogger.Log("infolinkVer: " + infolinkVer);

            return infolinkVer;
        }

        /// <summary>
        /// Casts flag to AppLock without a range check; C# allows any int in that cast, so a value
        /// outside the enum reaches the service unchanged.
        /// </summary>
        public static void SetAppLock(string appID, int flag)
        {
            try
            {
                AppsLogger.Log("appID:" + appID + ", flag: " + flag.ToString());
                wasAppDB.SetAppLock(appID, (Tizen.TV.DownloadableApplications.AppLock)flag);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Maps a run title to its store id through the out parameter and returns whatever the
        /// service wrote; an exception returns the empty string.
        /// </summary>
        public static string GetAppIdByRuntitle(string runtitle)
        {
            try
            {
                AppsLogger.Log("runtitle = " + runtitle);
                string storeId;
                wasAppDB.GetStoreIdByRuntitle(runtitle, out storeId);
                AppsLogger.Log("storeid = " + storeId);
                return storeId;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Queries the database sync state and latches IsSkipTVSyncCheck to true on
        /// WAS_DB_SYNC_SUCCESS; any other state leaves the flag as it was. An exception returns
        /// unknown and also leaves the flag unchanged.
        /// </summary>
        public static Tizen.TV.DownloadableApplications.WASDBSyncState GetTVSyncState()
        {
            try
            {
                AppsLogger.Log("");

                Tizen.TV.DownloadableApplications.WASDBSyncState tvSyncStatus;
                wasAppDB.GetDBSyncStatus(out tvSyncStatus);
                AppsLogger.Log("ret: " + tvSyncStatus.ToString());

                if (tvSyncStatus == WASDBSyncState.WAS_DB_SYNC_SUCCESS)
                {
                    IsSkipTVSyncCheck = true;
                    AppsLogger.Log("TV Sync already complete !");
                }

                return tvSyncStatus;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return Tizen.TV.DownloadableApplications.WASDBSyncState.unknown;
            }
        }

        /// <summary>
        /// Asks the service how much memory each device needs for an operation type given as int,
        /// cast to NeedMemoryType without checks, and returns {devicelist:[{device_path,
        /// need_memory}]}. A null list gives null, and a count of 0 gives an empty devicelist.
        /// </summary>
        public static JsonData GetDeviceNeedMemory(int type)
        {
            AppsLogger.Log("");
            try
            {
                JsonData ret = null;
                int deviceCnt = 0;
                List<DeviceNeedMemory> retList = null;
                wasAppManager.GetDeviceNeedMemoryForOperation((NeedMemoryType)type, ref retList, ref deviceCnt);
                AppsLogger.Log("wasAppManager GetDeviceNeedMemoryForOperation = " + retList);
                if (retList == null)
                {
                    return null;
                }

                JsonData data = new JsonData();
                data["devicelist"] = new JsonData();
                data["devicelist"].SetJsonType(JsonType.Array);
                // The loop runs deviceCnt times rather than over retList.Count, so a count larger
                // than the list throws, which the catch turns into a null result; a null entry
                // gives null fields through ?..
                for (int i = 0; i < deviceCnt; i++)
                {
                    JsonData item = new JsonData();
                    item["device_path"] = retList[i]?.DevicePath;
                    item["need_memory"] = retList[i]?.NeedMemory;
                    data["devicelist"].Add(item);
                }

                ret = data;
                if (ret == null)
                {
                    AppsLogger.Log("get failed. ");
                }
                else
                {
                    AppsLogger.Log("ret: " + ret?.ToString());
                }
                return ret;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e);
            }

            return null;
        }

        /// <summary>
        /// Routes built-in apps to the native package check, using the package name kept by
        /// BetaTestDataManager, and all others to the WAS database. Both lookups return null on any
        /// failure, so an error reads as not installed.
        /// </summary>
        public static bool IsInstalledApp(string appID)
        {
            try
            {
                AppsLogger.Log("appID = " + appID);
                JsonData ret;

                if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
                {
                    ret = GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(appID));
                }
                else
                {
                    ret = GetAppInfo(appID);
                }

                AppsLogger.Log("ret = " + (ret != null));
                if (ret != null)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads the install status from the app model held by AppModelContainer rather than from
        /// the service; both the installing and re-installing states count. Only a null id is
        /// guarded, and there is no catch.
        /// </summary>
        public static bool IsInstallingApp(string appID)
        {
            AppsLogger.Log("appID = " + appID);
            
            if (appID == null) {
                AppsLogger.Log("appID is null, just return");
                return false;
			}

            AppModel.AppInstallStatus status = AppModelContainer.GetAppModel(appID).InstallStatus;
            AppsLogger.Log("InstallStatus = " + status.ToString());

            if (status == AppModel.AppInstallStatus.Status_Installing || status == AppModel.AppInstallStatus.Status_ReInstalling)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the list methods above, returns a bare JSON array with no applist wrapper,
        /// holding id, title and the hidden-install flag per app. A null service list gives an
        /// empty array; an exception gives null.
        /// </summary>
        public static JsonData GetInstallingApps()
        {
            try
            {
                AppsLogger.Log("");
                JsonData data = new JsonData();
                data.SetJsonType(JsonType.Array);

                List<InstallingApp> retList = wasAppManager.GetInstallingApps();
                if (retList != null)
                {
                    foreach (InstallingApp info in retList)
                    {
                        JsonData item = new JsonData();
                        item["app_id"] = info.Id;
                        item["app_title"] = info.Title;
                        item["is_hidden_install"] = info.IsHiddenInstall;
                        data.Add(item);
                    }
                }

                AppsLogger.Log("GetInstallingApps data :" + data?.ToString());

                return data;
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
            return null;
        }

        /// <summary>
        /// This and the install, update, uninstall, cancel and monitor wrappers below forward to
        /// the shared AppManager. An exception is logged and swallowed, so the return carries no
        /// result and the caller only hears back through the handler it passed.
        /// </summary>
        public static void InstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("InstallApp id = " + installControl.Id);
                wasAppManager.Install(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// AppControl overload: calls InstallApp with IntPtr.Zero as user data, where the
        /// InstallControl overload above calls Install.
        /// </summary>
        public static void InstallApp(AppControl installRequest, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.InstallApp(installRequest, InstallEventNotify, IntPtr.Zero);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void UninstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("UninstallApp id = " + installControl.Id);
                wasAppManager.Uninstall(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void CancelInstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("CancelInstallApp id = " + installControl.Id);
                wasAppManager.CancelDownload(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void UpdateApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("UpdateApp id = " + installControl.Id);
                wasAppManager.Update(installControl, InstallEventNotify);
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Attaches the handler to the install described by installControl;
        /// UnmonitorWebAppInstallStatus with the same control cancels that monitoring.
        /// </summary>
        public static void MonitorWebAppInstallStatus(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.MonitorInstall(installControl, InstallEventNotify);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        public static void UnmonitorWebAppInstallStatus(InstallControl installControl)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.CancelMonitorInstall(installControl);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// count is passed alongside storeIds without being checked against the array length, and
        /// UserData goes to the service as given.
        /// </summary>
        public static void MultiUninstallApps(string[] storeIds, int count, AppManager.InstallEventHandler InstallEventNotify, IntPtr UserData)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.MultiUninstall(storeIds, count, InstallEventNotify, UserData);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Cancels the batch uninstall, always passing IntPtr.Zero as user data whatever value was
        /// given to MultiUninstallApps.
        /// </summary>
        public static void CancelMultiUninstallApps(AppManager.InstallEventHandler InstallEventNotify)
        {
            try
            {
                AppsLogger.Log("");
                wasAppManager.CancelMultiUninstall(InstallEventNotify, IntPtr.Zero);
                AppsLogger.Log("");
            }
            catch (Exception e)
            {
                AppsLogger.Log("ex:" + e.Message);
            }
        }

        /// <summary>
        /// Handles an install-finished payload whose rsp.return holds the app id: the model's
        /// progress is reset to -1 and its status set to installed. Anything that is not JsonData,
        /// or has no rsp, is ignored; there is no catch, so a payload with rsp but no usable return
        /// throws to the caller.
        /// </summary>
        public static void OnAppInstall(object obj)
        {
            AppsLogger.Log("obj = " + obj?.ToString());
            JsonData data = obj as JsonData;
            if (data != null && data["rsp"] != null)
            {
                string appID = data["rsp"]["return"].ToString();
                AppsLogger.Log("appID = " + appID);
                AppModel model = AppModelContainer.GetAppModel(appID);

                model.InstallProgress = -1;
                model.InstallStatus = AppModel.AppInstallStatus.Status_Installed;
            }
        }

        /// <summary>
        /// Same payload handling as OnAppInstall, but the status goes back to none, which
        /// IsInstallingApp then reports as not installing.
        /// </summary>
        public static void OnAppUninstall(object obj)
        {
            AppsLogger.Log("obj = " + obj?.ToString());
            JsonData data = obj as JsonData;
            if (data != null && data["rsp"] != null)
            {
                string appID = data["rsp"]["return"].ToString();
                AppsLogger.Log("appID = " + appID);
                AppModel model = AppModelContainer.GetAppModel(appID);

                model.InstallProgress = -1;
                model.InstallStatus = AppModel.AppInstallStatus.Status_None;
            }
        }

        /// <summary>
        /// Checks only the WAS database through GetAppInfo, without the built-in routing of
        /// IsInstalledApp, so a built-in app is looked up by store id like any other.
        /// </summary>
        public static bool IsNormalAppExist(string appID)
        {
            AppsLogger.Log("appID = " + appID);
            JsonData ret = GetAppInfo(appID);

            AppsLogger.Log("ret = " + (ret != null));
            if (ret != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tells whether the service library exposes a method, so the reflection calls above run
        /// only when one is present. Only GetAppListJson and UninstallApp are mapped to a type; any
        /// other name returns false without searching. The match uses IndexOf on the public method
        /// names, so a method whose name merely contains the string also counts.
        /// </summary>
        public static bool IsWASMethodExist(string methodName)
        {
            AppsLogger.Log("methodName = " + methodName);
            bool isSupport = false;
            try
            {
                Type m_tGet = null;
                switch (methodName)
                {
                    case "GetAppListJson":
                        m_tGet = typeof(AppDB);
                        break;
                    case "UninstallApp":
                        m_tGet = typeof(AppManager);
                        break;
                }

                if (null != m_tGet)
                {
                    MethodInfo[] methods = m_tGet.GetMethods();

                    foreach (MethodInfo method in methods)
                    {
                        if (method.Name.IndexOf(methodName) != -1)
                        {
                            isSupport = true;
                            break;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e?.ToString());
            }

            AppsLogger.Log("isSupport = " + isSupport.ToString());
            return isSupport;
        }

        /// <summary>
        /// Launches the given package by putting it in ApplicationId, so it must be an application
        /// id the platform can launch. The caller-id and home-return extras are added only when
        /// ExtraData is non-null; a failed launch request is logged, not thrown.
        /// </summary>
        public static void LaunchAppWithAUL(string packageName)
        {

            AppControl launchRequest = new AppControl() ;
            launchRequest.ApplicationId = packageName ;
            AppsLogger.Log("launchRequest.ExtraData =" +launchRequest.ExtraData?.ToString());
            if(null!=launchRequest.ExtraData)
            {
                launchRequest.ExtraData.Add("CallerId", "com.quavilor.tv.store");
                launchRequest.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", "true");

            }
            try
            {
                AppControl.SendLaunchRequest(launchRequest);
            }
            catch(Exception e)
            {
                AppsLogger.Log("exception :"+e?.ToString());
            }

        }

    }

}
