/*
 * Shows a message box through a UI plug-in drawn on a caller-supplied root layout, and turns the
 * plug-in's JSON event callbacks into app-wide events and voice guidance. ShowMsgBox creates the
 * plug-in lazily, stores the box type and parameters in fields, registers MsgBoxCallback, and
 * shows the box. The callback reacts to four event types: hidden runs the hide callback and
 * reports button index -1; shown raises the layout and speaks the message; focus change speaks the
 * button; click hides the box and reports the index. Because the single instance keeps its state
 * in fields, each new ShowMsgBox overwrites the type, parameters, layout and hide callback of the
 * previous one.
 */
using System;
using System.Text;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Sso;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.Flux.SAF;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class MsgBoxPluginWrapper : PopupBaseView
    {
        Layout bgView;
        /// <summary>
        /// Set after the create call returns, even if it returned null, so a null plug-in is never
        /// retried. If the create call throws, it stays false and the next show tries again.
        /// </summary>
        bool bInit = false;
        UIPlugIn msgboxPlugIn;
        /// <summary>
        /// Echoed back only in the hidden event; the clicked event does not carry it.
        /// </summary>
        JsonData param;
        string msgBoxType;
        View lastFocusedView;

        public MsgBoxPluginWrapper() 
        { 
        }
        private static MsgBoxPluginWrapper instance = new MsgBoxPluginWrapper();
        public static MsgBoxPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Compared against the "eventType" field of the JSON that the plug-in passes to
        /// MsgBoxCallback.
        /// </summary>
        private const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        private const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        private const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        private const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";

        void Init()
        {
            try
            {
                SearchLogger.Log("");
                if (!bInit)
                {
                    msgboxPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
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
        /// Exceptions from creation, Init or Show are logged and swallowed, so a failed show leaves
        /// no visible box and raises no event.
        /// </summary>
        public void ShowMsgBox(string Type, JsonData jsonParam, RootLayout rootLayout, HidePopupcallback callback, string callerID = "")
        {
            try
            {
                Init();
                SearchLogger.Log("");
                msgBoxType = Type;
                param = jsonParam;
                if (msgboxPlugIn != null)
                {
                    bgView = rootLayout;
                    // Stored in the hidecallback field inherited from PopupBaseView; HideBgView
                    // invokes it later.
                    this.hidecallback = callback;
                    // Init comes before Show so the layout and callback are registered before the
                    // plug-in can raise events.
                    msgboxPlugIn.Init(bgView, callerID, MsgBoxCallback);
                    msgboxPlugIn.Show(jsonParam);
                }
                SearchLogger.Log("ShowMsgBox end.");
            }
            catch (Exception e)
            {
                SearchLogger.Log("ShowMsgBox exception = " + e.Message);
            }
        }

        private void HideMsgBox()
        {
            SearchLogger.Log("");
            if (msgboxPlugIn != null)
            {
                msgboxPlugIn.Hide(null);
            }
            SearchLogger.Log("HideMsgBox end.");
        }

        /// <summary>
        /// Stringifies obj and parses it as JSON. A missing index defaults to 0, and a missing
        /// message or buttonText defaults to empty.
        /// </summary>
        private void MsgBoxCallback(object sender, object obj)
        {
            SearchLogger.Log("obj : " + obj.ToString());
            JsonData jsonObject = JsonMapper.ToObject(obj.ToString());
            SearchLogger.Log("val = " + jsonObject?.ToString());
            if (jsonObject == null || jsonObject["eventType"] == null)
                return;

            string eventType = (string)jsonObject["eventType"];
            SearchLogger.Log("eventType = " + eventType);

            int buttonIndex = 0;
            if (jsonObject["FocusButtonIndex"] != null)
            {
                // The explicit cast expects an integer value in the JSON.
                buttonIndex = (int)jsonObject["FocusButtonIndex"];
                SearchLogger.Log("buttonIndex = " + buttonIndex);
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

            if (eventType == EVENT_MSGBOX_HIDDEN)
            {
                HideBgView();
                MsgBoxEvent paras = new MsgBoxEvent();
                // -1 marks a close without a button choice. It is sent under the same event id as
                // a click, so listeners tell them apart by index.
                paras.buttonIndex = -1;
                paras.msgBoxType = msgBoxType;
                paras.param = param;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, paras);
            }
            else if (eventType == EVENT_MSGBOX_SHOWN)
            {
                // The layout is refreshed and raised before being shown so the box appears above
                // other views.
                FunctionProvider.Instance.UpdateLayout(bgView);
                bgView.RaiseToTop();
                bgView.Show();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    SearchLogger.Log("paras.defaultfocus : " + buttonIndex);
                    StringBuilder stringBuilder = new StringBuilder();
					// For message "Line1\nLine2" and buttonText "OK", this speaks "Line1 Line2,OK
					// " followed by the button resource text.
					stringBuilder.Append(message.Replace("\n", " "))
                        .Append(",")
                        .Append(buttonText).Append(" ")
                        .Append(TextResources.Resources.COM_TV_SID_BUTTON)
                        ;
                    FunctionProvider.Instance.VoiceGuide(stringBuilder.ToString(), false);
                    SearchLogger.Log("VoiceGuide ~~~ : " + stringBuilder.ToString());
                }
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_FOCUS_CHANGED)
            {
                SearchLogger.Log("buttonIndex = " + buttonIndex);
                SearchLogger.Log("TTSOn = " + SystemSettingsWrapper.Instance.GetTtsSupport());

                // A negative index means no focused button, so nothing is spoken.
                if (buttonIndex >= 0 && SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    string srtRead = "";
                    srtRead = buttonText + " " + TextResources.Resources.COM_TV_SID_BUTTON;
                    FunctionProvider.Instance.VoiceGuide(srtRead, false);
                }
            }
            else if (eventType == EVENT_MSGBOX_BUTTON_CLICKED)
            {
                SearchLogger.Log("[StoreMessageBox] ButtonClicked index : " + buttonIndex);
                MsgBoxEvent option = new MsgBoxEvent();
                option.buttonIndex = buttonIndex;
                option.msgBoxType = msgBoxType;

                // The plug-in box is hidden before listeners receive the click. This branch does
                // not call the hide callback itself.
                HideMsgBox();
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, option);
            }
        }

        public void HideBgView()
        {
            hidecallback?.Invoke();
        }

        /// <summary>
        /// Despite the log text, execution continues when uninitialised. Both steps tolerate that:
        /// HideMsgBox checks the plug-in for null, and HideBgView uses a null-conditional invoke.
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
