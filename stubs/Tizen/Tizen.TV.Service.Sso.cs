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
        public static string GetAccountUIApplicationPackageID() => Platform.Get("db/sso/account_ui_app", "com.quavilor.tv.account");

        public enum LoginState { Logout = 0, Login = 1 }

        public struct LoginInfo
        {
            public string LoginId;
            public string UserIcon;
        }

        public delegate void LoginStateCallback(global::System.IntPtr userData, int result, LoginState state, string account, string userIcon);
        public delegate void GetUserJsonInfoCallback(global::System.IntPtr userData, int result, string responseData);
        public delegate void ShowCallback(global::System.IntPtr userData, int result, int state);

        /// <summary>The signed-in account (`memory/sso/login_id`, `memory/sso/user_icon`); -1 when signed out.</summary>
        public static int GetLoginInfo(out LoginInfo info)
        {
            info = new LoginInfo { LoginId = Platform.Get("memory/sso/login_id", ""), UserIcon = Platform.Get("memory/sso/user_icon", "") };
            return GetLoginStatus() == 1 ? 0 : -1;
        }

        public static int GetUserJsonInfo(GetUserJsonInfoCallback callback, global::System.IntPtr userData)
        {
            callback?.Invoke(userData, 0, "{\"login_id\":\"" + Platform.Get("memory/sso/login_id", "") + "\"}");
            return 0;
        }

        /// <summary>Calls back when `memory/sso/login_status` changes.</summary>
        public static int SubscribeLoginState(LoginStateCallback callback, global::System.IntPtr userData)
        {
            Platform.Watch("memory/sso/login_status", v => callback?.Invoke(userData, 0, v == "1" ? LoginState.Login : LoginState.Logout, Platform.Get("memory/sso/login_id", ""), Platform.Get("memory/sso/user_icon", "")));
            return 0;
        }

        /// <summary>Opens the account panel (an app of the platform: printed as its launch); the callback comes when it closes.</summary>
        public static int ShowAccountView(string callerId, ShowCallback callback)
        {
            Platform.RecordLaunch(GetAccountUIApplicationPackageID(), "account_view", new[] { new global::System.Collections.Generic.KeyValuePair<string, string>("caller", callerId) });
            return 0;
        }
    }

    public static class Log { }
}
