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
    }
}
