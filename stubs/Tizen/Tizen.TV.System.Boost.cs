// Stand-in for the platform API `Tizen.TV.System.Boost`: a CPU boost request is a device part; it is only logged.
namespace Tizen.TV.System.Boost
{
    public enum BoostTypeFramework { FRAMEWORK_NONE = 0, FRAMEWORK_MULTIMEDIA }
    public enum BoostKeyEvent { BOOST_KEY_OFF = 0, BOOST_KEY_ON }

    public struct BoostParent
    {
        public BoostTypeFramework frameworkType;
    }

    public struct BoostKeyInfo
    {
        public BoostParent parent;
        public BoostKeyEvent keyEvent;
    }

    public class Boost
    {
        public int BoostRequestByAppId(string appId, int pid, ref BoostKeyInfo keyInfo)
        {
            Tizen.Log.Info("Boost", $"boost {appId} pid {pid} {keyInfo.keyEvent}");
            return 0;
        }
    }
}
