// Stand-in for the platform API `Tizen.TV.Device`, written from its callers in this repo.
namespace Tizen.TV.Device
{
    internal static class NamespaceMarker { }
}
