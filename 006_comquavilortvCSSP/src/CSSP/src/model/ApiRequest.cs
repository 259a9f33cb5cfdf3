/*
 * Fetches configuration, lineup and region-list metadata over HTTP, caches the parsed replies and
 * notifies one pending callback per request kind. SendRequest checks preconditions, stores the
 * callback, records the kind in serverApiType and starts a Request method. That method builds the
 * URL from the country code, awaits HttpUtil.GetSync and passes the body to a Handle method, which
 * fills the cached response, including err and httpResult. A stored non-null callback marks its
 * kind as in flight, so a request started without a callback does not block another. Getters
 * return the caches; GetConfigurationResp falls back to the vconf value when nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Config;

namespace CSServiceProvider
{
    /// <summary>
    /// Used only through Instance, since the constructor is private, so all callers share one set
    /// of cached responses and callback slots.
    /// </summary>
    internal class ApiRequest
    {
        /// <summary>
        /// Takes no arguments; a callback reads its result afterwards through the matching getter
        /// or Check method.
        /// </summary>
        public delegate void ServerCallBack();
        public static ApiRequest Instance { get; } = new ApiRequest();
        /// <summary>
        /// Placeholder {0} receives the country code and {1} the model year in
        /// RequestConfiguration.
        /// </summary>
        private const string CONFIGURATION_QEURY_URL = "/meta/v1/{0}/configuration/{1}";
        private const string HEADEND_LINEUPS_URL = "/meta/v1/{0}/lineups";
        /// <summary>
        /// For country "US" and zipcode "10001" this formats to "/meta/v1/US/lineups/10001".
        /// </summary>
        private const string HEADEND_ZIPCODE_URL = "/meta/v1/{0}/lineups/{1}";
        private const string HEADEND_REGIONS_URL = "/meta/v1/{0}/regions";
        private const string HEADEND_CITYS_URL = "/meta/v1/{0}/citylist";

        /// <summary>
        /// Each slot holds at most one pending callback; while it is non-null, SendRequest treats
        /// that kind as already running and starts no new request.
        /// </summary>
        private ApiRequest.ServerCallBack configurationApiCallBack;
        private ApiRequest.ServerCallBack regionListApiCallBack;
        private ApiRequest.ServerCallBack lineUpApiCallBack;

        /// <summary>
        /// Set to the requested kind just before a Request method starts and set back to
        /// InvalidType when that request finishes or is refused.
        /// </summary>
        public ServerApiType serverApiType = ServerApiType.InvalidType;
        /// <summary>
        /// Null means not fetched yet, cleared at the start of a new request, or reset; once a
        /// Handle method has run it is non-null.
        /// </summary>
        private CSServiceProvider.Model.ConfigurationResponse configResp = null;
        private CSServiceProvider.Model.LineupResponse lineupsResp = null;
        private CSServiceProvider.Model.RegionListResponse regionsResp = null;

        /// @cond  don't use this area in HTML documents
        public string strConfigResp = string.Empty;
        /// <summary>
        /// Raw response bodies, set to empty before each read so that a missing HTTP response
        /// leaves an empty string, which the Handle methods treat as an error.
        /// </summary>
        public string strLineupsResp = string.Empty;
        public string strRegionsResp = string.Empty;
        ///@endcond

        private ApiRequest() { Log.Start(); }

        /// <summary>
        /// If the body contains the text "rsp" anywhere, it is parsed as a JSON object and only the
        /// value of its "rsp" property is deserialized; otherwise the whole body is. Any exception,
        /// including a body that mentions "rsp" but has no such property, is logged and gives null.
        /// For example {"rsp":{...}} deserializes just the inner object into T.
        /// </summary>
        private static T? GetResult<T>(string strResponse)where T : CSServiceProvider.Model.ResponseBase
        {
            try
            {
                Log.Err("strResponse: " + strResponse);
                string parseStr = strResponse;
                if(strResponse.Contains("rsp")){
                    JObject jsonObj = JObject.Parse(strResponse);
                    parseStr = jsonObj["rsp"]!.ToString();
                }
                T? result = JsonConvert.DeserializeObject<T>(parseStr);
                if(result == null){
                    Log.Err("Failed to DeserializeObject");
                }
                return result;
            }
            catch(Exception ex)
            {
                Log.All(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Expects the body to be a bare JSON array. The response object is assigned before
        /// deserializing, so if deserialization throws, lineupsResp stays non-null with a null
        /// lineupList, and HandleLineupsResp then marks it as an error.
        /// </summary>
        private void ParseLineups(string strResponse){
            try{
                Log.Err("strResponse: "+strResponse);
                lineupsResp = new CSServiceProvider.Model.LineupResponse();
                lineupsResp.lineupList = JsonConvert.DeserializeObject<List<CSServiceProvider.Model.LineupInfor>>(strResponse);
            }catch (Exception e){
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Same pattern as ParseLineups: regionsResp is created first, so a failed parse leaves it
        /// non-null with a null regionList.
        /// </summary>
        private void ParseRegionList(string strResponse){
            try{
                Log.Err("");
                regionsResp = new CSServiceProvider.Model.RegionListResponse();
                regionsResp.regionList = JsonConvert.DeserializeObject<List<CSServiceProvider.Model.RegionInfor>>(strResponse);
            }catch (Exception e){
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Clears the cache first so readers during the fetch see null. The Task.Yield lets
        /// SendRequest return before the network work runs. With an empty or failed response,
        /// HandleConfigurationResp still runs and the callback still fires in finally.
        /// </summary>
        public async void RequestConfiguration() {
            try{
                this.configResp = null;
                Log.Err("await begin.");
                await Task.Yield();

                string url = CONFIGURATION_QEURY_URL;
                string strCountryCode = VconfUtil.GetString("db/comss/countrycode");
                string strYear = Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.MODEL_YEAR);
                // For example, country "US" gives "/meta/v1/US/configuration/" followed by the
                // model year.
                url = string.Format(url, strCountryCode, strYear);

                HttpResponseMessage? responseMsg = await HttpUtil.GetSync(url);
                Log.Err("await end.");

                this.strConfigResp = string.Empty;
                if (responseMsg != null)
                {
                    this.strConfigResp = await (responseMsg?.Content?.ReadAsStringAsync() ?? Task.FromResult(string.Empty));
                }
                Log.Err("strResponse = " + this.strConfigResp);

                // Runs even when responseMsg is null; the handler then records HTTP code 0 and the
                // empty body marks the result as an error.
                HandleConfigurationResp(this.strConfigResp, responseMsg);
            }catch (Exception ex){
                Log.All(ex.ToString());
            }finally{
                this.serverApiType = ServerApiType.InvalidType;
                Log.Err("CallBack?.Invoke");
                // The callback is copied and its field cleared before the call, so a callback that
                // calls SendRequest for Configuration again starts a fresh request instead of
                // being treated as still running.
                ApiRequest.ServerCallBack? configCallBack = configurationApiCallBack;
                configurationApiCallBack = null;
                configCallBack?.Invoke();
            }
        }

        /// <summary>
        /// The URL depends only on whether zipcode is empty, not on which lineup type SendRequest
        /// received: empty gives the all-lineups path, otherwise the zipcode path.
        /// </summary>
        public async void RequestLineup(string zipcode = "")
        {
            try
            {
                this.lineupsResp = null;
                Log.Err("await begin.");
                await Task.Yield();

                string url = HEADEND_LINEUPS_URL;
                string strCountryCode = VconfUtil.GetString("db/comss/countrycode");
                if (!String.IsNullOrEmpty(zipcode))
                {
                    url = HEADEND_ZIPCODE_URL;
                    url = string.Format(url, strCountryCode, zipcode);
                }
                else
                {
                    url = string.Format(url, strCountryCode);
                }

                HttpResponseMessage? responseMsg = await HttpUtil.GetSync(url,true);
                Log.Err("await end.");

                this.strLineupsResp = string.Empty;
                if (responseMsg != null)
                {
                    this.strLineupsResp = await (responseMsg?.Content?.ReadAsStringAsync() ?? Task.FromResult(string.Empty));
                }
                Log.Err("strResponse = "+this.strLineupsResp);

                HandleLineupsResp(this.strLineupsResp,responseMsg);
                // Serializes the cached response back to JSON and reparses it for logging; if this
                // throws, the catch below logs it and the callback in finally still fires.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(lineupsResp))?.ToString() ?? "");
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }finally{
                this.serverApiType = ServerApiType.InvalidType;
                Log.Err("CallBack?.Invoke");
                // Same copy-then-clear order as in RequestConfiguration, so the callback may start
                // another lineup request.
                ApiRequest.ServerCallBack? lineUpCallBack = lineUpApiCallBack;
                lineUpApiCallBack = null;
                lineUpCallBack?.Invoke();
            }
        }

        /// <summary>
        /// Fetches only when the terms-page country code is "KR", no non-empty region list is
        /// cached and VconfUtil.CheckSupportSetting is true; otherwise it fires the pending
        /// callback right away with the existing cache.
        /// </summary>
        public async void RequestRegionList() {
            try
            {
                //Only KR dco has region list api
                string strCountryCode = VconfUtil.GetCountryCodeFromTermsPage();
                if( (strCountryCode != "KR") || Instance.CheckRegionListAvailable() || !VconfUtil.CheckSupportSetting())
                {
                    Log.Err("Just return.");
                    this.serverApiType = ServerApiType.InvalidType;
                    // The finally block also runs after this return, but the field is already null
                    // by then, so the callback is not invoked a second time.
                    regionListApiCallBack?.Invoke();
                    regionListApiCallBack = null;
                    return;
                }

                this.regionsResp = null;
                Log.Err("await begin.");
                await Task.Yield();

                string url = HEADEND_REGIONS_URL;
                url = string.Format(url, strCountryCode);

                HttpResponseMessage? responseMsg = await HttpUtil.GetSync(url,true);
                Log.Err("await end.");

                this.strRegionsResp = string.Empty;
                if (responseMsg != null)
                {
                    this.strRegionsResp = await (responseMsg?.Content?.ReadAsStringAsync() ?? Task.FromResult(string.Empty));
                }
                Log.Err("strResponse = "+this.strRegionsResp);

                HandleRegionListResp(this.strRegionsResp,responseMsg);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString());
            }finally{
                this.serverApiType = ServerApiType.InvalidType;
                Log.Err("CallBack?.Invoke");
                regionListApiCallBack?.Invoke();
                regionListApiCallBack = null;
                Log.End();
            }
        }

        /// <summary>
        /// Drops only the pending callback; a running request keeps going and, when it finishes,
        /// invokes whatever callback is stored then. Any other type, such as InvalidType, clears
        /// all three slots.
        /// </summary>
        private void DeletePreCB(ServerApiType apiType){
            switch (apiType)
            {
                case ServerApiType.Configuration:
                    this.configurationApiCallBack = null;
                    break;
                case ServerApiType.Lineups_Zipcode:
                case ServerApiType.Lineups_AllLocations:
                    this.lineUpApiCallBack = null;
                    break;
                case ServerApiType.RegionList:
                    this.regionListApiCallBack = null;
                    break;
                default:
                    this.configurationApiCallBack = null;
                    this.regionListApiCallBack = null;
                    this.lineUpApiCallBack = null;
                    break;
            }
        }

        /// <summary>
        /// IsDelPreCB overrides everything else and only clears callbacks. IsReplacePreCB matters
        /// only while a request of that kind is running: if true, a non-null new callback replaces
        /// the pending one; if false, the new callback is dropped. With no request running, the
        /// callback is stored whatever IsReplacePreCB holds, because reaching that point means the
        /// slot is null.
        /// </summary>
        public void SendRequest(ServerApiType apiType, ServerCallBack? apiCallBack = null, bool IsReplacePreCB = true, string zipcode = "",bool IsDelPreCB = false)
        {
            Log.Err(string.Format("apiType = {0},zipcode = {1},IsReplacePreCB = {2},IsDelPreCB = {3}",apiType.ToString(),zipcode,IsReplacePreCB.ToString(),IsDelPreCB.ToString()));
            if(IsDelPreCB){
                Log.Err("just to delete previous api callback.");
                DeletePreCB(apiType);
                return;
            }

            switch (apiType)
            {
                case ServerApiType.Configuration:
                    // In this case no request is made and the callback is neither stored nor
                    // invoked. The vconf value written here makes a later GetConfigurationResp,
                    // with nothing cached, report sp_supported as false.
                    if (!FmsUtil.CheckIfSupportMBR() ||
                        EwbsUtil.CheckIfEWBSCase())
                    {
                        JObject jsonObj = new JObject();
                        jsonObj["strProSetting"] = "No";
                        jsonObj["strCountry"] = VconfUtil.GetCountryCode();
                        string json = jsonObj.ToString();
                        Log.Err("strJson:"+json);
                        VconfUtil.SetString("db/ontv/support_setting",json);

                        this.serverApiType = ServerApiType.InvalidType;
                        this.configurationApiCallBack = null;
                        return;
                    }
                    // Without disclaimer agreement no request is made and the callback is not
                    // invoked; SliveProvider clears its stored vconf values.
                    if(!VconfUtil.GetDisclaimerAgree()){
                        Log.Err("disclaimer disagree.");
                        this.serverApiType = ServerApiType.InvalidType;
                        this.configurationApiCallBack = null;
                        SliveProvider.Instance.ClearVconfs();
                        return;
                    }
                    if (this.configurationApiCallBack != null)
                    {
                        Log.Err(apiType.ToString()+" api is running.");
                        if(apiCallBack != null && IsReplacePreCB){ // save latest call back.
                            this.configurationApiCallBack = apiCallBack;
                        }
                        return;
                    }
                    if(IsReplacePreCB || this.configurationApiCallBack == null){
                        this.configurationApiCallBack = apiCallBack;
                    }
                    this.serverApiType = apiType;
                    RequestConfiguration();
                    break;
                // Both lineup kinds share one callback slot, so a zipcode request and an
                // all-locations request cannot run at once; serverApiType records which one was
                // asked for.
                case ServerApiType.Lineups_Zipcode:
                case ServerApiType.Lineups_AllLocations:
                    if (this.lineUpApiCallBack != null)
                    {
                        Log.Err(apiType.ToString()+" api is running.");
                        if(apiCallBack != null && IsReplacePreCB){ // save latest call back.
                            this.lineUpApiCallBack = apiCallBack;
                        }
                        return;
                    }
                    if(IsReplacePreCB || this.lineUpApiCallBack == null){
                        this.lineUpApiCallBack = apiCallBack;
                    }
                    this.serverApiType = apiType;
                    RequestLineup(zipcode);
                    break;
                case ServerApiType.RegionList:
                    // For other countries the call returns without storing or invoking the
                    // callback and without changing serverApiType.
                    if(VconfUtil.GetCountryCodeFromTermsPage() != "KR"){
                        return;
                    }
                    if (this.regionListApiCallBack != null)
                    {
                        Log.Err(apiType.ToString()+" api is running.");
                        if(apiCallBack != null && IsReplacePreCB){ // save latest call back.
                            this.regionListApiCallBack = apiCallBack;
                        }
                        return;
                    }
                    if(IsReplacePreCB || this.regionListApiCallBack == null){
                        this.regionListApiCallBack = apiCallBack;
                    }
                    this.serverApiType = apiType;
                    RequestRegionList();
                    break;
            }
            Log.End();
        }
        
        /// <summary>
        /// Returns the cache if present. Otherwise it rebuilds a response from the
        /// "db/ontv/support_setting" JSON: sp_supported is true only for strProSetting "Yes", and
        /// the sp_config fields are copied by name. An empty vconf value returns null. Because
        /// configResp is assigned before the fields are read, an exception partway through leaves a
        /// partly filled object cached and returned.
        /// </summary>
        public Model.ConfigurationResponse? GetConfigurationResp(){
            try {
                Log.Start();
                if(this.configResp == null){
                    string json = VconfUtil.GetString("db/ontv/support_setting");
                    if(String.IsNullOrEmpty(json)){
                        Log.Err("Vconf is empty.");
                        return null;
                    }

                    JObject jsonObj = VconfUtil.GetJObject("db/ontv/support_setting");
                    this.configResp = new CSServiceProvider.Model.ConfigurationResponse();
                    this.configResp.sp_supported = false;
                    if(VconfUtil.GetStringField(jsonObj, "strProSetting")=="Yes"){
                        this.configResp.sp_supported = true;
                    }
                    this.configResp.sp_config = new CSServiceProvider.Model.SpConfig();
                    this.configResp.sp_config.sp_type = VconfUtil.GetStringField(jsonObj, "sp_type");
                    this.configResp.sp_config.sample_zipcode = VconfUtil.GetStringField(jsonObj, "sample_zipcode");
                    this.configResp.sp_config.service_list = VconfUtil.GetStringField(jsonObj, "service_list");
                    this.configResp.sp_config.default_guide = VconfUtil.GetStringField(jsonObj, "default_guide");
                    this.configResp.sp_config.all_lineups_queryable = VconfUtil.GetBoolField(jsonObj, "all_lineups_queryable");
                }
            }catch(Exception e){
                Log.All(e.ToString());
            }
            return this.configResp;
        }

        /// <summary>
        /// No fallback: this stays null until a lineup request has been handled, and again after
        /// ResetLineupResp or the start of a new lineup request.
        /// </summary>
        public Model.LineupResponse? GetLineupResp()
        {
            Log.Start();
            return this.lineupsResp;
        }

        /// <summary>
        /// True only when a cached response exists and its list has at least one entry; an error
        /// reply with an empty list counts as unavailable.
        /// </summary>
        public bool CheckLineupListAvailable()
        {
            if (this.lineupsResp == null || this.lineupsResp.lineupList == null || this.lineupsResp.lineupList.Count <= 0)
            {
                Log.Err("Unavailable.");
                return false;
            }
            else
            {
                Log.Err("Available.");
                return true;
            }
        }

        public Model.RegionListResponse? GetRegionListResp()
        {
            Log.Start();
            return this.regionsResp;
        }

        public bool CheckRegionListAvailable()
        {
            if (this.regionsResp == null || this.regionsResp.regionList == null || this.regionsResp.regionList.Count <= 0)
            {
                Log.Err("Unavailable.");
                return false;
            }
            else
            {
                Log.Err("Available.");
                return true;
            }
        }

        /// <summary>
        /// After this, GetConfigurationResp rebuilds its result from vconf instead of the last HTTP
        /// reply.
        /// </summary>
        public void ResetConfigurationResp()
        {
            this.configResp = null;
        }
        public void ResetLineupResp()
        {
            this.lineupsResp = null;
        }
        public void ResetRegionListResp()
        {
            this.regionsResp = null;
        }

        /// <summary>
        /// A body that fails to parse becomes an empty response with err set, and the stored
        /// support_setting vconf value is cleared. httpCode is the numeric status code, e.g. 200,
        /// or 0 when responseMsg is null. A body that is empty or contains "rsp" is marked
        /// eHttp_ERROR with err set, even when it parsed, so a success is a non-empty body without
        /// "rsp".
        /// </summary>
        public void HandleConfigurationResp(string strResponse, HttpResponseMessage? responseMsg)
        {
            Log.Start();

            this.configResp = GetResult<CSServiceProvider.Model.ConfigurationResponse?>(strResponse);

            if(this.configResp == null) // error case
            {
                Log.Err("configResp == null");
                this.configResp = new CSServiceProvider.Model.ConfigurationResponse();
                if(this.configResp.err == null){
                    this.configResp.err = new CSServiceProvider.Model.Error();
                }
                VconfUtil.SetString("db/ontv/support_setting", "");
            }
            this.configResp.httpResult = new CSServiceProvider.Model.HttpResult();
            this.configResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);
            if (strResponse.Contains("rsp") || string.IsNullOrEmpty(strResponse))
            {
                if (this.configResp.err == null)
                {
                    this.configResp.err = new CSServiceProvider.Model.Error();
                }
                this.configResp.httpResult.httpStatus = CSServiceProvider.Model.HttpStatus.eHttp_ERROR; // error case
            }
        }

        /// <summary>
        /// A body containing "rsp" is parsed as an error envelope through GetResult, and any other
        /// body as a bare array through ParseLineups. An empty or missing list gets err set. The
        /// HTTP code and error status follow the same rules as HandleConfigurationResp. Exceptions
        /// here are not caught locally and reach RequestLineup's catch.
        /// </summary>
        public void HandleLineupsResp(string strResponse, HttpResponseMessage? responseMsg)
        {
            Log.Start();

            if (strResponse.Contains("rsp"))
            {
                this.lineupsResp = GetResult<CSServiceProvider.Model.LineupResponse?>(strResponse);
            }else{
                ParseLineups(strResponse);
            }
            if (this.lineupsResp == null)
            {
                Log.Err("lineupResp == null");
                this.lineupsResp = new CSServiceProvider.Model.LineupResponse();
            }
            if (this.lineupsResp.lineupList == null || this.lineupsResp.lineupList.Count <= 0)
            {
                Log.Err("error occured.");
                if (this.lineupsResp.err == null)
                {
                    this.lineupsResp.err = new CSServiceProvider.Model.Error();
                }
            }
            this.lineupsResp.httpResult = new CSServiceProvider.Model.HttpResult();
            this.lineupsResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);
            if (strResponse.Contains("rsp") || string.IsNullOrEmpty(strResponse))
            {
                if (this.lineupsResp.err == null)
                {
                    this.lineupsResp.err = new CSServiceProvider.Model.Error();
                }
                this.lineupsResp.httpResult.httpStatus = CSServiceProvider.Model.HttpStatus.eHttp_ERROR; // error case
            }
        }

        /// <summary>
        /// Same flow as HandleLineupsResp for the region list, but exceptions are caught and logged
        /// here, so RequestRegionList always goes on to its finally block.
        /// </summary>
        public void HandleRegionListResp(string strResponse, HttpResponseMessage? responseMsg)
        {
            try
            {
                Log.Start();

                if (strResponse.Contains("rsp"))
                {
                    this.regionsResp = GetResult<CSServiceProvider.Model.RegionListResponse?>(strResponse);
                }else{
                    ParseRegionList(strResponse);
                }
                Log.Err("");
                if (this.regionsResp == null)
                {
                    Log.Err("regionResp == null");
                    this.regionsResp = new CSServiceProvider.Model.RegionListResponse();
                }
                if (this.regionsResp.regionList == null || this.regionsResp.regionList.Count <= 0)
                {
                    Log.Err("error occured.");
                    if (this.regionsResp.err == null)
                    {
                        this.regionsResp.err = new CSServiceProvider.Model.Error();
                    }
                }
                this.regionsResp.httpResult = new CSServiceProvider.Model.HttpResult();
                this.regionsResp.httpResult.httpCode = Convert.ToInt32(responseMsg?.StatusCode);
                if (strResponse.Contains("rsp") || string.IsNullOrEmpty(strResponse))
                {
                    if (this.regionsResp.err == null)
                    {
                        this.regionsResp.err = new CSServiceProvider.Model.Error();
                    }
                    this.regionsResp.httpResult.httpStatus = CSServiceProvider.Model.HttpStatus.eHttp_ERROR; // error case
                }
            }
            catch (Exception ex)
            {
                Log.Err(ex.ToString());
            }
        }
    }
}
