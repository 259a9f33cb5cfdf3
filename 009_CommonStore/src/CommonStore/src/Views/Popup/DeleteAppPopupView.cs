/*
 * Drives a popup where the user picks a storage device, ticks installed apps and deletes them,
 * while it tracks how much space the selection would free. RenderContentView stacks three rows: a
 * device drop-down beside available-space text, a selected-count and size line, and the app list
 * (or a "no content" text when the list is empty). Clicks on list items and the select-all button
 * change selectAppNums and selectAppSize, and every such change goes through
 * UpdateButtonAndAppInfoState to refresh the button states, the summary text and the installation
 * verdict. Storage connect and disconnect events rebuild the device list through RefreshAll, and a
 * list-data event swaps the list and the empty text. HideView removes every handler before it
 * disposes the components and clears the view model.
 */
using System;

using System.Collections.Generic;
using System.Globalization;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Log;

using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using SAF.View;


namespace Tizen.TV.Service.CommonStore
{
    class DeleteAppPopupView : BasePopupView
    {
        
        /// <summary>
        /// Root vertical container for the popup's custom area; OnRelayout is attached to it and
        /// copies its measured size into customerAreaW/H.
        /// </summary>
        private Layout customerLayout = null;
        //AppSelect Info
        private Layout selectAppInfoLayout = null;
        private TextBox selectAppTitleT = null;
        private TextBox selectAppSizeT = null;
        /// <summary>
        /// Device selector, weighted 4 against the available-space column's 6 in memoryLayout, so
        /// it takes about 40% of the row on the left.
        /// </summary>
        private ButtonDropDown dropDownButton = null;
        /// <summary>
        /// Option list owned by dropDownButton, taken from GetListOption; HideView unhooks and
        /// disposes it before the button itself.
        /// </summary>
        private ListOption dropDownListOption = null;
        private Layout memoryLayout = null;
        private Layout availableInfoLayout = null;
        private TextBox availableT = null;
        private TextBox installationT = null;
        /// <summary>
        /// App list; null until RenderListView creates it, and UpdateCustomerLayout removes and
        /// re-adds it rather than recreating it.
        /// </summary>
        private ListVEx listView = null;

        private DeleteAppsViewModel viewModel = null;
        /// <summary>
        /// Scratch list rebuilt on each delete press from the checked models; it also gives the
        /// delete_sum count in the KPI log.
        /// </summary>
        private List<string> deleteAppIDList = null;
        /// <summary>
        /// Size of the app that needs space, kept as a string; ResetInstallInfo compares it with
        /// the available space plus the selection to pick the installation text.
        /// </summary>
        private string appSize = "0";
        private int selectAppNums = 0; // selected application numbers
        /// <summary>
        /// Counted once when the list is created: items whose CustomSize is 0, which select-all
        /// never checks.
        /// </summary>
        private int dimAppNums = 0; // dimmed application numbers
        private long selectAppSize = 0L; // selected application size(kb)
        /// <summary>
        /// Index of the last device chosen in the drop-down; -1 means none chosen yet and is read
        /// as device 0 by RefreshAll and UpdateButtonAndAppInfoState.
        /// </summary>
        private int dropDownSelectedItemIndex = -1;
        /// <summary>
        /// Written from the drop-down's focus-change events; value 0 lets the Up key close the
        /// option list.
        /// </summary>
        private int focusedItemIndexOnDropDownListOption = -1;
        private string appId = "";

        /// <summary>
        /// Raw popup parameter; when it is JsonData, ShowView reads "appID" and ResetInstallInfo
        /// reads "size" from it.
        /// </summary>
        private object param = null;
        /// <summary>
        /// Low-memory entries, filled only when the popup parameter carries no Param;
        /// ResetInstallInfo matches their MainText against a device mount path.
        /// </summary>
        private List<ListItemModel> autoUpdateModelList = null;
        private int customerAreaW = 0;
        private int customerAreaH = 0;
        private TextBox noContentText = null;
        /// <summary>
        /// Device list captured when the content is rendered; RenderAvailableText reads index 0 and
        /// OnDropdownListItemClick takes the button label from it.
        /// </summary>
        private List<object> deviceData = null;
        /// <summary>
        /// True while the drop-down's option list is open, so a rotation change knows it must close
        /// it.
        /// </summary>
        private bool bListoptionDisplay = false;

        public DeleteAppPopupView()
        {
            ViewName = "DeleteAppPopupView";
            // The view model is shared through a container keyed by ViewName, so the name must be
            // set before this lookup.
            viewModel = ViewModelContainer.GetViewModel(ViewName) as DeleteAppsViewModel;
            deleteAppIDList = new List<string>();
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            // Order matters below: handlers are detached from each component before it is
            // disposed, so no event reaches a disposed object.
            AppsLogger.Log("HideView", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(CommonDefines.PopupType.DeletePopup);

            StopTimer();

            CommonFunctions.ComponentDispose(availableT);
            availableT = null;

            CommonFunctions.ComponentDispose(installationT);
            installationT = null;

            CommonFunctions.ComponentDispose(availableInfoLayout);
            availableInfoLayout = null;

            if (dropDownButton != null)
            {
                dropDownButton.KeyEvent -= OnDropdownBtClick;
                dropDownButton.FocusGained -= OnFocusGained;
                dropDownButton.ListOptionItemClickEvent -= OnDropdownListItemClick;

                if (dropDownListOption != null)
                {
                    dropDownListOption.ListEvent -= OnDropDownListEvent;
                    dropDownListOption.KeyEvent -= OnDropdownListKeyEvent;
                    CommonFunctions.ComponentDispose(dropDownListOption);
                    dropDownListOption = null;
                }

                // Drop the remembered option focus with the button so a later instance does not
                // start with Up closing the list.
                focusedItemIndexOnDropDownListOption = -1;

                CommonFunctions.ComponentDispose(dropDownButton);
                dropDownButton = null;
            }

            CommonFunctions.ComponentDispose(selectAppTitleT);
            selectAppTitleT = null;

            CommonFunctions.ComponentDispose(selectAppSizeT);
            selectAppSizeT = null;

            CommonFunctions.ComponentDispose(selectAppInfoLayout);
            selectAppInfoLayout = null;

            if (listView != null)
            {
                listView.ItemClickEvent -= OnAppListItemClicked;
                listView.ListEvent -= OnListEvent;
                CommonFunctions.ComponentDispose(listView);
                listView = null;
            }

            CommonFunctions.ComponentDispose(noContentText);
            noContentText = null;

            if (customerLayout != null)
            {
                customerLayout.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerLayout);
                customerLayout = null;
            }

            // Stop storage, data and rotation events before the view model is cleared, so
            // RefreshAll and UpdateCustomerLayout are not run against released state.
            RemoveListener();
            baseBgView.KeyEvent -= KeyEventHandler;
            if (viewModel != null)
            {
                // After this, viewModel is null, which makes UpdateCustomerLayout return early if
                // it is still invoked.
                viewModel.ClearAll();
                viewModel = null;
            }
            // reset the focus point of device path selection button when do refreshing the view
            dropDownSelectedItemIndex = -1;
            base.HideView(viewInfo);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("ShowView", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.DeletePopup, null);

            // Load the app data before the parameter is parsed and before base.ShowView renders
            // the content that reads the model's lists.
            viewModel.FetchAppData();
            if(viewInfo != null)
            {
                if(viewInfo.currentViewInfo.Parameter != null)
                {
                    // A parameter that is not a BasePopupPara makes para null here and the Param
                    // access throws; callers are expected to pass BasePopupPara.
                    BasePopupPara para = viewInfo.currentViewInfo.Parameter as BasePopupPara;
                    if(para.Param != null)
                    {
                        param = para.Param;

                        JsonData data = param as JsonData;
                        if(data != null)
                        {
                            // Only a JsonData parameter sets appId, which is later written into
                            // the delete and cancel KPI logs.
                            appId = data["appID"].ToString();
                        }
                    }
                    else
                    {
                        // A parameter with no Param means the popup was opened for low memory, so
                        // the per-device sizes are loaded for the installation check instead.
                        GetAutoUpdateModelList();
                    }
                }
            }
            AppsLogger.Log("ShowView this.param:" + param);
            base.ShowView(viewInfo);
            // Key handling and event listeners are attached only after the base view is shown, the
            // reverse of the order in HideView.
            baseBgView.KeyEvent += KeyEventHandler;
            AddListener();
            AppsKPILogger.AddEventLog("P08_DELETEAPPS");
        }

        private void AddListener()
        {
            // Clears any earlier registration of the same handlers first, so ShowView can run
            // again without stacking duplicates.
            RemoveListener();
            EventMediator.On(CommonDefines.EVENT_CONNECT_STORAGE, RefreshAll);
            EventMediator.On(CommonDefines.EVENT_DISCONNECT_STORAGE, RefreshAll);
            EventMediator.On(CommonDefines.EVENT_DELETEPOPUP_LIST_DATA_CHANGED, UpdateCustomerLayout);
            EventMediator.On(CommonDefines.EVENT_ROTATION_CHANGED, OnRotationChanged);
        }

        private void RemoveListener()
        {
            EventMediator.Remove(CommonDefines.EVENT_CONNECT_STORAGE, RefreshAll);
            EventMediator.Remove(CommonDefines.EVENT_DISCONNECT_STORAGE, RefreshAll);
            EventMediator.Remove(CommonDefines.EVENT_DELETEPOPUP_LIST_DATA_CHANGED, UpdateCustomerLayout);
            EventMediator.Remove(CommonDefines.EVENT_ROTATION_CHANGED, OnRotationChanged);
        }

        /// <summary>
        /// Builds the custom area top to bottom; the order of the three Render calls is the
        /// vertical order in the LinearVertical layout.
        /// </summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("");
            this.basePopup.CustomHeight = OSDDefines.DELETE_APP_POPUP_CUSTOM_H;

            customerLayout = new Layout(LayoutTypes.LinearVertical);
            customerLayout.WidthResizePolicy = ResizePolicyType.FillToParent;
            customerLayout.HeightResizePolicy = ResizePolicyType.FillToParent;

            customerLayout.LayoutParam.Padding.Left = OSDDefines.DELETE_APP_POPUP_CUSTOM_LAYOUT_PADDING;
            customerLayout.LayoutParam.Padding.Right = OSDDefines.DELETE_APP_POPUP_CUSTOM_LAYOUT_PADDING;
            customerLayout.Relayout += OnRelayout;
            // Must run before RenderMemoryLayout, because RenderAvailableText reads deviceData[0];
            // an empty device list would throw there.
            deviceData = viewModel.CreateDeviceList();

            RenderMemoryLayout();
            RenderSelectAppInfo();
            RenderListView();

            this.basePopup.AddToCustom(customerLayout);
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            // Only FluxView senders carry UnitSize; for any other sender the stored area size is
            // left as is.
            var layout = sender as FluxView;
            if(layout != null)
            {
                int width = layout.UnitSize.Width;
                int height = layout.UnitSize.Height;
                AppsLogger.Log("Height = " + height + ",width :" + width);
                this.customerAreaW = width;
                this.customerAreaH = height;
                ResizeUpdate();
            }
        }

        /// <summary>
        /// Applies the stored area size to the root and to the two fixed-height rows, then lets the
        /// list take what remains through its weight policy.
        /// </summary>
        private void ResizeUpdate()
        {
            AppsLogger.Log("");
            if(customerLayout != null)
            {
                customerLayout.UnitSizeWidth = this.customerAreaW;
                customerLayout.UnitSizeHeight = this.customerAreaH;

                if(selectAppInfoLayout != null)
                {
                    selectAppInfoLayout.UnitSizeWidth = this.customerAreaW;
                    selectAppInfoLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_H;
                }

                if(memoryLayout != null)
                {
                    memoryLayout.UnitSizeWidth = this.customerAreaW;
                    memoryLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_H;
                    CommonFunctions.UpdateLayout(memoryLayout);
                    // Keeps the drop-down row above the list so its option popup is not covered by
                    // list items.
                    memoryLayout.RaiseToTop();
                }
                CommonFunctions.UpdateLayout(customerLayout);
            }
            if(listView != null)
            {
                //Fix focus disappear after select dropdown
                AppsLogger.Log("");
                // Each relayout moves focus to the first list item, since focus can be lost after
                // the drop-down closes.
                StoreFocusController.SetListFocus(listView, 0, 0);

                ListVBridge lb = this.listView?.GetBridge() as ListVBridge;
                // If every list item is dimmed there is nothing to select, so the element
                // "Button1" (the one UpdateSelectAllButton toggles for select-all) is disabled.
                if(lb != null && lb.GetItemCount(0) == dimAppNums)
                {
                    ButtonBasicText okButton = basePopup.GetElement("Button" + 1) as ButtonBasicText;
                    if(okButton != null)
                    {
                        okButton.Disabled = true;
                    }
                }
            }
        }

        private void OnRotationChanged(object para)
        {
            AppsLogger.Log("");
            // Only an open option list needs closing; its position would no longer match the
            // rotated layout.
            if(bListoptionDisplay)
            {
                HideDropdownList();
            }
        }

        private void RenderMemoryLayout()
        {
            // Horizontal row: the drop-down is added before the available-space column, so it sits
            // on the left.
            this.memoryLayout = new Layout(LayoutTypes.LinearHorizontal);
            this.memoryLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.memoryLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_H;
            this.memoryLayout.LayoutParam.Rearrange = RearrangeRules.Basic;
            memoryLayout.Name = "memoryLayout";

            this.memoryLayout.LayoutParam.Padding.Top = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_PADDING_TOP;
            this.memoryLayout.LayoutParam.Padding.Bottom = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_PADDING_BOTTOM;
            this.memoryLayout.LayoutParam.ItemGap = OSDDefines.DELETE_APP_POPUP_MEMORY_LAYOUT_ITEM_GAP;
            RenderDropDown();
            RenderAvailableLayout();
            CommonFunctions.UpdateLayout(memoryLayout);
            customerLayout.Add(memoryLayout);
        }

        private void RenderAvailableLayout()
        {
            AppsLogger.Log("");
            availableInfoLayout = new Layout(LayoutTypes.LinearVertical);
            // Weight 6 against the drop-down's 4 splits the row width 60/40.
            availableInfoLayout.LayoutParam.Weight = 6;
            availableInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weight;
            availableInfoLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_DROPDOWN_BTN_H;
            availableInfoLayout.Name = "AvailableInfoLayout";

            availableInfoLayout.LayoutParam.Padding.Top = OSDDefines.DELETE_APP_POPUP_AVAILABLE_LAYOUT_PADDING_TOP;
            availableInfoLayout.LayoutParam.ItemGap = 0;
            memoryLayout.Add(availableInfoLayout);
            RenderAvailableText();
            RenderInstallationT();
            availableInfoLayout.UpdateLayout();
        }

        /// <summary>
        /// Shows the free space of the first device at render time; ResetInstallInfo later rewrites
        /// it for the chosen device.
        /// </summary>
        private void RenderAvailableText()
        {
            AppsLogger.Log("");
            availableT = new TextBox("C_TextBoxSingleLine_01");
            availableT.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            availableT.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_AVAILABLE_LAYOUT_LAYOUT_TEXT_H;
            string strValue = StoreResources.GetText("SID_AVAILABLE_SPACE_KR_APPS") + ": ";
            // SubText2 of a device model holds its free space as a numeric string; ConvertSize
            // turns it into display text.
            strValue += ConvertFunction.ConvertSize(((ListItemModel)deviceData[0]).SubText2);
            availableT.Text = strValue;
            availableT.PointSize = Constant.T20;
            availableT.TextWeight = OSDDefines.FONT_TYPE_400;
            availableT.ThemeColor["TextColor"].ColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;

            availableInfoLayout.Add(availableT);
        }

        private void RenderInstallationT()
        {
            AppsLogger.Log("");
            installationT = new TextBox("C_TextBoxSingleLine_01");
            installationT.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            installationT.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_AVAILABLE_LAYOUT_LAYOUT_TEXT_H;
            // Starts as "available"; ResetInstallInfo replaces it with the computed verdict once
            // the selection state is updated.
            installationT.Text = StoreResources.GetText("TV_SID_INSTALLATION_AVIAL");

            installationT.PointSize = Constant.T16;
            installationT.TextWeight = OSDDefines.FONT_TYPE_600;
            installationT.ThemeColor["TextColor"].ColorChip = OSDDefines.TEXT_COLOR_CHIP_POINT_380;
            availableInfoLayout.Add(installationT);
        }

        private void RenderDropDown()
        {
            AppsLogger.Log("");
            // The Name set below is checked in OnDropdownBtClick, so Return opens the list only
            // for this button.
            dropDownButton = new ButtonDropDown("C_ButtonDropdown_01");
            dropDownButton.LayoutParam.Weight = 4;
            dropDownButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weight;
            dropDownButton.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_DROPDOWN_BTN_H;
            dropDownButton.Name = "DeleteAppPopupView.DropDown";
            dropDownButton.FocusGained += OnFocusGained;
            dropDownButton.Text = StoreResources.GetText("BDP_SID_POPUP_DEPTH2_INTERNAL_FLASH_MEMORY_TEXT");
            this.dropDownButton.KeyEvent += OnDropdownBtClick;
            this.dropDownButton.Focusable = true;

            this.dropDownButton.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Left;
            this.dropDownButton.ListOptionType = ButtonDropDown.ListOptionTypes.Popup;
            this.dropDownButton.ListOptionItemHeight = 10;
            this.dropDownButton.ListOptionMaxWrapItemNum = 4;
            this.dropDownButton.ListOptionItemClickEvent += OnDropdownListItemClick;
            // The option list starts focused on its first entry; ShowDropDownList moves it to the
            // last chosen device when one is valid.
            dropDownButton.ListOptionFocusedItemIndex = 0;

            dropDownListOption = dropDownButton.GetListOption();
            if(dropDownListOption != null)
            {
                dropDownListOption.ListEvent += OnDropDownListEvent;
                dropDownListOption.KeyEvent += OnDropdownListKeyEvent;
            }

            // Fills the option entries from the view model's device list, one per device, in the
            // same order as the indices used by FetchData.
            ResetDropdownListData();
            memoryLayout.Add(dropDownButton);
        }

        /// <summary>
        /// Row with two weighted texts, 6 to 4: the count of selected apps on the left and their
        /// total size on the right.
        /// </summary>
        private void RenderSelectAppInfo()
        {
            AppsLogger.Log("");
            selectAppInfoLayout = new Layout(LayoutTypes.LinearHorizontal);
            selectAppInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            selectAppInfoLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_H;
            selectAppInfoLayout.LayoutParam.Rearrange = RearrangeRules.Basic;
            selectAppInfoLayout.Name = "SelectAppInfo";
            selectAppInfoLayout.LayoutParam.ItemGap = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_ITEM_GAP;
            selectAppInfoLayout.LayoutParam.Padding.Top = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_TOP;
            selectAppInfoLayout.LayoutParam.Padding.Bottom = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_BOTTOM;
            selectAppInfoLayout.LayoutParam.Padding.Left = selectAppInfoLayout.LayoutParam.Padding.Right = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_LEFT;
            RenderSelectAppTitleT();
            RenderSelectAppSizeT();
            selectAppInfoLayout.UpdateLayout();
            customerLayout.Add(selectAppInfoLayout);
        }

        private void RenderSelectAppTitleT()
        {
            selectAppTitleT = new TextBox("C_TextBoxSingleLine_01");
            selectAppTitleT.LayoutParam.Weight = 6;
            selectAppTitleT.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weight;
            selectAppTitleT.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // Initial text for zero selected apps; UpdateSelectAppInfo builds the same pattern
            // with the live count.
            selectAppTitleT.Text = "0 " + StoreResources.GetText("COM_TV_APP") + " " + StoreResources.GetText("COM_TV_SID_SELECTED");
            selectAppTitleT.OverflowOption = 2;
            selectAppTitleT.HorizontalAlign = HorizontalAlignment.Begin;
            // Sero mode uses the smaller T20 size for both summary texts.
            selectAppTitleT.PointSize = DeviceInfo.Instance.IsSeroMode ? Constant.T20 : Constant.T28;
            selectAppTitleT.TextWeight = OSDDefines.FONT_TYPE_600;
            selectAppTitleT.ThemeColor["TextColor"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_INFO_1100;
            selectAppInfoLayout.Add(selectAppTitleT);
        }

        private void RenderSelectAppSizeT()
        {
            selectAppSizeT = new TextBox("C_TextBoxSingleLine_01");
            selectAppSizeT.LayoutParam.Weight = 4;
            selectAppSizeT.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weight;
            selectAppSizeT.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            selectAppSizeT.Text = StoreResources.GetText("COM_TV_SID_TOTAL") + " 0" + StoreResources.GetText("SID_KB");
            selectAppSizeT.OverflowOption = 2;
            selectAppSizeT.HorizontalAlign = HorizontalAlignment.End;
            selectAppSizeT.PointSize = DeviceInfo.Instance.IsSeroMode ? Constant.T20 : Constant.T28;
            selectAppSizeT.TextWeight = OSDDefines.FONT_TYPE_600;
            selectAppSizeT.ThemeColor["TextColor"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_INFO_1100;
            selectAppInfoLayout.Add(selectAppSizeT);
        }

        /// <summary>
        /// Creates the list only once; later calls, from UpdateCustomerLayout, just re-add and show
        /// the existing instance.
        /// </summary>
        private void RenderListView()
        {
            AppsLogger.Log("");
            if (null == listView)
            {
                listView = new ListVEx(CommonDefines.ListType.eListDeleteApps,"P_ListV_01");
                listView.DataList = viewModel.CreateDataList();
                listView.CreateBridge("DeleteAppPopupView.List", 0);
                listView.Name = "DeleteAppPopupView.List";
                listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weight;

                // Binding DataList keeps the list in step with the view model after the bridge has
                // been built from the first snapshot.
                listView.BindProperty(ListVEx.BindPropertyType.DATA_LIST, viewModel, "DataList");
                listView.UpdateLayout();

                listView.ItemClickEvent += OnAppListItemClicked;
                listView.ListEvent += OnListEvent;
                listView.BounceBackEnabled = false;
                listView.ScrollbarGap = 4;
                listView.ExpandingClippingArea = new ListBase.ClippingArea
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Extents(0+1, 0, 0, 0)
                };

                // Counts the items that cannot be selected, those with CustomSize 0; e.g. 10 items
                // of which 3 have size 0 gives dimAppNums = 3. The count is not redone when the
                // device changes.
                ListVBridge lb = this.listView?.GetBridge() as ListVBridge;
                if (lb != null)
                {
                    for (var i = 0; i < lb.GetItemCount(0); i++)
                    {
                        ListItemModel model = lb.GetData(0, i) as ListItemModel;
                        if(model != null && model.CustomSize == 0)
                        {
                            this.dimAppNums ++;
                        }
                    }
                    AppsLogger.Log("dimAppNums:" + dimAppNums);
                }
            }
            // Runs for both the new and the reused list, putting it back in the layout after
            // UpdateCustomerLayout removed it.
            if (null != listView)
            {
                customerLayout.Add(listView);
                listView.Show();
            }
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (listView == null)
            {
                return;
            }
            // The voice guide plays only on a focus move that has a valid previous position (not
            // the first focus), on a DeleteAppsItemView, while isFirstEntered is still set.
            if(e.EventType == ListBase.ListEventType.EVENT_FOCUSED_ITEM_CHANGED)
            {
                AppsLogger.Log("delete pop up list focus change");
                // For this event, data is an object array whose second entry is the item view that
                // gained focus.
                object data = ((object[])e.data)[1];
                DeleteAppsItemView itemView =  data as DeleteAppsItemView;
                if (e.param[2/*beforeFocusedItemGroupIndex*/] != -1 &&
                    e.param[3/*beforeFocusedItemIndex*/] != -1 && itemView != null)
                {
                    if(e.param[2/*beforeFocusedItemGroupIndex*/] != -1
                            && e.param[3/*beforeFocusedItemIndex*/] != -1
                                && isFirstEntered)
                        PlayVoiceGuide();
                }
            }
        }

        private void PlayVoiceGuide()
        {
                // Speaks nothing when TTS is off, and isFirstEntered then stays set so a later
                // focus change can still trigger it.
                if (DeviceInfo.Instance.TTSOn)
                {
                    global::System.Text.StringBuilder strBuild = new global::System.Text.StringBuilder();
                    strBuild.Append(StoreResources.GetText("TV_SID_DELETE_APP")).Append(", ")
                    .Append(StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_SUPPORTED")).Append(", ")
                    .Append(StoreResources.GetText("COM_TV_SID_PRESS_RETURN_PREVIOUS_SCREEN"));
                    // Cleared before speaking so the guide is given once per entry into the popup.
                    isFirstEntered = false;
                    VoiceGuideMgr.Instance.VoiceGuide(strBuild.ToString());
                }
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("RenderButtonView");
            // Button order fixes the indices OnPopupButtonClicked switches on: 0 select all, 1
            // delete, 2 cancel.
            basePopup.ButtonCount = 3; // select all , delete, cancel
            basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_SELECT_ALL"));
            basePopup.SetButtonText(1, StoreResources.GetText("COM_SID_DELETE"));
            basePopup.SetButtonText(2, StoreResources.GetText("COM_SID_CANCEL"));

            // Element "Button2" is the one UpdateDeleteBtDimState enables only when at least one
            // app is selected, so it starts disabled with nothing selected.
            ButtonBasicText okButton = basePopup.GetElement("Button" + 2) as ButtonBasicText;
            if (okButton != null)
            {
                okButton.Disabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the option entries from viewModel.DeviceList, one per device with its MainText;
        /// nothing happens before the drop-down button exists.
        /// </summary>
        private void ResetDropdownListData()
        {
            AppsLogger.Log("");
            int deviceNum = this.viewModel.DeviceList.Count;
            AppsLogger.Log("deviceNum:" + deviceNum);

            if (dropDownButton != null)
            {
                List<ListOption.ItemData> pData = new List<ListOption.ItemData>();
                for (var i = 0; i < deviceNum; i++)
                {
                    ListOption.ItemData data = new ListOption.ItemData();
                    data.MainText = ((ListItemModel)viewModel.DeviceList[i]).MainText;
                    AppsLogger.Log("MainText:" + data.MainText);
                    pData.Add(data);
                }

                // The option list may be missing, in which case only the button layout is
                // refreshed.
                dropDownListOption?.ResetData(pData);
                dropDownButton.UpdateLayout();
            }
        }

        private void ShowDropDownList()
        {
            AppsLogger.Log("");
            if (dropDownButton != null)
            {
                dropDownButton.ShowListOption();
                bListoptionDisplay = true;
                // The device list is refreshed each time the list opens; the options are rebuilt
                // only if the count changed, e.g. 2 devices before and 3 after.
                int oldCnt = viewModel.DeviceList.Count;
                viewModel.UpdateDeviceList();
                int deviceNum = viewModel.DeviceList.Count;
                AppsLogger.Log("oldCnt:" + oldCnt + ",deviceNum:" + deviceNum);
                if(oldCnt != deviceNum)
                {
                    ResetDropdownListData();
                }

                // Focus goes back to the last chosen device if it is still in range; e.g. index 2
                // with only 2 devices left falls back to 0.
                if (dropDownSelectedItemIndex > -1 && dropDownSelectedItemIndex < deviceNum)
                {
                    dropDownButton.ListOptionFocusedItemIndex = this.dropDownSelectedItemIndex;
                }
                else
                {
                    dropDownButton.ListOptionFocusedItemIndex = 0;
                }
            }
        }

        private void HideDropdownList()
        {
            AppsLogger.Log("");
            if (dropDownButton != null)
            {
                dropDownButton.HideListOption();
                bListoptionDisplay = false;
                // Returns focus to the button so it is not left on the hidden option list.
                StoreFocusController.SetFocus(dropDownButton);
            }
        }

        private bool OnDropdownBtClick(object source, View.KeyEventArgs e)
        {
            // Every key-down on the button is reported as handled, even keys with no branch below;
            // key-up events pass through.
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("");
                if (e.Key.KeyPressedName == "Return")
                {
                    ButtonDropDown drop = source as ButtonDropDown;
                    if (drop != null && drop.Name == "DeleteAppPopupView.DropDown")
                    {
                        ShowDropDownList();
                    }
                }
                else if(e.Key.KeyPressedName == "Down")
                {
                    // Down moves focus to the first item of group 0 in the app list.
                    StoreFocusController.SetListFocus(listView, 0, 0);
                }
                else if(e.Key.KeyPressedName == "Right")
                {
                    // Right moves focus to the first popup button, select all.
                    this.basePopup.FocusedButtonIndex = 0;
                }
                else if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    Router.GetInstance().Back();
                }
                return EventConstant.KEY_EVENT_HANDLED;
            }
            return EventConstant.KEY_EVENT_NOT_HANDLED;
        }

        private void OnDropDownListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log("");
            if (dropDownListOption == null)
            {
                return;
            }

            if (e.EventType == ListBase.ListEventType.EVENT_FOCUSED_ITEM_CHANGED)
            {
                AppsLogger.Log("delete pop up drop down list focus change");
                // Ignores the first focus event, when there is no previous position; e.param[3] is
                // stored as the tracked option index.
                if (e.param[2/*beforeFocusedItemGroupIndex*/] > -1 && e.param[3/*beforeFocusedItemIndex*/] > -1)
                {
                    focusedItemIndexOnDropDownListOption = e.param[3];
                }
            }
        }

        private bool OnDropdownListKeyEvent(object sender, View.KeyEventArgs e)
        {
            AppsLogger.Log("");
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    HideDropdownList();
                }
                else if (e.Key.KeyPressedName == "Up" && focusedItemIndexOnDropDownListOption == 0)
                {
                    HideDropdownList();
                }
                // Any other key-down, including Down and Return, is also marked handled here.
                return EventConstant.KEY_EVENT_HANDLED;
            }
            return EventConstant.KEY_EVENT_NOT_HANDLED;
        }

        private void OnDropdownListItemClick(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log(" itemIndex :" + e.ItemIndex + ",sender:" + sender);

            if (this.dropDownButton != null)
            {
                // The chosen index is stored before the same-device check, so reopening the list
                // focuses this entry either way.
                dropDownSelectedItemIndex = e.ItemIndex;
                // Choosing the device already shown only closes the list, keeping the current
                // selection and counts.
                if (e.ItemIndex == viewModel.DeviceIndex)
                {
                    AppsLogger.Log("SelectedItem not change ");
                    HideDropdownList();
                    return;
                }
                // Loads the apps of the new device; the old selection counts no longer apply, so
                // they are reset after the list closes.
                viewModel.FetchData(e.ItemIndex);
                if(this.dropDownButton != null)
                {
                    // The label comes from deviceData, the list captured at render, at the same
                    // index passed to FetchData.
                    dropDownButton.Text = ((ListItemModel)deviceData[e.ItemIndex]).MainText;
                }
                HideDropdownList();
                ResetSelectAppInfo();
                UpdateButtonAndAppInfoState();
            }
        }

        private void OnAppListItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log("itemIndex : " + e.ItemIndex);

            // Only a loaded, enabled item view can be toggled; a dimmed item is left unchanged.
            DeleteAppsItemView item = listView.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as DeleteAppsItemView;
            if (item == null || item.Disabled)
            {
                return;
            }

            ListVBridge lb = this.listView?.GetBridge() as ListVBridge;
            if(lb == null)
            {
                return;
            }
            ListItemModel mode = lb.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
            if(mode == null)
            {
                return;
            }

            AppsLogger.Log(" mode.size = " + AppModelContainer.GetAppModel(mode.Id).app_size);
            // Toggles the model and adjusts the running totals by the app's size; e.g. a checked
            // app of 2048 unchecks to subtract 1 from the count and 2048 from the size. A
            // non-numeric app_size makes long.Parse throw.
            if (mode.CustomChecked)
            {
                selectAppNums--;
                selectAppSize -= long.Parse(AppModelContainer.GetAppModel(mode.Id).app_size, CultureInfo.InvariantCulture);

                mode.CustomChecked = false;
            }
            else
            {
                selectAppNums++;
                selectAppSize += long.Parse(AppModelContainer.GetAppModel(mode.Id).app_size, CultureInfo.InvariantCulture);
                mode.CustomChecked = true;
            }
            // The view mirrors the model flag so the check mark and the totals stay in step.
            item.Checked = mode.CustomChecked;
            UpdateButtonAndAppInfoState();
        }

        private void RefreshAll(object obj)
        {
            AppsLogger.Log("dropDownSelectedItemIndex:" + dropDownSelectedItemIndex);
            // Reads the currently chosen device from the list before it is refreshed, so its mount
            // path can be found again afterwards.
            int curFocusItemIndex = (this.dropDownSelectedItemIndex < 0) ? 0 : this.dropDownSelectedItemIndex;
            string curFocusPath = ((ListItemModel)viewModel.DeviceList[curFocusItemIndex]).SubText;
            string curFocusName = ((ListItemModel)viewModel.DeviceList[curFocusItemIndex]).MainText;
            AppsLogger.Log("curFocusName:" + curFocusName + ",curFocusPath:" + curFocusPath);
            int newSelectedDevIndex = 0;
            // Finds the old device in the new list by mount path (SubText); e.g. new paths [A, B,
            // C] with old B gives index 1, and a missing path leaves the index at Count, 3.
            List<object> newList = viewModel.UpdateDeviceList();

            foreach (ListItemModel model in newList)
            {
                if (curFocusPath.Equals(model.SubText))
                {
                    break;
                }
                else
                {
                    newSelectedDevIndex ++;
                }
            }

            // Case1 : curFocusItem is in new deviceList
            if (newSelectedDevIndex != (newList.Count))
            {
                AppsLogger.Log("Exist in new deviceList");
                viewModel.DeviceIndex = newSelectedDevIndex;
                RefreshDropDown(newSelectedDevIndex);
            }
            else // Case2: curFocusItem is not in new deviceList , use default dof device
            {
                AppsLogger.Log("Not exist in new deviceList");
                // When the device is gone, the first device is shown and the selection totals and
                // buttons are reset.
                RefreshDropDown(0);
                ResetSelectAppInfo();
                UpdateButtonAndAppInfoState();
            }
        }

        /// <summary>
        /// Rebuilds the options, sets the label and the remembered index to focuseIndex, then
        /// reloads that device's apps; focuseIndex must be within DeviceList.
        /// </summary>
        private void RefreshDropDown(int focuseIndex)
        {
            AppsLogger.Log("focuseIndex:" + focuseIndex);
            ResetDropdownListData();

            ListItemModel selectedDOFListItem = viewModel.DeviceList[focuseIndex] as ListItemModel;
            if (dropDownButton != null && selectedDOFListItem != null)
            {
                dropDownButton.Text = selectedDOFListItem.MainText;
            }

            dropDownSelectedItemIndex = focuseIndex;
            AppsLogger.Log("after setting SelectedListItemIndex: " + dropDownSelectedItemIndex);
            viewModel.FetchData(focuseIndex);
        }

        /// <summary>
        /// Recomputes the free-space text and the installation verdict for one device; it does
        /// nothing if the index is out of range or the drop-down is gone.
        /// </summary>
        private void ResetInstallInfo(int focusItemIndex = 0)
        {
            AppsLogger.Log(" focusItemIndex:" + focusItemIndex);
            if (viewModel.DeviceList.Count <= focusItemIndex)
            {
                return;
            }
            if (dropDownButton == null)
            {
                return;
            }

            string strValue = StoreResources.GetText("SID_AVAILABLE_SPACE_KR_APPS") + ": ";
            strValue += ConvertFunction.ConvertSize(((ListItemModel)viewModel.DeviceList[focusItemIndex]).SubText2);
            if (availableT != null)
            { availableT.Text = strValue; }

            // The required size comes from the popup parameter's "size" when present; otherwise
            // from the low-memory entry whose MainText equals the device's mount path; else it
            // stays "0".
            appSize = "0";
            if(param != null)
            {
                JsonData data = param as JsonData;
                if(data != null)
                {
                    appSize = data["size"].ToString();
                }
            }
            else if(autoUpdateModelList != null)
            {
                string mountPath = ((ListItemModel)viewModel.DeviceList[focusItemIndex]).SubText;
                foreach (ListItemModel item in autoUpdateModelList)
                {
                    if (item.MainText == mountPath)
                    {
                        AppsLogger.Log(" find path");
                        appSize = item.SubText;
                        break;
                    }
                }
            }

            // Space after deletion is current free space plus the selected size; e.g. 500000 free
            // and 200000 selected gives 700000, compared with appSize.
            string availableSize = ((ListItemModel)viewModel.DeviceList[focusItemIndex]).SubText2;
            availableSize = (long.Parse(availableSize, CultureInfo.InvariantCulture) + selectAppSize).ToString();
            AppsLogger.Log("appSize:" + appSize + " , availableSize:" + availableSize);
            if (installationT != null)
            {
                // CompareSize returning true selects the "available" text, false the "unavailable"
                // one.
                installationT.Text = ConvertFunction.CompareSize(availableSize, appSize) ?
                    StoreResources.GetText("TV_SID_INSTALLATION_AVIAL") : StoreResources.GetText("TV_SID_INTALLATION_UNAVAIL");
            }
        }

        /// <summary>
        /// Zeroes both totals and refreshes the summary texts; the check state of the list models
        /// is not touched here.
        /// </summary>
        private void ResetSelectAppInfo()
        {
            AppsLogger.Log("");
            selectAppSize = 0;
            selectAppNums = 0;
            UpdateSelectAppInfo();
        }

        private void GetAutoUpdateModelList()
        {
            AppsLogger.Log("");
            // Copies the low-memory list into plain ListItemModels; MainText holds a device path
            // and SubText the size matched in ResetInstallInfo.
            ListItemCollection collection = new ListItemCollection();
            collection.SetCollection(viewModel.GetLowMemoryList());
            autoUpdateModelList = new List<ListItemModel>();
            foreach (ListItemModel listItemModel in collection.GetDataList())
            {
                AppsLogger.Log("device_path: " + listItemModel.MainText);
                autoUpdateModelList.Add(listItemModel);
            }
        }

        /// <summary>
        /// The totals are zeroed before the guard below, then rebuilt from the models in the loop.
        /// </summary>
        private void OnSelAllBtnClicked()
        {
            AppsLogger.Log("");
            this.selectAppSize = 0;
            this.selectAppNums = 0;

            // Element "Button1" is the one disabled when every item is dimmed; when it is
            // disabled, select-all does nothing.
            ButtonBasicText okButton = basePopup.GetElement("Button" + 1) as ButtonBasicText;
            if (listView == null || okButton == null || okButton.Disabled)
            {
                AppsLogger.Log("listView is null or selectAllBtn is disabled");
                return;
            }

            ListVBridge lb = this.listView?.GetBridge() as ListVBridge;
            if(lb == null)
            {
                return;
            }
            AppsLogger.Log("bridge.GetItemCount(0)  = " + lb.GetItemCount(0));
            for (var i = 0; i < lb.GetItemCount(0); i++)
            {
                ListItemModel model = lb.GetData(0, i) as ListItemModel;
                if(model == null)
                {
                    AppsLogger.Log("model is null, itemIndex :" + i);
                    continue;
                }

                AppsLogger.Log(i + ",mode.title = " + model.MainText);
                // The current label decides the direction: "deselect all" unchecks every item,
                // otherwise each item with a non-zero CustomSize is checked.
                string text = basePopup.GetButtonText(0);
                if (text != null && text.Equals(StoreResources.GetText("COM_SID_DESELECT_ALL_KR_CANCEL_ALL")))
                {
                    model.CustomChecked = false;
                }
                else
                {
                    model.CustomChecked = model.CustomSize == 0 ? false : true;
                }
                // Only checked models add to the totals; e.g. 5 items with 1 of size 0 gives
                // selectAppNums 4 after select-all.
                if(model.CustomChecked)
                {
                    selectAppSize += long.Parse(AppModelContainer.GetAppModel(model.Id).app_size, CultureInfo.InvariantCulture);
                    selectAppNums ++;
                }
                // Views that are not loaded are skipped; their models are still updated, and
                // disabled views keep their visual state.
                DeleteAppsItemView item = listView.GetLoadedItemView(0, i) as DeleteAppsItemView;
                if (item != null)
                {
                    if(!item.Disabled)
                        item.Checked = model.CustomChecked;
                }
            }

            this.UpdateButtonAndAppInfoState();
            AppsKPILogger.AddEventLog("DELETESELECTALL");
        }

        private void OnDeleteBtnClicked()
        {
            AppsLogger.Log("");
            ButtonBasicText okButton = basePopup.GetElement("Button" + 2) as ButtonBasicText;
            if (listView == null || okButton == null || okButton.Disabled)
            {
                AppsLogger.Log("listView is null or deleteBtn is disabled");
                return;
            }

            // Gathers the IDs of checked models in group 0 in list order; the delete button stays
            // disabled while nothing is selected.
            deleteAppIDList.Clear();
            ListVBridge lb = this.listView?.GetBridge() as ListVBridge;
            if(lb == null)
            {
                return;
            }
            for (int i = 0; i < lb.GetItemCount(0); i++)
            {
                ListItemModel model = lb.GetData(0, i) as ListItemModel;
                if(model == null)
                    continue;
                if (model.CustomChecked)
                {
                    AppsLogger.Log("appId = " + model.Id);
                    deleteAppIDList.Add(model.Id);
                }
            }

            JsonData logData = new JsonData();
            logData["appid"] = this.appId;
            logData["appsize"] = ConvertFunction.FormatSize(this.appSize);
            logData["delete_sum"] = deleteAppIDList.Count.ToString();
            AppsKPILogger.AddEventLog("DELETEDELETE", logData);

            AppsLogger.Log("delete App?");

            // Builds {"app_list":[{"app_id":...}, ...]}; one entry goes to the single-app
            // uninstall, any other count to the multi-app call.
            JsonData array = new JsonData();
            array["app_list"] = new JsonData();
            array["app_list"].SetJsonType(JsonType.Array);

            for (int i = 0; i < deleteAppIDList.Count; i++)
            {
                JsonData item = new JsonData();
                item["app_id"] = deleteAppIDList[i];
                array["app_list"].Add(item);
            }

            int count = array["app_list"].Count;
            AppsLogger.Log("count = " + count);
            if (count == 1)
            {
                UninstallMgr.UninstallApp(array["app_list"][0]["app_id"].ToString());
            }
            else
            {
                UninstallMgr.MultiUninstallApps(array["app_list"]);
            }

            // The popup is torn down before navigating back, so its handlers are gone by the time
            // the previous view returns.
            this.HideView();
            Router.GetInstance().Back();
        }

        private void OnCancelBtnClicked()
        {
            AppsLogger.Log("");
            Router.GetInstance().Back();

            JsonData logData = new JsonData();
            logData["appid"] = this.appId;
            // Unlike the delete log, which uses FormatSize, the cancel log formats appSize with
            // ConvertSize and explicit options.
            logData["appsize"] = ConvertFunction.ConvertSize(this.appSize, "", "", false, false);
            AppsKPILogger.AddEventLog("DELETECANCEL", logData);
        }

        /// <summary>
        /// Single refresh point after any selection or device change: button states first, then the
        /// summary, then the install verdict for the chosen device.
        /// </summary>
        private void UpdateButtonAndAppInfoState()
        {
            AppsLogger.Log("");
            UpdateSelectAllButton();
            UpdateDeleteBtDimState();

            UpdateSelectAppInfo();

            // A value of -1 (no device picked yet) is treated as device 0.
            int curFocusItemIndex = (this.dropDownSelectedItemIndex < 0) ? 0 : this.dropDownSelectedItemIndex;
            this.ResetInstallInfo(curFocusItemIndex);
        }

        private void UpdateSelectAllButton()
        {
            AppsLogger.Log(" ");
            if (this.listView == null)
            {
                return;
            }

            ListVBridge lb = this.listView?.GetBridge() as ListVBridge;
            if(lb == null)
            {
                return;
            }

            // Dimmed items are counted only for the first device (index 0 or none picked); for
            // others all items count as selectable.
            int curDimApps = this.dropDownSelectedItemIndex <= 0 ? this.dimAppNums : 0;
            int totalApps = lb.GetItemCount(0);
            AppsLogger.Log("totalApps: " + totalApps + " ,dimApps: " + curDimApps);
            AppsLogger.Log("selectAppNums: " + this.selectAppNums);

            ButtonBasicText okButton = basePopup.GetElement("Button" + 1) as ButtonBasicText;
            if (okButton != null)
            {
                // Select-all is disabled when every item is dimmed; e.g. 4 items with 4 dim.
                okButton.Disabled = totalApps == curDimApps ? true : false;
            }

            // The label flips to "deselect all" once every selectable item is checked; e.g. 10
            // items, 3 dim and 7 selected.
            if (this.selectAppNums > 0 && this.selectAppNums == (totalApps - curDimApps))
            {
                AppsLogger.Log("change to deSelect: ");
                this.basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_DESELECT_ALL_KR_CANCEL_ALL"));
            }
            else
            {
                AppsLogger.Log("change to Select: ");
                this.basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_SELECT_ALL"));
            }
        }

        private void UpdateDeleteBtDimState()
        {
            AppsLogger.Log(" ");
            ButtonBasicText okButton = basePopup.GetElement("Button" + 2) as ButtonBasicText;
            if (okButton != null)
            {
                // Delete is enabled only while at least one app is selected.
                okButton.Disabled = this.selectAppNums > 0 ? false : true;
            }
        }

        private void UpdateSelectAppInfo()
        {
            AppsLogger.Log(" ");
            if (null != selectAppTitleT && null != selectAppSizeT)
            {
                selectAppTitleT.Text = this.selectAppNums.ToString() + " " + StoreResources.GetText("COM_TV_APP") + " " + StoreResources.GetText("COM_TV_SID_SELECTED");
                // A zero total is shown as "0" plus the KB unit; any other total goes through
                // ConvertSize.
                selectAppSizeT.Text = StoreResources.GetText("COM_TV_SID_TOTAL") + " " + (this.selectAppSize == 0 ? "0" + StoreResources.GetText("SID_KB") : ConvertFunction.ConvertSize(this.selectAppSize.ToString()));
            }
        }

        /// <summary>
        /// On timeout the dim overlay is removed and the router goes back; returning false ends the
        /// tick.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");
            DimView.Instance.DestroyDim();
            Router.GetInstance().Back();
            return false;
        }

        /// <summary>
        /// Only click events are acted on; the index follows the button order set in
        /// RenderButtonView.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log(e.EventType.ToString() ?? "");
            if (e.EventType == PopupBase.EventTypes.EVENT_BUTTON_CLICKED)
            {
                AppsLogger.Log("buttonIndex :" + e.ButtonIndex);
                switch (e.ButtonIndex)
                {
                    case 0:
                        this.OnSelAllBtnClicked();
                        break;
                    case 1:
                        this.OnDeleteBtnClicked();
                        break;
                    case 2:
                        this.OnCancelBtnClicked();
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("FromIndex: " + args.ButtonIndex);
        }

         /// <summary>
         /// Focus goes to the list when it is shown, else to the drop-down when the empty text is
         /// shown; otherwise nothing happens.
         /// </summary>
         protected override void OnFocusCustomerComponent(object sender, View.KeyEventArgs e)
        {
            AppsLogger.Log("");
            if (listView != null && listView.IsOnWindow)
                StoreFocusController.SetListFocus(listView, 0, 0);
            else if(noContentText != null && noContentText.IsOnWindow)
                StoreFocusController.SetFocus(dropDownButton);

        }

        /// <summary>
        /// Shows the list when the view model has data, else the "no content" text; each is removed
        /// from the layout before the other is added.
        /// </summary>
        private void UpdateCustomerLayout(object obj)
        {
            if (viewModel == null)
            {
                return;
            }

            AppsLogger.Log("viewModel.DataList.Count :" + viewModel.DataList.Count);
            // The list is re-rendered, refilled from DataList and rebound so it reflects data
            // loaded for the newly chosen device.
            if (viewModel.DataList.Count > 0)
            {
                if (null != noContentText)
                {
                    noContentText.Hide();
                    customerLayout.Remove(noContentText);
                }

                RenderListView();
                if (null != listView)
                {
                    (listView.GetBridge() as ListVBridge)?.ResetData(viewModel.DataList);

                    listView.UnBindProperty(ListVEx.BindPropertyType.DATA_LIST);
                    listView.BindProperty(ListVEx.BindPropertyType.DATA_LIST, viewModel, "DataList");
                    // Lowered so the drop-down row and its option popup stay above the list.
                    listView.LowerToBottom();
                }
            }
            else
            {
                if (null != listView)
                {
                    listView.Hide();
                    customerLayout.Remove(listView);
                }

                this.RenderNoContentLayout();
                if(noContentText != null)
                {
                    noContentText.LowerToBottom();
                }
            }
        }

        /// <summary>
        /// Created once and reused; it copies the list's size and position so it sits where the
        /// list was.
        /// </summary>
        private void RenderNoContentLayout()
        {
            AppsLogger.Log("");
            if (null == noContentText)
            {
                AppsLogger.Log("no device text already shows");
                noContentText = new TextBox("C_TextBoxMultiLine_01");
                noContentText.Text = StoreResources.GetText("TV_SID_NO_CONTENT_FOUND");
                // Reads geometry from listView, so the list must have been created by
                // RenderListView before the text is first built.
                noContentText.UnitSizeWidth = listView.UnitSizeWidth;
                noContentText.UnitSizeHeight = listView.UnitSizeHeight;
                noContentText.UnitPositionY = listView.UnitPositionY;
                noContentText.VerticalAlign = VerticalAlignment.Center;
                noContentText.HorizontalAlign = HorizontalAlignment.Center;
                noContentText.Name = "NoContent";
                noContentText.BackgroundColor = Color.Transparent;
            }

            if (null != noContentText)
            {
                customerLayout.Add(noContentText);
                noContentText.Show();
            }
        }
    }
}
