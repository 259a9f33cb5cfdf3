// Stand-in for the platform API `Tizen.TV.Service.Settings`, written from its callers in this repo.
namespace Tizen.TV.Service.Settings
{
    internal static class NamespaceMarker { }
}
