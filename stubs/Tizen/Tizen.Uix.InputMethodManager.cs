// Stand-in for the platform API `Tizen.Uix.InputMethodManager`, written from its callers in this repo.
namespace Tizen.Uix.InputMethodManager
{
    internal static class NamespaceMarker { }
}
