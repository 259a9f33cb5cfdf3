/*
 * Builds the "popular this week" app row from server recommendation data and keeps a weekly
 * rotating selection in local storage. PreparePopularThisWeekData only starts the server request.
 * The tile data is processed when the event subscribed in the constructor fires:
 * OnRecommendationRowDataReady fills ServerDataDictionary per category id, then
 * SaveRecommendationRowData orders the categories by play counts, picks up to two visible apps per
 * category and stores them. ReadPopularThisWeekCacheData turns that stored list into tiles in
 * PopularThisWeekCategory.sectionData0, and a completion event is then triggered. Category order
 * is recalculated from AppDB use counts when the stored week differs from the current one, and is
 * otherwise read back from storage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Popular this week data manager.
    /// </summary>
    public class PopularThisWeekDataManager
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>Instance.</value>
        public static PopularThisWeekDataManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The Popular this week category.
        /// </summary>
        public AppsCategoryData PopularThisWeekCategory;

        /// <summary>
        /// Created eagerly with the type; the constructor is private, so the event subscription
        /// below is made once, for this object only.
        /// </summary>
        private static PopularThisWeekDataManager instance = new PopularThisWeekDataManager();

        /// <summary>
        /// Working table for CalculateCategoryPriority, keyed by server category id. It is cleared
        /// and rebuilt on each calculation.
        /// </summary>
        private Dictionary<string, CategoryPriority> categoryDictionary = new Dictionary<string, CategoryPriority>();

        /// <summary>
        /// Categories in the order their apps are written to the cache. The highest total use count
        /// comes first after a recalculation. Each entry's categoryTitle holds a server category
        /// id, not a display title.
        /// </summary>
        private List<CategoryPriority> CategoryPriorityList = new List<CategoryPriority>();

        /// <summary>
        /// Server apps per category id, in server order. Entries are only added, so the first list
        /// seen for an id is the one kept.
        /// </summary>
        private Dictionary<string, List<TileData>> ServerDataDictionary = new Dictionary<string, List<TileData>>();

        /// <summary>
        /// Source of the installed app list with use counts, and of per-app JSON giving each app's
        /// category.
        /// </summary>
        private AppDB wasAppDB = new AppDB();

        private PopularThisWeekDataManager()
        {
            // The row object exists from construction, so readers of PopularThisWeekCategory and
            // sectionData0 never see null even before any data arrives.
            PopularThisWeekCategory = new AppsCategoryData();
            PopularThisWeekCategory.categoryType = "POPULAR_THIS_WEEK";
            PopularThisWeekCategory.sectionData0 = new List<TileData>();

            // Server results reach this class only through this subscription;
            // OnRecommendationRowDataReady receives the event payload.
            EventMediator.On("EVENT_RECOMMENDATION_ROW_DATA_READY", OnRecommendationRowDataReady);
        }

        /// <summary>
        /// Prepares the popular this week data.
        /// </summary>
        public void PreparePopularThisWeekData()
        {
            try
            {
                AppsCommonLogger.Debug("PreparePopularThisWeekData");
                // Only starts the request. Rows are rebuilt later when the ready event fires, and
                // exceptions thrown while starting it are logged, not rethrown.
                AppsCommonServerAPI.GetInstance().GetRecommendationRowData();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Parses the server payload at data.rsp.categories into TileData lists per category id,
        /// then hands over to SaveRecommendationRowData. Any exception, including one from a
        /// malformed field, is logged and ends the whole parse.
        /// </summary>
        private void OnRecommendationRowDataReady(object para)
        {
            try
            {
                AppsCommonLogger.Debug("OnRecommendationRowDataReady start.");
                // Cleared before any validation, so a null, failed or malformed response leaves
                // the row empty. Those early returns also skip the completion event.
                PopularThisWeekCategory.sectionData0.Clear();

                if (para == null)
                {
                    AppsCommonLogger.Debug("object is null");
                    return;
                }

                // convert 'param' to 'LitJson.JsonData'.
                LitJson.JsonData jsonDataObj = para as LitJson.JsonData;
                // Each level of the data.rsp path is checked in turn. A response with the stat
                // field set to "fail" is rejected next without touching ServerDataDictionary.
                if (jsonDataObj == null || jsonDataObj["data"] == null || jsonDataObj["data"]["rsp"] == null)
                {
                    AppsCommonLogger.Debug(" data is null");
                    return;
                }

                if (jsonDataObj["data"]["rsp"]["stat"] != null && ((string)jsonDataObj["data"]["rsp"]["stat"].ToString()).Equals("fail"))
                {
                    AppsCommonLogger.Debug("server data error ");
                    return;
                }

                // Saving runs whenever the categories node exists, even if no category adds data,
                // so the cache and the completion event are still refreshed.
                if (jsonDataObj["data"]["rsp"]["categories"] != null)
                {
                    var categories = jsonDataObj["data"]["rsp"]["categories"];
                    AppsCommonLogger.Debug("Category Count = " + categories?.Count);

                    if (categories != null)
                    {
                        // Foreach category, save their appdata to a dictionary,
                        // the keys for the dictionary is node category.id
                        foreach (LitJson.JsonData category in categories)
                        {
                            // Missing id or title fields stay as empty strings. Categories without
                            // an id therefore share one dictionary key, and only the first of them
                            // is stored.
                            string categoryTitle = "";
                            string categoryId = "";
                            if (category["title"] != null)
                            {
                                categoryTitle = category["title"].ToString();
                                AppsCommonLogger.Debug("categoryTitle = " + categoryTitle);
                            }

                            if (category["id"] != null)
                            {
                                categoryId = category["id"].ToString();
                                AppsCommonLogger.Debug("categoryId = " + categoryId);
                            }

                            if (category["apps"] != null)
                            {
                                // A category with an empty apps array is skipped and never enters
                                // ServerDataDictionary. A category with no apps field at all is
                                // skipped silently.
                                if (category["apps"].Count == 0)
                                {
                                    AppsCommonLogger.Debug("no apps data");
                                    continue;
                                }

                                List<TileData> dataList = new List<TileData>();
                                foreach (LitJson.JsonData app in category["apps"])
                                {
                                    TileData tileData = new TileData();

                                    if (app["id"] != null)
                                    {
                                        tileData.extra_app_id = app["id"].ToString();
                                    }

                                    if (app["screenshot"] != null)
                                    {
                                        tileData.focused_icon = app["screenshot"].ToString();
                                    }

                                    // The "icon" field wins when both are present; "icon_r" is
                                    // only a fallback. With neither, the tile keeps its default
                                    // appicon.
                                    if (app["icon"] != null)
                                    {
                                        tileData.@extension.appicon = app["icon"].ToString();
                                    }
                                    else if (app["icon_r"] != null)
                                    {
                                        tileData.@extension.appicon = app["icon_r"].ToString();
                                    }

                                    if (app["title"] != null)
                                    {
                                        tileData.title = app["title"].ToString();
                                    }

                                    if (app["adminApp"] != null)
                                    {
                                        // Convert.ToBoolean accepts only "true" or "false" in any
                                        // letter case. Any other text throws FormatException,
                                        // which the outer catch logs, and parsing of all remaining
                                        // categories stops.
                                        tileData.AdminApp = Convert.ToBoolean(app["adminApp"].ToString());
                                    }

                                    dataList.Add(tileData);
                                    // Each tile is passed to ExcludedAppManager.
                                    // SaveRecommendationRowData later looks up the app id in
                                    // RecommendationRowAllDataDictionary to decide whether the app
                                    // may be cached.
                                    ExcludedAppManager.Instance.CheckRecommendationRowAppVisible(tileData);
                                }

                                // An id already present keeps its earlier list. Apps from a later
                                // response for the same id are parsed but not stored.
                                if (!ServerDataDictionary.ContainsKey(categoryId))
                                {
                                    ServerDataDictionary.Add(categoryId, dataList);
                                }

                                AppsCommonLogger.Debug(categoryTitle + " category app count is : " + dataList.Count);
                            }
                        }
                    }

                    // Save To local
                    SaveRecommendationRowData();
                }

                AppsCommonLogger.Debug("OnRecommendationRowDataReady end.");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("OnRecommendationRowDataReady exception = " + e.Message);
            }
        }

        /// <summary>
        /// Chooses up to two visible apps per category, walking categories in CategoryPriorityList
        /// order. It writes them as JSON to "PopularThisWeekCacheData", then refreshes the rendered
        /// row.
        /// </summary>
        private void SaveRecommendationRowData(object obj = null)
        {
            // Save the RecommendationRow data to cache
            try
            {
                // Must run before IsWeekChanged. On a first run it stores the current week, so
                // IsWeekChanged returns false and the stored category order is used, or calculated
                // if absent.
                CheckWeekValidity();
                AppsCommonLogger.Debug("Save RecommendationRow data to cache!");
                LitJson.JsonData saveData = new LitJson.JsonData();
                saveData["appList"] = new LitJson.JsonData();
                saveData["appList"].SetJsonType(LitJson.JsonType.Array);

                // IsWeekChanged also stores the new week, so it is called once here and its result
                // reused. A second call in the same run would return false.
                bool isWeekChanged = IsWeekChanged();
                if (!isWeekChanged)
                {
                    AppsCommonLogger.Debug("Week not Changed");
                    // Category Priority does not recalculate in this week,  Get information from cache directly.
                    if (CategoryPriorityList.Count == 0)
                    {
                        GetCategoryPriorityFromCache();
                    }
                }
                else
                {
                    AppsCommonLogger.Debug("Week Changed,  need calculate new category.");
                    // Category Priority does recalculate in this week,  maybe category change.
                    CalculateCategoryPriority();
                }

                // A category whose id is not in ServerDataDictionary is skipped. The order of this
                // list decides the order of apps in the saved appList.
                foreach (var categoryItem in CategoryPriorityList)
                {
                    AppsCommonLogger.Debug("categoryTitle = " + categoryItem.categoryTitle);
                    ServerDataDictionary.TryGetValue(categoryItem.categoryTitle, out List<TileData> tileDataList);
                    if (tileDataList == null)
                    {
                        continue;
                    }

                    AppsCommonLogger.Debug("appList.DataList.Count = " + tileDataList?.Count);

                    int appStartPosition = 0;
                    // The start index for each category is kept under the category id plus
                    // "AppIndex". A missing value is stored as 0, so the next run reads a value.
                    var cachedAppIndex = (string)AppsTabLocalStorage.Instance.GetItem(categoryItem.categoryTitle + "AppIndex");
                    if (string.IsNullOrEmpty(cachedAppIndex))
                    {
                        AppsCommonLogger.Debug("There is no cache index for " + categoryItem.categoryTitle);
                        AppsTabLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex", appStartPosition.ToString());
                    }
                    else
                    {
                        appStartPosition = int.Parse(cachedAppIndex, CultureInfo.InvariantCulture);
                    }

                    int findAppPosition = appStartPosition;
                    int lastAppIndex = appStartPosition;
                    // Each category save 2 apps to cache
                    int savedCount = 0;
                    int changedAppCount = 0;
                    // Walks the list circularly from appStartPosition until two apps are saved or
                    // the walk wraps back to the start. Only apps marked AppShown in
                    // ExcludedAppManager count; hidden or unknown ids are stepped over.
                    while (savedCount < 2)
                    {
                        LitJson.JsonData cacheItem = new LitJson.JsonData();
                        if (findAppPosition < tileDataList?.Count)
                        {
                            // Find a suitable app from "findAppPosition" position of the list.
                            TileData tileData = tileDataList?[findAppPosition];
                            // Verify whether the app is still in the list
                            if (tileData != null && ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.ContainsKey(tileData.extra_app_id))
                            {
                                ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.TryGetValue(tileData.extra_app_id, out AppVisible isAppVisible);
                                if (isAppVisible == AppVisible.AppShown)
                                {
                                    cacheItem["Id"] = tileData.extra_app_id;
                                    cacheItem["Thumbnail"] = tileData.focused_icon;
                                    cacheItem["Icon"] = tileData.@extension.appicon;
                                    cacheItem["MainText"] = tileData.title;
                                    cacheItem["AdminApp"] = tileData.AdminApp;

                                    // In a changed week the first two visible apps from the stored
                                    // index are passed over, and saving starts with the third. The
                                    // stored index then points at that third app, so later runs in
                                    // the same week pick the same apps again.
                                    if (isWeekChanged && changedAppCount < 2)
                                    {
                                        // 2 apps are added from cache after resorting of category priority,  need calculate the index for another 2 apps.
                                        changedAppCount++;
                                        if (changedAppCount == 2)
                                        {
                                            // Example: 5 visible apps, stored index 1, week
                                            // changed. Apps 1 and 2 are passed over, lastAppIndex
                                            // becomes (2+1)%5 = 3, and apps 3 and 4 are saved.
                                            // Next week, apps 3 and 4 are passed over, the index
                                            // becomes 0, and apps 0 and 1 are saved.
                                            lastAppIndex = findAppPosition + 1;
                                            lastAppIndex %= tileDataList.Count;
                                            AppsCommonLogger.Debug("savedAppIndex = " + lastAppIndex);
                                        }
                                    }
                                    else
                                    {
                                        AppsCommonLogger.Debug(tileData.title + " status : " + (isAppVisible == AppVisible.AppShown ? "AppShown" : "AppHide"));
                                        // Add app to cache directly
                                        saveData["appList"].Add(cacheItem);
                                        savedCount++;
                                    }
                                }
                            }

                            // Move to next app
                            findAppPosition++;
                        }

                        // Reach the end of the data list
                        if (findAppPosition == tileDataList?.Count)
                        {
                            AppsCommonLogger.Debug("Find in the end of the list,  start to find in the head.");
                            // Wraps to the head so apps before the stored start index are also
                            // considered.
                            findAppPosition = 0;
                        }

                        // Already cycle a round of the data list
                        if (findAppPosition == appStartPosition)
                        {
                            AppsCommonLogger.Debug("Already cycle a round of the list, savedCount = " + savedCount);
                            // Ends the walk after one full pass. With fewer visible apps than
                            // needed, fewer than two are saved. With only one visible app in a
                            // changed week, none is saved and the index is left unchanged.
                            break;
                        }
                    }

                    // Save to cache load new app in next time.
                    if (lastAppIndex != appStartPosition)
                    {
                        AppsCommonLogger.Debug("Save to cache, categoryItem.categoryTitle = " + categoryItem.categoryTitle + ", lastAppIndex = " + lastAppIndex);
                        // Written only when a changed week moved the index past two visible apps;
                        // in an unchanged week lastAppIndex equals the start and storage is left
                        // as is.
                        AppsTabLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex", lastAppIndex.ToString());
                    }
                }

                AppsCommonLogger.Debug("RecommendationRow cached count = " + saveData["appList"].Count);
                // Replaces the whole stored list on every call. Each item holds Id, Thumbnail,
                // Icon, MainText and AdminApp, which ReadPopularThisWeekCacheData reads back.
                AppsTabLocalStorage.Instance.SetItem("PopularThisWeekCacheData", saveData.ToString());
                AppsCommonLogger.Debug("Save cache data end!");

                // Need refresh cache data immediately if there is not enough data.
                ReadCacheAgainForRenderList();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("SaveRecommendationRowData exception = " + e.Message);
            }
        }

        /// <summary>
        /// Seeds "previousWeek" only when it is missing or empty. An existing value is never
        /// changed here.
        /// </summary>
        private void CheckWeekValidity()
        {
            AppsCommonLogger.Debug("CheckWeekValidity");
            if (string.IsNullOrEmpty((string)AppsTabLocalStorage.Instance.GetItem("previousWeek")))
            {
                AppsCommonLogger.Debug("previousWeek not exist,  need initialize it.");
                var currentWeek = AppsCommonFunction.GetCurrentWeek();
                AppsTabLocalStorage.Instance.SetItem("previousWeek", currentWeek);
                AppsCommonLogger.Debug("The initialize week is : " + currentWeek);
            }
        }

        /// <summary>
        /// Any difference from the stored week string counts as a change, in either direction. The
        /// new week is stored at once, so only the first call after a change returns true.
        /// </summary>
        private bool IsWeekChanged()
        {
            AppsCommonLogger.Debug("IsWeekChanged");
            string previousWeek = (string)AppsTabLocalStorage.Instance.GetItem("previousWeek");
            string currentWeek = AppsCommonFunction.GetCurrentWeek();

            bool result = (previousWeek != currentWeek) ? true : false;
            AppsCommonLogger.Debug("IsWeekChanged = " + result);

            if (result)
            {
                AppsCommonLogger.Debug("Update current week to cache,  currentWeek = " + currentWeek);
                AppsTabLocalStorage.Instance.SetItem("previousWeek", currentWeek);
            }

            return result;
        }

        /// <summary>
        /// Reads the popular week cachedata.
        /// </summary>
        public void ReadPopularThisWeekCacheData()
        {
            AppsCommonLogger.Debug();
            try
            {
                // Reads the list written by SaveRecommendationRowData. When nothing is stored, the
                // row is left as it is.
                string cacheItems = AppsTabLocalStorage.Instance.GetItem("PopularThisWeekCacheData") as string;
                if (cacheItems == null || cacheItems.Length == 0)
                {
                    AppsCommonLogger.Debug("Popular this week cache data does not exist");
                    return;
                }

                var jsonData = LitJson.JsonMapper.ToObject(cacheItems);
                if (jsonData != null && jsonData["appList"] != null)
                {
                    int count = 0;
                    foreach (LitJson.JsonData item in jsonData["appList"])
                    {
                        TileData tileData = new TileData();
                        count++;
                        if (item["Id"] != null)
                        {
                            tileData.extra_app_id = item["Id"].ToString();
                        }

                        if (item["Icon"] != null)
                        {
                            // Icon URLs containing "_r" get their {w} and {h} placeholders filled
                            // with the promoted icon size. All other URLs go through
                            // GetReplacedThumbnailUrl for the popular-this-week thumbnail type.
                            if (item["Icon"].ToString().Contains("_r"))
                            {
                                // From wepApi, the icon have '_r', we need replace the resolution with new one.
                                tileData.focused_icon = item["Icon"].ToString().Replace("{w}", AppsCommonDefine.PROMOTED_ICON_W).Replace("{h}", AppsCommonDefine.PROMOTED_ICON_H);
                            }
                            else
                            {
                                tileData.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon, item["Icon"].ToString());
                            }
                        }

                        if (item["MainText"] != null)
                        {
                            tileData.title = item["MainText"].ToString();
                        }

                        if (item["AdminApp"] != null)
                        {
                            tileData.AdminApp = Convert.ToBoolean(item["AdminApp"].ToString());
                        }

                        // The instance id combines the row's categoryId, "-0-" and the app id, so
                        // it stays the same for the same app across reloads.
                        tileData.InstanceID = PopularThisWeekCategory.categoryId + "-0-" + tileData.extra_app_id;
                        tileData.type = "VPATDownloadaedAppTile";
                        tileData.content_detail.row_position = PopularThisWeekCategory.categoryIndex;
                        tileData.content_detail.row_title = PopularThisWeekCategory.sectionTitle0;
                        // count is 1-based and counts every stored item, including duplicates that
                        // are dropped. Example: stored A, A, B gives A position 1 and B position
                        // 3.
                        tileData.content_detail.content_position = count.ToString();
                        AppsCommonLogger.Debug("list index : " + tileData.content_detail.row_position + " & list title : "
                                                    + tileData.content_detail.row_title + " & content_position : " + tileData.content_detail.content_position);
                        // Guards against the same app appearing in two categories, or being read
                        // again into a row that is not empty.
                        if (!IsDuplicated(tileData.extra_app_id))
                        {
                            AppsCommonLogger.Debug("PopularThisWeek : appid = " + tileData.extra_app_id + ", appicon = " + tileData.focused_icon);
                            PopularThisWeekCategory.sectionData0.Add(tileData);
                        }
                    }

                    AppsCommonLogger.Debug("PopularThisWeekCategory.sectionData0.Count = " + PopularThisWeekCategory.sectionData0.Count);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception = " + e.Message);
            }
        }

        /// <summary>
        /// Linear scan of the current row by extra_app_id; the row holds at most two apps per
        /// category, so it stays short.
        /// </summary>
        private bool IsDuplicated(string appId)
        {
            foreach (var tileData in PopularThisWeekCategory.sectionData0)
            {
                if (tileData.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid = " + appId);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On the server path the row was cleared in OnRecommendationRowDataReady, so the new cache
        /// is normally read here. A row that already has data is left unchanged.
        /// </summary>
        private void ReadCacheAgainForRenderList()
        {
            // If the data is less than cache count, refresh cache here.
            if (PopularThisWeekCategory.sectionData0.Count == 0)
            {
                AppsCommonLogger.Debug("PopularThisWeekCategory.sectionData0.Count == 0");
                ReadPopularThisWeekCacheData();
            }

            // Triggered after every save, even when the row stays empty, so listeners can redraw.
            EventMediator.Trigger("EVENT_PARSE_RECOMMENDATION_ROW_DATA_COMPLETE", null);
        }

        /// <summary>
        /// Returns the app_category of the first app_info entry in the app's stored JSON. It
        /// returns an empty string when that entry or field is missing, or when reading or parsing
        /// throws.
        /// </summary>
        private string GetCategoryInfoFromWAS(string appID)
        {
            string category = "";
            try
            {
                var jsonData = LitJson.JsonMapper.ToObject(wasAppDB.GetDownloadableAppJson(appID));
                if (jsonData != null && jsonData["app_info"] != null && jsonData["app_info"].Count > 0)
                {
                    var appInfo = jsonData["app_info"][0];
                    if (appInfo != null && appInfo["app_category"] != null)
                    {
                        category = appInfo["app_category"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("GetCategoryInfoFromWAS exception = " + e.Message);
            }

            return category;
        }

        /// <summary>
        /// Calculates the category priority.
        /// </summary>
        public void CalculateCategoryPriority()
        {
            // Builds one CategoryPriority per server category id and adds up the installed app
            // count and use count for each category from AppDB. It then sorts by use count,
            // highest first, and stores the result.
            try
            {
                AppsCommonLogger.Debug("CalculateCategoryPriority IN.");
                // Both collections are emptied first. If AppDB returns no list,
                // CategoryPriorityList stays empty and SaveRecommendationRowData caches no apps.
                CategoryPriorityList.Clear();
                categoryDictionary.Clear();

                List<DownloadableApp> appList = wasAppDB.GetAppList(APPFeature.ALL, APPViewMode.All);
                if (appList != null)
                {
                    foreach (KeyValuePair<string, List<TileData>> kvp in ServerDataDictionary)
                    {
                        CategoryPriority category = new CategoryPriority();
                        category.categoryTitle = kvp.Key;
                        category.appCount = 0;
                        category.useCount = 0;
                        categoryDictionary.Add(kvp.Key, category);
                    }

                    // Get all apps count and palyed count from WAS.
                    AppsCommonLogger.Debug("Get app played count from WAS.");
                    // Each installed app needs one AppDB JSON lookup for its category. Apps whose
                    // category matches no server category id are not counted.
                    foreach (DownloadableApp app in appList)
                    {
                        string appId = app.StoreId;
                        string category = GetCategoryInfoFromWAS(appId);
                        uint useCount = app.UseCount;
                        // The lookup result is updated through the reference returned by
                        // TryGetValue, so appCount and useCount build up in the dictionary entry.
                        if (categoryDictionary.ContainsKey(category))
                        {
                            categoryDictionary.TryGetValue(category, out CategoryPriority item);
                            item.appCount++;
                            item.useCount += useCount;
                        }
                    }

                    // Save to list
                    foreach (KeyValuePair<string, CategoryPriority> kvp in categoryDictionary)
                    {
                        // Copied into fresh objects, so the list does not share entries with
                        // categoryDictionary. The sort that follows orders by useCount only; the
                        // order of equal counts is not fixed.
                        CategoryPriority category = new CategoryPriority();
                        category.categoryTitle = kvp.Value.categoryTitle;
                        category.useCount = kvp.Value.useCount;
                        category.appCount = kvp.Value.appCount;
                        CategoryPriorityList.Add(category);
                    }

                    AppsCommonLogger.Debug("CategoryPriorityList.Count = " + CategoryPriorityList.Count);

                    // Sorting
                    CategoryPriorityList.Sort((category1, category2) => { return (category1.useCount > category2.useCount) ? -1 : 1; });

                    // Save to cache
                    SetCategoryPriorityToCache();

                    foreach (var category in CategoryPriorityList)
                    {
                        AppsCommonLogger.Debug("Category = " + category.categoryTitle + ", useCount = " + category.useCount);
                    }

                    AppsCommonLogger.Debug("CalculateCategoryPriority END.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("CalculateCategoryPriority exception = " + e.Message);
            }
        }

        /// <summary>
        /// Restores CategoryPriorityList from "CategoryPriorityCacheData". It recalculates when
        /// nothing is stored, or when a server category id is missing from the stored list.
        /// </summary>
        private void GetCategoryPriorityFromCache()
        {
            AppsCommonLogger.Debug("GetCategoryPriorityFromCache IN.");
            try
            {
                // Cleared first, so an exception while parsing leaves only the entries read before
                // it.
                CategoryPriorityList.Clear();
                string cacheItems = AppsTabLocalStorage.Instance.GetItem("CategoryPriorityCacheData") as string;
                if (!string.IsNullOrEmpty(cacheItems))
                {
                    var jsonData = LitJson.JsonMapper.ToObject(cacheItems);
                    AppsCommonFunction.Instance.PrintfWholeStr("cacheItems string : ", jsonData?.ToString());
                    Dictionary<string, string> dataDictionary = new Dictionary<string, string>();
                    if (jsonData != null && jsonData["categoryList"] != null)
                    {
                        foreach (LitJson.JsonData item in jsonData["categoryList"])
                        {
                            CategoryPriority category = new CategoryPriority();
                            if (item["categoryTitle"] != null)
                            {
                                category.categoryTitle = item["categoryTitle"].ToString();
                                // A repeated categoryTitle in the stored list makes Add throw. The
                                // catch below logs it, skips the validity check, and leaves a
                                // partial list.
                                dataDictionary.Add(category.categoryTitle, "");
                            }

                            if (item["useCount"] != null)
                            {
                                // Parsed with the invariant culture, matching the plain numbers
                                // written by SetCategoryPriorityToCache. Non-numeric text throws
                                // and is handled like the duplicate case.
                                category.useCount = uint.Parse(item["useCount"].ToString(), CultureInfo.InvariantCulture);
                            }

                            if (item["appCount"] != null)
                            {
                                category.appCount = int.Parse(item["appCount"].ToString(), CultureInfo.InvariantCulture);
                            }

                            CategoryPriorityList.Add(category);
                        }

                        AppsCommonLogger.Debug("CategoryPriority cached count = " + CategoryPriorityList.Count);
                    }

                    // This means if ServerDataDictionary contains some category not in the cached CategoryPriorityList, need refresh the CategoryPriority
                    if (dataDictionary != null && dataDictionary.Count > 0 && ServerDataDictionary.Count > 0)
                    {
                        // Only runs when both sides have entries. An empty stored list therefore
                        // leaves CategoryPriorityList empty without a recalculation.
                        AppsCommonLogger.Debug("verify CategoryID Validity");
                        foreach (var item in ServerDataDictionary)
                        {
                            if (!dataDictionary.ContainsKey(item.Key))
                            {
                                AppsCommonLogger.Debug("There is new added category or category id is changed,  need refresh the CategoryPriority");
                                AppsCommonLogger.Debug("New category id is : " + item.Key);
                                CalculateCategoryPriority();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Debug("CategoryPriority cache data not exist");
                    // No stored order yet, so it is built now from AppDB counts.
                    CalculateCategoryPriority();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("GetCategoryPriorityFromCache exception = " + e.Message);
            }

            AppsCommonLogger.Debug("GetCategoryPriorityFromCache END.");
        }

        /// <summary>
        /// Writes CategoryPriorityList in its current order as {categoryList: [{categoryTitle,
        /// useCount, appCount}]}, the shape GetCategoryPriorityFromCache reads back.
        /// </summary>
        private void SetCategoryPriorityToCache()
        {
            AppsCommonLogger.Debug("SetCategoryPriorityToCache IN.");

            LitJson.JsonData saveData = new LitJson.JsonData();
            saveData["categoryList"] = new LitJson.JsonData();
            saveData["categoryList"].SetJsonType(LitJson.JsonType.Array);

            foreach (CategoryPriority category in CategoryPriorityList)
            {
                LitJson.JsonData cacheItem = new LitJson.JsonData();
                cacheItem["categoryTitle"] = category.categoryTitle;
                // Stored as long, which keeps the full uint range of the use count.
                cacheItem["useCount"] = (long)category.useCount;
                cacheItem["appCount"] = category.appCount;
                saveData["categoryList"].Add(cacheItem);
            }

            AppsCommonLogger.Debug("CategoryPriority cached count = " + saveData["categoryList"].Count);
            // Overwrites the stored order. The next unchanged week with an empty in-memory list
            // reads it back instead of recalculating.
            AppsTabLocalStorage.Instance.SetItem("CategoryPriorityCacheData", saveData.ToString());

            AppsCommonLogger.Debug("Save CategoryPriority cache data end!");
        }
    }
}
