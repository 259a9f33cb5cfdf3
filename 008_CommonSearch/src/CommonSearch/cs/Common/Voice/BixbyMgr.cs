/*
 * Connects voice-assistant action requests to the search app and to TV tuning. A shared instance
 * registers one handler per action key on the Bixby singleton. Each handler reads string
 * parameters from the request and then launches an app, tunes a channel, opens the search UI
 * through the view manager, or builds TV data. Init must run before any request arrives, because
 * the handlers rely on the view manager it stores; Deinitialize removes the same handlers and
 * disposes the Bixby object. TV info is built from status and channel data and kept in a
 * dictionary that stays cached until the TV-info update event clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.TV.Service.Flux.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Bixby;
using Tizen.TV.Service.CommonSearch;
using LitJson;
using System.Linq;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Holds the Bixby handle, the view manager given to Init, and the cached TV info shared by all
    /// handlers.
    /// </summary>
    class BixbyMgr
    {
        /// <summary>
        /// Stays null until Init runs; the search-view handlers dereference it without a check.
        /// </summary>
        private ViewManager viewManager;
        /// <summary>
        /// Left null when the constructor's try block throws before the assignment; Init,
        /// Deinitialize and the response helpers test for that and only log.
        /// </summary>
        private Tizen.Bixby.Bixby sBixby = null;
        /// <summary>
        /// Cache behind GetTVInfoData, keyed "tv_status" and "channel_array", plus "is_dummy" when
        /// CheckIsDummy adds it; UpdateTVInfoData empties it.
        /// </summary>
        private IDictionary<string, object> TVInfoData = new Dictionary<string, object>();

        /// <summary>
        /// Created eagerly, so the event subscription in the constructor exists as soon as the
        /// class is first touched.
        /// </summary>
        public static readonly BixbyMgr Instance = new BixbyMgr();

        /// <summary>
        /// Receives the raw "action" parameter of every SBixbySearch call, including unknown
        /// actions, before dispatch, and keeps it until the next search request.
        /// </summary>
        public static string bixbyAction = "";

        public BixbyMgr()
        {
            // The event subscription comes before the Bixby lookup, so TV-info refreshes stay
            // wired even if getting the Bixby instance throws.
            try
            {
                SearchLogger.Log("");
                EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO, UpdateTVInfoData);
                sBixby = Tizen.Bixby.Bixby.Instance;
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e);
            }
        }

        public void Init(ViewManager viewManager)
        {
            // Without a Bixby handle nothing is registered and the view manager is not stored
            // either.
            if (sBixby == null)
            {
                SearchLogger.Log("Bixby cannot be initialized.");
                return;
            }

            this.viewManager = viewManager;
            // The action keys registered here must match the ones Deinitialize clears, or a
            // handler would outlive the dispose.
            sBixby.ApplicationStateRequestedEventHandler = SBixbyStateRequest;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.CPSearchDeeplink"] = SBixbyCPSearchDeeplink;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Deeplink"] = SBixbyDeeplink;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Launch"] = SBixbyLaunch;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Tune"] = SBixbyTune;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Search"] = SBixbySearch;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = SBixbyLaunchSearch;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = SBixbyCloseSearch;
        }

        public void Deinitialize()
        {
            if (sBixby == null)
            {
                SearchLogger.Log("Bixby cannot be deinitialized.");
                return;
            }

            // Handlers are detached before Dispose so no callback reaches this object after the
            // Bixby handle is gone.
            sBixby.ApplicationStateRequestedEventHandler = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.CPSearchDeeplink"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Deeplink"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Launch"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Tune"] = null;
            sBixby.ActionExecutionRequestedEventHandler["TVSearchAll.Search"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = null;
            sBixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = null;

            sBixby.Dispose();
        }

        /// <summary>
        /// Emulator TV, Vconf SI Update need to update TV info data.
        /// </summary>
        public void UpdateTVInfoData(object o)
        {
            SearchLogger.Log("env changed");
            // Removing both cached entries makes the following GetTVInfoData call rebuild status
            // and channel data instead of returning the stale copy.
            TVInfoData.Clear();
            // Resetting Tuning's tunable-list flag clears its checked state before the rebuild
            // below.
            Tuning.Instance.isTunableListChecked = false;
            GetTVInfoData();
        }

        /// <summary>
        /// Returns an empty string when the request has no parameters, lacks the key, or GetItem
        /// throws, so callers test against "" rather than null.
        /// </summary>
        private string GetParamtersItem(ActionRequestEventArgs e, string key)
        {
            string item = "";
            try
            {
                if (e.Parameters != null)
                {
                    if (e.Parameters.Contains(key))
                    {
                        item = e.Parameters.GetItem<string>(key);
                    }
                    else
                    {
                        SearchLogger.Log("no key : " + key);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
            return item;
        }

        private void SBixbyCPSearchDeeplink(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start");
            // Marked before any work, so the entry state records a voice launch even if the
            // deeplink below throws.
            StateMachine.EnterPointState.launchFromBixby = true;

            try
            {
                string profilingCaps = "[SEARCHALL:BIXBY_CALLBACK_CP_SEARCH_DEEPLINK]";
                // The same marker string goes to both the clock-log call and the platform tracer.
                Interop.HWClockLog.prctl(666, profilingCaps, profilingCaps.Length);
                Tizen.Tracer.TraceValue(Tizen.TraceOption.TRACE_OPTION_NONE, profilingCaps);

                string type = GetParamtersItem(e, "type");
                SearchLogger.Log("_____type : " + type);
                // Only the "youtube" and "webapp" types do anything; any other type falls through
                // and still receives a SUCCESS response.
                if (type == "youtube")
                {
                    string utterance = GetParamtersItem(e, "utterance");
                    string param = GetParamtersItem(e, "param");
                    string intent = GetParamtersItem(e, "intent");
                    SearchLogger.Log("utterance : " + utterance);
                    SearchLogger.Log("param : " + param);
                    SearchLogger.Log("intent : " + intent);

                    // Utterance and param are percent-decoded only when present, e.g.
                    // "star%20wars" becomes "star wars"; intent is passed on undecoded.
                    if (utterance != "")
                    {
                        utterance = Uri.UnescapeDataString(utterance);
                    }

                    if (param != "")
                    {
                        param = Uri.UnescapeDataString(param);
                    }
                    RunDetail.Instance.LaunchSearchPageDeeplinkForYoutube(utterance, param, intent);
                }
                else if (type == "webapp")
                {
                    string query = GetParamtersItem(e, "param");
                    string appId = GetParamtersItem(e, "appid");
                    string caller = GetParamtersItem(e, "caller");
                    // For web apps only the query is decoded; appid and caller are passed exactly
                    // as received.
                    RunDetail.Instance.LaunchSearchPageDeeplinkForWebApp(Uri.UnescapeDataString(query), appId, caller);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }

            // Runs after the catch block, so the capsule gets SUCCESS even when the launch threw.
            SBixbyResponse(e);

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Callback when Capsule calls a deep link API of a TV search App
        /// </summary>
        private void SBixbyDeeplink(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;

            try
            {
                FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_LAUNCH");

                string type = GetParamtersItem(e, "type");
                string appId = GetParamtersItem(e, "appid");
                string contentId = GetParamtersItem(e, "contentid");
                string umdProgramType = GetParamtersItem(e, "umdProgramType");
                if (umdProgramType != null || umdProgramType != "")
                {
                    // Maps the program type "movie" to "umd_movie" and "show" to "umd_show"; any
                    // other value, including "", is forwarded unchanged.
                    if (umdProgramType == "movie")
                    {
                        umdProgramType = "umd_movie";
                    }
                    else if (umdProgramType == "show")
                    {
                        umdProgramType = "umd_show";
                    }
                }

                SearchLogger.Log("_____type : " + type);
                SearchLogger.Log("_____appid : " + appId);
                SearchLogger.Log("_____contentid : " + contentId);
                SearchLogger.Log("_____umdPorgramType : " + umdProgramType);

                // The content id arrives percent-encoded, e.g. "a%2Fb" becomes "a/b" before it is
                // used as the launch payload.
                string contentIdTemp = Uri.UnescapeDataString(contentId);
                SearchLogger.Log("_____decodecontentid : " + contentIdTemp);

                // For the "youtube" type the program type is dropped and an empty string is passed
                // instead.
                if (type == "youtube")
                {
                    RunDetail.Instance.LaunchAppWithPayLoad(appId, contentIdTemp, "");
                }
                else
                {
                    RunDetail.Instance.LaunchAppWithPayLoad(appId, contentIdTemp, umdProgramType);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }

            // 7. Calls a callback function when it is finished.
            SBixbyResponse(e);

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Callback when Capsule calls a launch API of a TV search App
        /// </summary>
        private void SBixbyLaunch(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;
            // Requests the search result view in addition to the app launch; SBixbySearch resets
            // this flag on its next call.
            StateMachine.BixbyActionType.isNeedShowSearchResultView = true;

            try
            {
                FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_DEEPLINK");

                string type = GetParamtersItem(e, "type");
                string appId = GetParamtersItem(e, "appid");

                SearchLogger.Log("_____type : " + type);
                SearchLogger.Log("_____appid : " + appId);

                // Only appid drives the launch; type is read solely for logging.
                RunDetail.Instance.LaunchApp(appId);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }

            //calls a callback function when it is finished
            SBixbyResponse(e);

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Callback when Capsule calls a tune API of the framework
        /// </summary>
        private void SBixbyTune(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;

            try
            {
                FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_TUNE");

                string type = GetParamtersItem(e, "type");
                SearchLogger.Log("_____type : " + type);
                string channelNumber = GetParamtersItem(e, "channelnumber");
                SearchLogger.Log("_____channelnumber : " + channelNumber);

                // Each supported type builds a JSON description of the target and asks
                // CheckTunable first. A failed check breaks out without tuning. Unknown types do
                // nothing, and in every case the capsule still gets SUCCESS.
                switch (type)
                {
                    case "umd_channel":
                        // A UMD channel is described with the key "channel_number" under
                        // "umd_channel", while the vc cases use "number" under "vc_channel".
                        var tunejsonUMDCH = DictionaryExtension.ToSafeJsonElement(new Dictionary<string, object>()
                            {
                                { "type", type },
                                { "umd_channel", new Dictionary<string, object>()
                                    {
                                        { "channel_number", channelNumber } }
                                }
                            });

                        SearchLogger.Log(tunejsonUMDCH.ToPrettyJsonString());

                        if (!Tuning.Instance.CheckTunable(tunejsonUMDCH))
                        {
                            SearchLogger.Log("_____[" + type + "] not tunable ! error !!! return !!!!");
                            break;
                        }

                        // The UMD tune receives the whole JSON object, whereas the vc tune below
                        // receives only the channel number string.
                        Tuning.Instance.TuneUMDChannel(tunejsonUMDCH);
                        break;

                    case "vc":
                        var tunejsonVCCH = DictionaryExtension.ToSafeJsonElement(new Dictionary<string, object>()
                            {
                                { "type", type },
                                { "vc_channel", new Dictionary<string, object>()
                                    {
                                        { "number", channelNumber } }
                                }
                            });

                        SearchLogger.Log(tunejsonVCCH.ToPrettyJsonString());

                        if (!Tuning.Instance.CheckTunable(tunejsonVCCH))
                        {
                            SearchLogger.Log("_____[" + type + "] not tunable ! error !!! return !!!!");
                            break;
                        }

                        Tuning.Instance.TuneVcChannel(channelNumber);
                        break;

                    case "vc_tvod":
                        // The tvod case reads five more parameters, and any that are absent become
                        // empty strings inside the JSON.
                        string serviceID = GetParamtersItem(e, "serviceid");
                        SearchLogger.Log("_____serviceid : " + serviceID);
                        string providerID = GetParamtersItem(e, "providerid");
                        SearchLogger.Log("_____providerid : " + providerID);
                        string certflag = GetParamtersItem(e, "certflag");
                        SearchLogger.Log("_____certflag : " + certflag);
                        string programId = GetParamtersItem(e, "id");
                        SearchLogger.Log("_____id : " + programId);
                        string title = GetParamtersItem(e, "title");
                        SearchLogger.Log("_____title : " + title);
                        var tunejsonVCTVOD = DictionaryExtension.ToSafeJsonElement(new Dictionary<string, object>()
                        {
                            { "type", type },
                            { "vc_channel", new Dictionary<string, object>()
                                {
                                    { "number", channelNumber },
                                    { "service_id", serviceID },
                                    { "provider_id", providerID }
                                }
                            },
                            { "vc_program", new Dictionary<string, object>()
                                {
                                    { "cert_flag", certflag },
                                    { "id", programId },
                                    { "title", title }
                                }
                            }
                        });

                        SearchLogger.Log(tunejsonVCTVOD.ToPrettyJsonString());

                        if (!Tuning.Instance.CheckTunable(tunejsonVCTVOD))
                        {
                            SearchLogger.Log("_____[" + type + "] not tunable ! error !!! return !!!!");
                            break;
                        }

                        // Program id and cert flag take part only in the tunable check; the
                        // deeplink itself gets channel, provider, service and title.
                        Tuning.Instance.DeeplinkVcTvodChannel(channelNumber, providerID, serviceID, title);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }

            SBixbyResponse(e);

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Callback when Capsule calls a search API of the framework
        /// </summary>
        private void SBixbySearch(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start, commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());
            FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_SEARCH_START");

            // The "action" parameter selects the branch. "search" and "post_search" complete the
            // request with SUCCESS and then run the search. The query actions complete it with
            // their JSON data. Unknown actions complete it with an empty string.
            string action = GetParamtersItem(e, "action");
            bixbyAction = action;
            SearchLogger.Log("action = " + action);

            // Reset first so the result view is flagged only for the two search actions, not for
            // data queries.
            StateMachine.BixbyActionType.isNeedShowSearchResultView = false;
            string responseValue = "";
            if (action == "search")
            {
                StateMachine.BixbyActionType.isNeedShowSearchResultView = true;
                // The request is completed before the search starts, and the early return skips
                // the end-of-search performance mark.
                SBixbyResponse(e);
                GetSearchResults(e);
                return;
            }
            else if (action == "post_search")
            {
                StateMachine.BixbyActionType.isNeedShowSearchResultView = true;
                SBixbyResponse(e);
                GetPOSTSearchResults(e);
                return;
            }
            else if (action == "getTVInfo" || action == "GetTVInfoWithTVPlus")
            {
                responseValue = GetTVInfo();
                // The timestamps are only logged and are not part of the response.
                if (responseValue != null)
                {
                    SearchLogger.Log("timestamp = " + TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                    SearchLogger.Log("localtime = " + TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%S"));
                }
            }
            else if (action == "getTVStatus")
            {
                responseValue = GetTVStatus();
            }
            else if (action == "getTVChannel")
            {
                responseValue = GetTVChannel();
            }
            // An unrecognised action leaves responseValue as "", which is what the capsule
            // receives.
            e.Response = responseValue;

            if (sBixby != null)
            {
                // Data queries complete with their JSON directly instead of going through
                // SBixbyResponse, which would send only a result code.
                sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, responseValue);
            }
            else
            {
                SearchLogger.Log("Bixby cannot be initialized.");
            }

            FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_SEARCH_END");

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Show search results for keyword provided by Bixby
        /// </summary>
        private void GetSearchResults(ActionRequestEventArgs e)
        {
            SearchLogger.Log("");
            StateMachine.EnterPointState.launchFromBixby = true;

            // The keyword arrives percent-encoded, e.g. "game%20of%20thrones", and is decoded
            // before it is shown and requested.
            string keyword = GetParamtersItem(e, "keyword");
            SearchLogger.Log("undecodekeyword : " + keyword);

            string keywordTemp = Uri.UnescapeDataString(keyword);
            SearchLogger.Log("keyword : " + keywordTemp);

            string callerName = GetParamtersItem(e, "caller");
            SearchLogger.Log("caller : " + callerName);
            
            // Requires Init to have stored the view manager. The window is activated and the
            // search root created and rendered before old results are cleared. Only after the
            // clear does the new keyword view appear with its loading state.
            Window.Instance.Activate();
            viewManager.CreateSearchRoot(null);
            viewManager.RenderView();
            viewManager.ShowParentView(null);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);
            viewManager.ShowSearchViewFromBixby(keywordTemp);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, null);
            // The keyword goes into the entry state before the server request, so it is already
            // set when the search runs.
            StateMachine.EntryViewState.inputKeyword = keywordTemp;

            // Plain search sends an empty body string; the POST variant passes its built body in
            // the same position.
            ServerAPI.Instance.RequestCompoundSearch(keywordTemp, "", callerName,"","all");
        }

        private void GetPOSTSearchResults(ActionRequestEventArgs callbackEvent)
        {
            SearchLogger.Log("start");
            StateMachine.EnterPointState.launchFromBixby = true;

            string caller = GetParamtersItem(callbackEvent, "caller");

            // Unlike "body" and "completedBody", the keyword is percent-decoded before use.
            string keyword = Uri.UnescapeDataString(GetParamtersItem(callbackEvent, "keyword"));

            string body = GetParamtersItem(callbackEvent, "body");
            string completedBody = GetParamtersItem(callbackEvent, "completedBody");

            SearchLogger.Log("caller : " + caller);
            SearchLogger.Log("keyword : " + keyword);
            SearchLogger.Log("body : " + body);
            SearchLogger.Log("completedBody : " + completedBody);

            JsonData bodyData = new JsonData();

            string completedBodyData = "";

            // A non-empty "body" wins and is rebuilt. Otherwise a non-empty "completedBody" is
            // passed through unchanged. When both are empty, the request carries an empty body
            // like a plain search.
            if (body != "")
            {
                bodyData = JsonHelper.ParseJson(body);
                JsonData POSTbodyData = new JsonData();
                // Produces
                // {"search":{"condition":"AND","domain":"all","intent":"search_general","queries":[{"condition":"AND","fields":[...]}]}}
                // once requestBody wraps it below.
                POSTbodyData["condition"] = "AND";
                POSTbodyData["domain"] = "all";
                POSTbodyData["intent"] = "search_general";

                JsonData queryData = new JsonData();
                queryData["condition"] = "AND";
                JsonData queries = new JsonData();
                queries.SetJsonType(JsonType.Array);
                queries.Add(queryData);
                POSTbodyData["queries"] = queries;

                queryData["fields"] = new JsonData();
                queryData["fields"].SetJsonType(JsonType.Array);

                JsonData bodyDataFields = null;
                if (bodyData != null && bodyData["fields"] != null)
                {
                    bodyDataFields = bodyData["fields"];
                    SearchLogger.Log("bodyDataFields : " + bodyDataFields.ToString());
                }

                if (bodyDataFields != null && bodyDataFields.Count > 0)
                {
                    // Each incoming field is copied with its keyword decoded. For example,
                    // {"field":"title","keyword":"star%20wars"} becomes
                    // {"field":"title","keyword":"star wars"}. Entries whose keyword is null are
                    // skipped.
                    for (int i = 0; i < bodyDataFields.Count; i++)
                    {
                        SearchLogger.Log("i = " + i.ToString());

                        if (bodyDataFields[i]["keyword"] == null)
                        {
                            SearchLogger.Log("no keyword in field, skip");
                            continue;
                        }

                        JsonData fields = new JsonData();
                        fields["field"] = bodyDataFields[i]["field"];
                        fields["keyword"] = Uri.UnescapeDataString(bodyDataFields[i]["keyword"].ToString());

                        queryData["fields"].Add(fields);
                    }
                }

                JsonData requestBody = new JsonData();
                requestBody["search"] = POSTbodyData;

                completedBodyData = requestBody.ToString();
            }
            else if (completedBody != "")
            {
                completedBodyData = completedBody;
            }

            // Same view sequence as GetSearchResults, so both search actions leave the UI in the
            // same state before the request.
            Window.Instance.Activate();
            viewManager.CreateSearchRoot(null);
            viewManager.RenderView();
            viewManager.ShowParentView(null);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);
            viewManager.ShowSearchViewFromBixby(keyword);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, null);
            StateMachine.EntryViewState.inputKeyword = keyword;

            ServerAPI.Instance.RequestCompoundSearch(keyword, completedBodyData, caller,"","all");
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Return to capsule the tv information
        /// "channel_type", "channel_count", "channel major number range", 
        /// "channel minor number range", "sat list", "favorite list", "recent view channel list",
        /// "channel lock", "program rating lock", "gpm info", "target group", "version", "tv source",
        /// "hdmi input list", "device type" and whether it can only tune the ch number or power.
        /// </summary>
        /// <returns>JSON string</returns>
        public string GetTVInfo()
        {
            SearchLogger.Log("");
            // Data loaded from USB is used only when the storage flag is "ON" and the loaded text
            // is non-empty. That path neither reads nor fills the TVInfoData cache.
            if (SearchStorage.Instance.GetItem("UseUSBData") == "ON")
            {
                string tvInfoData = FunctionProvider.Instance.GetDummyDataFromUSB();

                if (tvInfoData != "")
                {
                    SearchLogger.Log("use usb tv info return to capsule");
                    SafeJsonElement jSONObject = SafeJsonElement.Parse(tvInfoData);
                    // The USB data passes through the same is_dummy adjustment as live data before
                    // it is serialized.
                    CheckIsDummy(ref jSONObject);
                    return jSONObject.ToString();
                }
                else
                {
                    SearchLogger.Log("use the real time tv info return to capsule");

                    return GetTVInfoData();
                }
            }
            SearchLogger.Log("use real time tv info return to capsule");

            return GetTVInfoData();
        }
        /// <summary>
        /// Get the tv information
        /// "channel_type", "channel_count", "channel major number range", 
        /// "channel minor number range", "sat list", "favorite list", "recent view channel list",
        /// "channel lock", "program rating lock", "gpm info", "target group", "version", "tv source",
        /// "hdmi input list", "device type" and whether it can only tune the ch number or power.
        /// </summary>
        /// <returns>JSON string</returns>
        public string GetTVInfoData()
        {
            SearchLogger.Log("");
            // When both entries are cached, the cached data is returned, with the current
            // TunableCheck setting applied to is_dummy.
            if (TVInfoData.ContainsKey("tv_status") && TVInfoData.ContainsKey("channel_array"))
            {
                SearchLogger.Log("has got tv info before, print it =>");
                CheckIsDummy(ref TVInfoData);
                return TVInfoData.ToJsonString();
            }
            else
            {
                try
                {
                    // Each entry is added independently. If building the channel list throws after
                    // the status succeeded, "tv_status" stays cached and only "channel_array" is
                    // retried on the next call.
                    if (!TVInfoData.ContainsKey("tv_status"))
                    {
                        SearchLogger.Log("no tv_status data, need get it");
                        TVInfoData.Add("tv_status", MakeTVStatusData());
                    }
                    if (!TVInfoData.ContainsKey("channel_array"))
                    {
                        SearchLogger.Log("no channel_array data, need get it");
                        TVInfoData.Add("channel_array", MakeTVChannelData());
                    }
                }
                catch (Exception ex)
                {
                    SearchLogger.Log("Catch Exception : " + ex);
                }
            }
            // CheckIsDummy changes the cached dictionary itself, so its is_dummy state carries
            // over to later calls.
            CheckIsDummy(ref TVInfoData);
            return TVInfoData.ToJsonString();
        }

        /// <summary>
        /// Get the tv status data
        /// </summary>
        /// <returns>JSON string</returns>
        private string GetTVStatus()
        {
            SearchLogger.Log("");
            // Builds fresh status data on every call and never touches the TVInfoData cache.
            return MakeTVStatusData().ToJsonString();
        }

        /// <summary>
        /// Get the tv channel data
        /// </summary>
        /// <returns>JSON string</returns>
        private string GetTVChannel()
        {
            SearchLogger.Log("");
            // Builds a fresh channel list on every call, independent of the cached
            // "channel_array".
            return MakeTVChannelData().ToJsonString();
        }

        /// <summary>
        /// Flat identity and version fields are followed by two nested objects,
        /// "remotecontentconfig" and "lock_status". The result is returned as a dictionary so
        /// GetTVInfoData can embed it and GetTVStatus can serialize it alone.
        /// </summary>
        private IDictionary<string, object> MakeTVStatusData()
        {
            SearchLogger.Log("start");
            Dictionary<string, object> tvInfoData = new Dictionary<string, object>();
            tvInfoData.Add("gpmurl_eden", VconfWrapper.GetEdenGpmurl());
            tvInfoData.Add("gpmurl_search", VconfWrapper.GetSearchGpmurl());
            tvInfoData.Add("gpmurl_terra", VconfWrapper.GetTerraGpmurl());
            tvInfoData.Add("is_ipcontrol", Tuning.Instance.GetChannelType());
            tvInfoData.Add("psid", SystemSettingsWrapper.Instance.GetPsId());
            tvInfoData.Add("duid", SystemSettingsWrapper.Instance.GetDuId());
            tvInfoData.Add("atoken", SystemSettingsWrapper.Instance.GetAToken());
            tvInfoData.Add("infolinkversion", SystemSettingsWrapper.Instance.GetInfoLinkVersion());
            tvInfoData.Add("swversion", TVStatusGetter.Instance.GetSWVersion());
            tvInfoData.Add("freesiaver", TVStatusGetter.Instance.GetFreesiaVersion());
            tvInfoData.Add("modelid", SystemSettingsWrapper.Instance.GetModelID());
            tvInfoData.Add("targetgrouptag", VconfWrapper.GetTargetgrouptagSearch());

            #region remotecontentconfig
            IDictionary<string, object> configSubData = new Dictionary<string, object>();
            IDictionary<string, object> additionalSubData = new Dictionary<string, object>();
            // Without a remote content config, "config" still exists but holds only an empty
            // "additional_info_with_json_format" object.
            if (Tuning.Instance.remoteContentConfig != null)
            {
                SearchLogger.Log("remoteContentConfig.DeviceType : " + Tuning.Instance.remoteContentConfig.DeviceType);
                SearchLogger.Log("remoteContentConfig.Headend : " + Tuning.Instance.remoteContentConfig.Headend);
                SearchLogger.Log("remoteContentConfig.ZipCode : " + Tuning.Instance.remoteContentConfig.ZipCode);
                configSubData.Add("DeviceType", Tuning.Instance.remoteContentConfig.DeviceType);
                configSubData.Add("Headend", Tuning.Instance.remoteContentConfig.Headend);
                configSubData.Add("ZipCode", Tuning.Instance.remoteContentConfig.ZipCode);

                if (!string.IsNullOrEmpty(Tuning.Instance.remoteContentConfig.AdditionalInfoWithJsonFormat))
                {
                    SearchLogger.Log("remoteContentConfig additional is valid");
                    SafeJsonElement rawData = SafeJsonElement.Parse(Tuning.Instance.remoteContentConfig.AdditionalInfoWithJsonFormat);
                    // The source type is parsed with the invariant culture into an integer, while
                    // the other additional values are copied as strings.
                    int tvSourceType = int.Parse(rawData["eTvSourceType"].ToString(), CultureInfo.InvariantCulture);
                    additionalSubData.Add("eTvSourceType", tvSourceType);
                    additionalSubData.Add("DeviceType", rawData["strDeviceType"].ToString());
                    additionalSubData.Add("HeadendId", rawData["strHeadendId"].ToString());
                    additionalSubData.Add("LineUpID", rawData["strLineUpID"].ToString());
                    additionalSubData.Add("TvSource", rawData["strTvSource"].ToString());
                }
            }
            configSubData.Add("additional_info_with_json_format", additionalSubData);
            tvInfoData.Add("remotecontentconfig", new Dictionary<string, object> { { "config", configSubData } });
            #endregion
            #region lock_status
            IDictionary<string, object> lockStatusSubData = new Dictionary<string, object>();
            // The lock flags are sent as the strings "True" or "False", not as JSON booleans.
            lockStatusSubData.Add("channellock", (VconfWrapper.GetCHLock() == true ? "True" : "False"));
            lockStatusSubData.Add("programratinglock", (SystemSettingsWrapper.Instance.GetProgramLock() == true ? "True" : "False"));
            lockStatusSubData.Add("programratinglock_dvb", SystemSettingsWrapper.Instance.GetProgramLockDVB().ToString());
            // The US rating list is always sent empty here.
            List<string> programRatingValues = new List<string>();
            lockStatusSubData.Add("us_lock_rating_values", programRatingValues);
            #endregion
            tvInfoData.Add("lock_status", lockStatusSubData);
            SearchLogger.Log("end");
            return tvInfoData;
        }

        /// <summary>
        /// Tuning's list must be refreshed first because the loop reads Tuning.tunableCHList
        /// afterwards. One dictionary is produced per tunable channel, and an empty list is
        /// returned when there are none.
        /// </summary>
        private List<IDictionary<string, object>> MakeTVChannelData()
        {
            SearchLogger.Log("start");
            // Get tunable channel list
            Tuning.Instance.GetTuableCHList();

            List<IDictionary<string, object>> data = new List<IDictionary<string, object>>();

            List<Broadcast.Hybridcast.Types.LiveChannelAttribute> tunableCHList = Tuning.Instance.tunableCHList;

            if (tunableCHList != null && tunableCHList.Count > 0)
            {
                SearchLogger.Log("add tunable channel list, ret : " + tunableCHList.Count);
                string CHType = Tuning.Instance.GetChannelType();
                // For RF channels on triplet-capable TVs, major and minor come from a lookup by
                // service id, and the major number also fills "ch_number". Every other case copies
                // the numbers stored on the channel attribute.
                if (TVStatusGetter.Instance.IsTripletSupported() && CHType == "RF")
                {
                    for (int i = 0; i < tunableCHList.Count; i++)
                    {
                        string serviceId = Tuning.Instance.GetTCServiceIdByProgramSourceID(tunableCHList[i].ProgramSourceID);
                        TuneWrapper.Instance.GetMajroAndMinor(serviceId, out int tripletMajor, out int tripletMinor);

                        IDictionary<string, object> dictionaryCH = new Dictionary<string, object>();

                        dictionaryCH.Add("ch_type", CHType);
                        dictionaryCH.Add("ch_name", tunableCHList[i].ChannelName);
                        dictionaryCH.Add("ch_number", tripletMajor);
                        dictionaryCH.Add("icon_url", tunableCHList[i].IconUrl);
                        dictionaryCH.Add("major", tripletMajor);
                        dictionaryCH.Add("minor", tripletMinor);
                        dictionaryCH.Add("source_id", tunableCHList[i].ProgramSourceID);
                        dictionaryCH.Add("url_index", tunableCHList[i].UrlIndex);
                        // "virtual_svc_id" is always sent as an empty string in both branches.
                        dictionaryCH.Add("virtual_svc_id", "");

                        data.Add(dictionaryCH);
                    }
                }
                else
                {
                    for (int i = 0; i < tunableCHList.Count; i++)
                    {
                        IDictionary<string, object> dictionaryCH = new Dictionary<string, object>();

                        dictionaryCH.Add("ch_type", CHType);
                        dictionaryCH.Add("ch_name", tunableCHList[i].ChannelName);
                        dictionaryCH.Add("ch_number", tunableCHList[i].ChannelNumber);
                        dictionaryCH.Add("icon_url", tunableCHList[i].IconUrl);
                        dictionaryCH.Add("major", tunableCHList[i].Major);
                        dictionaryCH.Add("minor", tunableCHList[i].Minor);
                        dictionaryCH.Add("source_id", tunableCHList[i].ProgramSourceID);
                        dictionaryCH.Add("url_index", tunableCHList[i].UrlIndex);
                        dictionaryCH.Add("virtual_svc_id", "");

                        data.Add(dictionaryCH);
                    }
                }
            }
            else
            {
                SearchLogger.Log("tunableCHList is empty");
            }
            SearchLogger.Log("end");
            return data;
        }

        /// <summary>
        /// Starts from "str_channel_number". On RF, a positive major replaces it, and a positive
        /// minor is appended after a dash. For example, major "7" and minor "2" give "7-2", and
        /// major "7" with minor "0" gives "7". Non-RF keeps the original string.
        /// </summary>
        private string GetChannelNumber(JsonData data)
        {
            string channelNumber = "";
            if (!string.IsNullOrEmpty((data["str_channel_number"]).ToString()))
            {
                channelNumber = (data["str_channel_number"]).ToString();
            }
            if (Tuning.Instance.GetChannelType() == "RF")
            {
                if (!string.IsNullOrEmpty((data["str_major"]).ToString())
                    && Convert.ToInt32((data["str_major"]).ToString()) > 0)

                {
                    channelNumber = (data["str_major"]).ToString();
                    if (!string.IsNullOrEmpty((data["str_minor"]).ToString())
                        && Convert.ToInt32((data["str_minor"]).ToString()) > 0)
                    {
                        channelNumber = channelNumber + "-" + (data["str_minor"]).ToString();
                    }
                }
            }
            return channelNumber;
        }

        /// <summary>
        /// Callback when Capsule calls a search API of the framework
        /// </summary>

        private void SBixbyLaunchSearch(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start");
            // Unlike the search actions, this keyword is used without percent decoding, and an
            // empty keyword opens the UI without a search view.
            string keyword = GetParamtersItem(e, "keyword");
            SearchLogger.Log("keyword = " + keyword);

            // When search is already showing in partial mode, the view is switched to full.
            // Otherwise the entry state is cleared first and the UI is built fresh.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                // AOV mode case
                if (AOVController.Instance.IsAOVModeOn())
                {
                    // In AOV mode the window level is restored before the partial view is promoted
                    // to full.
                    SearchLogger.Log("[AOV] AOV Mode -> Launch Search App case, restore Noti Layer..");
                    AOVController.Instance.RestoreWindowLevelForcibily();
                }

                SearchLogger.Log("Search is already shown in Partial Mode, shows full UI forcibly...");
                StateMachine.BixbyActionType.isNeedShowSearchResultView = true;
                // The partial-to-full event carries the value 500 as a uint.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, (uint)500);
                Window.Instance.Activate();
                viewManager.CreateSearchRoot(null);
                viewManager.RenderView();
                viewManager.ShowParentView(null);
                if (keyword != "")
                {
                    viewManager.ShowSearchViewFromBixby(keyword);
                }
            }
            else
            {
                StateMachine.EnterPointState.ClearState();
                Window.Instance.Activate();
                viewManager.CreateSearchRoot(null);
                viewManager.RenderView();
                viewManager.ShowParentView(null);
                if (keyword != "")
                {
                    viewManager.ShowSearchViewFromBixby(keyword);
                }
            }
            // Set after either branch, so both the partial and the fresh launch record that the
            // search came from a launch command.
            StateMachine.EnterPointState.IsBixbyLaunchCommand = true;

            SBixbyResponse(e);

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Callback when Capsule calls a search API of the framework
        /// </summary>

        private void SBixbyCloseSearch(object sender, ActionRequestEventArgs e)
        {
            SearchLogger.Log("start");
            // called for partial and full close
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
            SBixbyResponse(e);
            SearchLogger.Log("end");
        }

        private void SBixbyStateRequest(object sender, StateRequestEventArgs e)
        {
            // The application state is always reported as "SUCCESS".
            FunctionProvider.Instance.PerformanceCheck("BIXBY_CALLBACK_STATE_REQUEST");

            string response = "SUCCESS";
            e.ApplicationState = response;
        }

        /// <summary>
        /// Completes a request with {"result_code":"SUCCESS"}, set on e.Response and passed with
        /// the handler key. Every action handler uses it except the data-query branches of
        /// SBixbySearch.
        /// </summary>
        private void SBixbyResponse(ActionRequestEventArgs e)
        {
            FunctionProvider.Instance.PerformanceCheck("RESPONSE_TO_CAPSULE");
            JsonData response = new JsonData();

            response["result_code"] = "SUCCESS";
            SearchLogger.Log("response.ToString() = " + response.ToString());
            e.Response = response.ToString();
            if (sBixby != null)
            {
                sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, response.ToString());
            }
            else
            {
                SearchLogger.Log("Bixby cannot be initialized.");
            }
        }

        /// <summary>
        /// Reads the storage value "TunableCheck". "OFF" sets is_dummy to "true". "ON" or ""
        /// changes an existing non-empty is_dummy to "false". Any other value leaves the JSON
        /// untouched.
        /// </summary>
        public void CheckIsDummy(ref SafeJsonElement data)
        {
            string tunableCheckValue = SearchStorage.Instance.GetItem("TunableCheck");
            SearchLogger.Log("TunableCheck = " + tunableCheckValue);
            if (tunableCheckValue == "OFF")
            {
                if (data != null)
                {
                    SearchLogger.Log("add is_dummy: true ");
                    data.Update("is_dummy", "true");
                }
            }
            else if (tunableCheckValue == "ON" || tunableCheckValue == "")
            {
                // In this JSON variant the field is set to "false" rather than removed.
                if (!string.IsNullOrEmpty((string)data["is_dummy"]))
                {
                    SearchLogger.Log("remove is_dummy field");
                    data.Update("is_dummy", "false");
                }
                else
                {
                    SearchLogger.Log("not hava is_dummy field, not need remove");
                }
            }
        }

        /// <summary>
        /// Same storage rule as the JSON overload, but for the dictionary. "OFF" adds or overwrites
        /// is_dummy as "true", "ON" or "" removes the key, and other values change nothing.
        /// </summary>
        public void CheckIsDummy(ref IDictionary<string, object> data)
        {
            string tunableCheckValue = SearchStorage.Instance.GetItem("TunableCheck");
            SearchLogger.Log("TunableCheck = " + tunableCheckValue);
            if (tunableCheckValue == "OFF")
            {
                if (data != null)
                {
                    SearchLogger.Log("add is_dummy: true ");
                    // Checking the key first avoids the exception Add would throw on a second call
                    // with "OFF".
                    if (!data.ContainsKey("is_dummy"))
                    {
                        data.Add("is_dummy", "true");
                    }
                    else
                    {
                        data["is_dummy"] = "true";
                    }
                }
            }
            else if (tunableCheckValue == "ON" || tunableCheckValue == "")
            {
                // Removing the key means the serialized TV info carries no is_dummy field at all
                // in this case.
                if (data.ContainsKey("is_dummy"))
                {
                    SearchLogger.Log("remove is_dummy field");
                    data.Remove("is_dummy");
                }
                else
                {
                    SearchLogger.Log("not hava is_dummy field, not need remove");
                }
            }
        }
    }
}
