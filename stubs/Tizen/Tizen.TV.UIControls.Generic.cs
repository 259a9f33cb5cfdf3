// Stand-in for the platform API `Tizen.TV.UIControls.Generic`, written from its callers in this repo.
namespace Tizen.TV.UIControls.Generic
{
    internal static class NamespaceMarker { }
}
