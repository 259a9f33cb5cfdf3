/*
 * Shows a one-button popup that lists device and store diagnostic values as numbered lines in a
 * text area that scrolls line by line. RenderContentView builds the text from
 * WasWrapper.GetDebugInfo plus device identifiers, adds the text area to the popup's "Custom"
 * element, and subscribes to that element's Relayout so the text area follows its size. While the
 * popup is open, a timer started with 60000u closes it, and every key press restarts that timer.
 * The back key, the OK button and the timer each leave through Router.Back. HideView undoes each
 * subscription and disposal that ShowView and RenderContentView set up.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.Config;
using PopupButtonEventType = Tizen.TV.FLUX.Component.PopupBase.EventTypes;

namespace Tizen.TV.Service.CommonStore
{
    class SmartHubInfoPopup: BasePopupView
    {
        /// <summary>
        /// Created by RenderSmartHubInfoText and read by the key handler, the voice guide and
        /// OnRelayout; HideView disposes it and sets it to null.
        /// </summary>
        private TextArea smartHubInfoTA = null;
        /// <summary>
        /// The popup's "Custom" element, kept so HideView can remove the Relayout handler before
        /// disposing it.
        /// </summary>
        private ComponentBase customerCmp = null;
        public SmartHubInfoPopup()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "SmartHubInfoPopup";
        }

        /// <summary>
        /// The timer is stopped before anything is disposed, so TimerTick cannot call Back on a
        /// closed popup. Relayout is unsubscribed before the custom element is disposed, and the
        /// key handler is removed so each ShowView/HideView pair leaves no subscription behind.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            //reset topView after closing SmartHubInfoPopup.
            PopupController.NotifyPopupHide(CommonDefines.PopupType.SmartHubInfoPopup);
            StopTimer();
            CommonFunctions.ComponentDispose(smartHubInfoTA);
            smartHubInfoTA = null;

            if (customerCmp != null)
            {
                customerCmp.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerCmp);
                customerCmp = null;
            }
            baseBgView.KeyEvent -= OnKeyPressed;
            base.HideView(viewInfo);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.SmartHubInfoPopup);
            base.ShowView(viewInfo);
            // Paired with the removal in HideView; subscribing again without hiding would deliver
            // each key twice.
            baseBgView.KeyEvent += OnKeyPressed;
        }

        /// <summary>
        /// Down and Up scroll the text area by one line because RenderSmartHubInfoText sets
        /// LineByLine scrolling. Back navigates away, and any other key only restarts the timer.
        /// Every key-down is consumed by returning true, and every key-up is passed on by returning
        /// false.
        /// </summary>
        private bool OnKeyPressed(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Down")
                {
                    AppsLogger.Log("OnKeyPressed,key name = " + e.Key.KeyPressedName);
                    smartHubInfoTA.ScrollText("Down");
                    // Restarting with the same 60000u used in SetFocusRule keeps the popup open
                    // while the user is still scrolling.
                    StartTimer(60000u);
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    smartHubInfoTA.ScrollText("Up");
                    StartTimer(60000u);
                }
                //handle back key press
                else if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    AppsLogger.Log("press back key");
                    // This branch does not restart the timer because the popup is leaving anyway.
                    Router.GetInstance().Back();
                }
                else
                {
                    //other key should reset timer
                    StartTimer(60000u);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Puts focus on button 0, the only button RenderButtonView creates, and starts the
        /// inactivity timer. PlayVoiceGuide reads smartHubInfoTA.Text, so the text area must
        /// already be rendered when this runs.
        /// </summary>
        protected override void SetFocusRule()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.FocusedButtonIndex = 0;
            StartTimer(60000u);
            PlayVoiceGuide();
        }

        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Speaks only when TTS is on.
            if (DeviceInfo.Instance.TTSOn)
            {
                var voiceGuideBuilder = new global::System.Text.StringBuilder();
                // Builds one utterance of the form "title, full diagnostic text, OK, button", so
                // the entire list is read aloud in one pass.
                voiceGuideBuilder.Append(StoreResources.GetText("COM_SID_INFORMATION_M_INFO")).Append(", ")
                    .Append(smartHubInfoTA.Text).Append(", ")
                    .Append(StoreResources.GetText("SID_OK")).Append(", ")
                    .Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(voiceGuideBuilder.ToString());
            }
        }

        /// <summary>
        /// When the timer expires, this removes the dim layer and navigates back, closing the popup
        /// the same way the back key and the OK button do.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs eventArgs)
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            DimView.Instance.DestroyDim();
            Router.GetInstance().Back();
            return false;
        }

        /// <summary>
        /// Clears any pending message first. The custom element is fetched only after the text area
        /// has been added to it, and the final layout update makes the popup parent recompute its
        /// sizes.
        /// </summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            CommonFunctions.ClearWholeMsg();
            RenderSmartHubInfoText();
            customerCmp = basePopup.GetElement("Custom");
            if (customerCmp != null)
            {
                customerCmp.Relayout += OnRelayout;
            }
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent(),"");
        }

        public void RenderSmartHubInfoText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string tempPlainText = "";
            // A null result replaces the whole list with a single fallback line.
            LitJson.JsonData jsonDebug = WasWrapper.GetDebugInfo();

            if (jsonDebug != null)
            {
                // count numbers the lines in order: six fixed lines (1 to 6), an optional
                // pre_hwduid line, then twelve more. With pre_hwduid present the list runs 1 to 19
                // and firmware_version is [8]. Without it the list runs 1 to 18 and
                // firmware_version is [7].
                int count = 1;
                tempPlainText = "["+ (count++) + "] apps_db_status : " + jsonDebug["apps_db_status"] + "\n[" +
                    (count++) + "] category_type : "+ jsonDebug["category_type"] + "\n[" +
                    (count++) + "] chip_info : " + jsonDebug["chip_info"] + "\n[" +
                    (count++) + "] country : " + jsonDebug["country"] + "\n[" +
                    (count++)+ "] duid : "+ DeviceInfo.Instance.Duid+ "\n[" +
                    (count++) + "] hwduid : " + VconfWrapper.GetString(CommonDefines.DB_COMSS_HWDUID);
                // The pre_hwduid line appears only when GetPreHwduid returns a non-null value,
                // which is why the numbering above shifts.
                if (DeviceInfo.Instance.GetPreHwduid() is not null)
                {
                    tempPlainText += "\n[" +
                    (count++) + "] pre_hwduid : " + DeviceInfo.Instance.GetPreHwduid();
                }
                tempPlainText += "\n[" +
                    (count++) + "] firmware_version : " + jsonDebug["firmware_version"] + "\n[" +
                    (count++) + "] hubsite_status : " + jsonDebug["hubsite_status"] + "\n[" +
                    (count++) + "] lineup_model : " + jsonDebug["lineup_model"] + "\n[" +
                    (count++) + "] local_set : " + jsonDebug["local_set"] + "\n[" +
                    (count++) + "] local_time : " + jsonDebug["local_time"] + "\n[" +
                    (count++) + "] mac_addr : " + jsonDebug["mac_addr"] + "\n[" +
                    (count++) + "] model_id : " + jsonDebug["model_id"] + "\n[" +
                    (count++) + "] product_type : " + jsonDebug["product_type"] + "\n[" +
                    (count++) + "] server_type : " + jsonDebug["server_type"] + "\n[" +
                    (count++) + "] sync_status : " + jsonDebug["sync_status"] + "\n[" +
                    (count++) + "] webapp_launchfail : " + jsonDebug["webapp_launchfail"] + "\n[" +
                    (count++) + "] sw_version : " + system_info.GetString(SystemInfoKeye.ApplicationVersion);
            }
            else
            {
                tempPlainText = "GetDebugInfo exception.";
            }
            
            // The text area fills its fixed parent's width and its parent's height, so its visible
            // size comes from the custom element it is added to.
            smartHubInfoTA = new TextArea("C_TextArea_02");
            smartHubInfoTA.Text = tempPlainText;
            smartHubInfoTA.ScrollType = TextArea.ScrollTypes.LineByLine;
            smartHubInfoTA.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToFixedParent;
            smartHubInfoTA.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToParent;
            basePopup.AddToCustom(smartHubInfoTA);
        }

        /// <summary>
        /// Copies the custom element's unit size onto the text area so the scrollable region
        /// matches the space the popup gives it. It does nothing if the sender is not a FluxView or
        /// if HideView has already cleared the text area.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            FluxView fluxViewObj = sender as FluxView;
            if (fluxViewObj != null)
            {
                int width = fluxViewObj.UnitSize.Width;
                int height = fluxViewObj.UnitSize.Height;
                AppsLogger.Log("Height = " + height + ",width :" + width);
                if (smartHubInfoTA != null)
                {
                    smartHubInfoTA.UnitSizeHeight = height;
                    smartHubInfoTA.UnitSizeWidth = width;
                    smartHubInfoTA.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Creates a single OK button. Its index 0 is the one SetFocusRule focuses and
        /// OnPopupButtonClicked checks.
        /// </summary>
        protected override void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs smartPopupBtEvent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Only a Selected event on button 0 closes the popup; other event types are ignored.
            if (smartPopupBtEvent.EventType == PopupButtonEventType.Selected)
            {
                if (smartPopupBtEvent.ButtonIndex == 0)
                {
                    Router.GetInstance().Back();
                }
            }
        }
    }
}
