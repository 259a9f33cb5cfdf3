// Stand-in for the platform API `Tizen.TV.Application`: requests to other apps are printed.
namespace Tizen.TV.Application
{
    public static class AppManagerExtension
    {
        public static void PauseApp(string appId)
        {
            Platform.Show("pause " + appId);
        }
    }
}

namespace Tizen.TV.Application
{
    public enum UIType { Main = 0, PartialScreen, Fullscreen, Mobile, XWD, Dex }

    /// <summary>The app's UI type as the window manager knows it.</summary>
    public static class AppContextExtension
    {
        private static readonly global::System.Collections.Generic.Dictionary<string, UIType> types = new global::System.Collections.Generic.Dictionary<string, UIType>();

        public static void SetUIType(UIType type) => types[Tizen.Applications.Application.Current?.ApplicationInfo.ApplicationId ?? ""] = type;
        public static UIType GetUITypeByApplicationId(string appId) => types.TryGetValue(appId ?? "", out var t) ? t : UIType.Main;
    }
}
