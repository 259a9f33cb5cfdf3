// Stand-in for the platform API `Tizen.TV.Service.SAFSdk.CordXML`, written from its callers in this repo.
namespace Tizen.TV.Service.SAFSdk.CordXML
{
    internal static class NamespaceMarker { }
}
