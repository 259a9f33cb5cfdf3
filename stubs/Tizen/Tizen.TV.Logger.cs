// Stand-in for the platform API `Tizen.TV.Logger`, written from its callers in this repo.
namespace Tizen.TV.Logger
{
    internal static class NamespaceMarker { }
}
