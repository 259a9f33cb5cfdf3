/*
 * Runs a Store app launch as a chain of checks and reports each stage to the caller. The
 * constructor initialises the popup, SSO, WAS, TTS and game-pad singletons and registers the SSO
 * and WAS callbacks. LaunchApp stores the request in fields, then RunChecks walks the Step values
 * in order. A check that holds sends an event, shows a popup or waits, and returns with step
 * recording where it paused. OnPopupResult, OnSSOResult or OnWasEvent later call RunChecks again
 * from a later step. Every outgoing message goes through SendResult to launchCallback, which Stop
 * clears.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System.Information;
using static Tizen.TV.Service.AppLaunchPlugin.LaunchPluginDefines;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// The launch plug-in of the Store: LaunchApp checks the app (installed, PIN lock, update, sign-in, Korean age,
    /// game pad), shows the popup of each check that holds and launches the app through WAS when they pass.
    /// Results go to the caller's callback as {"result": code, "appId": id}.
    /// </summary>
    internal class AppLaunchPlugin : UtilityPlugIn
    {
        /// <summary>
        /// RunChecks advances with step++ and stops at Launch, so the declaration order is the
        /// check order and Launch must stay last.
        /// </summary>
        private enum Step { Install, Lock, Update, SSO, Age, Gamepad, Launch }

        /// <summary>
        /// Set by the RunChecks loop to the step where the chain paused; OnWasEvent reads it to
        /// choose where to resume after an install or update finishes.
        /// </summary>
        private Step step;
        private string appId;
        private LaunchType launchType;
        private string callerId;
        private string contentId;
        private string payload;
        private string relocateApp;
        private Action<JObject> launchCallback;
        /// <summary>
        /// Popup choices gathered during one launch; SendKpi sends them as one PLUGIN_EVENT_KPIINFO
        /// result and then starts a new object.
        /// </summary>
        private JObject kpi;

        /// <summary>
        /// These three flags are set only by SetSwitchersAvailable, and LaunchApp does not reset
        /// them, so they apply to every later launch until changed.
        /// </summary>
        private bool noNeedCheckUpdate;
        private bool noNeedCheckSSO;
        private bool noNeedCheckAuth;

        public AppLaunchPlugin()
        {
            LaunchPluginLogger.Log("AppLaunchPlugin version " + AppLaunchPluginVersion);
            try
            {
                // A null locale falls back to en_US; a failure here is only logged, so the plug-in
                // still starts without the store resources.
                SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out string locale);
                ResourcesMgr.LoadResourceAssemblies(LaunchPluginCommonUtils.TizenToDotnetLocale(locale ?? "en_US"));
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("load store resources failed: " + e.Message);
            }
            LaunchPluginDimView.Instance.Init();
            LaunchPluginPopupController.Instance.Init();
            LaunchPluginSSOWrapper.Instance.Init();
            LaunchPluginWasWrapper.Instance.Init();
            LaunchPluginTTSWrapper.GetInstance().Init();
            LaunchPluginGamePadWrapper.Instance.Init();
            LaunchPluginCommonUtils.GetCloudGame();
            // Registered once per instance, after the wrappers are initialised; the handlers act
            // on whatever launch the fields currently hold.
            LaunchPluginSSOWrapper.Instance.AddSsoCallback(OnSSOResult);
            LaunchPluginWasWrapper.Instance.AddWasCallback(OnWasEvent);
        }

        public void LaunchApp(string launchType, string appId, string bundle, Action<JObject> cb, FluxView lastFocus)
        {
            LaunchPluginLogger.Log("launchType = " + launchType + ", appId = " + appId + ", bundle = " + bundle);
            this.appId = appId;
            // A null launch type is mapped as an empty string rather than passed on as null.
            this.launchType = LaunchPluginCommonUtils.GetLaunchType(launchType ?? "");
            launchCallback = cb;
            // A fresh object per launch, so KPI values from an earlier launch are not sent with
            // this one.
            kpi = new JObject();
            LaunchPluginCommonUtils.SetLastFocusWgt(lastFocus);

            // A null or empty bundle gives an empty object, so all four fields below become null;
            // a key that is absent also casts to null.
            JObject bundleObj = string.IsNullOrEmpty(bundle) ? new JObject() : JObject.Parse(bundle);
            callerId = (string)bundleObj["callerId"];
            contentId = (string)bundleObj["contentId"];
            payload = (string)bundleObj["payload"];
            relocateApp = (string)bundleObj["relocateApp"];

            // The bundle fields are stored before this check, and the PARAMA_ERROR result carries
            // the empty appId.
            if (string.IsNullOrEmpty(appId))
            {
                SendResult((int)LAUNCH_HELPER_RETURN_VAL.PARAMA_ERROR);
                return;
            }
            RunChecks(Step.Install);
        }

        public void SetSwitchersAvailable(bool noNeedReadTTS, bool noNeedCheckUpdate, bool noNeedCheckSSO, bool noNeedCheckAuth)
        {
            LaunchPluginLogger.Log("tts " + noNeedReadTTS + ", update " + noNeedCheckUpdate + ", sso " + noNeedCheckSSO + ", auth " + noNeedCheckAuth);
            LaunchPluginTTSWrapper.GetInstance().SetTTSAvailable(noNeedReadTTS);
            this.noNeedCheckUpdate = noNeedCheckUpdate;
            this.noNeedCheckSSO = noNeedCheckSSO;
            this.noNeedCheckAuth = noNeedCheckAuth;
        }

        public void Stop()
        {
            LaunchPluginLogger.Log();
            LaunchPluginPopupController.Instance.HideBasicPopup();
            LaunchPluginTTSWrapper.GetInstance().Stop();
            // With the callback gone, SendResult drops any result that arrives later, such as a
            // WAS or SSO event.
            launchCallback = null;
        }

        /// <summary>Runs the checks from `from` on; a check that shows a popup goes on from OnPopupResult.</summary>
        private void RunChecks(Step from)
        {
            // App info is read once per call; resuming later reads it again, so an app just
            // installed or updated is seen with fresh data.
            DownloadableApp app = LaunchPluginWasWrapper.Instance.GetAppInfo(appId);
            // Each case either breaks to go to the next step or returns to pause. For example,
            // with noNeedCheckUpdate true, an installed, unlocked app that needs sign-in passes
            // Install and Lock, skips Update, and pauses at SSO with the login popup.
            for (step = from; step <= Step.Launch; step++)
            {
                LaunchPluginLogger.Log("step = " + step);
                switch (step)
                {
                    case Step.Install:
                        if (LaunchPluginWasWrapper.Instance.IsInstallingApp(appId))
                        {
                            // An install already in progress only reports updating; OnWasEvent
                            // resumes at Lock once progress reaches 100.
                            SendResult(PLUGIN_EVENT_START_UPDAING);
                            return;
                        }
                        // A missing app sends the caller to the detail page; the later steps rely
                        // on this check, because they read app without a null test.
                        if (!LaunchPluginWasWrapper.Instance.IsInstalledApp(appId) || app == null)
                        {
                            SendResult(PLUGIN_EVENT_ENTER_DETAIL);
                            return;
                        }
                        break;
                    case Step.Lock:
                        if (app.IsLocked)
                        {
                            ShowPopup(PopupType.PinPopup, PLUGIN_EVENT_SHOW_PIN_POPUP, new JObject { ["appId"] = appId });
                            return;
                        }
                        break;
                    case Step.Update:
                        if (!noNeedCheckUpdate && app.IsNeedUpdate)
                        {
                            ShowPopup(PopupType.NeedUpdatePopup, PLUGIN_EVENT_SHOW_UPDATE_POPUP, new JObject { ["appId"] = appId });
                            return;
                        }
                        break;
                    case Step.SSO:
                        if (!noNeedCheckSSO && app.IsNeedLogin && !LaunchPluginCommonUtils.IsNeedSkipSSO() && !LaunchPluginSSOWrapper.Instance.IsSSOLogin())
                        {
                            ShowPopup(PopupType.NeedLoginPopup, PLUGIN_EVENT_SHOW_SSO_LOGIN_POPUP, new JObject { ["appId"] = appId });
                            return;
                        }
                        break;
                    case Step.Age:
                        // Applies only to the KR country code; IsOldEnough shows its own popup
                        // when it fails, so this case only has to stop.
                        if (!noNeedCheckAuth && app.IsAgeAuth && LaunchPluginCommonUtils.GetCountryCode() == "KR" && !IsOldEnough(app.AgeLimit))
                        {
                            return;
                        }
                        break;
                    case Step.Gamepad:
                        // A game-pad app pauses only when neither the regular nor the USB game pad
                        // is connected.
                        if (app.Gamepad > 0 && !LaunchPluginGamePadWrapper.Instance.IsGamePadConnected() && !LaunchPluginGamePadWrapper.Instance.IsUSBGamePadConnected())
                        {
                            ShowPopup(PopupType.GamepadConnectionPopup, PLUGIN_EVENT_SHOW_GAMEPAD_POPUP, new JObject { ["appId"] = appId, ["appTitle"] = app.Title });
                            return;
                        }
                        break;
                    case Step.Launch:
                        // Launch is terminal; the loop never runs past it.
                        Launch();
                        return;
                }
            }
        }

        /// <summary>The signed-in user's age against the app's limit; shows the Korean age notice when it is unknown or too low.</summary>
        private bool IsOldEnough(int ageLimit)
        {
            // A non-zero return from GetUserJsonInfo, or a birthday field that is missing, counts
            // as unknown age.
            if (LaunchPluginSSOWrapper.Instance.GetUserJsonInfo() != 0 || LaunchPluginSSOWrapper.Instance.UserJsonInfo?["birthday"] == null)
            {
                ShowPopup(PopupType.AccountNoAgeInfoPopup, (int)LAUNCH_HELPER_RETURN_VAL.DENY_AGE_VERIFIED, new JObject { ["appId"] = appId });
                return false;
            }
            LaunchPluginCommonUtils.FormatBirthday((string)LaunchPluginSSOWrapper.Instance.UserJsonInfo["birthday"], out int year, out int month, out int day);
            // The test is strict, so an age equal to the limit passes: with a limit of 19, a user
            // aged 19 is allowed.
            if (LaunchPluginCommonUtils.GetAge(year, month, day) < ageLimit)
            {
                ShowPopup(PopupType.AccountAgeTooSmallPopup, (int)LAUNCH_HELPER_RETURN_VAL.DENY_AGE_VERIFIED, new JObject { ["appId"] = appId });
                return false;
            }
            return true;
        }

        private void ShowPopup(PopupType type, int showEvent, JObject param)
        {
            // The show event goes to the caller before the popup opens; the user's choice
            // continues in OnPopupResult.
            SendResult(showEvent);
            LaunchPluginPopupController.Instance.ShowPopup(type, param, OnPopupResult);
        }

        private void OnPopupResult(string data)
        {
            LaunchPluginLogger.Log("step = " + step + ", data = " + data);
            JObject result = JObject.Parse(data);
            // A reply without a result field is treated as POPUP_ABNORMAL_CASE.
            int value = result["result"] != null ? (int)result["result"] : (int)LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_ABNORMAL_CASE;
            switch ((LAUNCH_HELPER_POPUP_RETURN_VAL)value)
            {
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_PIN_UNLOCK_SUCCESS:
                    // Resumes after Lock, because the PIN has just been entered.
                    RunChecks(Step.Update);
                    break;
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE:
                    kpi["update"] = 1;
                    SendKpi();
                    // The update's progress then arrives through OnWasEvent; step is still Update,
                    // so completion resumes at SSO.
                    SendResult(PLUGIN_EVENT_START_UPDAING);
                    LaunchPluginWasWrapper.Instance.UpdateApp(appId);
                    break;
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_UPDATE_LATER:
                    kpi["update"] = 2;
                    RunChecks(Step.SSO);
                    break;
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_LOGIN_SIGNIN:
                    kpi["login"] = 1;
                    // The sign-in outcome arrives in OnSSOResult, which sends login=1 with the KPI
                    // on success; a non-zero return here fails the launch at once.
                    if (LaunchPluginSSOWrapper.Instance.ShowSSOPopup() != 0)
                    {
                        SendResult(PLUGIN_LAUNCH_RESULT_FAILED);
                    }
                    break;
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_LOGIN_CANCELED:
                    kpi["login"] = 2;
                    // Sends only the KPI; no failure result is sent on this path.
                    SendKpi();
                    break;
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_OPEN:
                    // Skips straight to Launch with the game pad still not connected.
                    RunChecks(Step.Launch);
                    break;
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_CANCELED:
                    SendResult((int)LAUNCH_HELPER_RETURN_VAL.GAMEPAD_POPUP_CANCELED);
                    break;
                case LAUNCH_HELPER_POPUP_RETURN_VAL.POPUP_GAMEPAD_CONNECTION_GUIDE:
                    SendResult((int)LAUNCH_HELPER_RETURN_VAL.GAMEPAD_CONNECTION_GUIDE);
                    break;
                default:
                    // PIN cancelled, update popup closed, the age notices: the launch stops here.
                    SendResult(PLUGIN_LAUNCH_RESULT_FAILED);
                    break;
            }
        }

        private void OnSSOResult(string data)
        {
            LaunchPluginLogger.Log("data = " + data);
            // Only SSO_LOGIN_SUCCESS_BY_USER continues; any other state fails the launch.
            int result = (int)JObject.Parse(data)["result"];
            if (result == (int)LAUNCH_HELPER_LOGIN_STATE.SSO_LOGIN_SUCCESS_BY_USER)
            {
                SendKpi();
                // Resumes at Age rather than repeating the SSO check.
                RunChecks(Step.Age);
            }
            else
            {
                SendResult(PLUGIN_LAUNCH_RESULT_FAILED);
            }
        }

        private void OnWasEvent(string data)
        {
            LaunchPluginLogger.Log("data = " + data);
            JObject was = JObject.Parse(data);
            // WAS events for other apps arrive here too and are ignored.
            if ((string)was["appId"] != appId)
            {
                return;
            }
            int progress = (int)was["progress"];
            // The error code is checked first, so an error event reports failure even when
            // progress is 100.
            if ((int)was["errorCode"] != 0)
            {
                SendResult(WAS_EVENT_INSTALL_FALIED, was);
            }
            else if (progress >= 100)
            {
                SendResult(WAS_EVENT_INSTALL_SUCCESS, was);
                // A pause at Install, where an install was in progress, resumes at Lock; any other
                // step, such as an update chosen in the popup, resumes at SSO.
                RunChecks(step == Step.Install ? Step.Lock : Step.SSO);
            }
            else
            {
                SendResult(WAS_EVENT_DOWNLOAD_PROGRESS, was);
            }
        }

        private void Launch()
        {
            // Launch types without a case below use the default operation.
            string operation = LAUNCHTYPE_DEFAULT;
            switch (launchType)
            {
                case LaunchType.eDeeplink:
                    operation = LAUNCHTYPE_DEEPLINK;
                    break;
                case LaunchType.eForce:
                    operation = LAUNCHTYPE_FORCE;
                    break;
                case LaunchType.ePreload:
                    operation = LAUNCHTYPE_PRELOAD;
                    break;
                case LaunchType.eBackground:
                    operation = LAUNCHTYPE_BACKGROUND;
                    break;
                case LaunchType.eBackgroundAndDeeplink:
                    operation = LAUNCHTYPE_BCANDDEEPLINK;
                    break;
            }
            LaunchPluginTTSWrapper.GetInstance().Stop();
            // A non-empty payload is sent in place of contentId.
            LaunchPluginWasWrapper.Instance.LaunchWebAppWithWAS(appId, callerId, string.IsNullOrEmpty(payload) ? contentId : payload, operation, relocateApp);
            SendKpi();
            SendResult(PLUGIN_LAUNCH_RESULT_LAUNCHED);
        }

        private void SendKpi()
        {
            // An empty KPI object sends nothing, and resetting after sending keeps a value from
            // being sent twice.
            if (kpi.Count > 0)
            {
                SendResult(PLUGIN_EVENT_KPIINFO, new JObject { ["kpi"] = kpi });
                kpi = new JObject();
            }
        }

        private void SendResult(int result, JObject extra = null)
        {
            // The extra object is cloned, so the WAS event object is not changed; result and appId
            // then overwrite any keys of the same name in it.
            JObject obj = extra != null ? (JObject)extra.DeepClone() : new JObject();
            obj["result"] = result;
            obj["appId"] = appId;
            LaunchPluginLogger.Log("result = " + obj.ToString(Newtonsoft.Json.Formatting.None));
            launchCallback?.Invoke(obj);
        }
    }
}
