/*
 * Builds and refreshes the top information strip of an app detail screen: a large thumbnail
 * carrying an install progress circle, the app title, a category line and, on touch devices,
 * previous and close buttons with tooltips. RenderView must run first; it stores the caller's
 * parent layout, fetches the DetailViewModel for the app ID and builds every child into that
 * layout. ShowView fetches the view model again and reuses the existing controls through
 * UpdateData, while HideView hides them and records the current app ID so the title text is
 * rewritten only when a different app is shown. DestroyView unhooks handlers and disposes every
 * control, after which RenderView is needed again. Touch and Return-key input on the buttons lead
 * either to a close-app popup or to router navigation.
 */
using System;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;


namespace Tizen.TV.Service.CommonStore
{
    internal class DetailInfoView
    {
        /// <summary>
        /// Looked up by app ID in RenderView and ShowView; every title, category, icon and
        /// install-state read in this class comes from its model.
        /// </summary>
        private DetailViewModel detailViewModel;

        /// <summary>
        /// Supplied by the caller, not created here. Children are added to it in this order:
        /// previous-button layout (touch only), thumbnail layout, title/category layout,
        /// close-button layout (touch and non-flip only).
        /// </summary>
        private Layout infoLayout;
        private Layout bigThumbnailViewLayout;
        private Layout titleAndCategoryLayout;
        private Layout closeButtonLayout;
        private Layout previousButtonLayout;

        /// <summary>
        /// Both buttons exist only on touch devices, and the close button also not on flip
        /// products; otherwise they stay null, which is why show and hide calls use the
        /// null-conditional operator.
        /// </summary>
        private ButtonBasicIcon preViousButton;
        private ButtonBasicIcon closeButton;

        /// <summary>
        /// Each tooltip is created once, attached to its button, and shown or hidden by the focus
        /// handlers.
        /// </summary>
        private Tooltip closeToolTip;
        private Tooltip previousToolTip;

        private ImageTileBasic thumbnailView;
        private TextBox appTitle;
        private TextBox categoryLineViewTextBox;

        private ProgressCircle installProgressBar;

        /// <summary>
        /// Null until RenderProgress runs and again after DestroyView.
        /// </summary>
        public ProgressCircle InstallProgressBar { get => installProgressBar; }

        /// <summary>
        /// Holds the last string built by GetCategoryLineViewText.
        /// </summary>
        private string categoryLineViewText = "";
        /// <summary>
        /// Placed before each optional segment of the category line and before the star text.
        /// </summary>
        private string dividerText = "  | ";
        /// <summary>
        /// Set to true by UpdateData and false by HideView. OnMainImageLoadingFinish shows the
        /// thumbnail only while it is true, so an image load that completes while the view is
        /// hidden leaves the thumbnail hidden.
        /// </summary>
        private bool bDataUpdated = false;

        /// <summary>
        /// Measured width of the title at the 72 size, compared with the width of the
        /// title/category layout to choose between the 72 and 60 font sizes.
        /// </summary>
        private int appTitleTextWidth;
        private string appId;
        /// <summary>
        /// Captured in HideView and compared with the view model's AppID in UpdateData to decide
        /// whether the title text must be replaced.
        /// </summary>
        private string lastAppId;

        public DetailInfoView()
        {
            AppsLogger.Log("");
        }

        /// <summary>
        /// If the view model or its model is missing, the method returns with infoLayout and appId
        /// stored but no children built, so later calls that read the title or layout controls find
        /// nothing to update.
        /// </summary>
        public void RenderView(Layout parentLayout, string appID)
        {
            AppsLogger.Log("[DetailInfoView] @RenderView");

            infoLayout = parentLayout;
            appId = appID;
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if (detailViewModel == null || detailViewModel.model == null)
            {
                return;
            }

            RenderInfoLayoutContent();
            AppsLogger.Log("infoLayout W : " + infoLayout.UnitSizeWidth.ToString() + " H: " +infoLayout.UnitSizeHeight.ToString());

        }

        /// <summary>
        /// Creates the fixed-width vertical container for the thumbnail, whose height follows its
        /// content, then builds the thumbnail into it; bigThumbnailViewLayout must exist before
        /// RenderBigThumbnailView adds to it.
        /// </summary>
        private void RenderBigThumbnailViewLayout()
        {
            AppsLogger.Log("RenderBigThumbnailViewLayout");
            bigThumbnailViewLayout = new Layout(LayoutTypes.VerticalFlow);
            bigThumbnailViewLayout.UnitSizeWidth = OSDDefines.DETAIL_BIG_THUMBNAIL_UNIT_WIDTH;
            bigThumbnailViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToFitContents;
            bigThumbnailViewLayout.LayoutParam.Align = Aligns.BoxCenter;
            bigThumbnailViewLayout.Name = "BigThumbnailViewLayout";
            bigThumbnailViewLayout.LowerToBottom();
            infoLayout.Add(bigThumbnailViewLayout);

            RenderBigThumbnailView(appId);
        }

        /// <summary>
        /// Starts from the bundled default thumbnail path and switches to the model's icon,
        /// rewritten by GetReplacedThumbnailUrl for the big detail icon, when that icon string is
        /// non-empty.
        /// </summary>
        private void RenderBigThumbnailView(string appID)
        {
            AppsLogger.Log("[DetailInfoView] RenderBigThumbnailView");
            thumbnailView = new ImageTileBasic("C_ImageTileBasic_01");
            thumbnailView.UnitSize = new UnitSize(OSDDefines.DETAIL_BIG_THUMBNAIL_UNIT_WIDTH, OSDDefines.DETAIL_BIG_THUMBNAIL_UNIT_HEIGHT);
            string iconurl = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_298.png";
            // icon.Length assumes the model's icon is not null; an empty icon keeps the default
            // image.
            if (detailViewModel != null && detailViewModel.model != null && detailViewModel.model.icon.Length > 0)
            {
                string url = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailBigIcon, detailViewModel.model.icon);

                AppsLogger.Log("ThumbnailView icon : " + url);
                iconurl = url;
            }

            // Clearing the URL first makes the following assignment a change of value even when
            // iconurl equals the previous URL.
            thumbnailView.MainImageResourceURL = "";
            thumbnailView.MainImageResourceURL = iconurl;
            thumbnailView.Focusable = false;
            thumbnailView.Name = "BigThumbnailView";
            thumbnailView.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
            thumbnailView.LowerToBottom();

            // The progress circle is attached to the thumbnail's "AdditionalInfo2" element, so it
            // is built once the thumbnail exists and before the thumbnail joins the layout.
            RenderProgress(appID);

            bigThumbnailViewLayout.Add(thumbnailView);

        }

        /// <summary>
        /// On a load error the default detail thumbnail replaces the image. Whatever the status,
        /// OnMainImageLoadingFinish then decides whether to show the thumbnail, and any exception
        /// is only logged.
        /// </summary>
        private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
        {
            try
            {
                AppsLogger.Log("loading status type = " + type.ToString());
                if (type == ImageBox.LoadingStatusTypes.Error)
                {
                    thumbnailView.MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearDetailThumbnail);
                }

                OnMainImageLoadingFinish();
            }
            catch (Exception e)
            {
                AppsLogger.Log("error message : " + e.Message);
            }
        }

        /// <summary>
        /// Builds a 10 by 10 unit progress circle centred on its parent. If the thumbnail has no
        /// "AdditionalInfo2" element, the circle is kept in the field but attached nowhere. While
        /// the app is installing it shows the app model's InstallProgress as both value and text
        /// (for example 45 shows "45"); otherwise it starts hidden.
        /// </summary>
        private void RenderProgress(string appID)
        {
            AppsLogger.Log(" begin RenderProgress");
            installProgressBar = new ProgressCircle("C_ProgressCircle_01");
            installProgressBar.UnitSize = new UnitSize(10, 10);
            installProgressBar.BackgroundColor = Color.Transparent;
            installProgressBar.ParentOrigin = ParentOrigin.Center;
            installProgressBar.PivotPoint = PivotPoint.Center;
            installProgressBar.PositionUsesPivotPoint = true;
            installProgressBar.Name = "InstallProgressBar";
            (thumbnailView.GetElement("AdditionalInfo2") as View)?.Add(installProgressBar);
            AppsLogger.Log("AdditionalInfo2 is null ? " + (thumbnailView.GetElement("AdditionalInfo2") as View)?.ToString());

            if (WasWrapper.IsInstallingApp(appID))
            {
                int progress = AppModelContainer.GetAppModel(detailViewModel.model.id).InstallProgress;
                installProgressBar.CurrentValue = progress;
                AppsLogger.Log("InstallProgress" + progress.ToString());
                installProgressBar.CurrentValueText = progress.ToString() ?? "";
                installProgressBar.Show();
            }
            else
            {
                installProgressBar.Hide();
            }
            installProgressBar.UpdateLayout();
            AppsLogger.Log("end RenderProgress");
        }

        /// <summary>
        /// The touch check is evaluated twice: the previous button needs touch support alone, and
        /// the close button also needs a non-flip product. The buttons and tooltips are built
        /// before their tooltips attach, because the tooltip methods read the button fields.
        /// </summary>
        private void RenderInfoLayoutContent()
        {
            AppsLogger.Log("[DetailInfoView] RenderInfoLayoutContent");

            if (CommonStatusFunction.IsTouchSupport())
            {
                RenderPreviousButtonLayout();
                RenderPreViousIcon();
                RenderPreViousTooltip();
            }

            RenderBigThumbnailViewLayout();
            RenderTitleAndCategoryLayout();

            if (CommonStatusFunction.IsTouchSupport() && !CommonStatusFunction.IsFlipProduct())
            {
                RenderCloseButtonLayout();
                RenderCloseIcon();
                RenderCloseTooltip();
            }
            CommonFunctions.UpdateLayout(infoLayout);
        }

        /// <summary>
        /// Needs closeButton to have been created by RenderCloseIcon; calling it again does nothing
        /// while the tooltip already exists.
        /// </summary>
        private void RenderCloseTooltip()
        {
            AppsLogger.Log("");
            if (closeToolTip == null)
            {
                closeToolTip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                closeButton.AttachTooltip(closeToolTip, Tooltip.ArrowImagePosition.TXTP_ARROW_IMAGE_POSITION_LEFT);
            }

        }

        /// <summary>
        /// Needs preViousButton to have been created by RenderPreViousIcon; it does nothing if the
        /// tooltip already exists.
        /// </summary>
        private void RenderPreViousTooltip()
        {
            AppsLogger.Log("");
            if (previousToolTip == null)
            {
                previousToolTip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                preViousButton.AttachTooltip(previousToolTip, Tooltip.ArrowImagePosition.TXTP_ARROW_IMAGE_POSITION_LEFT);
            }

        }



        /// <summary>
        /// A top-aligned holder one button wide whose height fills the parent by ratio; the close
        /// button is added to it by RenderCloseIcon.
        /// </summary>
        private void RenderCloseButtonLayout()
        {
            AppsLogger.Log("closeButtonLayout ");
            closeButtonLayout = new Layout(LayoutTypes.HorizontalFlow);
            closeButtonLayout.UnitSizeWidth = OSDDefines.DETAIL_INFO_BUTTON_WTDTH;
            closeButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            closeButtonLayout.LayoutParam.ItemGap = 0;
            closeButtonLayout.Name = "closeButtonLayout";
            closeButtonLayout.LayoutParam.Align = Aligns.TOP;
            infoLayout.Add(closeButtonLayout);
        }

        /// <summary>
        /// Touch, key and focus handlers are subscribed here and unsubscribed in DestroyView; the
        /// name "DetailView.CloseButton" is what every handler switches on, so it must not change
        /// on its own.
        /// </summary>
        private void RenderCloseIcon()
        {
            AppsLogger.Log("RenderCloseIcon");
            closeButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            closeButton.Name = "DetailView.CloseButton";
            closeButton.Focusable = true;
            closeButton.UnitSize = new UnitSize(OSDDefines.DETAIL_INFO_BUTTON_WTDTH, OSDDefines.DETAIL_INFO_BUTTON_WTDTH);
            closeButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
            closeButton.PointingBehavior = PointingBehaviorMode.PlayVoiceGuide;
            closeButton.TouchEvent += OnTouchEvent;
            closeButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg";
            closeButton.KeyEvent += OnButtonKeyEvent;
            closeButton.FocusGained += OnFocusGained;
            closeButton.FocusLost += OnFocusLost;
            closeButtonLayout.Add(closeButton);

        }

        /// <summary>
        /// Same shape as the close-button holder, but raised to the top so the previous button sits
        /// above its siblings.
        /// </summary>
        private void RenderPreviousButtonLayout()
        {
            AppsLogger.Log("RenderPreviousButtonLayout ");
            previousButtonLayout = new Layout(LayoutTypes.HorizontalFlow);
            previousButtonLayout.UnitSizeWidth = OSDDefines.DETAIL_INFO_BUTTON_WTDTH;
            previousButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            previousButtonLayout.LayoutParam.ItemGap = 0;
            previousButtonLayout.Name = "preViousButtonLayout";
            previousButtonLayout.LayoutParam.Align = Aligns.TOP;
            previousButtonLayout.RaiseToTop();
            infoLayout.Add(previousButtonLayout);
        }

        /// <summary>
        /// The name "DetailView.PreviousButton" drives the handlers' dispatch. The touch handler is
        /// attached only when touch is supported, and DestroyView checks the same condition before
        /// detaching it.
        /// </summary>
        private void RenderPreViousIcon()
        {
            AppsLogger.Log("RenderPreViewIcon");
            preViousButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            preViousButton.Name = "DetailView.PreviousButton";
            preViousButton.Focusable = true;
            preViousButton.UnitSize = new UnitSize(OSDDefines.DETAIL_INFO_BUTTON_WTDTH, OSDDefines.DETAIL_INFO_BUTTON_WTDTH);
            preViousButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
            if (CommonStatusFunction.IsTouchSupport())
            {
                preViousButton.PointingBehavior = PointingBehaviorMode.PlayVoiceGuide;
                preViousButton.TouchEvent += OnTouchEvent;
            }
            preViousButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg";
            preViousButton.KeyEvent += OnButtonKeyEvent;
            preViousButton.FocusGained += OnFocusGained;
            preViousButton.FocusLost += OnFocusLost;
            preViousButton.RaiseToTop();
            previousButtonLayout.Add(preViousButton);

        }

        /// <summary>
        /// A horizontal layout that fills the parent's width and holds the title followed by the
        /// category line. Both children subscribe OnRelayout, which resizes the title once real
        /// widths are known.
        /// </summary>
        private void RenderTitleAndCategoryLayout()
        {
            AppsLogger.Log(" RenderTitleAndCategoryLayout ");
            titleAndCategoryLayout = new Layout(LayoutTypes.HorizontalFlow);
            titleAndCategoryLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            titleAndCategoryLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            titleAndCategoryLayout.LayoutParam.ItemGap = 0;
            titleAndCategoryLayout.Name = "TitleAndCategoryLayout";
            titleAndCategoryLayout.LayoutParam.Align = Aligns.BoxCenter;
            infoLayout.Add(titleAndCategoryLayout);
            AppsLogger.Log("titleAndCategoryLayout H : " + titleAndCategoryLayout.UnitSizeHeight.ToString());
            AppsLogger.Log("titleAndCategoryLayout W : " + titleAndCategoryLayout.UnitSizeWidth.ToString());

            RenderAppTitle();
            RenderCategoryLineView();
            CommonFunctions.UpdateLayout(titleAndCategoryLayout);
        }

        /// <summary>
        /// A multi-line text box with overflow option 3 and a single unit of height, starting at
        /// the 72 size and weight 600.
        /// </summary>
        private void RenderAppTitle()
        {
            AppsLogger.Log(" RenderAppTitle");

            appTitle = new TextBox("C_TextBoxMultiLine_01");
            appTitle.Text = detailViewModel.model.title;
            appTitle.UnitSizeHeight = 1;
            appTitle.Name = "AppTitle";
            appTitle.PointSize = OSDDefines.FONT_SIZE_72;
            appTitle.TextWeight = OSDDefines.FONT_TYPE_600;
            appTitle.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_1100;
            appTitle.OverflowOption = 3;
            appTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            appTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSizeAlways;
            // Must follow the Text assignment, because the measurement reads appTitle.Text and
            // stores the result in appTitleTextWidth.
            GetAppTitleTextWidth(appTitle.Text);
            appTitle.Relayout += OnRelayout;
            titleAndCategoryLayout.Add(appTitle);
        }

        /// <summary>
        /// Measures appTitle.Text at the 72 size within the title height through
        /// CommonFunctions.GetTextWidth, caches the result in appTitleTextWidth and returns it.
        /// </summary>
        private int GetAppTitleTextWidth(string text)
        {
            appTitleTextWidth = CommonFunctions.GetTextWidth(appTitle.Text, OSDDefines.DETAIL_INFO_TITLE_HEIGHT, OSDDefines.FONT_SIZE_72);
            AppsLogger.Log("appTitleTextWidth : " + appTitleTextWidth.ToString());
            return appTitleTextWidth;
        }

        /// <summary>
        /// Markup is enabled, so the composed category line is rendered through markup rather than
        /// as literal text.
        /// </summary>
        private void RenderCategoryLineView()
        {
            AppsLogger.Log("RenderCategoryLineView");
            categoryLineViewTextBox = new TextBox("C_TextBoxMultiLine_01");
            categoryLineViewTextBox.UnitSizeHeight = 1;
            categoryLineViewTextBox.Name = "CategoryLineViewTextBox";
            categoryLineViewTextBox.PointSize = OSDDefines.FONT_SIZE_28;
            categoryLineViewTextBox.TextWeight = OSDDefines.FONT_TYPE_500;
            categoryLineViewTextBox.OverflowOption = 3;
            categoryLineViewTextBox.EnableMarkup = true;
            categoryLineViewTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWithRatio;
            categoryLineViewTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSizeAlways;
            categoryLineViewTextBox.Text = GetCategoryLineViewText();
            categoryLineViewTextBox.Relayout += OnRelayout;
            titleAndCategoryLayout.Add(categoryLineViewTextBox);
        }

        /// <summary>
        /// Joins the category with optional segments, each led by the divider. Example: category
        /// "Games", multiScreen "true", accelerator "false" gives "Games", then "  | " and the
        /// smart-view text, then "  | " and the star text. Only the exact lowercase string "true"
        /// turns a segment on, and both fields must be non-null.
        /// </summary>
        private string GetCategoryLineViewText()
        {
            AppsLogger.Log("GetCategoryLineViewText");
            string category = "";
            string multiScreen = "";
            string preview = "";
            string star = "";

            star = GetStarText();
            category = detailViewModel.model.category;
            if (detailViewModel.model.multiScreen.Equals("true"))
            {
                multiScreen = dividerText + StoreResources.GetText("TV_SID_SMART_VIEW_ENABLED_APP");
            }
            if (detailViewModel.model.accelerator.Equals("true"))
            {
                preview = dividerText + StoreResources.GetText("COM_TV_SID_CONTENT_PREVIEW");
            }

            categoryLineViewText = category + multiScreen + preview + star;
            return categoryLineViewText;
        }

        /// <summary>
        /// The star segment is always present; it starts with the divider and is followed by the
        /// text ConvertFunction builds from the model's grade average.
        /// </summary>
        private string GetStarText()
        {
            AppsLogger.Log("GetStarText");
            int gradeAvg = ConvertFunction.GetGradeAvg(detailViewModel.model);
            AppsLogger.Log("gradeAvg : " + gradeAvg.ToString());
            return dividerText + ConvertFunction.UpdateStarText(gradeAvg);

        }

        /// <summary>
        /// Shared by the title and category boxes. When the cached title width reaches or exceeds
        /// the layout width, the title drops to the 60 size; this handler never restores 72, which
        /// UpdateData does when the title fits again.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("titleAndCategoryLayout w = " + titleAndCategoryLayout.UnitSizeWidth.ToString() + ", h = " + titleAndCategoryLayout.UnitSizeHeight.ToString());

            if (appTitleTextWidth >= titleAndCategoryLayout.UnitSizeWidth)
            {
                appTitle.PointSize = OSDDefines.FONT_SIZE_60;
                AppsLogger.Log("render app title small :" + appTitle.PointSize.ToString());
            }
            CommonFunctions.UpdateLayout(titleAndCategoryLayout);

        }

        /// <summary>
        /// Requires a prior RenderView, since it shows infoLayout and refreshes existing controls.
        /// When the model is missing it logs and returns without changing appId.
        /// </summary>
        public void ShowView(string appID)
        {
            AppsLogger.Log("[DetailInfoView] ShowView");
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if (detailViewModel == null || detailViewModel.model == null)
            {
                AppsLogger.Log("detailViewModel is null",AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            appId = appID;
            infoLayout.Show();
            // UpdateData runs after the layout is shown, so the width it compares the title
            // against comes from the visible layout.
            UpdateData();
            // Updates and shows the progress circle only while installing; it is not hidden here
            // when the app is idle, because hiding is left to HideProgress once the app is
            // installed.
            if (installProgressBar != null && WasWrapper.IsInstallingApp(appID))
            {
                int progress = AppModelContainer.GetAppModel(detailViewModel.model.id).InstallProgress;
                installProgressBar.CurrentValue = progress;
                AppsLogger.Log("[DetailInfoView-ShowView()]InstallProgress" + progress.ToString());
                installProgressBar.CurrentValueText = progress.ToString() ?? "";
                installProgressBar.Show();

            }

            CommonFunctions.UpdateLayout(infoLayout);
        }

        /// <summary>
        /// Hides the circle only when the model's app is reported as installed; in any other state
        /// it stays as it is.
        /// </summary>
        public void HideProgress()
        {
            AppsLogger.Log("");
            if (WasWrapper.IsInstalledApp(detailViewModel.model.id) && installProgressBar != null)
            {
                installProgressBar.Hide();
            }

        }
        /// <summary>
        /// The image-load handler is removed here and subscribed again by UpdateData on the next
        /// show. appId is copied into lastAppId so that the next UpdateData can tell whether a
        /// different app is being shown.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("HideView");
            bDataUpdated = false;
            if (thumbnailView != null)
            {
                thumbnailView.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                thumbnailView.Hide();
            }
            lastAppId = appId;
            appTitle?.Hide();
            preViousButton?.Hide();
            closeButton?.Hide();
            previousToolTip?.Hide();
            closeToolTip?.Hide();
            categoryLineViewTextBox?.Hide();
            HideProgress();
        }

        /// <summary>
        /// Each control is disposed only if present and then set to null. Buttons drop their
        /// handlers and detach their tooltips before disposal, and the tooltips are disposed last.
        /// </summary>
        public void DestroyView()
        {
            AppsLogger.Log("DestroyView");

            if (infoLayout != null)
            {
                CommonFunctions.ComponentDispose(infoLayout);
                infoLayout = null;
            }


            if (appTitle != null)
            {
                appTitle.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(appTitle);
                appTitle = null;
            }

            if (thumbnailView != null)
            {
                CommonFunctions.ComponentDispose(thumbnailView);
                thumbnailView = null;
            }


            if (categoryLineViewTextBox != null)
            {
                categoryLineViewTextBox.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(categoryLineViewTextBox);
                categoryLineViewTextBox = null;
            }


            if (titleAndCategoryLayout != null)
            {
                CommonFunctions.ComponentDispose(titleAndCategoryLayout);
                titleAndCategoryLayout = null;
            }

            if (installProgressBar != null)
            {
                CommonFunctions.ComponentDispose(installProgressBar);
                installProgressBar = null;
            }


            if (bigThumbnailViewLayout != null)
            {
                CommonFunctions.ComponentDispose(bigThumbnailViewLayout);
                bigThumbnailViewLayout = null;
            }


            if (previousButtonLayout != null)
            {
                CommonFunctions.ComponentDispose(previousButtonLayout);
                previousButtonLayout = null;
            }

            if (closeButtonLayout != null)
            {
                CommonFunctions.ComponentDispose(closeButtonLayout);
                closeButtonLayout = null;
            }

            if (closeButton != null)
            {
                closeButton.KeyEvent -= OnButtonKeyEvent;
                closeButton.FocusGained -= OnFocusGained;
                closeButton.FocusLost -= OnFocusLost;
                closeButton.TouchEvent -= OnTouchEvent;
                closeButton.DettachTooltip(closeToolTip);
                CommonFunctions.ComponentDispose(closeButton);
                closeButton = null;
            }

            if (preViousButton != null)
            {
                preViousButton.KeyEvent -= OnButtonKeyEvent;
                preViousButton.FocusGained -= OnFocusGained;
                preViousButton.FocusLost -= OnFocusLost;
                // Mirrors RenderPreViousIcon, which subscribes the touch handler only when touch
                // is supported.
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preViousButton.TouchEvent -= OnTouchEvent;
                }
                preViousButton.DettachTooltip(previousToolTip);
                CommonFunctions.ComponentDispose(preViousButton);
                preViousButton = null;
            }

            if (closeToolTip != null)
            {
                CommonFunctions.ComponentDispose(closeToolTip);
                closeToolTip = null;
            }
            if (previousToolTip != null)
            {
                CommonFunctions.ComponentDispose(previousToolTip);
                previousToolTip = null;
            }

        }

        /// <summary>
        /// Refreshes the existing controls for the current view model: thumbnail first, then title
        /// text and size, buttons, and category line. It relies on appTitle and
        /// titleAndCategoryLayout having been built by RenderView.
        /// </summary>
        private void UpdateData()
        {
            AppsLogger.Log(" UpdateData ");

            if (detailViewModel == null || detailViewModel.model == null)
            {
                AppsLogger.Log("detailViewModel is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            // Set before the thumbnail URL changes, so a load that completes afterwards is allowed
            // to show the thumbnail.
            bDataUpdated = true;
            // An existing thumbnail is reused with the new URL; if none exists, a new one is built
            // into bigThumbnailViewLayout, which must therefore still exist.
            if (thumbnailView != null)
            {
                thumbnailView.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
                string iconurl = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_298.png";
                if (detailViewModel != null && detailViewModel.model != null && detailViewModel.model.icon.Length > 0)
                {

                    string url = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailBigIcon, detailViewModel.model.icon);
                    AppsLogger.Log("icon :" + url);
                    iconurl = url;

                }

                thumbnailView.MainImageResourceURL = "";
                thumbnailView.MainImageResourceURL = iconurl;
            }
            else
            {
                if (detailViewModel != null)
                {
                    RenderBigThumbnailView(detailViewModel.model.id);
                }
            }

            AppsLogger.Log("update apptitle");

            AppsLogger.Log("last appID : " + lastAppId + " this app id :" + detailViewModel.AppID);
            // The title is replaced only when the app differs from the one shown before the last
            // HideView, so showing the same app again keeps its text.
            if (detailViewModel != null && lastAppId != detailViewModel.AppID)
            {
                appTitle.Text = detailViewModel.model.title;
            }


            // Example: a measured width of 40 against a layout 36 units wide selects the 60 size;
            // a width of 30 restores 72 if the title was shrunk earlier. The layout is updated
            // only when the size actually changes.
            if (GetAppTitleTextWidth(appTitle.Text) >= titleAndCategoryLayout.UnitSizeWidth)
            {
                appTitle.PointSize = OSDDefines.FONT_SIZE_60;
                CommonFunctions.UpdateLayout(titleAndCategoryLayout);
                AppsLogger.Log("show app title small");
            }
            else if (appTitle.PointSize != OSDDefines.FONT_SIZE_72)
            {
                appTitle.PointSize = OSDDefines.FONT_SIZE_72;
                CommonFunctions.UpdateLayout(titleAndCategoryLayout);
                AppsLogger.Log("show app title normal");
            }
            appTitle.Show();

            // Button visibility follows the same rules used when creating them: previous needs
            // touch, close needs touch and a non-flip product.
            if (CommonStatusFunction.IsTouchSupport())
            {
                preViousButton?.Show();
                if (!CommonStatusFunction.IsFlipProduct())
                {
                    closeButton?.Show();
                }
            }


            // The category line is rebuilt from the current model, since multi-screen, preview and
            // rating can differ between apps.
            if (categoryLineViewTextBox != null)
            {
                categoryLineViewTextBox.Text = GetCategoryLineViewText();
                categoryLineViewTextBox.Show();
            }

        }

        /// <summary>
        /// Called after every load status, including errors; the thumbnail becomes visible only
        /// while bDataUpdated is true.
        /// </summary>
        private void OnMainImageLoadingFinish()
        {
            AppsLogger.Log("bDataUpdated~~~:" + bDataUpdated.ToString());
            if (bDataUpdated)
            {
                thumbnailView.Show();
            }

        }

        /// <summary>
        /// Acts only when the first touch point is released. The tooltip is hidden before the click
        /// action runs. Any release on a button is reported as handled, even for a name outside the
        /// two cases; other states and non-button sources return false.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source);

            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Up)
            {

                AppsLogger.Log(button.Name ?? "");
                switch (button.Name)
                {
                    case "DetailView.CloseButton":
                        if (closeToolTip != null)
                        {
                            closeToolTip.Hide();
                        }
                        OnCloseButtonClicked();
                        break;
                    case "DetailView.PreviousButton":
                        if (previousToolTip != null)
                        {
                            previousToolTip.Hide();
                        }
                        OnPreviousButtonClicked();
                        break;
                    default:
                        break;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Acts only on the release of the Return key and returns true only for the two named
        /// buttons, so other keys pass on to other handlers.
        /// </summary>
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source);

            if (e.Key.State == Key.StateType.Up && e.Key.KeyPressedName == "Return")
            {
                ButtonBasicIcon button = source as ButtonBasicIcon;
                if (null == button)
                {
                    return false;
                }
                if (button.Name == "DetailView.CloseButton")
                {
                    OnCloseButtonClicked();
                    return true;
                }
                else if (button.Name == "DetailView.PreviousButton")
                {
                    OnPreviousButtonClicked();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Dispatches by button name to the same click actions used by the touch and key handlers.
        /// </summary>
        private void OnButtonExecute(object source, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("source :" + source);

            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                return;
            }

            if (button.Name == "DetailView.CloseButton")
            {
                OnCloseButtonClicked();
            }
            if (button.Name == "DetailView.PreviousButton")
            {
                OnPreviousButtonClicked();
            }
        }

        /// <summary>
        /// Does not close anything directly; it asks PopupController for a message box of the
        /// close-app type and leaves the outcome to that popup.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            AppsLogger.Log("OnCloseButtonClicked");
            LitJson.JsonData content = new LitJson.JsonData();
            content["msgBoxType"] = (int)CommonDefines.CommonMsgBoxType.POPUP_CLOSE_APP;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, content);
        }

        /// <summary>
        /// Broadcasts a mouse-click event first. With a single entry in the router's list there is
        /// nothing to go back to, so it navigates to MainView under the root parent, except on the
        /// SDK emulator where it destroys this view and triggers an app exit. Otherwise it goes
        /// back one step.
        /// </summary>
        private void OnPreviousButtonClicked()
        {
            AppsLogger.Log("OnPreviousButtonClicked");
            EventMediator.Trigger("EVENT_MOUSE_CLICK");
            if (Router.GetInstance().GetListCount() == 1)
            {
                AppsLogger.Log("deeplink detail -> exit:");

                if (CommonStatusFunction.IsSDKEmulator())
                {
                    DestroyView();
                    EventMediator.Trigger("EVENT_EXIT_APP");
                    return;
                }

                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
                Router.GetInstance().Navigate("MainView", viewInfo, null);
            }
            else
            {
                Router.GetInstance().Back();
            }
        }
        /// <summary>
        /// Raising infoLayout, and for the previous button also its holder, keeps the shown tooltip
        /// above sibling views. When TTS is on, the tooltip label followed by the localized button
        /// word is read aloud.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log(" ");
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (button == null)
            {
                return;
            }
            if (button.Name == "DetailView.CloseButton")
            {
                infoLayout.RaiseToTop();
                closeToolTip?.Show();
                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(closeToolTip?.Label + " , " + StoreResources.GetText("TV_SID_BUTTON"));
                }
            }
            if (button.Name == "DetailView.PreviousButton")
            {
                infoLayout.RaiseToTop();
                previousButtonLayout.RaiseToTop();
                previousToolTip?.Show();
                infoLayout.UpdateLayout();

                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(previousToolTip?.Label + " , " + StoreResources.GetText("TV_SID_BUTTON"));
                }

            }

        }
        /// <summary>
        /// Assumes the matching tooltip exists, which holds when the buttons were built through
        /// RenderInfoLayoutContent, since each button's tooltip is created right after it.
        /// </summary>
        private void OnFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log(" ");
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (button == null)
            {
                return;
            }
            if (button.Name == "DetailView.CloseButton")
            {
                closeToolTip.Hide();
            }
            if (button.Name == "DetailView.PreviousButton")
            {
                previousToolTip.Hide();
            }
        }
    }
}
