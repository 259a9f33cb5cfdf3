// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast.Types`: Hybridcast type names.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity { None = 0, LIVE_MAIN, Set, LCA_LIVE_CONTENT_TV, App, UserSelectNone, ContentActivityNone = None }
}
