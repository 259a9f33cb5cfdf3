// Stand-in for the platform API `Tizen.TV.Device.Terms`, written from its callers in this repo.
namespace Tizen.TV.Device.Terms
{
    internal static class NamespaceMarker { }
}
