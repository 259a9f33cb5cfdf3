/*
 * Keeps the user's recent search selections as a newest-first list of JSON items, loaded once from
 * SearchStorage when the singleton is built and written back after each change. Each item holds a
 * search id, title, thumbnail and raw JSON data. The state flag and the items are stored together
 * under one storage key. The items are kept as a JSON string nested inside the outer JSON. While
 * saving is disabled, the readers report nothing and AddItem does nothing. Each change that alters
 * the view fires COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW.
 */
using LitJson;
using LitJson.Extension;
using SearchTextResources;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class RecentSearchSelectionCollection : DataCollectionBase
    {
        /// <summary>
        /// Whether selections are recorded and shown; the constructor's read sets it from storage,
        /// or to true when nothing is stored yet.
        /// </summary>
        private bool enableSaveRecentSearchSelection = false;

        /// <summary>
        /// Cap on how many items are written and returned; the in-memory list itself is not trimmed
        /// to this size.
        /// </summary>
        private const int MAX_DATA_COUNT = 20;

        /// <summary>
        /// Index 0 is the newest selection, because AddItem inserts at the front.
        /// </summary>
        private List<JsonData> recentSearchSelectionDataArray = new List<JsonData>();

        private RecentSearchSelectionCollection()
        {
            SearchLogger.Log();
            ReadRecentSearchData();
        }

        /// <summary>
        /// Built once, when the type is first used, so storage is read a single time for the life
        /// of the process.
        /// </summary>
        private static readonly RecentSearchSelectionCollection instance = new RecentSearchSelectionCollection();

        public static RecentSearchSelectionCollection Instance
        {
            get
            {
                return instance;
            }
        }

        private void ReadRecentSearchData()
        {
            SearchLogger.Log("-----start");

            try
            {
                string recentSearchSelectionString = SearchStorage.Instance.GetItem("recent_search_selection");

                SearchLogger.Log($"recent_search_selection read out : {recentSearchSelectionString}");

                // When nothing has been stored yet, saving is on by default and the list stays
                // empty.
                if (recentSearchSelectionString == "")
                {
                    enableSaveRecentSearchSelection = true;
                    return;
                }

                var json = SafeJson.Parse(JsonHelper.ParseJson(recentSearchSelectionString));
                // bool.TryParse yields false when the value cannot be parsed, so an unreadable
                // state turns saving off.
                bool.TryParse((string)json["state"], out enableSaveRecentSearchSelection);
                // Items were written by WriteData as a JSON string, so they need a second parse to
                // get the array.
                var val = JsonHelper.ParseJson((string)json["items"]);
                if (val.IsArray == false || val.Count <= 0)
                {
                    SearchLogger.Log($"no recent_search_selection in file");
                    return;
                }

                // Guard against appending the stored items a second time into a list that already
                // holds entries.
                if (recentSearchSelectionDataArray.Count > 0)
                {
                    SearchLogger.Log($"has read recent_search_selection before, not need read again");
                    return;
                }

                foreach (JsonData item in val)
                {
                    recentSearchSelectionDataArray.Add(item);
                    // A thumbnail goes back into the image cache only when the lookup returns the
                    // original path unchanged.
                    if (RecentSelectionImageCache.Instance.GetCachedImagePath(item["thumbnail"].ToString()) == item["thumbnail"].ToString())
                    {
                        RecentSelectionImageCache.Instance.AddImage(item["thumbnail"].ToString(), true);
                    }
                    SearchLogger.Log($"recent title: {item["title"].ToString()}");
                    SearchLogger.Log($"recent thumbnail: {item["thumbnail"].ToString()}");
                    SearchLogger.Log($"recent rawData: {item["rawData"].ToString()}");
                }
            }
            catch (global::System.Exception e)
            {
                // A parse failure keeps whatever items and flag were set before the exception,
                // rather than clearing them.
                SearchLogger.Log($"Catch Exception : {e}");
                return;
            }
            SearchLogger.Log($"-----end, recentSearchSelectionDataArray.count = {recentSearchSelectionDataArray.Count.ToString()}");
        }

        private void WriteData()
        {
            SearchLogger.Log();
            string itemsString = "";
            string dataString = "";
            if (recentSearchSelectionDataArray.Count > 0)
            {
                JsonData items = new JsonData();
                items.SetJsonType(JsonType.Array);
                // Only the first 20 items, which are the newest, are persisted; with 23 in memory,
                // items 20 to 22 are dropped from storage.
                int count = (recentSearchSelectionDataArray.Count > MAX_DATA_COUNT) ? MAX_DATA_COUNT : recentSearchSelectionDataArray.Count;
                for (int i = 0; i < count; i++)
                {
                    items.Add(recentSearchSelectionDataArray[i]);
                }

                itemsString = items.Convert2Json();
            }

            // The state is written even when the list is empty, in which case items is an empty
            // string, so the on/off choice survives restarts.
            JsonData data = new JsonData();
            {
                data["state"] = enableSaveRecentSearchSelection;
                data["items"] = itemsString;
            }
            dataString = data.Convert2Json();

            SearchLogger.Log("storage set item");
            SearchStorage.Instance.SetItem("recent_search_selection", dataString);
        }

        public int GetRecentSearchDataCount()
        {
            if (!enableSaveRecentSearchSelection)
            {
                return 0;
            }
            // Reports 0 while saving is disabled, otherwise the list size capped at 20, matching
            // what GetRecentSearchSelectionDataList draws from.
            return (recentSearchSelectionDataArray.Count <= MAX_DATA_COUNT) ? recentSearchSelectionDataArray.Count : MAX_DATA_COUNT;
        }

        public List<object> GetRecentSearchSelectionDataList()
        {
            SearchLogger.Log();

            List<object> retList = new List<object>();

            int recentSelectionCount = (recentSearchSelectionDataArray.Count > MAX_DATA_COUNT) ? MAX_DATA_COUNT : recentSearchSelectionDataArray.Count;

            if (!enableSaveRecentSearchSelection || recentSelectionCount == 0)
            {
                return retList;
            }
            for (int i = 0; i < recentSelectionCount; i++)
            {
                SearchLogger.Log($"----- : {recentSearchSelectionDataArray[i]}");
                SearchLogger.Log($"----- : {recentSearchSelectionDataArray[i]["rawData"].ToString()}");
                // Each item's rawData string is parsed again here, and its type picks the model
                // class.
                var rawData = SafeJsonElement.Parse(recentSearchSelectionDataArray[i]["rawData"].ToString());
                SearchLogger.Log($"----- : {rawData.ToPrettyJsonString()}");
                string type = (string)rawData["type"];
                SearchLogger.Log($"-----type : {type}");
                BaseModel model = null;
                switch (type)
                {
                    case "umd_movie":
                    case "umd_show":
                        model = new RecentProgramModel(rawData);
                        break;
                    case "app":
                        model = new RecentAppsModel(rawData);
                        break;
                    case "art":
                    case "ambient":
                        model = new RecentLifeStyleModel(rawData);
                        break;
                    case "game_hub":
                        model = new RecentGameModel(rawData);
                        break;
                    // Unknown types produce no model and are skipped without an error.
                    default:
                    break;
                }

                if (model != null)
                {
                    retList.Add(model);
                }
            }

            // The clear-all button is appended after the models whenever at least one item exists,
            // even if every item was skipped as an unknown type.
            SearchOptionModel searchOptionModel = new SearchOptionModel();
            searchOptionModel.viewType = 20001;
            searchOptionModel.text = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
            searchOptionModel.imageUrl = ResourceManager.ICON_DELETE_RECENT_KEYWORD;
            searchOptionModel.name = "deleteRsButton";
            SearchLogger.Log("Add Button: " + searchOptionModel.name);
            retList.Add(searchOptionModel);

            return retList;
        }

        public void AddItem(string search_id, string type, string title, string thumbnail, string itemData)
        {
            SearchLogger.Log();

            if (!enableSaveRecentSearchSelection)
            {
                return;
            }

            // Only these six types are recorded, the same ones that
            // GetRecentSearchSelectionDataList can turn into models.
            if (type != "umd_movie" &&
                type != "umd_show" &&
                type != "app" &&
                type != "art" &&
                type != "ambient" &&
                type != "game_hub")
            {
                return;
            }

            // remove the same data
            foreach (var item in recentSearchSelectionDataArray)
            {
                SearchLogger.Log($"search_id = {item["search_id"]?.ToString()}, title = {item["title"].ToString()}");
                // An earlier copy is matched by search_id when the stored item has one, otherwise
                // by title; only the first match is removed. Example: with A,B,C stored, adding B
                // gives B,A,C.
                if ((item["search_id"] == null && title == item["title"].ToString())
                    || (item["search_id"] != null && search_id == item["search_id"].ToString()))
                {
                    // Removing inside the foreach is followed at once by break, so the enumerator
                    // is never advanced after the list has changed.
                    recentSearchSelectionDataArray.Remove(item);
                    break;
                }
            }

            SearchLogger.Log($"Recent Item Added - rawData: {itemData}");
            try
            {
                JsonData newItem = new JsonData();
                newItem["search_id"] = search_id;
                newItem["title"] = title;
                newItem["thumbnail"] = thumbnail;
                newItem["rawData"] = itemData;
                RecentSelectionImageCache.Instance.AddImage(thumbnail, true);
                // New items go to the front, so the newest ones fall inside the 20 that are
                // persisted.
                recentSearchSelectionDataArray.Insert(0, newItem);

                WriteData();

                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW);
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log($"Catch Exception : {e}");
            }
        }

        public void ClearAllData()
        {
            SearchLogger.Log();
            recentSearchSelectionDataArray.Clear();

            // Saving is left as it was; only the items are cleared and persisted.
            WriteData();
        }

        public void EnableSaveRecentSearchSelection()
        {
            enableSaveRecentSearchSelection = true;
            WriteData();
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW);
        }

        public void DisableSaveRecentSearchSelection()
        {
            enableSaveRecentSearchSelection = false;
            // Disabling also discards the stored history, so turning saving on again later starts
            // with an empty list.
            recentSearchSelectionDataArray.Clear();

            WriteData();
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW);
        }

        public bool GetRecentSearchSelectionSate()
        {
            return enableSaveRecentSearchSelection;
        }
    }
}
