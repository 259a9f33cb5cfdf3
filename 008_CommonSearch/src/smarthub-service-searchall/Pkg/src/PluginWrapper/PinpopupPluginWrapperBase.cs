/*
 * Hosts a UI plugin that shows a PIN entry popup over a root layout from the caller, and reacts to
 * the JSON events the plugin sends back. ShowPinPopup creates the plugin on first use, stores the
 * layout and the hide callback, then initializes and shows the plugin with PinPopupCallback as its
 * event sink. The callback raises or lowers the background layout and speaks text when TTS is on.
 * It replaces the message after a wrong PIN, and on a correct PIN it hides everything and triggers
 * COMMONSEARCH_PINS_CORRECT. HideView closes the popup from outside and does nothing before setup.
 */
using System;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    public class PinPopupPluginWrapperBase : PopupBaseView
    {
        /// <summary>
        /// Set once creation has been attempted without an exception. A null plugin still counts,
        /// so creation is not retried, while a thrown exception leaves this false so the next show
        /// tries again.
        /// </summary>
        private bool bInit = false;

        private UIPlugIn pinPopupPlugIn = null;
        public JsonData param = null;

        public Layout bgView;
        /// <summary>
        /// Subclasses may set this before the first show to load a different UI plugin; null
        /// selects SAFPinPopupPlugin.
        /// </summary>
        protected string pluginName;

        private const string EVENT_PIN_POPUP_HIDDEN = "event_pin_popup_hidden";
        private const string EVENT_PIN_POPUP_SHOWN = "event_pin_popup_shown";
        private const string EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED = "event_pin_popup_button_focus_changed";
        private const string EVENT_PIN_POPUP_BUTTON_CLICKED = "event_pin_popup_button_clicked";
        private const string EVENT_PIN_POPUP_PINS_CORRECT = "event_pin_popup_pins_correct";
        private const string EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN = "event_pin_popup_pins_incorrect_try_again";

        protected PinPopupPluginWrapperBase() { }

        private void InitEnv()
        {
            try
            {
                SearchLogger.Log();
                if (!bInit)
                {
                    if (pluginName == null)
                    {
                        SearchLogger.Log("CreateUIPlugIn PinPopupPlugin");
                        pinPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFPinPopupPlugin");
                    }
                    else
                    {
                        SearchLogger.Log("CreateUIPlugIn " + pluginName);
                        pinPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn(pluginName);
                    }
                    bInit = true;
                }
                SearchLogger.Log();

            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// bgView and hidecallback are replaced on every call, so later events use the latest
        /// caller's layout and callback. If the plugin could not be created, nothing is shown and
        /// no callback fires.
        /// </summary>
        public void ShowPinPopup(JsonData data, RootLayout rootLayout, PopupBaseView.HidePopupcallback callback, string callerID = "")
        {
            InitEnv();
            SearchLogger.Log();

            if (pinPopupPlugIn != null)
            {
                bgView = rootLayout;
                hidecallback = callback;
                pinPopupPlugIn.Init(bgView, callerID, PinPopupCallback);
                pinPopupPlugIn.Show(data);
            }

            SearchLogger.Log("ShowPinPopup end.");
        }

        private void HidePinPopup()
        {
            SearchLogger.Log();

            if (pinPopupPlugIn != null)
            {
                pinPopupPlugIn.Hide(null);
            }

            SearchLogger.Log("HidePinPopup end.");
        }

        private void PinPopupCallback(object sender, object obj)
        {
            SearchLogger.Log("obj : " + obj.ToString());
            JsonData val = JsonMapper.ToObject(obj.ToString());
            SearchLogger.Log("val = " + val?.ToString());

            // Optional fields fall back to empty strings and a focus index of 0, so each branch
            // below can use them without further checks.
            if (val == null || val["eventType"] == null)
            {
                return;
            }

            string eventType = (string)val["eventType"];
            SearchLogger.Log("eventType = " + eventType);

            string popupType = "";
            if (val["popupType"] != null)
            {
                popupType = (string)val["popupType"];
                SearchLogger.Log("popupType = " + popupType);
            }

            string title = "";
            if (val["title"] != null)
            {
                title = (string)val["title"];
                SearchLogger.Log("title = " + title);
            }

            string text = "";
            if (val["message"] != null)
            {
                text = (string)val["message"];
                SearchLogger.Log("message = " + text);
            }

            string btnText = "";
            if (val["buttonText"] != null)
            {
                btnText = (string)val["buttonText"];
                SearchLogger.Log("buttonText = " + btnText);
            }

            int btnIndex = 0;
            if (val["FocusButtonIndex"] != null)
            {
                btnIndex = (int)val["FocusButtonIndex"];
                SearchLogger.Log("buttonIndex = " + btnIndex);
            }

            if (eventType == EVENT_PIN_POPUP_HIDDEN)
            {
                SearchLogger.Log("pin popup hiden");
                // The plugin reports it has hidden itself, so the background is lowered and
                // hidecallback is invoked to finish the close.
                HideBgView();
            }
            else if (eventType == EVENT_PIN_POPUP_SHOWN)
            {
                SearchLogger.Log("pin popup show");
                // The background layout is refreshed, raised and shown only after the plugin
                // confirms the popup is shown.
                FunctionProvider.Instance.UpdateLayout(bgView, "");
                bgView.RaiseToTop();
                bgView.Show();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    SearchLogger.Log("paras.defaultfocus : " + btnIndex);
                    // Example: title "PIN" and message "Enter\nyour PIN" are spoken as "PIN,Enter
                    // your PIN".
                    string ttsMsg = title + "," + text.Replace("\n", " ");

                    FunctionProvider.Instance.VoiceGuide(ttsMsg.ToString(), false);
                    SearchLogger.Log("VoiceGuide ~~~ : " + ttsMsg.ToString());
                }
                SearchLogger.Log("end");
            }
            else if (eventType == EVENT_PIN_POPUP_BUTTON_FOCUS_CHANGED)
            {
                SearchLogger.Log("buttonIndex = " + btnIndex);
                SearchLogger.Log("TTSOn = " + SystemSettingsWrapper.Instance.GetTtsSupport());
                // Negative indexes are skipped. Otherwise the focused button's text is spoken,
                // followed by the localized button word.
                if (btnIndex >= 0 && SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    string str1 = "";
                    str1 = btnText + " " + SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
                    FunctionProvider.Instance.VoiceGuide(str1, false);
                }
            }
            else if (eventType == EVENT_PIN_POPUP_BUTTON_CLICKED)
            {
                SearchLogger.Log("ButtonClicked index : " + btnIndex);
                // A button click only asks the plugin to hide; HideBgView is not called in this
                // branch.
                HidePinPopup();
            }
            else if (eventType == EVENT_PIN_POPUP_PINS_CORRECT)
            {
                SearchLogger.Log("pip is correct");
                // HideView closes both the popup and the background, which also invokes
                // hidecallback, before the correct-PIN event is published.
                HideView();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
            }
            else if (eventType == EVENT_PIN_POPUP_PINS_INCORRECT_TRY_AGAIN)
            {
                SearchLogger.Log("pip is not correct");
                // A fresh JsonData carrying only the message is pushed to the popup, which stays
                // open so the PIN can be entered again.
                JsonData paras1 = new JsonData();
                paras1["message"] = SearchTextResources.TextResources.Resources.COM_TV_SID_NAGSAM_PIN_ENTERED_INCORRECT_TRY_AGAIN;

                if (pinPopupPlugIn != null)
                {
                    pinPopupPlugIn.SetData(paras1);
                }

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    FunctionProvider.Instance.VoiceGuide(SearchTextResources.TextResources.Resources.COM_TV_SID_NAGSAM_PIN_ENTERED_INCORRECT_TRY_AGAIN, false);
                }
            }
        }

        private void HideBgView()
        {
            SearchLogger.Log();
            if (bgView == null)
            {
                SearchLogger.Log("bgView is null");
                return;
            }

            // The layout is lowered rather than hidden. hidecallback runs after that only when a
            // layout was set; with no layout the callback is skipped.
            bgView.LowerToBottom();

            hidecallback?.Invoke();
        }

        public void HideView()
        {
            SearchLogger.Log();
            // Before the plugin has been set up there is nothing to hide, and the background and
            // callback are left untouched.
            if (!bInit)
            {
                SearchLogger.Log("PinpopupPluginWrapper not init,  just return!");
                return;
            }

            HidePinPopup();
            HideBgView();
        }
    }
}
