/*
 * Feeds a single group of AppsItem entries to a FLUX list. It creates an AppsItemView for each
 * item and binds that item's data to it. It notifies the list when the data is replaced, when an
 * item's disabled state changes and when the contrast mode changes. The group index is always 0.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View.Item;
using System.Collections.Generic;

namespace QuickLaunch.Apps.View
{
    internal class AppsBridge : Bridge
    {
        /// <summary>
        /// Never null after construction; InitData replaces it with a new list rather than clearing
        /// it.
        /// </summary>
        private List<AppsItem> itemList;

        public AppsBridge()
        {
            InitData();
        }

        public void Terminate()
        {
            NotifyDataReset(true);
        }

        public void UpdateData(List<AppsItem> itemList)
        {
            // Equal counts count as no change, so a new list of the same length with different
            // items is not applied. Example: with 4 current items, a new list of 4 is skipped, and
            // a new list of 3 replaces them and resets the view. A null argument empties the list.
            if (itemList != null && itemList.Count == this.itemList.Count)
            {
                Log.E($"skip to update data becuase it's same list. count : {itemList.Count}");
                return;
            }

            InitData();

            if (itemList != null)
            {
                this.itemList.AddRange(itemList);
            }

            NotifyDataReset(true);
        }

        public void SetDisable(int index, bool disable)
        {
            // Indices out of range are ignored. The list is notified only when the flag actually
            // flips, and only for that one item.
            if (itemList == null || index > itemList.Count - 1 || index < 0)
            {
                return;
            }

            bool updateItem = (itemList[index].Disable != disable) ? true : false;
            itemList[index].Disable = disable;

            if (updateItem)
            {
                NotifyDataChanged(group: 0, fromItemIndex: index, itemCount: 1);
            }
        }

        private void InitData()
        {
            itemList = new List<AppsItem>();
        }

        public int GetItemCount()
        {
            return GetItemCount(0);
        }

        public string GetTTSText(int index)
        {
            if (itemList == null || index > itemList.Count - 1 || index < 0)
            {
                return string.Empty;
            }

            return itemList[index].TTSText.ToString();
        }

        /// <summary>
        /// Sets the flag on every item and rebinds the whole list with a reset.
        /// </summary>
        public void UpdateHighContrast(bool isHighContrast)
        {
            for (int i = 0; i < itemList.Count; ++i)
            {
                itemList[i].IsHighContrast = isHighContrast;
            }

            NotifyDataReset(true);
        }

        #region Bridge Callback Functions
        public override int GetGroupCount()
        {
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return itemList.Count;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            AppsItemView appsItemView = itemView as AppsItemView;
            if (appsItemView != null)
            {
                Log.E(itemList[itemIndex].UnFocusedIcon ?? "");
                appsItemView.SetItemData(itemList[itemIndex]);
            }
            else
            {
                Log.E("something wrong");
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            // Every item gets the same view class and preset, whatever viewType is passed.
            return new AppsItemView("C_ButtonBasicIcon_01");
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }
        #endregion Bridge Callback Functions
    }
}
