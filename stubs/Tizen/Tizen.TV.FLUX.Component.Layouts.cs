// Stand-in for the platform API `Tizen.TV.FLUX.Component.Layouts`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Component.Layouts
{
    internal static class NamespaceMarker { }
}
