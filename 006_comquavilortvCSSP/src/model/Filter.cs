/*
 * Decides which provider lineups to offer by combining the current TV input source with server
 * lineup data and any detected provider names. GetTvSource must run first: it reads stored source
 * settings and the tuner mode, fills the shared filterData and the current setting view info, and
 * clears the cached result. GetFilterResult then either returns a recommendation list or walks the
 * server lineups. For each item it writes the device, name and member name into filterData before
 * calling FilterServerLineups and FilterDetectLineups, which read only that shared state. The
 * chosen list is cached in filteredLineupList and reused while it holds more than two entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.Model;
using CSServiceProvider.Recommender;
using Tizen.TV.System.Config;
using Types = Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider.Filter
{
    public class Filter
    {
        /// <summary>
        /// Shared input for both filter checks; the reference is fixed, but its fields are
        /// rewritten for every lineup item and on each GetTvSource call.
        /// </summary>
        public readonly FilterPara filterData;
        /// <summary>
        /// Cached result: null until first assigned, emptied by GetTvSource, and returned again by
        /// GetFilterResult while it holds more than two entries.
        /// </summary>
        private List<LineupInfo> filteredLineupList;

        /// <summary>
        /// Shared instance used across callers; the public constructor still allows separate
        /// instances, each with its own filterData and cache.
        /// </summary>
        public static Filter Instance { get; } = new Filter();

        public Filter()
        {
            filterData = new FilterPara();
        }

        /// <summary>
        /// Checks the current lineup's device code against the source type and antenna mode in
        /// filterData, so filterData.device must be set for that lineup first. For example, an
        /// antenna source in cable mode passes only device "P", and then only when TunerSupported
        /// reads nonzero. Any exception, including one from serialization or system info, gives
        /// false.
        /// </summary>
        public bool FilterServerLineups()
        {
            try
            {
                // Round-trips filterData through JSON only to log its current fields.
                JObject o = JObject.Parse(JsonConvert.SerializeObject(filterData));
                Log.All($"{o}");

                if (TvSourceType.eTvSourceStb == filterData.eSourceType)
                {
                    // A set-top box source accepts only the "X" device code.
                    if ("X" == filterData.device) return true;
                    else return false;
                }
                else if (TvSourceType.eTvSourceAntenna == filterData.eSourceType)
                {
                    if ((Tizen.TV.Broadcast.TVService.Types.AntennaMode.AntennaAir == filterData.antennaMode
                        && "Y" == filterData.device)
                        || (Tizen.TV.Broadcast.TVService.Types.AntennaMode.AntennaCable == filterData.antennaMode
                        && "P" == filterData.device))
                    {
                        // Air and cable antenna matches still fail when the system reports zero
                        // for TunerSupported.
                        if (0 == system_info.GetInt(SystemInfoKeye.TunerSupported) )
                        {
                            Log.Err("No tuner.");
                            return false;
                        }
                        else return true;
                    }
                    else if ((Tizen.TV.Broadcast.TVService.Types.AntennaMode.Satl == filterData.antennaMode
                        && ("N" == filterData.device || "S" == filterData.device)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (TvSourceType.eTvSourceRVU == filterData.eSourceType && "R" == filterData.device)
                {
                    return true;
                }
                else
                {
                    Log.Err("error tvsource");
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Returns true only when detection is enabled, at least one name was detected, and some
        /// detected name occurs anywhere in filterData.mbrname, ignoring case under the invariant
        /// culture. When detection is off, every lineup returns false.
        /// </summary>
        public bool FilterDetectLineups()
        {
            Log.Err("mbrname: " + filterData.mbrname);
            bool retIsMatched = false;
            try
            {
                if (filterData.bIsUsingDetectPrd && filterData.detectedLineupList.Count > 0)
                {
                    CompareInfo compareInfo = CultureInfo.InvariantCulture.CompareInfo;

                    foreach (var item in filterData.detectedLineupList)
                    {
                        // This is a substring test, not equality: the detected name "example"
                        // matches the member name "Example TV Plus" because IndexOf returns 0
                        // there. The loop stops at the first hit.
                        if (compareInfo.IndexOf(filterData.mbrname, item, CompareOptions.IgnoreCase) >= 0)
                        {
                            Log.Err("filiter one provider");
                            retIsMatched = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here, such as one from a null mbrname, leaves the result false.
                Log.All(e.ToString());
            }
            return retIsMatched;
        }

        /// <summary>
        /// Builds the list of lineups to show. A non-empty recommendation list wins outright;
        /// otherwise server lineups are filtered in two stages, and the stricter stage is used only
        /// if it kept something. Returns null when the server sent no lineups or nothing passes the
        /// first stage. On exception it returns whatever filteredLineupList held at that point.
        /// </summary>
        public List<LineupInfo> GetFilterResult()
        {
            try
            {
                Log.Start();
                var vRecommendationList = RecommenderUtil.Instance.GetRecommendationList();
                if (vRecommendationList?.Count > 0)
                {
                    // The recommendation list also becomes the cache, so a later call with no
                    // recommendations can return it through the count check below.
                    this.filteredLineupList = vRecommendationList;
                    Log.Err($"vRecommendationList.Count= {this.filteredLineupList.Count}");
                    return this.filteredLineupList;
                }

                LineupResponse lineupRet = ApiRequest.Instance.GetLineupResp();
                // This is checked before the cache, so a missing server response returns null even
                // when a cached list exists.
                if (lineupRet == null || lineupRet.lineupList == null || 0 >= lineupRet.lineupList.Count)
                {
                    Log.Err("no lineuplist.");
                    return null;
                }

                // A cache of three or more entries is reused without refiltering. With two or
                // fewer, for example after GetTvSource emptied it, the lineups are filtered again.
                if (filteredLineupList?.Count > 2)
                {
                    Log.Err($"ListCount = {filteredLineupList.Count}");
                    return this.filteredLineupList;
                }

                List<LineupInfo> preFilterList = new List<LineupInfo>();
                List<LineupInfo> filterList = new List<LineupInfo>();
                foreach (var item in lineupRet.lineupList)
                {
                    LineupInfo lineupInfo = new LineupInfo();
                    // These three writes set the state that FilterServerLineups and
                    // FilterDetectLineups read, so they must happen before those calls; the last
                    // item's values remain in filterData after the loop.
                    filterData.device     = item.str_device_type ?? string.Empty;
                    filterData.provider   =  item.str_lineup_name ?? string.Empty;
                    filterData.mbrname    =    item.str_mbr_name ?? string.Empty;
                    lineupInfo.msoID      =     item.str_mso_id ?? string.Empty;
                    lineupInfo.msoName    =   item.str_mso_name ?? string.Empty;
                    lineupInfo.msoMbrName =   item.str_mbr_name ?? string.Empty;
                    lineupInfo.lineupID   =   item.str_lineup_id ?? string.Empty;
                    // Both deviceName and deviceDisplayName come from the lineup name, not the
                    // device type.
                    lineupInfo.deviceName =   item.str_lineup_name ?? string.Empty;
                    lineupInfo.deviceDisplayName = item.str_lineup_name ?? string.Empty;
                    lineupInfo.deviceType =  item.str_device_type ?? string.Empty;

                    Log.Err("deviceDisplayName = " + lineupInfo.deviceDisplayName);
                    if (!FilterServerLineups())
                    {
                        continue;
                    }

                    // preFilterList keeps every lineup that fits the source, whether or not it
                    // matches a detected name.
                    preFilterList.Add(lineupInfo);

                    if (!FilterDetectLineups())
                    {
                        continue;
                    }

                    filterList.Add(lineupInfo);
                }
                // Example: five lineups arrive, three pass the source check and one of those
                // matches a detected name, so the result is that single lineup. If none had
                // matched, all three would be kept.
                if (filterList.Count > 0)
                {
                    this.filteredLineupList = filterList;
                }
                else
                {
                    this.filteredLineupList = preFilterList;
                }
                Log.Err($"after filter, there're {filteredLineupList?.Count} valid provider.");
                // filteredLineupList is never null here, so this catches an empty list; the empty
                // list stays cached while null is returned.
                if (filteredLineupList?.Count <= 0)
                {
                    Log.Err($"after filter, no valid provider.");
                    return null;
                }

                // AppendAdditionalItems receives the cached field by ref, so it may change or
                // replace the list that later calls reuse.
                CCommonUtil.AppendAdditionalItems(ref this.filteredLineupList);
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }

            return this.filteredLineupList;
        }

        /// <summary>
        /// Works out the TV source type from stored settings and the wizard entry mode, then stores
        /// it in filterData and the current setting view info. Returns false when the source is
        /// unsupported or does not fit the entry mode, or on exception. Only the true path clears
        /// the cached lineup list.
        /// </summary>
        public bool GetTvSource()
        {
            try
            {
                // Reset runs before any field is assigned, so it cannot overwrite the values
                // chosen below.
                filterData.Reset();
                TvSourceType eTvSourceType = TvSourceType.eTvSourceNone;
                // A freshly constructed view info, passed to SetSourceInfo on the failure paths
                // below.
                SettingViewInfo sourceInfoBackup = new SettingViewInfo();
                string strTvSource = CSSPTextResources.TextResources.Resources.TV_SID_CABLE_OR_SATELLITE_BOX;

                string strRvuGroupName = VconfUtil.GetString("db/mbr/pnpmsoname");
                int  mbrPnpSource = VconfUtil.GetInt("db/mbr/pnpsource");
                Log.Err($"mbrPnpSource: {mbrPnpSource}, strMsoName: {strRvuGroupName}");

                SettingViewInfo CurViewInfo = CommonData.curSettingViewInfo;
                Tizen.TV.Broadcast.TVService.Types.TvMode mode = GetTvMode();
                CurViewInfo.liveActivityID = Types.LiveContentActivity.LcaNone;
                CurViewInfo.antennaMode    = (Types.AntennaMode)mode.antennaMode;
                CurViewInfo.serviceMode    = (Types.ServiceMode)mode.serviceMode;
                // Detection starts off, and only the RVU branch below turns it on, so
                // FilterDetectLineups returns false for other sources.
                filterData.bIsUsingDetectPrd = false;

                SettingActiveData wizardEntryMode = CCommonUtil.wizardEntryMode;

                // The raw stored source is cast to the broadcast Source enum and mapped; unlisted
                // values become eTvSourceNoTV.
                TvSourceType curSourceType = MapSourceType((Types.Source)mbrPnpSource);
                // The detected group name is used only for an RVU source with a non-empty name
                // during one of three wizard entry modes. It is then matched against member names
                // in FilterDetectLineups.
                if (TvSourceType.eTvSourceRVU == curSourceType
                    && string.Empty != strRvuGroupName
                    && (SettingActiveData.PNP_SETTING == wizardEntryMode ||
                        SettingActiveData.HOT_PLUG_SETTING == wizardEntryMode ||
                        SettingActiveData.PROVIDER_RECOMMEND_SETUP == wizardEntryMode))
                {
                    Log.Err("detection result is sucessful");
                    filterData.detectedLineupList.Add(strRvuGroupName);

                    filterData.bIsUsingDetectPrd = true;
                    eTvSourceType = curSourceType;
                    CurViewInfo.eTvSourceType = curSourceType;
                    CurViewInfo.eTvSource     = (Types.Source)mbrPnpSource;
                }
                else
                {
                    string strSource = string.Empty;

                    // In MBR setting mode the source is treated as HDMI, whatever the stored
                    // value.
                    if (SettingActiveData.MBR_SETTING == CCommonUtil.wizardEntryMode)
                    {
                        strSource = "HDMI";
                    }
                    else
                    {
                        // common feature.
                        if (TvSourceType.eTvSourceStb == curSourceType)
                        {
                            strSource = "HDMI";
                        }
                        else if (TvSourceType.eTvSourceAntenna == curSourceType)
                        {
                            strSource = "TV";
                        }
                        else if ( ((int)Types.Source.Atv <= mbrPnpSource && (int)Types.Source.Radio >= mbrPnpSource) ||
                                 ( (int)Types.Source.Appmgr <= mbrPnpSource && (int)Types.Source.Media >= mbrPnpSource))
                        {
                            Log.Err("dont support this source type: " + mbrPnpSource);
                            return false;
                        }
                        else
                        {
                            // Sources outside both ranges fall back to the stored wizard source
                            // string, which must be "TV", "HDMI" or "RVU" to continue.
                            strSource = VconfUtil.GetString("db/wizard/pnp_source");
                        }
                    }
                    Log.Err("strSource:" + strSource);

                    // detection failed
                    if ("TV" == strSource)
                    {
                        eTvSourceType   = TvSourceType.eTvSourceAntenna;
                        strTvSource     = CSSPTextResources.TextResources.Resources.SID_ANTENNA;
                        CurViewInfo.eTvSource = Types.Source.Atv;
                    }
                    else if ("HDMI" == strSource)
                    {
                        eTvSourceType = TvSourceType.eTvSourceStb;
                        strTvSource   = CSSPTextResources.TextResources.Resources.TV_SID_CABLE_OR_SATELLITE_BOX;
                        // An HDMI choice keeps the real input only when the stored source itself
                        // mapped to a set-top box, for example HDMI2.
                        if (TvSourceType.eTvSourceStb == curSourceType)
                        {
                            CurViewInfo.eTvSource = (Types.Source)mbrPnpSource;
                        }
                        else
                        {
                            // edit case, always enter here
                            if (SettingActiveData.MBR_SETTING == CCommonUtil.wizardEntryMode)
                            {
                                CurViewInfo.eTvSource = Types.Source.Stb;
                            }
                            else
                            {
                                Log.Err("source infor mismatch.");
                                // Outside MBR mode, an HDMI choice whose stored source did not map
                                // to a set-top box aborts.
                                CurViewInfo.SetSourceInfo(sourceInfoBackup);
                                return false;
                            }
                        }
                    }
                    else if ("RVU" == strSource)
                    {
                        eTvSourceType = TvSourceType.eTvSourceRVU;
                        strTvSource   = CSSPTextResources.TextResources.Resources.TV_SID_RVU;
                        CurViewInfo.eTvSource = Types.Source.Rvu;
                    }
                    else
                    {
                        Log.Err("dont support this source type, skip the page(strSourceTmp:" + strSource + ")");
                        CurViewInfo.SetSourceInfo(sourceInfoBackup);
                        return false;
                    }
                }

                // Reached only on success; these writes give FilterServerLineups its source type
                // and antenna mode.
                CurViewInfo.eTvSourceType = eTvSourceType;
                CurViewInfo.strTvSource = strTvSource;
                filterData.eSourceType  = eTvSourceType;
                // filterData keeps the tuner service's own antenna mode type, while the view info
                // holds it cast to the Hybridcast type.
                filterData.antennaMode  = mode.antennaMode;

                {
                    JObject o = JObject.Parse(JsonConvert.SerializeObject(filterData));

                    Log.All($"{o}");
                }
                {
                    JObject o = JObject.Parse(JsonConvert.SerializeObject(CurViewInfo));

                    Log.All($"{o}");
                }
                // Emptying the cache makes the next GetFilterResult refilter instead of reusing an
                // old list.
                filteredLineupList?.Clear();
                return true;
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Maps a broadcast source to the coarse source type. Three AV and three HDMI inputs become
        /// a set-top box, Atv becomes antenna and Rvu becomes RVU. Anything else, including
        /// Types.Source.Stb, gives eTvSourceNoTV.
        /// </summary>
        public TvSourceType MapSourceType(Types.Source sourcetype)
        {
            TvSourceType eSource = TvSourceType.eTvSourceNoTV;
            switch (sourcetype)
            {
                case Types.Source.Av1:
                case Types.Source.Av2:
                case Types.Source.Av3:
                case Types.Source.HDMI1:
                case Types.Source.HDMI2:
                case Types.Source.HDMI3:
                    eSource = TvSourceType.eTvSourceStb;
                    break;
                case Types.Source.Atv:
                    eSource = TvSourceType.eTvSourceAntenna;
                    break;
                case Types.Source.Rvu:
                    eSource = TvSourceType.eTvSourceRVU;
                    break;
                default:
                    break;
            }
            Log.Err($"esource:{eSource}");

            return eSource;
        }

        /// <summary>
        /// Reads the antenna and service mode from tuner 1. On failure the default-constructed
        /// TvMode is returned, so callers cannot tell a failure from default values.
        /// </summary>
        public Tizen.TV.Broadcast.TVService.Types.TvMode GetTvMode()
        {
            Log.Err();
            Tizen.TV.Broadcast.TVService.Types.TvMode tvMode = new Tizen.TV.Broadcast.TVService.Types.TvMode();
            try
            {
                using IServiceNavigation tvservice = TVServiceAPI.Instance().CreateServiceNavigation(Tizen.TV.Broadcast.TVService.Types.Profile.Tuner1, 0);
              tvservice.GetTvMode(tvMode);

              Log.Err($"tvMode is: [antenna = {tvMode.antennaMode}, service = {tvMode.serviceMode}]");
            }
            catch (Exception e)
            {
               Log.Err(e.ToString());
            }
            return tvMode;
        }

    }
}
