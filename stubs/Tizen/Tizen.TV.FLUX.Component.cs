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

        /// <summary>Takes a component off its parent and disposes it.</summary>
        public static void DisposeAndEraseComponent<T>(ref T target) where T : View
        {
            target?.Unparent();
            target?.Dispose();
            target = null;
        }

        public static void DisposeAndEraseLayout<T>(ref T target) where T : View => DisposeAndEraseComponent(ref target);
    }

    public static class ComponentEntry
    {
        public static void Initialize() { }
        public static void CleanUp() { }
    }

    public enum LayoutTypes
    {
        None = 0, Free, Absolute, Vertical, Horizontal, Grid,
        Linear = Vertical, LINEAR = Vertical, LinearLayout = Horizontal, LinearHorizontal = Horizontal, LinearVertical = Vertical,
        Component, ABSOLUTE = Absolute, Normal = Absolute, LINEAR_VERTICAL = Vertical, LAYOUT_VERTICAL = Vertical, VerticalLayout = Vertical, VerticalStack = Vertical, LinearLayoutVertical = Vertical, LayoutLinearE = Vertical, LineType = Vertical,
        HORIZONTAL = Horizontal, LAYOUT_HORIZONTAL = Horizontal, HorizontalLayout = Horizontal, HorizontalStack = Horizontal, LayoutLinearH = Horizontal, LayoutLinearHorizontal = Horizontal, FlexLayout = Horizontal, LayoutFlex = Horizontal,
        RootFlexLayout = Vertical, FrameLayout = Free, FX = Free, Box = Free, AbsoluteLayout = Absolute,
        LINEAR_HORIZONTAL = Horizontal, LAYOUT_TYPE_VBOX = Vertical, LAYOUT_TYPE_HBOX = Horizontal, LAYOUT_STYLE_RELATIVE = Free,
        HLayout = Horizontal, GridLayout = Grid,
        Auto = Free, Relative = Free, Default = Free, LAYOUT_AUTO_RESIZING = Free,
        Layout_Guidecard_01_026 = Vertical,
        BoxLayout = Free,
        CANVAS = Absolute,
        FLEX = Horizontal,
        Flex = Horizontal,
        HBOX_LAYOUT = Horizontal,
        HorizLayout = Vertical,
        HorizontalFlow = Horizontal,
        LAYOUT_LINEAR = Vertical,
        LAYOUT_LINEAR_VERTICAL = Vertical,
        LAYOUT_RELATIVE = Free,
        LINEARLAYOUT = Horizontal,
        LINEAR_LAYOUT_VERTICAL = Vertical,
        LayoutLinear = Vertical,
        LayoutNone = None,
        RELATIVE_LAYOUT = Free,
        RelativeLayout = Free,
        TypeVLayout = Vertical,
        VerticalFlow = Vertical,
        eAbsolute = Absolute,
    }
    public enum ResizePolicyTypes
    {
        Fixed = 0, Fill, FitToParent, FillToParent, UseNaturalSize, OriginalSize, FitToChildren, FitToLayoutSize, FillParentRatio, FitToGroup,
        FitToChildrenWithLimit, ExtendToParent, FIXED_LAYOUT_SIZE, USE_STYLE, SIZE_RELATIVE, USE_CONTENT_SIZE, USE_ITEM_SIZE, UsingUnitSize, Maximum, Minimum, MinMax, ResizeToParentLimited,
        FIXED = Fixed, FixedSize = Fixed, USE_ASSIGNED_SIZE = Fixed, USE_UNITSIZE = Fixed, UNIT_SIZE = Fixed, FILL = Fill,
        FILL_TO_PARENT = FillToParent, FromParent = FillToParent, FillParent = FillToParent, SizeToParent = FillToParent, SAME_WITH_PARENT = FillToParent,
        USE_RELATIVE = FillParentRatio, SIZE_RATIO_TO_PARENT = FillParentRatio,
        SET_TO_CHILD = FitToChildren, FillToChildren = FitToChildren, FIT_TO_CHILDREN = FitToChildren, FixedToContentSize = FitToChildren,
        UseNativeSize = UseNaturalSize, USE_NATURAL_SIZE = UseNaturalSize,
        USE_SET_SIZE = Fixed, UseAssignedSize = Fixed, Free = Fixed, BY_LAYOUTPARAM = Fixed, KEEP_MINIMUM = Fixed, Sync = Fixed,
        MatchParent = FillToParent, Expand = FillToParent, SizeRelativeToParent = FillToParent, MatchDependent = FillToParent,
        Fit = FitToChildren, WrapContent = FitToChildren, WrapContentWithMaxSize = FitToChildren, ShrinkToFit = FitToChildren,
        FillToParentMinusSiblingMargin = FillToParent, UseNaturalSizeAndExpandToUpperBoundAndScrollToLowerBound = UseNaturalSize,
        RESIZE_POLICY_TYPE_FILL = FillToParent,
        FixedWithUnit = Fixed, FIT = FitToChildren, FillToParentOnlyWhenParentResizeToContent = FillToParent,
        Absolute = Fixed,
        FillToParentHorizontal = FillToParent,
        FillToParentVertical = FillToParent,
        FillToParentWithRatio = FillParentRatio,
        FillToRemainingSpace = FillToParent,
        FillToSiblings = FillToParent,
        FitToFixedParent = FitToParent,
        KeepAspectRatio = Fixed,
        Matching = FillToParent,
        ResizeAbsolute = Fixed,
        ResizeChildren = FitToChildren,
        ResizeToFitContents = FitToChildren,
        ResizeToOpposite = Fixed,
        SIZE_RELATIVE_TO_CHILDREN = FitToChildren,
        SIZE_RELATIVE_TO_PARENT = FillParentRatio,
        SameWithOther = Fixed,
        Sharing = Fixed,
        USE_PARENT = FillToParent,
        USE_SIBLING_SIZE = Fixed,
        UseNaturalSizeAlways = UseNaturalSize,
        Weight = FillToParent,
    }
    public enum Aligns
    {
        None = 0, Center, Bottom, BottomGravity, BottomCenter, BottomRight, Right, TopLeft, TopCenter, CenterLeft, VerticalCenter, HorizontalCenter, Jusify, Left, Top, BottomLeft,
        LEFT = Left, TOP = Top, MIDDLE = Center, ViewCenter = Center, HORIZONTAL_CENTER = HorizontalCenter, RightCenter = Right, RIGHT = Right, BOTTOM = Bottom, BottomFit = Bottom, BottomPosition = Bottom,
        CENTER = Center, Middle = Center, BOTTOM_CENTER = BottomCenter, TOP_CENTER = TopCenter, CenterBegin = CenterLeft, START_LEFT = LEFT,
        VCENTER = VerticalCenter, CenterVertical = VerticalCenter, CENTER_VERTICAL = VerticalCenter, HCENTER = HorizontalCenter, CenterHorizontal = HorizontalCenter, CENTER_HORIZONTAL = HorizontalCenter,
        VerticalBottom = Bottom, BaseCenter = Center,
        BOTTOM_LEFT = BottomLeft,
        BoxCenter = Center,
        FILL = None,
        HORIZONTAL_END = Right,
        Horizontal = HorizontalCenter,
        MIDDLE_CENTER = Center,
        MiddleCenter = Center,
        TOP_LEFT = TopLeft,
        VERTICAL_CENTER = VerticalCenter,
        VThree = Center,
        VerticalC = VerticalCenter,
    }
    public enum CapsuleTypes { None = 0, WholeRound, RoundCapsule }

    public static class OverflowOptions
    {
        public const int None = 0;
        public const int Clip = 1;
        public const int Expand = 2;
        public const int EllipsisEnd = 3;
        public const int Ellipsis = 3;
    }

    public enum RearrangeRules { None = 0, LeftToRight, AlongBox, ExpandItem, InsideFill, Stretch, WEIGTH_OF_ZERO, Wrap, ALL, Linear, Row_LTR_Ttb, SAME_WIDTH,
        Auto, Exchange, Descend, REVERSE, Horizontal, Vertical, PACK_BEGIN, PACK_END, LEFT_TO_RIGHT = LeftToRight, NEVER = None,
        BOTTOM_UP = 1000,
        Basic = 1001,
        Fill = 1002,
        IndividualRelocate = 1003,
        ResizeWidth = 1004, }
    public enum VerticalAlignmentType { Top = 0, Center, Bottom }
    public enum AutoCapitalTypes { None = 0, Automatic }
    public enum HorizontalAlignmentType { Left = 0, Center, Right, Begin = Left, End = Right }
    public enum UnitCornerRadiusSizeTypes { None = 0, Size8, Size12, Size16, Size20, Vertical, Custom, SIZE_SMALL = Size8, SMALL = Size8 }
    public enum ColorMode { UseParentColor = 0, UseOwnColor }

    public class ColorChipTable
    {
        public static ColorChipTable Instance { get; } = new ColorChipTable();
        public void UpdateColorChipTable(string path) { }
    }

    public static class OverflowOption
    {
        public const int None = 0;
        public const int Ellipsis = 3;
        public const int ShortenToEnd = 3;
    }

    public static class TextOverflowOptions
    {
        public const int ELLIPSE = 3;
    }

    public static class Constant
    {
        public const int T16 = 16;
        public const int T20 = 20;
        public const int T36 = 36;
        public const int T28 = 28;
        public const int T24 = 24;
        public const int T32 = 32;
        public const int T44 = 44;
        public const int T52 = 52;
        public const int T60 = 60;
        public const int T40 = 40;
    }

    public static class StateUtility
    {
        public const string StateAll = "All";
        public const string Normal = "Normal";
        public const string Selected = "Selected";
        public const string Disabled = "Disabled";
        public const string SelectedFocused = "SelectedFocused";
        public const string Pressed = "Pressed";
        public const string Basic = "Basic";
        public const string DisabledFocused = "DisabledFocused";
        public const string NormalChecked = "NormalChecked";
        public const string SelectedChecked = "SelectedChecked";
        public const string DisabledChecked = "DisabledChecked";
        public const string NormalFocusedChecked = "NormalFocusedChecked";
        public const string SelectedFocusedChecked = "SelectedFocusedChecked";
        public const string DisabledFocusedChecked = "DisabledFocusedChecked";
        public const string NormalPressed = "NormalPressed";
        public const string NormalFocusedPressed = "NormalFocusedPressed";
        public const string NormalFocused = "NormalFocused";
        public const string Focused = "Focused";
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
        public string ColorPreset { get; set; }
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

    /// <summary>The base of the FLUX components.</summary>
    public class ComponentBase : UIComponent
    {
        public virtual void UpdateLayout() { }
        public View GetParent() => Parent;
        /// <summary>The component was laid out again (its size changed).</summary>
        public event EventHandler Relayout;
        public LayoutParameter LayoutParam => (this as Component)?.LayoutParam;
        internal override void RaiseRelayout()
        {
            base.RaiseRelayout();
            Relayout?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Component : ComponentBase
    {
        public class ExecuteEventArgs : EventArgs { }

        /// <summary>OK on a focused component.</summary>
        public event EventHandler<ExecuteEventArgs> Execute;

        internal bool RaiseExecute()
        {
            var h = Execute;
            h?.Invoke(this, new ExecuteEventArgs());
            return h != null;
        }

        internal override bool OnKeyInternal(Key key)
        {
            if (key.State == Key.StateType.Down && (key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter") && FocusManager.Instance.Current == this && RaiseExecute())
            {
                return true;
            }
            return OnKey(key);
        }

        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition position) { }
        public void SetColorMode(ColorMode mode) { }

        /// <summary>A component's own key handling.</summary>
        public virtual bool OnKey(Key key) => false;

        /// <summary>High contrast turned on or off (the setting db/menu/system/accessibility/highcontrast).</summary>
        protected virtual void OnHighContrastChanged(object sender, EventArgs e) { }

        public Component() { }
        public Component(string preset, string name = null)
        {
            Preset = preset;
            Name = name;
        }

        public string Preset { get; }
        public string ThemeBackgroundColorChip { get; set; }
        public Extents UnitPadding { get; set; }
        public UnitSize MaximumUnitSize { get; set; }
        public LayoutParameter LayoutParam { get; } = new LayoutItemParam();
        public ComponentState State { get; } = new ComponentState();
        public ThemeColorCollection ThemeColor { get; } = new ThemeColorCollection();

        /// <summary>The preset's named parts (a popup has its Title, Message and Custom parts).</summary>
        protected readonly Dictionary<string, FluxView> Elements = new Dictionary<string, FluxView>();
        public Component GetElement(string name)
        {
            // A named part of the preset that is not drawn yet: an empty part of this component.
            if (!Elements.TryGetValue(name, out var e))
            {
                e = new Layout { Name = name };
                Elements[name] = e;
                Add(e);
            }
            return e as Component;
        }
        public void UpdateStateProperty(string state, string property, object value) => State.ChangeStatePropertyValue(state, property, value);
        public UnitSize MinimumUnitSize { get; set; }
        public bool Disabled { get; set; }

        public PointingBehaviorMode PointingBehavior { get; set; }
        /// <summary>Which inputs (Touch, Tap, ...) the component takes.</summary>
        public Dictionary<string, bool> InputEnabler { get; } = new Dictionary<string, bool>();
        public string ThemeBackgroundColorPreset { get; set; }
        public void SetFocus() => FocusManager.Instance.SetCurrentFocusView(this);

        public void KillFocus()
        {
            if (FocusManager.Instance.Current == this)
            {
                FocusManager.Instance.ClearFocus();
            }
        }

        /// <summary>Adds a view into the component.</summary>
        public void Attach(View view) => Add(view);
        public int Weight { get; set; }
        public string ThemeTextColorChip { get; set; }
        public Offset TouchAreaOffset { get; set; }
        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;
        public void Update() => UpdateLayout();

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
        public int ID { get; set; }
        public void DettachTooltip(Tooltip tooltip) { }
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
        public RearrangeRules Rearrange { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
        public LayoutPadding Padding { get; set; } = new LayoutPadding();
        public float Weight { get; set; }
        public bool EnableGetHeightByWidth { get; set; }
        public bool EnableRTL { get; set; }
    }

    public class LayoutItemParam : LayoutParameter { }

    public class Layout : Component
    {
        public enum Styles { LINEARLAYOUT_HORIZONTAL = 0, LINEARLAYOUT_VERTICAL }

        public Layout() { }
        public Layout(LayoutTypes type) { LayoutType = type; }
        public Layout(string name) { Name = name; }

        /// <summary>A child by name; setting one adds it under that name.</summary>
        public View this[string name]
        {
            get => FindChildByName(name);
            set
            {
                value.Name = name;
                Add(value);
            }
        }

        public LayoutTypes LayoutType { get; set; }
        internal override int StackAxis => LayoutType == LayoutTypes.Horizontal || (LayoutType == LayoutTypes.Free && LayoutParam.ItemGap > 0) ? 1 : LayoutType == LayoutTypes.Vertical ? 2 : 0;
        public bool BackgroundImageSynchronosLoading { get; set; }
        public Layout(Styles style) { LayoutType = style == Styles.LINEARLAYOUT_HORIZONTAL ? LayoutTypes.Horizontal : LayoutTypes.Vertical; }
        public void ClearBackground() => BackgroundImage = null;
        public void Insert(int index, View view)
        {
            Add(view);
            Children.Remove(view);
            Children.Insert(Math.Min(index, Children.Count), view);
        }
    }

    public class RootLayout : Layout
    {
        public RootLayout(Layer layer) : this(layer, LayoutTypes.None) { }
        public RootLayout(Layer layer, LayoutTypes type) : base(type)
        {
            layer.Add(this);
            bool portrait = Platform.Get("memory/display_rotator/orientation", "").StartsWith("Portrait");
            UnitSizeWidth = portrait ? 135 : 240;
            UnitSizeHeight = portrait ? 240 : 135;
        }
        public RootLayout(Layer layer, LayoutTypes type, bool isDefaultRoot) : this(layer, type) { }
        public bool BackgroundEnabled { get; set; }

        public enum UpdateLayoutFinishedTypes { RULE_UPDATE_LAYOUT_FINISHED = 0 }

        public class UpdateLayoutFinishedEventArgs : EventArgs
        {
            public UpdateLayoutFinishedTypes Types { get; internal set; }
        }

        public class AngleChangeEventArgs : EventArgs
        {
            public int Angle { get; internal set; }
            public UnitSize RotatedUnitSize { get; internal set; }
        }

        private EventHandler<AngleChangeEventArgs> angleHandlers;

        public event EventHandler<UpdateLayoutFinishedEventArgs> UpdateLayoutFinished;

        /// <summary>The screen turns with the setting `memory/display_rotator/orientation` (Portrait: 135 x 240 units).</summary>
        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler
        {
            add
            {
                if (angleHandlers == null)
                {
                    Platform.Watch("memory/display_rotator/orientation", OnRotated);
                }
                angleHandlers += value;
            }
            remove
            {
                angleHandlers -= value;
                if (angleHandlers == null)
                {
                    Platform.Unwatch("memory/display_rotator/orientation", OnRotated);
                }
            }
        }

        private void OnRotated(string orientation)
        {
            bool portrait = orientation != null && orientation.StartsWith("Portrait");
            UnitSizeWidth = portrait ? 135 : 240;
            UnitSizeHeight = portrait ? 240 : 135;
            angleHandlers?.Invoke(this, new AngleChangeEventArgs { Angle = orientation == "Portrait" ? 90 : orientation == "LandScape180" ? 180 : orientation == "Portrait180" ? 270 : 0, RotatedUnitSize = UnitSize });
            UpdateLayout();
        }

        public override void UpdateLayout()
        {
            if (UnitSizeWidth == 0)
            {
                bool portrait = Platform.Get("memory/display_rotator/orientation", "").StartsWith("Portrait");
                UnitSizeWidth = portrait ? 135 : 240;
                UnitSizeHeight = portrait ? 240 : 135;
            }
            UpdateLayoutFinished?.Invoke(this, new UpdateLayoutFinishedEventArgs { Types = UpdateLayoutFinishedTypes.RULE_UPDATE_LAYOUT_FINISHED });
        }

        public event EventHandler ResourcesLoaded;
        /// <summary>The opacity of the root's own background (the full-screen dim); its views keep theirs.</summary>
        public new float Opacity { get; set; } = 1.0f;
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
        public enum LoadingStatusTypes { Preparing = 0, Ready, Failed, Error = Failed, FAILED = Failed, LoadFailed = Failed }
        public enum ScaleTypes { Fill = 0, FitCenter, CenterCrop, ResizeFit, Fit, Center, CENTER_CROP = CenterCrop, OriginalFill = 100 }

        public ScaleTypes ScaleType { get; set; }
        public bool UseOverlayColor { get; set; }
        public bool RoundCornerEnabled { get; set; }
        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }

        public class ResourceReadyEventArgs : EventArgs
        {
            public LoadingStatusTypes LoadingStatus { get; set; }
        }

        private string url;

        public ImageBox() { }
        public ImageBox(string preset, string name = null) : base(preset, name) { }

        public event EventHandler<ResourceReadyEventArgs> ResourceReady;
        public event EventHandler<LoadingStatusTypes> MainImageReceivedLoadingState;
        public LoadingStatusTypes LoadingStatus { get; private set; }

        /// <summary>Setting a URL "loads" it: ready when set, failed when empty.</summary>
        public string ResourceUrl
        {
            get => url;
            set
            {
                url = value;
                LoadingStatus = string.IsNullOrEmpty(value) ? LoadingStatusTypes.Failed : LoadingStatusTypes.Ready;
                ResourceReady?.Invoke(this, new ResourceReadyEventArgs { LoadingStatus = LoadingStatus });
                MainImageReceivedLoadingState?.Invoke(this, LoadingStatus);
            }
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return ResourceUrl != null ? "image=" + Window.ShortPath(ResourceUrl) + (s != null ? " " + s : "") : s;
        }
        public string AlphaMaskUrl { get; set; }
        public bool SynchronousLoading { get; set; }
        public float UnitCornerRadius { get; set; }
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
        public ImageBox.ScaleTypes ScaleType { get; set; }
        public int TotalFrameCount { get; set; } = 60;
        public int MinFrame { get; private set; }
        public int MaxFrame { get; private set; }

        public void SetMinandMaxFrame(int min, int max, bool play) => SetMinandMaxFrame(min, max);

        public void SetMinandMaxFrame(int min, int max)
        {
            MinFrame = min;
            MaxFrame = max;
        }

        public static class ScaleTypes
        {
            public const ImageBox.ScaleTypes FitCenter = ImageBox.ScaleTypes.FitCenter;
        }
    }

    public class TextBox : Component
    {
        public static class OverflowOptions
        {
            public const int None = 0;
            public const int Clip = 1;
            public const int Expand = 2;
            public const int Ellipsis = 3;
            public const int WordWrap = 1;
            public const int Elider = 3;
        }

        public Color TextColor { get; set; }
        public int LineGap { get; set; }
        public string ColorTheme { get; set; }

        /// <summary>Lines the text takes: each paragraph wraps at 40 characters; a single-line box has one.</summary>
        public int LineCount
        {
            get
            {
                if (string.IsNullOrEmpty(Text))
                {
                    return 0;
                }
                return MultiLine ? Text.Split('\n').Sum(p => Math.Max(1, (p.Length + 39) / 40)) : 1;
            }
        }

        public static class OverflowTypes
        {
            public const int Ellipsis = 3;
        }

        public static class Overflows
        {
            public const int ELLIPSIS = 3;
        }

        public bool MultiLine { get; set; }
        public ResizePolicyTypes WidthResizePolicy { get; set; }
        public ResizePolicyTypes HeightResizePolicy { get; set; }
        public TextBox() { }
        public TextBox(string preset, string name = null) : base(preset, name) { }
        public string Text { get; set; }
        public int OverflowOption { get; set; }
        public float PointSize { get; set; }
        public string TextWeight { get; set; }
        public HorizontalAlignment HorizontalAlign { get; set; }
        public VerticalAlignment VerticalAlign { get; set; }
        public string ThemeTextColorChip { get; set; }
        public TextBox(TextBoxTypes type) : base(type.ToString()) { }
        public bool EnableMarkup { get; set; }
        public string ThemeTextColorPreset { get; set; }
        public event EventHandler Relayout;
        internal override void RaiseRelayout()
        {
            base.RaiseRelayout();
            Relayout?.Invoke(this, EventArgs.Empty);
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return Text != null ? "\"" + Text + "\"" + (s != null ? " " + s : "") : s;
        }
        public static class OverFlowOptions
        {
            public const int Cutoff = 1;
            public const int Ellipsis = 3;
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
        public virtual string GetTitleText(int groupIndex) => null;

        public void NotifyDataReset(bool keepFocus = false) => List?.Rebuild();
        public void NotifyTitleChanged(int groupIndex = 0) { }

        public void NotifyDataChanged(int group, int fromItemIndex, int itemCount)
        {
            List?.Rebind(group, fromItemIndex, itemCount);
        }

        public void NotifyDataAdded(int group, int count) => List?.Rebuild();
        public void NotifyDataInserted(int group, int itemIndex, bool keepFocus) => List?.Rebuild();
        public void NotifyDataInserted(int group, int itemIndex, int count, bool isPrecreation, bool motionEnabled) => List?.Rebuild();
        public void NotifyDataRemoved(int group, int fromIndex, int count) => List?.Rebuild();

        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => new UnitSize(-1, -1);
        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap) { }
        public virtual bool IsNeedGroupDivider(int groupIndex) => false;
        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;
        public virtual void OnItemMoved(int groupIndex, int fromIndex, int toIndex) { }
        public void NotifyDataInserted(int group, int itemIndex, int count) => List?.Rebuild();
        public void NotifyDataMoved(int group, int fromIndex, int toIndex) => List?.Rebuild();
    }

    public class ListBase : Component
    {
        public enum ListEventParamKey { BEFORE_FOCUS_GROUP_INDEX = 0, BEFORE_FOCUS_ITEM_INDEX, CURRENT_FOCUS_GROUP_INDEX, CURRENT_FOCUS_ITEM_INDEX }

        /// <summary>On a focus move: ItemFocused (param[0..1] the new item), ItemSelected and its focus-change spellings
        /// (param[0..1] the previous item, param[2..3] the new one) and, in a vertical list, NewFocusImge (the same).</summary>
        public enum ListEventType { ItemFocused = 0, ItemSelected, NewFocusImge, DataFocused = NewFocusImge, DataSelected = ItemSelected, DataClicked, FOCUS_CHANGED = ItemSelected, ITEM_FOCUSED = ItemSelected, MOVE_IN, MOVE_OUT, FOCUS_CHANGE = ItemSelected, FocusChanged = ItemSelected, CurrentFocusChanged = ItemSelected, EVENT_FOCUSED_ITEM_CHANGED = ItemSelected, EventFocusedItemChange = ItemSelected, Focused = ItemSelected, ControlUp = 100, ControlDown = 101, PageEnd = 102 }

        public class ClippingArea
        {
            public string ExpandingType { get; set; }
            public Extents ClippingUnitArea { get; set; }
            public int Left { get; set; }
            public int Right { get; set; }
            public int Top { get; set; }
            public int Bottom { get; set; }
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            public int[] param = new int[] { -1, -1, -1, -1 };
            public object data { get; set; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public Component ItemView { get; set; }
            public string Type { get; set; } = "Execute";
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
        public int TitleGap { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public int TitleUnitGap { get; set; }
        public int ColumnUnitGap { get; set; }
        public float ItemFocusScaleValue { get; set; }
        public bool LongPressMotionEnabled { get; set; }
        public Extents ClippingOffset { get; set; }
        public int ColumnGap { get; set; }
        public int RowGap { get; set; }
        public bool ClippingEnabled { get; set; }
        public bool BounceBackWithFocusMovementEnabled { get; set; }
        public ClippingArea ExpandingClippingArea { get; set; }
        public int ItemDividerGap { get; set; }
        public bool PressFeedbackEnabled { get; set; }
        public int ScrollbarGap { get; set; }
        public Component GetLoadedItemView(int group, int item) => ViewAt(group, item);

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
            var f = FocusManager.Instance.Current;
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
            bool hidden = false;
            for (View v = this; v != null; v = v.Parent)
            {
                hidden |= !v.Visibility;
            }
            if (!hidden)
            {
                FocusManager.Instance.SetCurrentFocusView(view);
            }
            current = (group, item);
            RaiseFocusChanged(before.group, before.item, group, item);
            return true;
        }

        internal virtual void RaiseFocusChanged(int beforeGroup, int beforeItem, int group, int item)
        {
            var data = new object[] { ViewAt(beforeGroup, beforeItem), ViewAt(group, item) };
            ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.ItemFocused, param = new[] { group, item, -1, -1 }, data = data });
            ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.ItemSelected, param = new[] { beforeGroup, beforeItem, group, item }, data = data });
            if (this is ListV)
            {
                // a vertical list also reports its focus image moving, with the same indexes
                ListEvent?.Invoke(this, new ListEventArgs { EventType = ListEventType.NewFocusImge, param = new[] { beforeGroup, beforeItem, group, item }, data = data });
            }
        }

        internal virtual void RaiseItemClick(Component view, int group, int item)
        {
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs { ItemView = view, GroupIndex = group, ItemIndex = item, Type = "KeyExecute" });
        }

        internal int ItemCount => items.Count;

        public int GetFocusedItemIndex() => FocusedItem().item;
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex) => (groupIndex, itemIndex) = FocusedItem();
        public void BindBridge(Bridge b) => SetBridge(b);
        public void UnbindBridge() { }

        internal override bool IsFocusGroup => true;

        internal override View FocusTarget()
        {
            var v = ViewAt(current.group, current.item) ?? items.FirstOrDefault().view;
            return v?.FocusTarget() ?? v;
        }

        /// <summary>The list moves its focus (and raises its list events) before its KeyEvent handlers run.</summary>
        internal override bool OnKeyBeforeHandlers(Key key)
        {
            var (g, i) = FocusedItem();
            string name = key.KeyPressedName;
            return key.State == Key.StateType.Down && g >= 0 && (name == PrevKey || name == NextKey) && SetFocusTo(g, name == NextKey ? i + 1 : i - 1);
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
            if (name == "Return" || name == "KP_Enter" || name == "Select")
            {
                RaiseItemClick(ViewAt(g, i), g, i);
                return true;
            }
            return false;
        }

        // Members the Store (009) calls.
        public enum ListEventDataKey { BEFORE_FOCUS = 0, CURRENT_FOCUS = 1 }

        public class Item
        {
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
            public Component ItemView { get; set; }
        }

        public bool AutoEditModeEnabled { get; set; }
        public bool AutoFocusEnabled { get; set; }
        public int CacheSize { get; set; }
        public bool StateSelectEnabled { get; set; }
        public bool ScrollBarEnable { get; set; }

        public bool SetFocusTo(int item) => SetFocusTo(0, item);

        /// <summary>Scrolls so that the item shows: the list keeps all its items, so only the position is kept.</summary>
        public void ScrollTo(int group, int item) => current = (group, item);

        public List<Item> GetLoadedItems() => items.Select(x => new Item { GroupIndex = x.group, ItemIndex = x.item, ItemView = x.view }).ToList();

        public Vector2 GetItemScreenPosition2D(int group, int item) => new Vector2(0, 0);
    }

    public class ListH : ListBase
    {
        public ListH(string preset = null, string name = null) : base(preset, name)
        {
            Elements["ScrollShadowLeft"] = new Component();
            Elements["ScrollShadowRight"] = new Component();
            Elements["ScrollBar"] = new Component();
        }
        public string SubtitleMotionType { get; set; }
        internal override int StackAxis => 1;
    }

    public class ListV : ListBase
    {
        public ListV(string preset = null, string name = null) : base(preset, name) { }
        internal override string PrevKey => "Up";
        internal override string NextKey => "Down";
        internal override int StackAxis => 2;
    }

    public class PopupBase : Component
    {
        public enum EventTypes { SelectEvent = 0, FocusEvent, Click = SelectEvent, Pressed = SelectEvent, ButtonClicked = SelectEvent, ButtonFocusChanged = FocusEvent, Clicked = SelectEvent, CLICKED = SelectEvent, Focused = FocusEvent, FocusChanged = FocusEvent, ButtonFocused = FocusEvent, FocusChange = FocusEvent, ButtonClick = SelectEvent, ButtonFocusChange = FocusEvent, Focus = FocusEvent, EVENT_BUTTON_CLICKED = SelectEvent, Selected = SelectEvent }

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
                    var b = new ButtonBasicText("C_ButtonBasicText_01");
                    buttons.Add(b);
                    Elements["Button" + buttons.Count] = b;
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
                var f = FocusManager.Instance.Current;
                if (f == null || Parent != null || f.IsInside(this) || IsInside(f))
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
                buttons.ForEach(b => b.RaiseToTop()); // the buttons stand below the custom area
            }
            custom.Add(view);
        }
        public void ShowWithAppearAnimation() => Show();

        /// <summary>A popup shown on a root layout of its own (a layer's view holding only popups) takes the focus.</summary>
        internal override View FocusTarget() => focusedButtonIndex < buttons.Count ? buttons[focusedButtonIndex] : (Focusable ? this : null);

        private bool okDown;

        /// <summary>Left/Right move among the buttons on key down; OK clicks the focused button on key up, as the code's buttons act.</summary>
        internal override bool OnKeyInternal(Key key)
        {
            if (buttons.Count == 0)
            {
                return false;
            }
            if (FocusManager.Instance.Current is View focused && focused != this && !buttons.Any(b => b == focused))
            {
                return false;
            }
            bool ok = key.KeyPressedName == "Return" || key.KeyPressedName == "KP_Enter";
            if (key.State != Key.StateType.Down)
            {
                // the up of a press whose down this popup took
                bool press = ok && okDown;
                okDown = false;
                if (press)
                {
                    ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = focusedButtonIndex, EventType = EventTypes.SelectEvent });
                }
                return press;
            }
            okDown = ok;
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
        public VerticalAlignmentType CellVerticalAlignment { get; set; }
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

    /// <summary>A text button: OK reaches its OnKeyEvent.</summary>
    public class ButtonBasicText : ButtonBase
    {
        public ButtonBasicText(string preset = null, string name = null) : base(preset, name) { }
        public ButtonBasicText(string preset, string name, CapsuleTypes capsuleType) : base(preset, name) { }

        protected virtual bool OnKeyEvent(object sender, KeyEventArgs e) => false;

        internal override bool OnKeyInternal(Key key) => OnKeyEvent(this, new KeyEventArgs { Key = key });
    }

}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A button with a text label.</summary>
    /// <summary>A button with an icon; OK runs its Execute event.</summary>
    public class ButtonBasicIcon : ButtonBase
    {
        public ButtonBasicIcon(string preset = null, string name = null) : base(preset, name) { }
        public string IconResourceURL { get; set; }
        public UnitSize IconSize { get; set; }
        public Dictionary<string, object> IconPropertyMap { get; set; } = new Dictionary<string, object>();

        internal override string DumpText()
        {
            string s = base.DumpText();
            return IconResourceURL != null ? "icon=" + Window.ShortPath(IconResourceURL) + (s != null ? " " + s : "") : s;
        }
    }

    public class Selection : ButtonBase
    {
        public Selection(string preset = null, string name = null) : base(preset, name) { }

        public class StateChangeEventArgs : EventArgs
        {
            public bool Checked { get; set; }
            public bool CheckState => Checked;
        }

        public event EventHandler<StateChangeEventArgs> StateChangeEvent;
        private bool isChecked;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    StateChangeEvent?.Invoke(this, new StateChangeEventArgs { Checked = value });
                }
            }
        }

        internal override bool OnKeyInternal(Key key)
        {
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Return")
            {
                Checked = !Checked;
                return true;
            }
            return base.OnKeyInternal(key);
        }

        internal override string DumpText() => (base.DumpText() ?? "").Trim() + (Checked ? " [on]" : " [off]");

    }

    /// <summary>An on/off switch; OK toggles it.</summary>
    public class Switch : Selection
    {
        public Switch(string preset = null, string name = null) : base(preset, name) { }
    }

    public class Divider : Component
    {
        public Divider(string preset = null, string name = null) : base(preset, name) { }
    }

    public class Tooltip : Component
    {
        public enum ArrowImagePosition { Top = 0, Bottom, Left, Right, BELOW = Bottom, LEFT = Left, RIGHT = Right, NONE = 10, LeftBottom = 11, RightTop = 12, TXTP_ARROW_IMAGE_POSITION_LEFT = Left }

        public Tooltip(string preset = null, string label = null) : base(preset) { Label = label; }
        public string Label { get; set; }
        public int MultiLineMaxWidth { get; set; }
    }

    public class ProgressBarStack : Component
    {
        public ProgressBarStack(string preset = null, string name = null) : base(preset, name) { }
        public float Progress { get; set; }
        public int CurrentValue { get; set; }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public string CurrentValue1Text { get; set; }
        public string CurrentValue2Text { get; set; }
        public string TotalValue1Text { get; set; }
        public string TotalValue2Text { get; set; }
        internal override string DumpText() => (MaxValue > 0 ? "value=" + CurrentValue + "/" + MaxValue : base.DumpText()) + string.Concat(new[] { CurrentValue1Text, CurrentValue2Text, TotalValue1Text, TotalValue2Text }.Where(t => t != null).Select(t => " \"" + t + "\""));
    }

    /// <summary>A focusable tile with a main image.</summary>
    public class ImageTileBasic : ImageTileBase
    {
        private string mainImage;

        public ImageTileBasic(string preset = null, string name = null) : base(preset, name)
        {
            if (preset != null)
            {
                // The tile preset's parts.
                Elements["MainImage"] = new ImageBox();
                Elements["AdditionalArea"] = new Component();
                Elements["AdditionalInfo2"] = new ImageTileBasic();
                Elements["AdditionalInfo3"] = new Component();
                Elements["InfoTray"] = new InfoTray();
                Elements["TextTile"] = new TextTileDoubleLine(null);
            }
        }
        public void Attach(View view) => Add(view);

        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState;
        public List<string> InfoTrayResourceURLList { get; set; }
        public bool CheckBoxVisibility { get; set; }
        public bool RoundCornerEnabled { get; set; }

        public string MainImageResourceURL
        {
            get => mainImage;
            set
            {
                mainImage = value;
                MainImageReceivedLoadingState?.Invoke(this, string.IsNullOrEmpty(value) ? ImageBox.LoadingStatusTypes.Failed : ImageBox.LoadingStatusTypes.Ready);
            }
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return !string.IsNullOrEmpty(mainImage) ? (s != null ? s + " " : "") + "image=" + Window.ShortPath(mainImage) : s;
        }
        public string SubText1 { get; set; }
        public string SubImageResourceURL { get; set; }
    }

    public class ImageTileBottom : ImageTileBasic
    {
        public ImageTileBottom(string preset = null, string name = null) : base(preset, name) { }
        public string MainText { get => Text; set => Text = value; }
        public string SubText1 { get; set; }
        public string SubImageResourceURL { get; set; }

        internal override string DumpText()
        {
            string s = base.DumpText();
            string main = "\"" + Text + "\"";
            string r = string.IsNullOrEmpty(SubText1) ? s : s != null && s.StartsWith(main) ? main + " \"" + SubText1 + "\"" + s.Substring(main.Length) : "\"" + SubText1 + "\"" + (s != null ? " " + s : "");
            return !string.IsNullOrEmpty(SubImageResourceURL) ? (r ?? "") + " icon=" + Window.ShortPath(SubImageResourceURL) : r;
        }
    }

    public class ScrollBar : Component
    {
        public ScrollBar(string preset = null, string name = null) : base(preset, name) { }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float CurrentValue { get; set; }
        public void SetCurrentValue(uint value) => CurrentValue = value;
    }

    public class ColorPreset
    {
        public Dictionary<string, string> ColorPresetSet { get; } = new Dictionary<string, string>();
    }

    public static class ColorPresetManager
    {
        private static readonly Dictionary<string, ColorPreset> presets = new Dictionary<string, ColorPreset>();
        public static void RegisterColorPreset(string name, ColorPreset preset) => presets[name] = preset;
    }

    public class ThemeHelper
    {
        public static ThemeHelper Instance { get; } = new ThemeHelper();
        public string CurrentTheme => Platform.Get("db/menu/system/theme", "dark");
    }

    public class Recycler
    {
        public static Recycler Instance { get; } = new Recycler();
        public void ClearAll() { }
    }

    /// <summary>An item of a scroll view.</summary>
    public class ScrollItemLayout : Layout
    {
        public enum ScrollTypes { Normal = 0, Single, Item, SCROLL_BOUND, PAGE_SCROLL, LIST_HORIZONTAL_GROUPING, HorizontalScroll, ScrollView, LIST_HORIZONTAL_GROUPING_TOP = PAGE_SCROLL }

        public ScrollItemLayout() { }
        public ScrollItemLayout(LayoutTypes type) : base(type) { }
        public ScrollTypes ScrollType { get; set; }
        public Vector2 UnitOffset { get; set; }
    }

    public class ScrollEventArgs : EventArgs
    {
        public enum ScrollEventType { RowStart = 0, RowEnd, ScrollStart, ScrollEnd }
        public ScrollEventType EventType { get; set; }
    }

    /// <summary>A vertically scrolling view; Up/Down move the focus between its items.</summary>
    public class ScrollView : Layout
    {
        public class ScrollItemLayout : Tizen.TV.FLUX.Component.ScrollItemLayout
        {
            public ScrollItemLayout() { }
            public ScrollItemLayout(LayoutTypes type) : base(type) { }
        }

        public ScrollView(string preset = null, string name = null) : base(LayoutTypes.Vertical) { }

        public event EventHandler<ScrollEventArgs> ScrollEvent;
        public bool ExpandClippingWidthToUIArea { get; set; }
        public bool ScrollBarEnabled { get; set; }
        public void RequestChildOnScreen(View child, bool animation = true) { }
        public Extents ClippingOffset { get; set; }
        public event EventHandler ScrollFinished;
    }

    /// <summary>A text input field: `text STRING` types into it when it has the focus.</summary>
    public class InputBox : Component
    {
        public enum AutoCapitalTypes { None, Word, Sentence, AllCharacter, Automatic }
        public enum InputPanelMetaKey { Return, Search, Done }
        public enum InputMethodTypes { NumberOnly = 0, Normal, TOTAL, INPUT_METHOD_TYPE_LOCATION = TOTAL }

        public InputBox(string preset = null, string name = null) : base(preset, name) { }
        public bool Ellipsis { get; set; }
    }

}

namespace Tizen.TV.FLUX.Component
{

    public enum PointingBehaviorMode { None = 0, UsePointingBehavior, COMPONENT_EXECUTE = 10, ENTIRE_COMPONENT = 11, Enable = UsePointingBehavior, EventReceiveOnly = 12, ExecuteIsFocus = 13, NOT_EXECUTE = 14, PlayVoiceGuide = 15, PointingImmediatelyFocus = 16 }

    public class Padding : LayoutPadding
    {
        public int All { set { Left = Right = Top = Bottom = value; } }
    }

    public enum TextBoxTypes { C_TextBoxSingleLine_01 = 0, C_TextBoxMultiLine_01 }


    /// <summary>A page template on a layer: the areas TOP, NECK, BODY and BUTTONS, each a layout.</summary>
    public class Template : Layout
    {
        private readonly Dictionary<string, Layout> areas = new Dictionary<string, Layout>();

        public Template(Layer layer, string templateType) : base(LayoutTypes.Vertical)
        {
            TemplateType = templateType;
            foreach (var a in new[] { "TOP", "NECK", "BODY", "BUTTONS" })
            {
                var l = new Layout(LayoutTypes.Vertical) { Name = a };
                areas[a] = l;
                Add(l);
            }
            areas["RootLayout"] = this;
            layer.Add(this);
        }

        public string TemplateType { get; }
        public bool BackgroundEnabled { get; set; }
        public Layout GetAreaLayout(string area) => areas.TryGetValue(area, out var l) ? l : null;
        public void AddItem(string area, View item) => GetAreaLayout(area)?.Add(item);
        public void RemoveItem(string area, View item) => GetAreaLayout(area)?.Remove(item);
        public void Update() { }
    }

    public class Button : ButtonBase
    {
        public Button(string preset = null, string name = null) : base(preset, name) { }
    }

    /// <summary>A check box: OK toggles it.</summary>
    public class CheckBox : ButtonBase
    {
        public CheckBox(string preset = null, string name = null) : base(preset, name) { }
        public bool IsSelected { get; set; }
    }

    /// <summary>A one-line text tile (a list row or a check-box row).</summary>
    public class TextTileSingleLine : ButtonBase
    {
        public TextTileSingleLine() : base("C_TextTileSingleLine_01") { AddParts(); }
        public TextTileSingleLine(string preset, string name = null) : base(preset, name) { AddParts(); }
        public TextTileSingleLine(string preset, bool focusable) : base(preset) { Focusable = focusable; AddParts(); }
        public bool IsSelected { get; set; }
        public bool Selected { get => IsSelected; set => IsSelected = value; }
        public bool Checked { get; set; }
        public bool CheckBoxVisibility { get; set; }
        public string MainText { get => Text; set => Text = value; }
        public string Text1 { get => Text; set => Text = value; }
        public string Text2 { get; set; }
        public int ID { get; set; }
        public bool ImageBoxVisibility { get; set; }
        public UnitSize ComponentAreaUnitSize { get; set; }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }

        /// <summary>Its parts: the component area at its end (a switch goes there) and a second text line.</summary>
        private void AddParts()
        {
            Elements["ComponentArea"] = new Layout();
            Elements["SubText1"] = new TextBox();
            Add(Elements["ComponentArea"]);
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            if (!CheckBoxVisibility)
            {
                return s;
            }
            string mark = Checked ? "[x]" : "[ ]";
            string quoted = Text != null ? "\"" + Text + "\"" : null;
            if (quoted != null && s != null && s.StartsWith(quoted))
            {
                return quoted + " " + mark + s.Substring(quoted.Length);
            }
            return mark + (s != null ? " " + s : "");
        }
        public string ThemeBackgroundColorPreset { get; set; }
        public string SubText1 { get; set; }
        public string MainImageResourceURL { get; set; }
    }


    /// <summary>An input field; `text STRING` types into it while it has the focus.</summary>
    public class InputFieldStack : InputFieldBase
    {
        public InputFieldStack(string preset = null, string name = null) : base(preset, name) { }
        public string HintText { get; set; }
        public string InputText { get; set; }
        public bool StateLabelEnabled { get; set; }
        public bool Selected { get; set; }
        public bool TTSEnabled { get; set; }
        public bool Disabled { get; set; }
        public bool EnableChangeStateFromFocusedToSelectedAutomatically { get; set; }
        public bool StateEnableAutoInputPanel { get; set; }
        public bool TextPredictionEnabled { get; set; }
        public int MaximumInputtedTextLength { get; set; }
        public InputBox.InputMethodTypes InputMethodType { get; set; }
        /// <summary>Either spelling of the capitalisation type (InputBox.AutoCapitalTypes or AutoCapitalTypes).</summary>
        public object AutoCapitalType { get; set; }
        public bool InputPanelShown { get; private set; }

        public event EventHandler<string> TextChanged;
        public event EventHandler<bool> InputPanelVisibilityChanged;
        public event EventHandler<Rectangle> InputPanelAreaInfoChanged;
        public event EventHandler<string> InputPanelSpecificCommandReceived;
        public event EventHandler<int> MaxLengthReached;
        public event EventHandler<string> InputPanelKey;
        public event EventHandler<bool> FocusChanged;

        public override void ShowInputPanel()
        {
            InputPanelShown = true;
            InputPanelVisibilityChanged?.Invoke(this, true);
        }

        public override void HideInputPanel()
        {
            InputPanelShown = false;
            InputPanelVisibilityChanged?.Invoke(this, false);
        }

        /// <summary>Private data for the IME (suggested words, options), printed as `ime-data DATA`.</summary>
        public void SendSpecificDataToInputPanel(string data) => Platform.Show("ime-data " + data);
        public void EnableMetaKeyAtInputPanel(bool enable, InputBox.InputPanelMetaKey key) { }

        /// <summary>The typed text; setting another text fires TextChanged.</summary>
        public override string Text
        {
            get => InputText ?? "";
            set
            {
                value ??= "";
                if ((InputText ?? "") != value)
                {
                    InputText = value;
                    TextChanged?.Invoke(this, value);
                }
            }
        }

        internal override void OnFocusChanged(bool gained)
        {
            base.OnFocusChanged(gained);
            FocusChanged?.Invoke(this, gained);
        }

        /// <summary>While the input panel (IME) is shown, its Done and Cancel keys reach the field as InputPanelKey.</summary>
        internal override bool OnKeyInternal(Key key)
        {
            if (InputPanelShown && InputPanelKey != null && key.State == Key.StateType.Down && (key.KeyPressedName is "Return" or "Select" or "KP_Enter" or "Cancel" or "XF86Back"))
            {
                InputPanelKey.Invoke(this, key.KeyPressedName);
                return true;
            }
            return base.OnKeyInternal(key);
        }

        /// <summary>`text STRING` types the string; the field's TextChanged fires, as the IME does.</summary>
        internal override bool OnTextInput(string text)
        {
            InputText = text;
            TextChanged?.Invoke(this, text);
            return true;
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            string t = !string.IsNullOrEmpty(InputText) ? "input=\"" + InputText + "\"" : (HintText != null ? "hint=\"" + HintText + "\"" : null);
            return t == null ? s : (s == null ? t : t + " " + s);
        }

        /// <summary>`ime COMMAND`: the IME sends a private command (IME_F34, Clear_current_str, IME_CLEAR_ENTRY...) to the focused field.</summary>
        internal static void DeliverImeCommand(string command)
        {
            var field = Tizen.NUI.FocusManager.Instance.Current as InputFieldStack;
            field?.InputPanelSpecificCommandReceived?.Invoke(field, command);
        }
    }

    public class InputFieldWide : InputFieldStack
    {
        public InputFieldWide(string preset = null, string name = null) : base(preset, name)
        {
            var inputBox = new InputBox();
            inputBox.Add(new TextField { Name = "TextField" });
            Elements["InputBox"] = inputBox;
        }

        public UnitSize IconUnitSize { get; set; }
        public string IconResourceURL { get; set; }
    }

    /// <summary>A loading animation with its text.</summary>
    public class Loading : Component
    {
        public Loading() { }
        public Loading(string preset, string name = null) : base(preset, name) { }
        public string Text { get; set; }
        public string Text1 { get => Text; set => Text = value; }
        public string Text2 { get; set; }
        public void Play() { }
        public void Stop() { }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return Text != null ? "\"" + Text + "\"" + (s != null ? " " + s : "") : s;
        }
    }

    public class AngleChangeEventArgs : EventArgs
    {
        public int Angle { get; set; }
        public UnitSize RotatedUnitSize { get; set; }
    }

    public class Offset
    {
        public Offset(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    public static class EllipsisOptionType
    {
        public const int Disable = 0;
        public const int End = 3;
    }

    public static class TextOverFlowOptions
    {
        public const int None = 0;
        public const int Shrink = 1;
        public const int MarqueeH = 2;
    }

}

namespace Tizen.TV.FLUX.Component.Notification
{
    public static class NotificationPlaceholder { }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A focusable tile with a main text, a second line and an image; its text is its "MainText" element.</summary>
    public class TextTileDoubleLine : Component
    {
        public TextTileDoubleLine(string preset, bool focusable = false) : base(preset)
        {
            Focusable = focusable;
            Elements["MainText"] = new TextBox();
            Elements["SubTextArea"] = new Component();
        }

        public string MainText
        {
            get => ((TextBox)Elements["MainText"]).Text;
            set => ((TextBox)Elements["MainText"]).Text = value;
        }

        public string SubText1 { get; set; }
        public string MainImageResourceURL { get; set; }
        public bool MainImageStrokeEnabled { get; set; }
        public void SetFocus() => FocusManager.Instance.SetCurrentFocusView(this);
        public void KillFocus()
        {
            if (HasFocus())
            {
                FocusManager.Instance.ClearFocus();
            }
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            return "\"" + MainText + "\"" + (SubText1 != null ? " \"" + SubText1 + "\"" : "") + (s != null ? " " + s : "");
        }
        public bool ImageBoxVisibility { get; set; }
    }

    // Components used by the Store (009).
    public class ListOption : ListBase
    {
        public class ItemData
        {
            public string Text { get; set; }
            public string MainText { get; set; }
            public bool Disabled { get; set; }
            public object Data { get; set; }
        }

        public ListOption(string preset = null, string name = null) : base(preset, name) { }
        /// <summary>The options stand one under another.</summary>
        internal override string PrevKey => "Up";
        internal override string NextKey => "Down";
        private readonly List<ItemData> data = new List<ItemData>();
        private readonly HashSet<int> disabled = new HashSet<int>();

        public bool ItemDividerEnabled { get; set; }
        public int ItemHeight { get; set; }
        public int NumOfItem => data.Count;

        public void AddData(List<ItemData> items)
        {
            data.AddRange(items);
            Redraw();
        }

        public void AddData(ItemData item) => AddData(new List<ItemData> { item });
        public void RemoveData(int index) => RemoveData(index, 1);

        public void ResetData(List<ItemData> items)
        {
            data.Clear();
            data.AddRange(items);
            Redraw();
        }

        public void UpdateData(int index, ItemData item)
        {
            if (index >= 0 && index < data.Count)
            {
                data[index] = item;
                // the changed option is bound again in place: the focused tile stays
                GetBridge()?.NotifyDataChanged(0, index, 1);
            }
        }

        public void RemoveData(int index, int count)
        {
            if (index >= 0 && index < data.Count)
            {
                data.RemoveRange(index, Math.Min(count, data.Count - index));
                Redraw();
            }
        }

        public void DisableItem(int index, bool disable)
        {
            if (disable)
            {
                disabled.Add(index);
            }
            else
            {
                disabled.Remove(index);
            }
            GetBridge()?.NotifyDataChanged(0, index, 1);
        }

        /// <summary>The options as text tiles in this list.</summary>
        private void Redraw()
        {
            if (GetBridge() is OptionBridge b)
            {
                b.NotifyDataReset(true);
            }
            else
            {
                SetBridge(new OptionBridge(this));
            }
        }

        private class OptionBridge : Bridge
        {
            private readonly ListOption owner;
            public OptionBridge(ListOption owner) { this.owner = owner; }
            public override int GetGroupCount() => 1;
            public override int GetItemCount(int groupIndex) => owner.data.Count;
            public override Component OnCreateItemView(string viewType)
            {
                var tile = new TextTileSingleLine("C_TextTileSingleLine_01", true);
                // The options move (Up/Down) and run (OK) from the focused option, before the list's own KeyEvent handlers.
                tile.KeyEvent += (s, e) => owner.OnKeyBeforeHandlers(e.Key) || owner.OnKeyInternal(e.Key);
                return tile;
            }
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                var tile = (TextTileSingleLine)itemView;
                tile.Text = owner.data[itemIndex].MainText ?? owner.data[itemIndex].Text;
                tile.Disabled = owner.disabled.Contains(itemIndex);
            }
            public override void OnDestroyItemView(Component itemView) { }
        }
    }

    public class TextArea : TextBox
    {
        public enum ScrollTypes { EvasStandard = 0, AutoScrollContinuous, LineByLine = 2 }

        public TextArea(string preset = null) : base(preset) { }
        public ScrollTypes ScrollType { get; set; }
        public void ScrollText(string direction) { }
    }

    public class OpenView : Layout
    {
        public OpenView(string preset = null) : base(preset) { }
    }

    public class Header : Layout
    {
        public Header(string preset = null) : base(preset) { }
        public string Text { get; set; }
        public string MainIcon { get; set; }
        public bool ExpandBgWidthToUIArea { get; set; }
        public Layout ComponentArea => GetElement("ComponentArea") as Layout;
        public Layout FunctionArea => GetElement("FunctionArea") as Layout;

        internal override string DumpText()
        {
            string s = base.DumpText();
            return Text != null ? "\"" + Text + "\"" + (s != null ? " " + s : "") : s;
        }
    }

    public class TextTileBase : ButtonBase
    {
        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState;
    }

    public class InputFieldBase : ButtonBase
    {
        public InputFieldBase(string preset = null, string name = null) : base(preset, name) { }
        public virtual void ShowInputPanel() { }
        public virtual void HideInputPanel() { }

        /// <summary>An input field's typed text, whichever type it is reached through.</summary>
        public new virtual string Text { get => base.Text; set => base.Text = value; }
    }

    public class UIComponent : FluxView
    {
    }

    public class PopupRight : PopupBase
    {
        public PopupRight(string preset = null, string name = null) : base(preset, name) { }

        /// <summary>The buttons stand in a column right of the content: Right from the content goes to them, Up/Down move
        /// among them, Left leaves them (to the popup's owner).</summary>
        internal override bool OnKeyInternal(Key key)
        {
            var focused = FocusManager.Instance.Current;
            if (focused == null || ButtonCount == 0)
            {
                return false;
            }
            if (focused == GetElement("Button" + (FocusedButtonIndex + 1)))
            {
                if (key.State == Key.StateType.Down && (key.KeyPressedName == "Up" || key.KeyPressedName == "Down"))
                {
                    FocusedButtonIndex += key.KeyPressedName == "Down" ? 1 : -1;
                    return true;
                }
                return key.KeyPressedName != "Left" && key.KeyPressedName != "Right" && base.OnKeyInternal(key);
            }
            if (key.State == Key.StateType.Down && key.KeyPressedName == "Right" && GetElement("Custom") is View custom && focused.IsInside(custom))
            {
                FocusedButtonIndex = FocusedButtonIndex; // the setter focuses the button
                return true;
            }
            return false;
        }
    }

    /// <summary>A grid: Left/Right move by one item, Up/Down by a row of SpanCount items.</summary>
    public class GridV : ListBase
    {
        public GridV(string preset = null, string name = null) : base(preset, name) { }
        internal override string PrevKey => "Left";
        internal override string NextKey => "Right";

        internal override bool OnKeyBeforeHandlers(Key key)
        {
            if (key.State == Key.StateType.Down && (key.KeyPressedName == "Up" || key.KeyPressedName == "Down"))
            {
                GetFocusedItemIndex(out int group, out int item);
                return group >= 0 && SetFocusTo(group, item + (key.KeyPressedName == "Down" ? 1 : -1) * Math.Max(1, SpanCount));
            }
            return base.OnKeyBeforeHandlers(key);
        }
        public int SpanCount { get; set; } = 1;
        internal override int StackAxis => 2;
    }

    public class ButtonDropDown : ButtonBase
    {
        public enum IndicatorDirectionType { Left = 0, Right, Up, Down }
        public enum ListOptionTypes { Popup = 0, Normal }

        public ButtonDropDown(string preset = null) : base(preset) { }
        public IndicatorDirectionType IndicatorDirection { get; set; }
        public ListOptionTypes ListOptionType { get; set; }

        private ListOption listOption;
        public int ListOptionFocusedItemIndex { get; set; }
        public int ListOptionItemHeight { get; set; }
        public int ListOptionMaxWrapItemNum { get; set; }
        public event EventHandler<ListBase.ItemClickEventArgs> ListOptionItemClickEvent;

        /// <summary>The drop-down list, created with the button and shown under it.</summary>
        public ListOption GetListOption()
        {
            if (listOption == null)
            {
                listOption = new ListOption("P_ListOption_01");
                listOption.ItemClickEvent += (s, e) => ListOptionItemClickEvent?.Invoke(this, e);
                listOption.Hide();
                Add(listOption);
            }
            return listOption;
        }

        public void ShowListOption()
        {
            GetListOption().Show();
            GetListOption().SetFocusTo(0, ListOptionFocusedItemIndex);
        }

        public void HideListOption() => listOption?.Hide();
    }

    public class Banner : Layout
    {
        public Banner(string preset = null) : base(preset) { }
        public int AutoScrollTimerInterval { get; set; }
        public bool EnableAutoScroll { get; set; }
        public bool EnableLoopScroll { get; set; }
        public float ItemAspectRatio { get; set; }
        public int ItemGap { get; set; }
        public void AddItem(View item) => Add(item);
        public void RemoveItem(View item) => Remove(item);
    }

    /// <summary>A key held down: the repeat of a list's key. Keys here are single presses, so it never repeats.</summary>
    public class RepeatKeyManager
    {
        public enum EventType { KeyPressed = 0, KeyReleased }

        public class RepeatKeyEventArgs : EventArgs
        {
            public EventType EventType { get; set; }
        }

        public static RepeatKeyManager Instance { get; } = new RepeatKeyManager();
        public event EventHandler<RepeatKeyEventArgs> RepeatKeyEvent;
    }

    public class WindowHeader : Layout
    {
        public WindowHeader(string preset = null) : base(preset) { }
        public int UnitHeight { get => UnitSizeHeight; set => UnitSizeHeight = value; }
        public Layout InformationArea => GetElement("InformationArea") as Layout;
    }

    /// <summary>The window of a "Flip" product with its header and footer bars.</summary>
    public class DesktopWindow : IBorderInterface, IDisposable
    {
        public Layout Header { get; set; }
        public Layout Footer { get; set; }
        public bool KeepRatio { get; set; }
        public UnitSize MinimumUnitSize { get; set; }
        public void UpdateLayout() { }
        public void Dispose() { }
    }

    public static class OverflowOptionType
    {
        public const int XDOTS_1_LINE = 3;
    }

    public static class TextOverflowModes
    {
        public const int Ellipsis = 3;
    }

    public static class EventConstant
    {
        public const bool KEY_EVENT_HANDLED = true;
        public const bool KEY_EVENT_NOT_HANDLED = false;
    }

}

namespace Tizen.TV.FLUX.Component
{
    public enum RoundedCardImageTypes { Rectangle, Circle }

    /// <summary>Card presets by name: a RoundedCard of a preset builds the preset's element tree.</summary>
    public static class PresetManager
    {
        internal static readonly Dictionary<string, global::System.Type> Presets = new Dictionary<string, global::System.Type> { ["C_HorizontalCard_01"] = typeof(HorizontalCardPreset) };

        public static void RegisterPreset(string name, global::System.Type preset)
        {
            Presets[name] = preset;
        }
    }

    /// <summary>A card preset: its elements by tree id ("1-2", "1-2-1": the child of "1-2").</summary>
    public class CardPresetBase
    {
        internal readonly List<KeyValuePair<string, FluxView>> Tree = new List<KeyValuePair<string, FluxView>>();

        public void AddToElementTree(string id, FluxView view)
        {
            Tree.Add(new KeyValuePair<string, FluxView>(id, view));
        }
    }

    /// <summary>The platform's common horizontal card (a program may register its own under the name): an image beside a title.</summary>
    internal class HorizontalCardPreset : CardPresetBase
    {
        public HorizontalCardPreset()
        {
            AddToElementTree("1-2", new Layout(LayoutTypes.Horizontal));
            AddToElementTree("1-2-1", new ImageBox());
            AddToElementTree("1-2-2", new Layout());
            AddToElementTree("1-2-2-1", new TextBox());
        }
    }

    public class RoundedCard : Component
    {
        public RoundedCard(string preset, RoundedCardImageTypes imageType) : this(preset, (int)imageType) { }

        public RoundedCard(string preset, int imageType) : base(preset)
        {
            if (preset != null && PresetManager.Presets.TryGetValue(preset, out var type) && global::System.Activator.CreateInstance(type) is CardPresetBase card)
            {
                foreach (var kv in card.Tree.OrderBy(e => e.Key.Count(ch => ch == '-')))
                {
                    Elements[kv.Key] = kv.Value;
                    int cut = kv.Key.LastIndexOf('-');
                    View parent = cut > 0 && Elements.TryGetValue(kv.Key.Substring(0, cut), out var p) ? p : this;
                    parent.Add(kv.Value);
                }
            }
        }

        public RoundedCard(string preset = null) : this(preset, 0) { }

        public bool RoundCornerEnabled { get; set; }

        /// <summary>A part of the card at its place in the element tree: added to the card.</summary>
        protected void AddToElementTree(string key, View element)
        {
            if (string.IsNullOrEmpty(element.Name))
            {
                element.Name = key;
            }
            Add(element);
        }
    }

    /// <summary>The base of the image tiles: its info-tray icons show in the dump.</summary>
    public class ImageTileBase : ButtonBase
    {
        public ImageTileBase(string preset = null, string name = null) : base(preset, name)
        {
            if (preset != null)
            {
                Elements["MainInfo"] = new TextTileDoubleLine(null);
                Elements["AdditionalInfo2"] = new ImageTileBasic();
            }
        }

        /// <summary>What is put into the tile's additional-info area (a progress circle) shows as the tile's child.</summary>
        internal override IEnumerable<View> DumpChildren()
        {
            var extra = GetElement("AdditionalInfo2");
            return extra == null ? base.DumpChildren() : base.DumpChildren().Concat(extra.Children);
        }

        internal override string DumpText()
        {
            string s = base.DumpText();
            var icons = (this as ImageTileBasic)?.InfoTrayResourceURLList;
            return icons != null && icons.Count > 0 ? (s != null ? s + " " : "") + "icons=" + string.Join(",", icons.Select(i => global::System.IO.Path.GetFileNameWithoutExtension(i))) : s;
        }
    }

    /// <summary>A progress circle: its value shows in the dump while shown.</summary>
    public class ProgressCircle : Component
    {
        public ProgressCircle(string preset = null, string name = null) : base(preset, name) { }

        public int CurrentValue { get; set; }
        public string CurrentValueText { get; set; }

        internal override string DumpText() => "progress=" + CurrentValue;
    }
}

namespace Tizen.TV.FLUX.Component
{
    public static class FluxTextLabel
    {
        public static class OverflowOptionTypes
        {
            public const int Marquee = 4;
        }
    }
    /// <summary>The info tray of a tile.</summary>
    public class InfoTray : Component { }
}
