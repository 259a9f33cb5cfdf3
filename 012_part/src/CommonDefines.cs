/*
 * Shared string constants for the popup plugin. They hold the popup's view name and type tag, and
 * the eventType values that NetErrorPopupView puts into each callback payload so the host can tell
 * shown, focus, click and hidden events apart.
 */
namespace Tizen.TV.Service.NetErrorPopup
{
    public static class CommonDefines
    {
        public const string NAME_POPUP_NETERROR = "NetErrorPopup";
        public static readonly string NetErrorPopupPluginVersion = "3.22.09230";

        public const string POPUP_TYPE = "NetErrorPopup";

        public const string EVENT_NET_ERROR_POPUP_HIDDEN = "event_net_error_popup_hidden";
        public const string EVENT_NET_ERROR_POPUP_SHOWN = "event_net_error_popup_shown";
        public const string EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED = "event_net_error_popup_button_focus_changed";
        public const string EVENT_NET_ERROR_POPUP_BUTTON_CLICKED = "event_net_error_popup_button_clicked";
    }
}
