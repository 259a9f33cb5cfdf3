/*
 * A layout that tracks named children in a dictionary so they can be found by name or by a path
 * through nested layouts. Assigning through the indexer adds a view, and assigning null removes
 * it. Select walks the path one name at a time. DisposeAll removes and disposes widget children
 * and recurses into nested NudgeLayouts.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using NudgeService.Common;
using System;

namespace NudgeService.Common.Widget
{
    public class NudgeLayout : Layout
    {
        private Dictionary<string, View> childViews;

        public NudgeLayout(LayoutTypes value) : base(value)
        {
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public NudgeLayout(LayoutTypes value,
            string name,
            UnitSize size,
            ResizePolicyTypes widthPolicy,
            ResizePolicyTypes heightPolicy,
            Aligns align
            ) : base(value)
        {
            Name = name;
            UnitSize = size;
            ((LayoutItemParam)LayoutParam).WidthResizePolicy = widthPolicy;
            ((LayoutItemParam)LayoutParam).HeightResizePolicy = heightPolicy;
            LayoutParam.Align = align;
        }

        public void DisposeAll()
        {
            Logger.Start();
            // Indices run from ChildCount-1 down to 0, so removing a child never shifts the
            // children not yet visited.
            uint childCount = ChildCount;
            while (childCount != 0)
            {
                childCount--;
                View item = GetChildAt(childCount);
                if (item != null)
                {
                    Logger.Info(string.Format("Child Type : {0}  {1}", item.GetType(), item.Name));
                    if (item.GetType().Namespace != null)
                    {
                        // A child whose type namespace does not start with
                        // "NudgeService.Common.Widget" is skipped and stays attached. A child with
                        // a null namespace goes on to be disposed.
                        if (!Util.IsTextStartsWithEN(item.GetType().Namespace, "NudgeService.Common.Widget"))
                        {
                            continue;
                        }
                    }

                    // A nested NudgeLayout is emptied before it is removed and disposed itself.
                    if (item is NudgeLayout || item.GetType().IsSubclassOf(typeof(NudgeLayout)) == true)
                    {
                        NudgeLayout itemLayout = item as NudgeLayout;
                        itemLayout?.DisposeAll();
                    }

                    Remove(item);
                    item.Dispose();
                    item = null;
                }
            }
        }

        public void AddView(string name, View value)
        {
            // The dictionary is created lazily. A null view is ignored.
            childViews = childViews ?? new Dictionary<string, View>();

            if (value != null)
            {
                value.Name = name;

                Add(value);
                this.UpdateLayout();

                // A repeated name replaces only the dictionary entry, and the earlier view stays
                // added to the layout.
                childViews[name] = value;
            }
        }

        public void RemoveView(string name)
        {
            childViews = childViews ?? new Dictionary<string, View>();

            if (childViews.ContainsKey(name))
            {
                // The view is detached but not disposed, so disposing it is left to the caller.
                Remove(childViews[name]);
                childViews.Remove(name);
                Logger.Info("Remove " + name);
            }
            else
            {
                Logger.Err("Not found " + name);
            }
        }

        public View this[string name]
        {
            get
            {
                // Returns null for an unknown name or before any view has been added.
                return childViews?.ContainsKey(name) == true ? childViews[name] : null;
            }
            set
            {
                if (value == null)
                    RemoveView(name);
                else
                    AddView(name, value);
            }
        }

        /// <summary>
        /// Every name except the last must refer to a nested NudgeLayout. For example,
        /// Select&lt;TextBox&gt;("a","b") returns this["a"]["b"] as a TextBox, or null if any step
        /// does not match. At least one name is required, because an empty array indexes -1 and
        /// throws.
        /// </summary>
        public T Select<T>(params string[] names) where T : View
        {
            NudgeLayout layout = this;
            for (var i = 0; i < names.Length - 1; i++)
            {
                layout = layout[names[i]] as NudgeLayout;
                if (layout == null)
                    return null;
            }

            return layout[names[names.Length - 1]] as T;
        }
    }
}
