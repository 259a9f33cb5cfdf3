// Stand-in for the platform API `Tizen.TV.Service.Notifications`, written from its callers in this repo.
namespace Tizen.TV.Service.Notifications
{
    internal static class NamespaceMarker { }
}
