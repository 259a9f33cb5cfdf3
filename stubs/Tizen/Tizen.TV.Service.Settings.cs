// Stand-in for the platform API `Tizen.TV.Service.Settings`, written from its callers in this repo.
using System.Linq;

namespace Tizen.TV.Service.Settings
{
    internal static class NamespaceMarker { }

    /// <summary>The TV menu: items an app locks while it is in front (kept in `memory/settings/disabled_items`;
    /// printed as `menu-lock APP ITEMS` and `menu-unlock APP`).</summary>
    public static class Settings
    {
        private static readonly global::System.Collections.Generic.Dictionary<string, string[]> disabled = new global::System.Collections.Generic.Dictionary<string, string[]>();

        public static int DisableItemsByList(string[] items, int count, string appName)
        {
            disabled[appName] = items;
            Platform.Set("memory/settings/disabled_items", string.Join(",", disabled.Values.SelectMany(v => v)));
            Platform.Show("menu-lock " + appName + " " + string.Join(",", items.Take(count)));
            return 0;
        }

        public static int RemoveDisabledItemsByAppname(string appName)
        {
            if (disabled.Remove(appName))
            {
                Platform.Show("menu-unlock " + appName);
            }
            Platform.Set("memory/settings/disabled_items", string.Join(",", disabled.Values.SelectMany(v => v)));
            return 0;
        }
    }
}
