/*
 * Adapts grouped data for a horizontal list component. The data is an outer list of groups, each
 * an inner list of items, held in mDatas and shared by every callback. The list type chosen at
 * construction drives each per-item callback: GetItemViewType maps it to a string key, GetItemSize
 * maps it to fixed dimensions, OnCreateItemView turns the key into a tile and hooks its focus
 * events, OnBindItemView fills the tile from mDatas, and OnDestroyItemView unloads it. Focus
 * events update the root parent's CurrentFocusListIndex and forward to the tile. The public data
 * methods change mDatas first and then call the matching Notify method so the list can refresh the
 * affected range.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using System;
using static Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Each instance serves one list of one LinearType. listIndex and listName identify that list
    /// to its tiles and to the focus tracking.
    /// </summary>
    public class ListHBridge : Bridge
    {
        /// <summary>
        /// Groups of items, indexed as [groupIndex][itemIndex]. Every read and write in this class
        /// goes through it, and GetGroupCount and GetItemCount report its shape.
        /// </summary>
        private List<List<object>> mDatas;
        private CommonDefines.LinearType listHType;
        private string titleText;
        private int listIndex;
        private string listName;
        /// <summary>
        /// Holds the last key computed by GetItemViewType. It is returned unchanged when the list
        /// type has no case there.
        /// </summary>
        private string itemViewType;
        /// <summary>
        /// Holds the last size computed by GetItemSize. It is returned unchanged when the list type
        /// has no case there.
        /// </summary>
        private UnitSize listHItemSize;
        /// <summary>
        /// Uses the given groups directly. listHType keeps its default enum value, and the title,
        /// index and name stay unset.
        /// </summary>
        public ListHBridge(List<List<object>> datas)
        {
            mDatas = datas;
        }

        /// <summary>
        /// Wraps a single item list as group 0, so GetGroupCount returns 1 until the data is reset.
        /// </summary>
        public ListHBridge(List<object> datas, CommonDefines.LinearType listType, string titleStr = null,int listIndex =0,string listname="")
        {
            AppsLogger.Log("ListHBridge listIndex:" + listIndex, AppsLogger.LogLevel.LOG_ERROR);
            mDatas = new List<List<object>> { datas };
            listHType = listType;
            titleText = titleStr;
            this.listIndex = listIndex;
            this.listName = listname;
        }

        /// <summary>
        /// Wraps the list as the only group. titleStr is not stored, and listHType keeps its
        /// default enum value.
        /// </summary>
        public ListHBridge(List<object> datas, string titleStr = null)
        {
            mDatas = new List<List<object>> { datas };
        }

        /// <summary>
        /// Assigns the caller's outer list by reference, so the caller and this bridge share the
        /// same lists and see each other's changes.
        /// </summary>
        public ListHBridge(List<List<object>> datas, CommonDefines.LinearType listType, string titleStr = null, int listIndex = 0, string listname = "")
        {
            AppsLogger.Log("ListHBridge constructor titleStr :" + titleStr + ",listIndex:" + listIndex + ",listname :" + listname, AppsLogger.LogLevel.LOG_ERROR);
            mDatas = datas;
            listHType = listType;
            titleText = titleStr;
            this.listIndex = listIndex;
            this.listName = listname;
        }

        /// <summary>
        /// Maps the list type to a view-type key. The result depends only on listHType, so every
        /// item in every group gets the same key and the indices are only logged. Types with no
        /// case here, such as eLinearMainBanner or eLinearDetailThumbnail, return the previous
        /// cached value, which is null before any match.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            AppsLogger.I("groupIndex :" + groupIndex + ",itemIndex :" + itemIndex);

            switch (this.listHType)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                    AppsLogger.I("ListHBridge.eLinearMainApp");
                    itemViewType = "APPLIST";
                    break;
                case CommonDefines.LinearType.eLinearMainDownload:
                    AppsLogger.I("ListHBridge.eLinearMainDownload");
                    // Download lists use the key "EMPTY", which OnCreateItemView turns into a
                    // download item view.
                    itemViewType = "EMPTY";
                    break;
                case CommonDefines.LinearType.eLinearMainPromotedApps:
                    itemViewType = "PROMOTEDAPPS";
                    break;
                case CommonDefines.LinearType.eLinearMainRecommendationRow:
                    itemViewType = "RECOMMENDATIONROW";
                    break;
                case CommonDefines.LinearType.eLinearMainCategory:
                    itemViewType = "CATEGORY";
                    break;
                case CommonDefines.LinearType.eLinearMainGenre:
                    itemViewType = "GENRE";
                    break;
                case CommonDefines.LinearType.eLinearMainDeeplink:
                    itemViewType = "DEEPLINK";
                    break;
                case CommonDefines.LinearType.eLinearSetting:
                    AppsLogger.I("ListHBridge.eLinearSetting");
                    itemViewType = "SETTING";
                    break;
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    itemViewType = "SCREENSHOT";
                    break;
                case CommonDefines.LinearType.eLinearDetail:
                    itemViewType = "RELATEDAPPS";
                    break;

            }
            return itemViewType;
        }

        /// <summary>
        /// Returns one size per list type, taken from OSDDefines; the indices and state do not
        /// affect it. An unmatched type returns the field's current value.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            AppsLogger.Log("GetItemSize : " + listHType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            switch (this.listHType)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                    AppsLogger.I("ListHBridge.eLinearMainApp");
                    listHItemSize = new UnitSize(OSDDefines.MAIN_APP_ITEM_W, OSDDefines.MAIN_APP_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearMainDownload:
                    AppsLogger.I("ListHBridge.eLinearMainDownload");
                    listHItemSize = new UnitSize(OSDDefines.MAIN_DOWNLOAD_ITEM_W, OSDDefines.MAIN_DOWNLOAD_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearMainPromotedApps:
                    listHItemSize = new UnitSize(OSDDefines.MAIN_PROMOTED_ITEM_W, OSDDefines.MAIN_PROMOTED_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearMainRecommendationRow:
                    listHItemSize = new UnitSize(OSDDefines.MAIN_RECOMMENDATION_ROW_ITEM_W, OSDDefines.MAIN_RECOMMENDATION_ROW_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearMainCategory:
                    listHItemSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W, OSDDefines.MAIN_CATEGORY_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearMainGenre:
                    listHItemSize = new UnitSize(OSDDefines.MAIN_GENRE_ITEM_W, OSDDefines.MAIN_GENRE_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearMainDeeplink:
                    listHItemSize = new UnitSize(OSDDefines.MAIN_DEEPLINK_ITEM_W, OSDDefines.MAIN_DEEPLINK_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearSetting:
                    AppsLogger.I("ListHBridge.eLinearSetting");
                    listHItemSize = new UnitSize(OSDDefines.SETTING_LIST_ITEM_W, OSDDefines.SETTING_LIST_ITEM_H);
                    break;
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    // Screenshot and related-app lists share the same height and differ only in
                    // width.
                    listHItemSize = new UnitSize(OSDDefines.DETAIL_LIST_SCREENSHOTS_WIDTH, OSDDefines.DETAIL_LIST_ITEM_H);
                    
                    break;
                case CommonDefines.LinearType.eLinearDetail:
                    listHItemSize = new UnitSize(OSDDefines.DETAIL_LIST_RELATEDAPP_WIDTH, OSDDefines.DETAIL_LIST_ITEM_H);
                    break;
            }

            return listHItemSize;
        }

        /// <summary>
        /// Builds a tile for a key produced by GetItemViewType, so the two switches must stay in
        /// step. An unknown key leaves tile null, and the null is returned without focus handlers.
        /// </summary>
        public override Component OnCreateItemView(string itemViewType)
        {
            AppsLogger.Log("ListHBridge.OnCreateItemView,itemViewType :" + itemViewType, AppsLogger.LogLevel.LOG_ERROR);
            Component tile = null;
            switch (itemViewType)
            {
                case "APPLIST":
                    AppsLogger.Log("ListHBridge.eLinearMainApp", AppsLogger.LogLevel.LOG_ERROR);
                    tile = new MainAppListView.MainAppItemView();
                    break;
                case "EMPTY":
                    tile = new MainDownloadListView.MainDownloadListItemView();
                    break;
                case "PROMOTEDAPPS":
                    tile = new MainPromotedAppListView.MainPromotedAppListItemView();
                    break;
                // Recommendation rows reuse the promoted-app tile, which is why OnBindItemView and
                // OnDestroyItemView handle both list types with that class.
                case "RECOMMENDATIONROW":
                    tile = new MainPromotedAppListView.MainPromotedAppListItemView();
                    break;
                case "CATEGORY":
                    tile = new MainCategoryListView.MainCategoryListItemView();
                    break;
                case "GENRE":
                    tile = new MainGenreListView.MainGenreListItemView("C_HorizontalCard_01");
                    break;
                case "DEEPLINK":
                    tile = new MainDeeplinkListView.MainDeeplinkListItemView();
                    break;
                case "SETTING":
                    AppsLogger.Log("ListHBridge.eLinearSetting", AppsLogger.LogLevel.LOG_ERROR);
                    tile = new SettingListView.SettingListItemView();
                    break;
                case "SCREENSHOT":
                    tile = new DetailListView.DetailListScreenshotItemView();
                    break;
                case "RELATEDAPPS":
                    AppsLogger.Log("new DetailListView.DetailListRelatedAppsItemView", AppsLogger.LogLevel.LOG_ERROR);
                    tile = new DetailListView.DetailListRelatedAppsItemView();
                    break;
            }

            // Hooking focus here, once per created tile, routes every focus change through
            // ItemFocusGained and ItemFocusLost, which switch on this bridge's list type.
            if (tile != null)
            {
                tile.FocusGained += ItemFocusGained;
                tile.FocusLost += ItemFocusLost;
            }
            AppsLogger.Log("ListHBridge  tile :" + tile, AppsLogger.LogLevel.LOG_ERROR);
            return tile;
        }

        /// <summary>
        /// Fills a recycled tile with the item at [groupIndex][itemIndex]; an index out of range
        /// throws from the list indexer. The item is cast with as, so an entry that is not a
        /// ListItemModel reaches LoadItem as null. If the tile is not the class the list type
        /// expects, nothing is bound.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            AppsLogger.Log("ListHBridge.OnBindItemView..." + $"groupIndex: {groupIndex}, itemIndex: {itemIndex}", AppsLogger.LogLevel.LOG_ERROR);
            switch (this.listHType)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is MainAppListView.MainAppItemView tile)
                        {
                            // App, promoted and recommendation tiles also receive their group,
                            // item and list indexes before loading. The other tile types do not
                            // get them as properties.
                            tile.groupIndex = groupIndex;
                            tile.itemIndex = itemIndex;
                            tile.listIndex = listIndex;
                            tile.ItemData = data;
                            tile.LoadItem(data);
                            // The name joins listName, a comma and the two indexes with no
                            // separator between the indexes. For example, listName "apps", group 0
                            // and item 12 give "apps,012".
                            tile.Name = listName +","+ groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainDownload:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is MainDownloadListView.MainDownloadListItemView tile)
                        {
                            tile.ItemData = data;
                            tile.LoadItem(data);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainPromotedApps:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is MainPromotedAppListView.MainPromotedAppListItemView tile)
                        {
                            tile.groupIndex = groupIndex;
                            tile.itemIndex = itemIndex;
                            tile.listIndex = listIndex;
                            tile.ItemData = data;
                            tile.LoadItem(data);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainRecommendationRow:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is MainPromotedAppListView.MainPromotedAppListItemView tile)
                        {
                            tile.groupIndex = groupIndex;
                            tile.itemIndex = itemIndex;
                            tile.listIndex = listIndex;
                            tile.ItemData = data;
                            tile.LoadItem(data);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainCategory:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is MainCategoryListView.MainCategoryListItemView tile)
                        {
                            tile.ItemData = data;
                            tile.LoadItem(data);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainGenre:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is MainGenreListView.MainGenreListItemView tile)
                        {
                            tile.ItemData = data;
                            tile.LoadItem(data);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainDeeplink:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is MainDeeplinkListView.MainDeeplinkListItemView tile)
                        {
                            tile.ItemData = data;
                            tile.LoadItem(data);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearSetting:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is SettingListView.SettingListItemView tile)
                        {
                            // Setting tiles get no ItemData assignment, and they receive the item
                            // index only after loading.
                            tile.LoadItem(data);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                            tile.ItemIndex = itemIndex;
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is DetailListView.DetailListScreenshotItemView tile)
                        {
                            // Detail tiles take the indexes as LoadItem arguments instead of as
                            // properties.
                            tile.LoadItem(data, groupIndex, itemIndex);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearDetail:
                    {
                        ListItemModel data = mDatas[groupIndex][itemIndex] as ListItemModel;
                        if (itemView is DetailListView.DetailListRelatedAppsItemView tile)
                        {
                            tile.LoadItem(data, groupIndex, itemIndex);
                            tile.Name = listName + "," + groupIndex.ToString() + itemIndex.ToString();
                        }
                        break;
                    }
                // Thumbnail lists bind nothing, and OnCreateItemView has no tile for them either.
                case CommonDefines.LinearType.eLinearDetailThumbnail:
                    break;
            }

        }

        /// <summary>
        /// Releases a tile's content through its UnloadItem, matched by list type as in
        /// OnBindItemView. A null tile, or a tile of an unexpected class, does nothing.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            AppsLogger.Log("ListHBridge.OnDestroyViewHolder... viewID: " + tile?.ID, AppsLogger.LogLevel.LOG_ERROR);
            if (tile == null)
                return;

            switch (this.listHType)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                    {
                        if (tile is MainAppListView.MainAppItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainDownload:
                    {
                        if (tile is MainDownloadListView.MainDownloadListItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainPromotedApps:
                    {
                        if (tile is MainPromotedAppListView.MainPromotedAppListItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainRecommendationRow:
                    {
                        if (tile is MainPromotedAppListView.MainPromotedAppListItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainCategory:
                    {
                        if (tile is MainCategoryListView.MainCategoryListItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainGenre:
                    {
                        if (tile is MainGenreListView.MainGenreListItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainDeeplink:
                    {
                        if (tile is MainDeeplinkListView.MainDeeplinkListItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    {
                        if (tile is DetailListView.DetailListScreenshotItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearDetail:
                    {
                        if (tile is DetailListView.DetailListRelatedAppsItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearSetting:
                    {
                        if (tile is SettingListView.SettingListItemView ipTileView)
                        {
                            ipTileView.UnloadItem();
                        }
                        break;
                    }
                case CommonDefines.LinearType.eLinearMainBanner:
                    break;
                case CommonDefines.LinearType.eLinearDetailThumbnail:
                    break;
            }
        }

        /// <summary>
        /// Gives raw item access with no bounds check. Unlike OnBindItemView, it returns the entry
        /// without casting.
        /// </summary>
        public object GetData(int groupIndex, int itemIndex)
        {
            return mDatas[groupIndex][itemIndex];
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
        /// Fills the title properties for a group. Promoted-app lists take titles from two shared
        /// collections by group: group 0 gets the recommended-list title plus an OverflowOption of
        /// 4, group 1 gets the basic-apps title, and any other group adds nothing. Every other type
        /// uses the title given at construction. Dictionary.Add throws if propertyMap already holds
        /// the key.
        /// </summary>
        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (listHType == CommonDefines.LinearType.eLinearMainPromotedApps)
            {
                if (groupIndex == 0)
                {
                    // This overwrites titleText, so the stored title follows whichever promoted
                    // group was asked for last.
                    titleText = RecommendedAppsCollection.Instance.RecommendedListTitle;
                    propertyMap.Add("Text", titleText);
                    propertyMap.Add("OverflowOption", 4);
                }
                else if (groupIndex == 1)
                {
                    titleText = BasicAppsCollection.Instance.BasicAppsTitle;
                    propertyMap.Add("Text", titleText);
                }
            }
            else
            {
                propertyMap.Add("Text", titleText);
            }
        }

        /// <summary>
        /// Runs when a tile hooked in OnCreateItemView loses focus. A sender that is not a
        /// Component is ignored.
        /// </summary>
        private void ItemFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            var tile = sender as Component;
            if (tile == null)
            {
                return;
            }

            switch (this.listHType)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainAppListView.MainAppItemView ipTileView)
                    {
                        ipTileView.OnListItemFocusLost(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainDownload:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainDownloadListView.MainDownloadListItemView ipTileDownladView)
                    {
                        ipTileDownladView.OnListItemFocusLost(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainPromotedApps:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainPromotedAppListView.MainPromotedAppListItemView ipTileLineAppsView)
                    {
                        ipTileLineAppsView.OnListItemFocusLost(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainRecommendationRow:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainPromotedAppListView.MainPromotedAppListItemView ipTileRecommendationView)
                    {
                        ipTileRecommendationView.OnListItemFocusLost(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainCategory:
                    // Category and deeplink lists reset the focused list index to -1 when focus is
                    // lost. The other main-screen types set it to this list's index.
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = -1;
                    if (tile is MainCategoryListView.MainCategoryListItemView ipTileCategoryView)
                    {
                        ipTileCategoryView.OnListItemFocusLost(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainGenre:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainGenreListView.MainGenreListItemView ipTileGenereView)
                    {
                        ipTileGenereView.OnListItemFocusLost(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainDeeplink:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = -1;
                    if (tile is MainDeeplinkListView.MainDeeplinkListItemView ipTileDeeplinkView)
                    {
                        ipTileDeeplinkView.OnListItemFocusLost(sender);
                    }
                    break;
                // Screenshot, banner, thumbnail and setting lists take no action on focus loss.
                // Related-app tiles use their own OnRelatedItemFocusLost.
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    break;
                case CommonDefines.LinearType.eLinearDetail:
                    if (tile is DetailListView.DetailListRelatedAppsItemView ipTileDetailRelatedView)
                    {
                        ipTileDetailRelatedView.OnRelatedItemFocusLost(sender);
                    }
                    break;
               
                case CommonDefines.LinearType.eLinearMainBanner:
                    break;
                case CommonDefines.LinearType.eLinearDetailThumbnail:
                    break;
                case CommonDefines.LinearType.eLinearSetting:                
                    break;
            }
        }

        /// <summary>
        /// Mirrors ItemFocusLost for focus gain. Every main-screen type, category and deeplink
        /// included, records listIndex as the focused list before forwarding to the tile.
        /// </summary>
        private void ItemFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("e:" + e, AppsLogger.LogLevel.LOG_ERROR);
            var tile = sender as Component;
            if (tile == null)
            {
                return;
            }

            switch (this.listHType)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainAppListView.MainAppItemView ipTileView)
                    {
                        ipTileView.OnListItemFocusGained(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainDownload:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainDownloadListView.MainDownloadListItemView ipTileDownladView)
                    {
                        ipTileDownladView.OnListItemFocusGained(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainPromotedApps:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainPromotedAppListView.MainPromotedAppListItemView ipTileLineAppsView)
                    {
                        ipTileLineAppsView.OnListItemFocusGained(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainRecommendationRow:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainPromotedAppListView.MainPromotedAppListItemView ipTileRecommendationView)
                    {
                        ipTileRecommendationView.OnListItemFocusGained(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainCategory:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainCategoryListView.MainCategoryListItemView ipTileCategoryView)
                    {
                        ipTileCategoryView.OnListItemFocusGained(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainGenre:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainGenreListView.MainGenreListItemView ipTileGenereView)
                    {
                        ipTileGenereView.OnListItemFocusGained(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainDeeplink:
                    CommonFunctions.GetRootParent().CurrentFocusListIndex = listIndex;
                    if (tile is MainDeeplinkListView.MainDeeplinkListItemView ipTileDeeplinkView)
                    {
                        ipTileDeeplinkView.OnListItemFocusGained(sender);
                    }
                    break;
                // Setting tiles are notified but do not change the focused list index. Detail,
                // banner, thumbnail and screenshot lists do nothing.
                case CommonDefines.LinearType.eLinearSetting:
                    if (tile is SettingListView.SettingListItemView ipTileSettingView)
                    {
                        ipTileSettingView.OnListItemFocusGained(sender);
                    }
                    break;
                case CommonDefines.LinearType.eLinearMainBanner:
                    break;
                case CommonDefines.LinearType.eLinearDetail:
                    break;
                case CommonDefines.LinearType.eLinearDetailThumbnail:
                    break;
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    break;
            }
        }

        /// <summary>
        /// Reorders the backing data without sending a notification, unlike MoveData. Remove
        /// deletes the first element equal to the model, so the item is found by value rather than
        /// by fromIndex. It is then reinserted at toIndex in the shortened list.
        /// </summary>
        public override void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ListItemModel model = mDatas[groupIndex][fromIndex] as ListItemModel;
            mDatas[groupIndex].Remove(model);
            mDatas[groupIndex].Insert(toIndex, model);
        }


        /// <summary>
        /// Inserts one item, at the front by default, and reports a one-item insertion at that
        /// index. An index beyond the group's count throws from List.Insert before any
        /// notification.
        /// </summary>
        public void InsertData(int listHGroupIndex, object data, int itemIndex = 0)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            mDatas[listHGroupIndex].Insert(itemIndex, data);
            NotifyDataInserted(listHGroupIndex, itemIndex, 1);

        }

        /// <summary>
        /// Appends one item to the group and reports a one-item addition.
        /// </summary>
        public void AddData(int listHGroupIndex, object data)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            mDatas[listHGroupIndex].Add(data);
            NotifyDataAdded(listHGroupIndex, 1);
        }

        /// <summary>
        /// Appends all of datas in order and reports datas.Count items. An empty list still sends a
        /// notification with a count of 0.
        /// </summary>
        public void AddData(int listHGroupIndex, List<object> datas)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            mDatas[listHGroupIndex].AddRange(datas);
            NotifyDataAdded(listHGroupIndex, datas.Count);
        }

        /// <summary>
        /// Removes removeNum items starting at fromIndex only when the whole range lies inside the
        /// group. For example, with 4 items, fromIndex 2 and removeNum 3 give 5 &gt; 4, so nothing
        /// is removed and no notification is sent.
        /// </summary>
        public void RemoveData(int listHGroupIndex, int fromIndex, int removeNum)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (fromIndex < 0 || fromIndex + removeNum > GetItemCount(listHGroupIndex))
            {
                return;
            }
            AppsLogger.Log("RemoveRange", AppsLogger.LogLevel.LOG_ERROR);
            mDatas[listHGroupIndex].RemoveRange(fromIndex, removeNum);
            AppsLogger.Log("NotifyDataRemoved fromIndex:" + fromIndex + ",removeNum :" + removeNum, AppsLogger.LogLevel.LOG_ERROR);
            NotifyDataRemoved(listHGroupIndex, fromIndex, removeNum);
            AppsLogger.Log("RemoveData end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Replaces one item in place and reports a one-item change. An itemIndex outside 0 to
        /// count-1 is ignored without a notification.
        /// </summary>
        public void UpdateData(int groupIndex, int itemIndex, object data)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (itemIndex < 0 || itemIndex >= GetItemCount(groupIndex))
            {
                return;
            }

            mDatas[groupIndex][itemIndex] = data;
            NotifyDataChanged(groupIndex, itemIndex, 1);
        }

        /// <summary>
        /// Returns the live nested list, so changes made through it are not followed by any Notify
        /// call.
        /// </summary>
        public List<List<object>> GetAllData()
        {
            return mDatas;
        }

        /// <summary>
        /// Clears the current outer list before replacing it, so any holder of the old reference,
        /// from GetAllData or the constructor, sees it emptied.
        /// </summary>
        public void ResetData(List<List<object>> datas)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            mDatas.Clear();
            mDatas = datas;
            NotifyDataReset(true);
        }

        /// <summary>
        /// Works like the overload above but wraps the items as group 0. It also calls
        /// NotifyDataReset without the true argument.
        /// </summary>
        public void ResetData(List<object> datas)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            mDatas.Clear();
            mDatas = new List<List<object>> { datas };
            NotifyDataReset();
        }

        /// <summary>
        /// Moves an item by position and notifies the move. toIndex counts in the list after
        /// removal: [A,B,C,D] with fromIndex 1 and toIndex 3 becomes [A,C,D] and then [A,C,D,B].
        /// </summary>
        public void MoveData(int groupIndex, int fromIndex, int toIndex)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            object model = mDatas[groupIndex][fromIndex];
            mDatas[groupIndex].RemoveAt(fromIndex);
            mDatas[groupIndex].Insert(toIndex, model);
            NotifyDataMoved(groupIndex, fromIndex, toIndex);
        }
    }
}
