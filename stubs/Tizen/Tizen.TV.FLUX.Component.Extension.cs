// Stand-in for the platform API `Tizen.TV.FLUX.Component.Extension`: NList, a list fed by an NListBridge, with
// its own event kinds. Written from its callers in this repo.
using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    public abstract class NListBridge : Bridge
    {
        public virtual UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) => null;
        public virtual int GetExpectedWidth(int groupIndex, int itemIndex) => 0;
        public virtual Component OnCreateGroupTitle(string titleType) => null;
        public virtual void OnBindGroupTitle(Component titleView, int groupIndex) { }
        public virtual void OnDestroyGroupTitle(Component titleView) { }
        public Action<Component> SizeChanged;
    }

    public class NList : ListH
    {
        public enum ListEventType
        {
            FOCUS_CHANGED = 0, FocusChanged = FOCUS_CHANGED, ITEM_FOCUSED = FOCUS_CHANGED,
            FOCUSED, FocusGot = FOCUSED, MOVE_IN = FOCUSED,
            UNFOCUSED, FocusLost = UNFOCUSED, ItemFocusLost = UNFOCUSED, MOVE_OUT = UNFOCUSED,
            SELECTED, RequestNextData,
        }

        public new class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            public ListEventType Type => EventType;
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
            public int[] param = new int[] { -1, -1, -1, -1 };
        }

        public new class ItemClickEventArgs : EventArgs
        {
            public string Type { get; set; }
            public Component ItemView { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }

        public NList(string preset = null, string name = null) : base(preset, name) { FocusManager.Instance.FocusChanged += OnAnyFocusChanged; }

        /// <summary>The focus coming into the list or leaving it: FOCUSED / UNFOCUSED.</summary>
        private void OnAnyFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            bool was = e.Previous != null && e.Previous.IsInside(this), now = e.Current != null && e.Current.IsInside(this);
            if (!Disposed && was != now)
            {
                ListEvent?.Invoke(this, new ListEventArgs { EventType = now ? ListEventType.FOCUSED : ListEventType.UNFOCUSED });
            }
        }
        public void GetFirstCompleteVisibleItemIndex(out int groupIndex, out int itemIndex) => GetFocusedItemIndex(out groupIndex, out itemIndex);

        public new event EventHandler<ListEventArgs> ListEvent;
        public new event EventHandler<ItemClickEventArgs> ItemClickEvent;

        public void SetBridge(NListBridge bridge) => base.SetBridge(bridge);

        internal override void RaiseFocusChanged(int beforeGroup, int beforeItem, int group, int item)
        {
            var e = new ListEventArgs { EventType = ListEventType.FOCUS_CHANGED, GroupIndex = group, ItemIndex = item };
            e.param = new[] { beforeGroup, beforeItem, group, item };
            ListEvent?.Invoke(this, e);
        }

        internal override void RaiseItemClick(Component view, int group, int item)
        {
            ItemClickEvent?.Invoke(this, new ItemClickEventArgs { ItemView = view, GroupIndex = group, ItemIndex = item });
        }
    }
}
