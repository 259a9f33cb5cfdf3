/*
 * Shows the main screen's horizontal download list, fed from the main view model's download data.
 * It tells a short Return press from a long press with a one-second timer. A short press logs an
 * APPLISTCLICK event and opens the item through CommonOperation.ClickMyAppsItem. A long press logs
 * a LONGPRESS event, dims the screen around the pressed item and opens a context menu. The
 * handlers share the timer, two press flags, and the long-pressed index and scale. The nested tile
 * class loads each item's icon and reloads it on focus when the URL is flagged.
 */
using Tizen.NUI.Accessibility;
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// List view.
    /// </summary>
    internal class MainDownloadListView : MainListBaseView
    {
        /// <summary>
        /// Fetched by name in the constructor with `as`, so it is null if the registered model is
        /// not a MainViewModel.
        /// </summary>
        private MainViewModel mainViewModel = null;
        /// <summary>
        /// Set by LongPressOperation and handed to the context menu when it renders and shows.
        /// </summary>
        private ListItemModel longPressedItemModel = null;
        /// <summary>
        /// Created on the first long press and reused for every later one.
        /// </summary>
        private MainLongPressMenu longPressMenu = null;
        /// <summary>
        /// Created on Return Down and cleared by RemoveTimer, either when it ticks or on an early
        /// Up.
        /// </summary>
        private Timer timer = null;
        /// <summary>
        /// Set after the timer has fired, so the Up that follows is swallowed instead of also
        /// counting as a short click.
        /// </summary>
        private bool bLongPressEvent = false;
        /// <summary>
        /// Set only when this list saw the Return Down; an Up without it began in another widget
        /// and is ignored.
        /// </summary>
        private bool bDownEventMathed = false;

        /// <summary>
        /// Stays -1 until the first long press; OnResetListFocus also uses it to restore focus.
        /// </summary>
        private int longPressItemIndex = -1;
        /// <summary>
        /// Taken from the pressed tile's X scale in RenderDim and passed to the menu's
        /// UpdatePosition.
        /// </summary>
        private float itemScaleValue = 1.0f;

        public MainDownloadListView(Layout parent, string listname)
        {
            AppsLogger.Log("download list ListName = " + listname, AppsLogger.LogLevel.LOG_ERROR);
            this.ListName = listname;
            this.parentLayout = parent;
            this.mainViewModel = ViewModelContainer.GetViewModel("MainView") as MainViewModel;

            // Both subscriptions stay active for the life of this view; they restore list focus
            // when other parts of the app raise these events.
            Tizen.TV.Service.Flux.SAF.EventMediator.On("EVENT_SETTING_LIST_FOCUS", OnResetListFocus);
            Tizen.TV.Service.Flux.SAF.EventMediator.On("EVENT_RESET_FOCUS_FOR_MODEL_REMOVED", OnResetFocusForDownloadingModelRemoved);
        }

        #region LIST Component
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("");
            // The list must be built, bound and given its handlers before it is added to the
            // parent layout and laid out.
            this.listHView = new ListHEx(CommonDefines.LinearType.eLinearMainDownload, "P_ListH_02");
            this.listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.listHView.UnitSizeHeight = OSDDefines.MAIN_DOWNLOAD_LIST_H;
            this.listHView.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_220;
            this.listHView.Name = ListName;
            this.listHView.DataList = this.mainViewModel.CreateDownloadDataList();
            AppsLogger.Log("mainViewModel.DownloadDataList.Count :" + this.mainViewModel.DownloadDataList[0].Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            this.listHView.CreateBridge(title, listIndex, ListName);
            this.listHView.BindCollection(MyAppsCollection.Instance);
            // Ties DataList to the view model's DownloadDataList property, so later changes to
            // that property reach the list.
            this.listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, mainViewModel, nameof(MainViewModel.DownloadDataList));
            // Add event handler
            this.listHView.KeyEvent += OnKeyPressed;
            this.listHView.ItemClickEvent += OnListItemClickEvent;
            this.parentLayout.Add(this.listHView);
            this.listHView.UpdateLayout();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Any exception is logged and swallowed; ShowLongPressView's null checks then decide
        /// whether the menu appears.
        /// </summary>
        private void RenderLongPressView()
        {
            try
            {
                AppsLogger.Log("");
                longPressMenu = new MainLongPressMenu(null);
                longPressMenu.RenderView(this.listHView, longPressedItemModel);
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message);
            }
        }

        private void ShowLongPressView()
        {
            // No menu is shown while the app is paused, even though LongPressOperation has already
            // logged the event.
            if(AppController.GetAppState()== AppController.AppState.Stat_Pause)
            {
                AppsLogger.Log("AppState is pause");
                return;
            }
            AppsLogger.Log("");

            ToastPopupView.Instance.HideView();

            if (longPressMenu == null)
            {
                RenderLongPressView();
            }

            if (longPressMenu != null && longPressMenu.ContextMenuList != null)
            {
                listHView.StateSelectEnabled = true;
                // The focused view is captured before focus is cleared, so the menu receives the
                // view that had focus before it opened.
                FluxViewEx currentFocusFluxView = StoreFocusController.GetCurrentFocus();
                StoreFocusController.ClearFocus();

                // RenderDim must run before UpdatePosition, because it refreshes itemScaleValue
                // for the pressed tile.
                RenderDim();
                longPressMenu.ShowView(longPressedItemModel, currentFocusFluxView);

                // Subscribed on every show; the handler hides the menu and removes itself, so one
                // rotation closes the menu once.
                Tizen.TV.Service.Flux.SAF.EventMediator.On("EVENT_ROTATION_CHANGED", OnRotationChangeEvent);
                longPressMenu.UpdateListText();
                longPressMenu.UpdatePosition(longPressItemIndex, itemScaleValue);
                StoreFocusController.SetOptionListFocus(longPressMenu.ContextMenuList, 0);
            }
        }

        private void OnRotationChangeEvent(object sender)
        {
            AppsLogger.Log("");
            this.longPressMenu.HideView();
            Tizen.TV.Service.Flux.SAF.EventMediator.Remove("EVENT_ROTATION_CHANGED", OnRotationChangeEvent);
        }

        private void RenderDim()
        {
            // Always looks in group 0, which assumes the download list has a single group.
            Vector2 screenPosition = this.listHView.GetItemScreenPosition2D(0, longPressItemIndex);
            LitJson.JsonData renderParam = new LitJson.JsonData();
            if (screenPosition != null)
            {
                AppsLogger.Log("position.x = " + screenPosition.X.ToString() + ", position.y = " + screenPosition.Y.ToString());
                // On flip products X moves left by 8 × DESKTOP_WINDOW_HEADER_GAP, and Y moves up
                // by 8 × (DESKTOP_WINDOW_HEADER_UINT_HEIGHT + DESKTOP_WINDOW_HEADER_GAP); other
                // products use the raw screen position.
                renderParam["X"] = CommonStatusFunction.IsFlipProduct() ? (screenPosition.X - (OSDDefines.DESKTOP_WINDOW_HEADER_GAP * 8)) : screenPosition.X;
                renderParam["Y"] = CommonStatusFunction.IsFlipProduct() ? (screenPosition.Y - (OSDDefines.DESKTOP_WINDOW_HEADER_UINT_HEIGHT + OSDDefines.DESKTOP_WINDOW_HEADER_GAP) * 8) : screenPosition.Y;
                AppsLogger.Log("renderDim X = " + renderParam["X"]?.ToString() + " Y = " + renderParam["Y"]?.ToString());
            }
            // Always set, even when no screen position was found and X and Y are left out.
            renderParam["itemIndex"] = longPressItemIndex;
            MainDownloadListItemView longPressView = this.listHView.GetLoadedItemView(0, longPressItemIndex) as MainDownloadListItemView;
            // If the tile is not loaded, itemScaleValue keeps the value from the previous long
            // press.
            if (longPressView != null && longPressView.Scale != null)
            {
                AppsLogger.Log("scaleValue.X = " + longPressView.Scale.X.ToString() + ", scaleValue.Y = " + longPressView.Scale.Y.ToString());
                renderParam["scaleValue"] = longPressView.Scale.X;
                this.itemScaleValue = longPressView.Scale.X;
            }
            DimView.Instance.RenderDim(CommonDefines.DimType.eDimLongpress, null, renderParam);
        }
        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Fires one second after Return Down while the key is held. It runs the long press first,
        /// then sets the flag and removes the timer.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("DownloadList TimerTick IN");

            AppsLogger.Log(" it's long press event");
            LongPressOperation();

            bLongPressEvent = true;
            RemoveTimer();

            return true;
        }

        private void LongPressOperation()
        {
            AppsLogger.Log("LongPressOperation");
            int groupIndex;
            int itemIndex;
            // Works from the current focus rather than from the event arguments, for both the
            // timer and the LongPressExecute paths.
            this.listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupindex :" + groupIndex.ToString() + ",itemindex:" + itemIndex.ToString());

            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }

            var appsBridge = this.listHView.GetBridge() as ListHBridge;
            // The model is null if the bridge is not a ListHBridge or holds no ListItemModel;
            // appid is then logged as null.
            longPressedItemModel = appsBridge?.GetData(groupIndex, itemIndex) as ListItemModel;
            longPressItemIndex = itemIndex;

            LitJson.JsonData jsonLongObj = new LitJson.JsonData();
            jsonLongObj["appid"] = longPressedItemModel?.Id;
            // The position is logged 1-based: the third tile has itemIndex 2 and is logged as "3".
            jsonLongObj["appposition"] = (longPressItemIndex + 1).ToString();
            // A login state of 0 is logged as "n" and any other value as "y".
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                jsonLongObj["ssostatus"] = "n";
            }
            else
            {
                jsonLongObj["ssostatus"] = "y";
            }
            AppsKPILogger.AddEventLog("LONGPRESS", jsonLongObj);

            ShowLongPressView();
        }


        /// <summary>
        /// Stops the timer, unsubscribes, disposes it and nulls it, so the next Down creates a
        /// fresh timer.
        /// </summary>
        private void RemoveTimer()
        {
            AppsLogger.Log("removeTimer IN");
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Tick -= TimerTick;
                timer.Dispose();
                this.timer = null;
            }
        }

        private void OnResetListFocus(object obj)
        {
            AppsLogger.Log("CurrentView:" + CommonFunctions.GetCurrentViewName());
            // Acts only while MainView is current; before any long press the index passed is -1.
            if (this.listHView != null && "MainView" == CommonFunctions.GetCurrentViewName())
            {
                StoreFocusController.SetListFocus(listHView, 0, longPressItemIndex);
            }
        }

        private void OnResetFocusForDownloadingModelRemoved(object para)
        {
            // The payload must be a boxed int; any other payload throws InvalidCastException here.
            int itemIndex = (int)para;
            AppsLogger.Log("itemIndex:" + itemIndex.ToString());
            if (this.listHView != null && "MainView" == CommonFunctions.GetCurrentViewName())
            {
                StoreFocusController.SetListFocus(listHView, 0, itemIndex);
            }
        }

        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsLogger.Log("OnListItemClickEvent type : " + e.Type);
                // "Execute" goes straight to the click action. "LongPressExecute" runs the long
                // press without the timer. Any other type is ignored.
                if (e.Type == "Execute")
                {
                    this.DoClickAction(e.GroupIndex, e.ItemIndex);
                }

                if (e.Type == "LongPressExecute")
                {
                    LongPressOperation();
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// OnKeyPressed
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="e">parameter</param>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            // Every Return event is consumed (true) except an unmatched Up. Other keys return
            // false. Key repeat sends more Downs but does not restart a running timer.
            bool result = false;
            AppsLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            if (e.Key.KeyPressedName == "Return")
            {
                AppsLogger.Log("e.Key.State = " + e.Key.State.ToString());
                if (e.Key.State == Key.StateType.Down)
                {
                    AppsLogger.Log("Start Timer");

                    // Each Down re-arms the press so that a matching Up is treated as a click.
                    bDownEventMathed = true;
                    bLongPressEvent = false;
                    if (this.timer == null)
                    {
                        timer = new Timer(1000);

                        timer.Tick += TimerTick;
                        timer.Start();
                    }
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    // The timer has already run the long press, so this Up only clears the flag.
                    if (bLongPressEvent)
                    {
                        AppsLogger.Log(" already send long press event!");
                        bLongPressEvent = false;
                    }
                    else
                    {
                        AppsLogger.Log("");
                        // The Up came before the one-second tick, so the pending long press is
                        // cancelled before any click handling.
                        RemoveTimer();

                        if (!bDownEventMathed)
                        {
                            AppsLogger.Log("Up event is trasfer from other widget, not linearView, ignore ");
                            // Returns false so the stray Up is not consumed; bDownEventMathed is
                            // already false on this path.
                            return false;
                        }

                        AppsLogger.Log(" it's short click event!");
                        OnListItemPressed(source);
                    }
                    bDownEventMathed = false;
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// OnListItemPressed
        /// </summary>
        /// <param name="sender"></param>
        private void OnListItemPressed(object sender)
        {
            try
            {
                AppsLogger.Log("");
                int groupIndex;
                int itemIndex;
                // Only the item index is checked here; DoClickAction also rejects a negative group
                // index.
                this.listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
                AppsLogger.Log("Focused Index = " + itemIndex.ToString());
                if (itemIndex == -1)
                {
                    AppsLogger.Log("Focused Index == -1");
                    return;
                }
                DoClickAction(groupIndex, itemIndex);
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message);
            }
        }

        private void DoClickAction(int groupindex, int itemindex)
        {
            AppsLogger.Log("");
            // Negative indices, or a slot with no ListItemModel, return without logging or opening
            // anything.
            if (groupindex < 0 || itemindex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }
            var appsBridge = this.listHView.GetBridge() as ListHBridge;
            ListItemModel itemData = appsBridge?.GetData(groupindex, itemindex) as ListItemModel;
            if (itemData == null)
                return;
            LitJson.JsonData jsonLogObj = new LitJson.JsonData();
            jsonLogObj["appid"] = itemData.Id;
            // Beta-test apps are logged with position "0"; other apps use the 1-based item index.
            if (BetaTestDataManager.Instance.IsBetaTestApp(itemData.Id))
            {
                AppsLogger.Log("Set 0 to appposition for BetaTest app.");
                jsonLogObj["appposition"] = "0";
            }
            else
            {
                jsonLogObj["appposition"] = (itemindex + 1).ToString();
            }
            jsonLogObj["categoryname"] = this.categoryItem.title;
            // With recommended apps present the category position is 1-based, e.g. listIndex 1
            // logs "2"; with none, listIndex is logged as is.
            if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
            {
                jsonLogObj["categoryposition"] = (listIndex + 1).ToString();
            }
            else
            {
                jsonLogObj["categoryposition"] = listIndex.ToString();
            }
            AppsKPILogger.AddEventLog("APPLISTCLICK", jsonLogObj);

            // The KPI event is logged before the item is opened.
            CommonOperation.ClickMyAppsItem(this.listHView, itemData, groupindex, itemindex);
        }

        private void CreateDataList(List<object> collection)
        {
            // An empty collection adds nothing. Otherwise one new group holding all items is
            // appended to dataList; a non-ListItemModel element throws InvalidCastException in the
            // loop.
            AppsLogger.Log("collection.Count = " + collection.Count.ToString());
            if (collection.Count <= 0)
            {
                return;
            }
            List<object> itemList = new List<object>();
            foreach (ListItemModel item in collection)
            {
                itemList.Add(item);
            }
            dataList.Add(itemList);
        }
        #endregion


        #region  LiST ITEM
        /// <summary>
        /// One fixed-size, focusable download tile, filled by LoadItem and torn down by UnloadItem.
        /// </summary>
        public class MainDownloadListItemView : AppItemBaseView
        {
            /// <summary>
            /// Used only for the focus-gained log message.
            /// </summary>
            private string appTitle;

            public MainDownloadListItemView() : base(ItemBaseView.ItemType.Type_C_ImageTileBasic_02_Download)
            {
                AppsLogger.I("MainDownloadListItemView constructor");

                this.UnitSize = new FLUX.UnitSize(OSDDefines.MAIN_DOWNLOAD_ITEM_W, OSDDefines.MAIN_DOWNLOAD_ITEM_H);
                this.UnitPosition = new FLUX.UnitPosition(0, 0);
                this.Focusable = true;
            }
            /// <summary>
            /// Loads the item data.
            /// </summary>
            /// <param name="data">data</param>
            public void LoadItem(object data)
            {
                // Data that is not a ListItemModel leaves the tile unchanged.
                ListItemModel itemData = data as ListItemModel;
                if (itemData == null)
                {
                    return;
                }
                AppsLogger.Log("itemData.id = " + itemData.Id);
                // A null Id skips SetAppID; the title and image are still set.
                if (itemData.Id != null)
                {
                    this.SetAppID(itemData.Id);
                }
                appTitle = itemData.MainText;
                UpdateMainImage(itemData);

            }

            /// <summary>
            /// UnloadItem
            /// </summary>
            public override void UnloadItem()
            {
                // Destroys the whole tile view instead of clearing its fields.
                DestroyView();
            }


            /// <summary>
            /// Update main image.
            /// </summary>
            private void UpdateMainImage(ListItemModel obj)
            {
                IsMainImageLoadFail = false;
                this.MainImageResourceURL = "";
                // Image related resource should be updated.
                this.MainImageResourceURL = obj.AppIconUrl;
                // A URL containing "images/1080/" marks the load as failed, so each focus gain
                // calls UpdateMainImage again.
                if (this.MainImageResourceURL.IndexOf("images/1080/") != -1)
                {
                    IsMainImageLoadFail = true;
                }
                AppsLogger.Log("MainImageResourceURL = " + MainImageResourceURL);
            }

            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }

            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("appitem's title :" + appTitle);

                // The same URL is reassigned and flagged again, so this reload repeats on every
                // focus while the URL keeps that path.
                if (IsMainImageLoadFail)
                {
                    UpdateMainImage(this.ItemData);
                }

            }
        }

        #endregion

    }


}
