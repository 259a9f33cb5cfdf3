// Stand-in for the platform API `Tizen.TV.DownloadableApplications`, written from its callers in this repo.
namespace Tizen.TV.DownloadableApplications
{
    internal static class NamespaceMarker { }
}
