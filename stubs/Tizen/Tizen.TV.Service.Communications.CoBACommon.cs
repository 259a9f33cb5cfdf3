// Stand-in for the platform API `Tizen.TV.Service.Communications.CoBACommon`, written from its callers in this repo.
namespace Tizen.TV.Service.Communications.CoBACommon
{
    internal static class NamespaceMarker { }
}
