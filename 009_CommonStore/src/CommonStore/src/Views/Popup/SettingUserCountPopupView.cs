/*
 * Shows a one-button popup whose body is a scrollable text area filled from the locally stored
 * "EUUserCountData" string, or a no-content message when it is null or empty. RenderContentView
 * creates the text area and watches the custom area's relayout, RenderButtonView adds OK, and
 * SetFocusRule focuses OK, starts a timer and reads the content aloud when TTS is on. Keys on the
 * background view scroll the text or restart the timer. The timer, Back and OK all route back, and
 * HideView unhooks the handlers and disposes the created components.
 */
using System;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    class SettingUserCountPopupView : BasePopupView
    {
        /// <summary>
        /// Assigned in RenderUserCountText and nulled in HideView, so OnRelayout guards against
        /// null.
        /// </summary>
        private TextArea userCountTextLabel = null;
        /// <summary>
        /// Held so HideView can detach OnRelayout from the "Custom" element before disposing it.
        /// </summary>
        private ComponentBase customerCmp = null;
        public SettingUserCountPopupView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "SettingUserCountPopupView";
        }

        public override void HideView(Tizen.TV.Service.Flux.SAF.ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(CommonDefines.PopupType.SettingUserCountPopup);
            // Stops the timer first so a late TimerTick cannot call Router.Back for a popup that
            // is already hidden.
            StopTimer();
            CommonFunctions.ComponentDispose(userCountTextLabel);
            userCountTextLabel = null;
            if (customerCmp != null)
            {
                customerCmp.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerCmp);
                customerCmp = null;
            }
            // Undoes the KeyEvent subscription added in ShowView.
            baseBgView.KeyEvent -= OnKeyPressed;
            base.HideView(viewInfo);
        }

        public override void ShowView(Tizen.TV.Service.Flux.SAF.ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.SettingUserCountPopup);
            base.ShowView(viewInfo);
            baseBgView.KeyEvent += OnKeyPressed;
        }

        /// <summary>
        /// Handles key-down only. Up and Down scroll and restart the timer, Back routes away
        /// without restarting it, and other keys just restart it. Every key-down is consumed by
        /// returning true, and other states return false.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Down")
                {
                    AppsLogger.Log("OnKeyPressed,key name = " + e.Key.KeyPressedName, AppsLogger.LogLevel.LOG_ERROR);
                    userCountTextLabel.ScrollText("Down");
                    StartTimer(60000);
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    userCountTextLabel.ScrollText("Up");
                    StartTimer(60000);
                }
                else if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    AppsLogger.Log("press back key", AppsLogger.LogLevel.LOG_ERROR);
                    Router.GetInstance().Back();
                }
                else
                {
                    StartTimer(60000);
                }
                return true;
            }
            return false;
        }

        protected override void SetFocusRule()
        {
            AppsLogger.Log("[SettingUserCountPopupView] SetFocusRule", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.FocusedButtonIndex = 0;
            // Uses the same 60000 value as the key handler, so input keeps postponing TimerTick.
            StartTimer(60000);
            // Speaks the whole message built during content rendering, which must already have
            // run.
            PlayVoiceGuide();
        }

        /// <summary>
        /// Speaks "title, message, OK, button" only when TTS is enabled.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder voiceText = new StringBuilder();
                StringBuilder tempWholeMsg = CommonFunctions.GetWholeMsg();
                StringBuilder offsetStr = new StringBuilder();
                offsetStr.Append(StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE"))
                        .Append(", ").Append(StoreResources.GetText("SID_OK")).Append(", ")
                        .Append(StoreResources.GetText("TV_SID_BUTTON"));
                // offsetStr is the spoken text minus the message. Its UTF-8 byte length plus
                // DETAIL_MORE_TTS_OFFSET is passed with the whole message to CheckWholeMsgByte,
                // and the returned string takes the message's place.
                byte[] offsetStrByte = Encoding.UTF8.GetBytes(offsetStr.ToString());
                AppsLogger.Log("offsetStr.length = " + offsetStr.Length + ",offsetStr.bSize.length = " + offsetStrByte.Length, AppsLogger.LogLevel.LOG_ERROR);
                string msgStr = ConvertFunction.CheckWholeMsgByte(tempWholeMsg,
                offsetStrByte.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET);
                // Example: with offsetStr at 30 bytes and a returned message of 50 bytes, the
                // result is 30 + 50 + 2 = 82 bytes, because offsetStr lacks the ", " after the
                // title.
                voiceText.Append(StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE"))
                        .Append(", ").Append(msgStr).Append(", ")
                        .Append(StoreResources.GetText("SID_OK")).Append(", ")
                        .Append(StoreResources.GetText("TV_SID_BUTTON"));
                byte[] voiceTextByte = Encoding.UTF8.GetBytes(voiceText.ToString());
                AppsLogger.Log("voiceText.length = " + voiceText.Length + ",voiceText.byte.length = " + voiceTextByte.Length, AppsLogger.LogLevel.LOG_ERROR);
                VoiceGuideMgr.Instance.VoiceGuide(voiceText.ToString());
            }
        }

        protected override bool TimerTick(object source, EventArgs eventArgs)
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            // Only this timer exit destroys the dim layer before routing back.
            DimView.Instance.DestroyDim();
            Router.GetInstance().Back();
            return false;
        }

        protected override void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Resets the shared whole message so the text appended next is the only content the
            // voice guide reads.
            CommonFunctions.ClearWholeMsg();
            RenderUserCountText();
            // The relayout handler is attached only when the "Custom" element is found.
            customerCmp = basePopup.GetElement("Custom");
            if (customerCmp != null)
            {
                customerCmp.Relayout += OnRelayout;
            }
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        public void RenderUserCountText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The explicit cast throws InvalidCastException for a non-string item and lets null
            // through.
            var localUserCount = (String)StoreLocalStorage.Instance.GetItem("EUUserCountData");
            bool isNoContent = string.IsNullOrEmpty(localUserCount);
            if (isNoContent)
            {
                AppsLogger.Log("userCountData is NullOrEmpty, need show no content", AppsLogger.LogLevel.LOG_ERROR);
            }

            userCountTextLabel = new TextArea("C_TextArea_02");
            // The no-content text is used for both null and empty stored values.
            userCountTextLabel.Text = isNoContent ? StoreResources.GetText("TV_SID_NO_CONTENT_FOUND") : localUserCount;
            userCountTextLabel.ScrollType = TextArea.ScrollTypes.AutoScrollContinuous;
            userCountTextLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            userCountTextLabel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            basePopup.AddToCustom(userCountTextLabel);
            // Adds the raw stored value, not the displayed fallback, to the whole message.
            CommonFunctions.UpdateWholeMsg(localUserCount);
        }

        /// <summary>
        /// Copies the sender's UnitSize width and height into the text area and relays it out, so
        /// the text fills the custom element. It ignores non-FluxView senders and calls made after
        /// the label is cleared.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            FluxView element = sender as FluxView;
            if (element != null)
            {
                int width = element.UnitSize.Width;
                int Height = element.UnitSize.Height;
                AppsLogger.Log("Height = " + Height + ",width :" + width, AppsLogger.LogLevel.LOG_ERROR);
                if (userCountTextLabel != null)
                {
                    userCountTextLabel.UnitSizeHeight = Height;
                    userCountTextLabel.UnitSizeWidth = width;
                    userCountTextLabel.UpdateLayout();
                }
            }
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The single button at index 0 is the one SetFocusRule focuses and
            // OnPopupButtonClicked checks for.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs userCountBtEvent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Routes back only for a Clicked event on button 0, and ignores every other event.
            if (userCountBtEvent.EventType == PopupBase.EventTypes.Clicked && userCountBtEvent.ButtonIndex == 0)
            {
                Router.GetInstance().Back();
            }
        }

    }
}
