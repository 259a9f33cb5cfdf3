// Replacement for the platform's message box plug-in `SAFMessageBoxPlugin`: Show(info) shows a popup with the
// info's title, message and buttons (button0Text.., buttonNum, defaultFocus) in the caller's view; Left/Right move
// between the buttons; OK reports event_msgbox_button_clicked with the button index, Back event_msgbox_hidden.
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;

namespace SAFMessageBoxPlugin
{
    public class MessageBoxPlugin : UIPlugIn
    {
        private FluxView parent;
        private UIPlugInEventHandler callback;
        private PopupBottom popup;
        private int popupType;

        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            parent = parentView;
            this.callback = callback;
        }

        public override void Show(object viewinfo = null)
        {
            Hide();
            var info = JsonNode.Parse(viewinfo?.ToString() ?? "{}") as JsonObject ?? new JsonObject();
            popupType = (int?)info["popupType"] ?? 0;
            popup = new PopupBottom(info["preset"]?.ToString() ?? "P_PopupSmallBottom_01", "MessageBox")
            {
                TitleText = info["title"]?.ToString(),
                MessageText = info["message"]?.ToString(),
                ButtonCount = (int?)info["buttonNum"] ?? 1,
            };
            for (int i = 0; i < popup.ButtonCount; i++)
            {
                popup.SetButtonText(i, info["button" + i + "Text"]?.ToString());
            }
            popup.ButtonEvent += (s, e) =>
            {
                if (e.EventType == PopupBase.EventTypes.SelectEvent)
                {
                    Report("event_msgbox_button_clicked", e.ButtonIndex);
                }
            };
            popup.KeyEvent += (s, e) =>
            {
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
                {
                    Report("event_msgbox_hidden", popup.FocusedButtonIndex);
                    return true;
                }
                return false;
            };
            if (parent != null)
            {
                parent.Add(popup);
            }
            else
            {
                Window.Instance.Add(popup);
            }
            FocusManager.Instance.SetCurrentFocusView(popup);
            popup.FocusedButtonIndex = (int?)info["defaultFocus"] ?? 0;
            Report("event_msgbox_shown", popup.FocusedButtonIndex);
        }

        public override void Hide(object viewinfo = null)
        {
            if (popup != null)
            {
                popup.Unparent();
                popup.Dispose();
                popup = null;
            }
        }

        private void Report(string eventType, int buttonIndex)
        {
            var data = new JsonObject { ["eventType"] = eventType, ["popupType"] = popupType, ["FocusButtonIndex"] = buttonIndex };
            callback?.Invoke(this, data.ToJsonString());
        }
    }
}
