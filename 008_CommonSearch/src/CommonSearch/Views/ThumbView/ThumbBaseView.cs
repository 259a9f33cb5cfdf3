/*
 * Shows one search result as a focusable image tile that can be rebound to a new item, with a text
 * overlay when no real picture is shown. BindItemView stores the model, sizes the tile by the
 * model's image ratio and picks the main image. If there is no usable path, or the image is a lock
 * or default one, it loads a default thumbnail and overlays the item title instead. For Program
 * and LIVE_TV_LIST items the overlay is a channel name and number block. Focus events hide or
 * restore that overlay and push the item's details into the shared ThumbInfoView. The image
 * loading handler swaps in a default thumbnail when a load fails, and DisposeImageItem tears down
 * the lazily built child views and detaches the handlers.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.SAFAPI;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Tile base class for search results; subclasses can override the image path, the width lookup
    /// and the readiness hook used after each image loading status change.
    /// </summary>
    internal class ThumbBaseView: ImageTileBasic
    {
        /// <summary>
        /// Model currently bound to the tile; stays null until a bind with a non-null model, and is
        /// read by the focus handlers, UpdateInfo and the overlay methods.
        /// </summary>
        protected BaseModel itemData;
        /// <summary>
        /// True when the tile is showing the item's own image. False when it shows a default or
        /// lock image, in which case the text overlay is visible while unfocused and hidden while
        /// focused.
        /// </summary>
        protected bool loadRealImageFlag;
        protected long curTime;
        protected long startTime;
        protected long endTime;
        protected TextBox textBoxYoutube;
        protected Timer progressTimer;
        /// <summary>
        /// Created once by AddTitleOnThumb and kept across binds; it is shown or hidden by
        /// switching Opacity between 0 and 1, not by detaching it.
        /// </summary>
        protected TextBox centerTitleText;
        protected ProgressBarStack progressBarStack;

        /// <summary>
        /// Default channel block: a vertical stack with the name above the number, centred on the
        /// tile, used for channel items whose image is not the lock image. It is built once and
        /// attached to the tile only while it is shown.
        /// </summary>
        private Layout defaultCHTextLayout;
        private Layout defaultCHNameLayout;
        private TextBox defaultCHName;
        private Layout defaultCHNumberLayout;
        private TextBox defaultCHNumber;

        /// <summary>
        /// Lock channel block: a horizontal row with the number followed by the name near the
        /// bottom of the tile, used when MainImageResourceURL equals ResourceManager.CONTENTLOCK.
        /// </summary>
        private Layout lockCHTextLayout;
        private Layout lockCHNumberLayout;
        private TextBox lockCHNumber;
        private Layout lockCHNameLayout;
        private TextBox lockCHName;

        /// <summary>
        /// Unit width for each of the three supported image ratios; GetThumbnailWidth uses the
        /// indexer, so a ratio missing from this map throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<Types.ImageRatio, int> thumbnailWidth = new Dictionary<Types.ImageRatio, int> {
            {Types.ImageRatio.TYPE_1_1, CommonDefine.RESULT_ITEM_UNIT_1_1_W},
            {Types.ImageRatio.TYPE_2_3, CommonDefine.RESULT_ITEM_UNIT_2_3_W},
            {Types.ImageRatio.TYPE_16_9, CommonDefine.RESULT_ITEM_UNIT_16_9_W}
        };

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="preset"></param>
        public ThumbBaseView(string preset = "C_ImageTileBasic_01") : base(preset)
        {
            // Starts at the 16:9 width; BindItemView replaces it with the width for the bound
            // model's ratio.
            UnitSizeWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W;
            UnitSizeHeight = CommonDefine.RESULT_ITEM_UNIT_H;

            //set event handler
            FocusGained += new EventHandler(Tile_FocusGained);
            // Both handlers check that the sender is an ImageTileBasic, so they act only when the
            // event comes from a tile.
            FocusLost += new EventHandler(Tile_FocusLost);
            Focusable = true;

            // The preset may not contain a "MainImage" element, so the cast result is checked
            // before the scale type is set.
            ImageBox imageBox = GetElement("MainImage") as ImageBox;
            if (imageBox != null)
            {
                imageBox.ScaleType = ImageBox.ScaleTypes.Fill;
            }
        }

        /// <summary>
        /// Restores the overlay on placeholder tiles when focus leaves. Tiles that show a real
        /// image never get the overlay back here.
        /// </summary>
        private void Tile_FocusLost(object sender, EventArgs e)
        {
            if (sender as ImageTileBasic == null)
            {
                return;
            }

            if (!loadRealImageFlag)
            {
                ShowTitleOnThumb();
            }
            SearchLogger.Log("----- focus out item Title = " + this.itemData?.title);
        }

        /// <summary>
        /// Hides the overlay on placeholder tiles while focused, then refreshes the shared info
        /// panel with this tile's item.
        /// </summary>
        private void Tile_FocusGained(object sender, EventArgs e)
        {

            if (sender as ImageTileBasic == null)
            {
                return;
            }

            if(!loadRealImageFlag)
            {
                HideTitleOnThumb();
            }
            SearchLogger.Log("----- focus in item Title = " + this.itemData?.title);

            // ThumbInfoView is a single shared instance, so the details it shows belong to
            // whichever tile gained focus most recently.
            UpdateInfo();
        } 

        /// <summary>
        /// Routes the bound item to the ThumbInfoView update method that matches its itemViewType;
        /// with no bound item it only logs and returns.
        /// </summary>
        public void UpdateInfo()
        {
            if (this.itemData == null)
            {
                SearchLogger.I("----- error !!!!!!!!!! itemData == null !!!!!!!!!!!! return !!!!!!!!!!!!!! -----");
                return;
            }
            SearchLogger.I("itemData.itemViewType = " + this.itemData.itemViewType.ToString());
            switch (this.itemData.itemViewType)
            {
                // Video on demand, programme, live TV and show items, locked or not, all share one
                // info layout.
                case BaseModel.VOD:
                case BaseModel.LOCK_VOD:
                case BaseModel.Program:
                case BaseModel.LOCK_PROGRAM:
                case BaseModel.LIVE_TV:
                case BaseModel.LIVE_TV_LIST:
                case BaseModel.SHOW_MODEL:
                    ThumbInfoView.Instance.UpdateVodLiveShowInfo(this.itemData);
                    break;
                case BaseModel.YOUTUBE_LIST:
                    ThumbInfoView.Instance.UpdateYoutubeInfo(this.itemData);
                    break;
                // For apps the installed label is recomputed on every focus, so it reflects the
                // install state at that moment rather than at bind time.
                case BaseModel.APPS:
                case BaseModel.EDITORIAL_APPS:
                    if (this.itemData != null)
                    {
                        SearchLogger.I("itemData.itemViewType = " + this.itemData.itemViewType.ToString());
                        // If the item is not an AppsModel, the null-conditional passes a null
                        // appID. Any state other than APP_UNINSTALLED gets the localized installed
                        // label; uninstalled gets an empty string.
                        if (FunctionProvider.Instance.GetAppStateInfo((this.itemData as AppsModel)?.appID) == BaseModel.APP_UNINSTALLED)
                        {
                            this.itemData.addtext[(int)BaseModel.NewApp.INSTALLED_STATE] = "";
                        }
                        else
                        {
                            this.itemData.addtext[(int)BaseModel.NewApp.INSTALLED_STATE] = SearchTextResources.TextResources.Resources.TV_SID_INSTALLED;
                        }
                        ThumbInfoView.Instance.UpdateAppInfo(this.itemData);
                    }

                    break;
                case BaseModel.PEOPLE_MODEL:
                case BaseModel.RECOMMENDRESULT:
                case BaseModel.PEOPLERESULT:
                case BaseModel.CHANNEL_LIST:
                case BaseModel.HYBRID_EPG:
                    ThumbInfoView.Instance.UpdateTitleAndText(this.itemData);
                    break;
                case BaseModel.GAME:
                case BaseModel.EDITORIAL_GAME:
                    ThumbInfoView.Instance.UpdateGameInfo(this.itemData);
                    break;

                // VIDEO and every type not listed above only update the title.
                case BaseModel.VIDEO:
                default:
                    ThumbInfoView.Instance.UpdateTitle(this.itemData.title);
                    break;
            }
        }
        /// <summary>
        /// Rebinds the reused tile to a new model. The order matters: the old overlay is hidden
        /// first, the loading handler is detached, and the URL is cleared before anything depends
        /// on the new model.
        /// </summary>
        public virtual void BindItemView(BaseModel model)
        {
            SearchLogger.Log("");
            // Must run before itemData and MainImageResourceURL change, because HideTitleOnThumb
            // uses the old item type and the old URL to decide which channel block to detach.
            HideTitleOnThumb();
            // The handler is removed here and added again exactly once below, so repeated binds do
            // not stack subscriptions. Clearing the URL while it is detached also keeps status
            // events for that clearing out of the handler.
            MainImageReceivedLoadingState -= MainImageLoadingStatusChangedEvent;

            MainImageResourceURL = "";

            itemData = model;
            // With a null model the tile is left blank, with no handler attached and its previous
            // width unchanged.
            if (itemData == null)
            {
                SearchLogger.Log("-----error itemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }

            // The width is set before AddTitleOnThumb because the title width is derived from it.
            // For example, width W gives a title of W - 4 at X = 2, which leaves a 2-unit margin
            // on each side.
            UnitSizeWidth = GetThumbnailWidth(itemData.thumbnailRatioType);

            AddTitleOnThumb();

            // Read before the channel block is built; subclasses can supply a different path
            // through this virtual.
            string path = GetMainImagePath();
            try
            {
                // Channel blocks are built only for Program and LIVE_TV_LIST items. Their sizes
                // are taken from UnitSizeWidth and UnitSizeHeight only when each part is first
                // created, not on later binds.
                if (itemData.itemViewType == BaseModel.Program
                    || itemData.itemViewType == BaseModel.LIVE_TV_LIST)
                {
                    AddCHNumberNameOnThumb();
                }
            }
            catch(Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }

            SearchLogger.Log("caching flag: " + itemData.isCachedItem.ToString() 
                                              + " / actual path: " + path);

            // Falls back to the default thumbnail when the path is null, empty or whitespace, or
            // when a cached item's path is not an absolute path beginning with "/". For example, a
            // cached item with an "http" path takes this branch, a cached "/opt/..." path does
            // not, and a non-cached "http" path loads directly.
            if (String.IsNullOrWhiteSpace(path)
                || (itemData.isCachedItem && !path.StartsWith("/")))
            {
                loadRealImageFlag = false;
                ShowTitleOnThumb();
                // The handler is attached before the URL is assigned, so the loading events for
                // the new image reach MainImageLoadingStatusChangedEvent.
                MainImageReceivedLoadingState += MainImageLoadingStatusChangedEvent;
                MainImageResourceURL = ResourceManager.GetDefaultThunbnailSequentially();
            }
            else
            {
                loadRealImageFlag = true;
                MainImageReceivedLoadingState += MainImageLoadingStatusChangedEvent;
                MainImageResourceURL = path;

                // A path that resolves to the lock image or that CheckDefaultImage reports as a
                // default image is handled as a placeholder. ShowTitleOnThumb then compares the
                // URL with CONTENTLOCK again to choose the lock or default channel block.
                if(MainImageResourceURL == ResourceManager.CONTENTLOCK
                   || FunctionProvider.CheckDefaultImage(path))
                {
                    loadRealImageFlag = false;
                    ShowTitleOnThumb();
                }
            }
            

            SearchLogger.Log("-----title[" + itemData.title + "]-----this.UnitSizeWidth[" + this.UnitSizeWidth.ToString() + "]-----MainImageResourceURL[" + MainImageResourceURL + "]");
            // Applies the size, URL and overlay changes in one layout pass once binding is
            // complete.
            FunctionProvider.Instance.UpdateLayout(this, "BindItemView title = " + itemData.title);
        }

        /// <summary>
        /// Virtual so subclasses can choose a different image source; the base version returns the
        /// model's imagePath.
        /// </summary>
        protected virtual string GetMainImagePath()
        {
            return itemData.imagePath;
        }

        /// <summary>
        /// Virtual so subclasses can size tiles differently; the base version looks the ratio up in
        /// thumbnailWidth.
        /// </summary>
        protected virtual int GetThumbnailWidth(Types.ImageRatio thumbnailRatioType)
        {
            return thumbnailWidth[thumbnailRatioType];
        }

        /// <summary>
        /// Creates the title text once, invisible at Opacity 0, then on every call updates its
        /// width and text. Show makes it part of the visible tree, but it stays invisible until
        /// ShowTitleOnThumb sets its opacity to 1.
        /// </summary>
        private void AddTitleOnThumb()
        {
            if (centerTitleText == null)
            {
                centerTitleText = new TextBox("C_TextBoxSingleLine_01");
                centerTitleText.Name = "defaultTitleText";
                centerTitleText.UnitSizeWidth = UnitSizeWidth - 4;
                centerTitleText.UnitSizeHeight = 5;
                // Vertically centres the 5-unit-high title. For example, a tile height of 25 gives
                // Y = (25 - 5) / 2 = 10.
                centerTitleText.UnitPositionY = (UnitSizeHeight - 5) / 2;
                centerTitleText.UnitPositionX = 2;
                centerTitleText.MultiLine = false;
                centerTitleText.HorizontalAlign = HorizontalAlignment.Center;
                centerTitleText.VerticalAlign = VerticalAlignment.Center;
                centerTitleText.PointSize = Constant.T24;
                centerTitleText.TextWeight = "QuavilorOneUI_600";
                centerTitleText.ThemeTextColorChip = "CC_Basic1100";
                centerTitleText.OverflowOption = OverflowOption.Ellipsis;
                centerTitleText.Opacity = 0.0f;

                Add(centerTitleText);
            }
            if (centerTitleText != null && itemData != null)
            {
                // The width is reset on every bind because the tile width may have changed with
                // the new model's ratio.
                centerTitleText.UnitSizeWidth = UnitSizeWidth - 4;
                centerTitleText.Text = itemData.title;
                centerTitleText.Show();
            }
        }

        /// <summary>
        /// Lazily builds both channel blocks, each part only while its field is null, so later
        /// calls only rerun UpdateLayout. Neither block is attached to the tile here; both start
        /// hidden, and ShowTitleOnThumb attaches the one it needs. Exceptions are logged and
        /// swallowed.
        /// </summary>
        private void AddCHNumberNameOnThumb()
        {
            try
            {
                #region lock layout
                if (lockCHTextLayout == null)
                {
                    lockCHTextLayout = new Layout(Layout.Styles.LINEARLAYOUT_HORIZONTAL);
                    lockCHTextLayout.Name = "lockCHTextLayout";
                    lockCHTextLayout.UnitSizeWidth = UnitSizeWidth - 4;
                    lockCHTextLayout.UnitSizeHeight = 5;
                    lockCHTextLayout.UnitPositionX = 2;
                    // Places the 5-unit row with a 5-unit gap above the bottom edge. For example,
                    // a tile height of 25 gives Y = 25 - 5 - 5 = 15.
                    lockCHTextLayout.UnitPositionY = UnitSizeHeight - 5 - 5;
                    lockCHTextLayout.Focusable = false;
                    lockCHTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    lockCHTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    lockCHTextLayout.LayoutParam.Align = Aligns.VerticalCenter;
                    lockCHTextLayout.LayoutParam.ItemGap = 2;
                    lockCHTextLayout.LayoutParam.Rearrange = RearrangeRules.WEIGTH_OF_ZERO;

                    lockCHTextLayout.Hide();
                }

                if(lockCHNumberLayout == null)
                {
                    lockCHNumberLayout = new Layout(Layout.Styles.LINEARLAYOUT_HORIZONTAL);
                    lockCHNumberLayout.Name = "lockCHNumberLayout";
                    lockCHNumberLayout.UnitSizeHeight = 5;
                    lockCHNumberLayout.Focusable = false;
                    // The number container takes the width of its text box, while the name
                    // container below has a fixed width.
                    lockCHNumberLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                    lockCHNumberLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    lockCHNumberLayout.LayoutParam.Align = Aligns.VerticalCenter;
                    lockCHTextLayout.LayoutParam.Rearrange = RearrangeRules.WEIGTH_OF_ZERO;

                    lockCHTextLayout.Add(lockCHNumberLayout);
                }

                if(lockCHNumber == null)
                {
                    lockCHNumber = new TextBox("C_TextBoxSingleLine_01");
                    lockCHNumber.Name = "lockCHNumber";
                    // The number has a fixed width of 8 and is end-aligned without ellipsis, so it
                    // sits right next to the name across the row's 2-unit item gap.
                    lockCHNumber.UnitSizeWidth = 8;
                    lockCHNumber.UnitSizeHeight = 5;
                    lockCHNumber.MultiLine = false;
                    lockCHNumber.HorizontalAlign = HorizontalAlignment.End;
                    lockCHNumber.VerticalAlign = VerticalAlignment.Center;
                    lockCHNumber.PointSize = Constant.T24;
                    lockCHNumber.TextWeight = "QuavilorOneUI_600";
                    lockCHNumber.OverflowOption = OverflowOption.None;

                    lockCHNumber.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

                    lockCHNumberLayout.Add(lockCHNumber);
                }

                if(lockCHNameLayout == null)
                {
                    lockCHNameLayout = new Layout(Layout.Styles.LINEARLAYOUT_HORIZONTAL);
                    lockCHNameLayout.Name = "lockCHNameLayout";
                    // The name takes half of the row width minus the 2-unit gap. For example, a
                    // tile width of 40 gives a row of 36 and a name width of (36 - 2) / 2 = 17.
                    lockCHNameLayout.UnitSizeWidth = (lockCHTextLayout.UnitSizeWidth - 2)/2;
                    lockCHNameLayout.UnitSizeHeight = 5;
                    lockCHNameLayout.Focusable = false;
                    lockCHNameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
                    lockCHNameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    lockCHNameLayout.LayoutParam.Align = Aligns.VerticalCenter;
                    lockCHTextLayout.LayoutParam.Rearrange = RearrangeRules.WEIGTH_OF_ZERO;

                    lockCHTextLayout.Add(lockCHNameLayout);
                }

                if(lockCHName == null)
                {
                    lockCHName = new TextBox("C_TextBoxSingleLine_01");
                    lockCHName.Name = "lockCHName";
                    lockCHName.UnitSizeWidth = (lockCHTextLayout.UnitSizeWidth - 2)/2;
                    lockCHName.UnitSizeHeight = 5;
                    lockCHName.MultiLine = false;
                    lockCHName.HorizontalAlign = HorizontalAlignment.Begin;
                    lockCHName.VerticalAlign = VerticalAlignment.Center;
                    lockCHName.PointSize = Constant.T24;
                    lockCHName.TextWeight = "QuavilorOneUI_700";
                    lockCHName.OverflowOption = OverflowOption.Ellipsis;

                    lockCHName.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

                    lockCHNameLayout.Add(lockCHName);
                }

                FunctionProvider.Instance.UpdateLayout(lockCHTextLayout);
                #endregion
                #region default layout
                if(defaultCHTextLayout == null)
                {
                    defaultCHTextLayout = new Layout(Layout.Styles.LINEARLAYOUT_VERTICAL);
                    defaultCHTextLayout.Name = "defaultCHTextLayout";
                    defaultCHTextLayout.UnitSizeWidth = UnitSizeWidth - 4;
                    defaultCHTextLayout.UnitSizeHeight = 12;
                    defaultCHTextLayout.UnitPositionX = 2;
                    // The block is 12 units high, which matches the 7-unit name plus the 6-unit
                    // number with an item gap of -1 (7 + 6 - 1 = 12). Y = (H - 12) / 2 centres it
                    // vertically.
                    defaultCHTextLayout.UnitPositionY = (UnitSizeHeight - 12) / 2;
                    defaultCHTextLayout.Focusable = false;
                    defaultCHTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    defaultCHTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    defaultCHTextLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                    defaultCHTextLayout.LayoutParam.ItemGap = -1;

                    defaultCHTextLayout.Hide();
                }

                if (defaultCHNameLayout == null)
                {
                    defaultCHNameLayout = new Layout(Layout.Styles.LINEARLAYOUT_VERTICAL);
                    defaultCHNameLayout.Name = "defaultCHNameLayout";
                    defaultCHNameLayout.UnitSizeWidth = UnitSizeWidth - 4;
                    defaultCHNameLayout.UnitSizeHeight = 7;
                    defaultCHNameLayout.Focusable = false;
                    defaultCHNameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    defaultCHNameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    defaultCHNameLayout.LayoutParam.Align = Aligns.HorizontalCenter;

                    defaultCHTextLayout.Add(defaultCHNameLayout);
                }

                if (defaultCHName == null)
                {
                    defaultCHName = new TextBox("C_TextBoxSingleLine_01");
                    defaultCHName.Name = "defaultCHName";
                    defaultCHName.UnitSizeWidth = UnitSizeWidth - 4;
                    defaultCHName.UnitSizeHeight = 7;
                    defaultCHName.MultiLine = false;
                    defaultCHName.HorizontalAlign = HorizontalAlignment.Center;
                    defaultCHName.VerticalAlign = VerticalAlignment.Center;
                    defaultCHName.PointSize = Constant.T36;
                    defaultCHName.TextWeight = "QuavilorOneUI_700";
                    defaultCHName.OverflowOption = OverflowOption.Ellipsis;

                    defaultCHName.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

                    defaultCHNameLayout.Add(defaultCHName);
                }

                if (defaultCHNumberLayout == null)
                {
                    defaultCHNumberLayout = new Layout(Layout.Styles.LINEARLAYOUT_VERTICAL);
                    defaultCHNumberLayout.Name = "defaultCHNumberLayout";
                    defaultCHNumberLayout.UnitSizeWidth = UnitSizeWidth - 4;
                    defaultCHNumberLayout.UnitSizeHeight = 6;
                    defaultCHNumberLayout.Focusable = false;
                    defaultCHNumberLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    defaultCHNumberLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    defaultCHNumberLayout.LayoutParam.Align = Aligns.HorizontalCenter;

                    defaultCHTextLayout.Add(defaultCHNumberLayout);
                }

                if (defaultCHNumber == null)
                {
                    defaultCHNumber = new TextBox("C_TextBoxSingleLine_01");
                    defaultCHNumber.Name = "defaultCHNumber";
                    defaultCHNumber.UnitSizeWidth = UnitSizeWidth - 4;
                    defaultCHNumber.UnitSizeHeight = 6;
                    defaultCHNumber.MultiLine = false;
                    defaultCHNumber.HorizontalAlign = HorizontalAlignment.Center;
                    defaultCHNumber.VerticalAlign = VerticalAlignment.Center;
                    defaultCHNumber.PointSize = Constant.T24;
                    defaultCHNumber.TextWeight = "QuavilorOneUI_600";
                    defaultCHNumber.OverflowOption = OverflowOption.Ellipsis;

                    defaultCHNumber.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

                    defaultCHNumberLayout.Add(defaultCHNumber);
                }

                FunctionProvider.Instance.UpdateLayout(defaultCHTextLayout);
                #endregion
            }
            catch(Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }
        }

        /// <summary>
        /// Makes the overlay visible for the current item. Channel items get their text filled in
        /// and the chosen block attached and shown; other items get the centre title repositioned
        /// and made opaque. The choice depends on the current MainImageResourceURL, so this must
        /// run after the URL is set. Exceptions are logged and swallowed.
        /// </summary>
        private void ShowTitleOnThumb()
        {
            try
            {
                if (itemData == null)
                {
                    SearchLogger.Log("-----error itemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    return;
                } 

                if (itemData.itemViewType == BaseModel.Program
                || itemData.itemViewType == BaseModel.LIVE_TV_LIST)
                {
                    if (MainImageResourceURL == ResourceManager.CONTENTLOCK)
                    {
                        if(lockCHTextLayout != null
                            && lockCHName != null
                            && lockCHNumber != null)
                        {
                            // The name comes from the CH_NAME slot of addtext and the number from
                            // channeNo; both are refreshed each time the overlay is shown.
                            lockCHName.Text = itemData.addtext[(int)BaseModel.Tv.CH_NAME];
                            lockCHNumber.Text = itemData.channeNo;

                            FunctionProvider.Instance.UpdateLayout(lockCHTextLayout);

                            // Attaching here pairs with Unparent in HideTitleOnThumb, so the block
                            // is in the tile only while it is visible.
                            this.Add(lockCHTextLayout);
                            lockCHTextLayout.Show();
                        }
                    }
                    else
                    {
                        if(defaultCHTextLayout != null
                            && defaultCHName != null
                            && defaultCHNumber != null)
                        {
                            defaultCHName.Text = itemData.addtext[(int)BaseModel.Tv.CH_NAME];
                            defaultCHNumber.Text = itemData.channeNo;

                            this.Add(defaultCHTextLayout);
                            defaultCHTextLayout.Show();
                        }
                    }
                }
                else
                {
                    if (centerTitleText != null)
                    {
                        // Over the lock image the title is moved down to the bottom, to Y = H - 5
                        // - 5 (15 for a height of 25); otherwise it is centred at (H - 5) / 2 (10
                        // for a height of 25).
                        if (MainImageResourceURL == ResourceManager.CONTENTLOCK)
                        {
                            centerTitleText.UnitPositionY = UnitSizeHeight - centerTitleText.UnitSizeHeight - 5;
                        }
                        else
                        {
                            centerTitleText.UnitPositionY = (UnitSizeHeight - 5) / 2;
                        }
                        centerTitleText.Opacity = 1.0f;
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }
        }

        /// <summary>
        /// Detaches the channel block chosen by the same item-type and URL tests that
        /// ShowTitleOnThumb uses, then makes the centre title transparent for every item type.
        /// Because the choice reads the current URL, it must run while the URL that was in force
        /// when the block was shown is still set.
        /// </summary>
        private void HideTitleOnThumb()
        {
            try
            {
                if(itemData != null)
                {
                    if (itemData.itemViewType == BaseModel.Program
                    || itemData.itemViewType == BaseModel.LIVE_TV_LIST)
                    {
                        if (MainImageResourceURL == ResourceManager.CONTENTLOCK)
                        {
                            if(lockCHTextLayout != null)
                            {
                                lockCHTextLayout.Unparent(); 
                                lockCHTextLayout.Hide();
                            }
                        }
                        else
                        {
                            if(defaultCHTextLayout != null)
                            {
                                defaultCHTextLayout.Unparent();
                                defaultCHTextLayout.Hide();
                            }
                        }
                    }
                }

                // The title is hidden even when itemData is null, so a tile bound to null shows no
                // leftover text.
                if(centerTitleText != null)
                {
                    centerTitleText.Opacity = 0.0f; 
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("-------------------------------------------------------- error : " + e);
            }
        }

        /// <summary>
        /// Releases every child view this class created. Each one is unparented, disposed and set
        /// to null, inner text boxes before their containers, so a later bind would rebuild them
        /// lazily. The focus and loading handlers are then detached.
        /// </summary>
        public virtual void DisposeImageItem()
        {
            SearchLogger.Log("");

            if(centerTitleText != null)
            {
                centerTitleText.Unparent();
                centerTitleText.Dispose();
                centerTitleText = null;
            }

            #region lock layout dispose
            if (lockCHName != null)
            {
                lockCHName.Unparent();
                lockCHName.Dispose();
                lockCHName = null;
            }

            if (lockCHNameLayout != null)
            {
                lockCHNameLayout.Unparent();
                lockCHNameLayout.Dispose();
                lockCHNameLayout = null;
            }

            if (lockCHNumber != null)
            {
                lockCHNumber.Unparent();
                lockCHNumber.Dispose();
                lockCHNumber = null;
            }

            if (lockCHNumberLayout != null)
            {
                lockCHNumberLayout.Unparent();
                lockCHNumberLayout.Dispose();
                lockCHNumberLayout = null;
            }

            if (lockCHTextLayout != null)
            {
                lockCHTextLayout.Unparent();
                lockCHTextLayout.Dispose();
                lockCHTextLayout = null;
            }
            #endregion

            #region default layout dispose
            if (defaultCHNumber != null)
            {
                defaultCHNumber.Unparent();
                defaultCHNumber.Dispose();
                defaultCHNumber = null;
            }

            if (defaultCHNumberLayout != null)
            {
                defaultCHNumberLayout.Unparent();
                defaultCHNumberLayout.Dispose();
                defaultCHNumberLayout = null;
            }

            if (defaultCHName != null)
            {
                defaultCHName.Unparent();
                defaultCHName.Dispose();
                defaultCHName = null;
            }

            if (defaultCHNameLayout != null)
            {
                defaultCHNameLayout.Unparent();
                defaultCHNameLayout.Dispose();
                defaultCHNameLayout = null;
            }

            if (defaultCHTextLayout != null)
            {
                defaultCHTextLayout.Unparent();
                defaultCHTextLayout.Dispose();
                defaultCHTextLayout = null;
            }
            #endregion


            // Removing a new delegate instance works because C# delegate equality compares target
            // and method, so this detaches the handlers added in the constructor.
            FocusGained -= new EventHandler(Tile_FocusGained);
			FocusLost -= new EventHandler(Tile_FocusLost);

            MainImageReceivedLoadingState -= MainImageLoadingStatusChangedEvent;
        }       

        /// <summary>
        /// Runs on every loading status change of the main image. On failure it switches to the
        /// default thumbnail and shows the overlay; that reassignment starts another load, which
        /// comes back here because the subscription stays in place. Every status then reaches
        /// CheckMainPageReady.
        /// </summary>
        private void MainImageLoadingStatusChangedEvent(object sender, ImageBox.LoadingStatusTypes e)
        {
            SearchLogger.I("MAIN image loading STATUS=====[" + e.ToString() + "], TITLE=[" + itemData.title + "]");
            
            if (e == ImageBox.LoadingStatusTypes.Failed)
            {
                SearchLogger.Log("-----LOAD FAILED TITLE=[" + itemData.title + "]THUMBNAIL URL=[" + (sender as ImageTileBasic)?.MainImageResourceURL + "]");

                loadRealImageFlag = false;
                MainImageResourceURL = ResourceManager.GetDefaultThunbnailSequentially();
                ShowTitleOnThumb();
            }

            CheckMainPageReady();
        }

        /// <summary>
        /// Empty hook that subclasses override to react after each loading status change.
        /// </summary>
        protected virtual void CheckMainPageReady() { }

        /// <summary>
        /// With true, the info tray gets a one-item list containing the lock icon and is shown;
        /// with false it is only hidden and its list is left unchanged. A missing InfoTray element
        /// is ignored.
        /// </summary>
        protected void UpdateLockIcon(bool lockFlag)
        {
            if (lockFlag)
            {
                List<string> imageUriData = new List<string>();
                imageUriData.Add(ResourceManager.ICON_LOCKED);
                InfoTrayResourceURLList = imageUriData;

                ((GetElement("InfoTray") as InfoTray))?.Show();
            }
            else
            {
                ((GetElement("InfoTray") as InfoTray))?.Hide();
            }
        }
    }
}
