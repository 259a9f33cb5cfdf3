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
    class SettingCopyRightPopupView : BasePopupView
    {
        /// <summary>
        /// Created in RenderCopyRightText and set back to null in HideView, which is why OnRelayout
        /// checks it for null.
        /// </summary>
        private TextArea copyRightTextLabel = null;
        /// <summary>
        /// The popup's "Custom" element, kept so HideView can remove OnRelayout from it before
        /// disposing it.
        /// </summary>
        private ComponentBase customerCmp = null;
        public SettingCopyRightPopupView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "SettingCopyRightPopupView";
        }

        public override void HideView(Tizen.TV.Service.Flux.SAF.ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(CommonDefines.PopupType.SettingCopyRightPopup);
            // Stops the timer started in SetFocusRule and restarted by key presses, so TimerTick
            // cannot route back after the popup is hidden.
            StopTimer();
            CommonFunctions.ComponentDispose(copyRightTextLabel);
            copyRightTextLabel = null;
            if (customerCmp != null)
            {
                customerCmp.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerCmp);
                customerCmp = null;
            }
            // Pairs with the subscription made in ShowView.
            baseBgView.KeyEvent -= OnKeyPressed;
            base.HideView(viewInfo);
        }

        public override void ShowView(Tizen.TV.Service.Flux.SAF.ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.SettingCopyRightPopup);
            base.ShowView(viewInfo);
            baseBgView.KeyEvent += OnKeyPressed;
        }

        /// <summary>
        /// Acts only on key-down. Down and Up scroll the text and restart the timer, Back routes
        /// away without restarting it, and any other key only restarts the timer. Every key-down
        /// returns true, so it is consumed, while other key states return false.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Down")
                {
                    AppsLogger.Log("OnKeyPressed,key name = " + e.Key.KeyPressedName, AppsLogger.LogLevel.LOG_ERROR);
                    copyRightTextLabel.ScrollText("Down");
                    StartTimer(60000);
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    copyRightTextLabel.ScrollText("Up");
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
            AppsLogger.Log("[SettingCopyRightPopupView] SetFocusRule", AppsLogger.LogLevel.LOG_ERROR);
            basePopup.FocusedButtonIndex = 0;
            // Uses the same 60000 value as OnKeyPressed, so the popup closes through TimerTick
            // once that period passes with no key input.
            StartTimer(60000);
            // Reads the whole message that RenderContentView filled, so it relies on content
            // rendering having run first.
            PlayVoiceGuide();
        }

        /// <summary>
        /// Builds "title, message, OK, button" and speaks it only when TTS is enabled.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder voiceText = new StringBuilder();
                StringBuilder tempWholeMsg = CommonFunctions.GetWholeMsg();
                StringBuilder offsetStr = new StringBuilder();
                offsetStr.Append(StoreResources.GetText("TV_SID_COPYRIGHT"))
                        .Append(", ").Append(StoreResources.GetText("SID_OK")).Append(", ")
                        .Append(StoreResources.GetText("TV_SID_BUTTON"));
                // offsetStr holds every part of the spoken text except the message. Its UTF-8 byte
                // count plus DETAIL_MORE_TTS_OFFSET goes with the whole message to
                // CheckWholeMsgByte, and the returned string is spoken as the message.
                byte[] offsetStrByte = Encoding.UTF8.GetBytes(offsetStr.ToString());
                AppsLogger.Log("offsetStr.length = " + offsetStr.Length + ",offsetStr.bSize.length = " + offsetStrByte.Length, AppsLogger.LogLevel.LOG_ERROR);
                string msgStr = ConvertFunction.CheckWholeMsgByte(tempWholeMsg,
                offsetStrByte.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET);
                // Example: if offsetStr is 21 bytes and the returned message is 100 bytes,
                // voiceText is 21 + 100 + 2 = 123 bytes. The extra 2 is the ", " between the title
                // and the message, which offsetStr does not contain.
                voiceText.Append(StoreResources.GetText("TV_SID_COPYRIGHT")).Append(", ")
                        .Append(msgStr).Append(", ")
                        .Append(StoreResources.GetText("SID_OK")).Append(", ")
                        .Append(StoreResources.GetText("TV_SID_BUTTON"));
                byte[] voiceTextByte = Encoding.UTF8.GetBytes(voiceText.ToString());
                AppsLogger.Log("voiceText.length = " + voiceText.Length + ",voiceText.byte.length = " + voiceTextByte.Length, AppsLogger.LogLevel.LOG_ERROR);
                VoiceGuideMgr.Instance.VoiceGuide(voiceText.ToString());
            }
        }

        protected override bool TimerTick(object source, EventArgs eventArgs)
        {
            AppsLogger.Log("TimerTick", AppsLogger.LogLevel.LOG_ERROR);
            // Removes the dim layer before routing back. Among this class's exit paths, only the
            // timer calls DestroyDim.
            DimView.Instance.DestroyDim();
            Router.GetInstance().Back();
            return false;
        }

        protected override void RenderContentView()
        {
            AppsLogger.Log("RenderContentView", AppsLogger.LogLevel.LOG_ERROR);
            // Clears the shared whole message before RenderCopyRightText appends to it, so the
            // voice guide reads only this popup's text.
            CommonFunctions.ClearWholeMsg();
            RenderCopyRightText();
            // The element may be absent, so OnRelayout is attached only when a custom area exists.
            customerCmp = basePopup.GetElement("Custom");
            if (customerCmp != null)
            {
                customerCmp.Relayout += OnRelayout;
            }
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        public void RenderCopyRightText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The explicit cast throws InvalidCastException if the stored item is not a string,
            // and passes null through.
            var localCopyright = (String)StoreLocalStorage.Instance.GetItem("copyrightData");
            bool isNoContent = string.IsNullOrEmpty(localCopyright);
            if (isNoContent)
            {
                AppsLogger.Log("localCopyright is NullOrEmpty, need show no content", AppsLogger.LogLevel.LOG_ERROR);
            }

            copyRightTextLabel = new TextArea("C_TextArea_02");
            // Null and empty values both show the no-content text.
            copyRightTextLabel.Text = isNoContent ? StoreResources.GetText("TV_SID_NO_CONTENT_FOUND") : localCopyright;
            copyRightTextLabel.ScrollType = TextArea.ScrollTypes.AutoScrollContinuous;
            copyRightTextLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            copyRightTextLabel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            basePopup.AddToCustom(copyRightTextLabel);
            // Feeds the voice guide the stored value itself, not the fallback text shown on
            // screen.
            CommonFunctions.UpdateWholeMsg(localCopyright);
        }

        /// <summary>
        /// Keeps the text area the same size as the custom element by copying the sender's UnitSize
        /// into it and relaying it out. A sender that is not a FluxView, or a call after HideView
        /// has nulled the label, does nothing.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            FluxView element = sender as FluxView;
            if (element != null)
            {
                int width = element.UnitSize.Width;
                int Height = element.UnitSize.Height;
                AppsLogger.Log("Height = " + Height + ",width :" + width, AppsLogger.LogLevel.LOG_ERROR);
                if (copyRightTextLabel != null)
                {
                    copyRightTextLabel.UnitSizeHeight = Height;
                    copyRightTextLabel.UnitSizeWidth = width;
                    copyRightTextLabel.UpdateLayout();
                }
            }
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Only button 0 exists, matching FocusedButtonIndex 0 in SetFocusRule and the index
            // check in OnPopupButtonClicked.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs copyRightBtEvent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Only a Clicked event on button 0 closes the popup, and other event types are
            // ignored.
            if (copyRightBtEvent.EventType == PopupBase.EventTypes.Clicked && copyRightBtEvent.ButtonIndex == 0)
            {
                Router.GetInstance().Back();
            }
        }
    }
}
