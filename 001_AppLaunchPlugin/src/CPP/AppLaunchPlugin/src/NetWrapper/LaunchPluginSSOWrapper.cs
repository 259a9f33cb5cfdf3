/*
 * Wraps the platform Sso API behind one shared instance that caches whether the user is logged in,
 * plus the account and icon path. Init fills that cache from the current login status and then
 * subscribes to login-state changes, and SSOStateChangeCallBack keeps the cache current through
 * UpdateAccountInfo. Callers register string listeners with AddSsoCallback. ShowSSOPopup opens the
 * account view only when at least one listener exists, and LaunchSSOCallback then sends them a
 * JSON result built from the cached login flag. Direct queries such as GetSSOLoginState and
 * GetSSOLoginInfo call Sso each time, log any exception and return 0 or null instead.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    using Sso = Tizen.TV.Service.Sso.Sso;

    internal class LaunchPluginSSOWrapper
    {
        /// <summary>
        /// Shared instance whose cached login fields are the ones that the subscription callback
        /// and LaunchSSOCallback read and write.
        /// </summary>
        public static LaunchPluginSSOWrapper Instance = new LaunchPluginSSOWrapper();
        /// <summary>
        /// Written only by UpdateAccountInfo. They stay false or null until Init runs, and they are
        /// reset to false and empty strings after a logout.
        /// </summary>
        private bool    loginState;
        private string ssoAccount;
        private string   usrIconPath;
        private JObject userJsonInfo = null;

        public JObject UserJsonInfo
        {
            get
            {
                return userJsonInfo;
            }
        }
        /// <summary>
        /// Multicast list of listeners that receive the JSON result string. While it is null,
        /// ShowSSOPopup returns -1 without opening anything.
        /// </summary>
        private Action<string> ssoCallBack = null;
        private IntPtr usrdata;

        public void Init()
        {
            LaunchPluginLogger.Log();
            // Fills the cache before subscribing, so the cached fields hold the current state even
            // if no change notification ever arrives.
            InitSSOAccountInfo();
            try
            {
                // SAFAPI Sso SubscribeLoginState
                int ret = Sso.SubscribeLoginState(SSOStateChangeCallBack, usrdata);
                LaunchPluginLogger.Log("Sso.SubscribeLoginState(), ret :" + ret.ToString());
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception ex:" + ex);
            }
        }

        public void AddSsoCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb);
            // Removing cb before adding it keeps one delegate from being registered twice. For
            // example, adding the same cb twice still leaves one copy, so it is invoked once.
            if (ssoCallBack != null)
            {
                ssoCallBack -= cb;
            }
            ssoCallBack += cb;
        }

        public void RemoveSsoCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("cb = " + cb);
            // Removing a delegate that was never added leaves the list unchanged.
            ssoCallBack -= cb;

        }

        public bool IsSSOLogin()
        {
            LaunchPluginLogger.Log();
            // Only status 1 counts as signed in. Any other value, including the 0 returned after
            // an exception, is reported as needing sign-in.
            if (GetSSOLoginState() == 1)
            {
                LaunchPluginLogger.Log("signin.");
                return true;
            }
            else
            {
                LaunchPluginLogger.Log("need signin.");
                return false;
            }
        }

        public int GetSSOLoginState()
        {
            // Returned unchanged as 0 when Sso.GetLoginStatus throws.
            int state = 0;
            try
            {
                state = Sso.GetLoginStatus();
                LaunchPluginLogger.Log("Sso.GetLoginStatus(), ret = " + state.ToString());
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception ex:" + ex);
            }
            return state;
        }

        public JObject GetSSOLoginInfo()
        {
            LaunchPluginLogger.Log("GetSSOLoginInfo");
            try
            {
                Sso.LoginInfo loginInfo;
                int ret = Sso.GetLoginInfo(out loginInfo);
                // Only return code 0 produces an object, with the keys login_id and user_icon. Any
                // other code, or an exception, yields null.
                if (ret == 0)
                {
                    var temp = new JObject();
                    temp.Add("login_id", loginInfo.LoginId);
                    temp.Add("user_icon", loginInfo.UserIcon);
                    LaunchPluginLogger.Log("GetSSOLoginInfo GetSSOLoginInfo() ret = " + temp?.ToString());
                    return temp;
                }

            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception ex:" + ex);
            }
            return null;
        }

        /// <summary>
        /// Returns -1 in every case, and the try block only logs that value.
        /// </summary>
        public int GetUserJsonInfo()
        {
            int result = -1;
            try
            {
                LaunchPluginLogger.Log("result" + result.ToString());
            }
            catch (Exception ex)
            {
                LaunchPluginLogger.Log("exception =" + ex.ToString());
            }
            return result;
        }

        private void InitSSOAccountInfo()
        {
            LaunchPluginLogger.Log("InitSSOAccountInfo");
            // Full account info is fetched only for status 1. Any other status clears the cache
            // through the null path of UpdateAccountInfo.
            if (GetSSOLoginState() != 1)
            {
                LaunchPluginLogger.Log("InitSSOAccountInfo SSO log out!");
                UpdateAccountInfo(null);
                return;
            }

            // If GetSSOLoginInfo returns null, UpdateAccountInfoData leaves the cache as it was.
            UpdateAccountInfoData();
        }

        /// <summary>
        /// Expects an object with login_state, account and user_icon, while null means logged out.
        /// login_state counts as logged in only when its text is "True" (the bool set by
        /// UpdateAccountInfoData) or "1" (the int cast from the callback's state). A state that
        /// casts to 2, for example, gives "2" and leaves the flag false. data must contain
        /// login_state, because it is read without a null check.
        /// </summary>
        void UpdateAccountInfo(JObject data)
        {
            bool isloginState = false;
            if (data != null)
            {
                LaunchPluginLogger.Log("data = " + data.ToString());
                LaunchPluginLogger.Log("data = " + data["login_state"].ToString());
                if (data["login_state"].ToString() == "True" || data["login_state"].ToString() == "1")
                {
                    isloginState = true;
                }
                LaunchPluginLogger.Log("tmpLoginState = " + isloginState);

                // Compared before the fields are overwritten, so it reflects the difference from
                // the previous cache. It is only logged.
                bool bChange = (loginState != isloginState || ssoAccount != (string)data["account"] || usrIconPath != (string)data["user_icon"]);

                loginState = isloginState;
                ssoAccount = (string)data["account"];
                usrIconPath = (string)data["user_icon"];

                LaunchPluginLogger.Log("UpdateAccountInfo bChange =" + bChange);
                if (bChange == true)
                {
                    LaunchPluginLogger.Log("UpdateAccountInfo, sso status change, triger event.");
                }
            }
            else //data == NULL
            {
                loginState = false;
                ssoAccount = "";
                usrIconPath = "";
            }
        }

        /// <summary>
        /// Login-state subscription handler registered in Init. An Out state resets the cache.
        /// Every other state is passed on as its integer value, and UpdateAccountInfo treats only 1
        /// as logged in.
        /// </summary>
        void SSOStateChangeCallBack(global::System.IntPtr data, int result, Sso.LoginState state, string account, string userIcon)
        {
            LaunchPluginLogger.Log("SSOStateChangeCallBack data = " + data.ToString() + ", result =" + result.ToString() + ", state =" + state.ToString() + ", account = " + account + ", userIcon =" + userIcon);
            if (state == Sso.LoginState.Out)
            {
                UpdateAccountInfo(null);
            }
            else
            {
                var temp = new JObject();
                temp.Add("login_state", (int)state);
                temp.Add("user_icon", userIcon);
                temp.Add("account", account);

                UpdateAccountInfo(temp);
            }
        }

        public int ShowSSOPopup()
        {
            int result = -1;
            // With no listener registered, the account view is not shown and -1 is returned.
            if (ssoCallBack != null)
            {
                LaunchPluginLogger.Log("LaunchSSOCallback");
                try
                {
                    // Returns the result code of Sso.ShowAccountView, or -1 if it throws. The
                    // outcome arrives later through LaunchSSOCallback.
                    result = Sso.ShowAccountView("Tizen.TV.Service.AppLaunchPlugin", LaunchSSOCallback);
                }
                catch (Exception ex)
                {
                    LaunchPluginLogger.Log("exception ex = " + ex.ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// Completion handler for ShowAccountView. It ignores the state argument and uses the
        /// cached loginState, so the reply depends on whether the subscription callback has already
        /// updated the cache. A result of 0 gives result 2 or 3, and any other result gives -2.
        /// Every registered listener receives the same JSON string.
        /// </summary>
        private void LaunchSSOCallback(global::System.IntPtr callBackData, int result, int state)
        {
            LaunchPluginLogger.Log("callBackData = " + callBackData.ToString()
                                   + ", result =" + result.ToString()
                                   + ",state =" + state.ToString()
                                  );
            var jsonObj = new JObject();
            if (result == 0)
            {
                if (loginState)
                {
                    LaunchPluginLogger.Log("user has logined in.");
                    jsonObj["result"] = 2;
                    jsonObj["desc"] = "User login successed";
                }
                else
                {
                    LaunchPluginLogger.Log("user has logined in.");
                    jsonObj["result"] = 3;
                    jsonObj["desc"] = "User login failed";
                }
            }
            else
            {
                LaunchPluginLogger.Log("Show SSO panel failed.");
                jsonObj["result"] = -2;
                jsonObj["desc"] = "Show SSO panel failed";
            }
            ssoCallBack?.Invoke(jsonObj.ToString());

        }

        /// <summary>
        /// Renames login_id to the account key and sets login_state to true, matching the keys
        /// UpdateAccountInfo reads.
        /// </summary>
        private void UpdateAccountInfoData()
        {
            LaunchPluginLogger.Log();
            var temp = GetSSOLoginInfo();
            if (temp != null)
            {
                LaunchPluginLogger.Log("AccountInfo:" + (string)temp["login_id"] + " " + (string)temp["user_icon"]);
                var data = new JObject();
                data.Add("login_state", true);
                data.Add("account", temp["login_id"]);
                data.Add("user_icon", temp["user_icon"]);
                UpdateAccountInfo(data);
            }
        }
    }
}
