// Stand-in for the platform API `Tizen.Network.Connection`, written from its callers in this repo.
namespace Tizen.Network.Connection
{
    internal static class NamespaceMarker { }
}
