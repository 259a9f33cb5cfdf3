/*
 * Shows a popup saying an automatic update could not finish for lack of storage, lists how much
 * space each storage device needs, and offers Delete App or Cancel. The base popup drives
 * rendering. RenderContentView sets the message, builds the device list into the "Custom" element
 * and hooks its Relayout, and RenderButtonView sets the two buttons. On each relayout the list is
 * resized to the custom area and the paging state is rebuilt, so Up and Down keys scroll the list
 * five items at a time. Other key-downs restart the popup timer, whose tick closes the popup.
 * HideView unhooks the handlers and disposes what the render methods created.
 */
using System;
using System.Text;
using LitJson;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Event;
using Tizen.TV.Service.CommonStore;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;

namespace Tizen.TV.Service.CommonStore
{
    internal class AutoUpdatePopupView : BasePopupView
    {
        /// <summary>
        /// Created in RenderDeviceList and disposed and nulled in HideView; the first-entry voice
        /// guide reads its DataList, so it must exist by the time ShowView calls PlayVoiceGuide.
        /// </summary>
        private ListVEx deviceList;
        private ViewInfo viewInfo;
        private ComponentBase customerCmp;
        /// <summary>
        /// Paging state rebuilt by CheckPage: currentItemIdx is the item last scrolled to,
        /// totalItemC comes from the list bridge, and totalPage is the page count for itemsPerPage
        /// items per page.
        /// </summary>
        private int currentItemIdx = 0;
        private int totalItemC = 0;
        private int totalPage = 0;
        private int currentPage = 0;
        private int itemsPerPage = 5;

        public AutoUpdatePopupView()
        {
            ViewName = "AutoUpdatePopupView";
        }

        /// <summary>
        /// The Relayout handler is removed before the custom component is disposed, so OnRelayout
        /// cannot run against a disposed list. The key handler is detached before the base hide.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("HideView");
            PopupController.NotifyPopupHide(CommonDefines.PopupType.AutoUpdatePopup);
            StopTimer();
            RemoveScrollTimer();
            CommonFunctions.ComponentDispose(deviceList);
            deviceList = null;
            if (customerCmp != null)
            {
                customerCmp.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerCmp);
                customerCmp = null;
            }
            baseBgView.KeyEvent -= OnKeyEvent;
            base.HideView(viewInfo);
        }

        /// <summary>
        /// The intro is spoken for button 0, which is the button SetFocusRule focuses first.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            PopupController.NotifyPopupShow(CommonDefines.PopupType.AutoUpdatePopup);
            this.viewInfo = viewInfo;
            base.ShowView(viewInfo);

            baseBgView.KeyEvent += OnKeyEvent;

            PlayVoiceGuide(0, true);
        }

        protected override void SetFocusRule()
        {
            AppsLogger.Log(" SetFocusRule");
            basePopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// The two strings are joined with no separator. The message element is then given the
        /// measured height for the popup content width, so the list in the custom area gets the
        /// remaining space.
        /// </summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("");
            StringBuilder msg = new StringBuilder();
            msg.Append(StoreResources.GetText("COM_TV_SID_AUTOMATIC_UPDATE_NOT_COMPLEDTED_INSUFFICIENT"));
            msg.Append(StoreResources.GetText("TV_SID_DELETE_APPS_GAMES_FREE_SOME"));
            basePopup.MessageText = msg.ToString();

            int textHeight = CommonFunctions.GetTextHeightForWidth(msg.ToString(), OSDDefines.AUTO_UPDATE_POPUP_CONTENT_W, 28);
            AppsLogger.Log(" textHeight :" + textHeight);

            basePopup.GetElement("Message").UnitSizeHeight = textHeight;
            RenderDeviceList();

            // Relayout is hooked only after the list has been added, so OnRelayout always finds
            // deviceList set while the popup is rendered.
            customerCmp = basePopup.GetElement("Custom");
            if (customerCmp != null)
            {
                customerCmp.Relayout += OnRelayout;
            }

            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        /// <summary>
        /// Copies the custom area's unit size onto the list, then calls CheckPage, so every
        /// relayout resets paging to the first page.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            FluxView flux = sender as FluxView;
            if (flux != null)
            {
                var width = flux.UnitSize.Width;
                var height = flux.UnitSize.Height;
                AppsLogger.Log("Height = " + height + ",width :" + width);
                if(deviceList != null)
                {
                    deviceList.UnitSizeWidth = width;
                    deviceList.UnitSizeHeight = height;
                    deviceList.UpdateLayout();
                }
                CheckPage();
            }
        }

        /// <summary>
        /// Besides building the list, this logs a KPI event. It records lack_memory from the first
        /// item's formatted SubText, and an empty list still logs the event with empty extra data.
        /// </summary>
        private void RenderDeviceList()
        {
            AppsLogger.Log("");
            deviceList = new ListVEx(CommonDefines.ListType.eListAutoUpdate, "P_ListV_01");
            AppsLogger.Log("deviceList: " + deviceList);
            deviceList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            deviceList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            deviceList.DataList = AutoUpdateViewModel.CreateDataList();
            deviceList.Name = "AutoUpdatePopupView.DeviceList";
            deviceList.CreateBridge("AutoUpdatePopupView.DeviceList", 0);

            basePopup.AddToCustom(deviceList);
            deviceList.UpdateLayout();

            JsonData extraInfoData = new JsonData();
            if(deviceList.DataList.Count > 0)
            {
                var firstItem = deviceList.DataList[0] as ListItemModel;
                if (firstItem != null)
                {
                    extraInfoData["lack_memory"] = ConvertFunction.FormatSize(firstItem.SubText);
                }
            }
            AppsKPILogger.AddEventLog("P06_AUTOUPDATEFAIL", extraInfoData);

        }

        /// <summary>
        /// Button indices here must match OnPopupButtonClicked: 0 deletes, 1 cancels.
        /// </summary>
        protected override void RenderButtonView()
        {
            AppsLogger.Log("");
            basePopup.ButtonCount = 2;
            basePopup.SetButtonText(0, StoreResources.GetText("TV_SID_DELETE_APP"));
            basePopup.SetButtonText(1, StoreResources.GetText("COM_SID_CANCEL"));
        }

        /// <summary>
        /// Back closes this popup before the delete popup opens with the stored last focus.
        /// </summary>
        private void OnDeleteBtnClicked()
        {
            Router.GetInstance().Back();
            PopupController.ShowPopup(CommonDefines.PopupType.DeletePopup, para.LastFocusV);
            AppsKPILogger.AddEventLog("UPDATEDELETEAPPS", null);
        }

        private void OnCancelBtnClicked()
        {
            Router.GetInstance().Back();
            AppsKPILogger.AddEventLog("UPDATECANCEL", null);
        }

        /// <summary>
        /// Only Clicked events act; any other index or event type is ignored.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("");
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (e.ButtonIndex == 0)
                {
                    AppsLogger.Log("HidePopup");
                    OnDeleteBtnClicked();
                }
                else if (e.ButtonIndex == 1)
                {
                    AppsLogger.Log("");
                    OnCancelBtnClicked();
                }
            }
        }

        /// <summary>
        /// Negative indices are skipped, so focus leaving the buttons speaks nothing.
        /// </summary>
        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("ButtonIndex: " + args.ButtonIndex);
            if (args.ButtonIndex >= 0)
            {
                PlayVoiceGuide(args.ButtonIndex);
            }
        }

        /// <summary>
        /// Does nothing unless TTS is on. On first entry it speaks, for example, "title,
        /// message,Name:size needed, …" and then the focused button text followed by the button
        /// word. A "tv" entry is replaced by the internal-memory label. If any list item is not a
        /// ListItemModel, the method returns without speaking at all.
        /// </summary>
        private void PlayVoiceGuide(int btnIndex, bool bFirstEnter = false)
        {
            if(!DeviceInfo.Instance.TTSOn)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            if (bFirstEnter)
            {
                sb.Clear().Append(StoreResources.GetText("COM_AUTO_UPDATE")).Append(", ")
                   .Append(basePopup.MessageText).Append(",");
                if (deviceList.DataList.Count > 0)
                {
                    AppsLogger.Log("deviceList.DataList.Count: " + deviceList.DataList.Count);
                    for(int i = 0; i < deviceList.DataList.Count; i++)
                    {
                        var item = deviceList.DataList[i] as ListItemModel;
                        if (item == null)
                        {
                            return;
                        }
                        var Name = item.MainText;
                        if (item.MainText.Equals("tv"))
                        {
                            Name = StoreResources.GetText("BDP_SID_POPUP_DEPTH2_INTERNAL_FLASH_MEMORY_TEXT");
                        }

                        sb.Append(Name).Append(":").Append(ConvertFunction.FormatSize(item.SubText)).Append(" ").Append(StoreResources.GetText("COM_TV_SID_NEEDED")).Append(", ");
                    }
                }
            }
            else
            {
                sb.Clear();
            }
            sb.Append(basePopup.GetButtonText(btnIndex)).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
            VoiceGuideMgr.Instance.VoiceGuide(sb.ToString());
        }

        /// <summary>
        /// Removes the dim layer, then navigates back to close the popup.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");
            DimView.Instance.DestroyDim();
            Router.GetInstance().Back();
            return false;
        }

        /// <summary>
        /// Acts only on key-down. Back closes the popup before the timer is restarted. Down and Up
        /// are consumed after the restart. Any other key only restarts the timer and returns false,
        /// so it is not consumed.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("OnKeyPressed(), keyName = " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    Router.GetInstance().Back();
                    return true;
                }

                StartTimer(60000);

                if (e.Key.KeyPressedName.Equals("Down"))
                {
                    RollDown();
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("Up"))
                {
                    RollUp();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the item count of group 0 from the bridge. If the list or bridge is missing,
        /// totalItemC keeps its previous value, while the index and page counters are always
        /// zeroed.
        /// </summary>
        private void Init()
        {
            if (deviceList != null)
            {
                var bridge = deviceList.GetBridge() as ListVBridge;
                if (bridge != null)
                {
                    totalItemC = bridge.GetItemCount(0);
                    AppsLogger.Log("totalItemC: " + totalItemC);
                }
            }
            currentItemIdx = 0;
            currentPage = 0;
            totalPage = 0;
        }

        /// <summary>
        /// Counts pages by stepping five items at a time from index 0. With 12 items, indices 0, 5
        /// and 10 give 3 pages. With 0 items the result is 0 pages, so RollDown never moves.
        /// </summary>
        private void CheckPage()
        {
            Init();
            for (int index = currentItemIdx; index < totalItemC; index += itemsPerPage)
            {
                totalPage++;
            }
            AppsLogger.Log("totalPage: " + totalPage);
            currentPage = 0;
        }

        /// <summary>
        /// Advances while currentPage is below totalPage and clamps an index past the end to the
        /// last item. With 12 items and 3 pages, repeated Down moves the index 0→5→10, and then 15
        /// exceeds 12, so it clamps to 11 on page 3.
        /// </summary>
        private void RollDown()
        {
            if (currentPage < totalPage)
            {
                currentPage++;
                var idx = currentItemIdx + itemsPerPage;
                currentItemIdx = idx > totalItemC ? totalItemC - 1 : idx;
                AppsLogger.Log("currentItemIdx: " + currentItemIdx);

                deviceList.ScrollTo(0, currentItemIdx);
            }
        }
        /// <summary>
        /// Steps back five items and clamps at 0. From index 11 on page 3, Up gives 6, then 1, then
        /// 0 on page 0, so the return path does not retrace the indices used going down.
        /// </summary>
        private void RollUp()
        {
            if (currentPage > 0)
            {
                currentPage --;
                var idx = currentItemIdx - itemsPerPage;
                currentItemIdx = idx < 0?0: idx;
                AppsLogger.Log("currentItemIdx: " + currentItemIdx);

                deviceList.ScrollTo(0, currentItemIdx);
            }
        }

        /// <summary>
        /// List row for one storage device: it fills the list width, has a fixed height, keeps the
        /// second subtext hidden and can take focus.
        /// </summary>
        public class ListItemView : TextTileSingleLine
        {
            public ListItemView() : base("C_TextTileSingleLine_02", true)
            {
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                UnitSizeHeight = OSDDefines.AUTO_UPDATE_POPUP_LIST_ITEM_H;
                GetElement("SubText1").Hide();

                Focusable = true;
            }

            /// <summary>
            /// Builds "Name :size needed". Data that is not a ListItemModel leaves the previous
            /// text in place. An empty MainText drops the label, and an empty SubText drops the
            /// size part.
            /// </summary>
            public void LoadItem(object data)
            {
                AppsLogger.Log("LoadItem");
                ListItemModel item = data as ListItemModel;
                if (item == null)
                {
                    return;
                }

                GetElement("MainImage")?.Hide();

                StringBuilder sb = new StringBuilder();
                String Name = "";
                if (item.MainText != null && item.MainText.Length > 0)
                {
                    Name = item.MainText;
                    if (item.MainText.Equals("tv"))
                    {
                        Name = StoreResources.GetText("BDP_SID_POPUP_DEPTH2_INTERNAL_FLASH_MEMORY_TEXT");
                    }
                    sb.Append(Name).Append(" :");
                }
                if (item.SubText != null && item.SubText.Length > 0)
                {
                    sb.Append(ConvertFunction.FormatSize(item.SubText)).Append(" ").Append(StoreResources.GetText("COM_TV_SID_NEEDED"));
                }

                MainText = sb.ToString();
            }

            /// <summary>
            /// Disposes the row itself, so a row must not be reused after it is unloaded.
            /// </summary>
            public void UnloadItem()
            {
                Dispose();
            }
        }

    }
}
