// Stand-in for the platform library `Tizen.TV.Service.CoBA.Core.Util` (CoBA): the Smart Hub terms (disclaimer).
// Agreement is the setting `db/smarthub/disclaimer_agreed`; Launch sends the launch request of the terms app.
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public class Disclaimer : Singleton<Disclaimer>
    {
        public enum LaunchType { Settings, LaucnhForce, FIRST }

        public bool IsDisclaimerAgreeDefault() => Platform.GetBool("db/smarthub/disclaimer_agreed");

        public void Launch(LaunchType type, string caller = null, string param1 = null, string param2 = null)
        {
            var ac = new AppControl { ApplicationId = Platform.Get("db/smarthub/disclaimer_app", "com.quavilor.tv.smarthub-terms"), Operation = AppControlOperations.Default };
            ac.ExtraData.Add("launch_type", type.ToString());
            if (caller != null)
            {
                ac.ExtraData.Add("caller", caller);
            }
            AppControl.SendLaunchRequest(ac);
        }
    }

    /// <summary>Launches an app by id with extra data: a launch request (recorded and printed).</summary>
    public static class AppLauncher
    {
        public static bool LaunchApp(string appId, global::System.Collections.Generic.Dictionary<string, string> extraData = null, bool background = false)
        {
            return LaunchAppWithResult(appId, extraData, background, null);
        }

        public static bool LaunchAppWithResult(string appId, global::System.Collections.Generic.Dictionary<string, string> extraData, bool background, AppControlReplyCallback reply)
        {
            var ac = new AppControl { ApplicationId = appId, Operation = AppControlOperations.Default };
            if (extraData != null)
            {
                foreach (var kv in extraData)
                {
                    ac.ExtraData.Add(kv.Key, kv.Value);
                }
            }
            if (background)
            {
                ac.ExtraData.Add("__K_BG_LAUNCH", "enable");
            }
            AppControl.SendLaunchRequest(ac, reply);
            return true;
        }
    }
}

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>Platform messages before an action. The account nudge shows (the nudge app is launched and the
    /// action dropped) when the TV asks for sign-in (db/sso/enforce_login) and nobody is signed in.</summary>
    public static class Message
    {
        public enum Type { V2C_SHOWA_COMMON_NUDGE }

        public static bool Show(Type type, string caller, bool check = false)
        {
            if (!Platform.GetBool("db/sso/enforce_login") || Platform.GetInt("memory/sso/login_status") != 0)
            {
                return false;
            }
            AppLauncher.LaunchApp("com.quavilor.tv.NudgeService", new global::System.Collections.Generic.Dictionary<string, string> { { "caller", caller } });
            return true;
        }
    }
}
