// Stand-in for the platform API `Tizen.TV.Multimedia.ContentService.Defines`, written from its callers in this repo.
namespace Tizen.TV.Multimedia.ContentService.Defines
{
    internal static class NamespaceMarker { }
}
