// Stand-in for the platform API `Tizen.TV.Log`, written from its callers in this repo.
namespace Tizen.TV.Log
{
    internal static class NamespaceMarker { }
}
