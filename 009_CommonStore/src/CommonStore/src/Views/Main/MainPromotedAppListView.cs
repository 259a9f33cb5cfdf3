/*
 * Builds the horizontal promoted-apps row on the main page and turns each activated tile into a
 * KPI log entry followed by the common app-item action. The constructor looks up the main view
 * model and subscribes to the add/remove basic-app events. RenderListView then creates the list,
 * gives it the view model's promoted data, binds it to the recommended-apps collection and the
 * PromotedAppDataList property, and attaches key and click handlers. A Return key release and an
 * "Execute" click both end in DoClickAction, which reads the item model through the list's bridge.
 * Group 1 of the bridge holds basic apps: the add/remove handlers edit only that group, and they
 * do nothing while the bridge has a single group.
 */
using System;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /** \addtogroup CAT_STORE_MODULE
     * @{
     */ 
    /// <summary>
    /// Promoted app list view of the main page.
    /// </summary>
    internal class MainPromotedAppListView : MainListBaseView
    {
        /// <summary>
        /// Fetched from the view model container under the MainView name; it supplies both the
        /// initial promoted data and the property the list is bound to.
        /// </summary>
        MainViewModel mainViewModel;

        public MainPromotedAppListView(Layout parent, string listname)
        {
            AppsLogger.Log("promoted list ListName = " + listname);

            ListName = listname;
            parentLayout = parent;

            mainViewModel = ViewModelContainer.GetViewModel(nameof(MainView)) as MainViewModel;
            // The subscriptions are made here, before RenderListView creates listHView, so both
            // handlers check listHView for null and ignore events that arrive before the list
            // exists.
            EventMediator.On("EVENT_ADD_BASIC_APP_ITEM", AddBasicAppItem);
            EventMediator.On("EVENT_REMOVE_BASIC_APP_ITEM", RemoveBasicAppItem);
        }

        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("list title : " + title);

            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainPromotedApps, "P_ListH_02");
            listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Absolute;
            listHView.UnitSizeHeight = OSDDefines.MAIN_PROMOTED_LIST_H;
            listHView.Name = ListName;

            // The initial data is set before CreateBridge and the bindings; BindProperty then ties
            // the list's DATA_LIST to the view model's PromotedAppDataList property.
            listHView.DataList = mainViewModel.CreatePromotedAppDataList();
            listHView.CreateBridge(title, listIndex, ListName);
            listHView.BindCollection(RecommendedAppsCollection.Instance);
            listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, mainViewModel, nameof(mainViewModel.PromotedAppDataList));

            listHView.KeyEvent += OnKeyPressed;
            listHView.ItemClickEvent += OnListItemClickEvent;

            // The list is added to the parent layout before UpdateLayout is called on it.
            parentLayout.Add(listHView);

            listHView.UpdateLayout();

            AppsLogger.Log("end");
        }

        /// <summary>
        /// Moves focus to group 0, item 0, but only when the list exists and MainView is the
        /// current view, so focus is not taken while another page is showing.
        /// </summary>
        private void OnResetListFocus(object obj)
        {
            AppsLogger.Log("CurrentView:" + CommonFunctions.GetCurrentViewName());

            if ((null != listHView)
                && (nameof(MainView) == CommonFunctions.GetCurrentViewName()))
            {
                StoreFocusController.SetListFocus(listHView, 0, 0);
            }
        }

        private void OnResetFocusForDownloadingModelRemoved(object para)
        {
            // The parameter must be a boxed int, otherwise this cast throws; focus then moves to
            // that item index in group 0.
            int itemIndex = (int)para;
            AppsLogger.Log("itemIndex:" + itemIndex);

            if ((null != listHView)
                && (nameof(MainView) == CommonFunctions.GetCurrentViewName()))
            {
                StoreFocusController.SetListFocus(listHView, 0, itemIndex);
            }
        }

        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs ev)
        {
            // Only the "Execute" click type acts; other types are only logged, and any exception
            // is logged and swallowed inside the list's event.
            try
            {
                AppsLogger.Log("OnListItemClickEvent type : " + ev.Type);

                if (ev.Type == "Execute")
                {
                    AppsLogger.Log("GroupIndex: " + ev.GroupIndex + ",ItemIndex: " + ev.ItemIndex);
                    DoClickAction(ev.GroupIndex, ev.ItemIndex);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString());
            }
        }

        private bool OnKeyPressed(object source, View.KeyEventArgs ev)
        {
            bool isValid = false;
            AppsLogger.Log("ev.Key.KeyPressedName = " + ev.Key.KeyPressedName);
            // Acts only on the release of Return and returns true only then, which marks the key
            // as handled; the press-down and all other keys return false.
            if ((Key.StateType.Up == ev.Key.State) && ("Return" == ev.Key.KeyPressedName))
            {
                OnListItemPressed(source);
                isValid = true;
            }

            return isValid;
        }

        private void OnListItemPressed(object sender)
        {
            try
            {
                AppsLogger.Log("");

                listHView.GetFocusedItemIndex(out int focusedGIndex, out int focusedIndex);
                AppsLogger.Log("Focused Index = " + focusedIndex);
                // An item index of -1 means nothing is focused, so no action is taken.
                if (-1 == focusedIndex)
                {
                    AppsLogger.Log("Focused Index == -1");
                    return;
                }

                DoClickAction(focusedGIndex, focusedIndex);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }
        /// <summary>
        /// Handle click event on main Promoted page
        /// </summary>
        /// <param name="promoteGroupindex">Current Group Id</param>
        /// <param name="promoteItemindex">Current Item id</param>
        private void DoClickAction(int promoteGroupindex, int promoteItemindex)
        {
            AppsLogger.Log("Groupindex:" + promoteGroupindex + ", Itemindex:" + promoteItemindex);

            // Either index below zero ends the action before the bridge is queried.
            if (promoteGroupindex < 0 || promoteItemindex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }
            var listHBridge = listHView.GetBridge() as ListHBridge;
            var model = listHBridge?.GetData(promoteGroupindex, promoteItemindex) as ListItemModel;
            AppsLogger.Log("groupindex :" + promoteGroupindex + " itemindex : " + promoteItemindex);
            if (model == null)
            {
                AppsLogger.Log("model data is null, just return.");
                return;
            }

            JsonData eventData = new JsonData();
            eventData["appid"] = model.Id;
            // appposition is 1-based, so item index 2 becomes "3"; the exception is a beta-test
            // app in group 1, which is logged with "0".
            if (promoteGroupindex == 1
                && BetaTestDataManager.Instance.IsBetaTestApp(model.Id))
            {
                AppsLogger.Log("Set 0 to appposition for BetaTest app.");
                eventData["appposition"] = "0";
            }
            else
            {
                eventData["appposition"] = (promoteItemindex + 1).ToString();
            }
            // Group 0 takes its category name from categoryItem and group 1 from the basic-apps
            // collection title; any other group gets no categoryname entry.
            if (promoteGroupindex == 0)
            {
                eventData["categoryname"] = categoryItem.title;
            }
            if (promoteGroupindex == 1)
            {
                eventData["categoryname"] = BasicAppsCollection.Instance.BasicAppsTitle;
            }
            // listIndex 0 is logged as categoryposition "1".
            eventData["categoryposition"] = (listIndex + 1).ToString();
            // "APPLISTCLICK" represents that user clicks to enter promote or feature app item to launch app detail
            AppsKPILogger.AddEventLog("APPLISTCLICK", eventData);

            // The KPI event is written before the app-item action is started.
            CommonOperation.ClickMyAppsItem(listHView, model, promoteGroupindex, promoteItemindex);
        }

        /// <summary>
        /// Inserts the app into group 1 of the bridge. A payload that is not a ListItemModel is
        /// ignored, and when the bridge has only one group there is no group 1, so nothing is
        /// inserted.
        /// </summary>
        private void AddBasicAppItem(object obj)
        {

            AppsLogger.Log("");

            var changedApp = obj as ListItemModel;
            if ((listHView == null) || (changedApp == null))
            {
                AppsLogger.Log("MainPromotedAppList doesn't exit");
                return;
            }

            if (listHView.GetBridge() is ListHBridge bridge)
            {
                var listGroupCount = bridge.GetGroupCount();
                AppsLogger.Log("groupCnt:" + listGroupCount);
                if (1 == listGroupCount)
                {
                    AppsLogger.Log("only one group(recomment)");
                    return;
                }

                bridge.InsertData(1, changedApp);
            }
        }

        /// <summary>
        /// Removes the first item in group 1 whose Id matches the payload's Id. For example, a
        /// match at index 3 calls RemoveData(1, 3, 1), which removes exactly one item. It returns
        /// without change when there is a single group, no data, or an empty group 1, or when no Id
        /// matches.
        /// </summary>
        private void RemoveBasicAppItem(object obj)
        {

            AppsLogger.Log("");

            var changedApp = obj as ListItemModel;
            if ((listHView == null) || (changedApp == null))
            {
                AppsLogger.Log("MainPromotedAppList doesn't exit");
                return;
            }

            if (listHView.GetBridge() is ListHBridge bridge)
            {
                var listGroupCount = bridge.GetGroupCount();
                AppsLogger.Log("groupCnt:" + listGroupCount);
                if (1 == listGroupCount)
                {
                    AppsLogger.Log("only one group(recomment)");
                    return;
                }

                var data = bridge.GetAllData();

                if (data.Count == 0)
                {
                    return;
                }

                if (data[1] == null || data[1].Count <= 0)
                {
                    return;
                }
                AppsLogger.Log("data.Count : " + data.Count + ",data[1].Count : " + data[1]?.Count);

                for (int i = 0; i < data[1].Count; i++)
                {
                    var item = data[1][i] as ListItemModel;
                    if ((item != null) && (changedApp.Id == item.Id))
                    {
                        AppsLogger.Log("Find index = " + i);
                        bridge.RemoveData(1, i, 1);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A focusable download-type image tile with a fixed unit size; it shows one app's icon and
        /// keeps its title for focus logging.
        /// </summary>
        public class MainPromotedAppListItemView: AppItemBaseView
        {
            string appTitle;

            public MainPromotedAppListItemView()
                : base(ItemBaseView.ItemType.Type_C_ImageTileBasic_02_Download)
            {
                AppsLogger.I("MainPromotedAppListItemView constructor");

                UnitSize = new UnitSize(OSDDefines.MAIN_PROMOTED_ITEM_W, OSDDefines.MAIN_PROMOTED_ITEM_H);
                UnitPosition = new UnitPosition(0, 0);
                Focusable = true;
            }

            /// <summary>
            /// Ignores data that is not a ListItemModel. The app ID is set only for a non-null Id,
            /// and the tile at list 0, group 0, item 0 emits the performance log line once it has
            /// loaded.
            /// </summary>
            public void LoadItem(object data)
            {
                var itemData = data as ListItemModel;
                if (itemData == null)
                    return;

                AppsLogger.Log("itemData.id = " + itemData.Id);

                if (null != itemData.Id)
                {
                    SetAppID(itemData.Id);
                }
                appTitle = itemData.MainText;
                UpdateMainImage(itemData);

                if ((listIndex == 0) && (groupIndex == 0) && (itemIndex == 0))
                {
                    AppsLogger.Log("first item render complete!");
                    HWCLog.LogCheck("PERFORMANCE HWC LOG - first item render complete!");
                }
            }

            /// <summary>
            /// Unloading destroys the tile's view.
            /// </summary>
            public override void UnloadItem()
            {
                DestroyView();
            }

            /// <summary>
            /// The load-failed flag and URL are reset first. When ItemData's AppIconUrl is empty,
            /// the web icon from the argument is passed through GetReplacedThumbnailUrl with the
            /// recommended-icon type; otherwise the installed app's local icon URL is used.
            /// AppIconUrl is read from ItemData, while Icon comes from the argument.
            /// </summary>
            private void UpdateMainImage(ListItemModel obj)
            {
                IsMainImageLoadFail = false;
                MainImageResourceURL = "";
                string resourceUrlToLoad = "";
                string cachedUrl = "";
                AppsLogger.Log("model.AppIconUrl : " + ItemData.AppIconUrl + ", obj.Icon :" + obj.Icon);
                if (ItemData.AppIconUrl == "")
                {    // Web Case. obj.Icon == full address
                    string iconUrl = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eRecommendedIcon, obj?.Icon);
                    if (string.IsNullOrEmpty(cachedUrl))
                    {
                        resourceUrlToLoad = iconUrl;
                    }
                    else
                    {
                        resourceUrlToLoad = cachedUrl;
                    }
                }
                else
                {
                    // It's installed app, use local app icon url forcibly.
                    AppsLogger.Log("It's installed app,  use local app icon url.");
                    resourceUrlToLoad = ItemData.AppIconUrl;
                }

                var ib = GetElement("MainImage") as ImageBox;
                // If the MainImage element is missing, the tile is marked as failed so that a
                // later focus gain retries the load.
                if (ib == null)
                {
                    AppsLogger.Log("create failed,  just return.");
                    IsMainImageLoadFail = true;
                    return;
                }

                // Synchronous loading is used only for the first thumbnail while the shared
                // AppController flag is still set and a cached or local URL exists. Clearing the
                // flag makes every later tile load asynchronously.
                if (AppController.IsFristThumbnail
                    && (!string.IsNullOrEmpty(cachedUrl) || !string.IsNullOrEmpty(ItemData.AppIconUrl)))
                {
                    AppsLogger.Log("First thumbnail and cache exist, handle it as sync loading.");
                    AppController.IsFristThumbnail = false;
                    ib.SynchronousLoading = true;
                }
                else
                {
                    AppsLogger.Log("Not first thumbnail or cache is not exist, handle it as async loading.");
                    ib.SynchronousLoading = false;
                }

                ib.ResourceUrl = resourceUrlToLoad;
                AppsLogger.Log("ResourceUrl : " + resourceUrlToLoad);

                if (-1 != MainImageResourceURL.IndexOf("images/1080/"))
                {
                    IsMainImageLoadFail = true;
                }
            }

            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }

            /// <summary>
            /// A tile whose image failed to load retries UpdateMainImage each time it gains focus.
            /// </summary>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("appitem's title :" + appTitle);

                if (IsMainImageLoadFail)
                {
                    UpdateMainImage(ItemData);
                }
            }
        }
    }
    /** @} */
}
