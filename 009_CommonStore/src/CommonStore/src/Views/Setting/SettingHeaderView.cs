using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common.Wrapper;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.MediaControl.Wrapper;
using Tizen.TV.Service.MediaExtension.Wrapper;
using Tizen.TV.DownloadableApplications;
using LitJson;
using static Tizen.TV.Service.MediaControl.Wrapper.MediaControlResult;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Owns every component it creates. Each component field stays null until its Render method
    /// runs. Most of the teardown in DestroyView checks for null first, so it can run after a
    /// partial render, for example when the function area or memory row was never built.
    /// </summary>
    internal class SettingHeaderView
    {
        /// <summary>
        /// Container passed to RenderView. headerBg is added to it, but this class never disposes
        /// it.
        /// </summary>
        private Layout parentLayout = null;
        /// <summary>
        /// Outer layout with a fixed header height that holds everything else. ShowView and
        /// HideView toggle only this layout, and DestroyView disposes it last.
        /// </summary>
        private Layout headerBg = null;
        /// <summary>
        /// The header component built from the "C_Header_02" style. Its presence gates most of
        /// DestroyView. Several handlers read named elements from it without a null check, so they
        /// expect it to be alive while events can still arrive.
        /// </summary>
        private Header settingHeader = null;
        /// <summary>
        /// Function area element of the header, looked up by name in RenderHeader. If it is missing
        /// or is not a Layout, RenderSwitcherLayout builds nothing and no tiles ever appear.
        /// </summary>
        private Layout functionAreaLayout = null;
        /// <summary>
        /// Row inside the header's component area that holds the progress bar and any optional
        /// buttons. It is built only when the country code is not CN.
        /// </summary>
        private Layout memoryLayout = null;
        /// <summary>
        /// Storage bar whose value is a percentage in the range 0 to 100.
        /// </summary>
        private ProgressBarStack progressBar = null;
        /// <summary>
        /// Right-aligned row in the function area. Its Relayout event triggers the lazy creation of
        /// every text tile, and its height caps each tile's maximum height.
        /// </summary>
        private Layout switchBgLayout = null;

        /// <summary>
        /// Tile showing the lock option label with its on/off state. It is built only when
        /// BrazilLockController reports support.
        /// </summary>
        private TextTileSingleLine lockSwitchTextTile = null;
        private Switch lockSwitcher = null;
        /// <summary>
        /// Local copy of the lock option status. It is read from BrazilLockController on every
        /// relayout and set by OnLockStateChangeEvent whenever the lock switch changes.
        /// </summary>
        private bool bLockSwitcherOn = false;

        /// <summary>
        /// Tile for the auto-update setting. It hosts the switcher in its ComponentArea element.
        /// </summary>
        private TextTileSingleLine switchTextTile = null;
        private TextTileSingleLine copyRightTextTile = null;
        private TextTileSingleLine updateAllTextTile = null;
        /// <summary>
        /// Auto-update toggle. It stays null when bAutoUpgradeSupport is false, and
        /// OnAutoUpdateSwitchClicked then returns without doing anything.
        /// </summary>
        private Switch switcher = null;
        private SettingViewModel settingViewModel = null;
        /// <summary>
        /// Auto-update label built once when the tile is created. Later state changes write the
        /// tile's MainText directly and leave this field as it was.
        /// </summary>
        private string switchTextStr = null;
        /// <summary>
        /// Set in RenderView from CommonStatusFunction. When false, the auto-update tile and switch
        /// are never built.
        /// </summary>
        private bool bAutoUpgradeSupport = true;
        /// <summary>
        /// Current auto-update setting. It is read from vconf in RenderView and rewritten by
        /// OnStateChangeEvent. While it is true, SetUpdateAllStatus keeps the update-all tile
        /// disabled.
        /// </summary>
        private bool isAutoUpdateOn = false;

        private Layout preBtnLayout = null;
        private ButtonBasicIcon preButtonIcon = null;
        /// <summary>
        /// Close button, built only on touch-capable products that are not flip products.
        /// </summary>
        private ButtonBasicIcon closeButton = null;
        /// <summary>
        /// Info button, built only when IsUserCountShown finds stored user-count data.
        /// </summary>
        private ButtonBasicIcon userCountButton = null;
        /// <summary>
        /// Tooltips are created on a button's first focus and reused on every later focus.
        /// </summary>
        private Tooltip closeBtTooltip = null;
        private Tooltip preBtTooltip = null;
        /// <summary>
        /// Last text written to the bar's second total value. UpdateMemoryText compares against it
        /// to skip repainting when the text has not changed.
        /// </summary>
        private string availableMemoryText = null;

        /// <summary>
        /// Exposes the bar to other views. It is null before RenderMemoryLayout and after
        /// DestroyView, and it is always null when the country code is CN.
        /// </summary>
        public ProgressBarStack HeaderProgressbar
        {
            get
            {
                return progressBar;
            }
        }

        /// <summary>
        /// Used to look up a DownloadableApp record by app id when deciding which installed apps
        /// need an update.
        /// </summary>
        private AppDB pluginAppDB = new AppDB();

        /// <summary>
        /// Does nothing; all setup happens in RenderView.
        /// </summary>
        public SettingHeaderView()
        {
        }

        /// <summary>
        /// Entry point for building the view. A null parent leaves every field null, so later Show,
        /// Hide and Destroy calls do nothing. The auto-update flag and the support flag must be
        /// read before RenderHeader, because tile creation and SetUpdateAllStatus depend on them.
        /// Each call adds another EVENT_INSTALL_SUCCESS subscription.
        /// </summary>
        public void RenderView(Layout parentLayout, SettingViewModel viewModel)
        {
            AppsLogger.Log("");
            if (parentLayout != null)
            {
                this.parentLayout = parentLayout;

                settingViewModel = viewModel;
                // Persisted auto-update setting. OnStateChangeEvent writes this same key back, so
                // the switch shows the stored value on each render.
                isAutoUpdateOn = VconfWrapper.GetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
                bAutoUpgradeSupport = CommonStatusFunction.IsAutoUpgradeSupport();
                AppsLogger.I("RenderView  autoUpdate : " + isAutoUpdateOn.ToString() + ",bAutoUpgradeSupport : " + bAutoUpgradeSupport.ToString());
                // An install success can change which apps still need an update, so the update-all
                // tile's enabled state is re-evaluated.
                EventMediator.On(CommonDefines.EVENT_INSTALL_SUCCESS, OnInstallSuccess);
                RenderHeader();
            }
        }

        /// <summary>
        /// No-op before a render has created headerBg.
        /// </summary>
        public void ShowView()
        {
            if (headerBg != null)
            {
                headerBg.Show();
            }
        }

        /// <summary>
        /// No-op before a render has created headerBg.
        /// </summary>
        public void HideView()
        {
            if (headerBg != null)
            {
                headerBg.Hide();
            }
        }

        /// <summary>
        /// Tears the view down in two groups. Everything under the header is removed only if
        /// settingHeader exists. The previous button is handled separately because it sits in the
        /// header's MainIcon element. Before disposing each component, its handlers are unhooked,
        /// mirroring the subscriptions made in the Render methods. headerBg is disposed
        /// unconditionally at the end.
        /// </summary>
        public void DestroyView()
        {
            if (settingHeader != null)
            {
                if (memoryLayout != null)
                {
                    // The install/uninstall subscription exists only where the memory row was
                    // built, so it is removed inside this branch.
                    EventMediator.Remove(CommonDefines.EVENT_APP_INSTALL_UNINSTALL, UpdateProgressBar);
                    if (progressBar != null)
                    {
                        CommonFunctions.ComponentDispose(progressBar);
                        progressBar = null;
                    }

                    if (closeButton != null)
                    {
                        closeButton.FocusGained -= OnBtFocusGained;
                        closeButton.FocusLost -= OnBtFocusLost;
                        closeButton.KeyEvent -= OnBtKeyEvent;
                        closeButton.TouchEvent -= OnBTTouchEvent;
                        // The close tooltip is detached before its button is disposed. It exists
                        // only if the button ever gained focus.
                        closeButton.DettachTooltip(closeBtTooltip);
                        CommonFunctions.ComponentDispose(closeButton);
                        closeButton = null;
                    }
                    if (userCountButton != null)
                    {
                        userCountButton.FocusGained -= OnBtFocusGained;
                        userCountButton.FocusLost -= OnBtFocusLost;
                        userCountButton.KeyEvent -= OnBtKeyEvent;
                        userCountButton.TouchEvent -= OnBTTouchEvent;
                        CommonFunctions.ComponentDispose(userCountButton);
                        userCountButton = null;
                    }
                    CommonFunctions.ComponentDispose(memoryLayout);
                    memoryLayout = null;
                }
                // The switch's state handler is detached first, so disposing the switch cannot
                // reach OnStateChangeEvent.
                if (switcher != null)
                {
                    switcher.StateChangeEvent -= OnStateChangeEvent;
                    CommonFunctions.ComponentDispose(switcher);
                    switcher = null;
                }

                if (switchTextTile != null)
                {
                    switchTextTile.FocusGained -= OnFocusGained;
                    switchTextTile.FocusLost -= OnFocusLost;
                    switchTextTile.KeyEvent -= OnKeyEvent;
                    switchTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(switchTextTile);
                    switchTextTile = null;
                }

                if (copyRightTextTile != null)
                {
                    copyRightTextTile.KeyEvent -= OnKeyEvent;
                    copyRightTextTile.FocusGained -= OnFocusGained;
                    copyRightTextTile.FocusLost -= OnFocusLost;
                    copyRightTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(copyRightTextTile);
                    copyRightTextTile = null;
                }

                if (updateAllTextTile != null)
                {
                    updateAllTextTile.FocusGained -= OnFocusGained;
                    updateAllTextTile.FocusLost -= OnFocusLost;
                    updateAllTextTile.KeyEvent -= OnKeyEvent;
                    updateAllTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(updateAllTextTile);
                    updateAllTextTile = null;
                }

                if (lockSwitcher != null)
                {
                    lockSwitcher.StateChangeEvent -= OnLockStateChangeEvent;
                    CommonFunctions.ComponentDispose(lockSwitcher);
                    lockSwitcher = null;
                }

                if (lockSwitchTextTile != null)
                {
                    lockSwitchTextTile.FocusGained -= OnFocusGained;
                    lockSwitchTextTile.FocusLost -= OnFocusLost;
                    lockSwitchTextTile.KeyEvent -= OnKeyEvent;
                    lockSwitchTextTile.Execute -= OnTouchEvent;
                    CommonFunctions.ComponentDispose(lockSwitchTextTile);
                    lockSwitchTextTile = null;
                }

                // Relayout must be unhooked before disposal. Otherwise a late relayout would call
                // OnRelayout and try to rebuild tiles into a row that is going away.
                if (switchBgLayout != null)
                {
                    switchBgLayout.Relayout -= OnRelayout;
                    CommonFunctions.ComponentDispose(switchBgLayout);
                    switchBgLayout = null;
                }
                CommonFunctions.ComponentDispose(settingHeader);
                settingHeader = null;
                // Drops the three EventMediator subscriptions added by AddEventListener.
                RemoveEventListener();
            }

            if (preBtnLayout != null)
            {
                if (preButtonIcon != null)
                {
                    preButtonIcon.FocusGained -= OnBtFocusGained;
                    preButtonIcon.FocusLost -= OnBtFocusLost;
                    preButtonIcon.KeyEvent -= OnBtKeyEvent;
                    // The touch handler is removed under the same touch-support condition under
                    // which RenderPreButton attached it.
                    if (CommonStatusFunction.IsTouchSupport())
                    {
                        preButtonIcon.TouchEvent -= OnBTTouchEvent;
                    }
                    preButtonIcon.DettachTooltip(preBtTooltip);
                    CommonFunctions.ComponentDispose(preButtonIcon);
                    preButtonIcon = null;
                }
                CommonFunctions.ComponentDispose(preBtnLayout);
                preBtnLayout = null;
            }
            CommonFunctions.ComponentDispose(headerBg);
        }

        /// <summary>
        /// Builds the header in a fixed order: background, header, padding, optional previous
        /// button, component area width, function area, memory row, tile row, title, layout pass,
        /// then listeners. The component area grows by one gap plus one button width for each
        /// optional button, so the progress bar keeps its width beside them. Example: with touch
        /// support on a non-flip product and stored user-count data, the width is
        /// SETTING_COMPONENT_AREA_W + 2 × (MAIN_HEADER_BUTTON_GAP + SETTING_BUTTON_LAYOUT_W).
        /// </summary>
        private void RenderHeader()
        {
            AppsLogger.Log("");
            headerBg = new Layout(LayoutTypes.Linear);
            headerBg.UnitSizeHeight = OSDDefines.SETTING_HEADER_H;
            headerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            headerBg.BackgroundColor = Color.Transparent;
            headerBg.Name = "SettingHeaderBg";
            parentLayout.Add(headerBg);

            settingHeader = new Header("C_Header_02");
            settingHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            settingHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            settingHeader.Name = "SettingHeader";
            settingHeader.ExpandBgWidthToUIArea = false;

            // Main and sub header rows get equal left and right padding. An element that is
            // missing, or that is not a Layout, is skipped.
            Component mainHeaderObj = settingHeader.GetElement("MainHeader");
            Layout mainHeader = mainHeaderObj as Layout;
            if (mainHeader != null)
            {
                mainHeader.LayoutParam.Padding.Left = mainHeader.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }
            Component subHeaderObj = settingHeader.GetElement("SubHeader");
            Layout subHeader = subHeaderObj as Layout;
            if (subHeader != null)
            {
                subHeader.LayoutParam.Padding.Left = subHeader.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }

            // On touch products only, the previous button is placed inside the MainIcon element.
            // RenderPreLayout must run first, because RenderPreButton receives preBtnLayout and
            // does nothing when it is null.
            if (CommonStatusFunction.IsTouchSupport())
            {
                settingHeader.MainIcon = ResourceManager.GetImagePath() + "common/10_10.png";
                RenderPreLayout();
                RenderPreButton(preBtnLayout);
            }

            if (settingHeader.ComponentArea != null)
            {
                settingHeader.ComponentArea.UnitSizeWidth = OSDDefines.SETTING_COMPONENT_AREA_W;
                // This condition must match the one in RenderMemoryLayout that adds the close
                // button, so the extra width matches the buttons actually present.
                if (CommonStatusFunction.IsTouchSupport() && !CommonStatusFunction.IsFlipProduct())
                {
                    settingHeader.ComponentArea.UnitSizeWidth += OSDDefines.MAIN_HEADER_BUTTON_GAP + OSDDefines.SETTING_BUTTON_LAYOUT_W;
                }

                // Reads local storage again. IsUserCountShown is also called from
                // RenderMemoryLayout and RenderProgressBar, and each call checks the stored value
                // afresh.
                if (IsUserCountShown())
                {
                    settingHeader.ComponentArea.UnitSizeWidth += OSDDefines.MAIN_HEADER_BUTTON_GAP + OSDDefines.SETTING_BUTTON_LAYOUT_W;
                }
                AppsLogger.Log("settingHeader.ComponentArea.UnitSizeWidth = " + settingHeader.ComponentArea?.UnitSizeWidth);
            }

            if (settingHeader.FunctionArea != null)
            {
                // The function area is fetched through GetElement so it can be handled as a
                // Layout. A fixed width policy with right padding keeps the tile row from
                // stretching.
                Component areaObj = settingHeader.GetElement("FunctionArea");
                if (areaObj != null)
                {
                    functionAreaLayout = areaObj as Layout;
                    if (functionAreaLayout != null)
                    {
                        functionAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                        functionAreaLayout.LayoutParam.Padding.Right = OSDDefines.FUNCTIONAREA_PADDING_RIGHT;
                    }
                }
            }
            // The header joins the background only after all its areas are configured.
            headerBg.Add(settingHeader);

            AppsLogger.Log("Current Countrycode :" + DeviceInfo.Instance.Countrycode);
            // For country code CN there is no memory row and no install/uninstall subscription.
            // UpdateProgressBar also returns early for CN, so the bar is never refreshed there.
            if (DeviceInfo.Instance.Countrycode != "CN")
            {
                RenderMemoryLayout();
                EventMediator.On(CommonDefines.EVENT_APP_INSTALL_UNINSTALL, UpdateProgressBar);
            }
            // Depends on functionAreaLayout being set above; otherwise the tile row is skipped.
            RenderSwitcherLayout();
            // Uses the same path as the EVENT_SETTING_UPDATE_TITLE handler, with no payload.
            UpdateHeaderTitle(null);
            AppsLogger.Log("render header end");
            settingHeader.UpdateLayout();
            // Listeners are attached last because handlers such as UpdateHeaderTitle read
            // settingHeader without a null check.
            AddEventListener();
        }

        /// <summary>
        /// Returns true when local storage holds a non-empty string under "EUUserCountData". A
        /// missing item gives null and therefore false. The cast to string throws
        /// InvalidCastException if some other type is stored under that key.
        /// </summary>
        private bool IsUserCountShown()
        {
            AppsLogger.Log("IsUserCountShown");
            string userCountData = (string)StoreLocalStorage.Instance.GetItem("EUUserCountData");
            AppsLogger.Log("userCountData = " + userCountData);
            if (!string.IsNullOrEmpty(userCountData))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the button holder sized to a header button and adds it to the MainIcon element
        /// when that element exists. If the element is missing, the holder is still created and
        /// later disposed by DestroyView, but it is never shown.
        /// </summary>
        private void RenderPreLayout()
        {
            AppsLogger.Log("");
            if (settingHeader != null)
            {
                preBtnLayout = new Layout(LayoutTypes.Linear);
                preBtnLayout.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);
                preBtnLayout.LayoutParam.Align = Aligns.CenterVertical;
                preBtnLayout.BackgroundColor = Color.Transparent;
                preBtnLayout.Name = "SettingPreBtLayout";
                (settingHeader.GetElement("MainIcon"))?.Add(preBtnLayout);
            }
        }

        /// <summary>
        /// Builds the previous button with a touch handler only when touch is supported. Focus and
        /// key handlers are always attached, so the button also works with a remote. The name
        /// "SettingView.Previous" is what the touch and key handlers switch on.
        /// </summary>
        private void RenderPreButton(Layout parent)
        {
            AppsLogger.Log("");
            if (parent != null)
            {
                preButtonIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                preButtonIcon.Name = "SettingView.Previous";
                preButtonIcon.Focusable = true;
                preButtonIcon.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                preButtonIcon.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg";
                preButtonIcon.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preButtonIcon.PointingBehavior = PointingBehaviorMode.EventReceiveOnly;
                    preButtonIcon.TouchEvent += OnBTTouchEvent;
                }
                preButtonIcon.FocusGained += OnBtFocusGained;
                preButtonIcon.FocusLost += OnBtFocusLost;
                preButtonIcon.KeyEvent += OnBtKeyEvent;
                parent.Add(preButtonIcon);
                parent.UpdateLayout();
            }
        }

        /// <summary>
        /// Calls RemoveEventListener first, so repeated calls never leave duplicate EventMediator
        /// subscriptions. The vconf key notification is not among the subscriptions that method
        /// removes.
        /// </summary>
        private void AddEventListener()
        {
            RemoveEventListener();
            EventMediator.On(CommonDefines.EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP, OnActionsWhileNoApps);
            EventMediator.On(CommonDefines.EVENT_ROTATION_CHANGED, RotateChangeEvent);
            EventMediator.On(CommonDefines.EVENT_SETTING_UPDATE_TITLE, UpdateHeaderTitle);
            VconfWrapper.NotifyKeyChanged(CommonDefines.MEMORY_WAS_APP_CHANGE, OnUsbAppChange);
        }

        private void RemoveEventListener()
        {
            EventMediator.Remove(CommonDefines.EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP, OnActionsWhileNoApps);
            EventMediator.Remove(CommonDefines.EVENT_ROTATION_CHANGED, RotateChangeEvent);
            EventMediator.Remove(CommonDefines.EVENT_SETTING_UPDATE_TITLE, UpdateHeaderTitle);
        }

        /// <summary>
        /// vconf callback for the memory key. Both pointer arguments are ignored, and only the
        /// update-all enabled state is recomputed.
        /// </summary>
        private void OnUsbAppChange(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("");
            SetUpdateAllStatus();
        }

        /// <summary>
        /// Builds the bottom-aligned row in the component area. Items are added in order: the
        /// progress bar, then the close button, then the user-count button. ItemGap is set only
        /// when at least one button follows the bar. The two button conditions match the width
        /// added in RenderHeader.
        /// </summary>
        private void RenderMemoryLayout()
        {
            if (settingHeader != null)
            {
                memoryLayout = new Layout(LayoutTypes.Linear);
                memoryLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                memoryLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                memoryLayout.LayoutParam.Align = Aligns.Bottom;
                memoryLayout.LayoutParam.Padding.Top = OSDDefines.SETTING_HEADER_MEMORY_LAYOUT_PADDING_TOP;
                memoryLayout.BackgroundColor = Color.Transparent;
                memoryLayout.Name = "MemoryLayout";
                settingHeader.ComponentArea?.Add(memoryLayout);

                // The bar must be built before the buttons so it comes first in the linear row.
                // RenderProgressBar also relies on memoryLayout already being assigned.
                RenderProgressBar();

                if (CommonStatusFunction.IsTouchSupport() && !CommonStatusFunction.IsFlipProduct())
                {
                    memoryLayout.LayoutParam.ItemGap = OSDDefines.MAIN_HEADER_BUTTON_GAP;
                    RenderCloseButton(memoryLayout);
                }

                if (IsUserCountShown())
                {
                    memoryLayout.LayoutParam.ItemGap = OSDDefines.MAIN_HEADER_BUTTON_GAP;
                    RenderUserCountButton(memoryLayout);
                }

                CommonFunctions.UpdateLayout(memoryLayout);
            }
        }

        /// <summary>
        /// Builds the storage bar. It gets a fixed width when a button may sit beside it, otherwise
        /// it fills the row. The touch check here does not exclude flip products, so a
        /// touch-capable flip product gets a fixed-width bar with no close button next to it.
        /// </summary>
        private void RenderProgressBar()
        {
            AppsLogger.Log("");
            progressBar = new ProgressBarStack("C_ProgressBarStack_01");
            if (CommonStatusFunction.IsTouchSupport() || IsUserCountShown())
            {
                progressBar.UnitSizeWidth = OSDDefines.SETTING_COMPONENT_AREA_W;
            }
            else
            {
                progressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            }
            progressBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            progressBar.BackgroundColor = Color.Transparent;
            // With a range of 0 to 100, CurrentValue is the used-memory percentage computed in
            // UpdateMemoryText.
            progressBar.MinValue = 0;
            progressBar.MaxValue = 100;
            progressBar.Name = "SettingProgressBar";
            
            // All four value text elements get the same fixed width, so the numbers line up
            // whatever their length.
            Component currentValue1Obj = progressBar.GetElement("CurrentValue1");
            TextBox currentValue1Text = currentValue1Obj as TextBox;
            if (currentValue1Text != null)
            {
                currentValue1Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }

            Component totalValue1Obj = progressBar.GetElement("TotalValue1");
            TextBox totalValue1Text = totalValue1Obj as TextBox;
            if (totalValue1Text != null)
            {
                totalValue1Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }

            Component currentValue2Obj = progressBar.GetElement("CurrentValue2");
            TextBox currentValue2Text = currentValue2Obj as TextBox;
            if (currentValue2Text != null)
            {
                currentValue2Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }
            
            Component totalValue2Obj = progressBar.GetElement("TotalValue2");
            TextBox totalValue2Text = totalValue2Obj as TextBox;
            if (totalValue2Text != null)
            {
                totalValue2Text.UnitSizeWidth = OSDDefines.SETTING_PROGRESSBAR_TEXT_W;
            }

            // The first pair of labels is static. The second pair of values is filled from device
            // memory by UpdateMemoryText.
            progressBar.CurrentValue1Text = StoreResources.GetText("COM_SID_USED_KR_ING");
            progressBar.TotalValue1Text = StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER");

            memoryLayout.Add(progressBar);
            // Fills the bar immediately rather than waiting for the first install/uninstall event.
            UpdateProgressBar(null);
        }

        /// <summary>
        /// The title form depends on IsSeroMode, so a rotation re-runs UpdateHeaderTitle. The event
        /// payload is ignored.
        /// </summary>
        private void RotateChangeEvent(object para)
        {
            AppsLogger.Log("RotateChangeEvent IsSeroMode：" + DeviceInfo.Instance.IsSeroMode.ToString());
            UpdateHeaderTitle(null);
        }

        /// <summary>
        /// Chooses one of three titles. Outside develop mode, or on an LFD model, the title is the
        /// plain settings text. In develop mode with IsSeroMode set, the header's MainText element
        /// gets a smaller "(DEVELOP MODE)" suffix through markup. Otherwise the header Text gets a
        /// plain suffix. In the first develop-mode case, a missing or non-TextBox MainText leaves
        /// the title unchanged. The parameter is ignored.
        /// </summary>
        private void UpdateHeaderTitle(object para)
        {
            AppsLogger.Log("[ DEVELOP MODE ]  Updating Title Text");
            if (CommonStatusFunction.IsDevelopMode() && !CommonStatusFunction.IsLFDModel())
            {
                if (DeviceInfo.Instance.IsSeroMode)
                {
                    Component mainTextComponent = settingHeader.GetElement("MainText");
                    TextBox mainText = mainTextComponent as TextBox;
                    if (mainText != null)
                    {
                        // Markup must be enabled so the font tag is applied rather than shown as
                        // literal text.
                        mainText.EnableMarkup = true;
                        mainText.Text = StoreResources.GetText("COM_SID_SETTINGS") + "<font size = '32'>(DEVELOP MODE)</font>";
                        AppsLogger.Log("headerTitle:" + mainText.Text);
                        return;
                    }
                }
                else
                {
                    settingHeader.Text = StoreResources.GetText("COM_SID_SETTINGS") + "(DEVELOP MODE)";
                    return;
                }
            }
            else
            {
                settingHeader.Text = StoreResources.GetText("COM_SID_SETTINGS");
            }
        }

        /// <summary>
        /// Refreshes the memory figures on DeviceInfo and then repaints the bar. It runs once at
        /// render time and again after every app install or uninstall event. The payload is
        /// ignored.
        /// </summary>
        private void UpdateProgressBar(object para)
        {
            if (DeviceInfo.Instance.Countrycode == "CN")
            {
                AppsLogger.Log("It's chinaTV, no need update memory info.");
                return;
            }

            DeviceInfo.Instance.UpdateMemoryInfo();
            UpdateMemoryText();
        }

        /// <summary>
        /// Public so other views can force a repaint. It does nothing before the bar exists. The
        /// used percentage drops any fraction through the int cast: used 3 of total 8 gives 300 / 8
        /// = 37.5, which becomes 37. The available text has the form FormatSize(available) followed
        /// by "(pct%)". CurrentValue and CurrentValue2Text are written on every call; only
        /// TotalValue2Text is compared.
        /// </summary>
        public void UpdateMemoryText()
        {
            if (progressBar != null)
            {
                progressBar.CurrentValue = (int)(DeviceInfo.Instance.UsedMemory * 100 / DeviceInfo.Instance.TotalMemory);
                progressBar.CurrentValue2Text = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());
                StringBuilder str = new StringBuilder(ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString()));
                str.Append("(").Append((int)(DeviceInfo.Instance.AvailableMemory * 100 / DeviceInfo.Instance.TotalMemory)).Append("%)");
                string newAvailableMemoryText = str.ToString();
                // Avoid repeated update total value 2.
                if (string.IsNullOrEmpty(availableMemoryText) || !availableMemoryText.Equals(newAvailableMemoryText))
                {
                    // A layout pass runs only when the available text actually changed.
                    AppsLogger.Log("update available memory text.");
                    progressBar.TotalValue2Text = newAvailableMemoryText;
                    availableMemoryText = newAvailableMemoryText;
                    progressBar.UpdateLayout();
                }
                else
                {
                    AppsLogger.Log("current available memory text is same as before, no need update.");
                }
            }
        }

        /// <summary>
        /// Builds the close button with the name "SettingView.Close", which the touch and key
        /// handlers route on. The touch handler is attached unconditionally here, since
        /// RenderMemoryLayout calls this only on touch-capable products that are not flip products.
        /// </summary>
        private void RenderCloseButton(Layout parent)
        {
            AppsLogger.Log("");
            if (parent != null)
            {
                closeButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                closeButton.Name = "SettingView.Close";
                closeButton.Focusable = true;
                closeButton.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                closeButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg";
                closeButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                closeButton.PointingBehavior = PointingBehaviorMode.EventReceiveOnly;
                closeButton.TouchEvent += OnBTTouchEvent;
                closeButton.UpdateLayout();
                closeButton.FocusGained += OnBtFocusGained;
                closeButton.FocusLost += OnBtFocusLost;
                closeButton.KeyEvent += OnBtKeyEvent;
                parent.Add(closeButton);
            }
        }

        /// <summary>
        /// Builds the info button with the name "SettingView.UserCount". Unlike the other buttons,
        /// its icon uses the full button width as its size. It never gets a tooltip.
        /// </summary>
        private void RenderUserCountButton(Layout parent)
        {
            AppsLogger.Log("");
            if (parent != null)
            {
                userCountButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                userCountButton.Name = "SettingView.UserCount";
                userCountButton.Focusable = true;
                userCountButton.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                userCountButton.IconResourceURL = ResourceManager.GetImagePath() + "apps_ic_info.svg";
                userCountButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                userCountButton.PointingBehavior = PointingBehaviorMode.EventReceiveOnly;
                userCountButton.TouchEvent += OnBTTouchEvent;
                userCountButton.UpdateLayout();
                userCountButton.FocusGained += OnBtFocusGained;
                userCountButton.FocusLost += OnBtFocusLost;
                userCountButton.KeyEvent += OnBtKeyEvent;
                parent.Add(userCountButton);
            }
        }

        /// <summary>
        /// Acts only when the first touch point reaches the Up state. The matching button's tooltip
        /// is hidden before its action runs. Any Up on a ButtonBasicIcon returns true, even for a
        /// name with no case, which consumes the event. Other states and non-button sources return
        /// false.
        /// </summary>
        private bool OnBTTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                AppsLogger.Log(button.Name ?? string.Empty);
                switch (button.Name)
                {
                    case "SettingView.Close":
                        if (closeBtTooltip != null)
                        {
                            closeBtTooltip.Hide();
                        }
                        OnCloseButtonClicked();
                        break;
                    case "SettingView.Previous":
                        if (preBtTooltip != null)
                        {
                            preBtTooltip.Hide();
                        }
                        OnPreButtonClicked();
                        break;
                    case "SettingView.UserCount":
                        OnUserCountButtonClicked();
                        break;
                    default:
                        break;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lowers the MainHeaderLayout element again, undoing the raise done in OnBtFocusGained.
        /// </summary>
        private void OnBtFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (null == button)
            {
                return;
            }
            settingHeader.GetElement("MainHeaderLayout")?.LowerToBottom();
        }

        /// <summary>
        /// On touch products, focusing a header button first triggers an event to hide the setting
        /// options. It then raises MainHeaderLayout so the tooltip draws above the rest of the
        /// screen. Each of the close and previous buttons creates and shows its tooltip on first
        /// focus only; later focuses just read its label. The close tooltip's arrow side depends on
        /// IsReversed. With TTS on, the label is spoken. The user-count button has no tooltip, so
        /// the spoken text stays empty.
        /// </summary>
        private void OnBtFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            ButtonBasicIcon btButton = sender as ButtonBasicIcon;
            if (btButton == null)
            {
                return;
            }

            if (CommonStatusFunction.IsTouchSupport())
            {
                EventMediator.Trigger(CommonDefines.EVENT_SETTING_OPTION_HIDE, null);
            }

            settingHeader.GetElement("MainHeaderLayout")?.RaiseToTop();

            string btStr = string.Empty;
            if (btButton.Name == "SettingView.Close")
            {
                if (closeBtTooltip == null)
                {
                    closeBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                    closeButton.AttachTooltip(closeBtTooltip, DeviceInfo.Instance.IsReversed ? Tooltip.ArrowImagePosition.RightTop : Tooltip.ArrowImagePosition.LeftBottom);
                    closeButton.UpdateLayout();
                    closeBtTooltip.Show();
                }
                btStr = closeBtTooltip?.Label;
            }
            else if (btButton.Name == "SettingView.Previous")
            {
                if (preBtTooltip == null)
                {
                    preBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                    preButtonIcon.AttachTooltip(preBtTooltip, Tooltip.ArrowImagePosition.Bottom);
                    preButtonIcon.UpdateLayout();
                    preBtTooltip.Show();
                }
                btStr = preBtTooltip?.Label;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(btStr);
            }
        }

        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("sender :" + sender);
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (null == button)
            {
                return;
            }
            AppsLogger.Log("button.Name = " + button.Name);
            switch (button.Name)
            {
                case "SettingView.Close":
                    OnCloseButtonClicked();
                    break;
                case "SettingView.Previous":
                    OnPreButtonClicked();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Acts when Return is released (state Up). The text tiles act when Return is pressed. Any
        /// Return release on a button returns true, whatever its name.
        /// </summary>
        private bool OnBtKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("");
            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                return false;
            }
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Up)
            {
                switch (button.Name)
                {
                    case "SettingView.Close":
                        OnCloseButtonClicked();
                        break;
                    case "SettingView.Previous":
                        OnPreButtonClicked();
                        break;
                    case "SettingView.UserCount":
                        OnUserCountButtonClicked();
                        break;
                    default:
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a message box of type CloseApp. What follows is left to the popup.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            AppsLogger.Log("");
            JsonData data = new JsonData();
            data["msgBoxType"] = (int)CommonDefines.MsgBoxType.CloseApp;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data);
        }

        /// <summary>
        /// Rechecks storage, so the button does nothing if the user-count data has since been
        /// cleared.
        /// </summary>
        private void OnUserCountButtonClicked()
        {
            AppsLogger.Log("");
            if (IsUserCountShown())
            {
                AppsLogger.Log("Need show popup of EU UserCount");
                PopupController.ShowPopup(CommonDefines.PopupType.SettingUserCountPopup);
            }
        }

        /// <summary>
        /// When the router's list holds exactly one entry, Back is not used. On the SDK emulator
        /// the view is destroyed and the app exit event is raised. On other products MainView is
        /// opened under the root parent. With more entries, the router simply goes back.
        /// </summary>
        private void OnPreButtonClicked()
        {
            AppsLogger.Log("");
            if (Router.GetInstance().GetListCount() == 1)
            {
                AppsLogger.Log("deeplink detail -> exit:");
                if (CommonStatusFunction.IsSDKEmulator())
                {
                    DestroyView();
                    EventMediator.Trigger(CommonDefines.EVENT_EXIT_APP, null);
                }
                else
                {
                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
                    Router.GetInstance().Navigate("MainView", viewInfo);
                }
            }
            else
            {
                Router.GetInstance().Back();
            }
        }

        /// <summary>
        /// Creates only the empty tile row. Tile creation waits for its Relayout event, and each
        /// tile's maximum height is taken from switchBgLayout.UnitSizeHeight at that point.
        /// IndividualRelocate is the rearrange rule for the tiles added later.
        /// </summary>
        private void RenderSwitcherLayout()
        {
            if (settingHeader != null && functionAreaLayout != null)
            {
                AppsLogger.Log("settingHeader.FunctionArea.height: " + settingHeader.FunctionArea?.UnitSizeHeight);

                switchBgLayout = new Layout(LayoutTypes.Linear);
                switchBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                switchBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                switchBgLayout.LayoutParam.Align = Aligns.Right;
                switchBgLayout.LayoutParam.Rearrange = RearrangeRules.IndividualRelocate;
                switchBgLayout.LayoutParam.ItemGap = OSDDefines.SETTING_SWITCH_LAYOUT_ITEM_GAP;
                switchBgLayout.Relayout += OnRelayout;
                switchBgLayout.Name = "switchBgLayout";
                functionAreaLayout.Add(switchBgLayout);
                settingHeader.UpdateLayout();
            }
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            if (switchBgLayout != null)
            {
                AppsLogger.Log("switchBgLayout.UnitSizeWidth:" + switchBgLayout.UnitSizeWidth);
                if (BrazilLockController.Instance.IsBrazilLockSupport())
                {
                    bLockSwitcherOn = BrazilLockController.Instance.GetLockOptionStatus();
                    RenderLockSwitcherTile();
                    RenderLockSwitcher();
                }

                RenderUpdateAllTextTile();

                if (DeviceInfo.Instance.Countrycode == "US")
                {
                    RendercopyRightTextTile();
                }

                if (bAutoUpgradeSupport)
                {
                    RenderSwitchTile();
                    RenderSwitcher();
                }

                CommonFunctions.UpdateLayout(switchBgLayout);
            }
        }

        /// <summary>
        /// Builds the lock tile with its image and sub text hidden. Its component area is
        /// SETTING_SWITCHER_W + 2 wide so it can hold the switch, and the main text width is the
        /// tile width minus the switch width.
        /// </summary>
        private void RenderLockSwitcherTile()
        {
            AppsLogger.Log("");
            if (lockSwitchTextTile == null)
            {
                lockSwitchTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                lockSwitchTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
                lockSwitchTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_TEXTTILE_WIDTH, switchBgLayout.UnitSizeHeight);
                lockSwitchTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                lockSwitchTextTile.Name = "SettingView.LockSwitch";
                // The label has the form "<lock> <panel> : <on/off>". OnLockStateChangeEvent
                // rebuilds the same string, so both places must stay in step.
                string switchText = bLockSwitcherOn ? StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID") : StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                lockSwitchTextTile.MainText = StoreResources.GetText("SID_LOCK_KR_HOTEL") + " " + StoreResources.GetText("TV_SID_NON_APPS_PANEL") + " : " + switchText;
                lockSwitchTextTile.ComponentAreaUnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_W + 2, OSDDefines.SETTING_SWITCHER_W);

                Component mainImageObj;
                mainImageObj = lockSwitchTextTile.GetElement("MainImage");
                ImageBox mainImage = mainImageObj as ImageBox;
                if (mainImage != null)
                {
                    mainImage.Hide();
                }
                Component subText1Obj;
                subText1Obj = lockSwitchTextTile.GetElement("SubText1");
                TextBox subText1 = subText1Obj as TextBox;
                if (subText1 != null)
                {
                    subText1.Hide();
                }

                Component mainTextObj;
                mainTextObj = lockSwitchTextTile.GetElement("MainText");
                TextBox mainText = mainTextObj as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSizeWidth = OSDDefines.SETTING_TEXTTILE_WIDTH - OSDDefines.SETTING_SWITCHER_W;
                }
                lockSwitchTextTile.Focusable = true;
                lockSwitchTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                lockSwitchTextTile.FocusGained += OnFocusGained;
                lockSwitchTextTile.FocusLost += OnFocusLost;
                lockSwitchTextTile.KeyEvent += OnKeyEvent;
                lockSwitchTextTile.Execute += OnTouchEvent;
                lockSwitchTextTile.UpdateLayout();
                switchBgLayout.Add(lockSwitchTextTile);
            }
        }

        /// <summary>
        /// Must run after RenderLockSwitcherTile, because it adds the switch into that tile's
        /// ComponentArea element without a null check. The initial Checked value is set before
        /// OnLockStateChangeEvent is attached.
        /// </summary>
        private void RenderLockSwitcher()
        {
            AppsLogger.Log("");
            if (lockSwitcher == null)
            {
                lockSwitcher = new Switch("C_Switch_01");
                lockSwitcher.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                lockSwitcher.Name = "LockSwitcher";
                lockSwitcher.Checked = (bLockSwitcherOn) ? true : false;
                lockSwitcher.StateChangeEvent += OnLockStateChangeEvent;
                Layout switcherLayout = new Layout(LayoutTypes.Linear);
                switcherLayout.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                switcherLayout.LayoutParam.Align = Aligns.CenterVertical;
                switcherLayout.Name = "LockSwitcherBg";
                switcherLayout.Add(lockSwitcher);
                CommonFunctions.UpdateLayout(switcherLayout);

                Component componentAreaObj;
                componentAreaObj = lockSwitchTextTile.GetElement("ComponentArea");
                componentAreaObj.Add(switcherLayout);
            }
        }

        /// <summary>
        /// Builds the update-all tile and sets its enabled state through SetUpdateAllStatus before
        /// adding it. Any exception is only logged. Because the field is assigned first, a failure
        /// part way through leaves a non-null tile that later relayouts will not rebuild.
        /// </summary>
        private void RenderUpdateAllTextTile()
        {
            AppsLogger.Log("");
            try
            {
                if (updateAllTextTile == null)
                {
                    updateAllTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                    updateAllTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
                    updateAllTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_UPDATEALL_TT_W, switchBgLayout.UnitSizeHeight);
                    updateAllTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    updateAllTextTile.Name = "SettingView.UpdateAll";
                    updateAllTextTile.MainText = StoreResources.GetText("TV_SID_UPDATE_ALL");

                    Component mainImageObj;
                    mainImageObj = updateAllTextTile.GetElement("MainImage");
                    ImageBox mainImage = mainImageObj as ImageBox;
                    if (mainImage != null)
                    {
                        mainImage.Hide();
                    }
                    Component subText1Obj;
                    subText1Obj = updateAllTextTile.GetElement("SubText1");
                    TextBox subText1 = subText1Obj as TextBox;
                    if (subText1 != null)
                    {
                        subText1.Hide();
                    }
                    Component mainTextObj;
                    mainTextObj = updateAllTextTile.GetElement("MainText");
                    TextBox mainText = mainTextObj as TextBox;
                    if (mainText != null)
                    {
                        mainText.UnitSizeWidth = OSDDefines.SETTING_UPDATEALL_TT_W;
                    }
                    updateAllTextTile.Focusable = true;
                    updateAllTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                    updateAllTextTile.FocusGained += OnFocusGained;
                    updateAllTextTile.FocusLost += OnFocusLost;
                    updateAllTextTile.KeyEvent += OnKeyEvent;
                    updateAllTextTile.Execute += OnTouchEvent;
                    SetUpdateAllStatus();
                    updateAllTextTile.UpdateLayout();
                    switchBgLayout.Add(updateAllTextTile);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("RenderUpdateAllTextTile Exception: " + e.Message);
            }
        }

        private void RendercopyRightTextTile()
        {
            AppsLogger.Log("");
            if (copyRightTextTile == null)
            {
                copyRightTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                copyRightTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
                copyRightTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_COPYRIGHT_TT_W, switchBgLayout.UnitSizeHeight);
                copyRightTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                copyRightTextTile.Name = "SettingView.CopyRight";
                copyRightTextTile.MainText = StoreResources.GetText("TV_SID_COPYRIGHT");

                Component mainImageObj;
                mainImageObj = copyRightTextTile.GetElement("MainImage");
                ImageBox mainImage = mainImageObj as ImageBox;
                if (mainImage != null)
                {
                    mainImage.Hide();
                }
                Component subText1Obj;
                subText1Obj = copyRightTextTile.GetElement("SubText1");
                TextBox subText1 = subText1Obj as TextBox;
                if (subText1 != null)
                {
                    subText1.Hide();
                }
                Component mainTextObj;
                mainTextObj = copyRightTextTile.GetElement("MainText");
                TextBox mainText = mainTextObj as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSizeWidth = OSDDefines.SETTING_COPYRIGHT_TT_W;
                }
                copyRightTextTile.Focusable = true;
                copyRightTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                copyRightTextTile.FocusGained += OnFocusGained;
                copyRightTextTile.FocusLost += OnFocusLost;
                copyRightTextTile.KeyEvent += OnKeyEvent;
                copyRightTextTile.Execute += OnTouchEvent;
                copyRightTextTile.UpdateLayout();
                switchBgLayout.Add(copyRightTextTile);
            }
        }

        /// <summary>
        /// Builds the auto-update tile. Its label reflects isAutoUpdateOn as read in RenderView.
        /// The layout mirrors the lock tile, with room reserved for the switch that RenderSwitcher
        /// adds next.
        /// </summary>
        private void RenderSwitchTile()
        {
            if (switchTextTile == null)
            {
                switchTextStr = isAutoUpdateOn ? StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID") :
                                                 StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                switchTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
                switchTextTile.Name = "SettingView.AutoUpdate";
                switchTextTile.MainText = switchTextStr;
                switchTextTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
                switchTextTile.MaximumUnitSize = new UnitSize(OSDDefines.SETTING_TEXTTILE_WIDTH, switchBgLayout.UnitSizeHeight);
                switchTextTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                switchTextTile.ComponentAreaUnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_W + 2, OSDDefines.SETTING_SWITCHER_W);

                Component mainImageObj;
                mainImageObj = switchTextTile.GetElement("MainImage");
                ImageBox mainImage = mainImageObj as ImageBox;
                if (mainImage != null)
                {
                    mainImage.Hide();
                }
                Component subText1Obj;
                subText1Obj = switchTextTile.GetElement("SubText1");
                TextBox subText1 = subText1Obj as TextBox;
                if (subText1 != null)
                {
                    subText1.Hide();
                }

                Component mainTextObj;
                mainTextObj = switchTextTile.GetElement("MainText");
                TextBox mainText = mainTextObj as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSizeWidth = OSDDefines.SETTING_TEXTTILE_WIDTH - OSDDefines.SETTING_SWITCHER_W;
                }
                switchTextTile.Focusable = true;
                switchTextTile.ThemeBackgroundColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;
                switchTextTile.FocusGained += OnFocusGained;
                switchTextTile.FocusLost += OnFocusLost;
                switchTextTile.KeyEvent += OnKeyEvent;
                switchTextTile.Execute += OnTouchEvent;
                switchTextTile.UpdateLayout();
                switchBgLayout.Add(switchTextTile);
            }
        }

        /// <summary>
        /// Must run after RenderSwitchTile, since it adds into that tile's ComponentArea element.
        /// The initial Checked value is set before OnStateChangeEvent is attached.
        /// </summary>
        private void RenderSwitcher()
        {
            AppsLogger.Log("Renderswitcher");
            if (switcher == null)
            {
                switcher = new Switch("C_Switch_01");
                switcher.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                switcher.Name = "Switcher";
                switcher.Checked = (isAutoUpdateOn) ? true : false;
                switcher.StateChangeEvent += OnStateChangeEvent;
                Layout switcherLayout = new Layout(LayoutTypes.Linear);
                switcherLayout.UnitSize = new UnitSize(OSDDefines.SETTING_SWITCHER_WIDTH, OSDDefines.SETTING_SWITCHER_W);
                switcherLayout.LayoutParam.Align = Aligns.CenterVertical;
                switcherLayout.Name = "SwitchBgLayout";
                switcherLayout.Add(switcher);
                CommonFunctions.UpdateLayout(switcherLayout);

                Component componentAreaObj;
                componentAreaObj = switchTextTile.GetElement("ComponentArea");
                componentAreaObj.Add(switcherLayout);
            }
        }

        /// <summary>
        /// This is the only place that writes the auto-update setting back to vconf.
        /// OnAutoUpdateSwitchClicked only flips switcher.Checked, so persisting a tile click
        /// depends on this handler running. After saving, it speaks the new state and recomputes
        /// update-all: switching auto-update on always disables that tile.
        /// </summary>
        private void OnStateChangeEvent(object sender, Tizen.TV.FLUX.Component.Selection.StateChangeEventArgs e)
        {
            AppsLogger.Log("state:" + e.CheckState);
            isAutoUpdateOn = e.CheckState;
            if (isAutoUpdateOn)
            {
                switchTextTile.MainText = StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID");
                VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, true);
            }
            else
            {
                switchTextTile.MainText = StoreResources.GetText("COM_AUTO_UPDATE") + " : " + StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
            }
            PlayVoiceGuide();
            SetUpdateAllStatus();
        }

        /// <summary>
        /// Hides setting options on touch products, raises the focused tile, then speaks text
        /// chosen by tile name. The lock tile speaks its current MainText, so the on/off state is
        /// included. The auto-update tile uses the parameterless PlayVoiceGuide, which adds the
        /// state from isAutoUpdateOn.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            TextTileSingleLine textTile = sender as TextTileSingleLine;
            if (null == textTile)
            {
                return;
            }

            if (CommonStatusFunction.IsTouchSupport())
            {
                EventMediator.Trigger(CommonDefines.EVENT_SETTING_OPTION_HIDE, null);
            }

            textTile.RaiseToTop();
            switch (textTile.Name)
            {
                case "SettingView.UpdateAll":
                    PlayVoiceGuide(textTile, StoreResources.GetText("TV_SID_UPDATE_ALL"));
                    break;
                case "SettingView.CopyRight":
                    PlayVoiceGuide(textTile, StoreResources.GetText("TV_SID_COPYRIGHT"));
                    break;
                case "SettingView.AutoUpdate":
                    PlayVoiceGuide();
                    break;
                case "SettingView.LockSwitch":
                    PlayVoiceGuide(textTile, textTile.MainText);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Speaks "&lt;text&gt; &lt;button word&gt;" and appends ",&lt;disabled word&gt;" when the
        /// tile is disabled. For example, a disabled update-all tile yields the update-all text,
        /// the button word, a comma, then the disabled word. Nothing is spoken when TTS is off or
        /// the tile is null.
        /// </summary>
        private void PlayVoiceGuide(TextTileSingleLine textTile, string btStr)
        {
            AppsLogger.Log("textTile.Name :" + textTile?.Name);
            if (!DeviceInfo.Instance.TTSOn || textTile == null)
            {
                AppsLogger.Log("TTS is off or textTile is null");
                return;
            }

            StringBuilder str = new StringBuilder();
            str.Append(btStr).Append(" ").Append(StoreResources.GetText("TV_SID_BUTTON"));
            if (textTile.Disabled)
            {
                str.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
            }
            VoiceGuideMgr.Instance.VoiceGuide(str.ToString());
        }

        /// <summary>
        /// Speaks "&lt;auto update&gt; &lt;button word&gt;, &lt;on/off&gt;". It reads
        /// isAutoUpdateOn at call time, so when called from OnStateChangeEvent it announces the new
        /// state.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log(" ");
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder str = new StringBuilder(StoreResources.GetText("COM_AUTO_UPDATE"));
                str.Append(" ").Append(StoreResources.GetText("TV_SID_BUTTON")).Append(", ");
                str.Append(isAutoUpdateOn ? StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID") :
                StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID"));
                VoiceGuideMgr.Instance.VoiceGuide(str.ToString());
            }
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            TextTileSingleLine textTile = sender as TextTileSingleLine;
            if (null == textTile)
            {
                return;
            }

            switch (textTile.Name)
            {
                case "SettingView.CopyRight":
                case "SettingView.AutoUpdate":
                case "SettingView.UpdateAll":
                case "SettingView.LockSwitch":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A tap or other Execute on a tile takes the same path as the Return key.
        /// </summary>
        private void OnTouchEvent(object sender, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("");
            OnTextTileClick(sender);
        }

        /// <summary>
        /// Acts on Return key press (Down) and returns true so the event is consumed. All other
        /// keys pass through.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName == "Return"))
            {
                OnTextTileClick(source);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Increments a click counter kept in local storage and returns the new value. A missing or
        /// empty item counts as 0, so the first click returns 1; a stored "4" returns 5 and stores
        /// "5". A non-numeric stored value makes int.Parse throw FormatException.
        /// </summary>
        private int GetUpdateAllClickCnt()
        {
            string strCnt = (string)StoreLocalStorage.Instance.GetItem("updateAllClickCnt");
            AppsLogger.Log("updateAllClickCnt : " + strCnt);
            int iCnt = string.IsNullOrEmpty(strCnt) ? 1 : (int.Parse(strCnt, CultureInfo.InvariantCulture) + 1);
            StoreLocalStorage.Instance.SetItem("updateAllClickCnt", iCnt.ToString());
            AppsLogger.Log("cnt : " + iCnt.ToString());
            return iCnt;
        }

        private int GetCopyrightClickCnt()
        {
            string strCnt = (string)StoreLocalStorage.Instance.GetItem("copyrightClickCnt");
            AppsLogger.Log("copyrightClickCnt : " + strCnt);
            int iCnt = string.IsNullOrEmpty(strCnt) ? 1 : (int.Parse(strCnt, CultureInfo.InstalledUICulture) + 1);
            StoreLocalStorage.Instance.SetItem("copyrightClickCnt", iCnt.ToString());
            AppsLogger.Log("cnt : " + iCnt.ToString());
            return iCnt;
        }

        private void OnTextTileClick(object source)
        {
            TextTileSingleLine textTile = source as TextTileSingleLine;
            if (null == textTile)
            {
                return;
            }
            AppsLogger.Log(textTile.Name ?? string.Empty);
            switch (textTile.Name)
            {
                case "SettingView.UpdateAll":
                    JsonData updateAllData = new JsonData();
                    updateAllData["count_updaleall"] = GetUpdateAllClickCnt().ToString();
                    updateAllData["appver"] = CommonDefines.AppsVersion;
                    AppsKPILogger.AddEventLog("SETTINGUPDATEALL", updateAllData);
                    OnUpdateAllClicked();
                    break;
                case "SettingView.CopyRight":
                    JsonData copyrightData = new JsonData();
                    copyrightData["count_copyright"] = GetCopyrightClickCnt().ToString();
                    copyrightData["appver"] = CommonDefines.AppsVersion;
                    AppsKPILogger.AddEventLog("SETTINGCOPYRIGHT", copyrightData);
                    OnCopyRightClicked();
                    break;
                case "SettingView.AutoUpdate":
                    OnAutoUpdateSwitchClicked();
                    break;
                case "SettingView.LockSwitch":
                    OnLockSwitchClicked();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// When the tile is enabled, walks the installed-apps list and requests an update for each
        /// app whose DownloadableApp record says it needs one. A disabled tile shows a toast
        /// instead. An exception is only logged, and any updates requested before it stay
        /// requested.
        /// </summary>
        private void OnUpdateAllClicked()
        {
            try
            {
                AppsLogger.Log("updateAllTextTile.Disabled = " + updateAllTextTile.Disabled);
                if (!updateAllTextTile.Disabled)
                {
                    AppsLogger.Log("In");
                    foreach (ListItemModel model in MyAppsCollection.Instance.GetDataList())
                    {
                        DownloadableApp downloadableApp = pluginAppDB.GetDownloadableApp(model.Id);
                        if (downloadableApp != null && downloadableApp.IsNeedUpdate)
                        {
                            AppsLogger.Log("model.Id = " + model.Id + ", IsNeedLogin == true");
                            InstallWrapper.UpdateApp(model.Id);
                        }
                    }
                    AppsLogger.Log("OnUpdateAllClicked End!");
                }
                else
                {
                    ToastPopupView.Instance.ShowView(StoreResources.GetText("TV_SID_APPS_CAOCT_FUNCTION_UNAVAIL_APPS_DATE_UPDATING"), CommonDefines.ToastType.eDimUpdateAll);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("OnUpdateAllClicked fail . " + ex.Message);
            }
        }

        /// <summary>
        /// Payload is ignored; only the update-all state is recomputed.
        /// </summary>
        private void OnInstallSuccess(object obj)
        {
            SetUpdateAllStatus();
        }

        /// <summary>
        /// The update-all tile is enabled only when auto-update is off and at least one app needs
        /// an update. Auto-update on means disabled; auto-update off with nothing to update also
        /// means disabled. Public so other views can request a refresh. It does nothing before the
        /// tile exists.
        /// </summary>
        public void SetUpdateAllStatus()
        {
            if (updateAllTextTile == null)
            {
                AppsLogger.Log("updateAllTextTile is null");
                return;
            }

            AppsLogger.Log("");
            if (!isAutoUpdateOn && CheckWhetherNeedUpdate())
            {
                updateAllTextTile.Disabled = false;
                AppsLogger.Log("updateAllTextTile.Disabled = " + updateAllTextTile.Disabled);
            }
            else
            {
                updateAllTextTile.Disabled = true;
                AppsLogger.Log("updateAllTextTile.Disabled = " + updateAllTextTile.Disabled);
            }
        }

        /// <summary>
        /// Returns true at the first installed app whose record needs an update. An empty list, or
        /// any exception during the scan, yields false, which disables update-all.
        /// </summary>
        private bool CheckWhetherNeedUpdate()
        {
            try
            {
                AppsLogger.Log("In");
                foreach (ListItemModel model in MyAppsCollection.Instance.GetDataList())
                {
                    DownloadableApp downloadableApp = pluginAppDB.GetDownloadableApp(model.Id);
                    if (downloadableApp != null && downloadableApp.IsNeedUpdate)
                    {
                        AppsLogger.Log("model.Id = " + model.Id + ", IsNeedLogin == true");
                        return true;
                    }
                }
                AppsLogger.Log("CheckWhetherNeedUpdate End!");
            }
            catch (Exception ex)
            {
                AppsLogger.Log("CheckWhetherNeedUpdate fail . " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Flips the switch to the opposite of the current setting and lets OnStateChangeEvent
        /// handle persistence. It then logs a KPI event with isAutoUpdateOn as it stands after the
        /// flip and the SSO login state, where 0 maps to "n" and any other value to "y". It does
        /// nothing when auto-upgrade is unsupported and the switch was never built.
        /// </summary>
        private void OnAutoUpdateSwitchClicked()
        {
            AppsLogger.Log("isAutoUpdateOn:" + isAutoUpdateOn);
            if (switcher == null)
            {
                return;
            }
            switcher.Checked = !isAutoUpdateOn;
            AppsLogger.Log("switcher.Checked:" + switcher.Checked);
            JsonData data = new JsonData();
            data["isautoupdate"] = isAutoUpdateOn ? "true" : "false";
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                data["ssostatus"] = "n";
            }
            else
            {
                data["ssostatus"] = "y";
            }
            AppsKPILogger.AddEventLog("SETTINGSAUTOUPDATE", data);
        }

        /// <summary>
        /// The tile is passed as the popup's focus widget.
        /// </summary>
        private void OnCopyRightClicked()
        {
            AppsLogger.Log("");
            FluxViewEx fluxView = new FluxViewEx();
            fluxView.FocusWidget = copyRightTextTile;
            PopupController.ShowPopup(CommonDefines.PopupType.SettingCopyRightPopup, fluxView);
        }

        /// <summary>
        /// Flips the lock switch to the opposite of the stored status. Saving the status and
        /// updating the label are left to OnLockStateChangeEvent.
        /// </summary>
        private void OnLockSwitchClicked()
        {
            AppsLogger.Log("");

            if (lockSwitchTextTile == null)
            {
                AppsLogger.Log("lockSwitchTextTile is null");
                return;
            }
            lockSwitcher.Checked = !bLockSwitcherOn;
            AppsLogger.Log("lockSwitcher.Checked:" + lockSwitcher.Checked);
        }

        /// <summary>
        /// Stores the new lock state locally and in BrazilLockController, rebuilds the tile label
        /// in the same format used at creation, re-lays out the tile and speaks the new label.
        /// </summary>
        private void OnLockStateChangeEvent(object sender, Tizen.TV.FLUX.Component.Selection.StateChangeEventArgs e)
        {
            AppsLogger.Log("state:" + e.CheckState);
            bLockSwitcherOn = e.CheckState;
            BrazilLockController.Instance.SetLockOptionStatus(bLockSwitcherOn);
            string switchText = bLockSwitcherOn ? StoreResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID") : StoreResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            lockSwitchTextTile.MainText = StoreResources.GetText("SID_LOCK_KR_HOTEL") + " " + StoreResources.GetText("TV_SID_NON_APPS_PANEL") + " : " + switchText;
            lockSwitchTextTile.UpdateLayout();
            PlayVoiceGuide(lockSwitchTextTile, lockSwitchTextTile.MainText);
        }

        private void OnActionsWhileNoApps(object para)
        {
            AppsLogger.Log("");
            if (switchTextTile != null)
            {
                StoreFocusController.SetFocus(switchTextTile);
            }
            else if (copyRightTextTile != null)
            {
                StoreFocusController.SetFocus(copyRightTextTile);
            }
            else if (lockSwitchTextTile != null)
            {
                StoreFocusController.SetFocus(lockSwitchTextTile);
            }
            else if (updateAllTextTile != null)
            {
                StoreFocusController.SetFocus(updateAllTextTile);
            }
        }
    }
}
