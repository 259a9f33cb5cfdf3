// Stand-in for the platform API `Tizen.NUI.UIComponents`, written from its callers in this repo.
namespace Tizen.NUI.UIComponents
{
    internal static class NamespaceMarker { }
}
