/*
 * Runs a transparent-window Tizen TV FLUX application as a single static Program instance.
 * OnCreate hooks the window's key and focus events, initializes the launch, backup, TTS,
 * notification and recommender utilities, and subscribes to app state changes. Each app control is
 * passed to LaunchManager; the first one also initializes the port, event, provider and setting
 * services, and later ones only reinitialize MessagePortUtil. The state handler calls
 * SetProcessGroup once, and the next OnResume then removes the handler. OnTerminate unhooks the
 * window events and shuts the services down, and CommonResource returns two fixed image directory
 * paths.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using CSServiceProvider.ActionHandler;
using CSServiceProvider.Recommender;

namespace CSServiceProvider
{
    class Program : FluxApplication
    {
        /// <summary>
        /// Created when the type is first used; the constructor is private, so this is the only
        /// instance, and AppManager.CreateInstance runs at that moment.
        /// </summary>
        private static Program _sInstance = new Program();
        public static Program Instance
        {
            get
            {
                return _sInstance;
            }
        }

        /// <summary>
        /// Kept so that OnResume can remove the same handler that OnCreate added.
        /// </summary>
        EventHandler<AppStateChangeEventArgs> appStateHandler = null;
        /// <summary>
        /// Set only after all five initializers return; if one throws, the catch leaves it false
        /// and the next app control retries the whole set.
        /// </summary>
        private bool bInitialFlag = false;
        /// <summary>
        /// True from a successful SetProcessGroup until the next OnResume; while it is true,
        /// OnAppStateChanged returns at once.
        /// </summary>
        private bool bIsSetProcessGroupCalled = false;

        private Program() : base(WindowMode.Transparent)
        {
            AppManager.CreateInstance();
        }

        /// <summary>
        /// Static so it can be wrapped in an EventHandler; it reaches instance state through
        /// Instance.
        /// </summary>
        public static void OnAppStateChanged(object sender, AppStateChangeEventArgs e)
        {
            try
            {
                // when app creates his child process, it calls unsetGroup in the parent process.
                if (Instance.bIsSetProcessGroupCalled)
                {
                    Log.Err("SetProcessGroup already called.");
                    return;
                }
                Log.Err("pid : " + e.Pid + ", state : " + e.State);
                Process p = System.Diagnostics.Process.GetCurrentProcess();
                int childPid = p.Id;
                // The current process id is passed in, and the returned pid is treated as the
                // owner to compare against each event's pid.
                int ownerPid = AppManagerExtension.GetLastCallerPid(childPid);

                Log.Err(string.Format("OwnerPID: {0}, ChildPID: {1}", ownerPid, childPid));

                // For example, with ownerPid 1200, an event for pid 1200 in Running or Paused
                // groups the processes; pid 1300, or pid 1200 in any other state, changes nothing,
                // and the handler waits for a later event.
                if (e.Pid == ownerPid && (e.State == Tizen.TV.Application.AppState.Running ||
                    e.State == Tizen.TV.Application.AppState.Paused))
                {
                    Log.Err("AppStateExtension: Visible, calling SetProcessGroup.");
                    AppManagerExtension.SetProcessGroup(ownerPid, childPid);
                    Instance.bIsSetProcessGroupCalled = true;
                }
                p.Dispose();
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
        }
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Log.Err("OnAppControlReceived");

            try
            {
                if (null == e)
                {
                    Log.Err("e is null");
                    return;
                }

                // Runs before the initialization block, so even the first control message is
                // handled before the port services exist.
                LaunchManager.Instance.HandleControlMsg(e);
                if (bInitialFlag == false)
                {
                    RemotePortUtil.Instance.Init();
                    MessagePortUtil.Instance.Init();
                    MbrEvent.Init();
                    SliveProvider.Instance.Init();
                    SettingDataProvider.Init();
                    bInitialFlag = true;
                }
                else
                {
                    MessagePortUtil.Instance.Init();
                }
            }
            catch (Exception exp)
            {
                Log.All(exp.ToString());
            }
        }

        protected override void OnCreate()
        {
            PrintAppVersion();
            Log.Info("OnCreate");
            // The base OnCreate runs before Window.Instance is used or any component is
            // initialized.
            base.OnCreate();

            Tizen.TV.FLUX.Component.ComponentEntry.Initialize();

            Window.Instance.KeyEvent += Instance_KeyEvent;
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetTransparency(true);
            Window.Instance.FocusChanged += Instance_FocusChanged;

            WidgetMouseSupport.AddWidgetMouseSupport();

            LaunchManager.Instance.Init();
            BnrUtil.Instance.Init();
            TtsUtil.Instance.Init();

            Notify.Instance.Init();
            RecommenderUtil.Instance.Init();

            // Watch for pid creation
            appStateHandler = new EventHandler<AppStateChangeEventArgs>(OnAppStateChanged);
            // Subscribed last, after every utility is initialized. OnCreate is the only place the
            // handler is added, so once OnResume removes it, it stays removed.
            AppManagerExtension.appStateChanged += appStateHandler;
        }

        private void Instance_FocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Log.Err("[FocusGained] " + e.FocusGained);
            LaunchManager.Instance.HandleWindowFocusEvent(e.FocusGained);
        }

        private void Instance_KeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only XF86Exit is acted on; every other key is just logged, and a null key name is
            // logged as an empty string.
            switch (e.Key.KeyPressedName)
            {
                case "XF86Exit":
                    Log.Info("Pressed ExitKey.");
                    LaunchManager.Instance.HandleExitKey();
                    break;
                default:
                    Log.Info(e.Key.KeyPressedName ?? "");
                    break;
            }
        }

        protected override void OnPause()
        {
            Log.Info("OnPause");
        }
        protected override void OnResume()
        {
            Log.Info("OnResume");

            // delete appstatehandler when app is visible.
            // if we don't delete handler when app stats changed, 
            // app will get wrong event when overlayer application is opend.
            // appSateHandler will delete when app is resumed after we change the parent process
            if (Instance.bIsSetProcessGroupCalled)
            {
                Log.Err("delete appStateHandler.");
                AppManagerExtension.appStateChanged -= Instance.appStateHandler;
                // Cleared together with the unsubscribe, so OnResume removes the handler at most
                // once.
                Instance.bIsSetProcessGroupCalled = false;
            }
            base.OnResume();
            // A resume is reported to LaunchManager as a focus gain, alongside the window's own
            // FocusChanged events.
            LaunchManager.Instance.HandleWindowFocusEvent(true);
        }

        /// <summary>
        /// This function is called when application is terminated.
        /// </summary>
        protected override void OnTerminate()
        {
            try
            {
                Log.Info("OnTerminate");
                // If any shutdown call throws, the catch skips the remaining DeInit calls and
                // base.OnTerminate.
                Window.Instance.KeyEvent -= Instance_KeyEvent;
                Window.Instance.FocusChanged -= Instance_FocusChanged;

                BnrUtil.Instance.FinalizeBnr();
                MbrEvent.DeInit();
                Notify.Instance.DeInit();
                LaunchManager.Instance.DeInit();
                MessagePortUtil.Instance.DeInit();
                RemotePortUtil.Instance.DeInit();
                TtsUtil.Instance.OnTerminate();

                Tizen.TV.FLUX.Component.ComponentEntry.CleanUp();
                base.OnTerminate();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }
        public static void PrintAppVersion()
        {
            var package = PackageManager.GetPackage("com.quavilor.tv.CSSP");
            // The null-conditional operator logs an empty version when no package is returned,
            // instead of throwing.
            Log.Err("Version: " + package?.Version);
        }
    }

    /// <summary>
    /// Both methods return absolute directories that end in a slash, so a file name can be appended
    /// directly.
    /// </summary>
    internal class CommonResource
    {
        public static String GetResourceURL()
        {
            return "/usr/share/resources/image/";
        }

        public static String GetLocalResourceURL()
        {
            return "/home/owner/apps_rw/com.quavilor.tv.fluxus/res/images/";
        }
    }
}
