/*
 * Builds and drives the Settings page's horizontal list of installed apps together with the option
 * list of the chosen app. RenderView creates the ListHEx, fills it from the view model, binds it
 * to MyAppsCollection and to the view model's DataList, and subscribes three EventMediator events.
 * DestroyView removes those same subscriptions and disposes the list, so the two calls are meant
 * to be paired. A click normally opens the option list for the clicked app, but while move mode is
 * on it ends the move instead. EVENT_START_MOVE starts move mode and records the start index in
 * moveFromIndex; OnCancelMoveMode reads that index to reorder both the view model and the bridge,
 * then resets it to -1.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The list of installed apps on the Settings page; OK on an app opens its option list (SettingOptionListView).
    /// </summary>
    internal class SettingListView
    {
        /// <summary>
        /// The layout given to RenderView, kept so the option list can be added to the same parent
        /// the first time it is rendered.
        /// </summary>
        private Layout parentLayout = null;
        private SettingViewModel settingViewModel = null;
        /// <summary>
        /// Index where the current move began; -1 means no move is in progress, and
        /// OnCancelMoveMode saves only when this is 0 or more.
        /// </summary>
        private int moveFromIndex = -1;

        public ListHEx SettingList { get; private set; }
        public SettingOptionListView OptionView { get; private set; }

        public void RenderView(Layout parent, SettingViewModel viewModel)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            parentLayout = parent;
            settingViewModel = viewModel;

            SettingList = new ListHEx(CommonDefines.LinearType.eLinearSetting, "P_ListH_02");
            SettingList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            SettingList.UnitSizeHeight = OSDDefines.MAIN_DOWNLOAD_LIST_H;
            SettingList.Name = "SettingView.SettingList";
            // The list's data is filled from the view model before the bridge is created;
            // BindProperty then ties later DataList changes to the list.
            SettingList.DataList = viewModel.CreateDataList();
            SettingList.CreateBridge(null, 0, SettingList.Name);
            SettingList.BindCollection(MyAppsCollection.Instance);
            SettingList.BindProperty(ListHEx.BindPropertyType.DATA_LIST, viewModel, nameof(SettingViewModel.DataList));
            SettingList.ItemClickEvent += OnItemClicked;
            parentLayout?.Add(SettingList);

            // Only the option view object is created here; its own list is built lazily by
            // ShowOptionList the first time an app is opened.
            OptionView = new SettingOptionListView(viewModel);
            EventMediator.On(CommonDefines.EVENT_START_MOVE, OnStartMove);
            EventMediator.On(CommonDefines.EVENT_SETTING_OPTION_LIST_REFRESH, OnOptionListRefresh);
            EventMediator.On(CommonDefines.EVENT_SETTING_OPTION_HIDE, OnOptionHide);
        }

        public void ShowView()
        {
            SettingList?.Show();
        }

        public void HideView()
        {
            SettingList?.Hide();
        }

        public void DestroyView()
        {
            EventMediator.Remove(CommonDefines.EVENT_START_MOVE, OnStartMove);
            EventMediator.Remove(CommonDefines.EVENT_SETTING_OPTION_LIST_REFRESH, OnOptionListRefresh);
            EventMediator.Remove(CommonDefines.EVENT_SETTING_OPTION_HIDE, OnOptionHide);
            if (SettingList != null)
            {
                SettingList.ItemClickEvent -= OnItemClicked;
                CommonFunctions.ComponentDispose(SettingList);
                SettingList = null;
            }
        }

        /// <summary>
        /// Shows the options of the app at (groupIndex, itemIndex).
        /// </summary>
        public void ShowOptionList(int groupIndex, int itemIndex, bool bAni)
        {
            // The app is read from the list's bridge rather than from the view model, so the index
            // matches the order shown, including after a MoveData.
            ListItemModel model = (SettingList?.GetBridge() as ListHBridge)?.GetData(groupIndex, itemIndex) as ListItemModel;
            AppsLogger.Log("itemIndex = " + itemIndex + ", app = " + model?.Id, AppsLogger.LogLevel.LOG_ERROR);
            if (model == null || OptionView == null)
            {
                return;
            }
            // A null OptionList means the option view has never been rendered. UpdateInfo runs
            // first so both branches show this app: the first time, the view is built in
            // parentLayout, and after that it is only shown again.
            bool first = OptionView.OptionList == null;
            OptionView.UpdateInfo(model, 0, itemIndex, SettingList);
            if (first)
            {
                OptionView.RenderView(parentLayout, model);
            }
            else
            {
                OptionView.ShowView();
            }
            // In both branches, focus goes to the first option (index 0).
            StoreFocusController.SetOptionListFocus(OptionView.OptionList, 0);
            AppsKPILogger.AddEventLog("SETTINGSAPPCLICK", null);
        }

        public void OnCancelMoveMode(bool bSave)
        {
            AppsLogger.Log("bSave = " + bSave, AppsLogger.LogLevel.LOG_ERROR);
            if (SettingList == null)
            {
                return;
            }
            // Ends move mode. When bSave is true and a move is in progress, the focused item is
            // the drop position. For example, a move from 2 with focus now on 5 saves (2, 5) in
            // the view model, moves the bridge item from 2 to 5 in group 0, and refocuses index 5.
            // When bSave is false, the order is left as it was; moveFromIndex is reset in both
            // cases.
            SettingList.AutoEditModeEnabled = false;
            if (bSave && moveFromIndex >= 0)
            {
                int moveToIndex = SettingList.GetFocusedItemIndex();
                // Both the view model and the bridge are changed, so the saved order and the
                // displayed order agree.
                settingViewModel?.SaveListData(moveFromIndex, moveToIndex);
                (SettingList.GetBridge() as ListHBridge)?.MoveData(0, moveFromIndex, moveToIndex);
                SettingList.SetFocusTo(0, moveToIndex);
                AppsKPILogger.AddEventLog("SETTINGSMOVE", null);
            }
            moveFromIndex = -1;
        }

        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            // While move mode is on, OK drops the moved item where the focus is instead of opening
            // its options.
            if (SettingList.AutoEditModeEnabled)
            {
                OnCancelMoveMode(true);
                return;
            }
            ShowOptionList(e.GroupIndex, e.ItemIndex, false);
        }

        private void OnStartMove(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            OptionView?.HideView();
            // If the event carries an int, that is the index to move; otherwise the focused item
            // is moved. The option list is hidden first, and focus is then placed on the item
            // being moved.
            moveFromIndex = obj is int index ? index : SettingList.GetFocusedItemIndex();
            SettingList.AutoEditModeEnabled = true;
            SettingList.SetFocusTo(0, moveFromIndex);
        }

        private void OnOptionListRefresh(object obj)
        {
            OptionView?.UpdateListText();
        }

        private void OnOptionHide(object obj)
        {
            OptionView?.HideView();
        }

        /// <summary>
        /// A tile of an installed app in the settings list.
        /// </summary>
        public class SettingListItemView : AppItemBaseView
        {
            public int ItemIndex { get; set; }

            public SettingListItemView() : base(ItemBaseView.ItemType.Type_C_ImageTileBasic_02_Setting)
            {
                // The tile size comes from the download item dimensions in OSDDefines.
                UnitSize = new FLUX.UnitSize(OSDDefines.MAIN_DOWNLOAD_ITEM_W, OSDDefines.MAIN_DOWNLOAD_ITEM_H);
                Focusable = true;
            }

            public void LoadItem(object data)
            {
                // Data that is not a ListItemModel leaves the tile unchanged. SetAppID runs only
                // when Id is not null, but the icon URL is set in every case.
                ListItemModel itemData = data as ListItemModel;
                if (itemData == null)
                {
                    return;
                }
                ItemData = itemData;
                if (itemData.Id != null)
                {
                    SetAppID(itemData.Id);
                }
                MainImageResourceURL = itemData.AppIconUrl;
            }

            public override void UnloadItem()
            {
                // Inside this nested class, DestroyView resolves to the tile's own inherited
                // method, not the outer list's DestroyView.
                DestroyView();
            }

            public void OnListItemFocusGained(object sender)
            {
                // Speaks the app's main text when the tile gains focus; if no data is loaded, null
                // is passed.
                VoiceGuideMgr.Instance.VoiceGuide(ItemData?.MainText, false);
            }

            public void OnListItemFocusLost(object sender)
            {
            }
        }
    }
}
