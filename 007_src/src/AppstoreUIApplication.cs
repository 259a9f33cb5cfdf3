/*
 * Hosts the store UI on the FLUX application base. On creation it sets up shared event, logging,
 * thread and database services, obtains the UI task scheduler and subscribes to window focus
 * changes. Focus events pass through a flag so that a repeated gain or loss does nothing. On loss
 * the focus manager records the focused view; on gain that view is refocused if nothing holds
 * focus, then the virtual OnWindowFocusIn/Out hooks run. OnTerminate removes the focus
 * subscription.
 */
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.NUI.Window;

namespace Tizen.TV.Service.CommonStore
{
    public class AppstoreUIApplication : FluxApplication
    {
        /// <summary>
        /// Starts true, so a focus-gain event that arrives before any loss is ignored. It flips
        /// only after the matching hook has run.
        /// </summary>
        bool isWinFocusGained = true;

        public AppstoreUIApplication(string appName, WindowMode windowMode = WindowMode.Opaque) : base(windowMode)
        {
        }

        public AppstoreUIApplication(string appName, Tizen.NUI.Size2D windowSize, Tizen.NUI.Position2D windowPosition,
                      IBorderInterface borderInterface, WindowMode windowMode = WindowMode.Opaque)
                      : base(appName, windowSize, windowPosition, borderInterface, windowMode)
        {
            AppsLogger.Log("AppstoreUIApplication Constructor, appName is : " + appName);
        }


        protected override void OnCreate()
        {
            AppsLogger.Log("onCreate");
            base.OnCreate();
            
            // Shared services are initialized after base.OnCreate and before the scheduler lookup
            // and the focus subscription.
            this.InitFSCommon();

            // The return value is discarded; only the call itself is wanted here.
            UITaskSchedulerService.Instance.GetUITaskScheduler();

            Window.Instance.FocusChanged += OnWinFocusChanged;
        }

        private void OnWinFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            AppsLogger.Log($"OnWinFocusChanged, e.FocusGained = {e.FocusGained}");
            if (e.FocusGained)
            {
                AppsLogger.Log($"Window focus in");
                AppstoreWinFocusIn();
            }
            else
            {
                AppsLogger.Log($"Window focus out");
                AppstoreWinFocusOut();
            }
        }

        void AppstoreWinFocusIn()
        {
            AppsLogger.Log($"Window focus in");
            // Skips duplicate gain events, so focus is not restored twice and OnWindowFocusIn does
            // not run twice in a row.
            if(isWinFocusGained)
            {
                AppsLogger.Log($"Window is already focusIn, nothing");
                return;
            }

            // A view that gained focus while the window was out is kept. The stored view is used
            // only when nothing is focused, and nothing is restored if none was focused at the
            // last loss.
            if (SAFFocusMgr.GetInstance().GetFocus() == null)
            {
                if (SAFFocusMgr.GetInstance().DeactiveFocusedView != null)
                {
                    AppsLogger.Log($"lastFocuedView = {SAFFocusMgr.GetInstance().DeactiveFocusedView}");
                    SAFFocusMgr.GetInstance().SetFocus(SAFFocusMgr.GetInstance().DeactiveFocusedView);
                }
            }
            else
            {
                AppsLogger.Log($"exist focused view when window focus in");
            }

            OnWindowFocusIn();

            // Set after the hook, so the hook runs while the flag still reads false.
            isWinFocusGained = true;
        }

        void AppstoreWinFocusOut()
        {
            AppsLogger.Log($"Window focus out");
            if (!isWinFocusGained)
            {
                AppsLogger.Log($"Window is already focusOut, nothing");
                return;
            }

            // Stores the current focus, which may be null, for AppstoreWinFocusIn to restore on
            // the next gain.
            SAFFocusMgr.GetInstance().DeactiveFocusedView = SAFFocusMgr.GetInstance().GetFocus();

            OnWindowFocusOut();

            isWinFocusGained = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnTerminate()
        {
            AppsLogger.Log("OnTerminate");

            base.OnTerminate();

            // Detaches the handler added in OnCreate, after the base termination has run.
            Window.Instance.FocusChanged -= OnWinFocusChanged;

        }

        /// <summary>
        /// Subclasses can override these hooks. They run only when the guarded flag actually
        /// changes state.
        /// </summary>
        public virtual void OnWindowFocusIn()
        {
            AppsLogger.Log("windowFocusIn");
        }

        public virtual void OnWindowFocusOut()
        {
            AppsLogger.Log("windowFocusOut");
        }

        private void InitFSCommon()
        {
            AppsLogger.Log("Start.");

            FSEventManager.Initialize();
            FSLogger.Initialize("com.quavilor.tv.store", "APPS#", "/run/user/5001/mytest.log", "");
            FSParallelThread.Initialize(4);
            DB.Initialize("com.quavilor.tv.store", null);

            AppsLogger.Log("End.");
        }
    }
}
