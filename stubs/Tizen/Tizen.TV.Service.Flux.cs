// Stand-in for the platform API `Tizen.TV.Service.Flux`, written from its callers in this repo.
namespace Tizen.TV.Service.Flux
{
    internal static class NamespaceMarker { }

    public static class StoreBeforeLaunch { }
}
