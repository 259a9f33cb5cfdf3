// Stand-in for the platform API `Tizen.TV.Application`: requests to other apps are printed.
namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        public static void PauseApp(string appId)
        {
            Platform.Show("pause " + appId);
        }

        /// <summary>State changes of other apps; none are reported here.</summary>
        public static event global::System.EventHandler<AppStateChangeEventArgs> appStateChanged;

        public static int GetLastCallerPid(int pid) => Platform.GetInt("memory/appfw/last_caller_pid", 0);

        public static void SetProcessGroup(int ownerPid, int childPid)
        {
            Tizen.Log.Info("AppManager", $"process group {ownerPid} > {childPid}");
        }

        public static string GetFocusedAppId() => Platform.Get("memory/appfw/focused_appid", "");

        internal static void RaiseAppStateChanged(AppStateChangeEventArgs e) => appStateChanged?.Invoke(null, e);
    }

    public enum AppState { Created = 0, Running, Paused, Terminated }

    public class AppStateChangeEventArgs : global::System.EventArgs
    {
        public int Pid { get; set; }
        public AppState State { get; set; }
    }

    public enum Priority { Normal = 0, High, Monopoly }

    /// <summary>The app's priority: a request to the platform, printed as `priority LEVEL`.</summary>
    public static partial class AppContextExtension
    {
        public static void SetPriority(Priority priority)
        {
            Platform.Show("priority " + priority);
        }
    }
}

namespace Tizen.TV.Application
{
    public enum UIType { Main = 0, PartialScreen, Fullscreen, Mobile, XWD, Dex, Normal = Main, Command }

    /// <summary>The app's UI type as the window manager knows it.</summary>
    public static partial class AppContextExtension
    {
        private static readonly global::System.Collections.Generic.Dictionary<string, UIType> types = new global::System.Collections.Generic.Dictionary<string, UIType>();

        public static void SetUIType(UIType type) => types[Tizen.Applications.Application.Current?.ApplicationInfo.ApplicationId ?? ""] = type;
        public static UIType GetUITypeByApplicationId(string appId) => types.TryGetValue(appId ?? "", out var t) ? t : UIType.Main;
    }

}
