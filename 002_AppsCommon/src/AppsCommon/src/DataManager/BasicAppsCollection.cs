using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// The "Provided by" basic apps: the PROVIDEDBYQUAVILOR category of the main data, as the server sent it.
    /// </summary>
    public class BasicAppsCollection
    {
        private static BasicAppsCollection instance = new BasicAppsCollection();

        public string BasicAppsTitle = "";

        public JsonData SavedBasicAppsServerData { get; set; }

        public static BasicAppsCollection Instance { get { return instance; } }

        private BasicAppsCollection()
        {
        }
    }
}
