using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonStore
{
    public class SettingViewModel : ViewModelBase
    {
        private List<List<object>> dataList = new List<List<object>>();
        public List<List<object>> DataList
        {
            get { return dataList; }

            set
            {
                SetProperty(ref dataList, value);
            }
        }

        private MyAppsCollection myAppsCollection = MyAppsCollection.Instance;
        private string copyRightText;
        public string CopyRightText
        {
            get { return copyRightText; }
        }
        private SettingModel model;

        public SettingViewModel(IBaseView view) : base(view)
	    {
            AppsLogger.Log("");
            // Loads the downloaded-apps collection only when it is still empty, so an already
            // filled list is reused.
            if ((MyAppsCollection.Instance.DataList as List<object>).Count == 0)
            {
                MyAppsCollection.Instance.Fetch();
            }

            AppsLogger.Log("myAppsCollection :" + myAppsCollection?.ToString());
            AddCollection(myAppsCollection);
            AppsLogger.Log("this.DataCollectionList:" + this.DataCollectionList?.ToString() + ",this.DataCollectionList.Count:" +	this.DataCollectionList.Count);

            AppsLogger.Log("DeviceInfo.Instance.Countrycode :" + DeviceInfo.Instance.Countrycode);
            // A SettingModel is created only when the device country code is "US". For any other
            // country, model stays null.
            if (DeviceInfo.Instance.Countrycode == "US")
            {
                model=new SettingModel();
            }
            
            AddEventListener();
        }

        public void FetchCopyRightData()
        {
            AppsLogger.Log(" ");
            Task.Run(() =>
            {
                    AppsLogger.Log("FetchCopyRightData");
                    ServerAPI.GetInstance().GetCopyRightData();
            });
        }

        /// <summary>
        /// Calls RemoveEventListener first, so the handlers are detached before they are attached
        /// again. RemoveEventListener is the matching teardown for these same two handlers.
        /// </summary>
        public void AddEventListener()
        {
            AppsLogger.Log(" ");
            RemoveEventListener();
            EventMediator.On("EVENT_COPYRIGHT_DATA_READY", OnParse);
            EventMediator.On("EVENT_EU_USERCOUNT_DATA_READY", CommonOperation.OnParseUserCountData);
        }

        public void RemoveEventListener()
        {
            AppsLogger.Log(" ");
            EventMediator.Remove("EVENT_COPYRIGHT_DATA_READY", OnParse);
            EventMediator.Remove("EVENT_EU_USERCOUNT_DATA_READY", CommonOperation.OnParseUserCountData);
        }

        public void OnParse(object obj)
        {
			AppsLogger.Log(" ");

			// A null argument stops here. A non-null argument that is not JsonData becomes null
			// through the cast and is stopped by the check in Parse.
			if (obj == null)
			{
				AppsLogger.Log("[SettingViewModel]object is null");
				return;
			}

			var jsonObject = obj as LitJson.JsonData;
			Parse(jsonObject);
        }

        public void Parse(LitJson.JsonData jsonObject)
        {
            AppsLogger.Log(" ");

            if (jsonObject == null)
            {
                AppsLogger.Log("no jsonObject, no copy right data");
                return;
            }


            if (jsonObject["data"]["rsp"]["content"] == null)
            {
                AppsLogger.Log(" copy right data is null");
                copyRightText = StoreResources.GetText("TV_SID_NO_CONTENT_FOUND");
            }
            else
            {
                copyRightText = jsonObject["data"]["rsp"]["content"].ToString();
                StoreLocalStorage.Instance.SetItem("copyrightData", copyRightText);
            }

            model.content = copyRightText;
        }

        public void FetchEUUserCountData()
        {
            AppsLogger.Log("FetchEUUserCountData");
            Task.Run(() =>
            {
                AppsLogger.Log("FetchEUUserCountData");
                ServerAPI.GetInstance().GetEUUserCountData();
            });
        }

        public List<List<object>> CreateDataList()
        {
            AppsLogger.Log("");
            // Clears and refills the same outer list. The result always holds one row of
            // MyAppsCollection items, which may be empty.
            dataList?.Clear();

            List <object> fullList = new List <object>();

            foreach (ListItemModel model in (List<object>)MyAppsCollection.Instance.GetDataList())
            {
                fullList.Add(model);
            }
            dataList?.Add(fullList);

            if (dataList != null && dataList[0] != null)
            {
                AppsLogger.Log("dataList.count: " + dataList[0].Count);
            }

            return dataList;
        }

        public void SaveListData(int fromItemIndex, int toItemIndex)
        {
            AppsLogger.Log("fromItemIndex " + fromItemIndex + " to " +toItemIndex);
            // Equal indexes do nothing. Example: fromItemIndex 2 and toItemIndex 0 move the third
            // app to the front. Then EVENT_UPDATE_MAIN_DOWNLOAD_LIST makes MainViewModel rebuild
            // its download row. Finally the new order is written through SaveCacheData(true).
            if(fromItemIndex != toItemIndex)
            {
                (myAppsCollection as MyAppsCollection).MoveModel(fromItemIndex,toItemIndex);
                EventMediator.Trigger("EVENT_UPDATE_MAIN_DOWNLOAD_LIST", null);

                (myAppsCollection as MyAppsCollection).SaveCacheData(true);
            }
        }
    }
}
