// Stand-in for the platform API `Tizen.NUI.Components`, written from its callers in this repo.
namespace Tizen.NUI.Components
{
    internal static class NamespaceMarker { }
}
