// Replacement for the platform plug-in SAFMessageBoxPlugin, written from its callers here (001, 003, 008 and 009 MsgBoxPluginWrapper).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;

namespace Stubs.Plugins
{
    /// <summary>
    /// A message box with the title, text and buttons of the JSON given to Show. It reports
    /// event_msgbox_shown / _button_focus_changed / _button_clicked / _hidden to the Init callback;
    /// the caller hides it after a click, Back or the timer hides it by itself.
    /// </summary>
    public class SAFMessageBoxPlugin : PopupPlugIn
    {
        public const string EVENT_MSGBOX_HIDDEN = "event_msgbox_hidden";
        public const string EVENT_MSGBOX_SHOWN = "event_msgbox_shown";
        public const string EVENT_MSGBOX_BUTTON_FOCUS_CHANGED = "event_msgbox_button_focus_changed";
        public const string EVENT_MSGBOX_BUTTON_CLICKED = "event_msgbox_button_clicked";

        private List<string> buttonList = new List<string>();
        private int focusTimes = -1;

        public override void Show(object viewinfo = null)
        {
            info = viewinfo == null ? new JObject() : JObject.Parse(viewinfo.ToString());
            PluginLogger.I("data = " + info.ToString(Newtonsoft.Json.Formatting.None));
            RemovePopup();

            int buttonNum = 0;
            if (info["buttonNum"] != null)
            {
                buttonNum = (int)info["buttonNum"];
            }
            else
            {
                while (info["button" + buttonNum + "Text"] != null)
                {
                    buttonNum++;
                }
            }
            buttonList.Clear();
            for (int i = 0; i < buttonNum; i++)
            {
                buttonList.Add(info["button" + i + "Text"]?.ToString() ?? "");
            }
            int defaultFocus = info["defaultFocus"] != null ? (int)info["defaultFocus"] : 0;
            defaultFocus = Math.Max(0, Math.Min(defaultFocus, buttonList.Count - 1));
            mSeconds = info["timer"] != null ? (uint)info["timer"] : 60 * 1000;

            popup = new PopupBottom(info["preset"]?.ToString() ?? "P_PopupBasicBottom_01");
            popup.Name = "SAFMessageBox";
            popup.TitleText = info["title"]?.ToString() ?? "";
            popup.MessageText = info["message"]?.ToString() ?? "";
            popup.ButtonCount = buttonList.Count;
            for (int i = 0; i < buttonList.Count; i++)
            {
                popup.SetButtonText(i, buttonList[i]);
            }
            popup.ButtonEvent += ButtonEventHandler;
            popup.KeyEvent += PopupKeyEventHandler;
            parent?.Add(popup);
            focusTimes = -1;
            popup.FocusedButtonIndex = defaultFocus;
            FocusManager.Instance.SetCurrentFocusView(popup);
            StartTimer();

            JObject param = NewEvent(EVENT_MSGBOX_SHOWN);
            param["title"] = popup.TitleText;
            param["message"] = popup.MessageText;
            param["FocusButtonIndex"] = defaultFocus;
            param["buttonText"] = buttonList.Count > 0 ? buttonList[defaultFocus] : "";
            if (info["preset"] != null)
            {
                param["preset"] = info["preset"];
            }
            callback?.Invoke(this, param);
        }

        public override void Hide(object viewinfo = null)
        {
            PluginLogger.I("");
            StopTimer();
            if (RemovePopup())
            {
                callback?.Invoke(this, NewEvent(EVENT_MSGBOX_HIDDEN));
            }
        }

        private JObject NewEvent(string eventType)
        {
            JObject param = new JObject();
            param["eventType"] = eventType;
            param["popupType"] = info["popupType"]?.ToString() ?? "";
            param["FocusButtonIndex"] = popup?.FocusedButtonIndex ?? 0;
            param["message"] = popup?.MessageText ?? "";
            param["buttonText"] = "";
            if (info["userParam"] != null)
            {
                param["userParam"] = info["userParam"];
            }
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
            return true;
        }

        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.ButtonFocusChanged)
            {
                StartTimer();
                // The first focus event is the default focus, reported with "shown".
                if (++focusTimes > 0)
                {
                    JObject param = NewEvent(EVENT_MSGBOX_BUTTON_FOCUS_CHANGED);
                    param["FocusButtonIndex"] = e.ButtonIndex;
                    param["buttonText"] = buttonList[e.ButtonIndex];
                    callback?.Invoke(this, param);
                }
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                PluginLogger.I("clicked " + e.ButtonIndex);
                JObject param = NewEvent(EVENT_MSGBOX_BUTTON_CLICKED);
                param["FocusButtonIndex"] = e.ButtonIndex;
                param["buttonText"] = buttonList[e.ButtonIndex];
                callback?.Invoke(this, param);
            }
        }

        private bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                Hide();
                return true;
            }
            return false;
        }
    }
}
