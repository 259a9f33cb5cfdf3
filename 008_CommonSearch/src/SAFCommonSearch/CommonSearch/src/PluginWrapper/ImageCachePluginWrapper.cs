/*
 * Provides image caching through a utility plug-in that is loaded from a DLL path, with one shared
 * instance whose constructor runs Init. Init loads the plug-in and sets up its cache environment;
 * if loading fails, plugIn stays null and every method falls back to a no-op or returns its input.
 * AddImage(url) counts down a per-Init limit and queues only URLs that are not cached yet.
 * AddImageList then sends the whole queue in one call. GetCachedImagePath returns the input URL
 * when nothing is cached, and the other methods rely on that equality to tell "not cached" apart.
 */
using LitJson;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    public class ImageCachePluginWrapper
    {
        /// <summary>
        /// Null when creation returned nothing or threw; each method checks it before calling into
        /// the plug-in.
        /// </summary>
        Tizen.TV.Service.SAFSdk.IUtilityPlugInBase plugIn;
        /// <summary>
        /// Created by the static initializer, so Init runs once, the first time the class is used.
        /// </summary>
        static ImageCachePluginWrapper instance = new ImageCachePluginWrapper();
        private ImageCachePluginWrapper()
        {
            Init();
        }

        public static ImageCachePluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// URLs collected by AddImage(url) for one batched AddImageList call; only Init clears it.
        /// </summary>
        List<string> imageUrlList = new List<string>();
        /// <summary>
        /// How many more AddImage(url) calls may be accepted; it is decremented per accepted call
        /// and reset by Init.
        /// </summary>
        int imageCountLimit = CommonDefine.IMAGE_CACHE_COUNT;
        /// <summary>
        /// Public and re-runnable: each call empties the queue, restores the limit and loads the
        /// plug-in again, replacing plugIn.
        /// </summary>
        public void Init()
        {
            SearchLogger.Log("");
            imageUrlList.Clear();
            imageCountLimit = CommonDefine.IMAGE_CACHE_COUNT;

            try
            {
                plugIn = FunctionProvider.UnsafeCreateUtiliyPlugin("/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFImageCachePlugin.dll", "Tizen.TV.Service.ImageCachePlugin.ImageCachePlugin");
                // The null-conditional skips environment setup when creation returned null; the
                // numeric arguments are passed through as given.
                plugIn?.CallAPI("InitEnv", "/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/ImageCache", 1024, 5120, 50);
            }
            catch (Exception e)
            {
                SearchLogger.E("Create ImageCahcePlugin error " + e.Message);
            }
        }

        /// <summary>
        /// Sends one URL at once. It returns true whenever a plug-in exists, even if the call
        /// threw, and false only when there is no plug-in.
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

        /// <summary>
        /// With the limit at 2, the first two calls return true and the third returns false. A call
        /// counts against the limit even when the URL is already cached and so not queued.
        /// </summary>
        public bool AddImage(string url)
        {
            SearchLogger.Log("imageCountLimit = " + imageCountLimit);
            if (plugIn != null && imageCountLimit > 0)
            {
                imageCountLimit--;

                // Equality means GetCachedImagePath fell back to the input, so only uncached URLs
                // are queued.
                if (GetCachedImagePath(url) == url)
                    imageUrlList.Add(url);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true whenever a plug-in exists, whether or not anything was queued or the call
        /// threw.
        /// </summary>
        public bool AddImageList()
        {
            if (plugIn != null)
            {
                if (imageUrlList.Count > 0)
                {
                    SearchLogger.Log("Cache images");
                    try
                    {
                        plugIn?.CallAPI("AddImageList", imageUrlList, true);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.E("Exception: " + e.Message);
                    }
                }
                return true;
            }
            return false;
        }

        public string GetCachedBannerImagePath()
        {
            string val = SearchStorage.Instance.GetItem("banner_image");
            SearchLogger.Log("bannerImageUrl = " + val);

            if (string.IsNullOrEmpty(val))
                return null;

            string cachedUrl = GetCachedImagePath(val);
            // An unchanged result means there is no cached copy, so the caller gets null rather
            // than the remote URL.
            if(cachedUrl == val)
            {
                SearchLogger.Log("image didn't cached : " + val);
                return null;
            }

            return cachedUrl;
        }

        /// <summary>
        /// With no plug-in, or a null or empty plug-in result, the input URL comes back unchanged.
        /// Exceptions from the plug-in call are not caught here.
        /// </summary>
        public string GetCachedImagePath(string url)
        {
            SearchLogger.Log("url = " + url);
            string cachedUrl = url;
            if (plugIn != null)
            {
                cachedUrl = plugIn.CallAPI("GetCachedImagePath", url)?.ToString();
                SearchLogger.Log("cachedUrl = " + cachedUrl);
            }
            if (string.IsNullOrEmpty(cachedUrl))
            {
                cachedUrl = url;
            }

            return cachedUrl;
        }

        /// <summary>
        /// Not wrapped in try, so a plug-in exception reaches the caller.
        /// </summary>
        public void SaveCacheInfo()
        {
            SearchLogger.Log("");
            if (plugIn != null)
            {
                plugIn.CallAPI("SaveCacheInfo");
            }
        }
    }
}
