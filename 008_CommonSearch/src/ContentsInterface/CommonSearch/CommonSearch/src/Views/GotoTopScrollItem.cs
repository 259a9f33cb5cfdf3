/*
 * Builds a focusable "go to top" arrow button inside a full-width row, with an optional spacer row
 * above it. The spacer is hidden at first and is shown only while the arrow has focus, so the row
 * grows by the padding height when focused and shrinks back when focus leaves. After each change
 * the layout is recomputed and a public flag records the focus state. On focus the arrow also
 * speaks its label through voice guide. Explicit disposal detaches the focus handlers and releases
 * the child views it created.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX.Component;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    class GotoTopScrollItem : ScrollItemLayout
    {
        /// <summary>
        /// Exposed so callers can reach the arrow button directly, for example to move focus onto
        /// it.
        /// </summary>
        public ButtonBasicIcon gotoTopIcon;
        /// <summary>
        /// Mirrors the arrow's focus: the focus handlers below set it to true on gain and false on
        /// loss.
        /// </summary>
        public bool isCurrentFocused = false;
        /// <summary>
        /// Created only when the constructor gets a positive padding, so it can be null; every use
        /// guards with a null check.
        /// </summary>
        Layout pad;
        Layout gotoTopIconLayout;

        /// <summary>
        /// The offset applies only to horizontal scrolling; the padding is the spacer height in
        /// units, and zero or less means no spacer is created.
        /// </summary>
        public GotoTopScrollItem(ScrollTypes scrollType, int offset = 0, int padding = 0) : base()
        {
            SearchLogger.Log("---start---");
            Name = "goToTopBgLayout";

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // Because the height fits the children, showing or hiding the spacer changes this
            // item's height.
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            LayoutParam.Align = Aligns.VerticalCenter;
            this.ScrollType = scrollType;
            if (scrollType == ScrollTypes.HorizontalScroll)
            {
                // Only the vertical part of the offset is set, so a horizontally scrolling item is
                // shifted down by the offset.
                UnitOffset = new Vector2(0, offset);
            }
            LayoutParam.ItemGap = 0;

            if (padding > 0)
            {
                pad = new Layout() { UnitSizeHeight = padding };
                pad.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                // Starts hidden, so the row has no extra gap until the arrow gains focus.
                pad.Hide();
                this.Add(pad);
            }

            gotoTopIconLayout = new Layout() { UnitSizeHeight = CommonDefine.RESULT_VIEW_GOTO_TOP_LAYOUT_UNIT_H };
            gotoTopIconLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            gotoTopIconLayout.LayoutParam.Align = Aligns.VerticalCenter;
            this.Add(gotoTopIconLayout);

            gotoTopIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = "gotoTopIcon",
                Focusable = true,
                IconResourceURL = ResourceManager.ICON_PARTIAL_VIEW_ARROW_UP,
                UnitSizeHeight = CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H,
                UnitSizeWidth = CommonDefine.RESULT_VIEW_GOTO_TOP_ICON_UNIT_H
            };
            (gotoTopIcon as Component).UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1f, 1f, 1f));
            gotoTopIcon.UpdateLayout();
            (gotoTopIcon as Component).FocusGained += new EventHandler(GotoTopIcon_FocusGained);
            (gotoTopIcon as Component).FocusLost += new EventHandler(GotoTopIcon_FocusLost);

            gotoTopIconLayout.Add(gotoTopIcon);

            SearchLogger.Log("---end---");
        }

        private void GotoTopIcon_FocusLost(object sender, EventArgs e)
        {
            SearchLogger.Log("------");
            pad?.Hide();
            // Recomputes the layout so the row shrinks back now that the spacer is hidden.
            FunctionProvider.Instance.UpdateLayout(this);
            isCurrentFocused = false;
        }

        private void GotoTopIcon_FocusGained(object sender, EventArgs e)
        {
            SearchLogger.Log("------");

            pad?.Show();
            // Recomputes the layout so the now visible spacer pushes the arrow down within the
            // taller row.
            FunctionProvider.Instance.UpdateLayout(this);
            FunctionProvider.Instance.VoiceGuide(TextResources.Resources.TV_SID_EDEN_MOVE_TO_TOP + ", " + TextResources.Resources.COM_TV_SID_BUTTON, false);

            isCurrentFocused = true;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            SearchLogger.Log("---start---");
            // Children and handlers are released only on explicit disposal; other dispose types go
            // straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                (gotoTopIcon as Component).FocusGained -= new EventHandler(GotoTopIcon_FocusGained);
                (gotoTopIcon as Component).FocusLost -= new EventHandler(GotoTopIcon_FocusLost);
                gotoTopIcon.Unparent();
                gotoTopIcon.Dispose();
                pad?.Dispose();
                gotoTopIconLayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("---end---");
        }
    }
}
