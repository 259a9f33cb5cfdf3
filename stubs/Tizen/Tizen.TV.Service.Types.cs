// Stand-in for the platform API `Tizen.TV.Service.Types`, written from its callers in this repo.
namespace Tizen.TV.Service.Types
{
    internal static class NamespaceMarker { }
}
