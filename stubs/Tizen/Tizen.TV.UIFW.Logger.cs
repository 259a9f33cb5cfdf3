// Stand-in for the platform API `Tizen.TV.UIFW.Logger`, written from its callers in this repo.
namespace Tizen.TV.UIFW.Logger
{
    internal static class NamespaceMarker { }
}
