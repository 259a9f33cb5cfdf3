/*
 * Builds the main page's list of categories from JSON and pairs each accepted category with a
 * collection model. The JSON comes from a locally cached copy, from live server data, or from a
 * synthetic downloaded-apps entry. FetchCacheData parses the cache first and records in a shared
 * flag whether that worked. FetchLatestData starts the server chain: the recommended-data event
 * must arrive before main data is requested, and the main-data handler then either parses fresh
 * data or, when cached content is already shown, only raises a validation event. Parse is the
 * common path: it picks a model per category by id and type, then announces that main content is
 * ready.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;


namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Category models go through the inherited AddModel, while categoriesList holds the matching
    /// CategoryItem entries.
    /// </summary>
    public class MainViewCollection : BaseCollection
    {
        /// <summary>
        /// Per-category descriptor stored in categoriesList. Fields stay null when the JSON item
        /// lacks them, and for special ids type is set here rather than read, e.g. PROMOTEDAPPS or
        /// RECOMMENDATIONROW.
        /// </summary>
        public struct CategoryItem
        {
            public string id;
            public string title;
            public string type;
        }

        /// <summary>
        /// Holds boxed CategoryItem values in the order Parse accepted them. Parse only appends and
        /// nothing here removes entries, so a second Parse call adds to the earlier ones.
        /// </summary>
        public List<object> categoriesList = new List<object>();

        /// <summary>
        /// True once the cache parsed with a zero result. It decides whether server main data is
        /// parsed directly or only passed on for validation, and it is sent along with the
        /// main-data request.
        /// </summary>
        private bool bUsingCacheData = false;
        private bool bShowRecommendationRow = false;

        public MainViewCollection()
        {
            categoriesList.Clear();
            // Recommended data arrives first, and its handler then requests main data, so these
            // two handlers run in sequence.
            EventMediator.On("EVENT_MAIN_DATA_READY", OnMainDataReady);
            EventMediator.On("EVENT_RECOMMENDED_DATA_READY", OnRecommendedDataReady);
        }

        public bool FetchCacheData()
        {
            AppsLogger.Log("Fetch", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // get Recommendation cache data to show it in main page.
                RecommendationRowDataManager.Instance.ReadRecommendationRowCacheData();
                // An empty row cache triggers a server request. Parse adds the POPULAR_THIS_WEEK
                // row only when this cache is non-empty at parse time, so a cold start shows no
                // such row from cache.
                if (RecommendationRowDataManager.Instance.RecommendationRowCacheDataCollection.DataList.Count == 0)
                {
                    AppsLogger.Log("Request recommendation row data.", AppsLogger.LogLevel.LOG_ERROR);
                    // request reconmmendation row data
                    EventMediator.Trigger("EVENT_REQUEST_RECOMMENDATION_ROW_SERVER_DATA", 5);
                }

                // The stored value is the rsp object saved by OnMainDataReady, so it carries the
                // same stat, pia and categories keys that Parse expects.
                string mainCacheData = StoreLocalStorage.Instance.GetItem("MainContentData") as string;
                if ((null != mainCacheData) && (0 < mainCacheData.Length))    // exist cache data
                {
                    JsonData jsonData = JsonMapper.ToObject(mainCacheData);

                    if (null != jsonData)
                    {
                        AppsLogger.Log("cache data exist, using cache data", AppsLogger.LogLevel.LOG_ERROR);
                        // A cached failure response is not shown. The flag is reset so that later
                        // server data is parsed in full.
                        if (jsonData["stat"].ToString() == "fail")
                        {
                            AppsLogger.Log("cache data error ", AppsLogger.LogLevel.LOG_ERROR);
                            bUsingCacheData = false;
                        }
                        else
                        {
                            // Recommended data is reset to null before the cached page is built;
                            // OnRecommendedDataReady sets it again when the server responds.
                            RecommendedAppsCollection.Instance.SetRecommendedData(null);
                            bUsingCacheData = (Parse(jsonData) == 0);  // 성공적으로 cache data를 파싱했으면 bUsingCacheData를 true로.
                        }
                    }
                }
            }
            catch (global::System.Exception ex)
            {
                // Any exception while reading or parsing leaves the flag at its prior value, and
                // that value is returned.
                AppsLogger.Log("Parse cache data error " + ex, AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("FetchCacheData result = " + bUsingCacheData.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return bUsingCacheData;
        }

        /// <summary>
        /// Starts the server chain; main data is requested only after OnRecommendedDataReady runs.
        /// </summary>
        public void FetchLatestData()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            //request server api
            ServerAPI.GetInstance().GetRecommendedData();
        }

        /// <summary>
        /// Fallback page that lists installed apps. With a zero count the empty-content event fires
        /// and Parse is not called.
        /// </summary>
        public void GetUSBInstalledApp()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            //Get Usb Application count and cached data
            int usbAppCount = WasWrapper.GetAppCount(APPFeature.USB, APPViewMode.NO_VIEWMODE);
            if (usbAppCount == 0)
            {
                AppsLogger.Log("There is no installed app.", AppsLogger.LogLevel.LOG_ERROR);
                EventMediator.Trigger("EVENT_SHOW_MAIN_EMPTY_CONTENT", null);
            }
            else
            {
                // Synthetic response in the same shape as the server rsp object: a pia block and a
                // one-element categories array.
                JsonData jsonDataTemp = new JsonData();
                jsonDataTemp["pia"] = new JsonData();
                jsonDataTemp["pia"]["defaultId"] = "0000008904";
                jsonDataTemp["pia"]["defaultImg"] = "http://apps-cdn.example/store/category/2017/PIA.DEFAULT_2017_20170405_100345.PNG";

                jsonDataTemp["categories"] = new JsonData();
                // The node is marked as an array so that Parse's Count and foreach treat it as the
                // categories list.
                jsonDataTemp["categories"].SetJsonType(JsonType.Array);
                JsonData categoryDataTemp = new JsonData();
                categoryDataTemp["id"] = "DOWNLOADED";
                categoryDataTemp["title"] = StoreResources.GetText("COM_SID_APPS_SERVICE_DOWNLOADED_APP");
                categoryDataTemp["order"] = "4";
                // Type EMPTY routes this entry to Parse's installed-apps branch, which checks the
                // app count again and adds the MyApps collection.
                categoryDataTemp["type"] = "EMPTY";
                jsonDataTemp["categories"].Add(categoryDataTemp);

                // The result is not checked; with exactly one category, the -1 empty-categories
                // case cannot occur.
                Parse(jsonDataTemp);
            }
        }

        /// <summary>
        /// Stores the recommended payload, then requests main data and passes the cache flag with
        /// the request.
        /// </summary>
        private void OnRecommendedDataReady(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RecommendedAppsCollection.Instance.SetRecommendedData(obj);
            AppsLogger.Log("After Recommended data,  start to request Main data.", AppsLogger.LogLevel.LOG_ERROR);
            // request server api
            ServerAPI.GetInstance().GetMainData(bUsingCacheData);
        }

        /// <summary>
        /// Handles main data in an envelope with status, stat and data.rsp. The early returns cover
        /// a missing data node, status 503 and stat fail, and none of them update the cache.
        /// </summary>
        private void OnMainDataReady(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                JsonData jsonObj = obj as JsonData;
                if (null == jsonObj)
                {
                    return;
                }

                AppsLogger.Log("jsonObj" + jsonObj.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (null == jsonObj["data"] || "503".Equals(jsonObj["status"].ToString()))
                {
                    AppsLogger.Log("Service Unavailable: Back-end server is at capacity." + jsonObj["status"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                if (null != jsonObj["stat"] && "fail".Equals(jsonObj["stat"].ToString()))
                {
                    AppsLogger.Log("can't access to server,stat:" + jsonObj["stat"]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                if (!bUsingCacheData)   // don't use cache data yet. ==> using server data
                {
                    AppsLogger.Log("cache data not exist, using server data", AppsLogger.LogLevel.LOG_ERROR);
                    // A failure inside rsp is only logged. The save step below also skips it, so
                    // the previous cache stays.
                    if (jsonObj["data"]["rsp"]["stat"].ToString() == "fail")
                    {
                        AppsLogger.Log("server data error ", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                        // Parse returns -1 only for an empty categories array, and that case
                        // becomes the empty-content screen.
                        if (Parse(jsonObj["data"]["rsp"]) != 0)
                        {
                            EventMediator.Trigger("EVENT_SHOW_MAIN_EMPTY_CONTENT", null);
                        }
                    }
                }
                else    // 이미 cache data 로 main content 를 보여주고 있는 상태에서, 새로운 server data로 새로운 content 를 보여줘야 하는 상황.
                {
                    AppsLogger.Log("Already use cache data to show Main content,  this is Refreshed Main data from Server.", AppsLogger.LogLevel.LOG_ERROR);
                    // The whole envelope is passed on, not just rsp, and categoriesList stays as
                    // it was built from the cache.
                    EventMediator.Trigger("EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID", jsonObj);
                }

                // save the latest main data to Cache data.
                if ((null != jsonObj["data"]["rsp"]["categories"]) && (jsonObj["data"]["rsp"]["stat"].ToString() != "fail"))
                {
                    // Only rsp is saved, which matches what FetchCacheData reads back and parses
                    // on the next start.
                    StoreLocalStorage.Instance.SetItem("MainContentData", jsonObj["data"]["rsp"].ToString());
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above also skips the cache save.
                AppsLogger.Log("Exception ex : " + ex, AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("End", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Returns 0 after raising EVENT_SHOW_MAIN_CONTENT, or -1 with no event when categories is
        /// empty. A null argument skips all parsing, yet still returns 0 and raises the event.
        /// </summary>
        private int Parse(JsonData jsonObject)
        {
            AppsLogger.Log("jsonObject:" + jsonObject, AppsLogger.LogLevel.LOG_ERROR);
            if (null != jsonObject)
            {
                if (null != jsonObject["pia"])
                {
                    // Missing pia fields become empty strings; without a pia block, the previous
                    // AdWrapper values remain.
                    AdWrapper.PiaDefaultID = (null != jsonObject["pia"]["defaultId"]) ? jsonObject["pia"]["defaultId"].ToString() : "";
                    AdWrapper.PiaDefaultImg = (null != jsonObject["pia"]["defaultImg"]) ? jsonObject["pia"]["defaultImg"].ToString() : "";
                    AppsLogger.Log(" AdWrapper.PiaDefaultID = " + AdWrapper.PiaDefaultID, AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log(" AdWrapper.piaDefaultImg = " + AdWrapper.PiaDefaultImg, AppsLogger.LogLevel.LOG_ERROR);
                }

                JsonData jsonItems = jsonObject["categories"];
                if (jsonItems.Count == 0)
                {
                    AppsLogger.Log("categories is empty", AppsLogger.LogLevel.LOG_ERROR);
                    return -1;
                }
                // Each branch that accepts a category calls AddModel and categoriesList.Add
                // together, in that order. A skipped category adds to neither, so each entry has
                // exactly one model added alongside it.
                foreach (JsonData item in jsonItems)
                {
                    if (item["id"]?.ToString() == "PROVIDEDBYQUAVILOR")
                    {
                        AppsLogger.Log("Add data for Promoted Apps", AppsLogger.LogLevel.LOG_ERROR);
                        CategoryItem tmp = new CategoryItem();
                        tmp.id = item["id"].ToString();
                        tmp.title = StoreResources.GetText("TV_SID_RECOMMENDED_ABBR_W9");
                        tmp.type = "PROMOTEDAPPS";
                        // An empty BaseCollection fills this category's place in the model
                        // sequence, while its content is handed to BasicAppsCollection below
                        // instead.
                        BaseCollection basicAppsList = new BaseCollection();
                        AddModel(basicAppsList);
                        categoriesList.Add(tmp);
                        // BasicAppsTitle gets the server title, while the entry added above uses
                        // the localized text.
                        BasicAppsCollection.Instance.BasicAppsTitle = item["title"]?.ToString();
                        BasicAppsCollection.Instance.SetBasicAppsData(item);
                    }
                    else if (item["id"]?.ToString() == "POPULAR_THIS_WEEK")
                    {
                        // The row is dropped when its cache is empty, even though the server
                        // listed it.
                        if (RecommendationRowDataManager.Instance.RecommendationRowCacheDataCollection.DataList.Count > 0)
                        {
                            AppsLogger.Log("Add data for Recommendation row", AppsLogger.LogLevel.LOG_ERROR);
                            CategoryItem tmp = new CategoryItem();
                            tmp.id = item["id"]?.ToString();
                            tmp.title = item["title"]?.ToString();
                            tmp.type = "RECOMMENDATIONROW";
                            BaseCollection collection = RecommendationRowDataManager.Instance.RecommendationRowCacheDataCollection;
                            AddModel(collection);
                            categoriesList.Add(tmp);
                        }
                    }
                    else
                    {
                        CategoryItem tmp = new CategoryItem();
                        if (null != item["id"])
                        {
                            AppsLogger.Log("id:" + item["id"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            tmp.id = item["id"].ToString();
                        }
                        if (null != item["title"])
                        {
                            tmp.title = (String)item["title"];
                        }
                        if (null != item["type"])
                        {
                            tmp.type = (String)item["type"];
                        }

                        AppsLogger.Log("list type is " + tmp.type, AppsLogger.LogLevel.LOG_ERROR);
                        // EMPTY categories show installed apps, and only while at least one is
                        // installed. MyApps data is fetched on first use and reused afterwards.
                        if (tmp.type == "EMPTY")
                        {
                            int installAppCount = WasWrapper.GetAppCount(APPFeature.USB, APPViewMode.NO_VIEWMODE);
                            if (installAppCount > 0)
                            {
                                if (MyAppsCollection.Instance.DataList.Count == 0)
                                {
                                    MyAppsCollection.Instance.Fetch();
                                }
                                AddModel(MyAppsCollection.Instance);
                                categoriesList.Add(tmp);
                            }
                        }
                        else if (item["id"]?.ToString() == "EDITORSCHOICE" && EditorChoiceDataManager.Instance.EditorChoiceCacheDataCollection.DataList.Count > 0)
                        {
                            // Reached only when EDITORSCHOICE has cached entries; without them,
                            // the item goes to ParseCollection like any other category.
                            AppsLogger.Log("There is EditorChoice cache data,  use it directly.", AppsLogger.LogLevel.LOG_ERROR);
                            BaseCollection collection = EditorChoiceDataManager.Instance.EditorChoiceCacheDataCollection;
                            AddModel(collection);
                            categoriesList.Add(tmp);
                        }
                        else
                        {
                            // Example: an item with id X, title T, type GENRE and three items
                            // yields a ListItemCollection("X","GENRE") model and the entry {X, T,
                            // GENRE}. A type such as BANNER, or an empty items array, yields null
                            // and the category is skipped.
                            object collection = ParseCollection(item);
                            if (collection != null)
                            {
                                AddModel(collection);
                                categoriesList.Add(tmp);
                            }
                            else
                            {
                                AppsLogger.Log("[HomeCollections] collection is null!!!", AppsLogger.LogLevel.LOG_ERROR);
                            }
                        }
                    }
                }
            }

            // Raised even when some or all categories were skipped, as long as categories was
            // non-empty.
            EventMediator.Trigger("EVENT_SHOW_MAIN_CONTENT", null);
            return 0;
        }

        /// <summary>
        /// Builds a list model for one category. Returns null when type is absent, when type is
        /// outside APPLIST, DEEPLINK, EMPTY, CATEGORY and GENRE, or when items is empty.
        /// </summary>
        private object ParseCollection(JsonData jsonObj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if ((null != jsonObj) && (null != jsonObj["type"]))
            {
                string type = jsonObj["type"].ToString();
                // EMPTY is accepted here, but Parse sends EMPTY items to its own branch before
                // calling this.
                if (type != "APPLIST" && type != "DEEPLINK" && type != "EMPTY" && type != "CATEGORY" && type != "GENRE")
                {
                    AppsLogger.Log("[HomeCollections] praseCollection, data type is not valid!!!", AppsLogger.LogLevel.LOG_ERROR);
                    return null;
                }
                JsonData jsonItems = jsonObj["items"];
                if (0 >= jsonItems.Count)
                {
                    AppsLogger.Log("[HomeCollections] jsonItems is empty", AppsLogger.LogLevel.LOG_ERROR);
                    return null;
                }
                // The model is keyed by the category id and type, and SetCollection fills it from
                // the items array.
                ListItemCollection tmpHomeCollection = new ListItemCollection(jsonObj["id"].ToString(), type);
                ((ListItemCollection)tmpHomeCollection).SetCollection(jsonItems);
                return tmpHomeCollection;
            }
            else
            {
                return null;
            }
        }
    }
}
