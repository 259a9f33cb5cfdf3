// Stand-in for the platform API `WASConnect`, written from its callers in this repo.
namespace WASConnect
{
    internal static class NamespaceMarker { }
}
