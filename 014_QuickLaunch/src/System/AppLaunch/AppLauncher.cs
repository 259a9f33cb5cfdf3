/*
 * Launches other applications through Tizen AppControl, with optional extra data, an optional
 * boost request and an optional splash-screen hint. Launch sets the default operation and copies
 * the extra data. It optionally boosts, then asks GetAppState so the splash key is added only when
 * the target is neither Background nor Foreground. The Boost object is created on first request
 * and kept in a static field shared by all callers. Launch and boost failures are logged, not
 * thrown.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Boost;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.System;
using QuickLaunch.System.AppLaunch;
using Log = Tizen.TV.Service.CoBA.Common.Log;

namespace QuickLaunch.Action.AppLaunch
{
    internal static class AppLauncher
    {
        private static Boost boost;

        /// <summary>
        /// Builds a running context only to read its state, and disposes it in finally on every
        /// path. If construction or reading State throws, the exception is logged and the enum's
        /// default value is returned.
        /// </summary>
        public static ApplicationRunningContext.AppState GetAppState(string appId)
        {
            Log.E($"GetAppState {appId}");
            ApplicationRunningContext applicationRunningContext = null;
            var state = default(ApplicationRunningContext.AppState);
            try
            {
                applicationRunningContext = new ApplicationRunningContext(appId);
                state = applicationRunningContext.State;
                Log.E($"GetAppState() - App {appId} is {state}.");
            }
            catch (global::System.InvalidOperationException e)
            {
                Log.E(e.ToString());
            }
            catch (global::System.Exception e)
            {
                Log.E(e.ToString());
            }
            finally
            {
                applicationRunningContext?.Dispose();
            }

            return state;
        }

        internal static void Launch(string appId, bool needSplash = true, bool needBoost = true, bool async = false, Dictionary<string, string> extraData = null)
        {
            Log.E($"Launch AppId : {appId}, async : {async}");

            var appControl = new AppControl();
            appControl.Operation = "http://tizen.org/appcontrol/operation/default";
            appControl.ApplicationId = appId;
            if (extraData != null)
            {
                foreach (var pair in extraData)
                {
                    Log.E("Launch ExtraData key : " + pair.Key + ", value : " + pair.Value);
                    appControl.ExtraData.Add(pair.Key, pair.Value);
                }
            }

            try
            {
                if (needBoost)
                {
                    BoostRequestByAppId(appId);
                }
                var appState = GetAppState(appId);
                // For example, with needSplash true and a target that is not running, the key is
                // added; with the target already Foreground, it is not.
                if (needSplash && appState != ApplicationRunningContext.AppState.Background && appState != ApplicationRunningContext.AppState.Foreground)
                {
                    appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_VR_TRANSPARENT");
                }

                if (async)
                {
                    // The async path passes no reply callback.
                    AppControl.SendLaunchRequestAsync(appControl, null);
                }
                else
                {
                    AppControl.SendLaunchRequest(appControl);
                }
            }
            catch (global::System.Exception e)
            {
                Log.E("launch failed " + e.Message);
            }
        }

        /// <summary>
        /// Sends the alert popup request asynchronously with no splash or boost. It then stores
        /// type as NudgeType in the shared QuickLaunchContext, even if Launch logged a failure.
        /// </summary>
        internal static void LaunchAlertSysPopup(Dictionary<string, string> payLoad, ToastPopupConstants.ToastPopupType type)
        {
            Launch(AppLaunchConstants.AlertSysPopupAppID, needSplash: false, needBoost: false, async: true, extraData: payLoad);
            Singleton<QuickLaunchContext>.GetInstance().NudgeType = type;
        }

        internal static void QuickSettingBoostRequest()
        {
            Log.I("QuickSettingBoostRequest");
            BoostRequestByAppId(AppLaunchConstants.QuickSettingAppID);
        }

        private static void BoostRequestByAppId(string appId)
        {
            try
            {
                Log.I("BoostRequestByAppId: " + appId);
                if (boost == null)
                {
                    boost = new Boost();
                }
                // The using declaration disposes the Process handle at the end of the try block.
                // Only its Id is needed, sent with a key-on event under the multimedia framework
                // type.
                using var process = Process.GetCurrentProcess();
                var pid = process.Id;
                var keyInfo = default(BoostKeyInfo);
                keyInfo.parent.frameworkType = BoostTypeFramework.FRAMEWORK_MULTIMEDIA;
                keyInfo.keyEvent = BoostKeyEvent.BOOST_KEY_ON;
                boost.BoostRequestByAppId(appId, pid, ref keyInfo);
            }
            catch (global::System.Exception e)
            {
                Log.E("Boost Fail : " + e.Message);
            }
        }
    }
}
