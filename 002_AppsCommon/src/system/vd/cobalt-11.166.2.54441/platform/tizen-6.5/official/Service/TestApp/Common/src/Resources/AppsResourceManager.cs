/*
 * Builds absolute paths to image and resource files without checking that the files exist. Two
 * helpers use a fixed 1080 image folder in another application's shared data, one uses the system
 * image folder, and one asks ResourceUtility for a 1080-size common resource path.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsResourceManager
    {
        public static string GetImagePath()
        {
            // Ends with a slash so partial paths can be appended directly, e.g. "icon.png" gives
            // ".../images/1080/icon.png".
            string commonImageResourcePath = "/opt/usr/apps/com.quavilor.tv.store/shared/images" + "/1080/";
            return commonImageResourcePath;
        }

        public static string GetImagePath(string partialPath)
        {
            string commonImageResourcePath = "/opt/usr/apps/com.quavilor.tv.store/shared/images" + "/1080/" + partialPath;
            return commonImageResourcePath;
        }

        public static string GetCommonImagePath(string partialPath)
        {
            // A separator is inserted here, so partialPath should not begin with one.
            string commonImageResourcePath = "/usr/share/resources/image" + "/" + partialPath;
            return commonImageResourcePath;
        }

        public static string GetCommonResourcePath(string name)
        {
            AppsCommonLogger.Debug("GetCommonResourcePath name = " + name);
            string resourcePath = "";
            resourcePath = ResourceUtility.GetCommonResourcePath(name, ResourceUtility.ResourceSizes.Size1080);
            AppsCommonLogger.Debug("GetCommonResourcePath resourcePath = " + resourcePath);
            return resourcePath;
        }
    }
}
