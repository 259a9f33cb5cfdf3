// Stand-in for the platform API `Tizen.TV.FLUX`: the FLUX application base, unit-sized views, animations and
// key grabs. Written from the callers in this repo.
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    public class FluxApplication : NUIApplication
    {
        public FluxApplication() { }
        public FluxApplication(WindowMode windowMode) : base(windowMode) { }
        public FluxApplication(string appName, Size2D windowSize, Position2D windowPosition, IBorderInterface borderInterface, WindowMode windowMode = WindowMode.Opaque) : base(appName, windowSize, windowPosition, borderInterface, windowMode) { }
    }

    public class UnitSize
    {
        public UnitSize() { }
        public UnitSize(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class UnitPosition
    {
        public UnitPosition() { }
        public UnitPosition(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>A view sized in the platform's grid units.</summary>
    public class FluxView : View
    {
        public int UnitSizeWidth { get; set; }
        public int UnitSizeHeight { get; set; }
        public int UnitPositionX { get; set; }
        public int UnitPositionY { get; set; }

        public UnitSize UnitSize
        {
            get => new UnitSize(UnitSizeWidth, UnitSizeHeight);
            set { UnitSizeWidth = value?.Width ?? 0; UnitSizeHeight = value?.Height ?? 0; }
        }

        public UnitPosition UnitPosition
        {
            get => new UnitPosition(UnitPositionX, UnitPositionY);
            set { UnitPositionX = value?.X ?? 0; UnitPositionY = value?.Y ?? 0; }
        }

        public virtual void OnFocusGained() { }
        public virtual void OnFocusLost() { }

        internal override void OnFocusChanged(bool gained)
        {
            base.OnFocusChanged(gained);
            if (gained)
            {
                OnFocusGained();
            }
            else
            {
                OnFocusLost();
            }
        }
    }

    public class FluxAnimation : Animation
    {
        public FluxAnimation() { }
        public FluxAnimation(int durationMilliSeconds) : base(durationMilliSeconds) { }
    }

    public enum TVKeyGrabModes { SHARED, EXCLUSIVE, TOPMOST, OVERRIDE_EXCLUSIVE, Shared = SHARED, Exclusive = EXCLUSIVE, Topmost = TOPMOST, DefaultAndExclusive = EXCLUSIVE }

    /// <summary>Key grabs: every key reaches this program here, so a grab is only recorded.</summary>
    public static class TVWindow
    {
        internal static readonly Dictionary<string, TVKeyGrabModes> Grabbed = new Dictionary<string, TVKeyGrabModes>();

        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            Grabbed[keyName] = mode;
            return true;
        }

        public static bool UnGrabKey(Window window, string keyName)
        {
            return Grabbed.Remove(keyName);
        }

        public static bool UnGrabKey(Window window, string keyName, TVKeyGrabModes mode) => UnGrabKey(window, keyName);

        public static void GrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            foreach (var kv in keys)
            {
                GrabKey(window, kv.Key, kv.Value);
            }
        }

        public static void UnGrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            foreach (var kv in keys)
            {
                UnGrabKey(window, kv.Key);
            }
        }
    }

    /// <summary>CPU boost for smooth animations: a device part, nothing to do here.</summary>
    public static class FluxBoostManager
    {
    }

    /// <summary>FLUX units: the 1920 pixel wide screen is 240 units, 8 pixels each.</summary>
}

namespace Tizen.TV.FLUX
{
    public enum UIDirection { LeftToRight = 0, RightToLeft, LEFT_TO_RIGHT = LeftToRight, RIGHT_TO_LEFT = RightToLeft }

    /// <summary>System properties of the UI: the text direction follows the menu language.</summary>
    public class SystemProperty
    {
        public static SystemProperty Instance { get; } = new SystemProperty();
        public UIDirection UIDirection => new[] { "ar", "fa", "he", "ur" }.Contains((Platform.Get("db/menu_widget/language") ?? "").Split('_')[0]) ? UIDirection.RightToLeft : UIDirection.LeftToRight;
    }

    /// <summary>Screen units: the platform's grid unit is 8 pixels of a 1920x1080 screen.</summary>
    public class DisplayMetrics
    {
        public static DisplayMetrics Instance { get; } = new DisplayMetrics();
        public int PixelToUnit(int pixel) => pixel / 8;
        public int PixelToUnit(float pixel) => (int)(pixel / 8);
        public int UnitToPixel(int unit) => unit * 8;
    }

    /// <summary>An image loaded into memory from a file or URL.</summary>
    public class ImageBuffer
    {
        public ImageBuffer(string url) { Url = url; }
        public string Url { get; }
        /// <summary>Writes the image: here the buffer holds only its URL, so the file names it.</summary>
        public bool SaveToFile(string fileName)
        {
            global::System.IO.File.WriteAllText(fileName, Url ?? "");
            return true;
        }
    }
}
