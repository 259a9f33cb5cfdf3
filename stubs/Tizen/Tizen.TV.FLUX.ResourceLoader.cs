// Stand-in for the platform API `Tizen.TV.FLUX.ResourceLoader`, written from its callers in this repo.
namespace Tizen.TV.FLUX.ResourceLoader
{
    internal static class NamespaceMarker { }
}
