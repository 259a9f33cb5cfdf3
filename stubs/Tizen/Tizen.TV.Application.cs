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

    public enum UIType { Normal = 0, Command }

    public static class AppContextExtension
    {
        internal static UIType Current;
        public static void SetUIType(UIType type) => Current = type;
    }
}
