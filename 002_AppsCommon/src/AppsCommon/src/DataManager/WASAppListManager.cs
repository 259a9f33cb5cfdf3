/*
 * Maintains the tiles of the "Downloaded" apps row. The row is built from the app store cache held
 * in vconf and from the WAS app list, kept free of repeated app ids, ordered, and published
 * through downloadedCategory.sectionData0. A single instance, created when the type loads, listens
 * for changes to the vconf cache key and for USB change events, and both rebuild the whole list
 * through GetWASAppList and then raise OnDownloadedListChangedEvent. DownloadTileDataDictionary
 * and sectionData0 hold the same tiles and must be edited together. The add and remove methods
 * change both in place without re-sorting, and they draw new sort indexes from the shared
 * sortIndex counter.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;
using VconfCallBack = Tizen.TV.System.Vconf.VconfCallBack;

namespace Tizen.TV.Service.AppsCommon
{
    public class WASAppListManager
    {
        /// <summary>
        /// Created eagerly when the type initializes, so the constructor's vconf and USB
        /// subscriptions are in place from first use, for the life of the process.
        /// </summary>
        private static WASAppListManager instance = new WASAppListManager();
        public static WASAppListManager Instance { get => instance; }

        public delegate void AppsDownloadedDelegate();
        public event AppsDownloadedDelegate OnDownloadedListChangedEvent;

        /// <summary>
        /// Its sectionData0 is the ordered list that consumers read; it is cleared and refilled on
        /// every rebuild, so callers should re-read it after OnDownloadedListChangedEvent rather
        /// than keep a copy.
        /// </summary>
        public AppsCategoryData downloadedCategory;
        /// <summary>
        /// Keyed by extra_app_id and used as the membership test that keeps an app from appearing
        /// twice; every tile in sectionData0 should also be in here.
        /// </summary>
        public Dictionary<string, TileData> DownloadTileDataDictionary = new Dictionary<string, TileData>();

        /// <summary>
        /// Next sort index to hand out. After a rebuild it is n when only cache apps exist, or
        /// 2*(n+m) once WAS items are seen, so tiles added later rank above every rebuilt tile.
        /// </summary>
        private int sortIndex;

        /// <summary>
        /// sectionData0 is created before the callbacks are registered, because a callback rebuild
        /// clears that list and would fail on null.
        /// </summary>
        private WASAppListManager()
        {
            //init downloadedCategory
            AppsCommonLogger.Debug("");
            downloadedCategory = new AppsCategoryData();
            downloadedCategory.categoryId = "DOWNLOADED";
            downloadedCategory.categoryType = "VPATDownloadaedAppTile";
            downloadedCategory.sectionTitle0 = AppsLanguageResources.GetText("COM_SID_APPS_SERVICE_DOWNLOADED_APP");
            downloadedCategory.sectionData0 = new List<TileData>();

            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_APPSTORE_APP_CACHE,
                new VconfCallBack(NeedUpdateDownloadedList), null);

            InstallManager.Instance.OnUSBChangedEvent += UpdateDownloadList;

        }

        /// <summary>
        /// Handler for InstallManager's USB change event; it rebuilds the list and notifies
        /// listeners, and any exception is logged and swallowed so the event source is not
        /// disturbed.
        /// </summary>
        private void UpdateDownloadList()
        {
            AppsCommonLogger.Debug("");
            try
            {
                AppsCommonLogger.Debug("start");
                GetWASAppList();
                OnDownloadedListChangedEvent?.Invoke();
                AppsCommonLogger.Debug("end");
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Full rebuild in two passes. Cache apps get indexes 0..n-1 in cache order; then WAS apps
        /// not already present get indexes starting at n+m, where m is the WAS item count. Example:
        /// cache A,B get 0,1; WAS holds A,C,D, so wasIndex starts at 2+3=5, A is skipped, C gets 5,
        /// D gets 6 and sortIndex becomes 10. The descending sort then gives D,C,B,A. If an
        /// exception occurs, the rest is skipped, including sorting, and sectionData0 stays empty.
        /// </summary>
        public void GetWASAppList()
        {
            try
            {
                downloadedCategory.sectionData0.Clear();
                DownloadTileDataDictionary.Clear();
                //WAS app sort index start from 0
                sortIndex = 0;

                AppsCommonLogger.Debug("Get Apps Setting page list.");
                bool isDownloadedAppSorting = false;

                //Get data from App_store_Download_List  DB
                var installAppList = LitJson.JsonMapper.ToObject(VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE));

                if (installAppList != null && installAppList["appList"] != null)
                {
                    var applist = installAppList["appList"];
                    AppsCommonLogger.Debug("applist.Count : " + applist?.Count);
                    if (applist != null && applist.Count > 0)
                    {
                        isDownloadedAppSorting = true;
                        foreach (LitJson.JsonData item in applist)
                        {
                            if ((item != null) && (item["app_id"] != null))
                            {
                                var appID = item["app_id"].ToString();
                                var appInfo = WasWrapper.GetAppInfo(appID);
                                if (appInfo != null)
                                {
                                    var appData = GetNewTileData(appInfo);
                                    if (appData != null)
                                    {
                                        // The same app id may appear more than once in the cache;
                                        // only its first entry keeps a tile and uses up an index.
                                        if (DownloadTileDataDictionary.ContainsKey(appData.extra_app_id))
                                        {
                                            AppsCommonLogger.Debug($"{appData.extra_app_id} is already added in DownloadTileDataDictionary, no need add again.");
                                            continue;
                                        }
                                        appData.InstanceID = downloadedCategory.categoryId + "-0-" + appID;
                                        appData.sort_index = sortIndex;
                                        DownloadTileDataDictionary.Add(appData.extra_app_id, appData);
                                        // The counter advances only when a tile is actually added,
                                        // so skipped or hidden apps leave no gaps in 0..n-1.
                                        sortIndex++;
                                    }
                                }
                            }
                        }
                    }
                }
                //Get data from WAS package list
                AppsCommonLogger.Debug("Get WAS AppList");

                LitJson.JsonData wasAppList = null;
                wasAppList = WasWrapper.GetAppListWithBetaTestApp();

                if (wasAppList != null)
                {

                    var wasItems = wasAppList["applist"];
                    AppsCommonLogger.Debug("wasItems.Count :" + wasItems?.Count);

                    if (wasItems != null && wasItems.Count > 0)
                    {
                        // Starting at n+m keeps every WAS tile above every cache tile in the
                        // descending order, even when every WAS item turns out to be new.
                        int wasIndex = sortIndex + wasItems.Count;
                        // Doubling puts the counter above every index this pass can assign, which
                        // is at most n+2m-1, so later AddInsatallApp calls rank highest.
                        sortIndex = wasIndex * 2;
                        foreach (LitJson.JsonData item in wasItems)
                        {
                            if ((item != null) && (item["app_id"] != null))
                            {
                                var appID = item["app_id"].ToString();
                                // Apps already taken from the cache pass keep their cache index;
                                // the WAS entry is dropped, not merged.
                                if (DownloadTileDataDictionary.ContainsKey(appID))
                                {
                                    AppsCommonLogger.Debug($"{appID} is already added in DownloadTileDataDictionary, no need add again.");
                                    continue;
                                }
                                var appData = GetNewTileData(item);
                                if (appData != null)
                                {
                                    appData.InstanceID = downloadedCategory.categoryId + "-0-" + appID;
                                    appData.sort_index = wasIndex;
                                    DownloadTileDataDictionary.Add(appData.extra_app_id, appData);
                                    if (isDownloadedAppSorting)
                                        wasIndex++;
                                    else
                                        wasIndex++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Error("GetWASAppList is null!");
                }

                AppsCommonLogger.Debug("final sortIndex = " + sortIndex);
                AppsCommonLogger.Debug("DownloadTileDataDictionary count = " + DownloadTileDataDictionary.Count);
                AppsCommonLogger.Debug("GetWASAppList End.");

                SortDownloadedListData();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Linear scan of sectionData0 by extra_app_id, called once for each dictionary entry while
        /// the list is being filled.
        /// </summary>
        private bool IsDuplicated(string appId)
        {
            foreach (var item in downloadedCategory.sectionData0)
            {
                if (item.extra_app_id == appId)
                {
                    AppsCommonLogger.Error("Already add this app in sectionData,  don't need add again, appid = " + appId);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Orders by sort_index from highest to lowest, so the most recently indexed tiles come
        /// first.
        /// </summary>
        private class WASAppComparer : IComparer<TileData>
        {
            public int Compare(TileData x, TileData y)
            {
                return y.sort_index.CompareTo(x.sort_index);
            }
        }

        /// <summary>
        /// Copies the dictionary's tiles into sectionData0, sorts them descending, and then writes
        /// each tile's 1-based position and the row's index and title into content_detail. It
        /// relies on GetWASAppList having cleared sectionData0 first.
        /// </summary>
        private void SortDownloadedListData()
        {
            try
            {
                AppsCommonLogger.Debug("SortDownloadedListData");

                int num = 0;
                foreach (KeyValuePair<string, TileData> keyValuePair in DownloadTileDataDictionary)
                {
                    if (!IsDuplicated(keyValuePair.Value?.extra_app_id))
                    {
                        downloadedCategory.sectionData0.Add(keyValuePair.Value);
                    }
                }
                AppsCommonLogger.Debug("SortDownloadedListData downloadedCategory.sectionData0.Count = " + downloadedCategory.sectionData0.Count);

                if (downloadedCategory.sectionData0.Count > 1)
                {
                    // Dictionary enumeration order is not a documented ordering, so the explicit
                    // sort is what fixes the displayed order.
                    downloadedCategory.sectionData0.Sort(new WASAppComparer());
                }

                num = 0;
                if (downloadedCategory.sectionData0.Count > 0)
                {
                    foreach (TileData tileData in downloadedCategory.sectionData0)
                    {
                        AppsCommonLogger.Debug("sortIndex = " + tileData.sort_index + ", appid = " + tileData.extra_app_id);
                        num++;

                        tileData.content_detail.row_position = downloadedCategory.categoryIndex;
                        tileData.content_detail.row_title = downloadedCategory.sectionTitle0;
                        // Positions are 1-based strings that follow the sorted order: the first
                        // tile gets "1".
                        tileData.content_detail.content_position = num.ToString();

                    }
                }

                AppsCommonLogger.Debug("SortDownloadedListData End.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// vconf callback for the app store cache key; node and userData are not used. The rebuild
        /// runs only once app sync has reached Cached, Updated or Removed, so cache writes during
        /// other sync states do not change the row.
        /// </summary>
        public void NeedUpdateDownloadedList(IntPtr node, IntPtr userData)
        {
            try
            {
                AppsCommonLogger.Debug("");

                AppManager.AppSyncStatus appSyncStatus = AppSyncManager.GetAppSyncState();
                if (appSyncStatus == AppManager.AppSyncStatus.Cached ||
                   appSyncStatus == AppManager.AppSyncStatus.Updated ||
                   appSyncStatus == AppManager.AppSyncStatus.Removed)
                {
                    GetWASAppList();
                    OnDownloadedListChangedEvent?.Invoke();
                }
                else
                {
                    AppsCommonLogger.Debug("AppSync not complete,  don't need update downloaded list.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Builds a tile from an app JSON object, which may come from GetAppInfo or a WAS list
        /// item. It returns null for a null object and for the Netflix id when CheckNetflixVisible
        /// is false, and callers skip null tiles.
        /// </summary>
        public TileData GetNewTileData(LitJson.JsonData jsonObj)
        {
            if (jsonObj == null) { AppsCommonLogger.Debug("jsonObj is null, just return "); return null; }

            AppsCommonLogger.Debug("app_title = " + jsonObj["app_title"]?.ToString());
            TileData newAppObj = new TileData();
            newAppObj.extra_app_id = jsonObj["app_id"]?.ToString();

            if (jsonObj["app_id"]?.ToString() == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
            {
                AppsCommonLogger.Debug("Don't show Netflix app!");
                return null;
            }

            newAppObj.title = jsonObj["app_title"]?.ToString();
            newAppObj.type = "VPATDownloadaedAppTile";

            // Built-in apps use the JSON iconPath directly, and every other app gets its thumbnail
            // from GetDownloadAppThumbnail.
            if (BetaTestDataManager.Instance.IsBuiltInApp(newAppObj.extra_app_id))
            {
                newAppObj.focused_icon = jsonObj["iconPath"]?.ToString();
            }
            else
            {
                newAppObj.focused_icon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(jsonObj);
            }
            AppsCommonLogger.Debug("Downloaded list : appid = " + newAppObj.extra_app_id + ", appicon = " + newAppObj.focused_icon);

            // Each flag is false only when its value's string is "0" or "False"
            // (bool.FalseString); any other value, such as "1" or "True", makes it true.
            newAppObj.is_lock = (jsonObj["is_lock"].ToString() == "0" || jsonObj["is_lock"].ToString() == bool.FalseString) ? false : true;
            newAppObj.is_multi_screen2 = (jsonObj["is_multi_screen2"].ToString() == "0" || jsonObj["is_multi_screen2"].ToString() == bool.FalseString) ? false : true;
            newAppObj.is_need_update = (jsonObj["is_need_update"].ToString() == "0" || jsonObj["is_need_update"].ToString() == bool.FalseString) ? false : true;
            newAppObj.is_removable = (jsonObj["is_removable"].ToString() == "0" || jsonObj["is_removable"].ToString() == bool.FalseString) ? false : true;
            newAppObj.is_hidden = (jsonObj["is_hidden"].ToString() == "0" || jsonObj["is_hidden"].ToString() == bool.FalseString) ? false : true;

            // A path containing "/opt/media" marks the app as installed on USB storage.
            if ((jsonObj["app_installed_path"]?.ToString()).IndexOf("/opt/media") > -1)
            {
                newAppObj.is_usb_installed = true;
            }
            else
            {
                newAppObj.is_usb_installed = false;
            }

            newAppObj.is_reinstall = false;

            int i;
            // If app_featured does not parse as an invariant-culture integer, TryParse leaves i at
            // 0, so the tile is treated as not featured.
            int.TryParse(jsonObj["app_featured"].ToString(), global::System.Globalization.NumberStyles.Integer,
                global::System.Globalization.CultureInfo.InvariantCulture, out i);
            newAppObj.app_featured = i;

            // A missing app_size defaults to the string "1".
            newAppObj.app_size = jsonObj["app_size"] != null ? jsonObj["app_size"].ToString() : "1";

            return newAppObj;
        }
        /// <summary>
        /// when intall new app,  call this API to add to downloaded list
        /// </summary>
        /// <param name="installingApp"></param>
        public void AddInsatallApp(TileData installingApp)
        {
            try
            {
                AppsCommonLogger.Debug("AddInsatallApp extra_app_id = " + installingApp.extra_app_id);

                installingApp.InstanceID = downloadedCategory.categoryId + "-0-" + installingApp.extra_app_id;
                installingApp.sort_index = sortIndex;
                AppsCommonLogger.Debug("final sortIndex = " + sortIndex);
                sortIndex++;

                if (DownloadTileDataDictionary.ContainsKey(installingApp.extra_app_id))
                {
                    AppsCommonLogger.Debug("Downloaded list already contain " + installingApp.extra_app_id);
                }
                else
                {
                    AppsCommonLogger.Debug("add to Downloaded list.");
                    DownloadTileDataDictionary.Add(installingApp.extra_app_id, installingApp);
                    // Inserting at the front matches the descending sort, because this index is
                    // higher than any index assigned in the last rebuild.
                    downloadedCategory.sectionData0.Insert(0, installingApp);
                    OnDownloadedListChangedEvent?.Invoke();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Same steps as AddInsatallApp for each tile. Because each new tile is inserted at index
        /// 0, the last new tile in installList ends up first in the row. The event fires once after
        /// the loop, even if every tile was already present.
        /// </summary>
        public void InsatallMultiApp(List<TileData> installList)
        {
            try
            {
                AppsCommonLogger.Debug("InsatallMultiApp");
                foreach (var installingApp in installList)
                {
                    installingApp.InstanceID = downloadedCategory.categoryId + "-0-" + installingApp.extra_app_id;
                    installingApp.sort_index = sortIndex;
                    AppsCommonLogger.Debug("final sortIndex = " + sortIndex);
                    sortIndex++;

                    if (DownloadTileDataDictionary.ContainsKey(installingApp.extra_app_id))
                    {
                        AppsCommonLogger.Debug("Downloaded list already contain " + installingApp.extra_app_id);
                    }
                    else
                    {
                        AppsCommonLogger.Debug("add to Downloaded list.");
                        DownloadTileDataDictionary.Add(installingApp.extra_app_id, installingApp);
                        downloadedCategory.sectionData0.Insert(0, installingApp);
                    }
                }

                OnDownloadedListChangedEvent?.Invoke();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// when remove an app, call this API to remove it from downloaded list
        /// </summary>
        public void RemoveInsatalledApp(string appId)
        {
            try
            {
                AppsCommonLogger.Debug("RemoveInsatalledApp appId = " + appId);
                if (DownloadTileDataDictionary.ContainsKey(appId))
                {
                    AppsCommonLogger.Debug("remove.");
                    DownloadTileDataDictionary.Remove(appId);

                    foreach (var item in downloadedCategory.sectionData0)
                    {
                        if (item.extra_app_id == appId)
                        {
                            AppsCommonLogger.Debug("remove " + appId);
                            downloadedCategory.sectionData0.Remove(item);
                            // Leaving the loop right after Remove keeps the foreach enumerator
                            // from advancing over the changed list, which would throw.
                            break;
                        }
                    }

                    OnDownloadedListChangedEvent?.Invoke();
                }
                else
                {
                    AppsCommonLogger.Debug("This app not shown in Downloaded list.");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("Exception e = " + e.Message);
            }
        }

    }
}
