// Stand-in for the platform API `TVQuavilor.FMWService.Restrictions`, written from its callers in this repo.
namespace TVQuavilor.FMWService.Restrictions
{
    internal static class NamespaceMarker { }
}
