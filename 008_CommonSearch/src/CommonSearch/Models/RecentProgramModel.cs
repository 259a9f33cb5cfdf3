/*
 * Program tile for the recent list; it gets the recent view type even when the program proved
 * unavailable.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class RecentProgramModel : ProgramModel
    {
        public RecentProgramModel(SafeJsonElement model)
            : base(model)
        {
            itemViewType = (int)CommonDefine.ViewType.VIEW_TYPE_RECENT_PROGRAM;
        }
    }
}
