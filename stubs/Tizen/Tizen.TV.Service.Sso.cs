// Stand-in for the platform API `Tizen.TV.Service.Sso` (Samsung-style single sign-on): sign-in is a service
// that is not rebuilt. It answers "not signed in" (`memory/sso/login_status` 0) until a test's own call sets it.
namespace Tizen.TV.Service.Sso
{
    public static class Sso
    {
        public static int GetLoginStatus() => Platform.GetInt("memory/sso/login_status");
        public static bool CheckEnforceLoginCondition() => Platform.GetBool("db/sso/enforce_login");
        public static int GetAccountNumber() => Platform.GetInt("db/sso/account_count");
        public static bool CheckTemporaryLogoutCondition() => Platform.GetBool("db/sso/temporary_logout");
        public static string GetGuid() => Platform.Get("db/sso/guid");
        public static string GetAccountUIApplicationPackageID() => Platform.Get("db/sso/account_ui_app", "com.quavilor.tv.account");

        public enum LoginState { Out = 0, In = 1 }

        public struct LoginInfo
        {
            public string LoginId;
            public string UserIcon;
        }

        public delegate void LoginStateCallback(global::System.IntPtr userData, int result, LoginState state, string account, string userIcon);
        public delegate void GetUserJsonInfoCallback(global::System.IntPtr userData, int result, string responseData);

        public static int GetUserJsonInfo(GetUserJsonInfoCallback callback, global::System.IntPtr userData)
        {
            callback?.Invoke(userData, 0, "{\"login_id\":\"" + Platform.Get("db/sso/login_id", "") + "\"}");
            return 0;
        }

        public delegate void ShowCallback(global::System.IntPtr callBackData, int result, int state);

        /// <summary>The signed-in account: `db/sso/login_id` and `db/sso/user_icon`; 0 when signed in, else -1.</summary>
        public static int GetLoginInfo(out LoginInfo info)
        {
            info = new LoginInfo { LoginId = Platform.Get("db/sso/login_id", ""), UserIcon = Platform.Get("db/sso/user_icon", "") };
            return GetLoginStatus() == 1 ? 0 : -1;
        }

        /// <summary>The callback fires each time `memory/sso/login_status` changes.</summary>
        public static int SubscribeLoginState(LoginStateCallback callback, global::System.IntPtr userData)
        {
            Platform.Watch("memory/sso/login_status", _ =>
            {
                GetLoginInfo(out var info);
                callback(userData, 0, GetLoginStatus() == 1 ? LoginState.In : LoginState.Out, info.LoginId, info.UserIcon);
            });
            return 0;
        }

        /// <summary>Opens the account panel (the app `db/sso/account_ui_app`, printed as a launch request); the callback
        /// fires once, when the user signs in there (`memory/sso/login_status` changes).</summary>
        public static int ShowAccountView(string callerId, ShowCallback callback)
        {
            Platform.RecordLaunch(GetAccountUIApplicationPackageID(), "show_account_view", new[] { new global::System.Collections.Generic.KeyValuePair<string, string>("caller", callerId) });
            global::System.Action<string> once = null;
            once = _ =>
            {
                Platform.Unwatch("memory/sso/login_status", once);
                callback?.Invoke(global::System.IntPtr.Zero, 0, GetLoginStatus());
            };
            Platform.Watch("memory/sso/login_status", once);
            return 0;
        }
    }

    public static class Log { }
}
