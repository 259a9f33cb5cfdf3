/*
 * Handles the application lifecycle callbacks, keeping the current AppState in a static field and
 * broadcasting matching EventMediator events on activation, deactivation and exit. Activate and
 * resume disable a fixed set of TV settings menu items registered under the app's name, while
 * pause and exit remove them again; both steps are skipped on the SDK emulator. Deactivate stops
 * the app launch plugin and any TTS playback. Terminate tears down TTS, records the KPI page exit
 * for the current view and stops app install monitoring. SetAppState lets callers overwrite the
 * state outside the callbacks.
 */
namespace Tizen.TV.Service.CommonStore
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.Service.Settings;
    using Tizen.TV.Service.Flux.SAF;

    /// <summary> Class for application lifecycle </summary>
    public static class AppController
    {
        public static bool IsTerminate = false;

        public static string DeeplinkToMainPublicTVList = null;

        public static NUIApplication AppInstant = null;

        private static AppState currentState = AppState.Stat_None;

        public static bool IsFristThumbnail = true;

        /// <summary>
        /// The last four members are aliases with the same values as earlier ones, so ToString on
        /// such a value may print either name, which affects the log lines in SetAppState and
        /// GetAppState.
        /// </summary>
        public enum AppState
        {
            Stat_None = -1,
            Stat_Active = 0,
            Stat_Deactive = 1,
            Stat_Pause = 2,
            Stat_Resume = 3,
            Stat_Terminate = 4,
            AppActive = Stat_Active,
            AppInactive = Stat_Deactive,
            Background = Stat_Pause,
            Unavailable = Stat_Terminate,
        }

        public static void OnCreate()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public static void OnActive()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);

            // Activation clears the termination flag, so a relaunched app does not keep it from an
            // earlier session.
            IsTerminate = false;
            currentState = AppState.Stat_Active;

            EventMediator.Trigger("EVENT_ON_ACTIVE", null);

            VoiceGuideMgr.Instance.ForceDisable(false);

            DisableMenu();

            // The dim layer is removed and loading requested only when no popup is open, so an
            // open popup keeps its dim background.
            if(!PopupController.IsPopupShow())
            {
                DimView.Instance.DestroyDim();
                EventMediator.Trigger("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", null);
            }
        }

        public static void OnDeactive()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            currentState = AppState.Stat_Deactive;

            AppLaunchPluginWrapper.Instance.Stop();

            EventMediator.Trigger("EVENT_ON_DEACTIVE", null);

            // TTS is touched only while the device TTS setting is on.
            if (DeviceInfo.Instance.TTSOn)
            {
                AppsTTSWrapper.GetInstance().Stop();
            }
        }

        public static void OnPause()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            currentState = AppState.Stat_Pause;

            EnableMenu();
        }

        public static void OnResume()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            currentState = AppState.Stat_Resume;

            DisableMenu();
        }

        public static void OnTerminate()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (DeviceInfo.Instance.TTSOn)
            {
                AppsTTSWrapper.GetInstance().Deinitialize();
            }

            currentState = AppState.Stat_Terminate;
            // KPI data is recorded only when the current view is a BaseView; any other view or
            // null skips it.
            if (RouterController.GetInstance().GetCurrentView() is BaseView view)
            {
                view.UpdateKPIOption();
                AppsKPILogger.LeavePage("");
            }

            InstallWrapper.UnmonitorApp();
            AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
        }

        public static void OnExit()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_EXIT_AD_VIEW", null);
            EnableMenu();
        }

        public static void SetAppState(AppState state)
        {
            AppsLogger.Log("state = " + state.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            currentState = state;
        }

        public static AppState GetAppState()
        {
            AppsLogger.Log("currentState = " + currentState.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return currentState;
        }

        private static void DisableMenu()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // On the SDK emulator the settings menu is left untouched.
            if(CommonStatusFunction.IsSDKEmulator())
            {
                return;
            }
            try
            {
                string[] menuList = { "picturesize", "3d", "pip", "resetpicture", "broadcasting", "setup", "osd-language", "self-diagnosis-reset", "sm-zoom-to-fill" };
                // Items are disabled under the app name string; EnableMenu removes them by that
                // same name, so the two strings must stay identical.
                Settings.DisableItemsByList(menuList, menuList.Length, "com.quavilor.tv.store");
            }
            catch (global::System.Exception e)
            {
                // Failures are logged and swallowed so a settings error does not interrupt
                // activation or resume.
                AppsLogger.Log("DisableMenu exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private static void EnableMenu()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(CommonStatusFunction.IsSDKEmulator())
            {
                return;
            }
            try
            {
                // Removes every item disabled under this app name in one call, undoing DisableMenu
                // without repeating the item list.
                Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.store");
            }
            catch (global::System.Exception e)
            {
                AppsLogger.Log("EnableMenu exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
