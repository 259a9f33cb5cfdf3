/*
 * Gathers device and settings values (model, country, language, firmware, memory, accessibility
 * flags, parental lock) into one DeviceInfo object and keeps some of them current. Init loads
 * everything through InitDeviceInfo, then registers vconf key-change callbacks. Those callbacks
 * reread their key, update the cached field and, for most keys, raise an EventMediator event so
 * other code can react. The language helpers reread the language key on every call and reshape its
 * locale string. Memory figures are parsed from a "used/total" string and adjusted further when
 * the wall feature is supported.
 */
using Tizen.TV.Service.Flux.SAF;
using System;
using System.Globalization;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonStore
{
    public class DeviceInfo
    {
        public DeviceInfo()
        {
        }

        /// <summary>
        /// Instance and GetInstance both return the static object created when the type loads; the
        /// public constructor can still create separate, uninitialized objects.
        /// </summary>
        public static DeviceInfo Instance
        {
            get { return instance; }
        }

        public static DeviceInfo GetInstance()
        {
            return instance;
        }

        public string Modelid { get; set; }

        public string ProductName { get; set; }

        public string Countrycode { get; set; }

        public string Lang { get; set; }

        public string Resolution { get; set; }

        public string Firmcode { get; set; }

        public string Duid { get; set; }

        public string ShareResPath { get; set; }

        public long UsedMemory { get; set; }

        public long AvailableMemory { get; set; }

        public long TotalMemory { get; set; }

        public bool LiteMode { get; set; }

        public bool IsReversed { get; set; }

        public bool IsHotelMode { get; set; }

        public bool IsSeroMode { get; set; }

        public bool IsRemovableByCountry { get; set; }

        public bool bParentalLock { get; set; }
        /// <summary>
        /// Filled once in InitDeviceInfo from a custom integer in the system configuration; no
        /// callback refreshes it.
        /// </summary>
        public long MovieRemoveThreshold { get; set; }

        /// <summary>
        /// Backed by addToHomeType, which is set only in InitDeviceInfo and never refreshed by a
        /// key-change callback.
        /// </summary>
        public string AddToHomePkgName { get { return addToHomeType; } }

        /// <summary>
        /// HighContrast and Enlarge are refreshed by OnHighConstrastChange and OnEnlargeChange, so
        /// they follow the setting after Init.
        /// </summary>
        public bool HighContrast { get { return highContrast; } }

        public bool Enlarge { get { return enlarge; } }

        public bool TTSOn { get { return bTTSOn; } }

        private static DeviceInfo instance = new DeviceInfo();

        /// <summary>
        /// Compared against the wall content size, scaled by 1000, in UpdateMemoryInfo, and kept in
        /// the same units as AvailableMemory.
        /// </summary>
        private long MAX_WALL_CONTENTS_SIZE = 7340032000L;

        private bool highContrast;
        private bool enlarge;
        private string addToHomeType;
        private bool bTTSOn;
        /// <summary>
        /// InitDeviceInfo must run before the callbacks are registered, because OnLanguageChange
        /// compares the new value against the Lang field loaded there.
        /// </summary>
        public void Init()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            InitDeviceInfo();

            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_WIDGET_LANGUAGE, OnLanguageChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST, OnHighConstrastChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM, OnEnlargeChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS, OnTTSChange, null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SETTING_PARENTAL_LOCK, OnParentalLockStateChanged, null);
        }
        /// <summary>
        /// The order matters: Lang is read before IsOSDReversed, which calls Lang.StartsWith and so
        /// needs it set.
        /// </summary>
        public void InitDeviceInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

           
            LiteMode = IsLiteMode();
            AppsLogger.Log("liteMode:" + LiteMode, AppsLogger.LogLevel.LOG_ERROR);

            Modelid = VconfWrapper.GetString(CommonDefines.DB_COMSS_MODELID);
            AppsLogger.Log("Modelid :" + Modelid, AppsLogger.LogLevel.LOG_ERROR);

            Countrycode = VconfWrapper.GetString(CommonDefines.DB_COMSS_COUNTRYCODE);
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE);

            Resolution = CommonDefines.RESOLUTION;
            Firmcode = WasWrapper.GetInfolinkVer();
            AppsLogger.Log("infolink version:" + Firmcode, AppsLogger.LogLevel.LOG_ERROR);

            Duid = VconfWrapper.GetString(CommonDefines.DB_COMSS_DUID);

            // The vconf value is an int; any nonzero value becomes true.
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            addToHomeType = VconfWrapper.GetString(CommonDefines.DB_ADDTOHOME_TYPE);
            AppsLogger.Log("addToHomeType :" + addToHomeType, AppsLogger.LogLevel.LOG_ERROR);

            // A malformed memory string throws here uncaught, which stops InitDeviceInfo and,
            // through it, Init before any callback is registered.
            UpdateMemoryInfo();

            MovieRemoveThreshold = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/store_mode_movie_removal_threshold");

            //Init isReverse attribute
            IsReversed = IsOSDReversed();
            AppsLogger.Log("IsReversed :" + IsReversed, AppsLogger.LogLevel.LOG_ERROR);

            ShareResPath = CommonOperation.GetPkgSharedResPath("com.quavilor.tv.store");
            AppsLogger.Log("ShareResPath :" + ShareResPath, AppsLogger.LogLevel.LOG_ERROR);

            bTTSOn = VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS);
            AppsLogger.Log("bTTSOn :" + bTTSOn + ",GetVconfBool:" + VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS), AppsLogger.LogLevel.LOG_ERROR);
            // This method always resets IsSeroMode to false; only its public setter can change it
            // afterwards.
            IsSeroMode = false;
            ProductName = CommonStatusFunction.GetProductName();
            IsRemovableByCountry = GetRemovableByCountry();

            AppsLogger.Log("IsRemovableByCountry : " + IsRemovableByCountry, AppsLogger.LogLevel.LOG_ERROR);

            // CheckParentalLock reports true when the read throws, so a failed read starts with
            // the lock treated as on.
            bParentalLock = CheckParentalLock();
        }

        /// <summary>
        /// Returns the stored value only when it is non-null and non-empty; an empty value, a null
        /// value or an exception all give null.
        /// </summary>
        public string GetPreHwduid()
        {
            AppsLogger.Log("GetPreHwduid In", AppsLogger.LogLevel.LOG_ERROR);

            try
            {
                string preHwduid = VconfWrapper.GetString(CommonDefines.DB_COMSS_PRE_HWDUID);
                AppsLogger.Log("GetPreHwduid preHwduid = " + preHwduid, AppsLogger.LogLevel.LOG_ERROR);
                if (preHwduid != null && preHwduid != "")
                {
                    return preHwduid;
                }
            }
            catch(Exception e)
            {
                AppsLogger.Log("GetPreHwduid Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            return null;
        }

        private bool GetRemovableByCountry()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                // Only the exact, case-sensitive string "true" gives true; "True", an empty value
                // or an exception all give false.
                string strGetRemovableByCountry = VconfWrapper.GetString("db/was/removable_by_country");
                AppsLogger.Log("removable_by_country value = " + strGetRemovableByCountry, AppsLogger.LogLevel.LOG_ERROR);
                if(strGetRemovableByCountry == "true")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return false;
        }

        /// <summary>
        /// Example: "300/1000" gives UsedMemory 300, TotalMemory 1000 and AvailableMemory 700. A
        /// string without '/' makes Substring(0, -1) throw ArgumentOutOfRangeException, and a
        /// non-numeric part makes long.Parse throw.
        /// </summary>
        public void UpdateMemoryInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string localMemory = WasWrapper.GetUsedMemoryByte();
            AppsLogger.Log("localMemory=" + localMemory, AppsLogger.LogLevel.LOG_ERROR);
            UsedMemory = long.Parse(localMemory.Substring(0, localMemory.IndexOf('/')), CultureInfo.InvariantCulture);
            TotalMemory = long.Parse(localMemory.Substring(localMemory.IndexOf('/') + 1), CultureInfo.InvariantCulture);
            AvailableMemory = TotalMemory - UsedMemory;
            AppsLogger.Log("UsedMemory=" + UsedMemory + ", TotalMemory =" + TotalMemory +
                ", AvailableMemory =" + AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);

            if (CommonStatusFunction.IsTheWallSupport())
            {
                AppsLogger.Log("Old this.UsedMemory = " + UsedMemory, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("Old this.AvailableMemory = " + AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);

                // The vconf size is scaled by 1000, in long arithmetic so it cannot overflow int,
                // to match the memory units. Example: with a scaled size of 2,000,000,000 and
                // UsedMemory 3,000,000,000, UsedMemory becomes 1,000,000,000.
                long retVal = GetReadVconfValueForWALL();
               
                retVal = retVal*1000;
                UsedMemory = ((UsedMemory - retVal) > 0) ? (UsedMemory - retVal) : 0;

                // Only the part of the wall maximum not yet used is removed from free space.
                // Example: 10,000,000,000 - (7,340,032,000 - 2,000,000,000) = 4,659,968,000. Both
                // results are clamped at 0.
                long AvailableMemoryTemp = (AvailableMemory - (MAX_WALL_CONTENTS_SIZE - retVal));
                AvailableMemory = (AvailableMemoryTemp > 0) ? AvailableMemoryTemp : 0;

                AppsLogger.Log("New this.UsedMemory = " + UsedMemory, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("New this.AvailableMemory = " + AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);
            }

        }

        /// <summary>
        /// The int read is widened to long; an exception yields 0, which leaves the memory figures
        /// unchanged apart from the reserved maximum.
        /// </summary>
        private long GetReadVconfValueForWALL()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                int readVconfValue = VconfWrapper.GetInt("memory/ambientscreen/wallcontentsize");
                AppsLogger.Log("readVconfValue = " + readVconfValue, AppsLogger.LogLevel.LOG_ERROR);
                return readVconfValue;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return 0;
        }

        /// <summary>
        /// Also overwrites Lang, the value OnLanguageChange and IsOSDReversed depend on. Examples:
        /// "en_US.UTF-8" gives "en"; "fr_CA.UTF-8" gives "fr-US"; "zh_TW.UTF-8" gives "zh-TW". A
        /// null key gives the default "en".
        /// </summary>
        public string GetLanguage()
        {
            string strLang = "en";
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE);
            AppsLogger.Log("this.Lang: " + Lang, AppsLogger.LogLevel.LOG_ERROR);

            if (Lang != null)
            {
                string lang = Lang;
                // Any suffix after the first '.' is removed before matching, so the exact
                // comparisons below see values like "es_MX".
                int fireIndex = lang.IndexOf('.');
                if (fireIndex != -1)
                {
                    lang = lang.Substring(0, fireIndex);
                }

                if (lang == "fr_CA") //Canada
                {
                    lang = "fr-US";
                }
                else if(lang == "es_MX") //Mexico
                {
                    lang = "es-US";
                }
                else if(lang == "pt_BR") //Brazil
                {
                    lang = "pt-US";
                }
                else if(lang == "en_GB") //England
                {
                    lang = "en-GB";
                }
                else if(lang == "zh_CN") //China
                {
                    lang = "zh-CN";
                }
                else if(lang == "zh_HK") //Hong Kong
                {
                    lang = "zh-HK";
                }
                else if(lang == "zh_TW") //Taiwan
                {
                    lang = "zh-TW";
                }
                else
                {
                    // All other locales keep only the part before the first '_'; a value without
                    // '_' passes through unchanged.
                    int index = lang.IndexOf('_');
                    if (index != -1)
                    {
                        lang = lang.Substring(0, index);
                    }
                }

                strLang = lang;
            }

            AppsLogger.Log("strLang: " + strLang, AppsLogger.LogLevel.LOG_ERROR);
            return strLang;
        }

        /// <summary>
        /// Returns the locale without its '.' suffix, e.g. "ko_KR.UTF-8" gives "ko_KR". When the
        /// value has no '.', or is null, the default "en" is returned instead. Like GetLanguage,
        /// this also overwrites Lang.
        /// </summary>
        public string GetLanguageCode()
        {
            string strLangCode = "en";
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE);
            AppsLogger.Log("this.Lang: " + Lang, AppsLogger.LogLevel.LOG_ERROR);
            if (Lang != null)
            {
                string lang = Lang;
                int fireIndex = lang.IndexOf('.');
                if (fireIndex != -1)
                {
                    strLangCode = lang.Substring(0, fireIndex);
                }
            }
            AppsLogger.Log("strLangCode: " + strLangCode, AppsLogger.LogLevel.LOG_ERROR);
            return strLangCode;
        }

        /// <summary>
        /// Like the other key callbacks, this ignores the node argument and rereads the key from
        /// vconf. It then passes the new value as the event payload.
        /// </summary>
        private void OnHighConstrastChange(IntPtr node, IntPtr userData)
        {
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            AppsLogger.Log("OnHighConstrastChange: " + highContrast, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_HIGH_CONTRAST_CHANGE", highContrast);
        }

        private void OnEnlargeChange(IntPtr node, IntPtr userData)
        {
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            AppsLogger.Log("OnEnlargeChange:" + enlarge, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_ENLARGE_CHANGE", enlarge);
        }

        /// <summary>
        /// Reinitializes the TTS wrapper only when TTS turns on; turning it off just updates the
        /// flag. No event is raised.
        /// </summary>
        private void OnTTSChange(IntPtr node, IntPtr userData)
        {
            bTTSOn = VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS);
            if(bTTSOn)
            {
                AppsTTSWrapper.GetInstance().Init();
            }
            AppsLogger.Log("bTTSOn:" + bTTSOn, AppsLogger.LogLevel.LOG_ERROR);

        }

        /// <summary>
        /// Acts only when the value differs from the cached Lang. It updates Lang first, then
        /// clears the store's local storage, then raises the app-exit event.
        /// </summary>
        private void OnLanguageChange(IntPtr node, IntPtr userNode)
        {
            string lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE);
            AppsLogger.Log("Previous lang:" + Lang + ", Current lang:" + lang, AppsLogger.LogLevel.LOG_ERROR);
            if (lang != Lang)
            {
                AppsLogger.Log("Lang Changed, exit store!", AppsLogger.LogLevel.LOG_ERROR);
                Lang = lang;
                StoreLocalStorage.Instance.Clear();
                EventMediator.Trigger("EVENT_EXIT_APP", null);
            }
        }

        /// <summary>
        /// Matches right-to-left language prefixes, and the underscore is part of each match. A
        /// bare "ar" without a region therefore gives false.
        /// </summary>
        private bool IsOSDReversed()
        {
            AppsLogger.Log("Lang = " + Lang, AppsLogger.LogLevel.LOG_ERROR);

            if (Lang.StartsWith("ur_") || Lang.StartsWith("fa_") || Lang.StartsWith("ar_") || Lang.StartsWith("he_") || Lang.StartsWith("ckb_"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the value 1 counts as lite; 0 and any other value give false.
        /// </summary>
        private bool IsLiteMode()
        {
           
            int platformSmartType = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.SYSTEM_INFO_KEY_INT_OS_TYPE);
            AppsLogger.Log("platformSmartType = " + platformSmartType, AppsLogger.LogLevel.LOG_ERROR);
           
            if(platformSmartType == 1)//platformSmartType = 1 -> LITE , 0-> SMART
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The custom key is read on every call; a missing key or any exception leaves the result
        /// false.
        /// </summary>
        public bool IsRoundCornerSupport()
        {
            bool isRoundCornerSupport = false;
            try
            {
                isRoundCornerSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                AppsLogger.Log("isRoundCornerSupport = " + isRoundCornerSupport, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return isRoundCornerSupport;
        }

        /// <summary>
        /// Static, so it can be called without the instance. Unlike most reads here, it defaults to
        /// true, so a failing read reports the lock as on.
        /// </summary>
        public static bool CheckParentalLock()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            
            bool ret = true;
            try
            {
                ret = VconfWrapper.GetBool(CommonDefines.DB_SETTING_PARENTAL_LOCK);
            }
            catch(Exception e)
            {
                AppsLogger.Log("exception: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            }
            AppsLogger.Log("ret =" + ret, AppsLogger.LogLevel.LOG_ERROR);
            return ret;
        }


        /// <summary>
        /// The event carries no payload, so listeners must read bParentalLock to learn the new
        /// state. Unlike CheckParentalLock, this read is not wrapped in a try block.
        /// </summary>
        private void OnParentalLockStateChanged(IntPtr node, IntPtr userData)
        {
            bParentalLock = VconfWrapper.GetBool(CommonDefines.DB_SETTING_PARENTAL_LOCK);
            
            AppsLogger.Log("bParentalLock = " + bParentalLock, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_PARENTALLOCK_STATUS_CHANGED", null);
        }
    }
}
