/*
 * Shows a modal PIN-entry popup that unlocks an app. CreatePinPopup reloads the stored four-digit
 * password, dims the screen, and builds a transparent full-screen layout holding a bottom popup
 * with a four-digit pin line and one Cancel button. It then starts a 60-second inactivity timer.
 * When the fourth digit arrives, the digits are compared with the password, and a short delay
 * timer either unlocks the app and reports result 6, or resets the pins and shows an error
 * message. Back, Cancel and the timeout each call HideView and report result 5 through the static
 * callback.
 */
using System;
using System.Linq;
using System.Text;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Information;
using System.Globalization;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// One shared instance serves every request; the view fields below describe the popup currently
    /// on screen and are nulled again by HideView.
    /// </summary>
    internal class LaunchPluginPinPopup
    {
        public static LaunchPluginPinPopup Instance { get => instance; }

        private PopupBase pinBasePopup = null;
        private Layout pinBaseBgView = null;
        private Pin1Line pinLine1 = null;
        private ComponentBase pinCustomerCmp = null;
        private string appId = "";

        /// <summary>
        /// Static, so it outlives each popup; CreatePinPopup removes cb before adding it, so
        /// passing the same delegate on repeated calls does not make it fire twice.
        /// </summary>
        private static Action<string> popupCallback = null;
        /// <summary>
        /// One password digit per element, filled by LoadSystemPassword and compared element by
        /// element in OnPinInputEvent.
        /// </summary>
        private int[] pinPassword = new int[4];
        /// <summary>
        /// Written when the fourth digit is entered and read later by CheckResult from the delay
        /// timer tick.
        /// </summary>
        private bool isInputtedPinsCorrect = false;

        /// <summary>
        /// Inactivity timer; its tick closes the popup as a cancel.
        /// </summary>
        Timer pinPopupTimer;
        /// <summary>
        /// Short one-shot timer that defers CheckResult until after the pin input event returns.
        /// </summary>
        Timer delayCheckT = null;
        /// <summary>
        /// Built during type initialization, so the constructor's password load runs before the
        /// first CreatePinPopup call.
        /// </summary>
        private static LaunchPluginPinPopup instance = new LaunchPluginPinPopup();

        public LaunchPluginPinPopup()
        {
            LaunchPluginLogger.Log();
            LoadSystemPassword();
        }

        private void LoadSystemPassword()
        {
            string systemPassword = "0000";
            // The out argument overwrites the "0000" initial value with whatever the settings call
            // returns.
            SystemSettings.GetValueString(SystemSettingsKey.SecurityLockPasswordString, out systemPassword);

            LaunchPluginLogger.Log("system pin code loaded");
            // Only the first four characters are used, and each must be a decimal digit, or the
            // indexing or int.Parse throws; for example "0412" gives [0, 4, 1, 2].
            for (int i = 0; i < 4; i++)
            {
                pinPassword[i] = int.Parse(systemPassword[i].ToString(), CultureInfo.InvariantCulture);
            }
        }

        public void CreatePinPopup(JObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log();

            // Without parameters nothing is shown and the callback is not registered.
            if (null == param)
            {
                return;
            }
            // The "appId" key must be present; the id is kept for UnlockApp after a correct PIN.
            appId = param["appId"].ToString();
            // Reloaded on every show so a password changed since construction is the one checked.
            LoadSystemPassword();

            if (popupCallback != null)
            {
                popupCallback -= cb;
            }
            popupCallback += cb;

            LaunchPluginDimView.Instance.RenderDim(null, null);

            LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();

            // Order matters: RenderPinPopup adds the popup into pinBaseBgView, so the background
            // view must exist first.
            RenderBaseBgView();
            RenderPinPopup();

            StartTimer();
            PlayVoiceGuide();
        }

        private void RenderBaseBgView()
        {
            LaunchPluginLogger.Log();
            pinBaseBgView = new Layout();
            (pinBaseBgView.LayoutParam as LayoutItemParam).WidthResizePolicy
                = ResizePolicyTypes.FillToParent;
            (pinBaseBgView.LayoutParam as LayoutItemParam).HeightResizePolicy
                = ResizePolicyTypes.FillToParent;

            pinBaseBgView.BackgroundColor
                = Color.Transparent;
            pinBaseBgView.LayoutParam.Align = Aligns.BaseCenter;

            // Keys reach the popup through this full-screen view, which is how Back, Left and the
            // timer restart are handled.
            pinBaseBgView.KeyEvent += KeyEventHandler;
            LaunchPluginCommonUtils.GetPopupParent().Add(pinBaseBgView);
        }

        private void RenderPinPopup()
        {
            LaunchPluginLogger.Log();
            pinBasePopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(LaunchPluginOSDDefines.PIN_POPUP_W,
                                       LaunchPluginOSDDefines.PIN_POPUP_H),
                TitleText = ResourcesMgr.GetText("COM_SID_UNLOCK_M_UNLOCK"),
                MessageText = ResourcesMgr.GetText("TV_SID_ENTER_PIN_UNLOCK_SELECTED_ITEM"),
                ButtonCount = 1
            };

            pinBasePopup.SetButtonText(0, ResourcesMgr.GetText("COM_SID_CANCEL"));

            pinBaseBgView.Add(pinBasePopup);

            // RenderPinLine1 calls AddToCustom on pinBasePopup, so it must run after the popup is
            // created.
            RenderPinLine1();

            // Watching the custom area's relayout keeps the pin line sized to that area.
            pinCustomerCmp = (ComponentBase)pinBasePopup.GetElement("Custom");
            if (null != pinCustomerCmp)
            {
                pinCustomerCmp.Relayout += OnRelayout;
            }

            pinBasePopup.ButtonEvent += PopupButtonEventHandler;

            // Layout is updated before focus is set so the pin line is laid out when it takes
            // focus.
            LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();
            if (null != pinLine1)
            {
                FocusManager.Instance.SetCurrentFocusView(pinLine1);
            }
        }

        /// <summary>
        /// On key down, Back closes the popup with result 5 and Left moves focus back to the pin
        /// line; on key up, any key but Back restarts the 60-second timeout. Returning true
        /// consumes the event, and false lets it propagate.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            LaunchPluginLogger.Log(e.Key.KeyPressedName + " [KeyState] : " +
                e.Key.State + " [KeyTime] : " + e.Key.Time);

            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        HideView();

                        JObject obj = new JObject();
                        obj["result"] = 5;
                        popupCallback?.Invoke(obj.ToString());
                        return true;
                    }
                    if (e.Key.KeyPressedName.Equals("Left"))
                    {
                        OnFocusCustomerComponent(source, e);
                    }
                    break;
                case Key.StateType.Up:
                    if (e.Key.KeyPressedName != "XF86Back")
                    {
                        StartTimer();
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        private void PlayVoiceGuide()
        {
            if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                StringBuilder voiceGuideInfo = new StringBuilder();
                // Spoken as "title,message" so TTS reads both texts in one utterance.
                voiceGuideInfo.Append(pinBasePopup.TitleText).Append(",").Append(pinBasePopup.MessageText);
                LaunchPluginTTSWrapper.GetInstance().Play(voiceGuideInfo.ToString());
            }
        }

        /// <summary>
        /// Tears down the dim, both timers and the view tree, restores the last focused widget, and
        /// tells the controller no popup is shown.
        /// </summary>
        public void HideView()
        {
            LaunchPluginLogger.Log();

            LaunchPluginDimView.Instance.DestroyDim();

            StopTimer();
            StopDelayTimer();

            // When the view is already gone, the disposal and the controller notification are
            // skipped, so a repeated call only repeats the dim and timer cleanup.
            if (null != pinBaseBgView)
            {
                if (null != pinLine1)
                {
                    pinLine1.PinInputEvent -= OnPinInputEvent;
                    LaunchPluginCommonUtils.ComponentDispose(pinLine1);
                    pinLine1 = null;
                }

                if (null != pinCustomerCmp)
                {
                    pinCustomerCmp.Relayout -= OnRelayout;
                    LaunchPluginCommonUtils.ComponentDispose(pinCustomerCmp);
                    pinCustomerCmp = null;
                }

                if (null != pinBasePopup)
                {
                    pinBasePopup.ButtonEvent -= PopupButtonEventHandler;
                    LaunchPluginCommonUtils.ComponentDispose(pinBasePopup);
                    pinBasePopup = null;
                }
                // Focus is handed back to the remembered widget before the background view is
                // disposed.
                LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();

                var focusWgt = LaunchPluginCommonUtils.GetLastFocusWgt();
                LaunchPluginLogger.Log("focusWgt:" + focusWgt);
                FocusManager.Instance.SetCurrentFocusView(focusWgt);

                pinBaseBgView.KeyEvent -= KeyEventHandler;
                LaunchPluginCommonUtils.ComponentDispose(pinBaseBgView);
                pinBaseBgView = null;

                // Clears the controller's shown flag, so its next HideBasicPopup will not call
                // back into this view.
                LaunchPluginPopupController.Instance.HidePopup();
            }
        }

        protected void SetFocusRule()
        {
            LaunchPluginLogger.Log("pinLine1 =" + pinLine1);
            FocusManager.Instance.SetCurrentFocusView(pinLine1);
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            // Only a FluxView sender carries a unit size; other senders are ignored.
            FluxView fluxView = sender as FluxView;
            if (null != fluxView)
            {
                int width = fluxView.UnitSize.Width;
                int height = fluxView.UnitSize.Height;
                LaunchPluginLogger.Log("Height = " + height + ",width :" + width);
                if (null != pinLine1)
                {
                    pinLine1.UnitSizeWidth = width;
                    pinLine1.UnitSizeHeight = height;
                    pinLine1.UpdateLayout();
                }
            }
        }

        private void RenderPinLine1()
        {
            LaunchPluginLogger.Log();
            // The pin line is created once per popup; HideView nulls it, so each new popup builds
            // a fresh one.
            if (null == pinLine1)
            {
                pinLine1 = new Pin1Line("C_PIN1Line_01", 4);
                pinLine1.LayoutParam.WidthResizePolicy
                    = ResizePolicyTypes.FillToParent;
                pinLine1.LayoutParam.HeightResizePolicy
                    = ResizePolicyTypes.FillToParent;

                pinLine1.Focusable = true;
                pinLine1.MessageText = "";
                pinLine1.PinInputEvent += OnPinInputEvent;
                pinLine1.UpdateLayout();

                pinBasePopup.AddToCustom(pinLine1);
            }

            if (null != pinLine1)
            {
                pinLine1.Show();
            }
        }

        private void OnPinInputEvent(object sender, int index)
        {
            // Every digit from index 1 to 4 is announced as a star rather than the digit itself.
            LaunchPluginLogger.Log("TV.FLUX.Example  index = " + index);
            // This first delay timer is replaced by the one started after the comparison below.
            if (index == 4)
            {
                CreateDelayTimer();
            }

            if (index > 0 && index < 5)
            {
                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    LaunchPluginTTSWrapper.GetInstance().Play(ResourcesMgr.GetText("COM_SID_STAR"), false);
                }
            }

            if (index == 4)
            {
                Pin1Line pinline = sender as Pin1Line;
                if (null != pinline)
                {
                    int[] inputvalue = pinline.GetInputtedPins();
                    int pinNumber = 0;
                    if (null != inputvalue)
                    {
                        pinNumber = inputvalue.Length;
                    }

                    // A null or wrong-length input fails at once, because the loop only runs while
                    // the flag is true.
                    isInputtedPinsCorrect = (pinNumber == pinPassword.Length);
                    // Example: password [1,2,3,4] and input [1,2,3,5] match until i = 3, where the
                    // flag becomes false and the loop stops.
                    for (int i = 0; isInputtedPinsCorrect && i < pinNumber; ++i)
                    {
                        LaunchPluginLogger.Log("i = " + i);
                        if (inputvalue[i] != pinPassword[i])
                        {
                            isInputtedPinsCorrect = false;
                            break;
                        }
                    }

                    // Restarting the timer here makes its tick run after isInputtedPinsCorrect has
                    // been set.
                    CreateDelayTimer();
                }
            }
        }

        private void CreateDelayTimer()
        {
            // Any pending timer is dropped first, so at most one delay timer exists.
            StopDelayTimer();

            if (null == delayCheckT)
            {
                // 10 ms one-shot delay.
                delayCheckT = new Timer(10);
                delayCheckT.Tick += DelayTimerTick;
                delayCheckT.Start();
            }
        }

        private void StopDelayTimer()
        {
            if (null != delayCheckT)
            {
                delayCheckT.Stop();
                delayCheckT.Tick -= DelayTimerTick;
                delayCheckT.Dispose();
                delayCheckT = null;
            }
        }

        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            CheckResult();
            // Returning false stops the timer after this single tick.
            return false;
        }
        /// <summary>
        /// On success the view is hidden before the unlock and callback. On failure the popup stays
        /// open with the error message and cleared pins, so the user can retry.
        /// </summary>
        private void CheckResult()
        {
            LaunchPluginLogger.Log(" isInputtedPinsCorrect: " + isInputtedPinsCorrect);
            if (isInputtedPinsCorrect)
            {
                HideView();
                string str = ResourcesMgr.GetText("EVENT_PIN_ACCEPTED");

                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    LaunchPluginTTSWrapper.GetInstance().Play(str);
                }

                JObject obj = new JObject();
                obj["result"] = 6;
                LaunchPluginWasWrapper.Instance.UnlockApp(appId);
                popupCallback?.Invoke(obj.ToString());
            }
            else
            {
                string str = ResourcesMgr.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG");
                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    LaunchPluginTTSWrapper.GetInstance().Play(str);
                }
                LaunchPluginLogger.Log(" pin code is incorrect. ");
                pinBasePopup.MessageText = str;
                pinLine1.ResetPins();
            }
        }

        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log("e.EventType:" + e.EventType);
            if (PopupBase.EventTypes.Click == e.EventType)
            {
                OnPopupButtonClicked(sender, e);
            }
            else if (PopupBase.EventTypes.Focus == e.EventType)
            {
                OnPopupFocusChanged(sender, e);
            }
        }

        private void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            LaunchPluginLogger.Log();
            FocusManager.Instance.SetCurrentFocusView(pinLine1);
        }

        private void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log("ButtonIndex: " + e.ButtonIndex);
            // Only a click on button 0, the single Cancel button, closes the popup with result 5.
            if (PopupBase.EventTypes.Click == e.EventType && 0 == e.ButtonIndex)
            {
                LaunchPluginLogger.Log("HidePopup");

                HideView();
                JObject obj = new JObject();
                obj["result"] = 5;
                popupCallback?.Invoke(obj.ToString());
            }
        }

        private void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            LaunchPluginLogger.Log("ButtonIndex: " + args.ButtonIndex);

            // A focused button is announced by TTS as "Cancel,Button".
            if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                StringBuilder buff = new StringBuilder();
                buff.Append(ResourcesMgr.GetText("COM_SID_CANCEL")).Append(",").Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
                LaunchPluginTTSWrapper.GetInstance().Play(buff.ToString());
            }
        }

        /// <summary>
        /// Defaults to 60000 ms (60 s). Each call replaces the running timer, so every key release
        /// restarts the full countdown.
        /// </summary>
        public void StartTimer(uint millisecond = 60000)
        {
            StopTimer();
            LaunchPluginLogger.Log("CreateTimer! ");
            pinPopupTimer = new Timer(millisecond);
            pinPopupTimer.Tick += TimerTick;
            pinPopupTimer.Start();
        }

        public void StopTimer()
        {
            LaunchPluginLogger.Log();

            if (null != pinPopupTimer)
            {
                pinPopupTimer.Stop();
                pinPopupTimer.Tick -= TimerTick;
                pinPopupTimer.Dispose();
                pinPopupTimer = null;
            }
        }
        /// <summary>
        /// Timeout path: it reports the same result 5 as Back and Cancel, and returning false stops
        /// the timer.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            LaunchPluginLogger.Log();

            HideView();
            JObject obj = new JObject();
            obj["result"] = 5;
            popupCallback?.Invoke(obj.ToString());
            return false;
        }
    }
}
