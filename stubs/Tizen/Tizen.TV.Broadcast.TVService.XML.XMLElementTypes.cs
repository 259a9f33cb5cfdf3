// Stand-in for the platform API `Tizen.TV.Broadcast.TVService.XML.XMLElementTypes`, written from its callers in this repo.
namespace Tizen.TV.Broadcast.TVService.XML.XMLElementTypes
{
    internal static class NamespaceMarker { }
}
