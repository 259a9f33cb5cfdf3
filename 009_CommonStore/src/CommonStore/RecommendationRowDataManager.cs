/*
 * Builds a short recommendation row of apps from category data sent by the server, and changes
 * which apps appear in it each week. EventMediator events drive the work. A request event starts
 * the server fetch, either at once or after a short debounce timer. The data-ready event parses
 * each category into its own collection and then starts a save on a background task. The save
 * orders categories by how much the installed apps in each have been used, takes up to two visible
 * apps per category starting from an index kept in StoreLocalStorage, and writes them as JSON.
 * That JSON is loaded into the public cache collection when the collection is still empty.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Single process-wide manager. The event handlers and background tasks read and write the same
    /// dictionaries, list and storage keys.
    /// </summary>
    public class RecommendationRowDataManager
    {
        /// <summary>
        /// The static initializer builds the only instance, and that constructor registers the
        /// event handlers. So the first access to Instance, for example to call Init, is what makes
        /// this manager start listening.
        /// </summary>
        private static RecommendationRowDataManager instance = new RecommendationRowDataManager();
        public static RecommendationRowDataManager Instance
        {
            get
            {
                return instance;
            }
        }
        
        /// <summary>
        /// Source of the installed-app list, with use counts, and of each app's downloadable-app
        /// JSON, from which the category is read.
        /// </summary>
        AppDB wasAppDB = new AppDB();

        /// <summary>
        /// Models read back from the "RecommendationRowCacheData" storage key. Reading only appends
        /// to this collection and never clears it.
        /// </summary>
        public BaseCollection RecommendationRowCacheDataCollection = new BaseCollection();
        /// <summary>
        /// One-shot debounce timer for delayed server requests. It is null whenever no request is
        /// pending.
        /// </summary>
        private Timer requestRecommendDataTimer = null;

        /// <summary>
        /// Working map from category key to counters. It is used only while
        /// CalculateCategoryPriority runs.
        /// </summary>
        private Dictionary<string, CategoryPriority> categoryDictionary = new Dictionary<string, CategoryPriority>();
        /// <summary>
        /// Categories in the order the save visits them, highest use count first. The categoryTitle
        /// field actually holds the server category id, because it is filled from the keys of
        /// RecommendationRowServerDataDictionary.
        /// </summary>
        private List<CategoryPriority> CategoryPriorityList = new List<CategoryPriority>();
        /// <summary>
        /// Server apps grouped by category id. A category id that is already present keeps its
        /// first collection, so a later response does not replace it.
        /// </summary>
        private Dictionary<string, BaseCollection> RecommendationRowServerDataDictionary = new Dictionary<string, BaseCollection>();

        /// <summary>
        /// All three handlers are registered here. The save event maps straight to
        /// SaveRecommendationRowData, so its payload is ignored.
        /// </summary>
        private RecommendationRowDataManager()
        {
            EventMediator.On("EVENT_RECOMMENDATION_ROW_DATA_READY", OnRecommendationRowDataReady);
            EventMediator.On("EVENT_REQUEST_RECOMMENDATION_ROW_SERVER_DATA", OnRequestRecommendationRowServerData);
            EventMediator.On("EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE", SaveRecommendationRowData);
        }

        /// <summary>
        /// Does no setup of its own, because registration already happened when the instance was
        /// built.
        /// </summary>
        public void Init()
        {
            AppsLogger.Log("RecommendationRowDataManager Init");
        }

        /// <summary>
        /// Fills RecommendationRowCacheDataCollection from the JSON written by
        /// SaveRecommendationRowData, using that method's capitalised field names. Any exception,
        /// such as bad JSON or a non-boolean AdminApp value, is logged and stops the loop. Models
        /// added before the failure stay in the collection.
        /// </summary>
        public void ReadRecommendationRowCacheData()
        {
            AppsLogger.Log("ReadRecommendationRowCacheData");
            try 
            { 
                // A missing or empty cache leaves the collection unchanged.
                string cacheItems = StoreLocalStorage.Instance.GetItem("RecommendationRowCacheData") as string;
                if (cacheItems == null || cacheItems.Length == 0)
                {
                    AppsLogger.Log("RecommendationRow cache data not exist");
                    return;
                }

                LitJson.JsonData data = LitJson.JsonMapper.ToObject(cacheItems);
                if(data != null && data["appList"] != null)
                {
                    foreach (LitJson.JsonData app in data["appList"])
                    {
                        ListItemModel model = new ListItemModel();
                        if (app["Id"] != null)
                        {
                            model.Id = app["Id"].ToString();
                        }

                        if (app["Thumbnail"] != null)
                        {
                            string thumbnailUrl = app["Thumbnail"].ToString();
                            // Server screenshot URLs are cached with their {w} and {h}
                            // placeholders. The placeholders are replaced with the screen size
                            // only here, when the cache is read.
                            thumbnailUrl = thumbnailUrl.Replace("{w}", OSDDefines.SCREENSHOT_W).Replace("{h}", OSDDefines.SCREENSHOT_H);
                            model.Thumbnail = thumbnailUrl;
                        }

                        if (app["Icon"] != null)
                        {
                            model.Icon = app["Icon"].ToString();
                        }

                        if (app["MainText"] != null)
                        {
                            model.MainText = app["MainText"].ToString();
                        }

                        if (app["AdminApp"] != null)
                        {
                            // Convert.ToBoolean accepts only "True" or "False", in any letter
                            // case. Any other text throws and ends the read.
                            model.AdminApp = global::System.Convert.ToBoolean(app["AdminApp"].ToString());
                        }

                        RecommendationRowCacheDataCollection.AddModel(model);
                    }
                    AppsLogger.Log("RecommendationRowCacheDataCollection.DataList.Count = " + RecommendationRowCacheDataCollection.DataList.Count);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("ReadRecommendationRowCacheData exception = " + e.Message);
            }
        }

        /// <summary>
        /// A non-null payload sends the request at once on the calling thread. A null payload goes
        /// through the 500 ms debounce timer instead.
        /// </summary>
        private void OnRequestRecommendationRowServerData(object obj)
        {
            AppsLogger.Log("Start to request RecommendationRow data. obj = " + obj);
            if (obj != null)
            {
                AppsLogger.Log("Request RecommendationRow data");
                ServerAPI.GetInstance().GetRecommendationRowData();
                return;
            }
            else
            {
                RequestRecommendationRowData();
            }
        }

        /// <summary>
        /// Each call cancels any pending timer and starts a new one. Calls made closer together
        /// than milliSec therefore produce only one request, fired milliSec after the last call.
        /// </summary>
        public void RequestRecommendationRowData(uint milliSec = 500)
        {
            RemoveTimer();
            CreateTimer(milliSec);
        }

        /// <summary>
        /// Removes the old timer again before creating a new one, so it also works when called
        /// without RequestRecommendationRowData.
        /// </summary>
        private void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec);

            RemoveTimer();

            requestRecommendDataTimer = new Timer(milliSec);
            requestRecommendDataTimer.Tick += TimerTick;
            requestRecommendDataTimer.Start();
        }

        private void RemoveTimer()
        {
            if (requestRecommendDataTimer != null)
            {
                requestRecommendDataTimer.Stop();
                requestRecommendDataTimer.Tick -= TimerTick;
                requestRecommendDataTimer.Dispose();
                requestRecommendDataTimer = null;
            }
        }

        /// <summary>
        /// Fires once. The request runs on a pool task so the timer's thread does not wait on the
        /// server.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("Request RecommendationRow data");
                ServerAPI.GetInstance().GetRecommendationRowData();
            });

            // Returning false tells the NUI Timer not to repeat. The timer is also disposed and
            // cleared, so the next request builds a fresh one.
            RemoveTimer();
            return false;
        }

        /// <summary>
        /// Expects a payload shaped as data.rsp.categories[], where each category has an id, a
        /// title and apps. Each app has id, screenshot, icon, title and adminApp. Any exception is
        /// logged and aborts the rest of the parse and the save.
        /// </summary>
        private void OnRecommendationRowDataReady(object para)
        {
            try
            {
                AppsLogger.Log("OnRecommendationRowDataReady start.");
                if (para == null)
                {
                    AppsLogger.Log("object is null");
                    return;
                }
                LitJson.JsonData data = para as LitJson.JsonData;
                if (data == null || data["data"] == null || data["data"]["rsp"] == null)
                {
                    AppsLogger.Log(" data is null");
                    return;
                }

                // A response whose stat is "fail" leaves the server dictionary and the cache
                // untouched.
                if (data["data"]["rsp"]["stat"] != null && data["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsLogger.Log("server data error ");
                    return;
                }

                if (data["data"]["rsp"]["categories"] != null)
                {
                    LitJson.JsonData categoryList = data["data"]["rsp"]["categories"];
                    AppsLogger.Log("Category Count = " + categoryList?.Count);
                    foreach (LitJson.JsonData category in categoryList)
                    {
                        string categoryTitle = "";
                        string categoryId = "";
                        if (category["title"] != null)
                        {
                            categoryTitle = category["title"].ToString();
                            AppsLogger.Log("categoryTitle = " + categoryTitle);
                        }

                        if (category["id"] != null)
                        {
                            categoryId = category["id"].ToString();
                            AppsLogger.Log("categoryId = " + categoryId);
                        }

                        // A category with no apps field, or with an empty apps array, is skipped
                        // and never gets a dictionary entry.
                        if (category["apps"] != null)
                        {
                            if (category["apps"].Count == 0)
                            {
                                AppsLogger.Log("no apps data");
                                continue;
                            }

                            // Every model is added to the collection whether or not it is visible.
                            // Visibility is recorded in ExcludedAppManager and checked later, when
                            // the save picks apps.
                            BaseCollection collection = new BaseCollection();
                            foreach (LitJson.JsonData app in category["apps"])
                            {
                                ListItemModel model = new ListItemModel();
                                if (app["id"] != null)
                                {
                                    model.Id = app["id"].ToString();
                                }

                                if (app["screenshot"] != null)
                                {
                                    model.Thumbnail = app["screenshot"].ToString();
                                }

                                if (app["icon"] != null)
                                {
                                    model.Icon = app["icon"].ToString();
                                }

                                if (app["title"] != null)
                                {
                                    model.MainText = app["title"].ToString();
                                }

                                if (app["adminApp"] != null)
                                {
                                    model.AdminApp = global::System.Convert.ToBoolean(app["adminApp"].ToString());
                                }
                                collection.AddModel(model);
                                // Registers the app with ExcludedAppManager. The save keeps an app
                                // only if that manager's dictionary then marks it AppShown.
                                ExcludedAppManager.Instance.CheckRecommendationRowAppVisible(model);
                            }

                            // An empty or missing id maps to the key "". A second category with an
                            // id already present is ignored.
                            if (!RecommendationRowServerDataDictionary.ContainsKey(categoryId))
                            {
                                RecommendationRowServerDataDictionary.Add(categoryId, collection);
                            }
                            AppsLogger.Log(categoryTitle + " category app count is : " + collection.DataList.Count);
                        }
                    }
                    // The save runs only when a categories array was present, and it runs even if
                    // every category was skipped.
                    SaveRecommendationRowData(null);
                }
                AppsLogger.Log("OnRecommendationRowDataReady end.");
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnRecommendationRowDataReady exception = " + e.Message);
            }
        }

        /// <summary>
        /// Stores the current week only when none is stored yet. IsWeekChanged then sees no change
        /// on the very first save, so the first save does not rotate the apps.
        /// </summary>
        private void CheckWeekValidity()
        {
            AppsLogger.Log("CheckWeekValidity");
            string storeItem = StoreLocalStorage.Instance.GetItem("previousWeek") as string;
            if (string.IsNullOrEmpty(storeItem))
            {
                AppsLogger.Log("previousWeek not exist,  need initialize it.");
                string currentWeek = CommonStatusFunction.GetCurrentWeek();
                StoreLocalStorage.Instance.SetItem("previousWeek", currentWeek);
                AppsLogger.Log("The initialize week is : " + currentWeek);
            }
        }

        /// <summary>
        /// Compares the stored week with the current one and stores the current week when they
        /// differ. A true result is therefore returned only once per change, and calling this again
        /// returns false.
        /// </summary>
        private bool IsWeekChanged()
        {
            AppsLogger.Log("IsWeekChanged");
            string previousWeek = StoreLocalStorage.Instance.GetItem("previousWeek") as string;
            string currentWeek = CommonStatusFunction.GetCurrentWeek();
            bool weekChangedFlag = previousWeek != currentWeek;
            AppsLogger.Log("IsWeekChanged = " + weekChangedFlag);
            if (weekChangedFlag)
            {
                AppsLogger.Log("Update current week to cache,  currentWeek = " + currentWeek);
                StoreLocalStorage.Instance.SetItem("previousWeek", currentWeek);
            }
            return weekChangedFlag;
        }

        /// <summary>
        /// Runs on a background task, so callers return immediately. Any exception, such as a
        /// non-numeric stored index, is logged and skips writing the cache.
        /// </summary>
        private void SaveRecommendationRowData(object obj = null)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Must run before IsWeekChanged so that a first run counts as no change
                    // instead of a change.
                    CheckWeekValidity();
            
                    AppsLogger.Log("Save RecommendationRow data to cache!");
                    LitJson.JsonData saveJson = new LitJson.JsonData();
                    saveJson["appList"] = new LitJson.JsonData();
                    saveJson["appList"].SetJsonType(LitJson.JsonType.Array);

                    // A changed week recalculates the category order and advances each category's
                    // index past two apps. An unchanged week reuses the stored order and index, so
                    // the same apps are cached again.
                    bool weekChangedFlag = IsWeekChanged();
                    if (!weekChangedFlag)
                    {
                        AppsLogger.Log("Week not Changed");
                        // The order is loaded from storage only once per process, while the
                        // in-memory list is still empty.
                        if (CategoryPriorityList.Count == 0)
                        {
                            GetCategoryPriorityFromCache();  
                        } 
                    }
                    else
                    {
                        AppsLogger.Log("Week Changed,  need calculate new category.");
                        CalculateCategoryPriority();
                    }


                    // Each category adds up to two apps, in priority order. For example, three
                    // categories give at most six cached apps.
                    foreach (CategoryPriority categoryItem in CategoryPriorityList)
                    {
                        AppsLogger.Log("categoryTitle = " + categoryItem.categoryTitle);

                        // Looks up by id, since categoryTitle holds the category id. A cached
                        // category the server no longer sends is skipped.
                        RecommendationRowServerDataDictionary.TryGetValue(categoryItem.categoryTitle, out BaseCollection serverData);
                        if (serverData == null || serverData.DataList == null)
                        {
                            continue;
                        }

                        AppsLogger.Log("appList.DataList.Count = " + serverData?.DataList.Count);
                        int savedAppIndex = 0;
                        // The per-category start index is stored as a string under "<id>AppIndex".
                        // A missing index is stored as "0", and an index outside the current list
                        // range falls back to 0 without being stored.
                        string savedAppIndexStore = StoreLocalStorage.Instance.GetItem(categoryItem.categoryTitle + "AppIndex") as string;
                        if (string.IsNullOrEmpty(savedAppIndexStore))
                        {
                            AppsLogger.Log("There is no cache index for " + categoryItem.categoryTitle);
                            StoreLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex",  savedAppIndex.ToString());
                        }
                        else
                        {
                            // Culture-invariant parse of the stored index. Text that is not a
                            // number throws, and the whole save is abandoned.
                            savedAppIndex = int.Parse(savedAppIndexStore, global::System.Globalization.CultureInfo.InvariantCulture);
                            if (savedAppIndex < 0 || savedAppIndex >= serverData.DataList.Count)
                            {
                                savedAppIndex = 0;
                            }
                        }

                        // lastAppIndex stays equal to savedAppIndex unless the week changed and
                        // two shown apps were skipped. Only a changed value is written back.
                        int currentSearchIndex = savedAppIndex;
                        int lastAppIndex = savedAppIndex;
                        int savedCount = 0;
                        int refreshedCount = 0;
                        // Walks the list in a circle from savedAppIndex, at most once round. Only
                        // AppShown apps count. If the week changed, the first two shown apps are
                        // skipped and the next two are saved. With 5 shown apps and a start of 3:
                        // indexes 3 and 4 are skipped, the new start becomes 0, and 0 and 1 are
                        // saved. A category with two or fewer shown apps then saves none that
                        // week.
                        while (savedCount < 2)
                        {
                            LitJson.JsonData appItem = new LitJson.JsonData();
                            
                            if (currentSearchIndex < serverData?.DataList.Count)
                            {
                                ListItemModel listItem = serverData?.DataList[currentSearchIndex] as ListItemModel;
                                // An app that ExcludedAppManager has not registered is treated as
                                // not shown.
                                if (listItem != null && ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.ContainsKey(listItem.Id))
                                {
                                    ExcludedAppManager.Instance.RecommendationRowAllDataDictionary.TryGetValue(listItem.Id, out AppVisible appVisible);
                                    if (appVisible == AppVisible.AppShown)
                                    {
                                        appItem["Id"] = listItem.Id;
                                        appItem["Thumbnail"] = listItem.Thumbnail;
                                        appItem["Icon"] = listItem.Icon;
                                        appItem["MainText"] = listItem.MainText;
                                        appItem["AdminApp"] = listItem.AdminApp;

                                        // Skipped apps only move the index forward. They are not
                                        // written to appList.
                                        if (weekChangedFlag && refreshedCount < 2)
                                        {
                                            refreshedCount++;
                                            if (refreshedCount == 2)
                                            {
                                                // The new start is one past the second skipped app,
                                                // wrapping to 0 at the end. In the example, 4 + 1 =
                                                // 5, and 5 % 5 = 0.
                                                lastAppIndex = currentSearchIndex + 1;
                                                lastAppIndex %= serverData.DataList.Count;
                                                AppsLogger.Log("savedAppIndex = " + lastAppIndex);
                                            }
                                        }
                                        else
                                        {
                                            AppsLogger.Log(listItem.MainText + " status : " + (appVisible == AppVisible.AppShown ? "AppShown" : "AppHide"));

                                            // The same JsonData node is not reused, because
                                            // appItem is created again on every pass of the loop.
                                            saveJson["appList"].Add(appItem);
                                            savedCount++;
                                        }
                                    }
                                }
                                currentSearchIndex++;
                            }

                            // Wraps to the head of the list so the walk can continue from indexes
                            // before the start point.
                            if (currentSearchIndex == serverData?.DataList.Count)
                            {
                                AppsLogger.Log("Find in the end of the list,  start to find in the head.");
                                currentSearchIndex = 0;
                            }

                            // Stops when the walk comes back to where it began, which bounds the
                            // loop even when fewer than two apps can be saved.
                            if (currentSearchIndex == savedAppIndex)
                            {
                                AppsLogger.Log("Already cycle a round of the list, savedCount = " + savedCount);
                                break;
                            }
                        }

                        // Only a week change moves the stored index. In the example, "0" is
                        // written and next week's walk starts at 0.
                        if (lastAppIndex != savedAppIndex)
                        {
                            AppsLogger.Log("Save to cache, categoryItem.categoryTitle = " + categoryItem.categoryTitle + ", lastAppIndex = " + lastAppIndex);
                            StoreLocalStorage.Instance.SetItem(categoryItem.categoryTitle + "AppIndex",  lastAppIndex.ToString());
                        }
                    }

                    AppsLogger.Log("RecommendationRow cached count = " + saveJson["appList"].Count);
                    // Overwrites the whole cache, even when no app qualified. In that case the
                    // cache becomes an empty appList.
                    StoreLocalStorage.Instance.SetItem("RecommendationRowCacheData", saveJson.ToString());
                    AppsLogger.Log("Save cache data end!");
                    // Reloads the cache only into an empty collection. A collection that already
                    // holds entries is neither cleared nor refreshed by this save.
                    ReadCacheAgainForRenderList();
                }
                catch (Exception e)
                {
                    AppsLogger.Log("SaveRecommendationRowData exception = " + e.Message);
                }
            });
        }

        /// <summary>
        /// The empty task exists only so that the continuation, and with it
        /// ReadRecommendationRowCacheData, runs on the UI task scheduler and not on the save's
        /// background thread.
        /// </summary>
        private void ReadCacheAgainForRenderList()
        {
            if(RecommendationRowCacheDataCollection.DataList.Count == 0)
            {
                AppsLogger.Log("RecommendationRowCacheDataCollection.DataList.Count == 0");
                Task.Factory.StartNew(() =>
                {
                }).ContinueWith(t =>
                {
                    AppsLogger.Log("ReadCacheAgainForRenderList");
                    ReadRecommendationRowCacheData();
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
        }

        /// <summary>
        /// Returns app_info[0].app_category from the app's downloadable-app JSON, or "" when it is
        /// missing or cannot be parsed. An app returning "" is counted only if some category id is
        /// also "".
        /// </summary>
        private string GetCategoryInfoFromWAS(string appID)
        {
            string category = "";
			try
            {
                // Any failure to read or parse the app's JSON is caught below, and the method
                // returns "".
                LitJson.JsonData data = LitJson.JsonMapper.ToObject(wasAppDB.GetDownloadableAppJson(appID));
                if (data != null && data["app_info"] != null && data["app_info"].Count > 0)
                {
                    LitJson.JsonData app_info = data["app_info"][0];
                    if (app_info != null && app_info["app_category"] != null)
                    {
                        category = app_info["app_category"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetCategoryInfoFromWAS exception = " + e.Message);
            }
            return category;
        }

        /// <summary>
        /// Ranks the categories currently held from the server by the total use count of installed
        /// apps in each. It resets both the list and the map first. If the app list is null, both
        /// stay empty, so the save caches nothing.
        /// </summary>
        public void CalculateCategoryPriority()
        {
            try
            {
                AppsLogger.Log("CalculateCategoryPriority IN.");
                CategoryPriorityList.Clear();
                categoryDictionary.Clear();

                // Installed apps, each with a StoreId and a UseCount.
                List<DownloadableApp> appList = wasAppDB.GetAppList(APPFeature.APPDefault, APPViewMode.ViewForGUI);
                if (appList != null)
                {
                    // Every server category gets an entry, starting at zero, so categories with no
                    // installed apps are still ranked, at the bottom.
                    foreach (KeyValuePair<string, BaseCollection> entry in RecommendationRowServerDataDictionary)
                    {
                        CategoryPriority categoryPriority = new CategoryPriority();
                        categoryPriority.categoryTitle = entry.Key;
                        categoryPriority.appCount = 0;
                        categoryPriority.useCount = 0;
                        categoryDictionary.Add(entry.Key, categoryPriority);
                    }

                    AppsLogger.Log("Get app played count from WAS.");
                    // An app is counted only when its category text equals a server category id.
                    // For example, two apps in the same category with use counts 3 and 5 give that
                    // category appCount 2 and useCount 8.
                    foreach (var same in appList)
                    {
                        string appid = same.StoreId;
                        string category = GetCategoryInfoFromWAS(appid);
                        uint playedCount = same.UseCount;

                        // Apps whose category matches no server id are ignored.
                        if (categoryDictionary.ContainsKey(category))
                        {
                            categoryDictionary.TryGetValue(category, out CategoryPriority categoryPriority);
                            categoryPriority.appCount = categoryPriority.appCount + 1;
                            categoryPriority.useCount = categoryPriority.useCount + playedCount;
                        }
                    }
                    
                    foreach (KeyValuePair<string, CategoryPriority> entry in categoryDictionary)
                    {
                        CategoryPriority categoryPriority = new CategoryPriority();
                        categoryPriority.categoryTitle = entry.Value.categoryTitle;
                        categoryPriority.useCount = entry.Value.useCount;
                        categoryPriority.appCount = entry.Value.appCount;
                        CategoryPriorityList.Add(categoryPriority);
                    }

                    AppsLogger.Log("CategoryPriorityList.Count = " + CategoryPriorityList.Count);
                    // Sorts highest useCount first. The comparer never returns 0, so categories
                    // with equal counts have no fixed order between them.
                    CategoryPriorityList.Sort((category1, category2) => (category1.useCount > category2.useCount ? -1 : 1));
                 
                    // Persists the new order so that later saves in the same week can reuse it
                    // through GetCategoryPriorityFromCache.
                    SetCategoryPriorityToCache();

                    foreach (CategoryPriority category in CategoryPriorityList)
                    {
                        AppsLogger.Log("Category = " + category.categoryTitle + ", useCount = " + category.useCount);
                    }

                    AppsLogger.Log("CalculateCategoryPriority END.");
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("CalculateCategoryPriority exception = " + e.Message);
            }

        }

        /// <summary>
        /// Rebuilds CategoryPriorityList from "CategoryPriorityCacheData". It recalculates instead
        /// when that cache is missing or when the server sends a category id the cache lacks.
        /// Exceptions are logged, which can leave the list partly filled.
        /// </summary>
        private void GetCategoryPriorityFromCache()
        {
            AppsLogger.Log("GetCategoryPriorityFromCache IN.");
            try
            {
                CategoryPriorityList.Clear();
                string cacheItems = StoreLocalStorage.Instance.GetItem("CategoryPriorityCacheData") as string;
                if (!string.IsNullOrEmpty(cacheItems))
                {
                    LitJson.JsonData data = LitJson.JsonMapper.ToObject(cacheItems);
                    CommonFunctions.PrintfWholeStr("cacheItems string : ", data?.ToString());
                    Dictionary<string, string> cachedCategoryDict = new Dictionary<string, string>();
                    if (data != null && data["categoryList"] != null)
                    {

                        foreach (LitJson.JsonData category in data["categoryList"])
                        {
                            CategoryPriority categoryPriority = new CategoryPriority();
                            if (category["categoryTitle"] != null)
                            {
                                categoryPriority.categoryTitle = category["categoryTitle"].ToString();
                                // Dictionary.Add throws on a repeated title. The catch then ends
                                // the load, keeping only the entries read so far.
                                cachedCategoryDict.Add(categoryPriority.categoryTitle, "");
                            }

                            if (category["useCount"] != null)
                            {
                                categoryPriority.useCount = uint.Parse(category["useCount"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                            }
                            if (category["appCount"] != null)
                            {
                                categoryPriority.appCount = int.Parse(category["appCount"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                            }
                            CategoryPriorityList.Add(categoryPriority);
                        }
                        AppsLogger.Log("CategoryPriority cached count = " + CategoryPriorityList.Count);
                    }

                    // Only ids that are new on the server force a recalculation. Cached ids that
                    // the server dropped stay in the list and are skipped during the save.
                    if (cachedCategoryDict != null && cachedCategoryDict.Count > 0 && RecommendationRowServerDataDictionary.Count > 0)
                    {
                        AppsLogger.Log("verify CategoryID Validity"); 
                        foreach (KeyValuePair<string, BaseCollection> entry in RecommendationRowServerDataDictionary)
                        {
                            if (!cachedCategoryDict.ContainsKey(entry.Key))
                            {
                                AppsLogger.Log("There is new added category or category id is changed,  need refresh the CategoryPriority");
                                AppsLogger.Log("New category id is : " + entry.Key); 
                                CalculateCategoryPriority();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("CategoryPriority cache data not exist");
                    // With no stored order, the order is built from the current server data and
                    // stored.
                    CalculateCategoryPriority();
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetCategoryPriorityFromCache exception = " + e.Message);
            }
            AppsLogger.Log("GetCategoryPriorityFromCache END.");
        }

        /// <summary>
        /// Writes the list in its current order, so reading it back gives the same order without
        /// sorting again.
        /// </summary>
        private void SetCategoryPriorityToCache()
        {
            AppsLogger.Log("SetCategoryPriorityToCache IN.");

            LitJson.JsonData saveJson = new LitJson.JsonData();
            saveJson["categoryList"] = new LitJson.JsonData();
            saveJson["categoryList"].SetJsonType(LitJson.JsonType.Array);
            foreach (CategoryPriority category in CategoryPriorityList)
            {
                LitJson.JsonData categoryItem = new LitJson.JsonData();
                categoryItem["categoryTitle"] = category.categoryTitle;
                // Cast to long because LitJson's JsonData has no conversion from uint.
                // GetCategoryPriorityFromCache parses it back with uint.Parse.
                categoryItem["useCount"] = (long)category.useCount;
                categoryItem["appCount"] = category.appCount;
                saveJson["categoryList"].Add(categoryItem);
            }

            AppsLogger.Log("CategoryPriority cached count = " + saveJson["categoryList"].Count);
            StoreLocalStorage.Instance.SetItem("CategoryPriorityCacheData", saveJson.ToString());
            AppsLogger.Log("Save CategoryPriority cache data end!");
        }

    }
}
