/*
 * Feeds a FLUX grouped list with items held as a list of groups, each group a list of IDATA. It
 * creates a COMP tile for each item view and binds it to the matching item. The mutators edit the
 * nested lists in place and then raise the matching Notify call so the view refreshes. The data
 * accessors and mutators check the range first and do nothing on a bad index.
 */
using System.Linq;
using System.Collections.Generic;

namespace CSServiceProvider
{
    internal class ListVBridge<IDATA, COMP> : Tizen.TV.FLUX.Component.Bridge where IDATA : class where COMP : ListVTile<IDATA>, new()
    {
        /// <summary>
        /// The outer list holds groups and the inner lists hold items. The lists passed in are
        /// stored by reference, so edits here also change the caller's lists, and the caller's own
        /// edits reach the view without any Notify call.
        /// </summary>
        private List<List<IDATA>> mDatas;
        internal bool GroupDividerEnabled { get; set; } = false;

        internal bool ItemDividerEnabled { get; set; } = true;

        internal bool CustomDividerEnabled { get; set; } = false;

        public ListVBridge(List<List<IDATA>> datas)
        {
            mDatas = datas;
        }
        /// <summary>
        /// Wraps a flat list as the single group 0, so callers of this form always pass groupIndex
        /// 0.
        /// </summary>
        public ListVBridge(List<IDATA> datas)
        {
            Log.Err();
            mDatas = new List<List<IDATA>>() { datas };
        }
        /// <summary>
        /// Empties the lists without notifying and drops them; after this every count reads 0 and
        /// every index check fails.
        /// </summary>
        public void Clear()
        {
            ClearData(false);
            mDatas = null;
        }

        /// <summary>
        /// Builds a new COMP on each request and ignores viewType, so all items share one tile
        /// type.
        /// </summary>
        public override Tizen.TV.FLUX.Component.Component OnCreateItemView(string viewType)
        {
            Log.Err();
            COMP tile = new COMP();
            return tile;
        }

        public override void OnBindItemView(Tizen.TV.FLUX.Component.Component itemView, int groupIndex, int itemIndex)
        {
            Log.Err($"groupIndex={groupIndex},itemIndex={itemIndex}");
            // Guards against the view asking for an index that an earlier removal or reset has
            // made stale.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                Log.Err("invalid index.");
                return;
            }
            IDATA data = mDatas[groupIndex][itemIndex];
            // Views that are not COMP are left unbound.
            if (itemView is COMP)
            {
                Log.Err("call OnBindItemView.");
                (itemView as COMP)?.OnBindItemView(data);
            }
        }

        public override void OnDestroyItemView(Tizen.TV.FLUX.Component.Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        /// <summary>
        /// Returns the same fixed size for every item, whatever its index or state.
        /// </summary>
        public override Tizen.TV.FLUX.UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new Tizen.TV.FLUX.UnitSize(-1, 11);
        }

        public int GetTotalCount()
        {
            // A null outer list gives 0 and null groups count as 0; for example, groups of 3 and 2
            // items give 5.
            return mDatas?.Sum(group => group?.Count ?? 0) ?? 0;
        }

        public override int GetGroupCount()
        {
            if (mDatas != null)
            {
                return mDatas.Count;
            }
            else
            {
                return 0;
            }
        }

        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }
            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// A title is added only when there are at least two groups, with text such as "Group1" for
        /// index 1. Dictionary.Add throws if the map already holds one of these keys.
        /// </summary>
        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            if (mDatas?.Count > 1)
            {
                propertyMap.Add("Text", "Group" + groupIndex);
                propertyMap.Add("UnitSizeHeight", 6);
                propertyMap.Add("PointSize", Tizen.TV.FLUX.Component.Constant.T28);
                propertyMap.Add("ThemeTextColorChip", "CC_Basic170");
                propertyMap.Add("TextWeight", "QuavilorOneUI_500");
            }
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            return GroupDividerEnabled;
        }

        /// <summary>
        /// Every item in a valid group gets the same flag, and an invalid group index gets no
        /// divider.
        /// </summary>
        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return false;
            }
            return ItemDividerEnabled;
        }

        public void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
            // The map is left unchanged unless CustomDividerEnabled is set.
            if (CustomDividerEnabled)
            {
                propertyMap.Add("UnitSizeWidth", 40);
                propertyMap.Add("MainColorChip", "CC_Point5100");
                propertyMap.Add("SubColorChip", "CC_Point340");
            }
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex >= 0 && groupIndex < GetGroupCount())
            {
                return true;
            }
            return false;
        }
        public bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            // The group is checked indirectly: GetItemCount returns 0 for a bad group, so no
            // itemIndex passes.
            if (itemIndex >= 0 && itemIndex < GetItemCount(groupIndex))
            {
                return true;
            }
            return false;
        }

        internal IDATA GetData(int groupIndex, int itemIndex)
        {
            // Returns null for an out-of-range index, since IDATA is a class, so callers must
            // check the result.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return default;
            }
            return mDatas[groupIndex][itemIndex];
        }
        internal void AddData(int groupIndex, IDATA data)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }
            mDatas[groupIndex].Add(data);
            NotifyDataAdded(groupIndex, 1);
        }
        internal void AddData(int groupIndex, List<IDATA> datas)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }
            // The notification carries the size of the added list; a null list throws from
            // AddRange.
            mDatas[groupIndex].AddRange(datas);
            NotifyDataAdded(groupIndex, datas.Count);
        }
        internal void InsertData(int groupIndex, int itemIndex, IDATA data)
        {
            // itemIndex must name an existing item, so inserting at position Count, or into an
            // empty group, is rejected; use AddData to append.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }
            mDatas[groupIndex].Insert(itemIndex, data);
            NotifyDataInserted(groupIndex, itemIndex, true);
        }

        internal void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // Both ends must lie inside the group. With 5 items, fromIndex 3 and removeNum 2 pass
            // (3+2=5), but removeNum 3 is rejected.
            if (!IsValidItemIndex(groupIndex, fromIndex) || fromIndex + removeNum > GetItemCount(groupIndex))
            {
                return;
            }
            mDatas[groupIndex].RemoveRange(fromIndex, removeNum);
            NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }

        internal void ResetData(List<List<IDATA>> datas)
        {
            // The old lists are emptied without their own notify, so only one reset notification
            // goes out.
            ClearData(false);
            mDatas = datas;
            NotifyDataReset();
        }
        internal void ResetData(List<IDATA> datas)
        {
            // The old groups are cleared and removed first, so the flat list becomes group 0 of
            // the same outer list object.
            ClearData(false);
            if (mDatas == null)
            {
                mDatas = new List<List<IDATA>>();
            }
            mDatas.Add(datas);
            NotifyDataReset();
        }
        internal void ClearData()
        {
            ClearData(true);
        }
        private void ClearData(bool notify)
        {
            if (mDatas == null)
            {
                return;
            }
            // The inner lists are cleared before the outer one, which also empties item lists the
            // caller may still hold.
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();
            if (notify)
            {
                NotifyDataReset();
            }
        }
    }
}
