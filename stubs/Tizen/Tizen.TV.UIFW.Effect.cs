// Stand-in for the platform API `Tizen.TV.UIFW.Effect`, written from its callers in this repo.
namespace Tizen.TV.UIFW.Effect
{
    internal static class NamespaceMarker { }
}
