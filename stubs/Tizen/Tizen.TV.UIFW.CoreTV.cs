// Stand-in for the platform API `Tizen.TV.UIFW.CoreTV`, written from its callers in this repo.
namespace Tizen.TV.UIFW.CoreTV
{
    internal static class NamespaceMarker { }
}
