// Stand-in for the platform API `Tizen.TV.Service.UtilityCenter.SAF`, written from its callers in this repo.
namespace Tizen.TV.Service.UtilityCenter.SAF
{
    internal static class NamespaceMarker { }
}
