// Stand-in for the platform API `Tizen.TV.Service.Flux.Util`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.Util
{
    internal static class NamespaceMarker { }
}
