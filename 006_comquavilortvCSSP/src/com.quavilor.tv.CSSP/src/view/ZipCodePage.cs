/*
 * Static helpers for the zip-code step of the setup wizard. They decide whether the page is shown,
 * choose its title and subtitle, set the input field's text and hint, move focus, and write the
 * chosen location out when the step is left. They share state through
 * CommonData.curSettingViewInfo, the CCommonUtil wizard flags and vconf keys. CheckToSkip tests
 * its conditions in a fixed order and the first match decides; each NotSupported result first
 * writes a reason string to db/provider_setup/status. SetRemoteContentConfig hands
 * curSettingViewInfo on to SliveProvider, the cached MSO config and the vconf setters.
 */
using System;
using System.Linq;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Broadcast.Hybridcast;
using Types = Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;
using CSServiceProvider.Recommender;

namespace CSServiceProvider
{
    /// <summary>
    /// 邮编页面工具类(处理业务逻辑)
    /// </summary>
    static class ZipCodePageUtil
    {
        /// <summary>
        /// 设置焦点
        /// 只有在应用启动/恢复前台,且View有效的前提下,才可能获取到焦点
        /// </summary>
        /// <param name="view">需要获取焦点的View</param>
        public static void SetFocus(View view)
        {
            // Focus moves only when the focused app is this app or the native app and view is
            // non-null; in every other case nothing happens.
            if ((UIUtil.GetFocusedAppId() == CommonData.curAppID || UIUtil.GetFocusedAppId() == CommonData.nativeAppID)
                && view != null)
                FocusManager.Instance.SetCurrentFocusView(view);
        }

        /// <summary>
        /// 清空邮编输入框,并根据OSD状态设置提示文字
        /// </summary>
        /// <param name="inputField">邮编组件</param>
        public static void SetSampleZipcode(ref CSSPInputFieldS inputField)
        {
            if (inputField != null)
            {
                Log.Err($"showingOSDStyle = {inputField.showingOSDStyle}");
                // The typed text is cleared in both branches. Only the OSD_CLEAR style gets the
                // press-select hint; any other style leaves the hint blank as well.
                if (inputField.showingOSDStyle != FUNCTIONOSD_STATUS.OSD_CLEAR)
                {
                    SetInputFieldText(ref inputField, string.Empty, string.Empty);
                }
                else
                {
                    SetInputFieldText(ref inputField, string.Empty, CSSPTextResources.TextResources.Resources.TV_SID_PRESS_SELECT_BUTTON);
                }
            }
        }

        /// <summary>
        /// 设置邮编的内容
        /// </summary>
        /// <param name="inputField">邮编组件</param>
        /// <param name="text">输入文字内容</param>
        /// <param name="hintText">提示文字内容</param>
        public static void SetInputFieldText(ref CSSPInputFieldS inputField, string text = null, string hintText = null)
        {
            Log.Err("text: " + text + ",hintText: " + hintText);
            if (inputField != null)
            {
                // A null argument leaves that property unchanged while string.Empty clears it, so
                // the parameter defaults let a caller update the text or the hint alone.
                if (text != null)
                    inputField.Text = text;
                if (hintText != null)
                    inputField.HintText = hintText;
            }
        }

        /// <summary>
        /// 获取TvSource和Provider
        /// </summary>
        /// <param name="SettingInfo">获得的邮编对应的设置信息</param>
        /// <param name="strTvSource">获得的Tvsource信息</param>
        /// <param name="strProvider">获得的ProviderName信息</param>
        public static bool GetSourceAndProvider(SettingViewInfo SettingInfo, out string strTvSource, out string strProvider)
        {
            // The out values are assigned before the test, so the caller gets them even when false
            // is returned. Only an empty string fails the test: a null strTvSource or strProvider
            // is not equal to string.Empty and yields true. SettingInfo itself must not be null.
            strTvSource = SettingInfo.strTvSource;
            strProvider = SettingInfo.strProviderName;
            Log.Err("strTvSource:" + strTvSource + ",strProvider:" + strProvider);
            if (strTvSource == string.Empty || strProvider == string.Empty)   //tv_source或provider为空时返回false
                return false;
            return true;
        }

        /// <summary>
        /// 获得针对地区信息的校验流程
        /// </summary>
        public static CHECK_DATA_SEQUENCE GetCheckSequence()
        {
            CHECK_DATA_SEQUENCE sequence = CHECK_DATA_SEQUENCE.CHECK_NONE;
            // Outside auto setup, the result depends on whether vconf records an entered zip code.
            // In auto setup, it depends on whether curSettingViewInfo, which must then be
            // non-null, holds a zip code. For example, strCityZipCode "12345" gives
            // CHECK_PRE_CONFIGURE, and an empty string gives CHECK_NONE. A null value is not equal
            // to string.Empty, so it also gives CHECK_PRE_CONFIGURE.
            if (!BnrUtil.Instance.GetAutoSetupFlag())
            {
                if (VconfUtil.CheckEnteredZipcode())   //如果进入过EnterZipCodePage,则进行预配置校验
                {
                    sequence = CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE;
                }
                else    //否则继续输入邮编
                {
                    sequence = CHECK_DATA_SEQUENCE.CHECK_NONE;
                }
            }
            else
            {
                if(CommonData.curSettingViewInfo.strCityZipCode != string.Empty)
                    sequence = CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE;
                else
                    sequence = CHECK_DATA_SEQUENCE.CHECK_NONE;
            }
            Log.Err($"sequence:{sequence}");
            return sequence;
        }

        /// <summary>
        /// 是否显示邮编的数字导航器
        /// </summary>
        public static bool ShowNumberDirect()
        {
            bool ret = false;
            bool bVoiceEnable = TtsUtil.Instance.IsTtsOn();
            Log.Err($"bVoiceEnable:{bVoiceEnable}");
            DisplayState displayState = SettingDataProvider.GetProviderDisPlayState();
            // All four conditions must hold: TTS off, display state ALL_LOC or NO_LOC, numeric zip
            // codes, and no EWBS case. With TTS on, for instance, the result is false whatever the
            // other three are.
            if (!bVoiceEnable &&
               (DisplayState.PROVIDER_DISPLAY_ALL_LOC == displayState ||
                DisplayState.PROVIDER_DISPLAY_NO_LOC == displayState) &&
                SettingDataProvider.IsNumZipCode() && !EwbsUtil.CheckIfEWBSCase())
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            Log.Err($"ret:{ret}");
            return ret;
        }

        /// <summary>
        /// 获取标题文字
        /// </summary>
        public static string GetTitleText()
        {
            // In the EWBS case, the title asks for a zip code when none was entered before and
            // asks to confirm it otherwise; every other case uses one fixed title.
            if (EwbsUtil.CheckIfEWBSCase())
            {
                //If zipcode vconf is not empty, show "RF SP FY 24 EWBS Confirm Zip Code"
                if (!VconfUtil.CheckEnteredZipcode())
                {
                    return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_ENTER_YOUR_ZIP_CODE;
                }
                else
                {
                    return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CONFIRM_YOUR_ZIP_CODE;
                }
            }
            else
                return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_FYSP;
        }

        /// <summary>
        /// 获取附加提示的文字
        /// </summary>
        public static string GetSubTitleText(CSSPInputFieldS inputFieldS, ButtonBasicText basicButton)
        {
            if (EwbsUtil.CheckIfEWBSCase())
            {
                return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_ENTER_ZIP_CODE_EMERENCY_ALERTS_EWBS;
            }
            else
            {
                if(VconfUtil.CheckSupportSetting())
                {
                    SettingViewInfo SettingInfo = CommonData.curSettingViewInfo;
                    Log.Err($"showingOSDStyle = {inputFieldS?.showingOSDStyle}");
                    Log.Err("strCityZipCode: " + SettingInfo?.strCityZipCode + ",bAllLocSelected : " + SettingInfo?.bAllLocSelected);
                    // The null-conditional reads settle the null cases. A null inputFieldS never
                    // matches OSD_CLEAR and falls to the else branch. A null basicButton counts as
                    // not showing SID_LATER. A null SettingInfo passes the last test, because null
                    // differs from string.Empty. Example: OSD_CLEAR, a button text other than
                    // SID_LATER, and zip code "12345" give the is-area-correct text.
                    if (FUNCTIONOSD_STATUS.OSD_CLEAR == inputFieldS?.showingOSDStyle &&
                                                           CSSPTextResources.TextResources.Resources.SID_LATER != basicButton?.Text &&
                                                          (true == SettingInfo?.bAllLocSelected || SettingInfo?.strCityZipCode != string.Empty))
                    {
                        Log.Start(); return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_IS_AREA_ENTR_CORRECT;
                    }
                    else
                    {
                        Log.Start();
                        ConfigurationResponse ConfigurationResp = ApiRequest.Instance.GetConfigurationResp();
                        // Only sp_type "list" selects the location wording; any other value, or a
                        // missing configuration reply, selects the postcode wording.
                        if (ConfigurationResp?.sp_config?.sp_type == "list")
                            return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_LOCATION_FIND_FASTER;
                        else
                            return CSSPTextResources.TextResources.Resources.TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_POST_FIND_FASTER;
                    }
                }
                else
                {
                    return "";
                }
            }
            
        }

        /// <summary>
        /// 检查当前是否需要跳过此页,统一处理了WizardFirstShowing
        /// </summary>
        /// <param name="bIsFirstShow">是否第一次显示该页面</param>
        /// <returns>Supported,显示;NotSupported,跳过;InvalidStatus,需要就绪后再判断</returns>
        public static PageSupported CheckToSkip(ref bool bIsFirstShow)
        {
            // The branches run top to bottom and the first that applies returns. So the EWBS case
            // overrides the MBR check and all later ones, and a missing MBR skips the page before
            // the network, disclaimer or setting checks are reached. InvalidStatus means the page
            // must be checked again once the data is ready.
            Log.Start();
            //如果是EWBS场景,支持Tuner时直接输入邮编
            if (EwbsUtil.CheckIfEWBSCase())
            {
                if (!FmsUtil.CheckIfSupportTuner())
                {
                    Log.Err("EWBS Scene,but don't support tuner,skip the page.");
                    VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                    return PageSupported.NotSupported;
                }
                else
                {
                    Log.Err("EWBS Scene, show the ZipCodePage");
                    VconfUtil.SetString("db/provider_setup/status", "only_support_zipcode");
                    return PageSupported.Supported;
                }
            }
            else if (!FmsUtil.CheckIfSupportMBR())  //不支持MBR,跳过此页
            {
                Log.Err("don't support MBR, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");

                return PageSupported.NotSupported;
            }
            else if (bIsFirstShow && 
                            true == CCommonUtil.isOOBERestarted &&
                            CCommonUtil.WizardFirstShowingPageName == nameof(ZipCodePage))
            {
                Log.Err("OOBErestart case.");
                // Clearing the caller's flag through ref makes this OOBE-restart shortcut apply to
                // one check only; later calls go on to the remaining branches.
                bIsFirstShow = false;
                return PageSupported.Supported;
            }
            else if (CCommonUtil.isDuringOOBE && !CCommonUtil.IsNetworkEabled())    //没有网络,跳过此页
            {
                // A missing network skips the page only during OOBE; outside OOBE this branch is
                // passed over.
                Log.Err("network disconnect, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "network_disconnect");

                return PageSupported.NotSupported;
            }
            else if (!VconfUtil.GetDisclaimerAgree())     //没有agree,跳过此页
            {
                Log.Err("dont agree with T&C, skip the ZipCodePage");
                VconfUtil.SetString("db/provider_setup/status", "disclaimer_disagree");
                // Besides recording the status, a declined disclaimer calls
                // SliveProvider.ClearVconfs before the page is skipped.
                SliveProvider.Instance.ClearVconfs();   //清理Vconf

                return PageSupported.NotSupported;
            }
            else if (!VconfUtil.CheckSupportSetting())  //不支持邮编
            {
                string settingInfo = VconfUtil.GetString("db/ontv/support_setting");
                // An empty support_setting vconf means the server answer has not arrived yet, so
                // the decision is deferred instead of skipping.
                if (string.IsNullOrEmpty(settingInfo))
                {
                    //Vconf为空,需要等待从服务器获取
                    Log.Err("Vconf is empty,waiting to request from server.");
                    return PageSupported.InvalidStatus;
                }
                else
                {
                    string strProSetting = VconfUtil.GetStringField("db/ontv/support_setting", "strProSetting");
                    // When this page is the wizard's first page, only an explicit "No" skips it
                    // and any other value defers. For example, strProSetting "Yes" on the first
                    // page returns InvalidStatus.
                    if (CCommonUtil.WizardFirstShowingPageName == nameof(ZipCodePage) && strProSetting != "No")
                    {
                        Log.Err("FirstPage case,need to check delay.");
                        return PageSupported.InvalidStatus;
                    }
                    Log.Err("support setting vconf is No");
                    VconfUtil.SetString("db/provider_setup/status", "zipcode_not_support");
                    return PageSupported.NotSupported;
                }
            }
            else if (CCommonUtil.WizardFirstShowingPageName == nameof(ZipCodePage) &&
                     !CCommonUtil.IsNetworkEabled())    //没有网络,且为第一个页面
            {
                // This branch is reached only when the OOBE network branch did not fire, so a
                // missing network here means a first-page case outside OOBE; the decision is
                // deferred instead of skipping.
                Log.Err("ZipCodePage is firstpage");
                return PageSupported.InvalidStatus;
            }
            else if (BnrUtil.Instance.isAutoSetupMode)
            {
                // Auto setup mode shows the page without the recommendation check below.
                Log.Err("Show ZipCodePage.");
                return PageSupported.Supported;
            }

            // Reached only when no earlier branch returned; the recommender can skip the page only
            // when the wizard was entered in PROVIDER_RECOMMEND_SETUP mode.
            if (CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
            {
                try
                {
                    //ZipCodePage 页面会走划分动态页面的逻辑, 所以需要判断页面是否可推荐
                    RecommenderUtil.Instance.ResetRecommendationList();
                    SettingViewInfo SettingInfo = CommonData.curSettingViewInfo;
                    if (RecommenderUtil.Instance.CheckAIRecommendableForZipCode(ref SettingInfo))
                    {
                        Log.Err("recommendation case,skip directly.");
                        VconfUtil.SetString("db/provider_setup/status", "user_only_set_zipcode");
                        // A pageDirection of "next" logs a success KPI; any other value is logged
                        // as a back step. The zip code is then logged with the source "auto".
                        if (LaunchManager.Instance.pageDirection == "next")
                        {
                            CSSPKPILog.Instance.SendKpiPG024PageLog(NextStepType.NEXT_STEP_SUCESS, LaunchManager.Instance.kpiData);
                        }
                        else
                        {
                            CSSPKPILog.Instance.SendKpiPG024PageLog(NextStepType.NEXT_STEP_BACK, LaunchManager.Instance.kpiData);
                        }
                        CSSPKPILog.Instance.SendKpiEvent082Log(CommonData.curSettingViewInfo.strCityZipCode, "auto");


                        // Passing false keeps the current setting info instead of resetting it,
                        // and writes it out before the page is skipped.
                        ZipCodePageUtil.SetRemoteContentConfig(false);
                        return PageSupported.NotSupported;
                    }
                }
                catch (Exception e)
                {
                    // Any exception in the recommendation path is only logged, and the code falls
                    // through to show the page.
                    Log.All(e.ToString());
                }
            }

            Log.Err("will show zipcode page.");
            return PageSupported.Supported;
        }

        /// <summary>
        /// 用于通知EnterZipCodePage当前切换步骤(如果切换页面过早,步骤通知可能过晚)
        /// </summary>
        /// <param name="curStep">当前步骤</param>
        /// <param name="preStep">上一步骤</param>
        public static void NotifyStepChanged(string curStep, string preStep)
        {
            Log.Err($"pre[{preStep}], cur[{curStep}]");
        }

        /// <summary>
        /// 左下角Back键触发
        /// </summary>
        public static void NotifyPreButtonClicked()
        {
        }

        /// <summary>
        /// Next按钮触发
        /// </summary>
        public static void NotifyNextButtonClicked()
        {
        }

        /// <summary>
        /// SkipWizard按钮触发
        /// </summary>
        public static void NotifySkipButtonClicked()
        {
        }

        /// <summary>
        /// 设置远程需要的vconf信息
        /// </summary>
        /// <param name="isSkip">是否是跳过Wizard</param>
        public static void SetRemoteContentConfig(bool isSkip)
        {
            Log.Err($"isSkip = {isSkip}");
            SettingViewInfo SettingInfo = CommonData.curSettingViewInfo;
            // A skip resets the setting info and sets bClrZipCode to true. Otherwise, the common,
            // source and lineup info are set against a fresh SettingViewInfo, and bClrZipCode is
            // false.
            if (isSkip) //跳过时不需要保留之前录入的位置信息
            {
                SettingInfo.Reset();
                SettingInfo.bClrZipCode = true;
            }
            else
            {
                Log.Err("strCityName is " + SettingInfo.strCityName + ",strCityZipCode is " + SettingInfo.strCityZipCode);
                SettingViewInfo OldessSettingInfo = new SettingViewInfo();
                SettingInfo.SetCommonInfo(OldessSettingInfo);
                SettingInfo.SetSourceInfo(OldessSettingInfo);
                SettingInfo.SetLineUpInfo(OldessSettingInfo);
                SettingInfo.bClrZipCode = false;
            }
            // The same SettingInfo then goes, in this order, to SliveProvider with
            // LiveContentActivity.NotRunning, to the cached MSO config, to the entered-zip-code
            // vconf and to the provider vconf, so all four receive the state chosen above.
            SliveProvider.Instance.SetMsoConfig(SettingInfo, Types.LiveContentActivity.NotRunning);
            CommonData.SetCacheMsoConfig(SettingInfo);
            CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);
            CCommonUtil.SetProviderVconf(SettingInfo);
            
        }

        /// <summary>
        /// 是否支持地方名
        /// </summary>
        public static bool IsSupportLocationCity()
        {
            string strCountryCode = VconfUtil.GetCountryCode();
            Log.Err("strCountryCode : " + strCountryCode);
            // Only the exact codes "PH" and "KR" return true; the comparison is case-sensitive, so
            // "ph" returns false.
            if ("PH" == strCountryCode || "KR" == strCountryCode)
                return true;
            return false;
        }
    }
}
