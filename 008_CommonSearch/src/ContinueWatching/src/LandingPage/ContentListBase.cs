/*
 * Builds a horizontally scrolling row that wraps an NList and a hidden info strip below it, and
 * grows taller with a different background while the list has focus. The list's focus events drive
 * the switch. Gaining focus sets the focused height, shows the strip through ThumbInfoView and
 * relayouts this row and its parent; losing focus reverses each step and sets
 * isFirstFocusAfterMoveIn back to true. Data reaches the list through the bridge given to
 * SetBridge. On explicit disposal the event is unhooked, a DataBridge is unbound and cleared, and
 * both children are disposed.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.CommonSearch
{
    class ContentListBase : ScrollItemLayout
    {
        /// <summary>
        /// LIST_BG_LAYOUT_H is the row's height while focused; LIST_H is the unfocused height,
        /// shared by the row and the list.
        /// </summary>
        public static readonly int LIST_BG_LAYOUT_H = 54;
        protected static readonly int LIST_H = CommonDefine.LANDING_PAGE_CONTENT_LIST_H;
        static readonly int LIST_INFO_LAYOUT_H = 24;

        protected NList list = null;
        protected Layout infoLayout = null;

        /// <summary>
        /// This class only sets it back to true on focus loss and never reads or clears it.
        /// </summary>
        protected bool isFirstFocusAfterMoveIn = true;

        public String firstInLandingPageTtsPrefix = "";

        public ContentListBase(string listName)
            : base(LayoutTypes.Horizontal)
        {
            SearchLogger.Log("---start---");
            Name = listName + "_bgLayout";

            UnitSizeHeight = LIST_H;

            LayoutParam.Align = Aligns.CenterVertical;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToGroup;
            LayoutParam.ItemGap = 0;
            ScrollType = ScrollItemLayout.ScrollTypes.Item;
            UnitOffset = new Vector2(0, CommonDefine.LANDING_PAGE_SCROLL_OFFSET);

            // The list and the info strip are the row's only two children, added in this order so
            // the strip sits after the list.
            list = new NList("P_NListH_01", null);
            list.Name = listName;
            list.UnitSizeHeight = LIST_H;
            list.TitleUnitGap = 2;
            list.ColumnUnitGap = 3;
            list.UnitPadding = new Extents(CommonDefine.RESULT_INFO_UNIT_L_R_PADDING, 0, 15, 2);
            list.ItemFocusScaleValue = 1.1f;
            list.CellVerticalAlignment = VerticalAlignmentType.Top;
            list.CellHorizontalAlignment = HorizontalAlignmentType.Left;
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            list.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 8, 0)
            };
            Add(list);

            infoLayout = new Layout(LayoutTypes.Horizontal);
            infoLayout.Name = listName + "_infoarea";
            infoLayout.UnitSizeHeight = LIST_INFO_LAYOUT_H;
            infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            infoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            infoLayout.LayoutParam.ItemGap = 0;
            infoLayout.LayoutParam.Align = Aligns.Center;
            infoLayout.LayoutParam.Padding.Left = CommonDefine.RESULT_INFO_UNIT_L_R_PADDING;
            infoLayout.LayoutParam.Padding.Right = CommonDefine.RESULT_INFO_UNIT_L_R_PADDING;
            infoLayout.Focusable = false;
            // The strip starts hidden and is shown only on focus gain or through ShowInfo.
            infoLayout.Hide();
            Add(infoLayout);

            // Dispose removes this handler with a new delegate for the same method and instance,
            // which C# delegate equality matches.
            list.ListEvent += new EventHandler<NList.ListEventArgs>(OnListEvent);
            SearchLogger.Log("---end---");
        }

        public void SetBridge(NListBridge bridge)
        {
            list.SetBridge(bridge);
        }

        public NList GetList()
        {
            return list;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The Disposed guard turns repeated Dispose calls into no-ops.
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");
            // Children are torn down only on explicit disposal; otherwise only the base class
            // runs.
            if (type == DisposeTypes.Explicit)
            {
                list.ListEvent -= new EventHandler<NList.ListEventArgs>(OnListEvent);
                list.Unparent();

                // The bridge is unbound and cleared only when it is a DataBridge; any other bridge
                // is left bound.
                DataBridge dataBridge = list.GetBridge() as DataBridge;
                if (dataBridge != null)
                {
                    list.UnbindBridge();
                    dataBridge.Clear();
                }

                list.Dispose();

                infoLayout.Unparent();
                infoLayout.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("-----end");
        }



        public void NotifyDataInserted(int groupIndex, int itemIndex, int count = 1, bool isPrecreation = false, bool motionEnabled = false)
        {
            // Does nothing when no bridge has been set, because of the null-conditional call.
            list.GetBridge()?.NotifyDataInserted(groupIndex, itemIndex, count, isPrecreation, motionEnabled);
        }

        public virtual void SetFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(list);
        }

        public virtual void SetFocusToFirstItem()
        {
            // Moves the list's own selection to group 0, item 0 before giving it focus.
            list.SetFocusTo(0, 0);
            FocusManager.Instance.SetCurrentFocusView(list);
        }

        public virtual void MoveFocusToFirst()
        {
            // Unbinds and rebinds the same DataBridge without moving focus itself; a
            // non-DataBridge bridge is left alone, and any exception is logged and swallowed.
            try
            {
                DataBridge dataBridge = list.GetBridge() as DataBridge;
                if (dataBridge != null)
                {
                    list.UnbindBridge();
                    list.BindBridge(dataBridge);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e.ToString());
            }
        }

        public void ShowInfo()
        {
            // Shows the strip as focus gain does, but leaves the height and background unchanged.
            infoLayout.Show();
            ThumbInfoView.Instance.ShowInfoView(infoLayout);

            FunctionProvider.Instance.UpdateLayout(this);
            // The parent is updated too; the as-cast yields null when the parent is not a
            // ComponentBase.
            FunctionProvider.Instance.UpdateLayout(this.GetParent() as ComponentBase);
        }

        void OnListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType.ToString());

            if (e.EventType == NList.ListEventType.FocusGot)
            {
                SearchLogger.Log("EventType:" + e.EventType.ToString());

                UnitSizeHeight = LIST_BG_LAYOUT_H;
                // "CC_BG220" is the focused background chip and "CC_BG200" the unfocused one set
                // on focus loss.
                ThemeBackgroundColorChip = "CC_BG220";

                infoLayout.Show();
                ThumbInfoView.Instance.ShowInfoView(infoLayout);

                FunctionProvider.Instance.UpdateLayout(this);
                FunctionProvider.Instance.UpdateLayout(this.GetParent() as ComponentBase);
            }
            else if (e.EventType == NList.ListEventType.FocusLost)
            {
                SearchLogger.Log("EventType:" + e.EventType.ToString());

                ThumbInfoView.Instance.HideInfoView();

                UnitSizeHeight = LIST_H;
                ThemeBackgroundColorChip = "CC_BG200";

                infoLayout.Hide();

                FunctionProvider.Instance.UpdateLayout(this);
                FunctionProvider.Instance.UpdateLayout(this.GetParent() as ComponentBase);

                isFirstFocusAfterMoveIn = true;
            }

            SearchLogger.Log("---end---");
        }
    }
}
