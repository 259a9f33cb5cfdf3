/*
 * Caches TV system settings for the search service and keeps the cache current through change
 * callbacks. Each cached field starts at a sentinel: "" for strings, -1 for ints, null or false
 * for flags. A getter reads the platform value only while its field still holds the sentinel.
 * SetChangedCbEvents registers handlers that overwrite these fields when a setting changes.
 * Several handlers also raise EventMediator events so other parts of the service can react. A few
 * getters skip the cache and read the platform on every call, such as the access token, program
 * lock and reset flags.
 */
using System;
using Tizen.TV.Service.CommonSearch;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Sso;
using Tizen.TV.System.Information;
using static Tizen.TV.Service.CommonSearch.CommonDefine;
using static Tizen.TV.Service.CommonSearch.CommonFunction;
using static Tizen.TV.Service.CommonSearch.StateMachine;
namespace Tizen.TV.Service.CommonSearch
{
    class SystemSettingsWrapper
    {
        /// <summary>
        /// Shared instance; the private constructor means this is the only instance.
        /// </summary>
        public static SystemSettingsWrapper Instance = new SystemSettingsWrapper();
        /// <summary>
        /// String caches use "" to mean "not read yet". A setting whose real value is empty is
        /// therefore read again on every getter call.
        /// </summary>
        string menuLanguage = "";
        string ipControl = "";
        string mvpdType = "";
        /// <summary>
        /// Int caches use -1 to mean "not read yet". A real value of -1 likewise causes a fresh
        /// read each time.
        /// </summary>
        int enlarge = -1;
        int keyboardLanguage = -1;
        int highContrast = -1;
        string psId = "";
        string duId = "";
        string infoLinkVersion = "";
        string countryCode = "";
        /// <summary>
        /// Null until the agreement state is first computed, either by the rating-level callback or
        /// by GetViewingHistoryPrivacy.
        /// </summary>
        bool? viewingHistoryPrivacy = null;
        /// <summary>
        /// False doubles as "not read yet", so GetTtsSupport reads the platform again whenever
        /// support is off.
        /// </summary>
        bool ttsSupport = false;
        string ugConfig = "";
        string modelId = "";

        private SystemSettingsWrapper()
        { 
        }

        /// <summary>
        /// Until this runs, cached values are never refreshed after their first read. Several keys
        /// share a handler: two reset keys go to OnSetupChanged, and six keys go to
        /// OnUpDateBixbyTVInfoData.
        /// </summary>
        public void SetChangedCbEvents()
        {
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE, OnKeyboardLanguageChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.LOCALE_LANGUAGE, OnChangeLanguage, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.Accessibility_TtsSupport, OnChangeTtsSupport, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_HIGHCONSTRAST_SUPPORT, OnChangeHighConstrast, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_FONTENLARGE_SUPPORT, OnChangeEnlarge, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET, OnSetupChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SMARTHUB_RESET_SEARCH_ALL, OnSetupChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_CONTENT_PROVIDER, OnProvideChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_ATOKEN, OnAtokenChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.TV_INFO_COUNTRY_IP_CONTROL, OnChangeIpControl, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.TV_INFO_MVPD_TYPE, OnChangeMvpdType, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_CHANNEL_INFO_UPDATE_CHECK, OnChannelInfoChanged, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.TV_INFO_MSO_CONFIG, OnChangeMSOConfig, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_PS_ID, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_DU_ID, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_INFO_LINK_VERSION, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_PROGRAM_LOCK, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_EMC, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.TV_INFO_COUNTRY_IP_CONTROL, OnUpDateBixbyTVInfoData, IntPtr.Zero);
            // The rating-level change is used only as a trigger. The handler ignores the key and
            // asks the terms service for the viewing agreement instead.
            SystemSettings.SetChangedCb(SystemSettingsKey.VD_CD_RATING_LEVEL_Setting_Changed, OnChangeViewingHistoryPrivacy, IntPtr.Zero);
            SystemSettings.SetChangedCb(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, OnChangeUGConfig, IntPtr.Zero);
        }

        /// <summary>
        /// Reads the new value only for the log line; the raised event carries no payload.
        /// </summary>
        void OnChannelInfoChanged(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueInt(key, out int value);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + value + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_CHANNEL_INFO);
        }

        /// <summary>
        /// Reads the value only for logging. The cached psId, duId and ipControl fields are not
        /// changed here, so their getters keep returning the earlier value.
        /// </summary>
        void OnUpDateBixbyTVInfoData(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out string value);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + value + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO);
        }

        /// <summary>
        /// Refreshes the cache behind GetIpControl; this handler raises no event.
        /// </summary>
        void OnChangeIpControl(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out ipControl);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + ipControl + "]");
        }

        void OnChangeMvpdType(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out mvpdType);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + mvpdType + "]");
        }

        /// <summary>
        /// isagreed starts at 0. If GetInstance returns null, the null-conditional call is skipped
        /// and the flag becomes false. If the agreement call writes, say, 1, the flag becomes true,
        /// since any value above zero counts as agreed.
        /// </summary>
        void OnChangeViewingHistoryPrivacy(SystemSettingsKey key, IntPtr userData)
        {
            int isagreed = 0;
            SearchLogger.Log("in");
            Tizen.TV.Device.Terms.Terms.GetInstance()?.GetDisclaimerItemAgreement("viewing", ref isagreed);
            SearchLogger.Log("isagreed: " + isagreed);
            viewingHistoryPrivacy = isagreed > 0;
        }

        void OnChangeUGConfig(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out ugConfig);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + ugConfig + "]");
        }

        void OnChangeLanguage(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out menuLanguage);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + menuLanguage + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED);
        }

        /// <summary>
        /// Refreshes the cached flag and initializes TTS the first time support turns on. The
        /// shared StateMachine.EnterPointState.isTTSInit flag prevents a second Init. Turning
        /// support off only updates the cache; nothing is torn down.
        /// </summary>
        void OnChangeTtsSupport(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueBool(key, out ttsSupport);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + ttsSupport + "]");
            if (ttsSupport)
            {
                if (!StateMachine.EnterPointState.isTTSInit)
                {
                    SearchLogger.Log("start init tts");
                    TtsWrapper.GetInstance().Init();
                    SearchLogger.Log("end init tts");
                    StateMachine.EnterPointState.isTTSInit = true;
                }
                else
                {
                    SearchLogger.Log("tts has init, do nothing");
                }
            }
        }

        void OnChangeEnlarge(SystemSettingsKey key, IntPtr userData)
        {
            // The new value is cached and also sent as the event payload, so listeners need not
            // call GetEnlarge.
            SystemSettings.GetValueInt(key, out enlarge);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + enlarge + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_ENLARGE, enlarge);
        }

        void OnChangeHighConstrast(SystemSettingsKey key, IntPtr userData)
        {
            // Same pattern as enlarge: the cache is updated and the value is passed with the
            // event.
            SystemSettings.GetValueInt(key, out highContrast);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + highContrast + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_HIGH_CONTRAST, highContrast);
        }

        /// <summary>
        /// A provider change closes search only when the caller ID matches the search-all app name.
        /// For any other caller, the change is just logged.
        /// </summary>
        void OnProvideChanged(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out string value);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + value + "]");
            SearchLogger.Log("-----callerID: " + GetCallerID());
            if (GetCallerID() == GetSearchAllAppName())
            {
                EventMediator.Trigger(Event.COMMONSEARCH_EXIT);
            }
        }

        /// <summary>
        /// Logs the new value and asks listeners to refresh TV info; nothing is cached.
        /// </summary>
        void OnChangeMSOConfig(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out string value);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + value + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO);
        }

        /// <summary>
        /// Shared by both reset keys. Either change raises the same reset event, regardless of the
        /// value read.
        /// </summary>
        void OnSetupChanged(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueInt(key, out int value);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + value + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET);
        }

        /// <summary>
        /// Updates the keyboard language cache silently; no event is raised.
        /// </summary>
        void OnKeyboardLanguageChanged(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueInt(key, out keyboardLanguage);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + keyboardLanguage + "]");
        }

        /// <summary>
        /// The token itself is never logged or cached, only whether it is empty. GetAToken reads it
        /// fresh each time.
        /// </summary>
        void OnAtokenChanged(SystemSettingsKey key, IntPtr userData)
        {
            SystemSettings.GetValueString(key, out string value);
            SearchLogger.Log("SystemSettingsKey." + key.ToString() + " value changed to [" + (string.IsNullOrEmpty(value) ? "<empty>" : "<hidden>") + "]");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO);
        }

        /// <summary>
        /// Reads the platform only while the cache is still "". Afterwards, only OnChangeIpControl
        /// changes the value.
        /// </summary>
        public string GetIpControl()
        {
            if (ipControl == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.TV_INFO_COUNTRY_IP_CONTROL, out ipControl);
            }
            SearchLogger.Log("value: " + ipControl);
            return ipControl;
        }

        /// <summary>
        /// No handler updates psId, so once a non-empty value is read it stays for the life of the
        /// instance.
        /// </summary>
        public string GetPsId()
        {
            if (psId == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_PS_ID, out psId);
            }
            SearchLogger.Log("value: " + psId);
            return psId;
        }

        /// <summary>
        /// Like psId, duId is cached after the first non-empty read and never refreshed.
        /// </summary>
        public string GetDuId()
        {
            if (duId == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_DU_ID, out duId);
            }
            SearchLogger.Log("value: " + duId);
            return duId;
        }

        /// <summary>
        /// Not cached; the Sso library is asked on every call.
        /// </summary>
        public string GetGuid()
        {
            return Tizen.TV.Service.Sso.Sso.GetGuid();   
        }

        /// <summary>
        /// Cached after the first non-empty read; the TV info callback on this key does not refresh
        /// it.
        /// </summary>
        public string GetInfoLinkVersion()
        {
            if (infoLinkVersion == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_INFO_LINK_VERSION, out infoLinkVersion);
            }
            SearchLogger.Log("value: " + infoLinkVersion);
            return infoLinkVersion;
        }

        public string GetMvpdType()
        {
            if (mvpdType == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.TV_INFO_MVPD_TYPE, out mvpdType);
            }
            SearchLogger.Log("value: " + mvpdType);
            return mvpdType;
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a null left by a failed read is also retried. No callback watches
        /// this key, so the first non-empty code is kept.
        /// </summary>
        public string GetCountrycode()
        {
            SearchLogger.Log("countryCode: " + countryCode);
            if (string.IsNullOrEmpty(countryCode))
            {
                SystemSettings.GetValueString(SystemSettingsKey.ISO3166_COUNTRY_CODE, out countryCode);
                SearchLogger.Log("countryCode: " + countryCode);
            }

            return countryCode;
        }

        /// <summary>
        /// Returns the locale up to its first '.'. For example, "en_US.UTF-8" has its dot at index
        /// 5, giving "en_US". A value with no dot is returned whole.
        /// </summary>
        public string GetLanguage()
        {
            if (menuLanguage == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.LOCALE_LANGUAGE, out menuLanguage);
            }
            SearchLogger.I("menuLanguage: " + menuLanguage);

            string language = "";
            int valueIndex = menuLanguage.IndexOf('.');
            if (valueIndex != -1)
            {
                language = menuLanguage.Substring(0, valueIndex);
            }
            else
            {
                language = menuLanguage;
            }
            SearchLogger.I("language: " + language);
            return language;
        }

        /// <summary>
        /// Reads the EMC key as an int on every call, with no caching.
        /// </summary>
        public int GetProgramLockDVB()
        {
            SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_EMC, out int value);
            SearchLogger.Log("value: " + value);
            return value;
        }

        /// <summary>
        /// Not cached, so program lock changes are seen immediately.
        /// </summary>
        internal bool GetProgramLock()
        {
            SystemSettings.GetValueBool(SystemSettingsKey.SYSTEM_SETTINGS_KEY_PROGRAM_LOCK, out bool value);
            SearchLogger.Log("value: " + value);
            return value;
        }

        /// <summary>
        /// The first call computes the flag through the same path as the change callback. If it is
        /// still null afterwards, GetValueOrDefault returns false.
        /// </summary>
        public bool GetViewingHistoryPrivacy()
        {
            if (viewingHistoryPrivacy == null)
            {
                OnChangeViewingHistoryPrivacy(SystemSettingsKey.VD_CD_RATING_LEVEL_Setting_Changed, IntPtr.Zero);
            }
            return viewingHistoryPrivacy.GetValueOrDefault();
        }

        /// <summary>
        /// A cached true is returned directly. A cached false triggers a fresh read, so enabling
        /// TTS is noticed even without the callback.
        /// </summary>
        public bool GetTtsSupport()
        {
            if (!ttsSupport)
            {
                SystemSettings.GetValueBool(SystemSettingsKey.Accessibility_TtsSupport, out ttsSupport);
            }
            SearchLogger.Log("value: " + ttsSupport);
            return ttsSupport;
        }

        /// <summary>
        /// Reads the platform only while the cache is -1. After that, OnChangeEnlarge keeps it
        /// current.
        /// </summary>
        public int GetEnlarge()
        {
            if (enlarge == -1)
            {
                SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_FONTENLARGE_SUPPORT, out enlarge);
            }
            SearchLogger.Log("enlarge: " + enlarge);
            return enlarge;
        }

        /// <summary>
        /// Same sentinel rule as GetEnlarge, with the value logged before and after a possible
        /// read.
        /// </summary>
        public int GetHighContrast()
        {
            SearchLogger.Log("highContrast: " + highContrast);
            if (highContrast == -1)
            {
                SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_HIGHCONSTRAST_SUPPORT, out highContrast);
                SearchLogger.Log("highContrast: " + highContrast);
            }
            return highContrast;
        }

        /// <summary>
        /// Read fresh on every call and masked in the log, like the change callback.
        /// </summary>
        public string GetAToken()
        {
            SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_ATOKEN, out string value);
            SearchLogger.Log("value: " + (string.IsNullOrEmpty(value) ? "<empty>" : "<hidden>"));
            return value;
        }

        /// <summary>
        /// No handler watches the model ID, so the first non-empty value is kept.
        /// </summary>
        public string GetModelID()
        {
            if (modelId == "")
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_MODELID, out modelId);
            }
            SearchLogger.Log("value: " + modelId);
            return modelId;
        }

        /// <summary>
        /// Writes a key that SetChangedCbEvents also watches with OnSetupChanged.
        /// </summary>
        public void SetSearchAllReset(int vconfValue)
        {
            SystemSettings.SetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET, vconfValue);
        }

        /// <summary>
        /// Uncached read of the same reset key.
        /// </summary>
        public int GetSearchAllReset()
        {
            SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET, out int value);
            SearchLogger.Log("SystemSettingsKey.SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET : " + value);
            return value;
        }

        /// <summary>
        /// Writes the second reset key, which is also handled by OnSetupChanged.
        /// </summary>
        public void SetSmartHubResetSearchAll(int vconfValue)
        {
            SystemSettings.SetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SMARTHUB_RESET_SEARCH_ALL, vconfValue);
        }

        public int GetSmartHubResetSearchAll()
        {
            SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_SMARTHUB_RESET_SEARCH_ALL, out int value);
            SearchLogger.Log("SystemSettingsKey.SYSTEM_SETTINGS_KEY_SMARTHUB_RESET_SEARCH_ALL : " + value);
            return value;
        }

        /// <summary>
        /// Reads the platform while the cache is -1; after that, OnKeyboardLanguageChanged keeps it
        /// current.
        /// </summary>
        public int GetKeyboardLanguage()
        {
            if (keyboardLanguage == -1)
            {
                SystemSettings.GetValueInt(SystemSettingsKey.SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE, out keyboardLanguage);
                SearchLogger.Log("SystemSettingsKey.SYSTEM_SETTINGS_KEY_KEYBOARD_SETTINGS_KEYBOARD_OPTIONS_KEYBOARD_LANGUAGE : " + keyboardLanguage);
            }
            return keyboardLanguage;
        }

        /// <summary>
        /// Retries on null or empty. OnChangeUGConfig overwrites the cache whenever the key
        /// changes.
        /// </summary>
        public string GetUGConfig()
        {
            if (string.IsNullOrEmpty(ugConfig))
            {
                SystemSettings.GetValueString(SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG, out ugConfig);
                SearchLogger.Log("SystemSettingsKey.SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG : " + ugConfig);
            }
            SearchLogger.Log("UGConfig: " + ugConfig);
            return ugConfig;
        }
    }
}
