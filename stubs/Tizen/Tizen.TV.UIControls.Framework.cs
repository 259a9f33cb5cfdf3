// Stand-in for the platform API `Tizen.TV.UIControls.Framework`, written from its callers in this repo.
namespace Tizen.TV.UIControls.Framework
{
    internal static class NamespaceMarker { }
}
