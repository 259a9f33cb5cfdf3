/*
 * Builds and runs the header bar of the main screen. A transparent background layout holds a
 * Header component, and the header's component area holds a row of icon buttons: sign-in, search,
 * settings and, on touch devices, close. On touch devices a previous button also goes into the
 * header's icon slot. RenderView must run first: it builds this tree and then subscribes to
 * mediator events for rotation, sign state, title and icon resources, which DestroyView
 * unsubscribes before disposing the widgets. Key, touch and mouse-execute input all reach the same
 * click handlers, chosen by the button's Name string. Tooltips are created on first focus and then
 * reused.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using LitJson;

using SAFAPIWrapper;
using Tizen.TV.FLUX;
using StoreAppsCU;

namespace Tizen.TV.Service.CommonStore
{
    public class MainHeaderView
    {
        /// <summary>
        /// Container given to the constructor; RenderHeader adds headerBg to it as this view's only
        /// direct child.
        /// </summary>
        private Layout parentLayout;
        /// <summary>
        /// Root of the whole header subtree. Show and Hide act on it, focus changes raise or lower
        /// it in z-order, and DestroyView disposes it last.
        /// </summary>
        private Layout headerBg;
        /// <summary>
        /// Header component that fills headerBg. Its Text is the title, and its named elements
        /// "MainHeader", "MainIcon" and "MainText" are looked up with GetElement.
        /// </summary>
        private Header mainHeader;
        /// <summary>
        /// End-aligned row placed in mainHeader.ComponentArea that holds the right-hand buttons.
        /// </summary>
        private Layout buttonArea;
        /// <summary>
        /// Created only on touch devices and placed in the header's "MainIcon" element to hold the
        /// previous button.
        /// </summary>
        private Layout preBtnLayout;
        /// <summary>
        /// Each button field stays null when the device checks in RenderHeaderButton or
        /// RenderHeader skip that button; only settingIcon is created unconditionally.
        /// </summary>
        private ButtonBasicIcon ssoIcon;
        private ButtonBasicIcon searchIcon;
        private ButtonBasicIcon settingIcon;
        private ButtonBasicIcon closeIconButton;
        private ButtonBasicIcon preButtonIcon;
        /// <summary>
        /// Tooltips stay null until their button first gains focus; OnFocusGained then creates,
        /// attaches and shows them once.
        /// </summary>
        private Tooltip ssoTooltip;
        private Tooltip searchTooltip;
        private Tooltip settingTooltip;
        private Tooltip closeBtTooltip;
        private Tooltip preBtTooltip;
        /// <summary>
        /// True while the SSO button holds focus; HandleSSOIcon reads it to decide whether to turn
        /// on the icon's overlay color.
        /// </summary>
        private bool bSSOFocused = false;
        /// <summary>
        /// Shared by all header buttons: set on a Return key Down and cleared on the next Return Up
        /// that it lets through. An Up with no preceding Down seen here is ignored.
        /// </summary>
        private bool bDownEventMatched = false;
        /// <summary>
        /// Read-only access for other views; each may be null when the device configuration skipped
        /// that button.
        /// </summary>
        public ButtonBasicIcon SSOButton { get => ssoIcon; }
        public ButtonBasicIcon SearchButton { get => searchIcon; }
        public ButtonBasicIcon SettingButton { get => settingIcon; }
        /// <summary>
        /// Last user icon URL fetched from SSOWrapper.GetUserIcon; GetSSOIcon compares against it
        /// to notice a changed profile picture.
        /// </summary>
        private string userIcon60 = "";
        /// <summary>
        /// Only stores the parent; no widgets exist until RenderView is called.
        /// </summary>
        public MainHeaderView(Layout parent)
        {
            parentLayout = parent;
        }

        /// <summary>
        /// Builds the widget tree before subscribing, so when a rotation, sign-state, title or
        /// icon-resource event arrives, mainHeader and the buttons it touches are already in place.
        /// </summary>
        public void RenderView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RenderHeader();

            EventMediator.On("EVENT_ROTATION_CHANGED", RotateChangeEvent);
            EventMediator.On("EVENT_SIGN_STATE_UPDATE", OnSignStateUpdate);
            EventMediator.On("EVENT_MAIN_UPDATE_TITLE", UpdateHeaderTitle);
            EventMediator.On("EVENT_SET_HEADER_BUTTON_ICON_RESOURCES", SetIconButtonResource);
        }

        /// <summary>
        /// Does nothing until RenderView has created headerBg.
        /// </summary>
        public void ShowView()
        {
            if (null != headerBg)
            {
                headerBg.Show();
            }
        }

        public void HideView()
        {
            if (null != headerBg)
            {
                headerBg.Hide();
            }
        }

        /// <summary>
        /// Mediator handlers are removed first so no event can reach a widget while it is being
        /// disposed. Each button then has its handlers detached along the same touch-before-mouse
        /// branches used when they were attached, because a button gets either TouchEvent or
        /// Execute, never both.
        /// </summary>
        public void DestroyView()
        {
            EventMediator.Remove("EVENT_SIGN_STATE_UPDATE", OnSignStateUpdate);
            EventMediator.Remove("EVENT_ROTATION_CHANGED", RotateChangeEvent);
            EventMediator.Remove("EVENT_MAIN_UPDATE_TITLE", UpdateHeaderTitle);
            EventMediator.Remove("EVENT_SET_HEADER_BUTTON_ICON_RESOURCES", SetIconButtonResource);
            //Unregister buttons
            if (null != ssoIcon)
            {
                // On the SSO button the key, touch and execute handlers are removed only while it
                // is not Disabled; focus handlers and the tooltip are always detached.
                if (!ssoIcon.Disabled)
                {
                    ssoIcon.KeyEvent -= OnBtKeyEvent;
                    // Touch support is checked before mouse pointing, matching registration, so a
                    // touch device never had an Execute handler to remove.
                    if (CommonStatusFunction.IsTouchSupport())
                    {
                        ssoIcon.TouchEvent -= OnTouchEvent;
                    }
                    else if (CommonStatusFunction.IsMousePointingSupport())
                    {
                        ssoIcon.Execute -= OnExecute;
                    }
                }

                ssoIcon.FocusGained -= OnFocusGained;
                ssoIcon.FocusLost -= OnFocusLost;
                // ssoTooltip may still be null here: it is never created on LFD models or when the
                // button never got focus.
                if (ssoTooltip != null)
                {
                    ssoIcon.DettachTooltip(ssoTooltip);
                }
                CommonFunctions.ComponentDispose(ssoIcon);
            }
            if (null != searchIcon)
            {
                searchIcon.KeyEvent -= OnBtKeyEvent;
                if (CommonStatusFunction.IsTouchSupport())
                {
                    searchIcon.TouchEvent -= OnTouchEvent;
                }
                else if (CommonStatusFunction.IsMousePointingSupport())
                {
                    searchIcon.Execute -= OnExecute;
                }

                searchIcon.FocusGained -= OnFocusGained;
                searchIcon.FocusLost -= OnFocusLost;
                searchIcon.DettachTooltip(searchTooltip);
                CommonFunctions.ComponentDispose(searchIcon);
            }
            if (null != settingIcon)
            {
                settingIcon.FocusGained -= OnFocusGained;
                settingIcon.FocusLost -= OnFocusLost;
                settingIcon.KeyEvent -= OnBtKeyEvent;
                if (CommonStatusFunction.IsTouchSupport())
                {
                    settingIcon.TouchEvent -= OnTouchEvent;
                }
                else if (CommonStatusFunction.IsMousePointingSupport())
                {
                    settingIcon.Execute -= OnExecute;
                }

                settingIcon.DettachTooltip(settingTooltip);
                CommonFunctions.ComponentDispose(settingIcon);
            }
            // The close button only ever had TouchEvent registered, so it is removed without a
            // touch-support check.
            if (null != closeIconButton)
            {
                closeIconButton.FocusGained -= OnFocusGained;
                closeIconButton.FocusLost -= OnFocusLost;
                closeIconButton.KeyEvent -= OnBtKeyEvent;
                closeIconButton.TouchEvent -= OnTouchEvent;

                closeIconButton.DettachTooltip(closeBtTooltip);
                CommonFunctions.ComponentDispose(closeIconButton);
            }

            // The containers are disposed after the buttons they hold have been detached and
            // disposed.
            CommonFunctions.ComponentDispose(buttonArea);
            CommonFunctions.ComponentDispose(mainHeader);

            // PreLayout
            if (null != preBtnLayout)
            {
                // The previous button lives in preBtnLayout, not in buttonArea, so it is torn down
                // separately together with its layout.
                if (null != preButtonIcon)
                {
                    preButtonIcon.FocusGained -= OnFocusGained;
                    preButtonIcon.FocusLost -= OnFocusLost;
                    preButtonIcon.KeyEvent -= OnBtKeyEvent;
                    if (CommonStatusFunction.IsTouchSupport())
                    {
                        preButtonIcon.TouchEvent -= OnTouchEvent;
                    }

                    preButtonIcon.DettachTooltip(preBtTooltip);
                    CommonFunctions.ComponentDispose(preButtonIcon);
                    preButtonIcon = null;
                }
                CommonFunctions.ComponentDispose(preBtnLayout);
                preBtnLayout = null;
            }

            // headerBg is disposed last because it contains every other widget of the header.
            CommonFunctions.ComponentDispose(headerBg);
        }

        /// <summary>
        /// Build order matters: headerBg goes into the parent, mainHeader into headerBg, then the
        /// optional previous button into the "MainIcon" slot, then the button row into
        /// ComponentArea, and finally the title. UpdateHeaderTitle at the end needs mainHeader
        /// already in place.
        /// </summary>
        private void RenderHeader()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            headerBg = new Layout(LayoutTypes.LAYOUT_RELATIVE);

            // Height is fixed at OSDDefines.MAIN_HEADER_H while width follows the parent, so the
            // bar stretches across the screen.
            headerBg.UnitSizeHeight = OSDDefines.MAIN_HEADER_H;
            headerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            headerBg.BackgroundColor = Color.Transparent;
            headerBg.Name = "MainHeaderBG";

            parentLayout.Add(headerBg);

            mainHeader = new Header("C_Header_01");

            mainHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            mainHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            mainHeader.Text = "";
            mainHeader.BackgroundColor = Color.Transparent;
            mainHeader.ExpandBgWidthToUIArea = false;
            // The inner "MainHeader" element gets equal left and right padding; if the element is
            // missing or is not a Layout, the padding step is skipped.
            Layout layoutHeader = mainHeader.GetElement("MainHeader") as Layout;
            if (layoutHeader != null)
            {
                layoutHeader.LayoutParam.Padding.Left = layoutHeader.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }

            // The component area is sized to a fixed width and the full header height.
            // RenderButtonArea adds into it with a null-conditional, so without a component area
            // the buttons are created but never attached.
            if (mainHeader.ComponentArea != null)
            {
                mainHeader.ComponentArea.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_COMPONENTAREA_W, OSDDefines.MAIN_HEADER_H);
            }

            AppsLogger.Log("mainHeader.ComponentArea:" + mainHeader.ComponentArea, AppsLogger.LogLevel.LOG_ERROR);
            // The header itself never takes focus; key navigation lands on its buttons instead.
            mainHeader.Focusable = false;
            mainHeader.Name = "MainHeader";
            headerBg.Add(mainHeader);

            // RenderPreButton must follow RenderPreLayout because it receives preBtnLayout. If
            // mainHeader were null, preBtnLayout would stay null and RenderPreButton would do
            // nothing.
            if (CommonStatusFunction.IsTouchSupport())
            {
                RenderPreLayout();
                RenderPreButton(preBtnLayout);
            }

            RenderButtonArea();

            AppsLogger.Log("render header end", AppsLogger.LogLevel.LOG_ERROR);
            // The initial title goes through the same method the title and rotation events use, so
            // all three paths produce identical text.
            UpdateHeaderTitle(null);
        }

        /// <summary>
        /// If the "MainIcon" element is absent, the null-conditional leaves preBtnLayout created
        /// but unattached. An element of a non-Container type would make the cast throw.
        /// </summary>
        private void RenderPreLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (mainHeader != null)
            {
                // Previous Icon
                preBtnLayout = new Layout(LayoutTypes.LAYOUT_RELATIVE);
                preBtnLayout.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);
                preBtnLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER | Aligns.VERTICAL_CENTER;
                preBtnLayout.BackgroundColor = Color.Transparent;
                preBtnLayout.Name = "MainPreBtLayout";
                ((Container)mainHeader.GetElement("MainIcon"))?.Add(preBtnLayout);
            }
        }

        /// <summary>
        /// Creates the touch-only previous button. Its Name "MainView.Previous" is the key that
        /// OnTouchEvent, OnBtKeyEvent and OnFocusGained switch on. No Execute handler is attached,
        /// so mouse pointing alone cannot trigger it.
        /// </summary>
        private void RenderPreButton(Layout parent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            //Register buttons
            if (parent != null)
            {
                preButtonIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                preButtonIcon.Name = "MainView.Previous";
                preButtonIcon.Focusable = true;
                preButtonIcon.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                preButtonIcon.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg";
                preButtonIcon.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                // The caller has already checked touch support; this check repeats it, so on this
                // path the touch handler is always attached.
                if (CommonStatusFunction.IsTouchSupport())
                {
                    // With NOT_EXECUTE, the press is handled in OnTouchEvent on the touch Up
                    // state.
                    preButtonIcon.PointingBehavior = PointingBehaviorMode.NOT_EXECUTE;
                    preButtonIcon.TouchEvent += OnTouchEvent;
                }
                preButtonIcon.FocusGained += OnFocusGained;
                preButtonIcon.FocusLost += OnFocusLost;
                preButtonIcon.KeyEvent += OnBtKeyEvent;
                parent.Add(preButtonIcon);
                // The parent layout is refreshed right after the add so the button is positioned
                // inside the icon slot.
                parent.UpdateLayout();
            }
        }

        /// <summary>
        /// The row is end-aligned and vertically centered with a fixed gap and right padding.
        /// Buttons are added in the order SSO, search, settings, close, which sets their
        /// left-to-right placement. It relies on mainHeader already existing.
        /// </summary>
        private void RenderButtonArea()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            buttonArea = new Layout(LayoutTypes.LAYOUT_RELATIVE);
            buttonArea.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_LAYOUT_W, OSDDefines.MAIN_HEADER_BUTTON_LAYOUT_H);
            buttonArea.BackgroundColor = Color.Transparent;
            buttonArea.LayoutParam.Align = Aligns.HORIZONTAL_END | Aligns.VERTICAL_CENTER;
            buttonArea.LayoutParam.ItemGap = OSDDefines.MAIN_HEADER_BUTTON_GAP;
            buttonArea.LayoutParam.Padding.Right = OSDDefines.MAIN_HEADER_BTLAYOUT_PADDING_RIGHT;
            buttonArea.Name = "HeaderButtonArea";
            mainHeader.ComponentArea?.Add(buttonArea);

            AppsLogger.Log("start to render button", AppsLogger.LogLevel.LOG_ERROR);

            RenderHeaderButton();
        }

        /// <summary>
        /// Mediator handler; the parameter is not used. Search and settings get fixed common icons.
        /// The SSO icon goes through HandleSSOIcon because its image, size and mask depend on the
        /// login state.
        /// </summary>
        private void SetIconButtonResource(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (ssoIcon != null)
            {
                HandleSSOIcon();
            }

            if (searchIcon != null)
            {
                searchIcon.IconResourceURL = ResourceManager.GetCommonResourcePath("i_icon_function_search");
            }
            if (settingIcon != null)
            {
                settingIcon.IconResourceURL = ResourceManager.GetCommonResourcePath("i_icon_function_settings");
            }
        }

        /// <summary>
        /// Creation rules: SSO only when not hotel mode, not B2B and not LFD; search only when not
        /// hotel mode; settings always; close only on touch devices that are not flip products.
        /// Each button takes touch first, else mouse execute, else neither, in which case only the
        /// Return key handler can activate it. None gets an icon image here; SetIconButtonResource
        /// assigns the images when its event arrives.
        /// </summary>
        private void RenderHeaderButton()
        {
            AppsLogger.Log("RenderHeaderButton", AppsLogger.LogLevel.LOG_ERROR);
            //Register buttons
            if (!DeviceInfo.Instance.IsHotelMode && !CommonStatusFunction.IsB2BSupport() && !CommonStatusFunction.IsLFDModel())
            {
                AppsLogger.Log("create sso icon", AppsLogger.LogLevel.LOG_ERROR);
                ssoIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                AppsLogger.Log("create sso icon 1", AppsLogger.LogLevel.LOG_ERROR);

                ssoIcon.Name = "MainView.SSO";
                ssoIcon.Focusable = true;

                ssoIcon.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);

                ssoIcon.KeyEvent += OnBtKeyEvent;

                // Touch and mouse are exclusive branches, so a device reporting both gets only the
                // touch path, and DestroyView relies on the same order.
                if (CommonStatusFunction.IsTouchSupport())
                {
                    ssoIcon.PointingBehavior = PointingBehaviorMode.NOT_EXECUTE;
                    ssoIcon.TouchEvent += OnTouchEvent;
                }
                else if (CommonStatusFunction.IsMousePointingSupport())
                {
                    ssoIcon.PointingBehavior = PointingBehaviorMode.COMPONENT_EXECUTE;
                    ssoIcon.Execute += OnExecute;
                }
                AppsLogger.Log("ssoIcon status : " + ssoIcon.Disabled, AppsLogger.LogLevel.LOG_ERROR);

                ssoIcon.FocusGained += OnFocusGained;
                ssoIcon.FocusLost += OnFocusLost;
                buttonArea.Add(ssoIcon);

                AppsLogger.Log("render sso icon", AppsLogger.LogLevel.LOG_ERROR);
            }

            // Search is allowed on B2B and LFD models; only hotel mode removes it.
            if (!DeviceInfo.Instance.IsHotelMode)
            {
                searchIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");

                searchIcon.Name = "MainView.Search";
                searchIcon.Focusable = true;
                searchIcon.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                searchIcon.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);

                searchIcon.KeyEvent += OnBtKeyEvent;
                searchIcon.FocusGained += OnFocusGained;
                searchIcon.FocusLost += OnFocusLost;

                if (CommonStatusFunction.IsTouchSupport())
                {
                    searchIcon.PointingBehavior = PointingBehaviorMode.NOT_EXECUTE;
                    searchIcon.TouchEvent += OnTouchEvent;
                }
                else if (CommonStatusFunction.IsMousePointingSupport())
                {
                    searchIcon.PointingBehavior = PointingBehaviorMode.COMPONENT_EXECUTE;
                    searchIcon.Execute += OnExecute;
                }
                buttonArea.Add(searchIcon);
                AppsLogger.Log("render search icon", AppsLogger.LogLevel.LOG_ERROR);
            }

            // Settings has no device condition, so settingIcon is non-null after every render.
            settingIcon = new ButtonBasicIcon("C_ButtonBasicIcon_01");

            settingIcon.Name = "MainView.Setting";
            settingIcon.Focusable = true;
            settingIcon.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
            settingIcon.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
            if (CommonStatusFunction.IsTouchSupport())
            {
                settingIcon.PointingBehavior = PointingBehaviorMode.NOT_EXECUTE;
                settingIcon.TouchEvent += OnTouchEvent;
            }
            else if (CommonStatusFunction.IsMousePointingSupport())
            {
                settingIcon.PointingBehavior = PointingBehaviorMode.COMPONENT_EXECUTE;
                settingIcon.Execute += OnExecute;
            }

            settingIcon.FocusGained += OnFocusGained;
            settingIcon.FocusLost += OnFocusLost;

            settingIcon.KeyEvent += OnBtKeyEvent;
            buttonArea.Add(settingIcon);
            AppsLogger.Log("render setting icon", AppsLogger.LogLevel.LOG_ERROR);

            // The close button goes into the same row after settings, so it ends up last in the
            // row.
            if (CommonStatusFunction.IsTouchSupport() && !CommonStatusFunction.IsFlipProduct())
            {
                RenderCloseButton(buttonArea);
                AppsLogger.Log("LFD Model, render button icon end", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// When signed out (state 0), the icon shows the default image at icon size, has no alpha
        /// mask, and turns on overlay color only while focused. When signed in, the user's picture
        /// fills the whole button size, is masked with store_mask_profile_n.png and has
        /// crop-to-mask switched off. Overlay color then applies only if the image is still the
        /// default icon, checked while focused or when mouse pointing is supported.
        /// </summary>
        private void HandleSSOIcon()
        {
            AppsLogger.Log("HandleSSOIcon In", AppsLogger.LogLevel.LOG_ERROR);

            if (ssoIcon == null)
            {
                AppsLogger.Log("this.ssoIcon is null.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            // GetSSOIcon is reached only from here, after the null check, which it depends on
            // because it writes ssoIcon.IconResourceURL itself.
            ssoIcon.IconResourceURL = GetSSOIcon();
            AppsLogger.Log("this.ssoIcon.IconResourceURL = " + ssoIcon.IconResourceURL + ",bSSOFocused = " + bSSOFocused, AppsLogger.LogLevel.LOG_ERROR);

            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                ssoIcon.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                ImageBox ssoIconImg = ssoIcon.GetElement("Icon") as ImageBox;
                if (ssoIconImg != null)
                {
                    // Clearing the mask undoes the profile mask a previous signed-in pass may have
                    // set.
                    ssoIconImg.AlphaMaskUrl = "";
                    if (bSSOFocused)
                    {
                        ssoIconImg.UseOverlayColor = true;
                    }
                }
            }
            else
            {
                ssoIcon.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                ImageBox ssoIconImg = ssoIcon.GetElement("Icon") as ImageBox;
                if (ssoIconImg != null)
                {
                    ssoIconImg.AlphaMaskUrl = ResourceManager.GetImagePath() + "common/store_mask_profile_n.png";
                    // Called after AlphaMaskUrl is set, so the mask is already in place when
                    // crop-to-mask is turned off.
                    SetCropMask(ssoIconImg);

                    if ((bSSOFocused) || CommonStatusFunction.IsMousePointingSupport())
                    {
                        ssoIconImg.UseOverlayColor = ssoIconImg.ResourceUrl.Equals(CommonFunctions.GetDefaultSSOIcon()) ? true : false;
                    }
                }
            }
        }

        private void RenderCloseButton(Layout parent)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            //Register buttons
            if (parent != null)
            {
                closeIconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                closeIconButton.Name = "MainView.Close";
                closeIconButton.Focusable = true;
                closeIconButton.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                closeIconButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg";
                closeIconButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                closeIconButton.PointingBehavior = PointingBehaviorMode.NOT_EXECUTE;
                closeIconButton.TouchEvent += OnTouchEvent;
                closeIconButton.FocusGained += OnFocusGained;
                closeIconButton.KeyEvent += OnBtKeyEvent;
                parent.Add(closeIconButton);
            }
        }

        /// <summary>
        /// Returns the default icon when signed out. Otherwise it fetches the user icon URL,
        /// updates the cache on change and returns the fetched URL either way. Example: cache "a",
        /// service returns "b": the cache becomes "b" and "b" is returned; the next call, still
        /// "b", returns the cache, which is also "b".
        /// </summary>
        private string GetSSOIcon()
        {
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                return CommonFunctions.GetDefaultSSOIcon();
            }

            string url60 = SSOWrapper.GetUserIcon();
            AppsLogger.Log("url60 = " + url60 + ", userIcon60 = " + userIcon60, AppsLogger.LogLevel.LOG_ERROR);

            // Before comparing, the icon is set to the previously cached URL; the caller then
            // overwrites it with this method's return value.
            ssoIcon.IconResourceURL = userIcon60;
            if (userIcon60 != url60)
            {
                userIcon60 = url60;
                return url60;
            }
            return userIcon60;
        }

        /// <summary>
        /// The event parameter is only logged. The icon is refreshed for the new sign state, and
        /// the tooltip label is replaced with the current nickname only if the tooltip already
        /// exists. Otherwise OnFocusGained reads the nickname when it first creates the tooltip.
        /// The final UpdateLayout applies the new icon size.
        /// </summary>
        private void OnSignStateUpdate(object obj)
        {
            if (ssoIcon == null)
            {
                AppsLogger.Log("this.ssoIcon is null.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            AppsLogger.Log("obj = " + obj, AppsLogger.LogLevel.LOG_ERROR);
            HandleSSOIcon();

            if (ssoTooltip != null)
            {
                string nickName = SSOWrapper.GetNickName();
                AppsLogger.Log("ssoTooltip.TooltipText = " + nickName, AppsLogger.LogLevel.LOG_ERROR);
                ssoTooltip.Label = nickName;
            }
            ssoIcon.UpdateLayout();
            AppsLogger.Log("OnSignStateUpdate end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// CropToMask is looked up by reflection, so an ImageBox without that property only logs a
        /// message instead of failing. When present, it is set to false on the given image.
        /// </summary>
        private void SetCropMask(ImageBox ssoIconImg)
        {
            AppsLogger.Log("ssoIconImg:" + ssoIconImg, AppsLogger.LogLevel.LOG_ERROR);
            if (ssoIconImg != null)
            {
                var property = typeof(ImageBox).GetProperty("CropToMask");
                if (property != null)
                {
                    AppsLogger.Log("set value", AppsLogger.LogLevel.LOG_ERROR);
                    property.SetValue(ssoIconImg, false, null);
                }
                else
                {
                    AppsLogger.Log("CropToMask property doesn't exist.", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
        }

        /// <summary>
        /// Mouse-pointing path, reached only from buttons that registered Execute: SSO, search and
        /// settings. Each case hides that button's tooltip before acting. Close and Previous never
        /// register Execute, so they fall to the default case.
        /// </summary>
        private void OnExecute(object source, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon btn = source as ButtonBasicIcon;
            if (null == btn)
            {
                return;
            }
            switch (btn.Name)
            {
                case "MainView.Setting":
                    if (settingTooltip != null)
                    {
                        settingTooltip.Hide();
                    }
                    if (CommonStatusFunction.IsMousePointingSupport())
                    {
                        OnSettingButtonClicked();
                    }
                    break;
                case "MainView.SSO":
                    if (ssoTooltip != null)
                    {
                        ssoTooltip.Hide();
                    }
                    if (CommonStatusFunction.IsMousePointingSupport())
                    {
                        OnSSOButtonClicked();
                    }
                    break;
                case "MainView.Search":
                    if (searchTooltip != null)
                    {
                        searchTooltip.Hide();
                    }
                    if (CommonStatusFunction.IsMousePointingSupport())
                    {
                        OnSearchButtonClicked();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Acts only when the first touch point reaches Up, and returns true to consume that
        /// release. Down and motion states return false. A source that is not a ButtonBasicIcon is
        /// ignored. Example: a tap on settings yields a Down (false, nothing done), then an Up that
        /// hides the settings tooltip and opens settings.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon btn = source as ButtonBasicIcon;
            if (null == btn)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                AppsLogger.Log(btn.Name + "", AppsLogger.LogLevel.LOG_ERROR);
                switch (btn.Name)
                {
                    case "MainView.Setting":
                        if (settingTooltip != null)
                        {
                            settingTooltip.Hide();
                        }
                        OnSettingButtonClicked();
                        break;
                    case "MainView.SSO":
                        if (ssoTooltip != null)
                        {
                            ssoTooltip.Hide();
                        }
                        OnSSOButtonClicked();
                        break;
                    case "MainView.Search":
                        if (searchTooltip != null)
                        {
                            searchTooltip.Hide();
                        }
                        OnSearchButtonClicked();
                        break;
                    case "MainView.Close":
                        if (closeBtTooltip != null)
                        {
                            closeBtTooltip.Hide();
                        }
                        OnCloseButtonClicked();
                        break;
                    case "MainView.Previous":
                        if (preBtTooltip != null)
                        {
                            preBtTooltip.Hide();
                        }
                        OnPreButtonClicked();
                        break;
                    default:
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles only the Return key; every other key returns false. Down records the press and
        /// returns true. Up runs the button's action only if a matching Down was recorded. Example:
        /// if Return goes down on another view and focus then moves onto a header button, the Up
        /// arrives with the flag false and is ignored, so no popup or navigation starts from that
        /// stray release.
        /// </summary>
        private bool OnBtKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            //For IR/Wearbale Button
            if (e.Key.KeyPressedName == "Return")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    AppsLogger.Log("It's down key event!", AppsLogger.LogLevel.LOG_ERROR);
                    bDownEventMatched = true;
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    AppsLogger.Log("It's up key event!", AppsLogger.LogLevel.LOG_ERROR);
                    if (!bDownEventMatched)
                    {
                        AppsLogger.Log("Up event is trasfer from other widget, not sso icon, ignore !!", AppsLogger.LogLevel.LOG_ERROR);
                        return false;
                    }
                    // The flag is cleared before the source is checked, so even a non-button
                    // source uses up the pending Down.
                    bDownEventMatched = false;
                    ButtonBasicIcon btn = source as ButtonBasicIcon;
                    if (null == btn)
                    {
                        return false;
                    }
                    AppsLogger.Log(btn.Name + "", AppsLogger.LogLevel.LOG_ERROR);
                    switch (btn.Name)
                    {
                        case "MainView.SSO":
                            OnSSOButtonClicked();
                            break;
                        case "MainView.Search":
                            OnSearchButtonClicked();
                            break;
                        case "MainView.Setting":
                            OnSettingButtonClicked();
                            break;
                        case "MainView.Close":
                            OnCloseButtonClicked();
                            break;
                        case "MainView.Previous":
                            OnPreButtonClicked();
                            break;
                        default:
                            break;
                    }
                }                
                // Any Return event, including states other than Down and Up, is reported as
                // handled.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Close and Previous send the same MSG_POPUP_PRESS_RETURN message and differ only in the
        /// parameter: null here, the string "true" for Previous.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("MSG_POPUP_PRESS_RETURN", null);
        }

        private void OnPreButtonClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string para = "true";
            EventMediator.Trigger("MSG_POPUP_PRESS_RETURN", para);
        }

        /// <summary>
        /// Lowers the whole header back in z-order and clears the SSO focus flag that HandleSSOIcon
        /// reads. The close button registers only FocusGained, so it never reaches this handler.
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            ButtonBasicIcon btn = sender as ButtonBasicIcon;
            if (null == btn)
            {
                return;
            }
            headerBg.LowerToBottom();

            AppsLogger.Log(btn.Name + "", AppsLogger.LogLevel.LOG_ERROR);
            if (btn.Name == "MainView.SSO")
            {
                bSSOFocused = false;
            }
        }

        /// <summary>
        /// Raises the header to the top, creates and shows the focused button's tooltip on its
        /// first focus, and collects a text to speak when TTS is on. Tooltip arrows point BELOW for
        /// SSO, Previous and, on touch devices, Settings. The others point LEFT when the layout is
        /// reversed, else RIGHT.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            ButtonBasicIcon btn = sender as ButtonBasicIcon;
            if (null == btn)
            {
                return;
            }
            headerBg.RaiseToTop();

            AppsLogger.Log(btn.Name + "", AppsLogger.LogLevel.LOG_ERROR);

            string text = "";

            switch (btn.Name)
            {
                case "MainView.SSO":

                    // No SSO tooltip is made on LFD models. Its label is the nickname at creation
                    // time and is later refreshed only by OnSignStateUpdate.
                    if (ssoTooltip == null && !CommonStatusFunction.IsLFDModel())
                    {
                        string nickName = SSOWrapper.GetNickName();
                        ssoTooltip = new Tooltip("C_TooltipSingleLine_01", nickName);

                        ssoIcon.AttachTooltip(ssoTooltip, Tooltip.ArrowImagePosition.BELOW);
                        ssoIcon.UpdateLayout();
                        ssoTooltip.Show();
                    }

                    // When signed out, the spoken text is the sign-in string rather than the
                    // tooltip label, which holds a nickname.
                    if (SSOWrapper.GetSSOLoginState() == 0)
                    {
                        text = StoreResources.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    } else
                    {
                        text = ssoTooltip?.Label;
                    }

                    // Sets the focus flag and turns on overlay color only when the icon still
                    // shows the default image. An exception here, such as from a null ResourceUrl,
                    // is logged and does not stop the voice guide step below.
                    try
                    {
                        bSSOFocused = true;
                        ImageBox ssoIconImg = btn?.GetElement("Icon") as ImageBox;
                        if (ssoIconImg != null)
                        {
                            String rsUrl = ssoIconImg.ResourceUrl;
                            AppsLogger.Log("ResourceUrl = " + rsUrl, AppsLogger.LogLevel.LOG_ERROR);
                            ssoIconImg.UseOverlayColor = rsUrl.Equals(CommonFunctions.GetDefaultSSOIcon()) ? true : false;
                        }
                    }
                    catch(Exception e1)
                    {
                        AppsLogger.Log("Exception = " + e1.Message, AppsLogger.LogLevel.LOG_ERROR);
                    }

                    break;
                case "MainView.Search":
                    if (searchTooltip == null)
                    {
                        searchTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_TV_SID_APP_SCH"));
                        // Search and close use a side arrow that flips with IsReversed, so the
                        // tooltip points toward the button in mirrored layouts as well.
                        searchIcon.AttachTooltip(searchTooltip, DeviceInfo.Instance.IsReversed ? Tooltip.ArrowImagePosition.LEFT : Tooltip.ArrowImagePosition.RIGHT);
                        searchIcon.UpdateLayout();
                        searchTooltip.Show();
                    }
                    text = searchTooltip?.Label;
                    break;
                case "MainView.Setting":
                    if (settingTooltip == null)
                    {
                        settingTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_SETTINGS"));
                        if (CommonStatusFunction.IsTouchSupport())
                        {
                            settingIcon.AttachTooltip(settingTooltip, Tooltip.ArrowImagePosition.BELOW);
                        }
                        else
                        {
                            settingIcon.AttachTooltip(settingTooltip, DeviceInfo.Instance.IsReversed ? Tooltip.ArrowImagePosition.LEFT : Tooltip.ArrowImagePosition.RIGHT);
                        }
                        settingIcon.UpdateLayout();
                        settingTooltip.Show();
                    }
                    text = settingTooltip?.Label;
                    break;
                case "MainView.Close":
                    if (closeBtTooltip == null)
                    {
                        closeBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                        closeIconButton.AttachTooltip(closeBtTooltip, DeviceInfo.Instance.IsReversed ? Tooltip.ArrowImagePosition.LEFT : Tooltip.ArrowImagePosition.RIGHT);
                        closeIconButton.UpdateLayout();
                        closeBtTooltip.Show();
                    }
                    text = closeBtTooltip?.Label;
                    break;
                case "MainView.Previous":
                    if (preBtTooltip == null)
                    {
                        preBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                        preButtonIcon.AttachTooltip(preBtTooltip, Tooltip.ArrowImagePosition.BELOW);
                        preButtonIcon.UpdateLayout();
                        preBtTooltip.Show();
                    }
                    text = preBtTooltip?.Label;
                    break;
                default:
                    break;
            }

            // text stays empty for an unrecognized button name.
            if (DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(text, false);
            }
        }

        /// <summary>
        /// Does nothing in retail mode or when the network check, run against the current focus,
        /// fails. Otherwise it logs the click with the sign-in status and opens the SSO popup.
        /// </summary>
        private void OnSSOButtonClicked()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (CommonStatusFunction.IsRetailMode())
                return;

            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }

            AppsKPILogger.AddEventLog("SSOCLICK", SetKpiDesOnMainHeaderView());

            SSOWrapper.ShowSSOPopup();
        }

        /// <summary>
        /// Public, so other views can call it directly. It skips retail mode and does no network
        /// check. It reads searchIcon.Name, so it requires the search button to exist, which hotel
        /// mode prevents. The current focus is stored both as the widget and in the parameter
        /// object before routing to "SearchAllView".
        /// </summary>
        public void OnSearchButtonClicked()
        {
            if (CommonStatusFunction.IsRetailMode())
                return;

            AppsLogger.Log("OnSearchButtonClicked", AppsLogger.LogLevel.LOG_ERROR);
            AppsKPILogger.AddEventLog("SERACHCLICK", null);
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.currentViewInfo.focusWidgetID = searchIcon.Name;
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

            AppsViewInfo appsViewInfo = new AppsViewInfo();
            appsViewInfo.FocusWidget = StoreFocusController.GetFocus();
            AppsViewInfo navParaAppsViewInfo = new AppsViewInfo();
            viewInfo.currentViewInfo.Parameter = appsViewInfo;
            viewInfo.navigateViewInfo.Parameter = navParaAppsViewInfo;
            viewInfo.navigateViewInfo.ViewID = "SearchAllView";
            Router.GetInstance().Navigate("SearchAllView", viewInfo, null, null);
        }

        /// <summary>
        /// Unlike search and SSO there is no retail-mode check; only the network check can stop it.
        /// The collection count is logged and not otherwise used. On success it logs the KPI event
        /// and routes to "SettingView" with the current focus saved in both the view info and its
        /// parameter.
        /// </summary>
        private void OnSettingButtonClicked()
        {
            AppsLogger.Log("OnSettingButtonClicked", AppsLogger.LogLevel.LOG_ERROR);

            FluxViewEx currentFocus = StoreFocusController.GetCurrentFocus();

            AppsLogger.Log("MyAppsCollection.Instance.DataList.Count = " + MyAppsCollection.Instance.DataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            if (!NetWorkWrapper.CheckNetWork(currentFocus, true))
            {
                return;
            }

            AppsKPILogger.AddEventLog("SETTINGSCLICK", SetKpiDesOnMainHeaderView());

            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewID = "SettingView";
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

            AppsViewInfo appsViewInfo = new AppsViewInfo();
            appsViewInfo.FocusWidget = StoreFocusController.GetFocus();
            viewInfo.currentViewInfo.Parameter = appsViewInfo;
            Router.GetInstance().Navigate("SettingView", viewInfo, null, null);
        }

        /// <summary>
        /// Rotation can change IsSeroMode, which UpdateHeaderTitle branches on, so the title is
        /// rebuilt with the matching format.
        /// </summary>
        private void RotateChangeEvent(object para)
        {
            AppsLogger.Log("RotateChangeEvent " + "IsSeroMode：" + DeviceInfo.Instance.IsSeroMode, AppsLogger.LogLevel.LOG_ERROR);
            UpdateHeaderTitle(null);
        }

        /// <summary>
        /// The parameter is unused. In develop mode on non-LFD models the title gets a "(DEVELOP
        /// MODE)" suffix: in Sero mode it is written as markup into the "MainText" element with the
        /// suffix at font size 32, and otherwise appended as plain text to mainHeader.Text. In all
        /// other cases the plain store title is set, replacing any earlier suffix.
        /// </summary>
        private void UpdateHeaderTitle(object para)
        {
            AppsLogger.Log("[ DEVELOP MODE ]" + "  Updating Title Text", AppsLogger.LogLevel.LOG_ERROR);
            if (CommonStatusFunction.IsDevelopMode() && !CommonStatusFunction.IsLFDModel())
            {
                if (DeviceInfo.Instance.IsSeroMode)
                {
                    // If "MainText" is missing or is not a TextBox, the Sero-mode title is left
                    // unchanged.
                    TextBox text = mainHeader.GetElement("MainText") as TextBox;
                    if (text != null)
                    {
                        text.EnableMarkup = true;
                        text.Text = StoreResources.GetText("COM_SID_APPSTORE_CDNOV_APPS") + "<font size = '32'>(DEVELOP MODE)</font>";
                        AppsLogger.Log("headerTitle:" + text.Text, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                else
                {
                    mainHeader.Text = StoreResources.GetText("COM_SID_APPSTORE_CDNOV_APPS") + "(DEVELOP MODE)";
                }
            }
            else
            {
                mainHeader.Text = StoreResources.GetText("COM_SID_APPSTORE_CDNOV_APPS");
            }
        }

        /// <summary>
        /// Builds the KPI description object with one key: "ssostatus" is "n" when the login state
        /// is 0 and "y" for any other value. SSO and settings clicks use it; search logs without a
        /// description.
        /// </summary>
        private JsonData SetKpiDesOnMainHeaderView()
        {
            JsonData kpiDes = new JsonData();

            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                kpiDes["ssostatus"] = "n";
            }
            else
            {
                kpiDes["ssostatus"] = "y";
            }

            return kpiDes;
        }
    }
}
