// Stand-in for the platform API `Tizen.TV.Service.Flux.Api`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.Api
{
    internal static class NamespaceMarker { }
}
