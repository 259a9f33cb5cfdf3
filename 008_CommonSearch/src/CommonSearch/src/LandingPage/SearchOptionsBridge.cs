/*
 * Adapter that feeds a horizontal list with search-option entries grouped as lists of models. The
 * list asks it for counts, a view type per item, a view for each type, data binding and item
 * sizes, all looked up by group and item index in mDatas. Only view type 30000 is handled: it
 * yields a SearchOptionView sized from CommonDefine, and any other type gets no view, no binding
 * and a zero size. The constructor and ResetData each leave exactly one group, which holds the
 * caller's list itself rather than a copy. SetTitleText and ResetData push their changes to the
 * list through the notify calls.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Sso;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;


namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchOptionsBridge : Bridge
    {
        /// <summary>
        /// Outer list is groups, inner list is items; after construction or ResetData it holds
        /// exactly one group.
        /// </summary>
        List<List<object>> mDatas = new List<List<object>>();
        /// <summary>
        /// Title shown for every group until SetTitleText replaces it.
        /// </summary>
        string titleText = " ";

        public SearchOptionsBridge(List<object> datas)
        {
            mDatas.Add(datas);
        }
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {

            // The as-cast turns entries of any other type into null, which is logged and gives an
            // empty view type.
            SearchOptionModel model = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (model == null)
            {
                SearchLogger.Log("-----error mDatas[" + groupIndex + "][" + itemIndex + "] == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return "";
            }
            // The view type travels as a string, e.g. 30000 becomes "30000", and OnCreateItemView
            // parses it back.
            return "" + model.viewType;
        }
        public override Component OnCreateItemView(string viewType)
        {
                SearchLogger.Log("viewType = " + viewType);
                // Parsed with the invariant culture, matching the digits-only string built in
                // GetItemViewType.
                int type = int.Parse(viewType, CultureInfo.InvariantCulture);
                Component itemView = null;
                if (type == 30000)
                {
                    itemView = new SearchOptionView();
                }
                return itemView;
        }
        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView == null)
            {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }
            SearchOptionModel model = mDatas[groupIndex][itemIndex] as SearchOptionModel;
            if (model != null)
            {
                // Only type 30000 is bound; a view of any other type is left as it is.
                switch(model.viewType)
                {
                    case 30000:
                        SearchOptionView view = itemView as SearchOptionView;
                        view?.BindData(model);
                        break;
                    default:
                        break;
                }
            }
        }
        public override int GetGroupCount()
        {
            return mDatas.Count;
        }
        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }
        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // The groupIndex is ignored, so every group gets the same title.
            propertyMap.Add("Text", titleText);
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            if (mDatas[groupIndex][itemIndex] is SearchOptionModel model)
            {
                switch(model.viewType)
                {
                    case 30000:
                        return new UnitSize(CommonDefine.SEARCH_OPTION_ITEM_W, CommonDefine.RESULT_ITEM_UNIT_H);
                    default:
                        break;
                }
            }

            // Non-model entries and unknown view types take no space.
            return new UnitSize(0, 0);
        }

        public void SetTitleText(string title)
        {
            titleText = title;
            // Group 0 is the only group this bridge ever holds.
            NotifyTitleChanged(0);
        }

        public void ResetData(List<object> datas)
        {
            // Each old group is emptied in place before the outer list is cleared and the new list
            // is added as the single group.
            foreach (List<object> group in mDatas)
            {
                group.Clear();
            }
            mDatas.Clear();
            mDatas.Add(datas);
            NotifyDataReset(true);
        }
    }
}
