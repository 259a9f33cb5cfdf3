// Stand-in for the platform API `Tizen.TV.Service.UtilityCenter`, written from its callers in this repo.
namespace Tizen.TV.Service.UtilityCenter
{
    internal static class NamespaceMarker { }
}
