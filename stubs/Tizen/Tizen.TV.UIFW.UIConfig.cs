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

}

namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>Whether the app takes pointer (mouse) input; only kept.</summary>
    public static class UIConfig
    {
        public enum PointingMode { PointingModeNone = 0, PointingModeProvide, MultiPointing, FMS = MultiPointing }
        public static PointingMode SupportPointingMode { get; set; }
    }

    public static class Module { }
}
