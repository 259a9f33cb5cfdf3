/*
 * Backs a paged group (category) view of apps. FetchData compares the requested category and page
 * with the state kept from the last parsed response, then either sends a server request or redraws
 * from data it already holds. The server's reply comes back through the EVENT_GROUP_DATA_READY
 * handler Parse, which drops replies whose id is not the latest request id. Parse rebuilds the
 * collection with that page's items, updates the page counters, and calls UpdateDataList.
 * UpdateDataList turns the chosen UpdateType into a change to DataList and a view event.
 */
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    internal class MainGroupViewModel : ViewModelBase
    {
        private string groupTitle = "";
        private string categoryID = "";
        private string requestID = "";
        /// <summary>
        /// The paging counters stay -1 until a reply that carries "lastPage" is parsed. FetchData
        /// also resets them to -1 when it switches category.
        /// </summary>
        private int lastPage = -1;
        private int currentPage = -1;
        private int totalApps = -1;
        private bool isFetching = false;
        /// <summary>
        /// Chosen in FetchData and, in one case, overridden in Parse. It decides how UpdateDataList
        /// changes DataList and which event it raises.
        /// </summary>
        enum UpdateType {
            NoData,
            NewData,
            AddData,
            ExistData,
        }
        private UpdateType updateType = UpdateType.NewData;

        public string GroupTitle
        {
            get { return groupTitle; }

            set
            {
                SetProperty(ref groupTitle, value);
            }
        }

        /// <summary>
        /// Holds only the items from the most recent reply, because Parse clears it before
        /// converting items.
        /// </summary>
        private ListItemCollection collection;

        private List<object> dataList = new List<object>();
        public List<object> DataList
        {
            get { return dataList; }

            set
            {
                SetProperty(ref dataList, value);
            }
        }

        /// <summary>
        /// Set to true after the first reply that matches the current request. Nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool bDataReady = false;

        public string CategoryID
        {
            get { return categoryID; }
        }

        public int CurrentPage
        {
            get { return currentPage; }
        }

        public int LastPage
        {
            get { return lastPage; }
        }
        public int TotalApps
        {
            get { return totalApps; }
        }

        public bool IsFetching
        {
            get { return isFetching; }
        }

        public bool BDataReady
        {
            get { return bDataReady; }
        }

        public MainGroupViewModel(IBaseView view)
            : base(view)
        {
            AppsLogger.Log("");

            collection = new ListItemCollection(categoryID, null);

            EventMediator.On("EVENT_GROUP_DATA_READY", Parse);
            EventMediator.On("EVENT_REQUEST_FAILED", OnRequestFailed);
        }

        public void FetchData(string categoryID,int page,int perPage)
        {
            AppsLogger.Log("page = " + page);
            // Rejects pages past the known last page for the current category, but page 1 is
            // always let through. Example: with lastPage 3, page 4 of the same category returns
            // here. While lastPage is still -1, any page above -1 other than 1 is rejected.
            if (page > LastPage && page != 1 && categoryID.Equals(this.categoryID))
            {
                AppsLogger.Log("page over range:" + page + ",LastPage:" + LastPage);
                return;
            }

            // A different category, or no page parsed yet, starts over with NewData. Example:
            // after page 1 of category A is parsed, currentPage is 1. Then FetchData("A", 2, n) is
            // AddData, and FetchData("A", 1, n) takes the exist branch.
            if (!this.categoryID.Equals(categoryID) || currentPage == -1)
            {
                AppsLogger.Log("New category");
                updateType = UpdateType.NewData;
                lastPage = -1;
                currentPage = -1;
                totalApps = -1;
            }
            else if (this.categoryID.Equals(categoryID) && page > currentPage)
            {
                AppsLogger.Log("add APP data");
                updateType = UpdateType.AddData;
            }
            else if (this.categoryID.Equals(categoryID) && page <= currentPage)
            {
                // A page at or below currentPage is not requested again. The view is redrawn from
                // the DataList it already has, or shown as empty when no apps were reported.
                AppsLogger.Log("APP data exist");
                if (totalApps <= 0)
                {
                    updateType = UpdateType.NoData;
                }
                else
                {
                    updateType = UpdateType.ExistData;
                }

                UpdateDataList();
                return;
            }
            // The category is stored only when a request is actually sent. The remembered request
            // id lets Parse and OnRequestFailed ignore results from older requests.
            this.categoryID = categoryID;
            isFetching = true;
            requestID = ServerAPI.GetInstance().GetGroupData(categoryID, page, perPage);
        }

        public void CancelFetch()
        {
            isFetching = false;
            ServerAPI.GetInstance().CancelRequest(CommonDefines.ViewType.eGroupView);
        }

        private void Parse(object obj)
        {
            AppsLogger.Log("");
            var jsonObject = obj as LitJson.JsonData;
            if (jsonObject != null)
            {
                // Stale replies are dropped here, before any state changes.
                if (requestID != jsonObject["id"].ToString())
                {
                    return;
                }

                collection.Clear();
                if (jsonObject["data"]["rsp"]["title"] != null)
                {
                    GroupTitle = (string)jsonObject["data"]["rsp"]["title"];
                }
                AppsLogger.Log("groupTitle = " + groupTitle);
                // The page, lastPage and total counters are read only when "lastPage" is present.
                // Otherwise they keep their previous values, which are -1 after a NewData reset,
                // so the check below then chooses NoData.
                if (jsonObject["data"]["rsp"]["apps"][0]["lastPage"] != null)
                {
                    currentPage = int.Parse(jsonObject["data"]["rsp"]["apps"][0]["page"].ToString(), CultureInfo.InvariantCulture);
                    lastPage = int.Parse(jsonObject["data"]["rsp"]["apps"][0]["lastPage"].ToString(), CultureInfo.InvariantCulture);
                    totalApps = int.Parse(jsonObject["data"]["rsp"]["apps"][0]["total"].ToString(), CultureInfo.InvariantCulture);
                    AppsLogger.Log("currentPage = " + currentPage + " ,lastPage= " + lastPage + " ,totalApps:" + totalApps);
                }

                foreach (LitJson.JsonData jsonapp in jsonObject["data"]["rsp"]["apps"][0]["items"])
                {
                    ConvertData(jsonapp);
                }

                AppsLogger.Log("categoryID = " + categoryID + ",currentPage = " + currentPage);
                // NoData overrides the NewData or AddData that FetchData chose. Otherwise that
                // choice is kept.
                if (totalApps <= 0)
                {
                    updateType = UpdateType.NoData;
                }

                UpdateDataList();
                foreach (ListItemModel model in (List<object>)collection.GetDataList())
                {
                    AppsLogger.Log("id = " + model.Id);
                    AppsLogger.Log("title = " + model.MainText);
                    AppsLogger.Log("icon_r = " + model.Icon);
                }

                // Fetching is cleared only after UpdateDataList has raised its view event.
                isFetching = false;
                bDataReady = true;
            }
        }
        private void ConvertData(LitJson.JsonData jsonObj)
        {
            string actionType = "GROUP_APP";
            // Items in categories whose id contains "GAMERPACK" get a DEEPLINK action instead of
            // GROUP_APP. The current page, already updated by Parse, is passed into each item.
            if (categoryID.Contains("GAMERPACK"))
            {
                actionType = "DEEPLINK";
            }
            ListItemModel listItem = ListItemCollection.ConvertModelData(jsonObj, actionType, currentPage);
            if (listItem != null)
            {
                collection.AddModel(listItem);
            }
            else
            {
                AppsLogger.Log("id is empty, skip");
            }
        }
        /// <summary>
        /// Clears the fetching flag only when the failed id matches the latest request. A failure
        /// from an older request is ignored.
        /// </summary>
        private void OnRequestFailed(object obj)
        {
            AppsLogger.Log("");
            var requestType = obj as string;
            AppsLogger.Log("requestID:" + requestID + " ,failedID:" + requestType);
            if (requestType == requestID)
            {
                isFetching = false;
            }
        }
        /// <summary>
        /// Copies the current page's items into a new list, so DataList does not share the
        /// collection's internal list.
        /// </summary>
        private List<object> CreateDataList()
        {
            AppsLogger.Log("");
            List<object> fullList = new List<object>();
            foreach (ListItemModel model in (List<object>)collection.GetDataList())
            {
                fullList.Add(model);
            }
            return fullList;
        }
        private void UpdateDataList()
        {
            AppsLogger.Log("[UpdateDataList] updateType:" + updateType.ToString());

            if (CommonStatusFunction.IsTouchSupport())
            {
                AppsLogger.Log("Trigger EVENT_SHOW_PRE_CLOSE_BUTTON");
                EventMediator.Trigger("EVENT_SHOW_PRE_CLOSE_BUTTON", null);
            }

            // NewData replaces DataList through the setter. AddData appends the new page's items
            // to the existing list in place. It also sends the view a separate copy holding only
            // those new items. NoData empties DataList in place. ExistData leaves it untouched.
            switch (updateType)
            {
                case UpdateType.ExistData:
                    EventMediator.Trigger("EVENT_SHOW_GROUP", null);
                    break;
                case UpdateType.NewData:
                    DataList = CreateDataList();
                    EventMediator.Trigger("EVENT_SHOW_GROUP", null);
                    break;
                case UpdateType.AddData:
                    {
                        List<object> addData = new List<object>();
                        addData.AddRange((List<object>)collection.GetDataList());
                        DataList.AddRange((List<object>)collection.GetDataList());
                        EventMediator.Trigger("EVENT_UPDATE_GROUP", addData);
                    }
                    break;
                case UpdateType.NoData:
                    DataList.Clear();
                    EventMediator.Trigger("EVENT_SHOW_GROUP_EMPTY", null);
                    break;
                default:
                    break;

            }
        }
    }
}
