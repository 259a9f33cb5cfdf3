/*
 * Shows a four-digit PIN popup that must be passed before a locked app opens. The stored system
 * PIN is read from vconf into an int array, and a Pin1Line component collects the entered digits.
 * When the fourth digit arrives, the entry is compared, and the outcome is applied from a short
 * one-shot timer. A correct PIN logs a KPI event, raises the accepted event and navigates back; a
 * wrong one shows a retry message and clears the pins. ShowView subscribes the background key
 * handler, and HideView unsubscribes it, stops the timers and disposes the PIN line.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using System.Globalization;

namespace Tizen.TV.Service.CommonStore
{
    internal class PinPopupView : BasePopupView
    {
        Pin1Line pinLine1 = null;
        private ViewInfo viewInfo;

        /// <summary>
        /// Stored PIN digits in order, filled by LoadPinPassword and compared index by index with
        /// the entered pins.
        /// </summary>
        private int[] pinPassword = new int[4];
        /// <summary>
        /// Outcome of the last full entry. OnPinInputEvent sets it, and CheckResult reads it later
        /// when the delay timer fires, so it carries the result across that gap.
        /// </summary>
        private bool isInputtedPinsCorrect = false;
        private object param;
        private Timer delayCheckTimer;

        /// <summary>
        /// Set when the Close button is rendered. Only the next focus change with TTS on speaks the
        /// "Close, button" guide, and OnPopupFocusChanged then clears the flag.
        /// </summary>
        private bool setButton;

        public PinPopupView()
        {
            ViewName = "PinPopupView";
            LoadPinPassword();
        }

        /// <summary>
        /// Parses the first four characters of the vconf string as one digit each; for example,
        /// "0427" gives {0,4,2,7}. A string shorter than four characters makes the indexing throw,
        /// and a non-digit character makes int.Parse throw.
        /// </summary>
        private void LoadPinPassword()
        {
            string pinPwd = VconfWrapper.GetString("db/menu/system/change_pin");
            AppsLogger.Log("system pin code loaded");

            for(int index = 0; index < 4; index++)
            {
                pinPassword[index] = int.Parse(pinPwd[index].ToString(), CultureInfo.InvariantCulture);
                AppsLogger.Log("pinPassword[" + index + "] set");
            }
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            PopupController.NotifyPopupShow(CommonDefines.PopupType.LockAppsPinPopup);
            this.viewInfo = viewInfo;
            // Reloaded on every show, so a PIN changed since construction is used for this entry.
            LoadPinPassword();

            // Keeps the parameter only when the current view info carries a BasePopupPara with a
            // non-null Param; otherwise param keeps its earlier value.
            if(viewInfo != null && viewInfo.currentViewInfo.Parameter != null && viewInfo.currentViewInfo.Parameter is BasePopupPara para && para.Param != null)
            {
                this.param = para.Param;
            }

            base.ShowView(viewInfo);

            // Subscribed after base.ShowView and removed again in HideView, so one handler is
            // attached per showing.
            baseBgView.KeyEvent += OnKeyEventHandler;

            // PlayVoiceGuide reads pinLine1.MessageText, so the PIN line must already exist when
            // this runs.
            PlayVoiceGuide();

            LitJson.JsonData data = new LitJson.JsonData();
            data["appid"] = "Lock PinPopup";
            AppsKPILogger.AddEventLog("P09_LOCKUNLOCK", data);

            AppsLogger.Log("end");
        }

        private void PlayVoiceGuide()
        {
            if (DeviceInfo.Instance.TTSOn)
            {
                var voiceBuilder = new global::System.Text.StringBuilder();
                // Speaks the popup title and then the PIN line's prompt, separated by a comma.
                voiceBuilder.Append(basePopup.TitleText).Append(",").Append(pinLine1.MessageText);
                VoiceGuideMgr.Instance.VoiceGuide(voiceBuilder.ToString(), isHold: true);
            }
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            PopupController.NotifyPopupHide(CommonDefines.PopupType.LockAppsPinPopup);
            StopTimer();

            StopDelayTimer();

            // The handler is detached before disposal so the disposed component cannot call back
            // into this view. The field is nulled so RenderPinLine1 builds a fresh component the
            // next time.
            if(pinLine1 != null)
            {
                AppsLogger.Log("111");
                pinLine1.PinInputEvent -= OnPinInputEvent;
                CommonFunctions.ComponentDispose(pinLine1);
                pinLine1 = null;
            }
            baseBgView.KeyEvent -= OnKeyEventHandler;
            base.HideView(viewInfo);

            AppsLogger.Log("end");
        }

        private bool OnKeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);
            
            if(e.Key.State == Key.StateType.Down)
            {
                // On key-down, Back and Return both act as cancel by raising the hide event, and
                // true consumes the key. Key-up events and other keys return false and pass on.
                if(e.Key.KeyPressedName.Equals("XF86Back") || e.Key.KeyPressedName.Equals("Return"))
                {
                    AppsLogger.Log("Press on lockApps PinPopup");
                    EventMediator.Trigger("EVENT_PIN_HIDE_LOCKVIEW", null);
                    return true;
                }
            }

            return false;
        } 

        protected override void SetFocusRule()
        {
            AppsLogger.Log("pinLine1 =" + pinLine1);
            FocusManager.Instance.SetCurrentFocusView(pinLine1);
        }

        protected override void RenderContentView()
        {
            AppsLogger.Log("");
            basePopup.MessageText=StoreResources.GetText("TV_SID_APPS_MIX_CDMAY_OPEN_APP_ENTER_PIN_CODE").Replace("{0}", StoreResources.GetText("TV_SID_NON_APPS_PANEL"));
            RenderPinLine1();
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        private void RenderPinLine1()
        {
            AppsLogger.Log("");
            // Created only when absent; since HideView nulls the field, each showing gets a new
            // four-digit line with this handler attached once.
            if (pinLine1 == null)
            {
                pinLine1 = new Pin1Line("C_PIN1Line_01", 4);
                pinLine1.UnitSize = new UnitSize(OSDDefines.PIN_POPUP_CUSTOM_W, OSDDefines.PIN_POPUP_PIN1LINE_H);
                pinLine1.ParentOrigin = ParentOrigin.Center;
                pinLine1.PivotPoint = PivotPoint.Center;
                pinLine1.PositionUsesPivotPoint = true;
                pinLine1.MessageText = StoreResources.GetText("COM_ENTER_YOUR_PIN_KR_PASSWORD");
                pinLine1.Focusable = true;
                pinLine1.PinInputEvent += OnPinInputEvent;
                pinLine1.UpdateLayout();
                basePopup.AddToCustom(pinLine1);
            }

            if (pinLine1 != null)
            {
                pinLine1.Show();
            }
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("");
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_CLOSE"));
            setButton = true;
        }

        private void OnPinInputEvent(object sender, int index)
        {
            AppsLogger.Log("TV.FLUX.Example  index = "+index);
            // With TTS on, each index from 1 to 4 speaks a star instead of the digit.
            if(index > 0 && index < 5 && DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("COM_SID_STAR"), isHold: false);
            }

            // Only index 4 triggers the comparison; smaller indexes just speak the star.
            if(index == 4)
            {
                if(sender is Pin1Line pinLine && pinLine != null)
                {
                    int[] inputedPin = pinLine.GetInputtedPins();
                    int count = 0;
                    if(inputedPin != null)
                    {
                        count = inputedPin.Length;
                    }

                    isInputtedPinsCorrect = true;
                    // Stops at the first differing digit. For example, entered {0,4,3,7} against
                    // stored {0,4,2,7} sets the flag false at j = 2.
                    for(int j = 0; j < count; j++)
                    {
                        AppsLogger.Log("i = " + j);
                        if(inputedPin[j] != pinPassword[j])
                        {
                            isInputtedPinsCorrect = false;
                            break;
                        }
                    }

                    // The result is applied from the timer tick rather than inside this Pin1Line
                    // callback, so ResetPins or Back run after the callback has returned.
                    CreateDelayTimer();
                }
            }   
        }

        private void CreateDelayTimer()
        {
            // Any pending timer is stopped and disposed first, so the null check below passes and
            // at most one delay timer exists.
            StopDelayTimer();
            if (delayCheckTimer == null)
            {
                // The NUI Timer interval is in milliseconds, so the check runs about 10 ms later.
                delayCheckTimer = new Timer(10);
                delayCheckTimer.Tick += DelayTimerTick;
                delayCheckTimer.Start();
            }
        }

        private void StopDelayTimer()
        {
            if (delayCheckTimer != null)
            {
                delayCheckTimer.Stop();
                delayCheckTimer.Tick -= DelayTimerTick;
                delayCheckTimer.Dispose();
                delayCheckTimer = null;
            }
        }

        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            CheckResult();
            // Returning false stops the NUI timer from repeating, so CheckResult runs once per
            // full entry; the object stays until StopDelayTimer disposes it.
            return false;
        }

        private void CheckResult()
        {
            AppsLogger.Log(" isInputtedPinsCorrect: " + isInputtedPinsCorrect);
            if (isInputtedPinsCorrect)
            {
                LitJson.JsonData data = new LitJson.JsonData();
                data["appid"] = "Lock PinPopup";
                AppsKPILogger.AddEventLog("LOCKUNLOCKNUMBER", data);

                if(DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("TV_SID_PIN_ACCEPTED"), isHold: false);
                }
                AppsLogger.Log("This is BrazilLockView case.");
                // The accepted event is raised before Router.Back pops the popup.
                EventMediator.Trigger("EVENT_PIN_ACCEPTED_LOCKVIEW", null);
                Router.GetInstance().Back();
            }
            else
            {
                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(StoreResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG"), isHold: false);
                }
                // The popup stays open on a wrong PIN: the prompt is replaced and the pins are
                // cleared for another try, with no attempt count kept here.
                pinLine1.MessageText = StoreResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG");
                pinLine1.ResetPins();
            }
        }
     
        protected override void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            AppsLogger.Log("");
            // Any focus request for the custom area is redirected to the PIN line.
            FocusManager.Instance.SetCurrentFocusView(pinLine1);
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("ButtonIndex: " + e.ButtonIndex);
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                // Index 0 is the single Close button set in RenderButtonView; cancelling raises
                // the same hide event as the Back key and also logs a cancel KPI event.
                if(e.ButtonIndex == 0)
                {
                    AppsLogger.Log("HidePopup");
                    EventMediator.Trigger("EVENT_PIN_HIDE_LOCKVIEW", null);
                    LitJson.JsonData data = new LitJson.JsonData();
                    data["appid"] = "Lock PinPopup";
                    AppsKPILogger.AddEventLog("LOCKUNLOCKCANCEL", data);
                }
            }
        }

        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("ButtonIndex: " + args.ButtonIndex);
            if (DeviceInfo.Instance.TTSOn && setButton)
            {
                setButton = false;
                var voiceBuilder = new global::System.Text.StringBuilder();
                voiceBuilder.Append(StoreResources.GetText("COM_SID_CLOSE")).Append(", ").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(voiceBuilder.ToString(), isHold: true);
            }
        }
    }
}
