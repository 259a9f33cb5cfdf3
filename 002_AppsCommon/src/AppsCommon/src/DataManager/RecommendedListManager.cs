/*
 * Builds the two-section Recommended category from server replies.
 * GetRecommendedProvidebyQuavilorData asks AppsCommonServerAPI for the accelerator list. The reply
 * comes back as EVENT_RECOMMENDED_DATA_READY, which the constructor subscribes to.
 * OnRecommendedDataReady then rebuilds section 0 from the reply's accelerator items and section 1
 * from the basic apps already saved in BasicAppsCollection. Section 1 therefore reflects only the
 * main data saved before this reply arrives. After every rebuild, including a failed one, it
 * triggers EVENT_PARSE_RECOMMEND_DATA_COMPLETE and raises OnRecommendedDataChangedEvent.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// The Recommended row: section 0 the recommended apps of the server's accelerator list that are not on the
    /// Home launcher, section 1 the "Provided by" basic apps of the main data.
    /// </summary>
    public class RecommendedListManager
    {
        /// <summary>
        /// Listeners take no arguments and read recommendedCategory themselves after each rebuild.
        /// </summary>
        public delegate void AppsRecommendedDelegate();

        /// <summary>
        /// Eager singleton; its constructor registers the data-ready handler, so the handler exists
        /// as soon as the type is first used.
        /// </summary>
        private static RecommendedListManager instance = new RecommendedListManager();

        public event AppsRecommendedDelegate OnRecommendedDataChangedEvent;

        /// <summary>
        /// Shared category whose section lists this class only clears and refills in place, so a
        /// holder of the same list objects sees each rebuild.
        /// </summary>
        public AppsCategoryData recommendedCategory;

        public static RecommendedListManager Instance { get { return instance; } }

        private RecommendedListManager()
        {
            recommendedCategory = new AppsCategoryData();
            recommendedCategory.categoryId = AppsCommonDefine.CategoryIdType.Recommended;
            recommendedCategory.categoryType = AppsCommonDefine.AppsTileType.VPATAppContentTile;
            // Section 0 holds the accelerator apps and section 1 the basic apps; NewTile picks the
            // row title and the InstanceID segment by this number.
            recommendedCategory.sectionCount = 2;
            recommendedCategory.sectionData0 = new List<TileData>();
            recommendedCategory.sectionData1 = new List<TileData>();
            // Subscribed for the life of the singleton; this class never unsubscribes.
            EventMediator.On(AppsCommonDefine.EVENT_RECOMMENDED_DATA_READY, OnRecommendedDataReady);
        }

        public void GetRecommendedProvidebyQuavilorData()
        {
            AppsCommonLogger.Debug("Request Recommended data.");
            // The returned rest id is not kept here; the reply arrives later through RestReceive
            // as EVENT_RECOMMENDED_DATA_READY.
            AppsCommonServerAPI.GetInstance().GetRecommendedData();
        }

        private void OnRecommendedDataReady(object obj)
        {
            try
            {
                // Clearing first means an empty or failed reply leaves the sections empty rather
                // than holding the previous tiles.
                recommendedCategory.sectionData0.Clear();
                recommendedCategory.sectionData1.Clear();

                // RestReceive passes null when the status was not "200", so the ?. chain gives a
                // null accelerator and section 0 stays empty.
                JsonData rspObj = obj as JsonData;
                JsonData accelerator = rspObj?["data"]?["rsp"]?["accelerator"];
                // Apps already on the Home launcher are skipped by Contains on the whole stored
                // launcher string.
                string launcherList = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST) ?? "";
                // Counts only tiles actually added, starting at 1: with three items where the
                // second is skipped, the tiles get content_position "1" and "2".
                int index = 0;
                if (accelerator != null)
                {
                    foreach (JsonData item in accelerator)
                    {
                        string appId = item["appId"]?.ToString();
                        // Items without appId or title are dropped; only these two fields are
                        // required.
                        if (appId == null || item["title"] == null || launcherList.Contains(appId))
                        {
                            continue;
                        }
                        // The app whose id equals NetFlix_ID is added only when
                        // CheckNetflixVisible returns true.
                        if (appId == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
                        {
                            AppsCommonLogger.Debug("Don't show Netflix app!");
                            continue;
                        }
                        index++;
                        TileData tile = NewTile(appId, item["title"].ToString(), item["icon"]?.ToString(), 0, index);
                        recommendedCategory.sectionData0.Add(tile);
                    }
                }

                // If no main data has been saved yet, basicApps is null and section 1 stays empty,
                // though it still receives the title.
                JsonData basicApps = BasicAppsCollection.Instance.SavedBasicAppsServerData?["items"];
                recommendedCategory.sectionTitle1 = BasicAppsCollection.Instance.BasicAppsTitle;
                index = 0;
                if (basicApps != null)
                {
                    foreach (JsonData item in basicApps)
                    {
                        // Basic apps carry their id under "id", not "appId", and may lack a title,
                        // unlike section 0.
                        string appId = item["id"]?.ToString();
                        if (appId == null)
                        {
                            continue;
                        }
                        index++;
                        TileData tile = NewTile(appId, item["title"]?.ToString(), item["icon"]?.ToString(), 1, index);
                        // The screenshot becomes the focused image, converted with the app-content
                        // thumbnail type rather than the icon type.
                        tile.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentThumbnail, item["screenshot"]?.ToString());
                        recommendedCategory.sectionData1.Add(tile);
                    }
                }
                AppsCommonLogger.Debug("Recommended count = " + recommendedCategory.sectionData0.Count + ", provided by count = " + recommendedCategory.sectionData1.Count);
            }
            catch (Exception e)
            {
                // An exception stops filling midway and keeps whatever tiles were already added.
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
            // Placed after the try/catch, so listeners are notified even when parsing failed.
            EventMediator.Trigger(AppsCommonDefine.EVENT_PARSE_RECOMMEND_DATA_COMPLETE, null);
            OnRecommendedDataChangedEvent?.Invoke();
        }

        /// <summary>
        /// An example InstanceID for section 1 and appId "abc" is "&lt;categoryId&gt;-1-abc", so
        /// the same app can appear in both sections with distinct ids.
        /// </summary>
        private TileData NewTile(string appId, string title, string icon, int section, int index)
        {
            TileData tile = new TileData();
            tile.extra_app_id = appId;
            tile.title = title;
            tile.type = AppsCommonDefine.AppsTileType.VPATAppContentTile;
            tile.InstanceID = recommendedCategory.categoryId + "-" + section + "-" + appId;
            // Built-in apps count as installed here without a WAS lookup; see
            // WasWrapper.IsInstalledApp.
            tile.is_installed = WasWrapper.IsInstalledApp(appId);
            tile.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eRecommendedIcon, icon);
            tile.content_detail.row_title = section == 0 ? recommendedCategory.sectionTitle0 : recommendedCategory.sectionTitle1;
            tile.content_detail.row_position = recommendedCategory.categoryIndex;
            tile.content_detail.content_position = index.ToString();
            return tile;
        }
    }
}
