// Stand-in for the platform API `Tizen.TV.Service.Flux.Input`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.Input
{
    internal static class NamespaceMarker { }
}
