/*
 * Apps tile for the recent list: parsing is unchanged, and only the view type differs.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class RecentAppsModel : AppsModel
    {
        public RecentAppsModel(SafeJsonElement model)
            : base(model)
        {
            itemViewType = (int)CommonDefine.ViewType.VIEW_TYPE_RECENT_APP;
        }
    }
}
