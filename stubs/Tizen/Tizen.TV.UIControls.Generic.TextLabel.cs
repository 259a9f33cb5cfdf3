// Stand-in for the platform API `Tizen.TV.UIControls.Generic.TextLabel`, written from its callers in this repo.
namespace Tizen.TV.UIControls.Generic.TextLabel
{
    internal static class NamespaceMarker { }
}
