// Stand-in for the platform API `Tizen.TV.UIControls`, written from its callers in this repo.
namespace Tizen.TV.UIControls
{
    internal static class NamespaceMarker { }
}
