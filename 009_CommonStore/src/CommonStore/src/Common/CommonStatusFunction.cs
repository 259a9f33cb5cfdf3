/*
 * Answers device-capability and mode questions for the store app by reading platform feature keys,
 * system settings, vconf entries, an environment variable and installer or package state, and
 * turns them into booleans or strings. All members are static, and each query reads its source
 * again on every call, so results follow the current device state rather than a cache. Several
 * checks build on one another: the apps-tab and SSO-skip checks call the LFD check, and the
 * app-visibility check is gated by the B2B check. One method writes a looked-up app id into a
 * shared CommonDefines field for other code to read. Many queries catch exceptions, log them and
 * return a fixed default, while others let a failing read reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Tizen.Applications;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Get the TV model feature status function
    /// </summary>
    public class CommonStatusFunction
    {
        /// <summary>
        /// Public static flag shared process-wide through the class rather than per instance; as a
        /// bool field it starts false until a caller assigns it.
        /// </summary>
        public static bool IsCommonDetail;

        /// <summary>
        /// Get the B2B product operating mode
        /// </summary>
        /// <returns>Boolean, B2B mode</returns>
        public static Boolean IsB2BSupport()
        {
            // Any exception from the feature read is caught below and reported as false, so
            // callers such as the SSO-skip and visibility checks treat an unreadable key as a
            // non-B2B device.
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsB2BSupport", 20);

                /* Get the feature balue */
                bool isB2B = system_info.GetCustomBoolean(
                             "com.quavilor/featureconf/product.b2b_option_support");

                AppsLogger.Log("IsB2BSupport: " + isB2B.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsB2BSupport", 22);

                return isB2B;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsB2BSupport", 27);

                // Falling back to false here means a read failure never enables B2B-only
                // behaviour.
                return false;
            }
        }

        /// <summary>
        /// Check the Apps Tab show on TV banner or not
        /// </summary>
        /// <returns> bool, Apps Tab UI state </returns>
        public static bool IsAppsTabSupport()
        {
            try
            {
                // Order matters: the LFD check runs first and wins, so an LFD device returns false
                // even when the vconf flag would enable the tab.
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAppsTabSupport", 36);

                /* LFD model need to hidden Apps Tab*/
                if (IsLFDModel())
                {
                    AppsLogger.Log("This is LFD model,  not support Apps Tab.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAppsTabSupport", 39);
                    return false;
                }
                // The vconf flag is consulted only for non-LFD devices; false returns false here,
                // while true falls through to the final return true below.
                if (!VconfWrapper.GetBool(CommonDefines.DB_APPSTORE_IS_APPSTAB_SUPPORT))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // An exception from either read is logged and swallowed, and control then
                // continues to the return true below, so a failed read leaves the tab shown.
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAppsTabSupport", 48);
            }

            AppsLogger.Log("AppsTab Support", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAppsTabSupport", 50);

            return true;
        }

        /// <summary>
        /// To get the ID of the Netflix product
        /// </summary>
        public static void GetNetflixID()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetNetflixID", 56);

            string appID = "";
            // Looks up the app id by a fixed run title through the WAS wrapper; the shared id is
            // replaced only when the result is non-empty.
            appID = WasWrapper.GetAppIdByRuntitle("Netflix");
            if (appID == null || string.IsNullOrEmpty(appID))
            {
                // On a null or empty result the shared CommonDefines id keeps whatever value it
                // already held, so readers of that field always see either the looked-up id or its
                // earlier value.
                AppsLogger.Log("Fail to get Netflix id from WAS api.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetNetflixID", 61);
                //If get appId fail, use the original value.
            }
            else
            {
                // This write is visible process-wide through the static CommonDefines field, so
                // later code reading it gets the looked-up id without repeating the lookup.
                CommonDefines.NetFlix_ID = appID;
            }

            AppsLogger.Log("CommonDefines.NetFlix_ID = " + CommonDefines.NetFlix_ID, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetNetflixID", 67);

        }

        /// <summary>
        /// Non-B2B devices always report the app as visible; only B2B devices defer to the hotel
        /// visibility key read by IsNetflixVisible. Example: the B2B read throws, IsB2BSupport
        /// yields false, and this method returns true without reading the hotel key.
        /// </summary>
        public static bool CheckNetflixVisible()
        {
            AppsLogger.Log("Check Netflix Visible", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "CheckNetflixVisible", 71);

            if (IsB2BSupport())
            {
                AppsLogger.Log("IsB2BSupport", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "CheckNetflixVisible", 74);
                // Reached only on B2B devices, where the hotel visibility setting decides the
                // answer.
                bool bResult = IsNetflixVisible();
                AppsLogger.Log("SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY = " + bResult.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "CheckNetflixVisible", 76);
                return bResult;
            }

            return true;
        }

        /// <summary>
        /// Returns true on every path except a successful read of the hotel visibility key that
        /// yields false: undefined key, read true, or any exception all give true.
        /// </summary>
        public static bool IsNetflixVisible()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsNetflixVisible", 85);

                // Confirms that the hotel visibility member is a defined value of the key enum
                // before querying it; if it is not defined the query is skipped and the app counts
                // as visible.
                bool bExist = Enum.IsDefined(typeof(SystemInfoKeye), (uint)SystemInfoKeye.HOTEL_PVOD_APPS_VISIBILITY);
                AppsLogger.Log("bExist = " + bExist.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsNetflixVisible", 88);

                if (bExist)
                {
                    AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsNetflixVisible", 91);
                    // The boolean from the platform is passed back unchanged, so only this read
                    // can make the app hidden.
                    bool bResult = system_info.GetBoolean(SystemInfoKeye.HOTEL_PVOD_APPS_VISIBILITY);
                    AppsLogger.Log("IsNetflixVisible : " + bResult.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsNetflixVisible", 94);
                    return bResult;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the enum check or the key read fall back to visible, matching
                // the undefined-key branch.
                AppsLogger.Log("IsNetflixVisible Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsNetflixVisible", 101);
                return true;
            }
        }

        /// <summary>
        /// Whether to support The Wall
        /// </summary>
        /// <returns> Whether to support The Wall </returns>
        public static bool IsTheWallSupport()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTheWallSupport", 107);

            // No try/catch here: an exception from the feature read propagates to the caller
            // instead of becoming false.
            bool theWallSupport = system_info.GetCustomBoolean(
                            "com.quavilor/featureconf/the_wall_support");

            AppsLogger.Log("IsTheWallSupport: " + theWallSupport.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTheWallSupport", 109);
            return theWallSupport;
        }


        /// <summary>
        /// retrieve TV's product name
        /// </summary>
        public static string GetProductName()
        {
            // Builds the name from a generic default text and overrides it only when a more
            // specific resource is found, so every branch that finds nothing still returns that
            // default.
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 114);

            string strProductName = StoreResources.GetText("SID_TV");

            try
            {
                // The device SID key is expected to name a text resource directly; the values
                // null, "NOT_READY" and empty send control into the feature-flag fallback chain
                // instead.
                string strDeviceSID = system_info.GetCustomString(
                    "com.quavilor/featureconf/product.device_sid"
                  );

                AppsLogger.Log("strDeviceSID = " + strDeviceSID, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 122);

                if (strDeviceSID == null || strDeviceSID == "NOT_READY" || strDeviceSID == "")
                {
                    AppsLogger.Log("The FMS key is not ready,  use old logic.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 126);

                    //check MLed The Wall
                    int theWallVersion = system_info.GetCustomInt(
                                "com.quavilor/featureconf/the_wall_version");
                    // The fallback chain is checked in a fixed priority: version 1, then version
                    // 2, then projector support, then smart-monitor support, and the first match
                    // picks the resource. Example: version 0, projector false, smart monitor true
                    // gives the smart-monitor text.
                    AppsLogger.Log("the_wall_version :" + theWallVersion.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 130);

                    //check CoBA The Wall
                    if (theWallVersion == 1)
                    {
                        strProductName = StoreResources.GetText("COM_SID_THE_WALL");
                    }
                    //check TV AS 2019 MLED
                    else if (theWallVersion == 2)
                    {
                        strProductName = StoreResources.GetText("TV_SID_MLED_CAOCT_NON_MICRO_LED");
                    }
                    else
                    {
                        //check projector
                        bool isProjSupport = false;
                        // Reached only when the version key is neither 1 nor 2, for example 0 or
                        // -1; the projector flag is read only in this case.
                        isProjSupport = system_info.GetCustomBoolean(
                            "com.quavilor/featureconf/projector_feature_support");
                        AppsLogger.Log("IsProjectorSupport: " + isProjSupport.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 144);
                        if (isProjSupport)
                        {
                            strProductName = StoreResources.GetText("PJT_SID_TV");
                        }
                        else
                        {
                            //check Smart Monitor
                            bool isSmartMonitorSupport = false;
                            // Read only when the projector flag is false, so a projector device
                            // never has this flag consulted.
                            isSmartMonitorSupport = system_info.GetCustomBoolean(
                                "com.quavilor/featureconf/product.smart_monitor_feature_support");
                            AppsLogger.Log("IsSmartMonitorSupport: " + isSmartMonitorSupport.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 152);
                            // If neither projector nor smart-monitor support is set, the name
                            // stays at the generic default chosen at the start.
                            if (isSmartMonitorSupport)
                            {
                                strProductName = StoreResources.GetText("COM_SID_SMNT_CAAUG_MNT");
                            }
                        }
                    }
                }
                else
                {
                    // The SID branch skips every feature-flag read of the fallback chain.
                    AppsLogger.Log("Get Device Name vis FMS key.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 163);

                    // The SID string itself is used as the resource id; when the lookup yields
                    // null or empty, the default is kept rather than returning an empty name.
                    string strDeviceName = StoreResources.GetText(strDeviceSID);
                    AppsLogger.Log("strDeviceName = " + strDeviceName, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 165);

                    if (!string.IsNullOrEmpty(strDeviceName))
                        strProductName = strDeviceName;
                }
            }
            catch (Exception e)
            {
                // An exception at any step keeps whatever strProductName held at that moment,
                // which is the default unless a later assignment had already completed.
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 174);
            }

            AppsLogger.Log("GetProductName = " + strProductName, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetProductName", 177);
            return strProductName;
        }

        /// <summary>
        /// Obtain the server type
        /// </summary>
        /// <returns> Whether it is a commercial server </returns>
        public static bool IsOperatingServer()
        {
            // Only a server type of 0 counts as the operating server; any other value, such as 1
            // or -1, returns false. There is no exception handling, so a failing read propagates.
            int serverType = system_info.GetInt(SystemInfoKeye.ServerType);
            AppsLogger.Log("GetServerType: " + serverType.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsOperatingServer", 184);
            if (serverType != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// the support of Bixby
        /// </summary>
        /// <returns> Whether to support the Bixby </returns>
        public static bool IsBixbySupport()
        {
            // The emulator setting is read twice, once for this log line and once for the
            // decision, and the result is the inverse of IsSDKEmulator: an emulator gives false,
            // any other device true.
            AppsLogger.Log("IsSDKEmulator() :" + IsSDKEmulator().ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsBixbySupport", 189);
            if (IsSDKEmulator())
            {
                AppsLogger.Log("Bixby Not Support.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsBixbySupport", 192);
                return false;
            }
            else
            {
                AppsLogger.Log("Bixby Support.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsBixbySupport", 195);
                return true;
            }
        }

        /// <summary>
        /// Is it a SDK emulator
        /// </summary>
        /// <returns> Returns whether it's a SDK emulator or not </returns>
        public static bool IsSDKEmulator()
        {
            int Emulator = 0;
            SystemSettings.GetValueInt(SystemSettingsKey.SdkEmulator, out Emulator);

            AppsLogger.Log("Is SDKEmulator = " + Emulator.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsSDKEmulator", 202);

            // Only exactly 1 counts as an emulator; 0, 2 or any other value returns false.
            if (Emulator == 1)
            {
                AppsLogger.Log("Is SDKEmulator.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsSDKEmulator", 205);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Is Skip Check SSO
        /// </summary>
        /// <returns> Whether or not skip check SSO </returns>
        public static bool SkipCheckSSO()
        {
            // Starts false so that the method reports no skip unless one of the conditions below
            // holds.
            bool bSkip = false;

            // Evaluated with short-circuit OR in this order: hotel mode, country code "CN", B2B
            // feature, LFD product type; once one is true the later ones are not read, e.g. in
            // hotel mode neither the B2B nor the product-type key is queried.
            if (DeviceInfo.Instance.IsHotelMode
                || DeviceInfo.Instance.Countrycode == "CN"
                || IsB2BSupport()
                || IsLFDModel())
            {
                bSkip = true;
            }

            AppsLogger.Log("bSkip :" + bSkip.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "SkipCheckSSO", 217);

            return bSkip;

        }

        /// <summary>
        /// Is it a develop model
        /// </summary>
        /// <returns> Returns whether it's a Develop model or not </returns>
        public static bool IsDevelopMode()
        {
            AppsLogger.Log("IsDevelopMode in", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsDevelopMode", 222);
            int isDevelopM = 0;
            SystemSettings.GetValueInt(SystemSettingsKey.DeveloperModeEnable, out isDevelopM);

            AppsLogger.Log("isDevelopM = " + isDevelopM.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsDevelopMode", 228);

            // Unlike the emulator check, any non-zero value counts as developer mode, so 1, 2 or
            // -1 all return true.
            if (isDevelopM != 0)
            {
                AppsLogger.Log("It's Develop mode.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsDevelopMode", 231);
                return true;
            }

            return false;
        }

        /// <summary>
        /// get the System animation support
        /// </summary>
        /// <returns> Whether to support system animation </returns>
        public static bool IsSystemAniSupported()
        {
            // Check Platform with cmd "echo $PlatformSmartType"
            string PlatformSmartType = Environment.GetEnvironmentVariable("PlatformSmartType");
            AppsLogger.Log("type = " + PlatformSmartType, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsSystemAniSupported", 239);

            // Only the exact, case-sensitive value "Entry" disables animation; an unset variable
            // yields null, which differs from "Entry", so the method returns true, as it does for
            // "entry".
            if (PlatformSmartType != "Entry")
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// check whether this is Hotel Admin Mode
        /// </summary>
        /// <returns> whether this is Hotel Admin Mode </returns>
        public static bool IsHotelAdminModel()
        {
            bool isHotelAdminMode = false;

            // Reads the hotel factory-mode vconf bool directly and returns it unchanged, with no
            // exception handling.
            isHotelAdminMode = VconfWrapper.GetBool(CommonDefines.MEMORY_HOTEL_FACTORYMODE);
            AppsLogger.Log("Hotel TV case, isHotelAdminMode = " + isHotelAdminMode.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsHotelAdminModel", 256);

            return isHotelAdminMode;
        }

        /// <summary>
        /// check whether KpiServer is ready
        /// </summary>
        /// <returns> whether KPI data service is ready </returns>
        public static bool IsKpiServiceReady()
        {
            int isReady = VconfWrapper.GetInt(CommonDefines.MEMORY_DATA_SERVICE_READY);
            AppsLogger.Log("KPI data service isReady = " + isReady.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsKpiServiceReady", 263);

            // Only exactly 1 means ready; 0 or any other value returns false.
            if (isReady == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To support whether the APP is installing currently
        /// </summary>
        /// <param name="appID"> The AppId need to check installing or not </param>
        /// <returns> bool, the app installing </returns>
        public static bool IsAppInstalling(string appID)
        {
            AppsLogger.Log("Case IsAppInstalling: appID = " + appID, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAppInstalling", 273);
            List<InstallingApp> installingApp = null;
            try
            {
                // A new AppManager is created on each call and asked for the current installing
                // list, so the result reflects the installer state at that moment.
                AppManager appmanager = new AppManager();
                installingApp = appmanager.GetInstallingApps();
                AppsLogger.Log(installingApp?.Count + " items", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAppInstalling", 279);
            }
            catch (Exception e)
            {
                // On exception the list stays null, which the check below turns into false.
                AppsLogger.Log("exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAppInstalling", 283);
            }

            if (installingApp != null && installingApp.Count > 0)
            {
                // Linear scan with an exact, case-sensitive id match; the first match returns
                // true, and a null or empty list returns false.
                foreach (InstallingApp installing in installingApp)
                {
                    if (installing.Id == appID)
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Returns the version of the package that owns the given app id: the package version, null
        /// when GetPackage returns null, or a fixed placeholder string when the package lookup
        /// throws; an exception from the ApplicationInfo constructor is not caught and reaches the
        /// caller.
        /// </summary>
        public static string GetPluginVersion(string appID)
        {
            AppsLogger.Log("plugin app : " + appID, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetPluginVersion", 300);
            string appVersion = "";

            ApplicationInfo app_info = new ApplicationInfo(appID);

            if (app_info != null)
            {
                try
                {
                    // The null-conditional operator turns a null package into a null version
                    // instead of throwing.
                    appVersion = PackageManager.GetPackage(app_info.PackageId)?.Version;
                }
                catch (Exception e)
                {
                    AppsLogger.Log("ex.message = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetPluginVersion", 313);
                    appVersion = "0000-00000"; //In normal case not going here.
                }

                // Disposed after the version read whether or not that read threw, because the
                // catch above does not leave this block.
                app_info.Dispose();
            }
            else
            {
                AppsLogger.Log("appInfo is null", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetPluginVersion", 320);
            }

            AppsLogger.Log("End, appVersion = " + appVersion, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetPluginVersion", 322);

            return appVersion;
        }

        /// <summary>
        /// check whether platform is support auto upgrade
        /// </summary>
        /// <returns> check whether platform is support auto upgrade </returns>
        public static bool IsAutoUpgradeSupport()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAutoUpgradeSupport", 329);

            // Only -1 means unsupported; 0, 1 or any other integer returns true. There is no
            // try/catch, so a read failure propagates.
            int ret = system_info.GetCustomInt(
                "com.quavilor/featureconf/product.apps_auto_upgrade");
            AppsLogger.Log("ret =" + ret.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsAutoUpgradeSupport", 332);

            if (ret == -1)
            {
                //auto upgrade Not supported.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Is this in Retail mode with only the downloaded list shown?
        /// </summary>
        /// <returns> Whether only the downloaded list is shown in Retail mode </returns>
        public static bool IsRetailMode()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsRetailMode", 342);

            int bRetailMode;
            // A retail value of 0 returns false at once, before the network state or the
            // terms-agreement value is read.
            SystemSettings.GetValueInt(SystemSettingsKey.RetailMode, out bRetailMode);
            AppsLogger.Log("bRetailMode = " + bRetailMode.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsRetailMode", 344);

            if (bRetailMode == 0)
            {
                AppsLogger.Log("This is not Retail mode,  enter Apps normally.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsRetailMode", 347);
                return false;
            }

            // Network state and terms agreement are read only once the device is known to be in
            // some retail mode.
            bool networkStatus = NetWorkWrapper.GetNetworkStatus();
            AppsLogger.Log("NetworkStatus = " + networkStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsRetailMode", 352);

            int termsAgree = VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_TEARMS_AGREE);
            AppsLogger.Log("termsAgree = " + termsAgree.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsRetailMode", 355);

            // Requires exactly retail value 1 and either terms not agreed (0) or agreed (1) while
            // offline. Examples: retail 1, terms 0 gives true whatever the network; retail 1,
            // terms 1, offline gives true; retail 1, terms 1, online gives false; retail 2 or
            // terms 2 give false.
            if (bRetailMode == 1 && (termsAgree == 0 || (termsAgree == 1 && !networkStatus)))
            {
                AppsLogger.Log("It's retail mode, only show downloaded list.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsRetailMode", 361);
                return true;
            }

            AppsLogger.Log("Enter Apps normally.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsRetailMode", 366);
            return false;
        }

        /// <summary>
        /// Is this a LFD model?
        /// </summary>
        /// <returns> Whether this is a LFD model </returns>
        public static bool IsLFDModel()
        {
            try
            {
                AppsLogger.Log("Check whether this is Signage product or Flip product.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsLFDModel", 376);

                // Product type 4 alone decides the result; the flip flag read below only chooses
                // which message is logged, so both flip and non-flip type-4 devices return true.
                int productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsLogger.Log("ProductType = " + productType.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsLFDModel", 378);

                //"4" is LFD, EUM(2), PDP(3), LFD(4), PDP-I(5)
                if (productType == 4)
                {
                    bool isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    AppsLogger.Log("IsFlip = " + isFlip.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsLFDModel", 382);
                    if (isFlip)
                    {
                        AppsLogger.Log("This is Flip product.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsLFDModel", 385);
                    }
                    else
                    {
                        AppsLogger.Log("This is Signage product.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsLFDModel", 389);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsLFDModel", 397);
            }

            // Any product type other than 4, or an exception from either read, ends here with
            // false.
            return false;
        }

        /// <summary>
        /// Is this a Flip product?
        /// </summary>
        /// <returns> Whether this is a Flip product </returns>
        public static bool IsFlipProduct()
        {
            AppsLogger.Log("Check whether it is FlipProduct", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsFlipProduct", 403);

            // Reads the same flag that IsLFDModel and IsTouchSupport read, but without try/catch,
            // so a read failure reaches the caller.
            bool isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            AppsLogger.Log("pensee_support = " + isFlip.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsFlipProduct", 405);

            if (isFlip)
            {
                AppsLogger.Log("This is Flip product", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsFlipProduct", 408);
                return true;
            }

            AppsLogger.Log("This is not Flip product", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsFlipProduct", 413);
            return false;
        }

        /// <summary>
        /// Is this a Touch device?
        /// </summary>
        /// <returns> Whether this is a Touch device </returns>
        public static bool IsTouchSupport()
        {
            try
            {
                AppsLogger.Log("Check whether it is support touch.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 422);

                // Decision order: a true flip flag returns true without reading the product type;
                // otherwise only product type 4 can yield true, and it needs both the LFD touch
                // feature flag and the vconf touch-enable setting.
                bool isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                AppsLogger.Log("pensee_support = " + isFlip.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 424);

                //Flip product support Touch.
                if (isFlip)
                {
                    AppsLogger.Log("This is Flip product, support touch.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 427);
                    return true;
                }

                int productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsLogger.Log("ProductType = " + productType.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 432);

                //"4" is LFD, EUM(2), PDP(3), LFD(4), PDP-I(5)
                if (productType == 4 && !isFlip)
                {
                    bool isTouch = system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");
                    AppsLogger.Log("lfd_touch_support = " + isTouch.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 436);
                    if (!isTouch)
                    {
                        AppsLogger.Log("This is LFD model and not support touch functional!", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 439);
                        return false;
                    }

                    //Check Vconf value
                    bool touchEnable = VconfWrapper.GetBool("db/menu/system/touch_control/touch_enable");
                    // The feature flag says the hardware supports touch; this vconf setting then
                    // decides whether touch is currently enabled.
                    AppsLogger.Log("touchEnable = " + touchEnable.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 444);
                    if (touchEnable)
                    {
                        AppsLogger.Log("This is LFD model and support touch.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 447);
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception e)
            {
                // An exception at any step is logged and the method falls through to false.
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTouchSupport", 454);
            }

            return false;
        }

        /// <summary>
        /// Whether to support Tuner
        /// </summary>
        /// <returns> Whether to support Tuner </returns>
        public static bool IsTunerSupport()
        {
            try
            {
                AppsLogger.Log("Check whether it is support Tuner.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTunerSupport", 463);

                // Reads the removable RF tuner flag; false is returned when it is off or when the
                // read throws.
                bool isTuner = system_info.GetCustomBoolean("com.quavilor/featureconf/broadcast.removable_rf_tuner_support");
                AppsLogger.Log("tuner_support = " + isTuner.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTunerSupport", 465);

                if (isTuner)
                {
                    AppsLogger.Log("it is support Tuner", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTunerSupport", 468);
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsTunerSupport", 474);
            }

            return false;
        }



        /// <summary>
        /// check whether it is wheel device
        /// </summary>
        /// <returns>true : if device support, mean Game Screen (Wide) device</returns>
        public static bool IsWheelSupport()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsWheelSupport", 535);

            // Starts false so that an exception during the read leaves the result false.
            bool isGameScreen = false;

            try
            {
                isGameScreen = (system_info.GetCustomBoolean(
                    "com.quavilor/featureconf/product.is_game_screen_monitor"));
                AppsLogger.Log("IsWheelSupport: " + isGameScreen.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsWheelSupport", 540);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsWheelSupport", 544);
            }

            return isGameScreen;
        }

        /// <summary>
        /// check whether this is Smart Monitor product
        /// </summary>
        /// <returns> Whether is Smart Monitor product </returns>
        public static bool IsMousePointingSupport()
        {
            try
            {
                // Reads the same smart-monitor flag that GetProductName uses for naming; true
                // means mouse pointing is needed, while false or an exception gives false.
                bool isMousePointing = system_info.GetCustomBoolean(
                    "com.quavilor/featureconf/product.smart_monitor_feature_support");
                AppsLogger.Log("IsMousePointingSupport: " + isMousePointing.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsMousePointingSupport", 555);
                if (isMousePointing)
                {
                    AppsLogger.Log("This is Smart Monitor product,  need support Mouse Pointing.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsMousePointingSupport", 558);
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsMousePointingSupport", 564);
            }

            return false;
        }

        /// <summary>
        /// check whether this is Wide(21:9) TV
        /// </summary>
        /// <returns> Whether is Wide TV </returns>
        public static bool IsWideScreen()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsWideScreen", 574);

            int resolution = system_info.GetCustomInt(
                "com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");

            AppsLogger.Log("GetPanelResolution AppFWPillarboxResolution : " + resolution.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "IsWideScreen", 577);

            // Only pillarbox resolution values 1 and 2 count as wide; 0, 3 or any other value
            // returns false. There is no try/catch, so a read failure propagates.
            if (resolution == 1 || resolution == 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///Get the current week number
        /// </summary>
        /// <returns> string, weeks </returns>
        public static string GetCurrentWeek()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetCurrentWeek", 598);

            // do some settings for getting the week number
            CalendarWeekRule rule = CalendarWeekRule.FirstFullWeek;
            // With FirstFullWeek and a Monday start, week 1 is the first Monday-start week lying
            // wholly in the year; the days before it belong to the last week of the previous year,
            // so the first days of a year can return 52 or 53.
            DayOfWeek dayOfWeek = DayOfWeek.Monday;

            // use the calendar to get the week number with its settings
            int nCurrentWeek = (new GregorianCalendar()).GetWeekOfYear(DateTime.Now, rule, dayOfWeek);
            // DateTime.Now makes the result depend on the device's local clock and time zone.
            AppsLogger.Log("currentWeek = " + nCurrentWeek.ToString(), AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Common/CommonStatusFunction.cs", "GetCurrentWeek", 601);

            // Returned as plain digits without padding, so week 7 gives "7", not "07".
            return nCurrentWeek.ToString();
        }
    }
}
