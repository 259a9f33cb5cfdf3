// Stand-in for the platform API `Tizen.TV.UIControls.Bubbles.RadialCategory`, written from its callers in this repo.
namespace Tizen.TV.UIControls.Bubbles.RadialCategory
{
    internal static class NamespaceMarker { }
}
