/*
 * Tile view whose main image comes from the item's lock check and the image cache, and whose
 * main-page readiness check is passed to the shared helper.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class UGThumbView : ThumbBaseView
    {
        public UGThumbView() : base("C_ImageTileBasic_01")
        {
        }

        protected override string GetMainImagePath()
        {
            var path = itemData.GetImageForLock(itemData);
            // The content-lock placeholder is returned as it is; any other path is replaced by its
            // cached copy.
            if (path != ResourceManager.CONTENTLOCK)
                path = ImageCachePluginWrapper.Instance.GetCachedImagePath(path);

            return path;
        }

        protected override void CheckMainPageReady()
        {
            CommonFunction.CheckMainPageReady();
        }
    }
}
