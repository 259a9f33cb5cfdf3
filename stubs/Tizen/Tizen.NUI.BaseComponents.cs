// Stand-in for the platform API `Tizen.NUI.BaseComponents`: the view tree, in memory. A view added is a child,
// focus and keys travel as on the platform, and `dump` prints the shown views as text.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public class View : Container, IDisposable
    {
        private readonly List<View> children = new List<View>();
        private bool visible = true;

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; } = new Touch();
        }

        public class HoverEventArgs : EventArgs
        {
            public Hover Hover { get; set; } = new Hover();
        }

        public enum FocusDirection { Left = 0, Right, Up, Down, PageUp, PageDown }

        public View() { }

        public event EventHandlerWithReturnType<object, KeyEventArgs, bool> KeyEvent;
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;
        /// <summary>A pointer hovering: there is no pointer here, so it is never raised.</summary>
        public event EventHandlerWithReturnType<object, HoverEventArgs, bool> HoverEvent;
        public event EventHandler FocusGained;
        public event EventHandler FocusLost;

        private string name = "";
        /// <summary>"" until set, as on the platform.</summary>
        public string Name { get => name; set => name = value ?? ""; }
        public View Parent { get; private set; }
        internal Layer Layer { get; set; }
        public IList<View> Children => children;
        public uint ChildCount => (uint)children.Count;
        public bool Focusable { get; set; }
        public float Opacity { get; set; } = 1.0f;
        public bool Visibility => visible;
        public bool Sensitive { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public string BackgroundImage { get; set; }
        public ParentOrigin ParentOrigin { get; set; }
        public PivotPoint PivotPoint { get; set; }
        public bool PositionUsesPivotPoint { get; set; }
        public ClippingModeType ClippingMode { get; set; }
        public Extents Padding { get; set; }
        public Extents Margin { get; set; }
        public Size2D Size2D { get; set; }
        public Position2D Position2D { get; set; }
        public Size Size
        {
            get => new Size(SizeWidth, SizeHeight);
            set { SizeWidth = value?.Width ?? 0; SizeHeight = value?.Height ?? 0; }
        }
        public Position Position { get; set; }
        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public float SizeWidth { get; set; }
        public float SizeHeight { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1.0f, 1.0f, 1.0f);
        public View LeftFocusableView { get; set; }
        public View RightFocusableView { get; set; }
        public View UpFocusableView { get; set; }
        public View DownFocusableView { get; set; }
        public bool InheritScale { get; set; }
        public static bool operator !(View view) => view == null || view.disposed;
        public bool HasFocus() => FocusManager.Instance.Current == this;

        public virtual void Add(View child)
        {
            if (child == null)
            {
                return;
            }
            child.Parent?.children.Remove(child);
            child.Parent = this;
            children.Add(child);
        }

        public virtual void Remove(View child)
        {
            if (child != null && children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public View GetChildAt(uint index) => index < children.Count ? children[(int)index] : null;

        public View FindChildByName(string name)
        {
            foreach (var c in children)
            {
                if (c.Name == name)
                {
                    return c;
                }
                var d = c.FindChildByName(name);
                if (d != null)
                {
                    return d;
                }
            }
            return null;
        }

        public virtual void Show() { visible = true; }
        public virtual void Hide() { visible = false; }
        public void RaiseToTop()
        {
            if (Parent != null && Parent.StackAxis == 0)
            {
                Parent.children.Remove(this);
                Parent.children.Add(this);
            }
        }
        public void LowerToBottom()
        {
            if (Parent != null && Parent.StackAxis == 0)
            {
                Parent.children.Remove(this);
                Parent.children.Insert(0, this);
            }
        }
        public void Unparent()
        {
            Parent?.Remove(this);
            Layer?.Remove(this);
        }

        /// <summary>True when the view and all its parents are shown and not transparent.</summary>
        internal bool IsShown()
        {
            for (View v = this; v != null; v = v.Parent)
            {
                if (!v.visible || v.Opacity <= 0 || v.disposed)
                {
                    return false;
                }
                if (v.Parent == null && v.Layer == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The view that really takes focus when this one is asked to.</summary>
        internal virtual View FocusTarget() => this;

        private static long madeCount;
        internal readonly long Seq = global::System.Threading.Interlocked.Increment(ref madeCount);

        /// <summary>How the children stand: 1 left to right, 2 top to bottom, 0 not known (placed freely).</summary>
        internal virtual int StackAxis => 0;

        internal virtual void OnFocusChanged(bool gained)
        {
            if (gained)
            {
                FocusGained?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                FocusLost?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Every KeyEvent handler runs and their results are ORed (true: the key goes no further).</summary>
        internal bool RaiseKeyEvent(Key key)
        {
            bool consumed = OnKeyBeforeHandlers(key);
            var handlers = KeyEvent;
            if (handlers != null)
            {
                var args = new KeyEventArgs { Key = key };
                foreach (EventHandlerWithReturnType<object, KeyEventArgs, bool> h in handlers.GetInvocationList())
                {
                    consumed |= h(this, args);
                }
            }
            return consumed || OnKeyInternal(key);
        }

        /// <summary>A control's own key handling before its KeyEvent handlers (a list moves its focus).</summary>
        internal virtual bool OnKeyBeforeHandlers(Key key) => false;

        /// <summary>A control's own key handling, after its KeyEvent handlers.</summary>
        internal virtual bool OnKeyInternal(Key key) => false;

        /// <summary>Typed text for input fields.</summary>
        internal virtual bool OnTextInput(string text) => false;

        /// <summary>What `dump` shows for this view after its type and name.</summary>
        internal virtual string DumpText() => BackgroundImage != null ? "bg=" + Window.ShortPath(BackgroundImage) : null;

        /// <summary>The children that `dump` walks.</summary>
        internal virtual IEnumerable<View> DumpChildren() => children;

        protected bool disposed;
        public bool Disposed => disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            Dispose(disposing ? DisposeTypes.Explicit : DisposeTypes.Implicit);
            if (FocusManager.Instance.Current is View f && f.IsInside(this))
            {
                FocusManager.Instance.ClearFocus();
            }
            Unparent();
        }

        protected virtual void Dispose(DisposeTypes type) { }

        /// <summary>A list: the focus moves into it as one stop (to its focused item).</summary>
        internal virtual bool IsFocusGroup => false;

        internal bool IsInside(View ancestor)
        {
            for (View v = this; v != null; v = v.Parent)
            {
                if (v == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public View GetParent() => Parent;
        public Rotation Orientation { get; set; }

        /// <summary>The position on the screen: the positions of the view and its parents added up.</summary>
        public Position2D ScreenPosition => new Position2D((int)(PositionX + (Parent?.ScreenPosition.X ?? 0)), (int)(PositionY + (Parent?.ScreenPosition.Y ?? 0)));
        public Tizen.TV.FLUX.Component.VerticalAlignmentType CellVerticalAlignment { get; set; }
        // Members the Store (009) calls.
        public bool IsOnWindow
        {
            get
            {
                View v = this;
                while (v.Parent != null)
                {
                    v = v.Parent;
                }
                return v.Layer != null;
            }
        }
        public uint GetChildCount() => ChildCount;
        public ResizePolicyType WidthResizePolicy { get; set; }
        public ResizePolicyType HeightResizePolicy { get; set; }
        public event EventHandler Relayout;
        /// <summary>What the view was last laid out under (its parent or layer): a view added elsewhere is laid out again.</summary>
        internal object LaidOutUnder;
        /// <summary>The platform laid the view out: its Relayout handlers run.</summary>
        internal virtual void RaiseRelayout() => Relayout?.Invoke(this, EventArgs.Empty);
        /// <summary>A view handle is true while it is alive.</summary>
        public static implicit operator bool(View view) => !ReferenceEquals(view, null);
    }

    public class ImageView : View
    {
        public ImageView() { }
        public ImageView(string url) { ResourceUrl = url; }
        public string ResourceUrl { get; set; }
        internal override string DumpText() => ResourceUrl != null ? "image=" + Window.ShortPath(ResourceUrl) : base.DumpText();
    }

    public class TextLabel : View
    {
        public TextLabel() { }
        public TextLabel(string text) { Text = text; }
        public string Text { get; set; }
        public float PointSize { get; set; }
        public string FontFamily { get; set; }
        public Color TextColor { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool MultiLine { get; set; }
        public ResizePolicyType WidthResizePolicy { get; set; }
        public Size2D MinimumSize { get; set; }
        public Size2D MaximumSize { get; set; }
        /// <summary>The text's own size: 16 pixels a character, 40 pixels high.</summary>
        public Size2D NaturalSize2D => new Size2D((Text ?? "").Length * 16, 40);
        internal override string DumpText() => Text != null ? "\"" + Text + "\"" : null;
    }
}

namespace Tizen.NUI.BaseComponents
{
    public class TextField : View
    {
        public string Text { get; set; }
    }
}
