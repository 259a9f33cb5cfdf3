/*
 * RegionAndCityList is a shared instance holding region and city selection indices, which start at
 * -1 for no selection. CSSPList is a ListV with a fixed maximum size, a separate minimum size, and
 * a focus-gain override that does nothing.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public class RegionAndCityList
    {
        public static RegionAndCityList Instance { get; } = new RegionAndCityList();
        public int nRegSelectIndex;
        public int nCitySelectIndex;

        private List<int> vRegionName = new List<int>();
        private Dictionary<int, List<SingleLineTextItemData>> map = new Dictionary<int, List<SingleLineTextItemData>>();

        /// <summary>
        /// Both indices start at -1, meaning nothing is selected.
        /// </summary>
        public RegionAndCityList()
        {
            nRegSelectIndex = -1;
            nCitySelectIndex = -1;
            vRegionName.Clear();
            map.Clear();
        }
    }

    public class CSSPList : ListV
    {
        /// <summary>
        /// The given size is used as both the current and the maximum size, so the list cannot grow
        /// beyond it.
        /// </summary>
        public CSSPList(UnitSize size, UnitSize minsize, string preset = "P_ListV_01") : base(preset)
        {
            UnitSize = size;
            MaximumUnitSize = size;
            MinimumUnitSize = minsize;
        }

        /// <summary>
        /// Overrides the base behavior with no action when the list gains focus.
        /// </summary>
        public override void OnFocusGained()
        {
        }

        private void OnListEvent(object sender, ListEventArgs e)
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/PopupListV.cs", "Dispose", 51);
            base.Dispose(type);
        }
    }
}
