/*
 * Helpers for building NUI screens with the FLUX layout component. LayoutStyle bundles layout
 * settings, Padding.Only and RandomColor build values, and the extension methods set text and find
 * views by path. FluxLayout and FluxRootLayout each keep a name-to-view map beside their children,
 * so views added through AddView or the string indexer can later be found by name. Flux.Select
 * walks those maps across nested layouts.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Logger;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace CSServiceProvider
{
    public static class Flux
    {
        public class LayoutStyle
        {
            public LayoutTypes layoutTypes;
            public Aligns aligns;
            public Tizen.TV.FLUX.Component.Padding padding;
            public int itemGap;
            public RearrangeRules rearrangeRules;
            public int weight;
            public UnitSize unitSize;
            public UnitSize maxUnitSize;
            public UnitSize minUnitSize;
            public ResizePolicyTypes widthResizePolicyTypes;
            public ResizePolicyTypes heightResizePolicyTypes;

            public LayoutStyle(LayoutTypes _layoutTypes, Aligns _aligns,
                int _itemGap, RearrangeRules _rearrangeRules,
                UnitSize _unitSize, UnitSize _maxUnitSize, UnitSize _minUnitSize,
                ResizePolicyTypes _widthResizePolicyTypes,
                ResizePolicyTypes _heightResizePolicyTypes, Tizen.TV.FLUX.Component.Padding _padding)
            {
                layoutTypes = _layoutTypes;
                aligns = _aligns;
                itemGap = _itemGap;
                rearrangeRules = _rearrangeRules;
                unitSize = _unitSize;
                maxUnitSize = _maxUnitSize;
                minUnitSize = _minUnitSize;
                widthResizePolicyTypes = _widthResizePolicyTypes;
                heightResizePolicyTypes = _heightResizePolicyTypes;
                padding = _padding;
            }

            /// <summary>
            /// This shorter constructor leaves layoutTypes, rearrangeRules and the three unit sizes
            /// at their defaults. The full constructor above leaves weight at zero.
            /// </summary>
            public LayoutStyle(ResizePolicyTypes _widthResizePolicyTypes,
                ResizePolicyTypes _heightResizePolicyTypes, Tizen.TV.FLUX.Component.Padding _padding,
                Aligns _aligns = Aligns.Center, int _itemGap = 0, int _weight = 0)
            {
                itemGap = _itemGap;
                widthResizePolicyTypes = _widthResizePolicyTypes;
                heightResizePolicyTypes = _heightResizePolicyTypes;
                padding = _padding;
                weight = _weight;
                aligns = _aligns;
            }
        }

        public class Padding
        {
            /// <summary>
            /// Arguments are taken as left, right, top, bottom, so Only(1, 2, 3, 4) gives Left 1,
            /// Right 2, Top 3 and Bottom 4.
            /// </summary>
            public static Tizen.TV.FLUX.Component.Padding Only(int left, int right, int top, int bottom)
            {
                return new Tizen.TV.FLUX.Component.Padding { Left = left, Right = right, Top = top, Bottom = bottom };
            }
        }
        /// <summary>
        /// Each channel is an integer from 0 to 255 divided by 255, so components fall in 0..1,
        /// with alpha at full opacity.
        /// </summary>
        public static Color RandomColor()
        {
            return new Color(new System.Random().Next(256) / 255f, new System.Random().Next(256) / 255f, new System.Random().Next(256) / 255f, 1);
        }

        /// <summary>
        /// A null text box is ignored rather than raising an error, so callers can pass the result
        /// of a lookup directly.
        /// </summary>
        public static void SetText(this TextBox tb, string text)
        {
            if (tb != null)
            {
                tb.Text = text;
            }
        }

        /// <summary>
        /// Every name but the last must resolve to another IFluxObject, and the last is cast to T.
        /// For names "a", "b", "c" it returns layout["a"]["b"]["c"] as T; a missing step, a
        /// non-layout step or a type mismatch gives null.
        /// </summary>
        public static T Select<T>(this IFluxObject layout, params string[] names) where T : View
        {
            Log.Info(string.Join(" > ", names));
            if (layout == null)
            {
                return null;
            }
            IFluxObject parent = layout;
            for (int i = 0; i < names.Length - 1; i++)
            {
                parent = parent[names[i]] as IFluxObject;
                if (parent == null)
                {
                    return null;
                }
            }
            return parent[names[names.Length - 1]] as T;
        }
    }

    public class FluxLayout : Tizen.TV.FLUX.Component.Layout, IFluxObject
    {
        /// <summary>
        /// Created on the first AddView or RemoveView; until then the getter finds nothing.
        /// </summary>
        Dictionary<string, View> name2View;

        public FluxLayout() : base() { }

        public FluxLayout(LayoutTypes value) : base(value) { }

        public FluxLayout(string name = null) : base(name) { }

        /// <summary>
        /// A null view is ignored. Otherwise the view's Name is overwritten with the key, the view
        /// is added as a child, and the layout is updated before the view is recorded. A key
        /// already in the map is pointed at the new view.
        /// </summary>
        public void AddView(string name, View value)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (value != null)
            {
                value.Name = name;
                this.Add(value);
                this.UpdateLayout();
                name2View[name] = value;
            }
        }

        /// <summary>
        /// Only views recorded in the map can be removed by name; an unknown name is logged and
        /// nothing changes.
        /// </summary>
        public void RemoveView(string name)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (name2View.ContainsKey(name))
            {
                this.Remove(name2View[name]);
                name2View.Remove(name);
                Log.Info("Remove " + name);
            }
            else
            {
                Log.Err("Not found " + name);
            }
        }

        /// <summary>
        /// Reading returns the recorded view or null. Assigning null removes the named view and
        /// assigning anything else adds it, so layout["x"] = view and layout["x"] = null mirror
        /// AddView and RemoveView.
        /// </summary>
        public dynamic this[string name]
        {
            get
            {
                if (name2View != null)
                {
                    if (name2View.ContainsKey(name))
                    {
                        return name2View[name];
                    }
                }
                return null;
            }

            set
            {
                if (value == null)
                {
                    RemoveView(name);
                }
                else
                {
                    AddView(name, value);
                }
            }
        }
    }

    /// <summary>
    /// Same name-to-view bookkeeping as FluxLayout, on a RootLayout bound to a layer, so Select can
    /// start from either.
    /// </summary>
    public class FluxRootLayout : RootLayout, IFluxObject
    {
        Dictionary<string, View> name2View;

        public FluxRootLayout(Layer layer, LayoutTypes type) : base(layer, type) { }


        public void AddView(string name, View value)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (value != null)
            {
                value.Name = name;
                this.Add(value);
                this.UpdateLayout();
                name2View[name] = value;
            }
        }

        public void RemoveView(string name)
        {
            name2View = name2View ?? new Dictionary<string, View>();
            if (name2View.ContainsKey(name))
            {
                this.Remove(name2View[name]);
                name2View.Remove(name);
                Log.Info("Remove " + name);
            }
            else
            {
                Log.Err("Not found " + name);
            }
        }

        public dynamic this[string name]
        {
            get
            {
                if (name2View != null)
                {
                    if (name2View.ContainsKey(name))
                    {
                        return name2View[name];
                    }
                }
                return null;
            }

            set
            {
                if (value == null)
                {
                    RemoveView(name);
                }
                else
                {
                    AddView(name, value);
                }
            }
        }
    }

}
