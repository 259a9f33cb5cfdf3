/*
 * Builds and drives the search UI tree: a root layout holds a linear parent view, under which a
 * padded background layout hosts the landing page and result views, and a separate full-size
 * layout hosts the entry view. Event-mediator subscriptions made in the constructor and in
 * RenderView route outside requests into this class: showing the parent view, voice-interaction
 * state updates, keyword injection and detail background creation. Lifecycle calls (Active,
 * Deactive, ResumeView, PauseView, DestoryView) switch visibility and restore focus.
 * CreateSearchRoot must run before RenderView, because RenderView builds children only when
 * parentView exists, and the lazy-build paths call them in that order. Shared state lives in
 * static StateMachine flags and the CommonDefine screen sizes, which this class both reads and
 * writes; currentFocusView carries the focused view from Deactive to the next Active.
 */
using System;
using SearchTextResources;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Device.Terms;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Application = Tizen.Applications.Application;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Holds one search view tree per instance. The constructor registers this instance with the
    /// KPI logger and attaches three mediator handlers, which stay attached until DestoryView
    /// removes them.
    /// </summary>
    public class ViewManager
    {
        public bool isPressExitKey = false;
        /// <summary>
        /// Guards Active so its work runs once per activation. Deactive clears the flag, and
        /// ShowSearchViewByEnterPoint sets it when a caller other than the search app brings the
        /// view forward.
        /// </summary>
        public bool isActive = false;
        /// <summary>
        /// Top of the search tree, created once by CreateSearchRoot. A null value means the tree
        /// has not been built, which UpdateVIFState and ShowSearchViewByEnterPoint take as the cue
        /// to build it.
        /// </summary>
        private FLUX.Component.Layout parentView;
        /// <summary>
        /// Focusable layout padded below the entry area. It is the parent of the landing page and
        /// the result views and receives Back key presses through KeyEventHandler.
        /// </summary>
        private FLUX.Component.Layout bgView;
        /// <summary>
        /// Full-size layout with no top padding that hosts the entry view, so hiding it hides the
        /// entry bar without touching the results under bgView.
        /// </summary>
        private FLUX.Component.Layout entryViewBg;
        /// <summary>
        /// Focus captured in Deactive and restored by Active or SetFocusForActive; ResumeView
        /// resets it to null.
        /// </summary>
        private View currentFocusView;
        private EntryView entryView;
        private LandingPageView landingPageView;
        private SearchResultView searchResultView;
        /// <summary>
        /// One-shot timer that delays focusing the entry view after launch; ShowIMETimerTick and
        /// HideView both stop and dispose it and set it back to null.
        /// </summary>
        private Timer showIMETimer;

        public ViewManager()
        {
            SAF.EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, ShowParentView);
            SAF.EventMediator.On(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE, UpdateVIFState);
            SAF.EventMediator.On(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, SetEntryViewKeyword);

            KpiLogger.Instance.SetViewManager(this);
        }

        /// <summary>
        /// Returns the RootLayout that parentView is attached to. It returns null when the tree is
        /// not built, not attached, or attached to a parent that is not a RootLayout, because the
        /// as cast yields null.
        /// </summary>
        public FLUX.Component.RootLayout GetSearchRootLayout()
        {
            SearchLogger.Log("-----start");
            if (parentView != null && parentView.GetParent() != null)
            {
                return parentView.GetParent() as FLUX.Component.RootLayout;
            }
            SearchLogger.Log("return null");
            return null;
        }

        /// <summary>
        /// Sets the opacity of the whole root layout and does nothing until parentView is attached.
        /// SetPartialViewPostionY passes 0 for the partial view and 1 for the full view.
        /// </summary>
        public void SetSearchRootLayoutOpacity(float opactiy)
        {
            SearchLogger.Log("-----start set opactiy = " + opactiy.ToString());
            if (parentView != null && parentView.GetParent() != null)
            {
                var rootLayout = parentView.GetParent() as FLUX.Component.RootLayout;
                if(rootLayout != null)
                {
                    rootLayout.Opacity = opactiy;
                }
            }
        }

        public void SetSearchRootLayoutePositionY(int value)
        {
            SearchLogger.Log("-----start");
            // The ?. chain and the as cast let a null parentView, a missing parent or a
            // non-RootLayout parent all fall through to a no-op.
            var rootLayout = parentView?.GetParent() as FLUX.Component.RootLayout;
            if(rootLayout != null)
            {
                SearchLogger.Log("set search rootlayout PositionY = " + value.ToString());
                rootLayout.UnitPositionY = value;
            }
        }

        /// <summary>
        /// Overrides the top padding that RenderView first sets to ENTRY_VIEW_AREA_UNIT_H, then
        /// re-lays out bgView so the landing page and results move with it; it is a no-op before
        /// RenderView creates bgView.
        /// </summary>
        public void SetBgViewTopPadding(int value)
        {
            SearchLogger.Log("-----start");
            if ( bgView != null)
            {
                SearchLogger.Log("set sbgView.LayoutParam.Padding.Top = " + value.ToString());
                bgView.LayoutParam.Padding.Top = value;
                FunctionProvider.Instance.UpdateLayout(bgView);
            }
        }

        /// <summary>
        /// Creates parentView once and attaches it to the given root, or to a new RootLayout on the
        /// window's default layer when none is given. When parent is null and parentView is already
        /// attached, the method returns early, so a repeated null call neither re-attaches the view
        /// nor recomputes the screen size.
        /// </summary>
        public void CreateSearchRoot(FLUX.Component.RootLayout parent)
        {
            SearchLogger.Log("-----start");

            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_START");
            if(parentView == null)
            {
                parentView = new FLUX.Component.Layout(LayoutTypes.Linear)
                {
                    Name = "searchRootView",
                };
                parentView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                parentView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                parentView.LayoutParam.Align = Aligns.TopLeft;
                parentView.LayoutParam.ExpandWidthToUIArea = true;
                parentView.SetColorMode(ColorMode.UseOwnColor);
            }

            if (parent == null)
            {
                if (parentView.GetParent() == null)
                {
                    parent = new FLUX.Component.RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.None, true)
                    {
                        Name = "rootLayout",
                    };
                    parent.LayoutParam.Align = Aligns.TopLeft;
                }
                else
                {
                    SearchLogger.Log("Re-create Case return");
                    return;
                }
            }

            SearchLogger.Log("parent.UnitSizeWidth = " + parent.UnitSizeWidth.ToString());
            SearchLogger.Log("parent.UnitSizeHeight = " + parent.UnitSizeHeight.ToString());

            // Screen size is stored with orientation applied. When isSeroTV is set, the shorter
            // side becomes the width; otherwise the longer side does. Example: unit sizes 1920 by
            // 1080 give SCREEN_W=1080 and SCREEN_H=1920 when the flag is set, and 1920 by 1080
            // when it is not. Equal sides give equal values.
            StateMachine.EnterPointState.isSeroTV = TVStatusGetter.Instance.IsSeroTv();
            if (StateMachine.EnterPointState.isSeroTV)
            {
                CommonDefine.SCREEN_W = parent.UnitSizeWidth < parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
                CommonDefine.SCREEN_H = parent.UnitSizeWidth > parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
            }
            else
            {
                CommonDefine.SCREEN_W = parent.UnitSizeWidth > parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
                CommonDefine.SCREEN_H = parent.UnitSizeWidth < parent.UnitSizeHeight ? parent.UnitSizeWidth : parent.UnitSizeHeight;
            }
            SearchLogger.Log("SCREEN_W = " + CommonDefine.SCREEN_W.ToString());
            SearchLogger.Log("SCREEN_H = " + CommonDefine.SCREEN_H.ToString());

            // Keeps SCREEN_W, SCREEN_H and the isSeroTV flag in step with later window size
            // changes.
            Window.Instance.Resized += new EventHandler<Window.ResizedEventArgs>(OnWindowResized);

            // The root is laid out after parentView is attached so its fill-to-parent size
            // policies take effect.
            parent.Add(parentView);
            FunctionProvider.Instance.UpdateLayout(parent);
            FunctionProvider.Instance.PerformanceCheck("CREATE_ROOT_VIEW_END");
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Recomputes the screen size from the new window size in pixels, converted to units.
        /// isSeroTV flips only when the orientation disagrees with the flag: width greater than
        /// height while the flag is set clears it, and height greater while the flag is clear sets
        /// it. Example: a 1080 by 1920 pixel window with the flag clear gives W&lt;H, so the flag
        /// becomes true and both child views reset. Equal sides or an unchanged orientation leave
        /// the flag and the views alone, but the domain-list update event fires on every resize.
        /// </summary>
        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            SearchLogger.Log("---start---");
            CommonDefine.SCREEN_W = FLUX.DisplayMetrics.Instance.PixelToUnit(e.WindowSize.Width);
            CommonDefine.SCREEN_H = FLUX.DisplayMetrics.Instance.PixelToUnit(e.WindowSize.Height);
            SearchLogger.Log("----- SCREEN_W=[" + CommonDefine.SCREEN_W.ToString() + "], " +
            "SCREEN_H=[" + CommonDefine.SCREEN_H.ToString() + "]");

            if (CommonDefine.SCREEN_W > CommonDefine.SCREEN_H && StateMachine.EnterPointState.isSeroTV)
            {
                StateMachine.EnterPointState.isSeroTV = false;
                landingPageView?.ScreenAngleChangedReset();
                searchResultView?.ScreenAngleChangedReset();
            }
            else if(CommonDefine.SCREEN_W < CommonDefine.SCREEN_H && !StateMachine.EnterPointState.isSeroTV)
            {
                StateMachine.EnterPointState.isSeroTV = true;
                landingPageView?.ScreenAngleChangedReset();
                searchResultView?.ScreenAngleChangedReset();
            }
            SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, null);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Builds bgView, entryViewBg, the header logo background and the child views under
        /// parentView, only while parentView exists and bgView does not, so a later call adds no
        /// further views. The landing page is created only for non-VIF launches whose caller is the
        /// search app itself, and the entry view only for non-VIF launches. The result view is
        /// created on every build.
        /// </summary>
        public void RenderView()
        {
            SearchLogger.Log("start");
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, CreateDetailViewBg);

            if (parentView != null && bgView == null)
            {
                if (bgView == null)
                {
                    bgView = new FLUX.Component.Layout(LayoutTypes.None);
                    bgView.Name = "bgView";
                    bgView.Focusable = true;
                    bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    bgView.LayoutParam.Align = Aligns.TopLeft;
                    // The top padding reserves room for the entry area that entryViewBg overlays;
                    // SetBgViewTopPadding can change it later.
                    bgView.LayoutParam.Padding.Top = CommonDefine.ENTRY_VIEW_AREA_UNIT_H;
                    bgView.KeyEvent += KeyEventHandler;
                    parentView.Add(bgView);
                }
                if (entryViewBg == null)
                {
                    entryViewBg = new FLUX.Component.Layout(LayoutTypes.None);
                    entryViewBg.Name = "entryViewBg";
                    entryViewBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    entryViewBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    entryViewBg.LayoutParam.Align = Aligns.TopLeft;
                    entryViewBg.LayoutParam.Padding.Top = 0;
                    // Back and Down keys that reach entryViewBg are handled by
                    // EntryViewBg_KeyEvent, separately from bgView's handler.
                    entryViewBg.KeyEvent += EntryViewBg_KeyEvent;
                    parentView.Add(entryViewBg);
                }
                ProviderLogo.Instance.CreateHeaderLogoBg(parentView);
                // VIF launches skip the landing page and entry view here. SetEntryViewKeyword and
                // ShowSearchViewFromBixby create the entry view lazily later, relying on
                // entryViewBg already existing.
                if (!StateMachine.EnterPointState.launchFromVIF)
                {
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        CreateLandingView();
                    }
                    CreateEntryView();
                }
                // CreateResultView uses bgView as the container, which the block above has just
                // ensured exists.
                CreateResultView();
                FunctionProvider.Instance.UpdateLayout(parentView);
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Handles key-down only. Back hides the search through HideViewByPressReturnBack. Down
        /// moves focus to the results when the full result view shows a best match, and otherwise
        /// to the first landing page item. Both keys return true to consume the event; other keys
        /// and key-up return false so the event propagates.
        /// </summary>
        private bool EntryViewBg_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State.ToString());
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if(e.Key.State == Key.StateType.Down)
            {
                switch(e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        HideViewByPressReturnBack();
                        return true;
                    case "Down":
                        if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE
                        && StateMachine.SearchResultViewState.isBestMatchShown)
                        {
                            SetFocusToSearchResultView();
                        }
                        else
                        {
                            SetFocusLandingPage();
                        }
                        return true;
                    default:
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a new landing page under bgView and hooks its scroll events into ScrollEvent.
        /// ShowLandingPageView and ShowSearchViewByEnterPoint check that landingPageView is null
        /// first, and RenderView builds only while bgView is null.
        /// </summary>
        private void CreateLandingView()
        {
            SearchLogger.Log("---start---");
            landingPageView = new LandingPageView();
            landingPageView.ScrollEvent += ScrollEvent;
            bgView.Add(landingPageView);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Handler for the detail-background event; para is read as a string, and any other type
        /// becomes null. "AppsDetail" only re-lays out parentView. Every other value, including
        /// null and "ContentsBrowserDetail", asks DHDetailView to create its root under parentView
        /// before the re-layout. Without a parentView, the event is only logged.
        /// </summary>
        private void CreateDetailViewBg(object para)
        {
            if (parentView != null)
            {
                string detailType = para as string;
                SearchLogger.Log("----- detailtype == " + detailType);
                if (detailType == "AppsDetail")
                {
                    FunctionProvider.Instance.UpdateLayout(parentView);
                    return;
                }else if(detailType == "ContentsBrowserDetail")
                {
                    DHDetailView.Instance.CreateRootView(parentView);
                    FunctionProvider.Instance.UpdateLayout(parentView);
                    return;
                }
                DHDetailView.Instance.CreateRootView(parentView);
                FunctionProvider.Instance.UpdateLayout(parentView);
            }
            else
            {
                SearchLogger.Log("----- parentView == null ");
            }
        }

        /// <summary>
        /// Reacts to a voice-interaction state change. It closes any detail view, popup and IME
        /// panel, builds the tree if needed, then either refreshes the full-screen result view with
        /// the current keyword or shows, or prepares, the partial overlay view.
        /// </summary>
        public void UpdateVIFState(object o = null)
        {
            SearchLogger.Log("start");
            if (StateMachine.DetailViewState.isShown)
            {
                SearchLogger.Log("showing detail view on partial or full result view. try to hide for detail view.");
                DHDetailView.Instance.HideDetail();
            }

            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }

            if (StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("hide IME panel");
                entryView.HideInputPanel();
            }

            if (parentView == null)
            {
                SearchLogger.Log("parentView is empty, need create root view and render view");
                CreateSearchRoot(null);
                RenderView();
            }

            // The keyword is read here and used only on the full-screen path, through
            // ShowSearchViewFromBixby.
            var strKeyWords = StateMachine.EntryViewState.inputKeyword;

            // Leaves the initial landing-page state by showing the result view and hiding the
            // landing page before choosing full or partial presentation.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
            {
                searchResultView.ShowResultView();
                HideLandingPageView();
                bgView.UpdateLayout();
            }

            // Full screen is chosen when the voice state demands it, or when the current view is
            // not partial and the window is already visible. A hidden window or a view that is
            // already partial therefore takes the partial branch unless isFullscreenNeeded is set.
            if (StateMachine.VIFState.isFullscreenNeeded ||
                (StateMachine.SearchResultViewState.shownViewType != StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                && Window.Instance.IsVisible()))
            {
                SearchLogger.Log("============= Refresh the full search view ===========");
                StateMachine.EntryViewState.isFromVoiceQueryFullscreen = true;
                // Restores the root layout's full opacity, clears its background and sets the Main
                // UI type before the parent view and window are shown.
                SetPartialViewPostionY(false);
                ShowParentView(null);
                Window.Instance.Activate();

                ShowSearchViewFromBixby(strKeyWords);
                SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, null);
                KpiLogger.Instance.ChangePage(KpiConstants.PageName.FullscreenResultPage);
            }
            else
            {
                // While an utterance plays, the partial view is prepared and loading is triggered,
                // but the window is hidden rather than shown.
                if (StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("============= isPlayUtterance is true ===========");
                    SetPartialViewPostionY(true);
                    SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, null);
                    HideParentView(null);
                }
                else
                {
                    SearchLogger.Log("============= Show or refresh partial view ===========");
                    // SetPartialViewPostionY(true) sets shownViewType to partial when the root
                    // layout exists, so the ShowParentView call after it picks a transparent
                    // window.
                    SetPartialViewPostionY(true);
                    ShowParentView(null);
                    Window.Instance.Activate();
                    SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_SEARCH_VIEW_LOADING, null);
                }
                KpiLogger.Instance.ChangePage(KpiConstants.PageName.PartialResultPage);
            }
                AOVController.Instance.RaiseUpWindowToNotiLevel();
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Switches the root layout between partial and full presentation. Partial sets
        /// shownViewType, drops the root opacity to 0, puts the result view in partial mode, hides
        /// the entry bar, and picks a background colour by AOV mode. Full restores opacity 1, puts
        /// the result view in full mode and clears the background. Nothing happens when
        /// GetSearchRootLayout returns null.
        /// </summary>
        private void SetPartialViewPostionY(bool isPartialView)
        {
            SearchLogger.Log("start");
            var rootLayout = GetSearchRootLayout();
            if (rootLayout != null)
            {
                if (isPartialView)
                {
                        StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE;
                        SetSearchRootLayoutOpacity(0.0f);
                        searchResultView.SetPartialView(isPartialView);
                        HideEntryView();
                        SearchLogger.Log("----- not display rootlayout background image");
                        if(AOVController.Instance.IsAOVModeOn())
                        {
                            SearchLogger.Log("[AOV] it is AOV mode, set Opacity 60%...");
                            rootLayout.BackgroundColor = new Color(6.0f/255, 38.0f/255, 54.0f/255, 0.6f);
                        }
                        else
                        {
                            SearchLogger.Log("----- display theme color chip ");
                            rootLayout.ThemeBackgroundColorChip = "CC_BG1198";
                        }
                   

                    // The UI-type changes sit in try blocks, so a failure there is only logged and
                    // the presentation switch above still stands.
                    try
                    {
                        rootLayout.BackgroundEnabled = false;
                        AppContextExtension.SetUIType(UIType.PartialScreen);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("----- error : " + e);
                    }
                }
                else
                {
                    SetSearchRootLayoutOpacity(1.0f);
                    searchResultView.SetPartialView(isPartialView);
                    SearchLogger.Log("-----  clear theme background color chip ");
                    rootLayout.ClearBackground();
                    try
                    {
                        rootLayout.BackgroundEnabled = true;
                        AppContextExtension.SetUIType(UIType.Main);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("----- error : " + e);
                    }
                }
                // The UI type is read back only to log it.
                UIType value = AppContextExtension.GetUITypeByApplicationId(CommonFunction.GetSearchAllAppName());
                SearchLogger.Log("----- UIType " + value.ToString());
            }
        }

        /// <summary>
        /// Hides parentView and then the window. Transparency follows shownViewType: it is
        /// transparent only for the partial view.
        /// </summary>
        public void HideParentView(object e)
        {
            SearchLogger.Log("");
            if (parentView != null)
            {
                SearchLogger.Log("call parentView.Hide()");
                parentView.Hide();
            }
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(true)");
                Window.Instance.SetTransparency(true);
            }
            else
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            SearchLogger.Log("call Window.Instance.Hide()");
            Window.Instance.Hide();
        }

        /// <summary>
        /// Shows parentView and the window. Transparency follows shownViewType, except that a shown
        /// detail view forces an opaque window, even in the partial case. The window level is
        /// restored before Window.Show.
        /// </summary>
        public void ShowParentView(object o = null)
        {
            SearchLogger.Log("");
            if (parentView != null)
            {
                SearchLogger.Log("call parentView.Show()");
                parentView.Show();
            }
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(true)");
                Window.Instance.SetTransparency(true);
            }
            else
            {
                SearchLogger.Log("call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            if (StateMachine.DetailViewState.isShown == true)
            {
                SearchLogger.Log("detail view is shown call Window.Instance.SetTransparency(false)");
                Window.Instance.SetTransparency(false);
            }

            AOVController.Instance.RestoreWindowLevel();

            SearchLogger.Log("call Window.Instance.Show()");
            Window.Instance.Show();
        }

        /// <summary>
        /// Stops the pending IME timer first so it cannot fire and focus the entry view after
        /// hiding. It then closes any popup and the TV info and hides parentView; the window's
        /// visibility is not changed here.
        /// </summary>
        public void HideView()
        {
            SearchLogger.Log("HideView");
            if(showIMETimer != null){
                showIMETimer.Stop();
                showIMETimer.Tick -= ShowIMETimerTick;
                showIMETimer.Dispose();
                showIMETimer = null;
            }
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }

            TvInfoView.Instance.HideTvInfo();
            if (parentView != null)
            {
                parentView.Hide();
            }
        }

        public void HideWindow()
        {
            SearchLogger.Log("hide window, hide rootview, hide parentview");
        }

        /// <summary>
        /// Tears down in order: it removes mediator handlers, destroys the header logo, hides the
        /// views, unhooks the key and scroll handlers, then destroys the child views and the detail
        /// view. Everything from the header logo on is in one try block, so an exception skips the
        /// remaining steps, including removal of the show-parent handler, and is only logged.
        /// </summary>
        public void DestoryView()
        {
            SearchLogger.Log("DestoryView");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, CreateDetailViewBg);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_UPDATE_VIF_STATE, UpdateVIFState);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, SetEntryViewKeyword);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, null);
            try
            {
                ProviderLogo.Instance.DestroyHeaderLogo();
                HideView();

                if (bgView != null)
                {
                    bgView.KeyEvent -= KeyEventHandler;
                }
                if (entryView != null)
                {
                    entryView.DestoryView();
                }
                if (searchResultView != null)
                {
                    // The scroll handler is removed from the same scroll view that
                    // CreateResultView subscribed to, before the result view is destroyed.
                    searchResultView.GetScrollView().ScrollEvent -= ScrollEvent;
                    searchResultView.DestoryView();
                }
                if (landingPageView != null)
                {
                    landingPageView.ScrollEvent -= ScrollEvent;
                    landingPageView.DestoryView();
                }
                DHDetailView.Instance.DestroyDetail();

                SAF.EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, ShowParentView);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
        }

        /// <summary>
        /// Hides the results, creates the landing page lazily only when the window is visible,
        /// optionally requests fresh recommendations, then shows it. With a hidden window and no
        /// landing page, the ?. calls do nothing, but bgView is still laid out.
        /// </summary>
        public void ShowLandingPageView(bool isRequestAgain = true)
        {
            SearchLogger.Log("---start----");
            HideResultView();
            if (landingPageView == null && Window.Instance.IsVisible())
            {
                CreateLandingView();
            }

            if (isRequestAgain)
            {
                landingPageView?.RequestRecommendadData();
            }

            landingPageView?.ShowView();
            FunctionProvider.Instance.UpdateLayout(bgView);
            SearchLogger.Log("---end----");
        }

        public void HideLandingPageView()
        {
            SearchLogger.Log("---start----");
            landingPageView?.HideView();
            SearchLogger.Log("---end----");
        }

        public void HideResultView()
        {
            if (searchResultView != null)
            {
                searchResultView.HideResultView();
            }
        }

        /// <summary>
        /// Entry point for normal launches. It builds the tree if needed, makes sure a landing page
        /// exists for launches by the search app itself, shows the tree and the entry bar, then
        /// picks focus by launch source. Launches from other apps, or with launchFromEden set, load
        /// the passed keywords. Launches whose caller is the search app stop after showing. Other
        /// callers mark the view active and either schedule the IME or focus the results. Any
        /// exception is caught and logged.
        /// </summary>
        public void ShowSearchViewByEnterPoint()
        {
            SearchLogger.Log("");
            try
            {
                if (parentView == null)
                {
                    SearchLogger.Log("----- scenario : launch search preloading == true ->  launch search normally ,  need create and render view ");
                    CreateSearchRoot(null);
                    RenderView();
                }

                if (!StateMachine.EnterPointState.launchFromVIF
                && CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()
                && landingPageView == null)
                {
                    CreateLandingView();
                }

                if (parentView != null)
                {
                    parentView.Show();
                }
                ShowEntryView();

                SearchLogger.Log("StateMachine.EnterPointState.enterPoint = " + StateMachine.EnterPointState.enterPoint);
                // Keyword launches return here and skip the isActive and focus handling below.
                if (StateMachine.EnterPointState.launchFromEden || StateMachine.EnterPointState.launchFromOtherApps)
                {
                    ShowResultsWithKeywords();
                    return;
                }

                SearchLogger.Log("CommonFunction.GetCallerID() = " + CommonFunction.GetCallerID());
                if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                {
                    isActive = true;

                    //it means searchall direct brought to front, need hide lib detailview and clear senario
                    if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                    {
                        StateMachine.DetailViewState.isShown = false;
                        if (parentView != null)
                        {
                            FunctionProvider.Instance.UpdateLayout(parentView.GetParent() as FLUX.Component.RootLayout);
                        }
                        KpiLogger.Instance.UpdateKpiPGEnterTime(KpiConstants.PageName.FullscreenResultPage);
                    }

                    // While input is unfinished, the search prompt is read aloud and focus parks
                    // on bgView; the entry view is focused 800 ms later by ShowIMETimerTick.
                    if (!StateMachine.EntryViewState.isIMEInputFinish)
                    {
                        SearchLogger.Log("it need ime panel to input");
                        SearchLogger.Log("inited ime panel, read search tts");
                        FunctionProvider.Instance.VoiceGuide(TextResources.Resources.COM_TV_SID_SEARCH, false);
                        SearchLogger.Log("set focus to bg view first");
                        FocusManager.Instance.SetCurrentFocusView(bgView);
                        SearchLogger.Log("for store, we need ime panel show later for voice guide issue");
                        showIMETimer = new Timer(800);
                        showIMETimer.Tick += ShowIMETimerTick;
                        showIMETimer.Start();
                    }
                    else
                    {
                        SearchLogger.Log("it has finished input, move focus to search result view");
                        SetFocusToSearchResultView();
                    }
                }
                else
                {
                    SearchLogger.Log("callerID is com.quavilor.tv.searchall");
                }
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }
        }

        /// <summary>
        /// Delegates to the result view, which fills both dictionaries in place. searchResultView
        /// must already have been created by RenderView.
        /// </summary>
        public void GetImpressionData(ref Dictionary<string, Dictionary<KpiKey, string>> rowData, ref Dictionary<string, Dictionary<KpiKey, string>> contentData)
        {
            searchResultView.GetRowImpressionData(ref rowData, ref contentData);
        }

        /// <summary>
        /// Fires once. It focuses the entry view, applies any keyword left over from the launch and
        /// clears it so it is not applied again, then disposes the timer. Returning false tells the
        /// NUI timer not to repeat.
        /// </summary>
        private bool ShowIMETimerTick(object source, EventArgs e)
        {
            SearchLogger.Log("set focus to entry view");
            KpiLogger.Instance.IMEShowMethod = "launch";
            SetFocusToEntryView();
            if(!string.IsNullOrEmpty(StateMachine.EnterPointState.strKeyWords)){
                    SetEntryViewKeyword(StateMachine.EnterPointState.strKeyWords);
                    StateMachine.EnterPointState.strKeyWords = "";
                }
            showIMETimer.Stop();
            showIMETimer.Dispose();
            showIMETimer = null;
            return false;
        }

        /// <summary>
        /// Clears the remembered focus so the next Active falls back to the default focus rules.
        /// When launchFromBixby is set and isNeedShowSearchResultView is not, the window stays
        /// hidden and nothing is shown. Otherwise the parent view, the result view and the root
        /// layout are shown and refreshed.
        /// </summary>
        public void ResumeView()
        {
            SearchLogger.Log("");
            currentFocusView = null;
            if (StateMachine.EnterPointState.launchFromBixby && !StateMachine.BixbyActionType.isNeedShowSearchResultView)
            {
                SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, hide root view");
                HideWindow();
                Window.Instance.Hide();
                return;
            }
            ShowParentView(null);
            searchResultView?.ResumeView();
            FunctionProvider.Instance.UpdateLayout(parentView.GetParent() as FLUX.Component.RootLayout);
        }

        /// <summary>
        /// Hides only parentView, not the window, and sends the page-out KPI with the exit method
        /// recorded earlier, for example "return" after a Back press.
        /// </summary>
        public void PauseView()
        {
            SearchLogger.Log("call rootView.Hide()");
            if (parentView != null)
            {
                parentView.Hide();
                KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod, false);
            }
        }

        /// <summary>
        /// Does its work once per activation because of isActive, which is set before the checks
        /// below. It returns early while another library's detail view is shown. Otherwise it
        /// closes any popup, except in the partial-view utterance case, then sets focus by launch
        /// source. VIF launches focus the results unless a popup is open; a launchFromBixby launch
        /// that needs no view stops; the listed enter points restore the remembered focus; anything
        /// else goes through SetFocusForActive. Finally the landing page re-checks its
        /// recommendation data.
        /// </summary>
        public void Active()
        {
            SearchLogger.Log("main view active");

            if(isActive)
            {
                SearchLogger.Log("view has actived, do nothing");
                return;
            }
            else
            {
                isActive = true;
            }

            if (StateMachine.DetailViewState.isShown == true)
            {
                SearchLogger.Log("currently it is showing other lib's detail view, do nothing");
                return;
            }
            else
            {
                if (PopupManager.Instance.isPopupCreated)
                {
                    if(StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
                    {
                        SearchLogger.Log("----- partial view play scenario with popup -> popup should not hide");
                    }
                    else
                    {
                        SearchLogger.Log("hide current popup");
                        PopupManager.Instance.HideCurrentPopup();
                    }
                }
            }

            SearchLogger.Log("StateMachine.EnterPointState.enterPoint = " + StateMachine.EnterPointState.enterPoint);
            if (StateMachine.EnterPointState.launchFromVIF)
            {
                SearchLogger.Log("launchFromVIF is True");
                // In the partial view the entry bar stays hidden, matching SetPartialViewPostionY.
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                {
                    HideEntryView();
                }
                if(!PopupManager.Instance.isPopupCreated)
                {
                    searchResultView.SetFocus();
                }
                else
                {
                    SearchLogger.Log("----- partial view play scenario with popup -> should focus on popup instead of search result list");
                }
            }
            else if (StateMachine.EnterPointState.launchFromBixby)
            {
                if (!StateMachine.BixbyActionType.isNeedShowSearchResultView)
                {
                    SearchLogger.Log("bixby launch search and not need show view, do nothing");
                    return;
                }
            }
            else if (StateMachine.EnterPointState.enterPoint == "firstscreen_recent"
             || StateMachine.EnterPointState.enterPoint == "ug"
             || StateMachine.EnterPointState.enterPoint == "voice")
            {
                // A null currentFocusView means Deactive captured no focus or ResumeView cleared
                // it, so focus is left as it is.
                if (currentFocusView == null)
                {
                    SearchLogger.Log(StateMachine.EnterPointState.enterPoint + " launch search all, do nothing");
                }
                else
                {
                    SearchLogger.Log("cur focus view name : " + currentFocusView.Name);

                    //if it is launched with TextField, but inbetween VIF is updated.
                                    if (currentFocusView.Name != "TextField")
                    {
                        // Focus remembered on bgView moves to the result list when a best match is
                        // shown and the IME is closed. Any other remembered view, except the text
                        // field, is refocused directly; a remembered text field gets no focus call
                        // here.
                        if (currentFocusView?.Name == "bgView"
                            && searchResultView != null
                            && StateMachine.SearchResultViewState.isBestMatchShown
                            && !StateMachine.EntryViewState.isIMEShown)
                        {
                            SearchLogger.Log("----- set focus to result list");
                            SetFocusToSearchResultView();
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(currentFocusView);
                        }
                    }
                }
            }
            else
            {
                SearchLogger.Log("normal launch search case, set focus");
                SetFocusForActive();
            }
            landingPageView?.CheckRecommendationData();
        }

        /// <summary>
        /// Closes a popup if one is open; otherwise, when the IME is shown, it sends the entry
        /// view's IME KPI event. It then hides the TV info, saves the current focus for the next
        /// Active and clears isActive.
        /// </summary>
        public void Deactive()
        {
            SearchLogger.Log("main view deactive");
            if (PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("hide current popup");
                PopupManager.Instance.HideCurrentPopup();
            }
            else if (StateMachine.EntryViewState.isIMEShown)
            {
                entryView.SendKpiEV006();
            }
            TvInfoView.Instance.HideTvInfo();
            currentFocusView = FocusManager.Instance.GetCurrentFocusView();
            SearchLogger.Log("cur focus view name : " + currentFocusView?.Name);
            isActive = false;
        }

        /// <summary>
        /// With no remembered focus, it tries each target in order. First, the entry view, for
        /// outside callers when a best match is shown and the IME is open. Next, the results, when
        /// a best match is shown. Then the entry view, when the no-result state is shown. Last, the
        /// landing page default focus. With a remembered focus, bgView moves to the results under
        /// the same rule as Active; any other view is refocused, and the IME panel reopens when
        /// that view is the text field.
        /// </summary>
        public void SetFocusForActive()
        {
            SearchLogger.Log("currentFocusView:" + currentFocusView?.Name + ", shownViewType:" + StateMachine.SearchResultViewState.shownViewType);

            if (currentFocusView == null)
            {
                SearchLogger.Log("no focus widget, set focus to recent keywords");
                KpiLogger.Instance.IMEShowMethod = "launch";
                if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName()
                && StateMachine.SearchResultViewState.isBestMatchShown
                && StateMachine.EntryViewState.isIMEShown)
                {
                    SearchLogger.Log("apps store case");
                    SetFocusToEntryView();
                }
                else if (searchResultView != null && StateMachine.SearchResultViewState.isBestMatchShown)
                {
                    SetFocusToSearchResultView();
                }
                else if (searchResultView != null && StateMachine.SearchResultViewState.isNoResultShown)
                {
                    SetFocusToEntryView();
                }
                else
                {
                    // Marks the first landing-page visit before the landing page picks its default
                    // focus.
                    StateMachine.SearchResultViewState.isFirstInLandingPage = true;
                    SetDefaultFocus();
                }
                return;
            }

            if (currentFocusView?.Name == "bgView"
                && searchResultView != null
                && StateMachine.SearchResultViewState.isBestMatchShown
                && !StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("----- set focus to result list");
                SetFocusToSearchResultView();
            }
            else
            {
                SearchLogger.Log("currentFocusView.Name : " + currentFocusView.Name);
                FocusManager.Instance.SetCurrentFocusView(currentFocusView);
                if(currentFocusView.Name == "TextField"
                    && StateMachine.EntryViewState.isIMEShown
                    )
                {
                    entryView.ShowInputPanel();
                }
            }
        }

        public void SetFocusToEntryView()
        {
            SearchLogger.Log("");
            if (entryView != null)
            {
                entryView.SetFocus();
            }
        }

        public void SetFocusToSearchResultView()
        {
            SearchLogger.Log("");
            if (searchResultView != null)
            {
                searchResultView.SetFocus();
            }
        }

        /// <summary>
        /// Falls back to the entry view when the landing page is missing or leaves no view focused.
        /// </summary>
        public void SetDefaultFocus()
        {
            landingPageView?.SetDefaultFocus();
            if (FocusManager.Instance.GetCurrentFocusView() == null)
            {
                SetFocusToEntryView();
            }
        }

        public void SetFocusLandingPage()
        {
            landingPageView?.SetFocusFirstItem(false);
        }

        /// <summary>
        /// Works both as a mediator handler and as a direct helper. It creates the entry view
        /// lazily, passes the keyword through unchanged as an object, and shows the entry bar. The
        /// Back paths pass "" to empty the query.
        /// </summary>
        public void SetEntryViewKeyword(object keyword)
        {
            SearchLogger.Log("keyword : " + keyword);
            if (entryView == null)
            {
                CreateEntryView();
            }

            if (entryView != null)
            {
                entryView.SetKeyword(keyword);
                ShowEntryView();
            }
        }

        /// <summary>
        /// Needs entryViewBg from RenderView as the container; the entry view is rendered before it
        /// is added.
        /// </summary>
        private void CreateEntryView()
        {
            SearchLogger.Log("");
            entryView = new EntryView(this);
            entryView.RenderView();
            entryViewBg.Add(entryView);
        }

        /// <summary>
        /// The result view receives bgView as its container, and its scroll view feeds ScrollEvent
        /// so the entry bar background follows scrolling.
        /// </summary>
        private void CreateResultView()
        {
            SearchLogger.Log("");
            searchResultView = new SearchResultView(bgView, this);
            searchResultView.RenderView();
            searchResultView.GetScrollView().ScrollEvent += ScrollEvent;
        }

        /// <summary>
        /// Switches the entry bar's header background only when the scroll layout sits at position
        /// 0. A RowStart event there sets the header image, and a RowEnd event there clears it.
        /// Other positions, other event types or a missing entry view leave it unchanged.
        /// </summary>
        private void ScrollEvent(object sender, ScrollEventArgs e)
        {
            SearchLogger.Log("e.EventType : " + e.EventType);
            FLUX.Component.ScrollView scrollView = sender as FLUX.Component.ScrollView;
            if (scrollView != null)
            {
                FLUX.Component.Layout animatableScrollLayout = scrollView.GetElement("AnimatableScrollLayout") as FLUX.Component.Layout;
                if (animatableScrollLayout != null && entryView != null)
                {
                    SearchLogger.Log("animatableScrollLayout.UnitPositionY : " + animatableScrollLayout.UnitPositionY);
                    if (e.EventType == ScrollEventArgs.ScrollEventType.RowStart && animatableScrollLayout.UnitPositionY == 0)
                    {
                        entryView.BackgroundImage = ResourceManager.GetHeaderBg();
                    }
                    else if (e.EventType == ScrollEventArgs.ScrollEventType.RowEnd && animatableScrollLayout.UnitPositionY == 0)
                    {
                        entryView.ClearBackground();
                    }
                }
            }
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Applies launch keywords once. If they match the current entry text, only focus moves to
        /// the results, and strKeyWords stays set. Otherwise the keyword is set, input is marked
        /// finished, the IME is hidden and the stored keywords are cleared, so a later call does
        /// nothing. Empty keywords or a missing entry view skip everything.
        /// </summary>
        private void ShowResultsWithKeywords()
        {
            SearchLogger.Log("beign");
            if (!string.IsNullOrEmpty(StateMachine.EnterPointState.strKeyWords) && entryView != null)
            {
                DHDetailView.Instance.HideDetail();
                SearchLogger.Log("----- StateMachine.EnterPointState.strKeyWords = " + StateMachine.EnterPointState.strKeyWords);
                SearchLogger.Log("----- entryView.inputfield.Text = " + entryView.GetKeyword());
                if (StateMachine.EnterPointState.strKeyWords == entryView.GetKeyword())
                {
                    SearchLogger.Log("keywords are same to inputbox,  set focus to search result view");
                    SetFocusToSearchResultView();
                    return;
                }
                SearchLogger.Log("----- refresh full search view");
                // Focus parks on bgView before the keyword changes and the input panel closes.
                FocusManager.Instance.SetCurrentFocusView(bgView);
                SetEntryViewKeyword(StateMachine.EnterPointState.strKeyWords);
                StateMachine.EntryViewState.isIMEInputFinish = true;
                entryView.HideInputPanel();
                StateMachine.EnterPointState.strKeyWords = "";
            }
        }

        /// <summary>
        /// Hides any detail view, makes sure the entry view exists, and for a non-empty keyword
        /// sets it and closes input. keyword must not be null, because Length is read directly.
        /// </summary>
        public void ShowSearchViewFromBixby(string keyword)
        {
            SearchLogger.Log("beign");
            DHDetailView.Instance.HideDetail();
            if (entryView == null)
            {
                CreateEntryView();
            }

            if (keyword.Length > 0 && entryView != null)
            {
                SetEntryViewKeyword(keyword);
                StateMachine.EntryViewState.isIMEInputFinish = true;
                entryView.HideInputPanel();
            }
        }

        /// <summary>
        /// Handles Back pressed on bgView, key-down only. For outside callers it clears the
        /// keyword, focus and result data, records "return" and triggers exit. For the search app
        /// itself, the partial view exits directly and the full view hides through
        /// HideViewByPressReturnBack without the exit event. Only Back is consumed; other keys
        /// return false.
        /// </summary>
        private bool KeyEventHandler(object sender, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State.ToString());
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                        {
                            SetEntryViewKeyword("");
                            FocusManager.Instance.ClearFocus();
                            SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
                            KpiLogger.Instance.pgExitMethod = "return";
                            SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                        else
                        {
                            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
                            {
                                KpiLogger.Instance.pgExitMethod = "return";
                                SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                            }
                            else
                            {
                                HideViewByPressReturnBack();
                            }
                        }
                        return true;
                    default:break;
                }
            }
            return false;
        }

        /// <summary>
        /// Closes the video player if it is running, hides the window, resets the landing page
        /// position, clears focus, result data and keyword, and records "return" as the exit method
        /// that PauseView later sends with the page-out KPI.
        /// </summary>
        private void HideViewByPressReturnBack()
        {
            TerminateVideoPlayerApp();
            Window.Instance.Hide();
            landingPageView?.RestoreInitPosition();
            FocusManager.Instance.ClearFocus();
            SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA);
            SetEntryViewKeyword("");
            KpiLogger.Instance.pgExitMethod = "return";
        }

        /// <summary>
        /// Terminates the named app only when ApplicationManager reports it running. The running
        /// context is disposed by the using block, and any failure is logged and swallowed so the
        /// Back handling goes on.
        /// </summary>
        private static void TerminateVideoPlayerApp()
        {
            try
            {
                string appID = "org.tizen.mycontent-video-player-tv";
                SearchLogger.E("Terminate " + appID);
                bool videoplayerRunning = ApplicationManager.IsRunning(appID);
                SearchLogger.E("videoplayerRunning = [" + videoplayerRunning + "]");
                if (videoplayerRunning == true)
                {
                    using (var context = new ApplicationRunningContext(appID))
                    {
                        SearchLogger.E(context.ApplicationId + "state is " + context.State);
                        ApplicationManager.TerminateBackgroundApplication(context);
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("exceptin:" + e);
            }
        }

        /// <summary>
        /// Hides the container rather than entryView, so it works before the entry view exists;
        /// entryViewBg must already have been created by RenderView.
        /// </summary>
        private void HideEntryView()
        {
            SearchLogger.Log("");

            entryViewBg.Hide();
        }

        /// <summary>
        /// Shows the container that ShowSearchViewByEnterPoint and SetEntryViewKeyword rely on to
        /// bring the entry bar back after the partial view hid it.
        /// </summary>
        private void ShowEntryView()
        {
            SearchLogger.Log("");
            entryViewBg.Show();
        }
    }
}
