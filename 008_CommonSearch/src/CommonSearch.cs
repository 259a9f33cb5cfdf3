/*
 * Hosts the search UI as a plug-in and reacts to the host's lifecycle calls. The constructor
 * starts five background warm-up tasks, and Init records the caller ID, builds the view tree under
 * the host's root layout, starts TTS when it is supported and registers window and mediator
 * handlers. SetData turns the host's data into launch state and the doNotShow flag, which Show
 * then reads to decide whether to show the window, hide it, or leave it alone while preloading.
 * Voice setup and the power-state callback each run once per instance, from Show, Resume or the
 * delayed DoInitAsync, guarded by their flags. Hide and Pause detach only the window handlers,
 * while Destroy and the exit paths also detach mediator handlers, TTS, the view and the power
 * callback.
 */
using System;
using System.Linq;
using System.Runtime.Loader;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Per-instance flags live on the object, but callerID and the power callback are static, so
    /// every instance in the process shares them.
    /// </summary>
    public class CommonSearch : UIPlugIn
    {
        /// <summary>
        /// Set by Init and read by the constructor's fifth task, Show, Destroy, OnExit, SetData and
        /// the key handler. Equality with CommonFunction.GetSearchAllAppName() selects search-all
        /// behaviour, and any other value selects the keyword-driven path.
        /// </summary>
        private static string callerID;
        /// <summary>
        /// The host view handed to Init. Init casts it to RootLayout, so a non-null view of another
        /// type throws at that cast. InitCommonSearch checks it for null before re-rendering.
        /// </summary>
        private object parentObject;
        /// <summary>
        /// Created lazily by Init or InitCommonSearch and set back to null by Destroy. After that,
        /// Show logs and returns early until Init runs again.
        /// </summary>
        private ViewManager viewMgr = null;
        /// <summary>
        /// The host's hide callback, stored by Init and invoked with two nulls by OnExit and
        /// OnForceExit.
        /// </summary>
        private UIPlugInEventHandler hideHandler;
        private delegate void SealEventHandler(object sender, bool isReady);
        /// <summary>
        /// Backing store for SealReadyEvent. Handlers are combined into this single multicast
        /// delegate field.
        /// </summary>
        private SealEventHandler sealReadyCallbacks;
        /// <summary>
        /// Set true only on Show's full, non-preloading path and cleared by Hide and Pause. The
        /// Search key ignores presses while it is false. A later preloading Show skips its preload
        /// handling while it is true.
        /// </summary>
        private bool isCommonSearchLaunched = false;
        /// <summary>
        /// Set before InitVoice is called. An exception inside InitVoice is only logged, so the
        /// voice setup is not retried afterwards.
        /// </summary>
        private bool isVoiceInit = false;
        /// <summary>
        /// Set by the first preloading SetData and never cleared here. Every later preloading
        /// SetData therefore sets doNotShow.
        /// </summary>
        private bool isPreloaded = false;
        private bool isDevicePowerStateChangedCallbackRegistered = false;
        /// <summary>
        /// Kept static so Destroy can unsubscribe the same delegate instance that
        /// RegisterStateChangedCallbackSync added.
        /// </summary>
        private static EventHandler<Tizen.TV.System.Manager.PowerStateChangedEventArgs> DevicePowerStateChangedCallback;
        /// <summary>
        /// Reset on every search-all SetData and checked first in Show. A repeated preload leaves
        /// it true, so the following Show returns immediately.
        /// </summary>
        private bool doNotShow = false;

        /// <summary>
        /// Starts five independent tasks on the thread pool and does not wait for them, so the
        /// constructor returns before any of them finishes. Each task catches and logs its own
        /// exceptions, so one failing task leaves the others running. The outer try covers only the
        /// scheduling of the tasks.
        /// </summary>
        public CommonSearch() : base()
        {
            SearchLogger.Log("commonsearch constructor");
            FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor START");
            try
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 111");

                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 111");
                        // These lines only read the Instance properties, so whatever work their
                        // getters do happens here on a background thread instead of on the caller.
                        ImageCachePluginWrapper cachePluginWrapper = ImageCachePluginWrapper.Instance;
                        RecentSelectionImageCache recentSelectionImageCache = RecentSelectionImageCache.Instance;
                        FunctionProvider.Instance.IsSupportUMD();
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 111");

                        SearchLogger.Log("commonsearch task out 111");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 222");

                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 222");
                        // Refreshes the cached TV status values off the caller's thread, in
                        // parallel with the other warm-up tasks.
                        TVStatusGetter.Instance.UpdateInfoFromVconf();
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 222");

                        SearchLogger.Log("commonsearch task out 222");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 333");

                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 333");
                        // As in the first task, reading Instance moves the getter's work onto this
                        // background thread.
                        ParentLockPluginWrapper parentLockPluginWrapper = ParentLockPluginWrapper.Instance;
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 333");

                        SearchLogger.Log("commonsearch task out 333");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 444");

                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 444");
                        // The same Instance-read warm-up, this time for storage and the
                        // recommendation rows.
                        SearchStorage searchStrage = SearchStorage.Instance;
                        RecommendationRowsCollection recommendationRowsCollection = RecommendationRowsCollection.Instance;
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 444");

                        SearchLogger.Log("commonsearch task out 444");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e.ToString());
                    }
                });

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        SearchLogger.Log("commonsearch task in 555");

                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task START 555");
                        SearchLogger.Log("start load text resources dll");
                        // Resources live under the install path plus "shared/res/". If the locale
                        // converts to "en-US", for example, the satellite assembly path ends in
                        // "shared/res/en-US/SearchTextResources.resources.dll".
                        string resourcePath = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/";
                        SearchLogger.Log("Load dll path: " + resourcePath);
                        // The base SearchTextResources.dll is loaded only when the static callerID
                        // differs from the search-all name. The culture-specific satellite
                        // assembly below is loaded in both cases.
                        if (callerID != CommonFunction.GetSearchAllAppName())
                        {
                            SearchLogger.Log("store need to load SearchTextResources dll");
                            AssemblyLoadContext.Default.LoadFromAssemblyPath(resourcePath + "SearchTextResources.dll");
                        }
                        else
                        {
                            SearchLogger.Log("search all do not need to load SearchTextResources dll");
                        }
                        string oriMenuLanguage;
                        // Reads the platform locale and converts it to a .NET culture name. The
                        // same name serves as the satellite folder and as the CultureInfo name, so
                        // both must agree.
                        Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LOCALE_LANGUAGE, out oriMenuLanguage);
                        string newMenuLanguage = CommonFunction.TizenToDotnetLocale(oriMenuLanguage);
                        SearchLogger.Log("menu language = " + oriMenuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + newMenuLanguage);
                        AssemblyLoadContext.Default.LoadFromAssemblyPath(resourcePath + newMenuLanguage + "/SearchTextResources.resources.dll");
                        SearchLogger.Log("end load text resources dll");
                        // Setting Culture makes later resource lookups use this language. An
                        // unknown culture name makes the CultureInfo constructor throw, and this
                        // task's catch logs the exception.
                        SearchTextResources.TextResources.Resources.Culture = new CultureInfo(newMenuLanguage);
                        SearchLogger.Log("Resources.Culture.englishName = " + SearchTextResources.TextResources.Resources.Culture.EnglishName);
                        // touch an attribute to load the resource class
                        _ = SearchTextResources.TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
                        FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor Task END 555");

                        SearchLogger.Log("commonsearch task out 555");
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e);
                    }
                });
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
            FunctionProvider.Instance.PerformanceCheck("CommonSearch Constructor END");
        }

        /// <summary>
        /// Empty. Activation is driven instead by WindowFocusChanged calling viewMgr.Active and
        /// viewMgr.Deactive.
        /// </summary>
        public override void Active(object viewinfo = null)
        {
        }

        public override void Deactive(object viewinfo = null)
        {
        }

        /// <summary>
        /// Custom accessors route subscriptions to the sealReadyCallbacks field with delegate
        /// combine and remove, instead of a compiler-generated backing field.
        /// </summary>
        private event SealEventHandler SealReadyEvent
        {
            add
            {
                sealReadyCallbacks += value;
            }
            remove
            {
                sealReadyCallbacks -= value;
            }
        }

        /// <summary>
        /// Order matters here. The caller ID is stored statically and in CommonFunction before
        /// anything reads it, the view root is built before InitCommonSearch decides whether to
        /// create or re-render, and handler registration happens inside InitCommonSearch.
        /// </summary>
        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler hideAction)
        {
            SearchLogger.Log("commonsearch init");
            SearchLogger.Log("commonsearch version : " + FunctionProvider.Instance.GetCommonSearchVer());
            SearchLogger.Log("callerID : " + callerID);
            CommonSearch.callerID = callerID;
            CommonFunction.SetCallerID(callerID);
            bool isStore = ((callerID != CommonFunction.GetSearchAllAppName()) ? true : false);
            hideHandler = hideAction;
            parentObject = parentView;

            // With a parent view, the search root is created now on the host's RootLayout. With a
            // null parent, no root is built, and InitCommonSearch creates a ViewManager without
            // one.
            if (parentObject != null)
            {
                SearchLogger.Log("----- parentObject != null, preloadng == false case, call RootView.UpdateLayout() at here, try to optimize 301 performance ");
                if (viewMgr == null)
                {
                    SearchLogger.Log("create main view");
                    viewMgr = new ViewManager();
                }
                viewMgr.CreateSearchRoot((RootLayout)parentObject);
            }

            // TTS starts only when the system setting reports support. isTTSInit records this, so
            // Destroy deinitializes TTS only when it was actually initialized.
            if (SystemSettingsWrapper.Instance.GetTtsSupport())
            {
                SearchLogger.Log("start init tts");
                TtsWrapper.GetInstance().Init();
                SearchLogger.Log("end init tts");
                StateMachine.EnterPointState.isTTSInit = true;
            }
            else
            {
                SearchLogger.Log("tts not support, not init TtsWrapper in launch time for saving performance, init it after UI-302");
            }

            InitCommonSearch();
            SearchLogger.Log("ISF_KEY_NOGRAB_BACKKEY = " + EnvironmentVariable.GetEnvironmentVariable("ISF_KEY_NOGRAB_BACKKEY"));
            // Set after InitCommonSearch, with the value logged before and after the change so it
            // can be confirmed in logs.
            EnvironmentVariable.SetEnvironmentVariable("ISF_KEY_NOGRAB_BACKKEY", "1");
            SearchLogger.Log("ISF_KEY_NOGRAB_BACKKEY = " + EnvironmentVariable.GetEnvironmentVariable("ISF_KEY_NOGRAB_BACKKEY"));
        }

        public override void Render(object viewinfo = null)
        {
        }

        /// <summary>
        /// Starts the voice-hint preload, registers handlers and asks for a REST data check. If
        /// Init already created viewMgr with a parent, the view is re-rendered. If viewMgr is still
        /// null, a root-less ViewManager is created. Example: a non-null parent leads Init to
        /// create viewMgr, so this method takes the RenderView branch.
        /// </summary>
        private void InitCommonSearch()
        {
            SearchLogger.Log("Init");
            DoInitAsyncWithOnCreate();
            RegisterEvent();
            TVStatusGetter.Instance.CheckIfNeedRestData();

            if (viewMgr == null)
            {
                SearchLogger.Log("create main view");
                viewMgr = new ViewManager();
            }
            else
            {
                if (parentObject != null)
                    viewMgr.RenderView();
            }
        }

        /// <summary>
        /// BixbyMgr receives viewMgr, so this method must run after the view manager exists. It
        /// then initializes voice interaction and preloads the REST plugin. Exceptions are logged
        /// and not rethrown, and the caller's isVoiceInit flag stays set.
        /// </summary>
        public void InitVoice()
        {
            SearchLogger.Log("");
            try
            {
                FunctionProvider.Instance.PerformanceCheck("INIT_VOICE_START");
                BixbyMgr.Instance.Init(viewMgr);
                VoiceInteractionMgr.Instance.Init();
                ServerAPI.Instance.PreloadRestPlugin();

                FunctionProvider.Instance.PerformanceCheck("INIT_VOICE_END");
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// This function is used to register aov power state callback
        /// </summary>
        private void RegisterStateChangedCallbackSync()
        {
            FunctionProvider.Instance.PerformanceCheck("POWER_STATE_CALLBACK_REGISTER_START");
            // The delegate is stored in the static field before subscribing, so Destroy can remove
            // exactly this delegate. The isDevicePowerStateChangedCallbackRegistered flag keeps a
            // single instance from subscribing twice.
            DevicePowerStateChangedCallback = AOVController.Instance.OnPowerStateChanged;
            Tizen.TV.System.Manager.Deviced.StateChanged += DevicePowerStateChangedCallback;
            FunctionProvider.Instance.PerformanceCheck("POWER_STATE_CALLBACK_REGISTER_END");
        }

        /// <summary>
        /// Window focus and key handlers are always removed. Network events and the three mediator
        /// handlers are removed only when isExit is true, so Hide and Pause (false) keep exit and
        /// locale events arriving while hidden. Window-event removal works with a new delegate
        /// because delegate equality compares target and method.
        /// </summary>
        private void RemoveRegisteredEvent(bool isExit)
        {
            try
            {
                Window.Instance.FocusChanged -= new EventHandler<Window.FocusChangedEventArgs>(WindowFocusChanged);
                Window.Instance.KeyEvent -= new EventHandler<Window.KeyEventArgs>(KeyEventHandler);
                if(isExit)
                {
                    NetworkUtil.Instance.UnregisterNetworkEvent();
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED, new _EventHandler(OnLocaleChanged));
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_EXIT, new _EventHandler(OnExit));
                    EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FORCE_EXIT, new _EventHandler(OnForceExit));
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Paired with RemoveRegisteredEvent. Show and Resume remove first and then call this,
        /// because += on the window events does not check for duplicates and repeated calls would
        /// otherwise fire handlers twice.
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                Window.Instance.FocusChanged += new EventHandler<Window.FocusChangedEventArgs>(WindowFocusChanged);
                Window.Instance.KeyEvent += new EventHandler<Window.KeyEventArgs>(KeyEventHandler);
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED, new _EventHandler(OnLocaleChanged));
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_EXIT, new _EventHandler(OnExit));
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_FORCE_EXIT, new _EventHandler(OnForceExit));
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Fire-and-forget from InitCommonSearch. A log line runs on the thread pool, then the
        /// voice-hint preload runs in a continuation. Init does not wait for either of them.
        /// </summary>
        private async void DoInitAsyncWithOnCreate()
        {
            await Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("Starting to init async jobs...");
            }).ContinueWith(t =>
            {
                VoiceHintCollection.Instance.PreloadVoiceHint();
            });
        }

        /// <summary>
        /// Waits 3000 ms, then runs voice setup and power-callback registration on the UI task
        /// scheduler, each behind its flag. Example: Show at 0 s schedules this, and Resume at 1 s
        /// sets both flags. At 3 s the continuation then finds both set and does nothing.
        /// </summary>
        private async void DoInitAsync()
        {
            await Task.Delay(3000);
            await Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("Starting to init async jobs...");
            }).ContinueWith(t =>
            {
                if (isVoiceInit == false)
                {
                    isVoiceInit = true;
                    InitVoice();
                }

                if (isDevicePowerStateChangedCallbackRegistered == false)
                {
                    isDevicePowerStateChangedCallbackRegistered = true;
                    RegisterStateChangedCallbackSync();
                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// This function will be call before search-all show
        /// </summary>
        public override void Show(object viewinfo = null)
        {
            SearchLogger.Log("show commonsearch");

            // Checked before anything else, so a repeated preload flagged by SetData changes no
            // state at all.
            if (doNotShow == true)
            {
                SearchLogger.Log("Do not show flag is set!! return!");
                return;
            }

            // Search-all only. A preload that is not a launch from home sets up voice
            // synchronously and requests the tuneable channel list. Every other search-all Show
            // defers the same work by three seconds through DoInitAsync.
            if (callerID == CommonFunction.GetSearchAllAppName())
            {
                if (StateMachine.EnterPointState.preloading == true &&
                    StateMachine.EnterPointState.launchFromHome == false)
                {
                    if (isVoiceInit == false)
                    {
                        isVoiceInit = true;
                        SearchLogger.Log("Voice module will be init sync mode!");
                        InitVoice();
                        Tuning.Instance.GetVCTuableCHListAsnyc();
                    }

                    if (isDevicePowerStateChangedCallbackRegistered == false)
                    {
                        isDevicePowerStateChangedCallbackRegistered = true;
                        RegisterStateChangedCallbackSync();
                    }
                }
                else
                {
                    DoInitAsync();
                }
            }

            // Voice setup above has already started by this point, even when the method returns
            // here for lack of a view manager.
            if (viewMgr == null)
            {
                SearchLogger.Log("main view is null, please invoke create search first");
                return;
            }
            // Removing with true before re-adding keeps exactly one copy of each handler, however
            // many times Show is called.
            RemoveRegisteredEvent(true);
            RegisterEvent();

            // A launch from the voice path that needs no result view, while the partial result
            // view is not showing, hides both the view and the window and returns.
            if (StateMachine.EnterPointState.launchFromBixby == true
                && StateMachine.BixbyActionType.isNeedShowSearchResultView == false
                && StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, hide root view");
                viewMgr.HideWindow();
                Window.Instance.Hide();
                return;
            }

            // Recorded before the preload split, so a preloading Show also updates the timestamp
            // that is logged below.
            TimeMgr.UpdateLaunchTime();

            // Without preloading, launches from VIF or from the voice path return here and leave
            // showing to their own flows. Only the remaining entry points show the search view.
            if (StateMachine.EnterPointState.preloading == false)
            {
                SearchLogger.Log("MainView.mainViewData.preloading == false");
                if (StateMachine.EnterPointState.launchFromVIF == true)
                {
                    SearchLogger.Log("StateMachine.EnterPointState.launchFromVIF == true");
                    return;
                }
                else if(StateMachine.EnterPointState.launchFromBixby == true)
                {
                    SearchLogger.Log("StateMachine.EnterPointState.launchFromBixby == true");
                    return;
                }
                else
                {
                    viewMgr.ShowSearchViewByEnterPoint();

                    // Re-entering while the partial result view is up asks for the full view and
                    // clears launchFromBixby, so the relaunch is not handled as a voice launch
                    // again.
                    if (viewMgr.GetSearchRootLayout() != null && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                    {
                        SearchLogger.Log("launch partial UI, then launch from eden again, it should show full search view");
                        StateMachine.EnterPointState.isReLaunchFromHidePartial = true;
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL);
                        StateMachine.EnterPointState.launchFromBixby = false;
                    }
                    isCommonSearchLaunched = true;
                    SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType = " + StateMachine.SearchResultViewState.shownViewType.ToString());
                    // Makes the window opaque and shows it when any of these holds: the caller is
                    // not search-all; UMD is unsupported and there are no recent searches; the
                    // landing images are all loaded; or the view is not the initial landing page.
                    // Example: for search-all with UMD supported, a landing page with 3 of 5
                    // images loaded does not show the window here.
                    if (callerID != CommonFunction.GetSearchAllAppName() ||
                        ((FunctionProvider.Instance.IsSupportUMD() == false) && (RecentSearchSelectionCollection.Instance.GetRecentSearchDataCount() == 0)) ||
                        ((CommonFunction.GetLandingPageImageloadedCount() >= CommonFunction.GetLandingPageImageCount()) || StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                        )
                    {
                        SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                        Window.Instance.SetTransparency(false);
                        Window.Instance.Show();
                        Window.Instance.Activate();
                    }
                }
            }
            else
            {
                SearchLogger.Log("MainView.mainViewData.preloading == true");
                SearchLogger.Log("preloading time UTC timestamp = " + TimeMgr.GetLaunchedTime().ToString());

                // A sidebar preload skips fetching TV info and keeping VIF listening.
                if (StateMachine.EnterPointState.isSidebarPreloading == false)
                {
                    BixbyMgr.Instance.GetTVInfo();
                    VoiceInteractionMgr.Instance.EnsureVIFListening();
                }

                // Once the view has been shown, a later preload leaves the window as it is. A
                // first preload during a forced exit hides both the view and the window.
                if (isCommonSearchLaunched == true)
                {
                    SearchLogger.Log("search all has been show before , don't need do preload action");
                }
                else
                {
                    if (StateMachine.EnterPointState.isDoingForceExit == true)
                    {
                        viewMgr.HideWindow();
                        Window.Instance.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// This function will be call before search-all hide
        /// </summary>
        public override void Hide(object viewinfo = null)
        {
            // Keeps viewMgr and the mediator handlers, so exit and locale events still reach this
            // object while it is hidden. Only the window handlers are detached.
            SearchLogger.Log("hide commonsearch");
            isCommonSearchLaunched = false;
            RemoveRegisteredEvent(false);
            if (viewMgr != null)
            {
                SearchLogger.Log("main view did not destory now");
                viewMgr.HideView();
            }
        }

        public override void Destroy(object viewinfo = null)
        {
            // Full teardown: all handlers, the tuning listener, TTS (only if it was initialized)
            // and the view manager. Because viewMgr becomes null, a later Show logs and returns
            // until Init runs again. Everything runs in one try, so an exception skips the
            // remaining steps.
            try
            {
                SearchLogger.Log("destory commonsearch");
                RemoveRegisteredEvent(true);
                Tuning.Instance.RemoveSliveEventListener();
                if (StateMachine.EnterPointState.isTTSInit == true)
                {
                    SearchLogger.Log("call tts Deinitialize");
                    TtsWrapper.GetInstance().Deinitialize();
                    StateMachine.EnterPointState.isTTSInit = false;
                }
                else
                {
                    SearchLogger.Log("tts not init, not need call tts Deinitialize");
                }

                if(viewMgr != null)
                {
                    SearchLogger.Log("main view did not destory now");
                    viewMgr.DestoryView();
                    BixbyMgr.Instance.Deinitialize();
                    viewMgr = null;
                }

                // The power handler is removed only for search-all, the same caller for which Show
                // and Resume register it.
                if (callerID == CommonFunction.GetSearchAllAppName())
                {
                    VoiceInteractionMgr.Instance.StopVIFListening();
                    SearchLogger.Log("[AOV] deregister power event...");
                    Tizen.TV.System.Manager.Deviced.StateChanged -= DevicePowerStateChangedCallback;
                    SearchLogger.Log("[AOV] deregister power event... end.");
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// For callers other than search-all, this clears the REST parsing ID and sends a page-out
        /// KPI using the exit method the key handler recorded ("exit" or "return"). Every path then
        /// asks the host to hide.
        /// </summary>
        public void OnExit(object o)
        {
            SearchLogger.Log("commonsearch version is:" + FunctionProvider.Instance.GetCommonSearchVer());
            if (callerID != CommonFunction.GetSearchAllAppName())
            {
                StateMachine.SearchResultViewState.currentParsingRestID = "";
                KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod, false);
            }

            this.hideHandler(null, null);
        }

        /// <summary>
        /// Skips the KPI and state reset that OnExit does and goes straight to the host's hide
        /// callback.
        /// </summary>
        public void OnForceExit(object o)
        {
            SearchLogger.Log("");
            this.hideHandler(null, null);
        }

        /// <summary>
        /// Ignored entirely while preloading. Otherwise the focus state is forwarded to a shown
        /// detail view, and gaining focus activates the view manager while losing it deactivates
        /// the view and clears NUI focus.
        /// </summary>
        private void WindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            FunctionProvider.Instance.PerformanceCheck("WINDOW_FOCUS_CHANGED_" + e.FocusGained.ToString() + "_START");
            SearchLogger.Log("windows focus status: " + e.FocusGained.ToString());
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            if (StateMachine.EnterPointState.preloading == true)
            {
                SearchLogger.Log("window active when preload, do nothing");
                return;
            }

            if ((StateMachine.DetailViewState.isShown == true) && (DHDetailView.Instance.DHdetailInstance != null))
            {
                SearchLogger.Log("-----send windows focus state to ContentsBrowserDetail");
                DHDetailView.Instance.DHdetailInstance.WinFocusChange(e.FocusGained);
            }
            if (e.FocusGained == true)
            {
                if (viewMgr != null)
                    viewMgr.Active();
            }
            else
            {
                SearchLogger.Log("windows deactive");
                if (viewMgr != null)
                {
                    viewMgr.Deactive();
                    // WORKAROUND, WEBKIT-6507
                    FocusManager.Instance.ClearFocus();
                }
            }
            FunctionProvider.Instance.PerformanceCheck("WINDOW_FOCUS_CHANGED_" + e.FocusGained.ToString() + "_END");
        }

        /// <summary>
        /// Only key-down events are handled. The quick-key step at the end runs after the switch
        /// for every key whenever no detail view is shown. The one exception is a Search press
        /// before launch, which returns early and skips it.
        /// </summary>
        private void KeyEventHandler(object sender, Window.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State.ToString());
            SearchLogger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    // Search closes search-all only when it has been launched. For other callers
                    // it falls through to quick-key processing.
                    case CommonDefine.KeyName.Search:
                        if (isCommonSearchLaunched == false)
                        {
                            SearchLogger.Log("common search did not shown, do nothing");
                            return;
                        }
                        if ((callerID == CommonFunction.GetSearchAllAppName()))
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                        break;
                    case CommonDefine.KeyName.Exit:
                        // "exit" is recorded on every Exit press, but the exit event fires only
                        // from the partial result view.
                        KpiLogger.Instance.pgExitMethod = "exit";
                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                        break;
                    case CommonDefine.KeyName.Back:
                        // In the partial view, Back exits with method "return". Otherwise it
                        // clears the keyword, refocuses the entry field and clears all full-view
                        // data.
                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                        {
                            KpiLogger.Instance.pgExitMethod = "return";
                            // can pop up layer, then go to eden
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                        else
                        {
                            viewMgr.SetEntryViewKeyword("");
                            viewMgr.SetFocusToEntryView();

                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
                        }
                        break;
                }

                if (StateMachine.DetailViewState.isShown == false)
                {
                    // processed quickkeys here for "NO LAG"
                    QuickKeyController.Instance.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                }
            }
        }

        /// <summary>
        /// Called before main view show.
        /// </summary>
        public override void Resume(object viewinfo = null)
        {
            // Removes and then re-adds the handlers, for the same reason as in Show, before
            // resuming and activating the view.
            SearchLogger.Log("ResumeView");

            RemoveRegisteredEvent(true);
            RegisterEvent();
            if (viewMgr != null)
            {
                viewMgr.ResumeView();
                viewMgr.Active();
            }

            // Search-all sets up voice and the power callback synchronously here, unless Show or
            // DoInitAsync already did.
            if (callerID == CommonFunction.GetSearchAllAppName())
            {
                if (isVoiceInit == false)
                {
                    isVoiceInit = true;
                    InitVoice();
                }

                if (isDevicePowerStateChangedCallbackRegistered == false)
                {
                    isDevicePowerStateChangedCallbackRegistered = true;
                    RegisterStateChangedCallbackSync();
                }
            }
        }

        /// <summary>
        /// Called before main view hide.
        /// </summary>
        public override void Pause(object viewinfo = null)
        {
            // Like Hide, but it also deactivates and pauses the view manager and pauses an open
            // detail view.
            SearchLogger.Log("PauseView");

            isCommonSearchLaunched = false;
            RemoveRegisteredEvent(false);
            if (viewMgr != null)
            {
                viewMgr.Deactive();
                viewMgr.PauseView();
            }
            if (DHDetailView.Instance.DHdetailInstance != null)
            {
                DHDetailView.Instance.DHdetailInstance.PauseView();
            }
        }

        /// <summary>
        /// Suit's external data into our preferred data structure.
        /// </summary>
        /// <param name="data">The type of data is varied by callerID</param>
        public override void SetData(object data)
        {
            // For other callers the data is used as a keyword string. A non-null value that is not
            // a string sets the keyword to null through the as cast.
            SearchLogger.Log("invoke this callback to cook data");

            if (callerID != CommonFunction.GetSearchAllAppName())
            {

                if (data != null)
                {
                    StateMachine.EnterPointState.strKeyWords = data as string;
                    SearchLogger.Log("show commonsearch with keyword : " + StateMachine.EnterPointState.strKeyWords);
                }
            }
            else
            {
                // Search-all decision. The first preload sets isPreloaded and applies the state; a
                // repeat preload keeps the current state and sets doNotShow; any non-preload
                // clears and applies the state. Example: preload, preload, launch gives apply,
                // skip, then apply, and only the third Show proceeds.
                bool spreloading = StateMachine.EnterPointState.CheckPreloading(data);
                doNotShow = false;
                if (isPreloaded == true)
                {
                    if (spreloading == true)
                    {
                        //preload case , keep current status , don't change state
                        SearchLogger.Log("Preloaded before, and preloading case, set do not show flag.");
                        doNotShow = true;
                    }
                    else
                    {
                        //partial ui to full ui, to change state
                        SearchLogger.Log("Preloaded before, and is *NOT* preloading case, proceed...");
                        StateMachine.EnterPointState.ClearState();
                        if (data != null)
                        {
                            StateMachine.EnterPointState.ChangeState(data);
                        }
                    }
                }
                else
                {
                    if (spreloading == true)
                    {
                        SearchLogger.Log("*NOT* Preloaded before, and preloading case, proceed...");
                        isPreloaded = true;

                        StateMachine.EnterPointState.ClearState();
                        if (data != null)
                        {
                            StateMachine.EnterPointState.ChangeState(data);
                        }
                    }
                    else
                    {
                        SearchLogger.Log("*NOT* Preloaded before, and is *NOT* preloading case, proceed...");
                        StateMachine.EnterPointState.ClearState();
                        if (data != null)
                        {
                            StateMachine.EnterPointState.ChangeState(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// It returns saved data as current data and will be passed to an external service plugin when hiding.
        /// </summary>
        /// <returns>The type of data is varied by callerID</returns>
        public override object GetData()
        {
            // Always returns null, so no data is passed back to the host on hide.
            return null;
        }

        public override void SetFocus(object viewinfo = null)
        {
        }

        /// <summary>
        /// Reloads the satellite assembly for the new language and logs a load failure. It still
        /// sets Culture and then broadcasts the language change and the OSD direction.
        /// </summary>
        public void OnLocaleChanged(object o)
        {
            string oriMenuLanguage;
            Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LOCALE_LANGUAGE, out oriMenuLanguage);
            string newMenuLanguage = CommonFunction.TizenToDotnetLocale(oriMenuLanguage);
            SearchLogger.Log("menu language = " + oriMenuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + newMenuLanguage);

            try
            {
                AssemblyLoadContext.Default.LoadFromAssemblyPath(FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/" + newMenuLanguage + "/SearchTextResources.resources.dll");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }

            // Unlike the load above, this line sits outside the try block, so an unknown culture
            // name throws to whoever triggered the locale event.
            SearchTextResources.TextResources.Resources.Culture = new CultureInfo(newMenuLanguage);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE);

            bool reverse = FunctionProvider.Instance.IsOSDReversed();
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_OSD_REVERSE, reverse);
        }

        /// <summary>
        /// The entry point only records a trace value and writes a log line. It creates no plug-in
        /// instance.
        /// </summary>
        private static void Main(string[] args)
        {
            /* add tracer: type is string (32), index is 0 */
            try {
                Tracer.TraceValue(0, "SEARCHALL:MAIN");
            }catch(Exception e) {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
            SearchLogger.Log("main function");
        }
    }
}
