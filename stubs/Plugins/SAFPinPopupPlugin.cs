// Replacement for the platform plug-in SAFPinPopupPlugin, written from its callers here (008 PinPopupPluginWrapperBase, 009 PinPopupPluginWrapper).
using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;

namespace Stubs.Plugins
{
    /// <summary>
    /// A PIN popup: four digits typed with the number keys are compared with the TV PIN (vconf
    /// db/menu/system/change_pin, as 008 FunctionProvider.GetPinCode reads it). It reports
    /// event_pin_popup_shown / _pins_correct / _pins_incorrect_try_again / _button_clicked (the Cancel
    /// button, index 0) / _hidden to the Init callback.
    /// </summary>
    public class SAFPinPopupPlugin : PopupPlugIn
    {
        public const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";
        public const string EVENT_PIN_POPUP_SHOWN = "event_pin_popup_shown";
        public const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
        public const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";
        public const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";
        public const string PIN_KEY = "db/menu/system/change_pin";
        private const int PIN_LENGTH = 4;

        protected string popupName = "SAFPinPopup";
        private TextBox pinText;
        private string digits = "";

        public override void Show(object viewinfo = null)
        {
            info = viewinfo == null ? new JObject() : JObject.Parse(viewinfo.ToString());
            PluginLogger.I("popupType = " + info["popupType"]);
            RemovePopup();
            digits = "";
            mSeconds = info["timer"] != null ? (uint)info["timer"] : 60 * 1000;

            popup = new PopupBottom("P_PopupBasicBottom_01");
            popup.Name = popupName;
            popup.TitleText = info["title"]?.ToString() ?? "PIN";
            popup.MessageText = info["message"]?.ToString() ?? "Enter your PIN.";
            popup.ButtonCount = 1;
            popup.SetButtonText(0, info["buttonText"]?.ToString() ?? "Cancel");
            pinText = new TextBox("C_TextBoxSingleLine_01");
            popup.AddToCustom(pinText);
            ShowDigits();
            popup.ButtonEvent += ButtonEventHandler;
            popup.KeyEvent += PopupKeyEventHandler;
            parent?.Add(popup);
            popup.FocusedButtonIndex = 0;
            FocusManager.Instance.SetCurrentFocusView(popup);
            StartTimer();

            JObject param = NewEvent(EVENT_PIN_POPUP_SHOWN);
            param["title"] = popup.TitleText;
            param["message"] = popup.MessageText;
            param["FocusButtonIndex"] = 0;
            param["buttonText"] = popup.GetButtonText(0);
            callback?.Invoke(this, param);
        }

        public override void Hide(object viewinfo = null)
        {
            PluginLogger.I("");
            StopTimer();
            if (RemovePopup())
            {
                callback?.Invoke(this, NewEvent(EVENT_PIN_POPUP_HIDDEN));
            }
        }

        /// <summary>The caller sets a new "message" (or "title") after a wrong PIN.</summary>
        public override void SetData(object mdata)
        {
            if (mdata == null || popup == null)
            {
                return;
            }
            JObject data = JObject.Parse(mdata.ToString());
            if (data["message"] != null)
            {
                popup.MessageText = data["message"].ToString();
            }
            if (data["title"] != null)
            {
                popup.TitleText = data["title"].ToString();
            }
        }

        private JObject NewEvent(string eventType)
        {
            JObject param = new JObject();
            param["eventType"] = eventType;
            param["popupType"] = info["popupType"]?.ToString() ?? "";
            param["title"] = popup?.TitleText ?? "";
            param["message"] = popup?.MessageText ?? "";
            param["buttonText"] = popup?.GetButtonText(0) ?? "";
            param["FocusButtonIndex"] = 0;
            return param;
        }

        private bool RemovePopup()
        {
            if (popup == null)
            {
                return false;
            }
            popup.ButtonEvent -= ButtonEventHandler;
            popup.KeyEvent -= PopupKeyEventHandler;
            popup.Dispose();
            popup = null;
            pinText = null;
            return true;
        }

        private void ShowDigits()
        {
            string slots = new string('*', digits.Length) + new string('-', PIN_LENGTH - digits.Length);
            pinText.Text = string.Join(" ", slots.ToCharArray());
        }

        private void AddDigit(char digit)
        {
            StartTimer();
            digits += digit;
            ShowDigits();
            if (digits.Length < PIN_LENGTH)
            {
                return;
            }
            string pin = Vconf.GetString(PIN_KEY) ?? "0000";
            bool correct = digits == pin;
            PluginLogger.I("pins correct = " + correct);
            digits = "";
            ShowDigits();
            callback?.Invoke(this, NewEvent(correct ? EVENT_PIN_POPUP_PINS_CORRECT : EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN));
        }

        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            // One button (Cancel): its focus never changes, so only clicks are reported.
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                JObject param = NewEvent(EVENT_PIN_POPUP_BUTTON_CLICKED);
                param["FocusButtonIndex"] = e.ButtonIndex;
                param["buttonText"] = popup.GetButtonText(e.ButtonIndex);
                callback?.Invoke(this, param);
            }
        }

        private bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            string name = e.Key.KeyPressedName;
            if (name == "XF86Back")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    Hide();
                }
                return true;
            }
            if (name != null && name.Length == 1 && char.IsDigit(name[0]))
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    AddDigit(name[0]);
                }
                return true;
            }
            return false;
        }
    }
}
