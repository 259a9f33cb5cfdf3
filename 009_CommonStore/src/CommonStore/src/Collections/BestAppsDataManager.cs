/*
 * Fetches, keeps and caches a list of best apps as ListItemModel entries. At startup,
 * ReadBestAppsCacheData rebuilds BestAppsCacheDataCollection from JSON in StoreLocalStorage. An
 * EVENT_START_REQUEST_BEST_APPS_DATA event starts a one-shot timer, and its tick asks ServerAPI
 * for the next page on a background task. The reply arrives through EVENT_BEST_APPS_DATA_READY,
 * its items are appended to this manager's own collection and passed to ExcludedAppManager, and
 * SaveBestAppsData then either requests another page or writes up to 10 shown apps back to
 * storage. The page index and the pending timer are shared across all these calls.
 */
using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Singleton data provider for bestapps
    /// </summary>
    public class BestAppsDataManager : BaseCollection
    {
        /// <summary>
        /// Created eagerly by the static initializer, so the private constructor, and its event
        /// registrations, run once when the type is first used.
        /// </summary>
        static BestAppsDataManager instance = new BestAppsDataManager();
        public static BestAppsDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Holds models restored from local storage, kept apart from the inherited DataList that
        /// holds server results; ReadBestAppsCacheData appends to it without clearing first.
        /// </summary>
        public BaseCollection BestAppsCacheDataCollection = new BaseCollection();
        /// <summary>
        /// At most one pending request timer; null whenever no request is scheduled.
        /// </summary>
        private Timer requestBestAppsDataTimer = null;
        /// <summary>
        /// Last page requested; it starts at 0 and is incremented before each request, so the first
        /// request asks for page 1, and nothing here resets it.
        /// </summary>
        private int bestappsPageIndex = 0;

        private BestAppsDataManager()
        {
            EventMediator.On("EVENT_BEST_APPS_DATA_READY", OnBestAppsDataReady);
            EventMediator.On("EVENT_START_REQUEST_BEST_APPS_DATA", OnStartRequestBestAppsData);
            EventMediator.On("EVENT_SAVE_BEST_APPS_DATA_TO_CACHE", SaveBestAppsData);
            BestAppsCacheDataCollection.Clear();
        }

        /// <summary>
        /// Parses the cached JSON written by SaveBestAppsData and appends one model per entry to
        /// BestAppsCacheDataCollection.
        /// </summary>
        public void ReadBestAppsCacheData()
        {
            AppsLogger.Log("ReadBestAppsCacheData", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                string bestAppsCacheJsonStr = StoreLocalStorage.Instance.GetItem("BestAppsCacheData") as string;
                // A missing or empty cache returns without touching the collection.
                if (bestAppsCacheJsonStr == null || bestAppsCacheJsonStr.Length == 0)
                {
                    AppsLogger.Log("BestApps cache data not exist", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                var cacheItems = LitJson.JsonMapper.ToObject(bestAppsCacheJsonStr);
                AppsLogger.Log("cacheItems string :" + cacheItems?.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // Expected shape is an object whose "appList" array holds objects with Id,
                // Thumbnail, Icon, MainText and AdminApp, the same keys SaveBestAppsData writes.
                if (cacheItems != null && cacheItems["appList"] != null)
                {
                    foreach (LitJson.JsonData item in cacheItems["appList"])
                    {
                        var appInfo = new ListItemModel();
                        if (item["Id"] != null)
                        {
                            appInfo.Id = item["Id"].ToString();
                        }
                        if (item["Thumbnail"] != null)
                        {
                            // Thumbnail and icon URLs are passed through GetReplacedThumbnailUrl
                            // on read, while the saved values are the raw server strings.
                            appInfo.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail, item["Thumbnail"].ToString());
                        }
                        if (item["Icon"] != null)
                        {
                            appInfo.Icon = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentIcon, item["Icon"].ToString());
                        }
                        if (item["MainText"] != null)
                        {
                            appInfo.MainText = item["MainText"].ToString();
                        }
                        if (item["AdminApp"] != null)
                        {
                            // The cache stores a JSON bool whose ToString gives "True" or "False",
                            // which Convert.ToBoolean accepts; any other text throws and ends the
                            // loop via the catch below.
                            appInfo.AdminApp = Convert.ToBoolean(item["AdminApp"].ToString());
                        }

                        BestAppsCacheDataCollection.AddModel(appInfo);
                    }
                    AppsLogger.Log("BestAppsCacheDataCollection.DataList.Count = " + BestAppsCacheDataCollection.DataList.Count, AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                // Any failure stops the read, but models already added in earlier iterations stay
                // in the collection.
                AppsLogger.Log("ReadBestAppsCacheData exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void CheckBestAppsCacheExpired(string timestamp)
        {
        }

        private void OnStartRequestBestAppsData(object obj)
        {
            AppsLogger.Log("Start to request BestApps data.", AppsLogger.LogLevel.LOG_ERROR);
            RequestBestAppsData(500);
            return;
        }

        /// <summary>
        /// Each call cancels a pending timer and starts a new one, so several calls within the
        /// delay lead to a single server request.
        /// </summary>
        public void RequestBestAppsData(uint milliSec = 500)
        {
            //reset timer
            RemoveTimer();
            CreateTimer(milliSec);

            return;
        }

        private void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Repeats the removal so CreateTimer never leaves an earlier timer running even when
            // called on its own.
            RemoveTimer();
            requestBestAppsDataTimer = new Timer(milliSec);
            requestBestAppsDataTimer.Tick += TimerTick;
            requestBestAppsDataTimer.Start();
            return;
        }

        private void RemoveTimer()
        {
            if (requestBestAppsDataTimer != null)
            {
                requestBestAppsDataTimer.Stop();
                // Detaches the handler before disposing so a disposed timer cannot call back into
                // TimerTick.
                requestBestAppsDataTimer.Tick -= TimerTick;
                requestBestAppsDataTimer.Dispose();
                requestBestAppsDataTimer = null;
            }
        }

        /// <summary>
        /// Runs once per scheduled request; returning false tells the NUI timer not to repeat, and
        /// RemoveTimer disposes it so the next request creates a fresh one.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            bestappsPageIndex++;

            // The server call runs off the timer thread, so the tick returns at once; the reply
            // comes back later as EVENT_BEST_APPS_DATA_READY.
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("Request BestApps data, bestappsPageIndex = " + bestappsPageIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                ServerAPI.GetInstance().GetBestAppsData("BESTAPPS", bestappsPageIndex, 30);

            });
            RemoveTimer();
            return false;
        }

        /// <summary>
        /// Expects a payload shaped data.rsp.apps[0].items, where each item has id, screenshot,
        /// icon, title and adminApp.
        /// </summary>
        private void OnBestAppsDataReady(object bestAppsDataPara)
        {
            try
            {
                AppsLogger.Log("OnBestAppsDataReady start.", AppsLogger.LogLevel.LOG_ERROR);
                if (bestAppsDataPara == null)
                {
                    AppsLogger.Log("bestAppsDataPara is null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                LitJson.JsonData jsonObj = bestAppsDataPara as LitJson.JsonData;
                AppsLogger.Log("jsonObj" + jsonObj?.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // Any missing level of the data.rsp path ends processing without saving or
                // requesting more.
                if (jsonObj == null || jsonObj["data"] == null || jsonObj["data"]["rsp"] == null)
                {
                    AppsLogger.Log(" data is null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                // A "fail" status stops here, so no further page is requested after a failed
                // reply.
                if (jsonObj["data"]["rsp"]["stat"] != null && jsonObj["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsLogger.Log("server data error ", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                if (jsonObj["data"]["rsp"]["apps"] != null)
                {
                    // Only the first element of the apps array is read.
                    LitJson.JsonData itemJsonData = jsonObj["data"]["rsp"]["apps"][0];
                    AppsLogger.Log("items.Count = " + itemJsonData["items"]?.Count, AppsLogger.LogLevel.LOG_ERROR);

                    // An empty page returns before SaveBestAppsData, which ends the paging loop; a
                    // reply with no items key at all still reaches the save step.
                    if (itemJsonData["items"] != null && itemJsonData["items"].Count == 0)
                    {
                        AppsLogger.Log("no apps data", AppsLogger.LogLevel.LOG_ERROR);
                        return;
                    }

                    if (itemJsonData["page"] != null)
                    {
                        // The page value is only logged and does not affect bestappsPageIndex.
                        string currentPage = itemJsonData["page"].ToString();
                        AppsLogger.Log("currentPage ：" + currentPage, AppsLogger.LogLevel.LOG_ERROR);
                    }

                    if (itemJsonData["items"] != null && itemJsonData["items"].Count > 0)
                    {
                        foreach (LitJson.JsonData appdata in itemJsonData["items"])
                        {
                            var appInfo = new ListItemModel();
                            if (appdata["id"] != null)
                            {
                                appInfo.Id = appdata["id"].ToString();
                            }
                            if (appdata["screenshot"] != null)
                            {
                                // Server field names are mapped onto the model here; screenshot
                                // becomes Thumbnail and title becomes MainText.
                                appInfo.Thumbnail = appdata["screenshot"].ToString();
                            }
                            if (appdata["icon"] != null)
                            {
                                appInfo.Icon = appdata["icon"].ToString();
                            }
                            if (appdata["title"] != null)
                            {
                                appInfo.MainText = appdata["title"].ToString();
                            }
                            if (appdata["adminApp"] != null)
                            {
                                appInfo.AdminApp = Convert.ToBoolean(appdata["adminApp"].ToString());
                            }
                            // Appends to this manager's own DataList, then lets ExcludedAppManager
                            // check the app; SaveBestAppsData later reads that manager's
                            // BestAppsAvailableAppCount and BestAppsAllDataDictionary.
                            AddModel(appInfo);
                            ExcludedAppManager.Instance.CheckBestAppsAppVisible(appInfo);
                        }
                    }

                    SaveBestAppsData();
                }
                AppsLogger.Log("OnBestAppsDataReady end.", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnBestAppsDataReady exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Also registered for EVENT_SAVE_BEST_APPS_DATA_TO_CACHE; the event argument is ignored.
        /// </summary>
        private void SaveBestAppsData(object obj = null)
        {
            AppsLogger.Log("BestApps AppVisible count = " + ExcludedAppManager.Instance.BestAppsAvailableAppCount.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Drives the paging loop: each reply calls back here, so pages keep being fetched
            // until the count reaches 10. For example, 4 visible apps after page 1 schedules page
            // 2, and 11 after page 2 proceeds to save.
            if (ExcludedAppManager.Instance.BestAppsAvailableAppCount < 10)
            {
                AppsLogger.Log("BestApps app is not enough,  request more data.", AppsLogger.LogLevel.LOG_ERROR);
                RequestBestAppsData(500);
                return;
            }

            // Serialization and storage run on a background task, so the caller returns before the
            // cache is written.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    AppsLogger.Log("Save BestApps data to cache!", AppsLogger.LogLevel.LOG_ERROR);
                    LitJson.JsonData BestAppsCacheData = new LitJson.JsonData();
                    BestAppsCacheData["BestAppsCacheTimestamp"] = new LitJson.JsonData();
                    BestAppsCacheData["BestAppsCacheTimestamp"] = "123456";

                    BestAppsCacheData["appList"] = new LitJson.JsonData();
                    BestAppsCacheData["appList"].SetJsonType(LitJson.JsonType.Array);
                    int count = 0;
                    AppsLogger.Log("this.DataList.Count = " + this.DataList.Count, AppsLogger.LogLevel.LOG_ERROR);

                    // Walks DataList in insertion order, so apps from earlier pages are cached
                    // first.
                    foreach (var item in this.DataList)
                    {
                        var appInfo = item as ListItemModel;
                        // Apps absent from BestAppsAllDataDictionary are logged and skipped
                        // without counting.
                        if (appInfo != null && ExcludedAppManager.Instance.BestAppsAllDataDictionary.ContainsKey(appInfo.Id))
                        {
                            // The default is overwritten by TryGetValue, since the key was just
                            // confirmed present.
                            AppVisible visible = AppVisible.AppHide;
                            ExcludedAppManager.Instance.BestAppsAllDataDictionary.TryGetValue(appInfo.Id, out visible);
                            if (visible == AppVisible.AppShown)
                            {
                                var allAppsSaveData = new LitJson.JsonData();
                                allAppsSaveData["Id"] = appInfo.Id;
                                allAppsSaveData["Thumbnail"] = appInfo.Thumbnail;
                                allAppsSaveData["Icon"] = appInfo.Icon;
                                allAppsSaveData["MainText"] = appInfo.MainText;
                                allAppsSaveData["AdminApp"] = appInfo.AdminApp;

                                BestAppsCacheData["appList"].Add(allAppsSaveData);
                                count++;
                            }

                            // Only shown apps raise count, so hidden ones are passed over and the
                            // loop stops at the tenth shown app.
                            if (count == 10)
                            {
                                AppsLogger.Log("Prepare 10 BestApps data.", AppsLogger.LogLevel.LOG_ERROR);
                                break;
                            }
                        }
                        else
                        {
                            AppsLogger.Log("appid = " + appInfo?.Id + " not contain in BestAppsDictionary!", AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }

                    AppsLogger.Log("BestApps cached count = " + BestAppsCacheData["appList"].Count, AppsLogger.LogLevel.LOG_ERROR);

                    // Replaces any earlier cache as a whole under the same key that
                    // ReadBestAppsCacheData reads.
                    StoreLocalStorage.Instance.SetItem("BestAppsCacheData", BestAppsCacheData.ToString());
                    AppsLogger.Log("Save cache data end!", AppsLogger.LogLevel.LOG_ERROR);

                }
                catch (Exception e)
                {
                    AppsLogger.Log("SaveBestAppsData exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                }
                return;
            });

        }
    }
}
