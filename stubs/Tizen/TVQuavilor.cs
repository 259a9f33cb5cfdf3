// Stand-in for the platform API `TVQuavilor`, written from its callers in this repo.
namespace TVQuavilor
{
    internal static class NamespaceMarker { }
}
