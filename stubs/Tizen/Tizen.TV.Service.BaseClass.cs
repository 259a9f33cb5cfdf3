// Stand-in for the platform API `Tizen.TV.Service.BaseClass`, written from its callers in this repo.
namespace Tizen.TV.Service.BaseClass
{
    internal static class NamespaceMarker { }
}
