/*
 * Builds a horizontal row of genre cards for the main view and turns a chosen card into navigation
 * to the group view. The constructor subscribes to a refresh event. RenderListView wraps the
 * inherited collection into a single group in dataList, hands it to a ListHBridge, wires key and
 * click handlers and registers the card preset. A Return key release and an "Execute" click both
 * end in DoClickAction, which checks the network, reads the item model through the bridge, logs a
 * KPI event for GENRE categories and routes with current and target view info. The nested card
 * fills the image and title elements its presets create, using a default image when no thumbnail
 * exists or loading fails.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using LitJson;
using Tizen.TV.FLUX.Component.TvAnim;
using Tizen.TV.FLUX.Component.CStage;
using Tizen.TV.FLUX.Component.VariableImage;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// MainGenreListView that used in MainView.
    /// </summary>
    internal class MainGenreListView : MainListBaseView
    {
        /// <summary>
        /// Initializes the MainGenreListView class.
        /// </summary>
        public MainGenreListView(string listname)
        {
            AppsLogger.Error("MainGenreListView ListName = " + listname);
            // Starts each instance with no groups, so CreateDataList appends the only group this
            // list has.
            dataList.Clear();
            ListName = listname;
            // The handler rebinds data only when the event payload names the same category type as
            // this list; any other payload only triggers a layout update.
            EventMediator.On("EVENT_REFRESH_GROUP_GENRE_LIST", OnRefreshGenrelist);
        }

        /// <summary>
        /// Set list data. Inherited from <c>MainListBaseView</c> class.
        /// If there is no data, it does not show the list.
        /// </summary>
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Error("");
            // A new list is created on every render: full parent width, fixed height from
            // OSDDefines.
            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainGenre, "P_ListH_02")
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
                UnitSizeHeight = OSDDefines.MAIN_GENRE_LIST_H,
                Name = ListName
            };
            // Must run before the bridge is built, because the bridge receives dataList; with an
            // empty collection dataList stays empty and the list has no group.
            CreateDataList(collection);

            AppsLogger.Error("set bridge");
            // DoClickAction later fetches this bridge through GetBridge to read the ListItemModel
            // at a given group and item index.
            var listHViewBridge = new ListHBridge(dataList, CommonDefines.LinearType.eLinearMainGenre, title,
                listIndex, ListName);
            listHView.SetBridge(listHViewBridge);

            AppsLogger.Error("GetItemCount : " + collection.Count + ",sss : " + collection.Count);
            // Two input paths, key events and item clicks, both lead to DoClickAction with a group
            // and item index.
            listHView.KeyEvent += OnListKeyEvent;
            ListHView.ItemClickEvent += OnListItemClickEvent;

            parentLayout.Add(listHView);

            listHView.UpdateLayout();

            // To override Common Preset with CUIFW methodology...
            PresetManager.RegisterPreset("C_HorizontalCard_01", typeof(MainGenreListItemView.HorizontalCardPreset));
            AppsLogger.Error("end");
        }

        /// <summary>
        /// Updates information. Called when an response message is received from the server.
        /// </summary>
        private void OnRefreshGenrelist(object obj)
        {
            // A payload that is not a string becomes null, which never equals "GENRE", so only the
            // layout update below runs.
            var type = obj as string;
            AppsLogger.Error("OnRefreshGenrelist type = " + type + ",this.categoryItem.type = " + categoryItem.type);

            // Both conditions must hold: this list is a GENRE category and the event names GENRE.
            // Example: payload "GENRE" with categoryItem.type "GENRE" rebinds; payload "GENRE"
            // with any other category type skips the rebind.
            if (categoryItem.type == "GENRE" && categoryItem.type == type)
            {
                AppsLogger.Error("Refresh Genre list.");
                // Replaces the data supplied at render with the GenreDataList property of the
                // MainCategoryIDManager instance.
                listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, MainCategoryIDManager.Instance, "GenreDataList");
            }
            // Runs for every refresh event, whether or not the data was rebound.
            listHView.UpdateLayout();
        }

        /// <summary>
        /// Notifies when item click event occured.
        /// </summary>
        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs genreEvent)
        {
            // Exceptions thrown while navigating are caught and logged here, so they do not leave
            // this click handler.
            try
            {
                AppsLogger.Error(" OnListItemClickEvent type : " + genreEvent.Type);
                // Only "Execute" clicks act; every other click type is logged and ignored.
                if (genreEvent.Type == "Execute")
                {
                    DoClickAction(genreEvent.GroupIndex, genreEvent.ItemIndex);
                }
            }
            catch (Exception exception)
            {
                AppsLogger.Error("Exception : " + exception);
            }
        }

        /// <summary>
        /// Notifies when KeyEvent event occured.
        /// </summary>
        private bool OnListKeyEvent(object source, View.KeyEventArgs genreEvent)
        {
            AppsLogger.Error("source :" + source);
            // Acts on key release only; returning true marks Return as consumed, while other keys
            // and key-down states return false and stay with the list.
            if (genreEvent.Key.State == Key.StateType.Up)
            {
                if (genreEvent.Key.KeyPressedName == "Return")
                {
                    OnListItemPressed(source);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called when a list item is clicked.
        /// </summary>
        /// <param name="sender">The sender</param>
        private void OnListItemPressed(object sender)
        {
            AppsLogger.Error("");
            if (listHView == null)
            {
                return;
            }

            int groupIndex, itemIndex;

            // A negative index from the focused lookup means no item is focused, so nothing
            // happens.
            listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Error("groupIndex :" + groupIndex + ",itemIndex:" + itemIndex);
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }
            DoClickAction(groupIndex, itemIndex);
        }

        /// <summary>
        /// Handles the selection of a genre item.
        /// </summary>
        private void DoClickAction(int genreListGroupIndex, int genreListItemIndex)
        {
            AppsLogger.Error("Groupindex:" + genreListGroupIndex +
                              ", Itemindex:" + genreListItemIndex);

            // Guarded again because the click path passes event indices straight in without the
            // focus check.
            if (genreListGroupIndex < 0 || genreListItemIndex < 0)
            {
                AppsLogger.Error("current itemIndex < 0, just return.");
                return;
            }

            // The indices are stored on the current focus widget before the network check, which
            // receives that widget.
            FluxViewEx focusWidget = StoreFocusController.GetCurrentFocus();
            focusWidget.FocusWidgetGroupIndex = genreListGroupIndex;
            focusWidget.FocusWidgetItemIndex = genreListItemIndex;

            // When the check fails, the method returns with no KPI log and no navigation.
            if (!NetWorkWrapper.CheckNetWork(focusWidget, true))
            {
                return;
            }

            var bridge = listHView.GetBridge() as ListHBridge;
            // A missing bridge or an item that is not a ListItemModel ends the action silently.
            var itemData = bridge?.GetData(genreListGroupIndex, genreListItemIndex) as ListItemModel;
            if (itemData == null)
            {
                return;
            }

            JsonData logData = new JsonData();
            if (categoryItem.type == "GENRE")
            {
                // categoryposition example: with listIndex 2 and a non-empty recommended list the
                // logged value is "3"; with no recommendations it is "2".
                logData["genrename"] = itemData.MainText;
                // plus 1 due to now main category now has the recommendation category at the top
                if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                    logData["categoryposition"] = (listIndex+1).ToString();
                else
                    logData["categoryposition"] = listIndex.ToString();
                AppsKPILogger.AddEventLog("GENRECLICK", logData);
            }

            // Carries two halves: the current view's focus widget and indices, and the target
            // view's parent and parameters.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

            AppsViewInfo appsCurrentViewInfo = new AppsViewInfo();
            appsCurrentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            appsCurrentViewInfo.FocusWidgetGroupIndex = genreListGroupIndex;
            appsCurrentViewInfo.FocusWidgetItemIndex = genreListItemIndex;

            AppsLogger.Error("genre title: " + itemData.MainText);
            AppsLogger.Error("genre Id: " + itemData.Id);

            AppsViewInfo appsNavigateViewInfo = new AppsViewInfo();
            // The target view receives the genre Id as AppID, its display text as Title, and this
            // list's category type.
            appsNavigateViewInfo.AppID = itemData.Id;
            appsNavigateViewInfo.Title = itemData.MainText;

            appsNavigateViewInfo.CategoryType = categoryItem.type;
            viewInfo.currentViewInfo.Parameter = appsCurrentViewInfo;
            viewInfo.navigateViewInfo.Parameter = appsNavigateViewInfo;

            // The target is chosen by the registered view name "MainGroupView".
            Router.GetInstance().Navigate("MainGroupView", viewInfo);
        }

        /// <summary>
        /// To create the Datalist for the ListEx item.
        /// </summary>
        /// <param name="genreCollection">The collection.</param>
        private void CreateDataList(List<object> genreCollection)
        {
            AppsLogger.Error("collection.Count = " + genreCollection.Count);
            // An empty collection adds no group, so dataList stays empty from the constructor's
            // Clear.
            if (genreCollection.Count <= 0)
            {
                return;
            }

            List<object> list = new List<object>();
            // The foreach casts each element to ListItemModel, so an element of another type
            // throws InvalidCastException; null elements pass through.
            foreach (ListItemModel data in genreCollection)
            {
                list.Add(data);
            }
            // All items go into one inner list, so the list sees a single group holding every
            // item.
            dataList.Add(list);
        }

        /// <summary>
        /// One genre card, built from "C_HorizontalCard_01", which RenderListView maps to
        /// HorizontalCardPreset; GetElement looks up the ids "1-2-1" (image) and "1-2-2-1" (title)
        /// those presets register.
        /// </summary>
        public class MainGenreListItemView : RoundedCard
        {
            public ListItemModel ItemData
            {
                get;
                set;
            }

            /// <summary>
            /// Set when the model had no thumbnail and the default image was used;
            /// OnListItemFocusGained then retries loading.
            /// </summary>
            public bool IsMainImageLoadFail;

            /// <summary>
            /// Holds the image element found by UpdateMainImage; UnloadItem detaches the
            /// ResourceReady handler from it.
            /// </summary>
            public ImageBox imgage;

            /// <summary>
            /// Initializes a new instance of the <see cref="MainGenreListItemView"/> class.
            /// </summary>
            /// <param name="preset"></param>
            public MainGenreListItemView(string preset = "C_HorizontalCard_01") : base(preset)
            {
                AppsLogger.Error("");

                // Fixed card size, the same constants HorizontalCardPreset uses for its root
                // layout.
                UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_ITEM_W, OSDDefines.MAIN_GENRE_ITEM_H);
                UnitPosition = new UnitPosition(0, 0);

                Focusable = true;

                ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                // If the device query throws, RoundCornerEnabled keeps whatever value it already
                // had.
                try
                {
                    if (DeviceInfo.Instance.IsRoundCornerSupport())
                    {
                        RoundCornerEnabled = true;
                    }
                    else
                    {
                        RoundCornerEnabled = false;
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Error("Exception = " + e.Message);
                }

                AppsLogger.Error("MainGenreListItemView constructor end");
            }

            public void LoadItem(object data)
            {
                // Data that is not a ListItemModel leaves the card unchanged.
                var itemData = data as ListItemModel;
                if (itemData == null)
                {
                    return;
                }

                AppsLogger.Error("itemData.id = " + itemData.Id);
                AppsLogger.Error("itemData.MainText = " + itemData.MainText);

                UpdateMainImage(itemData);

                // When the preset lacks this element, the title is left as it was.
                TextBox titleLabel = GetElement("1-2-2-1") as TextBox;
                if (titleLabel != null)
                {
                    titleLabel.Text = itemData.MainText;
                }

                AppsLogger.Error("LoadItem end");
            }

            private void UpdateMainImage(ListItemModel model)
            {
                IsMainImageLoadFail = false;

                string thumbnailPath;
                // A null or empty thumbnail selects the default genre image and raises the flag;
                // for example Thumbnail "" gives the default path and IsMainImageLoadFail true.
                if (model.Thumbnail != null && model.Thumbnail.Length > 0)
                {
                    thumbnailPath = model.Thumbnail;
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearMainGenre);
                    IsMainImageLoadFail = true;
                }
                AppsLogger.Error("thumbnailPath = " + thumbnailPath);

                imgage = GetElement("1-2-1") as ImageBox;
                if (imgage != null)
                {
                    imgage.ResourceUrl = thumbnailPath;
                    // Subscribes on every call, including repeat calls from OnListItemFocusGained.
                    imgage.ResourceReady += OnResourceReady;
                }
            }

            private void OnResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
            {
                AppsLogger.Error("OnResourceReady");
                var imageView = sender as ImageBox;
                if (imageView == null)
                {
                    return;
                }

                // Only a Failed status swaps in the default image; the flag is not set here, so a
                // later focus retry depends on ResourceUrl matching the default path.
                if (imageView.LoadingStatus == ImageBox.LoadingStatusTypes.Failed)
                {
                    imageView.ResourceUrl = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearMainGenre);
                    AppsLogger.Error("imageView.ResourceUrl : " + imageView.ResourceUrl);
                }
            }

            /// <summary>
            /// Call focus lost state from List Item
            /// </summary>
            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Error("");
            }

            /// <summary>
            /// Call the focus gain state from list Item.
            /// </summary>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Error("OnListItemFocusGained :");
                AppsLogger.Error("thumbnail = " + ItemData.Thumbnail);

                // Retries when the flag is set or the image shows the default path, reloading from
                // ItemData; ItemData must be set and imgage non-null here, as both are
                // dereferenced.
                if (IsMainImageLoadFail || imgage.ResourceUrl == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearMainGenre))
                {
                    UpdateMainImage(ItemData);
                }
            }

            public void UnloadItem()
            {
                if (imgage != null)
                {
                    imgage.ResourceReady -= OnResourceReady;
                }
                // Detaches the handler first, then disposes the card, which must not be used
                // afterwards.
                Dispose();
            }

            /// <summary>
            /// Its base() constructor runs first and registers the image and title elements; this
            /// constructor then adds the root layout at "1-2".
            /// </summary>
            public class HorizontalCardPreset : CardCustomPresetBase
            {
                public HorizontalCardPreset() : base()
                    {
                        var contentRoot = new Layout(LayoutTypes.RelativeLayout);

                        contentRoot.UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_ITEM_W, OSDDefines.MAIN_GENRE_ITEM_H);
                        // The pivot is assigned only when the center pivot is non-null; parent
                        // origin is always set.
                        if (Position.PivotPointCenter != null)
                            contentRoot.PivotPoint = Position.PivotPointCenter;
                        contentRoot.ParentOrigin = Position.ParentOriginCenter;

                        contentRoot.PositionUsesPivotPoint = true;

                        contentRoot.LayoutParam.Align = Aligns.Center;
                        contentRoot.LayoutParam.Padding.Left = 2;
                        contentRoot.LayoutParam.ItemGap = 2;

                        AddToElementTree("1-2", contentRoot);
                }
            }
            /// <summary>
            /// CardCustomPresetBase
            /// </summary>
            public class CardCustomPresetBase : CardPresetBase
            {
                /// <summary>
                /// CardCustomPresetBase
                /// </summary>
                public CardCustomPresetBase() : base()
                {
                    // Image element that fades to opacity 0.3 when pressed and returns to 1 in the
                    // basic state.
                    var contentImage = new ImageBox() {
                        UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_IMAGE_W, OSDDefines.MAIN_GENRE_IMAGE_H),
                        ScaleType = ImageBox.ScaleTypes.OriginalFill
                    };
                    contentImage.UpdateStateProperty(StateUtility.Pressed, "Opacity", 0.3f);
                    contentImage.UpdateStateProperty(StateUtility.Basic, "Opacity", 1f);

                    // UpdateMainImage looks up this id to set the thumbnail.
                    AddToElementTree("1-2-1", contentImage);



                    var defaultContainer = new Layout(LayoutTypes.RelativeLayout);

                    defaultContainer.UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_TEXT_W, OSDDefines.MAIN_GENRE_TEXT_H);
                    defaultContainer.LayoutParam.Padding.Left = 0;
                    defaultContainer.LayoutParam.Padding.Right = 2;

                    AddToElementTree("1-2-2", defaultContainer);

                    var titleLabelA = new TextBox("C_TextBoxSingleLine_01");
                    titleLabelA.Text = "";
                    titleLabelA.UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_TEXT_W, OSDDefines.MAIN_GENRE_TEXT_H);

                    titleLabelA.OverflowOption = 4;
                    titleLabelA.PointSize = Constant.T28;
                    titleLabelA.TextWeight = OSDDefines.FONT_TYPE_600;

                    // LoadItem looks up this id; the text stays empty until LoadItem sets the
                    // genre name.
                    AddToElementTree("1-2-2-1", titleLabelA);

                }
            }
        }
    }
}
