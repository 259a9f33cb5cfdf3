// Stand-in for the platform API `Tizen.TV.Service.Flux.Component`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.Component
{
    internal static class NamespaceMarker { }
}
