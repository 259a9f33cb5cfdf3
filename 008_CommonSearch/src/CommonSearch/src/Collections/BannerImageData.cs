/*
 * Takes a banner image URL and tag from a JSON element. When the URL is non-empty and the image
 * cache gives back the URL itself as its cached path, it registers that URL with the image cache.
 */
using System;

namespace Tizen.TV.Service.CommonSearch
{
    class BannerImageData
    {
        public String bannerImageUrl;
        public String bannerImageTag;
        public BannerImageData(SafeJsonElement data)
        {
            bannerImageUrl = (string)data["banner_image_url"];
            bannerImageTag = (string)data["banner_image_tag"];
            if(string.IsNullOrEmpty(bannerImageUrl) == false
                && ImageCachePluginWrapper.Instance.GetCachedImagePath(bannerImageUrl) == bannerImageUrl)
            {
                ImageCachePluginWrapper.Instance.AddImage(bannerImageUrl, true);
            }
        }
    }
}
