/*
 * A recent-app tile that keeps AppsThumbView's app-state lock badge. It loads its main image
 * through the recent-selection image cache and reports readiness through
 * CommonFunction.CheckMainPageReady.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class RecentAppsThumbView : AppsThumbView
    {
        public RecentAppsThumbView()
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
