/*
 * Base for the horizontal list screens: it places a ListHEx list inside a bottom-aligned
 * background layout, takes its items from HorizontalListViewPresenter, and reports the user's
 * choice. The base constructor builds the views and an empty single group in dataList. A subclass
 * constructor then calls SetListData, which fills dataList[0] from items and passes it to
 * listView.CreateBridge. The list is 70 width units per item, capped at the screen width. A click
 * sends the item's "index" entry through MessagePortManager and exits the program, and Dispose
 * tears the list down and turns exit-on-voice-key back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.CNCapsule {
    internal class HorizontalListView : BaseView {
        private Layout parentView;
        private Layout bgView;
        protected ListHEx listView;
        protected List<List<object>> dataList;
        protected ArrayList items;
        readonly CommonDefine.ListType _listType;

        public HorizontalListView(Layout parentView, CommonDefine.ListType listType) {
            Logger.Log("");
            _listType = listType;
            HorizontalListViewPresenter.Instance.Init();
            // Turned off while this view exists; Dispose sets it back to true.
            ViewManager.Instance.exitOnVoiceKey = false;
            this.parentView = parentView;
            responseView = new ResponseView();

            ViewManager.Instance.InitHalfBg(57);

            // Height 57 matches the half background set up by InitHalfBg(57) just above.
            bgView = new Layout(LayoutTypes.Linear) {
                UnitSizeHeight = 57
            };
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            bgView.LayoutParam.Align = Aligns.BottomLeft;
            // Bottom padding keeps the list above the response area.
            bgView.LayoutParam.Padding.Bottom = CommonDefine.UI.RESPONSE_AREA_HEIGHT_UNIT;
            parentView.Add(bgView);

            listView = new ListHEx(_listType, "P_ListH_01");
            listView.UnitSizeHeight = 16;
            listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            listView.Padding = new Extents(22, 8, 0, 0);
            // Clipping is off and the scroll shadows and scroll bar are hidden, so the list shows
            // no scroll decoration.
            listView.ClippingEnabled = false;
            ((View)listView.GetElement("ScrollShadowLeft")).Opacity = 0;
            ((View)listView.GetElement("ScrollShadowRight")).Opacity = 0;
            ((View)listView.GetElement("ScrollBar")).Hide();

            listView.KeyEvent += ListView_KeyEvent;
            listView.ItemClickEvent += ListView_ItemClickEvent;
            bgView.Add(listView);
            
            // items is the presenter's list; subclasses read it in their SetListData overrides.
            items = HorizontalListViewPresenter.Instance.ListItems;
            dataList = new List<List<object>>();
            // One group only; all list code reads and writes dataList[0].
            dataList.Add(new List<object>());

            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }

        public override void UpdateLayout() {
            Logger.Log("");
            // Example: 5 items give 5 * 70 = 350 units, unless SCREEN_WIDTH_UNIT is smaller.
            listView.UnitSizeWidth = Math.Min(dataList[0].Count * 70, CommonDefine.UI.SCREEN_WIDTH_UNIT);
            parentView.UpdateLayout();

            // For the reset list, each layout update also calls ResetData on the list.
            if (_listType == CommonDefine.ListType.RESET) {
                listView.ResetData();
            }
            base.UpdateLayout();
        }

        private void ListView_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e) {
            Logger.Log("ItemIndex " + e.ItemIndex);
            int pageIndex, itemIndex;
            // The presenter entry is found through the focused item index; e.ItemIndex is only
            // logged.
            listView.GetFocusedItemIndex(out pageIndex, out itemIndex);

            var itemDictHBL = (Dictionary<string, string>)HorizontalListViewPresenter.Instance.ListItems[itemIndex];
            MessagePortManager.Instance.SendItemSelectedCmd(HorizontalListViewPresenter.Instance.actionId, HorizontalListViewPresenter.Instance.domain, itemDictHBL["index"]);
            skipEndTTSEvent = true;
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
        }

        private bool ListView_KeyEvent(object source, View.KeyEventArgs e) {
            Logger.Log("key " + e.Key.KeyPressedName);
            // Left or Right starts exitTimer; returning false leaves the key unconsumed, so the
            // list still moves focus.
            if (e.Key.KeyPressedName == "Left" ||
                e.Key.KeyPressedName == "Right") {
                exitTimer.Start();
            }
            return false;
        }

        protected virtual void SetListData() {
            // Subclasses must fill dataList[0] before calling this, because the bridge is built
            // from the group as it is at this point.
            listView.CreateBridge(dataList[0]);
            Logger.Log("");
        }

        public void MoveNextPage() {
            listView.MoveNextPage();
        }
        public void MovePreviousPage() {
            listView.MovePreviousPage();
        }

        public override void ShowView() {
            Logger.Log("");
            responseView?.ShowView(HorizontalListViewPresenter.Instance.response);
            MessagePortManager.Instance.SendStarTTSCmd(HorizontalListViewPresenter.Instance.response);

            // The width is computed again here because SetListData has filled the group since
            // construction.
            listView.UnitSizeWidth = Math.Min(dataList[0].Count * 70, CommonDefine.UI.SCREEN_WIDTH_UNIT);
            bgView.UpdateLayout();

            FocusManager.Instance.SetCurrentFocusView(listView);
            // Focus starts on the first item of the first page.
            listView.SetFocusTo(0, 0);            
            base.ShowView();
        }

        public override void HideView() {
            Logger.Log("");
            responseView?.HideView();
            base.HideView();
        }

        public override void Dispose() {
            Logger.Log("");
            ViewManager.Instance.exitOnVoiceKey = true;
            // Guarded because listView is set to null below, so a second call skips the list
            // teardown.
            if (listView != null) {
                bgView.Remove(listView);
                listView.KeyEvent -= ListView_KeyEvent;
                listView.ItemClickEvent -= ListView_ItemClickEvent;
                listView.Dispose();
                listView = null;
            }
            responseView?.Dispose();
            base.Dispose();
        }

        public override void Exit() {
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            base.Exit();
        }
    }
}
