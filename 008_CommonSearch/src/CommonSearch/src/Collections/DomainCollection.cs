/*
 * Keeps the ordered list of search domains that decides which category slot each domain uses. A
 * domain-list response from the event mediator is parsed into a pending server list, which is
 * cached in storage with the time and country and announced with a domain-list-updated event. The
 * list is then extended with three USB domains, and contextual domains are worked out from the
 * Home screen state. Update must be called afterwards to move the pending list into the live list,
 * with best_match first, contextual domains next and the remaining server domains after. Static
 * helpers build a localized hint string from the cache and map domains to display names and short
 * IDs.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Network.Connection;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.UIFW.Logger;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CommonSearch
{
    public class DomainCollection
    {
        /// <summary>
        /// Values compared against the Home category read in GetContextualSearchEnv; ART and MEDIA
        /// must match exactly, while GAME is matched as a substring.
        /// </summary>
        public static class HomeCategoryValue
        {
            public const string ART = "d/art.category";
            public const string GAME = "d/game.category";
            public const string MEDIA = "d/media.category";
        }

        public static class HomeTabValue
        {
            public const string APPS = "d/apps.tab";
        }

        /// <summary>
        /// Live ordered list used for index lookups; a domain's position here is its category slot
        /// index.
        /// </summary>
        private List<String> domainList = new List<String>();
        /// <summary>
        /// Pending list filled by Parse and emptied by Update once it has been copied into
        /// domainList.
        /// </summary>
        private List<String> serverDomainList = new List<String>();
        /// <summary>
        /// Domains tied to the current Home screen, used for ordering only while launchFromHome is
        /// true.
        /// </summary>
        private List<String> curContextualDomains = new List<String>();
        public DomainCollection()
        {
            SearchLogger.Log("start");

            // Registered at construction, so every later domain-list response replaces the pending
            // list.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_RESPONSE, ParseDomainEventHandler);
        }

        /// <summary>
        /// The response handler is removed only when this finalizer runs.
        /// </summary>
        ~DomainCollection()
        {
            SearchLogger.Log("-----");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_RESPONSE, ParseDomainEventHandler);
        }

        public int DomainSize()
        {
            return domainList.Count;
        }

        /// <summary>
        /// Returns -1 when the domain is not in the live list, which is why callers range-check the
        /// result.
        /// </summary>
        public int Index(string domainName)
        {
            int index = -1;
            try
            {
                index = domainList.IndexOf(domainName);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            return index;
        }

        /**
         * handler for updating domains when the domain list response is received.
         * @param object holding the domain list
         */
        private void ParseDomainEventHandler(object o)
        {
            // Payloads that are not a SafeJsonElement are logged and ignored, leaving the pending
            // list as it was.
            var param = o as SafeJsonElement;
            if (param == null)
            {
                SearchLogger.Log("-----data error");
                return;
            }
            Parse(param);
        }


        /**
         * parse the json message from the server and get the domain list
         * @param JSONArray received from server
         */
        public void Parse(SafeJsonElement domains)
        {
            // The pending list is cleared first. An exception part way through therefore leaves
            // only the domains read so far, and skips the cache, the event and the USB entries.
            serverDomainList.Clear();

            try
            {
                SearchLogger.Log("-----domains : " + domains.ToString());
                for (int i = 0; i < domains.Count; i++)
                {
                    String domain = (String)domains[i]["domain"];
                    // Entries with a missing, empty or whitespace domain are skipped.
                    if (!string.IsNullOrWhiteSpace(domain))
                    {
                        SearchLogger.Log("-----added domain : " + domain);
                        serverDomainList.Add(domain);
                    }
                }

                //save caching data.
                SaveCache();

                // The cache and the update event are produced before the USB domains are appended,
                // so the stored list never holds USB_MUSIC, USB_PHOTO or USB_VIDEO.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED,null);

                //Add USB domain to last item.
                serverDomainList.Add("USB_MUSIC");
                serverDomainList.Add("USB_PHOTO");
                serverDomainList.Add("USB_VIDEO");

                // Contextual domains are recomputed on every parse, after the pending list is
                // complete.
                GetContextualSearchEnv();

            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        private void SaveCache()
        {
            // The list is stored comma-joined. The time and country stored with it are what
            // GetCachedDomainHintString checks before reusing it.
            SearchStorage.Instance.SetItem("domain_cache_data", String.Join(",", serverDomainList));
            long time = TimeMgr.GetCurUtcTimestamp();
            SearchStorage.Instance.SetItem("domain_cache_time", time.ToString());
            String country = SystemSettingsWrapper.Instance.GetCountrycode();
            SearchStorage.Instance.SetItem("domain_cache_country", country);
        }

        /**
         * after Parsing Completed.
         * call this function to apply new domain list.
         */
        public void Update()
        {
            SearchLogger.Log("-----");
            // With no pending list the live list is kept as it is, so a second Update without a
            // new Parse only repeats the KPI report.
            if (serverDomainList.Count > 0)
            {
                domainList.Clear();
                domainList.Add("best_match"); //set Best Match Category

                // Contextual domains go right after best_match and are skipped from the server
                // list below, so none appears twice. For example, server list [umd_movie, app,
                // youtube, USB_MUSIC, USB_PHOTO, USB_VIDEO] with contextual [app] gives
                // [best_match, app, umd_movie, youtube, USB_MUSIC, USB_PHOTO, USB_VIDEO].
                if (StateMachine.EnterPointState.launchFromHome && curContextualDomains.Count > 0)
                {
                    foreach (String domain in curContextualDomains)
                    {
                        domainList.Add(domain);
                        SearchLogger.I("-----contextual domain name : " + domain);
                    }
                }
        
                foreach (String domain in serverDomainList)
                {
                    if (curContextualDomains.Contains(domain))
                        continue;
                    
                    domainList.Add(domain);
                    SearchLogger.I("-----domain name : " + domain);
                }
                serverDomainList.Clear();
            }


            // Index 1 is the first category after best_match, and it is reported only when one
            // exists.
            if (domainList.Count > 1)
            {
				KpiLogger.Instance.UpdateFirstExpectedCategory(domainList[1]);
            }

        }

        /// <summary>
        /// Uses at most searchTypeCount display names, which is 1 on a Sero TV and 3 otherwise. It
        /// drops excluded or unsupported domains and names that map to empty text, then appends the
        /// Apps name. Example: [umd_show, youtube, umd_movie, umd_epg, USB_MUSIC] on a non-Sero TV
        /// gives the names for umd_show, youtube and umd_movie plus Apps, wrapped in the and-more
        /// resource because the list has 5 entries.
        /// </summary>
        private static string MakeDomainHintString(List<string> domainList)
        {
            SearchLogger.Log("-----");
            int searchTypeCount = StateMachine.EnterPointState.isSeroTV ? 1 : 3;

            //vod domain should be abandoned.
            if (domainList.Count > 0)
            {
                String prefix = String.Join(", ", domainList.FindAll(s =>
                {
                    if (s == "umd_channel"
                    || s == "web"
                    || s == "vc_tvod"
                    || s == "app")
                        return false;

                    if (s == "art")
                    {
                        if (TVStatusGetter.Instance.IsFrameTVSupport() == false
                        || StateMachine.EnterPointState.isSeroTV == true)
                            return false;
                    }

                    if (s == "ambient")
                    {
                        if (TVStatusGetter.Instance.IsAmbientScreenSupport() == false
                        || StateMachine.EnterPointState.isSeroTV == true)
                            return false;
                    }

                    if (s == "game_hub")
                    {
                        if (TVStatusGetter.Instance.IsGameSupported() == false)
                            return false;
                    }

                    return true;
                })
                .Select(s => GetCategoryName(s))
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Take(searchTypeCount));
                
                prefix += ", " + GetCategoryName("app");

                // The and-more wording depends on the raw list length before filtering, so
                // filtered-out domains still count toward it.
                if (domainList.Count > searchTypeCount)
                {
                    return CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_SEARCHTYPE_AND_MORE, prefix);
                }
                else
                {
                    return prefix;
                }
            }

            // An empty list gives an empty string without the Apps name.
            return "";
        }
        public static string GetCachedDomainHintString()
        {
            SearchLogger.Log("-----");
            String cachedData = SearchStorage.Instance.GetItem("domain_cache_data");
            String tempCachedTime = SearchStorage.Instance.GetItem("domain_cache_time");
            // A missing stored time reads as 0, which fails the cache check below; a stored value
            // is parsed with the invariant culture.
            long cachedTime = string.IsNullOrEmpty(tempCachedTime)?0:long.Parse(tempCachedTime, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
            String cachedCountry = SearchStorage.Instance.GetItem("domain_cache_country");

            long current_time = TimeMgr.GetCurUtcTimestamp();
            String current_country = SystemSettingsWrapper.Instance.GetCountrycode();
            SearchLogger.Log($"CachedTime: {cachedTime}, CurrentTime: {current_time}, CachedCountry: {cachedCountry}, CurrentCountry: {current_country}");

            SearchLogger.Log("CachedData: " + cachedData);

            // The cache is used only when data and a time exist, the age is below 7*24*60*60*1000
            // = 604,800,000 timestamp units, and the stored country equals the current one;
            // otherwise the hint is empty.
            if (string.IsNullOrEmpty(cachedData) == false && cachedTime != 0
                && current_time - cachedTime < 7 * 24 * 60 * 60 * 1000 //1week
                && cachedCountry == SystemSettingsWrapper.Instance.GetCountrycode()) 
            {
                SearchLogger.Log("Using cache condition passed! Use cached data...");
                return MakeDomainHintString(cachedData.Split(",").ToList());
            }
            SearchLogger.Log("No Cache or Caching Condition is not satisfied!");
            return "";
        }

        /// <summary>
        /// Out-of-range indexes are caught and give an empty string.
        /// </summary>
        public string GetDomainByIndex(int index)
        {
            String domain = "";
            try
            {
                domain = domainList[index];
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            return domain;
        }

        /// <summary>
        /// Maps a domain to its localized display name; unlisted domains give an empty string,
        /// which MakeDomainHintString then drops.
        /// </summary>
        public static string GetCategoryName(String domain)
        {
            switch (domain)
            {
                case "web":
                    return SearchTextResources.TextResources.Resources.COM_TV_SID_WEB_BROWSER_TRANSLATABLE;
                case "app":
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_APPS;
                case "umd_channel":
                    return SearchTextResources.TextResources.Resources.COM_SID_CHANNELS_KR_CH;
                case "umd_epg":
                    return SearchTextResources.TextResources.Resources.SID_LIVE_TV;
                case "vc":
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_QUAVILOR_TV_PLUS_CHANNELS;
                case "vc_tvod":
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_QUAVILOR_TV_PLUS_VOD;
                case "umd_show":
                    return SearchTextResources.TextResources.Resources.COM_SID_VOICE_TV_SHOWS_KR_TV;
                case "youtube":
                    return SearchTextResources.TextResources.Resources.SID_YOUTUBE_TITLE;
                case "umd_movie":
                    return SearchTextResources.TextResources.Resources.COM_TV_SID_MOVIES;
                case "art":
                    return SearchTextResources.TextResources.Resources.COM_TV_SID_FRAMETV_ART;
                case "ambient":
                    return SearchTextResources.TextResources.Resources.TV_SID_THEWALL_WALL;
                case "game_hub":
                    return SearchTextResources.TextResources.Resources.COM_SID_GAME;
                case "USB_MUSIC":
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBDEC_MUSIC_STORAGE_DEVICES;
                case "USB_PHOTO":
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBDEC_PHOTOS_STORAGE_DEVICES;
                case "USB_VIDEO":
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBDEC_VIDEOS_STORAGE_DEVICES;
            }
            return "";
        }

        /// <summary>
        /// Maps a domain to a short ID. vc and vc_tvod share TVP, the five listed non-ASCII names
        /// map to CN, and any other value, including null, gives TR.
        /// </summary>
        public string GetCategoryID(String categoryName)
        {
            switch (categoryName)
            {
                case "web":
                    return "WEB";
                case "app":
                    return "APP";
                case "umd_channel":
                    return "CH";
                case "umd_epg":
                    return "EPG";
                case "vc":
                case "vc_tvod": 
                    return "TVP";
                case "umd_show":
                    return "TV";
                case "youtube":
                    return "YT";
                case "umd_movie":
                    return "MV";
                case "art":
                    return "ART";
                case "ambient":
                    return "AMB";
                case "game_hub":
                    return "GAM";
                case "网易互联网电视":
                case "NewTV光速":
                case "华数奇异电视":
                case "CIBN酷喵影视":
                case "华数酷喵影视":
                    return "CN";
                default:
                    return "TR";
            }
        }

        /// <summary>
        /// True only while launchFromHome is set and the domain is one of the current contextual
        /// domains.
        /// </summary>
        public bool IsHighPriorityDomain(String domain)
        {
            if (StateMachine.EnterPointState.launchFromHome && curContextualDomains.Contains(domain))
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Rebuilds the contextual domains from the Home category and tab, and leaves the list
		/// empty when search was not launched from Home.
		/// </summary>
		private void GetContextualSearchEnv()
		{
            curContextualDomains.Clear();

			if (StateMachine.EnterPointState.launchFromHome == false)
			{
				SearchLogger.Log("-----Caller is not HOME, not support contextual -.-' !!!");
                return;
			}
			else
			{
				SearchLogger.Log("-----Caller is HOME, support contextual o.o ~~~");
			}
            String homeCategory = VconfWrapper.GetHomeCategory();

            // Art adds art and ambient. Media adds app when the Apps tab is shown and the channel,
            // show and movie domains otherwise. Any category containing the game value adds
            // game_hub.
            switch (homeCategory)
            {
                case HomeCategoryValue.ART:
                    curContextualDomains.Add("art");
                    curContextualDomains.Add("ambient");
                    break;
                
                case HomeCategoryValue.MEDIA:
                    String homeTab = VconfWrapper.GetHomeTab();
                    if (homeTab == HomeTabValue.APPS)
                    {
                        curContextualDomains.Add("app");
                    }
                    else
                    {
                        curContextualDomains.Add("umd_channel");
                        curContextualDomains.Add("umd_show");
                        curContextualDomains.Add("umd_movie");
                    }
                    break;

                default:
                    if (homeCategory.Contains(HomeCategoryValue.GAME))
                    {
                        curContextualDomains.Add("game_hub");
                    }
                    break;
            }

            SearchLogger.Log("-----curContextualDomains.Count:" + curContextualDomains.Count.ToString());
        }
    }
}
