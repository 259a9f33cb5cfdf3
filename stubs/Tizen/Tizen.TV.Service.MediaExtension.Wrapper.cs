// Stand-in for the platform API `Tizen.TV.Service.MediaExtension.Wrapper`, written from its callers in this repo.
namespace Tizen.TV.Service.MediaExtension.Wrapper
{
    internal static class NamespaceMarker { }
}
