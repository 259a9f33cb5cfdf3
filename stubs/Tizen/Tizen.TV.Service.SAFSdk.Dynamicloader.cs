// Stand-in for the platform API `Tizen.TV.Service.SAFSdk.Dynamicloader`, written from its callers in this repo.
namespace Tizen.TV.Service.SAFSdk.Dynamicloader
{
    internal static class NamespaceMarker { }
}
