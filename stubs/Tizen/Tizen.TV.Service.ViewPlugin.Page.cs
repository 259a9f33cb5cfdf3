// Stand-in for the platform API `Tizen.TV.Service.ViewPlugin.Page`: the home page's tiles, its window focus state
// and the view events sent to it. In memory; written from the callers in this repo.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class Tile
    {
        public string ComponentID { get; set; }
    }

    public class PageModel : Singleton<PageModel>
    {
        public readonly Dictionary<string, Tile> Tiles = new Dictionary<string, Tile>();

        public Tile GetTile(string componentId) => componentId != null && Tiles.TryGetValue(componentId, out var t) ? t : null;
    }

    public static class CurrentState
    {
        public static bool WindowFocused { get; set; } = true;
    }

    public enum ViewEvent { FROM_APP_SETFOCUS }

    public class ViewEventArgs
    {
        public ViewEventArgs(bool animation, Tile tile)
        {
            Animation = animation;
            Tile = tile;
        }

        public bool Animation { get; }
        public Tile Tile { get; }
    }

    /// <summary>View events to the home page; the home stand-in listens (a focus request moves its focus).</summary>
    public class ViewEventHandler : Singleton<ViewEventHandler>
    {
        public event global::System.Action<ViewEvent, ViewEventArgs> ViewEventSent;

        public void SendViewEvent(ViewEvent viewEvent, ViewEventArgs args)
        {
            ViewEventSent?.Invoke(viewEvent, args);
        }
    }
}
