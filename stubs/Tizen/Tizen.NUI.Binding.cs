// Stand-in for the platform API `Tizen.NUI.Binding`, written from its callers in this repo.
namespace Tizen.NUI.Binding
{
    internal static class NamespaceMarker { }
}
