using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using static Tizen.TV.Service.CommonSearch.SearchLogger;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// recent bridge
    /// </summary>
    internal class HistoryBridge : Bridge
    {
        private List<List<object>> mDatas = null;

        /// <summary>
        /// text of title
        /// </summary>
        private string titleText = " ";

        /// <summary>
        /// reset data
        /// </summary>
        /// <param name="datas"> recent data </param>
        public HistoryBridge(List<object> datas)
        {
            // The given list becomes the only group, index 0. GetData, ResetData and SetTitleText
            // all assume this single-group layout.
            mDatas = new List<List<object>> { datas };
        }

        /// <summary>
        /// type of component
        /// </summary>
        /// <param name="groupIndex"> group index</param>
        /// <param name="itemIndex"> item index </param>
        /// <returns> type of item</returns>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            // An entry that is not a HistoryItemBaseModel gives an empty view type.
            // OnCreateItemView then matches no case for it.
            var item = mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if (item == null)
            {
                SearchLogger.Log("-----error mDatas[" + groupIndex + "][" + itemIndex + "] == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return "";
            }

            return item.viewType;
        }

        /// <summary>
        /// create component
        /// </summary>
        /// <param name="viewType"> viewType </param>
        /// <returns> component </returns>
        public override Component OnCreateItemView(string viewType)
        {
            SearchLogger.Log("viewType = " + viewType);
            Component re = null;
            switch (viewType)
            {
                case "KEYWORD":
                    re = new KButtonBasicText("C_ButtonBasicText_01", "keyword_item");
                    break;
                case "DELETE_BUTTON":
                    re = new TipIconButton("C_ButtonBasicIcon_01", null);
                    break;
            }

            // Null is returned for any view type other than KEYWORD and DELETE_BUTTON.
            return re;
        }

        /// <summary>
        /// the method is called repeatedly while scrolling to change the component to data in group and index.
        /// </summary>
        /// <param name="itemView">the component realized by flux</param>
        /// <param name="groupIndex">  the index of the group </param>
        /// <param name="itemIndex"> the index of the item included in the same group</param>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
           if (itemView == null)
            {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }
            var item =  this.mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if (item != null)
            {
                switch (item.viewType)
                {
                    case "KEYWORD":
                    {
                        // Type checks make a mismatched component a no-op instead of a cast
                        // failure.
                        if (itemView is KButtonBasicText textComponent)
                        {
                            // Text becomes null when the model is not a KeywordItemModel.
                            textComponent.Text = (item as KeywordItemModel)?.Text;
                        }

                        break;
                    }
                    case "DELETE_BUTTON":
                    {
                        if (itemView is TipIconButton buttonComponent)
                        {
                            var model = item as TipIconButtonItemModel;
                            if (model != null)
                            {
                                buttonComponent.IconResourceURL = model.iconResourceURL;
                                buttonComponent.SetTipText(model.tipText);
                                buttonComponent.Disabled = model.disable;
                                buttonComponent.Name = model.name;
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// the method needs to be overridden to release memory of itemviews allocated by OnCreateItemView().
        /// </summary>
        /// <param name="tile">tile</param>
        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }

        /// <summary>
        /// the method returs the number of groups
        /// </summary>
        /// <returns>the number of groups</returns>
        public override int GetGroupCount()
        {
            return this.mDatas.Count;
        }

        /// <summary>
        /// the method returns the number of items
        /// </summary>
        /// <param name="groupIndex">the index of the group</param>
        /// <returns>the number of items</returns>
        public override int GetItemCount(int groupIndex)
        {
            return this.mDatas[groupIndex].Count;
        }

        /// <summary>
        /// the method returns the text of the title
        /// </summary>
        /// <param name="groupIndex">the index of the group</param>
        /// <returns>the text of the title</returns>
        public override string GetTitleText(int groupIndex)
        {
            // Every group shares the same title text.
            return titleText;
        }

        /// <summary>
        /// the method returns the text property of the title.
        /// </summary>
        /// <param name="groupIndex">the index of the group</param>
        /// <param name="propertyMap">the map of the text property</param>
        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // Dictionary.Add throws if the map already holds a "Text" key.
            propertyMap.Add("Text", titleText);
        }

        /// <summary>
        /// the method returns the size of the item.
        /// </summary>
        /// <param name="groupIndex">the index of the group</param>
        /// <param name="itemIndex">the index of the item</param>
        /// <param name="state">the state of the item</param>
        /// <returns>the size of the item</returns>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            var item = this.mDatas[groupIndex][itemIndex] as HistoryItemBaseModel;
            if (item != null)
            {
                switch (item.viewType)
                {
                    case "KEYWORD":
                        return new UnitSize(KButtonBasicText.ITEM_W, KButtonBasicText.ITEM_H);
                    case "DELETE_BUTTON":
                        return new UnitSize(TipIconButton.ICON_SIZE, TipIconButton.ICON_SIZE);
                }
            }

            // Unrecognised or non-model entries get a zero size.
            return new UnitSize(0, 0);
        }

        /// <summary>
        /// the method changes the text of the title
        /// </summary>
        /// <param name="title">the text of the title</param>
        public void SetTitleText(string title)
        {
            titleText = title;
            // Only group 0 is notified, matching the single group built in the constructor.
            this.NotifyTitleChanged(0);
        }

        /// <summary>
        /// get item data
        /// </summary>
        /// <param name="itemIndex"> the index of the item </param>
        /// <returns> item data </returns>
        public object GetData(int itemIndex)
        {
            if (mDatas != null)
            {
                // An index past the end of the only group returns null rather than throwing.
                if (mDatas.Count > 0 && mDatas[0].Count > itemIndex)
                {
                    SearchLogger.Log("--");
                    return mDatas[0][itemIndex];
                }
            }

            return null;
        }

        /// <summary>
        /// change value of list 
        /// </summary>
        /// <param name="datas"> model list </param>
        public void ResetData(List<object> datas)
        {
            SearchLogger.Log("----- start");
            try
            {
                if (mDatas.Count > 0)
                {
                    if (mDatas[0] != null)
                    {
                        // The old list is emptied in place, so any other holder of that same list
                        // object also sees it empty afterwards.
                        mDatas[0].Clear();
                    }
                }

                // Any exception from this indexer or from the notification is caught below and
                // only logged, so NotifyDataReset is skipped when the assignment fails.
                mDatas[0] = datas;
                this.NotifyDataReset();
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("----- error = " + e);
            }

            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// reset data of the bridge.
        /// </summary>
        public void Clear()
        {
            if (mDatas == null)
            {
                return;
            }

            // Inner lists are emptied in place, which also empties the lists that callers passed
            // in. The outer list then has zero groups, so GetGroupCount returns 0. No reset
            // notification is sent from here.
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }

            mDatas.Clear();
        }
    }
}
