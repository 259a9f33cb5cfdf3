/*
 * Builds one horizontal deeplink row inside the main list. RenderListView wraps the items of the
 * collection into a single group and passes that group to a ListHBridge, which is bound to a
 * ListHEx. The finished row is then added to the parent layout. When Return is released on the
 * row, OnListItemPressed reads the focused group and item, checks the network, and then either
 * launches the installed app with its content id or routes to DetailView. Both paths end by
 * logging a click event. The nested item view fills each tile's text and thumbnail, and reloads a
 * tile that fell back to the default image once it gains focus.
 */
using Tizen.TV.FLUX.Component;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonStore.CommonDefines;

namespace Tizen.TV.Service.CommonStore
{
    class MainDeeplinkListView : MainListBaseView
    {
         
        public MainDeeplinkListView(string listname)
        {
            AppsLogger.Log(" MainDeeplinkListView ListName = "+listname, AppsLogger.LogLevel.LOG_ERROR);
            // ListName later becomes the row view's Name and is also passed to the bridge.
            this.ListName = listname;

        }

        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            this.listHView = new ListHEx(CommonDefines.LinearType.eLinearMainDeeplink, "P_ListH_02");
            this.listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            // The row height comes from the OSD defines and not from the items.
            listHView.UnitSizeHeight = OSDDefines.MAIN_DEEPLINK_LIST_H;

            this.listHView.Name = ListName;
             // Create group data
            CreateDataList(this.collection);

            AppsLogger.Log("set bridge", AppsLogger.LogLevel.LOG_ERROR);
            // Bind bridge
            ListHBridge listBridge = new ListHBridge(this.dataList, LinearType.eLinearMainDeeplink, title, listIndex, ListName);
            // dataList must be filled before this line, because the bridge serves it by group and
            // item index. An empty collection leaves no group to show.
            this.listHView.SetBridge(listBridge);

            AppsLogger.Log("GetItemCount : " + this.collection.Count.ToString() + ",sss : " +this.collection.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Event handler
            this.listHView.KeyEvent += OnListKeyEvent;
            
            // Add views
            this.parentLayout.Add(this.listHView);
            // Layout is updated only after the row is in the parent layout, so it can fill the
            // parent's width.
            this.listHView.UpdateLayout();


            AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);

        }

        private bool OnListKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            // Only the release of Return is handled, and returning true consumes it. Key presses
            // and any other key return false, so they stay unhandled here.
            if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    this.OnListItemPressed(source);
                    return true;
                }
            }

            return false;
        }

        private void OnListItemPressed(object sender)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
         
            if (this.listHView == null)
                return;

            int groupIndex; int itemIndex;
            // Both indices are written by the row. A negative value in either one means nothing is
            // focused, and the check below stops there.
            this.listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);

            AppsLogger.Log("groupIndex :" + groupIndex + ",itemIndex:" + itemIndex, AppsLogger.LogLevel.LOG_ERROR);

            if (groupIndex < 0 || itemIndex < 0)
                return;
            FluxViewEx currentView = StoreFocusController.GetCurrentFocus();
            // The indices are stored on the focused view before the network check, so they are
            // kept even when that check stops the press.
            currentView.FocusWidgetGroupIndex = groupIndex;
            currentView.FocusWidgetItemIndex = itemIndex;

            // If the check fails, nothing is launched or opened and no click event is logged.
            if (!NetWorkWrapper.CheckNetWork(currentView, true))
            {
                return;
            }

            bool isInstalledApp = false;

            string id = null;
            string contentid = null;
            string name = null;  

            ListHBridge bridge = this.listHView.GetBridge() as ListHBridge;

            // A missing bridge, or data that is not a ListItemModel, ends the press here without
            // logging.
            ListItemModel itemData = bridge?.GetData(groupIndex, itemIndex) as ListItemModel;
            if (itemData == null) return;
       

            // Get Data
            id = itemData.Id;
            contentid = itemData.ContentId;
            
            name = itemData.MainText;

            JsonData jdata = new JsonData();

            jdata["contentname"] = name;
            // Positions are reported starting from 1, so itemIndex 0 is sent as "1".
            jdata["contentposition"] = (itemIndex +1).ToString();
            jdata["categoryname"] = categoryItem.title;

            // listIndex and categoryItem come from the base view. When the recommended apps list
            // holds data, listIndex 2 is sent as "3". Otherwise it is sent as "2".
            if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                jdata["categoryposition"] = (listIndex + 1).ToString();
            else

                jdata["categoryposition"] = listIndex.ToString();

            // Send to app
            if (WasWrapper.IsInstalledApp(id))
            {
                jdata["result"]=  "app";
                // This flag picks the branch below: installed apps are launched and all others
                // open DetailView.
                isInstalledApp = true;
            }
            
           
            if (isInstalledApp == false)
            {
                jdata["result"] = "detail";
                //Send data to launch a detail view
                ViewInfo viewInfo = new ViewInfo();
                // The navigate info names DetailView and carries the app id. The current info
                // records the focused widget and this row's indices.
                viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                viewInfo.navigateViewInfo.ViewID = "DetailView";

                AppsViewInfo currentViewInfo = new AppsViewInfo();
                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                currentViewInfo.FocusWidgetGroupIndex = groupIndex;
                currentViewInfo.FocusWidgetItemIndex = itemIndex;

                AppsViewInfo navigateViewInfo = new AppsViewInfo();
                navigateViewInfo.AppID = id;

                viewInfo.currentViewInfo.Parameter = currentViewInfo;
                viewInfo.navigateViewInfo.Parameter = navigateViewInfo;

                // Navgate View
                Router.GetInstance().Navigate("DetailView", viewInfo, null, null);
            }
            else
            {

                // The installed app is started with this item's content id.
                jdata["result"] = "app";
                //launch App

                LaunchWrapper.LaunchApp(id, contentid, "");
            }

            // Logged for both branches, after the launch or navigation call.
            AppsKPILogger.AddEventLog("CLOUDCONTENTSCLICK", jdata);
             
        }

        private void CreateDataList(List<object> collection)
        {
            AppsLogger.Log("collection.Count = " + collection.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // An empty collection adds no group, so dataList stays unchanged.
            if (collection.Count <= 0)
                return;

            List<object> groupData = new List<object>();
            // Each element is cast to ListItemModel. An element of any other type throws an
            // InvalidCastException here.
            foreach (ListItemModel item in collection)
            {
                groupData.Add(item);
            }

            // The whole collection becomes one group. For the first group added to dataList, its
            // index is 0, and that is the groupIndex the row reports on focus.
            this.dataList.Add(groupData);
        }

        public class MainDeeplinkListItemView : AppItemBaseView
        {
            public MainDeeplinkListItemView()
                : base(ItemBaseView.ItemType.Type_C_ImageTileBottom_01_Deeplink)
            {
                AppsLogger.I("MainAppItemView constructor");

                // The tile size comes from the deeplink item defines. The position is fixed at the
                // unit origin.
                this.UnitSize = new UnitSize(OSDDefines.MAIN_DEEPLINK_ITEM_W, OSDDefines.MAIN_DEEPLINK_ITEM_H);
                this.UnitPosition = new UnitPosition(0, 0);

                // Tiles must be focusable for the row to move focus between them and to report the
                // focused index.
                this.Focusable = true;
            }

            public void LoadItem(object data)
            {
                ListItemModel itemData = data as ListItemModel;
                // Data that is not a ListItemModel is ignored, and the tile keeps whatever it
                // showed before.
                if (itemData == null)
                    return;

                AppsLogger.Log("itemData.id = " + itemData.Id, AppsLogger.LogLevel.LOG_ERROR);

                // Update main text
                this.MainText = itemData.MainText;

                // Update main image
                UpdateMainImage(itemData);         
            }

            public override void UnloadItem()
            {
                // The view is destroyed, not reset, so each load starts on a fresh item view.
                DestroyView();
            }

            private void UpdateMainImage(ListItemModel model)
            {
                // The failure flag is cleared first, so only the fallback branches below set it
                // again.
                this.IsMainImageLoadFail = false;

                string imagePath = null;
                // A non-empty thumbnail is used directly as the image URL. A null or empty one
                // falls to the default image.
                if (model.Thumbnail != null && model.Thumbnail.Length > 0)
                {
                    imagePath = model.Thumbnail;

                    if (imagePath.Length == 0)
                    {
                        imagePath = CommonFunctions.GetDefaultImg(LinearType.eLinearNone);
                        this.IsMainImageLoadFail = true;
                        this.MainImageResourceURL = imagePath;
                    }
                    else
                    {
                        this.MainImageResourceURL = imagePath;
                    }
                }
                else
                {
                    imagePath = CommonFunctions.GetDefaultImg(LinearType.eLinearNone);
                    // The flag, together with the default URL, is what OnListItemFocusGained
                    // checks to decide on a reload.
                    this.IsMainImageLoadFail = true;
                    this.MainImageResourceURL = imagePath;
                }             
            }

            public void OnListItemFocusLost(object sender)
            {
                // Losing focus only writes a log entry and changes no state.
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }

            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                ///While resuming, Focus is changed and previous Image will be shown.
                ///So in resuming, new thumbnail url and current one will be same.
                ///In this case, we need update image if image is loaded or being loaded failed.
                if (IsMainImageLoadFail || this.MainImageResourceURL == CommonFunctions.GetDefaultImg(LinearType.eLinearNone))
                {
                    // ItemData comes from the base view. If its thumbnail is still empty, this
                    // call picks the default image again and sets the failure flag.
                    UpdateMainImage(ItemData);
                }
            }
        }
    }
}
