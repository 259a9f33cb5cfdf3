/*
 * Builds one row of search results as a scroll item: a horizontal NList inside a background
 * layout, an info area that is shown while the list has focus and, for page-scroll rows, a
 * partial-view background and an up arrow. The constructor and UpdateLayout both read the shared
 * StateMachine.SearchResultViewState.shownViewType to choose padding and visibility for the
 * partial or full view, so UpdateLayout has to run again whenever that state changes. List focus
 * events grow the row, show the info view and relayout the row and its parent. Key and execute
 * handlers move focus between the list and the arrow or raise the partial-to-full event.
 * Impression helpers test the screen bounds of the row and of its loaded items and fill a
 * dictionary keyed by search_id. A second class is a page-scroll row that only holds a loading
 * indicator.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The row owns its list, info area, background layouts and optional arrow, and Dispose
    /// unparents and disposes each of them.
    /// </summary>
    internal class ResultListLayout : ScrollItemLayout
    {
        /// <summary>
        /// Unfocused row height in units; OnListEvent switches UnitSizeHeight between this value
        /// and LIST_FOCUSED_BG_UNIT_H.
        /// </summary>
        public static readonly int LIST_H = 39;
        public static readonly int LIST_FOCUSED_BG_UNIT_H = 63;
        public static readonly int LIST_INFO_LAYOUT_H = 24;
        /// <summary>
        /// Vertical unit offset that is applied only to SCROLL_BOUND rows.
        /// </summary>
        public static readonly int LIST_SCROLL_OFFSET = 20;
        public static readonly int PARTAIL_BG_LAYOUT_PADDING = 5;
        /// <summary>
        /// Padding of the list background in the partial view, one unit more than the partial
        /// background: 5 + 1 = 6 on each side.
        /// </summary>
        public static readonly int PARTAIL_LIST_LAYOUT_PADDING = PARTAIL_BG_LAYOUT_PADDING + 1;
        /// <summary>
        /// Left list and info padding in the partial view; the full view uses
        /// CommonDefine.RESULT_INFO_UNIT_L_R_PADDING in the same places.
        /// </summary>
        public static readonly ushort PARTAIL_LIST_PADDING = 8;

        /// <summary>
        /// bglayout and partialBglayout are created only for PAGE_SCROLL rows and stay null
        /// otherwise, which is why Dispose and OnHighContrastChanged check them for null.
        /// </summary>
        private Layout bglayout;
        private Layout partialBglayout;
        private Layout listbgLayout;
        private NList list;
        private Layout infoLayout;
        /// <summary>
        /// Created only for PAGE_SCROLL rows; UpdateLayout touches it only inside its PAGE_SCROLL
        /// branch.
        /// </summary>
        private UpArrow upArrow;

        /// <summary>
        /// listName is the list's own name and the prefix of the child layout names; the row starts
        /// at the unfocused height LIST_H.
        /// </summary>
        public ResultListLayout(ScrollTypes sType, string listName) : base (LayoutTypes.Absolute)
        {
            SearchLogger.Log("---start---");
            Name = listName + "_Layout";
            UnitSizeHeight = LIST_H;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            LayoutParam.Align = Aligns.CENTER;
            ScrollType = sType;

            // A SCROLL_BOUND row gets only the offset, and any scroll type other than PAGE_SCROLL
            // gets no partial background and no arrow.
            if (sType == ScrollTypes.SCROLL_BOUND)
            {
                UnitOffset = new Vector2(0.0f, LIST_SCROLL_OFFSET);
            }
            else if (sType == ScrollTypes.PAGE_SCROLL)
            {
                bglayout = new Layout(LayoutTypes.LinearHorizontal){ Name = listName + "_partial" };
                bglayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                bglayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                bglayout.LayoutParam.Align = Aligns.VCENTER;
                bglayout.LayoutParam.Padding.Left = PARTAIL_BG_LAYOUT_PADDING;
                bglayout.LayoutParam.Padding.Right = PARTAIL_BG_LAYOUT_PADDING;
                bglayout.BackgroundImage = ResourceManager.GetSearchPartialBaseBG();
                Add(bglayout);

                partialBglayout = new Layout(LayoutTypes.LinearHorizontal);
                partialBglayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SIZE_RATIO_TO_PARENT;
                partialBglayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                partialBglayout.BackgroundImage = ResourceManager.GetSearchPartialBG();
                bglayout.Add(partialBglayout);

                // The partial background is built for every PAGE_SCROLL row but stays hidden
                // outside the partial view until UpdateLayout shows it.
                if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    bglayout.Hide();
                }
            }

            // Holds both the list and the info area; its padding is the part that UpdateLayout
            // switches between 0 and PARTAIL_LIST_LAYOUT_PADDING.
            listbgLayout = new Layout(LayoutTypes.LinearHorizontal) { Name = listName + "_bg_layout" };
            listbgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            listbgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            listbgLayout.LayoutParam.Align = Aligns.HCENTER;
            Add(listbgLayout);

            // The unit padding starts with the full-view left value; the partial-view branches
            // below replace it with PARTAIL_LIST_PADDING.
            list = new NList("P_NListH_01")
            {
                Name = listName,
                UnitSizeHeight = LIST_H,
                ColumnUnitGap = 3,
                TitleUnitGap = 2,
                ItemFocusScaleValue = 1.1f,
                UnitPadding = new Extents(CommonDefine.RESULT_INFO_UNIT_L_R_PADDING, 0, 13, 2)
            };
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SET_TO_CHILD;

            // A fixed clipping area widened by 8 units on the top edge of the Extents (start, end,
            // top, bottom).
            list.ExpandingClippingArea = new ListBase.ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 8, 0)
            };

            // Both handlers are removed again in Dispose before the list is disposed.
            list.ListEvent += OnListEvent;
            list.KeyEvent += List_KeyEvent;
            listbgLayout.Add(list);

            // Hidden until the list reports FOCUSED; OnListEvent and ShowInfoLayoutChildView then
            // show it and pass it to ThumbInfoView.
            infoLayout = new Layout(LayoutTypes.LinearHorizontal) { Name = listName + "_infoarea", UnitSizeHeight = LIST_INFO_LAYOUT_H, Focusable = false };
            infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            infoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SET_TO_CHILD;
            infoLayout.LayoutParam.Padding.Left = CommonDefine.RESULT_INFO_UNIT_L_R_PADDING;
            infoLayout.LayoutParam.Padding.Right = CommonDefine.RESULT_INFO_UNIT_L_R_PADDING;
            infoLayout.LayoutParam.ItemGap = 0;
            infoLayout.LayoutParam.Align = Aligns.HCENTER;
            infoLayout.Hide();
            listbgLayout.Add(infoLayout);

            // Lays out the list background once here; the whole row is laid out at the end of the
            // constructor after the arrow and padding are settled.
            FunctionProvider.Instance.UpdateLayout(listbgLayout);

            if (sType == ScrollTypes.PAGE_SCROLL)
            {
                upArrow = new UpArrow();
                upArrow.arrow.KeyEvent += Arrow_KeyEvent;
                upArrow.arrow.Execute += Arrow_Execute;
                Add(upArrow);

                // The arrow is shown only in the partial view when
                // UpArrow.CheckArrowShowCondition() holds. Here the partial padding is applied
                // only in that case, while UpdateLayout applies it in the partial view whether or
                // not the arrow shows.
                if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE || !UpArrow.CheckArrowShowCondition())
                {
                    upArrow.Hide();
                }
                else if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    listbgLayout.LayoutParam.Padding.Left = PARTAIL_LIST_LAYOUT_PADDING;
                    listbgLayout.LayoutParam.Padding.Right = PARTAIL_LIST_LAYOUT_PADDING;
                    list.UnitPadding = new Extents(PARTAIL_LIST_PADDING, 0, 13, 2);
                    infoLayout.LayoutParam.Padding.Left = PARTAIL_LIST_PADDING;
                }
            }

            FunctionProvider.Instance.UpdateLayout(this);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Executing the arrow has the same effect as pressing Up or Return on it: switch from the
        /// partial to the full view and send both KPI events.
        /// </summary>
        private void Arrow_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SearchLogger.Log("---start---");
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, null);
            KpiLogger.Instance.SendKpiEV004("up");
            KpiLogger.Instance.SendKpiPageOut("up", false);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Only key-down events are handled. Up or Return raises the partial-to-full event, Down
        /// gives focus back to the list, and both return true so the key is consumed. Every other
        /// key and every key-up returns false.
        /// </summary>
        private bool Arrow_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Return":
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, null);
                            KpiLogger.Instance.SendKpiEV004("up");
                            KpiLogger.Instance.SendKpiPageOut("up", false);
                            return true;
                        }
                    case "Down":
                        {
                            FocusManager.Instance.SetCurrentFocusView(list);
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Only Up in the partial view is taken here, moving focus to the arrow. All other keys
        /// return false and are left to the list's own handling.
        /// </summary>
        private bool List_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("---- e.Key.State : " + e.Key.State + ", e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "Up") && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                FocusManager.Instance.SetCurrentFocusView(upArrow.arrow);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-syncs a PAGE_SCROLL row with the current shown view type; other rows go straight to
        /// the base layout. Partial view: list background padding 6 on both sides, list and info
        /// left padding 8. Full view: list background padding 0, list and info left padding
        /// RESULT_INFO_UNIT_L_R_PADDING, arrow and partial background hidden.
        /// </summary>
        public override void UpdateLayout()
        {
            if (ScrollType == ScrollTypes.PAGE_SCROLL)
            {
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    bglayout.Show();
                    // Even in the partial view the arrow appears only when its show condition
                    // holds, and nothing here hides it again when the condition fails.
                    if (UpArrow.CheckArrowShowCondition())
                    {
                        upArrow.Show();
                    }
                    listbgLayout.LayoutParam.Padding.Left = PARTAIL_LIST_LAYOUT_PADDING;
                    listbgLayout.LayoutParam.Padding.Right = PARTAIL_LIST_LAYOUT_PADDING;
                    list.UnitPadding = new Extents(PARTAIL_LIST_PADDING, 0, 13, 2);
                    infoLayout.LayoutParam.Padding.Left = PARTAIL_LIST_PADDING;
                    SearchLogger.Log("---");
                }
                else
                {
                    bglayout.Hide();
                    upArrow.Hide();
                    listbgLayout.LayoutParam.Padding.Left = 0;
                    listbgLayout.LayoutParam.Padding.Right = 0;
                    list.UnitPadding = new Extents(CommonDefine.RESULT_INFO_UNIT_L_R_PADDING, 0, 13, 2);
                    infoLayout.LayoutParam.Padding.Left = CommonDefine.RESULT_INFO_UNIT_L_R_PADDING;
                    SearchLogger.Log("---");
                }
            }
            // Base layout runs last, so the padding and visibility set above are already in place.
            base.UpdateLayout();
        }

        /// <summary>
        /// Picks the background chip from whether the list holds focus: CC_BG220 when it does and
        /// CC_BG200 when it does not. In AOV mode nothing changes and the current chip stays.
        /// </summary>
        public void SetFocusColor()
        {
            SearchLogger.Log("---");
            if (!AOVController.Instance.IsAOVModeOn())
            {
                if (FocusManager.Instance.GetCurrentFocusView() == list)
                {
                    ThemeBackgroundColorChip = "CC_BG220";
                }
                else
                {
                    ThemeBackgroundColorChip = "CC_BG200";
                }
            }
        }

        /// <summary>
        /// Only the inner partial background image is reloaded, and only in the partial view on a
        /// row that has one; bglayout keeps the image set in the constructor.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            SearchLogger.Log("---");
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE && partialBglayout != null)
            {
                SearchLogger.Log("--- partialBglayout OnHighContrastChanged start---");
                partialBglayout.BackgroundImage = ResourceManager.GetSearchPartialBG();
                SearchLogger.Log("--- partialBglayout OnHighContrastChanged end---");
            }
            base.OnHighContrastChanged(sender, e);
        }

        public NList GetList()
        {
            return list;
        }

        /// <summary>
        /// If the list holds focus, focus is cleared before its data goes away. The bridge is
        /// cleared with true here and with false in Dispose. Nothing is cleared when the bridge is
        /// not a DataBridge.
        /// </summary>
        public void ClearData()
        {
            SearchLogger.Log("CurrentFocusView = " + FocusManager.Instance.GetCurrentFocusView()?.Name);
            if (FocusManager.Instance.GetCurrentFocusView() == list)
            {
                FocusManager.Instance.ClearFocus();
            }
            if (list.GetBridge() is DataBridge dataBridge)
            {
                dataBridge?.Clear(true);
            }
        }

        /// <summary>
        /// Replaces the list data through the bridge; nothing happens when the bridge is not a
        /// DataBridge.
        /// </summary>
        public void ResetData(List<object> datas)
        {
            if (list.GetBridge() is DataBridge dataBridge)
            {
                dataBridge?.ResetData(datas);
            }
        }

        /// <summary>
        /// Shows the info area and hands it to ThumbInfoView without a focus event, so the row
        /// height and background chip stay as they are.
        /// </summary>
        public void ShowInfoLayoutChildView()
        {
            SearchLogger.Log("---");
            infoLayout?.Show();
            ThumbInfoView.Instance.ShowInfoView(infoLayout);
            SearchLogger.Log("Show InfoLayout manually");
        }

        /// <summary>
        /// FOCUSED grows the row to 63 units, shows the info area and relayouts the row and its
        /// parent so the rows around it move. UNFOCUSED undoes this only outside the partial view,
        /// so in the partial view the row keeps the focused height and the info area stays visible.
        /// </summary>
        private void OnListEvent(object sender, NList.ListEventArgs e)
        {
            SearchLogger.Log("---start--- e.EventType:" + e.EventType);
            if (e.EventType == NList.ListEventType.FOCUSED)
            {
                UnitSizeHeight = LIST_FOCUSED_BG_UNIT_H;
                if (!AOVController.Instance.IsAOVModeOn())
                {
                    SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType:" + StateMachine.SearchResultViewState.shownViewType);
                    if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                    {
                        // In the partial view the background chip is not changed on focus.
                        ThemeBackgroundColorChip = "CC_BG220";
                    }
                }

                infoLayout.Show();

                FunctionProvider.Instance.UpdateLayout(this);
                // The parent is laid out too, because this row's height has just changed.
                FunctionProvider.Instance.UpdateLayout(GetParent() as ComponentBase);
                // The info area is handed to ThumbInfoView only after both layouts have been
                // updated.
                ThumbInfoView.Instance.ShowInfoView(infoLayout);
            }
            else if (e.EventType == NList.ListEventType.UNFOCUSED)
            {
                SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType:" + StateMachine.SearchResultViewState.shownViewType);
                if (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    if (!AOVController.Instance.IsAOVModeOn())
                    {
                        ThemeBackgroundColorChip = "CC_BG200";
                    }
                    ThumbInfoView.Instance.HideInfoView();
                    UnitSizeHeight = LIST_H;
                    infoLayout.Hide();

                    FunctionProvider.Instance.UpdateLayout(this);
                    FunctionProvider.Instance.UpdateLayout(GetParent() as ComponentBase);
                }
            }

            // Each focus, unfocus or select event triggers a per-row impression check in
            // KpiLogger.
            if (e.EventType == NList.ListEventType.FOCUSED || e.EventType == NList.ListEventType.UNFOCUSED || e.EventType == NList.ListEventType.SELECTED)
            {
                KpiLogger.Instance.CheckImpressionPerRow();
            }
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// True when the list is visible and the row fits vertically with a 10-pixel tolerance,
        /// using the list's height rather than the row's. Example: window height 1080 and list
        /// height 200 give true at Y = 890 (890 + 200 = 1090 ≤ 1090) and false at Y = 891. Any
        /// exception is logged and the result is false.
        /// </summary>
        public bool CheckRowFullyShow()
        {
            bool isComplete = false;
            try {
                View thisView = this;
                View listView = this.list;
                if (thisView != null && listView != null && listView.Visibility)
                {
                    isComplete = thisView.ScreenPosition.Y >= -10 && thisView.ScreenPosition.Y + listView.SizeHeight <= (Window.Instance.Size.Height + 10);
                }
            } catch (Exception e) {
                SearchLogger.E("[KPI] error message is: "+e.Message);
            }

            return isComplete;
        }

        /// <summary>
        /// Looks only at section 0 and only at loaded item views, so an item that is not loaded
        /// counts as not shown. The horizontal test uses the same 10-pixel tolerance as
        /// CheckRowFullyShow.
        /// </summary>
        private bool CheckItemFullyShow(int index)
        {
            View view = list.GetLoadedItemView(0, index);

            if (view == null)
            {
                return false;
            }

            var isShow = false;
            try {
                Position2D position = view.ScreenPosition;
                Size size = view.Size;
                if (position != null && size != null)
                {
                    isShow = position.X >= -10 && position.X + size.Width <= (Window.Instance.Size.Width + 10);
                }
            } catch (Exception e) {
                SearchLogger.E("[KPI] error message is: "+e.Message);
            }

            return isShow;
        }

        /// <summary>
        /// Adds one entry for each fully visible item in section 0 that has a non-empty search_id,
        /// keyed by that id, so a repeated id overwrites the earlier entry. entity_pos is 1-based
        /// over the item count, for example "3/12" for index 2 of 12. The dictionary is changed in
        /// place, and the method returns with nothing added when there is no list or DataBridge.
        /// </summary>
        public void CheckContentImpression(ref Dictionary<string, Dictionary<KpiKey, string>> contentData, string group_title, string group_tag, string group_pos)
        {
            if (list == null) {
                return;
            }

            var dataBridge = list.GetBridge() as DataBridge;

            if (dataBridge == null) {
                return;
            }

            int count = dataBridge.GetItemCount(0);

            for (int i = 0; i < count; i++) {
                if (CheckItemFullyShow(i))
                {
                    var data = (list.GetBridge() as DataBridge).GetData(i);
                    if(!string.IsNullOrEmpty((data as BaseModel)?.search_id)){
                        contentData[(data as BaseModel).search_id] = new Dictionary<KpiKey, string>
                        {
                            { KpiKey.entity_id, (data as BaseModel).search_id},
                            { KpiKey.entity_pos, (i+1) + "/" + count},
                            { KpiKey.group_title, group_title},
                            { KpiKey.group_tag, group_tag},
                            { KpiKey.group_pos, group_pos}
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are removed and the list is unparented before the bridge data is cleared and
        /// the list is disposed. Children are disposed before base.Dispose, and partialBglayout
        /// before its parent bglayout; the arrow and the partial background layouts are handled
        /// only when they exist.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SearchLogger.Log("---start---");
            list.ListEvent -= OnListEvent;
            list.KeyEvent -= List_KeyEvent;
            list.Unparent();

            if (list.GetBridge() is DataBridge dataBridge)
            {
                dataBridge?.Clear(false);
            }
            list.Dispose();
            infoLayout.Unparent();
            infoLayout.Dispose();
            listbgLayout.Unparent();
            listbgLayout.Dispose();

            if (upArrow != null)
            {
                upArrow.arrow.KeyEvent -= Arrow_KeyEvent;
                upArrow.arrow.Execute -= Arrow_Execute;
                upArrow.Unparent();
                upArrow.Dispose();
            }

            if (bglayout != null)
            {
                if (partialBglayout != null)
                {
                    partialBglayout.Unparent();
                    partialBglayout.Dispose();
                }
                bglayout.Unparent();
                bglayout.Dispose();
            }
            base.Dispose(type);
            SearchLogger.Log("---end---");
        }
    }

    /// <summary>
    /// A page-scroll row that holds only a loading indicator, placed at the bottom centre below a
    /// top padding.
    /// </summary>
    internal class BestMatchLoadingLayout : ScrollItemLayout
    {
        private Loading loading;

        public BestMatchLoadingLayout(LayoutTypes lType = LayoutTypes.Absolute) : base(lType)
        {
            SearchLogger.Log("---start---");
            Name = "loadingLayout";
            // Row height is the top padding plus the 10-unit height of the loading indicator.
            UnitSizeHeight = (CommonDefine.RESULT_VIEW_NO_RESULT_UNIT_TOP_PADDING + 10);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.SET_TO_CHILD;
            LayoutParam.Align = Aligns.BOTTOM_CENTER;
            LayoutParam.Padding.Top = CommonDefine.RESULT_VIEW_NO_RESULT_UNIT_TOP_PADDING;
            ScrollType = ScrollTypes.PAGE_SCROLL;

            loading = new Loading("C_Loading_01")
            {
                Name = "bestMatchLoading",
                UnitSizeWidth = 10, UnitSizeHeight = 10
            };
            Add(loading);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Disposes the indicator and then this layout through base.Dispose(), so the instance must
        /// not be used after this call.
        /// </summary>
        public void DestoryView()
        {
            this.loading.Unparent();
            this.loading.Dispose();
            base.Dispose();
        }
    }
}
