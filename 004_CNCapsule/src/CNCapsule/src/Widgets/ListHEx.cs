/*
 * A horizontal list whose items come from a one-group bridge. IoT lists use IOTItemView, loaded
 * with the raw item; other types get a fixed 70 by 16 unit cell into which GridViewBridge builds
 * the item view. The list also moves focus a page at a time, in steps of ItemsPerPage, which is
 * derived from the screen width, starting from the focused item index reported by the base list.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Horizontal list of the choosers: IoT devices are IOTItemViews, the other choosers the text items of GridViewBridge.
    /// </summary>
    class ListHEx : ListH
    {
        private readonly CommonDefine.ListType listType;
        private List<object> data;

        public ListHEx(CommonDefine.ListType listType, string style) : base(style)
        {
            this.listType = listType;
        }

        /// <summary>
        /// Cells are 70 units wide, so this is how many fit across the screen, with a minimum of 1;
        /// for example, a width of 192 units gives 2.
        /// </summary>
        public int ItemsPerPage => global::System.Math.Max(1, CommonDefine.UI.SCREEN_WIDTH_UNIT / 70);

        public void CreateBridge(List<object> items)
        {
            data = items;
            SetBridge(new ListHExBridge(listType, items));
        }

        public void ResetData()
        {
            GetBridge()?.NotifyDataReset();
        }

        public void GetFocusedItemIndex(out int pageIndex, out int itemIndex)
        {
            // The base group index is discarded, and a negative item index becomes 0, which puts
            // it on page 0.
            base.GetFocusedItemIndex(out _, out itemIndex);
            itemIndex = itemIndex < 0 ? 0 : itemIndex;
            pageIndex = itemIndex / ItemsPerPage;
        }

        public void MoveNextPage()
        {
            GetFocusedItemIndex(out int page, out int item);
            // For example, with 2 per page and item 3 focused, the page is 1 and the target is 4;
            // focus moves only if item 4 exists.
            int target = (page + 1) * ItemsPerPage;
            if (data != null && target < data.Count)
            {
                SetFocusTo(0, target);
            }
        }

        public void MovePreviousPage()
        {
            GetFocusedItemIndex(out int page, out int item);
            if (page > 0)
            {
                // Focus lands on the first item of the previous page, not on the same position
                // within it.
                SetFocusTo(0, (page - 1) * ItemsPerPage);
            }
        }

        private class ListHExBridge : Bridge
        {
            private readonly CommonDefine.ListType listType;
            private readonly List<object> items;
            private readonly GridViewBridge gridBridge;

            public ListHExBridge(CommonDefine.ListType listType, List<object> items)
            {
                this.listType = listType;
                this.items = items;
                // The items are handed to GridViewBridge as its only group, so its group 0 lines
                // up with this bridge's group 0.
                gridBridge = new GridViewBridge(new List<List<object>> { items }, listType);
            }

            public override int GetGroupCount() => 1;
            public override int GetItemCount(int groupIndex) => items.Count;

            public override Component OnCreateItemView(string viewType)
            {
                if (listType == CommonDefine.ListType.IOT)
                {
                    return new IOTItemView();
                }
                return new Layout(LayoutTypes.HORIZONTAL) { UnitSizeWidth = 70, UnitSizeHeight = 16 };
            }

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                if (itemView is IOTItemView iotItem)
                {
                    iotItem.LoadItem(items[itemIndex]);
                    return;
                }
                // The children are copied into a new list first, because DisposeView removes each
                // one from itemView during the loop; a reused cell is emptied before the new item
                // view goes in.
                foreach (View old in new List<View>(itemView.Children))
                {
                    CommonFunctions.DisposeView(old);
                }
                View textItem = gridBridge.GetItemView(groupIndex, itemIndex);
                if (textItem != null)
                {
                    itemView.Add(textItem);
                }
            }

            public override void OnDestroyItemView(Component itemView)
            {
                itemView.Dispose();
            }
        }
    }
}
