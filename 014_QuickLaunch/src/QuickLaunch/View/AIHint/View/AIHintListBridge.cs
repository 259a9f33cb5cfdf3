/*
 * Adapts a list of AIHintItem objects to the FLUX Bridge interface as a single group. It creates
 * one button-style AIHintItemView per item and binds the item data to it by index. UpdateData
 * replaces the contents and signals a reset so the list rebuilds its views.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

using QuickLaunch.AIHint.View;
using QuickLaunch.AIHint.View.Item;
using QuickLaunch.AIHint.View.Model;

namespace QuickLaunch.AIHint.View
{
    internal class AIHintListBridge : Bridge
    {
        List<AIHintItem> itemList = new List<AIHintItem>();

        public AIHintListBridge()
        {
            InitData();
        }

        public void UpdateData(List<AIHintItem> itemList)
        {
            // Clears first, so the result is exactly the given items; null leaves the list empty.
            // AddRange copies references, so the item objects are shared with the caller.
            InitData();
            if (itemList != null)
            {
                this.itemList.AddRange(itemList);
            }
            NotifyDataReset(true);
        }

        private void InitData()
        {
            itemList.Clear();
        }

        public string GetItemData(int index)
        {
            // An out-of-range or negative index yields an empty string instead of throwing.
            if (itemList == null || index > itemList.Count - 1 || index < 0)
            {
                return string.Empty;
            }

            return itemList[index].Data;
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].IsHighContrast = isHighContrast;
            }
            // The reset makes the list rebind its views so the plate images follow the new flag.
            NotifyDataReset(true);
        }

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
            AIHintItemView item = itemView as AIHintItemView;
            if (item != null)
            {
                Log.E($"{itemList[itemIndex]}");
                item.SetItemData(itemList[itemIndex]);
            }
            else
            {
                Log.E("something wrong");
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            // viewType is ignored; every item uses the same preset.
            return new AIHintItemView("C_ButtonBasicText_01");
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }
    }
}
