// Stand-in for the platform API `Tizen.TV.ApplicationHub`, written from its callers in this repo.
namespace Tizen.TV.ApplicationHub
{
    internal static class NamespaceMarker { }
}
