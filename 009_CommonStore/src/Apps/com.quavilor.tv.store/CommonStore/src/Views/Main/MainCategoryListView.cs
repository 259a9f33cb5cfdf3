/*
 * Shows a horizontal row of category tiles on the store's main screen and opens a group view for
 * the tile the user picks. The constructor subscribes to a refresh event. RenderListView builds
 * the list, packs the base view's collection into a single group and hands it to a bridge, then
 * wires the key and click handlers. A Return key release and an "Execute" click both end in
 * DoClickAction, which checks the network, reads the model from the bridge, logs a KPI event for
 * category lists and navigates to "MainGroupView". The nested item view draws each tile and falls
 * back to a default image when a thumbnail is missing or fails.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    internal class MainCategoryListView : MainListBaseView
    {

        /// <summary>
        /// Clears the inherited dataList so each new view starts with no groups, since
        /// CreateDataList only appends to it. It also registers for the group/genre refresh event.
        /// </summary>
        public MainCategoryListView(string listname)
        {
            AppsLogger.Log("MainCategoryListView ListName = " + listname, AppsLogger.LogLevel.LOG_ERROR);
            dataList.Clear();
            ListName = listname;
            EventMediator.On("EVENT_REFRESH_GROUP_GENRE_LIST", OnRefreshCategorylist);
        }

        /// <summary>
        /// Order matters here. CreateDataList must fill dataList before the bridge is built,
        /// because the bridge is constructed from dataList. Handlers are attached before the list
        /// is added to parentLayout, and UpdateLayout runs last so the list is measured with its
        /// data in place.
        /// </summary>
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainCategory, "P_ListH_02");
            listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            listHView.UnitSizeHeight = OSDDefines.MAIN_CATEGORY_LIST_H;
            listHView.Name = ListName;
            CreateDataList(collection);

            AppsLogger.Log("set bridge", AppsLogger.LogLevel.LOG_ERROR);
            ListHBridge listHBridge = new ListHBridge(dataList, CommonDefines.LinearType.eLinearMainCategory, title, listIndex, ListName);
            listHView.SetBridge(listHBridge);

            AppsLogger.Log("GetItemCount : " + collection.Count.ToString() + ",sss : " + collection.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            listHView.KeyEvent += OnListKeyEvent;
            ListHView.ItemClickEvent += OnListItemClickEvent;
            parentLayout.Add(listHView);
            listHView.UpdateLayout();
            AppsLogger.Log("RenderListView end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Rebinds the list's data to the shared group content data list only when this view's
        /// category type is "CATEGORY" and the event payload is that same string. A non-string
        /// payload becomes null and never matches. The layout is refreshed in every case, even when
        /// nothing was rebound.
        /// </summary>
        private void OnRefreshCategorylist(object obj)
        {
            string type = obj as string;
            AppsLogger.Log("OnRefreshCategorylist type = " + type + ",this.categoryItem.type = " + categoryItem.type, AppsLogger.LogLevel.LOG_ERROR);
            if( categoryItem.type == "CATEGORY" && categoryItem.type == type)
            {
                AppsLogger.Log("Refresh Group content list.", AppsLogger.LogLevel.LOG_ERROR);
                listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, MainCategoryIDManager.Instance, "GroupContentDataList");
            }
            listHView.UpdateLayout();
        }
    
        /// <summary>
        /// Only clicks of type "Execute" trigger navigation; other click types are ignored. Any
        /// exception from the click path is logged and swallowed, so a failure never reaches the
        /// list's event dispatcher.
        /// </summary>
        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs categoryEvent)
        {
            try
            {
                AppsLogger.Log(" OnListItemClickEvent type : " + categoryEvent.Type, AppsLogger.LogLevel.LOG_ERROR);
                if (categoryEvent.Type == "Execute")
                {
                    DoClickAction(categoryEvent.GroupIndex, categoryEvent.ItemIndex);
                }
            }
            catch (Exception ex) 
            { 
                AppsLogger.Log("Exception : " + ex.ToString(), AppsLogger.LogLevel.LOG_ERROR); 
            }
        }

        /// <summary>
        /// Acts only on the key release, not the press, so holding Return does not fire repeated
        /// actions. Returning true marks Return as consumed; every other key returns false and
        /// continues to normal list handling.
        /// </summary>
        private bool OnListKeyEvent(object source, View.KeyEventArgs categoryEvent)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            if (categoryEvent.Key.State == Key.StateType.Up)
            {
                if (categoryEvent.Key.KeyPressedName == "Return")
                {
                    OnListItemPressed(source);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Resolves the focused tile from the list itself instead of from the key event, then uses
        /// the same path as a click. A negative group or item index means nothing is focused, and
        /// the method does nothing in that case.
        /// </summary>
        private void OnListItemPressed(object sender)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (listHView == null)
            {
                return;
            }

            listHView.GetFocusedItemIndex(out int currentGroupIndex, out int currentItemIndex);
            AppsLogger.Log("groupIndex :" + currentGroupIndex + ",itemIndex:" + currentItemIndex, AppsLogger.LogLevel.LOG_ERROR);
            if (currentGroupIndex < 0 || currentItemIndex < 0)
            {
                return;
            }
            DoClickAction(currentGroupIndex, currentItemIndex);
        }

        /// <summary>
        /// Shared end point for clicks and the Return key. It exits early on negative indices, on a
        /// failed network check, or when the bridge has no model at that position. Otherwise it
        /// logs and navigates.
        /// </summary>
        private void DoClickAction(int categoryListGroupIndex, int categoryListItemIndex)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if( categoryListGroupIndex < 0 || categoryListItemIndex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // The tapped indices are written onto the current focus object before the network
            // check runs, so that check receives a focus that already carries the selected
            // position.
            FluxViewEx currentFocus = StoreFocusController.GetCurrentFocus();
            currentFocus.FocusWidgetGroupIndex = categoryListGroupIndex;
            currentFocus.FocusWidgetItemIndex = categoryListItemIndex;
            if (NetWorkWrapper.CheckNetWork(currentFocus, true) == false)
            {
                return;
            }

            ListItemModel listItemModel = (listHView.GetBridge() as ListHBridge)?.GetData(categoryListGroupIndex, categoryListItemIndex) as ListItemModel;

            if (listItemModel == null)
            {
                return;
            }

            LitJson.JsonData eventLogData = new LitJson.JsonData();
            if (categoryItem.type == "CATEGORY")
            {
                // Each "&" in the title is replaced with "%26" so the ampersand is sent as an
                // encoded character in the log data rather than as a raw separator.
                eventLogData["title"] = Regex.Replace(listItemModel.MainText.ToString(), "&", "%26");
                // Positions in the log are one-based: item index 0 is logged as "1".
                eventLogData["grouptitleposition"] = (categoryListItemIndex + 1).ToString();
                // The category position shifts by one when the recommended-apps collection has
                // entries. For example, with listIndex 2 the value logged is "3" if recommended
                // apps exist and "2" if that collection is empty.
                if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                {
                    eventLogData["categoryposition"] = (listIndex + 1).ToString();
                }
                else
                {
                    eventLogData["categoryposition"] = listIndex.ToString();
                }

                AppsKPILogger.AddEventLog("GROUPCONTENTSCLICK", eventLogData);
            }

            // The current view info records the focused widget and the tapped indices. The
            // navigate info carries the tile's Id as AppID, its MainText as Title and this list's
            // category type. Both are packed into one ViewInfo for the router.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            AppsViewInfo currentViewInfo = new AppsViewInfo();
            currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            currentViewInfo.FocusWidgetGroupIndex = categoryListGroupIndex;
            currentViewInfo.FocusWidgetItemIndex = categoryListItemIndex;
            AppsLogger.Log("category title: " + listItemModel.MainText, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("categoryId: " + listItemModel.Id, AppsLogger.LogLevel.LOG_ERROR);
            AppsViewInfo viewParams = new AppsViewInfo();
            viewParams.AppID = listItemModel.Id;
            viewParams.Title = listItemModel.MainText;
            viewParams.CategoryType = categoryItem.type;
            viewInfo.currentViewInfo.Parameter = currentViewInfo;
            viewInfo.navigateViewInfo.Parameter = viewParams;
            Router.GetInstance().Navigate("MainGroupView", viewInfo);
        }

        /// <summary>
        /// Copies the whole collection into a single page, so the list always has exactly one group
        /// and every click arrives with group index 0. An empty collection adds no group, which
        /// leaves dataList empty after the constructor's Clear.
        /// </summary>
        private void CreateDataList(List<object> categoryCollection)
        {
            AppsLogger.Log("collection.Count = " + categoryCollection.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (categoryCollection.Count <= 0)
            {
                return;
            }

            List<object> collectionPerPage = new List<object>();
            // The foreach cast requires every element to be a ListItemModel. Any other element
            // type throws InvalidCastException.
            foreach (ListItemModel item in categoryCollection)
            {
                collectionPerPage.Add(item);
            }
            dataList.Add(collectionPerPage);
        }

        /// <summary>
        /// A single category tile, built on an image tile. It shows the thumbnail as the main
        /// image, with a vertical text layout placed in the tile's "AdditionalInfo2" element.
        /// </summary>
        public class MainCategoryListItemView : ImageTileBasic
        {
            public ListItemModel ItemData { get; set; }

            private Tizen.TV.FLUX.Component.Layout bgLayout;

            private Tizen.TV.FLUX.Component.TextBox appTitle;
            private Tizen.TV.FLUX.Component.TextBox subTitle;

            public Tizen.TV.FLUX.Component.TextBox TitleLabel
            {
                get
                {
                    return appTitle;
                }
            }

            /// <summary>
            /// Set when no thumbnail was available and the default image was used instead.
            /// OnListItemFocusGained checks it to decide whether to try the thumbnail again.
            /// </summary>
            public bool IsMainImageLoadFail = false;

            public MainCategoryListItemView() : base("C_ImageTileBasic_01")
            {
                AppsLogger.I("MainCategoryListItemView constructor");
                UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W, OSDDefines.MAIN_CATEGORY_ITEM_H);
                UnitPosition = new UnitPosition(0, 0);
                Focusable = true;
                MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
            }

            /// <summary>
            /// Ignores data that is not a ListItemModel. The image is set before the text layout is
            /// built or refreshed.
            /// </summary>
            public void LoadItem(object data)
            {
                ListItemModel itemData = data as ListItemModel;

                if (itemData == null)
                {
                    return;
                }

                AppsLogger.Log("itemData.id = " + itemData.Id, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("itemData.MainText = " + itemData.MainText, AppsLogger.LogLevel.LOG_ERROR);

                UpdateMainImage(itemData);
                LoadBgLayout(itemData);
            }

            /// <summary>
            /// The first call builds the layout and both text boxes. Later calls reuse them and
            /// only replace their text. As a result, a subtitle box exists only if the model passed
            /// on the first call had a subtitle.
            /// </summary>
            private void LoadBgLayout(ListItemModel model)
            {
                if (bgLayout == null)
                {
                    bgLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.Vertical);
                    // Width is the tile width minus 5, matching both text boxes, so the text stays
                    // inside the tile's edges.
                    bgLayout.UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W - 5, OSDDefines.MAIN_CATEGORY_ITEM_H);
                    bgLayout.PivotPoint = Position.PivotPointCenter;
                    bgLayout.ParentOrigin = Position.ParentOriginCenter;
                    bgLayout.PositionUsesPivotPoint = true;
                    bgLayout.BackgroundColor = Color.Transparent;

                    bgLayout.LayoutParam.Align = Aligns.Horizontal | Aligns.VerticalC;
                    bgLayout.LayoutParam.Padding.Left = 2;
                    bgLayout.LayoutParam.ItemGap = 1;

                    RenderMainText(model);
                    RenderSubText(model);
                    CommonFunctions.UpdateLayout(bgLayout);

                    GetElement("AdditionalInfo2").Add(bgLayout);
                }
                else
                {
                    if (null != appTitle)
                    {
                        appTitle.Text = model.MainText;
                    }

                    if (null != subTitle)
                    {
                        subTitle.Text = model.SubText;
                    }

                    CommonFunctions.UpdateLayout(bgLayout);
                    AppsLogger.Log("Updated item = " + model.MainText, AppsLogger.LogLevel.LOG_ERROR);
                }

            }

            /// <summary>
            /// Creates the title box only once. When there is no subtitle, the title fills the tile
            /// height and is centred vertically. When there is a subtitle, it takes at least half
            /// the tile height and sits at the bottom of its area, so the subtitle appears just
            /// below it.
            /// </summary>
            private void RenderMainText(ListItemModel model)
            {
                if (null != appTitle)
                {
                    return;
                }

                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                appTitle = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxMultiLine_01");
                appTitle.Text = model.MainText;
                appTitle.BackgroundColor = Color.Transparent;
                appTitle.UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W - 5, OSDDefines.MAIN_CATEGORY_ITEM_H);
                appTitle.VerticalAlign = VerticalAlignment.Center;

                if (model.SubText.Length > 0)
                {
                    int textHeight = CommonFunctions.GetTextHeightForWidth(model.MainText, OSDDefines.MAIN_CATEGORY_ITEM_W - 5, 40);
                    AppsLogger.Log("textHeight:" + textHeight, AppsLogger.LogLevel.LOG_ERROR);
                    // Height is the larger of the measured text height and half the tile height.
                    // For example, with a tile height of 200, a measured height of 80 gives 100,
                    // while a measured height of 130 stays 130.
                    appTitle.UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W - 5, (textHeight > (OSDDefines.MAIN_CATEGORY_ITEM_H / 2)) ? textHeight : (OSDDefines.MAIN_CATEGORY_ITEM_H / 2));
                    appTitle.VerticalAlign = VerticalAlignment.Bottom;
                }

                appTitle.OverflowOption = 1;
                appTitle.PointSize = Tizen.TV.FLUX.Component.Constant.T40;
                appTitle.HorizontalAlign = HorizontalAlignment.Center;
                
                bgLayout.Add(appTitle);
            }

            /// <summary>
            /// Skipped when a subtitle box already exists or SubText is empty. The box keeps a
            /// fixed width, and its height follows its aspect ratio.
            /// </summary>
            private void RenderSubText(ListItemModel model)
            {
                if (null != subTitle || model.SubText.Length <= 0)
                {
                    return;
                }

                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                subTitle = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxMultiLine_01");
                subTitle.Text = model.SubText;
                subTitle.BackgroundColor = Color.Transparent;
                subTitle.UnitSizeWidth = OSDDefines.MAIN_CATEGORY_ITEM_W - 5;
                subTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KeepAspectRatio;
                subTitle.PointSize = Tizen.TV.FLUX.Component.Constant.T20;
                subTitle.HorizontalAlign = HorizontalAlignment.Center;
                subTitle.VerticalAlign = VerticalAlignment.Top;

                bgLayout.Add(subTitle);
            }

            /// <summary>
            /// Resets the failure flag, then uses the model's thumbnail. A null or empty thumbnail
            /// switches to the default image and sets the flag.
            /// </summary>
            private void UpdateMainImage(ListItemModel model)
            {
                IsMainImageLoadFail = false;
                string thumbnailPath;

                if (model.Thumbnail != null && model.Thumbnail.Length > 0)
                {
                    thumbnailPath = model.Thumbnail;
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                    IsMainImageLoadFail = true;
                }

                AppsLogger.Log("thumbnailPath = " + thumbnailPath, AppsLogger.LogLevel.LOG_ERROR);
                
                MainImageResourceURL = thumbnailPath;
            }

            /// <summary>
            /// When the image reports a loading error, the tile swaps to the default image.
            /// IsMainImageLoadFail is not set here, but OnListItemFocusGained also compares the URL
            /// to the default image, so a retry still happens on focus.
            /// </summary>
            private void OnMainImageReceivedLoadingState(object sender, Tizen.TV.FLUX.Component.ImageBox.LoadingStatusTypes type)
            {
                try
                {
                    AppsLogger.Log("loading status type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                    if (type == Tizen.TV.FLUX.Component.ImageBox.LoadingStatusTypes.Error)
                    {
                        MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("error message : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            /// <summary>
            /// The image handler is detached and the text boxes disposed only if the background
            /// layout was ever built. The children are disposed before the layout that contains
            /// them, and the base tile is disposed last.
            /// </summary>
            public void UnloadItem()
            {
                if (bgLayout != null)
                {
                    MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                    if (appTitle != null)
                    {
                        CommonFunctions.ComponentDispose(appTitle);
                    }
                    if (subTitle != null)
                    {
                        CommonFunctions.ComponentDispose(subTitle);
                    }
                    CommonFunctions.ComponentDispose(bgLayout);
                }

                base.Dispose();
            }

            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            }

            /// <summary>
            /// If the tile is showing the default image, for either reason, gaining focus rebuilds
            /// the image from ItemData so the thumbnail is requested again.
            /// </summary>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("category item name : " + appTitle?.Text, AppsLogger.LogLevel.LOG_ERROR);
                if (IsMainImageLoadFail || MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
                {
                    UpdateMainImage(ItemData);
                }
            }
        }
    }
}
