// Stand-in for the platform API `Tizen.TV.Service.CoBA.Common.Wrapper`, written from its callers in this repo.
namespace Tizen.TV.Service.CoBA.Common.Wrapper
{
    internal static class NamespaceMarker { }
}
