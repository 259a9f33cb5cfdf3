// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast.TVPlus`: TV Plus channels.
namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    public interface ITVPlus
    {
        bool SetDeepLink(string json);
        bool GetServiceIdFromOnTVProviderAndService(string providerId, string serviceId, out ulong tcServiceId);
        bool GetFreesiaVersion(ref string version);
    }
}
