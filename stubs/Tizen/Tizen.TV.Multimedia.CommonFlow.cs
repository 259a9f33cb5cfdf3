// Stand-in for the platform API `Tizen.TV.Multimedia.CommonFlow`, written from its callers in this repo.
namespace Tizen.TV.Multimedia.CommonFlow
{
    internal static class NamespaceMarker { }
}
