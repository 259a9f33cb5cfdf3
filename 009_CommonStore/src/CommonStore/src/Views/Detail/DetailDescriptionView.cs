/*
 * Builds and maintains the description area of an app detail page, stacked inside a parent layout
 * that RenderView receives. It has three child layouts: a privilege notice, a single info line,
 * and the description text with a More button. The info line (rating, price, size, developer,
 * controller, update date, version, languages, beta tag) is not built at once: a 300 ms one-shot
 * timer builds it after RenderView or ShowView. HideView disposes it, and UpdateLineView or
 * UpdateDescriptionForUSB rebuild it. All data comes from the DetailViewModel that
 * ViewModelContainer returns for the app ID. Every text shown is also passed to
 * CommonFunctions.UpdateWholeMsg after ClearWholeMsg has reset it. RenderView must run before
 * ShowView, HideView or the update methods, because they use the controls it creates without
 * creating them.
 */
using System;
using System.Text.RegularExpressions;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds the controls of one detail description area. RenderView creates them, HideView and
    /// ShowView toggle them and rebuild the info line, and DestroyView disposes everything,
    /// including the parent layout.
    /// </summary>
    class DetailDescriptionView
    {
        /// <summary>
        /// Separator appended to most info-line items so consecutive boxes read as "A  | B  | C".
        /// Items that start a run, such as size and price, carry a leading "|  " instead.
        /// </summary>
        private string dividerText = "  | ";
        /// <summary>
        /// Fetched again on every RenderView and ShowView call, keyed by app ID. Most render
        /// methods dereference its model without checking, so they rely on RenderView's null check
        /// having passed.
        /// </summary>
        private DetailViewModel detailViewModel;
        /// <summary>
        /// The parent layout passed to RenderView. DestroyView disposes it, so the caller hands
        /// over ownership.
        /// </summary>
        Layout mainDescLayout;
        Layout privilegeLayout;
        Layout lineViewLayout;
        Layout descriptionLayout;
        ButtonBasicIcon moreButton;
        Tooltip moreToolTip;
        TextBox privilegeView;
        TextBox descriptionText;
        TextBox rateBox;
        TextBox sizeBox;
        TextBox developerBox;
        TextBox controllerBox;
        TextBox updateDateView;
        TextBox priceBox;
        TextBox versionView;
        TextBox languageView;
        TextBox betaView;
        ImageBox rateIcon;
        /// <summary>
        /// One-shot delay before the info line is built. It is null whenever no delay is pending,
        /// and CreatePriceDelayTimer replaces any pending instance rather than stacking a second
        /// one.
        /// </summary>
        Tizen.NUI.Timer priceDelayTimer;
        public DetailDescriptionView()
        {
        }

        public ButtonBasicIcon MoreButton
        {
            get { return this.moreButton; } 
        }

        public TextBox PrivilegeView
        {
            get { return this.privilegeView; }
        }

        /// <summary>
        /// Nothing is built when the view model or its model is missing, so every other field stays
        /// null in that case. The three child layouts are added in a fixed order (privilege, line,
        /// description), which is their stacking order in the parent. Only the line layout is left
        /// empty here, for the timer to fill later.
        /// </summary>
        public void RenderView(Layout parentView, string appID)
        {
            AppsLogger.Log("[DetailDescriptionView] RenderView", AppsLogger.LogLevel.LOG_ERROR);
            mainDescLayout = parentView;
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if ((detailViewModel != null) && (detailViewModel.model != null))
            {
                // Reset before any render method below calls UpdateWholeMsg, so this pass starts
                // from nothing.
                CommonFunctions.ClearWholeMsg();
                this.RenderPrivilegeLayout();
                this.RenderPrivilegeView();

                this.RenderLineViewLayout();
                // The info-line boxes are not created here; PriceTimerTick creates them about 300
                // ms later inside the layout made on the line above.
                CreatePriceDelayTimer(300);


                this.RenderDescriptionLayout();
                this.RenderDescription();
                this.RenderMoreButton();

                CommonFunctions.UpdateLayout(mainDescLayout, "");
            }
        }

        /// <summary>
        /// Re-shows a view that was hidden. HideView disposed the info-line boxes, so they are null
        /// while UpdateData runs here. Only the privilege text and description are refreshed at
        /// once, and the line boxes reappear, and push their texts, when the new timer fires.
        /// </summary>
        public void ShowView(string appID)
        {
            AppsLogger.Log("[DetailDescriptionView] ShowView", AppsLogger.LogLevel.LOG_ERROR);
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if (detailViewModel != null)
            {
                // Refreshes the size string before the line view reads it in RenderSizeView.
                detailViewModel.UpdateDetailAppSizeText();
            }
            if (this.descriptionText != null)
            {
                this.descriptionText.Show();
            }
            // The privilege notice is shown only for apps that are not installed; for installed
            // apps it stays hidden from the earlier HideView.
            if (!WasWrapper.IsInstalledApp(appID))
            {
                privilegeView.Show();
            }
            this.moreButton.Show();
            // Restarts the deferred build of the info line, which HideView disposed.
            CreatePriceDelayTimer(300);
            CommonFunctions.ClearWholeMsg();

            UpdateData();

            CommonFunctions.UpdateLayout(mainDescLayout, "");
        }

        /// <summary>
        /// Any pending timer is removed first, so calling this twice in a row leaves one timer, not
        /// two handlers rendering the line twice.
        /// </summary>
        private void CreatePriceDelayTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec, AppsLogger.LogLevel.LOG_ERROR);
            // Stops, unsubscribes and disposes the previous timer before the field is overwritten.
            RemovePriceDelayTimer();
            priceDelayTimer = new Timer(milliSec);
            this.priceDelayTimer.Tick += PriceTimerTick;
            priceDelayTimer.Start();
        }

        private void RemovePriceDelayTimer()
        {
            if (this.priceDelayTimer != null)
            {
                this.priceDelayTimer.Stop();
                this.priceDelayTimer.Tick -= PriceTimerTick;
                this.priceDelayTimer.Dispose();
                this.priceDelayTimer = null;
            }
        }

        /// <summary>
        /// Builds the info line, relayouts only the line layout, then tears the timer down.
        /// Returning false also tells the NUI timer not to repeat, so the line is built once per
        /// timer.
        /// </summary>
        private bool PriceTimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("time to render line view", AppsLogger.LogLevel.LOG_ERROR);
            this.RenderLineView();
            CommonFunctions.UpdateLayout(this.lineViewLayout, "");
            RemovePriceDelayTimer();
            return false;
        }

        /// <summary>
        /// Adds boxes to lineViewLayout in display order, which is what makes the separators line
        /// up. Without IAP: "Rated: X", "|  size  | ", "Developer: V  | ", ..., "Languages: L".
        /// With IAP the price box "|  Price: ...  | " comes second and the size box drops its
        /// leading bar.
        /// </summary>
        private void RenderLineView()
        {
            AppsLogger.Log("RenderLineView start", AppsLogger.LogLevel.LOG_ERROR);
            if(detailViewModel == null)
            {
                return;
            }

            this.RenderRateView();

            AppsLogger.Log ("IapSupport : " + detailViewModel.model.IapSupport, AppsLogger.LogLevel.LOG_ERROR);
            // The flags are compared as the exact lowercase string "true"; any other value,
            // including "True" or null, skips the optional box.
            if(detailViewModel.model.IapSupport == "true")
            {
                this.RenderPriceView();
            }

            this.RenderSizeView();

            this.RenderDeveloperView();

            if (detailViewModel.model.gesture == "true") {
                this.RenderControllerView();
            }

            this.RenderUpdateDateView();
            this.RenderVersionView();
            this.RenderLanguageView();
            // Beta apps get a trailing "App: Beta" box, and RenderLanguageView adds a divider in
            // that case so the languages box is not the last item.
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                AppsLogger.Log("this app is beta test app : " + detailViewModel.model.id, AppsLogger.LogLevel.LOG_ERROR);
                this.RenderBetaView();
            }

            AppsLogger.Log("RenderLineView end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Rebuilds the info line at once, without the timer delay, and relayouts the whole parent.
        /// For beta apps UpdateData also re-chooses between the beta guide and the normal
        /// description, because installing the beta version changes that choice.
        /// </summary>
        public void UpdateLineView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            this.DisposeLineView();
            this.RenderLineView();
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                UpdateData();
            }
            CommonFunctions.UpdateLayout(mainDescLayout, "");
        }

        /// <summary>
        /// Disposes every info-line box and nulls its field, so the null checks in UpdateData skip
        /// boxes that are gone. Calling it twice is harmless.
        /// </summary>
        private void DisposeLineView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (this.rateBox != null)
            {
                CommonFunctions.ComponentDispose(this.rateBox);
                this.rateBox = null;
            }
            if (this.rateIcon != null)
            {
                CommonFunctions.ComponentDispose(this.rateIcon);
                this.rateIcon = null;
            }
            if (this.sizeBox != null)
            {
                CommonFunctions.ComponentDispose(this.sizeBox);
                this.sizeBox = null;
            }
            if (this.developerBox != null)
            {
                CommonFunctions.ComponentDispose(this.developerBox);
                this.developerBox = null;
            }
            if (this.controllerBox != null)
            {
                CommonFunctions.ComponentDispose(this.controllerBox);
                this.controllerBox = null;
            }
            if (this.priceBox != null)
            {
                CommonFunctions.ComponentDispose(this.priceBox);
                this.priceBox = null;
            }
            if (this.updateDateView != null)
            {
                CommonFunctions.ComponentDispose(this.updateDateView);
                this.updateDateView = null;
            }

            if (this.versionView != null)
            {
                CommonFunctions.ComponentDispose(this.versionView);
                this.versionView = null;
            }
            if (this.languageView != null)
            {
                CommonFunctions.ComponentDispose(this.languageView);
                this.languageView = null;
            }
            if (this.betaView != null)
            {
                CommonFunctions.ComponentDispose(this.betaView);
                this.betaView = null;
            }
        }

        /// <summary>
        /// Stops a pending line build first, so the timer cannot render into a hidden view. Unlike
        /// DestroyView, it keeps the layouts and the More button alive for ShowView.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailDescriptionView] HideView", AppsLogger.LogLevel.LOG_ERROR);
            this.RemovePriceDelayTimer();
            this.DisposeLineView();
            this.privilegeView.Hide();
            this.descriptionText.Hide();
            this.moreButton.Hide();
        }

        /// <summary>
        /// Releases everything, including the parent layout, only when RenderView ran and set
        /// mainDescLayout. Button handlers are removed before the button is disposed.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailDescriptionView] DestroyView", AppsLogger.LogLevel.LOG_ERROR);
            this.RemovePriceDelayTimer();
            this.DisposeLineView();
            if(this.mainDescLayout != null)
            {
                if (this.moreButton != null)
                {
                    this.moreButton.KeyEvent -= this.OnButtonKeyEvent;
                    this.moreButton.FocusGained -= this.OnFocusGained;
                    this.moreButton.FocusLost -= this.OnFocusLost;
                    if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
                    {
                        // Mirrors the condition under which RenderMoreButton subscribed Execute,
                        // touch or mouse pointing, so the unsubscribe matches the subscribe.
                        this.moreButton.Execute -= this.OnButtonExecute;
                    }
                    // The tooltip is detached first and disposed separately below, since it is
                    // held in its own field.
                    this.moreButton.DettachTooltip(this.moreToolTip);

                    CommonFunctions.ComponentDispose(this.moreButton);
                    this.moreButton = null;
                }
                if (this.privilegeLayout != null)
                {
                    CommonFunctions.ComponentDispose(this.privilegeLayout);
                    this.privilegeLayout = null;
                }
                if (this.lineViewLayout != null)
                {
                    CommonFunctions.ComponentDispose(this.lineViewLayout);
                    this.lineViewLayout = null;
                }
                if (this.descriptionLayout != null)
                {
                    CommonFunctions.ComponentDispose(this.descriptionLayout);
                    this.descriptionLayout = null;
                }
                if (this.descriptionText != null)
                {
                    CommonFunctions.ComponentDispose(this.descriptionText);
                    this.descriptionText = null;
                }
                if (this.privilegeView != null)
                {
                    CommonFunctions.ComponentDispose(this.privilegeView);
                    this.privilegeView = null;
                }
                if (this.moreToolTip != null)
                {
                    CommonFunctions.ComponentDispose(this.moreToolTip);
                    this.moreToolTip = null;
                }
                // The parent goes last, after all children have been disposed and their fields
                // cleared.
                CommonFunctions.ComponentDispose(this.mainDescLayout);
                this.mainDescLayout = null;
           }
        }

        /// <summary>
        /// Flex container for the privilege notice, filling the parent's width with a small bottom
        /// padding.
        /// </summary>
        private void RenderPrivilegeLayout()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);

            this.privilegeLayout = new Layout(LayoutTypes.FLEX);
            this.privilegeLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.privilegeLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_SIBLING_SIZE;
            // The weights 30, 28 and 41 are given to the privilege, line and description layouts,
            // the three children of mainDescLayout.
            this.privilegeLayout.LayoutParam.Weight = 30;
            this.privilegeLayout.LayoutParam.Align = Aligns.FILL;
            this.privilegeLayout.LayoutParam.Padding.Bottom = 2;
            this.privilegeLayout.Name = "PrivilegeLayout";
            this.mainDescLayout.Add(this.privilegeLayout);
        }

        /// <summary>
        /// Linear container for the info-line boxes; each box sizes itself to its measured text
        /// width, so the boxes sit side by side from the top left.
        /// </summary>
        private void RenderLineViewLayout()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            this.lineViewLayout = new Layout(LayoutTypes.LINEAR);
            this.lineViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.lineViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_SIBLING_SIZE;
            this.lineViewLayout.LayoutParam.Weight = 28;
            this.lineViewLayout.LayoutParam.ItemGap = 1;
            this.lineViewLayout.Name = "LineViewLayout";
            this.lineViewLayout.LayoutParam.Align = Aligns.TOP_LEFT;
            this.lineViewLayout.LayoutParam.Padding.Bottom = 3;
            this.mainDescLayout.Add(this.lineViewLayout);
        }

        /// <summary>
        /// Holds the description text and the More button. It is bottom-aligned with a bottom-up
        /// arrangement, so both sit from the bottom of the area.
        /// </summary>
        private void RenderDescriptionLayout()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            this.descriptionLayout = new Layout(LayoutTypes.LINEAR);
            this.descriptionLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.descriptionLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_SIBLING_SIZE;
            this.descriptionLayout.LayoutParam.Weight = 41;
            this.descriptionLayout.LayoutParam.ItemGap = 2;
            this.descriptionLayout.LayoutParam.Align = Aligns.BOTTOM_LEFT;
            this.descriptionLayout.LayoutParam.Rearrange = RearrangeRules.BOTTOM_UP;
            this.descriptionLayout.LayoutParam.Padding.Bottom = 5;
            this.descriptionLayout.Name = "DescriptionLayout";
            // Raised above its sibling layouts when created; OnFocusGained raises it again before
            // showing the More tooltip.
            this.descriptionLayout.RaiseToTop();
            this.mainDescLayout.Add(this.descriptionLayout);
        }

        /// <summary>
        /// Picks the text the same way UpdateData does. A beta app that has a guide and whose beta
        /// version is not installed shows the guide followed by the beta terms; any other app shows
        /// its description converted from HTML.
        /// </summary>
        private void RenderDescription()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            this.descriptionText = new TextBox("C_TextBoxMultiLine_01");
            // The guide is read from betaAppDictionary by app ID, so this branch relies on
            // IsBetaTestApp implying that the dictionary holds that ID.
            if ((BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id)) && (BetaTestDataManager.Instance.IsAppGuideExist(detailViewModel.model.id)) && (!BetaTestDataManager.Instance.IsBetaVersionInstalled(detailViewModel.model.id)))
            {
                descriptionText.Text = BetaTestDataManager.Instance.betaAppDictionary[detailViewModel.model.id].betaAppGuide + "\n" + BetaTestDataManager.Instance.BetaTermsInformation;
            }
            else {
                descriptionText.Text = ConvertFunction.ConvertHtmlText(detailViewModel.model.description);
            }
            AppsLogger.Log("OSDDefines.Multi_SCREEN_W = " + OSDDefines.Multi_SCREEN_W.ToString());
            descriptionText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_SIBLING_SIZE;
            this.descriptionText.UnitSizeHeight = OSDDefines.DETAIL_DES_DESCRIPTION_VIEW_HEIGHT;
            this.descriptionText.Name = "DescriptionView";
            this.descriptionText.MultiLine = true;
            descriptionText.LayoutParam.Weight = 1;
            this.descriptionText.PointSize = OSDDefines.FONT_SIZE_32;
            this.descriptionText.TextWeight = OSDDefines.FONT_TYPE_600;
            descriptionText.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            this.descriptionLayout.Add(this.descriptionText);
            // Adds the description to the collected text after the privilege notice and before the
            // info line, which is only built later by the timer.
            CommonFunctions.UpdateWholeMsg(descriptionText.Text);
            
        }

        /// <summary>
        /// Creates the icon-only More button. The Return key, touch or pointer execution, and the
        /// touch handler all lead to OnMoreButtonClicked.
        /// </summary>
        private void RenderMoreButton()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            this.moreButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null);
            this.moreButton.Name = "DetailView.More";
            moreButton.UnitSize = new UnitSize(10, 10);
            moreButton.IconSize = new UnitSize(5, 5);
            // With touch the pointer focuses the button at once; with a mouse only, execution
            // counts as focus. On devices with neither, only the Return key in OnButtonKeyEvent
            // opens the popup.
            if (CommonStatusFunction.IsTouchSupport())
            {
                AppsLogger.Log ("one touch(PIF)", AppsLogger.LogLevel.LOG_ERROR);
                moreButton.PointingBehavior = PointingBehaviorMode.PointingImmediatelyFocus;
                moreButton.Execute += this.OnButtonExecute;
            }
            else if (CommonStatusFunction.IsMousePointingSupport())
            {
                AppsLogger.Log ("ExecuteIsFocus(EIF)", AppsLogger.LogLevel.LOG_ERROR);
                moreButton.PointingBehavior= PointingBehaviorMode.ExecuteIsFocus;
                moreButton.Execute += this.OnButtonExecute;
            }
            moreButton.IconResourceURL = ResourceManager.GetCommonResourcePath("i_icon_function_more");
            this.moreButton.Focusable = true;
            this.moreButton.KeyEvent += this.OnButtonKeyEvent;
            this.moreButton.FocusGained += OnFocusGained;
            this.moreButton.FocusLost += OnFocusLost;
            this.descriptionLayout.Add(this.moreButton);
            
            // The tooltip is created only when none exists; DestroyView nulls it, so a render
            // after a destroy makes a new one.
            if(this.moreToolTip == null)
            {
                this.moreToolTip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_TV_SID_MORE"));
                moreButton.AttachTooltip(this.moreToolTip, Tooltip.ArrowImagePosition.NONE);
            }
        }


        /// <summary>
        /// Fires on the release of the first touch point on the More button: it hides the tooltip
        /// and opens the popup. Returning true marks the touch as consumed.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("",AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon senderBtn = source as ButtonBasicIcon;
            if (senderBtn == null)
            {
                return false;
            }
            if ((e.Touch.GetState(0) == PointStateType.Up) && (senderBtn.Name == "DetailView.More"))
            {
                if (this.moreToolTip != null)
                {
                    this.moreToolTip.Hide();
                }
                this.OnMoreButtonClicked();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Reacts only to the More button, matched by the name set in RenderMoreButton, so renaming
        /// it there breaks this handler.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("",AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon senderBtn = sender as ButtonBasicIcon;
            if (senderBtn == null)
            {
                return;
            }

            if(senderBtn.Name == "DetailView.More")
            {
                // Raises the description layout above its siblings before the tooltip is shown.
                this.descriptionLayout.RaiseToTop();

                this.moreToolTip?.Show();
                if (DeviceInfo.Instance.TTSOn == true)
                {
                    // With text-to-speech on, reads the tooltip label followed by the information
                    // and button words; a null tooltip leaves only those two words.
                    VoiceGuideMgr.Instance.VoiceGuide(this.moreToolTip?.Label + " " + StoreResources.GetText("COM_SID_INFORMATION_M_INFO") + ", " + StoreResources.GetText("TV_SID_BUTTON"));
                }
            }
        }

        /// <summary>
        /// Hides the More tooltip when the button loses focus; the name check matches the one in
        /// OnFocusGained.
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log("",AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon senderBtn = sender as ButtonBasicIcon;
            if (senderBtn == null)
            {
                return;
            }

            if (senderBtn.Name == "DetailView.More")
            {
                this.moreToolTip.Hide();
            }
        }
        /// <summary>
        /// Creates the one-line privilege notice and picks its font size by measuring the text
        /// against the screen width. GetPrivilegeText also writes the text into the box, so the box
        /// must exist before that call.
        /// </summary>
        private void RenderPrivilegeView()
        {
            AppsLogger.Log("",AppsLogger.LogLevel.LOG_ERROR);
            this.privilegeView = new TextBox("C_TextBoxMultiLine_01");
            this.privilegeView.EnableMarkup = true;
            this.privilegeView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.privilegeView.UnitSizeHeight = OSDDefines.DETAIL_DES_PRIVILEGE_VIEW_HEIGHT +2;
            this.privilegeView.Name = "PrivilegeView";
            // resize privilege font
            int textWidth = CommonFunctions.GetTextWidth(this.GetPrivilegeText(), this.privilegeView.UnitSizeHeight, OSDDefines.FONT_SIZE_20);
            AppsLogger.Log("privilegeTxt width :" + textWidth.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("OSDDefines.Multi_SCREEN_W : " + OSDDefines.Multi_SCREEN_W.ToString(),AppsLogger.LogLevel.LOG_ERROR);
            // Text wider than the multi-screen width minus 20 padding drops to size 18; otherwise
            // size 20 is kept. For example, with a width of 1000, a text measured at 990 gets size
            // 18 and one at 970 keeps size 20.
            if(textWidth > OSDDefines.Multi_SCREEN_W - 20 /*Padding value*/)
            {
                this.privilegeView.PointSize = OSDDefines.FONT_SIZE_18;
            }
            else
            {
                this.privilegeView.PointSize = OSDDefines.FONT_SIZE_20;
            }
            this.privilegeView.TextWeight = OSDDefines.FONT_TYPE_400;
            this.privilegeView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_170;
            // Anything still too wide after the font change is cut to one line with an ellipsis.
            this.privilegeView.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            this.privilegeView.VerticalAlign = VerticalAlignment.Center;
            this.privilegeLayout.Add(this.privilegeView);
            CommonFunctions.UpdateLayout(privilegeLayout, "");
            AppsLogger.Log("privilegeLayout.UnitSizeHeight:" + privilegeLayout.UnitSizeHeight,AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Chooses the notice, writes it into privilegeView and returns it. An unfinished TV sync
        /// always gives the try-again message, even for installed apps. Otherwise an uninstalled
        /// app with at least one privilege gets the permissions message. Every other case gives an
        /// empty string.
        /// </summary>
        private string GetPrivilegeText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string privilegeText = "";
            WASDBSyncState tvSyncStatus = WasWrapper.GetTVSyncState();
            AppsLogger.Log("tvSyncStatus : " + tvSyncStatus.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (tvSyncStatus != WASDBSyncState.SyncSuccess)
            {
                AppsLogger.Log("000000", AppsLogger.LogLevel.LOG_ERROR);
                privilegeText = StoreResources.GetText("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
            }
            else if ((detailViewModel != null) && !WasWrapper.IsInstalledApp(detailViewModel.model.id) && (detailViewModel.model.privileges != null))
            {
                // A non-null but empty privilege list leaves the text empty.
                if (detailViewModel.model.privileges?.Count > 0)
                {
                    AppsLogger.Log("222222", AppsLogger.LogLevel.LOG_ERROR);
                    privilegeText = StoreResources.GetText("TV_SID_CHECK_APP_PERMISSIONS_APP");
                }
            }
            // The text is written here as a side effect, so UpdateData refreshes the visible
            // notice just by calling this method.
            privilegeView.Text = privilegeText;
            AppsLogger.Log ("privilegeText = " + privilegeText, AppsLogger.LogLevel.LOG_ERROR);
            return privilegeText;
        }

        /// <summary>
        /// Builds the first info-line box. Its text has no trailing divider, so the next box, price
        /// or size, supplies the leading "|  ".
        /// </summary>
        private void RenderRateView()
        {
            AppsLogger.Log("RenderRateView", AppsLogger.LogLevel.LOG_ERROR);
            string country = DeviceInfo.Instance.Countrycode; // HOST_CODE
            AppsLogger.Log(" country is : " + DeviceInfo.Instance.Countrycode, AppsLogger.LogLevel.LOG_ERROR);
            string rateText = StoreResources.GetText("COM_SID_RATED") + ":";

            // For country code "BR" the label stays "Rated:" and the rating is shown as an icon
            // after the box instead of text.
            if (country != "BR")
            {
                rateText = rateText + " " + detailViewModel.model.rated;
            }
           
            this.rateBox = new TextBox("C_TextBoxSingleLine_01");
            // Every line box is as wide as its measured text at size 24 and as tall as the
            // line-view height, so boxes pack without gaps.
            this.rateBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(rateText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            this.rateBox.PointSize = OSDDefines.FONT_SIZE_24;
            this.rateBox.TextWeight = OSDDefines.FONT_TYPE_400;
            this.rateBox.Name = "RateBox";
            rateBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            this.rateBox.Text = rateText;
            this.rateBox.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            this.rateBox.VerticalAlign = VerticalAlignment.Center;
            this.lineViewLayout.Add(this.rateBox);
            // The icon is added right after the label, so it sits between the rating text and the
            // next box.
            if(country == "BR")
            {
                RenderRateIcon();
            }
            CommonFunctions.UpdateWholeMsg(this.rateBox.Text);
        }

        /// <summary>
        /// Loads the rating image from the model's icon URL at the fixed age-icon size;
        /// DisposeLineView removes it with the other boxes.
        /// </summary>
        private void RenderRateIcon()
        {
            AppsLogger.Log(" RenderRateIcon ", AppsLogger.LogLevel.LOG_ERROR);
            string country = DeviceInfo.Instance.Countrycode; // HOST_CODE
            rateIcon = new ImageBox();
            this.rateIcon.UnitSize = new UnitSize(OSDDefines.DETAIL_AGE_ICON_WIDTH, OSDDefines.DETAIL_AGE_ICON_HEIGHT);
            this.rateIcon.ResourceUrl = detailViewModel.model.ratedIcon;
            rateIcon.Opacity = 1f;
            AppsLogger.Log(" rate icon URL : " + rateIcon.ResourceUrl, AppsLogger.LogLevel.LOG_ERROR);
            this.lineViewLayout.Add(this.rateIcon);
        }

        /// <summary>
        /// The size box either starts a separator run or follows the price box, depending on IAP
        /// support.
        /// </summary>
        private void RenderSizeView()
        {
            AppsLogger.Log("RenderSizeView", AppsLogger.LogLevel.LOG_ERROR);
            string sizeStrBuf = "";

            // no | in french, when IAP is exist 
            if(detailViewModel.model.IapSupport == "true")
            {
                // With IAP the price box already ends in "  | ", so a leading bar here would
                // double it: "|  Price: ...  | 1.2 MB  | ".
                sizeStrBuf = detailViewModel.DetailAppSizeText + dividerText;
            }
            else
            {
                // Without IAP the size box follows the rating directly: "Rated: X" then "|  1.2 MB
                // | ".
                sizeStrBuf = "|  " + detailViewModel.DetailAppSizeText + dividerText;
            }
            this.sizeBox = new TextBox("C_TextBoxSingleLine_01");
            this.sizeBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(sizeStrBuf, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            this.sizeBox.PointSize = OSDDefines.FONT_SIZE_24;
            this.sizeBox.TextWeight = OSDDefines.FONT_TYPE_400;
            this.sizeBox.Name = "SizeBox";
            this.sizeBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            this.sizeBox.Text = sizeStrBuf;
            this.sizeBox.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            this.sizeBox.VerticalAlign = VerticalAlignment.Center;
            this.lineViewLayout.Add(this.sizeBox);
            CommonFunctions.UpdateWholeMsg(this.sizeBox.Text);
        }

        private void RenderDeveloperView()
        {
            AppsLogger.Log("RenderDeveloperView", AppsLogger.LogLevel.LOG_ERROR);
            string developerStrBuf = "";

            // The width is measured from the plain, unescaped label; the markup form set below is
            // only what is displayed.
            developerStrBuf = StoreResources.GetText("COM_SID_DEVELOPER") + ": " + detailViewModel.model.vendor + dividerText;
            this.developerBox = new TextBox("C_TextBoxSingleLine_01");
            this.developerBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(developerStrBuf, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            this.developerBox.PointSize = OSDDefines.FONT_SIZE_24;
            this.developerBox.TextWeight = OSDDefines.FONT_TYPE_400;
            this.developerBox.Name = "DeveloperBox";
            this.developerBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            // Markup is enabled on this box, so any '&' in the vendor name is escaped to "&amp;"
            // to avoid being read as the start of an entity.
            developerStrBuf = Regex.Replace(StoreResources.GetText("COM_SID_DEVELOPER") + ": " + detailViewModel.model.vendor, "&", "&amp;");
            // Each side of the label is wrapped in the left-to-right mark character reference,
            // which the markup rendering turns into that invisible direction character; the
            // divider stays outside the marks.
            this.developerBox.Text = "&#x200e;" + developerStrBuf + "&#x200e;" + dividerText;
            this.developerBox.EnableMarkup = true;
            this.developerBox.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            this.developerBox.VerticalAlign = VerticalAlignment.Center;
            this.lineViewLayout.Add(this.developerBox);
            CommonFunctions.UpdateWholeMsg(this.developerBox.Text);
        }

        /// <summary>
        /// Shown only when the model's gesture flag is "true"; it states that the app supports
        /// gesture control.
        /// </summary>
        private void RenderControllerView()
        {
            AppsLogger.Log("RenderControllerView", AppsLogger.LogLevel.LOG_ERROR);
            string controllerStrBuf = "";

            controllerStrBuf = StoreResources.GetText("TV_SID_CONTROLLER") + ": " + StoreResources.GetText("TV_SID_GESTURE_AVAILABLE") + dividerText;

            this.controllerBox = new TextBox("C_TextBoxSingleLine_01");
            this.controllerBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(controllerStrBuf, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            this.controllerBox.PointSize = OSDDefines.FONT_SIZE_24;
            this.controllerBox.TextWeight = OSDDefines.FONT_TYPE_400;
            controllerBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            this.controllerBox.Text = controllerStrBuf;
            this.controllerBox.Name = "ControllerBox";
            this.controllerBox.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            this.controllerBox.VerticalAlign = VerticalAlignment.Center;
            this.lineViewLayout.Add(this.controllerBox);
            CommonFunctions.UpdateWholeMsg(this.controllerBox.Text);
        }

        /// <summary>
        /// Rendered only for IAP apps, right after the rating, so it carries the leading bar that
        /// the size box then leaves out.
        /// </summary>
        private void RenderPriceView()
        {
            AppsLogger.Log("RenderPriceView", AppsLogger.LogLevel.LOG_ERROR);
            string priceStrBuf = "";

            // [PM310-3149] There is no | when it's next to Size line.
            priceStrBuf = "|  " + StoreResources.GetText("TV_PRICE") + ": " + StoreResources.GetText("COM_TV_SID_IN_APP_PURCHASES") + dividerText;
            this.priceBox = new TextBox("C_TextBoxSingleLine_01");
            this.priceBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(priceStrBuf, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            this.priceBox.PointSize = OSDDefines.FONT_SIZE_24;
            this.priceBox.TextWeight = OSDDefines.FONT_TYPE_400;
            priceBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            this.priceBox.Text = priceStrBuf;
            this.priceBox.Name = "PriceBox";
            this.priceBox.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            this.priceBox.VerticalAlign = VerticalAlignment.Center;
            this.lineViewLayout.Add(this.priceBox);
            CommonFunctions.UpdateWholeMsg(this.priceBox.Text);
        }

        private void RenderUpdateDateView()
        {
            AppsLogger.Log("RenderUpdateDateView", AppsLogger.LogLevel.LOG_ERROR);
            string updateDateStrBuf = "";
            // \u200C is for Arabic updated date of start, so doen't need separete default language
            // Updated on
            updateDateStrBuf = StoreResources.GetText("COM_TV_UPDATED_KR_NALJA") + ": " + ConvertFunction.CovertFormatDate(detailViewModel.model.updated) + dividerText;
            // The date string comes from ConvertFunction.CovertFormatDate applied to the model's
            // updated field, and ends with the divider because the version box follows.
            this.updateDateView = new TextBox("C_TextBoxSingleLine_01");
            this.updateDateView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(updateDateStrBuf,OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            this.updateDateView.PointSize = OSDDefines.FONT_SIZE_24;
            this.updateDateView.TextWeight = OSDDefines.FONT_TYPE_400;
            updateDateView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            this.updateDateView.Text = updateDateStrBuf;
            this.updateDateView.Name = "UpdateDateView";
            this.updateDateView.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            this.updateDateView.VerticalAlign = VerticalAlignment.Center;
            this.lineViewLayout.Add(this.updateDateView);
            CommonFunctions.UpdateWholeMsg(this.updateDateView.Text);
        }

        /// <summary>
        /// Shows the latest-version string built by GetVersion, for example "2.0(1.5 Installed)"
        /// for an installed app.
        /// </summary>
        private void RenderVersionView()
        {
            AppsLogger.Log("RenderUpdateDateView", AppsLogger.LogLevel.LOG_ERROR);
            string versionStrBuf = "";
            versionStrBuf = StoreResources.GetText("COM_TV_SID_LASTEST_VERSION") + ": " + this.GetVersion() + dividerText;
            this.versionView = new TextBox("C_TextBoxSingleLine_01");
            versionView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(versionStrBuf, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            versionView.PointSize = OSDDefines.FONT_SIZE_24;
            versionView.TextWeight = OSDDefines.FONT_TYPE_400;
            versionView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            versionView.Text = versionStrBuf;
            versionView.Name = "VersionView";
            versionView.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            versionView.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(this.versionView);
            CommonFunctions.UpdateWholeMsg(versionView.Text);
        }

        private void RenderLanguageView()
        {
            AppsLogger.Log("RenderUpdateDateView", AppsLogger.LogLevel.LOG_ERROR);
            string languageStrBuf = "";
            languageStrBuf = StoreResources.GetText("COM_SID_LANGUAGES_KR_SUPPORT") + ": " + detailViewModel.model.titleLangDesc;
            // For beta apps the divider is added because the beta box follows; otherwise this is
            // the last box and has no trailing separator.
            if(BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                languageStrBuf = StoreResources.GetText("COM_SID_LANGUAGES_KR_SUPPORT") + ": " + detailViewModel.model.titleLangDesc + dividerText;
            }
            this.languageView = new TextBox("C_TextBoxSingleLine_01");
            languageView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(languageStrBuf, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            languageView.PointSize = OSDDefines.FONT_SIZE_24;
            languageView.TextWeight = OSDDefines.FONT_TYPE_400;

            languageView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            languageView.Text = languageStrBuf;
            languageView.Name = "LanguageView";
            languageView.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            languageView.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(this.languageView);
            CommonFunctions.UpdateWholeMsg(languageView.Text);
        }
        /// <summary>
        /// Last box of a beta app's line, never followed by anything, so it has no divider.
        /// </summary>
        private void RenderBetaView()
        {
            AppsLogger.Log("RenderBetaView", AppsLogger.LogLevel.LOG_ERROR);
            string betaStrBuf = "";
            betaStrBuf = StoreResources.GetText("COM_TV_APP") + ": " + "Beta";
            this.betaView = new TextBox("C_TextBoxSingleLine_01");
            betaView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(betaStrBuf, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT); //RATE_TXT width is same with text width only on this app
            betaView.PointSize = OSDDefines.FONT_SIZE_24;
            betaView.TextWeight = OSDDefines.FONT_TYPE_400;

            betaView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            betaView.Text = betaStrBuf;
            betaView.Name = "BetaView";
            betaView.OverflowOption = OverflowOptionType.XDOTS_1_LINE;
            betaView.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(this.betaView);
        }

        /// <summary>
        /// Builds the version text. An installed app gets "&lt;store version&gt;(&lt;installed
        /// version&gt; &lt;installed word&gt;)", and an uninstalled app gets only the store
        /// version. For example, store 2.0 and installed 1.5 give "2.0(1.5 Installed)".
        /// </summary>
        private string GetVersion()
        {
            //For Cloud
            string installedVersion = null;
            string builtInAppsVersion; // builtIn version in une-api/common/built_in_app_list.md
            string strVersion;

            // Built-in apps are looked up through their native package name and read the "Version"
            // key; others read "app_version" from the app info. A null info leaves
            // installedVersion null, which concatenates as empty: "2.0( Installed)".
            if (WasWrapper.IsInstalledApp(detailViewModel.model.id))
            {
                if(BetaTestDataManager.Instance.IsBuiltInApp(detailViewModel.model.id))
                {
                    JsonData appInfo = WasWrapper.GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(detailViewModel.model.id));
                    if(appInfo != null)
                    {
                        installedVersion = ((JsonData)appInfo["Version"]).ToString();
                        AppsLogger.Log("Built in app installed version = " + installedVersion, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                else
                {
                    JsonData appInfo = WasWrapper.GetAppInfo(detailViewModel.model.id);
                    if (appInfo != null)
                    {
                        installedVersion = ((JsonData)appInfo["app_version"]).ToString();
                        AppsLogger.Log("was app installed version = " + installedVersion, AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
            }
            else
            {
                installedVersion = null; // clear versionView.text (update last if beta app installed)
            }

            // For beta apps the beta version is written back into the model, so later reads of
            // model.version, including the More popup that receives the model, see the beta
            // version.
            if(BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                detailViewModel.model.version = BetaTestDataManager.Instance.betaAppDictionary[detailViewModel.model.id].BetaAppVersion;
            }
            else
            {
                // nothing to do
            }
            builtInAppsVersion = detailViewModel.model.version;

            // IsInstalledApp is asked again rather than reusing the earlier result, so the two
            // checks can differ if install state changes between them.
            if (WasWrapper.IsInstalledApp(detailViewModel.model.id))
            {
                strVersion = builtInAppsVersion + "(" + installedVersion + " " + StoreResources.GetText("COM_TV_SID_INSTALLED") + ")";
                AppsLogger.Log("strVersion: " + strVersion, AppsLogger.LogLevel.LOG_ERROR);
            }
            else
            {
                strVersion = builtInAppsVersion;
            }
            //For Cloud

            return strVersion;
        }

        /// <summary>
        /// Handles only the key-down of Return on the More button: it opens the popup and logs the
        /// DETAILPAGEMORE event with the app ID. Returning true consumes the key, and every other
        /// key passes on with false.
        /// </summary>
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName == "Return"))
            {
                ButtonBasicIcon senderBtn = source as ButtonBasicIcon;
                if (null == senderBtn)
                {
                    return false;
                }
                if (senderBtn.Name == "DetailView.More")
                {
                    this.OnMoreButtonClicked();
                    JsonData item = new JsonData();
                    item["appid"] = detailViewModel.model.id;
                    AppsKPILogger.AddEventLog("DETAILPAGEMORE", item);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pointer or touch path to the same action and event log as the Return key; it is
        /// subscribed only on touch or mouse-pointing devices.
        /// </summary>
        private void OnButtonExecute(object source, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon senderBtn = source as ButtonBasicIcon;
            if (null == senderBtn)
            {
                return;
            }
            if (senderBtn.Name == "DetailView.More")
            {
                this.OnMoreButtonClicked();
                JsonData item = new JsonData();
                item["appid"] = detailViewModel.model.id;
                AppsKPILogger.AddEventLog("DETAILPAGEMORE", item);
            }
        }

        /// <summary>
        /// Opens the More popup with the full model. The More button is passed as the focus widget
        /// in the popup's view info.
        /// </summary>
        private void OnMoreButtonClicked()
        {
            AppsLogger.Log("[DetailDescriptionView] OnMoreButtonClicked", AppsLogger.LogLevel.LOG_ERROR);
            FluxViewEx appInfo = new FluxViewEx();
            appInfo.FocusWidget = this.moreButton;
            PopupController.ShowPopup(CommonDefines.PopupType.DetailMorePopup, appInfo, null, detailViewModel.model);
        }

        /// <summary>
        /// Called when install state may have changed: the privilege notice follows the uninstalled
        /// rule from ShowView, the size text is refreshed, and the info line is rebuilt at once.
        /// </summary>
        public void UpdateDescriptionForUSB()
        {
            AppsLogger.Log("UpdateDescriptionForUSB", AppsLogger.LogLevel.LOG_ERROR);
            if(!WasWrapper.IsInstalledApp(detailViewModel.model.id))
            {
                privilegeView.Show();
            }else
            {
                privilegeView.Hide();
            }
            detailViewModel.UpdateDetailAppSizeText();
            this.UpdateLineView();
        }

        /// <summary>
        /// Re-reads the privilege notice and description from current data and re-submits the text
        /// of every control that currently exists to UpdateWholeMsg. Null boxes, such as line boxes
        /// still waiting on the timer, are skipped.
        /// </summary>
        private void UpdateData()
        {
            AppsLogger.Log("UpdateData", AppsLogger.LogLevel.LOG_ERROR);
            if(detailViewModel == null){
                return;
            }

            // Called only for its side effect of rewriting privilegeView.Text; the returned string
            // is not used.
            if(privilegeView != null){
                this.GetPrivilegeText();
            }

            // Line-box texts are re-submitted in display order: rate, size, developer, controller,
            // price, update date, version, language, beta.
            if(rateBox != null){
                CommonFunctions.UpdateWholeMsg(this.rateBox.Text);
            }
            if(sizeBox != null){
                CommonFunctions.UpdateWholeMsg(this.sizeBox.Text);
            }
            if(developerBox != null){
                CommonFunctions.UpdateWholeMsg(this.developerBox.Text);
            }
            if(controllerBox != null){
                CommonFunctions.UpdateWholeMsg(this.controllerBox.Text);
            }
            if(priceBox != null){
                CommonFunctions.UpdateWholeMsg(this.priceBox.Text);
            }
            if(updateDateView != null){
                CommonFunctions.UpdateWholeMsg(this.updateDateView.Text);
            }
            if(versionView != null)
            {
                CommonFunctions.UpdateWholeMsg(this.versionView.Text);
            }
            if(languageView != null)
            {
                CommonFunctions.UpdateWholeMsg(this.languageView.Text);
            }
            if(betaView != null)
            {
                CommonFunctions.UpdateWholeMsg(this.betaView.Text);
            }
            // Same guide-or-description rule as RenderDescription, applied again so a change in
            // beta install state is reflected in the shown text.
            if (descriptionText != null)
            {
                if ((BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id)) && (BetaTestDataManager.Instance.IsAppGuideExist(detailViewModel.model.id)) && (!BetaTestDataManager.Instance.IsBetaVersionInstalled(detailViewModel.model.id)))
                {
                    descriptionText.Text = BetaTestDataManager.Instance.betaAppDictionary[detailViewModel.model.id].betaAppGuide + "\n" + BetaTestDataManager.Instance.BetaTermsInformation;
                }
                else {
                    descriptionText.Text = ConvertFunction.ConvertHtmlText(detailViewModel.model.description);
                }
                CommonFunctions.UpdateWholeMsg(this.descriptionText.Text);

            }

        }
    }
}
