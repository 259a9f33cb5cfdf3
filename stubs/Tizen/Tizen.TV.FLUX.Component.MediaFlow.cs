// Stand-in for the platform API `Tizen.TV.FLUX.Component.MediaFlow`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Component.MediaFlow
{
    internal static class NamespaceMarker { }
}
