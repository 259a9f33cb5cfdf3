/*
 * Holds the provider-setup selections the screens work with, plus a small cache of them.
 * SettingViewInfo groups the source, location, line-up and mode fields. Its Set methods copy one
 * group at a time from another instance, and Reset restores empty strings and -1 enum markers.
 * CommonData keeps static shared instances: curSettingViewInfo for the screen in use, and primary
 * and secondary caches. SetCacheMsoConfig fills the primary cache, and GetCacheMsoConfig hands out
 * copies of a cache chosen by activity.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast;
using Types = Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider
{
    public class SettingViewInfo
    {
        public string strTvSource;
        public string strCityZipCode;
        public string strCityName;
        public string strHeadEnd;
        public string strHeadEndCity;
        public string strProviderName;
        public string strMbrName;
        public string strDeviceType;
        public string strGuideAct;
        public string strLineUpID;
        public string strMsoName;
        public string strMsoId;
        public string strMsoType;
        public string strPopupMethod;
        public Types.AntennaMode antennaMode;
        public Types.ServiceMode serviceMode;
        public Types.LiveContentActivity liveActivityID;
        public TvSourceType eTvSourceType;
        public Types.Source eTvSource;
        public bool bClrZipCode;
        public bool bAllLocSelected; //set All location checkbox selected state

        public SettingViewInfo()
        {
            Reset();
        }

        public void Reset()
        {
            liveActivityID = Types.LiveContentActivity.UserSelectNone;
            strTvSource = "";
            strCityZipCode = "";
            strCityName = "";
            strHeadEnd = "";
            strHeadEndCity = "";
            strProviderName = "";
            strMbrName = "";
            strDeviceType = "";
            strGuideAct = "";
            strLineUpID = "";
            strMsoName = "";
            strMsoId = "";
            strMsoType = "";
            strPopupMethod = "";
            bClrZipCode = false;
            bAllLocSelected = false;
            eTvSourceType = TvSourceType.eTvSourceNone;
            // The three enums are reset to -1 rather than to a named member, so a reset instance
            // reads as not set for source, antenna mode and service mode.
            eTvSource = (Types.Source)(-1);
            antennaMode = (Types.AntennaMode)(-1);
            serviceMode = (Types.ServiceMode)(-1);
        }

        /// <summary>
        /// Compares only 12 of the fields. The MBR name, guide action, line-up id, MSO fields,
        /// popup method and both flags are ignored, so instances that differ only there compare
        /// equal. This is an overload, not an override of Object.Equals, so == and collections
        /// don't use it. A null argument is logged and gives false.
        /// </summary>
        public bool Equals(SettingViewInfo? value)
        {
            if (value == null)
            {
                Log.Err("null reference.");
                return false;
            }
            return (
                this.liveActivityID == value.liveActivityID &&
                this.eTvSourceType == value.eTvSourceType &&
                this.strTvSource == value.strTvSource &&
                this.strHeadEnd == value.strHeadEnd &&
                this.strHeadEndCity == value.strHeadEndCity &&
                this.strCityZipCode == value.strCityZipCode &&
                this.eTvSource == value.eTvSource &&
                this.antennaMode == value.antennaMode &&
                this.serviceMode == value.serviceMode &&
                this.strDeviceType == value.strDeviceType &&
                this.strCityName == value.strCityName &&
                this.strProviderName == value.strProviderName
            );
        }

        /// <summary>
        /// Each Set method copies one field group from viewInfo into this instance and leaves the
        /// other fields untouched, so a screen can update just its own part. viewInfo must not be
        /// null.
        /// </summary>
        public void SetCommonInfo(SettingViewInfo viewInfo)
        {
            this.liveActivityID = viewInfo.liveActivityID;
            this.strGuideAct = viewInfo.strGuideAct;
            this.strPopupMethod = viewInfo.strPopupMethod;
            this.bClrZipCode = viewInfo.bClrZipCode;
            this.antennaMode = viewInfo.antennaMode;
            this.serviceMode = viewInfo.serviceMode;
        }

        public void SetZipCodeInfo(SettingViewInfo viewInfo)
        {
            this.strCityZipCode = viewInfo.strCityZipCode;
            this.strCityName = viewInfo.strCityName;
            this.bAllLocSelected = viewInfo.bAllLocSelected;
        }

        public void SetSourceInfo(SettingViewInfo viewInfo)
        {
            this.strTvSource = viewInfo.strTvSource;
            this.eTvSourceType = viewInfo.eTvSourceType;
            this.eTvSource = viewInfo.eTvSource;
        }

        public void SetLineUpInfo(SettingViewInfo viewInfo)
        {
            this.strHeadEnd = viewInfo.strHeadEnd;
            this.strHeadEndCity = viewInfo.strHeadEndCity;
            this.strProviderName = viewInfo.strProviderName;
            this.strMbrName = viewInfo.strMbrName;
            this.strDeviceType = viewInfo.strDeviceType;
            this.strLineUpID = viewInfo.strLineUpID;
            this.strMsoName = viewInfo.strMsoName;
            this.strMsoId = viewInfo.strMsoId;
            this.strMsoType = viewInfo.strMsoType;
        }
    };

    public class CommonData
    {
        public static string PKG_PATH
        {
            get
            {
                // If the package isn't found, the field stays null, so the lookup runs again on
                // the next read.
                if (pkg_path == null)
                {
                    Package pkg = Tizen.Applications.PackageManager.GetPackage(PKG_ID);
                    pkg_path = pkg?.RootPath;
                }
                return pkg_path!;
            }
        }

        public static void SetCacheMsoConfig(SettingViewInfo SettingInfo)
        {
            try
            {
                Log.Start();
                // A second_yes popup answer only records that answer in the primary cache and
                // leaves every other cached field as it was.
                if (SettingInfo.strPopupMethod == CommonDefines.Change_Provider_SecondPopup_Yes)
                {
                    Log.Err("only update strPopupMethod field");
                    CommonData.primarySettingViewInfo.strPopupMethod = CommonDefines.Change_Provider_SecondPopup_Yes;
                }
                else
                {
                    // In any other case the whole primary cache is reset and then filled from
                    // SettingInfo.
                    CommonData.primarySettingViewInfo.Reset();
                    VconfUtil.ObjectCopy(CommonData.primarySettingViewInfo, SettingInfo);
                }
                Log.Err($"strCityZipCode = {CommonData.primarySettingViewInfo.strCityZipCode},bAllLocSelected = {CommonData.primarySettingViewInfo.bAllLocSelected},strPopupMethod = {CommonData.primarySettingViewInfo.strPopupMethod}");
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers get no sign that the cache was
                // not updated.
                Log.All(ex.ToString());
            }
        }

        /// <summary>
        /// Returns a new instance rather than the cached one, so callers can change its fields
        /// without touching the cache. UserSelectWizard reads the secondary cache, while
        /// UserSelectNone (the default) and every other activity read the primary one. If the copy
        /// throws, the exception is logged and the new instance, which started from Reset defaults,
        /// is still returned.
        /// </summary>
        public static SettingViewInfo GetCacheMsoConfig(Types.LiveContentActivity eActivity = Types.LiveContentActivity.UserSelectNone)
        {
            var settingViewInfo = new SettingViewInfo();
            try
            {
                Log.Err($"activityID:{eActivity}");
                if (eActivity == Types.LiveContentActivity.UserSelectNone)
                {
                    VconfUtil.ObjectCopy(settingViewInfo, CommonData.primarySettingViewInfo);
                }
                else if (Types.LiveContentActivity.UserSelectWizard == eActivity)
                {
                    VconfUtil.ObjectCopy(settingViewInfo, CommonData.secondarySettingViewInfo);
                }
                else
                {
                    VconfUtil.ObjectCopy(settingViewInfo, CommonData.primarySettingViewInfo);
                }
                Log.Err($"strTvSource = {settingViewInfo.strTvSource},strProviderName = {settingViewInfo.strProviderName},strCityZipCode = {settingViewInfo.strCityZipCode}");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }
            return settingViewInfo;
        }

        /// <summary>
        /// curSettingViewInfo is also written directly by other classes; for example, CSSPCheckBox
        /// sets its all-location flag and empties its city fields. The primary and secondary
        /// instances are the caches read and written by the two methods above.
        /// </summary>
        public static string nativeAppID = string.Empty;
        public static string curAppID = string.Empty;
        public static SettingViewInfo curSettingViewInfo = new SettingViewInfo();
        public static SettingViewInfo primarySettingViewInfo = new SettingViewInfo();
        public static SettingViewInfo secondarySettingViewInfo = new SettingViewInfo();

        private static string? pkg_path = null;
        /// <summary>
        /// Same string as CommonDefines.CsSp_AppID and CsSp_Package_Name. PKG_PATH looks up the
        /// package by this id.
        /// </summary>
        public static readonly string PKG_ID = "com.quavilor.tv.CSSP";
    }
}
