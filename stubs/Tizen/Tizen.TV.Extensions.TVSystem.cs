// Stand-in for the platform API `Tizen.TV.Extensions.TVSystem`, written from its callers in this repo.
namespace Tizen.TV.Extensions.TVSystem
{
    internal static class NamespaceMarker { }
}
