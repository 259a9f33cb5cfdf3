// Stand-in for the platform API `Tizen.TV.UIControls.Generic.ImageView`, written from its callers in this repo.
namespace Tizen.TV.UIControls.Generic.ImageView
{
    internal static class NamespaceMarker { }
}
