// Stand-in for the platform API `Tizen.TV.Service.Communications.SAFApi`, written from its callers in this repo.
namespace Tizen.TV.Service.Communications.SAFApi
{
    internal static class NamespaceMarker { }
}
