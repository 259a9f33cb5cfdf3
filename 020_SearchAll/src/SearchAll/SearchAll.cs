/*
 * Hosts a search UI plugin inside a transparent application window and passes the app lifecycle on
 * to it. When the Program is built it picks the plugin: for locale country "CN" it tries a
 * regional assembly at two paths, and otherwise, or when both fail, it loads the default one.
 * OnCreate builds the root view and hands it to the plugin. App-control requests feed the plugin
 * and show it. OnResume schedules an idle pass that disables a fixed list of settings items under
 * the app's caller ID; pause and terminate remove those entries again. The plugin's hide callback
 * terminates the video player app, hides the window and exits.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.Service;
using Tizen.NUI;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Information;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.Uix.InputMethodManager;
using System.Security.Principal;

namespace Tizen.TV.Service.SearchAll
{
    public class CAPI
    {
        /// <summary>
        /// Always overwrites an existing variable and returns setenv's own result code.
        /// </summary>
        public static int SetEnv(string e, string v)
        {
            SearchLogger.Log("-----SetEnv: " + e);
            return Interop.CAPI.setenv(e, v, true);
        }
    }    

    class Program : FluxApplication
    {
        /// <summary>
        /// Caller ID used both when starting the plugin and as the owner key for the settings items
        /// this app disables and later re-enables.
        /// </summary>
        private static readonly string callerID = "com.quavilor.tv.searchall";
        private delegate void idleCallbackFunctionDelegate();
        /// <summary>
        /// Single Program created when the class is initialized, so the plugin is already chosen
        /// and loaded before Main calls Run.
        /// </summary>
        static private Program myProgram = new Program();
        private UIPlugIn commonSearch;
        /// <summary>
        /// Set only in Main, before Run; OnCreate reads it to skip building the root view during
        /// preloading.
        /// </summary>
        private static bool isPreLoading = false;
        /// <summary>
        /// Built in OnCreate and queued on every resume, so OnResume depends on OnCreate having run
        /// first.
        /// </summary>
        Delegate idleEventDelegate;
        private string countryCode;

        public Program() : base(NUIApplication.WindowMode.Transparent)
        {
            SearchLogger.Log("init Program");
            SearchLogger.Log("countryCode: "+ countryCode );
            if (string.IsNullOrEmpty(countryCode))
            {
                // Fills countryCode from the system locale setting; the comparison below is exact,
                // so only the value "CN" picks the regional plugin.
                SystemSettings.GetValueString(SystemSettingsKey.LocaleCountry, out countryCode);
                SearchLogger.Log("countryCode: " + countryCode);
            }

            if(countryCode == "CN")
            {
                try
                {
                    FunctionProvider.Instance.PerformanceCheck("ON_CREATE_CNCOMMONSEARCH_START");

                    var dllPath = "/opt/usr/apps/com.quavilor.tv.cnsearch/shared/lib/net6.0-tizen8.0/CNCommonSearch.dll";
                    var className = "Tizen.TV.Service.CNCommonSearch.CommonSearch";
                    commonSearch = FunctionProvider.Instance.UnsafeCreateUIPlugin(dllPath, className);

                    // UnsafeCreateUIPlugin returns null on failure, so a missing first assembly
                    // falls through to the second path with the same class name.
                    if(commonSearch == null)
                    {
                        dllPath = "/opt/usr/apps/com.quavilor.tv.cnsearch/shared/lib/netcoreapp2.0/CNCommonSearch.dll";
                        SearchLogger.Log("CNsearch.dll path ==> " + dllPath);
                        commonSearch = FunctionProvider.Instance.UnsafeCreateUIPlugin(dllPath, className);
                    }
                    FunctionProvider.Instance.PerformanceCheck("ON_CREATE_CNCOMMONSEARCH_END");
                }
                catch(Exception e)
                {
                    SearchLogger.Log("error " + e);
                    commonSearch = null ;
                }
            }

            // Covers non-CN locales as well as CN when both regional paths failed or threw, so a
            // plugin is tried in every case.
            if(commonSearch == null)
            {
                FunctionProvider.Instance.PerformanceCheck("ON_CREATE_COMMONSEARCH_START");
                commonSearch = FunctionProvider.Instance.UnsafeCreateUIPlugin("/opt/usr/apps/com.quavilor.tv.searchall/shared/res/CommonSearch.dll",
        "Tizen.TV.Service.CommonSearch.CommonSearch");
                FunctionProvider.Instance.PerformanceCheck("ON_CREATE_COMMONSEARCH_END");
            }
        }

        protected override void OnCreate()
        {
            FunctionProvider.Instance.PerformanceCheck("ON_CREATE_START");
            FunctionProvider.Instance.PerformanceCheck("INIT_FLUX_START");
            // Pointing mode and component setup are set before base.OnCreate, so they are in place
            // while the base class initializes.
            UIConfig.SupportPointingMode = UIConfig.PointingMode.MultiPointing;
            ComponentEntry.Initialize();
            FunctionProvider.Instance.PerformanceCheck("INIT_FLUX_END");

            base.OnCreate();

            SearchLogger.Log("base.OnCreate() finished");
            // The window stays hidden until the plugin shows itself in OnAppControlReceived.
            Window.Instance.Hide();
            FluxView rootLayout = null;

            // While preloading no root view is built, and the plugin is started with a null
            // layout.
            if (!isPreLoading)
            {
                FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_START");
                try
                {
                    // A failure here is only logged and rootLayout stays null, so the plugin is
                    // still started.
                    rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Linear, true)
                    {
                        Name = "rootLayout",
                        LayoutParam = { Align = Aligns.Middle }
                    };
                }
                catch (Exception e)
                {
                    SearchLogger.Log("----- error : " + e);
                }
                FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_END");
            }

            // Window backgroud must be transparent as thumbview configured
            Window.Instance.BackgroundColor = Color.Transparent;

            if(commonSearch != null)
            {
                FunctionProvider.Instance.PerformanceCheck("CREATE_COMMON_SEARCH_START");
                // HideSearchHandler is passed as the plugin's callback for closing the search UI.
                commonSearch.Init(rootLayout, callerID, HideSearchHandler);
                FunctionProvider.Instance.PerformanceCheck("CREATE_COMMON_SEARCH_END");
            }

            idleEventDelegate = new idleCallbackFunctionDelegate(IdleCallbackFunction);

            FunctionProvider.Instance.PerformanceCheck("ON_CREATE_END");
        }

        /// <summary>
        /// The default arguments let it be used as an event-style callback and also called
        /// directly; every step runs in one try, so an exception skips the steps after it,
        /// including Exit.
        /// </summary>
        public void HideSearchHandler(object sender = null, object data = null)
        {
            try
            {
                SearchLogger.Log("search all hiden callback");
                // Terminates the video player before the window is lowered and hidden.
                TerminateVideoPlayerApp();
                Window.Instance.Lower();
                Window.Instance.Hide();
                Exit();
            }catch(Exception e)
            {
                SearchLogger.Log("got exception error : " + e.Message);
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FunctionProvider.Instance.PerformanceCheck("ON_APP_CONTROL_RECEIVED_START");

            SearchLogger.Log("OnAppControlReceived");

            // SetData runs before Show so the plugin shows the data of this request; with no
            // plugin, the request is only logged.
            if(commonSearch != null)
                commonSearch.SetData(e);

            if(commonSearch != null)
                commonSearch.Show();

            FunctionProvider.Instance.PerformanceCheck("ON_APP_CONTROL_RECEIVED_END");
        }

        protected override void OnPause()
        {
            SearchLogger.Log("OnPause");
            base.OnPause();

            // Pauses the plugin, then re-enables every settings item this app disabled, matching
            // the disables applied on resume.
            if(commonSearch != null)
                commonSearch.Pause();

            // clean up item start
            try
            {
                SearchLogger.Log("enable menu item start");
                Settings.Settings.RemoveDisabledItemsByAppname(callerID);
                SearchLogger.Log("enable menu item end");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// Runs from the idle queue after a resume, or directly when queuing fails.
        /// </summary>
        private void IdleCallbackFunction()
        {
            SearchLogger.Log("disable menu item start");
            // Clears any earlier entries under callerID first, so after this pass exactly the nine
            // items below are disabled.
            Settings.Settings.RemoveDisabledItemsByAppname(callerID);
            string[] allSettingList = { "picturesize", "3d", "pip", "resetpicture", "broadcasting", "setup", "osd-language", "self-diagnosis-reset", "sm-zoom-to-fill"};
            // The count is taken from the array, so adding or removing names needs no other
            // change.
            Settings.Settings.DisableItemsByList(allSettingList, (int)allSettingList.Length, callerID);
            SearchLogger.Log("disable menu item end");

            if(FunctionProvider.Instance.IsLiteMode())
            {
                //it is lite mode, need to preload IME
                SearchLogger.Log("it is lite mode, need to preload IME");
                FunctionProvider.Instance.PerformanceCheck("IMEMANAGER_PRELAUNCH_IME_START");
                try
                {
                    // A failed prelaunch is only logged; the environment variable below is still
                    // set and the end marker still written.
                    Manager.PrelaunchIME();
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                }

                CAPI.SetEnv("ISF_KEY_NOGRAB_BACKKEY", "1");
                FunctionProvider.Instance.PerformanceCheck("IMEMANAGER_PRELAUNCH_IME_END");
            }
            else
            {
                //it is not lite mode, not need to preload IME
                SearchLogger.Log("it is not lite mode, not need to preload IME");
            }
        }

        protected override void OnResume()
        {
            FunctionProvider.Instance.PerformanceCheck("ON_RESUME_START");

            SearchLogger.Log("OnResume");
            base.OnResume();
            SearchLogger.Log("base.OnResume finished");

            if(commonSearch != null)
                commonSearch.Resume();

            // If the idle callback cannot be queued, the same work runs at once on the current
            // thread, so the menu items are disabled either way.
            if(!myProgram.AddIdle((Delegate)idleEventDelegate))
            {
                SearchLogger.Log("Error Add Idle function.");
                IdleCallbackFunction();
            }

            FunctionProvider.Instance.PerformanceCheck("ON_RESUME_END");
        }

        /// <summary>
        /// Checks first whether the video player is running, so nothing is terminated when it is
        /// not; the running context is disposed by the using block, and any exception is logged at
        /// error level.
        /// </summary>
        public static void TerminateVideoPlayerApp()
        {
            try{
                SearchLogger.E("terminate video app");
                string appID = "org.tizen.mycontent-video-player-tv";
                bool videoplayerExist = ApplicationManager.IsRunning(appID);

                SearchLogger.E("videoplayerExist = [" + videoplayerExist +"]");

                if(videoplayerExist == true)
                {
                    using(ApplicationRunningContext context = new ApplicationRunningContext(appID))
                    {
                        SearchLogger.E(context.ApplicationId + "state is "+context.State);
                        ApplicationManager.TerminateBackgroundApplication(context);
                    }
                }

            }catch(Exception e){
                SearchLogger.E("exceptin:" +e);
            }
        }

        protected override void OnTerminate()
        {
            SearchLogger.Log("OnTerminate");

            try
            {
                // The recycler is cleared only when a plugin existed and was destroyed.
                if(commonSearch != null)
                {
                    commonSearch.Destroy();
                    commonSearch = null;
                    Recycler.Instance.ClearAll();
                }

                // clean up item start
                SearchLogger.Log("enable menu item start");
                // Re-enables the items disabled under callerID, so none stay disabled after the
                // app exits.
                Settings.Settings.RemoveDisabledItemsByAppname(callerID);
                SearchLogger.Log("enable menu item end");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            // Outside the try, so component cleanup and base termination run even when plugin
            // teardown throws.
            ComponentEntry.CleanUp();
            base.OnTerminate();
            SearchLogger.Log("OnTerminate end");
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            SearchLogger.Log("OnLowMemory");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            SearchLogger.Log("menu language changed");
            base.OnLocaleChanged(e);
        }

        static void Main(string[] args)
        {
            try{
                // Annotation setup comes before the first marker so the MAIN marker can be
                // recorded.
                Streamline.Instance.AnnotateSetup();
                FunctionProvider.Instance.PerformanceCheck("MAIN");

                // check if args contains preloading
                string allArgs = string.Join(" // ", args);
                SearchLogger.Log("args = "+ allArgs);

                foreach (string arg in args)
                {
                    SearchLogger.Log(arg);
                }

                // Any argument containing "preloading", even inside a longer word, turns
                // preloading on.
                if (allArgs.Contains("preloading"))
                {
                    isPreLoading = true;
                }

                // Either the encoded token or the plain standby URI also turns preloading on; both
                // checks are plain substring matches.
                if (allArgs.Contains("PAAAAAEEAAAQAAAAX19BUFBfU1ZDX1VSSV9fABwAAABwb3dlcjovL1BPV0VSX1NUQVRFX1NUQU5EQlkA")|| allArgs.Contains("power://POWER_STATE_STANDBY")) {
                    SearchLogger.Log("power://POWER_STATE_STANDBY flag is detected! preloading first!");
                    isPreLoading = true;
                }

                SearchLogger.Log("main function preloading == " + isPreLoading);

                // An exception from Run, including one thrown during its lifecycle callbacks, is
                // caught below and only logged.
                if (myProgram != null)
                {
                    SearchLogger.Log("myProgram runing");
                    myProgram.Run(args);
                }
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }
    }
}
