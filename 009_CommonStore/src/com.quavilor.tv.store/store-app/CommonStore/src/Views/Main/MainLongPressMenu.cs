/*
 * Builds and runs the long-press context menu shown beside an item in a horizontal download list.
 * The menu is a transparent layout holding a ListOption with add-to-home, delete, reinstall and
 * view-details entries, plus an inspector entry in development setups and a leave entry for beta
 * apps with a beta version installed. RenderView must run first: it creates the layout and list
 * that ShowView, HideView, UpdatePosition and UpdateListText use. ShowView raises the popup,
 * starts a 20-second auto-hide timer and subscribes to mediator events; HideView undoes this and
 * restores focus where it can. UpdateListText rebuilds, trims or extends the entries and enables,
 * disables or relabels each one, and clicks are dispatched by entry index.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Log;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The list and layout are created by RenderView and reused across ShowView/HideView cycles
    /// until DestroyView disposes them; the fields below keep their values between cycles.
    /// </summary>
    class MainLongPressMenu
    {
        /// <summary>
        /// Null before RenderView and after DestroyView; ShowView, HideView and UpdatePosition
        /// leave it alone while it is null.
        /// </summary>
        public ListOption ContextMenuList;
        /// <summary>
        /// The app the menu acts on; its Id drives install checks, the per-app event name, the KPI
        /// data and every action.
        /// </summary>
        public ListItemModel ItemModel { get; set; }

        /// <summary>
        /// Guards ShowView and HideView so each runs only once per cycle; OnDeactiveHide and the
        /// install-success event also check it before hiding.
        /// </summary>
        private bool isShowing = false;
        /// <summary>
        /// Set and cleared by OnInstallEvent; while an install runs, UpdateItems disables entry 0
        /// (then a Cancel entry) when this is true.
        /// </summary>
        private bool dimCancle = false;
        /// <summary>
        /// Labels from GetText, four or five long. CheckDataList compares NumOfItem with this
        /// length to tell whether a leave entry was appended after them.
        /// </summary>
        private string[] texts = { };
        private string[] voiceControllTexts = { };
        /// <summary>
        /// True after CheckDataList has cut the list down to a single Cancel entry, so the next
        /// call made outside an install rebuilds the full list.
        /// </summary>
        private bool isMenuListCleared = false;
        /// <summary>
        /// Zero-based index of the item the menu was placed beside, set by UpdatePosition; the KPI
        /// data reports it one-based, so the initial -1 is sent as "0".
        /// </summary>
        private int lPItemIndex = -1;
        /// <summary>
        /// The list the menu belongs to, set by RenderView; used for item positions and as the
        /// focus target when the remembered widget has lost its focus widget.
        /// </summary>
        private ListHEx downloadLinearView = null;
        /// <summary>
        /// Refocused on hide and passed as owner to network checks and message boxes; ShowView
        /// overwrites it on every call.
        /// </summary>
        private FluxViewEx lastFocusWidget = null;
        private Layout bgLayout = null;
        /// <summary>
        /// Auto-hide timer; StartTimer replaces it and StopTimer disposes it and sets it to null.
        /// </summary>
        private Timer timer = null;
        /// <summary>
        /// Set by CheckDevelopmode when the developer-mode state has flipped; CheckDataList then
        /// rebuilds the list so the inspector entry can appear or vanish.
        /// </summary>
        private bool bDevelopmodeChanged = false;
        /// <summary>
        /// Developer-mode state captured at construction and updated only by CheckDevelopmode when
        /// it changes.
        /// </summary>
        private bool developmodeStatus = CommonStatusFunction.IsDevelopMode();
        /// <summary>
        /// The focus widget is optional here because ShowView replaces it anyway.
        /// </summary>
        public MainLongPressMenu(FluxViewEx lastFocusWidget = null)
        {
            this.lastFocusWidget = lastFocusWidget;
        }

        /// <summary>
        /// Must be called before ShowView. Each call creates a new layout and list and stores the
        /// list and model for later positioning, focus restore and actions.
        /// </summary>
        public void RenderView(ListHEx linearView, ListItemModel model)
        {
            AppsLogger.Log("RenderView");
            downloadLinearView = linearView;
            ItemModel = model;
            // Must come before RenderContextMenu, which adds the new list to bgLayout.
            RenderBGView();
            RenderContextMenu();
            AppsLogger.Log("this.contextMenuList.GetParent() = " + this.ContextMenuList.GetParent());
            // The newly created layout has no parent yet, so it is attached to the shared popup
            // parent here; ShowView then only shows and raises it.
            if (this.bgLayout.GetParent() == null)
            {
                AppsLogger.Log("ShowView Add Parent");
                CommonFunctions.GetPopupParent().Add(this.bgLayout);
            }
        }

        /// <summary>
        /// Does nothing unless the list exists and the menu is showing, so the back key, the timer
        /// and mediator events can all call it without harm.
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log("HideView");
            if (this.ContextMenuList != null && isShowing == true)
            {
                // Pairs with NotifyPopupShow in ShowView.
                PopupController.NotifyPopupHide(CommonDefines.PopupType.ContextMenu);
                DimView.Instance.DestroyDim();
                // Stops the pending auto-hide so the timer cannot call HideView again after the
                // menu is closed.
                StopTimer();

                this.bgLayout.Hide();
                this.ContextMenuList.Hide();

                // Moves list focus back to the first entry so the next show starts at the top.
                StoreFocusController.SetOptionListFocus(this.ContextMenuList, 0);
                // Reverses the RaiseToTop done on the popup parent in ShowView.
                CommonFunctions.GetPopupParent().LowerToBottom();
                isShowing = false;

                // Drops the hide and beta listeners added in ShowView; the per-app install
                // listener is removed and re-added by the next ShowView.
                EventMediator.Remove("EVENT_DEACTIVE_HIDE_POPUP", this.OnDeactiveHide);
                EventMediator.Remove("EVENT_PRESSDIM_HIDE_MENU", this.OnDeactiveHide);
                EventMediator.Remove("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", this.OnBetaAppTargetTypeChanged);

                downloadLinearView.StateSelectEnabled = false;

                // If the remembered widget still has a focus widget it is refocused; if that focus
                // widget is gone, the download list is focused with -1 indices instead. With no
                // remembered widget, focus is left as it is.
                if (lastFocusWidget != null && lastFocusWidget.FocusWidget != null)
                {
                    StoreFocusController.SetFocus(lastFocusWidget.FocusWidget);
                }
                else if (lastFocusWidget != null && lastFocusWidget.FocusWidget == null)
                {
                    AppsLogger.Log("downloaded list item was deleted");
                    StoreFocusController.SetListFocus(downloadLinearView, -1, -1);
                }
            }
        }

        /// <summary>
        /// Acts only after RenderView and while hidden, but the focus widget is updated on every
        /// call. ItemModel is replaced before the event name is built, so the install listener keys
        /// on the newly shown app.
        /// </summary>
        public void ShowView(ListItemModel model, FluxViewEx FocusWidget)
        {
            AppsLogger.Log("");
            lastFocusWidget = FocusWidget;
            if (this.ContextMenuList != null && isShowing == false)
            {
                PopupController.NotifyPopupShow(CommonDefines.PopupType.ContextMenu, null);
                ItemModel = model;
                this.bgLayout.Show();
                this.bgLayout.RaiseToTop();

                this.ContextMenuList.Show();
                this.ContextMenuList.RaiseToTop();

                // Lays out the popup parent before raising it, so the shown layout and list are
                // sized when they appear.
                CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());

                CommonFunctions.GetPopupParent().RaiseToTop();
                isShowing = true;

                // Closes the menu after 20 seconds with no key press; OnKeyPressed restarts this
                // timer on each key.
                this.StartTimer(20000);

                EventMediator.On("EVENT_DEACTIVE_HIDE_POPUP", this.OnDeactiveHide);
                // Removing before adding keeps the same handler from being registered twice for
                // the same app when the menu is shown again.
                EventMediator.Remove("EVENT_ID_" + this.ItemModel.Id, this.OnInstallEvent);
                EventMediator.On("EVENT_ID_" + this.ItemModel.Id, this.OnInstallEvent);
                EventMediator.On("EVENT_PRESSDIM_HIDE_MENU", this.OnDeactiveHide);
                EventMediator.On("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", this.OnBetaAppTargetTypeChanged);
            }
        }

        /// <summary>
        /// A beta target-group change can decide whether the leave entry belongs in the list, so
        /// every entry is checked again.
        /// </summary>
        void OnBetaAppTargetTypeChanged(object para)
        {
            AppsLogger.Log("");
            this.UpdateListText();
        }

        /// <summary>
        /// Detaches the list handlers before disposing and nulls both fields, so later calls find
        /// null and skip their work.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            if (null != this.ContextMenuList)
            {
                this.ContextMenuList.KeyEvent -= OnKeyPressed;
                this.ContextMenuList.ItemClickEvent -= this.OnContextMenuListItemPress;
                this.ContextMenuList.ListEvent -= this.OnListEvent;
                CommonFunctions.ComponentDispose(this.ContextMenuList);
                this.ContextMenuList = null;
            }
            if (null != this.bgLayout)
            {
                CommonFunctions.ComponentDispose(this.bgLayout);
                this.bgLayout = null;
            }
        }

        /// <summary>
        /// Places the menu beside the item at itemIndex in row 0. The item is drawn scaled, so half
        /// the extra width is taken off both coordinates to reach the scaled item's corner. If the
        /// item width is 200 px and the scale is 1.1, the offset is 20 and both X and Y drop by 10.
        /// The integer division rounds down, so an offset of 15.2 becomes 16/2 = 8.
        /// </summary>
        public void UpdatePosition(int itemIndex, float itemScaleValue)
        {
            AppsLogger.Log("itemScaleValue = " + itemScaleValue.ToString());
            Vector2 position = this.downloadLinearView.GetItemScreenPosition2D(0, itemIndex);
            lPItemIndex = itemIndex;
            AppsLogger.Log("UpdatePosition, position.x = " + position?.X + ", position.y = " + position?.Y);
            float downloadItemW_Pix = DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W) * itemScaleValue;
            float offset = downloadItemW_Pix - DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W);
            AppsLogger.Log("downloadItemW_Pix :" + downloadItemW_Pix + ",offset =" + offset);
            int unitX = 0;
            int pixelX = 0;
            float pixelY = 0;
            // With no screen position, unitX and pixelY stay 0 and the menu is placed from the
            // origin.
            if (position != null)
            {
                // On flip products X is also moved by the desktop window header gap and Y by the
                // header height plus that gap.
                pixelX = CommonStatusFunction.IsFlipProduct() ?
                    (int)(position.X - DisplayMetrics.Instance.UnitToPixel(OSDDefines.DESKTOP_WINDOW_HEADER_GAP) - (int)Math.Ceiling(offset) / 2) : (int)(position.X - (int)Math.Ceiling(offset) / 2);
                pixelY = CommonStatusFunction.IsFlipProduct() ?
                    (float)(position.Y - DisplayMetrics.Instance.UnitToPixel(OSDDefines.DESKTOP_WINDOW_HEADER_UINT_HEIGHT + OSDDefines.DESKTOP_WINDOW_HEADER_GAP) - (int)Math.Ceiling(offset) / 2) : (float)(position.Y - (int)Math.Ceiling(offset) / 2);
                // X is converted to units because it is set through UnitPositionX; Y stays in
                // pixels and goes to PositionY.
                unitX = DisplayMetrics.Instance.PixelToUnit(pixelX);
                AppsLogger.Log("unitX = " + unitX + ", pixelY =" + pixelY);
            }
            AppsLogger.Log("contextMenuList :" + this.ContextMenuList);
            if (this.ContextMenuList != null)
            {
                // With a reversed layout the menu sits to the left, popup width plus 1 unit before
                // the item. Otherwise it sits to the right, item width plus 2 units after the
                // item's left edge; with unitX 100 that is 100 + item width + 2.
                if (DeviceInfo.Instance.IsReversed == true)
                {
                    this.ContextMenuList.UnitPositionX = unitX - OSDDefines.LONG_PRESS_POPUP_WIDTH - 1;
                }
                else
                {
                    this.ContextMenuList.UnitPositionX = unitX + OSDDefines.MAIN_DOWNLOAD_ITEM_W + 2;
                }
                this.ContextMenuList.PositionY = pixelY;

                AppsLogger.Log("end ");
            }
        }

        /// <summary>
        /// A transparent, non-focusable container, so focus stays on the list inside it; it spans
        /// the UI area's width and is centred.
        /// </summary>
        private void RenderBGView()
        {
            AppsLogger.Log("");
            this.bgLayout = new Layout(LayoutTypes.RELATIVE_LAYOUT);
            this.bgLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
            this.bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            this.bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            this.bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            this.bgLayout.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            this.bgLayout.Focusable = false;
        }

        /// <summary>
        /// Builds the list from InitDataList and wires key, click and focus handlers that
        /// DestroyView later detaches. The height fits four entries plus an offset, the same value
        /// CheckDataList restores when it rebuilds.
        /// </summary>
        private void RenderContextMenu()
        {
            AppsLogger.Log("");
            List<ListOption.ItemData> dataList = InitDataList();
            this.ContextMenuList = new ListOption("P_ListOption_01");
            this.ContextMenuList.UnitSize = new UnitSize(OSDDefines.LONG_PRESS_POPUP_WIDTH, OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * 4 + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET);
            this.ContextMenuList.BackgroundColor = Tizen.NUI.Color.Transparent;
            this.ContextMenuList.Padding = new Extents((ushort)OSDDefines.LIST_OPTION_PADDING_LEFT,
                                            (ushort)OSDDefines.LIST_OPTION_PADDING_RIGHT,
                                            (ushort)OSDDefines.LIST_OPTION_PADDING_TOP,
                                            (ushort)OSDDefines.LIST_OPTION_PADDING_BOTTOM);
            this.ContextMenuList.Name = "ContextMenuPopup.List";
            this.ContextMenuList.ItemHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT;
            this.ContextMenuList.ItemDividerEnabled = true;

            AppsLogger.Log("1111");
            AppsLogger.Log("after add data,dataList.Count = " + dataList.Count);
            this.ContextMenuList.AddData(dataList);

            this.ContextMenuList.KeyEvent += OnKeyPressed;
            this.ContextMenuList.ItemClickEvent += this.OnContextMenuListItemPress;
            this.ContextMenuList.ListEvent += this.OnListEvent;

            // bgLayout must already exist, which RenderView ensures by calling RenderBGView first.
            this.bgLayout.Add(this.ContextMenuList);
            this.ContextMenuList.UpdateLayout();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Fills texts; the first label depends on wall support. The fifth literal entry is added
        /// only when NeedAddInspector holds, and UpdateItems matches index 4 against this exact
        /// string, so the two must stay identical.
        /// </summary>
        private void GetText()
        {
            AppsLogger.Log("");
            bool beNeeded = this.NeedAddInspector();
            AppsLogger.Log("beNeeded : " + beNeeded);
            if (beNeeded == true)
            {
                texts = new string[]{
                    CommonStatusFunction.IsTheWallSupport() ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"),
                    StoreResources.GetText("COM_SID_DELETE"),
                    StoreResources.GetText("TV_SID_REINSTALL"),
                    StoreResources.GetText("TV_SID_VIEW_DETAILS"),
                    "Open With Inspector"
                };
            }
            else
            {
                texts = new string[]{
                    CommonStatusFunction.IsTheWallSupport() ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"),
                    StoreResources.GetText("COM_SID_DELETE"),
                    StoreResources.GetText("TV_SID_REINSTALL"),
                    StoreResources.GetText("TV_SID_VIEW_DETAILS")
                    };
            }
        }

        /// <summary>
        /// Refreshes texts through GetText, then makes one entry per label in the same order.
        /// OnContextMenuListItemPress and UpdateItems depend on that order, with index 0 add, 1
        /// delete, 2 reinstall and 3 details.
        /// </summary>
        private List<ListOption.ItemData> InitDataList()
        {
            AppsLogger.Log("InitDataList");
            this.GetText();
            AppsLogger.Log("texts.Length : " + texts.Length);
            List<ListOption.ItemData> dataList = new List<ListOption.ItemData>();
            int dataCount = texts.Length;
            for (int i = 0; i < dataCount; i++)
            {
                ListOption.ItemData data = new ListOption.ItemData();
                data.MainText = texts[i];
                dataList.Add(data);
            }

            AppsLogger.Log("InitDataList end");
            return dataList;
        }

        /// <summary>
        /// Makes the entry count match the app's state. During an install the list becomes a single
        /// Cancel entry. Otherwise the full list is rebuilt if it had been cut down or developer
        /// mode changed, and then the trailing leave entry is added or removed.
        /// </summary>
        private void CheckDataList()
        {
            AppsLogger.Log("");
            if (this.ContextMenuList == null)
            {
                return;
            }
            // While installing, index 0 is the only entry, and clicking it reaches
            // OnPressAddToHome, which cancels the install.
            if (WasWrapper.IsInstallingApp(this.ItemModel.Id))
            {
                AppsLogger.Log("00000");
                //设置为只有一个canel
                this.ContextMenuList.UnitSizeHeight = (OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET);
                isMenuListCleared = true;

                List<ListOption.ItemData> dataList = new List<ListOption.ItemData>();
                ListOption.ItemData data = new ListOption.ItemData();
                data.MainText = StoreResources.GetText("COM_SID_CANCEL");
                dataList.Add(data);
                this.ContextMenuList.ResetData(dataList);
                this.ContextMenuList.ItemDividerEnabled = true;
                this.ContextMenuList.UpdateLayout();
                AppsLogger.Log("data count : " + this.ContextMenuList.NumOfItem);
            }
            else
            {
                AppsLogger.Log("IsMenuListCleared :" + isMenuListCleared + ",bDevelopmodeChanged :" + bDevelopmodeChanged);
                // Both flags are cleared so the rebuild happens once per change; the height goes
                // back to the four-entry value.
                if (isMenuListCleared || bDevelopmodeChanged)
                {
                    AppsLogger.Log("111111");
                    isMenuListCleared = false;
                    bDevelopmodeChanged = false;
                    this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * 4 + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                    List<ListOption.ItemData> dataList = InitDataList();
                    AppsLogger.Log("dataList.Count :" + dataList.Count);
                    this.ContextMenuList.ResetData(dataList);
                    this.ContextMenuList.UpdateLayout();
                }

                AppsLogger.Log("dataCount:" + this.ContextMenuList.NumOfItem + ",texts.Length : " + texts.Length);
                // More entries than labels means a leave entry was appended; it is removed once
                // the app is no longer a beta test app. For example, with 4 labels and 5 entries,
                // entry 4 is removed.
                if (ContextMenuList.NumOfItem > texts.Length)
                {
                    if (!BetaTestDataManager.Instance.IsBetaTestApp(this.ItemModel.Id))
                    {
                        AppsLogger.Log("this app is not beta test app, need remove 'leave'.");
                        ContextMenuList.RemoveData(ContextMenuList.NumOfItem - 1);
                    }
                }

                // The leave entry is appended only when the app is a beta test app and its beta
                // version is installed, landing at index 4, or at 5 when the inspector entry
                // exists.
                if (ContextMenuList.NumOfItem == texts.Length)
                {
                    if (BetaTestDataManager.Instance.IsBetaTestApp(this.ItemModel.Id) && BetaTestDataManager.Instance.IsBetaVersionInstalled(this.ItemModel.Id))
                    {
                        AppsLogger.Log("this app is beta test app, need add 'leave'.");
                        ListOption.ItemData newData = new ListOption.ItemData();
                        newData.MainText = StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE");
                        ContextMenuList.AddData(newData);
                    }
                }

                AppsLogger.Log("CheckDataList end, dataCount: " + ContextMenuList.NumOfItem);
            }
        }

        /// <summary>
        /// The XOR is true only when the current state differs from the stored one. For example,
        /// stored false and now true gives true, so the new state is stored and the rebuild flag is
        /// set.
        /// </summary>
        private void CheckDevelopmode()
        {
            AppsLogger.Log("");
            bool status = CommonStatusFunction.IsDevelopMode();
            AppsLogger.Log("developmodeStatus :" + developmodeStatus + ",status :" + status + ", (developmodeStatus ^ status) : " + (developmodeStatus ^ status));
            if (developmodeStatus ^ (status))
            {
                developmodeStatus = status;
                bDevelopmodeChanged = true;
            }
        }

        /// <summary>
        /// Never in retail mode. Otherwise it needs debug info whose server_type is "development"
        /// while developer mode is on; with no debug info the answer is false.
        /// </summary>
        private bool NeedAddInspector()
        {
            if (CommonStatusFunction.IsRetailMode())
            {
                return false;
            }

            LitJson.JsonData info = WasWrapper.GetDebugInfo();
            if (info != null)
            {
                string serverType = info["server_type"].ToString();
                AppsLogger.Log("serverType: " + serverType);
                if (CommonStatusFunction.IsDevelopMode() && serverType.Equals("development"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any key event restarts the 20-second auto-hide. Down events return true and are not
        /// passed on, with Back closing the menu; other events return false.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("");
            this.StartTimer(20000);
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                AppsLogger.Log("OnKeyPressed e.Key.KeyPressedName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    AppsLogger.Log("press XF86Back key");
                    this.HideView();
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// KPI payload: app id, one-based item position, and ssostatus "n" when the login state is
        /// 0, otherwise "y".
        /// </summary>
        private LitJson.JsonData SetKpiDesOnMainContextMenu()
        {
            AppsLogger.Log(" ");
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData["appid"] = this.ItemModel.Id;
            jsonData["appposition"] = (lPItemIndex + 1).ToString();

            int ssoStatus = SSOWrapper.GetSSOLoginState();
            if (ssoStatus == 0)
            {
                jsonData["ssostatus"] = "n";
            }
            else
            {
                jsonData["ssostatus"] = "y";
            }

            return jsonData;
        }

        /// <summary>
        /// On focus change, e.data holds the item view at index 1; speech is played only when that
        /// view is a Component and param entries 2 and 3 are not -1.
        /// </summary>
        void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (this.ContextMenuList == null)
            {
                return;
            }

            if (e.EventType == ListBase.ListEventType.ITEM_FOCUSED)
            {
                AppsLogger.Log("ContextMenuList focus change");
                var itemView = ((object[])e.data)[1] as Component;

                if (e.param[2] != -1
                   && e.param[3] != -1
                   && itemView != null
                   && e.param[2] != -1
                   && e.param[3] != -1)
                {
                    PlayVoiceGuide(((object[])e.data)[1]);
                }
            }
        }

        /// <summary>
        /// Speaks the label, a comma, the localized button word, and the localized disabled word
        /// when the entry is disabled; it returns early when TTS is off. If the view is not a
        /// TextTileSingleLine, the label part is empty.
        /// </summary>
        private void PlayVoiceGuide(object data)
        {
            AppsLogger.Log("");
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }

            var textItem = data as TextTileSingleLine;

            var text = new global::System.Text.StringBuilder();
            text.Append(textItem?.MainText).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
            if (textItem != null && textItem.Disabled)
            {
                text.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
            }

            VoiceGuideMgr.Instance.VoiceGuide(text.ToString(), false);
        }

        /// <summary>
        /// Hides the menu before acting, so any popup or navigation the action opens is not covered
        /// by it; the action is then chosen by entry index, following InitDataList order.
        /// </summary>
        public void OnContextMenuListItemPress(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log(" itemIndex :" + e.ItemIndex + ",sender:" + sender);
            var textItem = e.ItemView;
            AppsLogger.Log(" textItem :" + textItem);
            if (textItem == null)
            {
                AppsLogger.Log(" textItem is null ");
                return;
            }

            this.HideView();

            var model = AppModelContainer.GetAppModel(this.ItemModel.Id);

            switch (e.ItemIndex)
            {
                // Skipped only when the entry is disabled and an install is running. During an
                // install this entry reads Cancel and OnPressAddToHome cancels the install.
                case 0: //add to home
                    if (!textItem.Disabled || !WasWrapper.IsInstallingApp(this.ItemModel.Id))
                    {
                        this.OnPressAddToHome(e.ItemIndex, model);
                    }
                    break;
                case 1: //delete
                    this.OnPressDelete(textItem);
                    break;
                case 2: // Reinstall
                    this.OnPressReinstall(textItem, model);
                    break;
                case 3: // View Detail
                    this.OnPressViewDetail(textItem);
                    break;
                // Index 4 is the inspector entry when one exists, or the leave entry appended
                // after four labels; the label text decides which.
                case 4: // Inspector
                    //case leave => Default leave app
                    TextTileSingleLine textTile = textItem as TextTileSingleLine;
                    if (textTile != null && textTile.MainText.Equals(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE")))
                    {
                        CommonOperation.OnPressLeave(textItem, this.ItemModel, model);
                        break;
                    }
                    else
                    {
                        this.OnPressInspector(textItem, model);
                        break;
                    }
                //case leave => Default leave app
                case 5:
                    // Index 5 exists only when the inspector and leave entries are both present,
                    // so here it can only be leave.
                    TextTileSingleLine textTile2 = textItem as TextTileSingleLine;
                    if (textTile2 != null && textTile2.MainText.Equals(StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE")))
                    {
                        CommonOperation.OnPressLeave(textItem, this.ItemModel, model);
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Does nothing for a disabled entry or a missing model. Otherwise it writes the app's
        /// tizen id to the inspect vconf key and launches the app; a null or empty id launches
        /// nothing.
        /// </summary>
        private void OnPressInspector(Component textItem, AppModel model)
        {
            AppsLogger.Log("");
            if (textItem == null || model == null)
            {
                return;
            }
            if (textItem.Disabled)
            {
                AppsLogger.Log(" Open With Inspector is Disabled ");
                return;
            }

            string inspectId = model.app_tizen_id;
            AppsLogger.Log("inspectId : " + inspectId);
            if (inspectId != null && inspectId.Length > 0)
            {
                VconfWrapper.SetString(CommonDefines.DB_INSPECT, inspectId);
                LaunchWrapper.LaunchApp(this.ItemModel.Id, "", "");
            }

            AppsLogger.Log("vconf value : " + VconfWrapper.GetString(CommonDefines.DB_INSPECT));
        }

        /// <summary>
        /// The KPI event is logged before any check, so it is recorded even when the entry is
        /// disabled or the network check fails.
        /// </summary>
        private void OnPressViewDetail(Component textItem)
        {
            AppsLogger.Log("");
            if (textItem == null)
            {
                return;
            }
            {
                //kpi log 
                AppsKPILogger.AddEventLog("LPVIEWDETAILS", this.SetKpiDesOnMainContextMenu());
                if (!textItem.Disabled)
                {
                    if (!NetWorkWrapper.CheckNetWork(lastFocusWidget, true))
                    {
                        return;
                    }
                    else
                    {
                        // The current focus widget is saved in the current view's parameter, and
                        // the target app id goes into the DetailView's parameter.
                        ViewInfo viewInfo = new ViewInfo();
                        viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                        viewInfo.navigateViewInfo.ViewID = "DetailView";
                        var cViewInfo = new AppsViewInfo();
                        cViewInfo.FocusWidget = StoreFocusController.GetFocus();
                        cViewInfo.FocusWidgetID = cViewInfo.FocusWidget?.Name;
                        var nViewInfo = new AppsViewInfo();
                        nViewInfo.AppID = this.ItemModel.Id;
                        viewInfo.currentViewInfo.Parameter = cViewInfo;
                        viewInfo.navigateViewInfo.Parameter = nViewInfo;
                        Router.GetInstance().Navigate("DetailView", viewInfo);
                    }
                }
                else
                {
                    // A disabled entry shows a dimmed message box explaining there are no details
                    // instead of navigating.
                    AppsLogger.Log("view details");
                    LitJson.JsonData json = new LitJson.JsonData();
                    json["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeDim;
                    json["title"] = StoreResources.GetText("TV_SID_VIEW_DETAILS");
                    json["contentText"] = StoreResources.GetText("COM_TV_SID_APP_HAS_NOT_DETAILS");
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, json);
                }
            }
        }

        /// <summary>
        /// Like OnPressReinstall, except that a running install is cancelled, with its own KPI
        /// event, instead of starting a new one.
        /// </summary>
        private void OnPressReinstallOfLFD(Component textItem, AppModel model)
        {
            AppsLogger.Log("textItem.Disabled : " + textItem?.Disabled);
            if (textItem == null || model == null)
            {
                return;
            }
            {
                AppsKPILogger.AddEventLog("LPREINSTALL", this.SetKpiDesOnMainContextMenu());
                if (WasWrapper.IsInstallingApp(this.ItemModel.Id))
                {
                    AppsKPILogger.AddEventLog("LPCANCEL", this.SetKpiDesOnMainContextMenu());
                    InstallWrapper.CancelInstallApp(this.ItemModel.Id);
                    return;
                }
                else
                {
                    if (!textItem.Disabled)
                    {
                        if (!NetWorkWrapper.CheckNetWork(lastFocusWidget, true))
                        {
                            return;
                        }
                        else
                        {
                            InstallMgr.InstallApp(this.ItemModel.Id, this.ItemModel.MainText, model.app_size, false, model.AppIconUrl);
                        }
                    }
                    else
                    {
                        AppsLogger.Log("can't Reinstall");
                        LitJson.JsonData json = new LitJson.JsonData();
                        json["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeDim;
                        json["title"] = StoreResources.GetText("TV_SID_REINSTALL");
                        json["contentText"] = StoreResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                        PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, json);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the KPI event, then either starts a reinstall after the network check passes or,
        /// for a disabled entry, shows a message box saying the app cannot be reinstalled.
        /// </summary>
        private void OnPressReinstall(Component textItem, AppModel model)
        {
            AppsLogger.Log("");
            if (textItem == null || model == null)
            {
                return;
            }
            {
                AppsKPILogger.AddEventLog("LPREINSTALL", this.SetKpiDesOnMainContextMenu());
                if (!textItem.Disabled)
                {
                    if (!NetWorkWrapper.CheckNetWork(lastFocusWidget, true))
                    {
                        return;
                    }
                    else
                    {
                        // Starts the install with the app's id, name, size and icon from the
                        // current model.
                        InstallMgr.InstallApp(this.ItemModel.Id, this.ItemModel.MainText, model.app_size, false, model.AppIconUrl);
                    }
                }
                else
                {
                    AppsLogger.Log("can't Reinstall");
                    LitJson.JsonData json = new LitJson.JsonData();
                    json["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeDim;
                    json["title"] = StoreResources.GetText("TV_SID_REINSTALL");
                    json["contentText"] = StoreResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, json);
                }
            }
        }

        /// <summary>
        /// An enabled entry opens a delete confirmation with the app title and a one-element
        /// app_list holding this app's id; a disabled entry shows the cannot-delete message
        /// instead.
        /// </summary>
        private void OnPressDelete(Component textItem)
        {
            AppsLogger.Log("");
            if (textItem == null)
            {
                return;
            }
            {
                AppsKPILogger.AddEventLog("LPDELETEAPP", this.SetKpiDesOnMainContextMenu());
                if (!textItem.Disabled)
                {
                    AppsLogger.Log("delete App?");
                    LitJson.JsonData json = new LitJson.JsonData();
                    json["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps;
                    json["app_title"] = this.ItemModel.MainText;
                    json["app_list"] = new LitJson.JsonData();
                    json["app_list"].SetJsonType(LitJson.JsonType.Array);

                    LitJson.JsonData appInfo = new LitJson.JsonData();
                    appInfo["app_id"] = this.ItemModel.Id;
                    json["app_list"].Add(appInfo);

                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, json);
                }
                else
                {
                    AppsLogger.Log("can't delete App");
                    LitJson.JsonData json = new LitJson.JsonData();
                    json["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeAppCanNotDelete;
                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, lastFocusWidget, json);
                }
            }
        }

        /// <summary>
        /// While installing, this entry reads Cancel, so the install is cancelled with a cancel KPI
        /// event; otherwise the app is added to home with its name and icon.
        /// </summary>
        private void OnPressAddToHome(int index, AppModel model)
        {
            AppsLogger.Log("");
            if (model == null)
            {
                return;
            }
            if (WasWrapper.IsInstallingApp(this.ItemModel.Id))
            {
                AppsKPILogger.AddEventLog("LPCANCEL", this.SetKpiDesOnMainContextMenu());
                InstallWrapper.CancelInstallApp(this.ItemModel.Id);
                return;
            }
            else
            {
                AppsKPILogger.AddEventLog("LPADDTOHOME", this.SetKpiDesOnMainContextMenu());
                CommonOperation.AddToHome(this.ItemModel.Id, this.ItemModel.MainText, model.AppIconUrl, lastFocusWidget);
            }
        }

        /// <summary>
        /// The order matters: CheckDevelopmode sets the flag CheckDataList reads, CheckDataList
        /// fixes the entry count, and only then is each entry's label and enabled state set. It
        /// needs the list from RenderView.
        /// </summary>
        public void UpdateListText()
        {
            AppsLogger.Log(" UpdateListText");
            this.CheckDevelopmode();
            this.CheckDataList();
            int itemCount = this.ContextMenuList.NumOfItem;
            AppsLogger.Log("itemCount: " + itemCount);
            for (int index = 0; index < itemCount; index++)
            {
                UpdateItems(index);
            }
        }

        /// <summary>
        /// Sets one entry's label and enabled state. Entries 1 to 3 follow CheckOptionAvailable
        /// with fixed option codes, entry 0 depends on install and home state, and entry 4 is
        /// handled only when it is the inspector.
        /// </summary>
        private void UpdateItems(int index)
        {
            AppsLogger.Log(" UpdateItems index:" + index);
            if (ItemModel == null || this.ContextMenuList == null)
            {
                AppsLogger.Log(" UpdateItems, ItemModel/contextMenuList undefined");
                return;
            }
            bool bAvailable = false;
            switch (index)
            {
                case 1:
                    bAvailable = CommonOperation.CheckOptionAvailable(0, ItemModel);
                    this.ContextMenuList.DisableItem(index, !bAvailable);
                    break;
                case 2:
                    bAvailable = CommonOperation.CheckOptionAvailable(4, ItemModel);
                    this.ContextMenuList.DisableItem(index, !bAvailable);
                    break;
                case 3:
                    bAvailable = CommonOperation.CheckOptionAvailable(5, ItemModel);
                    this.ContextMenuList.DisableItem(index, !bAvailable);
                    break;
                // While installing, this entry is Cancel and is dimmed only once dimCancle is set.
                // Otherwise, when adding is not available, built-in apps get a product-specific
                // add label and the entry is disabled either way.
                case 0:
                    if (WasWrapper.IsInstallingApp(ItemModel.Id))
                    {
                        if (dimCancle == true)
                        {
                            AppsLogger.Log("dim cancle");
                            this.ContextMenuList.DisableItem(index, true);
                        }
                        else
                        {
                            AppsLogger.Log("not dim cancle");
                            this.ContextMenuList.DisableItem(index, false);
                        }

                        return;
                    }

                    AppsLogger.Log("add to home");
                    bAvailable = CommonOperation.CheckOptionAvailable(1, ItemModel);
                    AppsLogger.Log(" bAvailable :" + bAvailable);

                    if (!bAvailable)
                    {
                        if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(ItemModel.Id))
                        {
                            string text = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                            if (CommonStatusFunction.IsLFDModel())
                            {
                                if (CommonStatusFunction.IsFlipProduct())
                                {
                                    text = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                                }
                                else
                                {
                                    text = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                                }
                            }

                            ListOption.ItemData newData = new ListOption.ItemData();
                            newData.MainText = text;
                            ContextMenuList.UpdateData(index, newData);
                        }

                        this.ContextMenuList.DisableItem(index, true);
                        return;
                    }

                    // When adding is available, stateEnable picks "add" or "added" on wall and
                    // regular products; LFD products use a fixed label whatever the state. The
                    // entry is disabled whenever stateEnable is false.
                    AppsLogger.Log("not hotel mode");
                    bool stateEnable = false;
                    bool displayEnable = false;
                    CommonOperation.IsAvailableAddToHome(ItemModel.Id, out stateEnable, out displayEnable);
                    AppsLogger.Log(" set stateEnable as " + stateEnable);
                    ListOption.ItemData itemData = new ListOption.ItemData();
                    if (CommonStatusFunction.IsTheWallSupport())
                    {
                        itemData.MainText = stateEnable ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("WALL_SID_ADDED_HOME");
                    }
                    else if (CommonStatusFunction.IsLFDModel())
                    {
                        if (CommonStatusFunction.IsFlipProduct())
                        {
                            itemData.MainText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                        }
                        else
                        {
                            itemData.MainText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                        }
                    }
                    else
                    {
                        itemData.MainText = stateEnable ? StoreResources.GetText("COM_TV_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADDED_HOME");
                    }

                    ContextMenuList.UpdateData(index, itemData);
                    this.ContextMenuList.DisableItem(index, !stateEnable);
                    break;
                case 4:
                    // The length check keeps texts[4] in range; when there is no inspector, a
                    // leave entry at index 4 fails this test and is left unchanged.
                    if (this.texts.Length > 4 && this.texts[index].Equals("Open With Inspector"))
                    {
                        if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(ItemModel.Id)
                            || ItemModel.Id.Equals("3202106024199")
                            || ItemModel.Id.Equals("Ja2mti1oVw.PSBWebApp"))
                        {
                            ContextMenuList.DisableItem(index, true);
                        }
                        else
                        {
                            this.ContextMenuList.DisableItem(index, false);
                        }

                        AppsLogger.Log("develop mode for inspector");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stopping the old timer first means only one timer runs at a time, so each call resets
        /// the countdown.
        /// </summary>
        public void StartTimer(uint millisecond = 20000)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! ");
            this.timer = new Timer(millisecond);
            this.timer.Tick += this.TimerTick;
            this.timer.Start();
        }

        public void StopTimer()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Tick -= this.TimerTick;
                this.timer.Dispose();
                this.timer = null;
            }
        }

        /// <summary>
        /// Returning false keeps the NUI timer from firing again after it has hidden the menu.
        /// </summary>
        private bool TimerTick(object source, global::System.EventArgs e)
        {
            AppsLogger.Log("");
            HideView();
            return false;
        }

        /// <summary>
        /// Shared handler for the deactivate and press-dim events; it hides only while the menu is
        /// showing.
        /// </summary>
        private void OnDeactiveHide(object obj)
        {
            AppsLogger.Log("");
            if (this.isShowing == true)
            {
                this.HideView();
            }
        }

        /// <summary>
        /// Handles install events for the shown app only, matching appID against ItemModel.Id.
        /// Progress at 100, download success and install progress set dimCancle. Download or
        /// install failure and cancellation clear it. Install success hides the menu and clears it.
        /// </summary>
        private void OnInstallEvent(object obj)
        {
            AppsLogger.Log("");
            LitJson.JsonData data = obj as LitJson.JsonData;
            if (data == null)
            {
                return;
            }
            if ((string)data["appID"] != ItemModel.Id)
            {
                return;
            }
            switch ((string)data["eventType"])
            {
                case "EVENT_DOWNLOAD_PROGRESS":
                    var model = AppModelContainer.GetAppModel(this.ItemModel.Id);
                    int progress = model.InstallProgress;
                    AppsLogger.Log("progress : " + progress);
                    if (progress == 100)
                    {
                        AppsLogger.Log("set dimcancle true when download 100");
                        this.dimCancle = true;
                    }
                    else
                    {
                        this.dimCancle = false;
                    }

                    break;
                case "EVENT_DOWNLOAD_SUCCESS":
                    AppsLogger.Log("dim cancel when download success");
                    // Disables the Cancel entry at once instead of waiting for the next
                    // UpdateListText.
                    this.ContextMenuList.DisableItem(0, true);
                    this.dimCancle = true;
                    break;
                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                case "EVENT_INSTALL_FAILED":
                    this.dimCancle = false;
                    break;
                case "EVENT_INSTALL_PROGRESS":
                    if (this.dimCancle == false)
                    {
                        AppsLogger.Log("need continues set dimcancle true");
                        this.dimCancle = true;
                    }

                    break;
                case "EVENT_INSTALL_SUCCESS":
                    if (this.isShowing == true)
                    {
                        this.HideView();
                    }

                    this.dimCancle = false;
                    break;
                default:
                    break;
            }
        }
    }
}
#pragma warning restore 1591
