/*
 * Shows a network-error popup through a UI plug-in on a caller-supplied root layout and relays the
 * plug-in's JSON callbacks as app events and voice guidance. ShowNetworkErrorPopup creates the
 * plug-in lazily, records the popup type and hide callback, registers MsgBoxCallback, and shows
 * the popup with optional JSON parameters. The callback parses title, message, button text and
 * focused index. On hidden it runs the hide callback and reports index -1. On shown it raises the
 * layout and speaks title, message and button. On focus change it speaks the button. On click it
 * hides the popup and reports the index along with the whole callback JSON. All state lives in
 * fields of the one shared instance, so a new show replaces the previous popup's type, layout and
 * callback.
 */
using System;
using System.Text;
using LitJson;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class NetErrorPopupPluginWrapper : PopupBaseView
    {
        Layout bgView;
        /// <summary>
        /// Set once the create call returns, including a null result, which then is never retried.
        /// A thrown creation leaves it false for a retry.
        /// </summary>
        bool bInit = false;
        UIPlugIn netErrorPopupPlugIn;
        /// <summary>
        /// The only popup-specific value kept between show and callback; parameters passed to show
        /// are not stored.
        /// </summary>
        string msgBoxType;

        public NetErrorPopupPluginWrapper()
        {
        }
        private static NetErrorPopupPluginWrapper instance = new NetErrorPopupPluginWrapper();

        public static NetErrorPopupPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Public values matched against the "eventType" field of the plug-in's callback JSON.
        /// </summary>
        public const string EVENT_NET_ERROR_POPUP_HIDDEN = "event_net_error_popup_hidden";
        public const string EVENT_NET_ERROR_POPUP_SHOWN = "event_net_error_popup_shown";
        public const string EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED = "event_net_error_popup_button_focus_changed";
        public const string EVENT_NET_ERROR_POPUP_BUTTON_CLICKED = "event_net_error_popup_button_clicked";

        void Init()
        {
            try
            {
                SearchLogger.Log("");
                if (!bInit)
                {
                    netErrorPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFNetErrorPopupPlugIn");
                    SearchLogger.Log("Create netErrorPopupPlugIn success.");
                    bInit = true;
                }
                SearchLogger.Log("");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception = " + e.Message);
            }
        }
        /// <summary>
        /// jsonParam defaults to null and is passed to the plug-in's Show as is. Any exception is
        /// logged and swallowed.
        /// </summary>
        public void ShowNetworkErrorPopup(string msgBoxType, RootLayout rootLayout, HidePopupcallback callback, JsonData jsonParam = null, string callerID = "")
        {
            try
            {
                Init();
                SearchLogger.Log("network error popup");
                this.msgBoxType = msgBoxType;
                if (netErrorPopupPlugIn != null)
                {
                    bgView = rootLayout;
                    // Kept in the hidecallback field inherited from PopupBaseView and invoked by
                    // HideBgView.
                    this.hidecallback = callback;
                    // Registering the layout and callback before Show ensures the shown event
                    // reaches MsgBoxCallback.
                    netErrorPopupPlugIn.Init(bgView, callerID, MsgBoxCallback);
                    netErrorPopupPlugIn.Show(jsonParam);
                }
                SearchLogger.Log("ShowNetworkErrorPopup end.");
            }
            catch (Exception e)
            {
                SearchLogger.Log("ShowNetworkErrorPopup exception = " + e.Message);
            }
        }

        private void HideMsgBox()
        {
            SearchLogger.Log("");
            if (netErrorPopupPlugIn != null)
            {
                netErrorPopupPlugIn.Hide(null);
            }
            SearchLogger.Log("HideMsgBox end.");
        }

        /// <summary>
        /// Missing fields take defaults: index 0 and empty strings for title, message and button
        /// text. The JSON is parsed from obj's string form.
        /// </summary>
        private void MsgBoxCallback(object sender, object obj)
        {
            SearchLogger.Log("obj : " + obj.ToString());
            JsonData jsonObject = JsonMapper.ToObject(obj.ToString());
            SearchLogger.Log("jsonObject = " + jsonObject?.ToString());
            if (jsonObject == null || jsonObject["eventType"] == null)
                return;

            string eventType = (string)jsonObject["eventType"];
            SearchLogger.Log("eventType : " + eventType);
            int buttonIndex = 0;
            if (jsonObject["FocusButtonIndex"] != null)
            {
                // The cast expects an integer in the JSON.
                buttonIndex = (int)jsonObject["FocusButtonIndex"];
                SearchLogger.Log("buttonIndex = " + buttonIndex);
            }
            string title = "";
            if (jsonObject["title"] != null)
            {
                title = (string)jsonObject["title"];
                SearchLogger.Log("title = " + title);
            }
            string message = "";
            if (jsonObject["message"] != null)
            {
                message = (string)jsonObject["message"];
                SearchLogger.Log("message = " + message);
            }
            string buttonText = "";
            if (jsonObject["buttonText"] != null)
            {
                buttonText = (string)jsonObject["buttonText"];
                SearchLogger.Log("buttonText = " + buttonText);
            }

            if (eventType == EVENT_NET_ERROR_POPUP_HIDDEN)
            {
                HideBgView();
                MsgBoxEvent paras = new MsgBoxEvent();
                // Uses the same event id as a click; -1 lets listeners recognise a close without a
                // choice. Unlike the click branch, no param is attached.
                paras.buttonIndex = -1;
                SearchLogger.Log("msgBoxType = " + msgBoxType);
                paras.msgBoxType = msgBoxType;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, paras);
            }
            else if (eventType == EVENT_NET_ERROR_POPUP_SHOWN)
            {
                // The layout is updated and raised before it becomes visible.
                FunctionProvider.Instance.UpdateLayout(bgView);
                bgView.RaiseToTop();
                bgView.Show();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    SearchLogger.Log("paras.defaultfocus : " + buttonIndex);
                    StringBuilder stringBuilder = new StringBuilder();
                    // With title "Error", message "No\nnetwork" and buttonText "OK", this speaks
                    // "Error,No network,OK " followed by the button resource text.
                    stringBuilder.Append(title)
                        .Append(",")
                        .Append(message.Replace("\n", " "))
                        .Append(",")
                        .Append(buttonText).Append(" ")
                        .Append(TextResources.Resources.COM_TV_SID_BUTTON)
                        ;
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString(), false);
                    SearchLogger.Log("VoiceGuide ~~~ : " + stringBuilder.ToString());
                }
            }
            else if (eventType == EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED)
            {
                SearchLogger.Log("buttonIndex = " + buttonIndex);
                SearchLogger.Log("TTSOn = " + SystemSettingsWrapper.Instance.GetTtsSupport());
                // Speaks only for a real button index while text-to-speech is on.
                if (buttonIndex >= 0 && SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    string srtRead = "";
                    srtRead = buttonText + " " + TextResources.Resources.COM_TV_SID_BUTTON;
                    FunctionProvider.Instance.VoiceGuide(srtRead, false);
                }
            }
            else if (eventType == EVENT_NET_ERROR_POPUP_BUTTON_CLICKED)
            {
                SearchLogger.Log("[StoreMessageBox] ButtonClicked index : " + buttonIndex);
                MsgBoxEvent option = new MsgBoxEvent();
                option.buttonIndex = buttonIndex;
                option.msgBoxType = msgBoxType;
                // Unlike the hidden branch, the full callback JSON goes to listeners as param.
                option.param = jsonObject;

                // The popup is hidden before the event fires; the hide callback is not run in this
                // branch.
                HideMsgBox();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, option);
            }
        }

        public void HideBgView()
        {
            SearchLogger.Log("");
            hidecallback?.Invoke();
        }

        /// <summary>
        /// Carries on even when uninitialised. HideMsgBox skips a null plug-in, and HideBgView's
        /// null-conditional invoke skips a missing callback.
        /// </summary>
        public void HideView()
        {
            SearchLogger.Log("");
            if (!bInit)
            {
                SearchLogger.Log("MsgBoxPluginWrapper not init,  just return!");
            }

            HideMsgBox();
            HideBgView();
        }
    }
}
