/*
 * Builds and drives a transparent top-level notification window. The constructor assembles the
 * view tree (root, then container, then main, then the quick-launch list) and the animation
 * players. Initialize hooks singleton events, root key handling and the list, and Terminate
 * unhooks them before Destroy disposes everything. A ten-second exit timer is the shared state
 * that ties it together: key presses, list events, showing the app and a closed toast restart it,
 * an open toast stops it, and its tick hides the app. Hiding only fades out the main layout, while
 * showing activates the window and replays the enter animations.
 */
using QuickLaunch.Action.Pause;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Animation;
using QuickLaunch.Common.System;
using QuickLaunch.Source;
using QuickLaunch.View;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using QuickLaunch.Accessibility;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch
{
    class MainView
    {
        private RootLayout rootLayout;
        private ContainerLayout containerLayout;
        private MainLayout mainLayout;
        private QuickLaunchLayout quickLaunchLayout;

        /// <summary>
        /// Created once in the constructor, but its Tick handler is attached only between
        /// Initialize and Terminate.
        /// </summary>
        private Timer exitTimer;

        private AnimationPlayer mainLayoutAnimation;
        private AnimationPlayer quickLaunchLayoutAnimation;
        /// <summary>
        /// Cubic Bezier easing for the list slide, with control points (0.3, 0) and (0.15, 1);
        /// created in CreateAnimation and disposed in Destroy.
        /// </summary>
        private AlphaFunction quickLaunchLayoutAlphaFunction;

        /// <summary>
        /// Order matters: rootLayout must exist before the container is added to it, and the
        /// container before the main layout. The quick-launch layout is created inside
        /// CreateMainLayout, so it exists by the time Initialize runs.
        /// </summary>
        public MainView()
        {
            Log.E("MainView Create");
            CreateRootView();
            CreateContainerLayout();
            CreateAnimation();
            CreateMainLayout();
            CreateExitTimer();
            rootLayout.UpdateLayout();
        }

        public void Initialize()
        {
            // Applies the current high-contrast state once before subscribing, because the event
            // only reports later changes.
            OnHighContrastEvent(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
            Singleton<PauseHandler>.GetInstance().OnSelfPause += OnSelfPause;
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged += OnHighContrastEvent;
            Singleton<ToastPopupController>.GetInstance().OnToastPopupEvent += OnToastPopupEvent;

            quickLaunchLayout.Initialize();
            quickLaunchLayout.OnListEvent += OnQuickLaunchListEvent;
            rootLayout.KeyEvent += OnRootKeyEvent;
            rootLayout.UpdateLayout();

            // The tick handler is attached before the first start, so the initial ten-second
            // countdown can hide the app.
            RegisterExitTimer();
            StartExitTimer();
        }

        public void Terminate()
        {
            // The timer is stopped and unhooked first, so no tick can call HideApp while the
            // layouts and animations below are torn down.
            StopExitTimer();
            UnregisterExitTimer();
            rootLayout.KeyEvent -= OnRootKeyEvent;

            quickLaunchLayout.OnListEvent -= OnQuickLaunchListEvent;
            quickLaunchLayout.Terminate();

            mainLayoutAnimation.DestroyAnimation();
            quickLaunchLayoutAnimation.DestroyAnimation();

            Singleton<ToastPopupController>.GetInstance().OnToastPopupEvent -= OnToastPopupEvent;
            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged -= OnHighContrastEvent;
            Singleton<PauseHandler>.GetInstance().OnSelfPause -= OnSelfPause;
        }

        /// <summary>
        /// While a toast is shown, the countdown is paused so the app is not hidden under it. When
        /// the toast closes, focus returns to the root and the list's last index, and the countdown
        /// starts again.
        /// </summary>
        private void OnToastPopupEvent(bool show)
        {
            if (show)
            {
                StopExitTimer();
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(rootLayout);
                FocusToLastIndex();
                StartExitTimer();
            }
        }

        private void OnHighContrastEvent(bool isHighContrast)
        {
            Log.E($"OnHighContrastEvent {isHighContrast}");
            quickLaunchLayout.UpdateHighContrast(isHighContrast);
        }

        /// <summary>
        /// A pause request hides the app the same way the back key does, through the fade-out only.
        /// </summary>
        private void OnSelfPause()
        {
            Log.E("OnSelfPause");
            HideApp();
        }

        /// <summary>
        /// Meant to run after Terminate: the list's own Destroy runs before the layouts are
        /// disposed, and the alpha function from CreateAnimation is released here.
        /// </summary>
        public void Destroy()
        {
            quickLaunchLayout.Destroy();
            mainLayoutAnimation.DestroyAnimation();
            quickLaunchLayoutAnimation.DestroyAnimation();
            quickLaunchLayoutAlphaFunction.Dispose();
            EraseUtil.DisposeAndErase(ref rootLayout);
            EraseUtil.DisposeAndErase(ref containerLayout);
            EraseUtil.DisposeAndErase(ref mainLayout);
            EraseUtil.DisposeAndErase(ref quickLaunchLayout);
            DestroyExitTimer();
        }

        private void UpdateIndex()
        {
            Log.E("UpdateIndex");
            quickLaunchLayout.UpdateIndex();
        }

        private void FocusToLastIndex()
        {
            Log.E("FocusToLastIndex");
            quickLaunchLayout.FocusToLastIndex();
        }

        /// <summary>
        /// Activates and shows the window, replays the fade-in and slide, then restarts the
        /// countdown so an idle app hides ten seconds after appearing.
        /// </summary>
        public void ShowApp()
        {
            Log.E("Show App");
            Window.Instance.Activate();
            Window.Instance.Show();
            ShowAnimation();
            StartExitTimer();
        }

        /// <summary>
        /// Only fades mainLayout from opacity 1 to 0 over 200 ms; the window itself is not hidden
        /// here.
        /// </summary>
        public void HideApp()
        {
            Log.E("Hide App");
            HideAnimation();
        }

        public void ShowRootView()
        {
            Log.E("ShowRootView");
            rootLayout.Show();
        }

        public void HideRootView()
        {
            Log.E("HideRootView");
            rootLayout.Hide();
        }

        private void CreateRootView()
        {
            // Window hints and type are set before any view is added: a transparent, top-level
            // notification window that does not accept focus from the window manager.
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");
            Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");
            Window.Instance.SetTransparency(true);
            Window.Instance.Type = WindowType.Notification;
            Window.Instance.SetNotificationLevel(NotificationLevel.Top);
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetAcceptFocus(false);

            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            rootLayout.BackgroundColor = Utility.Hex2Color(0x10171A);
            rootLayout.ClippingMode = ClippingModeType.ClipToBoundingBox;
            rootLayout.Focusable = true;
            // Focus is placed on the root so that its KeyEvent receives the keys handled in
            // OnRootKeyEvent.
            FocusManager.Instance.SetCurrentFocusView(rootLayout);
        }

        /// <summary>
        /// Acts on key-down only. Back, exit and home hide the app, and channel up/down hide it
        /// only on live TV. More refreshes the list index, and Return does nothing and leaves the
        /// timer alone. Every other key restarts the countdown. Returning false never consumes the
        /// key, so it keeps propagating.
        /// </summary>
        private bool OnRootKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.E("OnRootKeyEvent " +e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case KeyMapping.RETURN:
                        break;
                    case KeyMapping.XF86BACK:
                    case KeyMapping.XF86EXIT:
                    case KeyMapping.XF86HOME:
                        HideApp();
                        break;
                    case KeyMapping.XF86RAISECHANNEL:
                    case KeyMapping.XF86LOWERCHANNEL:
                        if(Singleton<SourceCheckManager>.GetInstance().IsLiveTV())
                        {
                            Log.E("Hide App by channel key");
                            HideApp();
                        }
                        break;
                    case KeyMapping.XF86MORE:
                        UpdateIndex();
                        break;
                    default:
                        StartExitTimer();
                        break;
                }
            }
            return false;
        }

        private void CreateContainerLayout()
        {
            containerLayout = new ContainerLayout();
            rootLayout.Add(containerLayout);
        }

        private void CreateMainLayout()
        {
            mainLayout = new MainLayout();
            containerLayout.Add(mainLayout);
            CreateQuickLaunchLayout();
        }

        private void CreateQuickLaunchLayout()
        {
            quickLaunchLayout = new QuickLaunchLayout();
            mainLayout.Add(quickLaunchLayout);
        }

        /// <summary>
        /// The interval is in milliseconds, so 10 * 1000 gives 10 s. The null check keeps a second
        /// call from creating another timer.
        /// </summary>
        private void CreateExitTimer()
        {
            if (exitTimer == null)
            {
                exitTimer = new Timer(10 * 1000);
            }
        }

        /// <summary>
        /// Starting a running NUI timer resets it, so each call pushes the hide ten seconds
        /// forward.
        /// </summary>
        private void StartExitTimer()
        {
            if (exitTimer != null)
            {
                Log.E("StartExitTimer");
                exitTimer.Start();
            }
        }

        private void StopExitTimer()
        {
            if (exitTimer != null)
            {
                Log.E("StopExitTimer");
                exitTimer.Stop();
            }
        }

        private void RegisterExitTimer()
        {
            if(exitTimer != null)
            {
                Log.E("RegisterExitTimer");
                exitTimer.Tick+= OnExitTImerTick;
            }
        }

        private void UnregisterExitTimer()
        {
            if(exitTimer != null)
            {
                Log.E("UnregisterExitTimer");
                exitTimer.Tick-= OnExitTImerTick;
            }
        }

        private void DestroyExitTimer()
        {
            if (exitTimer != null)
            {
                exitTimer.Dispose();
            }
        }

        /// <summary>
        /// Returning true would keep the timer repeating, so it is stopped explicitly after HideApp
        /// and stays idle until something restarts it.
        /// </summary>
        private bool OnExitTImerTick(object source, Timer.TickEventArgs e)
        {
            Log.E("OnExitTImerTick");
            HideApp();
            StopExitTimer();
            return true;
        }

        /// <summary>
        /// Any list activity counts as user activity and restarts the countdown.
        /// </summary>
        private void OnQuickLaunchListEvent()
        {
            StartExitTimer();
        }

        private void CreateAnimation()
        {
            // Durations are 200 ms for the main fade and 500 ms for the list slide.
            mainLayoutAnimation = new AnimationPlayer(200, "mainLayout");
            quickLaunchLayoutAnimation = new AnimationPlayer(500, "quickLaunchLayout");
            quickLaunchLayoutAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        }

        private void ShowAnimation()
        {
            if (mainLayoutAnimation != null)
            {
                mainLayoutAnimation.AnimateOpacityTo(mainLayout, 0.0f, 1.0f);
            }
            if (quickLaunchLayoutAnimation != null && quickLaunchLayoutAlphaFunction != null)
            {
                // Only the show path moves the list, to Y = 10 with the custom easing;
                // HideAnimation leaves its position unchanged.
                quickLaunchLayoutAnimation.AnimatePositionYTo(quickLaunchLayout, 10, quickLaunchLayoutAlphaFunction);
            }
        }

        private void HideAnimation()
        {
            if (mainLayoutAnimation != null)
            {
                mainLayoutAnimation.AnimateOpacityTo(mainLayout, 1.0f, 0.0f);
            }
        }
    }
}
