/*
 * Holds the state of the latest voice-assistant message and turns its JSON into a message-port
 * event type plus the UI type, domain name and icons that a view reads later. ParseData is the
 * entry point: it clears all parsed state, reads the top-level "type", and for type 65535 pulls
 * the viv, params, iflytek and recommend blocks into properties before mapping the domain to a
 * name and icons. The getters (GetUiType, GetMessage, GetRecommend and others) only read those
 * properties, so they reflect whatever the most recent ParseData call left behind. Every caller
 * shares the one static Instance, and failures are logged and turned into Unknown, "" or a failure
 * message instead of exceptions.
 */
using LitJson;
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Singleton parser whose properties are overwritten on each ParseData call and read back by
    /// the view-building code through the public getters.
    /// </summary>
    internal class DataManager
    {
        /// <summary>
        /// The shared instance used by all callers. Creating it at type initialisation also runs
        /// the constructor, and with it VoiceReasoning.Clear, once.
        /// </summary>
        public static readonly DataManager Instance = new DataManager();

        /// <summary>
        /// Recommendation hints. Parsed from params.recommend, replaced by GetRecommandHints
        /// results, or reset when a failure message is shown.
        /// </summary>
        public LitJson.JsonData JRecommend { get; set; }
        /// <summary>
        /// The viv.params block, re-parsed into its own JsonData. GetIflytekData,
        /// GetRecommendHintsData and ReloadJRecommend all read it.
        /// </summary>
        public LitJson.JsonData JParams { get; set; }
        /// <summary>
        /// The iflytek block, taken from params.iflytek or from viv.iflytek. Most domain, action,
        /// text and UI-type decisions read from it.
        /// </summary>
        public LitJson.JsonData JIflytekData { get; set; }
        /// <summary>
        /// Root of the last parsed response. GetFailedUIType also writes uitype and message back
        /// into its viv node.
        /// </summary>
        public LitJson.JsonData JData { get; set; }
        /// <summary>
        /// The viv.vivdata block. It stays null when vivdata is absent or could not be parsed, and
        /// the UI-type methods treat null as a failure.
        /// </summary>
        public LitJson.JsonData JVivData { get; set; }

        public string strDomainName { get; set; }
        public string strDomainIcon { get; set; }
        public string strTextViewDomainIcon { get; set; }
        /// <summary>
        /// Taken from viv.session_id on each type-65535 message. It is "" when the field is
        /// missing.
        /// </summary>
        public string strKPISessionId { get; set; }

        /// <summary>
        /// Ordinal parsed from params.value of a Navigation domain with a TV_1 action. It is read
        /// after ParseData returns Select.
        /// </summary>
        public int nNumberTag { get; set; }
        /// <summary>
        /// Item string from a Navigation domain with a TV_3 or TV_14 action. It is read after
        /// ParseData returns PageOperation.
        /// </summary>
        public string pageOperation { get; set; }
        public bool bFarFieldVoice { get; set; }

        public string keyCodeFromBixManager { get; set; }
        /// <summary>
        /// One-shot switch: while true, the next type-65535 message is dropped as Unknown and the
        /// flag is reset to false.
        /// </summary>
        public bool bVIFOff { get; set; }

        /// <summary>
        /// Updated for every message that gets past the TTS-finish and session-state checks in
        /// ParseData.
        /// </summary>
        public DateTime lastMessageTime;

        public bool bIsIoTViewExisted { get; set; }

        /// <summary>
        /// Picks a display name from JVivData.head.match_from by substring, testing "dingdang"
        /// before "lab". It returns "" when neither matches, or when JVivData or the path is
        /// missing and the lookup throws.
        /// </summary>
        public string strCPName
        {
            get
            {
                try
                {
                    string vName = "";
                    if (JVivData["head"]["match_from"].ToString().Contains("dingdang"))
                    {
                        vName = Strings.CP_NAME_TENCENT_DINGDANG;
                    }
                    else if (JVivData["head"]["match_from"].ToString().Contains("lab"))
                    {
                        vName = Strings.CP_NAME_TENCENT_AILAB;
                    }
                    return vName;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.ToString());
                    return "";
                }
            }
        }

        /// <summary>
        /// The KPI session id starts as "" and the IoT-view flag as false. VoiceReasoning.Clear
        /// resets that helper's state.
        /// </summary>
        public DataManager()
        {
            this.strKPISessionId = "";
            this.bIsIoTViewExisted = false;
            VoiceReasoning.Clear();
        }

        public void Init()
        {
            Logger.Log("");
        }

        /// <summary>
        /// Drops every parsed block and domain string so nothing carries over from the previous
        /// message. The flags, nNumberTag, pageOperation and lastMessageTime are left as they are.
        /// </summary>
        public void Clear()
        {
            Logger.Log("");
            JRecommend = null;
            JParams = null;
            JIflytekData = null;
            JData = null;
            JVivData = null;

            strDomainName = "";
            strDomainIcon = "";
            strTextViewDomainIcon = "";
            strKPISessionId = "";
        }

        /// <summary>
        /// Classifies one raw response string. A "finishTTS" substring anywhere in it wins first.
        /// Types 1000 and 1001 only handle session-finished cleanup. Type 14 maps a client function
        /// call, and type 65535 fills the parsed blocks and usually returns ShowView. Any other
        /// type, and any exception thrown while parsing, gives Unknown.
        /// </summary>
        public CommonDefine.MessagePortEventType ParseData(string response)
        {
            Logger.Log(response);
            // Clears all parsed state before parsing, so the getters never mix data from two
            // messages.
            Instance.Clear();
            try
            {
                JData = LitJson.JsonMapper.ToObject(response);
                string type = "";
                if (JData != null && JData.ContainsKey("type"))
                {
                    type = JData["type"].ToString();
                }
                Logger.Log(type);
                
                // This test runs on the raw text before "type" is looked at, so any message
                // containing this substring ends up as TTSFinished.
                if (response.IndexOf("finishTTS") != -1)
                {
                    MessagePortManager.Instance.SendMsgToVCClientForIoT("finishTTS");
                    return CommonDefine.MessagePortEventType.TTSFinished;
                }
                else if (type == "1000" || type == "1001")
                {
                    // When a session ends, the home and search UI data are wiped. The method
                    // returns here, before the wakeup-flag event and the timestamp update below.
                    if (JData.ContainsKey("sSessionState"))
                    {
                        if (JData["sSessionState"].ContainsKey("state"))
                        {
                            string sSessionState = JData["sSessionState"]["state"].ToString();
                            Logger.Log("######### " + sSessionState);
                            
                            if (sSessionState == "finished")
                            {
                                HomeUiData.Instance.ClearData();
                                SearchUiData.Instance.ClearData();
                            }
                        }
                    }

                    return CommonDefine.MessagePortEventType.Unknown;
                }

                // Reached only by messages that are not TTS-finish or session-state types, and
                // this holds for every remaining type, including ones that end as Unknown.
                EventMediator.TriggerEvent(Events.EVENT_INIT_HANDLE_WAKEUP_FLAG, null);
                lastMessageTime = DateTime.Now;

                if (type == "14")
                {
                    // The path is checked first so the three-level index below cannot throw on a
                    // missing key.
                    if (IsContainsActionID())
                    {
                        string actionId = JData["viv"]["ClientFunctionCall"]["actionId"].ToString();
                        return GetVIV14EventType(actionId);
                    }
                    return CommonDefine.MessagePortEventType.Unknown;
                }
                else if (type == "65535")
                {
                    // Consumes the one-shot flag: exactly one type-65535 message is ignored after
                    // bVIFOff is set.
                    if(bVIFOff)
                    {
                        Logger.Log(bVIFOff.ToString());
                        bVIFOff = false;
                        return CommonDefine.MessagePortEventType.Unknown;
                    }

                    lastMessageTime = DateTime.Now;

                    GetKPISessionID();
                    // ShowView is returned without reading params or iflytek when vivdata is
                    // present but unparseable. JVivData is then null, so the UI-type methods fall
                    // back to the failure message.
                    if (!IsGetVIVDataSuccess())
                    {
                        return CommonDefine.MessagePortEventType.ShowView;
                    }
                    // The params path takes precedence. viv.iflytek is only used when there is no
                    // viv.params.
                    if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("params"))
                    {
                        JParams = LitJson.JsonMapper.ToObject(JData["viv"]["params"].ToString());
                        if (JParams != null)
                        {
                            GetIflytekData();
                            GetRecommendHintsData();
                        }

                        CommonDefine.MessagePortEventType eventType;
                        // A navigation selection or page operation ends parsing here and returns
                        // its own event type, so domain name and icon parsing is skipped for it.
                        if(IsNavigationData(out eventType))
                        {
                            return eventType;
                        }
                    }
                    else if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("iflytek"))
                    {
                        JIflytekData = LitJson.JsonMapper.ToObject(JData["viv"]["iflytek"].ToString());
                    }

                    // Domain name, icon and no-result hints are filled only when an iflytek block
                    // was found by either path.
                    if (JIflytekData != null)
                    {
                        UpdateNoResultRecommend();
                        ParseDomainNameAndIcon();
                    }
                    return CommonDefine.MessagePortEventType.ShowView;
                }
                return CommonDefine.MessagePortEventType.Unknown;
            }
            catch(Exception ex)
            {
                Logger.Log(ex.ToString());
                return CommonDefine.MessagePortEventType.Unknown;
            }
        }

        /// <summary>
        /// Checks the viv, ClientFunctionCall and actionId chain step by step so the later index
        /// into actionId is safe.
        /// </summary>
        private bool IsContainsActionID()
        {
            return JData.ContainsKey("viv") && JData["viv"].ContainsKey("ClientFunctionCall")
            && JData["viv"]["ClientFunctionCall"].ContainsKey("actionId");
        }

        /// <summary>
        /// Maps a type-14 actionId by substring. Voice-check and key-event calls give Unknown.
        /// Navigation and ordinal calls raise an event and give Unknown. Any other actionId counts
        /// as an app launch.
        /// </summary>
        private CommonDefine.MessagePortEventType GetVIV14EventType(string actionId)
        {
            if(actionId.Contains("CNVoiceCheck") || actionId.Contains("SendKeyEvent"))
            {
                Logger.Log("unknown");
                return CommonDefine.MessagePortEventType.Unknown;
            }
            else if (actionId.Contains("SendNavCommand"))
            {
                Logger.Log("SendNavCommand");
                // The command comes from the query string of argumentsJson.uri. For example, a uri
                // ending "?NavCommand=Up" gives "NavCommand=Up" after the split, and
                // ParseQueryString then yields "Up". A uri with no '?' throws here, and
                // ParseData's catch turns that into Unknown.
                string data = JsonMapper.ToObject(JData["viv"]["ClientFunctionCall"]["argumentsJson"].ToString())["uri"].ToString().Split('?')[1];
                string navCommmand = HttpUtility.ParseQueryString(data)["NavCommand"].ToString();
                Logger.Log("NavCommand:  " + navCommmand);
                EventMediator.TriggerEvent(Events.IOT_VOICE_NAVIGATION, navCommmand);
                return CommonDefine.MessagePortEventType.Unknown;
            }
            else if (actionId.Contains("SendOrdinalNumber"))
            {
                Logger.Log("SendOrdinalNumber");
                // Same extraction as the navigation case. A uri ending "?OrdinalNumber=3" raises
                // IOT_VOICE_SELECTION with the string "3".
                string data = JsonMapper.ToObject(JData["viv"]["ClientFunctionCall"]["argumentsJson"].ToString())["uri"].ToString().Split('?')[1];
                string ordinalNumber = HttpUtility.ParseQueryString(data)["OrdinalNumber"].ToString();
                Logger.Log("OrdinalNumber:  " + ordinalNumber);
                EventMediator.TriggerEvent(Events.IOT_VOICE_SELECTION, ordinalNumber);
                return CommonDefine.MessagePortEventType.Unknown;
            }
            return CommonDefine.MessagePortEventType.AppLaunched;
        }

        private void GetKPISessionID()
        {
            // Reset first so a message without session_id never keeps an older id.
            this.strKPISessionId = "";
            if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("session_id"))
            {
                this.strKPISessionId = JData["viv"]["session_id"].ToString();
            }
        }

        /// <summary>
        /// Returns false only when parsing vivdata throws IndexOutOfRangeException. A missing
        /// vivdata still counts as success, with JVivData left null from Clear. Any other exception
        /// reaches ParseData's catch.
        /// </summary>
        private bool IsGetVIVDataSuccess()
        {
            if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("vivdata"))
            {
                try
                {
                    JVivData = LitJson.JsonMapper.ToObject(JData["viv"]["vivdata"].ToString());
                }
                catch (IndexOutOfRangeException ex) //Invalid data
                {
                    Logger.Log(ex.ToString());
                    JVivData = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called only when JParams is not null. It leaves JIflytekData null when params has no
        /// iflytek key.
        /// </summary>
        private void GetIflytekData()
        {
            if (JParams.ContainsKey("iflytek"))
            {
                JIflytekData = LitJson.JsonMapper.ToObject(JParams["iflytek"].ToString());
            }
        }

        private void GetRecommendHintsData()
        {
            if (JParams.ContainsKey("recommend"))
            {
                JRecommend = LitJson.JsonMapper.ToObject(JParams["recommend"].ToString());
            }
        }

        /// <summary>
        /// Recognises Navigation-domain commands in the iflytek block. TV_1 with params.value is a
        /// selection, for example value "3" sets nNumberTag to 3. TV_3 or TV_14 with params.item is
        /// a page operation. A non-numeric value makes int.Parse throw, and ParseData returns
        /// Unknown.
        /// </summary>
        private bool IsNavigationData(out CommonDefine.MessagePortEventType type)
        {
            type = CommonDefine.MessagePortEventType.Unknown;
            if (JIflytekData != null && JIflytekData.ContainsKey("domain") && JIflytekData["domain"].ToString().Contains("Navigation"))
            {
                if (JIflytekData.ContainsKey("Action"))
                {
                    if (JIflytekData["Action"].ToString().Contains("TV_1")
                        && JIflytekData.ContainsKey("params") && JIflytekData["params"].ContainsKey("value"))
                    {
                        // The invariant culture keeps digit parsing independent of the device
                        // locale.
                        nNumberTag = int.Parse(JIflytekData["params"]["value"].ToString(), CultureInfo.InvariantCulture);
                        type = CommonDefine.MessagePortEventType.Select;
                        return true;
                    }
                    if (JIflytekData["Action"].ToString().Contains("TV_3")
                        || JIflytekData["Action"].ToString().Contains("TV_14"))
                    {
                        if (JIflytekData.ContainsKey("params") && JIflytekData["params"].ContainsKey("item"))
                        {
                            pageOperation = JIflytekData["params"]["item"].ToString();
                            type = CommonDefine.MessagePortEventType.PageOperation;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For a "no result" domain with recognised text of at least two characters, the
        /// recommendations are rebuilt from that text. Failures are only logged, so JRecommend
        /// keeps its params value.
        /// </summary>
        private void UpdateNoResultRecommend()
        {
            try
            {
                string domain = GetDomain();
                string asr = GetIflyTekASRText();
                if (domain.Contains("no result") && asr.Length > 1)
                {
                    JRecommend = GetRecommandHints(asr, "");
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Returns true when the recognised text has at least two characters and VoiceReasoning's
        /// search rules accept it. JRecommend is replaced by GetRecommandHints whenever the length
        /// test passes, even if the result is false.
        /// </summary>
        public bool IsHandleAsSearch(string asr, string sessionId)
        {
            try
            {
                if (asr.Length > 1)
                {
                    JRecommend = GetRecommandHints(asr, sessionId);
                    if (VoiceReasoning.CheckSearchRules())
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Prepares an object whose "list" is an empty JSON array for IntentClassify to fill. When
        /// classification fails, the current JRecommend is returned unchanged. A forbidden domain,
        /// or any exception, yields JsonMapper.ToObject("") instead of the hints.
        /// </summary>
        private LitJson.JsonData GetRecommandHints(string asr, string sessionId)
        {
            try
            {
                LitJson.JsonData jrecommend = new LitJson.JsonData();
                jrecommend["list"] = new LitJson.JsonData();
                // SetJsonType makes "list" an array from the start, so it serialises as an array
                // even if IntentClassify adds nothing.
                jrecommend["list"].SetJsonType(JsonType.Array);

                if(VoiceReasoning.IntentClassify(asr, jrecommend, sessionId))
                {
                    if(SystemManager.IsForbiddenDomain(VoiceReasoning.strDomainByTF))
                    {
                        return LitJson.JsonMapper.ToObject("");
                    }

                    return jrecommend;
                }

                return JRecommend;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return LitJson.JsonMapper.ToObject("");
            }
        }

        /// <summary>
        /// Throws, and so returns "", when JIflytekData is null or has no domain key.
        /// </summary>
        public string GetDomain()
        {
            try
            {
                return JIflytekData["domain"].ToString();
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Maps the iflytek Action tag to a weather layout by substring. For example, "Weather_3"
        /// gives "weather_week" and "Weather_5" gives "weather_future". An unmatched tag gives "",
        /// and a null JIflytekData is caught and also gives "".
        /// </summary>
        private string GetWeatherUiType()
        {
            try {
                string uitype = "";
                string actionTag = JIflytekData["Action"].ToString();
                if (actionTag.Contains("Weather_1"))
                {
                    uitype = "weather_today";
                }
                else if (actionTag.Contains("Weather_2"))
                {
                    uitype = "weather_special_moment";
                }
                else if (actionTag.Contains("Weather_3"))
                {
                    uitype = "weather_week";
                }
                else if (actionTag.Contains("Weather_4"))
                {
                    uitype = "weather_today";
                }
                else if (actionTag.Contains("Weather_5"))
                {
                    uitype = "weather_future";
                }
                else if (actionTag.Contains("Weather_6"))
                {
                    uitype = "weather_today";
                }
                else if (actionTag.Contains("Weather_8"))
                {
                    uitype = "weather_index";
                }
                else if (actionTag.Contains("Weather_7"))
                {
                    uitype = "weather_week";
                }
                return uitype;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Chooses one of the eight no-result responses at random. random.Next(8) returns 0 to 7,
        /// so every entry can be picked.
        /// </summary>
        public string GetFailedMsg()
        {
            ArrayList uiList = new ArrayList();
            uiList.Add(Strings.NO_RESULT_RESPONSE_1);
            uiList.Add(Strings.NO_RESULT_RESPONSE_2);
            uiList.Add(Strings.NO_RESULT_RESPONSE_3);
            uiList.Add(Strings.NO_RESULT_RESPONSE_4);
            uiList.Add(Strings.NO_RESULT_RESPONSE_5);
            uiList.Add(Strings.NO_RESULT_RESPONSE_6);
            uiList.Add(Strings.NO_RESULT_RESPONSE_7);
            uiList.Add(Strings.NO_RESULT_RESPONSE_8);
            Random random = new Random(); 
            return uiList[random.Next(uiList.Count)].ToString();
        }

        /// <summary>
        /// True when vivdata has no non-empty content_info.template_rsp.result array. A null
        /// JVivData or a type error is caught and also counts as empty.
        /// </summary>
        private bool IsEmptyTencentResult()
        {
            try
            {
                if (JVivData.ContainsKey("content_info") && JVivData["content_info"].ContainsKey("template_rsp")
                     && JVivData["content_info"]["template_rsp"].ContainsKey("result") && JVivData["content_info"]["template_rsp"]["result"].Count > 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return true;
            }
        }

        /// <summary>
        /// Turns the current message into a failure message. viv.uitype becomes "message", a random
        /// no-result text is stored in viv.message and in the iflytek text when that block exists,
        /// and the recommendations are reset. If JData has no viv node the write throws and "" is
        /// returned.
        /// </summary>
        public string GetFailedUIType()
        {
            try
            {
                JData["viv"]["uitype"] = "message";
                JData["viv"]["message"] = GetFailedMsg();
                if (JIflytekData != null)
                {
                    // Throws, and the method returns "", when JIflytekData exists but has no
                    // params object.
                    JIflytekData["params"]["text"] = GetFailedMsg();
                }
                JRecommend = LitJson.JsonMapper.ToObject("");
                return "message";
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Maps viv.uitype to the layout name the views use. For example, "chooser" becomes
        /// "reset", "tools" becomes "utility", and any type containing "weather" is resolved by
        /// action. Unlisted types, and exceptions from the helpers, give "".
        /// </summary>
        public string GetUiType()
        {
            try
            {
                string dataUIType = GetDataUIType();
                string uitype = "";
                if (dataUIType == "message")
                {
                    uitype = "message";
                }
                else if (dataUIType == "textandimage")
                {
                    uitype = GetTextAndImageUIType();
                }
                else if (dataUIType == "qna")
                {
                    uitype = GetQnAUIType();
                }
                else if (dataUIType == "chooser")
                {
                    uitype = "reset";
                }
                else if (dataUIType == "iot")
                {
                    uitype = "iot";
                }
                else if (dataUIType == "sso")
                {
                    uitype = "sso";
                }
                else if (dataUIType == "source")
                {
                    uitype = "source";
                }
                else if (dataUIType == "tools")
                {
                    uitype = "utility";
                }
                else if (dataUIType.Contains("weather"))
                {
                    uitype = GetWeatherUiType();
                }
                Logger.Log(uitype);
                return uitype;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Returns "" when viv or viv.uitype is missing. GetUiType then treats it as an unlisted
        /// type.
        /// </summary>
        private string GetDataUIType()
        {
            string type = "";
            if (JData.ContainsKey("viv") && JData["viv"].ContainsKey("uitype"))
            {
                type = JData["viv"]["uitype"].ToString();
            }
            Logger.Log(type);
            return type;
        }

        /// <summary>
        /// Resolves a text-and-image response in order. Missing vivdata fails. No intent means
        /// plain text. Utility domains need a non-empty operation. Text domains stay text. An empty
        /// result list fails. Only then do the ticket and restaurant operations pick their own
        /// layouts, and any other operation stays "text".
        /// </summary>
        private string GetTextAndImageUIType()
        {
            string uitype = "text";
            if (null == JVivData)
            {
                Logger.Log("");
                strDomainName = "";
                strDomainIcon = "";
                JRecommend = null;
                return GetFailedUIType();
            }
            if (!JVivData.ContainsKey("intent"))
            {
                Logger.Log("iflytek chat");
                return uitype;
            }
            // Throws when JIflytekData is null, and GetUiType turns that into "".
            string strIflyekDomain = JIflytekData["domain"].ToString();
            if (IsUtilityUIType(strIflyekDomain))
            {
                if (JVivData["intent"]["operation"].ToString() == "")
                {
                    return GetFailedUIType();
                }
                else
                {
                    uitype = "utility";
                }
                return uitype;
            }
            if (IsTextUIType(strIflyekDomain))
            {
                return "text";
            }

            if(IsEmptyTencentResult())
            {
                return GetFailedUIType();
            }

            string strOperation = JVivData["intent"]["operation"].ToString();
            if (strOperation == "FLIGHT_TICKET")
            {
                uitype = "flight_ticket";
            }
            else if (strOperation == "TRAIN_TICKET")
            {
                uitype = "train_ticket";
            }
            else if (strOperation == "RESTAURANT_SEARCH")
            {
                // Indexing result[0] is safe because IsEmptyTencentResult has already confirmed
                // the array has at least one entry. An empty title switches to the failure
                // message.
                if (JVivData["content_info"]["template_rsp"]["result"][0]["title"]["text"].ToString() != "")
                {
                    uitype = "restaurant";
                }
                else
                {
                    uitype = GetFailedUIType();
                }
            }
            Logger.Log(uitype);
            return uitype;
        }

        /// <summary>
        /// The domain test comes first. Otherwise the vivdata intent operation decides, and callers
        /// must ensure JVivData has an intent, as GetTextAndImageUIType does before calling.
        /// </summary>
        private bool IsTextUIType(string strIflyekDomain)
        {
            if (strIflyekDomain.Contains("Constellation"))
            {
                return true;
            }
            string strOperation = JVivData["intent"]["operation"].ToString();
            if (strOperation == "CHAT" || strOperation == "TRANSLATE" || strOperation == "MARKET")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For qna data, utility domains and restaurant domains get their own layouts and
        /// everything else is "text". A null JVivData gives the failure message.
        /// </summary>
        private string GetQnAUIType()
        {
            string uitype = "";
            if (null == JVivData)
            {
                Logger.Log("");
                strDomainName = "";
                strDomainIcon = "";
                JRecommend = null;
                return GetFailedUIType();
            }
            string strIflyekDomain = JIflytekData["domain"].ToString();
            if (IsUtilityUIType(strIflyekDomain))
            {
                uitype = "utility";
            }
            else if (strIflyekDomain.Contains("LifeService_Restaurant"))
            {
                uitype = "restaurant";
            }
            else
            {
                uitype = "text";
            }
            return uitype;
        }

        /// <summary>
        /// Substring test shared by both UI-type resolvers. For example, a domain
        /// "Utility_Calculator_X" matches.
        /// </summary>
        private bool IsUtilityUIType(string strIflyekDomain)
        {
            if (strIflyekDomain.Contains("Utility_Unitconvert") ||
                strIflyekDomain.Contains("Utility_Exchangerate") ||
                strIflyekDomain.Contains("Utility_Translation") ||
                strIflyekDomain.Contains("Calendar") ||
                strIflyekDomain.Contains("Stock") ||
                strIflyekDomain.Contains("Clock") ||
                strIflyekDomain.Contains("Utility_Calculator"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns viv.message, which may have been replaced by GetFailedUIType. It gives "" when
        /// the path is missing.
        /// </summary>
        public string GetMessage()
        {
            try
            {
                return JData["viv"]["message"].ToString();
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Reads params.text from the iflytek block, which GetFailedUIType may have overwritten
        /// with a failure text.
        /// </summary>
        public string GetIflyTekChatMessage()
        {
            try
            {
                string message = JIflytekData["params"]["text"].ToString();
                return message;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Reads the same iflytek "text" field as GetIflyTekASRText.
        /// </summary>
        public string GetIflyTekChatTitle()
        {
            try
            {
                return JIflytekData["text"].ToString();
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        public string GetIflyTekASRText()
        {
            try
            {
                return JIflytekData["text"].ToString();
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return "";
            }
        }

        public LitJson.JsonData GetRecommend()
        {
            return JRecommend;
        }

        /// <summary>
        /// Restores the hints from params.recommend after GetRecommandHints or a failure message
        /// has replaced them. Nothing changes when there are no params or no recommend key.
        /// </summary>
        public void ReloadJRecommend()
        {
            try
            {
                if (JParams != null && JParams.ContainsKey("recommend"))
                {
                    JRecommend = LitJson.JsonMapper.ToObject(JParams["recommend"].ToString());
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Sets the domain header name and icon from the iflytek domain by substring, checked top
        /// to bottom. Order matters: "VoiceChat" is tested before "Voice", and
        /// "LifeService_Restaurant" before "LifeService". Unmatched domains go to the QnA mapping.
        /// Exceptions are logged and leave whatever was set so far.
        /// </summary>
        private void ParseDomainNameAndIcon()
        {
            try
            {
                string strIflyekDomain = JIflytekData["domain"].ToString();

                // Default text-view icon. Only some branches below replace it.
                strTextViewDomainIcon = QAIcons.QA_ICON_BAIKE_KNOWLEDGE;
                Logger.Log(strIflyekDomain);

                if (strIflyekDomain.Contains("no result"))
                {
                    strDomainName = "";
                    strDomainIcon = "";
                }
                else if (strIflyekDomain.Contains("Setting"))
                {
                    strDomainName = Strings.DOMAIN_NAME_SETTING;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_SETTING;
                }
                else if (strIflyekDomain.Contains("TVControl"))
                {
                    strDomainName = Strings.DOMAIN_NAME_TVCONTROL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_TVCONTROL;
                }
                else if (strIflyekDomain.Contains("IoT"))
                {
                    GetIOTDomainIconAndName();
                }
                else if (strIflyekDomain.Contains("VoiceChat"))
                {
                    strDomainName = Strings.DOMAIN_NAME_CHAT;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_CHAT;
                }
                else if (strIflyekDomain.Contains("QuavilorAccount"))
                {
                    strDomainName = Strings.DOMAIN_NAME_QUAVILORACCOUNT;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_QUAVILORACCOUNT;
                }
                else if (strIflyekDomain.Contains("Weather"))
                {
                    strDomainName = Strings.DOMAIN_NAME_WEATHER;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_WEATHER;
                }
                else if (strIflyekDomain.Contains("Accessibility"))
                {
                    strDomainName = Strings.DOMAIN_NAME_ACCESSIBILITY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_ACCESSIBILITY;
                }
                else if (strIflyekDomain.Contains("Ambient"))
                {
                    strDomainName = Strings.DOMAIN_NAME_AMBIENTMODE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_AMBIENTMODE;
                }
                else if (strIflyekDomain.Contains("Gallery"))
                {
                    strDomainName = Strings.DOMAIN_NAME_GALLARY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_GALLARY;
                }
                else if (strIflyekDomain.Contains("MediaControl"))
                {
                    strDomainName = Strings.DOMAIN_NAME_MEDIACONTROL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MEDIACONTROL;
                }
                else if (strIflyekDomain.Contains("Launcher"))
                {
                    strDomainName = Strings.DOMAIN_NAME_DEEPLINKING;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_DEEPLINKING;
                }
                else if (strIflyekDomain.Contains("Search"))
                {
                    GetSearchDomainIconAndName();
                }
                else if (strIflyekDomain.Contains("TVChannel"))
                {
                    strDomainName = Strings.DOMAIN_NAME_TVCHANNEL;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_TVCHANNEL;
                }
                else if (strIflyekDomain.Contains("Voice"))
                {
                    strDomainName = Strings.DOMAIN_NAME_BIXBY;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_BIXBY;
                }
                else if (strIflyekDomain.Contains("LifeService_Restaurant"))
                {
                    strDomainName = Strings.DOMAIN_NAME_LIFESERVICE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_LIFESERVICE;
                }
                else if (strIflyekDomain.Contains("LifeService"))
                {
                    strDomainName = Strings.DOMAIN_NAME_LIFESERVICE;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_LIFESERVICE;
                    strTextViewDomainIcon = QAIcons.QA_ICON_LIFESERVICE;
                }
                else if (strIflyekDomain.Contains("Fitness"))
                {
                    strDomainName = Strings.DOMAIN_NAME_FITNESS;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FITNESS;
                    strTextViewDomainIcon = QAIcons.QA_ICON_KEEP;
                }
                else if (strIflyekDomain.Contains("FM"))
                {
                    strDomainName = Strings.DOMAIN_NAME_FM;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FM;
                    strTextViewDomainIcon = QAIcons.QA_ICON_FM;
                }
                else if (strIflyekDomain.Contains("MusicPlayback"))
                {
                    strDomainName = Strings.DOMAIN_NAME_MUSIC;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MUSIC;
                }
                else if (strIflyekDomain.Contains("Baike_Recipe"))
                {
                    strDomainName = Strings.DOMAIN_NAME_FOOD;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_FOOD;
                    strTextViewDomainIcon = QAIcons.QA_ICON_DIETARY;
                }
                else if (strIflyekDomain.Contains("MultiView"))
                {
                    strDomainName = Strings.DOMAIN_NAME_MULTIVIEW;
                    strDomainIcon = DomainIcons.ICON_DOMAIN_MULTIVIEW;
                }
                else
                {
                    GetQnADomainIconAndName(strIflyekDomain);
                }
                Logger.Log(strDomainName);
                Logger.Log(strDomainIcon);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }
        /// <summary>
        /// Search domains default to the search header. Actions Search_TV_10, 11 and 13 show the
        /// QnA header instead.
        /// </summary>
        private void GetSearchDomainIconAndName()
        {
            strDomainName = Strings.DOMAIN_NAME_SEARCH;
            strDomainIcon = DomainIcons.ICON_DOMAIN_SEARCH;
            string actionTag = JIflytekData["Action"].ToString();
            if (actionTag.Contains("Search_TV_10") || actionTag.Contains("Search_TV_11") || actionTag.Contains("Search_TV_13"))
            {
                strDomainName = Strings.DOMAIN_NAME_QNA;
                strDomainIcon = DomainIcons.ICON_DOMAIN_QNA;
            }
        }

        /// <summary>
        /// IoT header, switched by the iot_app setting read from vconf. If that value is not
        /// parseable JSON, the exception reaches ParseDomainNameAndIcon's catch and the plain IoT
        /// name and icon set first remain.
        /// </summary>
        private void GetIOTDomainIconAndName()
        {
            strDomainName = Strings.DOMAIN_NAME_IOT;
            strDomainIcon = DomainIcons.ICON_DOMAIN_IOT;
            string strIoTApp = Vconf.GetString("db/cnmedia/iot_app");
            Logger.Log("IOTVconf : " + strIoTApp);
            LitJson.JsonData appAbb = LitJson.JsonMapper.ToObject(strIoTApp);
            // The override applies only when the stored JSON has iot_app equal to "JD". Other
            // values keep the plain IoT header.
            if (null != appAbb && appAbb.ContainsKey("iot_app") && appAbb["iot_app"].ToString() == "JD")
            {
                strDomainName = Strings.DOMAIN_NAME_JDIOT;
                strDomainIcon = DomainIcons.ICON_DOMAIN_JDIOT;
            }
        }

        /// <summary>
        /// Fallback for domains no earlier branch matched. It starts from the QnA header and
        /// refines it for utility, calendar, clock, constellation and encyclopedia domains. Any
        /// other domain keeps QnA with the default text-view icon.
        /// </summary>
        private void GetQnADomainIconAndName(string strIflyekDomain)
        {
            strDomainName = Strings.DOMAIN_NAME_QNA;
            strDomainIcon = DomainIcons.ICON_DOMAIN_QNA;
            if (strIflyekDomain.Contains("Utility_Calculator"))
            {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_CALCULATOR;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UTILITY;
            }
            else if (strIflyekDomain.Contains("Utility_Unitconvert"))
            {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_UNITCONVERT;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UTILITY;
            }
            else if (strIflyekDomain.Contains("Utility_Exchangerate"))
            {
                strDomainName = Strings.DOMAIN_NAME_UTILITY_EXCHANGE;
                strDomainIcon = DomainIcons.ICON_DOMAIN_UTILITY;
                strTextViewDomainIcon = QAIcons.QA_ICON_UNITCONV;
            }
            else if (strIflyekDomain.Contains("Utility_Translation"))
            {
                strDomainName = Strings.DOMAIN_NAME_TRANSLATE;
                strDomainIcon = DomainIcons.ICON_DOMAIN_TRANSLATE;
                strTextViewDomainIcon = QAIcons.QA_ICON_TRANSLATE;
            }
            else if (strIflyekDomain.Contains("Calendar"))
            {
                strDomainName = Strings.DOMAIN_NAME_CALENDAR;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CALENDAR;
                strTextViewDomainIcon = QAIcons.QA_ICON_CALENDAR;
            }
            else if (strIflyekDomain.Contains("Clock"))
            {
                strDomainName = Strings.DOMAIN_NAME_CLOCK;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CLOCK;
                strTextViewDomainIcon = QAIcons.QA_ICON_CLOCK;
            }
            else if (strIflyekDomain.Contains("Constellation"))
            {
                strDomainName = Strings.DOMAIN_NAME_CONSTELLATION;
                strDomainIcon = DomainIcons.ICON_DOMAIN_CONSTELLATION;
                strTextViewDomainIcon = QAIcons.QA_ICON_CONSTELLATION;
            }
            else if (strIflyekDomain.Contains("Baike") || strIflyekDomain.Contains("Celebrity"))
            {
                strDomainName = Strings.DOMAIN_NAME_ENCYCLOPEDIA;
                strDomainIcon = DomainIcons.ICON_DOMAIN_ENCYCLOPEDIA;
            }
        }
    }
}
