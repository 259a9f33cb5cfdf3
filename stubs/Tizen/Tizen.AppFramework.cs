// Stand-in for the platform API `Tizen.AppFramework`, written from its callers in this repo.
namespace Tizen.AppFramework
{
    internal static class NamespaceMarker { }
}
