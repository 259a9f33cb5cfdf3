/*
 * Singleton front for an image-cache utility plugin used for recent-selection images. It loads the
 * plugin and gives it a storage directory when built, then passes image URLs to it by API name.
 * Lookups fall back to the original URL, so a non-empty URL passed in always comes back as a
 * non-empty string.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.UtilityCenter.SAF;
using Dynamicloader = Tizen.TV.Service.SAFSdk.Dynamicloader.SAFDynamicLoader;

namespace Tizen.TV.Service.CommonSearch
{
    /*
    * RecentSelectionImageCache warpper ImageCachePlugin for CommonSearch
    */
    public class RecentSelectionImageCache
    {
        private static readonly RecentSelectionImageCache instance = new RecentSelectionImageCache();

        private IUtilityPlugInBase plugIn = null;
        private static readonly int MAX_CACHE_IMAGE_COUNT = 20;
        private int imageCountLimit = CommonDefine.IMAGE_CACHE_COUNT;

        public static RecentSelectionImageCache Instance => instance;

        private RecentSelectionImageCache()
        {
            Init();
        }

        /// <summary>
        /// Public, so it can be called again. Exceptions from creating the plugin or from InitEnv
        /// are only logged, and plugIn keeps whatever was assigned before the throw.
        /// </summary>
        public void Init()
        {
            SearchLogger.Log();
            try
            {
                plugIn = FunctionProvider.UnsafeCreateUtiliyPlugin("/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFImageCachePlugin.dll", "Tizen.TV.Service.ImageCachePlugin.ImageCachePlugin");

                plugIn?.CallAPI("InitEnv", "/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/RecentSelectionImageCache", 1024, 5120, 20);
            }
            catch (Exception e)
            {
                SearchLogger.E("Create ImageCahcePlugin error " + e.Message);
            }
        }

        /// <summary>
        /// The return value only means a plugin is loaded: an exception from AddImage is logged and
        /// true is still returned.
        /// </summary>
        public bool AddImage(string url, bool save)
        {
            SearchLogger.Log("url = " + url);
            if (plugIn != null)
            {
                try
                {
                    plugIn?.CallAPI("AddImage", url, save);
                }
                catch (Exception e)
                {
                    SearchLogger.E("Exception: " + e.Message);
                }
                return true;
            }

            return false;
        }

        public string GetCachedImagePath(string url)
        {
            SearchLogger.Log("url = " + url);
            string cachedUrl = url;
            if (plugIn != null)
            {
                cachedUrl = plugIn?.CallAPI("GetCachedImagePath", url)?.ToString();
                SearchLogger.Log("cachedUrl = " + cachedUrl);
            }

            // When the plugin is missing, or returns null or an empty string, the URL passed in is
            // returned unchanged.
            if (string.IsNullOrEmpty(cachedUrl))
            {
                cachedUrl = url;
            }
            return cachedUrl;
        }

    }
}
