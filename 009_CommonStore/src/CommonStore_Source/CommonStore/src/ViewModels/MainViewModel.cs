/*
 * Prepares the list data for the main store screen. Catalog content comes from MainViewCollection.
 * The downloaded-apps row is built from MyAppsCollection. The promoted rows are built from
 * RecommendedAppsCollection and BasicAppsCollection. Each row list is a list of inner lists, one
 * inner list per row. The download row is rebuilt whenever EVENT_UPDATE_MAIN_DOWNLOAD_LIST fires.
 */
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CommonStore
{
	public class MainViewModel : ViewModelBase
	{
		MainViewCollection mainViewCollection;
		private MyAppsCollection myAppsCollection = MyAppsCollection.Instance;
		List<List<object>> downloadDataList = new List<List<object>>();
		public List<List<object>> DownloadDataList
		{
			get { return downloadDataList; }

			set
			{
				SetProperty(ref downloadDataList, value);
			}
		}
		List<List<object>> promotedAppDataList = new List<List<object>>();
		public List<List<object>> PromotedAppDataList
		{
			get { return promotedAppDataList; }

			set
			{
				SetProperty(ref promotedAppDataList, value);
			}
		}

		public MainViewModel(IBaseView view)
				: base(view)
		{
			AppsLogger.Log("");
			mainViewCollection = new MainViewCollection();
			AppsLogger.Log("myAppsCollection :" + myAppsCollection?.ToString());
			// Registers the shared MyAppsCollection instance with the base view model's collection
			// list.
			AddCollection(myAppsCollection);
			AppsLogger.Log("this.DataCollectionList:" + this.DataCollectionList?.ToString() + ",this.DataCollectionList.Count:" +	this.DataCollectionList.Count);

			EventMediator.On("EVENT_UPDATE_MAIN_DOWNLOAD_LIST", OnUpdateDownloadedList);
			// User-count replies are handled by CommonOperation.OnParseUserCountData, not by this
			// class.
			EventMediator.On("EVENT_EU_USERCOUNT_DATA_READY",CommonOperation.OnParseUserCountData);
		}

		public bool FetchCacheData()
		{
			AppsLogger.Log("");
			// Returns false when the collection reports that loading its cached data failed.
			bool fetchSuccess = mainViewCollection.FetchCacheData();
			if (!fetchSuccess)
			{
				AppsLogger.Log("FetchCacheData data failed ");
				return false;
			}

			return true;
		}

		public void FetchLatestData()
		{
			AppsLogger.Log("");
			mainViewCollection.FetchLatestData();
		}

		public void GetUSBInstalledApp()
		{
			AppsLogger.Log("");
			mainViewCollection.GetUSBInstalledApp();
		}

		public List<object> GetMainCollection()
		{
			return mainViewCollection.GetDataList();
		}

		public List<object> GetCategoriesList()
		{
			return mainViewCollection.categoriesList;
		}

		public List<List<object>> CreateDownloadDataList()
		{
			AppsLogger.Log("");
			// The same outer list object is cleared and reused, so earlier callers that hold it
			// see the new contents.
			downloadDataList.Clear();

			List <object> fullList = new List <object>();
			foreach (ListItemModel model in (List<object>)MyAppsCollection.Instance.GetDataList())
			{
				fullList.Add(model);
			}
			downloadDataList.Add(fullList);
			return downloadDataList;
		}

		/// <summary>
		/// Raised by SettingViewModel.SaveListData after a reorder, so the main screen's download
		/// row follows the new order.
		/// </summary>
		private void OnUpdateDownloadedList(object obj)
		{
			AppsLogger.Log("");
			DownloadDataList = CreateDownloadDataList();
		}

		public List<List<object>> CreatePromotedAppDataList()
		{
			AppsLogger.Log("");
			promotedAppDataList.Clear();

			List <object> recentlyList = new List <object>();
			// With no recommended apps, the result is one row holding a single blank
			// ListItemModel, and the basic apps are skipped. Otherwise there is a recommended row,
			// plus a basic row only when basic apps exist. That gives one or two rows.
			if (((List<object>)RecommendedAppsCollection.Instance.GetDataList()).Count <= 0)
			{
				AppsLogger.Log("There is no recent used apps,  don't need show Promoted Apps list.");

				ListItemModel dummyModel = new ListItemModel();
				recentlyList.Add(dummyModel);
				promotedAppDataList.Add(recentlyList);
				
				return promotedAppDataList;
			}

			foreach (ListItemModel model in (List<object>)RecommendedAppsCollection.Instance.GetDataList())
			{
				recentlyList.Add(model);
			}
			promotedAppDataList.Add(recentlyList);
			List <object> basicList = new List <object>();
			foreach (ListItemModel model in (List<object>)BasicAppsCollection.Instance.GetDataList())
			{
				basicList.Add(model);
			}
			if (basicList.Count > 0)
			{
				promotedAppDataList.Add(basicList);
			}
			return promotedAppDataList;
		}

		public void UpdatePromotedAppList()
		{
			AppsLogger.Log("");
			PromotedAppDataList = CreatePromotedAppDataList();
		}

		public void FetchEUUserCountData()
		{
			AppsLogger.Log("FetchEUUserCountData");
			// The request runs on a thread-pool task, so the caller returns without waiting for
			// it.
			Task.Run(() =>
			{
				AppsLogger.Log("FetchEUUserCountData");
				ServerAPI.GetInstance().GetEUUserCountData();
			});
		}
	}
}
