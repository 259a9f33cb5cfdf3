/*
 * Builds and runs the settings page: RenderView creates a full-size background layout, on flip
 * products an extra open-view container inside it, then a header and either an app list or an
 * empty view inside settingParentLayout. ShowView brings the content in line with the current app
 * collection, hooks key and event handlers, picks the focus target and speaks a voice guide.
 * HideView records KPI options and unhooks what ShowView added, and DestroyView disposes the
 * layouts. ShowView does nothing until RenderView has created settingBgLayout, and event listeners
 * are only active between ShowView and HideView.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tizen.NUI.BaseComponents;
using Tizen.TV.ApplicationHub;
using Tizen.TV.WaitingList;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.Sso;
using Component = Tizen.TV.FLUX.Component.Component;
using Path = System.IO.Path;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    public class SettingView : BaseView
    {
        public bool resetPostionToHead = false;
        /// <summary>
        /// Set in RenderView from the navigation info; the layout updates and the angle check in
        /// ShowView use it.
        /// </summary>
        MainRoot ParentView = null;
        /// <summary>
        /// Root layout of the page; ShowView treats a null value as "not rendered yet" and returns
        /// at once.
        /// </summary>
        private Layout settingBgLayout = null;
        private SettingHeaderView headerView = null;
        private SettingListView listView = null;
        private SettingViewModel viewModel = null;
        /// <summary>
        /// Created only on flip products, by CreateWindowOpenView.
        /// </summary>
        private OpenView settingOpenView = null;
        private Layout settingOpenViewLayout = null;
        /// <summary>
        /// Container the header, list and empty view are drawn into: settingOpenViewLayout on flip
        /// products, otherwise settingBgLayout.
        /// </summary>
        private Layout settingParentLayout = null;

        public SettingView() : base()
        {
            ViewName = "SettingView";
            // The view model is looked up by ViewName and cast with "as", so it is null if the
            // container returns another type; the header and list are rendered with it.
            viewModel = ViewModelContainer.GetViewModel(ViewName, this, "") as SettingViewModel;
        }

        /// <summary>
        /// Builds nothing when viewInfo is null, leaving settingBgLayout null so a later ShowView
        /// returns early.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (viewInfo != null)
            {
                LoadingView.Instance.HideLoading();
                ParentView = viewInfo.navigateViewInfo.ParentView as MainRoot;
                // Must run before the header, list or empty view, because it sets
                // settingParentLayout, which they are added to.
                RenderbgLayout();
                RenderHeaderView();
                AppsLogger.I(" Render after header");
                // The list is built only when the shared app collection has items; otherwise the
                // empty view is drawn instead.
                if (MyAppsCollection.Instance.DataList.Count > 0)
                {
                    RenderListView();
                }
                else
                {
                    RenderEmptyView(settingParentLayout, 30);
                }

                bContentExist = true;

                CommonFunctions.UpdateLayout(ParentView);
                // Subscribed once per render, separately from the handlers that AddEventListener
                // and RemoveEventListener toggle on each show and hide.
                EventMediator.On("EVENT_RESET_SETTING_VIEW_STATUS", ResetSettingStatus);
            }
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion);

            if (settingBgLayout == null)
            {
                AppsLogger.Log(" settingBgLayout is null");
                return;
            }

            
            // Runs first so the list or empty view matches the collection as it is now, since apps
            // may have been added or removed since the last show.
            UpdateContentView();

            
            settingBgLayout.Show();
            // Added on every ShowView and removed in HideView, so show and hide calls must stay
            // paired or keys are handled more than once.
            settingBgLayout.KeyEvent += KeyEventHandler;

            if (headerView != null)
            {
                headerView.SetUpdateAllStatus(); 
                headerView.UpdateMemoryText();
            }

            if (listView != null)
            {
                listView.ShowView();
            }
            else
            {
                // This branch runs when there is no list; the handler is added each time it runs
                // and removed once in DestroyView.
                noContentButton.FocusGained += OnFocusGained;
                ShowEmptyView();
                StoreFocusController.SetFocus(noContentButton);
            }

            // Re-lays out the page when the parent reports an angle change.
            if (ParentView.CheckAngleChange())
            {
                CommonFunctions.UpdateLayout(settingBgLayout);
            }
            AddEventListener();
            if (listView != null && listView.SettingList != null)
            {
                AppsLogger.Log(" setFocus");
                // When returning from an option detail screen, the flag is cleared and focus goes
                // back to the group and item saved in the current view parameter, but only if that
                // item index is above -1.
                if (listView.OptionView != null && listView.OptionView.IsOptionViewDetail)
                {


                    listView.OptionView.IsOptionViewDetail = false;
                    if (viewInfo != null && viewInfo.currentViewInfo != null)
                    {
                        AppsViewInfo appsViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                        if (appsViewInfo != null && appsViewInfo.FocusWidgetItemIndex > -1)
                        {
                            StoreFocusController.SetListFocus(listView.SettingList, appsViewInfo.FocusWidgetGroupIndex,
                                appsViewInfo.FocusWidgetItemIndex);
                        }
                    }
                }
                else
                {
                    AppsLogger.Log(" setFocus");

                    // Focus defaults to the first item; a deep-link AppID that matches an item
                    // replaces it, e.g. an AppID equal to the third item's Id gives index 2.
                    int focusItemIndex = 0;
                    if (viewInfo != null && viewInfo.navigateViewInfo.Parameter != null)
                    {
                        AppsViewInfo appsViewInfo = viewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                        if (appsViewInfo != null && appsViewInfo.AppID != null)
                        {
                            string appId = appsViewInfo.AppID;
                            AppsLogger.Log("appId = " + appId);
                            ListItemModel model;
                            int index = GetSpecialAppIndex(appId, out model);
                            AppsLogger.Log("index = " + index);
                            if (index >= 0)
                            {
                                focusItemIndex = index;
                                // Clearing the deactivated view and setting
                                // LastGroupIndex/LastItemIndex makes the list's remembered
                                // position agree with the deep-linked item.
                                SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
                                listView.SettingList.LastGroupIndex = 0;
                                listView.SettingList.LastItemIndex = focusItemIndex;
                            }
                        }
                        else
                        {
                            // A parameter without an AppID while the app is deactive switches the
                            // app and the focus controller to active before focus is set below.
                            AppsLogger.Log(" AppState : " + AppController.GetAppState());
                            if (AppController.AppState.Stat_Deactive == AppController.GetAppState())
                            {
                                AppsLogger.Log("AppState is Deactive, set Active first.");
                                AppController.SetAppState(AppController.AppState.Stat_Active);
                                StoreFocusController.IsActive = true;
                            }
                        }
                    }

                    AppsLogger.Log(" setFocus first");

                    // Set before focusing so the guide knows this is the first entry;
                    // PlayVoiceGuide clears it only when it reaches the VoiceGuide call, and its
                    // early returns leave it set.
                    VoiceGuideMgr.Instance.IsFirstEnterIntoSetting = true;
                    StoreFocusController.SetListFocus(listView.SettingList, 0, focusItemIndex);
                    PlayVoiceGuide();
                }
            }

            AppsKPILogger.EnterPage("P02_SETTINGS");

            AppsLogger.Log("");
        }

        /// <summary>
        /// Clearing the detail flag makes the next ShowView take the normal focus path instead of
        /// restoring the option-detail position.
        /// </summary>
        private void ResetSettingStatus(object obj)
        {
            AppsLogger.Log("");
            if (listView != null && listView.OptionView != null)
            {
                listView.OptionView.IsOptionViewDetail = false;
            }
        }

        /// <summary>
        /// Speaks one TTS sentence made of the page title, a storage summary, the item count guide,
        /// the focused item's title and a closing phrase; it returns silently when TTS is off or
        /// any needed piece is missing.
        /// </summary>
        void PlayVoiceGuide()
        {
            AppsLogger.Log("");
            if(!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }
            
            StringBuilder sb = new StringBuilder("");
            // The storage summary is added only when the country code is not "CN"; in that case a
            // missing header or progress bar ends the method without speaking.
            if (DeviceInfo.Instance.Countrycode != "CN")
            {
                if (headerView == null || headerView.HeaderProgressbar == null)
                {
                    return;
                }

                sb.Append(StoreResources.GetText("COM_SID_USED_KR_ING")).Append(" ").Append(
                    ConvertFunction.FormatSizeForTTS(DeviceInfo.Instance.UsedMemory.ToString()));
                sb.Append(", ").Append(StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER")).Append(" ").Append(
                    ConvertFunction.FormatSizeForTTS(DeviceInfo.Instance.AvailableMemory.ToString()));
                // Available percentage is AvailableMemory * 100 / TotalMemory cut to an int: 3
                // available of 8 total gives 300 / 8, spoken as 37.
                sb.Append(", ").Append(StoreResources.GetText("COM_TV_SID_MIX_PERCENT").Replace("{0}",
                    ((int)(DeviceInfo.Instance.AvailableMemory * 100 /
                           DeviceInfo.Instance.TotalMemory)).ToString())).Append(", ");
            }

            if (listView == null || listView.SettingList == null)
            {
                return;
            }

            // Both stay -1 if the list reports no focused item, which sends the code to the view
            // model fallback below.
            int groupIndex = -1;
            int itemIndex = -1;
            listView.SettingList.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex :" + groupIndex + ",itemIndex :" + itemIndex);
            ListItemModel model = new ListItemModel();
            int dataCnt = 0;
            if (groupIndex >= 0 && itemIndex >= 0)
            {
                ListHBridge bridge = listView.SettingList.GetBridge() as ListHBridge;
                if (bridge == null)
                {
                    return;
                }

                model = bridge.GetData(groupIndex, itemIndex) as ListItemModel;
                // The count always comes from group 0, whichever group holds the focused item.
                dataCnt = bridge.GetItemCount(0);
            }
            else
            {
                // Without a focused item the first item of the first view model group is
                // described, with that group's size as the count.
                if (viewModel.DataList != null && viewModel.DataList[0] != null)
                {
                    model = viewModel.DataList[0][0] as ListItemModel;
                    dataCnt = viewModel.DataList[0].Count;
                }
                else
                {
                    AppsLogger.Log("no datalist,just return");
                    return;
                }
            }

            AppsLogger.Log("model :" + model + ",dataCnt :" + dataCnt);

            if (model == null)
            {
                AppsLogger.Log("model is null");
                return;
            }
            
            
            string titleText = model.MainText;
            string typeText = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", dataCnt.ToString());
            string desText = "";
            AppsLogger.Log("1111");
             
            StringBuilder stringBuilder = new StringBuilder("");
            
            
            // The storage part in sb already ends with ", ", so it fits between the title and the
            // count guide without another separator.
            stringBuilder.Append(StoreResources.GetText("COM_SID_SETTINGS"))
                .Append(", ")
                .Append(sb.ToString())
                .Append(typeText)
                .Append(", ")
                .Append(titleText)
                .Append(", ")
                .Append(desText)
                .Append(StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS"));
            
            VoiceGuideMgr.Instance.VoiceGuide(stringBuilder.ToString());
            VoiceGuideMgr.Instance.IsFirstEnterIntoSetting = false;
        }

        /// <summary>
        /// Brings the page in line with the collection: when it is empty the list is destroyed and
        /// the empty view drawn; otherwise base.DestroyView is called, logged as removing the
        /// no-content view, and the list is built if missing.
        /// </summary>
        private void UpdateContentView()
        {
            AppsLogger.Log("");
            
            if (MyAppsCollection.Instance.DataList.Count <= 0)
            {
                listView?.DestroyView();
                listView = null;
                RenderEmptyView(settingParentLayout, 30);
                CommonFunctions.UpdateLayout(ParentView);
                return;
            }
            
            AppsLogger.Log("destroy noContent");
            base.DestroyView();
            if (listView == null)
            {
                RenderListView();
                CommonFunctions.UpdateLayout(ParentView);
            }
        }

        /// <summary>
        /// Reads out the page title, the no-content message, the button's text and the word for
        /// button when TTS is on.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(StoreResources.GetText("COM_SID_SETTINGS")).Append(", ")
                    .Append(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND")).Append(", ");
                builder.Append(noContentButton.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(builder.ToString());
            }
        }

        /// <summary>
        /// The KPI options are taken first, while the collection and memory values still describe
        /// this visit, and then everything ShowView hooked up is hidden and unhooked.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            
            UpdateKPIOption();
            
            if (listView != null)
            {
                listView.HideView();
                if (listView.OptionView != null)
                {
                    listView.OptionView.HideView();
                }
            }

            HideEmptyView();
            settingBgLayout.Hide();
            settingBgLayout.KeyEvent -= KeyEventHandler;
            RemoveEventListener();
        }

        /// <summary>
        /// Clears the six handlers before re-registering them, so each ShowView starts from the
        /// same handler set.
        /// </summary>
        private void AddEventListener()
        {
            RemoveEventListener();
            
            EventMediator.On("EVENT_ON_ACTIVE", OnActive);
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.On("EVENT_ENTER_DEEPLINK_MODE", OnDeepLinkMode);
            EventMediator.On("EVENT_DEEPLINK_MENU_PARENTALOCK", OnDeepLinkParentalLock);
            EventMediator.On("EVENT_DISPLAY_ACTIVATION_POPUP", OnShowActivationPopup); 
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }

        /// <summary>
        /// Must name the same events and handlers as AddEventListener, or a handler stays
        /// subscribed after HideView.
        /// </summary>
        private void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.Remove("EVENT_ENTER_DEEPLINK_MODE", OnDeepLinkMode);
            EventMediator.Remove("EVENT_DEEPLINK_MENU_PARENTALOCK", OnDeepLinkParentalLock);
            EventMediator.Remove("EVENT_DISPLAY_ACTIVATION_POPUP", OnShowActivationPopup);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }

        void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }

        /// <summary>
        /// Each field is nulled after disposal, so a later ShowView stops at its settingBgLayout
        /// guard and the other checks see nothing to dispose.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != settingBgLayout)
            {
                CommonFunctions.ComponentDispose(settingBgLayout);
                settingBgLayout = null;
            }
            if (noContentButton != null)
            {
                noContentButton.FocusGained -= OnFocusGained;
            }
            
            
            if (settingOpenViewLayout != null)
            {
                CommonFunctions.ComponentDispose(settingOpenViewLayout);
                settingOpenViewLayout = null;
            }

            if (settingOpenView != null)
            {
                CommonFunctions.ComponentDispose(settingOpenView);
                settingOpenView = null;
            }

            if (settingParentLayout != null)
            {
                CommonFunctions.ComponentDispose(settingParentLayout);
                settingParentLayout = null;
            }
            
            base.DestroyView();
        }

        /// <summary>
        /// Puts focus back on the widget stored in the current view parameter, if that parameter is
        /// an AppsViewInfo.
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            
            if (viewInfo != null && viewInfo.currentViewInfo.Parameter != null)
            {
                var extendParameter = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                if (extendParameter != null)
                {
                    AppsLogger.Log("focusWidgetID:" + extendParameter.FocusWidgetID);

                    StoreFocusController.SetFocus(extendParameter.FocusWidget);
                }
            }
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Handles key-down only and returns true when the key is consumed; key-up always returns
        /// false.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("  [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                AppsLogger.Log("Press return key in setting,  caller id = " + CommonFunctions.GetCallerID());
                // Back on a non-LFD model, when the caller is the menu app, exits the whole app
                // instead of going back within it.
                if (!CommonStatusFunction.IsLFDModel() && CommonFunctions.GetCallerID() == "org.tizen.menu" &&
                    e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    AppsLogger.Log("Deeplink from Menu, click return, exit Apps directly!");

                    DestroyView();
                    EventMediator.Trigger("EVENT_EXIT_APP");
                    return true;
                }

                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    // With only one entry in the router there is no earlier view to go back to, so
                    // the exit depends on the device type: emulator exits, LFD goes to MainView,
                    // others hide the app.
                    if (Router.GetInstance().GetListCount() == 1)
                    {
                        AppsLogger.Log("setting from deeplink exit:");
                        if (CommonStatusFunction.IsSDKEmulator())
                        {
                            DestroyView();
                            EventMediator.Trigger("EVENT_EXIT_APP");
                        }
                        else if (CommonStatusFunction.IsLFDModel())
                        {
                            AppsLogger.Log("return to MainView");
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                            Router.GetInstance().Navigate("MainView", viewInfo);
                        }
                        else
                        {
                            AppsLogger.Log("return to Apps Tab");
                            EventMediator.Trigger("EVENT_HIDE_APP");
                        }
                    }
                    else
                    {
                        Router.GetInstance().Back();
                    }

                    return true;
                }

                // Arrow keys are left unconsumed so the focused list can move its own focus.
                if (e.Key.KeyPressedName.Equals("Down") ||
                    e.Key.KeyPressedName.Equals("Up") ||
                    e.Key.KeyPressedName.Equals("Left") ||
                    e.Key.KeyPressedName.Equals("Right"))
                {
                    return false;
                }

                AppsLogger.Log("QuickKeyController");
                // Every other key-down goes to QuickKeyController and is reported as consumed.
                QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the full-size linear root, adds it to ParentView and, on flip products, nests
        /// the open-view container inside it.
        /// </summary>
        void RenderbgLayout()
        {
            AppsLogger.Log("");
            settingBgLayout = new Layout(LayoutTypes.LINEAR)
            {
                Name = "SettingBGView"
            };
            settingBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            settingBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            settingBgLayout.LayoutParam.ItemGap = 0;
            settingBgLayout.LayoutParam.ExpandWidthToUIArea = true;
            ParentView?.Add(settingBgLayout);
            
            if (CommonStatusFunction.IsFlipProduct())
            {
                CreateWindowOpenView();
            }

            // Chosen only after CreateWindowOpenView, since settingOpenViewLayout is still null
            // before that call.
            settingParentLayout = CommonStatusFunction.IsFlipProduct()
                ? settingOpenViewLayout
                : settingBgLayout;
        }
        
        /// <summary>
        /// Each piece is created only if missing, giving the nesting settingBgLayout, then
        /// settingOpenView, then settingOpenViewLayout, which has the flip screen unit size and
        /// fits its children.
        /// </summary>
        private void CreateWindowOpenView()
        {
            AppsLogger.Log("");
            if (null == settingOpenView)
            {
                settingOpenView = new OpenView("C_OpenView_02")
                {
                    Name = "settingOpenView"
                };

                settingOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
                settingOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
                
                // settingBgLayout already exists here because RenderbgLayout creates it before
                // calling this method.
                settingBgLayout?.Add(settingOpenView);
            }
            if (null == settingOpenViewLayout)
            {
                settingOpenViewLayout = new Layout(LayoutTypes.LINEAR)
                {
                    Name = "settingOpenViewLayout",
                    BackgroundColor = Tizen.NUI.Color.Transparent,
                    UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP,
                        OSDDefines.WINDOW_SCREEN_APPS_H_FLIP)
                };

                settingOpenViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                settingOpenViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                
                settingOpenView?.Add(settingOpenViewLayout);
            }
        }

        void RenderHeaderView()
        {
            // A new header is created on each call, drawn into settingParentLayout with the shared
            // view model.
            headerView = new SettingHeaderView();
            headerView.RenderView(settingParentLayout, viewModel);
        }

        void RenderListView()
        {
            // The null check lets both RenderView and UpdateContentView call this without building
            // a second list.
            if (listView == null)
            {
                listView = new SettingListView();
                listView.RenderView(settingParentLayout, viewModel);
            }
        }

        /// <summary>
        /// On becoming active, the option list is shown again for the item the list reports as
        /// focused.
        /// </summary>
        private void OnActive(object obj)
        {
            AppsLogger.Log("");
            if (listView != null && listView.SettingList != null && listView.OptionView != null)
            {
                int groupIndex, itemIndex;
                listView.SettingList.GetFocusedItemIndex(out groupIndex, out itemIndex);
                AppsLogger.Log("groupIndex:" + groupIndex + ",itemIndex:" + itemIndex);
                listView.ShowOptionList(groupIndex, itemIndex, false);
            }
        }

        private void OnDeactive(object obj)
        {
            AppsLogger.Log("");
            // Leaves move mode when the list's auto edit mode is on, so a deactivated app keeps no
            // half-finished move.
            if (listView != null && listView.SettingList != null && listView.SettingList.AutoEditModeEnabled)
            {
                listView.OnCancelMoveMode(false);
            }
        }

        private void OnDeepLinkMode(object obj)
        {
            AppsLogger.Log("");
            if (listView != null && listView.SettingList != null && listView.SettingList.AutoEditModeEnabled)
            {
                listView.OnCancelMoveMode(false);
            }
        }

        private void OnDeepLinkParentalLock(object para)
        {
            AppsLogger.Log("");
            if (listView != null && listView.SettingList != null)
            {
                // Scrolls the list back to its first group and item.
                listView.SettingList.ScrollTo(0, 0);
            }
        }
        /// <summary>
        /// Searches group 0 of the list bridge for an item whose Id equals appId; returns its index
        /// and sets model, or returns -1 with a null model when there is no list, no bridge or no
        /// match.
        /// </summary>
        private int GetSpecialAppIndex(string appId, out ListItemModel model)
        {
            AppsLogger.Log("appId = " + appId);
            model = null;
            if (listView != null && listView.SettingList != null)
            {
                ListHBridge bridge = listView.SettingList.GetBridge() as ListHBridge;
                if (bridge == null)
                {
                    return -1;
                }

                int i = 0;
                int ret = 0;
                for (i= 0;i<bridge.GetItemCount(0); i++)
                {
                    var data = bridge.GetData(0, i) as ListItemModel;
                    if (data != null && data.Id == appId)
                    {
                        AppsLogger.Log("app found, index = " + i);
                        model = data;
                        ret = 1;
                        break;
                    }
                }

                // ret tells a match apart from a loop that ran to the end; for Ids a, b, c and
                // appId "c" the result is 2, for "d" it is -1.
                if (ret == 0)
                {
                    return -1;
                }

                return i;
            }

            return -1;
        }

        /// <summary>
        /// Sends the page KPI options: TV and USB app counts, the auto-update setting, memory sizes
        /// and SSO login state; any exception is caught and logged, so HideView continues.
        /// </summary>
        public override void UpdateKPIOption()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                JsonData options = new JsonData();
                int send_count = 0;
                int usb_count = 0;

                foreach (ListItemModel item in MyAppsCollection.Instance.GetDataList())
                {
                    // Each app counts as USB or not by its model's IsUsbInstall flag: 5 apps with
                    // 2 USB installs give tvapps_sum "3" and usbapps_sum "2".
                    if (AppModelContainer.GetAppModel(item.Id).IsUsbInstall)
                        usb_count++;
                    else
                        send_count++;
                }

                options["tvapps_sum"] = send_count.ToString();
                options["usbapps_sum"] = usb_count.ToString();

                string enabled = "true";
                if (!VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE))
                {
                    enabled = "false";
                }

                options["isautoupdate"] = enabled;

                options["usedmemory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());
                options["availablememory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());

                // An SSO login state of 0 is reported as "n", any other value as "y".
                options["ssostatus"] = (SSOWrapper.GetSSOLoginState() == 0) ? "n" : "y";

                AppsKPILogger.SetPageOptionD("P02_SETTINGS", options);
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message);
            }

        }

        private void OnShowActivationPopup(object para)
        {
            AppsLogger.Log("");

            // The beta test terms data is requested before the activation popup opens.
            BetaTestDataManager.Instance.GetBetaTestTermsData();
            
            PopupController.ShowPopup(CommonDefines.PopupType.SettingActivationPopup);
        }
    }
}
