/*
 * Builds and drives the action buttons of an app's detail page. RenderView creates four buttons in
 * the parent layout once, and then ShowView binds them to one app. It fetches that app's
 * DetailViewModel, subscribes to the app's own event and to the grade, beta-install and
 * USB-install events, and refreshes every button through UpdateAllButton. The app, grade and
 * beta-install events, and Enter on Update or on the install button, all end in that same refresh.
 * HideView undoes the subscriptions and hides the buttons, and DestroyView also detaches the key
 * and focus handlers and disposes the buttons.
 */
using System;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The buttons of the detail page: Install / Open / Cancel, Update (an installed app that needs it), Add to Home and
    /// Rate. Their texts follow the app's install state (DetailViewModel button texts).
    /// </summary>
    internal class DetailButtonView
    {
        /// <summary>
        /// Fetched again for each app in ShowView. The cast leaves it null if the container returns
        /// another type, and UpdateAllButton and the handlers check for that before use.
        /// </summary>
        private DetailViewModel detailViewModel;
        private Layout buttonLayout;
        private ButtonBasicText installButton;
        private ButtonBasicText updateButton;
        private ButtonBasicText addToHomeButton;
        private ButtonBasicText ratingButton;
        /// <summary>
        /// The app whose per-app event is subscribed; it is kept so that ShowView and HideView can
        /// remove that exact subscription.
        /// </summary>
        private string appId;

        public ButtonBasicText InstallButton { get => installButton; }
        public ButtonBasicText RatingButton { get => ratingButton; }

        public void RenderView(Layout parentLayout, string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            // The layout must be set before the buttons are created, since CreateButton adds each
            // one to it; with a null layout the buttons are made but not added.
            buttonLayout = parentLayout;

            installButton = CreateButton("DetailView.InstallButton");
            updateButton = CreateButton("DetailView.UpdateButton");
            // Update and Rate keep these fixed texts, while the install and add-to-home texts are
            // set from the view model on every UpdateAllButton.
            updateButton.Text = StoreResources.GetText("COM_SID_UPDATE");
            addToHomeButton = CreateButton("DetailView.AddToHomeButton");
            ratingButton = CreateButton("DetailView.RatingButton");
            ratingButton.Text = StoreResources.GetText("TV_SID_RATE");

            ShowView(appID);
        }

        private ButtonBasicText CreateButton(string name)
        {
            ButtonBasicText button = new ButtonBasicText("C_ButtonBasicText_01");
            button.Name = name;
            button.UnitSize = new UnitSize(OSDDefines.BUTTON_COMMON_WIDTH, OSDDefines.BUTTON_COMMON_HEIGHT);
            button.Focusable = true;
            // All four buttons share the same two handlers, which tell them apart by the sender.
            button.KeyEvent += OnButtonKey;
            button.FocusGained += OnFocusGained;
            buttonLayout?.Add(button);
            return button;
        }

        public void ShowView(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            // When switching from one app to another, the old app's event is dropped first, so its
            // install changes no longer refresh this page.
            if (appId != null)
            {
                EventMediator.Remove(CommonDefines.EVENT_ID + appId, OnAppEvent);
            }
            appId = appID;
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            EventMediator.On(CommonDefines.EVENT_ID + appId, OnAppEvent);
            EventMediator.On(CommonDefines.EVENT_UPDATE_GRADE_POINT, OnAppEvent);
            EventMediator.On(CommonDefines.EVENT_UPDATE_INSTALL_FOR_BETATEST, OnAppEvent);
            EventMediator.On(CommonDefines.EVENT_SHOW_USB_INSTALL_POPUP, OnShowUsbInstallPopup);
            detailViewModel?.AddGradePointListener();
            installButton?.Show();
            ratingButton?.Show();
            // Install and Rate are shown unconditionally here; Update and Add to Home are shown or
            // hidden by UpdateAllButton.
            UpdateAllButton(appId);
        }

        public void HideView(object obj)
        {
            if (appId != null)
            {
                EventMediator.Remove(CommonDefines.EVENT_ID + appId, OnAppEvent);
            }
            EventMediator.Remove(CommonDefines.EVENT_UPDATE_GRADE_POINT, OnAppEvent);
            EventMediator.Remove(CommonDefines.EVENT_UPDATE_INSTALL_FOR_BETATEST, OnAppEvent);
            EventMediator.Remove(CommonDefines.EVENT_SHOW_USB_INSTALL_POPUP, OnShowUsbInstallPopup);
            installButton?.Hide();
            updateButton?.Hide();
            addToHomeButton?.Hide();
            ratingButton?.Hide();
        }

        public void DestroyView(object obj = null)
        {
            // Hiding first removes the event subscriptions, so no event refreshes buttons that are
            // being disposed. The fields are then nulled, so a later UpdateAllButton returns at
            // its first check.
            HideView(null);
            foreach (ButtonBasicText button in new[] { installButton, updateButton, addToHomeButton, ratingButton })
            {
                if (button != null)
                {
                    button.KeyEvent -= OnButtonKey;
                    button.FocusGained -= OnFocusGained;
                    CommonFunctions.ComponentDispose(button);
                }
            }
            installButton = updateButton = addToHomeButton = ratingButton = null;
        }

        public void UpdateAllButton(string appID)
        {
            // The install button stands for all four: they are created together, so once it exists
            // the others are used without null checks.
            if (detailViewModel == null || installButton == null)
            {
                return;
            }
            detailViewModel.UpdateInstallBtnText();
            installButton.Text = detailViewModel.InstallBtnText;

            string id = detailViewModel.model?.id;
            JsonData appInfo = WasWrapper.GetAppInfo(id);
            // Update shows only when the app info flags is_need_update and no install is running.
            // For example, an app that needs an update but is already updating gets no Update
            // button.
            bool needUpdate = appInfo != null && appInfo["is_need_update"] != null && (bool)appInfo["is_need_update"] && !WasWrapper.IsInstallingApp(id);
            if (needUpdate)
            {
                updateButton.Show();
            }
            else
            {
                // the update started: its button goes, the focus to the page's default (Install)
                if (updateButton.HasFocus())
                {
                    // Only a focused Update button moves the focus; hiding an unfocused one leaves
                    // the focus where it is.
                    EventMediator.Trigger(CommonDefines.EVENT_SET_DETAIL_DEFAULT_FOCUS);
                }
                updateButton.Hide();
            }

            // the view model's text: "Add to Home", or "Added to Home" for an app on Home; none in hotel mode or for a built-in app
            detailViewModel.UpdateAddToHomeBtnText();
            addToHomeButton.Text = detailViewModel.AddToHomeBtnText;
            // Add to Home needs a model id, no hotel mode, and an id that is not a key of the
            // built-in app dictionary; if any of these fails, the button is hidden.
            if (id != null && !DeviceInfo.Instance.IsHotelMode && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(id))
            {
                addToHomeButton.Show();
            }
            else
            {
                addToHomeButton.Hide();
            }
        }

        private void OnAppEvent(object obj)
        {
            UpdateAllButton(appId);
        }

        /// <summary>
        /// The TV lacks the space and a USB storage has it: the USB-install popup for this page's app.
        /// </summary>
        private void OnShowUsbInstallPopup(object obj)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
            PopupController.ShowPopup(CommonDefines.PopupType.UsbInstallPopup, StoreFocusController.GetCurrentFocus(), null, detailViewModel?.model);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // Reads the text at the moment of focus, so the voice guide speaks the current label,
            // such as the install button's state-dependent text.
            VoiceGuideMgr.Instance.VoiceGuide((sender as ButtonBasicText)?.Text, false);
        }

        private bool OnButtonKey(object source, View.KeyEventArgs e)
        {
            // Only the key-down of Return or KP_Enter is handled; other keys return false, so they
            // are not consumed here.
            if (e.Key.State != Key.StateType.Down || (e.Key.KeyPressedName != "Return" && e.Key.KeyPressedName != "KP_Enter"))
            {
                return false;
            }
            DetailModel model = detailViewModel?.model;
            if (model == null)
            {
                // With no model, the press is consumed but does nothing.
                return true;
            }
            if (source == updateButton)
            {
                AppsLogger.Log("update app = " + model.id, AppsLogger.LogLevel.LOG_ERROR);
                InstallWrapper.UpdateApp(model.id);
                UpdateAllButton(appId);
                return true;
            }
            if (source == addToHomeButton)
            {
                CommonOperation.AddToHome(model.id, model.title, model.icon, StoreFocusController.GetCurrentFocus());
                AppsKPILogger.AddEventLog("DETAILPAGEADDTOHOME", new JsonData { ["appid"] = model.id });
                return true;
            }
            if (source == ratingButton)
            {
                // Rating is offered only for an installed app; otherwise the download-before-rate
                // message box shows.
                if (WasWrapper.IsInstalledApp(model.id))
                {
                    detailViewModel.UpdateRating();
                    PopupController.ShowPopup(CommonDefines.PopupType.RatingPopup, StoreFocusController.GetCurrentFocus(), new JsonData { ["appId"] = model.id }, model);
                }
                else
                {
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, StoreFocusController.GetCurrentFocus(), new JsonData { ["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeDldBeforeRate });
                }
                return true;
            }
            // Any other source is the install button, and its action is chosen by the app's state
            // in the order below.
            AppsLogger.Log("app = " + model.id + ", button = " + installButton.Text, AppsLogger.LogLevel.LOG_ERROR);
            if (WasWrapper.IsInstallingApp(model.id))
            {
                InstallWrapper.CancelInstallApp(model.id);
                AppsKPILogger.AddEventLog("DETAILPAGECANCEL", new JsonData { ["appid"] = model.id });
            }
            else if (WasWrapper.IsInstalledApp(model.id) && !(BetaTestDataManager.Instance.IsBetaTestApp(model.id) && !BetaTestDataManager.Instance.IsBetaVersionInstalled(model.id)))
            {
                // Open applies to an installed app unless it is a beta-test app whose beta version
                // is not installed; such an app falls through to the terms check or to the install
                // below.
                LaunchWrapper.LaunchApp(model.id);
                AppsKPILogger.AddEventLog("DETAILPAGEAPPOPEN", new JsonData { ["appid"] = model.id });
            }
            else if (BetaTestDataManager.Instance.IsBetaTestApp(model.id) && !model.IsTermsChecked)
            {
                // a beta installs once its terms (More) are agreed: they show first
                PopupController.ShowPopup(CommonDefines.PopupType.DetailMorePopup, StoreFocusController.GetCurrentFocus(), null, model);
            }
            else
            {
                // The fourth argument is true when StorageWrapper.GetStorages returns a non-null
                // result.
                InstallMgr.InstallApp(model.id, model.title, model.size, StorageWrapper.GetStorages() != null, model.icon, StoreFocusController.GetCurrentFocus());
                AppsKPILogger.AddEventLog("DETAILPAGEINSTALL", new JsonData { ["appid"] = model.id });
            }
            // The refresh after the action makes the install text and the Update button follow the
            // new state.
            UpdateAllButton(appId);
            return true;
        }
    }
}
