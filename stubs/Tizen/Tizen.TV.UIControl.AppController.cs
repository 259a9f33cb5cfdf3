// Stand-in for the platform API `Tizen.TV.UIControl.AppController`, written from its callers in this repo.
namespace Tizen.TV.UIControl.AppController
{
    internal static class NamespaceMarker { }
}
