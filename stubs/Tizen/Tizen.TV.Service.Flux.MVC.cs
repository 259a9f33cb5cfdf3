// Stand-in for the platform API `Tizen.TV.Service.Flux.MVC`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.MVC
{
    internal static class NamespaceMarker { }
}
