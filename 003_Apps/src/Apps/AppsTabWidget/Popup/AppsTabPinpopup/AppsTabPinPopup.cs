/*
 * Singleton popup that asks for a 4-digit PIN and compares it with the TV PIN read from vconf.
 * Show stores the parameters and reply callback, builds the popup through CreatePopupEx, starts
 * the timer and focuses the PIN line. When OnPinInputEvent reports index 4, the popup either hides
 * and replies PIN_ACCEPTED "1" or shows the retry message and clears the digits. Back, Return and
 * the widget hide command all go through OnHide to Destory. Destory tears the popup down only
 * while bShowing is set and releases the key grab that CreatePopup took.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.AppsCommon.AppsCommonLogger;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// The app-lock PIN popup: asks the TV PIN before an app is locked, unlocked or deleted, and replies
    /// PIN_ACCEPTED = 1 to the caller when the PIN is right.
    /// </summary>
    public class AppsTabPinPopup : AppsTabPopupEx
    {
        #region [Constructor/Destructor]
        public static AppsTabPinPopup Instance
        {
            get
            {
                return instance;
            }
        }

        private AppsTabPinPopup()
        {
            Debug();
        }
        #endregion

        /// <summary>
        /// Replaces the parameters and callback of any earlier show. An exception while building is
        /// only logged, and if it is thrown before bShowing is set, Destory will do nothing later.
        /// </summary>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            Debug();
            _param = param;
            _pageCB = callback;
            try
            {
                CreatePopupEx();
                bShowing = true;
                // The timer starts after bShowing is set; Destory stops it only while bShowing is
                // true.
                StartTimer(60000u);
                FocusManager.Instance.SetCurrentFocusView(pinLine1);
            }
            catch (Exception e)
            {
                Debug("data is not valid, error message is :" + e.Message);
            }
        }

        protected override void CreatePopup()
        {
            Debug();
            // The popup shell and its handlers are created once and reused across shows, so the
            // handlers are not attached twice.
            if (popup == null)
            {
                popup = new PopupBottom(AppsTabWidgetDefine.POPUP_TYPE_BASIC_BOTTOM_01);
                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;
                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExtendToParent;
                dimView?.Add(popup);
            }
            // The key grab is taken on every CreatePopup call and released in Destory through
            // SetUnGrabKey.
            AppsTabBRPinPopup.SetGrabKey();
        }

        protected override void CreateCustomArea()
        {
            Debug();
            // True only when "isLocked" is present and bool.TryParse reads it as true (for example
            // "true" or "True"). A missing or unparsable value gives the lock title.
            bool isLocked = _param != null && _param.TryGetValue("isLocked", out string locked) && bool.TryParse(locked, out bool b) && b;
            popup.UnitSizeWidth = AppsTabWidgetDefine.PIN_POPUP_W;
            popup.UnitSizeHeight = AppsTabWidgetDefine.PIN_POPUP_H;
            popup.TitleText = AppsLanguageResources.GetText(isLocked ? "COM_SID_UNLOCK_M_UNLOCK" : "SID_LOCK_KR_HOTEL");
            popup.ButtonCount = 1;
            popup.SetButtonText(0, AppsLanguageResources.GetText("COM_SID_CLOSE"));
            // Destory disposes and nulls pinLine1, so each new show builds a fresh PIN line with
            // the default message.
            if (pinLine1 == null)
            {
                pinLine1 = new Pin1Line("C_PIN1Line_01", MAX_PIN_LENGTH);
                pinLine1.UnitSize = new UnitSize(AppsTabWidgetDefine.PIN_POPUP_PIN1LINE_W, AppsTabWidgetDefine.PIN_POPUP_PIN1LINE_H);
                pinLine1.MessageText = AppsLanguageResources.GetText("COM_TV_SID_ENTER_PIN");
                pinLine1.PinInputEvent += OnPinInputEvent;
                popup.AddToCustom(pinLine1);
            }
        }

        protected override bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Only key-down of Back or Return closes the popup; every other key returns false and
            // is left to other handlers.
            if (e.Key != null && e.Key.State == Key.StateType.Down
                && (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return"))
            {
                OnHide();
                return true;
            }
            return false;
        }

        private void OnPinInputEvent(object sender, int index)
        {
            Debug("OnPinInputEvent index = " + index.ToString());
            // Acts only when the reported index equals MAX_PIN_LENGTH; any other index returns at
            // once.
            if (index != MAX_PIN_LENGTH)
            {
                return;
            }
            string tvPin = VconfWrapper.GetString("db/menu/system/change_pin") ?? "";
            // The digits are joined into one string, so inputs 1, 2, 3, 4 become "1234" and are
            // compared with the stored PIN as plain text.
            string inputted = string.Concat(pinLine1.GetInputtedPins());
            if (inputted == tvPin)
            {
                Dictionary<string, string> reply = new Dictionary<string, string>();
                reply.Add(AppsCommonDefine.EVENT_PIN_ACCEPTED, "1");
                // The popup hides before the reply, so it is already gone when the caller acts on
                // PIN_ACCEPTED.
                OnHide();
                InvokeReplyCB(reply, false);
            }
            else
            {
                // A wrong PIN keeps the popup open, shows the retry message and clears the digits
                // for another attempt.
                pinLine1.MessageText = AppsLanguageResources.GetText("COM_TV_SID_INCORRECT_PIN_TRY_MSG");
                pinLine1.ResetPins();
            }
        }

        public override void OnShow()
        {
            Debug();
        }

        public override void OnHide()
        {
            Debug();
            Destory();
        }

        protected override void Destory()
        {
            Debug();
            // The bShowing guard makes repeated hides harmless: the second call skips everything,
            // so pinLine1 is not used after it was nulled.
            if (bShowing)
            {
                bShowing = false;
                StopTimer();
                // The handler is detached before Dispose, and base.Destory runs before the key
                // grab is released.
                pinLine1.PinInputEvent -= OnPinInputEvent;
                pinLine1.Dispose();
                pinLine1 = null;
                base.Destory();
                AppsTabBRPinPopup.SetUnGrabKey();
            }
        }

        #region [Attributes]
        private static AppsTabPinPopup instance = new AppsTabPinPopup();

        private Pin1Line pinLine1 = null;
        private const int MAX_PIN_LENGTH = 4;
        private bool bShowing = false;
        #endregion
    }
}
