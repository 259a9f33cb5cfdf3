// Stand-in for the platform API `Tizen.TV.Multimedia`, written from its callers in this repo.
namespace Tizen.TV.Multimedia
{
    internal static class NamespaceMarker { }
}
