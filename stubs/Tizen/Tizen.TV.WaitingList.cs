// Stand-in for the platform API `Tizen.TV.WaitingList`, written from its callers in this repo.
namespace Tizen.TV.WaitingList
{
    internal static class NamespaceMarker { }
}
