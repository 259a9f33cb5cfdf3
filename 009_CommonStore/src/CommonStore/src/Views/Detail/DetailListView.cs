/*
 * Builds and drives the two horizontal lists on an app's detail page: a screenshot strip and a
 * related-apps strip, both held in a linear layout inside a scroll view supplied by the caller.
 * RenderView must run first. It fetches the DetailViewModel for the app ID, creates the layout,
 * then creates each list with a ListHBridge over the view model's nested data lists. ShowView,
 * HideView and DestroyView then show, hide or tear down those same fields, and DestroyView
 * detaches handlers before it disposes anything. When TTS is on, focus events build voice-guide
 * text, and the shared viewName field tells a move into a list from a move within it. Return-key
 * releases and Execute clicks both route through DoClickAction, and the nested item-view classes
 * draw one tile per entry and swap thumbnails on memory events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

using LitJson;

using ScrollView = Tizen.TV.FLUX.Component.ScrollView;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Comment for DetailListView
    /// </summary>
    internal class DetailListView
    {
        /// <summary>
        /// Related-apps list. It stays null when the view model has no related apps, so
        /// DestroyView, HideView and OnRelatedListEvent check it for null before use.
        /// </summary>
        private ListHEx detailListHView;
        /// <summary>
        /// Screenshot list. RenderScreenshotList creates it whenever RenderView finds a model, even
        /// if there are no screenshots.
        /// </summary>
        private ListHEx screenshotList;
        /// <summary>
        /// Scroll view passed into RenderView. This class does not create it, but DestroyView still
        /// disposes it and clears the field.
        /// </summary>
        private ScrollView scrollView;
        private Layout scrollBgLayout;
        /// <summary>
        /// View model for the app currently shown. RenderView sets it and ShowView replaces it, and
        /// the click and TTS paths read its model and collections.
        /// </summary>
        private DetailViewModel detailViewModel;

        /// <summary>
        /// Data handed to the screenshot bridge. RenderScreenshotList replaces it with the view
        /// model's list, so the initial empty list is used only before rendering.
        /// </summary>
        private List<List<object>> dataListScreenShot = new List<List<object>>();
        private List<List<object>> dataListReleatedApp = new List<List<object>>();

        /// <summary>
        /// Holds the text before the first comma in the last focused item's Name, which
        /// IsTheSameView compares to see whether focus stayed in one list. Leaving a list or
        /// clicking an item sets it to "leave", so the next focus always counts as a new entry and
        /// gets the full announcement.
        /// </summary>
        private string viewName = "detail";
        /// <summary>
        /// Comment for constructor
        /// </summary>
        public DetailListView()
        {

        }

        /// <summary>
        /// Comment for DetailList
        /// </summary>
        public ListHEx DetailList
        {
            get { return detailListHView; }
        }

        /// <summary>
        /// Comment for ScreenshotList
        /// </summary>
        public ListHEx ScreenshotList
        {
            get { return screenshotList; }
        }

        /// <summary>
        /// Comment for ScrollView
        /// </summary>
        public ScrollView ScrollView
        {
            get { return scrollView; }
        }

        /// <summary>
        /// Comment for DetailListView RenderView
        /// </summary>
        /// <param name ="scrollView"></param>
        /// <param name = "appID"></param>
        public void RenderView(ScrollView scrollView, string appID)
        {
            AppsLogger.Log(" RenderView");
            // Looks up the view model keyed by the app ID. If the container returns another type,
            // the as-cast yields null and nothing below is built.
            this.detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as
                    DetailViewModel;
            this.scrollView = scrollView;
            // The order matters. The background layout must exist before either list adds itself
            // to it, and the screenshot list is added first, so it comes before the related list
            // in the layout's child order.
            if (this.detailViewModel != null && this.detailViewModel.model != null)
            {
                RenderScrollBG();
                RenderScreenshotList();
                RenderReleatedList();
            }
        }

        /// <summary>
        /// Comment for DetailListView ShowView
        /// </summary>
        public void ShowView(string appID)
        {
            AppsLogger.Log("[DetailListView] ShowView");

            // The view model is swapped only when one already exists and the requested app
            // differs. RebindModel then pushes the new data into the existing bridges instead of
            // rebuilding the lists.
            if (this.detailViewModel != null && appID != detailViewModel.AppID)
            {
                detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID)
                                                        as DetailViewModel;
                if (detailViewModel != null)
                {
                    AppsLogger.Log("ShowView: detailViewModel AppID = " + detailViewModel.AppID);
                    this.RebindModel();
                }
            }

            // RenderView must have run first, because scrollView and screenshotList are used here
            // without null checks.
            this.scrollView.Show();

            // HideView detaches the related list from the layout, so it is re-added before being
            // shown. If the list was never built, RenderReleatedList tries to build it and does
            // nothing when the model has no related apps.
            if (this.detailListHView != null && detailViewModel?.DataList_Related.Count > 0)
            {
                scrollBgLayout.Add(detailListHView);
                this.detailListHView.Show();
            }
            else
            {
                this.RenderReleatedList();
            }

            this.screenshotList.Show();
            AppsLogger.Log(" [DetailListView] ShowView end");
        }

        /// <summary>
        /// Comment for DetailListView HideView
        /// </summary>
        /// <param name = "viewInfo"></param>
        public void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" HideView");
            // The related list is both hidden and removed from scrollBgLayout, which is why
            // ShowView adds it back. The screenshot list is only hidden and stays attached.
            if (this.detailListHView != null)
            {
                this.detailListHView.Hide();
                this.scrollBgLayout.Remove(detailListHView);
            }

            if (this.screenshotList != null)
            {
                this.screenshotList.Hide();
            }

            if (this.scrollView != null)
            {
                this.scrollView.Hide();
            }

            AppsLogger.Log(" HideView end");
        }

        /// <summary>
        /// Comment for DetailListView DestroyView
        /// </summary>
        /// <param name = "viewInfo"></param>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" DestroyView");
            // The ListEvent, KeyEvent and ItemClickEvent handlers are removed before disposal, so
            // the disposed list no longer calls into this object. Clearing each field lets a later
            // HideView or DestroyView skip it.
            if (this.detailListHView != null)
            {
                this.detailListHView.ListEvent -= OnRelatedListEvent;
                this.detailListHView.KeyEvent -= OnKeyPressEvent;
                this.detailListHView.ItemClickEvent -= OnListItemClickEvent;

                CommonFunctions.ComponentDispose(this.detailListHView);
                this.detailListHView = null;
            }

            if (this.screenshotList != null)
            {
                this.screenshotList.ListEvent -= OnScreenListEvent;
                this.screenshotList.KeyEvent -= OnKeyPressEvent;
                this.screenshotList.ItemClickEvent -= OnListItemClickEvent;
                CommonFunctions.ComponentDispose(this.screenshotList);
                this.screenshotList = null;
            }
            // The lists are disposed before their containers. The scroll view and background
            // layout go last, and each field is nulled.
            if (this.scrollView != null)
            {
                CommonFunctions.ComponentDispose(this.scrollView);
                this.scrollView = null;
            }
            if (this.scrollBgLayout != null)
            {
                CommonFunctions.ComponentDispose(this.scrollBgLayout);
                this.scrollBgLayout = null;
            }
        }

        private void RenderScrollBG()
        {
            AppsLogger.Log("RenderScollBG");
            // Container for both lists. Its width follows the SameWithOther policy, its height
            // fills the parent, and the 8-unit bottom padding leaves space under the last list.
            this.scrollBgLayout = new Layout(LayoutTypes.Linear);
            this.scrollBgLayout.Name = "detailScrollBgLayout";
            this.scrollBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SameWithOther;
            this.scrollBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.scrollBgLayout.LayoutParam.Align = Aligns.Top;
            this.scrollBgLayout.LayoutParam.Padding.Bottom = 8;

            // scrollBgLayout will be added to the DetailView.
            this.scrollView.Add(this.scrollBgLayout);
        }

        private void RenderScreenshotList()
        {
            AppsLogger.Log(" RenderScreenshotList");
            // Uses the screenshot linear type and the "P_ListH_02" style. The fixed unit height
            // and padding here are the same as in the related list, so the two strips line up.
            this.screenshotList = new ListHEx(CommonDefines.LinearType.eLinearDetailScreenShot,
                                              "P_ListH_02");
            this.screenshotList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SameWithOther;
            this.screenshotList.UnitSizeHeight = OSDDefines.DETAIL_LIST_H;
            this.screenshotList.Padding = new Extents((ushort)OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                                                      (ushort)OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                                                      (ushort)OSDDefines.DETAIL_LIST_PADDING_TOP,
                                                      (ushort)0);
            this.screenshotList.ColumnGap = 2;
            // The key and click handlers are shared with the related list. They tell the lists
            // apart only by Name, inside DoClickAction.
            this.screenshotList.KeyEvent += OnKeyPressEvent;
            this.screenshotList.ItemClickEvent += OnListItemClickEvent;
            this.screenshotList.ListEvent += OnScreenListEvent;
            // DoClickAction matches this Name to route clicks, so it must keep the same value as
            // the case label there and as the last bridge argument below.
            this.screenshotList.Name = "DetailView.ScreenList";
            // The bridge is built from the view model's screenshot data. The arguments are the
            // list type, the localized section title, a 0 and the same list name.
            dataListScreenShot = this.detailViewModel.GetDataListOfScreenShot();

            AppsLogger.Log("set bridge");
            Bridge bridge = new ListHBridge(this.dataListScreenShot,
                                            CommonDefines.LinearType.eLinearDetailScreenShot,
                                            StoreResources.GetText("COM_SID_SCREENSHOTS"),
                                            0, "DetailView.ScreenList");
            // The bridge is set before the list is attached to the layout, and UpdateLayout runs
            // last, once both data and parent are in place.
            this.screenshotList.SetBridge(bridge);
            this.scrollBgLayout.Add(this.screenshotList);
            this.screenshotList.UpdateLayout();
            AppsLogger.Log("end");
        }

        private void RenderReleatedList()
        {
            AppsLogger.Log(" RenderReleatedList");
            // The related list is created only when this returns at least one entry. With zero
            // entries detailListHView stays null, and the handlers that check it return early.
            this.dataListReleatedApp = this.detailViewModel.GetDataListOfRelatedApp();
            AppsLogger.Log("dataListReleatedApp : " + this.dataListReleatedApp.Count.ToString());
            if (this.dataListReleatedApp.Count > 0)
            {
                this.detailListHView = new ListHEx(CommonDefines.LinearType.eLinearDetail, "P_ListH_02");
                this.detailListHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SameWithOther;
                this.detailListHView.UnitSizeHeight = OSDDefines.DETAIL_LIST_H;
                this.detailListHView.Padding = new Extents((ushort)OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                                                           (ushort)OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                                                           (ushort)OSDDefines.DETAIL_LIST_PADDING_TOP,
                                                           (ushort)0);
                this.detailListHView.ColumnGap = 2;
                this.detailListHView.KeyEvent += OnKeyPressEvent;
                this.detailListHView.ItemClickEvent += OnListItemClickEvent;
                this.detailListHView.ListEvent += OnRelatedListEvent;
                // This Name is matched in DoClickAction, so it must stay equal to the case label
                // there and to the bridge's last argument.
                this.detailListHView.Name = "DetailView.ReleatedList";
                // Press feedback is turned on only for the related list. The screenshot list keeps
                // its default.
                this.detailListHView.PressFeedbackEnabled = true;

                AppsLogger.Log("set bridge");
                Bridge bridge = new ListHBridge(this.dataListReleatedApp,
                                                CommonDefines.LinearType.eLinearDetail,
                                                StoreResources.GetText("COM_SID_RELATED_APPS"),
                                                0, "DetailView.ReleatedList");
                this.detailListHView.SetBridge(bridge);
                this.scrollBgLayout.Add(this.detailListHView);
                this.detailListHView.UpdateLayout();
            }
            AppsLogger.Log("end");
        }


        /// <summary>
        /// Comment for OnListItemClickEvent
        /// </summary>
        /// <param name = "source"></param>
        /// <param name = "e"></param>
        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            // Only the "Execute" type runs an action, and other types are just logged. Exceptions
            // thrown by the action, including launch or navigation failures, are logged here and
            // do not propagate to the list that raised the event.
            try
            {
                AppsLogger.Log(" OnListItemClickEvent type : " + e.Type);

                if (e.Type == "Execute")
                {
                    // The sender has to be a ListHEx, because DoClickAction picks the action from
                    // the list's Name.
                    ListHEx listView = source as ListHEx;
                    if (listView == null)
                    {
                        return;
                    }

                    DoClickAction(listView, e.GroupIndex, e.ItemIndex);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// Comment for OnRelatedListEvent
        /// </summary>
        /// <param name ="sender"></param>
        /// <param name = "e"></param>
        private void OnRelatedListEvent(object sender, ListBase.ListEventArgs e)
        {
            // Builds speech for the related list when focus changes. On first entry it speaks the
            // section title, the item count and the item text; on later moves inside the list it
            // speaks only the item text.
            string voiceText = null;
            string widgetText = null;
            if (this.detailListHView == null)
            {
                return;
            }
            // While TTS is off nothing is spoken and viewName is not updated.
            if (!DeviceInfo.Instance.TTSOn)
            {
                return;
            }
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                AppsLogger.Log("RelatedList focus change");
                // e.data is treated as an object array indexed by the CURRENT_FOCUS key, and the
                // focused component comes from that slot.
                Component component = ((object[])e.data)[(int)ListBase.ListEventDataKey.CURRENT_FOCUS] as Component;
                AppsLogger.Log("currentFocus : " + component);
                // A group or item index of -1, or a null component, means focus left this list.
                // That case goes to the else branch, which marks viewName as "leave".
                if (e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX] != -1
                && e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX] != -1
                && component != null)
                {
                    //to speak item name
                    if (e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX] != -1
                    && e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX] != -1)
                    {
                        // IsTheSameView updates viewName as a side effect, so it must be called
                        // exactly once per focus change. Calling it again would report a fresh
                        // entry as the same view.
                        if (!IsTheSameView(component))
                        {
                            AppsLogger.Log(" related 11111");
                            ListHBridge bridge = this.detailListHView.GetBridge() as ListHBridge;
                            if (bridge == null)
                            {
                                return;
                            }
                            // The count is the number of items in the focused group. For example,
                            // with title T, guide text G containing {0}, four items and item text
                            // N, the speech is "T,G" with {0} replaced by 4, followed by ",N".
                            int itemCount = bridge.GetItemCount(e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX]);
                            voiceText = StoreResources.GetText("COM_SID_RELATED_APPS");
                            ListItemModel model = bridge.GetData(e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX], e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX]) as ListItemModel;
                            widgetText = model?.MainText;

                            string speakString = voiceText + ","
                                               + StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", itemCount.ToString()) + ","
                                               + widgetText;
                            VoiceGuideMgr.Instance.VoiceGuide(speakString);
                        }
                        else
                        {
                            AppsLogger.Log("related 22222");
                            ListHBridge bridge = this.detailListHView.GetBridge() as ListHBridge;
                            // When the bridge is missing, the null-conditional makes the model
                            // null, so null is passed to the voice guide instead of an item name.
                            ListItemModel model = (bridge?.GetData(e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX],
                                                           e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX])) as ListItemModel;
                            widgetText = model?.MainText;
                            VoiceGuideMgr.Instance.VoiceGuide(widgetText);
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("related 3333");
                    // After focus leaves, the next focus into any list compares unequal in
                    // IsTheSameView and gets the full introduction.
                    viewName = "leave";
                }
            }
        }

        private bool IsTheSameView(Component component)
        {
            AppsLogger.Log("component name : " + component.Name);
            // The prefix is everything before the first comma, and a name without a comma gives an
            // empty prefix. For example, a name "A,3" with viewName "leave" sets viewName to "A"
            // and returns false; a following "A,4" then returns true.
            String name = component.Name;
            String subString = "";
            if (name.Contains(","))
            {
                subString = name.Substring(0, name.IndexOf(','));
                AppsLogger.Log("subString : " + subString);
            }
            // Because viewName is overwritten here, every call with a new prefix reports false
            // once and then true for later items with the same prefix.
            if (viewName != subString)
            {
                viewName = subString;
                AppsLogger.Log("viewName : " + viewName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Comment for OnScreenListEvent
        /// </summary>
        /// <param name = "sender"></param>
        /// <param name = "e"></param>
        private void OnScreenListEvent(object sender, ListBase.ListEventArgs e)
        {
            // Works like OnRelatedListEvent, but for the screenshot list. Screenshots have no
            // names, so it speaks their 1-based position.
            AppsLogger.Log("OnScreenListEvent");
            string voiceText = null;
            string widgetText = null;
            if (this.screenshotList == null)
            {
                return;
            }
            if (!DeviceInfo.Instance.TTSOn)
            {
                return;
            }
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                AppsLogger.Log("ScreenList focus change");
                // The focused component comes from the same CURRENT_FOCUS slot of e.data as in the
                // related-list handler.
                Component currentFocus = ((object[])e.data)[(int)ListBase.ListEventDataKey.CURRENT_FOCUS] as Component;
                AppsLogger.Log("currentFocus : " + currentFocus);
                if (e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX] != -1
                && e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX] != -1
                && currentFocus != null)
                {
                    if (e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX] != -1
                    && e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX] != -1)
                    {
                        // The section title is set before the branch because both paths begin
                        // their speech with it.
                        voiceText = StoreResources.GetText("COM_SID_SCREENSHOTS");
                        if (!IsTheSameView(currentFocus))
                        {
                            AppsLogger.Log("move form different list");
                            ListHBridge bridge = this.screenshotList.GetBridge() as ListHBridge;
                            if (bridge == null)
                            {
                                return;
                            }
                            // Item count of the focused group, taken from the bridge, used in the
                            // full introduction.
                            int itemCount = bridge.GetItemCount(e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_GROUP_INDEX]);
                            // Positions are spoken 1-based. For example, item index 2 gives the
                            // title, a comma and "3".
                            widgetText = voiceText + "," + (e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX] + 1).ToString();
                            // The full introduction adds the localized "list" word after the
                            // title, then the guide text with {0} replaced by the item count, then
                            // the position.
                            string speakString = voiceText + " " + StoreResources.GetText("COM_SID_LIST") + "," + StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", itemCount.ToString()) + ","
                                               + widgetText;
                            VoiceGuideMgr.Instance.VoiceGuide(speakString);
                        }
                        else
                        {
                            AppsLogger.Log("same list");
                            widgetText = voiceText + "," + (e.param[(int)ListBase.ListEventParamKey.CURRENT_FOCUS_ITEM_INDEX] + 1).ToString();
                            VoiceGuideMgr.Instance.VoiceGuide(widgetText);
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("leave list");
                    // As in the related list, this makes the next focus into any list announce the
                    // full introduction.
                    viewName = "leave";
                }
            }
        }

        /// <summary>
        /// Comment for OnKeyPressEvent
        /// </summary>
        /// <param name = "o"></param>
        /// <param name = "e"></param>
        private bool OnKeyPressEvent(object o, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + o?.ToString());
            ListHEx listView = o as ListHEx;
            if (listView == null)
            {
                return false;
            }
            // Acts only on the key release of Return and returns true so the key is consumed. Any
            // other key, any press, or a sender that is not a ListHEx returns false and leaves the
            // event unconsumed.
            if (e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    OnListItemPressed(listView);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Comment for OnListItemPressed
        /// </summary>
        /// <param name = "listView"></param>
        private void OnListItemPressed(ListHEx listView)
        {
            AppsLogger.Log("OnListItemPressed");
            int groupIndex;
            int itemIndex;
            // The key event carries no item position, so the list's current focus is read instead.
            // Negative indices mean nothing is focused, and nothing happens.
            listView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex :" + groupIndex.ToString() + ",itemIndex:" + itemIndex.ToString());
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }
            DoClickAction(listView, groupIndex, itemIndex);
        }

        /// <summary>
        /// Comment for DoClickAction
        /// </summary>
        /// <param name = "listView"></param>
        /// <param name = "groupIndex"></param>
        /// <param name = "itemIndex"></param>
        private void DoClickAction(ListHEx listView, int groupIndex, int itemIndex)
        {
            if (listView == null)
            {
                AppsLogger.Log("listView is null, just return");
            }

            // Both indices must be zero or more. A negative group or item index ends the action
            // before any lookup.
            if (groupIndex < 0 || itemIndex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }

            AppsLogger.Log("name :" + listView?.Name);
            if (!String.IsNullOrEmpty(listView?.Name))
            {
                // Routes by the list Name set when the list was created. A list with any other
                // name does nothing.
                switch (listView?.Name)
                {
                    case "DetailView.ScreenList":
                        this.OnScreenItemClickEvent(groupIndex, itemIndex);
                        break;
                    case "DetailView.ReleatedList":
                        this.OnRelatedListItemClickEvent(groupIndex, itemIndex);
                        break;
                }
            }
        }

        /// <summary>
        /// Comment for OnScreenItemClickEvent
        /// </summary>
        ///<param name = "groupIndex"></param>
        ///<param name = "itemIndex"></param>
        private void OnScreenItemClickEvent(int groupIndex, int itemIndex)
        {
            AppsLogger.Log("OnScreenItemClickEvent,groupIndex:" + groupIndex.ToString() + "  itemIndex:" + itemIndex.ToString());
            // viewName is reset first, so when focus comes back to a list it gets the full
            // announcement, even if the network check below fails.
            viewName = "leave";

            // CheckNetWork receives the current focus and true. A false result stops the click
            // before any logging or launch.
            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }

            // Only group 0 is handled, and clicks in any other group do nothing.
            if (groupIndex == 0)
            {
                ListHBridge bridge = this.screenshotList.GetBridge() as ListHBridge;
                AppsLogger.Log(@"ItemCount = " + bridge?.GetItemCount(groupIndex));
                // A missing bridge or an entry that is not a ListItemModel gives a null model, and
                // the click ends there.
                ListItemModel model = bridge?.GetData(groupIndex, itemIndex) as ListItemModel;
                if (model == null)
                {
                    return;
                }

                // A KPI event records the app ID and the 1-based screenshot position. For example,
                // item index 0 is logged as "1".
                JsonData logData = new JsonData();
                logData["appid"] = detailViewModel.model.id;
                logData["screenshotpostion"] = (itemIndex + 1).ToString();
                AppsKPILogger.AddEventLog("DETAILSCREENSHOT", logData);

                JsonData param = new JsonData();
                AppsLogger.Log("GetCallerID : " + CommonFunctions.GetCallerID());
                // The app_id written into the launch request depends on the caller ID. The search
                // caller's ID is passed through unchanged; any other caller gets the store's own
                // ID.
                if (CommonFunctions.GetCallerID() == "com.quavilor.tv.searchall")
                {
                    param["app_id"] = "com.quavilor.tv.searchall";
                }
                else
                {
                    param["app_id"] = "com.quavilor.tv.store";
                }

                // play_index is the 0-based item index, unlike the 1-based position in the KPI
                // log.
                param["play_index"] = itemIndex;
                param["need_slideshow"] = false;
                param["xwindow_id"] = "0";
                param["function_thumbnail"] = false;
                param["set_screen_fit"] = "ON";
                param["function_file_information_area"] = 0;
                param["function_control_area"] = 0;

                // SetJsonType(Array) makes "items" serialize as a JSON array, even when the loop
                // below adds nothing.
                param["items"] = new JsonData();
                param["items"].SetJsonType(JsonType.Array);

                // Every screenshot in the collection is added, not only the clicked one. Each
                // entry uses the larger-thumbnail URL as its path and the app title as its file
                // name, with the date, size and location left empty.
                foreach(ListItemModel data in detailViewModel.ScreenshotCollection.GetDataList())
                {
                    string imgPath = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail, data.Thumbnail);
                    JsonData itemsData = new JsonData();
                    itemsData["file_name"] = detailViewModel.model.title;
                    itemsData["file_date"] = "";
                    itemsData["file_size"] = "";
                    itemsData["file_location"] = "";
                    itemsData["file_path"] = imgPath;

                    param["items"].Add(itemsData);
                }
                try
                {
                    // The request targets the photo player application. Extra data is attached
                    // only when ExtraData is non-null, but the launch is requested either way, and
                    // exceptions are logged, not rethrown.
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "org.tizen.photo-player-tv";
                    if (appControl.ExtraData != null)
                    {
                        appControl.ExtraData.Add("__K_RELOCATE_BELOW", "com.quavilor.tv.store");
                        appControl.ExtraData.Add("play_list_data", param.ToString());
                    }
                    AppControl.SendLaunchRequest(appControl);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("Exception e : " + e.ToString());
                }

                AppsLogger.Log("OnScreenItemClickEvent end");
            }
        }

        /// <summary>
        /// Comment for OnRelatedListItemClickEvent
        /// </summary>
        ///<param name = "groupIndex"></param>
        ///<param name = "itemIndex"></param>
        private void OnRelatedListItemClickEvent(int groupIndex, int itemIndex)
        {
            AppsLogger.Log("OnRelatedListItemClickEvent,groupIndex:" + groupIndex.ToString() + "  itemIndex:" + itemIndex.ToString());
            // As with screenshots, viewName is reset before the network check.
            viewName = "leave";

            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }

            // A missing bridge or an entry that is not a ListItemModel leaves model null, and the
            // click ends after a log line.
            ListItemModel model = (this.detailListHView.GetBridge() as ListHBridge)?.GetData(groupIndex, itemIndex) as ListItemModel;
            if (model == null)
            {
                AppsLogger.Log("model == null!");
                return;
            }

            // The KPI event records the current app ID, the related app's ID and its 1-based
            // position.
            JsonData logData = new JsonData();
            logData["appid"] = detailViewModel.model.id;
            logData["relatedappid"] = model.Id;
            logData["relatedappposition"] = (itemIndex + 1).ToString();
            AppsKPILogger.AddEventLog("DETAILRELATEDAPP", logData);
            AppsLogger.Log("title == " + model.MainText);

            // Navigates to another DetailView for the related app. currentViewInfo records this
            // page's focused list and the clicked group and item, and the navigate parameter
            // carries only the related app's ID.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewID = "DetailView";

            viewInfo.currentViewInfo.focusWidgetID = this.detailListHView.Name;
            viewInfo.currentViewInfo.FocusWidget = this.detailListHView;

            AppsViewInfo viewPara = new AppsViewInfo();
            viewPara.FocusWidget = this.detailListHView;
            // The current app ID and the focused position are stored with this page's view info.
            viewPara.AppID = detailViewModel.model.id;
            viewPara.FocusWidgetItemIndex = itemIndex;
            viewPara.FocusWidgetGroupIndex = groupIndex;
            AppsViewInfo navPara = new AppsViewInfo();
            navPara.AppID = model.Id;
            viewInfo.currentViewInfo.Parameter = viewPara;
            viewInfo.navigateViewInfo.Parameter = navPara;
            Router.GetInstance().Navigate("DetailView", viewInfo);
            AppsLogger.Log("OnItemClickEvent end ~~~~");
        }

        private void RebindModel()
        {
            // Pushes the current view model's data into the existing bridges so the lists show
            // another app without being rebuilt.
            AppsLogger.Log("");
            if (detailViewModel != null)
            {
                AppsLogger.Log("");
                if (this.screenshotList != null)
                {
                    try
                    {
                        AppsLogger.Log("this.detailViewModel.DataList_Screen.Count = " + this.detailViewModel.DataList_Screen.Count.ToString());
                        List<List<object>> list = new List<List<object>>();
                        list = this.detailViewModel.GetDataListOfScreenShot();
                        // ResetData is called only for a non-empty list. With an empty list the
                        // bridge keeps its current data.
                        if (list.Count > 0)
                        {
                            (this.screenshotList.GetBridge() as ListHBridge)?.ResetData(list);
                        }
                    }
                    catch (Exception ew)
                    {
                        AppsLogger.Log("RebindModel screenshotList exception e = " + ew.Message);
                    }
                }

                // Each list has its own try block, so an exception while rebinding the screenshots
                // still lets the related list rebind.
                if (this.detailListHView != null)
                {
                    try
                    {
                        AppsLogger.Log("this.detailViewModel.DataList_Related.Count = " + this.detailViewModel.DataList_Related.Count.ToString());
                        List<List<object>> list = new List<List<object>>();
                        list = this.detailViewModel.GetDataListOfRelatedApp();
                        if (list.Count > 0)
                        {
                            (this.detailListHView.GetBridge() as ListHBridge)?.ResetData(list);
                        }
                    }
                    catch (Exception ew)
                    {
                        AppsLogger.Log("RebindModel RelateList exception e = " + ew.Message);
                    }
                }
            }
        }

        // --------------------------------ScreenshotList---------------------------------
        public class DetailListScreenshotItemView : ItemBaseView
        {
            /// <summary>
            /// Entry drawn by this tile. LoadItem sets it, and the focus handler reuses it to retry
            /// the image.
            /// </summary>
            private ListItemModel model;

            /// <summary>
            /// Last path chosen by UpdateMainImage, including the default image. OnResetThumbnail
            /// uses it to restore the image after OnSaveMemory cleared it.
            /// </summary>
            private string savedMainThumbnail;

            /// <summary>
            /// Comment for DetailListScreenshotItemView
            /// </summary>
            public DetailListScreenshotItemView() : base(ItemType.Type_C_ImageTileBasic_02_ScreenShot)
            {
                AppsLogger.Log("DetailListItemView constructor");

                // The tile takes focus itself, which lets FocusGained retry a failed image.
                this.Focusable = true;
                this.FocusGained += OnScreenItemFocusGained;
                this.UnitSize = new UnitSize(OSDDefines.DETAIL_LIST_SCREENSHOTS_WIDTH,
                                             OSDDefines.DETAIL_LIST_ITEM_H);

                // Removing before registering keeps this instance's handler subscribed at most
                // once. UnloadItem removes both subscriptions again.
                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.On("EVENT_SAVE_MEMORY", OnSaveMemory);

                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                EventMediator.On("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            }

            private void OnScreenItemFocusGained(object sender, EventArgs e)
            {
                AppsLogger.Log("OnScreenItemFocusGained");
                // Focus retries the image when the last attempt was marked failed, or when the
                // default placeholder is showing. That also covers a LoadFailed status, which
                // swaps in the default without setting IsMainImageLoadFail.
                if (IsMainImageLoadFail || MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot))
                {
                    UpdateMainImage(this.model);
                }
            }

            /// <summary>
            /// Comment for LoadItem
            /// </summary>
            /// <param name ="data"></param>
            public void LoadItem(object data, int groupIndex, int itemIndex)
            {
                AppsLogger.Log("");
                // Data that is not a ListItemModel leaves the tile unchanged, with no image and no
                // loading handler.
                this.model = data as ListItemModel;

                if (model == null)
                {
                    return;
                }

                // main content
                UpdateMainImage(model);
                // The loading-state handler is attached after the first image request. UnloadItem
                // detaches it.
                this.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
            }

            private void OnSaveMemory(object para)
            {
                // An empty URL releases the image when the memory-saving event fires.
                // OnResetThumbnail restores it later from savedMainThumbnail.
                this.MainImageResourceURL = "";
            }

            private void OnResetThumbnail(object para)
            {
                this.MainImageResourceURL = savedMainThumbnail;
            }

            private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
            {
                try
                {
                    AppsLogger.Log("loading status type = " + type.ToString());
                    // A failed load shows the screenshot default image. A later focus sees that
                    // URL and calls UpdateMainImage again.
                    if (type == Tizen.TV.FLUX.Component.ImageBox.LoadingStatusTypes.LoadFailed)
                    {
                        // Update page with our default image even load fail occured
                        MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot);
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("error message : " + e.Message);
                }
            }

            /// <summary>
            /// Comment for UnloadItem
            /// </summary>
            public override void UnloadItem()
            {
                AppsLogger.Log("[DetailListScreenshotItemView]UnloadItem");

                // Both mediator subscriptions and the loading handler are removed before the view
                // is destroyed, so mediator events no longer reach this tile.
                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                this.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;

                // Destroy View.
                this.DestroyView();
            }

            /// <summary>
            /// model must be non-null. A null Thumbnail, or a replaced URL of length 0, falls back
            /// to the default image and sets IsMainImageLoadFail, so the next focus retries.
            /// </summary>
            private void UpdateMainImage(ListItemModel model)
            {
                AppsLogger.I("UpdateMainImage");

                IsMainImageLoadFail = false;
                string thumbnailPath;
                if (model.Thumbnail != null)
                {
                    // The thumbnail URL is rewritten for the screenshot thumbnail size before it
                    // is used.
                    thumbnailPath = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailScreenShotThumbnail, model.Thumbnail);
                    AppsLogger.Log("Screenshot thumbnailPath = " + thumbnailPath);

                    if (thumbnailPath.Length == 0)
                    {
                        thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot);
                        IsMainImageLoadFail = true;
                    }
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailScreenShot);
                    IsMainImageLoadFail = true;
                }

                // unload the image with default setting, to make the update of image crean
                MainImageResourceURL = "";
                // Assigning the empty string first means that setting the same path again still
                // triggers a fresh load.
                MainImageResourceURL = thumbnailPath;
                // The saved path may be the default image, and it is what OnResetThumbnail will
                // restore.
                savedMainThumbnail   = thumbnailPath;
            }
        }
        // --------------------------------RelatedApps---------------------------------
        public class DetailListRelatedAppsItemView : AppItemBaseView
        {
            /// <summary>
            /// Entry drawn by this tile. LoadItem sets it, and the focus handler reuses it to retry
            /// the icon.
            /// </summary>
            private ListItemModel model;

            /// <summary>
            /// Last path chosen by UpdateMainImage, restored by OnResetThumbnail after a
            /// memory-saving clear.
            /// </summary>
            private string savedMainThumbnail;

            /// <summary>
            /// Comment for DetailListRelatedAppsItemView
            /// </summary>
            public DetailListRelatedAppsItemView() : base(ItemType.Type_C_ImageTileBasic_02_Related)
            {
                AppsLogger.Log("DetailListRelatedAppsItemView");

                // Unlike the screenshot tile, this handler is detached again in UnloadItem.
                this.FocusGained += OnRelatedItemFocusGained;

                this.UnitSize = new UnitSize(OSDDefines.DETAIL_LIST_RELATEDAPP_WIDTH,
                                             OSDDefines.DETAIL_LIST_ITEM_H);
                this.UnitPosition = new UnitPosition(0, 0);

                this.Focusable = true;

                // Removing before registering keeps at most one subscription per event for this
                // instance. UnloadItem removes both.
                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.On("EVENT_SAVE_MEMORY", OnSaveMemory);

                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                EventMediator.On("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
            }

            private void OnRelatedItemFocusGained(object sender, EventArgs e)
            {
                AppsLogger.Log("");
                // Retries when the last attempt failed or the related-app default icon is showing,
                // including after a LoadFailed status swapped it in.
                if (IsMainImageLoadFail || MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail))
                {
                    UpdateMainImage(this.model);
                }
            }

            /// <summary>
            /// Comment for OnRelatedItemFocusLost
            /// </summary>
            /// <param name = "sender"></param>
            public void OnRelatedItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }

            /// <summary>
            /// Comment for LoadItem
            /// </summary>
            /// <param name ="data"></param>
            public void LoadItem(object data, int groupIdex, int itemIndex)
            {
                AppsLogger.Log("[DetailListRelatedAppsItemView] LoadItem");

                // SetAppID is called only when the model and its Id are both non-null, while the
                // image update below runs regardless.
                this.model = data as ListItemModel;
                if (model != null && model.Id != null)
                {
                    SetAppID(model.Id);
                }

                // main content
                UpdateMainImage(model);
                // The loading-state handler is attached after the image request. UnloadItem
                // detaches it.
                this.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
            }

            private void OnSaveMemory(object para)
            {
                // Clearing the URL releases the icon when the memory-saving event fires.
                this.MainImageResourceURL = "";
            }

            private void OnResetThumbnail(object para)
            {
                this.MainImageResourceURL = savedMainThumbnail;
            }

            private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
            {
                try
                {
                    AppsLogger.Log("loading status type = " + type.ToString());
                    // A failed load shows the related-app default icon, which makes the next focus
                    // retry.
                    if (type == Tizen.TV.FLUX.Component.ImageBox.LoadingStatusTypes.LoadFailed)
                    {
                        // Update page with our default image even load fail occured
                        MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail);
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("error message : " + e.Message);
                }
            }

            /// <summary>
            /// Comment for UnloadItem
            /// </summary>
            public override void UnloadItem()
            {
                AppsLogger.Log("[DetailListRelatedAppsItemView] UnloadItem ");
                // Removes both mediator subscriptions, the loading handler and the focus handler
                // before destroying the view.
                EventMediator.Remove("EVENT_SAVE_MEMORY", OnSaveMemory);
                EventMediator.Remove("EVENT_RESET_THUMBNAIL", OnResetThumbnail);
                this.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                this.FocusGained -= OnRelatedItemFocusGained;
                // Destroy View.
                this.DestroyView();
            }

            /// <summary>
            /// Same fallback rules as the screenshot tile, but it uses the related-app icon URL
            /// type and default, and afterwards refreshes the additional area.
            /// </summary>
            private void UpdateMainImage(ListItemModel model)
            {
                AppsLogger.Log("UpdateMainImage");

                IsMainImageLoadFail = false;
                string thumbnailPath;
                if (model.Thumbnail != null)
                {
                    // The thumbnail URL is rewritten for the related-app icon type.
                    thumbnailPath = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailRelatedAppIcon, model.Thumbnail);
                    AppsLogger.Log("RelatedApps thumbnailPath = " + thumbnailPath);

                    if (thumbnailPath.Length == 0)
                    {
                        thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail);
                        IsMainImageLoadFail = true;
                    }
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetail);
                    IsMainImageLoadFail = true;
                }

                // unload the image with default setting, to make the update of image crean
                MainImageResourceURL = "";
                // Assigning the empty string first forces a reload even when the path has not
                // changed.
                MainImageResourceURL = thumbnailPath;
                savedMainThumbnail   = thumbnailPath;

                // additional content
                var additionalArea = base.GetElement("AdditionalArea");
                // After the icon changes, the base view's "AdditionalArea" element, if present,
                // redoes its layout.
                if (additionalArea != null)
                {
                    additionalArea.UpdateLayout();
                }
            }
        }
    }
}
