// Stand-in for the platform API `Tizen.NUI.Accessibility`, written from its callers in this repo.
namespace Tizen.NUI.Accessibility
{
    internal static class NamespaceMarker { }
}
