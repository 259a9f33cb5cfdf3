// Stand-in for the platform API `Tizen.TV.FLUX.Event`, written from its callers in this repo.
namespace Tizen.TV.FLUX.Event
{
    internal static class NamespaceMarker { }
}
