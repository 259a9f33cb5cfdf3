// Stand-in for the platform API `Tizen.TV.Service.Flux.Api`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.Api
{
    internal static class NamespaceMarker { }
}

// The same namespace spelled `Tizen.TV.Service.Flux.API` by the Store.
namespace Tizen.TV.Service.Flux.API
{
    internal static class NamespaceMarker { }
}
