/*
 * Loads multi-banner entries from a cached JSON record in SearchStorage and counts app launches,
 * all inside the constructor of one shared instance. The cache under "ug_data" is used only when
 * its timestamp is recent enough and its country and language codes match the current system
 * settings. Otherwise the collection stays empty. Valid cache data is parsed down to
 * data.rsp.payload.banners, and each element is wrapped in a BannerImageData. The getters then
 * only read the list built at construction.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using Tizen.AppFramework;
using Tizen.TV.Service.Flux.Component;
using Tizen.TV.Service.Flux.Api;
using Tizen.Applications;
using Tizen.TV.UIControls.Framework;

using Tizen.TV.Service.Flux;

namespace Tizen.TV.Service.CommonSearch
{
    internal class MultiBannerCollection
    {
        public MultiBannerCollection()
        {
            SafeJsonElement ug_data = SafeJsonElement.Parse(SearchStorage.Instance.GetItem("ug_data"));
            long curTime = TimeMgr.GetLaunchedTime();
            // Any missing field, a timestamp more than 3600000 behind TimeMgr.GetLaunchedTime, or
            // a change of country or language rejects the cache. The early return also skips the
            // launch-count update below.
            if (ug_data == null ||
                ug_data["timestamp"] == null ||
                curTime - long.Parse((string)ug_data["timestamp"], NumberStyles.Any, CultureInfo.InvariantCulture) > 3600000
                || ug_data["countrycode"] == null
                || ug_data["vdlangcode"] == null
                || ug_data["cache_data"] == null
                || (string)ug_data["countrycode"] != SystemSettingsWrapper.Instance.GetCountrycode()
                || (string)ug_data["vdlangcode"] != SystemSettingsWrapper.Instance.GetLanguage())
            {
                SearchLogger.Log("invalid cache data !!!");
                SearchLogger.Log("Time : current:" + curTime + ", cache : " + (string)ug_data["timestamp"]);
                SearchLogger.Log("country : current : " + SystemSettingsWrapper.Instance.GetCountrycode() + ", cache : " + (string)ug_data["countrycode"]);
                SearchLogger.Log("Language : current : " + SystemSettingsWrapper.Instance.GetLanguage() + ", cache : " + (string)ug_data["vdlangcode"]);
                return;
            }
            FunctionProvider.Instance.PerformanceCheck("BANNER_DATA_CACHE_PARSING_START");

            // cache_data holds JSON as a string, so it is parsed a second time before walking down
            // to the banner array.
            SafeJsonElement bannerData = SafeJsonElement.Parse(ug_data["cache_data"].ToString());
            ParseBannersData(bannerData["data"]["rsp"]["payload"]["banners"]);

            FunctionProvider.Instance.PerformanceCheck("BANNER_DATA_CACHE_PARSING_END");

            SearchLogger.Log("----start get launch count----");
            string launchCountStr = SearchStorage.Instance.GetItem("launch_count");
            SearchLogger.Log("----launchCountStr:" + launchCountStr);
            // An absent count leaves launchCount at 0. Storage then receives the value read plus
            // one: a stored "3" gives launchCount 3 and writes "4".
            if (!string.IsNullOrEmpty(launchCountStr))
                launchCount = int.Parse(launchCountStr, CultureInfo.InvariantCulture);
            SearchStorage.Instance.SetItem("launch_count", (launchCount + 1).ToString());
            SearchLogger.Log("----launchCount = " + launchCount);
            SearchLogger.Log("----start get launch count----");
        }

        /// <summary>
        /// Singleton Instance
        /// </summary>
        public static MultiBannerCollection Instance
        {
            // Built by the static field initializer, so the constructor, with its storage reads
            // and write, runs once.
            get { return instance; }
        }

        public String GetBannerImage()
        {
            return "";
        }

        /// <summary>
        /// Get banner url list for Multi Banner widget.
        /// </summary>
        public List<BannerImageData> GetBannerImageDatas()
        {
            // Returns the internal list itself, so changes a caller makes to it affect this
            // collection.
            return bannerImages;
        }

        public int GetBannerImageDatasCount()
        {
            return bannerImages.Count;
        }

        private void ParseBannersData(SafeJsonElement banners)
        {
            // A null, non-array or empty banners value leaves bannerImages empty.
            if (banners == null || banners.IsArray == false || banners.Count < 1)
            {
                SearchLogger.Log("----- banners error !!! banners == null || banners.IsArray == false || banners.Count < 1 !!! return !!! ");
                return;
            }
            for (int i = 0; i < banners.Count; i++)
            {
                BannerImageData data = new BannerImageData(banners[i]);
                bannerImages.Add(data);
            }
            SearchLogger.Log("----- end");
        }

        private List<BannerImageData> bannerImages = new List<BannerImageData>();
        private static readonly MultiBannerCollection instance = new MultiBannerCollection();
        private int launchCount = 0;
    }
}
