/*
 * Reads device facts from system_info and device services: version strings, DTV type, product and
 * vendor settings, display orientation, ambient mode, maximum resolution and several feature
 * flags. When a lookup throws, the method logs it and returns a default, such as empty, 0, false
 * or a fixed resolution. Product type, maximum resolution, the version string and its API handle
 * are cached in instance fields after the first good read, and the static Instance gives one
 * shared object holding that cache. CheckIfNeedRestData is the one path with state: it reads reset
 * flags through SystemSettingsWrapper, clears recent searches, keywords and two storage items when
 * this caller still needs to, and writes the flag back so that this caller does not clear again
 * for the same reset.
 */
namespace Tizen.TV.Service.CommonSearch
{
    using Tizen.TV.Broadcast.Hybridcast;
    using Tizen.TV.Broadcast.Hybridcast.TVPlus;
    using Tizen.TV.DownloadableApplications;
    using Tizen.TV.Multimedia;
    using Tizen.TV.System;
    using Tizen.TV.System.Config;
    using Tizen.TV.System.DisplayRotator;
    using Tizen.TV.System.Manager;
    using Tizen.TV.UIFW.UIConfig;
    using Tizen.TV.Network.TVConnection;
    using Tizen.TV.FLUX.Component;
    using global::System.Globalization;

#pragma warning disable SA1310
    /// <summary>
    /// TV Getter Class
    /// </summary>
    internal class TVStatusGetter
    {
        /// <summary>Product types of the feature key product.product_type.</summary>
        public static class Product
        {
            public const int TV = 0;
            public const int Monitor = 1;
        }

        /// <summary>
        /// singleton instance
        /// </summary>
        public static readonly TVStatusGetter Instance = new TVStatusGetter();
        /// <summary>
        /// Created on first use by GetFreesiaVersion and then reused for later calls.
        /// </summary>
        private ITVPlus pTVPlusAPI;
        /// <summary>
        /// -1 means the value has not been read yet. A failed read leaves it at -1, so the next
        /// call tries again.
        /// </summary>
        private int productType = -1;
        /// <summary>
        /// 0 means not read yet. Together with maxResolutionHeight, this lets the config lookup
        /// happen once.
        /// </summary>
        private int maxResolutionWidth;
        private int maxResolutionHeight;
        /// <summary>
        /// Empty means not fetched yet. Once a non-empty value is stored, later calls return it
        /// without calling the API.
        /// </summary>
        private string freesiaVer = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="TVStatusGetter"/> class.
        /// </summary>
        public TVStatusGetter()
        {
        }

        /// <summary>
        /// update TV status from vconf
        /// </summary>
        public void UpdateInfoFromVconf()
        {
            SearchLogger.I("start");
            // Only registers change callbacks on the two wrappers and reads no value itself.
            SystemSettingsWrapper.Instance.SetChangedCbEvents();
            VconfWrapper.Instance.SetNotifyKeyChangedEvents();
            SearchLogger.I("end");
        }

        /// <summary>
        /// Get Freesia Version
        /// </summary>
        public string GetFreesiaVersion()
        {
            // Cache hit: a version that was fetched earlier is returned without another API call.
            if (freesiaVer != string.Empty)
            {
                SearchLogger.Log($"freesiaVer: {freesiaVer}");
                return freesiaVer;
            }

            if (pTVPlusAPI == null)
            {
                pTVPlusAPI = HybridcastAPIFactory.GetTVPlusAPI();
            }

            // The API fills freesiaVer through the ref argument, so a successful call also fills
            // the cache for later calls.
            if (pTVPlusAPI.GetFreesiaVersion(ref freesiaVer))
            {
                SearchLogger.Log($"value: {freesiaVer}");
                return freesiaVer;
            }
            else
            {
                // When the API reports failure, the caller gets an empty string.
                return "";
            }
        }

        /// <summary>
        /// Get SW Version
        /// </summary>
        /// <returns>sw version</returns>
        public string GetSWVersion()
        {
            string strSwVersion = "";
            try
            {
                // If the lookup throws, the empty initial value is returned.
                strSwVersion = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.ChinaVersion);
                SearchLogger.Log("value: " + strSwVersion);

            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return strSwVersion;
        }

        /// <summary>
        /// Get DTV Type
        /// </summary>
        /// <returns>dtv type</returns>
        public int GetDTVType()
        {
            // Stays 0 when the lookup throws. IsTripletSupported treats 0 as not supported.
            int strDtvType = 0;
            try
            {
                strDtvType = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.DtvType);
                SearchLogger.Log("---value: " + strDtvType.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return strDtvType;
        }

        /// <summary>
        /// Check if triplet is supported
        /// </summary>
        /// <returns>triplet is supported or not</returns>
        public bool IsTripletSupported()
        {
            int dtvType = GetDTVType();
            // Only DTV types 1 and 2 count as supported. Every other value, including the 0
            // returned after a failed lookup, gives false.
            if (dtvType == 1 || dtvType == 2)
            {
                SearchLogger.Log("--Triplet is supported! need to use TVS API to get major / minor / channel_number.");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Check if need clear history data
        /// </summary>
        public void CheckIfNeedRestData()
        {
            try
            {
                // The reset flag takes one of two forms. The short form is 1 or 2, meaning a reset
                // just happened. The encoded four-digit form starts with 1: the second digit keeps
                // the original reset value, the third marks callers other than the search app as
                // still needing to clear, and the fourth marks the search app as still needing to
                // clear.
                int valueVconfReset = SystemSettingsWrapper.Instance.GetSearchAllReset();
                SearchLogger.Log("factory reset vocnf value : " + valueVconfReset.ToString());
                if (valueVconfReset == 1 || valueVconfReset == 2)
                {
                    // Starts from the encoded form {1, 0, 0, v}, where v is the short reset value.
                    // The branches below mark the current caller as done and the other caller as
                    // pending.
                    string[] valueArray = { "1", "0", "0", valueVconfReset.ToString() };
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        valueArray[1] = valueVconfReset.ToString();
                        valueArray[2] = valueVconfReset.ToString();
                        valueArray[3] = "0";
                        // The search app clears now and leaves the other callers pending. For v=2
                        // the digits become 1,2,2,0, so 1220 is written back.
                        ClearDataAfterFactoryRest(int.Parse($"{valueArray[0]}{valueArray[1]}{valueArray[2]}{valueArray[3]}", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        valueArray[1] = valueVconfReset.ToString();
                        // Another caller clears now and leaves the search app pending. For v=1 the
                        // digits become 1,1,0,1, so 1101 is written back.
                        ClearDataAfterFactoryRest(int.Parse($"{valueArray[0]}{valueArray[1]}{valueArray[2]}{valueArray[3]}", CultureInfo.InvariantCulture));
                    }
                }
                else if (valueVconfReset > 1000)
                {
                    // Encoded form: the value is split into its first four decimal digits so that
                    // one pending digit can be changed.
                    string strReset = valueVconfReset.ToString();
                    string[] valueArray = { strReset.Substring(0, 1), strReset.Substring(1, 1), strReset.Substring(2, 1), strReset.Substring(3, 1) };

                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        // The search app acts only when its pending digit, the fourth, is 1 or 2.
                        // For example, 1101 becomes 1100 after clearing. If that digit is already
                        // 0, nothing is cleared or written.
                        if (valueArray[3] == "1" || valueArray[3] == "2")
                        {
                            valueArray[3] = "0";
                            ClearDataAfterFactoryRest(int.Parse($"{valueArray[0]}{valueArray[1]}{valueArray[2]}{valueArray[3]}", CultureInfo.InvariantCulture));
                        }
                    }
                    else
                    {
                        // Other callers check the third digit. For example, 1220 becomes 1200
                        // after that caller clears.
                        if (valueArray[2] == "1" || valueArray[2] == "2")
                        {
                            valueArray[2] = "0";
                            ClearDataAfterFactoryRest(int.Parse($"{valueArray[0]}{valueArray[1]}{valueArray[2]}{valueArray[3]}", CultureInfo.InvariantCulture));
                        }
                    }
                }
                else if (valueVconfReset == 1000)
                {
                    // A stored value of exactly 1000 is put back to 0 without clearing any data.
                    SystemSettingsWrapper.Instance.SetSearchAllReset(0);
                }

                // A second, separate flag: 0 means history must be cleared. Setting it to 1 before
                // clearing keeps later calls from clearing again until the setting returns to 0.
                int smartHubReset = SystemSettingsWrapper.Instance.GetSmartHubResetSearchAll();
                SearchLogger.Log("smart hub value : " + smartHubReset.ToString());
                if (smartHubReset == 0)
                {
                    SearchLogger.Log("need reset history keywords");
                    SystemSettingsWrapper.Instance.SetSmartHubResetSearchAll(1);
                    RecentSearchSelectionCollection.Instance.ClearAllData();
                    RecentKeywordCollection.Instance.ClearAllKeyword();
                    SearchStorage.Instance.SetItem("UseUSBData", "");
                    SearchStorage.Instance.SetItem("TunableCheck", "");
                }
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Writes the new reset flag before clearing, then empties recent selections and keywords
        /// and blanks the two storage items. The smart hub branch above clears the same data.
        /// </summary>
        private void ClearDataAfterFactoryRest(int vconfValue)
        {
            SearchLogger.Log("need reset history keywords");
            SearchLogger.Log("vconfValue : " + vconfValue.ToString());
            SystemSettingsWrapper.Instance.SetSearchAllReset(vconfValue);
            RecentSearchSelectionCollection.Instance.ClearAllData();
            RecentKeywordCollection.Instance.ClearAllKeyword();
            SearchStorage.Instance.SetItem("UseUSBData", "");
            SearchStorage.Instance.SetItem("TunableCheck", "");
        }

        /// <summary>
        /// Check if Keyboard is Chinese
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsChineseKeyboard()
        {
            int keyboardLanguage = SystemSettingsWrapper.Instance.GetKeyboardLanguage();

            // True only when the keyboard language is one of these five Chinese variants defined
            // in CommonDefine. Any other value gives false.
            if (keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_HONGKONG
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_SIMPLIFIED
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_SINGAPORE
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_TRADITIONAL)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get product vendor code
        /// </summary>
        /// <returns>vendor code</returns>
        public string GetVendorCode()
        {
            string strVendorCode = "";
            try
            {
                // Returns an empty string if the custom key lookup throws.
                strVendorCode = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");

                SearchLogger.Log("vendorCode: " + strVendorCode);
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return strVendorCode;
        }

        /// <summary>
        /// Get Product Type
        /// </summary>
        /// <returns>fproduct type</returns>
        public int GetProductType()
        {
            try
            {
                // Reads the config only while the sentinel -1 is still stored. If the read throws,
                // -1 stays and is returned, and the next call reads again.
                if (productType == -1)
                {
                    productType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                }

                SearchLogger.Log("type: " + productType.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return productType;
        }

        /// <summary>
        /// Check if product type is license model
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsLicenseModel()
        {
            // Any vendor code other than this literal counts as a license model. This includes the
            // empty string returned when the lookup fails.
            if (GetVendorCode() != "Quavilor")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Check if is Sero TV
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsSeroTv()
        {
            // A new DisplayRotator is made on each call, so the orientation reported is the one at
            // the time of the call.
            DisplayRotator dispRot = new DisplayRotator();
            SearchLogger.Log("dispRot.Orientation = " + dispRot.Orientation.ToString());
            // Rotations 0 and 180 give true. Any other orientation gives false.
            if (dispRot.Orientation == DisplayRotatorOrientation.Orientation_0 || dispRot.Orientation == DisplayRotatorOrientation.Orientation_180)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Check Smart Monitor feature is supported or not
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsSmartMonitor()
        {
            bool isSmartMonitor = false;
            try
            {
                // Returns false when the key lookup throws.
                isSmartMonitor = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");

                SearchLogger.Log("isSmartMonitor: " + isSmartMonitor.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return isSmartMonitor;
        }

        /// <summary>
        /// Check if AmbientMode is on
        /// </summary>
        /// <returns>true/false</returns>
        private bool IsAmbientModeOn()
        {
            // check GetAmbientMode first , may avoid the crash of GetAmbientModeType()
            try
            {
                Tizen.TV.System.Manager.AmbientMode getAmbientMode = Deviced.GetAmbientMode();
                SearchLogger.Log("-----GetAmbientMode === " + getAmbientMode.ToString());
                // Any mode other than Off counts as on. If the call throws, the catch below logs
                // it and the method returns false.
                if (getAmbientMode != AmbientMode.Off)
                {
                    return true;
                }
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("----- exception error " + e);
            }

            return false;
        }

        /// <summary>
        /// Check if Ambient or Art Store
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsAmbientOrArtStoreType()
        {
            // The mode type is asked for only after the mode is known to be on. The mode-type call
            // is never made while ambient mode is off.
            if (!IsAmbientModeOn())
            {
                SearchLogger.Log("----- AmbientMode is Off , no need to check GetAmbientModeType()");
                return false;
            }
            else
            {
                try
                {
                    Tizen.TV.System.Manager.AmbientModeType getAmbientModeType = Deviced.GetAmbientModeType();
                    SearchLogger.Log("-----GetAmbientModeType === " + getAmbientModeType.ToString());
                    // Only the Art and ArtStore types give true. Other types, or an exception from
                    // the call, fall through to false.
                    if (getAmbientModeType == AmbientModeType.Art
                            || getAmbientModeType == AmbientModeType.ArtStore)
                    {
                        return true;
                    }
                }
                catch (global::System.Exception e)
                {
                    SearchLogger.Log("----- exception error " + e);
                }
            }

            return false;
        }

        /// <summary>
        /// Check if server type is Development or Developing
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsServerTypeDevelopmentOrDeveloping()
        {
            AppManager appManager = new AppManager();
            AppManager.DebugInfo debugInfo = appManager.GetDebugInfo();
            // A null debug info result gives false.
            if (debugInfo != null)
            {
                // The comparison is exact and case-sensitive against the two lowercase strings.
                if (debugInfo.ServerType == "development" || debugInfo.ServerType == "developing")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if game category is supported
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsGameSupported()
        {
            // The answer comes entirely from VconfWrapper's check for this category key.
            return VconfWrapper.Instance.IsCategorySupported("d/game.category");
        }

        /// <summary>
        /// Get Screen Resolution
        /// </summary>
        /// <returns>screen resolution value</returns>
        public int GetScreenResolution()
        {
            int screenResolution = 0;
            try
            {
                // Returns 0 when the lookup throws.
                screenResolution = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");

                SearchLogger.Log("value: " + screenResolution.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return screenResolution;
        }

        /// <summary>
        /// Check if 4K TV
        /// </summary>
        /// <returns>true/false</returns>
        public bool Is4KTV()
        {
            // Needs both dimensions to match exactly. When both lookups fail, the 1920 and 1080
            // fallbacks give false.
            if (GetMaxResolutionWidth() == 3840 && GetMaxResolutionHeight() == 2160)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get Screen Ratio
        /// </summary>
        /// <returns>double</returns>
        public double GetScreenRatio()
        {
            SearchLogger.Log("CommonDefine.SCREEN_W: " + CommonDefine.SCREEN_W.ToString());
            SearchLogger.Log("CommonDefine.SCREEN_H: " + CommonDefine.SCREEN_H.ToString());
            // The ratio is computed from the CommonDefine constants, not from the device config.
            return CommonDefine.SCREEN_W / CommonDefine.SCREEN_H;
        }

        /// <summary>
        /// Get Max Resolution Width
        /// </summary>
        /// <returns>max resoluton width</returns>
        public int GetMaxResolutionWidth()
        {
            // A non-zero stored width counts as a cache hit.
            if (maxResolutionWidth != 0)
            {
                SearchLogger.Log($"maxResolutionWidth: {maxResolutionWidth}");
                return maxResolutionWidth;
            }

            try
            {
                maxResolutionWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
                SearchLogger.Log($"maxResolutionWidth: {maxResolutionWidth}");
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log($"Exception : {e.Message}");
                // The 1920 fallback is returned but not stored, so the next call tries the config
                // again.
                return 1920;
            }

            return maxResolutionWidth;
        }

        /// <summary>
        /// Get Max Resolution Height
        /// </summary>
        /// <returns>max resolution height</returns>
        public int GetMaxResolutionHeight()
        {
            // Works the same way as GetMaxResolutionWidth: a non-zero stored height counts as a
            // cache hit.
            if (maxResolutionHeight != 0)
            {
                SearchLogger.Log($"maxResolutionHeight: {maxResolutionHeight}");
                return maxResolutionHeight;
            }

            try
            {
                maxResolutionHeight = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
                SearchLogger.Log($"maxResolutionHeight: {maxResolutionHeight}");
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log($"Exception : {e.Message}");
                // The 1080 fallback is not cached either, so a later call can still read the real
                // height.
                return 1080;
            }

            return maxResolutionHeight;
        }

        /// <summary>
        /// Check if 360 vr is supported
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsSystemInfoKey360vrSupport()
        {
            bool isSupport = false;
            try
            {
                // Returns false if reading this system_info key throws.
                isSupport = Tizen.TV.System.Config.system_info.GetBoolean(Tizen.TV.System.Config.SystemInfoKeye.ChinaEuroTrainingCenter);
                SearchLogger.Log("isSupport: " + isSupport.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return isSupport;
        }

        /// <summary>
        /// Check if it is FrameTV
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsFrameTVSupport()
        {
            bool isSupport = false;
            try
            {
                // Returns false when the frame TV key cannot be read.
                isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
                SearchLogger.Log("isSupport: " + isSupport.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return isSupport;
        }

        /// <summary>
        /// Check if Ambient Screen feature is supported
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsAmbientScreenSupport()
        {
            bool isSupport = false;
            try
            {
                // Returns false when the ambient screen key cannot be read.
                isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support");
                SearchLogger.Log("isSupport: " + isSupport.ToString());
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }

            return isSupport;
        }
    }
}
