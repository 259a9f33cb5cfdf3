// Stand-in for the platform API `Tizen.TV.FLUX.Component`: layouts, lists fed by a bridge, buttons, images,
// text boxes and popups, in memory. Lists move the focus with the arrow keys and report OK as an item click;
// popups hold their buttons as child views. Written from the callers in this repo.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public static class EraseUtil
    {
        public static void DisposeAndErase<T>(ref T target) where T : class, IDisposable
        {
            target?.Dispose();
            target = null;
        }
    }

    public static class ComponentEntry
    {
        public static void Initialize() { }
    }

    public enum LayoutTypes { None = 0, Free, Absolute, Vertical, Horizontal, Grid, Component }
    public enum ResizePolicyTypes { Fixed = 0, Fill, FitToParent, FillToParent, UseNaturalSize, OriginalSize, ExtendToParent, FIXED_LAYOUT_SIZE }
    public enum Aligns { None = 0, Center, Bottom, BottomGravity, BottomCenter, BottomRight, Right, CENTER = Center }
    public enum CapsuleTypes { None = 0, WholeRound }

    public static class OverflowOptions
    {
        public const int None = 0;
        public const int EllipsisEnd = 3;
    }

    public static class Constant
    {
        public const float T20 = 20;
        public const float T28 = 28;
    }

    public static class StateUtility
    {
        public const string StateAll = "All";
        public const string NormalFocused = "NormalFocused";
    }

    public static class Utility
    {
        public static Color Hex2Color(int rgb, float alpha = 1.0f)
        {
            return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, alpha);
        }
    }

    public class ThemeColorItem
    {
        public string ColorChip { get; set; }
    }

    public class ThemeColorCollection
    {
        private readonly Dictionary<string, ThemeColorItem> items = new Dictionary<string, ThemeColorItem>();
        public ThemeColorItem this[string key] => items.TryGetValue(key, out var i) ? i : items[key] = new ThemeColorItem();
    }

    public class ComponentState
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void ChangeStatePropertyValue(string state, string property, object value) => Values[state + "/" + property] = value;
    }

    public class Component : FluxView
    {
        public Component() { }
        public Component(string preset, string name = null)
        {
            Preset = preset;
            Name = name;
        }

        public string Preset { get; }
        public LayoutParameter LayoutParam { get; } = new LayoutParameter();
        public ComponentState State { get; } = new ComponentState();
        public ThemeColorCollection ThemeColor { get; } = new ThemeColorCollection();

        /// <summary>The preset's named parts (a popup has its Title, Message and Custom parts).</summary>
        protected readonly Dictionary<string, FluxView> Elements = new Dictionary<string, FluxView>();
        public FluxView GetElement(string name) => Elements.TryGetValue(name, out var e) ? e : null;
        public void UpdateStateProperty(string state, string property, object value) => State.ChangeStatePropertyValue(state, property, value);
        public virtual void UpdateLayout() { }

        internal override View FocusTarget()
        {
            foreach (var c in Children)
            {
                if (c.Visibility && c.Opacity > 0 && c.FocusTarget() is View t)
                {
                    return t;
                }
            }
            return Focusable ? this : null;
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            if (UnitSizeWidth != 0 || UnitSizeHeight != 0)
            {
                s = (s == null ? "" : s + " ") + $"size={UnitSizeWidth}x{UnitSizeHeight}";
            }
            return s;
        }
    }

    public class UIPlate : Component { }

    public class LayoutPadding
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    public class LayoutParameter
    {
        public ResizePolicyTypes WidthResizePolicy { get; set; }
        public ResizePolicyTypes HeightResizePolicy { get; set; }
        public int ItemGap { get; set; }
        public Aligns Align { get; set; }
        public int Priority { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
        public LayoutPadding Padding { get; } = new LayoutPadding();
    }

    public class Layout : Component
    {
        public Layout() { }
        public Layout(LayoutTypes type) { LayoutType = type; }

        public LayoutTypes LayoutType { get; set; }
    }

    public class RootLayout : Layout
    {
        public RootLayout(Layer layer) : this(layer, LayoutTypes.None) { }
        public RootLayout(Layer layer, LayoutTypes type) : base(type)
        {
            layer.Add(this);
        }
    }

    public class ButtonBase : Component
    {
        public ButtonBase(string preset = null, string name = null, CapsuleTypes capsuleType = CapsuleTypes.None) : base(preset, name)
        {
            Focusable = true;
        }

        public string Text { get; set; }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return Text != null ? "\"" + Text + "\"" + (s != null ? " " + s : "") : s;
        }
    }

    public class ImageBox : Component
    {
        public ImageBox() { }
        public ImageBox(string preset, string name = null) : base(preset, name) { }
        public string ResourceUrl { get; set; }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return ResourceUrl != null ? "image=" + Window.ShortPath(ResourceUrl) + (s != null ? " " + s : "") : s;
        }
    }

    public class FrameImageBox : Component
    {
        public FrameImageBox() { }
        public FrameImageBox(string preset, string name = null) : base(preset, name) { }
        public string JsonFilePath { get; set; }
        public int LoopCount { get; set; }
        public bool IsPlaying { get; private set; }
        public void Play() { IsPlaying = true; }
        public void Stop() { IsPlaying = false; }
    }

    public class TextBox : Component
    {
        public TextBox() { }
        public TextBox(string preset, string name = null) : base(preset, name) { }
        public string Text { get; set; }
        public int OverflowOption { get; set; }
        public float PointSize { get; set; }
        public string TextWeight { get; set; }
        public HorizontalAlignment HorizontalAlign { get; set; }
        public VerticalAlignment VerticalAlign { get; set; }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return Text != null ? "\"" + Text + "\"" + (s != null ? " " + s : "") : s;
        }
    }

    /// <summary>Feeds a list with item views.</summary>
    public abstract class Bridge
    {
        internal ListBase List { get; set; }

        public abstract int GetGroupCount();
        public abstract int GetItemCount(int groupIndex);
        public abstract void OnBindItemView(Component itemView, int groupIndex, int itemIndex);
        public abstract Component OnCreateItemView(string viewType);
        public abstract void OnDestroyItemView(Component itemView);
        public virtual string GetItemViewType(int groupIndex, int itemIndex) => "";

        public void NotifyDataReset(bool keepFocus = false) => List?.Rebuild();

        public void NotifyDataChanged(int group, int fromItemIndex, int itemCount)
        {
            List?.Rebind(group, fromItemIndex, itemCount);
        }
    }

    public class ListBase : Component
    {
        public enum ListEventParamKey { BEFORE_FOCUS_GROUP_INDEX = 0, BEFORE_FOCUS_ITEM_INDEX, CURRENT_FOCUS_GROUP_INDEX, CURRENT_FOCUS_ITEM_INDEX }

        public class ListEventArgs : EventArgs
        {
            public int[] param = new int[] { -1, -1, -1, -1 };
        }

        public class ItemClickEventArgs : EventArgs
        {
            public Component ItemView { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        private Bridge bridge;
        private readonly List<(int group, int item, Component view)> items = new List<(int, int, Component)>();
        private (int group, int item) current = (-1, -1);

        public ListBase(string preset = null, string name = null) : base(preset, name) { }

        public event EventHandler<ListEventArgs> ListEvent;
        public event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public bool BounceBackEnabled { get; set; }
        public bool LongPressMotionEnabled { get; set; }
        public Extents ClippingOffset { get; set; }
        public int ColumnGap { get; set; }
        public int RowGap { get; set; }

        /// <summary>Left/Right for a horizontal list, Up/Down for a vertical one.</summary>
        internal virtual string PrevKey => "Left";
        internal virtual string NextKey => "Right";

        public void SetBridge(Bridge b)
        {
            bridge = b;
            b.List = this;
            Rebuild();
        }

        public Bridge GetBridge() => bridge;

        internal void Rebuild()
        {
            var focused = FocusedItem();
            foreach (var (_, _, view) in items)
            {
                Remove(view);
                bridge.OnDestroyItemView(view);
            }
            items.Clear();
            for (int g = 0; g < bridge.GetGroupCount(); g++)
            {
                for (int i = 0; i < bridge.GetItemCount(g); i++)
                {
                    var view = bridge.OnCreateItemView(bridge.GetItemViewType(g, i));
                    bridge.OnBindItemView(view, g, i);
                    Add(view);
                    items.Add((g, i, view));
                }
            }
            if (focused.group >= 0)
            {
                var again = ViewAt(focused.group, focused.item) ?? items.LastOrDefault().view;
                if (again != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(again);
                }
            }
        }

        internal void Rebind(int group, int from, int count)
        {
            foreach (var (g, i, view) in items)
            {
                if (g == group && i >= from && i < from + count)
                {
                    bridge.OnBindItemView(view, g, i);
                }
            }
        }

        private Component ViewAt(int group, int item) => items.FirstOrDefault(x => x.group == group && x.item == item).view;

        private (int group, int item) FocusedItem()
        {
            var f = FocusManager.Instance.GetCurrentFocusView();
            foreach (var (g, i, view) in items)
            {
                if (f != null && f.IsInside(view))
                {
                    return (g, i);
                }
            }
            return (-1, -1);
        }

        public Component GetItemView(int group, int item) => ViewAt(group, item);

        public bool SetFocusTo(int group, int item)
        {
            var view = ViewAt(group, item);
            if (view == null)
            {
                return false;
            }
            var before = FocusedItem();
            if (before.group < 0)
            {
                before = current;
            }
            FocusManager.Instance.SetCurrentFocusView(view);
            current = (group, item);
            var e = new ListEventArgs();
            e.param[0] = before.group;
            e.param[1] = before.item;
            e.param[2] = group;
            e.param[3] = item;
            ListEvent?.Invoke(this, e);
            return true;
        }

        internal override View FocusTarget()
        {
            var v = ViewAt(current.group, current.item) ?? items.FirstOrDefault().view;
            return v?.FocusTarget() ?? v;
        }

        internal override bool OnKeyInternal(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            var (g, i) = FocusedItem();
            if (g < 0)
            {
                return false;
            }
            string name = key.KeyPressedName;
            if (name == PrevKey || name == NextKey)
            {
                return SetFocusTo(g, name == NextKey ? i + 1 : i - 1);
            }
            if (name == "Return" || name == "KP_Enter" || name == "Select")
            {
                ItemClickEvent?.Invoke(this, new ItemClickEventArgs { ItemView = ViewAt(g, i), GroupIndex = g, ItemIndex = i });
                return true;
            }
            return false;
        }
    }

    public class ListH : ListBase
    {
        public ListH(string preset = null, string name = null) : base(preset, name) { }
    }

    public class ListV : ListBase
    {
        public ListV(string preset = null, string name = null) : base(preset, name) { }
        internal override string PrevKey => "Up";
        internal override string NextKey => "Down";
    }

    public class PopupBase : Component
    {
        public enum EventTypes { SelectEvent = 0, FocusEvent, Click = SelectEvent, Pressed = SelectEvent, ButtonClicked = SelectEvent, ButtonFocusChanged = FocusEvent, ButtonFocused = FocusEvent }

        public class ButtonEventArgs : EventArgs
        {
            public int ButtonIndex { get; set; }
            public EventTypes EventType { get; set; }
        }

        private readonly List<ButtonBase> buttons = new List<ButtonBase>();
        private Layout custom;
        private int focusedButtonIndex;

        public PopupBase(string preset = null, string name = null) : base(preset, name)
        {
            Elements["Title"] = new TextBox { UnitSizeWidth = 100 };
            Elements["Message"] = new TextBox { UnitSizeWidth = 100 };
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string TitleText { get; set; }
        public string MessageText { get; set; }
        public int CustomHeight { get; set; }

        public int ButtonCount
        {
            get => buttons.Count;
            set
            {
                while (buttons.Count > value)
                {
                    var b = buttons[buttons.Count - 1];
                    buttons.RemoveAt(buttons.Count - 1);
                    b.Dispose();
                }
                while (buttons.Count < value)
                {
                    var b = new ButtonBase("C_ButtonBasicText_01");
                    buttons.Add(b);
                    Add(b);
                }
            }
        }

        public void SetButtonText(int index, string text)
        {
            if (index >= 0 && index < buttons.Count)
            {
                buttons[index].Text = text;
            }
        }

        public string GetButtonText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : string.Empty;

        public int FocusedButtonIndex
        {
            get => focusedButtonIndex;
            set
            {
                if (value < 0 || value >= buttons.Count)
                {
                    return;
                }
                focusedButtonIndex = value;
                var f = FocusManager.Instance.GetCurrentFocusView();
                if (f != null && (f.IsInside(this) || IsInside(f)))
                {
                    FocusManager.Instance.SetCurrentFocusView(buttons[value]);
                }
                ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = value, EventType = EventTypes.FocusEvent });
            }
        }

        public void AddToCustom(View view)
        {
            if (custom == null)
            {
                custom = new Layout();
                Elements["Custom"] = custom;
                Add(custom);
            }
            custom.Add(view);
        }
        public void ShowWithAppearAnimation() => Show();

        internal override View FocusTarget() => focusedButtonIndex < buttons.Count ? buttons[focusedButtonIndex] : (Focusable ? this : null);

        internal override bool OnKeyInternal(Key key)
        {
            if (key.State != Key.StateType.Down || buttons.Count == 0)
            {
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    int next = focusedButtonIndex + (key.KeyPressedName == "Right" ? 1 : -1);
                    if (next >= 0 && next < buttons.Count)
                    {
                        FocusedButtonIndex = next;
                    }
                    return true;
                case "Return":
                case "KP_Enter":
                    ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = focusedButtonIndex, EventType = EventTypes.SelectEvent });
                    return true;
            }
            return false;
        }

        internal override string DumpText()
        {
            var parts = new List<string>();
            if (TitleText != null)
            {
                parts.Add("title=\"" + TitleText + "\"");
            }
            if (MessageText != null)
            {
                parts.Add("\"" + MessageText + "\"");
            }
            return parts.Count > 0 ? string.Join(" ", parts) : null;
        }
    }

    public class PopupBottom : PopupBase
    {
        public PopupBottom(string preset = null, string name = null) : base(preset, name) { }
    }

    public class PopupToast : PopupBase
    {
        public PopupToast(string preset = null, string name = null) : base(preset, name) { }
    }

    /// <summary>A one-line PIN entry: digit keys fill its places; PinInputEvent tells how many are filled.</summary>
    public class Pin1Line : Component
    {
        private readonly List<int> pins = new List<int>();
        private readonly int length;

        public Pin1Line(string preset, int pinLength) : base(preset)
        {
            length = pinLength;
            Focusable = true;
        }

        public event EventHandler<int> PinInputEvent;

        public string MessageText { get; set; }

        public int[] GetInputtedPins() => pins.ToArray();

        public void ResetPins() => pins.Clear();

        internal override bool OnKeyInternal(Key key)
        {
            if (key.State != Key.StateType.Down || key.KeyPressedName.Length != 1 || !char.IsDigit(key.KeyPressedName[0]) || pins.Count >= length)
            {
                return false;
            }
            pins.Add(key.KeyPressedName[0] - '0');
            PinInputEvent?.Invoke(this, pins.Count);
            return true;
        }

        internal override string DumpText()
        {
            string s = "pin=" + new string('*', pins.Count) + new string('-', length - pins.Count);
            return MessageText != null ? "\"" + MessageText + "\" " + s : s;
        }
    }
}
