/*
 * Lifestyle tile for the recent list: base parsing is kept, and only the view type differs.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class RecentLifeStyleModel : LifeStyleModel
    {
        public RecentLifeStyleModel(SafeJsonElement model)
            : base(model)
        {
            itemViewType = (int)CommonDefine.ViewType.VIEW_TYPE_RECENT_LIFESTYLE;
        }
    }
}
