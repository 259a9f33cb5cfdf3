// Stand-in for the platform API `Tizen.TV.Service.Notifications.SnapTray`, written from its callers in this repo.
namespace Tizen.TV.Service.Notifications.SnapTray
{
    internal static class NamespaceMarker { }
}
