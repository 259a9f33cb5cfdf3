/*
 * Turns a clicked search result into a launch of another application, a channel tune or a detail
 * view. LaunchSearchItem is the entry point. It records the current keyword as recent, dispatches
 * on the model's type string, and then updates AOV window state and the launchFromAOV flag.
 * Installed web apps are started with FunctionProvider.LaunchWebAppWithWAS and a deeplink payload
 * from MakePayload or MakeYouTubePayloadWithContentID; apps that are not installed go to
 * LaunchStoreDetail instead. USB media goes to the static Play* helpers, which build AppControl
 * extras for the player apps. The class keeps no mutable state of its own; it reads and writes
 * flags on StateMachine and is used through the shared Instance.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Uix.VoiceControl;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Service.CommonSearch.CommonDefine;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Holds no fields besides the constants and Instance, so every call works only from its
    /// arguments and from shared singletons such as FunctionProvider, StateMachine and Tuning.
    /// </summary>
    internal class RunDetail
    {
        public static readonly RunDetail Instance = new RunDetail();
        /// <summary>
        /// SOURCE_TYPE_USB is the value PlayPhoto and PlayVideo send as source_type. Both also
        /// check it before adding device_type=USB.
        /// </summary>
        public const string SOURCE_TYPE_USB = "SOURCE_MSC";
        public const string SOURCE_TYPE_DLNA = "SOURCE_DLNA";
        public const string SOURCE_TYPE_PTP = "SOURCE_PTP";
        /// <summary>
        /// Target application of the AppControl request sent by PlayPhoto.
        /// </summary>
        public const string APP_ID_PHOTO_PLAYER = "org.tizen.mycontent-photo-player-tv";
        /// <summary>
        /// PlayPhoto sends CONTENT_TYPE_IMAGE as content_type and PlayVideo sends
        /// CONTENT_TYPE_VIDEO.
        /// </summary>
        public const string CONTENT_TYPE_FOLDER = "CONTENT-FOLDER";
        public const string CONTENT_TYPE_IMAGE = "CONTENT-IMAGE";
        public const string CONTENT_TYPE_MUSIC = "CONTENT-MUSIC";
        public const string CONTENT_TYPE_VIDEO = "CONTENT-VIDEO";
        public const string CONTENT_TYPE_PVR = "CONTENT-PVR";
        /// <summary>
        /// Target application of the AppControl request sent by PlayVideo.
        /// </summary>
        public const string APP_ID_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";
        /// <summary>
        /// Target application of the AppControl request sent by PlayMusic.
        /// </summary>
        public const string APP_ID_MUSIC_PLAYER = "com.quavilor.tv.mycontents";
		
        /// <summary>
        /// Opens the store app on the detail page for appID through AUL. Sub_Menu=detail selects
        /// the page, widget_id names the app to show, and __K_RELOCATE_BELOW carries the caller ID.
        /// LaunchApp and LaunchAppWithPayLoad call this as their fallback when the app is not
        /// installed. appID is passed on without any check for null or empty.
        /// </summary>
        public void LaunchStoreDetail(string appID)
        {
            #region Standards Issues
            SearchLogger.Log($"-----appID: {appID}, callerID:{CommonFunction.GetCallerID()}");
            SearchLogger.Log("----- deeplink store detail");

            var param = new Dictionary<string, string>();

            param.Add("Sub_Menu", "detail");
            param.Add("widget_id", appID);
            param.Add("__K_RELOCATE_BELOW", CommonFunction.GetCallerID());

            FunctionProvider.Instance.LaunchAppWithAul(CommonFunction.GetStoreAppName(), param);
            #endregion
        }

        /// <summary>
        /// Returns true only when the sync state can be read and equals SyncComplete. A failed read
        /// returns false and shows nothing. A sync that is still running also returns false, but
        /// shows the app_sync_not_completed popup first, so callers need not show their own
        /// message.
        /// </summary>
        private bool TvSyncIsComplete()
        {
            #region Standards Issues
            bool getState = FunctionProvider.Instance.GetTvSyncState(out WASDBSyncState state);
            if(!getState)
            {
                return false;
            }

            if(state == WASDBSyncState.SyncComplete)
            {
                SearchLogger.Log("-----App sync complete");
                return true;
            }
            else
            {
                SearchLogger.Log("-----App sync now , please wait...");
                PopupManager.Instance.CreatePopup("app_sync_not_completed", "");
                return false;
            }
            #endregion
        }
        /// <summary>
        /// Launches an installed app by ID, or opens its store detail page when it is not
        /// installed. The sync check runs first. While sync is incomplete, neither the installed
        /// check nor the store fallback happens; the user sees only the popup raised by
        /// TvSyncIsComplete.
        /// </summary>
        public void LaunchApp(string appID) 
        { 
            #region Standards Issues
            SearchLogger.Log("-----");

            // One fixed app ID is rewritten to another before any check runs. The installed check,
            // the launch and the store fallback all use the replacement. LaunchAppWithPayLoad
            // accepts both IDs as given.
            if(appID == "3201512006785")
            {
                SearchLogger.Log("-----server not update to new AMAZON APP ID, hard code for change amazon appid to new one");
                appID = "3201910019365";
            }
			
            if(!TvSyncIsComplete())
            {
                SearchLogger.Log("-----app sync not completed, show error popup");
                return;
            }

            // Exceptions from the installed check or the launch are logged and swallowed, so the
            // caller gets no sign of failure.
            try
            {
                bool isAppInstalled = FunctionProvider.Instance.AppIsInstalled(appID.ToString());
                if (isAppInstalled)
                {
                    SearchLogger.Log("-----App Is Installed");
                    // Launched with an empty payload and the "default" launch type, not the
                    // deeplink type used by the other launch methods in this class.
                    FunctionProvider.Instance.LaunchWebAppWithWAS(appID, CommonFunction.GetSearchAllAppName(), "", "default");
                }
                else
                {
                    SearchLogger.Log("-----App Is Not Installed");
                    this.LaunchStoreDetail(appID);
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
            #endregion
        }
		
         /// <summary>
         /// Builds a search deeplink for the app ID 111299001912 and launches that app with it. The
         /// payload is a metadata value read for that app followed by param. intent is used only
         /// when the metadata value contains "vq". The payload is a plain concatenated string, not
         /// JSON.
         /// </summary>
         public void LaunchSearchPageDeeplinkForYoutube(string utterance, string param, string intent = "")
        {
            #region Standards Issues
			SearchLogger.Log($"");
			string metaTag = FunctionProvider.Instance.GetMetadataKey("http://quavilor.com/tv/metadata/launch_search_vq.link", "111299001912");
			
			SearchLogger.Log($"-----metaTag : {metaTag}");
			string payload = "";
			// In the "vq" branch, &launch=internalvoice in param is first swapped for
			// &launch=voice through ReplaceString. The payload is then metaTag + param, plus
			// "&va=" + intent when intent is not empty; for example, intent "play" adds
			// "&va=play". In the other branch metaTag and param are joined unchanged and intent is
			// ignored.
			if(metaTag.Contains("vq"))
			{
				param = FunctionProvider.Instance.ReplaceString(param, "&launch=internalvoice", "&launch=voice");
				payload += metaTag;
				payload += param;
				if(intent != "")
				{
					payload += "&va=";
					payload += intent;
				}
			}
			else
			{
				payload += metaTag;
				payload += param;
			}
			
			SearchLogger.Log($"-----strPayLoad[{payload}]");
			
            // The deeplink is sent with the search-all app name as caller, whichever branch built
            // the payload.
            FunctionProvider.Instance.LaunchWebAppWithWAS("111299001912", CommonFunction.GetSearchAllAppName(), payload, FunctionProvider.LAUNCHTYPE_DEEPLINK);
			#endregion
        }
		
		/// <summary>
		/// Wraps param as the string value of a single "values" key in a JSON object and deeplinks
		/// into appId with it. The caller name is passed through as given. Unlike
		/// LaunchAppWithPayLoad, this does no installed check and has no store fallback.
		/// </summary>
		public void LaunchSearchPageDeeplinkForWebApp(string param, string appId, string caller)
		{
			SearchLogger.Log($"appid = {appId} caller = {caller}");

			var ss = new Dictionary<string, object>()
			{
				["values"] = param
			}.ToSafeJsonElement().ToPrettyJsonString();

			SearchLogger.Log($"payLoad = {ss.ToString()}");

			FunctionProvider.Instance.LaunchWebAppWithWAS(appId, caller, ss, FunctionProvider.LAUNCHTYPE_DEEPLINK);
		}

        /// <summary>
        /// Sends url to the browser app as the AppControl URI. The four extras are added only when
        /// ExtraData is non-null. The method always returns true: SendLaunchRequest reports failure
        /// by throwing, and nothing here catches it.
        /// </summary>
        public bool LaunchWebBrowser(string url)
        {
            SearchLogger.Log($"-----url[{url}]");
            SearchLogger.Log("-----launch webbrowser");
            AppControl appControl = new AppControl();
            appControl.ApplicationId = "org.tizen.browser";
            appControl.Uri = url;
            if (appControl.ExtraData != null)
            {
                appControl.ExtraData.Add("launchType", "Volt");
                appControl.ExtraData.Add("AppUserType", "Yes");
                appControl.ExtraData.Add("SignalUseType", "No");
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", CommonFunction.GetEdenAppName());
            }
            AppControl.SendLaunchRequest(appControl);
            return true;
        }

        /// <summary>
        /// Builds the JSON deeplink payload for a downloadable app. The app's search.format
        /// metadata, if present, is a template in which %%CONTENT_ID%% is replaced by the content
        /// ID; without it, the raw content ID is used. Example: template
        /// "id=%%CONTENT_ID%%&amp;from=search" with content ID "42" gives {"values":
        /// "id=42&amp;from=search"}, and no template gives {"values": "42"}.
        /// </summary>
        public static string MakePayload(string input_appId, string input_contentId)
        {
            string META_KEY_DEEP_LINK = "%%CONTENT_ID%%";
            // The app is looked up in AppDB first, and the ApplicationInfo is built from the AppId
            // stored there.
            ApplicationInfo appInfo = new ApplicationInfo(new AppDB().GetDownloadableApp(input_appId)?.AppId);
            string appIdSpecialLink = null;
            appInfo.Metadata.TryGetValue("http://quavilor.com/tv/metadata/search.format", out appIdSpecialLink);
            // A metadata key that is missing or empty both fall back to the raw content ID.
            if (string.IsNullOrEmpty(appIdSpecialLink))
            {
                appIdSpecialLink = input_contentId;
            }
            else
            {
                appIdSpecialLink = appIdSpecialLink.Replace(META_KEY_DEEP_LINK, input_contentId);
            }
            
            var ps = new Dictionary<string, object>()
            {
                ["values"] = appIdSpecialLink,
            };
            string param = ps.ToSafeJsonElement().ToPrettyJsonString();
            SearchLogger.Log(param);
            // Released once the template has been read, because nothing after this point needs it.
            appInfo.Dispose();
            return param;
        }

        /// <summary>
        /// Deeplinks into an installed app, or opens its store page when it is not installed. The
        /// payload depends on the app ID. The two IDs also known to LaunchApp get a JSON value
        /// "--deepLinkParameter=#type/contentID". 111299001912 gets the plain string from
        /// MakeYouTubePayloadWithContentID, and every other app gets MakePayload's JSON. A null or
        /// empty contentID sends an empty payload, still with the deeplink launch type. No TV sync
        /// check is done here.
        /// </summary>
        public void LaunchAppWithPayLoad(string appID, string contentID, string type = "")
        {
            #region Standards Issues
            SearchLogger.Log($"appid = {appID}, contentid = {contentID}, type = {type}");

            if (!FunctionProvider.Instance.AppIsInstalled(appID))
            {
                SearchLogger.Log($"appid:{appID} has not been installed!");
                LaunchStoreDetail(appID);
                return;
            }
            SearchLogger.Log($"appid:{appID} has been installed!");
            string payload = string.Empty;

            if(contentID != "" && contentID != null)
            {
                // Example: type "movie" and contentID "B01" give the value
                // "--deepLinkParameter=#movie/B01". With the default empty type it becomes
                // "--deepLinkParameter=#/B01".
                if("3201910019365" == appID || appID == "3201512006785")
                {
                    SearchLogger.Log("it is amazon type");
                    payload = new Dictionary<string, object>()
                    {
                    
                        ["values"] = $"--deepLinkParameter=#{type}/{contentID}",
                    }.ToSafeJsonElement().ToPrettyJsonString();
                }
				else if("111299001912" == appID)
				{
					payload = MakeYouTubePayloadWithContentID(contentID);	
				}
                else
                {
                    payload = MakePayload(appID, contentID).ToString();
                }
                SearchLogger.Log($"deeplink param = {payload.ToString()}");
            }
            FunctionProvider.Instance.LaunchWebAppWithWAS(appID, CommonFunction.GetSearchAllAppName(), payload, FunctionProvider.LAUNCHTYPE_DEEPLINK);
            #endregion
        }

        /// <summary>
        /// Joins a metadata value read for app 111299001912 with the content ID. For a voice query
        /// it also adds &amp;launch_tag=voice. Example: for metadata value M and contentID "abc",
        /// the result is M + "abc", or M + "abc&amp;launch_tag=voice" when the query was spoken.
        /// This uses a different metadata key from LaunchSearchPageDeeplinkForYoutube, and its
        /// result is a plain string rather than JSON.
        /// </summary>
        public string MakeYouTubePayloadWithContentID(string contentID)
        {
			SearchLogger.Log($"-----");
			string metaTag = FunctionProvider.Instance.GetMetadataKey("http://quavilor.com/tv/metadata/launch_search_v.link", "111299001912");			
			SearchLogger.Log($"-----metaTag[{metaTag}]");
			SearchLogger.Log($"-----contentID[{contentID}]");
			
			string payload = "";
			payload += metaTag;
			payload += contentID;
			if(StateMachine.SearchQueryState.isVoiceQuery)
			{
				payload += "&launch_tag=voice";
			}
			
			SearchLogger.Log($"-----strPayLoad[{payload}]");	
			
			return payload;
        }

        /// <summary>
        /// Handles a click on a search result. It saves the keyword, dispatches on model.type, and
        /// then runs the AOV handling. A type string with no case launches nothing, but the keyword
        /// is still saved and the AOV steps still run. isLaunchWithoutPopup becomes true only on
        /// the two paths that tune a channel directly.
        /// </summary>
        public void LaunchSearchItem(BaseModel model)
        { 
            bool isLaunchWithoutPopup = false;
            SearchLogger.Log($"-----CLICKED ITEM TYPE[{model.type}]");
            SearchLogger.Log($"commonsearch version :{FunctionProvider.Instance.GetCommonSearchVer()}");

            // The trimmed keyword is recorded before dispatch, so it is saved even when the chosen
            // case launches nothing.
            RecentKeywordCollection.Instance.AddKeyword(StateMachine.EntryViewState.inputKeyword.Trim());

            switch (model.type) 
            {
                case "app": //app
                    // If model is not an AppsModel, ?. yields null and the comparison is false, so
                    // the else branch logs instead of launching.
                    if ((model as AppsModel)?.appID.Length > 0)
                    {
                        SearchLogger.Log("-----start launch apps");
                        LaunchApp((model as AppsModel)?.appID);
                    }
                    else
                    {
                        SearchLogger.Log("-----appID is null");
                    }
                    break;
                case "youtube": //youtube
                    // contentID and targetLink must both be non-empty. targetLink is passed as the
                    // app ID with no type, so LaunchAppWithPayLoad chooses the payload format from
                    // that ID.
                    if ((model as VideoModel)?.contentID.Length > 0 && (model as VideoModel)?.targetLink.Length > 0)
                    {
                        SearchLogger.Log("-----start launch youtube");
                        LaunchAppWithPayLoad((model as VideoModel)?.targetLink, (model as VideoModel)?.contentID);
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!! contentID or targetLink is null !!!");
                    }
                    break;
                case "umd_channel": //live tv, need to check availablity
                    var channel = model as ChannelModel;
                    if (channel == null) break;
                    SearchLogger.I("-----time now : " + TimeMgr.GetCurUtcTimestamp());
                    SearchLogger.I("-----time sta : " + TimeMgr.ConvertStringToUTCTime(channel.startTime));
                    SearchLogger.I("-----time end : " + TimeMgr.ConvertStringToUTCTime(channel.endTime));

                    // A programme whose start time is still in the future is only logged, not
                    // tuned. Once the current UTC timestamp reaches the start time, the channel is
                    // tuned from the raw data. The end time is logged but not compared.
                    if ( TimeMgr.GetCurUtcTimestamp() < TimeMgr.ConvertStringToUTCTime(channel.startTime) )
                    {
                        SearchLogger.Log("time now : "+ TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                        SearchLogger.Log("time start : " + channel.startTime);
                    }
                    else
                    {
                        SearchLogger.Log("-----on air channel -> tune");
                        Tuning.Instance.TuneUMDChannel(model.rawData);

                        // Records that a tune happened, so the AOV branch below does not send the
                        // normal-open event.
                        isLaunchWithoutPopup = true;
                    }
                    break;

                case "vc": //SMR3.0 program
                    // The channel number is read from rawData vc_channel and passed straight to
                    // the tuner.
                    Tuning.Instance.TuneVcChannel((string)model.rawData["vc_channel"]["number"]);
                    break;

                case "vc_tvod": //SMR3.0 program
                    try
                    {
                        // COMMONSEARCH_EXIT closes search only when the deeplink returns exactly
                        // "success"; any other result leaves search open. Exceptions, including
                        // failed casts of the rawData fields, are logged and swallowed.
                        if(Tuning.Instance.DeeplinkVcTvodChannel((string)model.rawData["vc_channel"]["number"], (string)model.rawData["vc_channel"]["provider_id"], (string)model.rawData["vc_channel"]["service_id"], model.title) 
                            == "success")
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                        }
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e);
                    }
                    break;
                case "umd_movie": //program
                case "umd_show":
                    {
                        var program = model as ProgramModel;
                        if(program == null) break;

                        // Deeplinks into the content provider when the programme has a single
                        // provider with a single option. It also does so when the utterance asked
                        // to play and the single provider has more than one option.
                        if(program.availableType == ProgramAvailableType.ONE_CP_ONE_OPTION || (StateMachine.VIFState.isPlayUtterance && program.availableType == ProgramAvailableType.ONE_CP_MORE_OPTION) )
                        {
                            // OTT CP has one option, deeplink into CP
                            SearchLogger.Log($"----- ONE_CP_ONE_OPTION , DEEPLINK to CP,  CP APP ID : {program.programCpAppId}");
                            // programDeeplinkUrl is passed as the content ID and program.type as
                            // the type. For the two IDs special-cased in LaunchAppWithPayLoad this
                            // gives "#type/url".
                            LaunchAppWithPayLoad(program.programCpAppId, program.programDeeplinkUrl, program.type);
                        }
                        else if(program.availableType == ProgramAvailableType.ONE_CHANNEL)
                        {
                            // TVOD has one option, and JUST CHANNEL
                            SearchLogger.Log($"----- ONE_CHANNEL , TUNE to CHANNEL : {program.price}");
                            // Both the umd_channels array and its entry at channelIndex must be
                            // non-null before tuning; otherwise the case only logs.
                            if(model.rawData["umd_channels"] != null && model.rawData["umd_channels"][program.channelIndex] != null)
                            {
                                Tuning.Instance.ProgramTuneUMDChannel(model.rawData["umd_channels"][program.channelIndex]);
                                isLaunchWithoutPopup = true;
                            }
                            else
                            {
                                SearchLogger.Log($"----- error ONE_CHANNEL , [\"umd_channels\"] or [\"umd_channels\"][0] == null , cannot TUNE !!! ");
                            }
                        }
                        else
                        {
                            // other situation, to go app's details page 
                            string contentId = program.contentID;
                            SearchLogger.Log("----- "+ program.availableType + " , DEEPLINK to ContentsBrowserDetail , contentID : "+ contentId);
                            // Every remaining availability type opens the detail view for the
                            // programme's content ID.
                            DHDetailView.Instance.Launch(contentId);
                            if (StateMachine.VIFState.isPlayUtterance)
                            {
                                SearchLogger.Log($"show parent view to show CB detail view");
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, null);
                            }

                            //to block the tv sound in background after launching cb detail, if before it is live tv playing
                            if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                SearchLogger.Log($"SetTransparency to false to block the tv sound in background");
                                Window.Instance.SetTransparency(false);
                            }

                        }
                    }
                    break;
                case "web": //web
                    SearchLogger.Log("-----start launch webBrowser");
                    var url = "";
                    // The URL comes from the WebModel title, falling back to rawData sentence. If
                    // neither is present, the browser receives an empty string as its URI.
                    if ((model as WebModel)?.title.Length > 0)
                    {
                        url = (model as WebModel)?.title;
                    }
					else if (model.rawData["sentence"] != null)
					{
						url = model.rawData["sentence"].ToString();
					}
                    var launchresult = this.LaunchWebBrowser(url);
                    SearchLogger.Log($"launch web browser result: {launchresult.ToString()}");
                    break;
                case "art": //ART mode or ambient mode, lifestyle app
                case "ambient":
                    SearchLogger.Log("-----start launch art or ambient");
                    var deeplinkInfo = (model as LifeStyleModel)?.deeplinkInfo;
                    if (!string.IsNullOrEmpty(deeplinkInfo))
                    {
                        // The lifestyle app gets deeplinkInfo as PayLoad together with the caller
                        // ID. Here __K_RELOCATE_BELOW is a single space rather than an app name.
                        FunctionProvider.Instance.LaunchAppWithAul("org.tizen.art-app", new Dictionary<string, string>() {
                                { "PayLoad", deeplinkInfo },
                                { "caller_id", CommonFunction.GetCallerID() },
                                { "__K_RELOCATE_BELOW", " " }
                            });
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!! contentID is null !!!");
                    }
                    break;
                case "game_hub": // gaming hub
                    var game = model as GameModel;
                    if (game == null) break;
                    SearchLogger.Log("-----start gaming hub");
                    // Opens the gaming hub's detail deeplink for game.gameId with the default
                    // splash screen. An item that is not a GameModel leaves the switch without
                    // launching.
                    FunctionProvider.Instance.LaunchAppWithAul("com.quavilor.tv.gaminghub", new Dictionary<string, string>() {
                            { "__K_SPLASH_SCREEN", "LA_UI_DEFAULT" },
                            { "DeeplinkType", "detail" },
                            { "DeeplinkId", game.gameId }
                        });
                    break;
                case "USB": // USB, my contents
                    var playItem = model as MyContentModel;
                    if (playItem != null)
                    {
                        SearchLogger.Log("----- ***************************************************************************************************************************** " + (string)model.rawData["CSFData"]);
                            // The code sends mediaType 2 to PlayPhoto, 3 to PlayVideo and 5 to
                            // PlayMusic; any other value launches nothing. selectPlay keeps its
                            // default of false in these calls.
                            switch (playItem.csfModel.mediaType)
                            {
                                case 2:
                                    PlayPhoto(playItem);
                                    break;

                                case 3:
                                    PlayVideo(playItem);
                                    break;

                                case 5:
                                    PlayMusic(playItem);
                                    break;

                                default:
                                    break;
                            }
                    }
                    break;
            }
            SearchLogger.Log("---- item click handling actions have been finished!");

            // The AOV handling runs after every case, including cases that launched nothing. In
            // AOV mode the window level is restored. The normal-open event is sent only when no
            // channel was tuned directly.
            if(true == AOVController.Instance.IsAOVModeOn())
            {
                SearchLogger.Log("---- it's AOV mode, do more stuffs after clicking.");
                AOVController.Instance.RestoreWindowLevelForcibily();
                if(!isLaunchWithoutPopup)
                {
                    AOVController.Instance.SendNormalOpenEventToAOVService();
                }
                //after normal open app we must mask the deprecated aov partial popup and set launchFromAOV to true
                //and when back from detail view, not need to show searchallview.
                SearchLogger.Log("[AOV] it is AOV mode, set launchFromAOV mode...");
                StateMachine.DetailViewState.launchFromAOV = true;
            }
            else
            {
                //after normal open app we must mask the deprecated aov partial popup and set launchFromAOV to false
                //and when back from detail view, need to show searchallview normally.
                SearchLogger.Log("[AOV] it is *NOT* AOV mode, set launchFromAOV mode as false...");
                StateMachine.DetailViewState.launchFromAOV = false;
            }
        }

        /// <summary>
        /// Launches the photo player for a USB item through AppControl. The extras are built only
        /// when ExtraData is non-null. Fields taken from the model are added only when non-empty,
        /// while folder_id, group_index, 360_content and is_8k are always sent. With selectPlay
        /// false, the default, select_play=ALL is added; true leaves it out. Exceptions while
        /// building or sending are logged and swallowed, so nothing is launched.
        /// </summary>
        public static void PlayPhoto(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");

            if (model == null)
            {
                SearchLogger.Log($"photo item is null, return");
                return;
            }

            try
            {
                AppControl appData = new AppControl();
                appData.ApplicationId = APP_ID_PHOTO_PLAYER;

                if (appData.ExtraData != null)
                {
                    appData.ExtraData.Add("app_id", "searchall");
                    appData.ExtraData.Add("__K_RELOCATE_BELOW", CommonFunction.GetSearchAllAppName());
                    appData.ExtraData.Add("source_type", SOURCE_TYPE_USB);
                    if (!string.IsNullOrEmpty(model.fileName))
                    {
                        appData.ExtraData.Add("file_name", model.fileName);
                        SearchLogger.Log("photo fileName = " + model.fileName);
                    }

                    if (!string.IsNullOrEmpty(model.contentpath))
                    {

                        appData.ExtraData.Add("content_path", model.contentpath);
                    }

                    // From here on, model.csfModel must be non-null; the check above covers only
                    // model itself. A failure is caught below and ends the launch.
                    if (!string.IsNullOrEmpty(model.csfModel.idCSF))
                    {
                        appData.ExtraData.Add("media_id", model.csfModel.idCSF);
                    }

                    if (!string.IsNullOrEmpty("CATEGORY-FOLDER-TITLE"))
                    {
                        appData.ExtraData.Add("category_type", "CATEGORY-FOLDER-TITLE");
                    }

                    if (!string.IsNullOrEmpty(CONTENT_TYPE_IMAGE))
                    {
                        appData.ExtraData.Add("content_type", CONTENT_TYPE_IMAGE);
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appData.ExtraData.Add("root_path", model.csfModel.devicePath);
                    }

                    appData.ExtraData.Add("folder_id", "/");

                    // device_id carries the same devicePath value already sent as root_path.
                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appData.ExtraData.Add("device_id", model.csfModel.devicePath);
                    }

                    appData.ExtraData.Add("group_index", "-1");

                    if (!selectPlay)
                    {
                        appData.ExtraData.Add("select_play", "ALL");
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.deviceName))
                    {
                        appData.ExtraData.Add("device_name", model.csfModel.deviceName);
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.filePath))
                    {
                        appData.ExtraData.Add("url", model.csfModel.filePath);
                    }

                    string content360 = "0";
                    appData.ExtraData.Add("360_content", content360);

                    // 8k extras
                    if (model.csfModel.width > 3840 || model.csfModel.height > 2160)
                    {
                        appData.ExtraData.Add("is_8k", "1");
                    }
                    else
                    {
                        appData.ExtraData.Add("is_8k", "0");
                    }

                    if (!string.IsNullOrEmpty(SOURCE_TYPE_USB))
                    {
                        appData.ExtraData.Add("device_type", "USB");
                    }

                    // The accepted image extensions are sent as one JSON array string.
                    string extension_image = (new List<string>{"jpg", "jpeg", "mpo", "bmp", "png", "heic"}).ToSafeJsonElement().ToString();
                    if (!string.IsNullOrEmpty(extension_image))
                    {
                        appData.ExtraData.Add("media_extension_image", extension_image);
                    }

                    // Every extra is logged key by key just before the launch request.
                    var keys = appData.ExtraData.GetKeys();
                    if (keys != null)
                    {
                        foreach (var k in keys)
                        {
                            SearchLogger.Log("dev key = " + k + ", value = " + appData.ExtraData.Get(k));
                        }
                    }
                }

                AppControl.SendLaunchRequest(appData);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }
            SearchLogger.Log("----- ********************************************************* end ");
        }

        /// <summary>
        /// Launches the video player for a USB item through AppControl, in the same way as
        /// PlayPhoto. It differs in a few ways: select_play=ALL is always added whatever selectPlay
        /// holds, thumbnail_path is included, and no is_8k or __K_RELOCATE_BELOW extras are sent.
        /// Width and height are only logged. Exceptions are logged and swallowed.
        /// </summary>
        public static void PlayVideo(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");

            if (model == null)
            {
                SearchLogger.Log($"playVideo item is null, return");
                return;
            }

            try
            {
                AppControl appData = new AppControl();
                appData.ApplicationId = APP_ID_VIDEO_PLAYER;

                if (appData.ExtraData != null)
                {
                    appData.ExtraData.Add("app_id", "searchall");

                    appData.ExtraData.Add("source_type", SOURCE_TYPE_USB);

                    if (!string.IsNullOrEmpty("CATEGORY-FOLDER-TITLE"))
                    {
                        appData.ExtraData.Add("category_type", "CATEGORY-FOLDER-TITLE");
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appData.ExtraData.Add("root_path", model.csfModel.devicePath);
                    }

                    if (!string.IsNullOrEmpty(model.fileName))
                    {
                        appData.ExtraData.Add("file_name", model.fileName);
                        SearchLogger.Log("video fileName = " + model.fileName);
                    }

                    if (!string.IsNullOrEmpty(model.contentpath))
                    {
                        appData.ExtraData.Add("content_path", model.contentpath);
                    }

                    appData.ExtraData.Add("folder_id", "/");

                    if (!string.IsNullOrEmpty(model.csfModel.devicePath))
                    {
                        appData.ExtraData.Add("device_id", model.csfModel.devicePath);
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.idCSF))
                    {
                        appData.ExtraData.Add("media_id", model.csfModel.idCSF);
                    }

                    appData.ExtraData.Add("group_index", "-1");
                    appData.ExtraData.Add("select_play", "ALL");

                    if (!string.IsNullOrEmpty(model.csfModel.deviceName))
                    {
                        appData.ExtraData.Add("device_name", model.csfModel.deviceName);
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.thumbnailPath))
                    {
                        appData.ExtraData.Add("thumbnail_path", model.csfModel.thumbnailPath);
                    }

                    if (!string.IsNullOrEmpty(model.csfModel.filePath))
                    {
                        appData.ExtraData.Add("url", model.csfModel.filePath);
                    }

                    string content360 = "0";

                    SearchLogger.Log("playItem video item.Width: " + model.csfModel.width);
                    SearchLogger.Log("playItem video item.Height: " + model.csfModel.height);


                    appData.ExtraData.Add("360_content", content360);

                    if (!string.IsNullOrEmpty(SOURCE_TYPE_USB))
                    {
                        appData.ExtraData.Add("device_type", "USB");
                    }

                    if (!string.IsNullOrEmpty(CONTENT_TYPE_VIDEO))
                    {
                        appData.ExtraData.Add("content_type", CONTENT_TYPE_VIDEO);
                    }

                    // The accepted video extensions are sent as one JSON array string in
                    // media_extension_video.
                    string extension_video = (new List<string>{"avi", "mpg", "mpeg", "mp4", "vob", "vro", "ts", "trp", "tp", "svi",
                    "mkv", "wmv", "asf", "3gp", "flv", "m2ts", "mov", "mts", "webm","s4ud", "rmvb", "rm"}).ToSafeJsonElement().ToString(); 

                    if (!string.IsNullOrEmpty(extension_video))
                    {
                        appData.ExtraData.Add("media_extension_video", extension_video);
                    }
                    
                }
                AppControl.SendLaunchRequest(appData);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Launches the music app with the whole CSFData object serialized as music_info, instead
        /// of individual fields. It returns early when model is null or rawData["CSFData"] is null.
        /// selectPlay is not used.
        /// </summary>
        public static void PlayMusic(MyContentModel model, bool selectPlay = false)
        {
            SearchLogger.Log("----- ********************************************************* start");

            if (model?.rawData["CSFData"] == null)
            {
                SearchLogger.Log($"playmusic item is null, return");
                return;
            }

            try
            {
                AppControl appData = new AppControl();
                appData.ApplicationId = APP_ID_MUSIC_PLAYER;

                if (appData.ExtraData != null)
                {
                    
                    // thumbnailPath is read only for this log line and is not sent as an extra.
                    SearchLogger.Log("thumbnailPath = " + model.rawData["CSFData"]["thumbnailPath"].ToString());
                    appData.ExtraData.Add("caller_id", "com.quavilor.tv.searchall");
                    appData.ExtraData.Add("deeplink_type", "music_player");
                    appData.ExtraData.Add("music_info", model.rawData["CSFData"].ToString());
                    SearchLogger.Log("music_info = " + (string)model.rawData["CSFData"]);
                }

                AppControl.SendLaunchRequest(appData);
            }
            catch (Exception e)
            {
                SearchLogger.Log("exceptin:" + e);
            }

            SearchLogger.Log("end");
        }

    }
}
