/*
 * A singleton popup asks for a four-digit PIN and compares it with the system PIN read from vconf.
 * Show stores the parameters and the reply callback, reloads the PIN, builds the popup through the
 * base class, starts a 60-second timer and focuses the pin line. CreatePopup and CreateCustomArea
 * build a bottom popup with one Close button and the pin line, and grab the digit keys 0 to 9.
 * When the fourth digit arrives, OnPinInputEvent compares the digits and starts a 10 ms timer that
 * calls CheckResult. A match closes the popup and invokes the reply callback. A mismatch shows a
 * retry message and clears the pins. Back, Return or Close go through OnHide to Destory, which
 * tears down and releases the keys.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Globalization;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.FLUX;
using static Tizen.TV.Service.AppsCommon.AppsCommonLogger;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX.Component;
using System;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabBRPinPopup : AppsTabPopupEx
    {
        #region [Constructor/Destructor]
        /// <summary>
        /// Returns the static instance, which is built when the type is first used. At that point
        /// the constructor also reads the PIN.
        /// </summary>
        public static AppsTabBRPinPopup Instance
        {
            get
            {
                return instance;
            }
        }

        private AppsTabBRPinPopup()
        {
            Debug();
            // The array is sized before LoadPinPassword writes into it.
            pinPassword = new int[MAX_PIN_LENGTH];
            LoadPinPassword();
        }

        private void LoadPinPassword()
        {
            String parentalPin = VconfWrapper.GetString("db/menu/system/change_pin");
            Debug("system pin code loaded");
            for (int i = 0; i < MAX_PIN_LENGTH; i++)
            {
                // Each of the first four characters is parsed as one digit, so "1234" gives
                // {1,2,3,4}. A null string, a string shorter than four characters or a non-digit
                // throws. In Show this exception is caught and logged, and the popup is not built.
                pinPassword[i] = int.Parse(parentalPin?[i].ToString(), CultureInfo.InvariantCulture);
                Debug($"pinPassword[{i}] set");
            }
        }
        #endregion

        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            Debug();
            _param = param;
            _pageCB = callback;
            // Writes into the caller's dictionary. This line is outside the try, so a null param
            // throws to the caller.
            _param["setting_state"] = "0";
            try
            {
                // The PIN is read again on every Show, so a PIN changed since construction is
                // used.
                LoadPinPassword();
                CreatePopupEx();
                bShowing = true;
                // 60000 ms, which is 60 seconds. StopTimer in Destory ends it.
                StartTimer(60000u);
                SetFocusRule();
                PlayVoiceGuide();
            }
            catch (Exception e)
            {
                Debug("data is not valid, error message is :" + e.Message);
            }
        }

        protected override void CreatePopup()
        {
            Debug();
            // The popup is built only when none exists. Otherwise only the key grab below is
            // repeated.
            if (popup == null)
            {
                popup = new PopupBottom(AppsTabWidgetDefine.POPUP_TYPE_BASIC_BOTTOM_01);
                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;
                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExtendToParent;
                // If dimView is null, the popup is not attached.
                dimView?.Add(popup);
            }
            // The digit keys are grabbed on every build and released at the end of Destory.
            SetGrabKey();
        }

        public static void SetGrabKey()
        {
            Debug();
            // Each digit key from "0" to "9" is grabbed with DefaultAndExclusive.
            TVWindow.GrabKey(Window.Instance, "0", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "1", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "2", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "3", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "4", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "5", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "6", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "7", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "8", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.GrabKey(Window.Instance, "9", TVKeyGrabModes.DefaultAndExclusive);
        }

        /// <summary>
        /// Mirrors SetGrabKey key for key, with the same mode.
        /// </summary>
        public static void SetUnGrabKey()
        {
            Debug();
            TVWindow.UnGrabKey(Window.Instance, "0", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "1", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "2", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "3", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "4", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "5", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "6", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "7", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "8", TVKeyGrabModes.DefaultAndExclusive);
            TVWindow.UnGrabKey(Window.Instance, "9", TVKeyGrabModes.DefaultAndExclusive);
        }

        protected override void CreateCustomArea()
        {
            Debug();
            try
            {
                popup.UnitSizeWidth = AppsTabWidgetDefine.PIN_POPUP_W;
                popup.UnitSizeHeight = AppsTabWidgetDefine.PIN_POPUP_H;
                // There is one button, at index 0. PopupButtonEventHandler closes on any click.
                popup.ButtonCount = 1;
                popup.SetButtonText(0, AppsLanguageResources.GetText("COM_SID_CLOSE"));

                // An exception in the setup or rendering is logged, and the popup is left without
                // those parts.
                RenderPinLine1();
            }
            catch (Exception ex)
            {
                Debug("CreateCustomArea exception :" + ex.ToString());
            }
        }

        private void RenderPinLine1()
        {
            Debug();
            // Built once per show. Destory disposes it and sets it to null, so the next show
            // builds a new one and subscribes again.
            if (pinLine1 == null)
            {
                // The 4 here equals MAX_PIN_LENGTH, the index at which OnPinInputEvent checks the
                // entry.
                pinLine1 = new Pin1Line("C_PIN1Line_01", 4);
                pinLine1.UnitSize = new UnitSize(AppsTabWidgetDefine.PIN_POPUP_PIN1LINE_W, AppsTabWidgetDefine.PIN_POPUP_PIN1LINE_H);
                pinLine1.ParentOrigin = ParentOrigin.Center;
                pinLine1.PivotPoint = PivotPoint.Center;
                pinLine1.PositionUsesPivotPoint = true;
                pinLine1.MessageText = AppsLanguageResources.GetText("TV_SID_APPS_CDOCT_TO_LOAD_THE_AVAILABLE_APP_LIST_ENTER_YOUR_PIN");
                pinLine1.Focusable = true;
                pinLine1.PinInputEvent += OnPinInputEvent;
                pinLine1.UpdateLayout();

                popup.AddToCustom(pinLine1);
            }
            if (pinLine1 != null)
            {
                pinLine1.Show();
            }
        }
        private void PlayVoiceGuide()
        {
            Debug();
        }
        /// <summary>
        /// Only a key-down of XF86Back or Return is consumed, and it closes the popup. Other keys,
        /// key-up events and a null key return false and pass on.
        /// </summary>
        protected override bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            Debug();
            if (e.Key == null)
            {
                Debug("key is null");
                return false;
            }

            Debug("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back") || e.Key.KeyPressedName.Equals("Return"))
                {
                    Debug("Press on lockApps PinPopup");
                    OnHide();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Any ButtonClicked closes the popup. Exceptions are logged.
        /// </summary>
        protected override void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            Debug($"e.EventType : {FSLogger.GetEnumName(e.EventType)}");

            try
            {
                if(e.EventType == PopupBase.EventTypes.ButtonClicked)
                {
                    OnHide();
                }
            }
            catch (Exception ex)
            {
                Debug("exception : " + ex.ToString());
            }
        }

        private void SetFocusRule()
        {
            Debug($"pinLine1 ={pinLine1?.ToString()}");
            // Moves focus to the pin line so that digit input reaches it. If rendering failed,
            // pinLine1 is null here.
            FocusManager.Instance.SetCurrentFocusView(pinLine1);
        }

        /// <summary>
        /// Any pending check is stopped first, so only the latest entry is checked. After that the
        /// null test always passes.
        /// </summary>
        private void CreateDelayTimer()
        {
            StopDelayTimer();
            if (delayCheckTimer == null)
            {
                // The interval is 10 ms. Because DelayTimerTick returns false, the timer fires
                // once and stops.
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

        /// <summary>
        /// Returning false stops the NUI timer after this tick. The timer is disposed on the next
        /// CreateDelayTimer.
        /// </summary>
        private bool DelayTimerTick(object source, Timer.TickEventArgs e)
        {
            CheckResult();
            return false;
        }

        private void CheckResult()
        {
            Debug(" isInputtedPinsCorrect: " + isInputtedPinsCorrect.ToString());
            // The flag was set by OnPinInputEvent before the timer started.
            if (isInputtedPinsCorrect)
            {
                Debug("This is BrazilLockView case.");
                // The popup is destroyed before the reply callback is invoked.
                OnHide();
                InvokeReplyCB(null, false);
            }
            else
            {
                pinLine1.MessageText = AppsLanguageResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG");
                // On a wrong PIN the popup stays open and the 60-second timer keeps running.
                pinLine1.ResetPins();
            }
        }
        public override void OnHide()
        {
            Debug();
            Destory();
        }
        /// <summary>
        /// bShowing is cleared first, so a second call skips the teardown. SetUnGrabKey still runs
        /// on every call. If a step throws, the message is logged and later steps, including
        /// base.Destory, are skipped, but the keys are still released.
        /// </summary>
        protected override void Destory()
        {
            Debug();
            try
            {
                if (bShowing)
                {
                    bShowing = false;
                    StopTimer();
                    pinLine1.PinInputEvent -= OnPinInputEvent;
                    pinLine1?.Dispose();
                    pinLine1 = null;
                    base.Destory();
                }
            }
            catch (Exception e)
            {
                Debug("error message : " + e.Message);
            }
            SetUnGrabKey();
        }

        /// <summary>
        /// Only logs. Showing goes through Show, which the popup info binds.
        /// </summary>
        public override void OnShow()
        {
            Debug();
        }

        /// <summary>
        /// index is the count of digits entered. Only at the fourth digit are they compared in
        /// order. Example: system PIN 1234 and entry 1235 differ at i = 3, so the flag becomes
        /// false. If GetInputtedPins returns null, pinCount stays 0 and the flag stays true.
        /// </summary>
        private void OnPinInputEvent(object sender, int index)
        {
            Debug("OnPinInputEvent index = " + index.ToString());
            if (index == MAX_PIN_LENGTH)
            {
                if (sender is Pin1Line pinLine)
                {
                    int[] inputtedPins = pinLine.GetInputtedPins();
                    int pinCount = 0;
                    if (inputtedPins != null)
                    {
                        pinCount = inputtedPins.Length;
                    }
                    isInputtedPinsCorrect = true;

                    for (int i = 0; i < pinCount; i++)
                    {
                        Debug("i = " + i.ToString());

                        if (inputtedPins[i] != pinPassword[i])
                        {
                            isInputtedPinsCorrect = false;
                            break;
                        }
                    }
                    CreateDelayTimer();
                }
            }
        }

        #region [Attributes]
        /// <summary>
        /// Created during type initialization, so the vconf read in the constructor happens then.
        /// </summary>
        private static AppsTabBRPinPopup instance = new AppsTabBRPinPopup();

        private Pin1Line pinLine1 = null;
        /// <summary>
        /// Written only by OnPinInputEvent and read by CheckResult.
        /// </summary>
        private bool isInputtedPinsCorrect;
        private const int MAX_PIN_LENGTH = 4;
        private int[] pinPassword;
        private Timer delayCheckTimer;
        /// <summary>
        /// True from a Show that reached the timer start until the next Destory. It guards the
        /// teardown.
        /// </summary>
        private bool bShowing = false;
        #endregion
    }
}
