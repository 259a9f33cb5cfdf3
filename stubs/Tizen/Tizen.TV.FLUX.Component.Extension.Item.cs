// Stand-in for the platform API `Tizen.TV.FLUX.Component.Extension.Item`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Component.Extension.Item
{
    internal static class NamespaceMarker { }
}
