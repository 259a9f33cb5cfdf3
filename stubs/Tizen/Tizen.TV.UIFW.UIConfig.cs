// Stand-in for the platform API `Tizen.TV.UIFW.UIConfig`: resource paths of an app and of the shared theme.
using System.IO;
using System.Linq;

namespace Tizen.TV.UIFW.UIConfig
{
    public static class ResourceUtility
    {
        public enum ResourceSizes { _1080, Size1080 = _1080 }

        public static string GetResourcePath(string appId, string path)
        {
            return Tizen.Applications.Application.Current.DirectoryInfo.Resource + path;
        }

        public static string GetCommonResourcePath(string name, ResourceSizes size = ResourceSizes._1080)
        {
            return Path.Combine(global::System.AppContext.BaseDirectory, "res", "common", name);
        }
    }

    public enum UIDirection { LEFT_TO_RIGHT, RIGHT_TO_LEFT }

    /// <summary>The UI direction follows the menu language (`db/menu_widget/language`).</summary>
    public class SystemProperty
    {
        public static SystemProperty Instance { get; } = new SystemProperty();

        public UIDirection UIDirection => new[] { "ar", "fa", "he", "ur" }.Contains((Platform.Get("db/menu_widget/language") ?? "").Split('_')[0]) ? UIDirection.RIGHT_TO_LEFT : UIDirection.LEFT_TO_RIGHT;
    }
}
