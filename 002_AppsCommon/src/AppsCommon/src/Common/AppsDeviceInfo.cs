/*
 * Keeps one shared snapshot of TV settings read from vconf keys and system info: language, model,
 * country, accessibility flags, lite mode, parental lock and add-to-home type. Parts of it stay
 * current through vconf change callbacks that InitDeviceInfo registers. Until Init is called,
 * every property keeps its default value. A language change raises OnChangedEvent so listeners can
 * reload data. When the terms were not agreed at init, an access token change also leads to
 * OnChangedEvent, but only after a five-second timer has polled until the country code, token,
 * model id and device id are all non-empty.
 */
using System;
using System.Timers;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsDeviceInfo
    {
        public delegate void AppsDeviceInfoDelegate();

        // call this function if something changed between previous setting and current.
        // when vconf db change callback called, we need call oneventchanged
        public event AppsDeviceInfoDelegate OnChangedEvent;

        /// <summary>
        /// Exposed read-only through AddToHomePkgName; it is read once in InitDeviceInfo and no
        /// callback updates it.
        /// </summary>
        private string addToHomeType;
        /// <summary>
        /// Kept current by OnHighConstrastChange, and OnEnlargeChange does the same for enlarge;
        /// neither raises OnChangedEvent.
        /// </summary>
        private bool highContrast;
        private bool enlarge;
        /// <summary>
        /// The pending retry timer, or null when none is pending; CreateTimer stops any old one
        /// first, so at most one exists at a time.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Created eagerly. The constructor is public, so other instances can exist, each with its
        /// own state and its own callbacks if Init is called on it.
        /// </summary>
        private static AppsDeviceInfo instance = new AppsDeviceInfo();

        public AppsDeviceInfo()
        {
        }

        public static AppsDeviceInfo Instance { get { return instance; } }

        public string Modelid { get; set; }

        public string Countrycode { get; set; }

        public string Language { get; set; }

        public string Resolution { get; set; }
        public string Firmcode { get; set; }
        public bool IsReversed { get; set; }
        public bool bLiteMode { get; set; }
        public bool IsHotelMode { get; set; }

        public bool IsRemovableByCountry { get; set; }
        public bool bParentalLock { get; set; }
        /// <summary>
        /// Set to false in InitDeviceInfo; nothing in this class sets it to true.
        /// </summary>
        public bool bAppsTabCacheExist { get; set; }

        public string AddToHomePkgName
        {
            get
            {
                return addToHomeType;
            }
        }

        public bool HighContrast
        {
            get
            {
                return highContrast;
            }
        }

        public bool Enlarge
        {
            get
            {
                return enlarge;
            }
        }
        public void Init()
        {
            InitDeviceInfo ();
        }

        /// <summary>
        /// Language must be assigned before IsOSDReversed runs, because that method reads Language.
        /// </summary>
        public void InitDeviceInfo()
        {
            AppsCommonLogger.Debug("InitDeviceInfo");
            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            Modelid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_MODELID);
            Countrycode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE);
            // A constant from the defines, not a value read from the device.
            Resolution = AppsCommonDefine.RESOLUTION;
            Firmcode = WasWrapper.GetInfolinkVer();

            VconfWrapper.NotifyKeyChanged (AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE, OnLanguageChange, null);
            VconfWrapper.NotifyKeyChanged (AppsCommonDefine.DB_COMSS_COUNTRYCODE, OnCountryCodeChange, null);

            VconfWrapper.NotifyKeyChanged (AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST, OnHighConstrastChange, null);
            VconfWrapper.NotifyKeyChanged (AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM, OnEnlargeChange, null);
            // Convert.ToBoolean on an int gives false only for 0, so any non-zero vconf value
            // counts as on.
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));

            // The token listener is registered only when this value is exactly 0; if the terms
            // were already agreed, token changes never raise OnChangedEvent.
            int is_agree = VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE);
            if (is_agree == 0)
            {
                // terms not agree, listen DB_COMSS_ATOKEN change event and check support store or not later after product agree and send atoken to ccc server ok.
                AppsCommonLogger.Debug("Terms not agree,  need listen atoken change event.");
                VconfWrapper.NotifyKeyChanged (AppsCommonDefine.DB_COMSS_ATOKEN, OnAtokenChange, null);
            }

            IsReversed = IsOSDReversed ();
            AppsCommonLogger.Debug("IsReversed :" + IsReversed);

            bLiteMode = IsLiteMode ();
            AppsCommonLogger.Debug("bLiteMode:" + bLiteMode);

            bAppsTabCacheExist = false;
            bParentalLock = CheckParentalLock ();
            IsRemovableByCountry = GetRemovableByCountry();
            AppsCommonLogger.Debug("IsRemovableByCountry : " + IsRemovableByCountry);

            addToHomeType = VconfWrapper.GetString(AppsCommonDefine.DB_ADDTOHOME_TYPE);
            AppsCommonLogger.Debug("addToHomeType :" + addToHomeType);
        }

        /// <summary>
        /// Ignores a null read and an unchanged value. Language is stored before IsOSDReversed is
        /// called, and the culture is updated before the event is raised, so listeners see the new
        /// direction and culture.
        /// </summary>
        private void OnLanguageChange(IntPtr node, IntPtr userNode)
        {
            string newLangStr = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            AppsCommonLogger.Debug("Previous Language:" + Language + ", Current Language:" + newLangStr);

            if (newLangStr != null && newLangStr != Language)
            {
                AppsCommonLogger.Debug("Lang Changed");
                Language = newLangStr;
                IsReversed = IsOSDReversed ();
                AppsCommonLogger.Debug("UpdateCulture");
                AppsLanguageResources.UpdateCulture ();
                AppsCommonLogger.Debug("Refresh AppsTab data");
                OnChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Unlike the language handler, a null read is stored when it differs from the old value,
        /// and no event is raised.
        /// </summary>
        private void OnCountryCodeChange(IntPtr node, IntPtr userNode)
        {
            string countryCode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE);
            AppsCommonLogger.Debug("Previous countrycode:" + Countrycode + ", Current countrycode:" + countryCode);

            if (countryCode != Countrycode)
            {
                AppsCommonLogger.Debug("countrycode Changed");
                Countrycode = countryCode;
            }
        }

        /// <summary>
        /// An empty or null token, for example one that was just cleared, is ignored. Exceptions
        /// are logged and swallowed, so nothing propagates out of the vconf callback.
        /// </summary>
        private void OnAtokenChange(IntPtr node, IntPtr userNode)
        {
            try
            {
                //atoken changed, check store support or not.
                string atoken = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_ATOKEN);
                AppsCommonLogger.Debug("atoken is empty = " + string.IsNullOrEmpty(atoken));
                if (!string.IsNullOrEmpty(atoken))
                {
                    AppsCommonLogger.Debug("Atoken is changed.");
                    CheckRefreshAppsTabData();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Reads all four keys afresh. If any is null or empty, it schedules another attempt in 5
        /// s; otherwise it updates Modelid and raises OnChangedEvent. Example: the token is set but
        /// the device id is still empty, so a timer starts, TimerTick fires after 5000 ms and this
        /// runs again, repeating until all four are present. An exception ends the loop without a
        /// retry.
        /// </summary>
        private void CheckRefreshAppsTabData()
        {
            try
            {
                string country_code = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE);
                string atoken = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_ATOKEN);
                string modelid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_MODELID);
                string duid = VconfWrapper.GetString (AppsCommonDefine.DB_COMSS_DUID);
                if (string.IsNullOrEmpty (country_code) || string.IsNullOrEmpty (atoken) || string.IsNullOrEmpty (modelid) || string.IsNullOrEmpty (duid))
                {
                    AppsCommonLogger.Debug("countryCode or atoken or modelid or duid is empty,  wait 5 second then try again.");
                    CreateTimer();
                }
                else
                {
                    // Only the model id is refreshed here; the country code read above is not
                    // stored into Countrycode.
                    Modelid = modelid;
                    AppsCommonLogger.Debug("Refresh Apps Tab data.");
                    OnChangedEvent?.Invoke();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// System.Timers.Timer repeats by default, so TimerTick stops it on its first tick to make
        /// it one-shot. Elapsed runs on a thread-pool thread, so the retry and OnChangedEvent may
        /// run off the thread that registered the callbacks.
        /// </summary>
        private void CreateTimer()
        {
            StopTimer();
            AppsCommonLogger.Debug("CreateTimer! ");
            timer = new Timer(5000); // delay five second to try again.
            timer.Elapsed += new ElapsedEventHandler(TimerTick);
            timer.Start();
        }

        private void StopTimer() // for stop
        {
            AppsCommonLogger.Debug("StopTimer! ");
            if (timer != null)
            {
                timer.Stop();
                // Removing a new delegate instance works because delegates compare equal when
                // their target and method match.
                timer.Elapsed -= new ElapsedEventHandler(TimerTick);
                timer.Dispose();
                timer = null;
            }
        }

        private void TimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Debug("TimerTick! ");
            StopTimer();
            CheckRefreshAppsTabData();
        }

        /// <summary>
        /// Returns false if the query throws, so a failure reads as no network.
        /// </summary>
        public bool GetNetworkStatus()
        {
            AppsCommonLogger.Debug("GetNetworkStatus");
            bool networkStatus = false;
            try
            {
                networkStatus = FSNetworkUtil.FlagNetworkConnected();
                AppsCommonLogger.Debug("GetNetworkStatus networkStatus = " + networkStatus);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
            return networkStatus;
        }

        private void OnHighConstrastChange(IntPtr node, IntPtr userData)
        {
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            AppsCommonLogger.Debug("OnHighConstrastChange: " + highContrast);
        }

        private void OnEnlargeChange(IntPtr node, IntPtr userData)
        {
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            AppsCommonLogger.Debug("OnEnlargeChange:" + enlarge);
        }

        /// <summary>
        /// Matches language code prefixes that include the underscore: "ar_AE" and "ckb_IQ" give
        /// true, while "en_US", or "ar" with no underscore, gives false.
        /// </summary>
        private bool IsOSDReversed()
        {
            AppsCommonLogger.Debug("Language = " + Language);
            if (Language != null)
            {
                if (Language.StartsWith("ur_") || Language.StartsWith("fa_") ||
                    Language.StartsWith("ar_") || Language.StartsWith("he_") ||
                    Language.StartsWith("ckb_"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the exact value 1 counts as lite mode; any other value gives false.
        /// </summary>
        private bool IsLiteMode()
        {
            int platformSmartType = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.KEY_PLATFORM_SMART_TYPE); //701
            AppsCommonLogger.Debug("platformSmartType = " + platformSmartType);
            if (platformSmartType == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queried on every call, not cached; an exception gives false.
        /// </summary>
        public bool IsRoundCornerSupport()
        {
            bool isRoundCornerSupport = false;
            try
            {
                isRoundCornerSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                AppsCommonLogger.Debug("isRoundCornerSupport = " + isRoundCornerSupport);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception = " + e.Message);
            }
            return isRoundCornerSupport;
        }

        /// <summary>
        /// Starts as true, so a failed read is treated as locked.
        /// </summary>
        public static bool CheckParentalLock()
        {
            AppsCommonLogger.Debug("");
            bool ret = true;
            try
            {
                ret = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.ToString());
            }
            AppsCommonLogger.Debug("ret =" + ret);
            return ret;
        }

        /// <summary>
        /// Exact, case-sensitive match: "True", null, empty or any other string gives false, as
        /// does an exception.
        /// </summary>
        private bool GetRemovableByCountry()
        {
            try
            {
                AppsCommonLogger.Debug("");
                string removableByCountryStr = VconfWrapper.GetString("db/was/removable_by_country"); // "false" or "true"
                AppsCommonLogger.Debug("removable_by_country value = " + removableByCountryStr);
                if (removableByCountryStr == "true")
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception = " + e.Message);
            }
            return false;
        }
    }
}
