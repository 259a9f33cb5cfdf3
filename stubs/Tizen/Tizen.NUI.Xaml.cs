// Stand-in for the platform API `Tizen.NUI.Xaml`, written from its callers in this repo.
namespace Tizen.NUI.Xaml
{
    internal static class NamespaceMarker { }
}
