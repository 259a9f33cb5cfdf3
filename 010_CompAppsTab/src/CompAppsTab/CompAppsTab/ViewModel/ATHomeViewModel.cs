/*
 * Builds the row view models of the apps tab, keyed by category ID. FetchData only starts the
 * home-data fetch on a worker thread. PrepareAppsTabData clears ContentList and rebuilds it from
 * AppsHomeData.Instance.AppsData, picking each row's tile width, list height, item gap, focus
 * scale, selected scale and layer type through private per-category lookups, and it ends every
 * rebuild with a SETTING row. LoadLiveTVBanner adds one more row holding a single guide tile, so
 * it has to run after PrepareAppsTabData, whose Clear would otherwise remove that row.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab
{
    public class ATHomeViewModel : Singleton<ATHomeViewModel>
    {
        /// <summary>
        /// Keyed by category ID. Dictionary.Add throws on a repeated key, so each category ID can
        /// be added only once between clears.
        /// </summary>
        private Dictionary<string, ATContentRowViewModel> contentList = new Dictionary<string, ATContentRowViewModel>();
        public Dictionary<string, ATContentRowViewModel> ContentList
        {
            get
            {
                // Returns the field itself, not a copy, so callers see every later Clear and Add
                // made here.
                return contentList;
            }
        }
        public ATHomeViewModel()
        {
            AppsCommonLogger.Debug();
            InstallManager.Instance.Init("Business Process");
            contentList.Clear();
        }

        public void FetchData()
        {
            AppsCommonLogger.Debug("FetchData");
            // Queues the fetch and returns without waiting for it. The task's lambda returns null.
            ATThreadManager.GetInstance().SendTaskToWorkerThread(o =>
            {
                AppsHomeDataManager.Instance.FetchAppsHomeData();
                return null;
            }, null);
        }

        public void PrepareAppsTabData()
        {
            AppsCommonLogger.Debug("PrepareAppsTabData");
            // Rebuilds from scratch. This also discards any banner row that LoadLiveTVBanner added
            // earlier.
            contentList.Clear();
            string categoryId = "";
            ATContentRowViewModel atCategory = null;

            foreach (var keyValuePair in AppsHomeData.Instance.AppsData)
            {
                categoryId = keyValuePair.Key;
                AppsCategoryData categoryData = keyValuePair.Value;

                AppsCommonLogger.Debug("categoryId = " + categoryId + ", categoryTitle = " + categoryData.sectionTitle0);
                // Only a section list with exactly zero items is skipped. If sectionData0 is null,
                // the lifted comparison yields false and the row is still built.
                if (categoryData?.sectionData0?.Count == 0)
                {
                    AppsCommonLogger.Debug("categoryId = " + categoryId + " have no data,  just skip this category.");
                    continue;
                }
                else
                {
                    // The lookups fall back to the EDITORSCHOICE values for unknown IDs, except
                    // the selected scale, which falls back to 1, and the layer type, which falls
                    // back to "list".
                    int expected_width = GetExpectedWidth(categoryId);
                    int list_height = GetListHeight(categoryId);
                    int item_gap = GetListItemGap(categoryId);
                    float focus_scale = GetListItemfocusScale(categoryId);
                    float select_scale = GetListItemSelectedScale(categoryId);
                    string layertype = GetListLayerType(categoryId);

                    // A fresh row object is made for each category and is stored in ContentList
                    // under categoryId.
                    atCategory = new ATContentRowViewModel();
                    atCategory.SetCategoryData(categoryId, "", expected_width, list_height, item_gap,
                        focus_scale, select_scale, layertype);

                    // Only RECOMMENDED gets two sections, "RECOMMENDED-0" and "RECOMMENDED-1",
                    // filled from sectionTitle0 with sectionData0 and sectionTitle1 with
                    // sectionData1. Every other category gets only "<id>-0", and the second
                    // section slot passed to AddSection stays empty.
                    if (categoryId == "RECOMMENDED")
                    {
                        atCategory.AddSection(categoryId + "-0", categoryData.sectionTitle0, categoryId + "-1", categoryData.sectionTitle1);
                        // Tile data is set under the same section IDs that were just passed to
                        // AddSection, so the two strings must match.
                        atCategory.SetSectionTileData(categoryId + "-0", categoryData.sectionData0);
                        atCategory.SetSectionTileData(categoryId + "-1", categoryData.sectionData1);

                    }
                    else
                    {
                        atCategory.AddSection(categoryId + "-0", categoryData.sectionTitle0, "", "");
                        atCategory.SetSectionTileData(categoryId + "-0", categoryData.sectionData0);
                    }
                    // The key comes straight from AppsData. A key equal to "SETTING" there would
                    // make the Add of the SETTING row below throw.
                    ContentList.Add(categoryId, atCategory);
                }
            }

            //Setting Binding
            categoryId = "SETTING";
            atCategory = new ATContentRowViewModel();
            // The settings row takes fixed values passed directly here rather than values from the
            // per-category lookup methods.
            atCategory.SetCategoryData(categoryId, "Settings", 22, 38, AppsCommonDefine.APPS_SETTING_OPTION_ITEM_GAP,
            AppsCommonDefine.APPS_FOCUSED_SCALE_120, AppsCommonDefine.APPS_FOCUSED_SCALE_110, "list");
            atCategory.AddSection(categoryId + "-0", AppsLanguageResources.GetText("COM_SID_SETTINGS"), "", "");
            List<TileData> listData = new List<TileData>();

            // Tile IDs extend the section ID "SETTING-0" with the tile position, giving
            // "SETTING-0-0" here and "SETTING-0-1" for the unlock tile. extra_app_id is set to the
            // localized title.
            TileData settingOptionTile = new TileData();
            settingOptionTile.title = AppsLanguageResources.GetText("TV_SID_APPS_CDSEP_APP_SETTINGS");
            settingOptionTile.extra_app_id = settingOptionTile.title;
            settingOptionTile.subtitle = "";
            settingOptionTile.action_type = "AppsSetting";
            settingOptionTile.focused_icon = AppsResourceManager.GetImagePath() + "apps_icon_appsettings.json";
            settingOptionTile.type = "VPATSettingOptionTile";
            settingOptionTile.InstanceID = "SETTING-0-0";

            listData.Add(settingOptionTile);

            // The unlock tile is added when the lock manager asks for a tab data update, or when
            // the lock status has changed and now reads "1". Otherwise the row holds only the app
            // settings tile.
            if (BrazilLockManager.Instance.isNeedUpdateTabData() || (BrazilLockManager.Instance.BRLockStatusChanged && BrazilLockManager.Instance.GetAppsLockStatus() == "1"))
            {
                AppsCommonLogger.Debug("display Unlock tile");
                TileData settingOptionTile1 = new TileData();
                settingOptionTile1.title = AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                settingOptionTile1.extra_app_id = AppsLanguageResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                settingOptionTile1.subtitle = "";
                settingOptionTile1.action_type = "AppsSetting";
                settingOptionTile1.focused_icon = AppsResourceManager.GetCommonResourcePath("i_icon_function_apps");
                settingOptionTile1.type = "VPATSettingOptionTile";
                settingOptionTile1.InstanceID = "SETTING-0-1";
                listData.Add(settingOptionTile1);
            }


            // One tile list is set for the single section "SETTING-0", and the row is added after
            // every AppsData category.
            atCategory.SetSectionTileData(categoryId + "-0", listData);
            ContentList.Add(categoryId, atCategory);
        }

        public void LoadLiveTVBanner()
        {
            AppsCommonLogger.Debug();
            // Wrapped in try so that any failure is only logged, including the ArgumentException
            // from adding "ATLIVETVBANNER" twice without a PrepareAppsTabData call in between.
            // After a failure, ContentList gains no new banner row.
            try
            {
                ATContentRowViewModel atCategory = new ATContentRowViewModel();
                string categoryId = "ATLIVETVBANNER";
                atCategory.SetCategoryData(categoryId, "ATLiveTVBanner", AppsCommonDefine.APPS_PREVIEW_GUIDE_WIDTH, AppsCommonDefine.APPS_PREVIEW_GUIDE_HEIGHT, 2, AppsCommonDefine.APPS_FOCUSED_SCALE_100,
                AppsCommonDefine.APPS_FOCUSED_SCALE_110, "list");
                // The row has one section, "ATLIVETVBANNER-0", with no title and no second
                // section, and holds exactly one tile.
                atCategory.AddSection(categoryId + "-0", "", "", "");
                List<TileData> listData = new List<TileData>();
                TileData tileData = GetTVBannerTileData();

                listData.Add(tileData);
                atCategory.SetSectionTileData(categoryId + "-0", listData);
                ContentList.Add(categoryId, atCategory);
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Builds the single sign-in guide tile for the banner row from localized strings. Its
        /// action type "AppsPreview" differs from the settings tiles' "AppsSetting".
        /// </summary>
        public TileData GetTVBannerTileData()
        {
            TileData tileData = new TileData();
            tileData.title = AppsLanguageResources.GetText("COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN_KR_EDEN");
            tileData.extra_app_id = "ATLIVETVBANNER-0Tile";
            tileData.action_type = "AppsPreview";
            tileData.focused_icon = "";
            tileData.subtitle = AppsLanguageResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
            tileData.type = "VPATPreviewGuide";
            tileData.InstanceID = "ATLIVETVBANNER-0Tile-0";

            // content_title joins title, subtitle and button text. Example: title "A", subtitle
            // "B" and button text "C" give "AB,C", with no separator between title and subtitle.
            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder(tileData.title);
            builder.Append(tileData.subtitle).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
            tileData.content_detail.content_title = builder.ToString();
            return tileData;
        }
        /// <summary>
        /// RECOMMENDED, POPULAR_THIS_WEEK and DOWNLOADED share the download tile width.
        /// EDITORSCHOICE and BESTAPPS share the content tile width, which unknown IDs also get.
        /// </summary>
        private int GetExpectedWidth(string categoryId)
        {
            AppsCommonLogger.Debug("GetExpectedWidth categoryId = " + categoryId);
            int expected_width = 0;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    expected_width = AppsCommonDefine.DOWNLOAD_CATEGORY_TILE_W;
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    expected_width = AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W;
                    break;
                case "GROUPCONTENT":
                    expected_width = AppsCommonDefine.GROUP_CATEGORY_TILE_W;
                    break;
                case "GENRE":
                    expected_width = AppsCommonDefine.GENRE_CATEGORY_TILE_W;
                    break;
                case "SETTING":
                    expected_width = AppsCommonDefine.SETTING_CATEGORY_TILE_W;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  use same expected_width with EditorsChoice");
                    expected_width = AppsCommonDefine.APPS_CONTENT_CATEGORY_TILE_W;
                    break;
            }
            AppsCommonLogger.Debug("expected_width = " + expected_width);
            return expected_width;
        }

        /// <summary>
        /// Unlike the width grouping, POPULAR_THIS_WEEK shares RECOMMENDED's height while
        /// DOWNLOADED has its own height. Unknown IDs use the EDITORSCHOICE height.
        /// </summary>
        private int GetListHeight(string categoryId)
        {
            AppsCommonLogger.Debug("GetListHeight categoryId = " + categoryId);
            int listHeight = 0;
            switch (categoryId)
            {
                case "RECOMMENDED":
                    listHeight = AppsCommonDefine.APP_RECOMMEND_CATEGORY_LIST_H;
                    break;
                case "POPULAR_THIS_WEEK":
                    listHeight = AppsCommonDefine.APP_RECOMMEND_CATEGORY_LIST_H;
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    listHeight = AppsCommonDefine.APP_APPS_CONTENT_CATEGORY_LIST_H;
                    break;
                case "DOWNLOADED":
                    listHeight = AppsCommonDefine.APP_DOWNLOADED_CATEGORY_LIST_H;
                    break;
                case "GROUPCONTENT":
                    listHeight = AppsCommonDefine.APP_GROUP_CONTENT_CATEGORY_LIST_H;
                    break;
                case "GENRE":
                    listHeight = AppsCommonDefine.APP_GENRE_CATEGORY_LIST_H;
                    break;
                case "SETTING":
                    listHeight = AppsCommonDefine.APP_SETTING_CATEGORY_LIST_H;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  use same list height with EditorsChoice");
                    listHeight = AppsCommonDefine.APP_APPS_CONTENT_CATEGORY_LIST_H;
                    break;
            }

            AppsCommonLogger.Debug("listHeight = " + listHeight);
            return listHeight;
        }

        /// <summary>
        /// Groups categories the same way GetExpectedWidth does. Its log line reuses the
        /// GetListHeight text.
        /// </summary>
        private int GetListItemGap(string categoryId)
        {
            AppsCommonLogger.Debug("GetListHeight categoryId = " + categoryId);
            int item_gap = 0;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    item_gap = AppsCommonDefine.APPS_DOWNLOAD_LIST_ITEM_GAP;
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                    item_gap = AppsCommonDefine.APPS_APP_LIST_ITEM_GAP;
                    break;
                case "GROUPCONTENT":
                    item_gap = AppsCommonDefine.APPS_GROUP_CONTENT_LIST_ITEM_GAP;
                    break;
                case "GENRE":
                    item_gap = AppsCommonDefine.APPS_GENRE_LIST_ITEM_GAP;
                    break;
                case "SETTING":
                    item_gap = AppsCommonDefine.APPS_SETTING_OPTION_ITEM_GAP;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  use same itemGap with EditorsChoice");
                    item_gap = AppsCommonDefine.APPS_APP_LIST_ITEM_GAP;
                    break;
            }

            AppsCommonLogger.Debug("itemGap = " + item_gap);
            return item_gap;
        }
        /// <summary>
        /// Every branch overwrites the 1.1f starting value, so that value is never returned as is.
        /// Example: "GENRE" gets the 110 scale, the same as any unknown ID.
        /// </summary>
        private float GetListItemfocusScale(string categoryId)
        {
            AppsCommonLogger.Debug("GetListItemfocusScale categoryId = " + categoryId);
            float focusScale = 1.1f;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_138;
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                case "GROUPCONTENT":
                case "GENRE":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
                case "SETTING":
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_120;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  use 110");
                    focusScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
            }

            AppsCommonLogger.Debug("focusScale = " + focusScale);
            return focusScale;
        }
        /// <summary>
        /// Only the three app-list categories and SETTING enlarge a selected item. Every other ID,
        /// including EDITORSCHOICE, keeps a scale of 1.
        /// </summary>
        private float GetListItemSelectedScale(string categoryId)
        {
            AppsCommonLogger.Debug("GetListItemSelectedScale categoryId = " + categoryId);
            float selectedScale = 1f;
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    selectedScale = AppsCommonDefine.APPS_SELECTED_SCALE_122;
                    break;
                case "SETTING":
                    selectedScale = AppsCommonDefine.APPS_FOCUSED_SCALE_110;
                    break;
                default:
                    AppsCommonLogger.Debug("For other applist,  not define , keep normal");
                    selectedScale = 1f;
                    break;
            }

            AppsCommonLogger.Debug("selectedScale = " + selectedScale);
            return selectedScale;
        }
        /// <summary>
        /// Only RECOMMENDED, POPULAR_THIS_WEEK and DOWNLOADED get "applist". Every other ID, known
        /// or not, gets "list", which matches the layer type the settings and banner rows pass
        /// directly.
        /// </summary>
        private string GetListLayerType(string categoryId)
        {
            AppsCommonLogger.Debug("GetListLayerType categoryId = " + categoryId);
            string listLayerType = "";
            switch (categoryId)
            {
                case "RECOMMENDED":
                case "POPULAR_THIS_WEEK":
                case "DOWNLOADED":
                    listLayerType = "applist";
                    break;
                case "EDITORSCHOICE":
                case "BESTAPPS":
                case "GROUPCONTENT":
                case "GENRE":
                    listLayerType = "list";
                    break;
                case "SETTING":
                    listLayerType = "list";
                    break;
                default:
                    listLayerType = "list";
                    break;
            }
            AppsCommonLogger.Debug("layertype = " + listLayerType);
            return listLayerType;
        }
    }
}
