// Stand-in for the platform API `Tizen.NUI.Buildings`, written from its callers in this repo.
namespace Tizen.NUI.Buildings
{
    internal static class NamespaceMarker { }
}
