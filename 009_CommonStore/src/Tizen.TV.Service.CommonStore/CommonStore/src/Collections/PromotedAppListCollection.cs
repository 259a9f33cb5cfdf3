/*
 * Builds the basic-apps row from server data while keeping out any app already shown in the
 * recommended row. SetBasicAppsData passes the JSON to Parse once. Parse fills the static
 * basicAppList and adds each app that is not visible in RecommendedAppsCollection's list. The
 * constructor subscribes to EVENT_MAINTAIN_BASIC_APPS_LIST, which the recommended collection
 * raises after a launcher change. MaintainBasicList then removes or re-adds items, announcing each
 * with EVENT_ADD_BASIC_APP_ITEM or EVENT_REMOVE_BASIC_APP_ITEM. Filtering depends on recommended
 * data having been parsed first.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    // This Collection is used for recommended apps, and basic apps on the main page.
    // The data is from Server api.
    public class BasicAppsCollection : BaseCollection
    {
        /// <summary>
        /// Created when the class is first used, which also runs the constructor's event
        /// subscription.
        /// </summary>
        private static BasicAppsCollection instance = new BasicAppsCollection();
        private bool bSetBasicAppsData = false;
        /// <summary>
        /// Static, unlike the other fields; keyed by app id and holding every parsed app, whether
        /// shown or not.
        /// </summary>
        public static Dictionary<string, PreviewAppVisible> basicAppList = new Dictionary<string, PreviewAppVisible>();
        public string BasicAppsTitle = "";

        //
        // region constructor
        BasicAppsCollection()
        {
            EventMediator.On("EVENT_MAINTAIN_BASIC_APPS_LIST", MaintainBasicList);
        }
        //
        // endregion


        //
        // region public accessor
        public static BasicAppsCollection Instance { get { return instance; } }

        //
        // endregion


        //
        // region public methods
        public void SetBasicAppsData(JsonData basicAppsData)
        {
            AppsLogger.Log("SetRecommendedData bSetRecommendedData = " + bSetBasicAppsData.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Only the first call parses; the flag is set even when the data was null or had no
            // items, so later calls are ignored.
            if (false == bSetBasicAppsData)
            {
                Parse(basicAppsData);
                bSetBasicAppsData = true;
            }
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

                // Expects an items array whose entries have id, title and icon; incomplete entries
                // are skipped.
                if (items == null || items["items"] == null)
                {
                    AppsLogger.Log("There is no BasicApps data, just return.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }

                // Parse BasicApps List data from Server Response, and Show BasicApps data on stage.
                JsonData dataList = items["items"];

                AppsLogger.Log("basicList.Count:" + dataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                AppsLogger.Log("Add Dictionary!", AppsLogger.LogLevel.LOG_ERROR);
                foreach (JsonData listData in dataList)
                {
                    if (listData["id"] == null || listData["title"] == null || listData["icon"] == null)
                    {
                        continue;
                    }
                    string id = listData["id"].ToString();
                    PreviewAppVisible basicAppsVisible = new PreviewAppVisible();
                    basicAppsVisible.appId = listData["id"].ToString();
                    basicAppsVisible.title = listData["title"].ToString();
                    basicAppsVisible.icon = listData["icon"].ToString();

                    basicAppList[id] = basicAppsVisible;
                    // An app is hidden here only if the recommended row currently shows it; one
                    // that exists there but sits in the launcher still appears in this row.
                    if (RecommendedAppsCollection.Instance.recommendedAppList.ContainsKey(id) && RecommendedAppsCollection.Instance.recommendedAppList[id].bVisibleInRecommendedList)
                    {
                        AppsLogger.Log(basicAppsVisible.title + " app show in Recommended.", AppsLogger.LogLevel.LOG_ERROR);
                        basicAppList[id].bVisibleInRecommendedList = true;
                        basicAppList[id].bVisibleInBasicAppList = false;
                    }
                    else
                    {
                        AppsLogger.Log(basicAppsVisible.title + " display in Basic Apps list.", AppsLogger.LogLevel.LOG_ERROR);
                        basicAppList[id].bVisibleInRecommendedList = false;
                        basicAppList[id].bVisibleInBasicAppList = true;

                        AddAppToBasicAppsList(id);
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
        /// Adds through AddModel, with no duplicate check and no add event, unlike AddData.
        /// </summary>
        private void AddAppToBasicAppsList(string appId)
        {
            AppsLogger.Log("AddAppToBasicAppsList " + basicAppList[appId].appId, AppsLogger.LogLevel.LOG_ERROR);

            ListItemModel model = new ListItemModel();
            model.Id = basicAppList[appId].appId;
            model.MainText = basicAppList[appId].title;
            model.Icon = basicAppList[appId].icon;
            AddModel(model);
        }

        /// <summary>
        /// Re-syncs against recommended visibility. Overlapping apps are removed by id, and nothing
        /// is removed if the id is absent. Other apps go through AddData, which skips any already
        /// in the row. Example: app Y left the recommended row for the launcher, so it is no longer
        /// visible there, and AddData puts it at the front of this row.
        /// </summary>
        private void MaintainBasicList(object obj)
        {
            AppsLogger.Log("MaintainBasicList In", AppsLogger.LogLevel.LOG_ERROR);
            foreach (KeyValuePair<string, PreviewAppVisible> item in basicAppList)
            {
                string id = (item.Value as PreviewAppVisible).appId;
                if (RecommendedAppsCollection.Instance.recommendedAppList.ContainsKey(id) && RecommendedAppsCollection.Instance.recommendedAppList[id].bVisibleInRecommendedList)
                {
                    AppsLogger.Log("recommendedAppList contain id : " + id, AppsLogger.LogLevel.LOG_ERROR);

                    RemoveData(id);

                    item.Value.bVisibleInRecommendedList = true;
                    item.Value.bVisibleInBasicAppList = false;
                }
                else
                {
                    AppsLogger.Log("recommendedAppList not contain id : " + id, AppsLogger.LogLevel.LOG_ERROR);

                    ListItemModel model = new ListItemModel();
                    model.Id = item.Value.appId;
                    model.MainText = item.Value.title;
                    model.Icon = item.Value.icon;
                    AddData(model);

                    item.Value.bVisibleInRecommendedList = false;
                    item.Value.bVisibleInBasicAppList = true;
                }
            }
        }

        /// <summary>
        /// Uses the same duplicate check and front insertion as the recommended row, but raises
        /// EVENT_ADD_BASIC_APP_ITEM with the new model instead of a refresh.
        /// </summary>
        public void AddData(ListItemModel model)
        {
            List<object> list = GetDataList();

            AppsLogger.Log("AddData " + model.Id, AppsLogger.LogLevel.LOG_ERROR);

            foreach (ListItemModel item in list)
            {
                if (item.Id == model.Id)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }


            this.InsertModel(0, model);

            AppsLogger.Log("this.DataList.Count = " + this.DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            EventMediator.Trigger("EVENT_ADD_BASIC_APP_ITEM", model);
        }

        /// <summary>
        /// Removes the first matching item and raises EVENT_REMOVE_BASIC_APP_ITEM with it; no event
        /// is raised when nothing matches or the list is empty.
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
                    EventMediator.Trigger("EVENT_REMOVE_BASIC_APP_ITEM", info);
                    break;
                }
            }

            AppsLogger.Log("this.DataList.Count = " + this.DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        //
        // endregion
    }


    /// <summary>
    /// Per-app record used by both collections; each collection sets only the pair of flags that
    /// concern it.
    /// </summary>
    public class PreviewAppVisible
    {
        public string appId = "";
        public string title = "";
        public string icon = "";
        public bool bVisibleInEdenLauncher = false;
        public bool bVisibleInRecommendedList = false;
        public bool bVisibleInBasicAppList = false;
    }

}
