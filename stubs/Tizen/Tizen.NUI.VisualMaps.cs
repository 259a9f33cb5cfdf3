// Stand-in for the platform API `Tizen.NUI.VisualMaps`, written from its callers in this repo.
namespace Tizen.NUI.VisualMaps
{
    internal static class NamespaceMarker { }
}
