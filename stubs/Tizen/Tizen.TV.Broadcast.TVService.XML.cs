// Stand-in for the platform API `Tizen.TV.Broadcast.TVService.XML`, written from its callers in this repo.
namespace Tizen.TV.Broadcast.TVService.XML
{
    internal static class NamespaceMarker { }
}
