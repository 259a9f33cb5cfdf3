// Stand-in for the platform API `Tizen.TV.FLUX.Container`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Container
{
    internal static class NamespaceMarker { }
}
