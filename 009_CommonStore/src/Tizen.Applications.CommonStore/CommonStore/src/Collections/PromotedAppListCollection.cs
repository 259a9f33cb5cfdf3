/*
 * Keeps the main page's recommended-app row in step with a server reply and with a system-setting
 * list of app ids shown in another launcher. SetRecommendedData takes the server JSON, or the
 * locally cached copy when given null. Parse then fills recommendedAppList and adds each app to
 * the row unless its id is in edenLauncherList. A vconf change only sets bEdenLauncherListChanged;
 * on the next EVENT_ON_ACTIVE the list is reread, MaintainRecommendedList moves apps into or out
 * of the row, and EVENT_MAINTAIN_BASIC_APPS_LIST lets the basic-apps row react. Init should run
 * before the data arrives, since Parse filters against edenLauncherList.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    // This Collection is used for recommended apps, and basic apps on the main page.
    // The data is from Server api.
    public class RecommendedAppsCollection : BaseCollection
    {
        /// <summary>
        /// Single shared instance, built when the class is first used; callers reach it through
        /// Instance because the constructor is private.
        /// </summary>
        private static RecommendedAppsCollection instance = new RecommendedAppsCollection();
        /// <summary>
        /// Guards Parse so that server or cached data is applied to the row at most once for this
        /// instance.
        /// </summary>
        private bool bSetRecommendedData = false;
        /// <summary>
        /// Keyed by appId and holding every app from the parsed reply, whether shown in this row or
        /// not; BasicAppsCollection reads it to keep an app out of both rows at once.
        /// </summary>
        public Dictionary<string, PreviewAppVisible> recommendedAppList = new Dictionary<string, PreviewAppVisible>();
        /// <summary>
        /// Ids read from the launcher setting; key and value are the same id, so only key lookups
        /// are used.
        /// </summary>
        public Dictionary<string, string> edenLauncherList = new Dictionary<string, string>();
        /// <summary>
        /// Set by the vconf callback and consumed on EVENT_ON_ACTIVE, so several setting changes
        /// between activations cause only one reload.
        /// </summary>
        public bool bEdenLauncherListChanged = false;
        public string RecommendedListTitle = "";
        public string MainViewClickedItemName = "";

        //
        // region constructor
        RecommendedAppsCollection()
        {
            
        }

        /// <summary>
        /// Registers the activation and setting-change handlers, empties the row and the app
        /// dictionary, then loads the current launcher list so that a later Parse can filter
        /// against it.
        /// </summary>
        public void Init()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            RecommendedListTitle = StoreResources.GetText("TV_SID_RECOMMENDED_ABBR_W9");

            EventMediator.On("EVENT_ON_ACTIVE", CheckEdenLauncherVariation);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange, null);

            // bSetRecommendedData is not reset here, so after a repeated Init a later
            // SetRecommendedData will not parse again.
            ClearAll();
            recommendedAppList.Clear();

            GetEdenLauncherListData();
            
        }
        //
        // endregion


        //
        // region public accessor
        public static RecommendedAppsCollection Instance { get { return instance; } }

        //
        // endregion


        //
        // region public methods
        public void CheckEdenLauncherVariation(object obj)
        {
            AppsLogger.Log("bEdenLauncherListChanged = " + bEdenLauncherListChanged.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Work happens only when the setting changed since the last activation; the flag is
            // cleared before the reload.
            if (bEdenLauncherListChanged)
            {
                bEdenLauncherListChanged = false;

                GetEdenLauncherListData();
                MaintainRecommendedList();

                // Basic apps are re-synced only when the row still has items; for example, if
                // every recommended app moved to the launcher, the event is not raised.
                if (GetDataList().Count > 0)
                {
                    EventMediator.Trigger("EVENT_MAINTAIN_BASIC_APPS_LIST", null);
                }
            }
        }

        /// <summary>
        /// vconf change callback: it only marks the list as changed, and both pointer arguments are
        /// unused.
        /// </summary>
        private void OnEdenLauncherListChange(IntPtr node, IntPtr userNode)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            bEdenLauncherListChanged = true;
        }

        /// <summary>
        /// Reconciles each parsed app with the freshly read launcher list. An app now in the
        /// launcher is removed from the row only if it was shown there. An app no longer in the
        /// launcher is added back through AddData, which skips duplicates and inserts at the front.
        /// Example: app X is shown in the row and then appears in the launcher, so RemoveData(X)
        /// runs and its flags become launcher=true, row=false.
        /// </summary>
        private void MaintainRecommendedList()
        {
            AppsLogger.Log("MaintainRecommendedList In", AppsLogger.LogLevel.LOG_ERROR);
            // Only fields of the stored objects change inside the loop, not the dictionary's keys,
            // so enumerating while updating is allowed; Parse stores each entry under its own
            // appId, so recommendedAppList[id] is the same entry as item.Value.
            foreach (KeyValuePair<string, PreviewAppVisible> item in recommendedAppList)
            {
                string id = item.Value.appId;

                if (edenLauncherList.ContainsKey(id))
                {
                    AppsLogger.Log("Eden contain id : " + id, AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("recommendedAppList[id].bVisibleInRecommendedList : " + recommendedAppList[id].bVisibleInRecommendedList.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (recommendedAppList[id].bVisibleInRecommendedList)
                    {
                        RemoveData(id);
                    }

                    recommendedAppList[id].bVisibleInRecommendedList = false;
                    recommendedAppList[id].bVisibleInEdenLauncher = true;
                }
                else
                {
                    AppsLogger.Log("Eden not contain id : " + id, AppsLogger.LogLevel.LOG_ERROR);
                    // Unlike Parse, this path goes through AddData and does not apply the Netflix
                    // visibility check found in AddAppToRecommendedList.
                    if (!recommendedAppList[id].bVisibleInRecommendedList)
                    {
                        ListItemModel model = new ListItemModel();
                        model.Id = item.Value.appId;
                        model.MainText = item.Value.title;
                        model.Icon = item.Value.icon;
                        AddData(model);
                    }

                    recommendedAppList[id].bVisibleInRecommendedList = true;
                    recommendedAppList[id].bVisibleInEdenLauncher = false;
                }
            }

        }
        ///<summary>
        /* 
          "app_layer": {
            "list": [
              {
                "id": "...",
              },
              ]
        } */
        ///</summary>
        private void GetEdenLauncherListData()
        {
            AppsLogger.Log("GetEdenLauncherListData In", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                // Rebuilds the id set from the JSON stored under DB_EDEN_LAUNCHER_LIST, shaped as
                // in the summary above. The set is cleared first, so if reading or parsing throws,
                // it holds only the ids added before the failure, and every other app is treated
                // as not in the launcher.
                edenLauncherList.Clear();
                string retStr = VconfWrapper.GetString(CommonDefines.DB_EDEN_LAUNCHER_LIST);
                CommonFunctions.PrintfWholeStr("Media Launcher value :", retStr);

                JsonData systemData = JsonMapper.ToObject(retStr);
                if (systemData != null && systemData["app_layer"] != null)
                {
                    JsonData appLayerData = systemData["app_layer"];
                    if (appLayerData != null && appLayerData["list"] != null && appLayerData["list"].Count > 0)
                    {
                        AppsLogger.Log("eden app count = " + appLayerData["list"].Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        // Items without an id are skipped; a repeated id overwrites its own entry,
                        // so duplicates collapse into one.
                        foreach (JsonData appItem in appLayerData["list"])
                        {
                            if (appItem != null && appItem["id"] != null)
                            {
                                string appId = appItem["id"].ToString();
                                edenLauncherList[appId] = appId;
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("GetEdenLauncherListData Exception Happen! e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Takes either the server reply (a JsonData holding status and data.rsp) or null. Null
        /// means load the last cached rsp from local storage. A non-null object that is not
        /// JsonData returns at once and leaves the flag untouched.
        /// </summary>
        public void SetRecommendedData(object obj)
        {
            JsonData data = null;
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (obj == null)
                {
                    AppsLogger.Log("Using cache data or Server/Network error,  try get cache data!", AppsLogger.LogLevel.LOG_ERROR);
                    string dataStr = StoreLocalStorage.Instance.GetItem("RecommendedAppData") as string;
                    if (dataStr != null && dataStr.Length > 0)
                    {
                        data = JsonMapper.ToObject(dataStr);
                    }
                }
                else
                {
                    JsonData homeData = obj as JsonData;
                    if (homeData == null)
                    {
                        return;
                    }

                    // A reply whose status is not "200" or that lacks data.rsp leaves data null.
                    // If Parse has not yet run, it then runs with null and returns early, and the
                    // flag still becomes true.
                    if (homeData["status"] != null && homeData["status"].ToString() == "200" &&
                        homeData["data"] != null && homeData["data"]["rsp"] != null)
                    {
                        data = homeData["data"]["rsp"];

                        AppsLogger.Log("Save Recommend data to Cache.", AppsLogger.LogLevel.LOG_ERROR);
                        // The rsp is cached before the flag check, so every valid reply refreshes
                        // the cache even after the row was built.
                        StoreLocalStorage.Instance.SetItem("RecommendedAppData", data.ToString());
                    }
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("SetRecommendedData Exception Happen! e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            AppsLogger.Log("SetRecommendedData bSetRecommendedData = " + bSetRecommendedData.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // The flag is set whether or not Parse found any apps, so only the first call after
            // construction shapes the row.
            if (false == bSetRecommendedData)
            {
                Parse(data);
                bSetRecommendedData = true;
            }
        }

        /// <summary>
        /// Raises EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST; AddData calls it when the row goes from
        /// empty to one item, and RemoveData calls it when the row becomes empty.
        /// </summary>
        public void Refresh()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST", null);
        }

        //
        // endregion


        //
        // region private methods

        private void Parse(JsonData items)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                // Expects rsp.accelerator as an array of objects with appId, title and icon;
                // entries missing any of the three are skipped.
                if (items == null || items["accelerator"] == null)
                {
                    AppsLogger.Log("There is no Recommended data, just return.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                // Parse Recommended List data from Server Response, and Show Recommended data on stage.
                JsonData dataList = items["accelerator"];

                AppsLogger.Log("acceleratorList.Count:" + dataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                AppsLogger.Log("Add Dictionary!", AppsLogger.LogLevel.LOG_ERROR);
                foreach (JsonData listData in dataList)
                {
                    if (listData["appId"] == null || listData["title"] == null || listData["icon"] == null)
                    {
                        continue;
                    }
                    string id = listData["appId"].ToString();
                    PreviewAppVisible recommendedApp = new PreviewAppVisible();
                    recommendedApp.appId = listData["appId"].ToString();
                    recommendedApp.title = listData["title"].ToString();
                    recommendedApp.icon = listData["icon"].ToString();

                    // A repeated appId replaces the earlier dictionary entry.
                    recommendedAppList[id] = recommendedApp;
                    // Apps listed in the launcher are recorded with their flags but kept out of
                    // the row, so the app is not shown in both places.
                    if (edenLauncherList.ContainsKey(id))
                    {
                        AppsLogger.Log(recommendedApp.title + " app show in Eden.", AppsLogger.LogLevel.LOG_ERROR);
                        recommendedAppList[id].bVisibleInEdenLauncher = true;
                        recommendedAppList[id].bVisibleInRecommendedList = false;
                    }
                    else
                    {
                        AppsLogger.Log(recommendedApp.title + " display in Apps Recommended list.", AppsLogger.LogLevel.LOG_ERROR);
                        recommendedAppList[id].bVisibleInEdenLauncher = false;
                        recommendedAppList[id].bVisibleInRecommendedList = true;

                        AddAppToRecommendedList(id);
                    }
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            return;
        }

        /// <summary>
        /// Builds a row item from the stored entry and adds it with AddModel, unlike AddData, which
        /// inserts at index 0 and checks for duplicates. Netflix is skipped when
        /// CheckNetflixVisible returns false, but its dictionary entry stays marked as visible in
        /// the row.
        /// </summary>
        private void AddAppToRecommendedList(string appId)
        {
            AppsLogger.Log("AddAppToRecommendedList " + recommendedAppList[appId].appId, AppsLogger.LogLevel.LOG_ERROR);

            // Don't add Netflix if the customer don't need it.
            if (appId == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
            {
                AppsLogger.Log("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            ListItemModel model = new ListItemModel();
            model.Id = recommendedAppList[appId].appId;
            model.MainText = recommendedAppList[appId].title;
            model.Icon = recommendedAppList[appId].icon;
            AddModel(model);
        }

        /// <summary>
        /// Inserts at the front unless an item with the same Id is already present. currentCount is
        /// taken before inserting so the check below can see the row go from empty to one item: a
        /// count of 0 becomes 1 and Refresh fires, while a count of 3 becoming 4 does not.
        /// </summary>
        public void AddData(ListItemModel model)
        {

            List<object> list = GetDataList();
            int currentCount = GetDataList().Count;

            AppsLogger.Log("AddData " + model.Id, AppsLogger.LogLevel.LOG_ERROR);

            // foreach casts each element to ListItemModel, so an element of any other type would
            // throw here.
            foreach (ListItemModel item in list)
            {
                if (item.Id == model.Id)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }


            this.InsertModel(0, model);

            AppsLogger.Log("currentCount = " + currentCount.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("this.DataList.Count = " + this.DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (currentCount == 0 && GetDataList().Count == 1)
            {
                AppsLogger.Log("recommended list count from 0 to 1,  need refresh the list.", AppsLogger.LogLevel.LOG_ERROR);
                Refresh();
            }
        }

        /// <summary>
        /// Removes only the first item whose Id matches, skipping entries that are not
        /// ListItemModel; if nothing matches, no item is removed.
        /// </summary>
        private void RemoveData(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);

            List<object> list = GetDataList();

            if (list == null || list.Count <= 0) return;

            for (int i = 0; i < list.Count; i++)
            {
                ListItemModel info = list[i] as ListItemModel;
                if (info != null && appId == info.Id)
                {
                    AppsLogger.Log("Find index = " + i.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    RemoveModel(i);
                    break;
                }
            }

            AppsLogger.Log("this.DataList.Count = " + this.DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Refresh is raised when the list reports no items at this point, for example after
            // its last app was removed.
            if (list.Count == 0)
            {
                AppsLogger.Log("There is no recommended app.", AppsLogger.LogLevel.LOG_ERROR);
                Refresh();
            }
        }

        //
        // endregion
    }
}
