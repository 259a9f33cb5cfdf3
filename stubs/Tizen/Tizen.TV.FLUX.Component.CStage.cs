// Stand-in for the platform API `Tizen.TV.FLUX.Component.CStage`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Component.CStage
{
    internal static class NamespaceMarker { }
}
