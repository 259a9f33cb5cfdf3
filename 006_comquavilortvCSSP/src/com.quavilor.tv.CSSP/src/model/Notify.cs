/*
 * Watches system settings and vconf keys that affect provider setup. It reacts by resetting cached
 * data, requesting server data again through ApiRequest, and telling the wizard through
 * MessagePortUtil which setup pages are supported. Init registers the callbacks and DeInit removes
 * the same set. Two fields remember the last seen country code and pnp source, so the handlers act
 * only on real changes. The duid and disclaimer handlers reuse the network handler, which fetches
 * configuration only when none is stored.
 */
using System;
using System.Reflection;
using CSServiceProvider.CommonUtil;
using Tizen.TV.System;
using Tizen.TV.System.Information;
namespace CSServiceProvider
{
    public class Notify
    {
        public static Notify Instance { get; } = new Notify();

        /// <summary>
        /// The last country code handled. It is empty until the first change, so that first change
        /// with a non-empty code is always processed.
        /// </summary>
        string preCountryCode = string.Empty;
        /// <summary>
        /// The last pnp source value. It defaults to DISPLAY_ONLY and is also set to that when
        /// vconf holds an empty string.
        /// </summary>
        string preSource = "DISPLAY_ONLY";

        public void Init()
        {
            Log.Info("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 19);
            try
            {
                SystemSettings.SetChangedCb(SystemSettingsKey.LocaleCountry, OnCountryCodeChanged, IntPtr.Zero);
                SystemSettings.SetChangedCb(SystemSettingsKey.HybridTvActivationToken, OnAtokenChanged, IntPtr.Zero);
                SystemSettings.SetChangedCb(SystemSettingsKey.NetworkStatus, OnNetworkChanged, IntPtr.Zero);

                SystemSettings.SetChangedCb(SystemSettingsKey.WizardDisclaimerAgree, OnDisClaimerChanged, IntPtr.Zero);

                // The current source is read before the key is watched, so the first change
                // compares against the real value rather than the default.
                CheckPnpSource();
                Vconf.NotifyKeyChanged("db/wizard/pnp_source", OnPnpSourceChanged, IntPtr.Zero);
                Vconf.NotifyKeyChanged("db/comss/duid", OnDuidChanged, IntPtr.Zero);

            }
            catch (Exception e)
            {
                // Registration stops at the first exception, so any callbacks after it in the list
                // stay unregistered.
                Log.Err("error: " + e.Message, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 33);
            }
        }

        public void DeInit()
        {
            try
            {
                Log.Err("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 40);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.LocaleCountry);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.HybridTvActivationToken);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.NetworkStatus);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.WizardDisclaimerAgree);
                Vconf.IgnoreKeyChanged("db/wizard/pnp_source", OnPnpSourceChanged);
                Vconf.IgnoreKeyChanged("db/comss/duid", OnDuidChanged);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), GetType().FullName, MethodInfo.GetCurrentMethod().Name, 50);
            }
        }

        void CheckPnpSource()
        {
            preSource = VconfUtil.GetString("db/wizard/pnp_source");
            if (preSource == string.Empty)
            {
                preSource = "DISPLAY_ONLY";
            }
        }

        public void OnDuidChanged(IntPtr node, IntPtr userData) 
        {
            Log.Err("SendRequest called.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 63);
            // A device ID change is handled like a network change: configuration is fetched if
            // none is stored.
            OnNetworkChanged(SystemSettingsKey.NetworkStatus, userData);
        }

        /// <summary>
        /// Acts only on changes into or out of DISPLAY_ONLY. Going from X to DISPLAY_ONLY clears
        /// the lineup and source info but keeps the zip code, saves and caches the config, and
        /// sends NotSupport. Going from DISPLAY_ONLY to X sends Support. Going from X to Y only
        /// updates preSource.
        /// </summary>
        public void OnPnpSourceChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                string strPnpSource = VconfUtil.GetString("db/wizard/pnp_source");
                if (strPnpSource == "DISPLAY_ONLY" && preSource != strPnpSource)
                {
                    Log.Err("clear freesia data and vconf data, but except zipcode vconf", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 73);
                    SettingViewInfo curSettingViewInfo = new SettingViewInfo();
                    SettingViewInfo localCurSettingViewInfo = CommonData.curSettingViewInfo;
                    // Copies the lineup and source info from a freshly constructed SettingViewInfo
                    // into the current info, which clears them.
                    localCurSettingViewInfo.SetLineUpInfo(curSettingViewInfo);
                    localCurSettingViewInfo.SetSourceInfo(curSettingViewInfo);
                    // Keeps the zip code while the rest is cleared.
                    localCurSettingViewInfo.bClrZipCode = false;
                    SliveProvider.Instance.SetMsoConfig(localCurSettingViewInfo, Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity.Default);
                    CCommonUtil.SetVconfsConfig(localCurSettingViewInfo, CommonData.primarySettingViewInfo);
                    SliveProvider.Instance.UpdateCachMsoConfig();
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }

                if (strPnpSource != "DISPLAY_ONLY" && preSource == "DISPLAY_ONLY")
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "Support");
                }
                // Updated on every change, even when neither branch above fires.
                preSource = strPnpSource;
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), GetType().FullName, MethodInfo.GetCurrentMethod().Name, 92);
            }
        }

        /// <summary>
        /// Resets setup after a country change. It skips when the terms page gives no code, or when
        /// the code is unchanged and VconfUtil.CheckSupportSetting holds. Otherwise it clears
        /// cached responses and vconfs, marks the setup status as initialized, resets the
        /// first-show flags of the three setup pages and requests configuration again.
        /// </summary>
        void OnCountryCodeChanged(SystemSettingsKey key, IntPtr userData)
        {
            try
            {
                Log.Start("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 99);
                string countryCode = VconfUtil.GetCountryCodeFromTermsPage();
                if (string.IsNullOrEmpty(countryCode))
                {
                    Log.Err("countrycode is empty.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 103);
                    return;
                }

                if (preCountryCode == countryCode && VconfUtil.CheckSupportSetting())
                {
                    Log.Err("same country and support zipcode.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 108);
                    return;
                }
                // The code is recorded before the resets, so if a later step throws, the same code
                // counts as handled next time as long as the support check passes.
                preCountryCode = countryCode;
                ApiRequest.Instance.ResetConfigurationResp();
                ApiRequest.Instance.ResetLineupResp();
                SliveProvider.Instance.ClearVconfs();

                VconfUtil.SetString("db/provider_setup/status", "initialized_value");
                SliveProvider.Instance.ReSetRemoteContentEnv();

                LaunchManager.Instance.SetPageFirstShowFlag("ZipCodePage", true);
                LaunchManager.Instance.SetPageFirstShowFlag("ProviderSelPage", true);
                LaunchManager.Instance.SetPageFirstShowFlag("ProviderCompletePage", true);
                Log.Err("SendRequest called.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 125);

                // In the EWBS case the provider page is turned off. The zip code page is turned on
                // either way.
                if (EwbsUtil.CheckIfEWBSCase())
                {
                    MessagePortUtil.Instance.SendMessageToWizard("ProviderSelPage", "NotSupport");
                }
                MessagePortUtil.Instance.SendMessageToWizard("ZipCodePage", "Support");
                ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB, true, "", false);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), GetType().FullName, MethodInfo.GetCurrentMethod().Name, 135);
            }
        }

        void OnAtokenChanged(SystemSettingsKey key, IntPtr userData)
        {
            Log.Start("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 140);
            // Requests the region list with no callback.
            ApiRequest.Instance.SendRequest(ServerApiType.RegionList, null, false, "", false);
        }

        void OnNetworkChanged(SystemSettingsKey key, IntPtr userData)
        {
            Log.Err("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 145);
            // Configuration is requested only when the network is up and db/ontv/support_setting
            // has no strProSetting, so an existing setting is not fetched again.
            if (CCommonUtil.IsNetworkEabled() == true)
            {
                string strProSetting = VconfUtil.GetStringField("db/ontv/support_setting", "strProSetting");
                if (string.IsNullOrEmpty(strProSetting))
                {
                    Log.Err("SendRequest called.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 151);
                    ApiRequest.Instance.SendRequest(ServerApiType.Configuration, SettingDataProvider.ConfigurationRequestCB, false, "", false);
                }
            }
        }

        void OnDisClaimerChanged(SystemSettingsKey key, IntPtr userData)
        {
            Log.Err("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 158);
            // Only an agreed disclaimer triggers the fetch; a change to not agreed does nothing.
            if (VconfUtil.GetDisclaimerAgree() == true)
            {
                OnNetworkChanged(key, userData);
            }
        }

    }
}
