/*
 * Builds search-server query strings from device and system settings, sends them through a REST
 * plugin loaded at run time, and passes each response on as an event. One shared instance reads
 * the live content configuration once, in its constructor, and the device type, headend and lineup
 * getters read from that cached value. Each public Request method builds an API path plus query
 * string with GetRequestDataParam or GetCommonParam, records request state in StateMachine, and
 * calls SendRequest with a receive callback. The callbacks parse the response into a
 * SafeJsonElement and trigger an event. The ID that SendRequest returns is stored so listeners can
 * match a response to the latest request.
 */
using System;
using System.Web;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.Types;

namespace Tizen.TV.Service.CommonSearch
{
    public class ServerAPI
    {
        /// <summary>
        /// The constructor is private, so this field is the only way to get an instance, and it is
        /// created when the class is first used.
        /// </summary>
        public static ServerAPI Instance = new ServerAPI();

        private const string UG_RECOMMEND_API = "/terra/service/v3/rec4search";
        /// <summary>
        /// Relative paths that each Request method joins to its parameters with '?'.
        /// </summary>
        private const string PROGRAMS_API = "searchall/service/v7/programs";
        private const string SENTENCES_API = "searchall/service/v7/sentences";
        private const string AUTO_KEYWORDS_API = "searchall/service/v7/keywords";
        /// <summary>
        /// Path and type name are always passed together to
        /// FunctionProvider.UnsafeCreateUtiliyPlugin, in PreloadRestPlugin and in SendRequest.
        /// </summary>
        private const string REST_PLUGIN_PATH = "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFRestPlugin.dll";
        private const string REST_PLUGIN_TYPE = "Tizen.TV.Service.RestPlugin.RestPlugin";
        /// <summary>
        /// Field initializers run before the constructor body, so this handle already exists when
        /// the constructor calls GetRemoteContentConfig.
        /// </summary>
        private ILive pLiveAPI = HybridcastAPIFactory.GetLiveAPI();
        /// <summary>
        /// Stays null if the live API is missing or GetLiveContentConfig fails; the getters then
        /// return empty strings.
        /// </summary>
        private LiveMSOConfigAttribute remoteContentConfig = null;
        /// <summary>
        /// Created lazily and set back to null after each request is sent, so the next SendRequest
        /// creates a fresh plugin.
        /// </summary>
        private IUtilityPlugInBase restPlugin = null;
        /// <summary>
        /// Keyword from the previous RequestBestMatch call, compared by length to detect a jump in
        /// the typed text.
        /// </summary>
        private static string lastKeyword = "";
        /// <summary>
        /// Set by GetContextId and read right after it when RequestCompoundSearch builds its query.
        /// </summary>
        private static string contextID = "";
        private ServerAPI()
        {
            // Loads the configuration up front so the query builders can read cached values
            // instead of calling the live API per request.
            GetRemoteContentConfig();
        }

        public void PreloadRestPlugin()
        {
            SearchLogger.Log("");
            // Loading the plugin ahead of time lets the first SendRequest skip creation; nothing
            // happens if an instance already exists.
            if (restPlugin == null)
                restPlugin = FunctionProvider.UnsafeCreateUtiliyPlugin(REST_PLUGIN_PATH, REST_PLUGIN_TYPE);
        }

        private void GetRemoteContentConfig()
        {
            SearchLogger.Log("begin");
            // Skips the load when a configuration is already cached or no live API handle was
            // obtained.
            if (remoteContentConfig != null || pLiveAPI == null)
                return;

            // Success is reported by the return value, and the configuration arrives through the
            // out parameter.
            if (pLiveAPI.GetLiveContentConfig(LiveContentActivity.Watching, out remoteContentConfig))
            {
                SearchLogger.Log("DeviceType : " + remoteContentConfig.DeviceType);
                SearchLogger.Log("Headend : " + remoteContentConfig.Headend);
                SearchLogger.Log("AdditionalInfoWithJsonFormat : " + remoteContentConfig.AdditionalInfoWithJsonFormat);
            }
            else
            {
                SearchLogger.Log("GetLiveContentConfig failed !");
            }
        }
        private string GetDeviceType()
        {
            string value = "";
            // A missing config or empty field yields "", so the query still carries the parameter
            // with no value, e.g. "&device=". GetHeadend and GetLineup follow the same pattern.
            if (remoteContentConfig == null || string.IsNullOrEmpty(remoteContentConfig.DeviceType))
            {
                SearchLogger.Log("remoteContentConfig error");
                return value;
            }

            value = remoteContentConfig.DeviceType;
            SearchLogger.Log("value: " + value);
            return value;
        }

        private string GetHeadend()
        {
            string value = "";
            if (remoteContentConfig == null || string.IsNullOrEmpty(remoteContentConfig.Headend))
            {
                SearchLogger.Log("remoteContentConfig error");
                return value;
            }

            value = remoteContentConfig.Headend;
            SearchLogger.Log("value: " + value);
            return value;
        }

        private string GetLineup()
        {
            string value = "";
            if (remoteContentConfig == null || string.IsNullOrEmpty(remoteContentConfig.AdditionalInfoWithJsonFormat))
            {
                SearchLogger.Log("remoteContentConfig error");
                return value;
            }
            // The extra info is itself a JSON string; only its strLineUpID field is used, e.g.
            // {"strLineUpID":"X1"} gives "X1", and an absent field leaves "".
            SafeJsonElement element = SafeJsonElement.Parse(remoteContentConfig.AdditionalInfoWithJsonFormat);
            if (element["strLineUpID"] != null)
            {
                value = element["strLineUpID"];
            }

            SearchLogger.Log("value: " + value);
            return value;
        }
        /// <summary>
        /// Returns the request ID the plugin reports, or "" when the plugin can't be created or any
        /// step throws. The callback is passed to the plugin, which calls it later with the
        /// response.
        /// </summary>
        private string SendRequest(string url, string type, UIPlugInEventHandler callback = null, string body = "")
        {
            String restID = "";
            try
            {
                SearchLogger.Log("SendRequest url= " + url);
                if (restPlugin == null)
                {
                    restPlugin = FunctionProvider.UnsafeCreateUtiliyPlugin(REST_PLUGIN_PATH, REST_PLUGIN_TYPE);
                }
                if (restPlugin != null)
                {
                    // Init comes first, then timeout, optional body and headers; all of these are
                    // set before the send call that uses them.
                    restPlugin.CallAPI("Init", null);
                    restPlugin.CallAPI("SetTimeout", new object[] { 10000, 3 });
                    // GET callers pass no body, so no body is set for them.
                    if (!String.IsNullOrEmpty(body))
                    {
                        restPlugin.CallAPI("SetBody", new object[] { body });
                    }
                    restPlugin.CallAPI("SetHeader", new object[] { "Content-Type", "application/json; charset=UTF-8" });
                    restPlugin.CallAPI("SetHeader", new object[] { "Country", SystemSettingsWrapper.Instance.GetCountrycode() });
                    restPlugin.CallAPI("SetHeader", new object[] { "X-VD-Caller", CommonFunction.GetCallerID() });
                    SearchLogger.Log("SendRequestAsync start");
                    // The returned value becomes the request ID; AutoKeywordCollection compares
                    // the "id" in each response with the stored copy of this value.
                    var response = restPlugin.CallAPI("SendRequestAsyncWithoutResponseLogAndResponseParsing", new object[] { url, type, callback });
                    restPlugin = null;
                    // The null-conditional leaves restID null if the plugin returns nothing.
                    restID = response?.ToString();
                    SearchLogger.Log("SendRequestAsync end restID = " + restID);
                    return restID;
                }
            }
            catch (Exception e)
            {
                // Any exception from creating the plugin, setting it up or sending ends here, and
                // the method falls through to return an empty ID.
                SearchLogger.E("SendRequest Critical Error Occurred = " + e.Message);
                SearchLogger.E("Can't get callback anymore.");
            }
            return "";
        }

        /// <summary>
        /// Parameters are added in a fixed order. The keyword is URL-encoded, e.g. "tom hanks" is
        /// sent as sentence=tom+hanks; an empty keyword sends "sentence=".
        /// </summary>
        private string GetCommonParam(string keyword = "", string domain = "all")
        {
            SearchLogger.Log("GetCommonParam in");
            string param = "";
            param += "country=" + SystemSettingsWrapper.Instance.GetCountrycode();
            param += "&lang=" + SystemSettingsWrapper.Instance.GetLanguage();
            param += "&device=" + GetDeviceType();

            param += "&headend=" + GetHeadend();
            param += "&lineupid=" + GetLineup();
            // Monitors send a fixed dialog_id of 1 in place of the PS ID.
            if (TVStatusGetter.Instance.GetProductType() != TVStatusGetter.Product.Monitor)
            {
                param += "&dialog_id=" + SystemSettingsWrapper.Instance.GetPsId();
            }
            else
            {
                param += "&dialog_id=1";
            }
            // Only the literal "app" is mapped to CommonDefine.DOMAIN_APP; every other domain is
            // sent as given.
            if (domain == "app")
            {
                domain = CommonDefine.DOMAIN_APP;
            }
            param += "&domain=" + domain;
            param += "&firmcode=" + SystemSettingsWrapper.Instance.GetInfoLinkVersion();
            // localtime and timestamp both come from UtcNow; the timestamp format adds a literal
            // trailing Z.
            param += "&localtime=" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss");

            param += "&modelid=" + SystemSettingsWrapper.Instance.GetModelID();

            param += "&sentence=" + HttpUtility.UrlEncode(keyword);

            param += "&targetgrouptag=" + VconfWrapper.GetTargetgrouptagSearch();

            param += "&timestamp=" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            // vdvendorcode is added only when the vendor code differs from the one compared here.
            if (TVStatusGetter.Instance.GetVendorCode() != "Quavilor")
            {
                param += "&vdvendorcode=" + TVStatusGetter.Instance.GetVendorCode();
            }
            SearchLogger.Log("param : " + param);
            return param;
        }

        /// <summary>
        /// Extends the common parameters with caller, input method, model group, version and local
        /// time zone.
        /// </summary>
        private string GetRequestDataParam(string keyword = "", string domain = "all", string method = "text")
        {
            SearchLogger.Log("GetRequestDataParam in");
            string param = GetCommonParam(keyword, domain);
            param += "&caller=" + CommonFunction.GetCallerID();
            param += "&method=" + method;

            // Non-monitor products send modelgroup=TV and the actual version; monitors send
            // modelgroup=BD with an empty freesiaver.
            if (TVStatusGetter.Instance.GetProductType() != TVStatusGetter.Product.Monitor)
            {
                param += "&modelgroup=TV";
                param += "&freesiaver=" + TVStatusGetter.Instance.GetFreesiaVersion();
            }
            else
            {
                param += "&modelgroup=BD";
                param += "&freesiaver=";
            }

            // TimeSpan custom formats drop the sign, so it is written as a literal. Example:
            // offset -05:00 gives "-0500", +09:00 gives "+0900", +05:30 gives "+0530".
            if (DateTimeOffset.Now.Offset < TimeSpan.Zero)
            {
                SearchLogger.Log("DateTimeOffset.Now.Offset:" + DateTimeOffset.Now.Offset.ToString("hh\\0\\0"));
                param += "&vctimezone=" + DateTimeOffset.Now.Offset.ToString("\\-hhmm");
            }
            else
            {
                SearchLogger.Log("DateTimeOffset.Now.Offset:" + DateTimeOffset.Now.Offset.ToString("\\+hh\\0\\0"));
                param += "&vctimezone=" + DateTimeOffset.Now.Offset.ToString("\\+hhmm");
            }
            SearchLogger.Log("param:" + param);
            return param;
        }

        /// <summary>
        /// A non-empty bodyData marks a voice search and is sent with POST; otherwise a text search
        /// is sent with GET. Both responses go to BestMatchRestReceive.
        /// </summary>
        public void RequestCompoundSearch(
            string keyword, string bodyData, string caller = "",string conversationID = "", string domain = "all")
        {
            SearchLogger.Log("");
            if (caller == "")
            {
                caller = CommonFunction.GetCallerID();
            }
            string method = "text";
            if (!string.IsNullOrEmpty(bodyData))
            {
                method = "voice";
            }

            // Must run before the query is built, because contextID is read a few lines below.
            GetContextId();
            string query = PROGRAMS_API + "?" + GetRequestDataParam(keyword, domain, method);
            query += "&conversation_id=" + conversationID;
            query += "&dialog_seq=-1";
            query += "&context_id=" + contextID;
            // The query, body and context are kept in StateMachine.SearchQueryState for other code
            // to read.
            StateMachine.SearchQueryState.currentBody = bodyData;
            StateMachine.SearchQueryState.contextID = contextID;
            StateMachine.SearchQueryState.currentQuery = query;
            StateMachine.SearchQueryState.currentBody = bodyData;
            string UUID = "";

            if (string.IsNullOrEmpty(bodyData))
            {
                SearchLogger.Log("no bodyData, use GET API");
                UUID = SendRequest(query, "GET", BestMatchRestReceive);
            }
            else
            {
                SearchLogger.Log("use POST API with bodyData");
                UUID = SendRequest(query, "POST", BestMatchRestReceive, bodyData);
            }

            // Stored as the ID of the current best-match request; "" if sending failed.
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = UUID;
        }

        /// <summary>
        /// The domain depends on the caller: the store app gets the app domain, the one other
        /// caller ID checked here gets ambient, and all others use DOMAIN_ALL.
        /// </summary>
        public void RequestAutoKeywords(string keyword, string method = "text")
        {
            string domain = CommonDefine.DOMAIN_ALL;
            if (CommonFunction.GetCallerID() == CommonFunction.GetStoreAppName())
            {
                domain = CommonDefine.DOMAIN_APP;
            }
            else if (CommonFunction.GetCallerID() == "com.quavilor.tv.sampleapp")
            {
                domain = CommonDefine.DOMAIN_AMBIENT;
            }
            string query = AUTO_KEYWORDS_API + "?" + GetRequestDataParam(keyword, domain, method);

            // AutoKeywordCollection.Parse drops any response whose id differs from this stored
            // value, so only the newest keyword request is shown.
            StateMachine.SearchResultViewState.currentParsingRestID = SendRequest(query, "GET", AutoKeywordRestReceive);
        }

        public void RequestBestMatch(string keyword, string method = "text")
        {
            // Flags an auto keyword when the text grew by more than one character since the last
            // call. Example: "ne" then "news" gives 4 - 2 = 2, so the flag is set; "ne" then "new"
            // gives 1, so it is not. This method never clears the flag.
            if (string.IsNullOrEmpty(keyword) == false && string.IsNullOrEmpty(lastKeyword) == false && keyword.Length - lastKeyword.Length > 1)
            {
                StateMachine.SearchQueryState.isAutoKeyword = true;
            }
            lastKeyword = keyword;

            // With no search URL configured, nothing is sent and listeners get a no-results event
            // instead.
            if (String.IsNullOrEmpty(VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.GPMURL_SEARCH)))
            {
                SearchLogger.Log("Emulator not support this.");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                return;
            }

            // Always uses DOMAIN_ALL, whatever the caller.
            string query = PROGRAMS_API + "?" + GetRequestDataParam(keyword, CommonDefine.DOMAIN_ALL, method) + "&dialog_seq=-1";
            StateMachine.SearchQueryState.currentQuery = query;

            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = SendRequest(query, "GET", BestMatchRestReceive);
        }

        public void RequestSentences(string keyword, int position, string strBody)
        {
            // Sends only the common parameters with an empty sentence, plus the position.
            string query = SENTENCES_API + "?" + GetCommonParam("", CommonDefine.DOMAIN_ALL) + "&position=" + position.ToString();

            // No callback is given and the returned ID is not kept, so nothing here handles the
            // response.
            SendRequest(query, "POST", null, strBody);
        }

        public void RequestIndividualData(string keyword)
        {
            if (String.IsNullOrEmpty(VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.GPMURL_SEARCH)))
            {
                SearchLogger.Log("Emulator not support this.");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
                return;
            }

            // Defaults to the app domain; the caller ID checked below switches it to ambient.
            string domain = CommonDefine.DOMAIN_APP;
            if (CommonFunction.GetCallerID() == "com.quavilor.tv.sampleapp")
            {
                domain = CommonDefine.DOMAIN_AMBIENT;
            }
            string query = PROGRAMS_API + "?" + GetRequestDataParam(keyword, domain, "text");
            StateMachine.SearchQueryState.currentQuery = query;
            StateMachine.SearchResultViewState.currentBestMatchParsingRestID = SendRequest(query, "GET", BestMatchRestReceive);
        }

        /// <summary>
        /// Runs when the plugin delivers a best-match response. It records a performance
        /// checkpoint, parses the text, and triggers an event carrying the parsed element for
        /// listeners to check against the stored request ID.
        /// </summary>
        private void BestMatchRestReceive(object sender, object obj)
        {
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());
            FunctionProvider.Instance.PerformanceCheck(CommonDefine.PERFORMANCE_SEARCH_SERVER_RESPONSE);
            string restData = (obj != null) ? obj.ToString() : null;
            FunctionProvider.Instance.PrintFullLog(restData);
            SafeJsonElement restValue = SafeJsonElement.Parse(restData);

            SearchLogger.Log("restValue uri : " + restValue.GetValue("requrl").ToString());
            SearchLogger.Log("restValue status : " + restValue.GetValue("status").ToString());

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, restValue);
        }

        /// <summary>
        /// Receive a recommendation data
        /// </summary>
        private void MostSearchRecommendadRestReceive(object sender, object obj)
        {
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            FunctionProvider.Instance.PerformanceCheck(CommonDefine.PERFORMANCE_SEARCH_SERVER_RESPONSE);
            string restData = (obj != null) ? obj.ToString() : null;
            FunctionProvider.Instance.PrintFullLog(restData);
            SafeJsonElement restJson = SafeJsonElement.Parse(restData);

            SearchLogger.Log("restValue uri : " + restJson.GetValue("requrl").ToString());
            SearchLogger.Log("restValue status : " + restJson.GetValue("status").ToString());

            try
            {
                // The empty task exists only so the continuation, which does the parsing, can run
                // on the UI task scheduler.
                var t1 = global::System.Threading.Tasks.Task.Factory.StartNew(
                                    () =>
                                    {
                                        SearchLogger.Log("Starting to parse data...");
                                    });

                // Parse runs on the UI scheduler. Exceptions thrown inside this continuation stay
                // in the task and are not caught by the surrounding try.
                t1.ContinueWith((t) =>
               {
                   SearchLogger.Log(restJson.ToString());
                   RecommendationRowsCollection.Instance.Parse(restJson);
               }
               , UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception e)
            {
                SearchLogger.Log("e.message = " + e.Message);
            }
        }

        /// <summary>
        /// Same flow as BestMatchRestReceive, but triggers the auto keywords event that
        /// AutoKeywordCollection subscribes to.
        /// </summary>
        private void AutoKeywordRestReceive(object sender, object obj)
        {
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            FunctionProvider.Instance.PerformanceCheck(CommonDefine.PERFORMANCE_SEARCH_SERVER_RESPONSE);
            string restData = (obj != null) ? obj.ToString() : null;
            FunctionProvider.Instance.PrintFullLog(restData);
            SafeJsonElement restValue = SafeJsonElement.Parse(restData);

            SearchLogger.Log("restValue uri : " + restValue.GetValue("requrl").ToString());
            SearchLogger.Log("restValue status : " + restValue.GetValue("status").ToString());

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_AUTO_KEYWORDS_RESPONSE, restValue);
        }
        /// <summary>
        /// Maps the full-screen app to a context ID. Examples: the game hub gives GAME_HUB, the
        /// store gives APP, the viewer gives "vc" when TV Plus is on screen, and unlisted apps pass
        /// their own app ID.
        /// </summary>
        private void GetContextId()
        {
            string currentAppId = VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.CURRENT_FULLSCREEN_APPID);
            SearchLogger.Log("----- current_fullscreen_appid : " + currentAppId);
            switch (currentAppId)
            {
                // On this app the home category decides: media clears the context, game uses
                // GAME_HUB, art defers to IsArtOrAmbientOrEmpty, and any other category uses the
                // app ID.
                case "com.quavilor.tv.csfs":
                    {
                        string category = VconfWrapper.GetHomeCategory();

                        if (category == "d/media.category")
                        {
                            contextID = "";
                        }
                        else if (category == "d/game.category")
                        {
                            contextID = CommonDefine.ContextID.GAME_HUB;
                        }
                        else if (category == "d/art.category")
                        {
                            contextID = IsArtOrAmbientOrEmpty();

                        }
                        else
                        {
                            SearchLogger.Log("-----homecategory ============ " + category);
                            contextID = currentAppId;
                        }
                    }
                    break;
                case "com.quavilor.tv.gaminghub":
                    contextID = CommonDefine.ContextID.GAME_HUB;
                    break;
                case "org.tizen.art-app":
                    contextID = IsArtOrAmbientOrEmpty();
                    break;
                case "org.tizen.tv-viewer":
                    if (Tuning.Instance.IsTvPlusOnScreen())
                    {
                        contextID = "vc";
                    }
                    else
                    {
                        contextID = currentAppId;
                    }
                    break;
                case "com.quavilor.tv.store":
                    contextID = CommonDefine.ContextID.APP;
                    break;
                case "com.quavilor.tv.ContentsBrowserDetail":
                    contextID = "";
                    break;
                default:
                    contextID = currentAppId;
                    break;
            }
            SearchLogger.Log("-----contextID : " + contextID);
        }

        /// <summary>
        /// Frame TV without ambient support gives ART; ambient support without frame TV gives
        /// AMBIENT. Both or neither give "".
        /// </summary>
        private string IsArtOrAmbientOrEmpty()
        {
            if (TVStatusGetter.Instance.IsFrameTVSupport())
            {
                if (!TVStatusGetter.Instance.IsAmbientScreenSupport())
                {
                    return CommonDefine.ContextID.ART;
                }
            }
            else
            {
                if (TVStatusGetter.Instance.IsAmbientScreenSupport())
                {
                    return CommonDefine.ContextID.AMBIENT;
                }
            }
            return "";
        }
    }

}
