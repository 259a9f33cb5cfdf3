/*
 * Decides, per store app id, whether an app is shown or hidden in the Editor Choice, Best Apps and
 * recommendation rows, mainly hiding apps that are already installed. The single instance loads
 * the installed-app set from the app database when it is constructed. It then keeps that set
 * current through install and uninstall events. Callers pass each list item to the matching Check
 * method, which stores the first decision per id. Later events flip stored decisions and raise
 * cache-save events. Best Apps hides ids already recorded for Editor Choice, so Editor Choice must
 * be checked first for that exclusion to apply.
 */
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class ExcludedAppManager
    {
        /// <summary>
        /// Source of the installed apps read by GetAllAppList.
        /// </summary>
        private AppDB wasAppDB = new AppDB();

        //key: app_store_id, value: IsHidden
        private Dictionary<string, bool> InstalledAppsDictionary = new Dictionary<string, bool>();

        //key: app_store_id, value: AppVisible
        public Dictionary<string, AppVisible> EditorChoiceAllDataDictionary = new Dictionary<string, AppVisible>();
        /// <summary>
        /// Ids present here stay hidden in the recommendation row, both in
        /// CheckRecommendationRowAppVisible and when an uninstall would otherwise restore them.
        /// </summary>
        public Dictionary<string, AppVisible> EditorChoiceDisplayDataDictionary = new Dictionary<string, AppVisible>();
        public Dictionary<string, AppVisible> BestAppsAllDataDictionary = new Dictionary<string, AppVisible>();
        public Dictionary<string, AppVisible> RecommendationRowAllDataDictionary = new Dictionary<string, AppVisible>();

        /// <summary>
        /// Incremented each time a Check call decides "shown", so a repeated id is counted again
        /// even though only its first decision is stored; install and uninstall events adjust it
        /// only for Editor Choice.
        /// </summary>
        public int EditorChoiceAvailableAppCount = 0;
        public int BestAppsAvailableAppCount = 0;

        /// <summary>
        /// Created eagerly, so the first access to the class reads the app database and subscribes
        /// the event handlers.
        /// </summary>
        private static ExcludedAppManager instance = new ExcludedAppManager();
        public static ExcludedAppManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The installed set is loaded before the handlers are subscribed, so events only adjust an
        /// already filled set.
        /// </summary>
        private ExcludedAppManager()
        {
            AppsLogger.Log("constructor", AppsLogger.LogLevel.LOG_ERROR);
            GetAllAppList();
            EventMediator.On("EVENT_INSTALL_SUCCESS", UpdateInstalledApp);
            EventMediator.On("EVENT_UNINSTALL_SUCCESS", UpdateRemovedApp);
        }

        // EditorChoice and BestApps
        public void CheckEditorChoiceAppVisible(ListItemModel listItemModel)
        {
            // Checks run in a fixed order: admin apps are always shown and counted, even if
            // installed; otherwise installed apps are hidden, then Netflix is hidden when it is
            // not visible, and anything else is shown and counted.
            AppVisible appVisible;

            if (listItemModel.AdminApp)
            {
                appVisible = AppVisible.AppShown;
                EditorChoiceAvailableAppCount++;
            }
            else if (InstalledAppsDictionary.ContainsKey(listItemModel.Id))
            {
                appVisible = AppVisible.AppHide;
            }
            else if (listItemModel.Id == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
            {
                AppsLogger.Log("Don't show Netflix");

                appVisible = AppVisible.AppHide;
            }
            else
            {
                appVisible = AppVisible.AppShown;
                EditorChoiceAvailableAppCount++;
            }

            // The first decision for an id wins; later calls for the same id change only the
            // counter, never the stored value.
            if (!EditorChoiceAllDataDictionary.ContainsKey(listItemModel.Id))
            {
                EditorChoiceAllDataDictionary.Add(listItemModel.Id, appVisible);
            }
        }

        public void CheckBestAppsAppVisible(ListItemModel listItemModel)
        {
            // Same order as Editor Choice, plus any id already in the Editor Choice dictionary is
            // hidden whether it was stored as shown or hidden. For example, an app shown in Editor
            // Choice comes out hidden here.
            AppVisible appVisible;

            if (listItemModel.AdminApp)
            {
                appVisible = AppVisible.AppShown;
                BestAppsAvailableAppCount++;
            }
            else if (InstalledAppsDictionary.ContainsKey(listItemModel.Id))
            {
                appVisible = AppVisible.AppHide;
            }
            else if (EditorChoiceAllDataDictionary.ContainsKey(listItemModel.Id))
            {
                AppsLogger.Log("This app display in EditorChoice list,  can't shown in BestApps list. appid = " + listItemModel.Id);
                appVisible = AppVisible.AppHide;
            }
            else if (listItemModel.Id == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
            {
                AppsLogger.Log("Don't show Netflix");

                appVisible = AppVisible.AppHide;
            }
            else
            {
                appVisible = AppVisible.AppShown;
                BestAppsAvailableAppCount++;
            }

            if (!BestAppsAllDataDictionary.ContainsKey(listItemModel.Id))
            {
                BestAppsAllDataDictionary.Add(listItemModel.Id, appVisible);
            }
        }

        public void CheckRecommendationRowAppVisible(ListItemModel listItemModel)
        {
            // Keeps no counter, and it excludes against the Editor Choice display dictionary
            // rather than the all-data one.
            AppVisible appVisible;

            if (listItemModel.AdminApp)
            {
                appVisible = AppVisible.AppShown;
            }
            else if (InstalledAppsDictionary.ContainsKey(listItemModel.Id))
            {
                appVisible = AppVisible.AppHide;
            }
            else if (EditorChoiceDisplayDataDictionary.ContainsKey(listItemModel.Id))
            {
                appVisible = AppVisible.AppHide;
            }
            else if (listItemModel.Id == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
            {
                appVisible = AppVisible.AppHide;
            }
            else
            {
                appVisible = AppVisible.AppShown;
            }

            if (!RecommendationRowAllDataDictionary.ContainsKey(listItemModel.Id))
            {
                RecommendationRowAllDataDictionary.Add(listItemModel.Id, appVisible);
            }
        }

        /// <summary>
        /// Handler for the install-success event; the payload must be JsonData with an "appID"
        /// field, and anything else is logged and ignored.
        /// </summary>
        public void UpdateInstalledApp(object obj)
        {
            LitJson.JsonData data = obj as LitJson.JsonData;
            if ((data == null) || ((string)data["appID"] == null))
            {
                AppsLogger.Log("data = " + data);
                return;
            }

            string appid = data["appID"].ToString();
            AppsLogger.Log("UpdateInstalledApp appid = " + appid);

            if (!InstalledAppsDictionary.ContainsKey(appid))
            {
                // The new app is added as not hidden, so later Check calls for that id hide it
                // unless it is an admin app.
                InstalledAppsDictionary.Add(appid, false);
            }

            // EditorChoice
            if (EditorChoiceAllDataDictionary.ContainsKey(appid))
            {
                EditorChoiceAllDataDictionary.TryGetValue(appid, out AppVisible appvisible);
                // A shown entry, including an admin app, is switched to hidden. A hidden entry is
                // left as it is, with no save event.
                if (appvisible == AppVisible.AppHide)
                {
                    AppsLogger.Log("EditorChoice already hide this app.");
                }
                else if (appvisible == AppVisible.AppShown)
                {
                    EditorChoiceAllDataDictionary.Remove(appid);
                    EditorChoiceAllDataDictionary.Add(appid, AppVisible.AppHide);
                    // Keeps the counter equal to the number of shown entries after the switch;
                    // Best Apps entries are not touched by this handler.
                    EditorChoiceAvailableAppCount--;
                    AppsLogger.Log("Don't show this app in Editor Choice list, appid = " + appid);
                    EventMediator.Trigger("EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE", null);
                }
            }
            else
            {
                AppsLogger.Log("installed app not shown in EditorChoice list");
            }

            // RecommendationRow
            if (RecommendationRowAllDataDictionary.ContainsKey(appid))
            {
                // The same flip for the recommendation row, without a counter; the returns end the
                // handler, since nothing follows this block.
                RecommendationRowAllDataDictionary.TryGetValue(appid, out AppVisible appvisible);
                if (appvisible == AppVisible.AppHide)
                {
                    AppsLogger.Log("RecommendationRow already hide this app.");
                    return;
                }
                else if (appvisible == AppVisible.AppShown)
                {
                    RecommendationRowAllDataDictionary.Remove(appid);
                    RecommendationRowAllDataDictionary.Add(appid, AppVisible.AppHide);
                    AppsLogger.Log("Don't show this app in RecommendationRow, appid = " + appid);
                    EventMediator.Trigger("EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE", null);
                    return;
                }
            }
            else
            {
                AppsLogger.Log("installed app not shown in RecommendationRow");
            }
        }

        /// <summary>
        /// Handler for the uninstall-success event and the reverse of UpdateInstalledApp: the id
        /// leaves the installed set and hidden entries are restored.
        /// </summary>
        public void UpdateRemovedApp(object obj)
        {
            LitJson.JsonData data = obj as LitJson.JsonData;
            if ((data == null) || ((string)data["appID"] == null))
            {
                AppsLogger.Log("data = " + data);
                return;
            }

            string appid = data["appID"].ToString();
            AppsLogger.Log("UpdateRemovedApp appid = " + appid);

            if (InstalledAppsDictionary.ContainsKey(appid))
            {
                InstalledAppsDictionary.Remove(appid);
            }

            // EditorChoice
            if (EditorChoiceAllDataDictionary.ContainsKey(appid))
            {
                EditorChoiceAllDataDictionary.TryGetValue(appid, out AppVisible appvisible);
                // A hidden Editor Choice entry becomes shown, is counted again and triggers a
                // cache save, whatever check first hid it.
                if (appvisible == AppVisible.AppShown)
                {
                    AppsLogger.Log("UpdateInstalledApp already show this app.");
                }
                else if (appvisible == AppVisible.AppHide)
                {
                    EditorChoiceAllDataDictionary.Remove(appid);
                    EditorChoiceAllDataDictionary.Add(appid, AppVisible.AppShown);
                    EditorChoiceAvailableAppCount++;
                    AppsLogger.Log("Restore this app to Editor Choice list, appid = " + appid);
                    EventMediator.Trigger("EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE", null);
                }
            }
            else
            {
                AppsLogger.Log("uninstalled app not appear in EditorChoice list");
            }

            // RecommendationRow
            if (RecommendationRowAllDataDictionary.ContainsKey(appid))
            {
                RecommendationRowAllDataDictionary.TryGetValue(appid, out AppVisible appvisible);
                if (appvisible == AppVisible.AppShown)
                {
                    AppsLogger.Log("RecommendationRow already Shown this app.");
                    return;
                }
                else if (appvisible == AppVisible.AppHide)
                {
                    // A hidden recommendation entry is restored only when the id is absent from
                    // the Editor Choice display dictionary; otherwise it stays hidden and no save
                    // is requested.
                    if (!EditorChoiceDisplayDataDictionary.ContainsKey(appid)) // Add all of valid data to RecommendationRow
                    {
                        RecommendationRowAllDataDictionary.Remove(appid);
                        RecommendationRowAllDataDictionary.Add(appid, AppVisible.AppShown);
                        AppsLogger.Log("Restore this app in RecommendationRow, appid = " + appid);
                        EventMediator.Trigger("EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE", null);
                        return;
                    }
                }
            }
            else
            {
                AppsLogger.Log("uninstalled app not shown in RecommendationRow list");
            }
        }

        /// <summary>
        /// Adds each database app, keyed by StoreId, with its IsHidden flag; duplicate ids keep the
        /// first value. Calling it again only adds entries and never removes them.
        /// </summary>
        public void GetAllAppList()
        {
            AppsLogger.Log();

            try
            {
                var apps = wasAppDB.GetAllAppList();
                if (apps != null)
                {
                    foreach (var app in apps)
                    {
                        var iappId = app.StoreId;
                        var ihidden = app.IsHidden;

                        if (!InstalledAppsDictionary.ContainsKey(iappId))
                        {
                            InstalledAppsDictionary.Add(iappId, ihidden);
                        }
                    }
                }
                AppsLogger.Log("installedAppsDic.Count = " + InstalledAppsDictionary.Count);
            }
            catch (global::System.Exception e)
            {
                AppsLogger.Log("GetAppList exception : " + e);
            }
        }
    }
}
