/*
 * Runs the store application's entry point and lifecycle. Main chooses a plain opaque window, or
 * on flip products a desktop window with a header and footer, and then hands control to the Tizen
 * application loop. OnCreate registers event handlers and queues IdleCallbackFunction, which
 * initializes controllers, checks stored device settings and shows the first view. Launch requests
 * arrive through OnAppControlReceived or OnActionDeeplink, which fill an AulEventArgs and set
 * isDeepLink. bFirstEnter decides whether DeepLinkNavigate runs at once or is left to the idle
 * callback. AppController.IsTerminate is shared by the hide, exit, focus and deep-link paths to
 * tell whether the window was hidden and must be shown again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using LitJson;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;

using TVQuavilor;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.CommonStore.BrazilLock;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Communications.SAFApi;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.TV.Extensions.TVSystem;
using Tizen.TV.Extensions.TVSystem.TVOption;
using TVQuavilor.FMWService.Restrictions;
using Tizen.TV.Service.Communications.CoBACommon;
using Tizen.Bixby;


using Path = System.IO.Path;
using File = System.IO.File;
namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// One instance is created in Main and kept in MyProgram; the static event handlers below reach
    /// the running application through that field.
    /// </summary>
    class Program : AppstoreUIApplication
    {
        /// <summary>
        /// Header that only flip products use, created in CreateBorder; it holds an icon and a
        /// single-line title in the header's information area.
        /// </summary>
        internal class HeaderLayout : WindowHeader
        {
            public TextBox Title;
            public ImageBox appsImageBox;

            private DesktopWindow windowDesktop;

            /// <summary>
            /// InformationArea may be null; then the alignment is skipped and the null-conditional
            /// Add calls leave both new children unattached.
            /// </summary>
            public HeaderLayout(DesktopWindow desktopWindow) : base("P_WindowHeader_01")
            {
                this.windowDesktop = desktopWindow;
                UnitHeight = OSDDefines.DESKTOP_WINDOW_HEADER_UINT_HEIGHT;
                Name = "headerUI";

                if (this.InformationArea != null)
                    InformationArea.LayoutParam.Align = Aligns.Center;

                int iconSize = 3;
                this.appsImageBox = new ImageBox("C_ImageBox_01");
                this.appsImageBox.UnitSize = new UnitSize(iconSize, iconSize);
                this.appsImageBox.ResourceUrl = ResourceManager.GetImagePath() + "window_decorator/flip_ic_apps.svg";
                this.InformationArea?.Add(this.appsImageBox);

                Title = new TextBox("C_TextBoxSingleLine_01");
                this.Title.OverflowOption = 3;
                this.Title.PointSize = OSDDefines.FONT_SIZE_24;
                this.Title.TextColor = Color.Black;
                // The text stays a single space until IdleCallbackFunction sets the localized
                // title once string resources are loaded.
                this.Title.Text = " ";
                this.InformationArea?.Add(this.Title);
            }

            /// <summary>
            /// Only explicit disposal tears down the two children, unparenting each before
            /// disposing it; the Disposed check makes a repeated call return before it reaches the
            /// already nulled fields.
            /// </summary>
            protected override void Dispose(DisposeTypes type)
            {
                if (Disposed)
                {
                    return;
                }

                if (type == DisposeTypes.Explicit)
                {
                    this.Title.Unparent();
                    this.Title.Dispose();
                    this.Title = null;

                    this.appsImageBox.Unparent();
                    this.appsImageBox.Dispose();
                    this.appsImageBox = null;
                }

                base.Dispose(type);
            }
        }

        /// <summary>
        /// Carries the launch parameters read from app-control extra data or from a voice deeplink
        /// event. Every property starts null, and OnAppControlReceived reads a null SubMenu as a
        /// plain reopen rather than as a deep link.
        /// </summary>
        public class AulEventArgs
        {
            public AulEventArgs()
            {
                SubMenu = null;
                CallId = null;
                AppId = null;
                CategoryId = null;
                LauncherType = null;
                RelocateBelow = null;
                Keyword = null;
                Command = null;
            }
            public string SubMenu { get; set; }
            public string CallId { get; set; }
            public string AppId { get; set; }
            public string CategoryId { get; set; }
            public string LauncherType { get; set; }
            public string RelocateBelow { get; set; }
            public string Keyword { get; set; }
            public string Command { get; set; }
        }

        /// <summary>
        /// Set once in Main; OnCreate hands it to AppController, and OnExit uses it to leave the
        /// application loop.
        /// </summary>
        public static Program MyProgram = null;

        /// <summary>
        /// Static so that Main can create it before the Program constructor runs, because that
        /// constructor reads it on flip products; it stays null on other products.
        /// </summary>
        private static DesktopWindow desktopWindow;
        private HeaderLayout headerUI;

        /// <summary>
        /// True until IdleCallbackFunction shows the first view. While it is true, deep-link
        /// requests are only recorded, and the idle callback performs the navigation.
        /// </summary>
        bool bFirstEnter = true;
        /// <summary>
        /// Caller of the latest app control. It is kept across calls, so a request without a
        /// ReceivedAppControl is checked against the previous caller.
        /// </summary>
        private string callerID = "";
        /// <summary>
        /// Set when a recognized Sub_Menu or a voice deeplink arrives; IdleCallbackFunction reads
        /// it on the first entry.
        /// </summary>
        private bool isDeepLink = false;
        /// <summary>
        /// Becomes true only when the registration branch in SetupAfterShowMainView runs.
        /// </summary>
        private bool bRegisterBixbyCB = false;
        /// <summary>
        /// Latest parsed launch parameters. DeepLinkNavigate reads SubMenu, AppId, CategoryId and
        /// Keyword from it, so it must be set before that call.
        /// </summary>
        private AulEventArgs aulEventArgs = null;
        delegate void idleCallbackFunctionDelegate();
        /// <summary>
        /// Kept as a field so the same delegate instance is passed to AddIdle.
        /// </summary>
        Delegate idleEventDelegate;
        /// <summary>
        /// True from OnPause until OnResume; the reopen path only checks the lock view when the app
        /// had been paused.
        /// </summary>
        bool bAppPauseStatus = false;

        /// <summary>
        /// Constructor for non-flip products: an opaque window with the default size and position.
        /// </summary>
        public Program() : base("com.quavilor.tv.store", WindowMode.Opaque)
        {

        }

        /// <summary>
        /// Flip constructor. Main assigns desktopWindow before calling it, and the KeepRatio line
        /// depends on that.
        /// </summary>
        public Program(string appName, Size2D windowSize, Position2D windowPosition, IBorderInterface borderInterface, WindowMode windowMode = WindowMode.Opaque) : base(appName, windowSize, windowPosition, borderInterface, windowMode)
        {
            if (CommonStatusFunction.IsFlipProduct())
            {
                desktopWindow.KeepRatio = true;
            }
        }

        /// <summary>
        /// Order matters here. base.OnCreate and ComponentEntry.Initialize run before any view is
        /// built, the flip border needs the desktopWindow that Main created, and the event handlers
        /// are registered before the idle callback can raise them.
        /// </summary>
        protected override void OnCreate()
        {
            AppsLogger.Log("OnCreate AppsVersion = " + CommonDefines.AppsVersion);
            HWCLog.LogCheck(HwcConst.ON_CREATE_START);

            AppsLogger.Log("Start OnCreate");
            base.OnCreate();

            HWCLog.LogCheck(HwcConst.INIT_FLUX_START);

            AppsLogger.Log(HwcConst.INIT_FLUX_START);
            ComponentEntry.Initialize();
            HWCLog.LogCheck(HwcConst.INIT_FLUX_END);
            AppsLogger.Log(HwcConst.INIT_FLUX_END);

            // FMS pointing is chosen here for LFD or mouse-capable models, and again below for
            // flip products whatever these checks return.
            if (CommonStatusFunction.IsLFDModel() || CommonStatusFunction.IsMousePointingSupport())
            {
                AppsLogger.Log("smart monitor product / LFDModel Support Pointing Mode");
                UIConfig.SupportPointingMode = UIConfig.PointingMode.FMS;
            }

            if (CommonStatusFunction.IsFlipProduct())
            {
                UIConfig.SupportPointingMode = UIConfig.PointingMode.FMS;
                desktopWindow.MinimumUnitSize = new UnitSize(90, 40);
                // Only flip products subscribe to resizes; each new size is forwarded as a
                // flip-specific event.
                Window.Instance.Resized += OnResized;
                CreateBorder();
            }

            idleEventDelegate = new idleCallbackFunctionDelegate(IdleCallbackFunction);


            EventMediator.On(CommonDefines.SAF_EVENT_SETUP_AFTER_SHOW_MAINVIEW, SetupAfterShowMainView);
            EventMediator.On(CommonDefines.SAF_EVENT_EXIT_APP, OnExit);
            EventMediator.On(CommonDefines.SAF_EVENT_HIDE_APP, OnHideToBackground);

            AppController.AppInstant = MyProgram;
            // AddIdle defers the heavy setup until the loop is idle. If AddIdle reports false, the
            // callback runs synchronously here instead, so startup still completes.
            if (AppController.AppInstant?.AddIdle(idleEventDelegate) == false)
            {
                AppsLogger.Log("Error Add Idle function.");
                IdleCallbackFunction();
            }
            AppsLogger.Log("OnCreate End");
            HWCLog.LogCheck(HwcConst.ON_CREATE_END);
        }

        private void OnResized(object sender, Window.ResizedEventArgs e)
        {
            // The new Size2D is passed on as the event payload, so subscribers need not query the
            // window.
            AppsLogger.Log("args: " + e + ",width = " + e.WindowSize.Width + ",height = " + e.WindowSize.Height);
            EventMediator.Trigger(CommonDefines.SAF_EVENT_WINDOW_RESIZED_ON_FLIP, e.WindowSize);
        }

        /// <summary>
        /// Footer and header are assigned before UpdateLayout so the window lays them out. headerUI
        /// is kept so the title can be filled in after resources load.
        /// </summary>
        private void CreateBorder()
        {
            FooterLayout footerUI = new FooterLayout(desktopWindow);
            desktopWindow.Footer = footerUI;

            headerUI = new HeaderLayout(desktopWindow);
            desktopWindow.Header = headerUI;

            desktopWindow.UpdateLayout();
        }

        /// <summary>
        /// Any exception from construction or from Run is logged and swallowed, so the end marker
        /// is logged however Run ends.
        /// </summary>
        static void Main(string[] args)
        {
            HWCLog.LogCheck(HwcConst.MAIN_FUNCTION_START);
            AppsLogger.Log("Main function ");

            try
            {
                if (CommonStatusFunction.IsFlipProduct())
                {
                    string[] extArgs;
                    //need set the argv[0] to share index 1 of Main the Program. 
                    try
                    {
                        // extArgs is one slot longer than args, and slot 0 is left empty. For
                        // example, args of length 3 gives extArgs of length 4, with args copied
                        // into slots 1 to 3.
                        extArgs = new string[args == null ? 1 : args.Length + 1];
                        if (args != null && args.Length > 1)
                        {
                            args.CopyTo(extArgs, 1);
                        }
                        extArgs[0] = string.Empty;
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Bundle exception = " + e.Message);
                    }

                    // Null size and position are passed through to the base constructor together
                    // with the desktop window as border interface.
                    Size2D winSize = null;
                    Position2D winPos = null;
                    desktopWindow = new DesktopWindow();

                    AppsLogger.Log("Flip desktopwindow~");
                    MyProgram = new Program("com.quavilor.tv.store", winSize, winPos, desktopWindow);
                }
                else
                {
                    AppsLogger.Log("Start new Program.");
                    MyProgram = new Program();
                }

                if (MyProgram != null)
                {

                    AppsLogger.Log("myProgram.Run");
                    MyProgram.Run(args);
                }
            }

            catch (Exception e)
            {
                AppsLogger.Log("Main function exception e = " + e.Message);
            }

            HWCLog.LogCheck(HwcConst.MAIN_FUNCTION_END);

        }

        /// <summary>
        /// Runs from the idle callback, from DeepLinkNavigate and from the setup event raised for
        /// the voice client. The early return keeps BixbyMgr from being initialized twice. On
        /// models where the registration branch does not run, the flag stays false, so
        /// QuickKeyController.Init runs on every call.
        /// </summary>
        void SetupAfterShowMainView(object obj)
        {
            if (bRegisterBixbyCB)
            {
                AppsLogger.Log("Already register Bixby callback, just return!");
                return;
            }
            AppsLogger.Log("SetupAfterShowMainView");
            QuickKeyController.Init();

            try
            {
                // Registration is skipped on LFD models even when voice support is reported.
                if (CommonStatusFunction.IsBixbySupport() && !CommonStatusFunction.IsLFDModel())
                {
                    EventMediator.On(CommonDefines.SAF_EVENT_BIXBY_ACTION_DEEPLINK, OnActionDeeplink);

                    BixbyMgr.Initialize();
                    AppsLogger.Log("BixbyMgr Initialize");
                    bRegisterBixbyCB = true;
                }

                // Only logs whether the SDK library is present; nothing else reads the result.
                bool bFileExist = File.Exists("/opt/usr/apps/com.quavilor.tv.store/bin/Tizen.TV.Service.SAFSdk.dll");
                AppsLogger.Log("SAFSDK bFileExist = " + bFileExist);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception e = " + e.Message);
            }

            AppsLogger.Log("SetupAfterShowMainView End!");
        }

        void SetupForSettingPage()
        {
            if (!CommonStatusFunction.IsLFDModel())
            {
                AppsLogger.Log("SetupForSettingPage IN");
                if (!CommonStatusFunction.IsRetailMode())
                {
                    // The view model may be missing; the null-conditional calls then skip both
                    // fetches.
                    SettingViewModel vm = (ViewModelContainer.GetViewModel(VIEW_NAME.SETTING, null) as SettingViewModel);
                    string country = DeviceInfo.Instance.Countrycode;
                    AppsLogger.Log("country code " + country);
                    if (country == "US")
                    {
                        AppsLogger.Log("request copy right data");
                        vm?.FetchCopyRightData();
                    }
                    AppsLogger.Log("FetchEUUserCountData");
                    vm?.FetchEUUserCountData();

                }

                BetaTestDataManager.Instance.GetSupportedAppsData();
                AppsLogger.Log("SetupForSettingPage End");
            }
        }


        /// <summary>
        /// Runs once after OnCreate, from the idle queue or directly. Its order is relied on: root
        /// layouts exist before popups and focus are set up, local storage and DeviceInfo are ready
        /// before CheckTVSetup reads them, and string resources are loaded before the flip title
        /// text is looked up.
        /// </summary>
        void IdleCallbackFunction()
        {
            AppsLogger.Log("IdleCallbackFunction IN");
            CommonFunctions.CreateRootLaylout(); ///root layout
            CommonFunctions.CreatePopupRootLaylout(); //PopupRoot layout
            PopupController.Init();

            StoreFocusController.Init();

            DimView.Instance.Init();

            LoadingView.Instance.Init();
            // The loading indicator is shown before the slow data fetches that follow.
            LoadingView.Instance.ShowLoading();


            StoreLocalStorage.Init();

            SSOWrapper.Init();

            string menuLanguage = "";
            // The system menu language is converted to a .NET locale name before resources are
            // loaded, so the UI strings follow the TV's menu language.
            Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.MenuLanguage, out menuLanguage);
            AppsLogger.Log("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + CommonOperation.TizenToDotnetLocale(menuLanguage));
            StoreResources.LoadResourceAssemblies(CommonOperation.TizenToDotnetLocale(menuLanguage));

            // headerUI only exists when CreateBorder ran, so these null checks cover non-flip
            // products.
            if (CommonStatusFunction.IsFlipProduct() && headerUI != null && headerUI.Title != null)
            {
                headerUI.Title.Text = StoreResources.GetText("COM_SID_APPSTORE_CDNOV_APPS");   //"Apps" page Title
                headerUI.UpdateLayout();
            }

            DeviceInfo.Instance.Init();

            AppsDownloadMgr.Instance.Init();
            CheckTVSetup(); // check SmartHub reset, language, country code , model id, clear cache data 
            AppsKPILogger.Init();
            CommonStatusFunction.GetNetflixID();
            RecommendedAppsCollection.Instance.Init();
            MyAppsCollection.Instance.Fetch();
            EditorChoiceDataManager.Instance.ReadEditorChoiceCacheData();

            AppsLogger.Log("");
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            AppsLogger.Log("isDeepLink : " + isDeepLink);
            // First-view choice: a deep link recorded before this point wins, the SDK emulator
            // opens settings, and anything else opens the main view.
            if (isDeepLink && bFirstEnter)
            {
                AppsLogger.Log("DeepLink, Enter handler");
                DeepLinkNavigate();
            }
            else if (CommonStatusFunction.IsSDKEmulator())
            {
                AppsLogger.Log("Enter settingView ");
                viewInfo.navigateViewInfo.ViewID = VIEW_NAME.SETTING;
                Router.GetInstance().Navigate(VIEW_NAME.SETTING, viewInfo);
                SetupForSettingPage();

            }
            else
            {
                AppsLogger.Log("Enter mainView ");
                Router.GetInstance().Navigate(VIEW_NAME.MAIN, viewInfo);
            }
            // From here on, OnAppControlReceived and OnActionDeeplink navigate immediately instead
            // of leaving it to this method.
            bFirstEnter = false;

            WasWrapper.Init();

            // TTS is initialized only after the first view has been navigated to, and only when
            // the device reports it as on.
            if (DeviceInfo.Instance.TTSOn)
            {
                AppsTTSWrapper.GetInstance().Init(); //Init TTS object after first view show up. 
            }
            // Called directly so that registration happens even without the SAF event; the guard
            // inside stops a second registration.
            SetupAfterShowMainView(null);
            CommonOperation.CheckAppSyncAndAutoUpdate();
            CommonOperation.OnCheckYoutubeUpdate();

            AppsLogger.Log("IdleCallbackFunction end");
        }

        //chek previous TV setup data.       
        private void CheckTVSetup()
        {
            // Compares the device's current country, language and model with the values stored on
            // the last run, and drops caches that no longer apply. A vconf reset flag of 0 clears
            // everything, sets the flag to 1, turns app auto update on and returns before the
            // current values are stored.
            HWCLog.LogCheck(HwcConst.CHECK_TV_SETUP_START);
            AppsLogger.Log("");
            if (VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_RESET) == 0)
            {
                AppsLogger.Log("SmartHub Reset!!!!");
                StoreLocalStorage.Instance.Clear();
                AppsDownloadMgr.Instance.ClearCache();
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, "");
                VconfWrapper.SetInt(CommonDefines.DB_SMARTHUB_RESET, 1);
                VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, true);
                return;
            }
            // The firmware code is logged and saved, but it never decides what is cleared.
            string currentCountry = DeviceInfo.Instance.Countrycode;
            string currentLanguage = DeviceInfo.Instance.Lang;
            string currentModelID = DeviceInfo.Instance.Modelid;
            string curInfolinkVersion = DeviceInfo.Instance.Firmcode;
            string lastCountry = (string)StoreLocalStorage.Instance.GetItem(StorageKey.countryCode);
            string lastLanguage = (string)StoreLocalStorage.Instance.GetItem(StorageKey.language);
            string lastModelID = (string)StoreLocalStorage.Instance.GetItem(StorageKey.modelID);
            string lastInfolinkVersion = (string)StoreLocalStorage.Instance.GetItem(StorageKey.infolinkVersion);
            AppsLogger.Log("lastCountry:" + lastCountry + "  currentCountry:" + currentCountry);
            AppsLogger.Log("lastLanguage:" + lastLanguage + "  currentLanguage:" + currentLanguage);
            AppsLogger.Log("lastModelID:" + lastModelID + "  currentModelID:" + currentModelID);
            AppsLogger.Log("lastInfolinkV:" + lastInfolinkVersion + "  curInfolinkVersion:" + curInfolinkVersion);
            // A country change clears all local storage and the download cache. Otherwise a
            // language or model change removes only the six server-content keys. For example, with
            // last country US, current US, last language en and current fr, the else branch runs,
            // and items kept under other keys survive.
            if (currentCountry != lastCountry)
            {
                AppsLogger.Log("country code is diff. clear cache data");
                StoreLocalStorage.Instance.Clear();
                AppsDownloadMgr.Instance.ClearCache();
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, "");
            }
            else if (currentLanguage != lastLanguage || currentModelID != lastModelID)
            {
                AppsLogger.Log("language or model id is diff. clear cache data");
                StoreLocalStorage.Instance.RemoveItem(StorageKey.MainContentData);
                StoreLocalStorage.Instance.RemoveItem(StorageKey.RecommendedAppData);
                StoreLocalStorage.Instance.RemoveItem(StorageKey.EditorChioceCacheData);
                StoreLocalStorage.Instance.RemoveItem(StorageKey.RecommendationRowCacheData);
                StoreLocalStorage.Instance.RemoveItem(StorageKey.CategoryPriorityCacheData);
                StoreLocalStorage.Instance.RemoveItem(StorageKey.EUUserCountData);
                AppsDownloadMgr.Instance.ClearCache();  //In this scenario, don't need download download apps icons. Because pres new APPs will be download again.
                AppsLogger.Log("in this case,  just clear server data cache,  don't need clear user operation cache.");
            }

            // The new values are written on a background task, so this method returns before they
            // are saved; the continuation only logs, on the UI scheduler.
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("StoreLocalStorage SetItem start ");
                StoreLocalStorage.Instance.SetItem(StorageKey.countryCode, currentCountry);
                StoreLocalStorage.Instance.SetItem(StorageKey.language, currentLanguage);
                StoreLocalStorage.Instance.SetItem(StorageKey.modelID, currentModelID);
                StoreLocalStorage.Instance.SetItem(StorageKey.infolinkVersion, curInfolinkVersion);
            }).ContinueWith((t) =>
            {
                AppsLogger.E("StoreLocalStorage SetItem end ");
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            HWCLog.LogCheck(HwcConst.CHECK_TV_SETUP_END);
            AppsLogger.Log(HwcConst.CHECK_TV_SETUP_END);
        }

        /// <summary>
        /// Marks the pause so the reopen path can check the lock view, and asks subscribers to
        /// release memory before the base handler runs.
        /// </summary>
        protected override void OnPause()
        {
            HWCLog.LogCheck(HwcConst.ON_PAUSE_START);
            AppsLogger.Log("OnPause");
            bAppPauseStatus = true;
            AppController.OnPause();

            EventMediator.Trigger(CommonDefines.SAF_EVENT_SAVE_MEMORY);

            base.OnPause();
            HWCLog.LogCheck(HwcConst.ON_PAUSE_END);
        }

        protected override void OnResume()

        {
            HWCLog.LogCheck(HwcConst.ON_RESUME_START);
            AppsLogger.Log("OnResume");

            // The flag is cleared before AppController.OnResume, so anything that reads it during
            // resume sees false.
            bAppPauseStatus = false;
            AppController.OnResume();

            //when app resume from background.  reset the thumbnail to disable the thumbnail,   the StoreData.iService will not invalid during background.
            EventMediator.Trigger(CommonDefines.SAF_EVENT_RESET_THUMBNAIL);

            base.OnResume();
            HWCLog.LogCheck(HwcConst.ON_RESUME_END);
        }

        /// <summary>
        /// Flip header and footer are disposed and detached before the window itself;
        /// HeaderLayout.Dispose then releases its own title and icon. An exception in any step
        /// inside the try skips the remaining steps there and is only logged.
        /// </summary>
        protected override void OnTerminate()
        {
            HWCLog.LogCheck(HwcConst.ON_TERMINATE_START);
            AppsLogger.Log("OnTerminate In");

            EventMediator.Trigger(CommonDefines.SAF_EVENT_EXIT_AD_VIEW);
            AppsLogger.Log("EXIT_AD_VIEW success");

            if (CommonStatusFunction.IsFlipProduct())
            {
                if (desktopWindow != null)
                {
                    AppsLogger.Log("Dispose desktopWindow");
                    desktopWindow.Header.Dispose();
                    desktopWindow.Header = null;
                    desktopWindow.Footer.Dispose();
                    desktopWindow.Footer = null;
                    desktopWindow.Dispose();
                    desktopWindow = null;
                }
            }

            AppsDownloadMgr.Instance.Destroy();
            // Mirrors ComponentEntry.Initialize in OnCreate.
            ComponentEntry.CleanUp();
            AppsLogger.Log("CleanUp");

            try
            {
                if (CommonStatusFunction.IsBixbySupport())
                {
                    BixbyMgr.Close();
                    AppsLogger.Log("BixbyMgr.Close");
                    EventMediator.Remove(CommonDefines.SAF_EVENT_BIXBY_ACTION_DEEPLINK, OnActionDeeplink);
                }

                AppController.OnTerminate();

                base.OnTerminate();
                EventMediator.Remove(CommonDefines.SAF_EVENT_EXIT_APP, OnExit);
                EventMediator.Remove(CommonDefines.SAF_EVENT_HIDE_APP, OnHideToBackground);
                AppsLogger.Log("OnTerminate End");
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnTerminate exception e = " + e.Message);
            }
            HWCLog.LogCheck(HwcConst.ON_TERMINATE_END);
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            AppsLogger.Log("");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
        }

        /// <summary>
        /// Handles every launch or relaunch request. Extra-data keys are copied into a fresh
        /// AulEventArgs. A recognized Sub_Menu becomes a deep link, and a missing Sub_Menu is a
        /// reopen of the running store. Any other Sub_Menu value leaves isDeepLink false, and
        /// nothing more happens.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            HWCLog.LogCheck(HwcConst.ON_APP_CONTROL_RECEIVED_START);
            AppsLogger.Log("e.ReceivedAppControl.CallerApplicationId = " + e.ReceivedAppControl?.CallerApplicationId);
            AppControl.ExtraDataCollection extraData = null;
            if (e.ReceivedAppControl != null)
            {
                callerID = e.ReceivedAppControl.CallerApplicationId;
                extraData = e.ReceivedAppControl.ExtraData;

                // With the apps tab, each request drops the current view and the router history,
                // so navigation starts from an empty stack.
                if (CommonStatusFunction.IsAppsTabSupport())
                {
                    AppsLogger.Log("Clear the view history here");
                    EventMediator.Trigger(CommonDefines.SAF_EVENT_RESET_SETTING_VIEW_STATUS);
                    Router.GetInstance().GetCurrentView()?.HideView();
                    Router.GetInstance().ClearHistory();
                }
                else
                {
                    AppsLogger.Log("don't need clear router history.");
                }
            }

            // A voice-client caller raises the setup event, so registration can happen before the
            // first view has finished.
            if (callerID == "org.tizen.voice-client")
            {
                //for bixby 1.0,  need registration after show mainView
                AppsLogger.Log("Check Bixby register");
                EventMediator.Trigger(CommonDefines.SAF_EVENT_SETUP_AFTER_SHOW_MAINVIEW);
            }


            // Without extra data, the request ends here and skips the deep-link and reopen
            // handling below.
            if (extraData == null)
            {
                AppsLogger.Log("datacollection is null. ");
                return;
            }
            IEnumerable<string> keys = extraData.GetKeys();
            AppsLogger.Log("key.num = " + extraData.Count());
            // Flag and arguments are reset for each request, so an earlier deep link does not
            // carry over into a plain reopen.
            isDeepLink = false;
            int keyLength = extraData.Count();
            aulEventArgs = new AulEventArgs();
            // An empty collection skips parsing, and also skips SetCallerID and the navigation
            // checks.
            if (keyLength > 0)
            {
                if (keys != null)
                {
                    foreach (string key in keys)
                    {
                        AppsLogger.Log("key: " + key);
                        if (key != null)
                        {
                            extraData.TryGet(key, out string value);
                            AppsLogger.Log("key = " + key + ",value = " + value);

                            // Keys map one to one onto AulEventArgs properties; widget_id fills
                            // AppId, and unknown keys are ignored. Keys are handled in the order
                            // GetKeys returns them, so a Sub_Menu key read after PayLoad replaces
                            // the DETAIL value set there.
                            switch (key)
                            {
                                case "Sub_Menu":
                                    aulEventArgs.SubMenu = value;
                                    break;
                                case "caller_id":
                                    aulEventArgs.CallId = value;
                                    break;
                                case "widget_id":
                                    aulEventArgs.AppId = value;
                                    break;
                                case "launcherType":
                                    aulEventArgs.LauncherType = value;
                                    break;
                                case "__K_RELOCATE_BELOW":
                                    aulEventArgs.RelocateBelow = value;
                                    break;
                                case "category_id":
                                    aulEventArgs.CategoryId = value;
                                    break;
                                case "keyword":
                                    aulEventArgs.Keyword = value;
                                    break;
                                // PayLoad is JSON whose values entry is parsed again as JSON text.
                                // For example, values holding {"PreviewAppId":"A1"} gives appId
                                // A1. Parse errors are caught and logged, and the remaining keys
                                // are still read.
                                case "PayLoad":
                                    try
                                    {
                                    JsonData data = JsonMapper.ToObject(value);
                                    if (data != null && data["values"] != null)
                                    {
                                        AppsLogger.Log("deeplinkData = " + data["values"]);
                                        JsonData appData = JsonMapper.ToObject(((JsonData)data["values"]).ToString());
                                        if (appData != null && appData["PreviewAppId"] != null)
                                        {
                                            string appId = ((JsonData)appData["PreviewAppId"]).ToString();
                                            AppsLogger.Log("PreviewAppId = " + appId);

                                            AppDB db = new AppDB();
                                            AppLaunch appLaunch = new AppLaunch();
                                            DownloadableApp appInfo = null;
                                            // GetDownloadableApp throwing is treated the same as
                                            // the app not being installed.
                                            try
                                            {
                                                appInfo = db.GetDownloadableApp(appId);
                                            }
                                            catch (Exception)
                                            {
                                                appInfo = null;
                                                AppsLogger.Log("The app not installed, appid = " + appId);
                                            }
                                            AppsLogger.Log("appInfo = " + appInfo);
                                            // An installed app is launched directly, and the
                                            // method returns without using aulEventArgs. While
                                            // bFirstEnter is still true, the store also exits.
                                            if (appInfo != null)
                                            {  //installed,  launch
                                                AppsLogger.Log("Already installed, redirect to CP App and exit Apps");
                                                AppControl launchControl = new AppControl();
                                                launchControl.ApplicationId = appId;
                                                appLaunch.SendLaunchRequest(launchControl);

                                                if (bFirstEnter)
                                                {
                                                    EventMediator.Trigger(CommonDefines.SAF_EVENT_EXIT_APP);
                                                }
                                                return;
                                            }
                                            //not installed case, will deeplink to Apps detail
                                            AppsLogger.Log("Not installed case, will deeplink to Apps detail");
                                            // Not installed: the request turns into a DETAIL deep
                                            // link for that app, and the window is brought
                                            // forward.
                                            aulEventArgs.SubMenu = CommonDefines.DETAIL;
                                            aulEventArgs.AppId = appId;

                                            Tizen.NUI.Window.Instance.Show();
                                            Tizen.NUI.Window.Instance.Activate();
                                        }
                                    }
                                    }
                                    catch (Exception ex)
                                    {
                                        AppsLogger.Log("PayLoad parse exception e = " + ex.Message);
                                    }
                                    break;
                                case "Command":
                                    aulEventArgs.Command = value;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                AppsLogger.Log("after get keys, aulEventArgs :" + aulEventArgs + ",aulEventArgs.SubMenu :" + aulEventArgs.SubMenu);

                // The caller ID is recorded even when the request is neither a deep link nor a
                // reopen.
                CommonFunctions.SetCallerID(callerID);
                // Only these SubMenu values count as deep links, and DeepLinkNavigate has a case
                // for each of them.
                if (aulEventArgs != null
                    && (aulEventArgs.SubMenu == CommonDefines.MAIN || aulEventArgs.SubMenu == CommonDefines.DETAIL || aulEventArgs.SubMenu == CommonDefines.SETTING
                    || aulEventArgs.SubMenu == CommonDefines.GROUP || aulEventArgs.SubMenu == CommonDefines.HOTEL
                    || aulEventArgs.SubMenu == CommonDefines.SEARCH || aulEventArgs.SubMenu == CommonDefines.SMARTHUBINFO
                    || aulEventArgs.SubMenu == CommonDefines.INSUFFICIENT))
                {
                    isDeepLink = true;
                    // Before the first view, only the flag is set, and IdleCallbackFunction
                    // performs the navigation.
                    if (!bFirstEnter)
                        DeepLinkNavigate();
                }
                else if (aulEventArgs != null && aulEventArgs.SubMenu == null)
                {   //used for re-look up AppStore
                    // Reopen of a running store: if it was hidden by exit or hide, focus is
                    // restored before the window is shown again.
                    if (!bFirstEnter)
                    {
                        AppsLogger.Log("Appstore re-open case!");
                        if (AppController.IsTerminate)
                        {
                            AppController.IsTerminate = false;
                            EventMediator.Trigger(CommonDefines.SAF_EVENT_MAIN_SET_FOCUS);
                        }
                        Tizen.NUI.Window.Instance.Show();
                        Tizen.NUI.Window.Instance.Activate();
                        AppsLogger.Log("SAFFocusMgr.GetInstance().DeactiveFocusedView = " + SAFFocusMgr.GetInstance().DeactiveFocusedView);

                        AppsLogger.Log("bAppPauseStatus = " + bAppPauseStatus);
                        // The lock view is only considered when the country code is BR and the app
                        // had been paused before this request.
                        if (DeviceInfo.Instance.Countrycode == "BR" && bAppPauseStatus)
                        {
                             if (BrazilLockController.Instance.bNeedShowBrazilLockView())
                            {
                                AppsLogger.Log("Enter LockView");
                                BrazilLockController.Instance.NavigateBrazilLockView("main", "");
                            }
                        }

                    }

                    // This check runs even on the first entry, so a Terminate command on a flip
                    // product exits at once.
                    if (CommonStatusFunction.IsFlipProduct() && aulEventArgs.Command == "Terminate")
                    {
                        //App plane  popup Quit on FLIP
                        AppsLogger.Log("Terminate : Quit from menu bar on FLIP.");
                        EventMediator.Trigger(CommonDefines.SAF_EVENT_EXIT_APP);
                    }
                }

            }
            HWCLog.LogCheck(HwcConst.ON_APP_CONTROL_RECEIVED_END);
        }

        /// <summary>
        /// Hides without exiting. IsTerminate marks the window as hidden, so the next reopen or
        /// deep link shows it again with default focus.
        /// </summary>
        private static void OnHideToBackground(object obj)
        {
            AppsLogger.Log("");
            AppController.IsTerminate = true;
            AppsLogger.Log("when hide to background,  clear all the saved foucs!");
            StoreFocusController.ClearCacheFocus();    //reset the focus when multitask launch, just set default focus.
            Tizen.NUI.Window.Instance.Hide();
        }

        /// <summary>
        /// IsTerminate is set and the window hidden before the loop is asked to exit; without
        /// MyProgram, only the hide happens.
        /// </summary>
        private static void OnExit(object obj)
        {
            HWCLog.LogCheck(HwcConst.ON_EXIT_START);
            AppsLogger.Log("");
            AppController.IsTerminate = true;
            Tizen.NUI.Window.Instance.Hide();
            if (MyProgram != null)
            {
                AppController.OnExit();
                MyProgram.Exit();
                AppsLogger.Log("myProgram.Exit");
            }
            HWCLog.LogCheck(HwcConst.ON_EXIT_END);
        }

        public override void OnWindowFocusIn()
        {
            AppsLogger.Log("OnWindowFocusIn.");
            // AppController's active state follows window focus.
            AppController.OnActive();
        }

        /// <summary>
        /// When the focus loss comes from hiding or exiting, saved focus is cleared so that the
        /// next show starts from default focus.
        /// </summary>
        public override void OnWindowFocusOut()
        {
            AppsLogger.Log("OnWindowFocusOut.");
            AppController.OnDeactive();

            if (AppController.IsTerminate == true)
            {
                AppsLogger.Log("hide apps to background,  ClearCacheFocus .");
                StoreFocusController.ClearCacheFocus();    //reset the focus when multitask launch, just set default focus.
                SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            }
        }
        /// <summary>
        /// Handler for the voice deeplink event; payloads that are not AulEventArgs are ignored.
        /// The caller ID is cleared because this request has no app-control caller.
        /// </summary>
        public void OnActionDeeplink(object obj)
        {
            AppsLogger.Log("OnActionDeeplink");
            AulEventArgs aulEventArgs = obj as AulEventArgs;
            if (aulEventArgs != null)
            {
                CommonFunctions.SetCallerID("");
                this.aulEventArgs = aulEventArgs;
                isDeepLink = true;
                if (!bFirstEnter)
                    DeepLinkNavigate();
            }
        }
        /// <summary>
        /// Assumes aulEventArgs is set. Shows a hidden window first, resets hotel mode and hides
        /// any popup. It then builds a ViewInfo whose navigateViewInfo describes the target and
        /// whose currentViewInfo records the focus to restore on the view being left, and routes by
        /// SubMenu.
        /// </summary>
        private void DeepLinkNavigate()
        {
            if (AppController.IsTerminate == true)
            {
                AppsLogger.Log("Appstore was hiden, show first");
                EventMediator.Trigger(CommonDefines.SAF_EVENT_MAIN_SET_FOCUS);
                Tizen.NUI.Window.Instance.Show();
                Tizen.NUI.Window.Instance.Activate();
                AppController.IsTerminate = false;
            }
            if (DeviceInfo.Instance.TTSOn)
                AppsTTSWrapper.GetInstance().Init();

            DeviceInfo.Instance.IsHotelMode = false;
            if (PopupController.IsPopupShow())
            {
                AppsLogger.Log("DeepLink case,  hide the popup first.");
                PopupController.HideView();
            }

            AppsLogger.Log("Check Bixby register");
            // Raising the setup event here registers the voice handler if that has not happened
            // yet; on repeat calls the guard returns early.
            EventMediator.Trigger(CommonDefines.SAF_EVENT_SETUP_AFTER_SHOW_MAINVIEW);
            AppsLogger.Log("bAppPauseStatus = " + bAppPauseStatus);
            EventMediator.Trigger(CommonDefines.SAF_EVENT_ENTER_DEEPLINK_MODE);
            ViewInfo viewInfo = new ViewInfo();
            AppsViewInfo paraInfo = new AppsViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            AppsLogger.Log("aulEventArgs.SubMenu = " + aulEventArgs.SubMenu);
            AppsLogger.Log("aulEventArgs.AppId = " + aulEventArgs.AppId);
            switch (aulEventArgs.SubMenu)
            {
                // ViewID stays null, and the category ID travels both as the parameter's AppID and
                // in AppController for the list refresh.
                case CommonDefines.MAIN:
                    viewInfo.navigateViewInfo.ViewID = null;
                    ///for PublicTV list edit,  refresh the PublicTV list when select PublicTV account from CP Apps,  then enter Apps again and display the new PublicTV list
                    paraInfo.AppID = aulEventArgs.CategoryId;
                    viewInfo.navigateViewInfo.Parameter = paraInfo;
                    AppController.DeeplinkToMainPublicTVList = aulEventArgs.CategoryId;

                    //if not first enter app, to resume the focus.
                    if (!bFirstEnter)
                    {
                        // Each branch records the current view's identity and focused widget in
                        // currentViewInfo, so the router can restore them; a detail view also gets
                        // DEEPLINK as its focus ID.
                        BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                        if (currentView != null && currentView.ViewName == VIEW_NAME.DETAIL && currentView is DetailView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            info.AppID = (currentView as DetailView).AppId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.focusWidgetID = VIEW_NAME.DEEPLINK;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                        else if (currentView != null && currentView.ViewName == VIEW_NAME.MAIN)
                        {//when deeplink to mainView page, move focus to publicTV list
                            // Already on the main view: no navigation happens. The default-focus
                            // event is raised with the category parameter, and break leaves the
                            // switch before Navigate. An inactive app is made active first so the
                            // focus can be set.
                            AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                            AppsLogger.Log("move focus to PUBLICTV list");
                            //if lock and key disabled, just excute set default focus.
                            if (AppController.AppState.AppInactive == AppController.GetAppState())
                            {
                                AppsLogger.Log("AppState is Deactive, set Active first.");
                                RecommendedAppsCollection.Instance.CheckEdenLauncherVariation(null);
                                AppController.SetAppState(AppController.AppState.AppActive);
                                StoreFocusController.IsActive = true;
                            }
                            EventMediator.Trigger(CommonDefines.SAF_EVENT_MAIN_SET_DEFAULT_FOCUS, paraInfo);
                            break;
                        }
                        else if (currentView != null && currentView.ViewName == VIEW_NAME.MAIN_GROUP && currentView is MainGroupView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            MainGroupView view = currentView as MainGroupView;
                            info.AppID = view?.CategoryId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current group category: " + info.AppID);
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                    }

                    Router.GetInstance().Navigate(VIEW_NAME.MAIN, viewInfo);
                    break;

                case CommonDefines.DETAIL:
                    viewInfo.navigateViewInfo.ViewID = VIEW_NAME.DETAIL;
                    // The app ID from widget_id or PayLoad becomes the navigation parameter.
                    paraInfo.AppID = aulEventArgs.AppId;
                    viewInfo.navigateViewInfo.Parameter = paraInfo;

                    //if not first enter app, to resume the focus.
                    if (!bFirstEnter)
                    {
                        BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                        if (currentView != null && currentView.ViewName == VIEW_NAME.DETAIL && currentView is DetailView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            info.AppID = (currentView as DetailView).AppId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current detail view appId : " + info.AppID);
                            // A deep link to the app whose detail page is already open returns
                            // without navigating.
                            if (info.AppID == aulEventArgs.AppId)
                                return;

                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.focusWidgetID = VIEW_NAME.DEEPLINK;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                        else if (currentView != null && currentView.ViewName == VIEW_NAME.MAIN)
                        {
                            AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                            AppsViewInfo info = new AppsViewInfo();
                            // Falls back to the cached focus when no widget is focused right now.
                            FluxView focusView = StoreFocusController.GetFocus();
                            if (focusView == null)
                                focusView = StoreFocusController.GetCacheFocus();
                            info.FocusWidget = focusView;
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = focusView;
                        }
                        else if (currentView != null && currentView.ViewName == VIEW_NAME.MAIN_GROUP && currentView is MainGroupView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            MainGroupView view = currentView as MainGroupView;
                            info.AppID = view?.CategoryId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current group category: " + info.AppID);
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                    }

                    Router.GetInstance().Navigate(VIEW_NAME.DETAIL, viewInfo);

                    break;
                case CommonDefines.SETTING:
                    // Unlike the other cases, a first entry also fills currentViewInfo with the
                    // current focus. The parental-lock event is raised before navigation, and
                    // SetupForSettingPage then fetches the settings data.
                    viewInfo.navigateViewInfo.ViewID = VIEW_NAME.SETTING;
                    // The app ID here selects a sub view of the settings page rather than an app.
                    paraInfo.AppID = aulEventArgs.AppId;  //used for route to setting page sub view..
                    viewInfo.navigateViewInfo.Parameter = paraInfo;

                    //if not first enter app, to resume the focus.
                    if (!bFirstEnter)
                    {
                        BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
                        if (currentView != null && currentView.ViewName == VIEW_NAME.DETAIL && currentView is DetailView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            info.AppID = (currentView as DetailView).AppId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("Same current detail view appId : " + info.AppID);
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.focusWidgetID = VIEW_NAME.DEEPLINK;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

                        }
                        else if (currentView != null && currentView.ViewName == VIEW_NAME.MAIN)
                        {
                            AppsLogger.Log("currentView == CommonDefines.VIEW_MAIN");
                            AppsViewInfo info = new AppsViewInfo();
                            info.FocusWidget = StoreFocusController.GetFocus();
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();


                        }
                        else if (currentView != null && currentView.ViewName == VIEW_NAME.MAIN_GROUP && currentView is MainGroupView)
                        {
                            AppsViewInfo info = new AppsViewInfo();
                            MainGroupView view = currentView as MainGroupView;
                            info.AppID = view?.CategoryId;
                            info.FocusWidget = StoreFocusController.GetFocus();
                            AppsLogger.Log("current group category: " + info.AppID);
                            viewInfo.currentViewInfo.Parameter = info;
                            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        }
                    }
                    else
                    {
                        AppsViewInfo info = new AppsViewInfo();
                        info.FocusWidget = StoreFocusController.GetFocus();
                        viewInfo.currentViewInfo.Parameter = info;
                        viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                    }
                    EventMediator.Trigger(CommonDefines.SAF_EVENT_DEEPLINK_MENU_PARENTALOCK);
                    Router.GetInstance().Navigate(VIEW_NAME.SETTING, viewInfo);
                    SetupForSettingPage();
                    break;
                case CommonDefines.GROUP:
                    AppsLogger.Log("categoryId----" + aulEventArgs.CategoryId);
                    // Opens the group view for CategoryId and records the current focus for the
                    // way back.
                    viewInfo.navigateViewInfo.ViewID = VIEW_NAME.MAIN_GROUP;
                    paraInfo.AppID = aulEventArgs.CategoryId;
                    AppsViewInfo info1 = new AppsViewInfo();  //used for current view triger focus
                    info1.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.currentViewInfo.Parameter = info1;
                    viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.navigateViewInfo.Parameter = paraInfo;
                    Router.GetInstance().Navigate(VIEW_NAME.MAIN_GROUP, viewInfo);
                    break;
                case CommonDefines.HOTEL:
                    // Non-admin hotel models exit the store. Admin models open the main view with
                    // IsHotelMode set; the flag was cleared at the top of this method.
                    if (!CommonStatusFunction.IsHotelAdminModel())
                    {
                        AppsLogger.Log("Sorry, Hotel guest model is not support.");
                        EventMediator.Trigger(CommonDefines.SAF_EVENT_EXIT_APP);
                        return;
                    }
                    AppsLogger.Log("This is Hotel admin model");
                    DeviceInfo.Instance.IsHotelMode = true;   //hotel model loadingPopup will always display and will reset DeviceInfo.Instance.IsHotelMode flag.
                    Router.GetInstance().Navigate(VIEW_NAME.MAIN, viewInfo);
                    break;

                case CommonDefines.SMARTHUBINFO:
                    // No navigation parameter is passed; only the current focus is recorded.
                    AppsViewInfo info2 = new AppsViewInfo();  //used for current view triger focus
                    info2.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.currentViewInfo.Parameter = info2;
                    viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

                    viewInfo.navigateViewInfo.ViewID = "SmartHubView";
                    Router.GetInstance().Navigate("SmartHubView", viewInfo);
                    break;

                case CommonDefines.SEARCH:
                    viewInfo.navigateViewInfo.ViewID = VIEW_NAME.SEARCHALL;
                    // The search keyword travels in the parameter's AppID field.
                    paraInfo.AppID = aulEventArgs.Keyword;
                    AppsViewInfo info3 = new AppsViewInfo();  //used for current view triger focus
                    info3.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.currentViewInfo.Parameter = info3;
                    viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                    viewInfo.navigateViewInfo.Parameter = paraInfo;
                    Router.GetInstance().Navigate(VIEW_NAME.SEARCHALL, viewInfo);
                    break;

                case CommonDefines.INSUFFICIENT:
                    // Shows the Insufficient message box with the app's title and size if
                    // WasWrapper returns info for it; otherwise nothing happens. A hidden store
                    // passes a parent carrying the cached focus, and a visible one passes null.
                    // The temporary parent is disposed right after ShowPopup returns.
                    JsonData appsInfo = WasWrapper.GetAppInfo(aulEventArgs.AppId);
                    if (appsInfo != null)
                    {
                        JsonData data = new JsonData();
                        data[CommonDefines.strMsgBoxType] = (int)PopupController.MsgBoxType.Insufficient;
                        data["appID"] = aulEventArgs.AppId;
                        data["appTitle"] = appsInfo["app_title"];
                        data["size"] = appsInfo["app_size"];
                        FluxViewEx parentView = new FluxViewEx();
                        parentView.FocusWidget = StoreFocusController.GetCacheFocus();

                        if (AppController.IsTerminate)
                            PopupController.ShowPopup(CommonDefines.PopupType.MsgBox, parentView, data);
                        else
                            PopupController.ShowPopup(CommonDefines.PopupType.MsgBox, null, data);

                        parentView.Dispose();
                    }
                    break;

                default:
                    break;
            }
            AppsLogger.Log("DeepLinkNavigate end.");
        }
    }
}
