/*
 * Adapts a list of groups of search result models to the NListBridge list component. Each item is
 * either a SearchOptionModel or a BaseModel. GetItemViewType turns the item's model into a
 * view-type string, and OnCreateItemView parses that string back to pick a thumbnail component,
 * which OnBindItemView then fills from the same model. The size callbacks report each tile's width
 * from its model's thumbnail ratio. One title text is shared by all groups. GetData, UpdateData
 * and UpdateItem work only on group 0, and Clear and ResetData empty the held lists in place
 * before replacing them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.FLUX.Component.Extension.Item;
using Tizen.TV.Log;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.RedModule.DataModule;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CommonSearch {
    internal class DataBridge : NListBridge {
        /// <summary>
        /// Outer list is groups and inner lists are items; the lists are held by reference, so
        /// Clear also empties the lists the caller passed in.
        /// </summary>
        private List<List<object>> mDatas;
        private TextBox textbox;
        /// <summary>
        /// Shared by every group title; it starts as a single space until SetTitleText is called.
        /// </summary>
        private string titleText = " ";

        public DataBridge(List<List<object>> datas) {
            mDatas = datas;
        }

        public DataBridge(List<object> datas) {
            mDatas = new List<List<object>> { datas };
        }

        /// <summary>
        /// The returned text is what OnCreateItemView parses as an integer to choose a component.
        /// SearchOptionModel is tested before BaseModel, and any other object gives an empty
        /// string.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex) {
            if (groupIndex < 0 || itemIndex < 0 || mDatas == null || mDatas.Count <= 0 || mDatas[0].Count <= itemIndex) {
                SearchLogger.Log("-----error groupIndex:[" + groupIndex + "], itemIndex:[" + itemIndex +
                                 "], listItemData == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return "";
            }

            if (mDatas[groupIndex][itemIndex] is SearchOptionModel metadata) {
                return metadata.viewType.ToString();
            }
            if (mDatas[groupIndex][itemIndex] is BaseModel metadata2) {
                return metadata2.itemViewType.ToString();
            }
            return "";
        }

        public override Component OnCreateItemView(string viewType) {
            SearchLogger.Log("viewType = " + viewType);
            // Parsed with the invariant culture so the code read back matches the enum's ToString
            // output, e.g. "10005" becomes 10005 and selects ProgramThumbView.
            int view = int.Parse(viewType, CultureInfo.InvariantCulture);
            Component component = null;
            // Several codes share one view class, e.g. 3 and 5 both give ChannelThumbView; 0 and
            // any unlisted code fall to a plain ThumbBaseView with the basic image tile style.
            switch (view) {
                case 1:
                    component = new AppsThumbView();
                    break;

                case 3:
                case 5:
                    component = new ChannelThumbView();
                    break;

                case 2:
                case 6:
                case 10005:
                    component = new ProgramThumbView();
                    break;

                case 8:
                case 9:
                    component = new UGThumbView();
                    break;

                case 7:
                    component = new YoutubeThumbView();
                    break;

                case 12:
                    component = new USBThumbView();
                    break;
                case 13:
                    component = new GameThumbView();
                    break;
                case 10004:
                    component = new RecentGameThumbView();
                    break;
                case 10001:
                    component = new RecentAppsThumbView();
                    break;
                case 10002:
                case 10003:
                    component = new RecentThumbView();
                    break;

                case 20001:
                    component = new SearchOptionView();
                    break;
                case 0:
                default:
                     component = new ThumbBaseView("C_ImageTileBasic_01");
                    break;
            }

            return component;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) {
            if (itemView == null) {
                SearchLogger.Log("-----error itemView == null !!!!!!!!!!!!!!!!!!!!!!!!!!! return !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                return;
            }

            // The option path runs only when both the model and the recycled view are
            // search-option types; otherwise the model is cast to BaseModel (null if it is not
            // one) and bound only if the view is a ThumbBaseView.
            if (mDatas[groupIndex][itemIndex] is SearchOptionModel searchOption && itemView is SearchOptionView searchOptionView) {
                searchOptionView.BindData(searchOption);
                FunctionProvider.Instance.UpdateLayout(searchOptionView);
            }
            else {
                BaseModel metadata = mDatas[groupIndex][itemIndex] as BaseModel;
                (itemView as ThumbBaseView)?.BindItemView(metadata);
            }

            // Raised after either binding path so listeners can re-measure the tile.
            SizeChanged?.Invoke(itemView);
        }

        public override void OnDestroyGroupTitle(Component titleView) {
            // Dispose the title view
            if (titleView != null) {
                titleView.Unparent();
                titleView.Dispose();
                titleView = null;
            }
        }

        public override void OnDestroyItemView(Component tile) {
            // Dispose the item view
            if (tile != null) {
                (tile as ThumbBaseView)?.DisposeImageItem();
                tile.Dispose();
                tile = null;
            }
        }

        // Get group count of data
        public override int GetGroupCount() {
            return mDatas.Count;
        }

        // Get item count of data
        public override int GetItemCount(int groupIndex) {
            // An empty or null data set reports zero items instead of indexing into it.
            if (mDatas != null && mDatas.Count > 0) {
                SearchLogger.Log("--");
                return mDatas[groupIndex].Count;
            }

            return 0;
        }

        // Create title view of group
        public override Component OnCreateGroupTitle(string titleType) {
            TextBox componentTitle = new TextBox("C_TextBoxSingleLine_01") {
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_600"
            };
            // The title is given a fixed size of 126 by 6 units.
            componentTitle.UnitSize = new UnitSize(126, 6);
            return componentTitle;
        }

        // Binding title view
        public override void OnBindGroupTitle(Component titleView, int groupIndex) {
            TextBox componentTitle = titleView as TextBox;
            if (componentTitle != null) {
                // groupIndex is not used, so every group shows the same text.
                componentTitle.Text = titleText;
            }
        }

        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) {
            int itemWidth = CommonDefine.RESULT_ITEM_UNIT_16_9_W;
            int itemHeight = CommonDefine.RESULT_ITEM_UNIT_H;
            // BaseModel width comes from ThumbBaseView.thumbnailWidth indexed by the model's ratio
            // type; option items use a fixed width, and the height is the result row height in
            // every case.
            if (mDatas[groupIndex][itemIndex] is BaseModel model) {
                itemWidth = ThumbBaseView.thumbnailWidth[model.thumbnailRatioType];
            }
            else if (mDatas[groupIndex][itemIndex] is SearchOptionModel) {
                itemWidth = CommonDefine.SEARCH_OPTION_ITEM_W;
                itemHeight = CommonDefine.RESULT_ITEM_UNIT_H;
            }

            SearchLogger.Log("item[" + itemIndex + "] -- " +
                             "itemWidth=" + itemWidth + ", " +
                             "itemHeight" + itemHeight);
            return new UnitSize(itemWidth, itemHeight);
        }

        public override int GetExpectedWidth(int groupIndex, int itemIndex) {
            int width = CommonDefine.RESULT_ITEM_UNIT_16_9_W;
            // Same width rule as ExpectedItemUnitSize, but search options keep the 16:9 default;
            // the unit width is then converted to pixels.
            if (mDatas[groupIndex][itemIndex] is BaseModel model) {
                width = ThumbBaseView.thumbnailWidth[model.thumbnailRatioType];
            }
            return DisplayMetrics.Instance.UnitToPixel(width);
        }

        //----------------------------------------------------
        public string GetTitleText(int groupIndex) {
            return titleText;
        }

        public void SetTitleText(string title) {
            // Notifies the list so bound title views are rebound with the new text.
            titleText = title;
            NotifyTitleChanged();
        }

        public object GetData(int itemIndex, int groupIndex = 0) {
            // Reads group 0 only, because the groupIndex argument is ignored; an index past the
            // end returns null.
            if (mDatas != null && mDatas.Count > 0 && mDatas[0].Count > itemIndex) {
                SearchLogger.Log("--");
                return mDatas[0][itemIndex];
            }

            return null;
        }

        public void UpdateData() {
            SearchLogger.Log("-----");
            // Reports every item of group 0, starting at index 0, as changed.
            NotifyDataChanged(0, 0, mDatas[0].Count);
        }

        public void Clear(bool needNotify = false) {
            if (mDatas == null) {
                return;
            }

            // Each BaseModel is cleared before the inner and outer lists are emptied; the list is
            // notified only when needNotify is true.
            for (int i = 0; i < mDatas.Count; i++) {
                for (int j = 0; j < mDatas[i].Count; j++) {
                    (mDatas[i][j] as BaseModel)?.Clear();
                }

                mDatas[i].Clear();
            }
            mDatas.Clear();

            if (needNotify) {
                NotifyDataReset();
            }
        }

        public void ResetData(List<object> datas) {
            // The old lists are emptied first, so the list passed in must not be the one currently
            // held or it would be cleared before use.
            Clear();
            mDatas = new List<List<object>> { datas };
            NotifyDataReset(true);
        }

        public void UpdateItem(int index) {
            SearchLogger.Log("----- start index:" + index);
            // Rejects negative indexes or missing data, then reports one item of group 0 as
            // changed.
            if (index < 0 || mDatas == null || mDatas[0] == null || index > mDatas[0].Count) {
                SearchLogger.Log("----- error , return !!!");
                return;
            }

            NotifyDataChanged(0, index, 1);
            SearchLogger.Log("----- end");
        }
    };
}
