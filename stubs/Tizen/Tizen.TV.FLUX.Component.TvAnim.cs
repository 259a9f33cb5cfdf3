// Stand-in for the platform API `Tizen.TV.FLUX.Component.TvAnim`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Component.TvAnim
{
    internal static class NamespaceMarker { }
}
