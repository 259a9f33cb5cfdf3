// Stand-in for the platform API `Tizen.TV.Service.Flux.Event`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.Event
{
    internal static class NamespaceMarker { }
}
