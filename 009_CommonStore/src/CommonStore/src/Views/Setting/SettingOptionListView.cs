/*
 * Builds and drives the option list that pops up for one app in the settings screen. It places a
 * ListOption inside a transparent background layout and fills it with labels whose order depends
 * on the device model: delete, add to home or task bar, lock, move, reinstall, view details, plus
 * an extra leave entry for beta apps. It then enables, disables and relabels each entry for the
 * current app. Callers render once with RenderView, retarget with UpdateInfo and MoveOptionList or
 * ShowView, toggle with HideView and ShowView, and release everything with DestroyView.
 * EventMediator messages keep the entries in step with installs, activation, popups and app count,
 * and clicks become popups, installs, a move request or navigation to the detail view.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Xaml;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Owns two child components that it adds under the layout passed to RenderView, and holds
    /// EventMediator subscriptions. DestroyView is the method that disposes both components and
    /// removes every subscription.
    /// </summary>
    class SettingOptionListView
    {
        /// <summary>
        /// Layout supplied by RenderView; optionBgLayout is added to it and it is relaid out at
        /// once so the new child gets a size.
        /// </summary>
        Layout parentLayout;
        /// <summary>
        /// Linear container that holds optionList; its Relayout event drives the height recompute
        /// and the delayed refresh event.
        /// </summary>
        Layout optionBgLayout;
        private ListOption optionList;
        private ListItemModel itemModel;
        private AppModel appModel;
        /// <summary>
        /// Horizontal list of apps that this option list belongs to. UpdateInfo sets it,
        /// DestroyView clears it, and focus moves and the detail view's return focus read it.
        /// </summary>
        private ListHEx settingList;
        private SettingViewModel settingViewModel;

        /// <summary>
        /// One-shot 30 ms timer that OnRelayout restarts; it raises a single refresh event once
        /// layout settles.
        /// </summary>
        Timer updatePositionTimer;
        /// <summary>
        /// One-shot timer that delays the delete popup after a PIN is accepted for a locked app.
        /// </summary>
        Timer showDeletePopupTimer;
        /// <summary>
        /// Guards ShowView so the click and key handlers are subscribed only on a hidden-to-shown
        /// transition, never twice.
        /// </summary>
        public bool IsShowing { get; set; }
        bool IsViewDetail = false;
        /// <summary>
        /// X position computed by UpdateInfo and applied later by MoveOptionList.
        /// </summary>
        int linearItemX;
        /// <summary>
        /// Zero-based position of the current app in settingList's main group; KPI logs report it
        /// plus one.
        /// </summary>
        public int LinearItemIndex { get; set; }
        /// <summary>
        /// Labels in display order, filled by GetText. Its length bounds every per-item loop, and
        /// it starts empty so those loops do nothing before the list is rendered.
        /// </summary>
        private string[] texts = new string[]{};

        /// <summary>
        /// Set when delete is pressed on a locked app and the PIN popup opens. It makes the next
        /// OnPinAccepted show the delete popup instead of toggling the lock. OnPinAccepted and
        /// OnDeactive clear it.
        /// </summary>
        private bool isDeleteItemClick = false;

        public SettingOptionListView(SettingViewModel viewModel)
        {
            settingViewModel = viewModel;
        }

        public ListOption OptionList => optionList;

        /// <summary>
        /// Replacing the model moves the per-app subscription "EVENT_ID_&lt;id&gt;" from the old id
        /// to the new one, so only one app's install events reach OnEventHandler. Assigning null
        /// only unsubscribes, and reassigning the same model removes and re-adds it.
        /// </summary>
        public ListItemModel ItemModel
        {
            get => itemModel;
            set
            {
                if (itemModel != null)
                {
                    AppsLogger.Log( "[SettingOptionListView] remove lisenter:EVENT_ID_" + itemModel.Id);
                    EventMediator.Remove("EVENT_ID_" + itemModel.Id, OnEventHandler);
                }

                itemModel = value;

                if (itemModel != null)
                {
                    AppsLogger.Log( "[SettingOptionListView] add lisenter:EVENT_ID_" + itemModel.Id);
                    EventMediator.On("EVENT_ID_" + itemModel.Id, OnEventHandler);
                }
            }
        }

        public bool IsOptionViewDetail
        {
            get => IsViewDetail;
            set => IsViewDetail = value;
        }

        /// <summary>
        /// Order matters. The model must be set before its AppModel is looked up, and the
        /// background layout must exist before the list is added into it. Listeners are attached
        /// before the first ShowView refreshes the item states.
        /// </summary>
        public void RenderView(Layout parent,ListItemModel model)
        {
            AppsLogger.Log();
            parentLayout = parent;
            ItemModel = model;
            // Reads ItemModel.Id, so a null model would fail here; the resulting appModel is used
            // by lock, delete and install actions.
            appModel = AppModelContainer.GetAppModel(ItemModel.Id);
            RenderOptionBgLayout();
            RenderOptionList();

            AddEventListener();

            // These two subscriptions are made only here and removed only in DestroyView, so they
            // stay active while the view is hidden.
            EventMediator.On("EVENT_SETTING_LIST_FOCUS", OnSettingListFocus);
            EventMediator.On("EVENT_SETTING_CHECK_DATA_COUNT", CheckDataListCount);
            ShowView();
        }

        private void RenderOptionBgLayout()
        {
            // Width fills the parent and height follows the children, so the list's UnitSizeHeight
            // effectively sets the overall height.
            optionBgLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                    Padding =
                    {
                        Left = OSDDefines.SETTING_OPTION_BG_PADDING_LEFT,
                        Top = OSDDefines.SETTING_OPTION_BG_PADDING_TOP,
                    },
                },
                BackgroundColor = Color.Transparent
            };
            // Each relayout recomputes the list height and schedules a refresh event; DestroyView
            // detaches this handler.
            optionBgLayout.Relayout += OnRelayout;

            parentLayout.Add(optionBgLayout);
            parentLayout.UpdateLayout();
        }

        /// <summary>
        /// LFD models get five labels (delete, task bar or favorites, move, reinstall, view
        /// details); other models get six, with lock inserted at index 2. These index positions are
        /// what UpdateItems, UpdateItems_B2B, DisableListForReInstall and OnItemClickEvent switch
        /// on.
        /// </summary>
        void GetText()
        {
            AppsLogger.Log();
            if (CommonStatusFunction.IsLFDModel())
            {
                if (CommonStatusFunction.IsFlipProduct())
                {
                    texts = new string[] { StoreResources.GetText("COM_SID_DELETE"), StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR"), StoreResources.GetText("COM_SID_MOVE"), StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
                }
                else
                {
                    texts = new string[] { StoreResources.GetText("COM_SID_DELETE"), StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV"), StoreResources.GetText("COM_SID_MOVE"), StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
                }
            }
            else
            {
                // The add-to-home label uses the wall resource text when IsTheWallSupport is true,
                // otherwise the standard text.
                texts = new string[] { StoreResources.GetText("COM_SID_DELETE"), CommonStatusFunction.IsTheWallSupport() ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADD_TO_HOME"), StoreResources.GetText("SID_LOCK_KR_HOTEL"), StoreResources.GetText("COM_SID_MOVE"), StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
            }
        }

        private void RenderOptionList()
        {
            AppsLogger.Log("RenderOptionList");

            GetText();

            optionList = new ListOption("P_ListOption_01")
            {
                Padding = new Extents((ushort)OSDDefines.LIST_OPTION_PADDING_LEFT,
                    (ushort)OSDDefines.LIST_OPTION_PADDING_RIGHT,
                    (ushort)OSDDefines.LIST_OPTION_PADDING_TOP,
                    (ushort)OSDDefines.LIST_OPTION_PADDING_BOTTOM),
                Name = "SettingView.OptionList",
                BackgroundColor = Color.Transparent,
                UnitSizeWidth = OSDDefines.SETTING_OPTION_LIST_W,
                ItemHeight = OSDDefines.SETTING_OPTION_LIST_ITEM_H
            };

            AppsLogger.Log("texts.Length : " + texts.Length);
            
            
            // In Sero mode the height grows with the label count: six labels give 6 *
            // SETTING_OPTION_LIST_ITEM_H + SETTING_OPTION_LIST_OFFSET_HEIGHT. Otherwise it is the
            // fixed SETTING_OPTION_LIST_H.
            optionList.UnitSizeHeight =
                DeviceInfo.Instance.IsSeroMode ? OSDDefines.SETTING_OPTION_LIST_ITEM_H * texts.Length + OSDDefines.SETTING_OPTION_LIST_OFFSET_HEIGHT : OSDDefines.SETTING_OPTION_LIST_H;

            // Subscribed once at creation and removed only in DestroyView; it feeds focus changes
            // to the voice guide.
            optionList.ListEvent += OnOptionListEvent;
            optionList.ItemDividerEnabled = true;
            List<ListOption.ItemData> listData = new List<ListOption.ItemData>();

            // One item per label in the same order; a leave item, if any, is appended later by
            // CheckDataList.
            for (int i = 0; i < texts.Length; ++i)
            {
                ListOption.ItemData itemdata = new ListOption.ItemData()
                {
                    MainText = texts[i]
                };
                listData.Add(itemdata);
            }

            optionList.AddData(listData);

            optionBgLayout.Add(optionList);
            optionList.UpdateLayout();
        }

        /// <summary>
        /// Retargets the view at another app without rebuilding it. It swaps the model (and with it
        /// the per-app subscription), records the list and index used for focus and KPI, and stores
        /// the shifted x.
        /// </summary>
        public void UpdateInfo(ListItemModel model, int x, int itemIndex, ListHEx linearView)
        {
            AppsLogger.Log($"UpdateInfo itemIndex:{itemIndex},x:{x}");
            ItemModel = model;
            appModel = AppModelContainer.GetAppModel(ItemModel.Id);
            // The list is placed SETTING_OPTION_LIST_POSTITON_OFFSET left of x; for x = 500 it
            // sits at 500 minus that offset.
            linearItemX = x - OSDDefines.SETTING_OPTION_LIST_POSTITON_OFFSET;
            settingList = linearView;
            LinearItemIndex = itemIndex;

            // The position is applied immediately only when the list exists; MoveOptionList
            // applies the stored linearItemX later.
            if (optionList)
            {
                optionList.UnitPositionX = x - OSDDefines.SETTING_OPTION_LIST_POSTITON_OFFSET;
            }
        }

        /// <summary>
        /// Hides without disposing. Input and app-state listeners are dropped, but the list event,
        /// focus and data-count subscriptions stay until DestroyView.
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log();
            HideOptionList();
            IsShowing = false;
            RemoveEventListener();
            if (null != optionList)
            {
                optionList.ItemClickEvent -= OnItemClickEvent;
                optionList.KeyEvent -= OnOptionKeyEvent;
            }
        }

        /// <summary>
        /// Full teardown. It detaches every handler, disposes both components, and nulls the fields
        /// so later calls guarded by null checks become no-ops.
        /// </summary>
        public void DestroyView()
        {
            AppsLogger.Log();
            RemoveEventListener();

            EventMediator.Remove("EVENT_SETTING_LIST_FOCUS", OnSettingListFocus);
            EventMediator.Remove("EVENT_SETTING_CHECK_DATA_COUNT", CheckDataListCount);

            if (null != optionList)
            {
                optionList.ItemClickEvent -= OnItemClickEvent;
                optionList.KeyEvent -= OnOptionKeyEvent;
                optionList.ListEvent -= OnOptionListEvent;
                CommonFunctions.ComponentDispose(optionList);
                optionList = null;
            }

            if (null != optionBgLayout)
            {
                optionBgLayout.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(optionBgLayout);
                optionBgLayout = null;
            }

            settingList = null;
            // Goes through the ItemModel setter, which also removes the "EVENT_ID_" subscription
            // for the last app.
            ItemModel = null;
        }
        /// <summary>
        /// When the list exists and is hidden, it refreshes labels, shows the list and attaches
        /// click and key handlers. Listeners are re-added in every case, and AddEventListener
        /// removes them first, so repeated calls do not stack handlers.
        /// </summary>
        public void ShowView()
        {
            AppsLogger.Log("IsShowing = " + IsShowing);
            if (optionList != null && !IsShowing)
            {
                ShowOptionList(CommonStatusFunction.IsSystemAniSupported());
                optionList.ItemClickEvent += OnItemClickEvent;
                optionList.KeyEvent += OnOptionKeyEvent;
            }

            AddEventListener();
            IsShowing = true;
        }

        /// <summary>
        /// Labels and enabled states are recomputed right before showing so they match the current
        /// app; optionList must be non-null.
        /// </summary>
        public void ShowOptionList(bool bAni = false)
        {
            UpdateListText();
            optionList.Show();
        }

        public void HideOptionList(bool bAni = false)
        {
            AppsLogger.Log("bAni = " + bAni);
            if (null != optionList)
            {
                optionList.Hide();
            }
        }

        /// <summary>
        /// Used when the selection moves to another app. It applies the x stored by UpdateInfo,
        /// refreshes the labels for the new model and shows the list; optionList must be non-null.
        /// </summary>
        public void MoveOptionList(bool bAni = false)
        {
            AppsLogger.Log("bAni = " + bAni + ",LinearItemX:" + linearItemX);
            optionList.UnitPositionX = linearItemX;
            UpdateListText();
            optionList.Show();
        }

        private void AddEventListener()
        {
            // Removing first keeps each handler registered once, however often this runs.
            RemoveEventListener();
            //listener
            EventMediator.On("EVENT_PIN_ACCEPTED", OnPinAccepted);
            EventMediator.On("EVENT_DELETE_APP_POPUP_HIDE", UpdateItemState);
            EventMediator.On("EVENT_ON_ACTIVE", OnActive);
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.On("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);
            EventMediator.On("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
        }

        private void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);
            EventMediator.Remove("EVENT_DELETE_APP_POPUP_HIDE", UpdateItemState);
            EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.Remove("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);
            EventMediator.Remove("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
        }

        private void OnBetaAppTargetTypeChanged(object para)
        {
            AppsLogger.Log();
            UpdateListText();
        }

        /// <summary>
        /// Acts only while SettingView is current. When the shared app collection becomes empty, it
        /// hides the list and announces that no downloaded app remains.
        /// </summary>
        private void CheckDataListCount(object para)
        {
            AppsLogger.Log();
            if ("SettingView" == CommonFunctions.GetCurrentViewName() && settingViewModel.DataList != null)
            {
                AppsLogger.Log("MyAppsCollection.Instance.DataList.Count : " + MyAppsCollection.Instance.DataList.Count);
                if (MyAppsCollection.Instance.DataList.Count == 0)
                {
                    HideOptionList();
                    EventMediator.Trigger("EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP", null);
                }
            }
        }

        /// <summary>
        /// An optional model replaces the current one before refreshing. CheckDataList runs first
        /// so the leave item is added or removed before states are set. Each label index is then
        /// updated by the model-specific method.
        /// </summary>
        public void UpdateListText(ListItemModel model = null)
        {
            AppsLogger.Log(" UpdateListText");
            if(model != null)
            {
                ItemModel = model;
            }
            CheckDataList();
            for (int i = 0; i < texts.Length; ++i)
            {
                if (CommonStatusFunction.IsLFDModel())
                {
                    UpdateItems_B2B(i);
                }
                else
                {
                    UpdateItems(i);
                }
            }
        }

        /// <summary>
        /// Keeps the trailing leave item in step with beta status. For non-LFD models texts has 6
        /// entries. A beta app with the beta version installed and 6 items gets a seventh; if the
        /// app later stops being a beta app, 7 &gt; 6 removes the last item. itemModel must be
        /// non-null whenever the list exists.
        /// </summary>
        private void CheckDataList()
        {
            AppsLogger.Log();
            if (optionList != null)
            {
                AppsLogger.Log("optionList.NumOfItem = " + optionList.NumOfItem);
                AppsLogger.Log("texts.Length = " + texts.Length);

                if (optionList.NumOfItem > texts.Length && !BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
                {
                    //betatest is older version. need remove leave
                    AppsLogger.Log("this app is not beta test app, need remove 'leave'.");
                    optionList.RemoveData(optionList.NumOfItem-1, 1);
                }

                if (optionList.NumOfItem == texts.Length && BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id) && BetaTestDataManager.Instance.IsBetaVersionInstalled(itemModel.Id))
                {
                    //betatest is newer version, need add leave
                    AppsLogger.Log("this app is beta test app, need add 'leave'.");
                    ListOption.ItemData itemdata = new ListOption.ItemData();
                    itemdata.MainText = StoreResources.GetText("COM_SID_BCW_CCOCT_LEAVE");
                    optionList.AddData(itemdata);
                }

                AppsLogger.Log("optionList.NumOfItem = " + optionList.NumOfItem);
            }
        }

        /// <summary>
        /// LFD indices are mapped to the option codes CheckOptionAvailable takes: 0 to 0, 1 to 1, 3
        /// to 4 and 4 to 5. Move at index 2 is always enabled, and other indices, such as a leave
        /// item at 5, are left unchanged.
        /// </summary>
        private void UpdateItems_B2B(int index)
        {
            AppsLogger.Log();
            if (itemModel == null)
            {
                AppsLogger.Log(" UpdateItems, itemModel undefined");
                return;
            }
            bool bAvailable = false;
            switch (index)
            {
                case 0://delete
                    {
                        bAvailable = CommonOperation.CheckOptionAvailable(0, ItemModel);
                        optionList.DisableItem(index, !bAvailable);
                    }
                    break;
                case 3://reinstall
                    {
                        bAvailable = CommonOperation.CheckOptionAvailable(4, ItemModel);
                        optionList.DisableItem(index, !bAvailable);
                    }
                    break;
                case 4://ViewDetail
                    {
                        bAvailable = CommonOperation.CheckOptionAvailable(5, ItemModel);
                        optionList.DisableItem(index, !bAvailable);
                    }
                    break;
                case 1://add to taskbar
                    {
                        bAvailable = CommonOperation.CheckOptionAvailable(1, ItemModel);
                        if (!bAvailable)
                        {
                            optionList.DisableItem(index, true);
                        }
                        else
                        {
                            bool bIsAddToHome = false;
                            bool bNoParementLock = false;
                            // bIsAddToHome true means the app can still be added; when false the
                            // item is disabled and, outside the LFD branch, relabeled to its
                            // "added" text.
                            CommonOperation.IsAvailableAddToHome(itemModel.Id, out bIsAddToHome, out bNoParementLock);
                            {
                                ListOption.ItemData itemdata = new ListOption.ItemData();

                                // The first matching flag picks the label. In the LFD branch the
                                // label stays the fixed task bar or favorites text whatever
                                // bIsAddToHome is, but the disabled state below still follows it.
                                if (CommonStatusFunction.IsTheWallSupport())
                                {
                                    itemdata.MainText = bIsAddToHome ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("WALL_SID_ADDED_HOME");
                                }
                                else if (CommonStatusFunction.IsLFDModel())
                                {
                                    if (CommonStatusFunction.IsFlipProduct())
                                    {
                                        itemdata.MainText = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                                    }
                                    else
                                    {
                                        itemdata.MainText = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                                    }
                                }
                                else
                                {
                                    itemdata.MainText = bIsAddToHome ? StoreResources.GetText("COM_TV_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADDED_HOME");
                                }

                                optionList.UpdateData(index, itemdata);
                                optionList.DisableItem(index, !bIsAddToHome);
                            }
                        }
                    }
                    break;
                case 2://move
                    optionList.DisableItem(index, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Non-LFD counterpart of UpdateItems_B2B, where the list index is passed to
        /// CheckOptionAvailable unchanged. Indices 0, 4 and 5 are enabled by availability alone, 2
        /// also relabels lock, 1 handles add to home, and 3 is always enabled. The loop bound
        /// texts.Length (6) means index 6 is not visited.
        /// </summary>
        private void UpdateItems(int index)
        {
            AppsLogger.Log(" UpdateItems index:" + index);
            if (itemModel == null)
            {
                AppsLogger.Log(" UpdateItems, itemModel undefined");
                return;
            }

            bool bAvailable = CommonOperation.CheckOptionAvailable(index, itemModel);
            AppsLogger.Log("UpdateItems, bAvailable :" + bAvailable);

            switch (index)
            {
                case 0://delete
                case 4://ViewDetail
                case 5://Leave Beta test Service
                    {
                        optionList.DisableItem(index, !bAvailable);
                    }
                    break;
                case 2://Lock 
                    {
                        UpdateLockText();
                        optionList.DisableItem(index, !bAvailable);
                    }
                    break;
                case 1://add to taskbar
                    {
                        if (!bAvailable)
                        {
                            // Only apps found in BuiltInAppDictionary get their label reset to the
                            // model's base add text before being disabled; other apps keep
                            // whatever label they last had.
                            if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(itemModel.Id))
                            {
                                String textTaskbarDisable = StoreResources.GetText("COM_TV_SID_ADD_TO_HOME");
                                if (CommonStatusFunction.IsLFDModel())
                                {
                                    if (CommonStatusFunction.IsFlipProduct())
                                    {
                                        textTaskbarDisable = StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR");
                                    }
                                    else
                                    {
                                        textTaskbarDisable = StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
                                    }
                                }

                                ListOption.ItemData it = new ListOption.ItemData();
                                it.MainText = textTaskbarDisable;
                                optionList.UpdateData(index,it);
                            }

                            optionList.DisableItem(index, true);
                        }
                        else
                        {
                            bool bIsAddToHome = false;
                            bool bIsDefaultParentLockApp = false;
                            CommonOperation.IsAvailableAddToHome(itemModel.Id, out bIsAddToHome, out bIsDefaultParentLockApp);
                            {
                                ListOption.ItemData itemdata = new ListOption.ItemData()
                                {
                                    MainText = bIsAddToHome ? (CommonStatusFunction.IsTheWallSupport() ? StoreResources.GetText("WALL_SID_ADD_TO_HOME") : StoreResources.GetText("COM_TV_SID_ADD_TO_HOME")) :
                                    (CommonStatusFunction.IsTheWallSupport() ? StoreResources.GetText("WALL_SID_ADDED_HOME") : StoreResources.GetText("COM_TV_SID_ADDED_HOME"))
                                };
                                optionList.UpdateData(index, itemdata);
                                // Enabled only while the app can still be added, so an app already
                                // on home shows the "added" text greyed out.
                                optionList.DisableItem(index, !bIsAddToHome);
                            }
                        }
                    }
                    break;
                case 3://move
                    optionList.DisableItem(index, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the unlock text only when device parental lock is on and this app is locked,
        /// otherwise the lock text. It writes index 2, the lock position in the non-LFD layout, and
        /// needs appModel to be set.
        /// </summary>
        private void UpdateLockText()
        {
            ListOption.ItemData itemdata = new ListOption.ItemData()
            {
                MainText = ((DeviceInfo.Instance.bParentalLock && appModel.IsLock) ? StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK") : StoreResources.GetText("SID_LOCK_KR_HOTEL"))
            };
            optionList.UpdateData(2, itemdata);
        }
        /// <summary>
        /// Returns focus to this app's tile in the setting list's main group, but only while
        /// SettingView is current and UpdateInfo has supplied the list.
        /// </summary>
        private void OnSettingListFocus(object para)
        {
            AppsLogger.Log();
            if ("SettingView" == CommonFunctions.GetCurrentViewName())
            {
                if (settingList != null)
                {
                    StoreFocusController.SetListFocus(settingList, (int)SettingOptionGroupType.GroupMain, LinearItemIndex);
                }
            }
        }

        /// <summary>
        /// The payload must be JSON carrying appID and eventType. Events for other apps, or
        /// arriving after the list is destroyed, are ignored.
        /// </summary>
        private void OnEventHandler(global::System.Object obj)
        {
            AppsLogger.Log();
            var evt = obj as JsonData;

            if (evt == null || (string)evt["appID"] != itemModel.Id || null == optionList)
                return;

            string eventType = (string)evt["eventType"];

            // Any terminal download or install outcome recomputes all item states for the app.
            if (eventType == "EVENT_DOWNLOAD_CANCELED"
                || eventType == "EVENT_DOWNLOAD_FAILED"
                || eventType == "EVENT_INSTALL_SUCCESS"
                || eventType == "EVENT_INSTALL_FAILED")
            {
                AppsLogger.Log("update textitem for reinstall");
                UpdateListText();
            }
            else if (eventType == "EVENT_DOWNLOAD_START")
            {
                AppsLogger.Log("disable textitem for reinstall start");
                // While a download runs, only move and view details stay usable.
                DisableListForReInstall();
            }
        }

        /// <summary>
        /// On app activation, a list that exists but is hidden is shown again with its handlers.
        /// </summary>
        private void OnActive(object obj)
        {
            AppsLogger.Log("IsShowing = " + IsShowing);
            if (null != optionList && !IsShowing)
            {
                ShowView();
            }
        }

        /// <summary>
        /// Clearing the flag here means a delete that was waiting on a PIN does not continue after
        /// the app is deactivated and reactivated.
        /// </summary>
        private void OnDeactive(object obj)
        {
            AppsLogger.Log();
            if (null != optionList)
            {
                HideView();
                isDeleteItemClick = false;
            }   
        }

        /// <summary>
        /// Any open popup is closed because the app set has changed. A refresh event is raised only
        /// while the app is active.
        /// </summary>
        private void OnAppNumChanged(object obj)
        {
            AppsLogger.Log();
            bool isPopupView = PopupController.IsPopupShow();
            if (isPopupView)
            {   
                PopupController.HideView();
            }
            if (AppController.AppState.Stat_Active == AppController.GetAppState())
            {
                AppsLogger.Log("App Num Changed,  update option list position!");
                EventMediator.Trigger("EVENT_SETTING_OPTION_LIST_REFRESH", null);
            }
        }

        /// <summary>
        /// Any earlier delete-popup timer is disposed first, so only one pending popup exists; the
        /// default delay is 300 ms.
        /// </summary>
        private void StartTimer(uint millisecond = 300)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! " + millisecond);
            showDeletePopupTimer = new Timer(millisecond);
            showDeletePopupTimer.Tick += ShowDeletePopupTimerTick;
            showDeletePopupTimer.Start();
        }

        private void StopTimer()
        {
            AppsLogger.Log();
            if (showDeletePopupTimer != null)
            {
                showDeletePopupTimer.Stop();
                showDeletePopupTimer.Tick -= ShowDeletePopupTimerTick;
                showDeletePopupTimer.Dispose();
                showDeletePopupTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the timer after this single tick; StopTimer still disposes it on
        /// the next StartTimer call.
        /// </summary>
        private bool ShowDeletePopupTimerTick(object source, EventArgs e)
        {
            AppsLogger.Log();
            ShowDeleteMyAppsPopup();
            return false;
        }

        /// <summary>
        /// One PIN acceptance serves two flows. After a delete click on a locked app it schedules
        /// the delete popup; otherwise it toggles this app's lock, stores the state, publishes it
        /// and refreshes the lock label.
        /// </summary>
        private void OnPinAccepted(object o)
        {
            AppsLogger.Log("OnPinAccepted");
            AppsLogger.Log("before is_lock :" + appModel.IsLock);
            AppsLogger.Log("isDeleteItemClick : " + isDeleteItemClick);

            if (isDeleteItemClick)
            {
                // Clearing the flag makes the next PIN acceptance toggle the lock again.
                StartTimer();
                isDeleteItemClick = false;

                return;
            }
            // Inverts the lock. A locked app gives 0, so SetAppLock unlocks it and IsLock becomes
            // false; an unlocked app gives 1 and IsLock becomes true.
            int isLock = appModel.IsLock ? 0 : 1;
            WasWrapper.SetAppLock(itemModel.Id, isLock);
            appModel.IsLock = (isLock == 1);

            // Builds {"LockApp":[{"appLock":<new state>}]}, an array holding one entry, and writes
            // it as a string to the VCONF_APPSTORE_APP_ICON key.
            JsonData lockInfo = new JsonData();
            lockInfo.Add("appLock", appModel.IsLock);
            JsonData obj = new JsonData
            {
                ["LockApp"] = new JsonData()
            };
            obj["LockApp"].SetJsonType(JsonType.Array);
            obj["LockApp"].Add(lockInfo);
            VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, obj.ToString());
            UpdateLockText();
            AppsLogger.Log("after is_lock :" + appModel.IsLock);
        }

        /// <summary>
        /// optionList is dereferenced here, so this handler relies on DestroyView detaching it
        /// before the list is nulled.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log(" OnRelayout ,UnitSizeHeight: " + optionList.UnitSizeHeight);
            //change ListOption height according to the item num
            UpdateListOptionHeight();
            AppsLogger.Log(" optionList.UnitSizeHeight:" + optionList.UnitSizeHeight);

            // Restarting the 30 ms timer on each relayout collapses a burst of relayouts into a
            // single refresh event after the last one.
            CreateTimer();
        }

        private void CreateTimer()
        {
            AppsLogger.Log();
            RemoveTimer();
            updatePositionTimer = new Timer(30);
            updatePositionTimer.Tick += TimerTick;
            updatePositionTimer.Start();
        }

        public void RemoveTimer()
        {
            if (updatePositionTimer != null)
            {
                updatePositionTimer.Stop();
                updatePositionTimer.Tick -= TimerTick;
                updatePositionTimer.Dispose();
                updatePositionTimer = null;
            }
        }

        /// <summary>
        /// Raises the refresh event once and disposes its own timer; returning false also stops the
        /// tick.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log();
            EventMediator.Trigger("EVENT_SETTING_OPTION_LIST_REFRESH", null);
            RemoveTimer();
            return false;
        }
        /// <summary>
        /// Uses the live item count, so a leave item counts. In Sero mode seven items give 7 *
        /// SETTING_OPTION_LIST_ITEM_H + SETTING_OPTION_LIST_OFFSET_HEIGHT; otherwise the height is
        /// the fixed SETTING_OPTION_LIST_H.
        /// </summary>
        public void UpdateListOptionHeight()
        {
            AppsLogger.Log("update listoption height");
            if (optionList != null)
            {
                AppsLogger.Log("optionList.NumOfItem :" + optionList.NumOfItem);
                optionList.UnitSizeHeight =
                    DeviceInfo.Instance.IsSeroMode ? OSDDefines.SETTING_OPTION_LIST_ITEM_H * optionList.NumOfItem + OSDDefines.SETTING_OPTION_LIST_OFFSET_HEIGHT : OSDDefines.SETTING_OPTION_LIST_H;
                optionList.UpdateLayout();
            }
        }

        /// <summary>
        /// Shared KPI payload: the app id, a one-based position (index 0 gives "1"), and "n" when
        /// the login state is 0, else "y".
        /// </summary>
        private JsonData SetKpiDesOnSettingOptionListView()
        {
            AppsLogger.Log(" ");
            JsonData kpiDes = new JsonData
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = (LinearItemIndex + 1).ToString(),
                ["ssostatus"] = SSOWrapper.GetSSOLoginState() == 0 ? "n" : "y"
            };
            return kpiDes;
        }

        /// <summary>
        /// Speaks the newly focused item only for focus-change events whose param[2] and param[3]
        /// are both non-negative; the item view sits at index 1 of the event's data array.
        /// </summary>
        private void OnOptionListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log(" ");
            if (null == optionList)
            {
                return;
            }
            if(e.EventType == ListBase.ListEventType.EventFocusedItemChange)
            {
                AppsLogger.Log("setting option list view focus change");
                if (e.param[2] > -1 && e.param[3] > -1)
                {
                    PlayVoiceGuide(((object[])e.data)[1]);
                }
            }
        }
        /// <summary>
        /// Speaks "&lt;label&gt;,&lt;button text&gt;" and appends ",&lt;disabled text&gt;" when the
        /// item is disabled. If the data is not a TextTileSingleLine, the label is appended as
        /// nothing and only the button text follows the comma.
        /// </summary>
        private void PlayVoiceGuide(object data)
        {
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }

            TextTileSingleLine textTile = data as TextTileSingleLine;
            StringBuilder sb = new StringBuilder();
            sb.Append(textTile?.MainText).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
            if (textTile != null && textTile.Disabled)
            {
                sb.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
            }

            VoiceGuideMgr.Instance.VoiceGuide(sb.ToString(), false);
        }

        /// <summary>
        /// Click indices follow the label order from GetText. LFD and non-LFD layouts differ by the
        /// lock entry, which shifts move, reinstall, view details and leave by one.
        /// </summary>
        public void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log(" itemIndex :" + e.ItemIndex + ",sender:" + sender);
            Component itemView = e.ItemView;
            AppsLogger.I(" itemView :" + itemView);
            if (itemView == null || null == optionList)
            {
                AppsLogger.Log(" itemView/optionlist is null ");
                return;
            }

            AppsLogger.Log(" optionList :" + optionList);

            // LFD order: 0 delete, 1 task bar or favorites, 2 move, 3 reinstall, 4 view details, 5
            // leave.
            if (CommonStatusFunction.IsLFDModel())
            {
                //do nomal handle without locked/Beta
                AppsLogger.Log("B2B mode, no lock item");
                switch (e.ItemIndex)
                {
                    case 0://delete
                        DeleteItemPress(itemView);
                        break;
                    case 1:
                        AddToHomePress(itemView);
                        break;
                    case 2:
                        AppsLogger.Log("press move,LinearItemIndex = " + LinearItemIndex);
                        // The move mode is started elsewhere, keyed by this app's position in the
                        // setting list.
                        EventMediator.Trigger("EVENT_START_MOVE", LinearItemIndex);
                        break;
                    case 3://reinstall
                        ReinstallItemPress(itemView);
                        break;
                    case 4://ViewDetail
                        ViewDetailItemPress(itemView);
                        break;
                    case 5://Leave
                        CommonOperation.OnPressLeave(itemView, itemModel, appModel);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Non-LFD order: 0 delete, 1 add to home, 2 lock, 3 move, 4 reinstall, 5 view
                // details, 6 leave.
                switch (e.ItemIndex)
                {
                    case 1:
                        AddToHomePress(itemView);
                        break;
                    case 0://delete
                        DeleteItemPress(itemView);
                        break;
                    case 2:
                        LockItemPress(itemView);
                        break;
                    case 3:
                        AppsLogger.Log("press move,LinearItemIndex = " + LinearItemIndex);
                        EventMediator.Trigger("EVENT_START_MOVE", LinearItemIndex);
                        break;
                    case 4://reinstall
                        ReinstallItemPress(itemView);
                        break;
                    case 5://ViewDetail
                        ViewDetailItemPress(itemView);
                        break;
                    case 6://Leave
                        CommonOperation.OnPressLeave(itemView, itemModel, appModel);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The KPI event is logged on every press. The add is attempted only when the app is not
        /// being installed, with focus set to return to the add-to-home item of the menu group.
        /// </summary>
        public void AddToHomePress(Component itemView)
        {
            AppsLogger.Log("AddToHomePress");
            if (itemView == null)
            {
                return;
            }

            AppsKPILogger.AddEventLog("SETTINGSADDTOHOME", SetKpiDesOnSettingOptionListView());
            if (!WasWrapper.IsInstallingApp(itemModel.Id))
            {
                FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
                focusView.FocusWidgetGroupIndex = (int)SettingOptionGroupType.GroupMenu;
                focusView.FocusWidgetItemIndex = (int)CommonDefines.OptionListItems.AddToHome;
                CommonOperation.AddToHome(itemModel.Id,itemModel.MainText,appModel.AppIconUrl,focusView);
            }
            else
            {
                AppsLogger.Log("AddToHome disable");
            }
        }

        /// <summary>
        /// The KPI is logged and the return focus is set before the disabled check, so both paths
        /// record the press. An enabled item on a locked app asks for the PIN first, an enabled
        /// unlocked app goes straight to the delete popup, and a disabled item shows message box
        /// type 27.
        /// </summary>
        public void DeleteItemPress(Component itemView)
        {
            AppsLogger.Log("delete itemIndex: " + LinearItemIndex);
            if (itemView == null)
            {
                return;
            }

            JsonData kpides = new JsonData
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = (LinearItemIndex + 1).ToString()
            };

            AppsKPILogger.AddEventLog("SETTINGSDELETE", kpides);
            FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
            focusView.FocusWidgetGroupIndex = (int)SettingOptionGroupType.GroupMenu;
            focusView.FocusWidgetItemIndex = (int)CommonDefines.OptionListItems.Delete;

            if (!itemView.Disabled)
            {
                bool isLocked = appModel.IsLock;
                AppsLogger.Log("isLocked :" + isLocked);
                if (isLocked)
                {
                    AppsLogger.Log("show pin pop up : " + itemModel.MainText);
                    JsonData data = new JsonData()
                    {
                        ["isLocked"] = isLocked,
                        ["appId"] = itemModel.Id
                    };
                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, focusView, data, null);
                    // Set only after the PIN popup is requested; OnPinAccepted reads it to
                    // continue with deletion instead of toggling the lock.
                    isDeleteItemClick = true;
                }
                else
                {
                    ShowDeleteMyAppsPopup();
                }
            }
            else
            {
                AppsLogger.Log("can't delete App");
                JsonData data = new JsonData
                {
                    ["msgBoxType"] = 27
                };
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focusView, data, null);
            }
        }

        /// <summary>
        /// Opens message box type 12 for this app. The app_list array holds a single entry with the
        /// app id, and focus is set to return to the delete item.
        /// </summary>
        private void ShowDeleteMyAppsPopup()
        {
            AppsLogger.Log("delete App : " + itemModel.MainText);
            FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
            focusView.FocusWidgetGroupIndex = (int)SettingOptionGroupType.GroupMenu;
            focusView.FocusWidgetItemIndex = (int)CommonDefines.OptionListItems.Delete;

            JsonData data = new JsonData
            {
                ["msgBoxType"] = 12,
                ["app_title"] = itemModel.MainText,
                ["app_list"] = new JsonData()
            };

            data["app_list"].SetJsonType(JsonType.Array);
            JsonData appInfo = new JsonData
            {
                ["app_id"] = itemModel.Id
            };
            data["app_list"].Add(appInfo);
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focusView, data, null);
        }

        /// <summary>
        /// A PIN popup opens whether the app is locked or not; isLocked tells the popup which
        /// direction applies, and OnPinAccepted performs the toggle. A disabled item shows message
        /// box type 26 with lock-specific texts instead.
        /// </summary>
        public void LockItemPress(Component itemView)
        {
            AppsLogger.Log();
            if (itemView == null)
            {
                return;
            }

            JsonData kpides = new JsonData
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = (LinearItemIndex + 1).ToString(),
                ["islock"] = appModel.IsLock ? "y" : "n"
            };

            AppsKPILogger.AddEventLog("SETTINGSLOCK", kpides);
            FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
            focusView.FocusWidgetGroupIndex = (int)SettingOptionGroupType.GroupMenu;
            focusView.FocusWidgetItemIndex = (int)CommonDefines.OptionListItems.Lock;
            if (!itemView.Disabled)
            {
                bool isLocked = appModel.IsLock;

                AppsLogger.Log("isLocked :" + isLocked);
                JsonData data = new JsonData()
                {
                    ["isLocked"] = isLocked,
                    ["appId"] = itemModel.Id
                };
                PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, focusView, data, null);
            }
            else
            {
                AppsLogger.Log("can't locked");
                JsonData data = new JsonData
                {
                    ["msgBoxType"] = 26
                };
                data["title"] = StoreResources.GetText("SID_LOCK_UNLOCK_KR_LOCK");
                data["contentText"] = StoreResources.GetText("TV_SID_THIS_APP_CANNOT_LOCKED");
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focusView, data, null);
            }
        }
        /// <summary>
        /// An enabled item starts installation with the app's size and icon after the network
        /// check. A disabled item shows message box type 26 with no focus view passed.
        /// </summary>
        public void ReinstallItemPress(Component itemView)
        {
            AppsLogger.Log();
            if (itemView == null)
            {
                return;
            }

            AppsKPILogger.AddEventLog("SETTINGSREINSTALL", SetKpiDesOnSettingOptionListView());

            if (!itemView.Disabled)
            {
                FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
                focusView.FocusWidgetGroupIndex = (int)SettingOptionGroupType.GroupMenu;
                focusView.FocusWidgetItemIndex = (int)CommonDefines.OptionListItems.Reinstall;

                // CheckNetWork gets the focus view and true; a false result stops the press before
                // any install starts.
                if (!NetWorkWrapper.CheckNetWork(focusView, true))
                {
                    return;
                }
                InstallMgr.InstallApp(itemModel.Id, itemModel.MainText, appModel.app_size, false, appModel.AppIconUrl, null);
            }
            else
            {
                AppsLogger.Log("can't Reinstall");
                JsonData data = new JsonData
                {
                    ["msgBoxType"] = 26
                };
                data["title"] = StoreResources.GetText("TV_SID_REINSTALL");
                data["contentText"] = StoreResources.GetText("COM_TV_SID_APP_CANNOT_REINSTALLED");
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data, null);
            }
        }

        /// <summary>
        /// An enabled item passes the network check, then navigates to DetailView. A disabled item
        /// shows message box type 26 explaining that the app has no details.
        /// </summary>
        public void ViewDetailItemPress(Component itemView)
        {
            AppsLogger.Log();
            if (itemView == null)
            {
                return;
            }

            JsonData kpides = new JsonData
            {
                ["appid"] = itemModel.Id,
                ["appposition"] = (LinearItemIndex + 1).ToString()
            };
            AppsKPILogger.AddEventLog("SETTINGSVIEWDETAILS", kpides);

            if (!itemView.Disabled) //view detail enabled
            {
                AppsLogger.Log("view details");
                FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
                focusView.FocusWidgetGroupIndex = (int)SettingOptionGroupType.GroupMenu;
                // On LFD models view details is item 4, so the fixed index replaces the enum value
                // used for the non-LFD layout.
                focusView.FocusWidgetItemIndex = CommonStatusFunction.IsLFDModel() ? 4 : (int)CommonDefines.OptionListItems.ViewDetail;

                if (!NetWorkWrapper.CheckNetWork(focusView, true))
                {
                    return;
                }

                // Marks that the detail view was opened from here; callers read it through
                // IsOptionViewDetail.
                IsViewDetail = true;
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.ParentView= (Layout)CommonFunctions.GetRootParent();
                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                viewInfo.navigateViewInfo.ViewID = "DetailView";
                // Tells the router where focus returns when DetailView closes: this app's tile in
                // the setting list's main group.
                AppsViewInfo currentDetailViewInfo = new AppsViewInfo
                {
                    FocusWidget = settingList,
                    FocusWidgetGroupIndex = (int)SettingOptionGroupType.GroupMain,
                    FocusWidgetItemIndex = LinearItemIndex
                };
                AppsViewInfo navigateDetailViewInfo = new AppsViewInfo()
                {
                    AppID = itemModel.Id,
                };
                viewInfo.currentViewInfo.Parameter = currentDetailViewInfo;
                viewInfo.navigateViewInfo.Parameter = navigateDetailViewInfo;
                Router.GetInstance().Navigate("DetailView", viewInfo, null, null);
            }
            else//can't view detail
            {
                AppsLogger.Log("can not view detail");
                JsonData data = new JsonData
                {
                    ["msgBoxType"] = 26
                };
                data["title"] = StoreResources.GetText("TV_SID_VIEW_DETAILS");
                data["contentText"] = StoreResources.GetText("COM_TV_SID_APP_HAS_NOT_DETAILS");
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data, null);
            }
        }

        /// <summary>
        /// Handles only key-down Left and Right, swapping them when the display is reversed, and
        /// consumes them by returning true. Every other key returns false so the list handles it.
        /// </summary>
        bool OnOptionKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left")
                {
                    if (DeviceInfo.Instance.IsReversed)
                    {
                        MoveRight();
                    }
                    else
                    {
                        MoveLeft();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    if (DeviceInfo.Instance.IsReversed)
                    {
                        MoveLeft();
                    }
                    else
                    {
                        MoveRight();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing on the first app; otherwise it marks the option list's menu group and moves
        /// setting list focus to the previous app.
        /// </summary>
        private void MoveLeft()
        {
            AppsLogger.Log();
            if (LinearItemIndex > 0)
            {
                StoreFocusController.SetOptionListFocus(OptionList, (int)SettingOptionGroupType.GroupMenu);
                int itemIndex = LinearItemIndex-1;
                StoreFocusController.SetListFocus(settingList, (int)SettingOptionGroupType.GroupMain, itemIndex);
            }
        }

        /// <summary>
        /// The item count comes from the list's bridge and is 0 when no bridge exists.
        /// LinearItemIndex &lt; -1 is then false and nothing moves. With five apps, index 4 stops
        /// too, since 4 &lt; 4 is false.
        /// </summary>
        private void MoveRight()
        {
            AppsLogger.Log();
            int itemCount = 0;
            Bridge bridge = settingList.GetBridge();
            if (bridge != null)
            {
                itemCount = bridge.GetItemCount((int)SettingOptionGroupType.GroupMain);
            }

            if (LinearItemIndex < itemCount - 1)
            {
                StoreFocusController.SetOptionListFocus(OptionList, (int)SettingOptionGroupType.GroupMenu);
                int itemIndex = LinearItemIndex + 1;
                StoreFocusController.SetListFocus(settingList, (int)SettingOptionGroupType.GroupMain, itemIndex);
            }
        }

        /// <summary>
        /// LFD keeps indices 2 and 4 (move, view details) enabled; non-LFD keeps 3 and 5, the same
        /// two actions shifted by the lock entry. Every other label index is disabled.
        /// </summary>
        private void DisableListForReInstall()
        {
            AppsLogger.Log("DisableListForReInstall");

            for (int index = 0; index < texts.Length; ++index)
            {
                if (CommonStatusFunction.IsLFDModel())
                {
                    if (index == 2 || index == 4)
                    {
                        optionList.DisableItem(index, false);
                    }
                    else
                    {
                        optionList.DisableItem(index, true);
                    }
                }
                else
                {
                    if (index == 3 || index == 5)
                    {
                        optionList.DisableItem(index, false);
                    }
                    else
                    {
                        optionList.DisableItem(index, true);
                    }
                }
            }
        }
        /// <summary>
        /// The payload must be a boxed bool, since the unboxing cast fails on anything else. False
        /// disables every label index; true recomputes states through UpdateListText.
        /// </summary>
        private void UpdateItemState(object obj)
        {
            AppsLogger.Log();
            bool isPopupShow = (bool)obj;
            if (optionList != null)
            {
                if (!isPopupShow)
                {
                    for (int index = 0; index < texts.Length; ++index)
                    {
                        optionList.DisableItem(index, true);
                    }
                }
                else
                {
                    UpdateListText();
                }
            }
        }

        /// <summary>
        /// Shows message box type 21 anchored to the currently focused view.
        /// </summary>
        private void ShowFailToUninstallMsgBox(object obj)
        {
            AppsLogger.Log("fail to Uninstall");
            JsonData data = new JsonData
            {
                ["msgBoxType"] = 21
            };
            FluxViewEx focusView = StoreFocusController.GetCurrentFocus();
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, focusView, data, null);
        }

    }
}
