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
    /// The buttons of the detail page: Install / Open / Cancel. Its text follows the app's install state.
    /// </summary>
    internal class DetailButtonView
    {
        private DetailViewModel detailViewModel;
        private Layout buttonLayout;
        private ButtonBasicText installButton;
        private string appId;

        public ButtonBasicText InstallButton { get => installButton; }
        public ButtonBasicText RatingButton { get; private set; }

        public void RenderView(Layout parentLayout, string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            buttonLayout = parentLayout;

            installButton = new ButtonBasicText("C_ButtonBasicText_01");
            installButton.Name = "DetailView.InstallButton";
            installButton.UnitSize = new UnitSize(OSDDefines.BUTTON_COMMON_WIDTH, OSDDefines.BUTTON_COMMON_HEIGHT);
            installButton.Focusable = true;
            installButton.KeyEvent += OnInstallButtonKey;
            installButton.FocusGained += OnFocusGained;
            buttonLayout?.Add(installButton);

            ShowView(appID);
        }

        public void ShowView(string appID)
        {
            AppsLogger.Log("appID = " + appID, AppsLogger.LogLevel.LOG_ERROR);
            if (appId != null)
            {
                EventMediator.Remove(CommonDefines.EVENT_ID + appId, OnAppEvent);
            }
            appId = appID;
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            EventMediator.On(CommonDefines.EVENT_ID + appId, OnAppEvent);
            installButton?.Show();
            UpdateAllButton(appId);
        }

        public void HideView(object obj)
        {
            if (appId != null)
            {
                EventMediator.Remove(CommonDefines.EVENT_ID + appId, OnAppEvent);
            }
            installButton?.Hide();
        }

        public void DestroyView(object obj = null)
        {
            HideView(null);
            if (installButton != null)
            {
                installButton.KeyEvent -= OnInstallButtonKey;
                installButton.FocusGained -= OnFocusGained;
                CommonFunctions.ComponentDispose(installButton);
                installButton = null;
            }
        }

        public void UpdateAllButton(string appID)
        {
            if (detailViewModel == null || installButton == null)
            {
                return;
            }
            detailViewModel.UpdateInstallBtnText();
            installButton.Text = detailViewModel.InstallBtnText;
        }

        private void OnAppEvent(object obj)
        {
            UpdateAllButton(appId);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            VoiceGuideMgr.Instance.VoiceGuide(installButton?.Text, false);
        }

        private bool OnInstallButtonKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || (e.Key.KeyPressedName != "Return" && e.Key.KeyPressedName != "KP_Enter"))
            {
                return false;
            }
            DetailModel model = detailViewModel?.model;
            if (model == null)
            {
                return true;
            }
            AppsLogger.Log("app = " + model.id + ", button = " + installButton.Text, AppsLogger.LogLevel.LOG_ERROR);
            if (WasWrapper.IsInstallingApp(model.id))
            {
                InstallWrapper.CancelInstallApp(model.id);
                AppsKPILogger.AddEventLog("DETAILPAGECANCEL", new JsonData { ["appid"] = model.id });
            }
            else if (WasWrapper.IsInstalledApp(model.id) && !(BetaTestDataManager.Instance.IsBetaTestApp(model.id) && !BetaTestDataManager.Instance.IsBetaVersionInstalled(model.id)))
            {
                LaunchWrapper.LaunchApp(model.id);
                AppsKPILogger.AddEventLog("DETAILPAGEAPPOPEN", new JsonData { ["appid"] = model.id });
            }
            else
            {
                InstallMgr.InstallApp(model.id, model.title, model.size, false, model.icon, StoreFocusController.GetCurrentFocus());
                AppsKPILogger.AddEventLog("DETAILPAGEINSTALL", new JsonData { ["appid"] = model.id });
            }
            UpdateAllButton(appId);
            return true;
        }
    }
}
