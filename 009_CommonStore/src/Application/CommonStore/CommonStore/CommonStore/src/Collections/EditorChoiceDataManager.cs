/*
 * Fetches the editor's choice app list page by page and keeps the items in this singleton
 * collection. It also writes up to 20 shown apps to local storage, which ReadEditorChoiceCacheData
 * loads into a separate cache collection. A request waits on a one-shot NUI timer whose tick asks
 * ServerAPI for the next 30-item page on a background task. The reply reaches
 * OnEditorChoiceDataReady through an event; it adds the items, has ExcludedAppManager check each
 * one's visibility, then calls the save step. Saving loops back into another request while too few
 * apps are available, otherwise it writes the cache and, on the first write only, triggers the
 * recommendation row request.
 */
using System;
using Tizen.TV.Service.BaseClass;
using Newtonsoft.Json;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Singleton collection that accumulates items from every received server page; its DataList is
    /// the source the cache write walks.
    /// </summary>
    public class EditorChoiceDataManager : BaseCollection
    {
        /// <summary>
        /// Created by the static field initializer, so the private constructor and its two event
        /// subscriptions run once.
        /// </summary>
        private static EditorChoiceDataManager instance = new EditorChoiceDataManager();
        public static EditorChoiceDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        //local cache data collection for edtior choice
        public BaseCollection EditorChoiceCacheDataCollection = new BaseCollection();

        /// <summary>
        /// Pending one-shot delay before the next page request; null when nothing is scheduled.
        /// </summary>
        private Tizen.NUI.Timer requestEditorChoiceDataTimer = null;
        /// <summary>
        /// Starts at 0 and is incremented before each request, so the first request asks for page
        /// 1. It is never reset in this class.
        /// </summary>
        private int editorchoicePageIndex = 0;
        /// <summary>
        /// Set when a page returns an empty items array; stops SaveEditorChoiceData from asking for
        /// further pages.
        /// </summary>
        private bool bEditorChoiceLastPage = false;
        /// <summary>
        /// False until the first cache write completes; decides whether that write also triggers
        /// the recommendation row request.
        /// </summary>
        private bool bEditorChoiceDataReady = false;

        private EditorChoiceDataManager()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Server replies arrive through the first event; other components can force a cache
            // write through the second, which reaches SaveEditorChoiceData with its obj argument
            // unused.
            EventMediator.On("EVENT_EDITOR_CHOICE_DATA_READY", new _EventHandler(this.OnEditorChoiceDataReady));
            EventMediator.On("EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE", new _EventHandler(this.SaveEditorChoiceData));

            EditorChoiceCacheDataCollection.Clear();
        }

        /// <summary>
        /// Loads the saved list from local storage into EditorChoiceCacheDataCollection. Items are
        /// appended, and that collection is cleared only in the constructor, so a second call adds
        /// the same entries again.
        /// </summary>
        public void ReadEditorChoiceCacheData()
        {
            AppsLogger.Log("ReadEditorChoiceCacheData", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                string sEditorChoiceCacheData = StoreLocalStorage.Instance.GetItem("EditorChioceCacheData") as string;
                // A missing or empty entry means nothing was saved yet, and the collection is left
                // as it is.
                if(sEditorChoiceCacheData == null || sEditorChoiceCacheData.Length == 0)
                {
                    AppsLogger.Log("EditorChoice cache data not exist", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                JsonData jsonData = JsonMapper.ToObject(sEditorChoiceCacheData);

                if(jsonData != null && jsonData["appList"] != null)
                {
                    foreach (JsonData appItem in jsonData["appList"])
                    {
                        ListItemModel listItemModel = new ListItemModel();
                        if (appItem["Id"] != null)
                        {
                            listItemModel.Id = appItem["Id"].ToString();
                        }
                        if (appItem["Thumbnail"] != null)
                        {
                            // Cached URLs go through GetReplacedThumbnailUrl with the content
                            // thumbnail or icon type; server items in OnEditorChoiceDataReady keep
                            // their URLs as received.
                            listItemModel.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail, appItem["Thumbnail"].ToString());
                        }
                        if (appItem["Icon"] != null)
                        {
                            listItemModel.Icon = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentIcon, appItem["Icon"].ToString());
                        }
                        if (appItem["MainText"] != null)
                        {
                            listItemModel.MainText = appItem["MainText"].ToString();
                        }
                        if (appItem["AdminApp"] != null)
                        {
                            // Convert.ToBoolean accepts only "true" or "false" in any case. Any
                            // other text throws into the catch below, which drops this item and
                            // every one after it.
                            listItemModel.AdminApp = Convert.ToBoolean(appItem["AdminApp"].ToString());
                        }
                        EditorChoiceCacheDataCollection.AddModel(listItemModel);
                    }
                    AppsLogger.Log("EditorChoiceCacheDataCollection.DataList.Count = " + this.EditorChoiceCacheDataCollection.DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("ReadEditorChoiceCacheData exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void CheckEditorChoiceCacheExpired(string timestamp)
        {
        }

        /// <summary>
        /// Schedules one page request after milliSec. A new call cancels a pending one, so calls at
        /// 0 ms and 300 ms with the default 500 give a single request near 800 ms.
        /// </summary>
        public void RequestEditorChoiceData(uint milliSec = 500)
        {
            RemoveTimer();
            CreateTimer(milliSec);
        }

        private void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            RemoveTimer();
            this.requestEditorChoiceDataTimer = new Tizen.NUI.Timer(milliSec);
            this.requestEditorChoiceDataTimer.Tick += this.TimerTick;
            this.requestEditorChoiceDataTimer.Start();
        }

        /// <summary>
        /// Stops, unhooks and disposes the timer and clears the field, so a cancelled tick cannot
        /// fire and CreateTimer always starts from null.
        /// </summary>
        private void RemoveTimer()
        {
            if (this.requestEditorChoiceDataTimer != null)
            {
                this.requestEditorChoiceDataTimer.Stop();
                this.requestEditorChoiceDataTimer.Tick -= this.TimerTick;
                this.requestEditorChoiceDataTimer.Dispose();
                this.requestEditorChoiceDataTimer = null;
            }
        }

        private bool TimerTick(object source, EventArgs e)
        {
            // The page number rises here, so each tick asks for the next page of 30 items with the
            // EDITORSCHOICE argument.
            editorchoicePageIndex++;
            // The server call runs on a background task so the timer callback returns at once. Its
            // result is not awaited; page data reaches this class only through
            // OnEditorChoiceDataReady.
            Task.Factory.StartNew(()=>{
                AppsLogger.Log("Request Editor Choice data, editorchoicePageIndex = " + editorchoicePageIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                ServerAPI.GetInstance().GetEditorChoiceData("EDITORSCHOICE", editorchoicePageIndex, 30);
            });
            RemoveTimer();
            // Returning false tells the NUI timer not to repeat, which keeps every request
            // one-shot.
            return false;
        }

        /// <summary>
        /// Handles one server page shaped data.rsp.apps[0].items. It adds each item to this
        /// collection, lets ExcludedAppManager check its visibility, then calls
        /// SaveEditorChoiceData, which may schedule the next page.
        /// </summary>
        private void OnEditorChoiceDataReady(object editorDataPara)
        {
            try
            {
                AppsLogger.Log("OnEditorChoiceDataReady start.", AppsLogger.LogLevel.LOG_ERROR);
                if (editorDataPara == null)
                {
                    AppsLogger.Log("editorDataPara is null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                JsonData jsonObj = editorDataPara as JsonData;
                AppsLogger.Log("jsonObj" + jsonObj?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // A missing payload ends here without saving or requesting, so the page loop stops
                // until RequestEditorChoiceData is called again.
                if (jsonObj == null || jsonObj["data"] == null || jsonObj["data"]["rsp"] == null)
                {
                    AppsLogger.Log(" data is null", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                // A stat of "fail" likewise ends the loop without touching the collection.
                if (jsonObj["data"]["rsp"]["stat"] != null && jsonObj["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsLogger.Log("server data error ", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                if (jsonObj["data"]["rsp"]["apps"] != null)
                {
                    // Only the first element of apps is read.
                    JsonData app = jsonObj["data"]["rsp"]["apps"][0];
                    AppsLogger.Log("items.Count = " + app["items"]?.Count, AppsLogger.LogLevel.LOG_ERROR);
                    // An empty items array marks the last page; a missing items key does not.
                    if (app["items"] != null && app["items"].Count == 0)
                    {
                        AppsLogger.Log("no apps data", AppsLogger.LogLevel.LOG_ERROR);
                        bEditorChoiceLastPage = true;
                    }

                    if (app["page"] != null)
                    {
                        // The server's page value is only logged; paging follows
                        // editorchoicePageIndex alone.
                        string currentPage = app["page"].ToString();
                        AppsLogger.Log("currentPage ：" + currentPage, AppsLogger.LogLevel.LOG_ERROR);
                    }

                    //data
                    if (app["items"] != null && app["items"].Count > 0)
                    {
                        foreach (JsonData appItem in app["items"])
                        {
                            ListItemModel listItemModel = new ListItemModel();
                            if (appItem["id"] != null)
                            {
                                listItemModel.Id = appItem["id"].ToString();
                            }
                            if (appItem["screenshot"] != null)
                            {
                                listItemModel.Thumbnail = appItem["screenshot"].ToString();
                            }
                            if (appItem["icon"] != null)
                            {
                                listItemModel.Icon = appItem["icon"].ToString();
                            }
                            if (appItem["title"] != null)
                            {
                                listItemModel.MainText = appItem["title"].ToString();
                            }
                            if (appItem["adminApp"] != null)
                            {
                                // Same boolean rule as the cache reader: unrecognised text throws
                                // into the catch and drops the rest of the page, including the
                                // save call.
                                listItemModel.AdminApp = Convert.ToBoolean(appItem["adminApp"].ToString());
                            }
                            //check editor choice data item visibility!
                            this.AddModel(listItemModel);
                            // The save step later looks up each Id in
                            // ExcludedAppManager.EditorChoiceAllDataDictionary and skips Ids not
                            // found there.
                            ExcludedAppManager.Instance.CheckEditorChoiceAppVisible(listItemModel);
                        }
                    }

                    //save editor choice whole information list data
                    SaveEditorChoiceData();
                }
                AppsLogger.Log("OnEditorChoiceDataReady end.", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("OnEditorChoiceDataReady exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Either asks for another page or writes the cache. For example, if page 1 leaves 12
        /// available apps, page 2 is requested in 500 ms; an empty page 3 sets the last-page flag,
        /// so the next call saves whatever exists.
        /// </summary>
        private void SaveEditorChoiceData(object obj = null)
        {
            AppsLogger.Log("EditorChoice Available count = " + ExcludedAppManager.Instance.EditorChoiceAvailableAppCount.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (ExcludedAppManager.Instance.EditorChoiceAvailableAppCount < 20 && !bEditorChoiceLastPage)
            {
                AppsLogger.Log("EditorChoice app is not enough,  request more data.", AppsLogger.LogLevel.LOG_ERROR);
                RequestEditorChoiceData(500);
                return;
            }
            // The write runs on a background task, so the caller returns before the cache is
            // stored.
            Task.Factory.StartNew(()=>{
                try
                {
                    AppsLogger.Log("Save EditorChoice data to cache!", AppsLogger.LogLevel.LOG_ERROR);

                    JsonData editorChoiceSaveJson = new JsonData();

                    editorChoiceSaveJson["EditorChoiceCacheTimestamp"] = new JsonData();
                    // Stored as the fixed string "123456"; ReadEditorChoiceCacheData never reads
                    // this key.
                    editorChoiceSaveJson["EditorChoiceCacheTimestamp"] = "123456";

                    editorChoiceSaveJson["appList"] = new JsonData();
                    editorChoiceSaveJson["appList"].SetJsonType(JsonType.Array);

                    int displayCount = 0;
                    //show letest 20 data in local cache data
                    AppsLogger.Log("this.DataList.Count = " + this.DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    // Cleared so the display dictionary is rebuilt from the current DataList on
                    // every save.
                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Clear();
                    // DataList is walked in insertion order, so items from earlier pages take the
                    // 20 slots first.
                    foreach (object item in this.DataList)
                    {
                        ListItemModel listItemModel = item as ListItemModel;
                        if (listItemModel != null && ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.ContainsKey(listItemModel.Id))
                        {
                            AppVisible appStatus;
                            ExcludedAppManager.Instance.EditorChoiceAllDataDictionary.TryGetValue(listItemModel.Id, out appStatus);
                            // Only items marked AppShown are cached; items with any other status
                            // are skipped.
                            if(appStatus == AppVisible.AppShown)
                            {
                                JsonData editorChoiceDataJson = new JsonData();
                                editorChoiceDataJson["Id"] = listItemModel.Id;
                                editorChoiceDataJson["Thumbnail"] = listItemModel.Thumbnail;
                                editorChoiceDataJson["Icon"] = listItemModel.Icon;
                                editorChoiceDataJson["MainText"] = listItemModel.MainText;
                                editorChoiceDataJson["AdminApp"] = listItemModel.AdminApp;
                                editorChoiceSaveJson["appList"].Add(editorChoiceDataJson);

                                // Each shown item is written to appList, but displayCount rises
                                // only for an Id not yet in the display dictionary. The loop
                                // therefore stops after 20 distinct shown Ids.
                                if (ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.ContainsKey(listItemModel.Id) == false)
                                {
                                    AppsLogger.Log("EditorChoice app title = " + listItemModel.MainText + ", appStatus = " + (appStatus == AppVisible.AppShown ? "AppShown" : "AppHide"), AppsLogger.LogLevel.LOG_ERROR);
                                    ExcludedAppManager.Instance.EditorChoiceDisplayDataDictionary.Add(listItemModel.Id, AppVisible.AppShown);
                                    displayCount++;
                                }
                            }

                            // Checked only for items found in the dictionary, right after a
                            // possible increment.
                            if (displayCount == 20)
                            {
                                AppsLogger.Log("Prepare 20 Editor Choice app data.", AppsLogger.LogLevel.LOG_ERROR);
                                break;
                            }
                        }
                        else
                        {
                            // Also reached when an entry is not a ListItemModel, hence the
                            // null-conditional.
                            AppsLogger.Log("appid = " + listItemModel?.Id + " not contain in EditorChoiceDictionary!", AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }

                    AppsLogger.Log("EditorChoice cached count = " + editorChoiceSaveJson["appList"].Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    // Replaces the previous entry under the same key that
                    // ReadEditorChoiceCacheData reads.
                    StoreLocalStorage.Instance.SetItem("EditorChioceCacheData", editorChoiceSaveJson.ToString());
                    AppsLogger.Log("Save EditorChoice cache data end!", AppsLogger.LogLevel.LOG_ERROR);
                    //for row - editor's choice, request raw data
                    if(bEditorChoiceDataReady == false)
                    {
                        // Only the first completed save starts the recommendation row request;
                        // later saves just log.
                        AppsLogger.Log("Request EditorChoice data ready,  start request recommendation row data.", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_REQUEST_RECOMMENDATION_ROW_SERVER_DATA", null);
                    }
                    else
                    {
                        AppsLogger.Log("EditorChoice data updated,  check whether need update recommendation row data.", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    // Set after the event is raised inside the task, so it turns true only if
                    // everything before it succeeded.
                    bEditorChoiceDataReady = true;
                }
                catch (Exception e)
                {
                    // An exception before the flag is set leaves bEditorChoiceDataReady false, so
                    // the next successful save still triggers the row request.
                    AppsLogger.Log("SaveEditorChoiceData exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                }
            });
        }
    }
}
