/*
 * Shows a popup that lists storage entries so the user can pick where to install the app described
 * by a DetailModel. The constructor gets the view model and asks it for the storages. ShowView
 * reads the DetailModel from para.Model, then attaches the key handler and the list-update
 * listener. RenderContentView builds a row with the app's title and needed size above a list whose
 * rows are UsbListItemView. Choosing an enabled row starts the install to that row's path and
 * navigates back. EVENT_UPDATE_USB_INSTALL_POPUP_LIST events refill the list and toggle a "no
 * storage" message, and HideView detaches and disposes everything it built.
 */
using System;
using System.Globalization;
using System.Text;
using SAF = Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Flux.SAF;
using StoreBeforeLaunch = Tizen.TV.Service.Flux.StoreBeforeLaunch;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.Constants;
using Tizen.NUI.Accessibility;

namespace Tizen.TV.Service.CommonStore
{
    internal class UsbInstallPopupView : BasePopupView
    {
        /// <summary>
        /// One list row: MainText shows the model's Id and SubText1 shows its free space. The row
        /// is disabled when that space cannot hold the app in appDetailModel.
        /// </summary>
        public class UsbListItemView : TextTileSingleLine
        {
            /// <summary>
            /// The capacity check in LoadItem runs only while this is non-null; when it is null,
            /// Disabled is left unchanged.
            /// </summary>
            public DetailModel appDetailModel;

            public UsbListItemView() : base("C_TextTileSingleLine_03", true)
            {
                AppsLogger.Log($"UsbListItemView");
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.Matching;
                UnitSizeHeight = OSDDefines.USB_INSTALL_POPUP_LIST_ITEM_H;
                // The name and size elements share the row width in a 4:6 ratio, so the size text
                // gets the larger part.
                base.GetElement("MainText").LayoutParam.Weight = 4;
                base.GetElement("SubText1").LayoutParam.Weight = 6;
                var textElement = base.GetElement("SubText1") as TextBox;
                if (textElement != null)
                {
                    // A long size string is truncated with an ellipsis and kept right-aligned
                    // against the row's end.
                    textElement.OverflowOption = TextBox.OverFlowOptions.Ellipsis;
                    textElement.HorizontalAlign = Tizen.NUI.HorizontalAlignment.End;
                }
                Focusable = true;
            }

            public void LoadItem(object data)
            {
                AppsLogger.Log($"LoadItem");
                // Null data or data that is not a ListItemModel returns early, so the row keeps
                // whatever it showed before.
                ListItemModel model = data as ListItemModel;
                if (model is null){
                    return;
                }
                base.GetElement("MainImage")?.Hide();
                if (model is not null)
                {
                    // An empty or null Id leaves MainText unchanged rather than clearing it.
                    if (model.Id != null && model.Id.Length > 0)
                    {
                        MainText = model.Id;
                    }
                    if (model.MainText != null && model.MainText.Length > 0)
                    {
                        // MainText carries the free space as a KB count. ConvertSize formats it
                        // from the "KB" unit, and the localized "available" label is appended
                        // after a space.
                        SubText1 = ConvertFunction.ConvertSize(model.MainText, "KB", "", true, false) + " " + StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER");
                    }
                    if (appDetailModel != null)
                    {
                        // Disabled is recomputed on every load, so the same row can become enabled
                        // again if the data shows more free space.
                        Disabled = !IsMemoryAvailable(model);
                    }
                }
            }

            /// <summary>
            /// Clears the app model and disposes the row. The row is not meant to be loaded again
            /// afterwards.
            /// </summary>
            public void UnloadItem()
            {
                appDetailModel = null;
                base.Dispose();
            }

            /// <summary>
            /// Converts the free space from KB to bytes (×1024) and compares it with
            /// appDetailModel.size, which is taken as bytes. Only a strictly larger value passes.
            /// For example, MainText "2048" gives 2097152, and an app size of "2097152" returns
            /// false, so the row is disabled. Int64.Parse throws on text that is not an integer.
            /// </summary>
            private bool IsMemoryAvailable(ListItemModel model)
            {
                AppsLogger.Log($"availablesize: {model.MainText},appSize:{appDetailModel.size}");
                AppsLogger.Log($"availablesize: {(Int64.Parse(model.MainText, CultureInfo.InvariantCulture)*1024).ToString()},appSize:{Int64.Parse(appDetailModel.size, CultureInfo.InvariantCulture).ToString()}");
                //available size unit is KB
                if (Int64.Parse(model.MainText, CultureInfo.InvariantCulture) * 1024 > Int64.Parse(appDetailModel.size, CultureInfo.InvariantCulture))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Vertical container that holds the app info row and the storage list, and is added into
        /// the popup's custom area.
        /// </summary>
        private Layout customerLayout = null;
        /// <summary>
        /// Non-null only while the "no storage devices" message is on screen; ShowNoDeviceMessage
        /// uses it to avoid adding a second copy.
        /// </summary>
        private TextTileSingleLine noDeviceText = null;
        private ListVEx usbList = null;
        private UsbInstallViewModel viewModel;
        /// <summary>
        /// Set from para.Model in ShowView. The render, voice-guide and install paths read its
        /// title, size, id and icon.
        /// </summary>
        private DetailModel appModel;
        private ViewInfo viewInfo;
        private TextBox appInfo = null;
        private TextBox appSizeInfo = null;
        private Layout AppInfoLayout = null;

        /// <summary>
        /// ViewName must be set before GetViewModel because it is the lookup key. The storage query
        /// is made here, before any rendering, and RenderUSBList later builds its rows from this
        /// view model without a null check.
        /// </summary>
        public UsbInstallPopupView() : base()
        {
            ViewName = "UsbInstallPopupView";
            viewModel = ViewModelContainer.GetViewModel(ViewName, this) as UsbInstallViewModel;
            viewModel?.GetUsbStorages();
            AppsLogger.Log($"viewModel :{viewModel?.ToString()}");
        }

        /// <summary>
        /// Teardown runs in this order: the popup controller is told the popup is hiding, the event
        /// listener and timer are stopped, and then handlers are detached before each component is
        /// disposed. Fields are set to null so that late list or update callbacks hit their null
        /// guards instead of disposed objects.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("HideView");
            PopupController.NotifyPopupHide(CommonDefines.PopupType.UsbInstallPopup);
            RemoveListener();
            StopTimer();
            if (customerLayout != null)
            {
                customerLayout.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerLayout);
                customerLayout = null;
            }
            CommonFunctions.ComponentDispose(appInfo);
            appInfo = null;
            CommonFunctions.ComponentDispose(appSizeInfo);
            appSizeInfo = null;
            CommonFunctions.ComponentDispose(AppInfoLayout);
            AppInfoLayout = null;
            if (usbList != null)
            {
                usbList.ItemClickEvent -= OnItemPressed;
                usbList.ListEvent -= OnListEvent;
                CommonFunctions.ComponentDispose(usbList);
                usbList = null;
            }
            CommonFunctions.ComponentDispose(noDeviceText);
            noDeviceText = null;
            // Pairs with the subscription in ShowView so that repeated show/hide cycles do not
            // stack key handlers.
            baseBgView.KeyEvent -= KeyEventHandler;
            base.HideView(viewInfo);
        }

        /// <summary>
        /// base.ShowView runs only when para.Model is a DetailModel. The key handler, the update
        /// listener and the KPI log are attached in either case.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" ");
            PopupController.NotifyPopupShow(CommonDefines.PopupType.UsbInstallPopup,null);
            this.viewInfo = viewInfo;
            appModel = para.Model as DetailModel;
            if (appModel != null)
            {
                base.ShowView(viewInfo);
            }
            baseBgView.KeyEvent += KeyEventHandler;
            AddListener();
            AppsKPILogger.AddEventLog("P07_USBINSTALL");
        }

        private void AddListener()
        {
            // Removing before adding means a second ShowView leaves exactly one OnUpdateList
            // subscription.
            RemoveListener();
            SAF.EventMediator.On("EVENT_UPDATE_USB_INSTALL_POPUP_LIST", OnUpdateList);
        }

        private void RemoveListener()
        {
            SAF.EventMediator.Remove("EVENT_UPDATE_USB_INSTALL_POPUP_LIST", OnUpdateList);
        }
        protected override void SetFocusRule()
        {
            AppsLogger.Log(" SetFocusRule");
        }

        /// <summary>
        /// Sets the prompt text first, then builds the custom content under it.
        /// </summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("");
            basePopup.MessageText = StoreResources.GetText("COM_TV_SID_CHOOSE_STORAGE_WANT_INSTALL");
            RenderCustomerLayout();
        }

        /// <summary>
        /// The app info row is added before the list, so in this vertical layout it sits above the
        /// list. Both render helpers add into customerLayout, so it must be created first. The
        /// popup parent is relaid out once everything is attached.
        /// </summary>
        private void RenderCustomerLayout()
        {
            AppsLogger.Log("");
            customerLayout = new Layout(LayoutTypes.Vertical);
            customerLayout.WidthResizePolicy = ResizePolicyType.FillToParent;
            customerLayout.HeightResizePolicy = ResizePolicyType.FillToParent;
            customerLayout.Relayout += OnRelayout;
            customerLayout.BackgroundColor = Color.Transparent;
            customerLayout.LayoutParam.Align = Aligns.Center;
            customerLayout.LayoutParam.Padding.Left = OSDDefines.USB_INSTALL_POPUP_CUSTOM_LAYOUT_PADDING;
            customerLayout.LayoutParam.Padding.Right = OSDDefines.USB_INSTALL_POPUP_CUSTOM_LAYOUT_PADDING;
            customerLayout.LayoutParam.ItemGap = OSDDefines.USB_INSTALL_POPUP_CUSTOM_LAYOUT_ITEM_GAP;
            AppsLogger.Log($"customerLayout.UnitSizeHeight:{customerLayout.UnitSizeHeight.ToString()}");
            RenderAppInfoLayout();
            RenderUSBList();
            basePopup.AddToCustom(customerLayout);
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        /// <summary>
        /// Fires only for customerLayout, the one object subscribed. It copies the sender's current
        /// unit size onto customerLayout and sets the info row to the full width with height
        /// DELETE_APP_POPUP_SELECTAPPINFO_H. Each relayout also puts focus back on the first list
        /// item (group 0, item 0).
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            var element = sender as FluxView;
            if (element != null)
            {
                int width = element.UnitSize.Width;
                int height = element.UnitSize.Height;
                AppsLogger.Log($"width:{width.ToString()},height:{height.ToString()}");
                customerLayout.UnitSizeWidth = width;
                customerLayout.UnitSizeHeight = height;

                if (AppInfoLayout != null)
                {
                    AppInfoLayout.UnitSizeWidth = width;
                    AppInfoLayout.UnitSizeHeight = OSDDefines.DELETE_APP_POPUP_SELECTAPPINFO_H;
                    CommonFunctions.UpdateLayout(AppInfoLayout);
                }

                CommonFunctions.UpdateLayout(customerLayout);

                if (usbList != null)
                {
                    StoreFocusController.SetListFocus(usbList, 0, 0);
                }
            }
        }

        /// <summary>
        /// Horizontal row whose title and size boxes are weighted 6:4 and filled to the row's
        /// width.
        /// </summary>
        private void RenderAppInfoLayout()
        {
            AppsLogger.Log("");
            AppInfoLayout = new Layout(LayoutTypes.Horizontal);
            AppInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Matching;
            AppInfoLayout.UnitSizeHeight = OSDDefines.USB_INSTALL_POPUP_APPINFO_H;
            AppInfoLayout.LayoutParam.Rearrange = RearrangeRules.Fill;
            AppInfoLayout.Name = "AppInfoLayout";
            AppInfoLayout.LayoutParam.Padding.Top = OSDDefines.USB_INSTALL_POPUP_APPINFO_LAYOUT_PADDING_TOP;
            AppInfoLayout.LayoutParam.Padding.Left = OSDDefines.USB_INSTALL_POPUP_APPINFO_LAYOUT_PADDING_LEFT;
            AppInfoLayout.LayoutParam.Padding.Right = OSDDefines.USB_INSTALL_POPUP_APPINFO_LAYOUT_PADDING_LEFT;
            AppInfoLayout.LayoutParam.ItemGap = OSDDefines.USB_INSTALL_POPUP_APPINFO_LAYOUT_ITEM_GAP;
            RenderAppInfo();
            RenderAppSize();
            CommonFunctions.UpdateLayout(AppInfoLayout);
            customerLayout.Add(AppInfoLayout);
        }

        private void RenderAppInfo()
        {
            AppsLogger.Log("");
            appInfo = new TextBox("C_TextBoxSingleLine_01");
            appInfo.LayoutParam.Weight = 6;
            appInfo.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            appInfo.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Matching;
            // appModel is dereferenced directly, so this requires ShowView to have found a
            // DetailModel.
            appInfo.Text = appModel.title;
            appInfo.OverflowOption =  TextBox.OverFlowOptions.Cutoff;
            appInfo.PointSize = Constant.T28;
            appInfo.TextWeight = OSDDefines.FONT_TYPE_600;
            appInfo.ThemeColor["TextColor"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_INFO_1100;
            appInfo.HorizontalAlign = HorizontalAlignment.Begin;
            appInfo.Focusable = false;
            AppInfoLayout.Add(appInfo);
        }

        private void RenderAppSize()
        {
            AppsLogger.Log("");
            appSizeInfo = new TextBox("C_TextBoxSingleLine_01");
            appSizeInfo.LayoutParam.Weight = 4;
            appSizeInfo.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            appSizeInfo.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Matching;
            // Shows the app size formatted by FormatSize, followed by the localized "needed"
            // label. The same string is reused in the voice-guide text.
            appSizeInfo.Text = ConvertFunction.FormatSize(appModel.size) + " " + StoreResources.GetText("COM_TV_SID_NEEDED");
            appSizeInfo.OverflowOption =  TextBox.OverFlowOptions.Cutoff;
            // Sero mode uses the smaller T24 size so the text fits the narrower layout; otherwise
            // T28 matches the title.
            appSizeInfo.PointSize = DeviceInfo.Instance.IsSeroMode?Constant.T24:Constant.T28;
            appSizeInfo.TextWeight = OSDDefines.FONT_TYPE_600;
            appSizeInfo.ThemeColor["TextColor"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_INFO_1100;
            appSizeInfo.HorizontalAlign = HorizontalAlignment.End;
            appSizeInfo.Focusable = false;
            AppInfoLayout.Add(appSizeInfo);
        }


        /// <summary>
        /// The list takes its rows from the view model. Its bridge is given the app model so rows
        /// can compare free space against the app's size. Click and list events are hooked up after
        /// the list is placed in customerLayout, and HideView detaches both.
        /// </summary>
        private void RenderUSBList()
        {
            AppsLogger.Log("");
            usbList = new ListVEx(CommonDefines.ListType.eListUsbInstall,"P_ListV_01");
            usbList.Name="UsbInstallPopupView.UsbList";
            usbList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Matching; 
            usbList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            AppsLogger.Log($"viewModel :{viewModel?.ToString()}");
            usbList.DataList = viewModel.CreateDataList();
            usbList.CreateBridge("UsbInstallPopupView.UsbList");
            if (usbList.Bridge is not null)
            {
                usbList.Bridge.SetAppModel(appModel);
            }
            customerLayout.Add(usbList);
            usbList.ItemClickEvent += OnItemPressed;
            usbList.ListEvent += OnListEvent;
            usbList.ScrollbarGap = 4;
            // Widens the list's clipping area by fixed unit extents so that focused rows are not
            // clipped at the edges.
            usbList.ExpandingClippingArea = new ListBase.ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(1,0,1,0)
            };
            usbList.UpdateLayout();
        }

        /// <summary>
        /// Handles focus changes only. e.data is an object array whose element 1 is the focused
        /// row, and e.param[3] is the item index passed to the voice guide. A value of -1 in
        /// param[2] or param[3] skips speech.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (usbList == null)
            {
                return;
            }
            if (e.EventType == ListBase.ListEventType.Focused)
            {
                AppsLogger.Log("usbList focus change");
                UsbListItemView view = ((object[])e.data)[1] as UsbListItemView;
                if (e.param[2] != -1 && e.param[3] != -1 && view != null && e.param[2] != -1 && e.param[3] != -1)
                {
                    PlayVoiceGuide(e.param[3]);
                }
            }
        }

        /// <summary>
        /// Does nothing unless text-to-speech is on. The first focus after entering speaks the full
        /// context: install title, prompt, app name and size, the storage count substituted for
        /// {0}, and then the row text. Later focus changes speak only the row text plus "disabled"
        /// when it applies. For example, with two storages the count text is built from "2".
        /// </summary>
        private void PlayVoiceGuide(int itemIndex)
        {
            if (!DeviceInfo.Instance.TTSOn || usbList == null)
            {
                return;
            }
            UsbListItemView itemview = usbList.GetLoadedItemView(0, itemIndex) as UsbListItemView;
            if (itemview == null)
            {
                return;
            }
            string description = itemview.MainText + "," + itemview.SubText1;
            ListVBridge bridge = usbList.GetBridge() as ListVBridge;
            if (bridge==null)
            {
                return;
            }
            // The model is fetched only to confirm the row has data before adding the disabled
            // label; group index 0 is used because the list has a single group.
            ListItemModel model = bridge.GetData(0, itemIndex) as ListItemModel;
            string disableText = "";
            if (model is not null && itemview.Disabled)
            {
                disableText = StoreResources.GetText("TV_SID_DISABLED");
            }
            StringBuilder title = new StringBuilder();
            string widgetMessage = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", viewModel.DataList.Count.ToString());
            string appMessage = appModel.title + "," + ConvertFunction.FormatSize(appModel.size) + " " + StoreResources.GetText("COM_TV_SID_NEEDED");
            title.Append(StoreResources.GetText("COM_SID_INSTALL")).Append(", ").Append(StoreResources.GetText("COM_TV_SID_CHOOSE_STORAGE_WANT_INSTALL")).Append(", ");
            title.Append(appMessage).Append(",").Append(widgetMessage).Append(",");
            title.Append(description).Append(",").Append(disableText);

            StringBuilder focusMessage = new StringBuilder();
            focusMessage.Append(description).Append(",").Append(disableText);
            // isFirstEntered is cleared on first use, so the long announcement is spoken once per
            // entry.
            if (isFirstEntered)
            {
                isFirstEntered = false;
                VoiceGuideMgr.Instance.VoiceGuide(title.ToString());
                return;
            }
            VoiceGuideMgr.Instance.VoiceGuide(focusMessage.ToString());
        }

        /// <summary>
        /// Pressing a missing or disabled row is ignored. Otherwise the row model's SubText is used
        /// as the install path. The install is started with the app's id, title and big-icon URL
        /// before Router.Back closes the popup.
        /// </summary>
        private void OnItemPressed(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log($"groupIndex :{e.GroupIndex.ToString()},itemIndex:{e.ItemIndex.ToString()}");
            UsbListItemView itempress = usbList.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as UsbListItemView;
            if (itempress == null || itempress.Disabled)
            {
                AppsLogger.Log($"itemView is null or this item is disabled");
                return;
            }
            ListVBridge bridge = usbList.GetBridge() as ListVBridge;
            if (bridge is not null)
            {
                ListItemModel model = bridge.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
                if (model is not null)
                {
                    string path = (model as ListItemModel).SubText;
                    AppsLogger.Log($"path :{path}");
                    string iconpath = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailBigIcon, appModel?.icon);
                    InstallWrapper.InstallApp(appModel?.id, path, false, false, appModel?.title, iconpath);
                    Router.GetInstance().Back();
                    AppsKPILogger.AddEventLog("INSTALLCHOOSEDEVICE");
                }
            }
        }

        /// <summary>
        /// obj must be a bool (the cast throws otherwise), where true means no storage is
        /// available. The list data is reset from the view model first. When true, the message is
        /// shown and focus moves to the popup itself; when false, the message is removed.
        /// </summary>
        private void OnUpdateList(object obj)
        {
            AppsLogger.Log($"obj = {(bool)obj}");
            usbList?.Bridge?.ResetData(viewModel.DataList);
            if ((bool)obj)
            {
                ShowNoDeviceMessage();
                StoreFocusController.SetFocus(basePopup);
            }
            else
            {
                HideNoDeviceMessage();
            }
        }

        void ShowNoDeviceMessage()
        {
            AppsLogger.Log("");
            // Guards against adding a second message when consecutive updates both report no
            // devices.
            if (noDeviceText != null)
            {
                AppsLogger.Log("no device text already shows");
                return;
            }
            // Row fields are set up here, and the row is then appended to the popup's custom area
            // next to customerLayout.
            noDeviceText = new TextTileSingleLine("C_TextTileSingleLine_01", true);
            noDeviceText.MainText = StoreResources.GetText("COM_TV_SID_NO_STORAGE_DEVICES_FOUND");
            noDeviceText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Matching;
            noDeviceText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Matching;
            noDeviceText.GetElement("MainImage")?.Hide();
            basePopup.AddToCustom(noDeviceText);
        }

        void HideNoDeviceMessage()
        {
            AppsLogger.Log("");
            // The field is set to null so the next ShowNoDeviceMessage creates a fresh message.
            CommonFunctions.ComponentDispose(noDeviceText);
            noDeviceText = null;
        }

        /// <summary>
        /// Shows one button, Cancel, at index 0; OnPopupButtonClicked relies on that index.
        /// </summary>
        protected override void RenderButtonView()
        {
            AppsLogger.Log(" RenderButtonView");
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_CANCEL"));
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("");
            // Only a Pressed event on button 0 closes the popup, and the cancel is logged for KPI.
            if (e.EventType == PopupBase.EventTypes.Pressed && e.ButtonIndex == 0)
            {
                AppsLogger.Log("HidePopup");
                Router.GetInstance().Back();
                AppsKPILogger.AddEventLog("INSTALLCANCEL");
            }
        }

        protected override void OnFocusCustomerComponent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Moving into the custom area puts focus on the list's first row, the same target
            // OnRelayout uses.
            StoreFocusController.SetListFocus(usbList, 0, 0);
        }

        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log($"args:{args.ToString()}");
            //play voice guide
            if (args.ButtonIndex>=0 && DeviceInfo.Instance.TTSOn)
            {
                StringBuilder description = new StringBuilder();
                description.Append(basePopup.GetButtonText(args.ButtonIndex)).Append(",")
                            .Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(description.ToString());
            }
        }
        /// <summary>
        /// When the popup timer fires, the dim layer is removed first and the popup then navigates
        /// back; the method returns false.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");
            DimView.Instance.DestroyDim();
            Router.GetInstance().Back();
            return false;
        }
    }
}
