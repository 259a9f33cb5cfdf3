// Stand-in for the platform API `Tizen.TV.UIControls.Tile`, written from its callers in this repo.
namespace Tizen.TV.UIControls.Tile
{
    internal static class NamespaceMarker { }
}
