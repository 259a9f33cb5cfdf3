// Stand-in for the platform API `Tizen.TV.NUI`: TV controls (text items of grids, scroll bars) and the bridges
// that feed grid and linear views with item views. Written from the callers in this repo.
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public enum UIDirection { LTR = 0, RTL }

    public class Control : View
    {
    }

    public class ScrollBar : Control
    {
    }

    /// <summary>A grid item: a main text, a second line and an icon; selected and focused states.</summary>
    public class TextItem : Control
    {
        public TextItem(string style)
        {
            Style = style;
            Focusable = true;
        }

        public string Style { get; }
        public string MainText { get; set; }
        public string SubText1 { get; set; }
        public Size MainIconSize { get; set; }
        public string MainIconURL { get; set; }
        public bool StateSelected { get; set; }
        public bool StateFocused { get; set; }

        internal override string DumpText()
        {
            string s = "\"" + MainText + "\"";
            if (!string.IsNullOrEmpty(SubText1))
            {
                s += " \"" + SubText1 + "\"";
            }
            return StateSelected ? s + " selected" : s;
        }
    }

    /// <summary>Feeds a grid: the data of each group, and the item view of each item.</summary>
    public abstract class GridBridge
    {
        private readonly List<List<object>> data;

        protected GridBridge(List<List<object>> objects)
        {
            data = objects ?? new List<List<object>>();
        }

        public int GetGroupCount() => data.Count;
        public int GetItemCount(int groupIndex) => groupIndex < data.Count ? data[groupIndex].Count : 0;
        public object GetData(int itemIndex) => data.Count > 0 && itemIndex >= 0 && itemIndex < data[0].Count ? data[0][itemIndex] : null;

        public abstract View GetItemView(int groupIndex, int itemIndex);
        public virtual void RemoveGroupTitleView(int groupIndex, View groupTitle) { }
        public virtual Size GetNormalSize(int groupIndex, int itemIndex) => null;
        public virtual Size GetSelectedSize(int groupIndex, int itemIndex) => null;
        public virtual Size GetFocusedSize(int groupIndex, int itemIndex) => null;
        public virtual void UpdateItem(int groupIndex, int itemIndex, View view) { }
        public virtual void FocusChange(int groupIndex, int itemIndex, View view, bool FlagFocused, bool bSelected = false) { }
        public virtual void UnloadItem(int groupIndex, int itemIndex, View view) { }
        public virtual void UnloadItemByViewType(int viewType, View view) { }
    }

    /// <summary>Feeds a linear view: one item view per data item.</summary>
    public abstract class LinearBridge
    {
        private readonly List<object> data;

        protected LinearBridge(List<object> objects)
        {
            data = objects ?? new List<object>();
        }

        public int GetItemCount() => data.Count;
        public object GetData(int itemIndex) => itemIndex >= 0 && itemIndex < data.Count ? data[itemIndex] : null;
        public abstract View GetItemView(int itemIndex);
        public virtual void UnloadItem(int itemIndex, View view) { }
    }

    public abstract class ListBridge
    {
    }
}

namespace Tizen.TV.NUI.LinearView
{
    /// <summary>The spacing of a linear view.</summary>
    public class Attributes
    {
        public int ListLeftPadding { get; set; }
        public int ListRightPadding { get; set; }
        public int ItemSpacing { get; set; }
        public int GroupSpacing { get; set; }
        public int ItemTopPad { get; set; }
    }
}
