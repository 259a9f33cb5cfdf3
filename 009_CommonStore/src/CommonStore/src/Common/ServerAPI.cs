/*
 * Builds store-server REST requests, sends them asynchronously through the SAF REST plugin, and
 * routes each response to an app event by matching the response's "id" against the request id last
 * recorded for that kind of call. Each public request method builds a URL path, appends the shared
 * query string from CombineHeaderParm, calls SendRequest, and keeps the returned id in its own
 * volatile field. RestReceive later compares the response id with those fields on the UI
 * scheduler. Depending on the request, an error response is dropped, raises a failure event, or
 * starts a network check that NetworkPluginCallback turns into a popup. The PUT bodies read
 * starNum and putActivationCode when the request is sent, so callers store those values before
 * sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EcoreWrapper;
using Pair = System.Collections.Generic.KeyValuePair<string, string>;

using System.Xml.Serialization;

namespace Tizen.TV.Service.CommonStore
{
	public class ServerAPI
	{
		/// <summary>
		/// Each field holds the request id that SendRequest returned for the latest call of one
		/// kind, or "" when nothing was sent, the send failed, or CancelRequest cleared it. A new
		/// call overwrites the previous id, so only the newest response of each kind still matches
		/// and dispatches.
		/// </summary>
		volatile string mainRestID = "";
		volatile string detailRestID = "";
		volatile string groupRestID = "";
		volatile string appIapID = "";
		volatile string gradePointID = "";
		volatile string copyRightID = "";
		volatile string EUUserCountID = "";
		volatile string recommendedID = "";
		volatile string editorChoiceID = "";
		volatile string bestappsID = "";
		volatile string recommendationRowID = "";
		volatile string betaActivationStateID = "";
		volatile string authenticationID = "";
		volatile string betaTestAppTermsId = "";
		volatile string supportedAppId = "";
		volatile string betaAppDetailId = "";
		/// <summary>
		/// Passed from RestReceive to NetworkPluginCallback across the network check. There is a
		/// single pair, so a second error arriving before the check finishes overwrites the first.
		/// </summary>
		String serverRspRestID;
		String serverRspErrorCode;
		/// <summary>
		/// Set by GetMainData. When true, a failed main response is ignored. When false, it goes
		/// through error reporting.
		/// </summary>
		bool bMainCache;
		/// <summary>
		/// Staged by PutGradePoint so SendRequest can write it into the grade-point PUT body.
		/// </summary>
		int starNum;
		/// <summary>
		/// Device values copied once by SetHttpParm. Duid is not filled there.
		/// </summary>
		private struct HttpHeaderParm
		{
			public string Modelid { get; set; }
			public string Countrycode { get; set; }
			public string Lang { get; set; }
			public string VDLangCode { get; set; }
			public string Resolution { get; set; }
			public string Firmcode { get; set; }
			public string Duid { get; set; }
		};
		HttpHeaderParm httpParm;
		/// <summary>
		/// Staged by PutBetaActivationState for the PUT body. SendRequest resets it to "" after
		/// building that body.
		/// </summary>
		String putActivationCode = "";
		private static ServerAPI instance = new ServerAPI();
		public ServerAPI()
		{
			SetHttpParm();
		}

		/// <summary>
		/// Reads DeviceInfo only at construction, so later device or language changes do not reach
		/// the query strings or PUT bodies built here.
		/// </summary>
		private void SetHttpParm()
		{
			httpParm.Modelid = DeviceInfo.GetInstance().Modelid;
			httpParm.Countrycode = DeviceInfo.GetInstance().Countrycode;
			httpParm.Lang = DeviceInfo.GetInstance().GetLanguage();
			httpParm.VDLangCode = DeviceInfo.GetInstance().GetLanguageCode();
			httpParm.Resolution = DeviceInfo.GetInstance().Resolution;
			httpParm.Firmcode = DeviceInfo.GetInstance().Firmcode;
		}

		public static ServerAPI GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// The URL ends in "?" or "&amp;" before CombineHeaderParm is appended. For a beta app with
		/// tag T this gives "store/marketplace/v2/detail/X?betatargetgrouptag=T&amp;modelid=...".
		/// </summary>
		public void GetDetailData(String appID)
		{
			String strUrl = "store/marketplace/v2/detail/" + appID + "?";
			if (BetaTestDataManager.Instance.IsBetaTestApp(appID))
			{
				// IsBetaTestApp is checked first, so the dictionary lookup only runs for ids it
				// reports as beta apps.
				strUrl = strUrl+ "betatargetgrouptag=" + BetaTestDataManager.Instance.betaAppDictionary[appID].betaTargetGroupTag + "&";
			}

			strUrl += CombineHeaderParm();
			detailRestID = SendRequest(strUrl, "GET");
			AppsLogger.Log("detail url" + strUrl, AppsLogger.LogLevel.LOG_ERROR);
		}

		public void GetCopyRightData()
		{
			String strUrl = "store/marketplace/v1/digitalcopyright?";
			strUrl += CombineHeaderParm();
			AppsLogger.Log("GetCopyRightData = " + strUrl, AppsLogger.LogLevel.LOG_ERROR);
			copyRightID = SendRequest(strUrl, "GET");
		}

		public void GetEUUserCountData()
		{
			String strUrl = "apps/marketplace/v1/digitalserviceact?";
			strUrl += CombineHeaderParm();
			AppsLogger.Log("GetEUUserCountData = " + strUrl, AppsLogger.LogLevel.LOG_ERROR);
			EUUserCountID = SendRequest(strUrl, "GET");
		}

		/// <summary>
		/// Paging parameters go after the shared query string, so they begin with "&amp;". bCache
		/// is stored for RestReceive's error handling.
		/// </summary>
		public void GetMainData(Boolean bCache)
		{
			String strUrl = "store/marketplace/v2/categories/home?";
			strUrl = strUrl + CombineHeaderParm();
			strUrl = strUrl + "&start=1&rows=10&numapps=100";
			mainRestID = SendRequest(strUrl, "GET");
			bMainCache = bCache;
		}

		public void GetRecommendedData()
		{
			String strUrl = "store/firstscreen/v2/accelerator/APPS?";
			strUrl = strUrl + CombineHeaderParm();
			recommendedID = SendRequest(strUrl, "GET");
		}

		public void GetAppIAP(String appID)
		{
			String strUrl = "store/marketplace/v2/detail/" + appID + "/iap?";
			strUrl += CombineHeaderParm();
			appIapID = SendRequest(strUrl, "GET");
		}

		/// <summary>
		/// starNum must be set before SendRequest, because SendRequest reads it while building the
		/// body. The "PutGradePoint" tag selects that body.
		/// </summary>
		public void PutGradePoint(String appID, int starNum)
		{
			this.starNum = starNum;
			String strUrl = "store/marketplace/v2/" + appID + "/gradepoint?";
			strUrl += CombineHeaderParm();
			gradePointID = SendRequest(strUrl, "PUT", "PutGradePoint");
		}

		/// <summary>
		/// Returns the request id and also stores it, so a later call replaces it and only the
		/// newest page's response is dispatched as group data.
		/// </summary>
		public String GetGroupData(String categoryID, int page, int perpage)
		{
			String strUrl = "store/marketplace/v2/categories/" + categoryID + "/apps?";
			strUrl += CombineHeaderParm();
			strUrl = strUrl + "&page=" + page.ToString() + "&sort=releasedate" + "&perpage=" + perpage.ToString();
			groupRestID = SendRequest(strUrl, "GET");
			return groupRestID;
		}

		/// <summary>
		/// Uses the same URL shape as GetBestAppsData. The two results are told apart only by which
		/// field holds the returned id.
		/// </summary>
		public String GetEditorChoiceData(String categoryID, int page, int perpage = 30)
		{
			AppsLogger.Log("page = " + page.ToString() + ", perpage =" + perpage.ToString(), AppsLogger.LogLevel.LOG_ERROR);

			String strUrl = "apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
			strUrl += CombineHeaderParm();
			strUrl = strUrl + "&page=" + page.ToString();
			strUrl = strUrl + "&perpage=" + perpage.ToString();
			editorChoiceID = SendRequest(strUrl, "GET");
			return editorChoiceID;
		}

		public String GetBestAppsData(String categoryID, int page, int perpage = 30)
		{
			AppsLogger.Log("page = " + page.ToString() + ", perpage =" + perpage.ToString(), AppsLogger.LogLevel.LOG_ERROR);

			String strUrl = "apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
			strUrl += CombineHeaderParm();
			strUrl = strUrl + "&page=" + page.ToString();
			strUrl = strUrl + "&perpage=" + perpage.ToString();
			bestappsID = SendRequest(strUrl, "GET");
			return bestappsID;
		}

		/// <summary>
		/// Fixed query: first item 1, at most 14 apps, sorted by popularity.
		/// </summary>
		public String GetRecommendationRowData()
		{
			AppsLogger.Log("GetRecommendationRowData", AppsLogger.LogLevel.LOG_ERROR);

			String strUrl = "apps/marketplace/v1/categories/apps?";
			strUrl += CombineHeaderParm();
			strUrl = strUrl + "&start=1";
			strUrl = strUrl + "&applimit=14";
			strUrl = strUrl + "&sort=popularity";
			recommendationRowID = SendRequest(strUrl, "GET");
			return recommendationRowID;
		}

		/// <summary>
		/// The activation code goes into the query. A failed response raises
		/// EVENT_BETATEST_APP_AUTHENTICATION_FAILED with the whole parsed response rather than a
		/// network check.
		/// </summary>
		public string GetAuthentication(string activationCode)
		{
			AppsLogger.Log("activationCode : " + activationCode, AppsLogger.LogLevel.LOG_ERROR);
			String strUrl = "apps/marketplace/v1/closed/beta/detail?activationcode=" + activationCode + "&";
			strUrl = strUrl + CombineHeaderParm();
			authenticationID = SendRequest(strUrl, "GET");
			return authenticationID;
		}

		public string GetQuavilorBetaTerms()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			String strUrl = "apps/marketplace/v1/beta/terms?";
			strUrl = strUrl + CombineHeaderParm();
			betaTestAppTermsId = SendRequest(strUrl, "GET");
			return betaTestAppTermsId;
		}

		/// <summary>
		/// The code travels in the PUT body, not the URL. It is staged in putActivationCode, and
		/// the "PutBetaActivationState" tag selects that body in SendRequest.
		/// </summary>
		public void PutBetaActivationState(string code)
		{
			putActivationCode = code;
			AppsLogger.Log("putActivationCode = " + putActivationCode, AppsLogger.LogLevel.LOG_ERROR);

			String strUrl = "apps/write/v1/activation?";
			strUrl = strUrl + CombineHeaderParm();
			betaActivationStateID = SendRequest(strUrl, "PUT", "PutBetaActivationState");
		}

		public string GetSupportedApps(string appId)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			// appId is appended to the query as given. The "&" is added before the shared
			// parameters.
			String strUrl = "apps/sync/v1/supported/apps?appids=" + appId;
			strUrl = strUrl + "&";
			strUrl = strUrl + CombineHeaderParm();
			supportedAppId = SendRequest(strUrl, "GET");
			return supportedAppId;
		}

		public string BetaAppDetailGET(string betaTGID)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			// The id is placed in the path. The URL ends in "?" so the shared parameters follow
			// directly.
			String strUrl = "store/sync/v2/myapps/" + betaTGID + "?";
			strUrl = strUrl + CombineHeaderParm();
			betaAppDetailId = SendRequest(strUrl, "GET");
			return betaAppDetailId;
		}


		/// <summary>
		/// Clearing an id makes a later response for that view match no field, so no ready event
		/// fires for it. The detail view clears both the detail and IAP ids. Other view types leave
		/// every id unchanged.
		/// </summary>
		public void CancelRequest(CommonDefines.ViewType viewType)
		{
			AppsLogger.Log("CancelRequest:" + viewType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			switch (viewType)
			{
				case CommonDefines.ViewType.eMainView:
					mainRestID = "";
					break;
				case CommonDefines.ViewType.eDetailView:
					{
						detailRestID = "";
						appIapID = "";
						break;
					}
				case CommonDefines.ViewType.eGroupView:
					groupRestID = "";
					break;
				default:
					break;
			}
		}


		// Private methods for set-get API
		#region -- private method --
		private String SendRequest(string url, string type, string putFunction = null)
		{
			// Returns the plugin's request id, or "" when the plugin cannot be created or any step
			// throws. Callers store that value as their pending id.
			try
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				// A new plugin instance is created and initialised for every request, so headers
				// and body from one call do not carry into the next.
				IUtilityPlugInBase restPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
				if (null != restPlugin)
				{
					// Setting Request Header
					restPlugin.CallAPI("Init");
					restPlugin.CallAPI("SetTimeout", 10000,3);
					restPlugin.CallAPI("SetHeader", "X-VD-Caller", "com.quavilor.tv.store");

					// Setting Request Body
					if (String.Compare(type, "PUT") == 0)
					{
						// Only PUT requests with a known tag get a body. A GET, or a PUT with any
						// other tag, is sent without one. The two bodies use different key
						// spellings, which are kept exactly as written.
						if (String.Compare(putFunction, "PutGradePoint") == 0)
						{
							JsonData jsPostJSON = new JsonData();
							jsPostJSON["gradePoint"] = starNum; 
							jsPostJSON["modelId"] = httpParm.Modelid;
							jsPostJSON["countryCode"] = httpParm.Countrycode;
							jsPostJSON["firmCode"] = httpParm.Firmcode;
							jsPostJSON["vdlangcode"] = httpParm.VDLangCode;
							AppsLogger.Log("SetBody = " + jsPostJSON.ToString(), AppsLogger.LogLevel.LOG_ERROR);
							restPlugin.CallAPI("SetBody", jsPostJSON.ToString());
						}
						else if (String.Compare(putFunction, "PutBetaActivationState") == 0)
						{
							JsonData jsPostJSON = new JsonData();
							jsPostJSON["activationcode"] = putActivationCode;
							jsPostJSON["modelid"] = httpParm.Modelid;
							jsPostJSON["countrycode"] = httpParm.Countrycode;
							jsPostJSON["firmcode"] = httpParm.Firmcode;
							jsPostJSON["vdlangcode"] = httpParm.VDLangCode;
							AppsLogger.Log("SetBody = " + jsPostJSON.ToString(), AppsLogger.LogLevel.LOG_ERROR);
							restPlugin.CallAPI("SetBody", jsPostJSON.ToString());

							// Cleared so a later activation PUT cannot resend an old code.
							putActivationCode = "";
						}
					}

					AppsLogger.Log("url= " + url, AppsLogger.LogLevel.LOG_ERROR);
					// Send Request in asynchronize mode
					AppsLogger.Log("SendRequestAsync start", AppsLogger.LogLevel.LOG_ERROR);
					// RestReceive handles the reply for every request kind. If the plugin returns
					// null, the null-conditional makes restID null.
					UIPlugInEventHandler eventHandler = new UIPlugInEventHandler(RestReceive);
					String restID = restPlugin.CallAPI("SendRequestAsync", url, type, eventHandler)?.ToString();
					AppsLogger.Log("SendRequestAsync end restID = " + restID, AppsLogger.LogLevel.LOG_ERROR);
					return restID;
				}
				else
				{
					AppsLogger.Log("restPlugin is null,  SAFCommonPlugin is not ready!", AppsLogger.LogLevel.LOG_ERROR);
				}
			}
			catch (global::System.Exception ex)
			{
				AppsLogger.Log("SendRequest Exception = " + ex.Message, AppsLogger.LogLevel.LOG_ERROR);
			}
			return "";
		}


		private String CombineHeaderParm()
		{
			// Milliseconds since the Unix epoch, computed fresh on each call. For example, 1.5 s
			// after the epoch gives "1500".
			TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
			String timeStamp = Convert.ToInt64(timeSpan.TotalMilliseconds).ToString();

			string[] httpPairs = { "modelid=" + httpParm.Modelid, "countrycode=" + httpParm.Countrycode, "vdlangcode=" + httpParm.VDLangCode,
				"resolution=" + httpParm.Resolution, "firmcode=" + httpParm.Firmcode, "timestamp=" + timeStamp };

			// No leading separator is added, so callers end their URL with "?" or "&" before this
			// string and start any extra parameters with "&".
			string strCombinePairs = string.Join("&", httpPairs);
			AppsLogger.Log("combineHeaderParm:" + strCombinePairs, AppsLogger.LogLevel.LOG_ERROR);
			return strCombinePairs;
		}

		/// <summary>
		/// Parses the response, requires an "id", decides whether it is an error, then dispatches
		/// on the UI task scheduler. Any exception is logged and the response is dropped.
		/// </summary>
		private void RestReceive(object sender, object obj)
		{
			try
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				JsonData rspObj = JsonMapper.ToObject(obj?.ToString());
				if (rspObj == null)
				{
					AppsLogger.Log("rspObj is null!!!", AppsLogger.LogLevel.LOG_ERROR);
					return;
				}
				String rspStr = rspObj.ToString();
				CommonFunctions.PrintfWholeStr("ServerAPI.RestReceive,rsp", rspStr);
				if (rspStr == null || rspStr.Length <= 0)
				{
					AppsLogger.Log("rspStr is null!!!", AppsLogger.LogLevel.LOG_ERROR);
					return;
				}

				// Routing depends entirely on the id, so a response without one cannot be
				// dispatched.
				if (rspObj["id"] == null || rspObj["id"].ToString() == null)
				{
					AppsLogger.Log("rspObj/id/ is null!!!", AppsLogger.LogLevel.LOG_ERROR);
					return;
				}


				AppsLogger.Log("restID:" + rspObj["id"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
				AppsLogger.Log("requrl:" + (rspObj["requrl"] != null ? rspObj["requrl"].ToString() : ""), AppsLogger.LogLevel.LOG_ERROR);
				AppsLogger.Log("status:" + (rspObj["status"] != null ? rspObj["status"].ToString() : ""), AppsLogger.LogLevel.LOG_ERROR);
				AppsLogger.Log("stat:" + (rspObj["stat"] != null ? rspObj["stat"].ToString() : ""), AppsLogger.LogLevel.LOG_ERROR);

				bool bRspError = false;
				String restID = rspObj["id"].ToString();
				AppsLogger.Log("restID = " + restID, AppsLogger.LogLevel.LOG_ERROR);
				String errorCode = "";
				// A non-200 status is treated as an error. The code then either returns, raises a
				// failure event, or records an error code for the network check below.
				if (rspObj["status"] != null && rspObj["status"].ToString() != "200")
				{
					bRspError = true;
					AppsLogger.Log("bMainCache = " + bMainCache.ToString(), AppsLogger.LogLevel.LOG_ERROR);
					// && binds tighter than ||, so this reads as (main and cached) or IAP or grade
					// point. These failures are dropped without any event.
					if (restID == mainRestID && bMainCache || restID == appIapID || restID == gradePointID)
					{
						AppsLogger.Log("Don't need handle server error in these cases!", AppsLogger.LogLevel.LOG_ERROR);
						return;
					}
					else if (restID == groupRestID)
					{
						AppsLogger.Log("group data request failed", AppsLogger.LogLevel.LOG_ERROR);
						EventMediator.Trigger(CommonDefines.EVENT_REQUEST_FAILED, restID);
					}

					if (restID == authenticationID)
					{
						AppsLogger.Log("Beta test request failed", AppsLogger.LogLevel.LOG_ERROR);
						EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_AUTHENTICATION_FAILED, rspObj);
						return;
					}
					else if (restID == recommendedID ||
						restID == detailRestID ||
						restID == groupRestID ||
						restID == mainRestID && !bMainCache)
					{
						AppsLogger.Log("in this case", AppsLogger.LogLevel.LOG_ERROR);
						if (rspObj["data"] != null && rspObj["data"]["rsp"] != null && rspObj["data"]["rsp"]["err"] != null)
						{
							errorCode = rspObj["data"]["rsp"]["err"]["code"] != null ? rspObj["data"]["rsp"]["err"]["code"].ToString() : "";
						}
					}
					else
					{
						AppsLogger.Log("just return case", AppsLogger.LogLevel.LOG_ERROR);
						return;
					}
				}
				else if (rspObj["status"] != null && rspObj["status"].ToString() == "200"
					&& rspObj["data"] != null && rspObj["data"]["rsp"] != null && rspObj["data"]["rsp"]["err"] != null)
				{
					bRspError = true;
					if (rspObj["data"]["rsp"]["desc"] != null)
					{
						AppsLogger.Log("server error:" + rspObj["data"]["rsp"]["desc"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
					}
					errorCode = rspObj["data"]["rsp"]["err"]["code"] != null ? rspObj["data"]["rsp"]["err"]["code"].ToString() : "";
					AppsLogger.Log("server errorCode:" + errorCode, AppsLogger.LogLevel.LOG_ERROR);
				}


				// The empty task serves only as a base for ContinueWith, which runs the dispatch
				// on the UI scheduler so event handlers run there.
				Task task_receive = Task.Factory.StartNew(() =>
				{
					AppsLogger.Log("parseCotnent finish", AppsLogger.LogLevel.LOG_ERROR);
				});
				task_receive.ContinueWith((t) =>
				{
					AppsLogger.Log("Send to Main Thread.", AppsLogger.LogLevel.LOG_ERROR);

					if (bRspError)
					{
						// A failed recommended request still raises the ready event, with null
						// data, instead of going to the network check.
						if (restID == recommendedID)
						{
							AppsLogger.Log("Request Recommended data failed,  continue to request Main data!!", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_RECOMMENDED_DATA_READY, null);
						}
						else
						{
							AppsLogger.Log("Must call API in main thread!", AppsLogger.LogLevel.LOG_ERROR);
							// Only the callback slot is filled. param[1] stays null.
							object[] param = new object[2];
							param[0] = new Action<JObject, Object>(NetworkPluginCallback);
							// Stored before the check starts, because NetworkPluginCallback reads
							// these fields rather than receiving them.
							serverRspRestID = restID;
							serverRspErrorCode = errorCode;

							Task task = Task.Factory.StartNew(() =>
							{
								NetworkUtilPluginWrapper.Instance.CheckNetworkAsync("CheckNetworkAsync", param);
							});
						}
					}
					else
					{
						// The first field that matches wins, so the order of these comparisons
						// decides the event whenever two fields hold the same id.
						if (restID == detailRestID)
						{
							AppsLogger.Log("detail data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_DETAIL_DATA_READY, rspObj);
						}
						else if (restID == copyRightID)
						{
							AppsLogger.Log("copyright data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_COPYRIGHT_DATA_READY, rspObj);
						}
						else if (restID == EUUserCountID)
						{
							AppsLogger.Log("EU UserCount is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_EU_USERCOUNT_DATA_READY, rspObj);
						}
						else if (restID == mainRestID)
						{
							AppsLogger.Log("home data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_MAIN_DATA_READY, rspObj);
						}
						else if (restID == recommendedID)
						{
							AppsLogger.Log("recommended data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_RECOMMENDED_DATA_READY, rspObj);
						}
						else if (restID == groupRestID)
						{
							AppsLogger.Log("group data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_GROUP_DATA_READY, rspObj);
						}
						else if (restID == appIapID)
						{
							AppsLogger.Log("iap data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_IAP_DATA_READY, rspObj);
						}
						else if (restID == gradePointID)
						{
							AppsLogger.Log("grade point result is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_GRADE_POINT_RESULT_READY, rspObj);
						}
						else if (restID == editorChoiceID)
						{
							AppsLogger.Log("editor choice data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_EDITOR_CHOICE_DATA_READY, rspObj);
						}
						else if (restID == bestappsID)
						{
							AppsLogger.Log("bestapps data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_BEST_APPS_DATA_READY, rspObj);
						}
						else if (restID == recommendationRowID)
						{
							AppsLogger.Log("recommendationRow data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_RECOMMENDATION_ROW_DATA_READY, rspObj);
						}
						else if (restID == authenticationID)
						{
							AppsLogger.Log("authentication data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY, rspObj);
						}
						else if(restID == betaTestAppTermsId)
						{
							AppsLogger.Log("terms data for beta test app is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_TERMS_DATA_READY, rspObj);
						}
						else if(restID == supportedAppId)
						{
							AppsLogger.Log("supported apps data is ready", AppsLogger.LogLevel.LOG_ERROR);
							EventMediator.Trigger(CommonDefines.EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY, rspObj);
						}
					}
				}, UITaskSchedulerService.Instance.GetUITaskScheduler());
			}
			catch (global::System.Exception e)
			{
				AppsLogger.Log("error : " + e, AppsLogger.LogLevel.LOG_ERROR);
			}
		}

		/// <summary>
		/// Acts only if the stored error id still equals the current detail, group, or uncached
		/// main id. Ids that were cancelled or replaced are logged and ignored. A missing or
		/// non-numeric "result" returns early or is caught by the handler.
		/// </summary>
		private void NetworkPluginCallback(JObject jObj, Object obj)
		{
			try
			{
				if (jObj == null || jObj["result"] == null)
				{
					return;
				}
				AppsLogger.Log("Jobj = " + jObj?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
				AppsLogger.Log("obj = " + obj?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
				int result = Int32.Parse(jObj["result"].ToString(), CultureInfo.InvariantCulture);
				AppsLogger.Log("result = " + result.ToString(), AppsLogger.LogLevel.LOG_ERROR);
				AppsLogger.Log("restId = " + serverRspRestID, AppsLogger.LogLevel.LOG_ERROR);
				AppsLogger.Log("errorCode = " + serverRspErrorCode, AppsLogger.LogLevel.LOG_ERROR);
				if (serverRspRestID == detailRestID ||
					serverRspRestID == groupRestID ||
					serverRspRestID == mainRestID && !bMainCache)
				{
					Task task_receive = Task.Factory.StartNew(() =>
					{
						AppsLogger.Log("Network check finish", AppsLogger.LogLevel.LOG_ERROR);
					});
					task_receive.ContinueWith((t) =>
					{
						// On the UI scheduler the loading view is hidden first. ErrorConnectFail
						// then shows the server error box with the saved error code, and any other
						// result shows the one-button network error popup.
						LoadingView.Instance.HideLoading();
						if (result == (int)CommonDefines.NetworkCheckResult.ErrorConnectFail)
						{
							CommonOperation.ShowSeverErrorMsgBox(serverRspErrorCode);
						}
						else
						{
							JsonData extraData = new JsonData();
							extraData["msgBoxType"] = (int)CommonDefines.MsgBoxType.ONE_BUTTON_POPUP;
							PopupController.ShowPopup(CommonDefines.PopupType.NetworkErrorPopup, null, extraData, null);
						}

					}, UITaskSchedulerService.Instance.GetUITaskScheduler());
				}
				else
				{
					AppsLogger.Log("Invalid serverRspRestID, Should be expired!!!", AppsLogger.LogLevel.LOG_ERROR);
					return;
				}
			}
			catch (global::System.Exception e)
			{
				AppsLogger.Log("error : " + e, AppsLogger.LogLevel.LOG_ERROR);
			}
		}
		#endregion
	}
}
