// Stand-in for the platform API `LitJson.Extension`, written from its callers in this repo.
namespace LitJson.Extension
{
    internal static class NamespaceMarker { }
}
