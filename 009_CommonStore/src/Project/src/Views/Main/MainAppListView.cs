/*
 * Builds a horizontal row of app tiles for the store's main page and turns a click or Enter key on
 * a tile into navigation to the detail view. RenderListView puts the incoming collection into one
 * group of dataList, passes it to a ListHBridge, and adds the list to parentLayout. Clicks of type
 * "Execute" and released Return keys both end in DoClickAction. That method records the focused
 * indices, checks the network, reads the model back through the bridge, writes a KPI log entry and
 * calls the router. The nested MainAppItemView fills each tile from a ListItemModel, falls back to
 * default images, and retries them when the tile gains focus.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Uix.Tts;
using Tizen.Uix.VoiceControl;
namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Row view for one app category, identified by the list name given at construction.
    /// </summary>
    class MainAppListView : MainListBaseView
    {
        ///<param name="listname">list name</param>
        public MainAppListView(string listname)
        {
            AppsLogger.Log("MainAppListView ListName = " + listname);
            // The stored name later becomes listHView.Name, which identifies this row's list
            // widget.
            ListName = listname;
        }

        /// <param name="title">list title</param>
        /// <param name="listIndex">list index</param>
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("");
            // The eLinearMainApp linear type and the "P_ListH_02" style select the main app row
            // layout. The width fills the parent and the height comes from MAIN_APP_LIST_H.
            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainApp, "P_ListH_02");
            listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            listHView.UnitSizeHeight = OSDDefines.MAIN_APP_LIST_H;
            listHView.Name = this.ListName;

            // create the datalist
            CreateDataList(collection);
            AppsLogger.Log("set bridge");
            // Besides the data, the bridge also receives the title, row index and list name of
            // this row.
            var bridge = new ListHBridge(dataList, CommonDefines.LinearType.eLinearMainApp, title, listIndex, ListName);
            listHView.SetBridge(bridge);

            // Only the editor's choice category binds the cached collection, and only when that
            // cache holds at least one entry.
            if (CategoryItem.id == "EDITORSCHOICE")
            {
                //set little editor's choice meaning to list view controller.
                if (EditorChoiceDataManager.Instance.EditorChoiceCacheDataCollection.DataList.Count > 0)
                {
                    listHView.BindCollection(EditorChoiceDataManager.Instance.EditorChoiceCacheDataCollection);
                }
            }

            // Handlers are attached before the list is added to parentLayout, so no early click or
            // key is missed.
            listHView.KeyEvent += OnListKeyEvent;
            ListHView.ItemClickEvent += OnListItemClick;
            parentLayout.Add(listHView);
            listHView.UpdateLayout();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// event handler  Item Click Event
        /// </summary>
        private void OnListItemClick(object source, ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsLogger.Log("OnListItemClick type : " + e.Type);
                // Click types other than "Execute" are logged and otherwise ignored.
                if (e.Type == "Execute")
                {
                    DoClickAction(e.GroupIndex, e.ItemIndex);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the click path are logged and swallowed, so they do not leave
                // the list's event dispatch.
                AppsLogger.Log("Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// event handler  Key Event
        /// </summary>
        private bool OnListKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source?.ToString());
            // check Enter key event to execute command
            if (e.Key.State == Tizen.NUI.Key.StateType.Up)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    OnListItemPressed();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// set selected item index of list with bridge
        /// </summary>
        private void OnListItemPressed()
        {
            AppsLogger.Log("");
            if (this.listHView == null)
            {
                return;
            }
            // get focused itemIndex
            listHView.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            AppsLogger.Log("groupIndex :" + groupIndex + ",itemIndex:" + itemIndex);
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }

            this.DoClickAction(groupIndex, itemIndex);
        }

        private void DoClickAction(int appListGroupIndex, int appListItemIndex)
        {
            AppsLogger.Log("");

            // The click event path reaches this method without passing through OnListItemPressed,
            // so the item index is checked again here.
            if (appListItemIndex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }

            // The focused indices are stored on the current focus view before the network check,
            // which receives that view. When the check returns false, no log is written and no
            // navigation happens.
            FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
            focusView.FocusWidgetGroupIndex = appListGroupIndex;
            focusView.FocusWidgetItemIndex = appListItemIndex;

            if (!NetWorkWrapper.CheckNetWork(focusView, true))
            {
                return;
            }

            // model data
            var bridge = this.listHView.GetBridge() as ListHBridge;
            // The model is fetched back by group and item index. It is null when the bridge is not
            // a ListHBridge or the data is not a ListItemModel.
            ListItemModel model = bridge?.GetData(appListGroupIndex, appListItemIndex) as ListItemModel;
            if (null == model)
            {
                AppsLogger.Log("model data is null, just return.");
                return;
            }

            // json-format string for KPI log.
            var data = new LitJson.JsonData();
            data["appid"] = model.Id;
            // Positions are logged 1-based, so item index 0 is logged as "1".
            data["appposition"] = (appListItemIndex + 1).ToString();
            data["categoryname"] = categoryItem.title;
            // When recommended apps exist, the category position is listIndex + 1; otherwise it is
            // listIndex itself. For example, listIndex 2 logs "3" with recommendations and "2"
            // without.
            if (0 < RecommendedAppsCollection.Instance.GetDataList().Count)
            {
                data["categoryposition"] = (listIndex + 1).ToString();
            }
            else
            {
                data["categoryposition"] = listIndex.ToString();
            }
            AppsKPILogger.AddEventLog("APPLISTCLICK", data);

            // viewInfo describes both ends of the navigation: the current focus widget and indices
            // for returning here, and the AppID of the target for DetailView.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewID = "DetailView";
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            AppsViewInfo currentViewInfo = new AppsViewInfo();
            currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            currentViewInfo.FocusWidgetGroupIndex = appListGroupIndex;
            currentViewInfo.FocusWidgetItemIndex = appListItemIndex;
            AppsViewInfo navigateViewInfo = new AppsViewInfo();
            navigateViewInfo.AppID = model.Id;
            viewInfo.currentViewInfo.Parameter = currentViewInfo;
            viewInfo.navigateViewInfo.Parameter = navigateViewInfo;

            Router.GetInstance().Navigate("DetailView", viewInfo);
        }

        public void InsertListData()
        {
        }

        private void CreateDataList(List<Object> collection)
        {
            AppsLogger.Log("collection.Count = " + collection.Count);
            // An empty collection adds nothing, so dataList gets no group for this row.
            if (0 >= collection.Count)
                return;
            // add item on the same group
            var list = new List<Object>();
            // Every item goes into one shared group, so the row has exactly one group, at index 0.
            foreach (ListItemModel itemData in collection)
            {
                list.Add(itemData);
            }
            dataList.Add(list);
        }

        /// <summary>
        /// Tile for one app, filled by LoadItem and refreshed on focus.
        /// </summary>
        public class MainAppItemView : AppItemBaseView
        {
            /// <summary>
            /// Kept from LoadItem so the image update methods can log the app id.
            /// </summary>
            private ListItemModel dataModel;
            public MainAppItemView()
                : base(ItemType.Type_C_ImageTileBottom_02_Applist)
            {
                AppsLogger.I("MainAppItemView constructor");
                // The fixed unit size sets the tile's footprint in the row. Focusable lets the
                // list move focus onto the tile.
                this.UnitSize = new UnitSize(OSDDefines.MAIN_APP_ITEM_W, OSDDefines.MAIN_APP_ITEM_H);
                this.UnitPosition = new UnitPosition(0, 0);
                this.Focusable = true;
            }

            public void LoadItem(object data)
            {
                // Data that is not a ListItemModel returns early and leaves the tile's previous
                // content unchanged.
                ListItemModel itemData = data as ListItemModel;
                if (null == itemData)
                {
                    return;
                }

                dataModel = itemData;

                AppsLogger.Log("itemData.id = " + itemData.Id);

                MainText = itemData.MainText;
                //load main image
                UpdateMainImage(itemData);
                // Update image file path
                UpdateSubImage(itemData);

                // board round corner
                if (DeviceInfo.Instance.IsRoundCornerSupport())
                {
                    SetRoundCorner();
                }
                else
                    try
                    {
                        RoundCornerEnabled = false;
                    }
                    catch (Exception ex)
                    {
                        AppsLogger.Log("Exception = " + ex.Message);
                    }
                

                SetAppID(itemData.Id);

                // The performance check log is written only when no recommended apps exist and the
                // tile is item 0 of list 1.
                if (0 == RecommendedAppsCollection.Instance.GetDataList().Count)
                {
                    if (1 == listIndex && 0 == itemIndex)
                    {
                        AppsLogger.Log("first item render complete!");
                        HWCLog.LogCheck("PERFORMANCE HWC LOG - first item render complete!");
                    }
                }
            }

            public override void UnloadItem()
            {
                DestroyView();
            }

            /// <summary>
            /// A non-empty Thumbnail is used as the image URL. A null or empty one gives the
            /// default image and sets IsMainImageLoadFail, which OnListItemFocusGained checks to
            /// retry.
            /// </summary>
            private void UpdateMainImage(ListItemModel model)
            {
                IsMainImageLoadFail = false;
                string path;
                if (model.Thumbnail != null && model.Thumbnail.Length > 0)
                {
                    string ret = null;
                    if (string.IsNullOrEmpty(ret))
                    {
                        AppsLogger.Log("AppItem : " + dataModel.Id + " use server image,  url = " + model.Thumbnail);
 
                        path = model.Thumbnail;
                        if (0 == path.Length)
                        {
                            path = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                            IsMainImageLoadFail = true;

                            SetMainImage(path);
                            return;
                        }
                        SetMainImage(path);
                    }
                    else
                    {
                        AppsLogger.Log("AppItem : " + dataModel.Id + " use cache image,  url = " + ret);

                        path = ret;
                        SetMainImage(path);
                    }
                }
                else
                {
                    path = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                    IsMainImageLoadFail = true;
                    SetMainImage(path);
                }
            }

            private void SetMainImage(string thumbnailPath)
            {
                AppsLogger.Log("MainImage iconPath = " + thumbnailPath);
                // Assigning an empty string first makes the property change even when the same
                // path is set again, as happens on the focus retry.
                MainImageResourceURL = "";
                MainImageResourceURL = thumbnailPath;
            }

            /// <summary>
            /// A non-empty Icon becomes the sub image. Otherwise the common "i_icon_function_apps"
            /// resource is used and IsSubImageLoadFail is set for the focus retry.
            /// </summary>
            private void UpdateSubImage(ListItemModel model)
            {
                IsSubImageLoadFail = false;
                string iconPath;
                if ((null != model.Icon) && (model.Icon.Length > 0))
                {
                    iconPath = model.Icon;
                    AppsLogger.Log("SubImage iconPath = " + iconPath);
                    if (0 == iconPath.Length)
                    {
                        //can not find icon image
                        iconPath = ResourceManager.GetCommonResourcePath("i_icon_function_apps");
                        IsSubImageLoadFail = true;
                    }
                }
                else
                {
                    //model.Icon is null, use defatult application icon in application
                    iconPath = ResourceManager.GetCommonResourcePath("i_icon_function_apps");
                    IsSubImageLoadFail = true;
                }

                SubImageResourceURL = "";
                SubImageResourceURL = iconPath;
            }
            /// <summary>
            /// set theme color and properties
            /// </summary>
            private void SetRoundCorner()
            {
                AppsLogger.Log("start");
                TextTileDoubleLine textTile = GetElement("MainInfo") as TextTileDoubleLine;
                if (null != textTile)
                {
                    // board round corner
                    textTile.ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_110;
                    var infoArea = textTile.GetElement("InfoArea") as Layout;
                    if (null != infoArea)
                    {
                        infoArea.LayoutParam.ItemGap = OSDDefines.MAIN_APP_LIST_MAININFO_ITEM_GAP;
                    }
                    var mainImage = textTile.GetElement("MainImage") as ImageBox;
                    if (null != mainImage)
                    {
                        AppsLogger.Log("");
                        try
                        {
                            // Exceptions from the corner settings are logged and ignored, so the
                            // rest of the styling still runs.
                            mainImage.RoundCornerEnabled = true;
                            mainImage.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.SMALL;
                        }
                        catch (Exception ex)
                        {
                            AppsLogger.Log("Exception = " + ex.Message);
                        }
                    }
                }

                TextTileDoubleLine itemView = GetElement("TextTile") as TextTileDoubleLine;
                if (null != itemView)
                {
                    try
                    {
                        itemView.MainImageStrokeEnabled = true;
                    }
                    catch (Exception ex)
                    {
                        AppsLogger.Log("Exception = " + ex.Message);
                    }
                }
            }

            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }

            /// <summary>
            /// On focus, each image is reloaded from ItemData when it failed earlier or its URL
            /// still equals the default image, so a tile can recover after a failed load.
            /// </summary>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("appitem's title :" + MainText);
                AppsLogger.Log("IsMainImageLoadFail : " + IsMainImageLoadFail);
                // After restart the application, data loading may fail because the server is busy; in this case, MainImageResourceURL and SubImageResourceURL should be reloaded
                if (IsMainImageLoadFail || MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
                {
                    UpdateMainImage(ItemData);
                }
                if (IsSubImageLoadFail || SubImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
                {
                    UpdateSubImage(ItemData);
                }
            }
        }
    }
}
