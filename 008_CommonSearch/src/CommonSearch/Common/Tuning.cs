/*
 * Caches the live-content configuration and two channel lists, answers whether a search result's
 * channel can be tuned, and starts the tune. The configuration comes from the Hybridcast Live API
 * and decides the channel type (RF, IP, MBR or undefined). That type picks the check used: RF
 * results are matched by source id against the Hybridcast tunable list, and TV Plus ("vc") results
 * by number against the TVService linear-channel list. Each list loads lazily once per instance,
 * behind a static lock and a per-instance flag. A channel-info-change event clears the flags and
 * configuration and reloads everything. Tuning goes through TuneWrapper, and TV Plus tunes also
 * write a caller tag to vconf.
 */
using System;
using LitJson;
using System.Collections.Generic;

using Tizen.TV.Service.Flux.SAF;
using ChannelAttribute = Tizen.TV.Broadcast.Hybridcast.Types.LiveChannelAttribute;

using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

using Tizen.TV.System;
using Tizen.TV.Service.Sso;

using VconfWrapper = Tizen.TV.Service.CommonSearch.VconfWrapper;

namespace Tizen.TV.Service.CommonSearch
{
    internal class Tuning
    {
        /// <summary>
        /// Shared instance created at type initialisation. The constructor is public, though, and
        /// each instance fetches its own configuration and registers its own change handler.
        /// </summary>
        public static readonly Tuning Instance = new Tuning();
        /// <summary>
        /// Filled through the out parameter of GetLiveContentConfig. While it is null, the getters
        /// below return "" and GetCurrentSource returns -1.
        /// </summary>
        public LiveMSOConfigAttribute remoteContentConfig = null;
        /// <summary>
        /// Hybridcast tunable channels, matched by ProgramSourceID in GetEpgTunAble and
        /// GetUMDChannelNumberBySourceID. It stays null until GetTuableCHList passes its early
        /// returns.
        /// </summary>
        public List<ChannelAttribute> tunableCHList = null;
        /// <summary>
        /// Only a staging list for the TVService query; it is cleared once its entries are copied
        /// into vcServiceDic.
        /// </summary>
        public List<ServiceData> vcServiceList = null;
        /// <summary>
        /// TV Plus services keyed by major number as a string, so major 1001 is stored under
        /// "1001". CheckTunable, TuneVcChannel and DeeplinkVcTvodChannel look channels up by that
        /// key.
        /// </summary>
        public Dictionary<string, ServiceData> vcServiceDic = null;

        /// <summary>
        /// These lockers are static, so loads are serialised across all instances, while the
        /// "checked" flags below are per instance.
        /// </summary>
        static object checkTunableListLocker = new object();
        static object checkVCTunableListLocker = new object();

        /// <summary>
        /// Set before the VC query runs, so a load that throws is not retried until
        /// ChangeChannelInfo resets the flag.
        /// </summary>
        bool isVCServiceChecked = false;
        /// <summary>
        /// Set only after the channel type is known. An "undefined" type leaves it false, so the
        /// next GetTuableCHList call tries again.
        /// </summary>
        public bool isTunableListChecked = false;

        // for event callback
        bool isSliveEventCallbackInited = false;

        /// <summary>
        /// Fetched once at field initialisation; if it is null, GetRemoteContentConfig never loads
        /// a configuration.
        /// </summary>
        ILive pLiveAPI = HybridcastAPIFactory.GetLiveAPI();

        /// <summary>
        /// The configuration is fetched before the handler is registered, so the getters can answer
        /// as soon as construction ends.
        /// </summary>
        public Tuning()
        {
            GetRemoteContentConfig();
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_CHANNEL_INFO, ChangeChannelInfo);
        }

        /// <summary>
        /// Order matters here. The flags must be cleared or both loaders return early. The
        /// configuration must reload before GetTuableCHList, because GetChannelType reads it to
        /// decide whether a list can be loaded at all.
        /// </summary>
        void ChangeChannelInfo(object o)
        {
            isVCServiceChecked = false;
            isTunableListChecked = false;

            remoteContentConfig = null;
            GetRemoteContentConfig();

            GetVCTuableCHList();
            GetTuableCHList();
        }

        /// slive 업데이트 완료 시 AUI로 UpdateTVInfo 하기 위한 이벤트
        public void AddSliveEventListener()
        {
            SearchLogger.Log("----- start");
            // Guards against subscribing twice. GetTuableCHList calls this method on every call,
            // so most calls end here.
            if (isSliveEventCallbackInited)
            {
                SearchLogger.Log("SliveEvent already registered, return!");
                return;
            }

            IEventSubscriber eventSubscriber = HybridcastAPIFactory.GetEventSubscriber();
            if (eventSubscriber == null)
            {
                SearchLogger.Log("Can't get EventSubscriber API.");
                return;
            }

            // The handler is installed before subscribing, and the flag is set only after both
            // steps, so a null subscriber leaves it false for a later retry.
            eventSubscriber.SetEventHandler(OnHybridcastEvent);
            eventSubscriber.SubscribeEvent(HybridcastEvent.LiveUpdateComplete);
            isSliveEventCallbackInited = true;
            SearchLogger.Log("----- end");
        }


        /// <summary>
        /// Only unsubscribes from LiveUpdateComplete and clears the flag; the handler set in
        /// AddSliveEventListener is not removed.
        /// </summary>
        public void RemoveSliveEventListener()
        {
            SearchLogger.Log("----- start");
            if (!isSliveEventCallbackInited)
            {
                SearchLogger.Log("SliveEvent was not registered, return!");
                return;
            }

            IEventSubscriber eventSubscriber = HybridcastAPIFactory.GetEventSubscriber();
            if (eventSubscriber == null)
            {
                SearchLogger.Log("Can't get EventSubscriber API.");
                return;
            }

            eventSubscriber.UnsubscribeEvent(HybridcastEvent.LiveUpdateComplete);
            isSliveEventCallbackInited = false;
            SearchLogger.Log("----- end");
        }

        /// <summary>
        /// Other events are only logged. LiveUpdateComplete is forwarded as
        /// COMMONSEARCH_UPDATE_TVINFO to listeners elsewhere; this handler does not reset the
        /// cached lists itself.
        /// </summary>
        private void OnHybridcastEvent(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            SearchLogger.Log("----- Event Received " + "[EVENT] " + eventName + ", param1: " + param1 + ", param2: " + param2 + ", param3: " + param3);

            if (eventName == HybridcastEvent.LiveUpdateComplete)
            {
                SearchLogger.Log("-----HybridcastEvent.LiveUpdateComplete, slive update meta is done, update TV Info Data and Tunable ChannelList");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO);
            }

            SearchLogger.Log("----- end");
        }

        public void GetRemoteContentConfig()
        {
            SearchLogger.Log("begin");
            // Loads only once: while a configuration is cached, calls are no-ops.
            // ChangeChannelInfo nulls the field to force a refresh.
            if (remoteContentConfig != null || pLiveAPI == null)
            {
                return;
            }

            if (true == pLiveAPI.GetLiveContentConfig(LiveContentActivity.App, out remoteContentConfig))
            {
                SearchLogger.Log("AntennaMode : " + (int)remoteContentConfig.AntennaMode);
                SearchLogger.Log("SourceType : " + (int)remoteContentConfig.SourceType);
                SearchLogger.Log("ServiceMode : " + (int)remoteContentConfig.ServiceMode);
                SearchLogger.Log("DeviceType : " + remoteContentConfig.DeviceType);
                SearchLogger.Log("Headend : " + remoteContentConfig.Headend);
                SearchLogger.Log("ZipCode : " + remoteContentConfig.ZipCode);
                SearchLogger.Log("AdditionalInfoWithJsonFormat : " + remoteContentConfig.AdditionalInfoWithJsonFormat);
            }
            else
            {
                SearchLogger.Log("GetLiveContentConfig failed !");
            }
        }

        /// <summary>
        /// Returns -1 when there is no configuration or its SourceType is -1. Otherwise it returns
        /// the numeric source, and GetChannelType treats 0 as RF.
        /// </summary>
        private int GetCurrentSource()
        {
            int SourceType = -1;
            if (remoteContentConfig == null || remoteContentConfig.SourceType == -1)
            {
                SearchLogger.Log("remoteContentConfig error");
                return SourceType;
            }
            SourceType = (int)remoteContentConfig.SourceType;
            SearchLogger.Log("source value: " + SourceType);
            return SourceType;
        }

        /// <summary>
        /// The branches are checked in order, so RF wins over the others. For example, ipControl
        /// "IP" with device type "P" gives "RF", and ipControl "IP" with device type "X" gives "IP"
        /// because that branch comes before MBR.
        /// </summary>
        public string GetChannelType()
        {
            SearchLogger.Log("");
            string ChannelType = "";
            string ipControl = SystemSettingsWrapper.Instance.GetIpControl();

            // GetDeviceType returns "" rather than null when the configuration is missing, so the
            // Equals calls below are made on a string; with "" none of the device-type codes
            // match.
            string AirCableSystemCode = GetDeviceType();
            if (ipControl.Equals("RF") || AirCableSystemCode.Equals("P") || AirCableSystemCode.Equals("Y") || AirCableSystemCode.Equals("N") || GetCurrentSource() == 0)
            {
                SearchLogger.Log("----- it is RF");
                ChannelType = "RF";
            }
            else if (ipControl.Equals("IP"))
            {
                SearchLogger.Log("----- it is IP");
                ChannelType = "IP";
            }
            else if (ipControl.Equals("MBR") || AirCableSystemCode.Equals("X"))
            {
                SearchLogger.Log("----- it is MBR");
                ChannelType = "MBR";
            }
            else
            {
                // Reached, for example, when ipControl is none of "RF", "IP" or "MBR", the device
                // type is "", and the source is -1 because no configuration is loaded.
                ChannelType = "undefined";
                SearchLogger.Log("----- channel type undefined");
            }
            return ChannelType;
        }

        public string GetSourceName()
        {
            string SourceName = "";

            if (remoteContentConfig == null || string.IsNullOrEmpty(remoteContentConfig.AdditionalInfoWithJsonFormat))
            {
                SearchLogger.Log("remoteContentConfig error");
                return SourceName;
            }

            // The null-conditional chain turns a failed parse, a missing "strMsoName" key or a
            // null value into "".
            SourceName = JsonHelper.ParseJson(remoteContentConfig.AdditionalInfoWithJsonFormat)?.GetValue("strMsoName")?.ToString() ?? "";
            SearchLogger.Log("value: " + SourceName);
            return SourceName;
        }

        /// <summary>
        /// Returns the configuration's Headend as-is, or "" when there is no configuration or the
        /// headend is empty.
        /// </summary>
        public string GetHeadend()
        {
            string Headend = "";

            if (remoteContentConfig == null || string.IsNullOrEmpty(remoteContentConfig.Headend))
            {
                SearchLogger.Log("remoteContentConfig error");
                return Headend;
            }
            Headend = remoteContentConfig.Headend;
            SearchLogger.Log("value: " + Headend);

            return Headend;
        }

        public string GetLineup()
        {
            string lineup = "";

            if (remoteContentConfig == null || string.IsNullOrEmpty(remoteContentConfig.AdditionalInfoWithJsonFormat))
            {
                SearchLogger.Log("remoteContentConfig error");
                return lineup;
            }

            // Unlike GetSourceName, this checks the "strLineUpID" key explicitly before reading
            // it, giving "" when the parse fails or the key is absent.
            JsonData json = JsonHelper.ParseJson(remoteContentConfig.AdditionalInfoWithJsonFormat);
            if (json?.GetValue("strLineUpID") != null)
            {
                lineup = json.GetValue("strLineUpID").ToString();
            }

            SearchLogger.Log("value: " + lineup);

            return lineup;
        }

        /// <summary>
        /// Callers compare the result with Equals, which relies on the non-null "" fallback on both
        /// return paths.
        /// </summary>
        public string GetDeviceType()
        {
            string DeviceType = "";

            if (remoteContentConfig == null || string.IsNullOrEmpty(remoteContentConfig.DeviceType))
            {
                SearchLogger.Log("remoteContentConfig error");
                return DeviceType;
            }
            DeviceType = remoteContentConfig.DeviceType;
            SearchLogger.Log("value: " + DeviceType);

            return DeviceType ?? "";
        }

        /// <summary>
        /// Classifies a VOD array by counting entries. One entry with exactly one "options" element
        /// gives ONE_CP_ONE_OPTION; one entry otherwise gives ONE_CP_MORE_OPTION; two or more gives
        /// MORE_CP_OR_CHANNELS. A null, non-array or empty input, or a single null entry, leaves
        /// programType unchanged.
        /// </summary>
        private void CheckUmdVods(SafeJsonElement umd_vods, ref CommonDefine.ProgramAvailableType programType)
        {
            int count = 0;
            if (umd_vods != null && umd_vods.IsArray && umd_vods.Count > 0)
            {
                count = umd_vods.Count;
                if (count == 1)
                {
                    SearchLogger.Log("-----umd_vods=[" + (string)umd_vods + "]");

                    if (umd_vods[0] != null)
                    {
                        if (umd_vods[0]["options"] != null && umd_vods[0]["options"].IsArray && umd_vods[0]["options"].Count == 1)
                        {
                            programType = CommonDefine.ProgramAvailableType.ONE_CP_ONE_OPTION;
                            SearchLogger.Log("-----programType = " + programType.ToString());
                            return;
                        }
                        else
                        {
                            programType = CommonDefine.ProgramAvailableType.ONE_CP_MORE_OPTION;
                            SearchLogger.Log("-----programType = " + programType.ToString());
                            return;
                        }
                    }
                }
                else if (count > 1)
                {
                    programType = CommonDefine.ProgramAvailableType.MORE_CP_OR_CHANNELS;
                    SearchLogger.Log("-----programType = " + programType.ToString());
                }
            }
        }

        /// <summary>
        /// Dispatches on the result's "type". UMD channels need a configuration with a known
        /// AntennaMode. Triplet-capable RF sets resolve the source id through TuneWrapper; other
        /// sets go through GetEpgTunAble. Any other type is reported as not tunable.
        /// </summary>
        public bool CheckTunable(SafeJsonElement model)
        {
            SearchLogger.Log("in");
            if ((string)model["type"] == "umd_channel")
            {
                if (remoteContentConfig == null || remoteContentConfig.AntennaMode == -1)
                {
                    SearchLogger.Log("remoteContentConfig error");
                    return false;
                }
                if (TVStatusGetter.Instance.IsTripletSupported() && GetChannelType() == "RF")
                {
                    return GetDVBEpgTunAble(model);
                }
                return GetEpgTunAble(model);
            }
            else if ((string)model["type"] == "vc" || (string)model["type"] == "vc_tvod")
            {
                if (model["vc_channel"] == null || model["vc_channel"]["number"] == null)
                {
                    SearchLogger.Log("vc_channel number error");
                    return false;
                }
                // Loads the VC dictionary on first use; later calls return at once unless
                // ChangeChannelInfo has reset the flag.
                GetVCTuableCHList();

                string number = (string)model["vc_channel"]["number"];
                // The result's channel number must equal a stored major number exactly as a
                // string, so "1001" matches but "1001-1" or " 1001" do not.
                if (vcServiceDic != null && vcServiceDic.TryGetValue(number, out ServiceData vcService) && vcService.GetMajor().ToString() == number)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// For non-RF types only a non-empty channel number is required, since those tune by
        /// number. RF requires the result's source_id to appear in the Hybridcast tunable list.
        /// </summary>
        private bool GetEpgTunAble(SafeJsonElement model)
        {
            SearchLogger.Log("in");

            if (GetChannelType() != "RF")
            {
                if (string.IsNullOrEmpty((string)model["umd_channel"]["channel_number"]))
                {
                    SearchLogger.Log("NOT RF! No ChNum! Return False!");
                    return false;
                }
                SearchLogger.Log("NOT RF! No need to check tunable, set ch num, return true");
                return true;
            }

            GetTuableCHList();
            // An empty list also gives false, so a failed Hybridcast query makes every RF result
            // untunable until the list is reloaded.
            if (tunableCHList == null || tunableCHList.Count <= 0)
            {
                SearchLogger.Log("tunable channel list error");
                return false;
            }

            if (model["umd_channel"] == null || model["umd_channel"]["source_id"] == null)
            {
                SearchLogger.Log("channel source_id error");
                return false;
            }
            string sourceID = model["umd_channel"]["source_id"].ToString();
            SearchLogger.Log("checked sourceID in tunable list, sourceID = " + sourceID);

            // The comparison is ordinal string equality, so the source ids must match character
            // for character.
            for (int i = 0; i < tunableCHList.Count; i++)
            {
                if (sourceID == tunableCHList[i].ProgramSourceID)
                {
                    SearchLogger.Log("find tunable channel");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The result is tunable only if TuneWrapper maps the source id to a non-zero service id.
        /// GetTCServiceIdByProgramSourceID already turns 0 into "", and any exception here also
        /// gives false.
        /// </summary>
        public bool GetDVBEpgTunAble(SafeJsonElement model)
        {
            SearchLogger.Log("in");

            if (model["umd_channel"]["source_id"] == null)
            {
                return false;
            }

            String sourceID = (string)model["umd_channel"]["source_id"];
            SearchLogger.Log("sourceID : " + sourceID);
            try
            {
                string serviceID = GetTCServiceIdByProgramSourceID(sourceID);
                if (serviceID == "")
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Because this is async void, callers cannot await the load or see its result; they only
        /// start it. The loader catches its own exceptions, so the task does not fault through it.
        /// </summary>
        public async void GetVCTuableCHListAsnyc()
        {
            await global::System.Threading.Tasks.Task.Factory.StartNew(() => {
                SearchLogger.Log("Starting to init async jobs... [VC]");
                GetVCTuableCHList();
            }); ;
        }

        public void GetVCTuableCHList()
        {
            try
            {
                // The lock is held for the whole query. A concurrent caller waits, then sees the
                // flag set and returns without querying again.
                lock (checkVCTunableListLocker)
                {
                    if (isVCServiceChecked == true)
                    {
                        SearchLogger.Log("has get service list before");
                        return;
                    }

                    isVCServiceChecked = true;
                    SearchLogger.Log("start get serviceList");

                    // The navigation handle is disposed when the block exits, including when
                    // GetServiceList throws.
                    using (var serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Tizen.TV.Broadcast.TVService.Types.Profile.Core, 0))
                    {
                        var tvMode = new Tizen.TV.Broadcast.TVService.Types.TvMode();
                        serviceNavigation.GetTvMode(tvMode);
                        SearchLogger.Log("tvMode.antennaMode : " + tvMode.antennaMode);
                        SearchLogger.Log("tvMode.serviceMode : " + tvMode.serviceMode);

                        // Filter
                        var criteria = new CriteriaHelper();
                        // Selects all TV channels sorted by number, fetches the fields logged
                        // below, and keeps only TV Plus linear channels.
                        NavigationModeHelper.GetNavigationCriteria(Tizen.TV.Broadcast.TVService.Types.NavigationMode.TVChannelAll, ref criteria, Tizen.TV.Broadcast.TVService.Types.NavigationSortMode.Number);
                        criteria.Fetch(Tizen.TV.Broadcast.TVService.Types.Criteria.Name);
                        criteria.Fetch(Tizen.TV.Broadcast.TVService.Types.Criteria.Number);
                        criteria.Fetch(Tizen.TV.Broadcast.TVService.Types.Criteria.Major);
                        criteria.Fetch(Tizen.TV.Broadcast.TVService.Types.Criteria.Minor);
                        criteria.Fetch(Tizen.TV.Broadcast.TVService.Types.Criteria.ServiceId);
                        criteria.Fetch(Tizen.TV.Broadcast.TVService.Types.Criteria.ChannelType);
                        criteria.Where(Tizen.TV.Broadcast.TVService.Types.Criteria.ChannelType, Tizen.TV.Broadcast.TVService.Types.ChannelType.TVPlusLinearChannel);

                        vcServiceList = new List<ServiceData>();
                        serviceNavigation.GetServiceList(criteria, vcServiceList, tvMode, Tizen.TV.Broadcast.TVService.Types.ServiceListType.Current, false);
                        SearchLogger.Log("virtual serviceList count : " + vcServiceList.Count);
                    }

                    int index = 0;

                    // The same dictionary object is reused across reloads, so references held
                    // elsewhere see the new contents.
                    if (vcServiceDic == null)
                    {
                        vcServiceDic = new Dictionary<string, ServiceData>();
                    }
                    else
                    {
                        vcServiceDic.Clear();
                    }

                    foreach (var info in vcServiceList)
                    {
                        index++;
                        SearchLogger.Log("*******[" + index + "]******");
                        SearchLogger.Log("GetChannelType : " + info.GetChannelType());
                        SearchLogger.Log("GetChannelNumber : " + info.GetChannelNumber());
                        SearchLogger.Log("GetMajor : " + info.GetMajor());
                        SearchLogger.Log("GetMinor : " + info.GetMinor());
                        SearchLogger.Log("GetServiceId : " + info.GetServiceId());
                        SearchLogger.Log("GetServiceName : " + info.GetServiceName());
                        SearchLogger.Log("****************");
                        // Dictionary.Add throws on a duplicate major number. The catch below then
                        // ends the load with a partly filled dictionary, and the flag stays set.
                        vcServiceDic.Add(info.GetMajor().ToString(), info);
                        SearchLogger.Log("****************");
                    }
                    // Leaves vcServiceList empty after a successful load; only vcServiceDic keeps
                    // the services.
                    vcServiceList?.Clear();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        public void GetTuableCHList()
        {
            SearchLogger.Log("in");
            // Registers the live-update listener on the shared Instance rather than on this
            // object; repeated calls stop at the listener's own guard.
            Instance.AddSliveEventListener();
            try
            {
                lock (checkTunableListLocker)
                {
                    SearchLogger.Log("-----start check tunable list");
                    if (isTunableListChecked == true)
                    {
                        SearchLogger.Log("has get service list before");
                        return;
                    }

                    // Returns before setting the flag, so the list is requested again once a
                    // configuration gives a defined type.
                    if (GetChannelType() == "undefined")
                    {
                        SearchLogger.Log("----- channel type undefined, return");
                        return;
                    }

                    isTunableListChecked = true;
                    // A fresh empty list is assigned before the query, so a null Live API still
                    // leaves tunableCHList non-null and empty.
                    tunableCHList = new List<ChannelAttribute>();

                    JsonData inputData = new JsonData();
                    inputData["activityID"] = 0;
                    SearchLogger.Log("inputData: " + JsonHelper.Convert2Json(inputData));

                    ILive iLiveAPI = HybridcastAPIFactory.GetLiveAPI();
                    if (iLiveAPI == null)
                    {
                        SearchLogger.E(" iLiveAPI null ");
                    }
                    else
                    {
                        // The out parameter replaces the list assigned above; on a false return it
                        // is cleared so callers see an empty list.
                        bool bret = iLiveAPI.GetTunableChannelList(LiveContentActivity.App, out tunableCHList);
                        if (bret != true)
                        {
                            SearchLogger.E("bret = " + bret);
                            tunableCHList.Clear();
                        }
                    }

                    SearchLogger.E("channelAttrList = " + tunableCHList.Count);
                    SearchLogger.Log("-----end check tunable list");
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
        }

        /// <summary>
        /// To get TC service id by program(source) Id
        /// </summary>    
        /// <returns>Success: return service id, Failed: return ""</returns>
        public string GetTCServiceIdByProgramSourceID(string source_id)
        {
            string TCServiceId = "";
            try
            {
                // A service id of 0 is treated as not found and returned as "", the same as when
                // the lookup throws.
                TCServiceId = TuneWrapper.Instance.GetServiceIDBYProgramID(source_id).ToString();
                SearchLogger.E("TCServiceId = " + TCServiceId);
                if (TCServiceId == "0")
                {
                    TCServiceId = "";
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return "";
            }
            SearchLogger.Log("TCServiceId: " + TCServiceId);

            return TCServiceId;
        }

        public void TuneUMDChannel(SafeJsonElement model)
        {
            // A null model does nothing. A missing umd_channel, source_id or channel_number key
            // becomes null, which TuneUsingMetadata then checks according to the channel type.
            if (model != null)
            {
                SearchLogger.Log("type: " + (string)model["type"]);
                string source_id = null, channel_number = null;
                if (model.ContainsKey("umd_channel") && model["umd_channel"].ContainsKey("source_id"))
                {
                    source_id = (string)model["umd_channel"]["source_id"];
                }
                if (model.ContainsKey("umd_channel") && model["umd_channel"].ContainsKey("channel_number"))
                {
                    channel_number = (string)model["umd_channel"]["channel_number"];
                }
                TuneUsingMetadata(source_id, channel_number);
            }
        }

        /// <summary>
        /// Same extraction as TuneUMDChannel, but takes the umd_channel object directly;
        /// umd_channel itself must not be null.
        /// </summary>
        public void ProgramTuneUMDChannel(SafeJsonElement umd_channel)
        {
            string channel_type = GetChannelType();
            string sourceID=null,channelNumber=null;
            if (umd_channel.ContainsKey("source_id"))
            {
                sourceID = (string)umd_channel["source_id"];
            }
            if (umd_channel.ContainsKey("channel_number"))
            {
                channelNumber = (string)umd_channel["channel_number"];
            }
            TuneUsingMetadata(sourceID, channelNumber);
        }

        /// <summary>
        /// Gates the tune by channel type. RF needs a source id that resolves to a non-zero service
        /// id; MBR and IP need a channel number. The "undefined" type passes through with no
        /// checks, possibly with both values null.
        /// </summary>
        public void TuneUsingMetadata(string sourceID, string channelNumber)
        {
            string channelType = GetChannelType();
            string tcServiceID = "";
            string major = "";
            string minor = "";

            if (channelType == "RF")
            {
                if (sourceID == null)
                {
                    SearchLogger.Log("channel source_id error");
                    return;
                }
                SearchLogger.Log("sourceID : " + sourceID);
                tcServiceID = GetTCServiceIdByProgramSourceID(sourceID);
                if (tcServiceID == "")
                {
                    return;
                }
            }
            else if (channelType == "MBR" || channelType == "IP")
            {
                if (channelNumber == null)
                {
                    SearchLogger.Log("channelNumber error");
                    return;
                }
                SearchLogger.Log("channelNumber : " + channelNumber);
                major = channelNumber;
                minor = "0";
            }
            TuneToFinalDestChannel(channelType, major, minor, channelNumber, tcServiceID, sourceID);
        }
        /// <summary>
        /// The tune request itself uses only the channel number and source id, passed unchanged
        /// from TuneUsingMetadata.
        /// </summary>
        public void TuneToFinalDestChannel(string type, string major, string minor, string channelNumber, string TCServiceID, string sourceID)
        {
            TuneWrapper.Instance.SetTuneWithAOVChecking(channelNumber, sourceID);
        }

        /// <summary>
        /// channelNumber must be a stored major-number key. A missing key throws
        /// KeyNotFoundException, which is caught and logged, so no tune happens and vconf is not
        /// written.
        /// </summary>
        public void TuneVcChannel(string channelNumber)
        {
            GetVCTuableCHList();
            try
            {
                SearchLogger.Log("GetMajor : " + vcServiceDic[channelNumber].GetMajor());
                SearchLogger.Log("GetMinor : " + vcServiceDic[channelNumber].GetMinor());
                SearchLogger.Log("GetServiceId : " + vcServiceDic[channelNumber].GetServiceId());

                TuneWrapper.Instance.SetTVPlusTune(vcServiceDic[channelNumber].GetServiceId().ToString(), "", "", "", "", "");

                // The caller tag is written after the tune call; an exception in the tune skips
                // it.
                Vconf.SetString(VconfWrapper.StringKeys.TVPLUS_SET_SERVICE_CALLER, "Search_Live");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e);
            }
        }

        /// <summary>
        /// Returns "success" or "fail" from SetTVPlusTune. If the lookup or tune throws, it returns
        /// "", for example when "1001" is not a stored major number.
        /// </summary>
        public string DeeplinkVcTvodChannel(string channelNumber, string providerIdTvod, string serviceId, string title)
        {
            string result = "";
            GetVCTuableCHList();

            try
            {
                SearchLogger.Log("GetMajor : " + vcServiceDic[channelNumber].GetMajor());
                SearchLogger.Log("GetMinor : " + vcServiceDic[channelNumber].GetMinor());
                SearchLogger.Log("GetServiceId : " + vcServiceDic[channelNumber].GetServiceId());

                result = TuneWrapper.Instance.SetTVPlusTune(vcServiceDic[channelNumber].GetServiceId().ToString(), providerIdTvod , serviceId, "", "", title) ? "success" : "fail";

                Vconf.SetString(VconfWrapper.StringKeys.TVPLUS_SET_SERVICE_CALLER, "Search_Detail");
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e);
            }

            SearchLogger.Log("SealOntv.SetDeepLink result: " + result);

            return result;
        }

        /// <summary>
        /// Builds "major" or "major-minor" from the matching tunable channel: Major 7 and Minor 2
        /// give "7-2", Minor 0 gives "7", and Major 0 gives "". The loop does not stop at a match,
        /// so the last matching entry decides the result.
        /// </summary>
        public string GetUMDChannelNumberBySourceID(string sourceID)
        {
            string tcChannelNumber = "";
            GetTuableCHList();

            if (tunableCHList == null || tunableCHList.Count <= 0)
            {
                SearchLogger.Log("tunable channel list error");
                return "";
            }
            SearchLogger.Log("checked sourceID in tunable list, sourceID = " + sourceID);

            for (int i = 0; i < tunableCHList.Count; i++)
            {
                if (sourceID == tunableCHList[i].ProgramSourceID)
                {
                    SearchLogger.Log("find tunable channel");
                    if (!string.IsNullOrEmpty(tunableCHList[i].Major.ToString()) && tunableCHList[i].Major > 0)
                    {
                        tcChannelNumber = tunableCHList[i].Major.ToString();
                        if (!string.IsNullOrEmpty(tunableCHList[i].Minor.ToString()) && tunableCHList[i].Minor > 0)
                        {
                            tcChannelNumber = tcChannelNumber + "-" + tunableCHList[i].Minor.ToString();
                        }
                    }
                    SearchLogger.Log("find tunable channel channelNumber: " + tcChannelNumber);
                }
            }
            return tcChannelNumber;
        }

        /// <summary>
        /// Fetches only the channel type of the service currently playing. It reports true just for
        /// TV Plus linear channels, and false on any exception.
        /// </summary>
        public bool IsTvPlusOnScreen()
        {
            try
            {
                var getServiceData = new ServiceData();
                using (var serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Tizen.TV.Broadcast.TVService.Types.Profile.Core, 0))
                {
                    var criteria = new CriteriaHelper();
                    criteria.Fetch(Tizen.TV.Broadcast.TVService.Types.Criteria.ChannelType);
                    serviceNavigation.GetCurrentServiceInfo(criteria, getServiceData);

                    SearchLogger.Log("GetChannelType : " + getServiceData.GetChannelType());
                    if (getServiceData.GetChannelType() == ChannelType.TVPlusLinearChannel)
                    {
                        return true;
                    }
                }

            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception : " + e);
            }

            return false;
        }
    }
}
