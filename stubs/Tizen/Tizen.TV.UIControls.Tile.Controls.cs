// Stand-in for the platform API `Tizen.TV.UIControls.Tile.Controls`, written from its callers in this repo.
namespace Tizen.TV.UIControls.Tile.Controls
{
    internal static class NamespaceMarker { }
}
