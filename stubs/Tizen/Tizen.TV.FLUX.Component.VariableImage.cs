// Stand-in for the platform API `Tizen.TV.FLUX.Component.VariableImage`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Component.VariableImage
{
    internal static class NamespaceMarker { }
}
