// Stand-in for the platform API `Tizen.TV.Service.MediaControl.Wrapper`, written from its callers in this repo.
namespace Tizen.TV.Service.MediaControl.Wrapper
{
    internal static class NamespaceMarker { }

    public static class MediaControlResult { }
}
