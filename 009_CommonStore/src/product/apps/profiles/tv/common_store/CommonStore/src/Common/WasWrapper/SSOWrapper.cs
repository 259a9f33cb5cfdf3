/*
 * Keeps a cached copy of the SSO login state, account name and icon data, read from the Sso
 * service and used to build the store's sign-in button. Init reads the current state through
 * GetSSOLoginState and GetSSOLoginInfo and stores it through UpdateAccountInfo. It then reads the
 * state again on each EVENT_ON_ACTIVE unless B2B support or hotel mode is on. UpdateAccountInfo is
 * the only place the login fields change, and it triggers EVENT_SIGN_STATE_UPDATE when the state,
 * account or icon differ from the cached values. SaveAppInfo keeps a pending install that
 * ShowSSOPopupCallback starts once the account view reports back with the user logged in.
 * GetUserIcon and GetNickName read only the cached fields.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Container;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Flux.Util;
using Tizen.TV.Logger;
using Tizen.TV.Service.Sso;
using ToolKitSso = Tizen.TV.Service.Sso;
using LitJson;
using WASConnect;

using Tizen.TV.Service.Settings;



namespace Tizen.TV.Service.CommonStore
{

    public class SSOWrapper
    {

        /// <summary>
        /// True only after UpdateAccountInfo sees a login_state of "True" or "1"; set to false when
        /// it gets null data.
        /// </summary>
        private static bool loginState;
        /// <summary>
        /// Account name from the last update; set to an empty string by the logout path of
        /// UpdateAccountInfo.
        /// </summary>
        private static string ssoAccount;
        /// <summary>
        /// Raw icon JSON text from the last update, parsed later by GetUserIcon as an array of icon
        /// objects; set to an empty string on logout.
        /// </summary>
        private static string usrIconPath;
        /// <summary>
        /// Install request stored by SaveAppInfo, then used and cleared by ShowSSOPopupCallback.
        /// </summary>
        private static LaunchAppInfo launchAppInfo;
        /// <summary>
        /// Written only by GetUserIcon, with the status it was last called with.
        /// </summary>
        private static string lastBtnStatus;

        // params for save usr data.
        private static IntPtr usrData;

        // WAS Load time init
        public static void Init()
        {
            AppsLogger.Log($"", AppsLogger.LogLevel.LOG_ERROR);
            InitSSOAccountInfo();
            // Registered after the first read, so each later activation reads the account again
            // and picks up a changed icon or account.
            EventMediator.On("EVENT_ON_ACTIVE", OnActive);

        }

        // SSO API
        public static int GetSSOLoginState()
        {
            AppsLogger.Log($"", AppsLogger.LogLevel.LOG_ERROR);
            // Stays 0 if the service call throws, so callers treat a failure as logged out.
            int state = 0;
            try
            {
                state = Tizen.TV.Service.Sso.Sso.GetLoginStatus();
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exceptions : " + e, AppsLogger.LogLevel.LOG_ERROR);
            }

            // -1 becomes 0; callers in this class treat only a value of exactly 1 as logged in.
            if (state == -1)
            {
                state = 0;
            }
            AppsLogger.Log("Sso.GetLoginStatus()  ret = " + state, AppsLogger.LogLevel.LOG_ERROR);
            return state;
        }

        // SSO API
        public static JsonData GetSSOLoginInfo()
        {
            AppsLogger.Log($"", AppsLogger.LogLevel.LOG_ERROR);
            // Stays null unless GetLoginInfo returns 0. On success the object has login_id and
            // user_icon keys, which callers copy into account and user_icon.
            JsonData userInfoData = null;

            try
            {
                Tizen.TV.Service.Sso.Sso.LoginInfo userInfo;
                int ret = Tizen.TV.Service.Sso.Sso.GetLoginInfo(out userInfo);
                AppsLogger.Log($"result :{ret},userInfo: {userInfo}", AppsLogger.LogLevel.LOG_ERROR);

                if (ret == 0)
                {
                    userInfoData = new JsonData();
                    userInfoData.Add("login_id", userInfo.LoginId);
                    userInfoData.Add("user_icon", userInfo.UserIcon);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exceptions : " + e, AppsLogger.LogLevel.LOG_ERROR);
            }

            AppsLogger.Log($"Sso.GetLoginInfo() ret = {userInfoData?.ToString()}", AppsLogger.LogLevel.LOG_ERROR);

            return userInfoData;
        }

        // SSO API
        public static JsonData GetSSOJsonInfo()
        {
            AppsLogger.Log($"", AppsLogger.LogLevel.LOG_ERROR);

            JsonData userJsonInfo = null;
            Tizen.TV.Service.Sso.Sso.GetUserJsonInfoCallback userJsonInfoCB = null;
            // userJsonInfo is set only inside this callback, so the method returns whatever the
            // callback has stored by the time GetUserJsonInfo returns, or null.
            userJsonInfoCB = new Tizen.TV.Service.Sso.Sso.GetUserJsonInfoCallback((userData, cbResult, responseData) =>
            {
                AppsLogger.Log($"Get AccountData result : {cbResult},responseData : {responseData}", AppsLogger.LogLevel.LOG_ERROR);
                userJsonInfo = JsonMapper.ToObject(responseData);
                userJsonInfoCB = null;
            });

            try
            {
                Tizen.TV.Service.Sso.Sso.GetUserJsonInfo(userJsonInfoCB, IntPtr.Zero);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exceptions : " + e, AppsLogger.LogLevel.LOG_ERROR);
            }

            AppsLogger.Log($"Sso.GetUserJsonInfo() ret = {userJsonInfo}", AppsLogger.LogLevel.LOG_ERROR);
            return userJsonInfo;
        }

        // SSO API
        private static void AddListener()
        {
            AppsLogger.Log("AddListener", AppsLogger.LogLevel.LOG_ERROR);

            try
            {
                // Subscribes SSOStateChangeCallBack, which turns each login-state change into the
                // JSON shape that UpdateAccountInfo expects.
                int ret = Tizen.TV.Service.Sso.Sso.SubscribeLoginState(SSOStateChangeCallBack, usrData);
                AppsLogger.Log("Sso.SubscribeLoginState() ret:" + ret, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exceptions : " + e, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        /// <summary>
        /// A state other than 1 clears the cache through UpdateAccountInfo(null), which raises no
        /// event. State 1 goes through UpdateAccountInfoData, which fetches the account and may
        /// raise EVENT_SIGN_STATE_UPDATE.
        /// </summary>
        private static void InitSSOAccountInfo()
        {
            AppsLogger.Log("InitSSOAccountInfo", AppsLogger.LogLevel.LOG_ERROR);
            int ssoState = GetSSOLoginState();
            if (ssoState != 1)
            {
                AppsLogger.Log("InitSSOAccountInfo SSO log out!", AppsLogger.LogLevel.LOG_ERROR);
                UpdateAccountInfo(null);
                return;
            }

            UpdateAccountInfoData();
        }
        /// <summary>
        /// data must carry login_state, account and user_icon keys; null data means logged out.
        /// </summary>
        private static void UpdateAccountInfo(JsonData data)
        {
            AppsLogger.Log($"", AppsLogger.LogLevel.LOG_ERROR);

            if (data != null)
            {
                AppsLogger.Log("data = " + data.ToString() + ",login_state :" + data["login_state"].ToString(), AppsLogger.LogLevel.LOG_ERROR);
                
                bool tmpLoginState = false;
                // login_state comes in as bool true from ShowSSOPopupCallback, whose ToString
                // gives "True", or as an int from the other callers, where only 1 counts. For
                // example, a state of 2 gives false.
                if(data["login_state"].ToString() == "True" || data["login_state"].ToString() == "1")
                {
                    tmpLoginState = true;
                }

                AppsLogger.Log("tmpLoginState = " + tmpLoginState, AppsLogger.LogLevel.LOG_ERROR);

                // Compared before the fields are overwritten, so the event fires only when one of
                // the three values really changed; an identical repeat from OnActive stays silent.
                bool isStateChange = (loginState != tmpLoginState || ssoAccount != (string)data["account"] || usrIconPath != (string)data["user_icon"]);

                loginState = tmpLoginState;
                ssoAccount = (string)data["account"];
                usrIconPath = (string)data["user_icon"];
                AppsLogger.Log("UpdateAccountInfo bChange =" + isStateChange, AppsLogger.LogLevel.LOG_ERROR);
                if (isStateChange)
                {
                    AppsLogger.Log("UpdateAccountInfo, sso status change, triger event.", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Trigger("EVENT_SIGN_STATE_UPDATE", data);
                }
            }
            else
            {
                // The logout path only resets the fields and raises no EVENT_SIGN_STATE_UPDATE.
                AppsLogger.Log("login out", AppsLogger.LogLevel.LOG_ERROR);

                loginState = false;
                ssoAccount = "";
                usrIconPath = "";
            }
        }
        /// <summary>
        /// Repackages the subscription arguments; state is cast to int to match the numeric check
        /// in UpdateAccountInfo.
        /// </summary>
        private static void SSOStateChangeCallBack(IntPtr userData, int result, Tizen.TV.Service.Sso.Sso.LoginState state, string account, string userIcon)
        {
            AppsLogger.Log("SSOStateChangeCallBack data = " + userData + ", result =" + result + ", state =" + state + ", account = " + account + ", userIcon =" + userIcon, AppsLogger.LogLevel.LOG_ERROR);

            JsonData userData1 = new JsonData
            {
                { "login_state", (int)state },
                { "user_icon", userIcon },
                { "account", account }
            };
            UpdateAccountInfo(userData1);
        }
        /// <summary>
        /// Opens the account view, and ShowSSOPopupCallback runs when the view reports back. A
        /// thrown exception is only logged.
        /// </summary>
        public static void ShowSSOPopup()
        {
            try
            {
                int ret = Tizen.TV.Service.Sso.Sso.ShowAccountView("com.quavilor.tv.store", new Tizen.TV.Service.Sso.Sso.ShowCallback(ShowSSOPopupCallback));
                AppsLogger.Log("Sso.ShowAccountView() ret = " + ret, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exceptions : " + e, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        /// <summary>
        /// Ignores its result and state arguments and asks the service for the login status again
        /// instead.
        /// </summary>
        private static void ShowSSOPopupCallback(IntPtr callBackData, int result, int state)
        {
            AppsLogger.Log("data = " + callBackData, AppsLogger.LogLevel.LOG_ERROR);

            //if success, lauch app
            if (GetSSOLoginState() == 1)
            {
                // The app saved by SaveAppInfo is installed only if the user is now logged in and
                // an appID was saved.
                if (launchAppInfo != null && launchAppInfo.appID != null)
                {
                   InstallMgr.InstallApp(launchAppInfo.appID, launchAppInfo.appTitle, launchAppInfo.appSize, launchAppInfo.usbInstall, launchAppInfo.appIcon, launchAppInfo.lastFocusWgt);
                }
            }

            // Cleared whether or not login succeeded, so a later login never installs an old
            // request.
            launchAppInfo = null;

            if (GetSSOLoginState() == 1)
            {
                AppsLogger.Log("For Update usr icon.", AppsLogger.LogLevel.LOG_ERROR);
                JsonData loginInfo = GetSSOLoginInfo();
                if (loginInfo != null)
                {
                    AppsLogger.Log("ShowSSOPopupCallback:" + (string)loginInfo["login_id"] + " " + (string)loginInfo["user_icon"], AppsLogger.LogLevel.LOG_ERROR);
                    // login_state is the bool true here, which the "True" check in
                    // UpdateAccountInfo accepts.
                    JsonData tmpData = new JsonData
                    {
                        ["login_state"] = true,
                        ["account"] = loginInfo["login_id"],
                        ["user_icon"] = loginInfo["user_icon"]
                    };
                    UpdateAccountInfo(tmpData);
                }
            }
        }
        /// <summary>
        /// Only one pending install is kept; each call replaces the previous request.
        /// </summary>
        public static void SaveAppInfo(string appID, string appIcon, string appTitle, string appSize, bool usbInstall, FluxViewEx lastWgt)
        {
            AppsLogger.Log("SaveAppInfo appID = " + appID + ",lastWgt = " + lastWgt, AppsLogger.LogLevel.LOG_ERROR);
            if (launchAppInfo != null)
                launchAppInfo = null;

            launchAppInfo = new LaunchAppInfo
            {
                appID = appID,
                appIcon = appIcon,
                appTitle = appTitle,
                appSize = appSize,
                usbInstall = usbInstall,
                lastFocusWgt = lastWgt
            };
        }
        /// <summary>
        /// Returns the default icon when logged out or when usrIconPath is empty. Otherwise
        /// usrIconPath is parsed as a JSON array of icon objects and searched according to status.
        /// </summary>
        public static string GetUserIcon(string status = "")
        {
            AppsLogger.Log("status = " + status + ",loginState = " + loginState.ToString() + ",usrIconPath = " + usrIconPath, AppsLogger.LogLevel.LOG_ERROR);
            lastBtnStatus = status;
            string iconUrl = "";

            if (!loginState || usrIconPath == "")
            {
                iconUrl = CommonFunctions.GetDefaultSSOIcon();
            }
            else
            {
                JsonData objArray = JsonMapper.ToObject(usrIconPath);

                AppsLogger.Log("objArray = " + objArray, AppsLogger.LogLevel.LOG_ERROR);

                // For any status other than "focus", the first item whose iconPath_user_custom
                // file exists wins. Failing that, the iconPath_60 of the last item that has one is
                // used, and then the default icon. For example, [{iconPath_60:a},{iconPath_60:b}]
                // with no custom file gives b.
                if (status != "focus")
                {
                    string defaultIconUrl = "";
                    if (objArray != null)
                    {
                        foreach (JsonData item in objArray)
                        {
                            AppsLogger.Log("item = " + item, AppsLogger.LogLevel.LOG_ERROR);

                            if (item["iconPath_user_custom"] != null)
                            {
                                var userIconPath = (string)item["iconPath_user_custom"];
                                if (!string.IsNullOrEmpty(userIconPath))
                                {
                                    // Checks the local file, so a custom icon whose file is gone
                                    // falls back to iconPath_60.
                                    bool bFileExist = global::System.IO.File.Exists(userIconPath);
                                    AppsLogger.Log("bFileExist = " + bFileExist, AppsLogger.LogLevel.LOG_ERROR);
                                    if (bFileExist)
                                    {
                                        iconUrl = userIconPath;
                                        break;
                                    }
                                }
                            }
                            if (item["iconPath_60"] != null)
                            {
                                defaultIconUrl = (string)item["iconPath_60"];
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(iconUrl))
                    {
                        iconUrl = defaultIconUrl != "" ? defaultIconUrl : CommonFunctions.GetDefaultSSOIcon();
                    }
                }
                else
                {
                    // In the focus state, the first item that carries iconPath_120 is used, with
                    // the default icon as the fallback.
                    if (objArray != null)
                    {
                        foreach (JsonData item in objArray)
                        {
                            AppsLogger.Log("item = " + item, AppsLogger.LogLevel.LOG_ERROR);

                            if (item["iconPath_120"] != null)
                            {
                                iconUrl = (string)item["iconPath_120"];
                                break;
                            }
                        }
                    }
                    iconUrl = iconUrl != "" ? iconUrl : CommonFunctions.GetDefaultSSOIcon();
                }
            }
            AppsLogger.Log("iconUrl = " + iconUrl, AppsLogger.LogLevel.LOG_ERROR);

            return iconUrl;
        }

        /// <summary>
        /// Shows the localized sign-in text unless the user is logged in with a non-empty account,
        /// in which case it shows the account name.
        /// </summary>
        public static string GetNickName()
        {
            string nickName = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");

            if (loginState && ssoAccount != null && ssoAccount.Length > 0)
            {
                nickName = ssoAccount;
            }
            AppsLogger.Log("nickName = " + nickName, AppsLogger.LogLevel.LOG_ERROR);

            return nickName;
        }
        
        /// <summary>
        /// Builds the update from a fresh status query. login_state is the raw int, and account and
        /// user_icon stay empty when not logged in or when GetSSOLoginInfo returns null. The data
        /// passed on is never null, so a change from logged in to logged out raises
        /// EVENT_SIGN_STATE_UPDATE here.
        /// </summary>
        private static void UpdateAccountInfoData()
        {
            AppsLogger.Log($"", AppsLogger.LogLevel.LOG_ERROR);
            int ssoState = GetSSOLoginState();

            JsonData tmpData = new JsonData();
            tmpData["login_state"] = ssoState;
            tmpData["account"] = "";
            tmpData["user_icon"] = "";
            if (ssoState == 1)
            {
                JsonData loginInfo = GetSSOLoginInfo();
                if (loginInfo != null)
                {
                    AppsLogger.Log("AccountInfo:" + (string)loginInfo["login_id"] + " " + (string)loginInfo["user_icon"], AppsLogger.LogLevel.LOG_ERROR);
                    tmpData["account"] = loginInfo["login_id"];
                    tmpData["user_icon"] = loginInfo["user_icon"];
                }
            }
            UpdateAccountInfo(tmpData);
        }

        /// <summary>
        /// Holds the arguments for InstallMgr.InstallApp between SaveAppInfo and
        /// ShowSSOPopupCallback; lastFocusWgt is the view passed along with them.
        /// </summary>
        public class LaunchAppInfo
        {
            public string appID;
            public string appTitle;
            public string appSize;
            public string appIcon;
            public bool usbInstall;
            public FluxViewEx lastFocusWgt;
        }

        private static void OnActive(object obj)
        {
            AppsLogger.Log("OnActive: Check user icon", AppsLogger.LogLevel.LOG_ERROR);

            // QA_VC UD-235475, because in factory mode, the changing sso icon not work, NOT update.
            if (!CommonStatusFunction.IsB2BSupport() && !DeviceInfo.Instance.IsHotelMode)
            {
                // Skipped when B2B support or hotel mode is on, so the cached account stays as it
                // was in those modes.
                UpdateAccountInfoData();
            }
        }
    }

}
