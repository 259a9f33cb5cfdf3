/*
 * A single shared instance records which store apps are installed and decides, for each
 * recommendation list, whether an app tile is shown or hidden. On creation it loads the installed
 * apps from the app database. The Check methods then sort tiles into one dictionary per list, and
 * count shown tiles for editor's choice and best apps. Install and removal notices flip existing
 * entries between shown and hidden and fire cache-save events. Best apps reads the editor's choice
 * dictionary, so editor's choice tiles must be checked first for that exclusion to apply.
 */
using Tizen.TV.DownloadableApplications;
using System.Collections.Generic;

using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
	/// <summary>
	/// This class process in installed app before display in best apps and editor's choice ui.
	/// </summary>
	public class ExcludedAppManager
	{
		/// <summary>
		/// Returns the one object built by the static field initializer below, so every caller
		/// shares the same dictionaries and counters.
		/// </summary>
		public static ExcludedAppManager Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Source of the installed-app list that GetAllAppList copies into InstalledAppsDictionary.
		/// </summary>
		private AppDB wasAppDB = new AppDB();

		/// <summary>
		/// Saves installed app list.
		/// </summary>
		private Dictionary<string, bool> InstalledAppsDictionary = new Dictionary<string, bool>();

		/// <summary>
		/// Saves EditorChoice apps which need be shown or hide.
		/// </summary>
		public Dictionary<string, AppVisible> EditorChoiceAllDataDictionary = new Dictionary<string, AppVisible>();

		/// <summary>
		/// Saves EditorChoiceDisplayData
		/// </summary>
		public Dictionary<string, AppVisible> EditorChoiceDisplayDataDictionary = new Dictionary<string, AppVisible>();

		/// <summary>
		/// Saves BestApps apps which need be shown or hide.
		/// </summary>
		public Dictionary<string, AppVisible> BestAppsAllDataDictionary = new Dictionary<string, AppVisible>();

		/// <summary>
		/// Saves RecommendationRow apps which need be shown or hide.
		/// </summary>
		public Dictionary<string, AppVisible> RecommendationRowAllDataDictionary = new Dictionary<string, AppVisible>();

		/// <summary>
		/// Available APP Count in EditorChoice
		/// </summary>
		public int EditorChoiceAvailableAppCount;

		/// <summary>
		/// Available APP Count in BestApps
		/// </summary>
		public int BestAppsAvailableAppCount;

		/// <summary>
		/// Private, so the static field holds the only instance; the installed set is loaded here,
		/// before any Check call reads it.
		/// </summary>
		private ExcludedAppManager()
		{
			AppsCommonLogger.Debug ("constructor");
			EditorChoiceAllDataDictionary.Clear ();
			EditorChoiceDisplayDataDictionary.Clear ();
			RecommendationRowAllDataDictionary.Clear ();
			BestAppsAllDataDictionary.Clear ();
			GetAllAppList ();
		}

		private static ExcludedAppManager instance = new ExcludedAppManager();

		/// <summary>
		/// Checks EditorChoice App visible. This method determinate one app need be shown or hide.
		/// </summary>
		/// <param name="appTileData">App tile data.</param>
		public void CheckEditorChoiceAppVisible (TileData appTileData)
		{
			AppVisible appStatus = AppVisible.AppShown;

			// Order sets precedence: an admin tile is shown and counted even when installed.
			// Otherwise, being installed hides it before the Netflix check is reached.
			if (appTileData.AdminApp) {
				appStatus = AppVisible.AppShown;
				EditorChoiceAvailableAppCount++;
			} else if (InstalledAppsDictionary.ContainsKey (appTileData.extra_app_id)) {
				appStatus = AppVisible.AppHide;
			} else if (appTileData.extra_app_id == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible()) {
				AppsCommonLogger.Debug ("Don't show Netflix");
				appStatus = AppVisible.AppHide;
			} else {
				appStatus = AppVisible.AppShown;
				EditorChoiceAvailableAppCount++;
			}

			// The first status recorded for an id is kept. The counter above has already been
			// incremented, though, so a shown id checked twice adds two to
			// EditorChoiceAvailableAppCount.
			if (!EditorChoiceAllDataDictionary.ContainsKey (appTileData.extra_app_id)) {
				EditorChoiceAllDataDictionary.Add (appTileData.extra_app_id, appStatus);
				AppsCommonLogger.Debug ("EditorChoice appid = " + appTileData.extra_app_id + ", appStatus = " + (appStatus == AppVisible.AppShown ? "AppShown" : "AppHide"));
			}
		}

		/// <summary>
		/// Checks BestApps App visible.
		/// </summary>
		/// <param name="appTileData">App tile data.</param>
		public void CheckBestAppsAppVisible (TileData appTileData)
		{
			AppVisible appStatus = AppVisible.AppShown;

			// Same precedence as editor's choice, with one extra exclusion step after the
			// installed check.
			if (appTileData.AdminApp) {
				appStatus = AppVisible.AppShown;
				BestAppsAvailableAppCount++;
			} else if (InstalledAppsDictionary.ContainsKey (appTileData.extra_app_id)) {
				appStatus = AppVisible.AppHide;
			} else if (EditorChoiceAllDataDictionary.ContainsKey (appTileData.extra_app_id)) {
				AppsCommonLogger.Debug ("This app display in EditorChoice list,  can't shown in BestApps list. appid = " + appTileData.extra_app_id);
				appStatus = AppVisible.AppHide;
			} else if (appTileData.extra_app_id == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible()) {
				AppsCommonLogger.Debug ("Don't show Netflix");
				appStatus = AppVisible.AppHide;
			} else {
				appStatus = AppVisible.AppShown;
				BestAppsAvailableAppCount++;
			}

			if (!BestAppsAllDataDictionary.ContainsKey (appTileData.extra_app_id)) {
				BestAppsAllDataDictionary.Add (appTileData.extra_app_id, appStatus);
			}
		}

		/// <summary>
		/// Checks RecommendationRow App visible
		/// </summary>
		/// <param name="appTileData">App tile data.</param>
		public void CheckRecommendationRowAppVisible (TileData appTileData)
		{
			AppsCommonLogger.Debug ("check PopularThisWeekDataManager,appTileData.extra_app_id: " + appTileData.extra_app_id);
			AppVisible appStatus = AppVisible.AppShown;

			// Recommendation row keeps no available-app counter, so only the dictionary records
			// its results.
			if (appTileData.AdminApp) {
				appStatus = AppVisible.AppShown;
			} else if (InstalledAppsDictionary.ContainsKey (appTileData.extra_app_id)) {
				appStatus = AppVisible.AppHide;
			} else if (EditorChoiceDisplayDataDictionary.ContainsKey (appTileData.extra_app_id)) {
				AppsCommonLogger.Debug ("EditorChoiceDisplayDataDictionary includes this app  ");
				appStatus = AppVisible.AppHide;
			} else if (appTileData.extra_app_id == AppsCommonDefine.NetFlix_ID && !AppsCommonFunction.Instance.CheckNetflixVisible()) {
				appStatus = AppVisible.AppHide;
			} else {
				appStatus = AppVisible.AppShown;
			}
			
			if (!RecommendationRowAllDataDictionary.ContainsKey (appTileData.extra_app_id)) {
				RecommendationRowAllDataDictionary.Add (appTileData.extra_app_id, appStatus);
			}
		}

		/// <summary>
		/// Install app will update installed app dictionary and alldata dictionary when downloaded an app.
		/// </summary>
		/// <param name="obj">Object.</param>
		public void UpdateInstalledApp (object obj)
		{
			JsonData data = obj as JsonData;
			// Returns without changes when the argument is not a JsonData or when its appID is
			// null.
			if (data == null || (string)data ["appID"] == null) {
				AppsCommonLogger.Debug ("data = " + data);
				return;
			}

			string appid = data ["appID"].ToString ();
			AppsCommonLogger.Debug ("UpdateInstalledApp appid = " + appid);

			// Only key presence matters to the Check methods; the false value is not read in this
			// class.
			if (!InstalledAppsDictionary.ContainsKey (appid)) {
				InstalledAppsDictionary.Add (appid, false);
			}

			if (EditorChoiceAllDataDictionary.ContainsKey (appid)) {
				AppVisible appStatus;
				EditorChoiceAllDataDictionary.TryGetValue (appid, out appStatus);
				// Only a shown entry changes. It is replaced with hidden, the counter drops by one
				// and a cache save is requested. An already hidden entry leaves the counter
				// untouched.
				if (appStatus == AppVisible.AppHide) {
					AppsCommonLogger.Debug ("EditorChoice already hide this app.");
				} else if (appStatus == AppVisible.AppShown) {
					// Remove then Add replaces the value for the same key.
					EditorChoiceAllDataDictionary.Remove (appid);
					EditorChoiceAllDataDictionary.Add (appid, AppVisible.AppHide);
					EditorChoiceAvailableAppCount--;
					AppsCommonLogger.Debug ("Don't show this app in Editor Choice list, appid = " + appid);
					EventMediator.Trigger ("EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE", null);
				}
			} else {
				AppsCommonLogger.Debug ("installed app not shown in EditorChoice list");
			}

			// BestAppsAllDataDictionary is not updated on install, so its statuses and counter
			// keep their earlier values.
			if (RecommendationRowAllDataDictionary.ContainsKey (appid)) {
				AppVisible appStatus;
				RecommendationRowAllDataDictionary.TryGetValue (appid, out appStatus);
				if (appStatus == AppVisible.AppHide) {
					AppsCommonLogger.Debug ("RecommendationRow already hide this app.");
				} else if (appStatus == AppVisible.AppShown) {
					RecommendationRowAllDataDictionary.Remove (appid);
					RecommendationRowAllDataDictionary.Add (appid, AppVisible.AppHide);
					AppsCommonLogger.Debug ("Don't show this app in RecommendationRow, appid = " + appid);
					EventMediator.Trigger ("EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE", null);
				}
			} else {
				AppsCommonLogger.Debug ("installed app not shown in RecommendationRow");
			}

		}

		/// <summary>
		/// Remove app will update installed app dictionary and alldata dictionary when removed an app.
		/// </summary>
		/// <param name="obj">Object.</param>
		public void UpdateRemovedApp (object obj)
		{
			JsonData data = obj as JsonData;
			// Same guard as on install: no JsonData or no appID means nothing is changed.
			if (data == null || (string)data ["appID"] == null) {
				AppsCommonLogger.Debug ("data = " + data);
				return;
			}

			string appid = data ["appID"].ToString ();
			AppsCommonLogger.Debug ("UpdateRemovedApp appid = " + appid);

			// Dropping the key lets later Check calls treat the app as not installed.
			if (InstalledAppsDictionary.ContainsKey (appid)) {
				InstalledAppsDictionary.Remove (appid);
			}

			if (EditorChoiceAllDataDictionary.ContainsKey (appid)) {
				AppVisible appStatus;
				EditorChoiceAllDataDictionary.TryGetValue (appid, out appStatus);
				// Mirrors the install path: a hidden entry becomes shown, the counter rises by one
				// and a cache save is requested. This happens even when the entry was hidden for
				// Netflix rather than because it was installed.
				if (appStatus == AppVisible.AppShown) {
					AppsCommonLogger.Debug ("UpdateInstalledApp already show this app.");
				} else if (appStatus == AppVisible.AppHide) {
					EditorChoiceAllDataDictionary.Remove (appid);
					EditorChoiceAllDataDictionary.Add (appid, AppVisible.AppShown);
					EditorChoiceAvailableAppCount++;
					AppsCommonLogger.Debug ("Restore this app to Editor Choice list, appid = " + appid);
					EventMediator.Trigger ("EVENT_SAVE_EDITOR_CHOICE_DATA_TO_CACHE", null);
				}
			} else {
				AppsCommonLogger.Debug ("uninstalled app not appear in EditorChoice list");
			}

			if (RecommendationRowAllDataDictionary.ContainsKey (appid)) {
				AppVisible appStatus;
				RecommendationRowAllDataDictionary.TryGetValue (appid, out appStatus);
				if (appStatus == AppVisible.AppShown) {
					AppsCommonLogger.Debug ("RecommendationRow already Shown this app.");
				} else if (appStatus == AppVisible.AppHide && !EditorChoiceDisplayDataDictionary.ContainsKey (appid)) {
					RecommendationRowAllDataDictionary.Remove (appid);
					RecommendationRowAllDataDictionary.Add (appid, AppVisible.AppShown);
					AppsCommonLogger.Debug ("Restore this app in RecommendationRow, appid = " + appid);
					EventMediator.Trigger ("EVENT_SAVE_RECOMMENDATION_ROW_DATA_TO_CACHE", null);
				}
			} else {
				AppsCommonLogger.Debug ("uninstalled app not shown in RecommendationRow list");
			}

		}

		/// <summary>
		/// Rebuilds the installed set from the app database, keyed by StoreId, with IsHidden as the
		/// value. Duplicate ids keep their first entry.
		/// </summary>
		public void GetAllAppList ()
		{
			AppsCommonLogger.Debug ("");
		    try {
				// Cleared first so a reload drops removed apps. On a null list or an exception,
				// the dictionary stays empty or partly filled.
				InstalledAppsDictionary.Clear();
				List<DownloadableApp> appList = wasAppDB.GetAllAppList();
				if(appList != null)
				{
					foreach (DownloadableApp item in appList) {
						string extra_appid = item.StoreId;
						bool appstatus = item.IsHidden;
						if (!InstalledAppsDictionary.ContainsKey(extra_appid)) {
							InstalledAppsDictionary.Add(extra_appid, appstatus);
						}
					}
				}
				AppsCommonLogger.Debug ("installedAppsDic.Count = " + InstalledAppsDictionary.Count);
			} catch (global::System.Exception e) {
				AppsCommonLogger.Debug ("GetAppList exception : " + e);
				return ;
			}
		}

	}

}
