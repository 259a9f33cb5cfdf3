/*
 * Keeps the comma-joined category and genre ID strings that ListItemCollection last loaded and
 * checks fresh server responses against them. The shared instance subscribes to the validation
 * event in its constructor. Each event payload is parsed in a continuation on the UI task
 * scheduler. When the CATEGORY or GENRE IDs in a payload differ from the cached string, the new
 * items go into GroupContentDataList or GenreDataList and a refresh event is raised with the type.
 * The cached strings change only through the two setters, never when a refresh is raised.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using LitJson;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Derives from ViewModelBase, whose SetProperty backs the two list setters; the shared
    /// instance is created with no view.
    /// </summary>
    public class MainCategoryIDManager : ViewModelBase
    {
        //keep the last categoryID of refreshed Group or Genre page
        private string CachedGroupCategoryID;
        /// <summary>
        /// Both cached strings start null, so the first response of either type always differs from
        /// the cache and triggers a refresh if it has items.
        /// </summary>
        private string CachedGenreCategoryID;

        /// <summary>
        /// Created eagerly with a null view, which also registers the event handler for this
        /// instance when the class is first used.
        /// </summary>
        private static MainCategoryIDManager instance = new MainCategoryIDManager(null);
        public static MainCategoryIDManager Instance
        {
            get
            {
                return instance;
            }
        }

        //save the new requested Group Content item list 
        //[{item0:[], item1[] ....}]
        private List<List<object>> groupContentDataList = new List<List<object>>();
        /// <summary>
        /// After a refresh this holds exactly one inner list: OnParseNewRequestedServerData clears
        /// it and adds the new items, changing the list in place without going through this setter.
        /// </summary>
        public List<List<object>> GroupContentDataList
        {
            get
            {
                return groupContentDataList;
            }
            set
            {
                SetProperty(ref groupContentDataList, value);
            }
        }

        //save the new requested Genre Content item list
        private List<List<object>> genreDataList = new List<List<object>>();
        /// <summary>
        /// Same layout as GroupContentDataList, filled with GENRE items.
        /// </summary>
        public List<List<object>> GenreDataList
        {
            get
            {
                return genreDataList;
            }
            set
            {
                SetProperty(ref genreDataList, value);
            }
        }

        //register the event handler 
        public MainCategoryIDManager(IBaseView view) : base(view)
        {
            AppsLogger.Log("");
            // The subscription is made per constructed instance; Instance is the one created by
            // the static field.
            EventMediator.On("EVENT_VERIFY_VALIDATION_OF_CATEGORY_ID", OnParseNewRequestedServerData);
        }

        /// <summary>
        /// Receives the string built by ListItemCollection.Parse, such as "A,B,"; it is compared
        /// verbatim, so the same IDs in a different order count as a change.
        /// </summary>
        public void SetCachedGroupCategoryID(string categoryID)
        {
            CachedGroupCategoryID = categoryID;
            AppsLogger.Log("CachedGroupCategoryID = " + CachedGroupCategoryID);
        }

        public void SetCachedGenreCategoryID(string categoryID)
        {
            CachedGenreCategoryID = categoryID;
            AppsLogger.Log("CachedGenreCategoryID = " + CachedGenreCategoryID);
        }

        //check if the category ids are the same as cached ids for verification of Group or Genre page
        private void OnParseNewRequestedServerData(object obj)
        {
            try
            {
                // The started task only logs; the real work is its continuation, which runs on the
                // UI scheduler, so the list changes and the refresh trigger happen on the UI
                // thread.
                Task.Factory.StartNew(() => {

                    AppsLogger.Log("");

                }).ContinueWith((t) =>
                {
                    AppsLogger.Log("OnParseNewRequestedServerData start.");
                    JsonData jsonObj_ = obj as JsonData;
                    if (jsonObj_ != null)
                    {
                        // Proceeds only when data.rsp exists, its stat is not "fail" and a
                        // categories member is present; otherwise nothing changes.
                        if (jsonObj_["data"] != null && jsonObj_["data"]["rsp"] != null &&
                            (((jsonObj_["data"]["rsp"])["stat"]).ToString()) != "fail" && jsonObj_["data"]["rsp"]["categories"] != null)
                        {
                            JsonData jsonObjCategories = jsonObj_["data"]["rsp"]["categories"];
                            // An empty categories array ends the continuation early, skipping the
                            // closing log line.
                            if (jsonObjCategories.Count <= 0)
                            {
                                AppsLogger.Log("categories is empty");
                                return;
                            }

                            //for category or genre page
                            foreach (JsonData jsonObj in jsonObjCategories)
                            {
                                string categoryType = "";
                                string tmpNewCategoryID = "";
                                List<object> categoryDataList = new List<object>();
                                //check "CATEGORY" or "GENRE"
                                if (jsonObj["type"] != null)
                                {
                                    // Entries of any other type are skipped; only CATEGORY and
                                    // GENRE have a cache to compare against.
                                    if (((jsonObj["type"]).ToString()) == "CATEGORY" || ((jsonObj["type"]).ToString()) == "GENRE")
                                    {
                                        //cache the Group or Genre data
                                        categoryType = (jsonObj["type"]).ToString();
                                        AppsLogger.Log("categoryType = " + categoryType);
                                        JsonData jsonItems = jsonObj["items"];
                                        // An empty items array returns from the whole
                                        // continuation, so category entries after it in the same
                                        // response are not examined.
                                        if (jsonItems.Count <= 0)
                                        {
                                            AppsLogger.Log("jsonItems is empty");
                                            return;
                                        }

                                        foreach (JsonData item in jsonItems)
                                        {
                                            // Builds each item with the same fields as the
                                            // CATEGORY/GENRE branch of
                                            // ListItemCollection.ConvertModelData.
                                            ListItemModel data = new ListItemModel();
                                            data.ItemType = ListItemModel.ModelType.ModelType_None;

                                            if (item["categoryId"] != null)
                                            {
                                                data.Id = (item["categoryId"]).ToString();
                                            }

                                            if (item["thumbnail"] != null)
                                            {
                                                data.Thumbnail = (item["thumbnail"]).ToString();
                                            }

                                            if (item["title"] != null)
                                            {
                                                data.MainText = ((item["title"]).ToString());
                                            }

                                            if (item["subtitle"] != null)
                                            {
                                                data.SubText = ((item["subtitle"]).ToString());
                                            }

                                            // Leaving ACCELERATOR out of both the list and the ID
                                            // string mirrors ListItemCollection, so an unchanged
                                            // category set yields an identical string.
                                            if (categoryType == "CATEGORY" && data.Id == "ACCELERATOR")
                                            {
                                                AppsLogger.Log("There is no Preview function in Next Home, we need remove the Content Preview category from Apps!");
                                            }
                                            else
                                            {
                                                // Uses the same "id," per item format as the cache,
                                                // for example "A,B,".
                                                tmpNewCategoryID += data.Id + ",";
                                                categoryDataList.Add(data);
                                            }

                                        }

                                        //refresh the Group or Genre list if the categories are refreshed
                                        AppsLogger.Log("newCategoryID = " + tmpNewCategoryID);
                                        AppsLogger.Log("categoryDataList.Count = " + categoryDataList.Count);
                                        // A refresh needs both a different ID string and at least
                                        // one kept item, so a list whose items were all filtered
                                        // out never replaces the stored data.
                                        if (categoryType == "CATEGORY" && tmpNewCategoryID != CachedGroupCategoryID
                                            && categoryDataList.Count > 0)
                                        {
                                            AppsLogger.Log("Need refresh Group Content list.");
                                            //save the Group Content categories ID to dataList
                                            GroupContentDataList.Clear();
                                            GroupContentDataList.Add(categoryDataList);
                                            //refresh the Group content list page
                                            EventMediator.Trigger("EVENT_REFRESH_GROUP_GENRE_LIST", categoryType);
                                        }
                                        else if (categoryType == "GENRE" && tmpNewCategoryID != CachedGenreCategoryID
                                            && categoryDataList.Count > 0)
                                        {
                                            AppsLogger.Log("Need refresh Genre list.");
                                            //save the Genre categories ID to dataList
                                            GenreDataList.Clear();
                                            GenreDataList.Add(categoryDataList);
                                            //refresh the Genre list page
                                            EventMediator.Trigger("EVENT_REFRESH_GROUP_GENRE_LIST", categoryType);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    AppsLogger.Log("OnParseNewRequestedServerData end.");

                }, UITaskSchedulerService.Instance.GetUITaskScheduler()); // ui thread
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }
    }
}
