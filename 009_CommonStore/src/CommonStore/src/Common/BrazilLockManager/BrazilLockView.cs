/*
 * Shows a full-screen lock view that holds the store until a PIN is accepted, then moves on to the
 * screen the caller asked for. RenderView builds a background layout with a header once and
 * attaches it to the parent taken from the navigation info. ShowView reads the requested
 * destination, subscribes to key and PIN events, and opens the PIN popup. When the PIN is
 * accepted, a short timer defers the navigation, which clears router history, hides this view and
 * navigates; dismissing the popup raises an app-exit event instead. HideView undoes ShowView's
 * subscriptions, and DestroyView disposes the layouts.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CommonStore;
using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    internal class BrazilLockView : BaseView
    {
        /// <summary>
        /// Set only in RenderView; if the navigation info has no parent or it is not a MainRoot,
        /// this stays null and the background is built but never attached.
        /// </summary>
        private MainRoot ParentView;
        private Layout BgLayout;
        private Layout headerBg;
        private Header LockViewHeader;
        private Timer navigateTimer;
        /// <summary>
        /// Empty until ShowView receives an AppsViewInfo parameter; NavigateNextView passes this
        /// name to the router as given.
        /// </summary>
        private string nextViewName = "";
        /// <summary>
        /// Written only for the "detail" title, so a later non-detail call keeps the previous id,
        /// but it is read only when the target is DetailView.
        /// </summary>
        private string detailAppid = "";

        public BrazilLockView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "BrazilLockView";
        }

        // lifecycle
        public override void RenderView(ViewInfo viewInfo = null)
        {
            // A null BgLayout marks "not rendered yet"; DestroyView resets it to null so a later
            // RenderView rebuilds the tree, while a repeated call keeps the existing one.
            if (BgLayout == null)
            {
                AppsLogger.Log("Render BrazilLockView!", AppsLogger.LogLevel.LOG_ERROR);
                ParentView = viewInfo?.navigateViewInfo?.ParentView as MainRoot;
                // The header is added into BgLayout, so the background must be created first.
                RenderbgLayout();
                RenderHeaderView();
                CommonFunctions.UpdateLayout(ParentView);
            }
            else
            {
                AppsLogger.Log("BrazilLockView already exist!", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void RenderbgLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            BgLayout = new Layout(LayoutTypes.LAYOUT_LINEAR_VERTICAL);
            BgLayout.Name = "LockViewBGLayout";
            BgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            BgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            BgLayout.LayoutParam.ItemGap = 0;
            BgLayout.LayoutParam.ExpandWidthToUIArea = true;
            // Focusable so ShowView can give it focus and its KeyEvent handler receives remote
            // keys while the popup is closed.
            BgLayout.Focusable = true;

            ParentView?.Add(BgLayout);
        }

        private void RenderHeaderView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            headerBg = new Layout(LayoutTypes.LAYOUT_LINEAR);
            headerBg.UnitSizeHeight = OSDDefines.MAIN_HEADER_H;
            headerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            headerBg.BackgroundColor = Color.Transparent;
            headerBg.Name = "LockViewHeaderBg";
            BgLayout.Add(headerBg);

            LockViewHeader = new Header("C_Header_01");
            LockViewHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LockViewHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LockViewHeader.Text = BrazilLockController.Instance.GetMainHeaderTitle();
            LockViewHeader.BackgroundColor = Color.Transparent;
            LockViewHeader.Name = "LockViewHeader";
            LockViewHeader.ExpandBgWidthToUIArea = false;
            Layout containerElement = LockViewHeader.GetElement("MainHeader") as Layout;
            // Padding is changed only when the header exposes a "MainHeader" element that is a
            // Layout; otherwise the header's own padding is kept.
            if (containerElement != null)
            {
                containerElement.LayoutParam.Padding.Left = containerElement.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }

            headerBg.Add(LockViewHeader);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);

            // Called before RenderView or after DestroyView, this returns without subscribing to
            // anything or opening the popup.
            if (BgLayout == null)
            {
                AppsLogger.Log(" BgLayout is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            if (viewInfo != null && viewInfo.currentViewInfo.Parameter != null)
            {
                AppsViewInfo appsViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;

                if (appsViewInfo != null)
                {
                    // "main" maps to MainView, "setting" to SettingView, "detail" to DetailView
                    // plus its app id; any other title, including null, falls to MainView.
                    switch (appsViewInfo.Title)
                    {
                        case "main":
                            nextViewName = "MainView";
                            break;
                        case "setting":
                            nextViewName = "SettingView";
                            break;
                        case "detail":
                            nextViewName = "DetailView";
                            detailAppid = appsViewInfo.AppID;
                            break;
                        default:
                            nextViewName = "MainView";
                            break;
                    }

                    AppsLogger.Log("nextViewName = " + nextViewName + ", detailAppid = " + detailAppid, AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            BgLayout.Show();
            // Paired with the removal in HideView, as are the two EventMediator subscriptions
            // below.
            BgLayout.KeyEvent += KeyEventHandler;
            StoreFocusController.SetFocus(BgLayout);

            EventMediator.On("EVENT_PIN_ACCEPTED_LOCKVIEW", OnPinAccepted);
            EventMediator.On("EVENT_PIN_HIDE_LOCKVIEW", OnHidePinPopup);

            ShowPinPopup();
        }

        private void ShowPinPopup()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The focus owner at this moment is handed to the popup together with JSON whose appId
            // names this view as the requester.
            var currentFocus = StoreFocusController.GetCurrentFocus();

            JsonData jsonData = new JsonData();
            jsonData["appId"] = "ShowBrazilLockView";
            PopupController.ShowPopup(CommonDefines.PopupType.LockAppsPinPopup, currentFocus, jsonData);
        }

        private void OnPinAccepted(object obj)
        {
            AppsLogger.Log("Pin accepted, " + " destroy the LockView, " + " Navigate to next View.", AppsLogger.LogLevel.LOG_ERROR);
            CreateDelayTimer();
        }

        private void CreateDelayTimer()
        {
            // Disposes any pending timer first, so a repeated acceptance restarts one timer
            // instead of stacking several; afterwards the null check always passes.
            StopDelayTimer();
            if (navigateTimer == null)
            {
                // Navigation runs from this 20 ms timer tick, not inside the PIN event handler
                // itself.
                navigateTimer = new Timer(20);
                navigateTimer.Tick += DelayTimerTick;
                navigateTimer.Start();
            }
        }

        private void StopDelayTimer()
        {
            if (navigateTimer != null)
            {
                navigateTimer.Stop();
                navigateTimer.Tick -= DelayTimerTick;
                navigateTimer.Dispose();
                navigateTimer = null;
            }
        }

        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            NavigateNextView();
            // Returning false stops the timer after its first tick, so each acceptance navigates
            // once.
            return false;
        }

        private void NavigateNextView()
        {
            AppsLogger.Log("Navigate to " + nextViewName, AppsLogger.LogLevel.LOG_ERROR);
            // trigger event to clear the status of the MainView/Settings status
            EventMediator.Trigger("EVENT_RESET_SETTING_VIEW_STATUS", null);

            AppsLogger.Log("Clear the Router history.", AppsLogger.LogLevel.LOG_ERROR);
            // History is cleared before navigating, so the lock view is not left as an earlier
            // entry to return to.
            Router.GetInstance().ClearHistory(false);

            // Hiding removes the PIN subscriptions and the key handler, so further popup events no
            // longer reach this view.
            HideView();

            ViewInfo viewInfo = new ViewInfo();
            AppsViewInfo appsViewInfo = new AppsViewInfo();

            // Example: title "detail" with AppID "X" navigates to "DetailView" with ViewID
            // "DetailView" and AppID "X"; for MainView, ViewID is left unset and the parameter
            // carries no app id.
            if (nextViewName == "DetailView")
            {
                appsViewInfo.AppID = detailAppid;
            }

            if (nextViewName != "MainView")
            {
                viewInfo.navigateViewInfo.ViewID = nextViewName;
            }

            viewInfo.navigateViewInfo.Parameter = appsViewInfo;
            // The new view is parented to the root layout rather than to ParentView.
            viewInfo.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
            Router.GetInstance().Navigate(nextViewName, viewInfo);

            AppsLogger.Log("Navigate end.", AppsLogger.LogLevel.LOG_ERROR);
        }

        private void OnHidePinPopup(object obj)
        {
            AppsLogger.Log("PinPopup hide, " + " exit Apps.", AppsLogger.LogLevel.LOG_ERROR);
            // Closing the popup without an accepted PIN leaves the lock in place, so the whole app
            // exits.
            EventMediator.Trigger("EVENT_EXIT_APP", null);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            EventMediator.Remove("EVENT_PIN_ACCEPTED_LOCKVIEW", OnPinAccepted);
            EventMediator.Remove("EVENT_PIN_HIDE_LOCKVIEW", OnHidePinPopup);

            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Each step checks for null, so HideView is harmless before ShowView or after
            // DestroyView.
            StopDelayTimer();
            if (BgLayout != null)
            {
                BgLayout.Hide();
                BgLayout.KeyEvent -= KeyEventHandler;
            }
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Children are disposed before their parent, and each field is nulled so a repeated
            // call does nothing and RenderView can rebuild.
            if (null != LockViewHeader)
            {
                CommonFunctions.ComponentDispose(LockViewHeader);
                LockViewHeader = null;
            }
            if (null != headerBg)
            {
                CommonFunctions.ComponentDispose(headerBg);
                headerBg = null;
            }
            if (null != BgLayout)
            {
                CommonFunctions.ComponentDispose(BgLayout);
                BgLayout = null;
            }
        }

        /// <summary>
        /// This and the three overrides below only log.
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public void SetDefaultFocus(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public override void UpdateKPIOption()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        // event
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log(" " + " [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Only key-down counts; Back, Return and the four arrows reopen the PIN popup and are
            // consumed, while other keys return false and propagate.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back") || e.Key.KeyPressedName.Equals("Return") || e.Key.KeyPressedName.Equals("Up") ||
                    e.Key.KeyPressedName.Equals("Down") || e.Key.KeyPressedName.Equals("Left") || e.Key.KeyPressedName.Equals("Right"))
                {
                    AppsLogger.Log("Press on LockView, " + " show PinPopup", AppsLogger.LogLevel.LOG_ERROR);
                    ShowPinPopup();
                    return true;
                }
            }
            return false;
        }
    }
}
