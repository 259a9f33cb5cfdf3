// Stand-in for the platform API `Tizen.TV.Service.CoBASdk`, written from its callers in this repo.
namespace Tizen.TV.Service.CoBASdk
{
    internal static class NamespaceMarker { }
}
