// Stand-in for the platform API `Tizen.NUI`: the window (printed as text by `dump`), layers, focus, keys,
// timers on the main loop's clock and animations that reach their end values when their time has passed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public delegate TReturn EventHandlerWithReturnType<TSender, TEventArgs, TReturn>(TSender source, TEventArgs e);

    public class Animatable { }

    public class NUIApplication : CoreApplication
    {
        public enum WindowMode { Opaque = 0, Transparent = 1 }

        /// <summary>
        /// These constructors, like the one taking a window size, ignore every argument in this
        /// stub. In Tizen NUI, the style sheet, window mode, size, position and border interface
        /// shape the default window.
        /// </summary>
        public NUIApplication() { }
        public NUIApplication(WindowMode windowMode) { }
        public NUIApplication(string styleSheet, WindowMode windowMode = WindowMode.Opaque) { }

        public Window GetDefaultWindow() => Window.Instance;

        internal override bool IsVisible => Window.Instance.Visible;

        /// <summary>Runs the callback once the main loop is idle.</summary>
        public bool AddIdle(global::System.Delegate func)
        {
            Platform.Post(() => func.DynamicInvoke());
            return true;
        }
        public NUIApplication(string styleSheet, Size2D windowSize, Position2D windowPosition, IBorderInterface borderInterface, WindowMode windowMode = WindowMode.Opaque) { }
    }

    /// <summary>The border (frame) of a desktop-style window.</summary>
    public interface IBorderInterface { }

    public enum WindowType { Normal, Notification, Utility, Dialog }
    public enum NotificationLevel { None = -1, Base = 10, Medium = 20, High = 30, Top = 40 }
    public enum ClippingModeType { Disabled, ClipChildren, ClipToBoundingBox }
    public enum DisposeTypes { Explicit = 1, Implicit }
    public enum HorizontalAlignment { Begin, Center, End }
    public enum VerticalAlignment { Top, Center, Bottom }

    public enum DeviceClassType { None = 0, Seat, Keyboard, Mouse, Touch, Pen, Pointer, Gamepad }
    public enum DeviceSubClassType { None = 0, Finger, FingerNail, Knuckle, Palm, HandSize, HandFlat, PenTip, Trackpad, Trackpoint, Trackball, Remocon, VirtualKeyboard }

    public class Key
    {
        public string DeviceName { get; set; } = "";
        public DeviceClassType DeviceClass { get; set; }
        public DeviceSubClassType DeviceSubClass { get; set; }
        public enum StateType { Unknown = 0, Down, Up }
        public StateType State { get; set; }
        public string KeyPressedName { get; set; }
        public string KeyPressed => KeyPressedName;
        public string LogicalKey => KeyPressedName;
        public int KeyCode { get; set; }
        public uint Time { get; set; }
    }

    public class Layer
    {
        internal readonly List<View> Views = new List<View>();

        public void Add(View view)
        {
            view.Unparent();
            view.Layer = this;
            Views.Add(view);
        }

        public void Remove(View view)
        {
            if (Views.Remove(view))
            {
                view.Layer = null;
            }
        }

        /// <summary>
        /// Does nothing in this stub. In Tizen NUI it moves the layer above the window's other
        /// layers, so the order of the layers list here never changes.
        /// </summary>
        public void RaiseToTop() { }
        public uint ChildCount => (uint)Views.Count;
        public void Dispose() => Window.Instance.RemoveLayer(this);
        public uint GetChildCount() => (uint)Views.Count;
        public View GetChildAt(uint index) => index < Views.Count ? Views[(int)index] : null;
    }

    public class Window
    {
        private static Window instance;
        private readonly Layer defaultLayer = new Layer();
        private readonly List<Layer> layers = new List<Layer>();

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public bool FocusGained { get; set; }
        }

        public Size2D Size => WindowSize;
        public bool IsVisible() => Visible;
        /// <summary>
        /// Always false in this stub. Tizen NUI reports whether the window is really opaque.
        /// </summary>
        public bool IsOpaqueState() => false;

        private Window()
        {
            layers.Add(defaultLayer);
            Platform.Watch("memory/appfw/current_fullscreen_appid", id => SetFocused(id == Application.Current?.ApplicationInfo.ApplicationId));
        }

        public static Window Instance => instance ??= new Window();
        public static Window Default => Instance;

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<FocusChangedEventArgs> FocusChanged;

        public bool Visible { get; private set; } = true;
        public WindowType Type { get; set; }
        public Color BackgroundColor { get; set; }
        public string Title { get; set; }

        public Layer GetDefaultLayer() => defaultLayer;
        public void AddLayer(Layer layer) { if (!layers.Contains(layer)) { layers.Add(layer); } }
        public void RemoveLayer(Layer layer) { layers.Remove(layer); }
        public void Add(View view) => defaultLayer.Add(view);
        public void Remove(View view) => defaultLayer.Remove(view);

        /// <summary>
        /// Ignores the hint and its value and always returns 0 in this stub. Tizen NUI passes the
        /// hint to the window system and returns the hint's id.
        /// </summary>
        public uint AddAuxiliaryHint(string hint, string value) => 0;
        /// <summary>
        /// Does nothing in this stub. Tizen NUI changes the window's transparency.
        /// </summary>
        public void SetTransparency(bool transparent) { }
        public bool SetNotificationLevel(NotificationLevel level)
        {
            if (level != notificationLevel)
            {
                notificationLevel = level;
                Platform.Show("window-level " + level);
            }
            return true;
        }
        public NotificationLevel GetNotificationLevel() => notificationLevel;
        private NotificationLevel notificationLevel = NotificationLevel.None;
        public void SetAcceptFocus(bool accept) { acceptFocus = accept; }
        private bool acceptFocus = true;
        public bool IsFocusAcceptable() => acceptFocus;
        public void Activate() => Show();
        /// <summary>
        /// Raise and Lower do nothing in this stub. Tizen NUI moves the window above or below other
        /// windows.
        /// </summary>
        public void Raise() { }
        public void Lower() { }

        public void Show()
        {
            if (!Visible)
            {
                Visible = true;
                (Application.Current as CoreApplication)?.RequestResume();
            }
        }

        public void Hide()
        {
            if (Visible)
            {
                Visible = false;
                (Application.Current as CoreApplication)?.RequestPause();
            }
        }

        /// <summary>A new launch request brings the app's window to the front.</summary>
        internal void ShowByPlatform() { Show(); SetFocused(true); }

        public enum WindowOrientation { NoOrientationPreference = -1, Portrait = 0, Landscape = 90, PortraitInverse = 180, LandscapeInverse = 270 }

        public class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; set; }
        }

        private EventHandler<ResizedEventArgs> resized;

        /// <summary>Fires when the screen rotates: the setting `memory/display_rotator/orientation` changes.</summary>
        public event EventHandler<ResizedEventArgs> Resized
        {
            add
            {
                if (resized == null)
                {
                    Platform.Watch("memory/display_rotator/orientation", _ => resized?.Invoke(this, new ResizedEventArgs { WindowSize = WindowSize }));
                }
                resized += value;
            }
            remove { resized -= value; }
        }

        /// <summary>
        /// Unlike Tizen NUI, this stub never gives NoOrientationPreference, PortraitInverse or
        /// LandscapeInverse. A setting starting with "Portrait" in any case gives Portrait, and any
        /// other value, or a missing one, gives Landscape.
        /// </summary>
        public WindowOrientation GetCurrentOrientation()
        {
            string o = Platform.Get("memory/display_rotator/orientation", "LandScape");
            return o.StartsWith("Portrait", StringComparison.OrdinalIgnoreCase) ? WindowOrientation.Portrait : WindowOrientation.Landscape;
        }

        /// <summary>
        /// A fixed size picked by orientation, not the real window size as in Tizen NUI. For
        /// example, the setting "portrait" gives 1080 by 1920, and anything else gives 1920 by
        /// 1080.
        /// </summary>
        public Size2D WindowSize => GetCurrentOrientation() == WindowOrientation.Portrait ? new Size2D(1080, 1920) : new Size2D(1920, 1080);

        internal static string ShortPath(string path)
        {
            string b = AppContext.BaseDirectory;
            return path != null && path.StartsWith(b) ? path.Substring(b.Length) : path;
        }

        /// <summary>The `key NAME` command: down and up, to the focused view and its parents, then to the window;
        /// `keydown NAME` / `keyup NAME` give one of them (a key held between them).</summary>
        internal static void DeliverKey(string name, params Key.StateType[] states)
        {
            // `key NAME DEVICE`: the key from an input device (e.g. the wheel, `detent_key_device`)
            string[] words = name.Split(' ', 2);
            name = words[0];
            string device = words.Length > 1 ? words[1] : "";
            foreach (var state in states.Length > 0 ? states : new[] { Key.StateType.Down, Key.StateType.Up })
            {
                if ((Application.Current as CoreApplication)?.ExitRequested == true)
                {
                    break;
                }
                var key = new Key { KeyPressedName = name, State = state, KeyCode = name.Length == 1 ? name[0] : 0, Time = (uint)Platform.Now, DeviceName = device };
                bool consumed = false;
                for (View v = FocusManager.Instance.Current; v != null && !consumed; v = v.Parent)
                {
                    consumed = v.RaiseKeyEvent(key);
                }
                if (!consumed)
                {
                    var before = FocusManager.Instance.Current;
                    Instance.KeyEvent?.Invoke(Instance, new KeyEventArgs { Key = key });
                    if (state == Key.StateType.Down && before != null && before == FocusManager.Instance.Current)
                    {
                        MoveFocusByKey(before, name);
                    }
                    if (state == Key.StateType.Down && (name == "Up" || name == "Down") && FocusManager.Instance.Current == before)
                    {
                        FocusManager.Instance.MoveFocus(name == "Up" ? View.FocusDirection.Up : View.FocusDirection.Down);
                    }
                }
                Platform.RunPosted();
            }
        }

        /// <summary>An arrow key nobody handled moves the focus: to the view set as the focused view's (or a parent's)
        /// Up/Down/Left/RightFocusableView, else to the previous or next shown sibling that can take focus, in the
        /// nearest parent that stacks its children that way (left-right for horizontal layouts, else up-down).</summary>
        private static void MoveFocusByKey(View focused, string name)
        {
            bool horizontal = name == "Left" || name == "Right";
            if (!horizontal && name != "Up" && name != "Down")
            {
                return;
            }
            int step = name == "Left" || name == "Up" ? -1 : 1;
            for (View v = focused; v != null; v = v.Parent)
            {
                View set = name == "Left" ? v.LeftFocusableView : name == "Right" ? v.RightFocusableView : name == "Up" ? v.UpFocusableView : v.DownFocusableView;
                if (set != null && set.Visibility && set.FocusTarget() is View t0 && t0.Focusable)
                {
                    FocusManager.Instance.SetCurrentFocusView(t0);
                    return;
                }
            }
            // First the parents that stack that way, then the freely placed ones.
            int axis = horizontal ? 1 : 2;
            if (!MoveAmongSiblings(focused, step, p => p.StackAxis == axis))
            {
                MoveAmongSiblings(focused, step, p => p.StackAxis == 0);
            }
        }

        private static bool MoveAmongSiblings(View focused, int step, Func<View, bool> stacksThatWay)
        {
            for (View v = focused; v != null; v = v.Parent)
            {
                View parent = v.Parent;
                if (parent == null || !stacksThatWay(parent))
                {
                    continue;
                }
                // Freely placed children (raised to the top and back) go in the order they were made.
                var siblings = parent.StackAxis == 0 ? parent.Children.OrderBy(c => c.Seq).ToList() : parent.Children.ToList();
                for (int i = siblings.IndexOf(v) + step; i >= 0 && i < siblings.Count; i += step)
                {
                    var s = siblings[i];
                    if (s.Visibility && s.Opacity > 0 && s.FocusTarget() is View t && t.Focusable && t.Visibility)
                    {
                        FocusManager.Instance.SetCurrentFocusView(t);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The platform's layout pass between events: each shown view newly placed on the window (or moved to another
        /// parent) is laid out and its Relayout handlers run, parents before children.</summary>
        internal static void LayoutPass()
        {
            if (instance == null || !instance.Visible)
            {
                return;
            }
            foreach (var layer in instance.layers.ToList())
            {
                foreach (var v in layer.Views.ToList())
                {
                    LayOut(v, layer);
                }
            }
        }

        private static void LayOut(View v, object under)
        {
            if (!v.Visibility || v.Disposed)
            {
                return;
            }
            if (v.LaidOutUnder != under)
            {
                v.LaidOutUnder = under;
                v.RaiseRelayout();
            }
            foreach (var c in v.Children.ToList())
            {
                LayOut(c, v);
            }
        }

        internal static void DeliverText(string text)
        {
            var v = FocusManager.Instance.Current;
            if (v == null || !v.OnTextInput(text))
            {
                Platform.Log("W", "Platform", "no input field has the focus", "", "", 0);
            }
        }

        /// <summary>The `dump` command: one line per shown view, indented by depth.</summary>
        internal static void Dump()
        {
            var sb = new StringBuilder("== screen\n");
            var w = Instance;
            if (!w.Visible)
            {
                sb.AppendLine("(window hidden)");
            }
            else
            {
                var focused = FocusManager.Instance.Current;
                foreach (var layer in w.layers)
                {
                    foreach (var v in layer.Views)
                    {
                        DumpView(sb, v, 0, focused);
                    }
                }
            }
            sb.Append("--");
            Platform.Show(sb.ToString());
        }

        private static void DumpView(StringBuilder sb, View v, int depth, View focused)
        {
            if (!v.Visibility || v.Opacity <= 0 || v.Disposed)
            {
                return;
            }
            sb.Append(new string(' ', depth * 2)).Append(v.GetType().Name);
            if (!string.IsNullOrEmpty(v.Name))
            {
                sb.Append(" #").Append(v.Name);
            }
            string text = v.DumpText();
            if (!string.IsNullOrEmpty(text))
            {
                sb.Append(' ').Append(text);
            }
            if (v == focused)
            {
                sb.Append(" *");
            }
            sb.AppendLine();
            foreach (var c in v.DumpChildren().ToList())
            {
                DumpView(sb, c, depth + 1, focused);
            }
        }

        private bool windowFocused = true;

        /// <summary>The window's focus: lost when another app comes to the front (`memory/appfw/current_fullscreen_appid`),
        /// back when this app does or a launch request brings it to the front.</summary>
        private void SetFocused(bool focused)
        {
            if (focused != windowFocused)
            {
                windowFocused = focused;
                FocusChanged?.Invoke(this, new FocusChangedEventArgs { FocusGained = focused });
            }
        }
    }

    public class Rectangle
    {
        public Rectangle() { }
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public static class VisualMaps
    {
    }

    public class FocusManager
    {
        private static FocusManager instance;
        private View current;

        public static FocusManager Instance => instance ??= new FocusManager();

        public class FocusChangedEventArgs : EventArgs
        {
            public View Previous { get; set; }
            public View Current { get; set; }
            public View CurrentView => Previous;
            public View NextView => Current;
        }

        public event EventHandler<FocusChangedEventArgs> FocusChanged;

        public bool SetCurrentFocusView(View view)
        {
            if (view == null)
            {
                return false;
            }
            var target = view.FocusTarget() ?? view;
            if (target == current)
            {
                return true;
            }
            var old = current;
            current = target;
            old?.OnFocusChanged(false);
            target.OnFocusChanged(true);
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { Previous = old, Current = target });
            return true;
        }

        /// <summary>The focused view; while an item of a list has the focus, the list (it keeps the focus and moves it among its items).</summary>
        public View GetCurrentFocusView()
        {
            for (View v = current?.Parent; v != null; v = v.Parent)
            {
                if (v.IsFocusGroup)
                {
                    return v;
                }
            }
            return current;
        }

        /// <summary>The view that really has the focus (a list's item).</summary>
        internal View Current => current;

        public void ClearFocus()
        {
            var old = current;
            current = null;
            old?.OnFocusChanged(false);
        }

        public bool FocusIndicatorEnabled { get; set; }

        /// <summary>Moves the focus to the next focusable view in that direction among the shown views.</summary>
        public bool MoveFocus(View.FocusDirection direction)
        {
            if (direction != View.FocusDirection.Up && direction != View.FocusDirection.Down)
            {
                return false;
            }
            View set = direction == View.FocusDirection.Down ? current?.DownFocusableView : current?.UpFocusableView;
            if (set != null && set.IsShown())
            {
                return SetCurrentFocusView(set);
            }
            // the next focus stop that way among the shown views of the current one's top view, in screen (tree) order; a list is one stop
            View top = current;
            while (top?.Parent != null)
            {
                top = top.Parent;
            }
            if (top == null || !current.IsShown())
            {
                return false;
            }
            var stops = new List<View>();
            CollectStops(top, stops);
            int at = stops.FindLastIndex(v => current.IsInside(v));
            int next = at + (direction == View.FocusDirection.Down ? 1 : -1);
            return at >= 0 && next >= 0 && next < stops.Count && SetCurrentFocusView(stops[next]);
        }

        private static void CollectStops(View v, List<View> stops)
        {
            if (!v.Visibility || v.Opacity <= 0 || v.Disposed)
            {
                return;
            }
            if (v.IsFocusGroup)
            {
                if (v.FocusTarget() != null)
                {
                    stops.Add(v);
                }
                return;
            }
            if (v.Focusable)
            {
                stops.Add(v);
            }
            foreach (var c in v.DumpChildren().ToList())
            {
                CollectStops(c, stops);
            }
        }
    }

    public class Timer : IDisposable
    {
        private Platform.TimerEntry entry;

        public class TickEventArgs : EventArgs { }

        public Timer(uint milliSec)
        {
            Interval = milliSec;
        }

        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public uint Interval { get; set; }

        public void Start()
        {
            Stop();
            entry = Platform.AddTimer(Interval, OnTick);
        }

        public void Stop()
        {
            if (entry != null)
            {
                Platform.RemoveTimer(entry);
                entry = null;
            }
        }

        public bool IsRunning() => entry != null;

        private bool OnTick()
        {
            var mine = entry;
            var handlers = Tick;
            bool again = false;
            if (handlers != null)
            {
                foreach (EventHandlerWithReturnType<object, TickEventArgs, bool> h in handlers.GetInvocationList())
                {
                    again |= h(this, new TickEventArgs());
                }
            }
            if (entry != mine)
            {
                return false;
            }
            if (!again)
            {
                entry = null;
            }
            return again;
        }

        public void Dispose() => Stop();
    }

    public class AlphaFunction : IDisposable
    {
        public enum BuiltinFunctions { Default, Linear, EaseIn, EaseOut, EaseInOut }
        /// <summary>
        /// The AlphaFunction constructors ignore their arguments in this stub, and Animation never
        /// reads an alpha function. In Tizen NUI the alpha function shapes how the value changes
        /// over time.
        /// </summary>
        public AlphaFunction() { }
        public AlphaFunction(BuiltinFunctions function) { }
        public AlphaFunction(Vector2 controlPoint0, Vector2 controlPoint1) { }
        public void Dispose() { }
    }

    /// <summary>An animation reaches its end values when its duration has passed on the main loop's clock.</summary>
    public class Animation : IDisposable
    {
        public enum EndActions { Cancel, Discard, StopFinal }

        private readonly List<(object target, string property, object value)> steps = new List<(object, string, object)>();
        private Platform.TimerEntry entry;

        public Animation() { }
        public Animation(int durationMilliSeconds) { Duration = durationMilliSeconds; }

        public int Duration { get; set; }
        public EndActions EndAction { get; set; }
        public event EventHandler Finished;
        public enum States { Stopped = 0, Playing, Paused }
        public States State => entry != null ? States.Playing : States.Stopped;

        /// <summary>
        /// Unlike Tizen NUI, which moves the property gradually over the animation, this stub
        /// records only the end value. The value is set once, when the duration has passed or on
        /// Stop with StopFinal, and the alpha function is ignored.
        /// </summary>
        public void AnimateTo(Animatable target, string property, object destinationValue, AlphaFunction alphaFunction = null)
        {
            steps.Add((target, property, destinationValue));
        }

        /// <summary>
        /// The start and end times are ignored in this stub. Every step of the animation lands at
        /// the end of the whole duration, not within its own time window as in Tizen NUI.
        /// </summary>
        public void AnimateTo(Animatable target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            steps.Add((target, property, destinationValue));
        }

        public void Play()
        {
            Stop(EndActions.Cancel);
            entry = Platform.AddTimer((uint)Math.Max(0, Duration), () =>
            {
                entry = null;
                Apply();
                Finished?.Invoke(this, EventArgs.Empty);
                return false;
            });
        }

        public void Stop() => Stop(EndAction);

        public void Stop(EndActions action)
        {
            if (entry != null)
            {
                Platform.RemoveTimer(entry);
                entry = null;
                if (action == EndActions.StopFinal)
                {
                    Apply();
                }
            }
        }

        public void Clear()
        {
            Stop(EndActions.Cancel);
            steps.Clear();
        }

        private void Apply()
        {
            foreach (var (target, property, value) in steps)
            {
                var p = target.GetType().GetProperty(property);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, value is IConvertible && p.PropertyType.IsPrimitive ? Convert.ChangeType(value, p.PropertyType) : value);
                }
            }
        }

        public void Dispose() => Stop(EndActions.Cancel);
    }

    public class Vector2
    {
        public Vector2() { }
        public Vector2(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class Vector3
    {
        public Vector3() { }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public static Vector3 ZAxis => new Vector3(0, 0, 1);
    }

    public class Position : Vector3
    {
        public Position() { }
        public Position(float x, float y, float z = 0) : base(x, y, z) { }
        public static PivotPoint PivotPointCenter => PivotPoint.Center;
        public static ParentOrigin ParentOriginCenter => ParentOrigin.Center;
    }

    /// <summary>A view that holds views (the base of View).</summary>
    public class Container : Animatable
    {
        public void Add(BaseComponents.View child) => (this as BaseComponents.View)?.Add(child);
    }

    public class Size : Vector3
    {
        public Size() { }
        public Size(float width, float height, float depth = 0) : base(width, height, depth) { }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
    }

    public class Size2D
    {
        public Size2D() { }
        public Size2D(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Position2D
    {
        public Position2D() { }
        public Position2D(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class ParentOrigin : Position
    {
        public ParentOrigin(float x, float y) : base(x, y) { }
        public static ParentOrigin Center => new ParentOrigin(0.5f, 0.5f);
        public static ParentOrigin TopLeft => new ParentOrigin(0, 0);
        public static ParentOrigin BottomCenter => new ParentOrigin(0.5f, 1);
    }

    public class PivotPoint : Position
    {
        public PivotPoint(float x, float y) : base(x, y) { }
        public static PivotPoint Center => new PivotPoint(0.5f, 0.5f);
        public static PivotPoint TopLeft => new PivotPoint(0, 0);
        public static PivotPoint TopCenter => new PivotPoint(0.5f, 0);
        public static PivotPoint CenterLeft => new PivotPoint(0, 0.5f);
    }

    public class Extents
    {
        public Extents() { }
        public Extents(int start, int end, int top, int bottom) { Start = (ushort)start; End = (ushort)end; Top = (ushort)top; Bottom = (ushort)bottom; }
        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }
    }

    public class Color
    {
        public Color() { }
        public Color(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }
        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(1, 1, 1, 1);
        public static Color Black => new Color(0, 0, 0, 1);
        public static Color Red => new Color(1, 0, 0, 1);
        public static Color Yellow => new Color(1, 1, 0, 1);
        public static Color Cyan => new Color(0, 1, 1, 1);
        public static Color Magenta => new Color(1, 0, 1, 1);
    }


    public enum ResizePolicyType { Fixed, UseNaturalSize, FillToParent, SizeRelativeToParent, SizeFixedOffsetFromParent, FitToChildren, DimensionDependency, UseAssignedSize }

    /// <summary>A view that lays its children out in a row or a column.</summary>
    public class FlexContainer : View
    {
        public enum FlexDirectionType { Column, ColumnReverse, Row, RowReverse }
        public enum Justification { JustifyFlexStart, JustifyCenter, JustifyFlexEnd, JustifySpaceBetween, JustifySpaceAround }

        public ResizePolicyType WidthResizePolicy { get; set; }
        public ResizePolicyType HeightResizePolicy { get; set; }
        public FlexDirectionType FlexDirection { get; set; }
        public Justification JustifyContent { get; set; }
    }

    public class Vector4
    {
        public Vector4() { }
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }
    }

    public class Radian
    {
        public Radian(float value) { Value = value; }
        public float Value { get; }
    }

    public class Rotation
    {
        public Rotation() { }
        public Rotation(Radian angle, Vector3 axis) { Angle = angle; Axis = axis; }
        public Radian Angle { get; }
        public Vector3 Axis { get; }
    }

    /// <summary>Gesture detectors: there is no touch here, so a detector only keeps the views it is attached to.</summary>
    public class GestureDetector : IDisposable
    {
        private readonly List<View> attached = new List<View>();
        public void Attach(View view) => attached.Add(view);
        public void DetachAll() => attached.Clear();
        public void Dispose() => attached.Clear();
    }

    public class PanGestureDetector : GestureDetector
    {
        public class DetectedEventArgs : EventArgs { }
        /// <summary>
        /// Never raised in this stub, because no gesture is ever detected.
        /// </summary>
        public event EventHandler<DetectedEventArgs> Detected;
        public static Vector2 DirectionHorizontal => new Vector2(1, 0);
        public static Vector2 DirectionVertical => new Vector2(0, 1);
        /// <summary>
        /// AddDirection and Detach ignore their arguments in this stub. A view attached with Attach
        /// stays in the list until DetachAll or Dispose.
        /// </summary>
        public void AddDirection(Vector2 direction) { }
        public void Detach(View view) { }
    }

    public class TapGestureDetector : GestureDetector
    {
        public class DetectedEventArgs : EventArgs { }
        public event EventHandler<DetectedEventArgs> Detected;
    }

    public enum PointStateType { Down, Up, Motion, Leave, Stationary, Interrupted, Started = Down, Finished = Up }

    /// <summary>A touch: there is no touch screen here, so no touch event is ever raised.</summary>
    public class Touch
    {
        /// <summary>
        /// Always Up and a zero position in this stub, whatever the point index. Tizen NUI reports
        /// the real state and position of each touch point.
        /// </summary>
        public PointStateType GetState(uint point) => PointStateType.Up;
        public Vector2 GetLocalPosition(uint index) => new Vector2();
    }

    /// <summary>A pointer hover: there is no pointer here.</summary>
    public class Hover
    {
        /// <summary>
        /// Always Leave in this stub. Tizen NUI reports the real hover state of the point.
        /// </summary>
        public PointStateType GetState(uint point) => PointStateType.Leave;
    }
}

namespace Tizen.NUI
{


    /// <summary>The IME context; the app only imports it.</summary>
    public static class DummyInputMethodContext { }

    /// <summary>Text overflow options of layout items.</summary>
    public static class LayoutItemOption
    {
        public static class Overflow
        {
            public const int ClipEllipsis = 3;
        }
    }
}

namespace Tizen.NUI
{
    /// <summary>The input method's options (the title of the action button).</summary>
    public class InputMethod
    {
        public enum ActionButtonTitleType { Default = 0, Done, Go, Join, Login, Next, Previous, Search, Send, SignIn, Unspecified, None }
    }
}
