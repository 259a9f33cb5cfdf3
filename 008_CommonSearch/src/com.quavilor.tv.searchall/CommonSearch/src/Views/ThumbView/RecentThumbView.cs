/*
 * A generic recent-selection tile over the basic image tile. Its main image path is looked up in
 * the recent-selection image cache, and the main-page readiness check is handed to CommonFunction.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class RecentThumbView : ThumbBaseView
    {
        public RecentThumbView() : base("C_ImageTileBasic_01")
        {
        }

        protected override string GetMainImagePath()
        {
            return RecentSelectionImageCache.Instance.GetCachedImagePath(itemData.imagePath);
        }

        protected override void CheckMainPageReady()
        {
            CommonFunction.CheckMainPageReady();
        }
    }
}
