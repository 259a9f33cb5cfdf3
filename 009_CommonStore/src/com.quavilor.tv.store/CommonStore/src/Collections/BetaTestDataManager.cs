/*
 * Keeps the store's in-memory record of beta-test apps and keeps it in step with a comma-separated
 * list of target group tags held in vconf. One instance, created when the type is first used,
 * subscribes to server-response events. Authentication replies add or replace an app entry, taking
 * the pending activation code, and may open the detail view. Terms replies fill
 * BetaTermsInformation, and supported-app replies set the normal-app fields of entries already
 * known. Request methods check the network and then call ServerAPI, query methods answer from
 * betaAppDictionary, and a vconf change handler drops installed entries whose id is no longer in
 * the stored list and raises a refresh event.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Logger;
using Tizen.TV.Multimedia.ContentService.Defines;
using Tizen.TV.Service.Flux.Event;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.Service.CommonStore
{
    public class BetaTestDataManager
    {
        /// <summary>
        /// The instance is built by the static initializer, so the private constructor runs once
        /// and the event and vconf subscriptions are made once per process.
        /// </summary>
        private static BetaTestDataManager instance = new BetaTestDataManager();
        public static BetaTestDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Keyed by app id. OnParseAuthentication replaces an entry with a new BetaTestAppInfo
        /// object, so any fields set on the old object are not carried over.
        /// </summary>
        public Dictionary<string, BetaTestAppInfo> betaAppDictionary = new Dictionary<string, BetaTestAppInfo>();
        /// <summary>
        /// Stays empty until a terms reply has been parsed and is cleared before each terms
        /// request. The authentication handler opens the detail view only while this holds text.
        /// </summary>
        public string BetaTermsInformation = "";
        /// <summary>
        /// Must hold the code before the authentication reply arrives. OnParseAuthentication copies
        /// it into the new entry and then resets it to empty, so each code is used for one entry at
        /// most.
        /// </summary>
        public string tempActivateCode = "";

        /// <summary>
        /// Key and value are both the app id. The shown code adds to it but never removes from it.
        /// </summary>
        public Dictionary<string, string> BuiltInAppDictionary = new Dictionary<string, string>();

        private BetaTestDataManager()
        {
            // The data-ready and failed events both go to OnParseAuthentication, which tells
            // success from failure by reading the payload.
            EventMediator.On("EVENT_BETATEST_APP_AUTHENTICATION_DATA_READY", OnParseAuthentication);
            EventMediator.On("EVENT_BETATEST_APP_TERMS_DATA_READY", OnParseBetaTestTerms);
            EventMediator.On("EVENT_BETATEST_APP_SUPPORTEDAPPS_DATA_READY", OnParseSupportedAppsData);
            EventMediator.On("EVENT_BETATEST_APP_AUTHENTICATION_FAILED", OnParseAuthentication);

            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnWasAppChanged, null);

        }

        /// <summary>
        /// Runs when the vconf key MEMORY_WAS_APP_CHANGE changes. It does nothing while no beta
        /// apps are recorded.
        /// </summary>
        private void OnWasAppChanged(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("");

            if(betaAppDictionary.Count > 0)
            {
                string btgIDStr = VconfWrapper.GetString(CommonDefines.DB_WAS_BTGID);
                AppsLogger.Log("'db/was/btgid' value :" + btgIDStr);
                
                foreach(KeyValuePair<string,BetaTestAppInfo> curKeyValue in betaAppDictionary)
                {
                    if(btgIDStr != null)
                    {
                        // IndexOf is a substring search for the app id, the dictionary key, inside
                        // the whole stored string, not a comparison item by item.
                        int idx = btgIDStr.IndexOf(curKeyValue.Key);
                        AppsLogger.Log("idx = " + idx.ToString());
                        if(idx > -1)
                        {
                            AppsLogger.Log("the cur appId " + curKeyValue.Key + " is still in vconf.");
                        }
                        else
                        {
                            // An id missing from vconf is removed only if its beta version is
                            // marked installed. Other missing entries are logged and kept.
                            if(IsBetaVersionInstalled(curKeyValue.Key))
                            {
                                AppsLogger.Log("cur appId " + curKeyValue.Key + " has been removed from vconf in WAS side, need refesh store ");
                                RemoveBetaTestApp(curKeyValue.Key);

                                //refesh store and remove show update dialog
                                EventMediator.Trigger("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", null);
                            }
                            else
                            {
                                AppsLogger.Log("The beta version of cur appId " + curKeyValue.Key + " has not installed.");
                            }
                        }
                    }
                }

            }

        }
        /// <summary>
        /// Unknown ids are ignored. Only the dictionary is changed; the vconf list and
        /// BuiltInAppDictionary are left as they are.
        /// </summary>
        public void RemoveBetaTestApp(string appid)
        {
            AppsLogger.Log("RemoveBetaTestApp appid = " + appid);
            
            if(betaAppDictionary.ContainsKey(appid))
            {
                betaAppDictionary.Remove(appid);
            }
        }

        public bool IsBetaVersionInstalled(string appID)
        {
            // Both conditions must hold: an entry exists and its IsBetaVersionInstalled flag is
            // set. An unknown id gives false without touching the indexer.
            if (betaAppDictionary.ContainsKey(appID) && instance.betaAppDictionary[appID].IsBetaVersionInstalled)
            {
                AppsLogger.Log("BetaVersion Installed");
                return true;
            }
            AppsLogger.Log("BetaVersion not Install");
            return false;
        }
        /// <summary>
        /// Membership test only: true for any id recorded by the authentication handler, whether or
        /// not it is installed.
        /// </summary>
        public bool IsBetaTestApp(string appID)
        {
            bool isInstalled = false;
            if (betaAppDictionary.ContainsKey(appID))
            {
                AppsLogger.Log("This is BetaTestApp");
                return true;
            }
            return isInstalled;
        }

        public bool IsBuiltInApp(string appID)
        {
            // The builtinApp text must equal "Y" exactly, so "y" or "N" gives false.
            if (betaAppDictionary.ContainsKey(appID) && betaAppDictionary[appID].builtinApp == "Y")
            {
                AppsLogger.Log(appID + " is Built-in app");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the stored package name only for built-in apps. Otherwise, or if that name is
        /// empty, it asks WAS and reads the dictionary entry again.
        /// </summary>
        public string GetNativeAppPackageName(string appID)
        {
            AppsLogger.Log("appID = " + appID);
            string packageName = "";
            try
            {
                if (IsBuiltInApp(appID))
                {
                    packageName = betaAppDictionary[appID].packageName;
                }

                if (string.IsNullOrEmpty(packageName))
                {
                    AppsLogger.Log("packageName is null,  try get it again.");
                    // The second read relies on this call having filled packageName on the
                    // existing entry. If it has not, the result stays empty.
                    WasWrapper.GetPackageNameFromWas();
                    // For an id with no entry this indexer throws KeyNotFoundException. The catch
                    // below logs it and the method returns "".
                    packageName = betaAppDictionary[appID].packageName;
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
            AppsLogger.Log("packageName = " + packageName);
            return packageName;
        }

        /// <summary>
        /// NormalAppSupported is set by OnParseSupportedAppsData, so this reflects the last
        /// supported-apps reply for that id.
        /// </summary>
        public bool IsNormalAppExistence(string appID)
        {
            AppsLogger.Log("appID = " + appID);

            if(betaAppDictionary.ContainsKey(appID) && betaAppDictionary[appID].NormalAppSupported)
            {
                AppsLogger.Log("NormalAppExistence");
                return true;
            }
            AppsLogger.Log("not NormalApp");
            return false;
        }

        /// <summary>
        /// Returns "" for an unknown id; for a known id it returns whatever the supported-apps
        /// reply stored.
        /// </summary>
        public string GetNormalAppVersion(string appID)
        {
            AppsLogger.Log("appID = " + appID);
            string version = "";
            if(betaAppDictionary.ContainsKey(appID))
            {
                version = betaAppDictionary[appID].NormalAppVersion;
            }
            return version;
        }

        /// <summary>
        /// True only when the entry exists and betaAppGuide is neither null nor empty.
        /// </summary>
        public bool IsAppGuideExist(string appID)
        {
         
            AppsLogger.Log("appID = " + appID);
            if (betaAppDictionary.ContainsKey(appID) && !string.IsNullOrEmpty(betaAppDictionary[appID].betaAppGuide))
            {
                AppsLogger.Log("AppGuide information exist.");
                return true;
            }
            AppsLogger.Log("AppGuide information not exist.");
            return false;
        }

        public void GetBetaTestTermsData()
        {
            AppsLogger.Log("GetBetaTestTermsData");
            // With no network the request is skipped and BetaTermsInformation keeps its previous
            // value.
            if(!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(),true))
            {
                return;
            }
            // Cleared before the request so that stale terms cannot satisfy the navigation check
            // in OnParseAuthentication while the new reply is pending.
            BetaTermsInformation = "";
            ServerAPI.GetInstance().GetQuavilorBetaTerms();
        }

        /// <summary>
        /// The appId must have an entry; the indexer below has no guard, so an unknown id throws
        /// KeyNotFoundException to the caller after the network check passes.
        /// </summary>
        public void UpdateActivationStateAfterInstall(string appId)
        {
            AppsLogger.Log("appId = " + appId);

            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }

            ServerAPI.GetInstance().PutBetaActivationState(instance.betaAppDictionary[appId].activationcode);
        }

        /// <summary>
        /// Adds the app's betaTargetGroupTag to the comma-separated vconf list. The appId must be
        /// in the dictionary, or the first lookup throws.
        /// </summary>
        public void SaveBTGIDToVconf(string appId)
        {
            AppsLogger.Log("appId = " + appId);
            string curAppBTGID = instance.betaAppDictionary[appId].betaTargetGroupTag;
            AppsLogger.Log("curAppBTGID = " + curAppBTGID);
            string btgIDStr = VconfWrapper.GetString(CommonDefines.DB_WAS_BTGID);
            AppsLogger.Log("'db/was/btgid' value :" + btgIDStr);

            // With an empty or null stored value the tag becomes the whole list, e.g. "" becomes
            // "g1".
            if (string.IsNullOrEmpty(btgIDStr))
            {
                VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, curAppBTGID);
            }
            else
            {
                // A substring search, so the tag is treated as present if it occurs anywhere in
                // the stored text.
                int idx = btgIDStr.IndexOf(curAppBTGID);
                AppsLogger.Log("idx = " + idx.ToString());
                if (idx > -1)
                {
                    AppsLogger.Log("the cur appId has been wrote to vconf ");
                }
                else
                {
                    // Appends with a comma separator, e.g. stored "g1" and tag "g2" give "g1,g2".
                    string finalStr = btgIDStr + "," + curAppBTGID;
                    AppsLogger.Log("finalStr = " + finalStr);
                    VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, finalStr);
                }
            }
        }

        /// <summary>
        /// Removes the app's tag from the vconf list and then its dictionary entry. Apps not in the
        /// dictionary are skipped before vconf is read.
        /// </summary>
        public void RemoveBTGIDFromVconf(string appId)
        {
            AppsLogger.Log("appId = " + appId);
            if (IsBetaTestApp(appId))
            {
                string btgIDStr = VconfWrapper.GetString(CommonDefines.DB_WAS_BTGID);
                AppsLogger.Log("db/was/btgid value :" + btgIDStr);

                if (!string.IsNullOrEmpty(btgIDStr))
                {
                    string curAppBTGID = instance.betaAppDictionary[appId].betaTargetGroupTag;
                        AppsLogger.Log("curAppBTGID = " + curAppBTGID + ",Length = " + curAppBTGID.Length.ToString());
                    int idx = btgIDStr.IndexOf(curAppBTGID);
                    AppsLogger.Log("idx = " + idx.ToString());
                    if (idx > -1)
                    {
                        // The preceding comma is removed with the tag unless the tag is at the
                        // start. Example: "g1,g2,g3" and tag "g2" give idx 3, startIdx 2 and
                        // length 3, so ",g2" is cut and "g1,g3" is written.
                        int startIdx = idx == 0 ? 0 : idx - 1;
                        int length = idx == 0 ? curAppBTGID.Length : curAppBTGID.Length + 1;

                        AppsLogger.Log("startIdx = " + startIdx.ToString());
                        // deleteStr is the exact span being cut; its Length equals length, and the
                        // log shows what will be removed.
                        string deleteStr = btgIDStr.Substring(startIdx,length);
                        AppsLogger.Log("deleteStr = " + deleteStr + ",length =" + deleteStr.Length.ToString());
                        string finalStr = btgIDStr.Remove(startIdx, deleteStr.Length);
                        AppsLogger.Log("finalStr = " + finalStr);
                        VconfWrapper.SetString(CommonDefines.DB_WAS_BTGID, finalStr);
                        // The entry is dropped only when the tag was found. If vconf is empty or
                        // lacks the tag, the app stays in the dictionary.
                        instance.betaAppDictionary.Remove(appId);
                    }
                    else
                    {
                        AppsLogger.Log("'db/was/btgid' has no info of " + appId);
                    }
                }
                else
                {
                    AppsLogger.Log("'db/was/btgid' is null or empty ");
                }
            }
        }

        /// <summary>
        /// Asks the server about every recorded app in one request. OnParseSupportedAppsData writes
        /// NormalAppSupported and NormalAppVersion from the results.
        /// </summary>
        public void GetSupportedAppsData()
        {
            AppsLogger.Log("betaAppDictionary.Count = " + betaAppDictionary.Count.ToString());
            if(!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }
            string appIDs = "";
            
            // With no recorded apps no request is sent.
            if(betaAppDictionary.Count>0)
            {
                int i = 0;
                foreach (KeyValuePair<string, BetaTestAppInfo> curKeyValue in betaAppDictionary)
                {
                    // Puts a comma before every key but the first, e.g. keys "a" and "b" give
                    // "a,b".
                    appIDs += i > 0 ? "," + curKeyValue.Key : curKeyValue.Key;
                    i++;
                }
                ServerAPI.GetInstance().GetSupportedApps(appIDs);
            }
        }
        
        /// <summary>
        /// Shows a message box whose error code is the only data taken from the reply.
        /// </summary>
        private void ShowActivationErrorPopup(string strErrorCode)
        {   
            AppsLogger.Log("strErrorCode = " + strErrorCode);

            JsonData param = new JsonData();
            param["msgBoxType"] = 49;
            param["errorCode"] = strErrorCode;

            PopupController.ShowPopup(global::Tizen.TV.Service.CommonStore.CommonDefines.PopupType.MessageBox, null, param, null);
        }

        /// <summary>
        /// Checks run in order: missing payload, missing WAS method, non-200 status, a "fail" stat,
        /// then success. Each failure shows one popup and returns, so only a reply that passes all
        /// of them reaches the code that records the app.
        /// </summary>
        private void OnParseAuthentication(object obj)
        {
            AppsLogger.Log("");
            try
            {
                AppsLogger.Log(" ");

                JsonData dataObj = obj as JsonData;
                if (dataObj == null)
                {
                    AppsLogger.Log("no jsonObject, no data");
                    return;
                }

                // Without the GetAppListJson WAS method an error popup is shown and the reply is
                // ignored, even if it reports success.
                if(!WasWrapper.IsWASMethodExist("GetAppListJson"))
                {
                    // The first task only logs. The continuation is scheduled on the UI task
                    // scheduler so that the popup is shown from the UI thread.
                    Task.Factory
                        .StartNew(() => 
                            {
                                AppsLogger.Log("");
                            }
                        )
                        .ContinueWith(t => 
                            {
                                AppsLogger.Log("WAS API not supported!");
                                ShowActivationErrorPopup("WAS API not supported!");
                            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
                    return;
                }

                // A status other than "200" always shows code "400"; the server's reason is only
                // logged.
                if (dataObj["data"] != null && dataObj["data"]["status"] != null && dataObj["data"]["status"].ToString() != "200")
                {
                    Task.Factory
                        .StartNew(() => 
                            { 
                                AppsLogger.Log("Beta test request failed"); 
                            }
                        )
                        .ContinueWith(t => 
                            {
                                string strErrorCode = "400";
                                if (dataObj["data"]["reason"] != null)
                                {   
                                    AppsLogger.Log("reason :" + dataObj["data"]["reason"].ToString());   
                                }                            
                                ShowActivationErrorPopup(strErrorCode);
                            }
                            , UITaskSchedulerService.Instance.GetUITaskScheduler()
                        );
                    return;
                }
                else if (dataObj["data"] != null && dataObj["data"]["rsp"] != null &&  dataObj["data"]["rsp"]["stat"].ToString() == "fail")
                {
                    // Uses err.code from the reply when present and falls back to "400" otherwise.
                    AppsLogger.Log("Handle Activation error case!");
                    Task.Factory
                        .StartNew(() => 
                            { 
                                AppsLogger.Log("Beta test request failed"); 
                            }
                        )
                        .ContinueWith(t => 
                            {
                                string strErrorCode = "400";
                                if (dataObj["data"]["rsp"]["err"] != null && dataObj["data"]["rsp"]["err"]["code"] != null)
                                {
                                    strErrorCode = dataObj["data"]["rsp"]["err"]["code"].ToString();
                                    AppsLogger.Log("errorCode :" + strErrorCode);
                                }
                                
                                ShowActivationErrorPopup(strErrorCode);
                            }
                            , UITaskSchedulerService.Instance.GetUITaskScheduler()
                        );
                    return;
                }

                // Reached only for replies that passed the failure checks above. A reply without
                // rsp or app changes nothing.
                if (dataObj["data"] != null && dataObj["data"]["rsp"] != null )
                {
                    JsonData jsonObj = dataObj["data"]["rsp"];
                    if ( jsonObj !=null && jsonObj["app"] != null )
                    {
                        string betaTestAppid = jsonObj["app"]["id"].ToString();
                        AppsLogger.Log("betaTestAppid = " + betaTestAppid);
                        BetaTestAppInfo btAppInfo = new BetaTestAppInfo();
                        btAppInfo.appid = betaTestAppid;
                        btAppInfo.betaTargetGroupTag = jsonObj["app"]["betaTargetGroupTag"].ToString();
                        btAppInfo.betaAppGuide = jsonObj["app"]["betaAppGuide"].ToString();
                        btAppInfo.builtinApp = jsonObj["app"]["builtinApp"].ToString();
                        btAppInfo.BetaAppVersion = jsonObj["app"]["version"].ToString();
                        // The activation code is not in the reply. It comes from tempActivateCode,
                        // which is emptied here so a later reply cannot reuse it.
                        btAppInfo.activationcode = tempActivateCode;
                        tempActivateCode = "";
                        // Both branches leave exactly one entry for the id, holding the new
                        // object; the remove-then-add avoids Add throwing on a duplicate key.
                        if (!betaAppDictionary.ContainsKey(betaTestAppid))
                        {
                            AppsLogger.Log("Add app information to the Dictionary.");
                            betaAppDictionary.Add(betaTestAppid, btAppInfo);
                        }
                        else
                        {
                            betaAppDictionary.Remove(betaTestAppid);
                            betaAppDictionary.Add(betaTestAppid, btAppInfo);
                        }

                        // Built-in apps are also recorded in BuiltInAppDictionary; an id already
                        // there is not added again.
                        if (btAppInfo.builtinApp == "Y") //Built-in application
                        {
                            if (!BuiltInAppDictionary.ContainsKey(betaTestAppid))
                            {
                                AppsLogger.Log("Add built in app.");
                                BuiltInAppDictionary.Add(betaTestAppid, betaTestAppid);
                            }

                        }
                        AppsLogger.Log("string.IsNullOrEmpty(BetaTermsInformation): " + string.IsNullOrEmpty(BetaTermsInformation).ToString() + "，CurrentViewName: " + CommonFunctions.GetCurrentViewName());
                        // Navigation needs all three: a non-empty app id, loaded terms and the
                        // settings view as the current view. Otherwise the app is recorded but the
                        // view stays put.
                        if (!string.IsNullOrEmpty(betaTestAppid)
                            && !string.IsNullOrEmpty(BetaTermsInformation) //term information is not null
                            && "SettingView" == CommonFunctions.GetCurrentViewName()) //Identify whether it is currently on the settings page under betatest
                            {
                                AppsLogger.Log("Get betaTest app information success,  jump to detail page.");
                                
                                // Refreshes supported-app data for all recorded apps, including
                                // the one just added, before leaving the settings view.
                                instance.GetSupportedAppsData();

                                ViewInfo viewInfo = new ViewInfo();
                                viewInfo.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
                                viewInfo.navigateViewInfo.ViewID = "DetailView";
                                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

                                AppsViewInfo uri = new AppsViewInfo();
                                uri.FocusWidget = StoreFocusController.GetFocus();

                                AppsViewInfo betaInfo = new AppsViewInfo();
                                betaInfo.AppID = betaTestAppid;

                                viewInfo.currentViewInfo.Parameter = uri;
                                viewInfo.navigateViewInfo.Parameter = betaInfo;

                                // The current focus widget is passed as the current view's
                                // parameter, and the detail view gets only the beta app id.
                                Router.GetInstance().Navigate("DetailView", viewInfo);
                                
                            }
                        else
                        {
                            AppsLogger.Log("Can't enter beta test app detail.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }
        
        /// <summary>
        /// Stores the terms text only when betaTerms.contents is present. Otherwise the value
        /// cleared by GetBetaTestTermsData stays empty.
        /// </summary>
        private void OnParseBetaTestTerms(object obj)
        {
            AppsLogger.Log("");

            try
            {
                AppsLogger.Log(" ");
                JsonData dataObj = obj as JsonData;
                if (dataObj == null)
                {
                    AppsLogger.Log("no jsonObject, no data");
                    return;
                }
                if (dataObj["data"] != null && dataObj["data"]["rsp"] != null)
                {
                    JsonData jsonObj = dataObj["data"]["rsp"];
                    if (jsonObj != null && jsonObj["betaTerms"] != null && jsonObj["betaTerms"]["contents"] != null)
                    {
                        BetaTermsInformation = jsonObj["betaTerms"]["contents"].ToString();
                        AppsLogger.Log("BetaTermsInformation = " + BetaTermsInformation);
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }

        }

   
        /// <summary>
        /// Updates only apps already in betaAppDictionary. Ids in the reply that are not recorded
        /// are not added.
        /// </summary>
        private void OnParseSupportedAppsData(object para)
        {
            AppsLogger.Log("");
            try
            {
                JsonData dataObj = para as JsonData;
                if(dataObj == null)
                {
                    AppsLogger.Log("no jsonObject, no data");
                    return;
                }
                
                if (dataObj["data"] != null && dataObj["data"]["rsp"] != null && dataObj["data"]["rsp"]["apps"] != null)
                {
                    JsonData jsonObj = dataObj["data"]["rsp"]["apps"];
                    AppsLogger.Log("rspApps = " + jsonObj.ToString());
                    // An exception inside the loop is caught outside it, so entries after a
                    // failing one are left unchanged.
                    foreach (JsonData appData in jsonObj)
                    {
                        string appId = appData["id"].ToString();
                        if (betaAppDictionary.ContainsKey(appId))
                        {
                            if (appData["support"] != null)
                            {
                                // bool.Parse accepts only "true" or "false", in any letter case;
                                // other text throws FormatException and ends the loop.
                                betaAppDictionary[appId].NormalAppSupported = bool.Parse(appData["support"].ToString());
                            }
                            // Either field is written only if the reply carries it, so a missing
                            // "support" or "version" keeps the previous value.
                            if (appData["version"] != null)
                            {
                                betaAppDictionary[appId].NormalAppVersion = appData["version"].ToString();
                            }
                        }
                        AppsLogger.Log("appid = " + appId + ",supported =" + betaAppDictionary[appId].NormalAppSupported.ToString() + ",version =" + betaAppDictionary[appId].NormalAppVersion);
                    }

                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

    }
}
