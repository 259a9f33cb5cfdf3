/*
 * Turns the TV's provider-recommendation service into provider and zip-code suggestions for setup,
 * through one shared RecommenderUtil. Each platform ServiceProvider query sits in a private helper
 * that logs failures and returns a neutral value: port -1, status 0, a null list or false. Both
 * CheckAIRecommendable methods read the selected port, fetch recommended providers and may rebuild
 * recommendationList, which GetRecommendationList hands out. CheckAIRecommendableForZipCode sets
 * bPrefillCase when only a zip code is recommended, and GetRecommendZipCode reads that flag, so it
 * must run after the zip check. Init drops the list and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.ServiceProvider;
using Tizen.Applications.MessagePort;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.Applications;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;

using static CSServiceProvider.CommonUtil.CCommonUtil;

namespace CSServiceProvider.Recommender
{
    public class RecommenderUtil
    {
        /// <summary>
        /// Sentinel port value meaning no port was selected; GetSPSelectedPort starts from it and
        /// callers compare against it.
        /// </summary>
        private const int invalidPortNumber = -1;
        /// <summary>
        /// Null until SetRecommendationData first runs and again after Init;
        /// ResetRecommendationList empties it but keeps the instance.
        /// </summary>
        private List<CSServiceProvider.CommonUtil.LineupInfo> recommendationList = null;
        public static RecommenderUtil Instance { get; } = new RecommenderUtil();

        /// <summary>
        /// Set only by CheckAIRecommendableForZipCode and read by GetRecommendZipCode; true means a
        /// zip code was recommended without a provider.
        /// </summary>
        public bool bPrefillCase = false;

        private RecommenderUtil()
        {
            Log.Start();
        }

        public void Init()
        {
            // After Init, GetRecommendationList returns null until the next recommendation is
            // stored.
            Log.Info();
            recommendationList = null;
            bPrefillCase = false;
        }

        /// <summary>
        /// Returns the platform status only when at least one recommended provider matches the
        /// entered zip code, and 0 otherwise. bIsSelectedPortSucc is true when the port came from
        /// the ServiceProvider API. It is false when the port fell back to the MBR pnpsource vconf
        /// or an exception occurred.
        /// </summary>
        public Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.SPACSRecoStatus CheckAIRecommendableForProvider(ref bool bIsSelectedPortSucc)
        {
            IntPtr hdmiPort = IntPtr.Zero;
            Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.SPACSRecoStatus spRecoStatus = 0;

            try
            {
                GetSPSelectedPort(out hdmiPort);
                bIsSelectedPortSucc = true;
                // GetSPSelectedPort leaves -1 when the API gives no port; the MBR source setting
                // is then used instead and the fallback is reported through bIsSelectedPortSucc.
                if (invalidPortNumber == (int)(hdmiPort))
                {
                    hdmiPort = (IntPtr)VconfUtil.GetInt("db/mbr/pnpsource");
                    Log.Err("Get TVsource from MBR.");
                    bIsSelectedPortSucc = false;
                }
                spRecoStatus = GetSPRecoStatus((int)(hdmiPort));
                // Status 0 means no recommendation; the method then falls through, returns 0 and
                // leaves recommendationList untouched.
                if (spRecoStatus != 0)
                {
                    Log.Err("Recommendation is avaliable.");
                    List<Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.GeneralMsoInfo> RecomMsoInfo = GetServiceProviderList((int)(hdmiPort));
                    string strZipcode = VconfUtil.GetString("db/provider_setup/entered_zipcode");
                    // With no entered zip code, 0 is returned before any filtering; an empty
                    // string, by contrast, keeps every recommended provider.
                    if (strZipcode == null) return 0;
                    int iSetCount = 0;

                    if (RecomMsoInfo != null)
                        iSetCount = SetRecommendationData(RecomMsoInfo, strZipcode);

                    // A nonzero status is not enough on its own: three recommendations, all for
                    // other zip codes, give a count of 0 and so a return of 0.
                    if (iSetCount != 0)
                        return spRecoStatus;
                    else
                        return 0;

                }
                else
                {
                    Log.Err("Recommendation is NOT avaliable,just show server data.");
                }
            }
            catch (Exception e)
            {
                // Any exception reports no recommendation and an unsuccessful port lookup.
                Log.All(e.ToString());
                spRecoStatus = 0;
                bIsSelectedPortSucc = false;
            }

            return spRecoStatus;


        }

        /// <summary>
        /// Returns true only when the selected port is valid. The first recommended provider's zip
        /// code and city are then written into SettingInfo, cached and stored in vconf, and lineups
        /// for that zip code are requested. Otherwise it tries a zip-only recommendation,
        /// prefilling the zip code and setting bPrefillCase, and returns false.
        /// </summary>
        public bool CheckAIRecommendableForZipCode(ref SettingViewInfo SettingInfo)
        {
            IntPtr hdmiPort = IntPtr.Zero;

            try
            {
                GetSPSelectedPort(out hdmiPort);
                // The flag is cleared on every call so a prefill from an earlier call does not
                // carry over to GetRecommendZipCode.
                bPrefillCase = false;
                //Recommendation scucess
                if (invalidPortNumber != (int)(hdmiPort))
                {
                    Log.Err("Recommendation success,return single zipcode & provider.");
                    List<Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.GeneralMsoInfo> RecomMsoInfo = GetServiceProviderList((int)(hdmiPort));
                    if (RecomMsoInfo != null)
                    {
                        // The list is filtered by the first entry's own zip code, so it keeps
                        // every recommended provider sharing that zip.
                        SetRecommendationData(RecomMsoInfo, RecomMsoInfo[0].zip_code);

                        Log.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(ServerApiType.Lineups_Zipcode, null, false, RecomMsoInfo[0].zip_code, false);
                        SettingInfo.strCityName = RecomMsoInfo[0].zip_city_name;
                        SettingInfo.strCityZipCode = RecomMsoInfo[0].zip_code;
                    }
                    else
                    {
                        // With a valid port but no provider list, city and zip are cleared, yet
                        // they are still stored and the method returns true.
                        SettingInfo.strCityName = string.Empty;
                        SettingInfo.strCityZipCode = string.Empty;
                    }
                    SettingInfo.bAllLocSelected = false;
                    SettingInfo.bClrZipCode = false;
                    Log.Err("SetMSOCacheConfig");
                    CommonData.SetCacheMsoConfig(SettingInfo);
                    CSServiceProvider.CommonUtil.CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);
                    CSServiceProvider.CommonUtil.CCommonUtil.SetProviderVconf(SettingInfo);
                    // The setup status becomes user_only_set_zipcode whether or not a provider
                    // list was found.
                    VconfUtil.SetString("db/provider_setup/status", "user_only_set_zipcode");
                    return true;
                }

                //Recommendation failed
                string strZip = string.Empty;
                // Both a true result and a non-empty zip are needed; the zip is stored with an
                // empty city name, which GetRecommendZipCode may fill in later.
                if (IsZipRecommendable(out strZip) && !string.IsNullOrEmpty(strZip))
                {
                    Log.Err("Recommendation success,prefill with recomendation zipcode.");
                    SettingInfo.strCityZipCode = strZip;
                    SettingInfo.strCityName = "";
                    CSServiceProvider.CommonUtil.CCommonUtil.SetEnteredZipCodeVconf(SettingInfo);
                    bPrefillCase = true;
                }
                else
                {
                    Log.Err("Recommendation failed, act as normal case to get data from server.");
                }
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Acts only when bPrefillCase is set: the zip is read back from the entered-zipcode vconf.
        /// For country code KR, the city name is then looked up in the server region list. Without
        /// the flag it does nothing.
        /// </summary>
        public void GetRecommendZipCode(ref SettingViewInfo SettingInfo)
        {
            try
            {
                Log.Err("bPrefillCase:" + bPrefillCase);
                var find = false;
                if (bPrefillCase == true)
                {
                    var type = VconfUtil.GetCountryCodeFromTermsPage();
                    var strTemZip =  VconfUtil.GetString("db/provider_setup/entered_zipcode");
                    SettingInfo.strCityZipCode = strTemZip;
                    if (type == "KR")
                    {
                        RegionListResponse regionListResponse = ApiRequest.Instance.GetRegionListResp();
                        // The lookup runs only when the response exists and its httpStatus is 1; a
                        // null response or result makes this comparison false.
                        if(1 == (int?)regionListResponse?.httpResult?.httpStatus)
                        {
                            foreach(RegionInfor rInfo in regionListResponse.regionList)
                            {
                                foreach(CityInfor cInfo in rInfo.cityList)
                                {
                                    if(strTemZip == cInfo.zipcode)
                                    {
                                        Log.Err("find the recommend zipcode & city.");
                                        // The name joins region and city with a space, so region
                                        // "A" and city "B" give "A B"; the provider vconf is
                                        // written only on a match.
                                        SettingInfo.strCityName = rInfo.name;
                                        SettingInfo.strCityName += " ";
                                        SettingInfo.strCityName += cInfo.name;
                                        find = true;
                                        CSServiceProvider.CommonUtil.CCommonUtil.SetProviderVconf(SettingInfo);
                                        break;
                                    }
                                }
                                // The inner break leaves only the city loop, so find is checked to
                                // stop the region loop as well, keeping the first match.
                                if(find == true)
                                {
                                    Log.Err("find the recommend zipcode & city.");
                                    break;
                                }
                            }
                        }
                    }
                    if(find == false)
                    {
                        Log.Err("get recommend zipcode & city failed.");
                    }
                }
                
                    
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }


        /// <summary>
        /// Because the instance is kept, any reference already handed out by GetRecommendationList
        /// is emptied too; a null list stays null.
        /// </summary>
        public void ResetRecommendationList()
        {
            Log.Start();
            recommendationList?.Clear();
        }

        /// <summary>
        /// Returns the internal list itself, so callers see later rebuilds and clears.
        /// </summary>
        public List<LineupInfo> GetRecommendationList()
        {
            return recommendationList;
        }
        /// <summary>
        /// Rebuilds recommendationList from the platform entries and returns the resulting count.
        /// It keeps entries whose zip_code equals strZipcode, or all of them when strZipcode is
        /// empty. For example, entries with zips X, Y and X and a strZipcode of X keep two entries
        /// before AppendAdditionalItems adds its own.
        /// </summary>
        private int SetRecommendationData(List<Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.GeneralMsoInfo> RecomMsoInfo, string strZipcode)
        {
            try
            {
                if (recommendationList == null)
                    recommendationList = new List<LineupInfo>();
                // The list object is reused and cleared, so earlier results never mix with the new
                // ones.
                recommendationList.Clear();

                Log.Err("strZipcode:" + strZipcode);
                for (int i = 0; i < RecomMsoInfo.Count; i++)
                {
                    LineupInfo mso = new LineupInfo();
                    // Service type, headend ID and headend city have no source here and are set
                    // empty; headend_id becomes lineupID, and headend_name fills both device
                    // names.
                    mso.msoID = RecomMsoInfo[i].mso_id.ToString();
                    mso.msoName = RecomMsoInfo[i].mso_name;
                    mso.msoServiceType = "";
                    mso.headendID = "";
                    mso.headendCity = "";
                    mso.msoMbrName = RecomMsoInfo[i].headend_mbr_name;
                    mso.lineupID = RecomMsoInfo[i].headend_id.ToString();
                    mso.deviceName = RecomMsoInfo[i].headend_name;
                    mso.deviceDisplayName = RecomMsoInfo[i].headend_name;
                    mso.deviceType = RecomMsoInfo[i].headend_device_type;
                    // Each mapped entry is logged as JSON, whether or not it passes the zip
                    // filter.
                    Log.All(JObject.Parse(JsonConvert.SerializeObject(mso))?.ToString());
                    if (strZipcode == string.Empty || (strZipcode != string.Empty && strZipcode == RecomMsoInfo[i].zip_code))
                    {
                        recommendationList.Add(mso);
                    }
                }
                // Extra items are appended only when at least one provider matched, so a return of
                // 0 still means no match; otherwise the count includes the appended items.
                if (recommendationList.Count > 0)
                {
                    CCommonUtil.AppendAdditionalItems(ref recommendationList);
                }
                Log.Err("m_vProviderList.size()= " + recommendationList.Count);

                return recommendationList.Count;

            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
            // After an exception, the count of entries added so far is returned.
            return recommendationList.Count;
        }

        private void GetSPSelectedPort(out IntPtr TvsSource)
        {
            // Starting at -1 means a throwing API call leaves the sentinel; bRet is only logged,
            // and callers judge by the port value alone.
            TvsSource = (IntPtr)invalidPortNumber;
            try
            {
                Log.Start();
                bool bRet = Tizen.TV.Broadcast.ServiceProvider.ServiceProvider.GetServiceProviderSelectedPort(ref TvsSource);
                Log.Err($"bRet = {bRet},TvsSource = {TvsSource}");
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        private Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.SPACSRecoStatus GetSPRecoStatus(int TvsSource)
        {
            // Stays 0, which the callers read as no recommendation, if the API throws.
            Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.SPACSRecoStatus status = 0;
            try
            {
                Log.Err($"TvsSource: {TvsSource}");
                status = Tizen.TV.Broadcast.ServiceProvider.ServiceProvider.GetServiceProviderRecoStatus(ref TvsSource);
                Log.Err($"status: {status}");

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return status;
        }
        private List<Tizen.TV.Broadcast.ServiceProvider.ServiceProviderCommonDefines.GeneralMsoInfo> GetServiceProviderList(int TvsSource)
        {
            try
            {
                Log.Err($"TvsSource: {TvsSource}");
                return Tizen.TV.Broadcast.ServiceProvider.ServiceProvider.GetServiceProviderList(ref TvsSource);
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            // Null after an exception; both callers treat that as no recommended providers.
            return null;
        }

        private bool IsZipRecommendable(out string zipcode)
        {
            bool bRet = false;
            // zipcode stays empty and the result false if the API throws; the caller also rejects
            // a true result with an empty zip.
            zipcode = string.Empty;
            try
            {
                Log.Err();
                bRet = Tizen.TV.Broadcast.ServiceProvider.ServiceProvider.IsZipRecommendable(ref zipcode);
                Log.Err($"zipcode: {zipcode},bRet: {bRet}");

            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return bRet;
        }
    }
}
