// Stand-in for the platform API `Tizen.TV.Messaging.Mbr`: imported by the code, nothing of it is called.
namespace Tizen.TV.Messaging.Mbr
{
    public static class MbrMessaging { }
}
