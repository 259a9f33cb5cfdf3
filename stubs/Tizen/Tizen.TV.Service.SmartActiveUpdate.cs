// Stand-in for the platform API `Tizen.TV.Service.SmartActiveUpdate`, written from its callers in this repo.
namespace Tizen.TV.Service.SmartActiveUpdate
{
    internal static class NamespaceMarker { }
}
