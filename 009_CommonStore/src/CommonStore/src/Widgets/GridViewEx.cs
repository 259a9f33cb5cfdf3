/*
 * Shows items in a FLUX grid whose tile kind depends on a grid type, and can refill it from a
 * bound view-model property. GridViewEx owns a GridBridge that holds the data as a list of groups,
 * each a list of items, and answers the grid's calls for counts, sizes, tile creation, binding and
 * teardown. CreateBridge must run before BindProperty, because binding immediately routes the view
 * model's current list through BindData into UpdateProperty, which calls bridge.ResetData. Later
 * PropertyChanged events take the same path. The view also records the indices reported by the
 * last page-end event.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using System.Reflection;

namespace Tizen.TV.Service.CommonStore
{
    public class GridViewEx : GridV
    {
        /// <summary>
        /// Keys handed to BindData as ints: Min is -1, DATA_LIST is 0 and Max is 1; only DATA_LIST
        /// carries data.
        /// </summary>
        public enum BindPropertyType
        {
            Min = -1,
            DATA_LIST,
            Max
        };

        /// <summary>
        /// Updated only by PageEnd events whose group and item indices are both not -1; they start
        /// at 0 and otherwise keep their last values.
        /// </summary>
        public int LastGroupIndex;
        public int LastItemIndex;

        private CommonDefines.GridType gridType;
        private List<object> dataList;
        private GridBridge bridge;
        private BindData bindData;

        public CommonDefines.GridType GridViewType
        {
            get
            {
                return gridType;
            }
        }

        /// <summary>
        /// CreateBridge wraps the list held here; assigning a new list afterwards does not reach an
        /// existing bridge.
        /// </summary>
        public List<object> DataList
        {
            get
            {
                return dataList;
            }
            set
            {
                dataList = value;
            }
        }

        public GridBridge Bridge
        {
            get
            {
                return bridge;
            }
        }

        /// <summary>
        /// gridViewType names the base GridV style and defaults to "P_GridV_01"; gridType picks
        /// tile kinds and sizes in the bridge. BindData is wired to UpdateProperty so bound changes
        /// reach the bridge.
        /// </summary>
        public GridViewEx(CommonDefines.GridType gridType, string gridViewType = "P_GridV_01") : base(gridViewType)
        {
            AppsLogger.I("[GridViewEx]:");
            this.gridType = gridType;

            ListEvent += OnListEvent;
            bindData = new BindData(UpdateProperty);
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);

            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                }
            }
            return false;
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            AppsLogger.I("");

            // disposed is the base class flag; returning early keeps a second Dispose from
            // detaching the handler or disposing the base again.
            if (disposed)
            {
                return;
            }

            ListEvent -= OnListEvent;

            base.Dispose(type);
        }

        /// <summary>
        /// DataList becomes the bridge's single group, so it should be set first; the group is that
        /// same list object. listname prefixes tile names and bGAMERPACK switches group-view tiles
        /// to the deeplink kind.
        /// </summary>
        public void CreateBridge(bool bGAMERPACK = false, string listname = "")
        {
            bridge = new GridBridge(dataList, gridType, bGAMERPACK,listname);
            SetBridge(bridge);
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs gridListEventArgs)
        {
            // param[2] and param[3] hold the group and item index; -1 in either leaves the stored
            // indices unchanged.
            int groupIndex = gridListEventArgs.param[2];
            int itemIndex = gridListEventArgs.param[3];

            if (ListEventType.PageEnd == gridListEventArgs.EventType)
            {
                if (groupIndex != -1 && itemIndex != -1)
                {
                    LastGroupIndex = groupIndex;
                    LastItemIndex = itemIndex;
                    AppsLogger.Log("Last focus item index is : (" + LastGroupIndex + "," + LastItemIndex + ")"+ ",  list name is : " +this.Name, AppsLogger.LogLevel.LOG_ERROR);
                }
            }
        }

        public void BindProperty(BindPropertyType _propertyType, ViewModelBase _VM, string _VMPropertyName)
        {
            AppsLogger.Log("[GridViewEx] srcPropertyName = " + _propertyType.ToString() + ",VM = " + _VM + ", binding VMPropertyName = " + _VMPropertyName, AppsLogger.LogLevel.LOG_ERROR);

            // A second bind of the same key replaces its property name, and a different view model
            // replaces the subscription.
            bindData.AddBindData((int)_propertyType, _VM, _VMPropertyName);
        }

        public void UnBindProperty(BindPropertyType _propertyType)
        {
            AppsLogger.Log("[GridViewEx] _propertyType = " + _propertyType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            bindData.DelBindData((int)_propertyType);
        }

        public void UpdateProperty(int bindType, PropertyInfo gridPropertyInfo, ViewModelBase _VM)
        {
            // Min and Max act as guards, not data keys; BindData passes -1 (Min) for unbound
            // names, so those calls end here.
            BindPropertyType bindPropertyType = (BindPropertyType)bindType;

            if (bindPropertyType.Equals(BindPropertyType.Max) ||
                bindPropertyType.Equals(BindPropertyType.Min) ||
                null == _VM)
            {
                return;
            }
            AppsLogger.Log(" binding, propertyInfo.BindPropertyType = " + gridPropertyInfo.PropertyType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (bindPropertyType.Equals(BindPropertyType.DATA_LIST))
            {
                // The property type must match exactly: List<object> becomes one group,
                // List<List<object>> one group per inner list, and any other type, including other
                // element types, is ignored.
                if (gridPropertyInfo.PropertyType.Equals(typeof(List<object>)))
                {
                    AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                    List<object> srclist = (List<object>)gridPropertyInfo.GetValue(_VM, null);
                    if (srclist == null)
                    {
                        return;
                    }
                    // The bridge stores the list it receives, so a new list is built to keep
                    // bridge AddData, RemoveData and UpdateData from changing the view model's own
                    // list.
                    List<object> list = new List<object>();
                    foreach (var value in srclist)
                    {
                        list.Add(value);
                    }
                    bridge.ResetData(list);
                }
                else if (gridPropertyInfo.PropertyType.Equals(typeof(List<List<object>>)))
                {
                    AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                    List<List<object>> srclist = (List<List<object>>)gridPropertyInfo.GetValue(_VM, null);
                    if (srclist == null)
                    {
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        return;
                    }
                    // Only the outer list is new; the inner lists are still the view model's
                    // objects, so bridge edits to a group change them, while the Clear in a later
                    // ResetData empties only this copy.
                    List<List<object>> list = new List<List<object>>();
                    foreach (var value in srclist)
                    {
                        list.Add(value);
                    }
                    AppsLogger.Log("binding,List<List<object>> list.count = " + list.Count,AppsLogger.LogLevel.LOG_ERROR);
                    bridge.ResetData(list);
                }
            }
        }
    }

    /// <summary>
    /// Supplies the grid with data and tiles from mDatas; gridType together with the GAMERPACK flag
    /// chooses tile class, size and focus handling, and items are expected to be ListItemModel.
    /// </summary>
    public class GridBridge : Bridge
    {
        private CommonDefines.GridType gridType;
        private bool IsGAMERPACK;
        /// <summary>
        /// Outer index is the group, inner index the item; the counts are read from it directly, so
        /// every group list must be non-null.
        /// </summary>
        private List<List<object>> mDatas;
        private string listName;
        public GridBridge(List<object> datas, CommonDefines.GridType gridType, bool bGAMERPACK = false, string listname = "")
        {
            mDatas = new List<List<object>> { datas };
            this.gridType = gridType;
            IsGAMERPACK = bGAMERPACK;
            listName = listname;
        }

        /// <summary>
        /// Keeps the caller's outer list itself rather than wrapping it, and listName stays null,
        /// which string concatenation turns into an empty prefix.
        /// </summary>
        public GridBridge(List<List<object>> datas, CommonDefines.GridType gridType, bool bGAMERPACK = false)
        {
            mDatas = datas;
            this.gridType = gridType;
            IsGAMERPACK = bGAMERPACK;
        }

        /// <summary>
        /// Only group view with GAMERPACK gets the deeplink size; every other case, hotel view
        /// included, gets the app-item size. The indices and state are not used.
        /// </summary>
        public override Tizen.TV.FLUX.UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            AppsLogger.I("GridType = " + gridType);
            Tizen.TV.FLUX.UnitSize itemSize = null;
            switch (gridType)
            {
                case CommonDefines.GridType.eGridTypeGroupView:
                    {
                        if (!IsGAMERPACK)
                        {
                            itemSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.MAIN_APP_ITEM_W, OSDDefines.MAIN_APP_ITEM_H);
                        }
                        else
                        {
                            itemSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.MAIN_DEEPLINK_ITEM_W, OSDDefines.MAIN_DEEPLINK_ITEM_H);
                        }
                    }
                    break;
                default:
                    itemSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.MAIN_APP_ITEM_W, OSDDefines.MAIN_APP_ITEM_H);
                    break;
            }
            return itemSize;
        }

        /// <summary>
        /// viewType is not used. Group view gives app or deeplink tiles, hotel view gives download
        /// tiles, and any other grid type returns null with no focus handler attached.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            ImageTileBase tile = null;

            AppsLogger.I("GridType = " + gridType);

            switch (gridType)
            {
                case CommonDefines.GridType.eGridTypeGroupView:
                    {
                        if(!IsGAMERPACK)
                        {
                            tile = new GridAppItemView();
                        }
                        else
                        {
                            tile = new MainDeeplinkListView.MainDeeplinkListItemView();
                        }

                    }
                    break;
                case CommonDefines.GridType.eGridTypeHotelView:
                    tile = new MainDownloadListView.MainDownloadListItemView();
                    break;
            }

            if (tile != null)
            {
                tile.FocusGained += Tile_FocusGained;
            }
            return tile;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            AppsLogger.Log($"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex}", AppsLogger.LogLevel.LOG_ERROR);

            switch (gridType)
            {
                case CommonDefines.GridType.eGridTypeGroupView:
                    {
                        if(!IsGAMERPACK)
                        {
                            // An item that is not a ListItemModel is passed on as null; the
                            // indices from the grid must lie within mDatas.
                            ListItemModel itemData = mDatas[groupIndex][itemIndex] as ListItemModel;
                            GridAppItemView tile = itemView as GridAppItemView;
                            if (null != tile)
                            {
                                tile.ItemData = itemData;
                                tile.LoadItem(itemData);

                                // Indices are joined without a separator: listName "apps", group
                                // 0, item 5 gives "apps,05".
                                tile.Name = listName+","+ groupIndex.ToString()+ itemIndex.ToString();
                            }
                        }
                        else
                        {
                            ListItemModel itemData = mDatas[groupIndex][itemIndex] as ListItemModel;
                            MainDeeplinkListView.MainDeeplinkListItemView tile = itemView as MainDeeplinkListView.MainDeeplinkListItemView;
                            if (null != tile)
                            {
                                tile.ItemData = itemData;
                                tile.LoadItem(itemData);

                                tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                            }
                        }

                    }
                    break;
                case CommonDefines.GridType.eGridTypeHotelView:
                    {
                        ListItemModel itemData = mDatas[groupIndex][itemIndex] as ListItemModel;
                        MainDownloadListView.MainDownloadListItemView tile = itemView as MainDownloadListView.MainDownloadListItemView;
                        if (null != tile)
                        {
                            tile.ItemData = itemData;
                            tile.LoadItem(itemData);

                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// Unloads only a tile whose class matches the current grid type and flag; a null tile or
        /// any other class is left alone.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            AppsLogger.Log("... ", AppsLogger.LogLevel.LOG_ERROR);

            if(tile == null)
            {
                return;
            }

            switch (gridType)
            {
                case CommonDefines.GridType.eGridTypeGroupView:
                    {
                        GridAppItemView gridAppItemView = tile as GridAppItemView;
                        if(!IsGAMERPACK)
                        {

                            if (null != gridAppItemView)
                            {
                                gridAppItemView.UnloadItem();
                            }

                        }
                        else
                        {
                            MainDeeplinkListView.MainDeeplinkListItemView mainDeeplinkListItemView = tile as MainDeeplinkListView.MainDeeplinkListItemView;
                            if (null != mainDeeplinkListItemView)
                            {
                                mainDeeplinkListItemView.UnloadItem();
                            }
                        }



                    }
                    break;
                case CommonDefines.GridType.eGridTypeHotelView:
                    MainDownloadListView.MainDownloadListItemView gridHotelItemView = tile as MainDownloadListView.MainDownloadListItemView;
                    if (null != gridHotelItemView)
                    {
                        gridHotelItemView.UnloadItem();
                    }
                    break;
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

        /// <summary>
        /// No group has a title.
        /// </summary>
        public override string GetTitleText(int groupIndex)
        {
            return null;
        }

        /// <summary>
        /// Hands focus to the tile's own OnListItemFocusGained with the tile as sender; a tile of
        /// another class fails the cast and is skipped.
        /// </summary>
        private void Tile_FocusGained(object sender, EventArgs e)
        {
            ImageTileBase gridView = sender as ImageTileBase;

            if (gridView == null)
            {
                return;
            }

            switch (gridType)
            {
                case CommonDefines.GridType.eGridTypeGroupView:
                    {
                        if(!IsGAMERPACK)
                        {
                            GridAppItemView gridAppItemView = gridView as GridAppItemView;
                            if (null != gridAppItemView)
                            {
                                gridAppItemView.OnListItemFocusGained(sender);
                            }
                        }
                        else
                        {
                            MainDeeplinkListView.MainDeeplinkListItemView mainDeeplinkListItemView = gridView as MainDeeplinkListView.MainDeeplinkListItemView;
                            if (null != mainDeeplinkListItemView)
                            {
                                mainDeeplinkListItemView.OnListItemFocusGained(sender);
                            }
                        }

                    }
                    break;
                case CommonDefines.GridType.eGridTypeHotelView:
                    MainDownloadListView.MainDownloadListItemView mainDownloadListItemView = gridView as MainDownloadListView.MainDownloadListItemView;
                    if (null != mainDownloadListItemView)
                    {
                        mainDownloadListItemView.OnListItemFocusGained(sender);
                    }
                    break;
            }
        }

        public object GetData(int groupIndex, int itemIndex)
        {
            return mDatas[groupIndex][itemIndex];
        }

        public void AddData(int groupIndex, object data)
        {
            mDatas[groupIndex].Add(data);
            // The count tells the grid how many items were appended at the end of the group: 1
            // here, and datas.Count below.
            NotifyDataAdded(groupIndex, 1);
        }

        public void AddData(int groupIndex, List<object> datas)
        {
            mDatas[groupIndex].AddRange(datas);
            NotifyDataAdded(groupIndex, datas.Count);
        }

        public void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // With 5 items, fromIndex 3 and removeNum 2 passes (3+2=5) and removes the last two,
            // while removeNum 3 is rejected; rejected requests return silently.
            if (fromIndex < 0 || fromIndex + removeNum > GetItemCount(groupIndex))
            {
                return;
            }

            mDatas[groupIndex].RemoveRange(fromIndex, removeNum);
            NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }

        public void UpdateData(int groupIndex, int index, object data)
        {
            // Only an existing slot is replaced; an index equal to the count is rejected rather
            // than appended.
            if (index < 0 || index >= GetItemCount(groupIndex))
            {
                return;
            }

            mDatas[groupIndex][index] = data;
            NotifyDataChanged(groupIndex, index, 1);
        }
        
        public void ResetData(List<List<object>> datas)
        {
            // Empties the current outer list before replacing it; when that list came from the
            // nested-list constructor or an earlier reset, its holder sees it emptied. The new
            // list is stored as given.
            mDatas.Clear();
            mDatas = datas;
            NotifyDataReset(true);
        }
        public void ResetData(List<object> datas)
        {
            mDatas.Clear();
            // Wraps datas as the only group, as the single-list constructor does.
            mDatas = new List<List<object>> { datas };
            NotifyDataReset(true);
        }
    }
}
