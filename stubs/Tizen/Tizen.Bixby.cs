// Stand-in for the platform API `Tizen.Bixby`, written from its callers in this repo.
namespace Tizen.Bixby
{
    internal static class NamespaceMarker { }
}
