/*
 * A recent-game tile that keeps GameThumbView's rating lock icon. It takes its image from the
 * recent-selection cache by image path and reports readiness through
 * CommonFunction.CheckMainPageReady.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class RecentGameThumbView : GameThumbView
    {
        public RecentGameThumbView()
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
