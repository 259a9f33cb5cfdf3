/*
 * This popup is built from a payload dictionary using the keys title, text, btn1_txt and btn2_txt.
 * A missing key throws KeyNotFoundException in the constructor. Selecting a button, or pressing
 * Back or Exit, raises OnCompleted with a button index and the popup type given at construction,
 * so one listener can handle several kinds of popup.
 */
using System;
using System.Collections.Generic;

namespace QuickLaunch.Action.ToastPopup.Popup
{
    internal class TwoButtonPopupView : PopupBaseCustom
    {
        public enum TwoButtonPopupType
        {
            WifiOff,
            NoSetting,
            ErrorCommon,
        }

        /// <summary>
        /// The type is not used to build the UI. It is only passed back to OnCompleted listeners.
        /// </summary>
        private TwoButtonPopupType type;

        public delegate void onCompleted(int index, TwoButtonPopupType type);

        public event onCompleted OnCompleted = delegate { };

        public TwoButtonPopupView(Dictionary<string, string> payLoad, TwoButtonPopupType type)
        {
            this.type = type;
            CreateUI(payLoad);
        }

        private void CreateUI(Dictionary<string, string> payLoad)
        {
            TitleText = payLoad["title"];
            MessageText = payLoad["text"];
            SetPopupButton(payLoad["btn1_txt"], payLoad["btn2_txt"]);
            ButtonEvent = OnButtonEvent;
            KeyEvent = OnKeyEvent;
        }

        private void OnButtonEvent(object sender, Tizen.TV.FLUX.Component.PopupBase.ButtonEventArgs e)
        {
            Log.E($"Focused Button Index : {e.ButtonIndex}, e : {e}");

            // Only SelectEvent completes the popup. The index is 0 for the first button and 1 for
            // the second.
            if (e.EventType == Tizen.TV.FLUX.Component.PopupBase.EventTypes.SelectEvent)
            {
                OnCompleted(e.ButtonIndex, type);
            }
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.E($"OnKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        // Back and Exit on key-down are reported as the second button, index 1.
                        // Returning true consumes the key.
                        OnCompleted(1, type);
                        return true;
                    default:
                        break;
                }
            }

            // Key-up events and all other keys are not consumed, so they continue to other
            // handlers.
            return false;
        }
    }
}
