/*
 * Holds the grouped recommendation rows that the search screen shows: a list of group titles and a
 * matching list of RecommendationCollection objects, where entry i of one list belongs with entry
 * i of the other. The single instance is built when the type is first used, and it tries to load
 * rows from a stored cache entry; this works only if the entry is recent enough and was saved for
 * the current country and language. Parse later replaces the rows with a server response, saves
 * that response as the new cache and raises a success event on the UI task scheduler. Both paths
 * rebuild the lists through ParseRecommendadData. IsDataExpired measures age from the timestamp
 * taken from the cache or set when writing it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Uix.VoiceControl;
using static Tizen.TV.Service.CommonSearch.CommonDefine;
using static Tizen.TV.Service.CommonSearch.FunctionProvider;

namespace Tizen.TV.Service.CommonSearch
{
    class RecommendationRowsCollection
    {
        /// <summary>
        /// Created eagerly, so the constructor's PerformanceCheck calls and Init(true) run once,
        /// the first time the type is used.
        /// </summary>
        private static readonly RecommendationRowsCollection instance = new RecommendationRowsCollection();
        /// <summary>
        /// Always the same length as recommendationCollections, because ParseRecommendadData clears
        /// and fills both lists together.
        /// </summary>
        private List<string> groupTitles = new List<string>();
        private List<RecommendationCollection> recommendationCollections = new List<RecommendationCollection>();
        /// <summary>
        /// Zero means no timestamp has been loaded or written yet; IsDataExpired then reports
        /// false.
        /// </summary>
        private long timestamp = 0;

        private RecommendationRowsCollection()
        {
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_INIT");
            Init(true);
            SearchLogger.Log("");
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_INIT_END");
        }

        public static RecommendationRowsCollection Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// An index out of range, such as 3 when there are two groups, returns the fixed "Search
        /// Trend" title instead of throwing.
        /// </summary>
        public string GetGroupTitle(int groupIndex)
        {
            if ((groupIndex >= 0) && (groupIndex < groupTitles.Count))
            {
                SearchLogger.Log("groupTitles[" + groupIndex.ToString() + "] = " + groupTitles[groupIndex]);
                return groupTitles[groupIndex];
            }

            return "Search Trend";
        }

        public int GetRecommendationRowsCount()
        {
            return recommendationCollections.Count;
        }

        public int GetRecommendationDataCount(int groupIndex)
        {
            if ((groupIndex >= 0) && (groupIndex < recommendationCollections.Count))
            {
                return recommendationCollections[groupIndex].GetDataList().Count;
            }

            return 0;
        }

        /// <summary>
        /// The check uses groupTitles.Count, which works because both lists have the same length;
        /// an index out of range returns null, not an empty list.
        /// </summary>
        public List<Object> GetRecommendationData(int groupIndex)
        {
            if ((groupIndex >= 0) && (groupIndex < groupTitles.Count))
            {
                return recommendationCollections[groupIndex].GetDataList();
            }

            return null;
        }

        public void Init(bool isTryingToUseCache = false)
        {
            // The stored "ug_data" entry is the JSON object that WriteCache builds.
            SafeJsonElement cacheData = SafeJsonElement.Parse(ReadCache());
            if (isTryingToUseCache)
            {
                // The launch time is compared against a timestamp that WriteCache took from
                // TimeMgr.GetCurUtcTimestamp.
                long curTime = TimeMgr.GetLaunchedTime();

                // Any missing field, a gap of more than 3600000, or a country or language that
                // differs from the one saved rejects the cache. For example, a stored value of
                // 1000 and a current value of 3601001 give 3600001, so the cache is rejected and
                // the existing lists are left unchanged.
                if ((cacheData == null) ||
                    (cacheData["timestamp"] == null) ||
                    ((curTime - long.Parse((string)cacheData["timestamp"], NumberStyles.Any, CultureInfo.InvariantCulture)) > 3600000) ||
                    (cacheData["countrycode"] == null) ||
                    (cacheData["vdlangcode"] == null) ||
                    (cacheData["cache_data"] == null) ||
                    ((string)cacheData["countrycode"] != (SystemSettingsWrapper.Instance.GetCountrycode())) ||
                    ((string)cacheData["vdlangcode"] != (SystemSettingsWrapper.Instance.GetLanguage())))

                {
                    SearchLogger.Log("invalid cache data !!!");
                    SearchLogger.Log("Time : current:" + curTime.ToString() + ", cache : " + (string)cacheData["timestamp"]);
                    SearchLogger.Log("country : current : " + SystemSettingsWrapper.Instance.GetCountrycode() + ", cache : " + (string)cacheData["countrycode"]);
                    SearchLogger.Log("Language : current : " + SystemSettingsWrapper.Instance.GetLanguage() + ", cache : " + (string)cacheData["vdlangcode"]);
                    return;
                }

                // Keeping the cached timestamp makes IsDataExpired measure age from when the cache
                // was written, not from launch.
                if (cacheData["timestamp"] != null)
                {
                    timestamp = long.Parse((string)cacheData["timestamp"], NumberStyles.Any, CultureInfo.InvariantCulture);
                }
            }

            FunctionProvider.Instance.PerformanceCheck("UG_DATA_CACHE_PARSING_START");
            // cache_data is the full server response string saved by Parse, so the same
            // data.rsp.payload path applies as in Parse.
            SafeJsonElement dataObj = SafeJsonElement.Parse(cacheData["cache_data"].ToString());
            String bannerImageurl = (string)dataObj["data"]["rsp"]["payload"]["banner_image"];
            SearchLogger.Log("bannerImageurl : " + bannerImageurl);
            // A banner from the cache is added only when no cached banner image path exists yet.
            if (!string.IsNullOrEmpty(bannerImageurl) && ImageCachePluginWrapper.Instance.GetCachedBannerImagePath() == null)
            {
                ImageCachePluginWrapper.Instance.AddImage(bannerImageurl, true);
                SearchStorage.Instance.SetItem("banner_image", bannerImageurl);
            }

            ParseRecommendadData(dataObj["data"]["rsp"]["payload"]["groups"], true);
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_CACHE_PARSING_END");
        }

        /// <summary>
        /// Used on the failure paths of Parse so the window becomes visible even when there are no
        /// rows. It is skipped for a Bixby launch that does not need the result view, and it does
        /// nothing if the window is already opaque.
        /// </summary>
        private void ShowWindow()
        {
            if (StateMachine.EnterPointState.launchFromBixby && !StateMachine.BixbyActionType.isNeedShowSearchResultView)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, don't show root view");
                return;
            }

            if (!Tizen.NUI.Window.Instance.IsOpaqueState())
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false);");
                Tizen.NUI.Window.Instance.SetTransparency(false);
                Tizen.NUI.Window.Instance.Show();
                Tizen.NUI.Window.Instance.Activate();
            }
        }

        public void Parse(SafeJsonElement restValue)
        {
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_SERVER_PARSING_START");
            SearchLogger.Log("----- start");
            try
            {
                // Every early return below calls ShowWindow and leaves the existing rows and cache
                // as they are.
                if (restValue == null)
                {
                    SearchLogger.Log("----- error !!! data == null");
                    ShowWindow();
                    return;
                }

                SafeJsonElement payload = restValue["data"]["rsp"]["payload"];
                if (payload == null)
                {
                    SearchLogger.Log("----- error !!! payload == null");
                    ShowWindow();
                    return;
                }

                string bannerImageurl = (string)payload["banner_image"];
                SearchLogger.Log("bannerImageurl : " + bannerImageurl);
                // An empty banner URL removes the stored key, so a banner from an earlier response
                // is not kept.
                if (string.IsNullOrEmpty(bannerImageurl))
                {
                    SearchStorage.Instance.RemoveItem("banner_image");
                }
                else
                {
                    ImageCachePluginWrapper.Instance.AddImage(bannerImageurl, true);
                    SearchStorage.Instance.SetItem("banner_image", bannerImageurl);
                }

                SafeJsonElement groups = payload["groups"];
                if ((groups == null) || (groups.IsArray == false) || (groups.Count < 1))
                {
                    SearchLogger.Log("----- groups error !!! groups == null || groups.IsArray == false || groups.Count < 1 !!! return !!! ");
                    ShowWindow();
                    return;
                }

                // The cache is overwritten only after the parse succeeds with at least one row, so
                // a bad response never replaces a good cache.
                if (ParseRecommendadData(groups) && (recommendationCollections.Count > 0))
                {
                    WriteCache(restValue.ToString());

                    //notify this data came here
                    Task.Factory.StartNew(() =>
                    {
                        SearchLogger.Log("parse ug data success");
                    }).ContinueWith(t =>
                    {
                        SearchLogger.Log("trigger event to show ug data");
                        Tizen.TV.Service.Flux.SAF.EventMediator.Trigger(Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS, null);
                    }, Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
                }
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            SearchLogger.Log("----- end");
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_SERVER_PARSING_END");
        }

        /// <summary>
        /// Returns false without touching the lists when groups is not a non-empty array. On an
        /// exception it clears everything and returns false, so rows from a half-parsed response
        /// never remain.
        /// </summary>
        private bool ParseRecommendadData(SafeJsonElement groups, bool isUsingCache = false)
        {
            SearchLogger.Log("----- start");
            try
            {
                if ((groups == null) || (groups.IsArray == false) || (groups.Count < 1))
                {
                    SearchLogger.Log("----- groups error !!! groups == null || groups.IsArray == false || groups.Count < 1 !!! return !!! ");
                    return false;
                }

                groupTitles.Clear();
                recommendationCollections.Clear();
                for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
                {
                    // A group with no title adds a null entry, which GetGroupTitle returns as it
                    // stands.
                    SearchLogger.Log("group_title : " + (string)groups[groupIndex]["group_title"]);
                    groupTitles.Add((string)groups[groupIndex]["group_title"]);

                    RecommendationCollection recommendationCollection = new RecommendationCollection();
                    recommendationCollection.Parse(groups[groupIndex]["items"],
                        isUsingCache);
                    recommendationCollections.Add(recommendationCollection);
                }

                // Called once, after every group's items have been parsed.
                ImageCachePluginWrapper.Instance.AddImageList();
            }
            catch (global::System.Exception e)
            {
                // Each collection is cleared with ClearAll before the list is dropped.
                groupTitles.Clear();
                foreach (RecommendationCollection c in recommendationCollections)
                {
                    c.ClearAll();
                }
                recommendationCollections.Clear();
                SearchLogger.Log("Catch Exception : " + e);

                return false;
            }
            SearchLogger.Log("----- end");
            return true;
        }

        private void WriteCache(string dataStr)
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();

            // Updating the field here also resets the age that IsDataExpired measures.
            timestamp = TimeMgr.GetCurUtcTimestamp();
            obj.Add("timestamp", timestamp);
            // The country and language saved here are the values that Init compares against the
            // current settings.
            obj.Add("countrycode", SystemSettingsWrapper.Instance.GetCountrycode());
            obj.Add("vdlangcode", SystemSettingsWrapper.Instance.GetLanguage());
            obj.Add("cache_data", dataStr);
            FunctionProvider.Instance.PrintFullLog(obj.ToJsonString());
            SearchStorage.Instance.SetItem("ug_data", obj.ToJsonString());
        }

        private string ReadCache()
        {
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_READ_CACHE_START");
            // Whatever is stored is returned as it is, including null when nothing was saved.
            string str = SearchStorage.Instance.GetItem("ug_data");
            FunctionProvider.Instance.PerformanceCheck("UG_DATA_READ_CACHE_END");
            return str;
        }

        /// <summary>
        /// Returns true only when a timestamp is known and more than 3600000 has passed. For
        /// example, a timestamp of 0 always gives false.
        /// </summary>
        public bool IsDataExpired()
        {
            long curTime = TimeMgr.GetCurUtcTimestamp();
            SearchLogger.Log("curTime : " + curTime.ToString() + ", timestamp : " + timestamp.ToString());
            if (timestamp != 0 && curTime - timestamp > 3600000)
            {
                return true;
            }

            return false;
        }
    }
}
