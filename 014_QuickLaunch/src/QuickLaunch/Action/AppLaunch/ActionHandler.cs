/*
 * Static entry points that open or preload companion apps, each building a string key/value
 * payload and handing it, with an app ID from AppLaunchConstants, to AppLauncher. The quick panel
 * path checks consent, SSO login and network state first, and shows a nudge or network popup
 * instead when a check fails. LaunchSetupPages later reads the NudgeType held in
 * QuickLaunchContext to open the matching setup screen. The preload methods ask
 * AppLauncher.GetAppState first and launch in the background only apps that are neither Background
 * nor Foreground.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Sso;
using QuickLaunch.Action.Network;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Config;

namespace QuickLaunch.System.AppLaunch
{
    static class ActionHandler
    {
        /// <summary>
        /// Opens the FunctionOSDAppID app with the caller's type as the only payload entry; a null
        /// type is still added as the value.
        /// </summary>
        internal static void LaunchControlUI(string type)
        {
            Log.E();

            Dictionary<string, string> appControl = new Dictionary<string, string>
            {
                {"type", type}
            };
            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, true, true, true, appControl);
        }

        internal static void LaunchQuickSettings()
        {
            Log.E();

            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.QuickSettingAppID, true, true, true, null);
        }

        /// <summary>
        /// Checks run in a fixed order and the first failing one ends the call: TnC consent, then
        /// SSO login when IsSSOEnforceCondition holds, then network connectivity; only when all
        /// pass is the panel app launched. Example: SSO enforced, not logged in, two accounts and
        /// no temporary-logout condition leads to LaunchSSOPage, and the panel stays closed.
        /// </summary>
        internal static void LaunchSmartThingsQuickPanel()
        {
            Log.E();

            if (EnvironmentConfig.IsTnCAgreed() == false)
            {
                // The popup carries this app's own ID as app_name and the TnC popup type, one of
                // the cases LaunchSetupPages handles.
                Dictionary<string, string> param = new Dictionary<string, string>
                {
                    { "type", "nudge" },
                    { "app_name",  Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId }
                };
                QuickLaunch.Action.AppLaunch.AppLauncher.LaunchAlertSysPopup(param, ToastPopupConstants.ToastPopupType.TnC);
                return;
            }

            if (EnvironmentConfig.IsSSOEnforceCondition() == true)
            {
                if (EnvironmentConfig.IsSSOLogin() == false)
                {
                    if (EnvironmentConfig.GetAccountCount() > 0)
                    {
                        // With a temporary logout the panel opens straight away and skips the
                        // network check below.
                        if (EnvironmentConfig.IsSsoTemporaryLogoutCondition())
                        {
                            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.SmartThingsQuickPanelAppID, true, true, true, null);
                            return;
                        }

                        LaunchSSOPage();
                        return;
                    }

                    // No account exists, so an SSO nudge popup is shown instead of the account
                    // page; it differs from the TnC nudge by the extra user_param entry set to
                    // sso.
                    Dictionary<string, string> param = new Dictionary<string, string>
                    {
                        { "type", "nudge" },
                        { "user_param", "sso" },
                        { "app_name",  Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId }
                    };
                    QuickLaunch.Action.AppLaunch.AppLauncher.LaunchAlertSysPopup(param, ToastPopupConstants.ToastPopupType.SSO);
                    return;
                }
            }

            if (EnvironmentConfig.IsNetworkConnected() == false)
            {
                Singleton<NetworkHandler>.GetInstance().ShowNetworkPopup();
                return;
            }

            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.SmartThingsQuickPanelAppID, true, true, true, null);
        }

        internal static void LaunchSetupPages()
        {
            // Follows up an earlier nudge: TnC opens the Disclaimer with LaucnhForce and SSO opens
            // the account page, while None or any other value only logs.
            switch (Singleton<QuickLaunchContext>.GetInstance().NudgeType)
            {
                case ToastPopupConstants.ToastPopupType.TnC:
                    LaunchSmartHubSetup();
                    break;
                case ToastPopupConstants.ToastPopupType.SSO:
                    LaunchSSOPage();
                    break;
                case ToastPopupConstants.ToastPopupType.None:
                default:
                    Log.E("Not defined nudge popup");
                    break;
            }
        }

        static void LaunchSmartHubSetup()
        {
            Log.E();

            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.LaucnhForce);
        }

        static void LaunchSSOPage()
        {
            Log.E();

            // The account UI package comes from Sso at call time, and this app's ID goes along as
            // CallerId; all three launch flags are false here, unlike the user-facing launches.
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                {"CallerId", Application.Current.ApplicationInfo.ApplicationId}
            };

            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(Sso.GetAccountUIApplicationPackageID(), false, false, false, param);
        }

        internal static void QuickSettingBoostRequest()
        {
            QuickLaunch.Action.AppLaunch.AppLauncher.QuickSettingBoostRequest();
        }

        internal static void PreLaunchQS(bool bASyncLaunch, ref bool IsCalledPrelauch)
        {
            // IsCalledPrelauch is set to true only when a launch is actually issued; if
            // QuickSetting is already Background or Foreground, the caller's value is left as it
            // was.
            Log.I("Preload QuickSetting");

            ApplicationRunningContext.AppState appState = QuickLaunch.Action.AppLaunch.AppLauncher.GetAppState(AppLaunchConstants.QuickSettingAppID);

            if (appState != ApplicationRunningContext.AppState.Background && appState != ApplicationRunningContext.AppState.Foreground)
            {
                Dictionary<string, string> param = new Dictionary<string, string>
                {
                    { "launch_mode", "init" },
                    { "__K_BG_LAUNCH", "enable" },
                    { "__K_EX_FORCE_BOOST", "enable" }
                };

                IsCalledPrelauch = true;
                QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.QuickSettingAppID, false, false, bASyncLaunch, param);
            }
        }

        internal static void PreLaunch(bool bASyncLaunch, bool bQuickSetingLaunch)
        {
            // Repeats the QuickSetting preload of PreLaunchQS only when bQuickSetingLaunch is true
            // and sets no flag; the other two apps are always checked.
            Log.I("Preload Other Apps");

            // The default is only a placeholder, because appState is assigned before every read.
            ApplicationRunningContext.AppState appState = default(ApplicationRunningContext.AppState);

            if (bQuickSetingLaunch == true)
            {
                appState = QuickLaunch.Action.AppLaunch.AppLauncher.GetAppState(AppLaunchConstants.QuickSettingAppID);

                if (appState != ApplicationRunningContext.AppState.Background && appState != ApplicationRunningContext.AppState.Foreground)
                {
                    Dictionary<string, string> qsparam = new Dictionary<string, string>
                    {
                        { "launch_mode", "init" },
                        { "__K_BG_LAUNCH", "enable" },
                        { "__K_EX_FORCE_BOOST", "enable" }
                    };

                    QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.QuickSettingAppID, false, false, bASyncLaunch, qsparam);
                }
            }

            // One dictionary serves the last two launches, so order matters: launch_type=preload
            // is added only after the FunctionOSDAppID launch and reaches only the quick panel
            // app.
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                { "__K_BG_LAUNCH", "enable" },
                { "__K_EX_FORCE_BOOST", "enable" }
            };

            appState = QuickLaunch.Action.AppLaunch.AppLauncher.GetAppState(AppLaunchConstants.FunctionOSDAppID);
            if (appState != ApplicationRunningContext.AppState.Background && appState != ApplicationRunningContext.AppState.Foreground)
            {
                QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.FunctionOSDAppID, false, false, bASyncLaunch, param);
            }

            appState = QuickLaunch.Action.AppLaunch.AppLauncher.GetAppState(AppLaunchConstants.SmartThingsQuickPanelAppID);
            if (appState != ApplicationRunningContext.AppState.Background && appState != ApplicationRunningContext.AppState.Foreground)
            {
                param.Add("launch_type", "preload");
                QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.SmartThingsQuickPanelAppID, false, false, bASyncLaunch, param);
            }
        }

        internal static void LaunchVoiceApp(string hint)
        {
            Dictionary<string, string> param = new Dictionary<string, string>
            {
                { "cmd_from_mybixby", hint }
            };

            // Forwards hint unchanged as the only payload entry to the VoiceAppID app, with all
            // three flags false.
            QuickLaunch.Action.AppLaunch.AppLauncher.Launch(AppLaunchConstants.VoiceAppID, false, false, false, param);
        }
    }
}
