/*
 * Builds and maintains the list of installed apps shown in the store, merging the app list that
 * WasWrapper reports with an order cached as JSON in StoreLocalStorage under "MyAppsData". The
 * single instance is created eagerly, and its private constructor subscribes to install, download,
 * sync and storage events. Fetch and Refresh fill the list through GetAppList and Parse,
 * UpdateCollection diffs an existing list against the installed apps, and SaveCacheData writes the
 * list order back so the next GetAppList can restore it. Each removal path records the removed
 * position in removedAppIndexInList. Storage events and a vconf callback cooperate through the
 * bUsbConnect flag.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CommonStore
{
    public class MyAppsCollection : BaseCollection
    {
        /// <summary>
        /// Created by the static initializer, so the constructor and its event subscriptions run
        /// once per process.
        /// </summary>
        private static MyAppsCollection instance = new MyAppsCollection();
        public static MyAppsCollection Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Holds the index of the most recent removal, whether by UpdateCollection,
        /// RemoveModelFromCollection or RemoveData; it stays -1 until the first removal, and
        /// callers may reset it through the setter.
        /// </summary>
        public int RemovedAppIndexInList
        {
            get
            {
                return this.removedAppIndexInList;
            }
            set
            {
                this.removedAppIndexInList = value;
            }
        }

        /// <summary>
        /// Set by both storage connect and disconnect events and cleared only by OnUsbAppChange, so
        /// a vconf app-change notice is acted on only once after a storage event.
        /// </summary>
        private bool bUsbConnect = false;
        private int removedAppIndexInList = -1;

        private MyAppsCollection()
        {
            // The handler registered for the uninstall-start event is OnUninstallSuccess, so the
            // model is removed when uninstall begins, not when it ends.
            EventMediator.On("EVENT_UNINSTALL_START", OnUninstallSuccess);
            EventMediator.On("EVENT_INSTALL_SUCCESS", OnInstallSuccess);
            EventMediator.On("EVENT_DOWNLOAD_CANCELED", OnInstallCanceled);
            EventMediator.On("EVENT_DOWNLOAD_FAILED", OnInstallFailed);
            EventMediator.On("EVENT_INSTALL_FAILED", OnInstallFailed);
            EventMediator.On("EVENT_WAS_APP_CHANGE", OnWasAppChange);
            EventMediator.On("EVENT_CONNECT_STORAGE", OnUsbConnectChange);
            EventMediator.On("EVENT_DISCONNECT_STORAGE", OnUsbConnectChange);
            // The vconf callback does nothing unless a storage event has set bUsbConnect first.
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnUsbAppChange, null);
        }
        /// <summary>
        /// Returns the installed apps in display order: apps absent from the cache come first in
        /// the order WAS reports them, followed by cached apps that are still installed, in cache
        /// order. For example, if WAS reports [A,B,C] and the cache holds [C,A], the result is
        /// [B,C,A]. With no cache, the raw WAS array is returned unchanged, and no entry is
        /// filtered out. Returns null when WAS returns null.
        /// </summary>
        JsonData GetAppList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData wasItems = null;

            if (WasWrapper.IsWASMethodExist("GetAppListJson"))
            {
                AppsLogger.Log("Use new GetAppListJson to get BetaTest app.", AppsLogger.LogLevel.LOG_ERROR);
                wasItems = WasWrapper.GetAppListWithBetaTestApp();
            }
            else
            {
                AppsLogger.Log("Use original GetAppList", AppsLogger.LogLevel.LOG_ERROR);
                wasItems = WasWrapper.GetAppList(APPFeature.ALL, APPViewMode.BROWSER);
            }

            if (wasItems == null)
            {
                AppsLogger.Log("GetAppList is null!", AppsLogger.LogLevel.LOG_ERROR);
                return null;
            }
            // The WAS response keeps its array under "applist", while the cache and the returned
            // merge use "appList".
            JsonData jsObj = wasItems["applist"];

            AppsLogger.Log("wasItems.Count :" + jsObj.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            var cache = StoreLocalStorage.Instance.GetItem("MyAppsData") as string;
            if (null == cache || 0 == cache.Length)
            {
                AppsLogger.Log("cache data not exist", AppsLogger.LogLevel.LOG_ERROR);
                return jsObj;
            }
            // If the cached string parses to null, IsExist sees no cache, so the first loop adds
            // every installed app and the second loop is skipped.
            JsonData cacheItems = JsonMapper.ToObject(cache);
            AppsLogger.Log("cacheItems string :" + ((null != cacheItems)? cacheItems.ToString() : null), AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("cache data exist", AppsLogger.LogLevel.LOG_ERROR);

            JsonData newItems = new JsonData();

            newItems["appList"] = new JsonData();
            newItems["appList"].SetJsonType(JsonType.Array);
            var addedApps = new List<string>();
            addedApps.Clear();
            if (null != cacheItems)
            {
                AppsLogger.Log("type :" + cacheItems.GetJsonType().ToString(), AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("type2 :" + cacheItems["appList"]?.GetJsonType().ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
            // Pass 1 adds the installed apps that have no cache entry. The NetFlix_ID app is left
            // out whenever CheckNetflixVisible returns false.
            foreach (JsonData item in jsObj)
            {
                if (null != item["app_id"] && !IsExist(item["app_id"].ToString(), null, null, cacheItems))
                {
                    if (item["app_id"].ToString() == CommonDefines.NetFlix_ID && CommonStatusFunction.CheckNetflixVisible() == false)
                    {
                        AppsLogger.Log ("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                    newItems["appList"].Add(item);
                }
            }
            }
            if (null != cacheItems && null != cacheItems["appList"])
            {
                // Pass 2 walks the cache order and adds each matching installed app once.
                // addedApps stops a duplicate cache entry from adding the same app twice.
                foreach (JsonData cacheItem in cacheItems["appList"])
                {
                    foreach (JsonData item in jsObj)
                    {
                        if (null != item["app_id"] && null != cacheItem["app_id"] && item["app_id"].ToString() == cacheItem["app_id"].ToString() && !addedApps.Contains(item["app_id"].ToString()))
                        {
                            if (item["app_id"].ToString() == CommonDefines.NetFlix_ID && CommonStatusFunction.CheckNetflixVisible() == false)
                            {
                                AppsLogger.Log ("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                            }
                            else
                            {
                                newItems["appList"].Add(item);
                                addedApps.Add(item["app_id"].ToString());
                            }
                        }
                    }
                }
            }
            AppsLogger.Log("addedApps.count:" + addedApps.Count, AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("newItems.Count :" + newItems["appList"].Count, AppsLogger.LogLevel.LOG_ERROR);
            return newItems["appList"];

        }

        /// <summary>
        /// Diffs the current models against a fresh GetAppList result. Models that are neither
        /// installed nor installing are removed, and newly installed apps are added at the top.
        /// Only when something changed does it hand the collected add and remove records to
        /// AppModelContainer and raise EVENT_APP_NUMBER_CHANGE.
        /// </summary>
        void UpdateCollection()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            JsonData wasItems = GetAppList();
            if (null == wasItems)
            {
                return;
            }
            AppsLogger.Log("newItems.Count: " + wasItems.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            var dataList = this.GetDataList();
            AppsLogger.Log("dataList.Count: " + dataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            //step 1 : remove data from list
            bool bAppChanged = false;
            List<ChangeItem> itemList = new List<ChangeItem>();
            for (int index = 0; index < dataList.Count; index++)
            {
                ListItemModel item = dataList[index] as ListItemModel;
                if (null != item)
                {
                    // An app that is still installing is kept even though WAS does not list it
                    // yet.
                    if (!WasWrapper.IsInstallingApp(item.Id) && !IsExist(item.Id, wasItems))
                    {
                        AppsLogger.Log("remove data : id =" + item.Id + ",title = " + item.MainText, AppsLogger.LogLevel.LOG_ERROR);
                        removedAppIndexInList = index;
                        RemoveModel(index);
                        // RemoveModel shifts the later items down by one, so the index steps back
                        // and the item that moved into this slot is checked too.
                        index--;
                        bAppChanged = true;
                        var change = new ChangeItem();
                        change.appId = item.Id;
                        change.changeType = CommonDefines.ChangeType.eRemove;
                        itemList.Add(change);
                    }
                }
            }

            //step 2 : add data to list
            int count = wasItems.Count;
            // Each new app is inserted at index 0, so new apps end up on top in reverse WAS order.
            // For example, new apps [X,Y] give [Y,X,...older items].
            for (int i = 0; i < count; i++)
            {
                JsonData wasItem = wasItems[i];
                if (!IsExist((string)wasItem["app_id"], null, dataList))
                {
                    if (wasItem["app_id"].ToString() == CommonDefines.NetFlix_ID && CommonStatusFunction.CheckNetflixVisible() == false)
                    {
                        AppsLogger.Log ("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                        ListItemModel item = new ListItemModel();
                        item.Id = wasItem["app_id"].ToString();
                        item.MainText = wasItem["app_title"].ToString();
                        AppsLogger.Log("add new model data : id =" + item.Id + ",title = " + item.MainText, AppsLogger.LogLevel.LOG_ERROR);
                        InsertModel(0, item);
                        bAppChanged = true;
                        var change = new ChangeItem();
                        change.appId = item.Id;
                        change.changeType = CommonDefines.ChangeType.eAdd;
                        itemList.Add(change);
                    }
                }
            }

            if (bAppChanged)
            {
                AppsLogger.Log("event app change", AppsLogger.LogLevel.LOG_ERROR);
                AppModelContainer.UpdateAppModel(itemList);
                EventMediator.Trigger("EVENT_APP_NUMBER_CHANGE", itemList);
            }
        }
        /// <summary>
        /// Returns true when appId is found in any of the supplied sources: a WAS array, the model
        /// list, or a cache object whose "appList" holds entries with "app_id". It returns false
        /// when every source is null. The sources are checked independently, so passing several of
        /// them ORs the results.
        /// </summary>
        bool IsExist(string appId, JsonData jsObj = null, List<object> dataList = null, JsonData cacheItem = null)
        {
            bool ret_value = false;
            if (null != jsObj)
            {
                foreach (JsonData item in jsObj)
                {
                    if (((string)item["app_id"]) != null && (string)item["app_id"] == appId)
                    {
                        ret_value = true;
                        break;
                    }
                }
            }

            if (dataList != null)
            {
                foreach (ListItemModel item in dataList)
                {
                    if (item.Id != null && appId == (string)item.Id)
                    {
                        ret_value = true;
                        break;
                    }
                }
            }

            if (cacheItem != null)
            {
                foreach (JsonData item in cacheItem["appList"])
                {
                    if (null != item["app_id"] && appId == item["app_id"].ToString())
                    {
                        ret_value = true;
                        break;
                    }
                }
            }
            return ret_value;
        }

        /// <summary>
        /// Writes the current model ids to local storage as {"appList":[{"app_id":...}]}, removing
        /// duplicate ids. It also copies the same JSON to the vconf key DB_APPSTORE_APP_CACHE when
        /// bSettingListMove is true.
        /// </summary>
        public void SaveCacheData(bool bSettingListMove = false)
        {
            AppsLogger.Log("SaveCacheData start.", AppsLogger.LogLevel.LOG_ERROR);

            JsonData cacheItem = new JsonData();
            cacheItem["appList"] = new JsonData();
            cacheItem["appList"].SetJsonType(JsonType.Array);
            List<string> appList = new List<string>();

            foreach (ListItemModel item in GetDataList())
            {
                appList.Add(item.Id);
            }

            // Parse inserts each item at index 0, which reverses the input order. Reversing here
            // stores the ids in the order that Parse will turn back into the current screen order.
            // For example, a list showing [C,B,A] is saved as [A,B,C], and re-inserting A, B, C at
            // the top gives [C,B,A] again.
            appList.Reverse();

            foreach (string appId in appList)
            {
                // The check runs against the object being built, so only the first occurrence of
                // each id is written.
                if (!IsExist(appId, null, null, cacheItem))
                {
                    JsonData itme = new JsonData();
                    itme.Add("app_id", appId);
                    cacheItem["appList"].Add(itme);
                }
            }

            AppsLogger.Log("count after :" + cacheItem["appList"].Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            StoreLocalStorage.Instance.SetItem("MyAppsData", cacheItem.ToString());
            if (bSettingListMove == true)
            {
                AppsLogger.Log("SettingListMove", AppsLogger.LogLevel.LOG_ERROR);
                VconfWrapper.SetString(CommonDefines.DB_APPSTORE_APP_CACHE, cacheItem.ToString());
            }
            AppsLogger.Log("SaveCacheData end.", AppsLogger.LogLevel.LOG_ERROR);
        }
        /// <summary>
        /// Loads the app list, fills or updates the models, and then saves the resulting order. The
        /// save runs even when GetAppList returned null, so the cache then reflects whatever models
        /// already exist.
        /// </summary>
        public void Fetch()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            JsonData wasItems = GetAppList();
            Parse(wasItems);
            SaveCacheData();
        }

        /// <summary>
        /// Clearing first makes Fetch take Parse's fresh-fill path instead of the diff path.
        /// EVENT_UPDATE_MAIN_DOWNLOAD_LIST is raised afterwards so listeners can redraw.
        /// </summary>
        public void Refresh()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int listCountBeforeRefresh = GetDataList().Count;
            ClearAll();
            Fetch();
            AppsLogger.Log("listCountBeforeRefresh : " + listCountBeforeRefresh.ToString() + ",dataList.count: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            EventMediator.Trigger("EVENT_UPDATE_MAIN_DOWNLOAD_LIST", null);
        }

        /// <summary>
        /// With an existing list, the passed items are ignored and UpdateCollection fetches its own
        /// copy to diff against. With an empty list, each item is inserted at the top, skipping the
        /// hidden NetFlix_ID app and any empty app_id. Exceptions are only logged, so a failure
        /// partway leaves the list partially filled. The return value is always 0.
        /// </summary>
        int Parse(JsonData items)
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                if (null != items)
                {
                    AppsLogger.Log("items.Count:" + items.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("items:" + items.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("this.DataList.Count:" + DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                    if (DataList.Count > 0)
                    {
                        UpdateCollection();
                    }
                    else
                    {
                        foreach (JsonData item in items)
                        {
                            if (item["app_id"].ToString() == CommonDefines.NetFlix_ID && CommonStatusFunction.CheckNetflixVisible() == false)
                            {
                                AppsLogger.Log ("Don't show Netflix!", AppsLogger.LogLevel.LOG_ERROR);
                            }
                            else
                            {
                                ListItemModel model = new ListItemModel();
                                model.Id = item["app_id"].ToString();
                                model.MainText = item["app_title"].ToString();
                                
                                AppsLogger.Log("model data : id =" + model.Id + ",title = " + model.MainText, AppsLogger.LogLevel.LOG_ERROR);
                                
                                // to prevent when app_id is empty
                                if( model.Id != "" )
                                {
                                    InsertModel(0, model);
                                }
                                else
                                {
                                    AppsLogger.Log("[MyAppsCollection] app_id is empty, skip", AppsLogger.LogLevel.LOG_ERROR);
                                }
                            }
                        }
                    }
                }
            }
            catch (global::System.Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }

            return 0;
        }

        /// <summary>
        /// Does not add a model. It only refreshes the id and title of a model that already has the
        /// installed appID, using WasWrapper.GetAppInfo, and leaves the model unchanged when
        /// GetAppInfo returns null.
        /// </summary>
        private void OnInstallSuccess(object obj)
        {
            AppsLogger.Log(obj as JsonData, AppsLogger.LogLevel.LOG_ERROR);
            JsonData packageInfo = obj as JsonData;
            if (packageInfo == null)
                return;
            ListItemModel updatedModel = null;

            var model = GetDataList();

            AppsLogger.Log("datalist count before: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            foreach (ListItemModel item in model)
            {
                if (item.Id == (string)packageInfo["appID"])
                {
                    updatedModel = item;
                    break;
                }
            }

            if (updatedModel != null)
            {
                JsonData appInfo = WasWrapper.GetAppInfo((string)packageInfo["appID"]);
                AppsLogger.Log("appInfo: " + appInfo, AppsLogger.LogLevel.LOG_ERROR);
                if (appInfo != null)
                {
                    updatedModel.Id = appInfo["app_id"].ToString();
                    updatedModel.MainText = appInfo["app_title"].ToString();
                }
            }
            AppsLogger.Log("datalist count after: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Does nothing while UninstallMgr reports a multi-uninstall. Otherwise it raises the focus
        /// event before removing the model and the count-check event after removing it.
        /// </summary>
        private void OnUninstallSuccess(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (UninstallMgr.IsMultiUninstall)
            {
                return;
            }
            EventMediator.Trigger("EVENT_SETTING_LIST_FOCUS", null);
            JsonData packageInfo = obj as JsonData;
            if (null != packageInfo)
            {
                RemoveData((string)packageInfo["appID"]);
            }
            EventMediator.Trigger("EVENT_SETTING_CHECK_DATA_COUNT", null);
        }

        /// <summary>
        /// A cancelled download removes its placeholder model unless WAS already reports the app as
        /// installed.
        /// </summary>
        private void OnInstallCanceled(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveModelFromCollection(obj);
        }

        /// <summary>
        /// A failed install removes the model only if the app is not installed, so a failed update
        /// of an installed app keeps its entry.
        /// </summary>
        private void OnInstallFailed(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData packageInfo = obj as JsonData;
            //if the app is not installed, then remove the model and set to list
            if (packageInfo != null && !WasWrapper.IsInstalledApp((string)packageInfo["appID"]))
            {
                RemoveModelFromCollection(obj);
            }
        }

        /// <summary>
        /// Removes only the first model whose id matches appID, and records its index. If the app
        /// is installed, nothing is removed.
        /// </summary>
        private void RemoveModelFromCollection(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData packageInfo = obj as JsonData;
            if (packageInfo == null)
                return;
            AppsLogger.Log("datalist count before: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            /*step 1 : Remove model*/
            if (!WasWrapper.IsInstalledApp((string)packageInfo["appID"]))
            {
                for (int index = 0; index < GetDataList().Count; index++)
                {
                    ListItemModel item = GetModel(index) as ListItemModel;
                    if ((null != item) && (item.Id == (string)packageInfo["appID"]))
                    {
                        removedAppIndexInList = index;
                        RemoveModel(index);
                        break;
                    }
                }
            }
            AppsLogger.Log("datalist count after: " + GetDataList().Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        void OnUsbConnectChange(object obj)
        {
            AppsLogger.Log("OnUsbConnectChange", AppsLogger.LogLevel.LOG_ERROR);
            bUsbConnect = true;
        }

        /// <summary>
        /// The vconf notification triggers a full refresh only after a storage connect or
        /// disconnect event; the flag is then cleared so later notices are ignored until the next
        /// storage event.
        /// </summary>
        void OnUsbAppChange(nint node, nint userData)
        {
            AppsLogger.Log("OnUsbAppChange bUsbConnect:" + bUsbConnect.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (bUsbConnect)
            {
                OnWasAppChange(null);
                bUsbConnect = false;
            }
        }

        /// <summary>
        /// Returns early while the app sync state is Uninitialized, Initialized, Start or
        /// InProgress; any other state proceeds to the diff.
        /// </summary>
        void OnWasAppChange(object obj)
        {
            AppsLogger.Log("OnWasAppChange", AppsLogger.LogLevel.LOG_ERROR);
            var syncStatus = SyncWrapper.GetAppSyncState();
            switch (syncStatus)
            {
            case AppManager.AppSyncStatus.Uninitialized:
            case AppManager.AppSyncStatus.Initialized:
            case AppManager.AppSyncStatus.Start:
            case AppManager.AppSyncStatus.InProgress:
                AppsLogger.Log("app sync not complete", AppsLogger.LogLevel.LOG_ERROR);
                return;
            default:
                break;
            }
            UpdateCollection();
            // The cache is rewritten only if a string cache already exists, so this path never
            // creates one.
            if (StoreLocalStorage.Instance.GetItem("MyAppsData") is string)
            {
                AppsLogger.Log("cache data exist", AppsLogger.LogLevel.LOG_ERROR);
                SaveCacheData();
            }
        }

        /// <summary>
        /// Inserts the model at the top unless a model with the same Id is already in the list.
        /// </summary>
        public void AddData(ListItemModel model)
        {
            var list = GetDataList();
            AppsLogger.Log("AddData", AppsLogger.LogLevel.LOG_ERROR);
            foreach (ListItemModel item in list)
            {
                if (item.Id == model.Id)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            InsertModel(0, model);
        }

        /// <summary>
        /// Returns true if any model has this Id, otherwise false.
        /// </summary>
        public bool ValidateAppidInDownloadList(string appID)
        {
            AppsLogger.Log("ValidateAppidInDownloadList appID :" + appID, AppsLogger.LogLevel.LOG_ERROR);
            bool exists = false;
            foreach (ListItemModel item in GetDataList())
            {
                if (item.Id == appID)
                {
                    AppsLogger.Log("app already exist", AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
            }
            return exists;
        }

        /// <summary>
        /// Removes only the first model whose Id equals appId, records its index, and does nothing
        /// when the list is null or empty.
        /// </summary>
        private void RemoveData(string appId)
        {
            AppsLogger.Log("appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);

            var model = GetDataList();
            if ((model == null) || (model.Count <= 0))
            {
                return;
            }

            for (int index = 0; index < model.Count; index++)
            {
                ListItemModel item = model[index] as ListItemModel;

                if ((null != item) && (appId == item.Id))
                {
                    AppsLogger.Log("Find index = " + index.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    removedAppIndexInList = index;
                    RemoveModel(index, true, 1);
                    return;
                }
            }
        }
    }
}
