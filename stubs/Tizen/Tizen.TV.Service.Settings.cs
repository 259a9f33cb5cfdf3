// Stand-in for the platform API `Tizen.TV.Service.Settings`, written from its callers in this repo.

namespace Tizen.TV.Service.Settings
{
    internal static class NamespaceMarker { }

    /// <summary>The TV menu: items an app greys out while it is in front, printed as `menu-disable APP ITEM,...`
    /// and `menu-enable APP`.</summary>
    public static class Settings
    {
        private static readonly global::System.Collections.Generic.Dictionary<string, string[]> disabled = new global::System.Collections.Generic.Dictionary<string, string[]>();

        public static int DisableItemsByList(string[] items, int count, string appName)
        {
            disabled[appName] = items;
            Platform.Show("menu-disable " + appName + " " + string.Join(",", items, 0, count));
            return 0;
        }

        public static int RemoveDisabledItemsByAppname(string appName)
        {
            if (disabled.Remove(appName))
            {
                Platform.Show("menu-enable " + appName);
            }
            return 0;
        }
    }
}
