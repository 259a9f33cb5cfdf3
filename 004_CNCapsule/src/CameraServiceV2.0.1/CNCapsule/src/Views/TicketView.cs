/*
 * Shows a ticket table of time, info and price rows, taken from TicketViewPresenter, inside an
 * expandable panel at the bottom of the screen. The constructor builds the tree with wm.AddView:
 * contentArea holds contentBg, which holds the title row, a divider line, the column header and a
 * scroll area wrapping a list. The list starts empty. ShowView then starts a timer that adds one
 * row per tick. SlideUp and SlideDown switch between collapsed and expanded heights and attach or
 * detach the full-view key handler. UpdateLayout reapplies the sizes that depend on orientation.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using static Tizen.TV.Service.CNCapsule.CommonDefine;

namespace Tizen.TV.Service.CNCapsule
{
    internal class TicketView : ExpandableBaseView
    {
        private Layout parentView;
        private Layout titleArea;
        private Layout titleIcon;
        private TextBox titleLabel;
        private Layout titleLineArea;
        private Layout titleLine;
        private Layout tableHeadArea;
        private TextBox titleTime;
        private TextBox titlePrice;
        /// <summary>
        /// Unit gap between list rows, applied as the list's RowGap.
        /// </summary>
        private int itemSpace = 10;
        /// <summary>
        /// Collapsed panel height in units. CreateBgView places bgView at SCREEN_HEIGHT_UNIT minus
        /// this, so only this many units show at the bottom.
        /// </summary>
        private int bgHalfH = 88;
        private int listItemHeight = CommonDefine.UI.TICKET_LIST_ITEM_HEIGHT;
        /// <summary>
        /// Total list height for all presenter items: listHeightUnit in layout units, and
        /// listHeightPixel below in pixels for the page count.
        /// </summary>
        private int listHeightUnit;
        private int listHeightPixel;
        private ListVEx fullListView;
        /// <summary>
        /// Backing collection bridged into fullListView. Rows reach it only through
        /// fullListView.AddData in the timer tick.
        /// </summary>
        private List<Object> fullViewDataList;
        private Timer addFullTicketDataTimer;
        /// <summary>
        /// Index of the next presenter item the timer tick will turn into a row.
        /// </summary>
        private int fullDataIndex;

        public TicketView(Layout parentView): base(parentView)
        {
            Logger.Log();
            this.parentView = parentView;
            // Failed initialisation or an empty item list marks the view as Error and returns
            // before any layout is built.
            if(TicketViewPresenter.Instance.InitData() == false || TicketViewPresenter.Instance.items.Count == 0){
                result = CommonDefine.ViewResultType.Error;
                return;
            }
	    responseView = new ResponseView();
	    Dictionary<string, string> tableHead = TicketViewPresenter.Instance.tableHead;

            // Must run before contentArea is added, because CreateBgView is where bgView comes
            // into existence and gets positioned.
            CreateBgView(bgHalfH);
            cpName.Text = TicketViewPresenter.Instance.label;

            contentArea = new Layout(LayoutTypes.FlexLayout);
            contentArea.UnitSizeHeight = 41;
            contentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchDependent;
            contentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            // UpdateLayout repeats these padding values, so both places must change together.
            if (CommonDefine.UI.ORIENTATION == Orientation.Horizontal) {
                contentArea.LayoutParam.Padding.Left = 31;
                contentArea.LayoutParam.Padding.Right = 31;
            } else {
                contentArea.LayoutParam.Padding.Left = 5;
                contentArea.LayoutParam.Padding.Right = 5;
            }
            wm.AddView(bgView, contentArea);

            contentBg = new Layout(LayoutTypes.FlexLayout);
            contentBg.BackgroundColor = new Color(0.85f, 0.85f, 0.85f, 0.1f);
            contentBg.LayoutParam.Padding.Left = 5; 
            contentBg.LayoutParam.Padding.Right = 2;
            contentBg.LayoutParam.Padding.Bottom = 3;
            contentBg.LayoutParam.ItemGap = 0;
            contentBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            contentBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            wm.AddView(contentArea, contentBg);

            titleArea = new Layout(LayoutTypes.LinearLayoutVertical);
            titleArea.UnitSizeHeight = 10;
            titleArea.LayoutParam.ItemGap = 0;
            titleArea.LayoutParam.Align = Aligns.Center;
            titleArea.LayoutParam.Rearrange = RearrangeRules.Vertical;
            titleArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchDependent;
            titleArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            wm.AddView(contentBg, titleArea);

            titleIcon = new Layout(LayoutTypes.FlexLayout);
            titleIcon.UnitSize = new UnitSize(6, 6);
            // tableHead must contain the keys icon, title, time, info and price. The Dictionary
            // indexer throws KeyNotFoundException for a missing key.
            titleIcon.BackgroundImage = tableHead["icon"];
            titleIcon.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            titleIcon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            wm.AddView(titleArea, titleIcon);

            titleLabel = new TextBox("C_TextBoxSingleLine_01");
            titleLabel.Text = tableHead["title"];
            titleLabel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContentWithMaxSize;
            titleLabel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            titleLabel.MultiLine = false;
            titleLabel.PointSize = Constant.T32;
            titleLabel.TextColor = new Color(1f, 1f, 1f, 0.7f);
            titleLabel.VerticalAlign = VerticalAlignment.Center;
            titleLabel.HorizontalAlign = HorizontalAlignment.Begin;
            wm.AddView(titleArea, titleLabel);

            titleLineArea = new Layout(LayoutTypes.FlexLayout);
            titleLineArea.SizeHeight = 1f;
            titleLineArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            titleLineArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            titleLineArea.LayoutParam.Padding.Right = 3;
            titleLineArea.LayoutParam.Align = Aligns.Center;
            wm.AddView(contentBg, titleLineArea);

            titleLine = new Layout(LayoutTypes.FlexLayout);
            titleLine.BackgroundColor = new Color(0.85f, 0.85f, 0.85f, 0.2f);
            titleLine.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            titleLine.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            wm.AddView(titleLineArea, titleLine);

            tableHeadArea = new Layout(LayoutTypes.LinearLayoutVertical);
			tableHeadArea.UnitSizeHeight = 8;
            tableHeadArea.LayoutParam.Rearrange = RearrangeRules.Vertical;
            tableHeadArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            tableHeadArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            wm.AddView(contentBg, tableHeadArea);

            titleTime = new TextBox("C_TextBoxSingleLine_01");
            titleTime.Text = tableHead["time"];
            // The time and price columns get fixed unit widths (28 and 38). The info column
            // between them wraps to its content.
            titleTime.UnitSizeWidth = 28;
            titleTime.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            titleTime.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            titleTime.MultiLine = false;
            titleTime.PointSize = Constant.T28;
            titleTime.TextColor = new Color(1f, 1f, 1f, 0.5f);
            titleTime.VerticalAlign = VerticalAlignment.Center;
            titleTime.HorizontalAlign = HorizontalAlignment.Center;
            wm.AddView(tableHeadArea, titleTime);

            // titleTime is reassigned here. After this line the field refers to the info column
            // box, while the first box stays attached through wm.
            titleTime = new TextBox("C_TextBoxSingleLine_01");
            titleTime.Text = tableHead["info"];
            titleTime.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContentWithMaxSize;
            titleTime.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            titleTime.MultiLine = false;
            titleTime.PointSize = Constant.T28;
            titleTime.TextColor = new Color(1f, 1f, 1f, 0.5f);
            titleTime.VerticalAlign = VerticalAlignment.Center;
            titleTime.HorizontalAlign = HorizontalAlignment.Center;
            wm.AddView(tableHeadArea, titleTime);

            titlePrice = new TextBox("C_TextBoxSingleLine_01");
            titlePrice.Text = tableHead["price"];
            titlePrice.UnitSizeWidth = 38;
            titlePrice.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            titlePrice.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            titlePrice.MultiLine = false;
            titlePrice.PointSize = Constant.T28;
            titlePrice.TextColor = new Color(1f, 1f, 1f, 0.5f);
            titlePrice.VerticalAlign = VerticalAlignment.Center;
            titlePrice.HorizontalAlign = HorizontalAlignment.Center;
            wm.AddView(tableHeadArea, titlePrice);

            contentBase = new Layout(LayoutTypes.FlexLayout);
            contentBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            contentBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            contentBase.LayoutParam.Padding.Right = 0;
            AddScrollView(contentBg, contentBase, 20);
            // scrollView is the view created by AddScrollView above. It is exposed to the base
            // class as scrollableView.
            this.scrollableView = scrollView;

            bgViewAnimation.AnimateTo(contentBg, "UnitSizeHeight", 80, CommonFunctions.animationFunction);

            // One scroll step is 4 row heights in horizontal orientation and 15 in vertical. For
            // example, a row of 50 pixels gives a step of 200 or 750 pixels.
            if (CommonDefine.UI.ORIENTATION == Orientation.Horizontal) {
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 4;
            } else {
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 15;
            }
            scrollView.scrollStep = scrollStep;

            listHeightUnit = TicketViewPresenter.Instance.items.Count * listItemHeight;
            listHeightPixel = TicketViewPresenter.Instance.items.Count * DisplayMetrics.Instance.UnitToPixel(listItemHeight);
            // Ceiling division of the list height by the step. For example, 1000 pixels with a 400
            // pixel step gives 2 + 1 = 3 pages, and 800 pixels gives exactly 2.
            pageCount = listHeightPixel / scrollStep + (listHeightPixel % scrollStep == 0 ? 0 : 1);

		
            fullViewDataList = new List<Object>();

           fullListView = new ListVEx(CommonDefine.ListType.Ticket, "P_ListV_01");
           fullListView.RowGap = itemSpace;
           // Sized in advance for every item so the scroll extent is correct before the timer has
           // added any row.
           fullListView.UnitSizeHeight = listHeightUnit;
           fullListView.Focusable = false;
           fullListView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
           fullListView.Padding = new Extents(0, 0, 0, 0);
           wm.AddView(contentBase, fullListView);
           fullListView.CreateBridge(fullViewDataList);

           fullListView.UpdateLayout();
           bgView.UpdateLayout();
          
        }

        /// <summary>
        /// Reapplies orientation-dependent padding and scroll step, then recomputes pageCount. It
        /// reuses the listHeightPixel computed in the constructor. When expanded, the panel is
        /// pinned to the top. Otherwise its bottom edge sits on the screen bottom. Example: a 40
        /// unit tall bgView on a 180 unit screen gets UnitPositionY 140.
        /// </summary>
        public override void UpdateLayout()
        {
            if (CommonDefine.UI.ORIENTATION == Orientation.Horizontal) {
                contentArea.LayoutParam.Padding.Left = 31;
                contentArea.LayoutParam.Padding.Right = 31;
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 4;
            } else {
                contentArea.LayoutParam.Padding.Left = 5;
                contentArea.LayoutParam.Padding.Right = 5;
                scrollStep = DisplayMetrics.Instance.UnitToPixel(listItemHeight) * 15;
            }
            scrollView.scrollStep = scrollStep;
            pageCount = listHeightPixel / scrollStep + (listHeightPixel % scrollStep == 0 ? 0 : 1);

            if (Expanded) {
                setExpanded();
                bgView.UnitPositionY = 0;
                parentView.LayoutParam.Align = Aligns.Top;
            } else {
                bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - bgView.UnitSizeHeight;
                parentView.LayoutParam.Align = Aligns.Bottom;
            }
            OnRotate();
            parentView.UpdateLayout();
            fullListView.ResetData();
            base.UpdateLayout();
        }


        //super function
        protected override void CreateBgView(int halfH)
        {
            // AddBgLayout creates bgView. parentView is laid out before UnitPositionY is set, and
            // the base implementation runs last.
            AddBgLayout(halfH);
            bgView.LayoutParam.Padding.Top = 14;
            wm.AddView(parentView, bgView);
            parentView.UpdateLayout();
            bgView.UnitPositionY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - halfH;
            base.CreateBgView(halfH);
            
        }

        /// <summary>
        /// Adds exactly one row per tick: the while body returns after one item. Returning true
        /// keeps the NUI timer running, and returning false once fullDataIndex reaches the item
        /// count stops it. Each item is cast to Dictionary&lt;string, string&gt; and must have
        /// time, info and price keys.
        /// </summary>
        private bool AddFullListData_timer_Tick(object source, Timer.TickEventArgs e)
        {
            while (fullDataIndex < TicketViewPresenter.Instance.items.Count) {

                Dictionary<string, string> tmp = (Dictionary<string, string>)TicketViewPresenter.Instance.items[fullDataIndex++];
                TicketModel ticket = new TicketModel();
                ticket.Time = tmp["time"];
                ticket.Info = tmp["info"];
                ticket.Price = tmp["price"];
                fullListView.AddData(ticket);

                return true;
            }

            return false;
        }

        private void AddFullListDataAsync()
        {
            Logger.Log();
            // A zero interval lets rows be added on successive main-loop passes instead of all at
            // once inside ShowView.
            addFullTicketDataTimer = new Timer(0);
            addFullTicketDataTimer.Tick += AddFullListData_timer_Tick;
            // Reset before Start so the tick begins from the first presenter item.
            fullDataIndex = 0;
            addFullTicketDataTimer.Start();
        }

        /// <summary>
        /// Expanded sizes follow the screen height, keeping scrollBase 22 units shorter than
        /// contentArea. Example: a 180 unit screen gives 117 and 95.
        /// </summary>
        private void setExpanded()
        {
            contentArea.UnitSizeHeight = CommonDefine.UI.SCREEN_HEIGHT_UNIT - 63;
            scrollBase.UnitSizeHeight = CommonDefine.UI.SCREEN_HEIGHT_UNIT - 85;
            contentArea.UpdateLayout();
        }

        /// <summary>
        /// Makes the scroll view focusable and focused so key presses scroll the list.
        /// KeyEventHandlerForFull is attached here and detached in SlideDown, so the two calls must
        /// stay paired. The base call always passes true, whatever isUseAni is.
        /// </summary>
        protected override void SlideUp(bool isUseAni = true)
        {
            Logger.Log();
            scrollView.Focusable = true;
            FocusManager.Instance.SetCurrentFocusView(scrollView);
            bgView.KeyEvent += KeyEventHandlerForFull;
            base.SlideUp(true);
        }

        protected override void BgViewAnimationFinished(object sender, EventArgs e)
        {
            // Expanded heights are applied only after the slide animation ends, not when SlideUp
            // starts it.
            setExpanded();
            base.BgViewAnimationFinished(sender, e);
        }

        public override void SlideDown()
        {
            Logger.Log();

            // Ignored while the background animation is still running, so the handler detach and
            // size reset below cannot interleave with an ongoing slide.
            if (!IsBgViewAnimationFinished()) {
                return;
            }

            // Restores the collapsed heights, matching the constructor's contentArea height of 41.
            contentArea.UnitSizeHeight = 41;
            scrollBase.UnitSizeHeight = 20;
            contentArea.UpdateLayout();

            scrollView.Focusable = false;
            // Puts the scrolled content back at its top, so the next expansion starts from the
            // first row.
            contentBase.PositionY = 0;
            bgView.KeyEvent -= KeyEventHandlerForFull;

            base.SlideDown();
            FocusManager.Instance.ClearFocus();
            // Focus goes back to the response view, if one exists, once the full view is closed.
            responseView?.SetFocus();
	    bgView.UpdateLayout();
        }

        /// <summary>
        /// Shows the response first, then starts loading rows. With fewer than 3 items expansion is
        /// disabled, but rows are still loaded into the list.
        /// </summary>
        public override void ShowView()
        {
            base.ShowView();
            SetResponse(TicketViewPresenter.Instance.response);

            //create full view
            if (TicketViewPresenter.Instance.items.Count < 3) {
                DisableExpand();
            }
            AddFullListDataAsync();
        }

        public override void Dispose()
        {
            Logger.Log();

            // Stops the row timer before base disposal so no tick calls AddData on a disposed
            // list.
            if (addFullTicketDataTimer != null) {
                addFullTicketDataTimer.Stop();
                addFullTicketDataTimer.Dispose();
                addFullTicketDataTimer = null;
            }

            base.Dispose();
        }

        public override string GetViewType()
        {
            // Type identifier string reported by this view.
            return "flight_ticket";
        }

        public override void HandleBtnFromResView(string keyPressedName)
        {
            // Key presses from the response view can only expand this view, never collapse it.
            if (IsExpandOnKeyPressed(keyPressedName)) {
                SlideUp();
            }
        }

        public override void Exit()
        {
            // When IsExitProgram returns true, Exit returns without collapsing. Otherwise it
            // collapses the panel through SlideDown.
            if (IsExitProgram()) {
                return;
            }
            SlideDown();
        }
    }
}
