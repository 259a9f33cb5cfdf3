/*
 * Holds the application IDs that the launch helpers pass to AppLauncher, such as those of the
 * quick settings, function OSD, quick panel, alert popup and voice apps.
 */
namespace QuickLaunch.System.AppLaunch
{
    static class AppLaunchConstants
    {
        public static string FunctionOSDAppID = "org.tizen.function-osd";
        public static string SmartThingsQuickPanelAppID = "com.quavilor.tv.stpreview-quickpanel";
        public static string QuickSettingAppID = "com.quavilor.tv.quicksetting";
        public static string NetworkSettingAppID = "org.tizen.NetworkSetting-Tizen";
        public static string SmartHubConnectionTestAppID = "org.tizen.smarthub-connection-test";
        public static string AlertSysPopupAppID = "org.tizen.alert-syspopup";
        public static string VoiceAppID = "org.tizen.voice-app";
    }
}
