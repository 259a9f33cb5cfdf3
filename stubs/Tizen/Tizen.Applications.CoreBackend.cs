// Stand-in for the platform API `Tizen.Applications.CoreBackend`, written from its callers in this repo.
namespace Tizen.Applications.CoreBackend
{
    internal static class NamespaceMarker { }
}
