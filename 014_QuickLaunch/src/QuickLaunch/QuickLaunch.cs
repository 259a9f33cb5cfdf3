/*
 * Runs the quick launch application's lifecycle. OnCreate pre-launches quick settings, registers
 * components and builds the MainView. Each app control request then does one of three things: it
 * opens the setup pages, it hides the view for a preload, or it pre-launches and calls Initialize.
 * Initialize and Terminate share the IsInitialized flag in the QuickLaunchContext singleton, so
 * each does its work once per cycle. Initialize starts the pause, key, source, rotation, TTS and
 * accessibility singletons and then shows the view; Terminate hides the view and stops the
 * services in roughly reverse order. OnPause tears everything down, OnResume starts it again, and
 * OnTerminate also destroys the view.
 */
using System;
using System.Threading;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Source;
using Tizen.Uix.Tts;

using Tizen.TV.System;
using Tizen.TV.Service.SourceList;

using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Action.Network;
using QuickLaunch.Action.Pause;
using QuickLaunch.System.AutoRotation;
using QuickLaunch.System;
using QuickLaunch.Common.System.Key;
using QuickLaunch.System.AppLaunch;


namespace QuickLaunch
{
    internal class Program : FluxApplication
    {
        /// <summary>
        /// Created by CreateUI during OnCreate; every later lifecycle method dereferences it, so
        /// they rely on OnCreate having run first.
        /// </summary>
        private MainView containerView;
        /// <summary>
        /// Caller id from the latest app control; OnResume compares it with the alert system popup
        /// id to choose between hiding the root view and re-initializing.
        /// </summary>
        private string callerApp;
        private const string strLaunchRead = "ready";
        /// <summary>
        /// With 20 polls and a 500 ms sleep after each miss, PreLaunchQSWait waits at most about 20
        /// × 500 ms = 10 seconds.
        /// </summary>
        private const int preLaunch_CheckStateCount = 20;
        private const int timesleep_preLaunch_CheckState = 500;
        /// <summary>
        /// Passed by ref to PreLaunchQS in OnCreate so that call can set it; OnAppControlReceived
        /// reads it once to choose the pre-launch mode and the wait, then clears it.
        /// </summary>
        private bool bCalledPrelauchQuickSetting = false;

        /// <summary>
        /// Key that PreLaunchQSWait polls until it reads "ready".
        /// </summary>
        public const string VCONF_QUICKSETTING_LAUNCH_STATE = "memory/quick_setting_app/state_to_launch";

        public Program() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            Log.E("OnCreate ++");
            ActionHandler.PreLaunchQS(true, ref bCalledPrelauchQuickSetting);
            base.OnCreate();

            ComponentEntry.Initialize();

            CreateUI();

            Log.E("OnCreate --");
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.E("OnAppControlReceived ++");
            base.OnAppControlReceived(e);

            Log.E("OnAppControlReceived " + e.ReceivedAppControl.CallerApplicationId);
            callerApp = e.ReceivedAppControl.CallerApplicationId;

            // Extra data is scanned key by key; the first pair that matches either check ends the
            // method at once, skipping pre-launch and Initialize.
            AppControl.ExtraDataCollection edc = (e.ReceivedAppControl as AppControl).ExtraData;

            foreach (string key in edc.GetKeys())
            {
                string value;
                edc.TryGet(key, out value);

                Log.E($"key : {key}, value : {value}");

                if (IsNudgePopupButtonClicked(key, value))
                {
                    ActionHandler.LaunchSetupPages();
                    return;
                }
                else if(IsQLPreloading(key,value))
                {
                    containerView.HideApp();
                    return;
                }
            }
            // First request after a quick settings pre-launch: pre-launch with false as the second
            // argument, then wait for quick settings to report ready before Initialize shows the
            // view. Clearing the flag sends later requests to the else branch.
            if(bCalledPrelauchQuickSetting)
            {
                ActionHandler.PreLaunch(true, false);
                bCalledPrelauchQuickSetting = false;
                PreLaunchQSWait();
            }
            else
            {
               ActionHandler.PreLaunch(true, true);
            }
            Initialize();
            Log.E("OnAppControlReceived --");
        }

        /// <summary>
        /// True only when both the key and the value match exactly.
        /// </summary>
        private bool IsNudgePopupButtonClicked(string key, string value)
        {
            const string KEY = "button";
            const string VALUE = "0" /* BUTTON_ID_SETTINGS of Nudge popup button */ ;

            bool isNudgePopupButtonClicked = (key == KEY && value == VALUE);
            Log.E($"IsNudgePopupButtonClicked : {isNudgePopupButtonClicked}");

            return isNudgePopupButtonClicked;
        }

        private bool IsQLPreloading(string key, string value)
        {
            const string KEY = "launch_type";
            const string VALUE = "preload";

            bool isQLPreloading = (key == KEY && value == VALUE);
            Log.E($"IsQLPreloading : {isQLPreloading}");

            return isQLPreloading;

        }

        /// <summary>
        /// Pausing stops every service and hides the app; OnResume brings them back through
        /// Initialize.
        /// </summary>
        protected override void OnPause()
        {
            Log.E("OnPause");

            Terminate();
        }

        /// <summary>
        /// If OnPause already ran, Terminate returns at once, and DestroyUI still runs.
        /// </summary>
        protected override void OnTerminate()
        {
            Log.E("OnTerminate");

            Terminate();

            DestroyUI();

            base.OnTerminate();
        }

        protected override void OnResume()
        {
            Log.E("OnResume " + callerApp);

            // Returning from the alert system popup only hides the root view. Initialize and
            // base.OnResume are skipped on this path, so services stopped by OnPause stay stopped.
            if(callerApp == AppLaunchConstants.AlertSysPopupAppID)
            {
                containerView.HideRootView();
            }
            else
            {
                Initialize();
             base.OnResume();
            }
        }
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            Log.E("OnLocaleChanged " + e.Locale);

            // If the locale cannot be converted or is not a valid culture, the text resources fall
            // back to en-US.
            try
            {
                QuickLaunchAppTextResource.TextResource.Resources.Culture = new global::System.Globalization.CultureInfo(Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(e.Locale));

            } catch
            {
                Log.E("Failed to change Culture");
                QuickLaunchAppTextResource.TextResource.Resources.Culture = new global::System.Globalization.CultureInfo(Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale("en-US"));
            }
        }

        private void Initialize()
        {
            Log.E("Initialize");
            Log.E($"{Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId} Version : {Tizen.Applications.Application.Current.Version}");

            // Initialize is called on every app control and every resume; only the first call
            // after a Terminate does the work.
            if (Singleton<QuickLaunch.System.QuickLaunchContext>.GetInstance().IsInitialized == true)
            {
                Log.E("Already initialized. So no need to initialize");
                return;
            }

            Singleton<QuickLaunch.System.QuickLaunchContext>.GetInstance().IsInitialized = true;

            // Services start before the view is initialized and shown.
            Singleton<PauseHandler>.GetInstance().Initialize();
            Singleton<KeyMonitor>.GetInstance().Initialize();
            Singleton<SourceCheckManager>.GetInstance().Initialize();
            Singleton<AutoRotationController>.GetInstance().Initialize();
            Singleton<TTS.TTSManager>.GetInstance().Initialize();
            Singleton<Accessibility.AccessibilityManager>.GetInstance().Initialize();

            #region UI Initialize
            containerView.Initialize();
            containerView.ShowRootView();
            containerView.ShowApp();
            #endregion UI Initialize
        }

        private void Terminate()
        {
            Log.E("Terminate");

            // Because of this flag, a second Terminate (for example OnTerminate after OnPause)
            // returns without doing anything.
            if (Singleton<QuickLaunch.System.QuickLaunchContext>.GetInstance().IsInitialized == false)
            {
                Log.E("It's not initialized. So no need to terminate");
                return;
            }

            Singleton<QuickLaunch.System.QuickLaunchContext>.GetInstance().IsInitialized = false;

            #region UI Terminate
            containerView.Terminate();
            containerView.HideApp();
            #endregion UI Terminate

            // ToastPopupController and NetworkHandler are stopped here, although Initialize does
            // not start them.
            Singleton<ToastPopupController>.GetInstance().Terminate();
            Singleton<Accessibility.AccessibilityManager>.GetInstance().Terminate();
            Singleton<TTS.TTSManager>.GetInstance().Terminate();
            Singleton<AutoRotationController>.GetInstance().Terminate();
            Singleton<SourceCheckManager>.GetInstance().Terminate();
            Singleton<KeyMonitor>.GetInstance().Terminate();
            Singleton<PauseHandler>.GetInstance().Terminate();
            Singleton<NetworkHandler>.GetInstance().Terminate();
        }

        static void Main(string[] args)
        {
            // Set up before the application object exists, so it comes ahead of any lifecycle
            // callback.
            FSEventManager.Initialize();

            var app = new Program();
            app.Run(args);
        }

        private void CreateUI()
        {
            // If the flag is already true, no MainView is created and containerView keeps its
            // previous value.
            if (Singleton<QuickLaunch.System.QuickLaunchContext>.GetInstance().IsInitialized)
            {
                Log.E("Already initialized. So no need to create UI");
                return;
            }

            // The culture is set before MainView is built, so text created by the view uses the
            // menu language.
            SetCultureInfo();

            containerView = new MainView();

        }

        private void DestroyUI()
        {

            Log.E("DestroyUI");
            containerView.Destroy();
        }

        private void SetCultureInfo()
        {
            try
            {
                string uiLocale = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");

                // A null language leaves the resource culture unchanged; any exception is only
                // logged.
                if (!(uiLocale is null))
                {
                    Log.E("VCONF_MENU_LANGUAGE: " + uiLocale);
                    QuickLaunchAppTextResource.TextResource.Resources.Culture = new global::System.Globalization.CultureInfo(Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(uiLocale));
                }
            }
            catch (Exception e)
            {
                Log.E("SetCultureInfo Exception: " + e.ToString());
            }
        }
        private void PreLaunchQSWait()
        {
            Log.E($"PreLaunchQSWait!!!");
            #region vconf get
            try
            {
                // Each pass reads the key and stops on "ready"; otherwise it sleeps 500 ms. For
                // example, ready on the third read returns after about 1 s. A vconf exception ends
                // the wait early. The calling thread is held for the whole wait.
                for (int i = 0; i < preLaunch_CheckStateCount; i++)
                {
                    string qsLaunchState = Vconf.GetString(VCONF_QUICKSETTING_LAUNCH_STATE);

                    Log.E("vconf quicksetting sate =" + qsLaunchState);
                    if (strLaunchRead == qsLaunchState)
                    {
                        Log.E($"Launched !!!");
                        break;
                    }
                    Log.E($"sleep {i}");
                    Thread.Sleep(timesleep_preLaunch_CheckState);
                }
            }
            catch (Exception e)
            {
                Log.E("Fail to get vconf err : " + e.Message + " ");
            }
            #endregion
        }
    }

}
