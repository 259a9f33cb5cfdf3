// Stand-in for the platform API `Tizen.TV.Service.Flux.RedModule.DataModule`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux.RedModule.DataModule
{
    internal static class NamespaceMarker { }
}
