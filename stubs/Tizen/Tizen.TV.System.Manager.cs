// Stand-in for the platform API `Tizen.TV.System.Manager`, written from its callers in this repo.
namespace Tizen.TV.System.Manager
{
    internal static class NamespaceMarker { }
}
