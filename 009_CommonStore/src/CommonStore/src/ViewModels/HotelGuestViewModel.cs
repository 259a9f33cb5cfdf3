/*
 * Gives the hotel guest view the shared list of installed apps. The constructor fetches the shared
 * collection if it is still empty, registers it with the base view model, and copies its current
 * data list into DataList.
 */
using Tizen.TV.Service.Flux.SAF;
using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    internal class HotelGuestViewModel : ViewModelBase
    {
        private List<object> dataList = new List<object>();

        public List<object> DataList
        {
            get { return dataList; }
            set { SetProperty(ref dataList, value); }
        }
        private MyAppsCollection myAppsCollection = MyAppsCollection.Instance;

        public HotelGuestViewModel(IBaseView view)
        : base(view)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (MyAppsCollection.Instance.DataList.Count == 0)
                MyAppsCollection.Instance.Fetch();

            AddCollection(myAppsCollection);

            CreateDataList();
        }

        private List<object> CreateDataList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Writes the field directly, so this initial assignment raises no property-change
            // notification.
            dataList = MyAppsCollection.Instance.GetDataList();
            return dataList;
        }
    }
}
