/*
 * Fetches the home screen's category rows from the server and rebuilds the shared category map
 * from the response. GetMainCategoryData only starts the request. The singleton's constructor
 * subscribes OnMainDataReady to the ready event, and that handler checks the response status
 * fields before passing the "rsp" node to ParseMainData. ParseMainData clears
 * AppsHomeData.Instance.AppsData and refills it in response order. For some known ids it reuses
 * category objects held by other managers' singletons; for the rest it builds new AppsCategoryData
 * with tiles from CreateSectionData. Outcomes are reported to other code through EventMediator
 * events, not return values.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tizen.Applications;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Main data manager.
    /// </summary>
    public class MainCategoryManager
    {
        /// <summary>
        /// Created when the class is first used, so the constructor's event subscription runs
        /// exactly once; responses that arrive before any static member of this class is touched
        /// have no handler here.
        /// </summary>
        private static MainCategoryManager instance = new MainCategoryManager();
        /// <summary>
        /// MainCategoryManager construct function.
        /// </summary>
        private MainCategoryManager()
        {
            AppsCommonLogger.Debug();
            // Results reach this class only through this event, because GetMainCategoryData
            // returns nothing.
            EventMediator.On("EVENT_MAIN_DATA_READY", OnMainDataReady);
        }

        /// <summary>
        /// MainCategoryManager instance.
        /// </summary>
        public static MainCategoryManager Instance 
        { 
            get 
            { 
                return instance; 
            } 
        }

        /// <summary>
        /// Get main category data.
        /// </summary>
        public void GetMainCategoryData()
        {
            try
            {
                AppsCommonLogger.Debug("Start to request Main data.");
                // Only issues the request; the parsed data is handled in OnMainDataReady when
                // EVENT_MAIN_DATA_READY fires. Exceptions raised while issuing the request are
                // logged and swallowed, so callers get no failure signal.
                AppsCommonServerAPI.GetInstance().GetMainData();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Processing main data if main data ready.
        /// </summary>
        private void OnMainDataReady(object obj)
        {
            AppsCommonLogger.Debug("OnMainDataReady");
            try
            {
                // A payload that is not JsonData raises EVENT_UPDATE_DOWNLOADED_LIST. The status
                // failures checked below only log and return, without raising any event.
                JsonData jsonObj = obj as JsonData;
                if (jsonObj == null)
                {
                    AppsCommonLogger.Error("Main data is empty,  just return!");
                    EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_LIST", null);
                    return;
                }
                AppsCommonLogger.Debug("jsonObj" + jsonObj.ToString());
                // Checks run in order: missing data or status "503", then a top-level stat of
                // "fail", then data.rsp.stat "fail". An exception anywhere in these steps is
                // caught below and only logged, so no completion event follows.
                if (jsonObj["data"] == null || jsonObj["status"].ToString().Equals("503"))
                {
                    AppsCommonLogger.Error("Service Unavailable: Back-end server is at capacity." + jsonObj["status"]?.ToString());
                    return;
                }
                if (jsonObj["stat"] != null && "fail" == jsonObj["stat"].ToString())
                {
                    AppsCommonLogger.Error("can't access to server,stat:" + jsonObj["stat"]?.ToString());
                    return;
                }
                if (jsonObj["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    AppsCommonLogger.Error("server data error ");
                    return;
                }
                // ParseMainData returns nonzero only for an empty "categories" array. Exceptions
                // inside it still return 0, so the completion event can follow a partly filled
                // map.
                if (ParseMainData(jsonObj["data"]["rsp"]) != 0)
                {
                    EventMediator.Trigger("EVENT_NO_MAIN_CONTENT_DATA", null);
                    return;
                }
                EventMediator.Trigger("EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE", null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception ex : " + e);
            }
        }

        /// <summary>
        /// Parse main data.
        /// </summary>
        private int ParseMainData(JsonData jsonObject)
        {
            AppsCommonLogger.Debug("ParseMainData");
            // ret is returned only for an empty categories array. Every other path, including a
            // null argument or a caught exception, ends at return 0.
            int ret = -1;
            try
            {
                AppsCommonLogger.Debug("jsonObject:" + jsonObject);
                if (jsonObject != null)
                {
                    JsonData Categoires = jsonObject["categories"];
                    // This return comes before the Clear below, so an empty response leaves the
                    // previous AppsData in place.
                    if (Categoires.Count == 0)
                    {
                        AppsCommonLogger.Error("categories is empty");
                        return ret;
                    }

                    // The map is rebuilt from scratch on each parsed response; an exception
                    // partway through the loop leaves only the categories added before it.
                    AppsHomeData.Instance.AppsData.Clear();
                    // The index is 1-based because it is incremented before use: the first
                    // category gets "1", the third "3". It is stored as a string and also passed
                    // to CreateSectionData as the row position.
                    int categoryIndex = 0;
	                foreach (JsonData categoryObj in Categoires)
	                {
                        categoryIndex++;
		                string categoryId = categoryObj["id"]?.ToString();
                        AppsCommonLogger.Debug("categoryId = " + categoryId);
                        AppsCommonLogger.Debug("categoryTitle = " + categoryObj["title"]?.ToString());
                        BasicAppsCollection basicAppsCollection;
                        // This category is stored under the key "RECOMMENDED" using
                        // RecommendedListManager's shared category object. Its section title is a
                        // localized string, while the server title and the raw category JSON go to
                        // BasicAppsCollection.
                        if (categoryId == "PROVIDEDBYQUAVILOR")
                        {
                            RecommendedListManager.Instance.recommendedCategory.sectionTitle0 = AppsLanguageResources.GetText("TV_SID_RECOMMENDED_ABBR_W9");
                            RecommendedListManager.Instance.recommendedCategory.categoryIndex = categoryIndex.ToString();
                            basicAppsCollection = BasicAppsCollection.Instance;
                            basicAppsCollection.BasicAppsTitle = categoryObj["title"] == null ? null : categoryObj["title"].ToString();
                            BasicAppsCollection.Instance.SavedBasicAppsServerData = categoryObj;
                            categoryId = "RECOMMENDED";
                            AppsCommonLogger.Debug("Add Recommended & Provide by Quavilor list.");
                            AppsHomeData.Instance.AppsData.Add(categoryId, RecommendedListManager.Instance.recommendedCategory);
                        }
                        else if (categoryId == "POPULAR_THIS_WEEK")
                        {
                            AppsCommonLogger.Debug("Add Popular This Week list.");
                            // For this id and for DOWNLOADED, only id, index and title are written
                            // on the other manager's category object. Its existing sectionData0 is
                            // kept and only its count is logged; no tiles are added here.
                            PopularThisWeekDataManager.Instance.PopularThisWeekCategory.categoryId = categoryId;
                            PopularThisWeekDataManager.Instance.PopularThisWeekCategory.categoryIndex = categoryIndex.ToString();
                            PopularThisWeekDataManager.Instance.PopularThisWeekCategory.sectionTitle0 = categoryObj["title"] == null ? null : categoryObj["title"].ToString();
                            AppsCommonLogger.Debug("data.count : " + PopularThisWeekDataManager.Instance.PopularThisWeekCategory.sectionData0.Count.ToString());
                            AppsHomeData.Instance.AppsData.Add(categoryId, PopularThisWeekDataManager.Instance.PopularThisWeekCategory);
                        }
                        else if (categoryId == "EDITORSCHOICE")
                        {
                            AppsCommonLogger.Debug("Add Editor Choice list.");
                            EditorChoiceDataManager.Instance.editorChoiceCategroy.categoryId = categoryId;
                            EditorChoiceDataManager.Instance.editorChoiceCategroy.categoryType = "VPATAppContentTile";
                            EditorChoiceDataManager.Instance.editorChoiceCategroy.categoryIndex = categoryIndex.ToString();
                            EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionTitle0 = categoryObj["title"] == null ? null : categoryObj["title"].ToString();
                            // The editor's choice tile list is emptied, or created when null, so
                            // the row is registered with no items; this method does not read the
                            // category's items.
                            if (EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0 == null)
                            {
                                EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0 = new List<TileData>();
                            }
                            else
                            {
                                EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0.Clear();
                            }
                            AppsCommonLogger.Debug("EditorChoiceList.Count : " + EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0.Count.ToString());
                            AppsHomeData.Instance.AppsData.Add(categoryId, EditorChoiceDataManager.Instance.editorChoiceCategroy);
                        }
                        else if (categoryId == "DOWNLOADED")
                        {
                            AppsCommonLogger.Debug("Add Download list.");
                            WASAppListManager.Instance.downloadedCategory.categoryId = categoryId;
                            WASAppListManager.Instance.downloadedCategory.sectionTitle0 = categoryObj["title"] == null ? null : categoryObj["title"].ToString();
                            WASAppListManager.Instance.downloadedCategory.categoryIndex = categoryIndex.ToString();
                            AppsCommonLogger.Debug(categoryId + " data count = " + WASAppListManager.Instance.downloadedCategory.sectionData0.Count.ToString());
                            AppsHomeData.Instance.AppsData.Add(categoryId, WASAppListManager.Instance.downloadedCategory);
                        }
                        else if (categoryId == "GROUPCONTENT" || categoryId == "GENRE")
                        {
                            // GROUPCONTENT and GENRE share one path. Each gets a fresh category
                            // with tiles from CreateSectionData, and the two differ only in
                            // categoryType and in how their tiles are typed.
                            AppsCategoryData categoryData = new AppsCategoryData();
                            categoryData.categoryId = categoryId;
                            categoryData.categoryIndex = categoryIndex.ToString();
                            if (categoryId == "GROUPCONTENT") {
                                AppsCommonLogger.Debug("Add Group list.");
                                categoryData.categoryType = "VPATGroupContentTile";
                            }
                            else {
                                AppsCommonLogger.Debug("Add Genre list.");
                                categoryData.categoryType = "VPATGenreContentTile";
								}
                            categoryData.sectionTitle0 = categoryObj["title"]?.ToString();
                            categoryData.sectionData0 = CreateSectionData(categoryId, categoryObj, categoryIndex);
                            AppsHomeData.Instance.AppsData.Add(categoryId, categoryData);
                        }
                        else
                        {
                            // Any other id becomes an app-tile row built the same way; the id is
                            // used as the map key unchanged.
                            AppsCommonLogger.Debug("Add " + categoryObj["title"] + " list.");
                            AppsCategoryData categoryData = new AppsCategoryData();
                            categoryData.categoryId = categoryId;
                            categoryData.categoryIndex = categoryIndex.ToString();
                            categoryData.categoryType = "VPATAppContentTile";
                            categoryData.sectionTitle0 = categoryObj["title"]?.ToString();
                            categoryData.sectionData0 = CreateSectionData(categoryId, categoryObj, categoryIndex);
                            AppsHomeData.Instance.AppsData.Add(categoryId, categoryData);
                        }
	                }
	            }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception ex : " + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Create section data.
        /// </summary>
        private List<TileData> CreateSectionData(string categoryId, JsonData categoryObj, int listIndex)
        {
            // A list is returned in every case. It is empty when items is empty, and partly filled
            // if an exception stops the loop.
            List<TileData> sectionDataList = new List<TileData>();
            try
            {
                AppsCommonLogger.Debug("CreateSectionData categoryId = " + categoryId);
                JsonData jsonItems = categoryObj["items"];
                if (jsonItems.Count <= 0)
                {
                    AppsCommonLogger.Error("CreateSectionData jsonItems is empty");
                    return sectionDataList;
                }
                // The position counter advances for every item, including ones skipped later, so
                // positions follow the server order. If item 2 is a hidden Netflix tile, the
                // remaining tiles carry content_position "1" and "3".
                int index = 0;
	            foreach (JsonData jsonObj in jsonItems)
	            {
                    index++;
                    TileData sectionItem = new TileData();
                    sectionItem.content_detail.row_position = listIndex.ToString();
                    sectionItem.content_detail.row_title = categoryObj["title"]?.ToString();
                    sectionItem.content_detail.content_position = index.ToString();
                    AppsCommonLogger.Debug("row_position & row_title & content_position : " + sectionItem.content_detail.row_position + " & "  + sectionItem.content_detail.row_title + " & " + sectionItem.content_detail.content_position);
                    // Group and genre items are read from "categoryId", "subtitle" and
                    // "thumbnail". App items are read from "id", "screenshot" and the icon fields
                    // instead.
                    if (categoryId == "GROUPCONTENT" || categoryId == "GENRE")
                    {
                        sectionItem.extra_app_id = jsonObj["categoryId"]?.ToString();
                        sectionItem.title = jsonObj["title"]?.ToString();
                        sectionItem.subtitle = jsonObj["subtitle"]?.ToString();
                        if(categoryId == "GROUPCONTENT") {
                            sectionItem.type = "VPATGroupContentTile";
                        }
                        else {
                            sectionItem.type = "VPATGenreContentTile";
                        }
                        // The instance id joins the row id, "-0-" and the item id. For example,
                        // row "GENRE" with item categoryId "12" gives "GENRE-0-12".
                        sectionItem.InstanceID = categoryId + "-0-" + sectionItem.extra_app_id;
                        sectionItem.extension.appicon = jsonObj["thumbnail"]?.ToString();
                    }
                    else
                    {
                        sectionItem.extra_app_id = jsonObj["id"]?.ToString();
                        sectionItem.title = jsonObj["title"]?.ToString();
                        // is_installed keeps the TileData default unless WasWrapper reports the
                        // app as installed.
                        if(WasWrapper.IsInstalledApp(sectionItem.extra_app_id)) {
                            sectionItem.is_installed = true;
                        }
                        sectionItem.type = "VPATAppContentTile";
                        sectionItem.InstanceID = categoryId + "-0-" + sectionItem.extra_app_id;
                        // The focused icon is built from the screenshot URL, while the app icon
                        // below comes from the icon fields.
                        sectionItem.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentThumbnail, jsonObj["screenshot"]?.ToString());
                        AppsCommonLogger.Debug("jsonObj['icon'] = " + jsonObj["icon"]?.ToString() + ", icon_r : "+ jsonObj["icon_r"]?.ToString());
                        // icon_r takes precedence over icon. Its {w} and {h} placeholders are
                        // replaced directly with APPICON_W and APPICON_H, whereas icon goes
                        // through GetReplacedThumbnailUrl.
                        if(jsonObj["icon_r"] != null) {
                            sectionItem.extension.appicon = jsonObj["icon_r"].ToString().Replace("{w}", AppsCommonDefine.APPICON_W).Replace("{h}", AppsCommonDefine.APPICON_H);
                        }
                        else if (jsonObj["icon"] != null){
                            sectionItem.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon, jsonObj["icon"].ToString());
                        }

                        // This check reads "app_id", while extra_app_id came from "id". A matching
                        // tile is built in full and then skipped, so it never reaches the list.
                        if (jsonObj["app_id"]?.ToString() == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible())
                        {
                            AppsCommonLogger.Debug("Don't show Netflix app!");
                            continue;
                        }
                    }
                    sectionDataList.Add(sectionItem);
                }

                // The logged count excludes skipped tiles, so it can be lower than the number of
                // items in the response.
                AppsCommonLogger.Debug(categoryId + " data count = " + sectionDataList.Count.ToString());
            }
            catch(Exception e)
            {
                AppsCommonLogger.Error("Exception ex : " + e.Message);
            }
            return sectionDataList;
        }
    }
}
