/*
 * Builds and drives the store's main page, reacting to events sent through EventMediator rather
 * than calling its child views' data code directly. RenderView creates a transparent background
 * layout (plus an open-view container on flip products), renders the header into the chosen parent
 * layout and starts a fetch that uses cached data or requests server data behind a loading
 * spinner. The fetch results arrive as EVENT_SHOW_MAIN_CONTENT or EVENT_SHOW_MAIN_EMPTY_CONTENT,
 * which build either the content lists or the empty view. Focus is placed after the lists report
 * drawing done, or again on later shows. ShowView and HideView toggle visibility, listeners and
 * KPI reporting, and DestroyView tears everything down.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.API;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CommonStore.Common;
using Tizen.TV.Service.CommonStore.Data;
using Tizen.Applications;
using Tizen.TV.UIFW.CoreTV;
using System.Runtime.Versioning;

namespace Tizen.TV.Service.CommonStore
{
    internal class MainView : BaseView
    {
        /// <summary>
        /// Root parent taken from CommonFunctions.GetRootParent; it receives the key handler once
        /// lists are drawn or the empty view is shown, and is disposed in DestroyView.
        /// </summary>
        private MainRoot mainRootLayout;
        /// <summary>
        /// Container that the header, content and empty views are built into: mainOpenViewLayout on
        /// flip products, otherwise mainBgLayout. It must be set before RenderHeaderView or
        /// RenderMainContentView run.
        /// </summary>
        private Layout parentLayout;

        private Layout mainBgLayout;
        private MainHeaderView headerView;
        private MainBannerView bannerView;
        private MainContentView contentView;
        private MainViewModel mainViewModel;

        /// <summary>
        /// Navigation info of the latest render or show; SetDefaultFocus reads it to decide where
        /// focus goes, and EVENT_HIDE_APP clears it.
        /// </summary>
        private ViewInfo mainViewInfo = null;

        /// <summary>
        /// Created only on flip products, inside mainBgLayout, to hold mainOpenViewLayout.
        /// </summary>
        private OpenView windowOpenView;
        private Layout mainOpenViewLayout;


        /// <summary>
        /// Gates OnSetInitialFocus, so focus is never pushed into the lists while the page is
        /// hidden.
        /// </summary>
        private bool bIsShow = false;
        /// <summary>
        /// Result of the last cache lookup in FetchData; here it is only logged.
        /// </summary>
        private bool bUsingCache = false;
        /// <summary>
        /// Set while a non-retail fetch is in flight so ShowView does not start a second one;
        /// HideView clears it.
        /// </summary>
        private bool bIsFecthing = false;

        /// <summary>
        /// True until the first ShowView finishes; that first show skips SetDefaultFocus because
        /// focus then comes from OnMainListDrawDone.
        /// </summary>
        private bool bFirstEnter = true;
        /// <summary>
        /// Static copy of the content-present state, readable through BContentExistTempory; this
        /// class only ever sets it to true.
        /// </summary>
        private static bool bContentExistTempory = false;
        public static bool BContentExistTempory
        {
            get
            {
                return bContentExistTempory;
            }
        }
        #region Initialize
        public MainView()
        {
            this.ViewName = "MainView";
            // The view model is looked up by the "MainView" key and cast with as, so it is null if
            // the registered model has another type.
            this.mainViewModel = ViewModelContainer.GetViewModel("MainView", this) as MainViewModel;
        }

        /// <summary>
        /// All work happens only when viewInfo is non-null. The background must exist before
        /// parentLayout is chosen, and parentLayout before the header is rendered.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            HWCLog.LogCheck("MAINVIEW_RENDERVIEW_START");
            AppsLogger.Log("RenderView!");

            if (viewInfo != null)
            {
                this.mainViewInfo = viewInfo;

                this.CreatebgLayout();
                this.parentLayout = CommonStatusFunction.IsFlipProduct() ? this.mainOpenViewLayout : this.mainBgLayout;
                this.parentLayout.LayoutParam.ItemGap = 0;

                // Registered before FetchData so that content or empty events raised by the fetch
                // find their handlers.
                this.AddEventListener();

                this.RenderHeaderView();

                this.FetchData();

                // Unlike the three events in AddEventListener, these stay subscribed while the
                // view is hidden; DestroyView removes only EVENT_MAIN_LIST_DRAWDONE.
                EventMediator.On("EVENT_MAIN_LIST_DRAWDONE", OnMainListDrawDone);
                EventMediator.On("EVENT_MAIN_SET_FOCUS", OnSetInitialFocus);
                EventMediator.On("EVENT_MAIN_SET_DEFAULT_FOCUS", SetDefaultFocus);
                EventMediator.On("EVENT_SCROLL_LIST_ON_SCREEN", ScrollCurrentListOnScreen);
                EventMediator.On("EVENT_HIDE_APP", OnHideToBackground);
                EventMediator.On("EVENT_MAIN_UPDATE_LAYOUT", this.UpdateLayout);
            }
            HWCLog.LogCheck("MAINVIEW_RENDERVIEW_END");
        }

        private void UpdateLayout(object obj)
        {
            AppsLogger.Log("UpdateLayout");
            CommonFunctions.UpdateLayout(this.mainRootLayout);
        }

        /// <summary>
        /// Adds a full-screen, transparent, absolute background layout to the root. On flip
        /// products it also nests the open-view container in it, which RenderView then uses as
        /// parent.
        /// </summary>
        private void CreatebgLayout()
        {
            AppsLogger.Log("");

            this.mainRootLayout = CommonFunctions.GetRootParent();

            this.mainBgLayout = new Layout(LayoutTypes.ABSOLUTE);
            this.mainBgLayout.Name = "MainBgLayout";
            this.mainBgLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
            this.mainBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.mainBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.mainBgLayout.LayoutParam.ExpandWidthToUIArea = true;
            this.mainRootLayout.Add(this.mainBgLayout);

            if (CommonStatusFunction.IsFlipProduct())
            {
                this.CreateWindowOpenView();
            }
        }

        /// <summary>
        /// Each part is created only if its field is null, so repeated calls reuse the existing
        /// open view and inner layout.
        /// </summary>
        private void CreateWindowOpenView()
        {
            AppsLogger.Log("");
            if (null == this.windowOpenView)
            {
                this.windowOpenView = new OpenView("C_OpenView_02");
                this.windowOpenView.Name = "windowOpenView";
                this.windowOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                this.windowOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                this.mainBgLayout?.Add(this.windowOpenView);
            }

            if (null == this.mainOpenViewLayout)
            {
                this.mainOpenViewLayout = new Layout(LayoutTypes.ABSOLUTE);
                this.mainOpenViewLayout.Name = "mainOpenViewLayout";
                this.mainOpenViewLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
                // The inner layout gets the fixed flip screen size and keeps it through
                // UseNaturalSize instead of filling the open view.
                this.mainOpenViewLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP, OSDDefines.WINDOW_SCREEN_APPS_H_FLIP);
                this.mainOpenViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
                this.mainOpenViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                this.windowOpenView?.Add(this.mainOpenViewLayout);

            }
        }
        #endregion


        #region EventListener

        /// <summary>
        /// Removing first keeps handlers from being registered twice when both RenderView and
        /// ShowView call this.
        /// </summary>
        public void AddEventListener()
        {
            AppsLogger.Log("");
            this.RemoveEventListener();
            EventMediator.On("EVENT_SHOW_MAIN_CONTENT", OnShowMainContent);
            EventMediator.On("EVENT_SHOW_MAIN_EMPTY_CONTENT", OnShowMainEmpty);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }

        public void RemoveEventListener()
        {
            AppsLogger.Log("");
            EventMediator.Remove("EVENT_SHOW_MAIN_CONTENT", OnShowMainContent);
            EventMediator.Remove("EVENT_SHOW_MAIN_EMPTY_CONTENT", OnShowMainEmpty);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
        }
        #endregion

        #region Show & Hide & Destroy

        /// <summary>
        /// Marks the page shown, restarts the banner ad, shows the background, re-lays out after a
        /// rotation, restores focus on later shows, re-registers listeners and refetches if needed.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("ShowView");
            this.bIsShow = true;
            this.mainViewInfo = viewInfo;

            AppsKPILogger.EnterPage("P01_MAIN");

            if (this.contentView != null)
            {
                AppsLogger.Log("ShowADView");
                this.contentView.BannerView?.ShowADView();
            }

            if (this.mainBgLayout != null)
            {
                this.mainBgLayout.Show();
            }

            // If the screen angle changed while hidden, the background, scroll view, content
            // background and banner are updated to the new rotation.
            if (this.mainRootLayout.CheckAngleChange())
            {
                CommonFunctions.UpdateLayout(this.mainBgLayout);
                this.contentView?.ContentScrollView.UpdateLayout();
                CommonFunctions.UpdateLayout(this.contentView?.BgLayout);
                this.contentView?.BannerView?.RotateChangeEvent(this.mainRootLayout.AngleData);
            }

            if (!bFirstEnter)
            {
                this.SetDefaultFocus();
            }

            this.AddEventListener();

            // Refetch only when no content or empty view was ever shown and no fetch is running,
            // for example after a hide interrupted an earlier fetch.
            if (!this.bContentExist && !this.bIsFecthing)
            {
                this.FetchData();
            }
            bFirstEnter = false;
        }

        /// <summary>
        /// KPI options are recorded first, while the list views still exist, and then the page is
        /// hidden and its listeners are removed.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("HideView!");

            this.UpdateKPIOption();

            this.bIsShow = false;

            // Since listeners are removed below, a fetch result arriving while hidden is dropped;
            // clearing the flag lets the next ShowView fetch again.
            this.bIsFecthing = false;

            if (this.mainBgLayout != null)
            {
                this.mainBgLayout.Hide();
            }
            if (this.contentView != null)
            {
                AppsLogger.Log("HideADView");
                this.contentView.BannerView?.HideADView();
            }

            this.RemoveEventListener();

            LoadingView.Instance.HideLoading();
        }

        /// <summary>
        /// Nothing to pause here beyond logging.
        /// </summary>
        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
        }

        /// <summary>
        /// Restores focus to the widget carried in the current view's AppsViewInfo parameter; a
        /// parameter of another type passes null to SetFocus.
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            if (viewInfo != null && viewInfo.currentViewInfo.Parameter != null)
            {
                AppsViewInfo checkInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                AppsLogger.Log("focusWidgetID:" + checkInfo?.FocusWidgetID);
                StoreFocusController.SetFocus(checkInfo?.FocusWidget);
            }
        }

        /// <summary>
        /// Destroys child views first, then disposes the layouts and finally the root. Each field
        /// is nulled so the null checks skip it on a repeated call.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");

            EventMediator.Remove("EVENT_MAIN_LIST_DRAWDONE", OnMainListDrawDone);

            if (this.headerView != null)
            {
                this.headerView.DestroyView();
                this.headerView = null;
            }
            if (this.bannerView != null)
            {
                this.bannerView.DestroyView(null);
                this.bannerView = null;
            }
            if (this.contentView != null)
            {
                this.contentView.DestroyView();
                this.contentView = null;
            }

            // noContentButton only gets the focus handler in OnShowMainEmpty; this unhooks it.
            if (this.noContentButton != null)
            {
                this.noContentButton.FocusGained -= OnFocusGained;
            }

            if (this.mainBgLayout != null)
            {
                CommonFunctions.ComponentDispose(this.mainBgLayout);
                this.mainBgLayout = null;
            }

            if (this.mainOpenViewLayout != null)
            {
                CommonFunctions.ComponentDispose(this.mainOpenViewLayout);
                this.mainOpenViewLayout = null;
            }

            if (this.windowOpenView != null)
            {
                CommonFunctions.ComponentDispose(this.windowOpenView);
                this.windowOpenView = null;
            }

            if (this.mainRootLayout != null)
            {
                // The key handler may have been attached by OnMainListDrawDone or OnShowMainEmpty;
                // -= removes one registration.
                this.mainRootLayout.KeyEvent -= KeyEventHandler;
                CommonFunctions.ComponentDispose(this.mainRootLayout);
                this.mainRootLayout = null;
            }

            base.DestroyView();
            bIsShow = false;
        }
        #endregion

        #region Render
        /// <summary>
        /// The header is created once; later calls leave the existing one in place.
        /// </summary>
        private void RenderHeaderView()
        {
            HWCLog.LogCheck("MAINVIEW_RENDER_HEADERVIEW_START");
            if (this.headerView == null)
            {
                this.headerView = new MainHeaderView(parentLayout);
                this.headerView.RenderView();
            }
            HWCLog.LogCheck("MAINVIEW_RENDER_HEADERVIEW_END");
        }
        #endregion
        #region Data
        /// <summary>
        /// Retail mode asks only for USB-installed apps and does not set bIsFecthing. Otherwise it
        /// tries the cache and, on a miss, shows the loading spinner and requests the latest and EU
        /// user count data. In this file the spinner is hidden by OnShowMainEmpty and HideView.
        /// </summary>
        private void FetchData()
        {
            AppsLogger.Log("");

            if (CommonStatusFunction.IsRetailMode())
            {
                AppsLogger.Log("Retail mode, just need get USB installed apps.");
                this.mainViewModel.GetUSBInstalledApp();
                return;
            }

            this.bIsFecthing = true;
            this.bUsingCache = this.mainViewModel.FetchCacheData();

            if (this.bUsingCache)
            {
                AppsLogger.Log("Using Cache data");
            }
            else
            {
                AppsLogger.Log("There is no cache data, request server data.");

                LoadingView.Instance.ShowLoading();

                this.mainViewModel.FetchLatestData();

                AppsLogger.Log("Get EU UserCount data in the first time.");
                mainViewModel.FetchEUUserCountData();
            }
        }
        #endregion
        #region Event Step

        /// <summary>
        /// Keys are handled on the root only from this point, so the page does not react before its
        /// lists exist. Each draw-done event adds the handler again before focus is set.
        /// </summary>
        private void OnMainListDrawDone(object obj)
        {
            HWCLog.LogCheck("ON_MAINLIST_DRAW_DONE_START");
            AppsLogger.Log("this.bIsShow:" + this.bIsShow.ToString() + ",this.bUsingCache:" + this.bUsingCache.ToString());
            this.mainRootLayout.KeyEvent += this.KeyEventHandler;
            this.SetDefaultFocus();
            HWCLog.LogCheck("ON_MAINLIST_DRAW_DONE_END");
        }

        /// <summary>
        /// With mainViewInfo null, the next SetDefaultFocus skips both the deeplink and saved-focus
        /// paths and falls through to OnSetInitialFocus.
        /// </summary>
        private void OnHideToBackground(object obj)
        {
            AppsLogger.Log("");

            // if the main view hidden by other app, may need recover the mainViewInfo.
            this.mainViewInfo = null;
        }

        /// <summary>
        /// Chooses where focus lands. A pending PUBLICTV deeplink wins when navigation info or obj
        /// is present. Otherwise the saved widget, saved download list or cached focus in the
        /// current view info is used, and the first visible list is the fallback.
        /// </summary>
        public void SetDefaultFocus(object obj = null)
        {
            AppsLogger.Log("viewInfo = " + this.mainViewInfo);
            AppsLogger.Log("AppController.DeeplinkToMainPublicTVList = " + AppController.DeeplinkToMainPublicTVList);

            if (AppController.DeeplinkToMainPublicTVList != null)
            {
                // If the deeplink is pending but neither obj nor a navigation parameter exists,
                // the normal focus path below runs instead.
                if ((this.mainViewInfo != null && this.mainViewInfo.navigateViewInfo.Parameter != null) || obj != null)
                {
                    AppsViewInfo navigateInfo;
                    if (obj != null)
                    {
                        AppsLogger.Log("viewInfo.navigateViewInfo.Parameter == " + obj);
                        navigateInfo = (AppsViewInfo)obj;
                    }
                    else
                    {
                        AppsLogger.Log("viewInfo.navigateViewInfo.Parameter == " + this.mainViewInfo.navigateViewInfo.Parameter);
                        navigateInfo = this.mainViewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                    }


                    // A null navigateInfo or AppID returns without setting any focus and leaves
                    // the deeplink pending.
                    if (navigateInfo != null && navigateInfo.AppID != null)
                    {
                        try
                        {
                            AppsLogger.Log("deeplink to PUBLICTV list, CategoryId = " + navigateInfo.AppID);

                            List<object> categoryList = mainViewModel.GetCategoriesList();
                            // Without content or categories, nothing is focused and the deeplink
                            // stays pending for a later call.
                            if (contentView != null && contentView.ListHViewList != null && categoryList != null && categoryList.Count > 0)
                            {
                                Int32 categoryIndex = 0;
                                AppsLogger.Log("categoryList.Count = " + categoryList.Count);
                                // Category order is assumed to match ListHViewList order: with
                                // categories A, B, C and AppID B, categoryIndex is 1 and
                                // ListHViewList[1] gets focus.
                                foreach (MainViewCollection.CategoryItem category in categoryList)
                                {
                                    if (category.id == navigateInfo.AppID)
                                    {
                                        AppsLogger.Log("Find PUBLICTV list in Main list! categoryIndex = " + categoryIndex);
                                        for (Int32 i = 0; i < contentView.ListHViewList.Count; i++)
                                        {
                                            if (contentView.ListHViewList[i] != null)
                                            {
                                                (contentView.ListHViewList[i] as MainListBaseView)?.ListHView?.ScrollTo(0, 0);
                                            }
                                        }
                                        MainListBaseView listBaseView = contentView.ListHViewList[categoryIndex] as MainListBaseView;

                                        if (listBaseView != null && null != listBaseView.ListHView)
                                        {
                                            AppsLogger.Log("Set focus to PUBLICTV list success.");
                                            contentView.ContentScrollView.RequestChildOnScreen(listBaseView.ListHView, true);
                                            listBaseView.ListHView.ScrollTo(0, 0);
                                            StoreFocusController.SetListFocus(listBaseView.ListHView, 0, 0);
                                            // Cleared after success so later focus requests are
                                            // not redirected to this list again.
                                            AppController.DeeplinkToMainPublicTVList = null;
                                            return;
                                        }
                                    }
                                    categoryIndex++;
                                }
                                AppsLogger.Log("PUBLICTV list is not exist. RecommendedAppsCollection.Instance.GetDataList().Count = "
                                                + RecommendedAppsCollection.Instance.GetDataList().Count);
                                // No category matched, so focus goes to the first visible list and
                                // the deeplink is dropped.
                                this.OnSetInitialFocus(null);
                                AppController.DeeplinkToMainPublicTVList = null;
                            }
                        }
                        catch (Exception e)
                        {
                            AppsLogger.Log("Exception = " + e.Message);
                        }
                        return;
                    }
                    return;
                }
            }

            // Saved focus is tried in order: a named widget whose name lacks "Base.", then a
            // download list by its saved ID, then the cached focus if it belongs to MainView.
            if (this.mainViewInfo != null && this.mainViewInfo.currentViewInfo.Parameter != null)
            {
                AppsLogger.Log("viewInfo.currentViewInfo.Parameter == " + this.mainViewInfo.currentViewInfo.Parameter);
                // A parameter that is not an AppsViewInfo yields null and ends in the cached-focus
                // branch.
                AppsViewInfo checkInfo = this.mainViewInfo.currentViewInfo.Parameter as AppsViewInfo;
                AppsLogger.Log("FocusWidget: " + checkInfo?.FocusWidget);
                if (checkInfo != null && checkInfo.FocusWidget != null && checkInfo.FocusWidget.Name != null
                    && !checkInfo.FocusWidget.Name.Contains("Base."))
                {
                    AppsLogger.Log("FocusWidget.Name: " + checkInfo.FocusWidget?.Name);
                    StoreFocusController.SetFocus(checkInfo.FocusWidget);
                }
                else if (checkInfo != null && checkInfo.FocusWidgetID != null && checkInfo.FocusWidgetID.Contains("MainView.DownloadList"))
                {
                    AppsLogger.Log("set focus to " + checkInfo.FocusWidgetID);
                    ListBase lastList = CommonFunctions.FindListByName(checkInfo.FocusWidgetID);
                    // If the named download list is not found, no focus is set.
                    if (lastList != null && lastList as ListHEx != null)
                    {
                        AppsLogger.Log("set focus to saved item index.");
                        StoreFocusController.SetListFocus(lastList as ListHEx);
                    }
                }
                else
                {
                    FluxView lastFocus = StoreFocusController.GetCacheFocus();
                    if (lastFocus != null && lastFocus.Name != null && lastFocus.Name.Contains("MainView"))
                    {
                        AppsLogger.Log("lastFocus.Name: " + lastFocus.Name);
                        StoreFocusController.SetFocus(lastFocus);
                    }
                    else
                    {
                        AppsLogger.Log("the cache focus not belong to Main view.");
                        this.OnSetInitialFocus(null);
                    }
                    return;
                }
            }
            else
            {
                AppsLogger.Log("SetDefaultFocus to first list");
                this.OnSetInitialFocus(null);
            }
        }

        /// <summary>
        /// Does nothing unless the page is shown and lists exist. The first pass scrolls every list
        /// back to its start. The second focuses item 0 of the first visible list and resets its
        /// remembered group and item indexes, so later restores start there. If no list is visible,
        /// focus is left unchanged.
        /// </summary>
        private void OnSetInitialFocus(object obj)
        {
            AppsLogger.Log("this.bIsShow:" + this.bIsShow.ToString());
            if (this.bIsShow && this.contentView != null && this.contentView.ListHViewList != null)
            {
                for (int j = 0; j < this.contentView.ListHViewList.Count; j++)
                {
                    if (this.contentView.ListHViewList[j] != null)
                    {
                        (this.contentView.ListHViewList[j] as MainListBaseView)?.ListHView?.ScrollTo(0, 0);
                    }
                }
                for (int i = 0; i < this.contentView.ListHViewList.Count; i++)
                {
                    if (this.contentView.ListHViewList[i] != null)
                    {
                        MainListBaseView listHView = this.contentView.ListHViewList[i] as MainListBaseView;
                        AppsLogger.Log("Current is the " + i + " list.");
                        if (listHView != null && null != listHView.ListHView && listHView.ListHView.Visibility == true)
                        {
                            AppsLogger.Log("Set focus to first item.");
                            this.contentView.ContentScrollView.RequestChildOnScreen(listHView.ListHView);
                            listHView.ListHView.ScrollTo(0, 0);
                            listHView.ListHView.LastGroupIndex = 0;
                            listHView.ListHView.LastItemIndex = 0;
                            StoreFocusController.SetListFocus(listHView.ListHView, 0, 0);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the list that last held focus on screen after the list area changes, using the
        /// name of the focus that was deactivated.
        /// </summary>
        private void ScrollCurrentListOnScreen(object obj)
        {
            AppsLogger.Log("StoreFocusController.strDeactiveFocusName = " + StoreFocusController.strDeactiveFocusName);
            // If the promoted list is now empty and had focus, that list is gone, so focus moves
            // to the first visible list.
            if (RecommendedAppsCollection.Instance.GetDataList().Count == 0 && StoreFocusController.strDeactiveFocusName.Contains("MainView.PromotedAppsList"))
            {
                AppsLogger.Log("Last foucs in Promoted list and Promoted list is hide.");
                this.OnSetInitialFocus(null);
            }
            else if (StoreFocusController.strDeactiveFocusName.Contains("MainView.AppList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.DownloadList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.CategoryList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.GenreList")
                || StoreFocusController.strDeactiveFocusName.Contains("MainView.DeepLinkList"))
            {
                AppsLogger.Log("Promoted list show or hide,  move current list to center.");
                ListBase lastList = CommonFunctions.FindListByName(StoreFocusController.strDeactiveFocusName);
                if (lastList != null)
                {
                    AppsLogger.Log("move list = " + lastList?.Name);
                    contentView.ContentScrollView.RequestChildOnScreen(lastList);
                }
            }
            else if ("DetailView" == CommonFunctions.GetCurrentViewName()
                        || "MainGroupView" == CommonFunctions.GetCurrentViewName())
            {
                // come back from detail page and detail group page
                AppsLogger.Log("Last clicked item = " + RecommendedAppsCollection.Instance.MainViewClickedItemName);
                ListBase lastList = CommonFunctions.FindListByName(RecommendedAppsCollection.Instance.MainViewClickedItemName);
                if (lastList != null)
                {
                    AppsLogger.Log("move list = " + lastList?.Name);
                    contentView.ContentScrollView.RequestChildOnScreen(lastList);
                    RecommendedAppsCollection.Instance.MainViewClickedItemName = "";
                }
            }
        }

        /// <summary>
        /// AFTER 'READ' FINISH: show the default App and Files data
        /// </summary>
        private void OnShowMainContent(object obj)
        {
            AppsLogger.Log("");

            // Marking content present keeps ShowView from fetching again.
            this.bContentExist = true;
            MainView.bContentExistTempory = true;

            // The content view is built only on the first event; later events leave the existing
            // one in place.
            this.RenderMainContentView();

            AppsLogger.Log("OnShowMainContent 111");

            AppsLogger.Log("OnShowMainContent end");
        }

        /// <summary>
        /// bannerView keeps a reference to the content view's banner so DestroyView can destroy it
        /// on its own.
        /// </summary>
        private void RenderMainContentView()
        {
            if (this.contentView == null)
            {
                this.contentView = new MainContentView(this.parentLayout);
                this.contentView.RenderView(this.mainViewModel);
                this.bannerView = this.contentView.BannerView;
            }
        }
        /// <summary>
        /// Raised by KeyEventHandler on the Back key.
        /// </summary>
        private void ShowPressReturnPopup(object obj)
        {
            CommonFunctions.DisplayPressReturnPopup();

        }
        /// <summary>
        /// Only key-down events are handled. Exit sets the terminate flag and returns false, so the
        /// event keeps propagating. Back raises the return popup and consumes the key. Other keys
        /// go to QuickKeyController with their timestamp, whose result decides consumption. Key-up
        /// always returns false.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State + " [KeyTime] : " + e.Key.Time);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Exit":
                        {
                            AppController.IsTerminate = true;
                            break;
                        }
                    case "XF86Back":
                        {
                            AppsLogger.Log("press return key");
                            EventMediator.Trigger("MSG_POPUP_PRESS_RETURN", null);
                            return true;
                        }
                    default:
                        {
                            return QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                        }
                }
            }

            return false;
        }

        /// <summary>
        /// Marks content present, hides the spinner, renders the empty view, relays the root and
        /// hooks keys. It then shows the empty view, focuses its button and raises the setup event.
        /// Outside retail mode, when developer mode is on, message box type 47 is also shown.
        /// </summary>
        private void OnShowMainEmpty(object obj)
        {
            AppsLogger.Log("");
            this.bContentExist = true;
            MainView.bContentExistTempory = true;
            LoadingView.Instance.HideLoading();

            this.RenderEmptyView(this.parentLayout);

            CommonFunctions.UpdateLayout(this.mainRootLayout);
            this.mainRootLayout.KeyEvent += this.KeyEventHandler;

            // Attached before focus is set below, so the first focus gain is already voiced.
            this.noContentButton.FocusGained += OnFocusGained;
            this.ShowEmptyView();
            StoreFocusController.SetFocus(this.noContentButton);

            // Add Bixby
            AppsLogger.Log("Setup After show MainView & Check Bixby register");
            EventMediator.Trigger("EVENT_SETUP_AFTER_SHOW_MAINVIEW", null);

            if (CommonStatusFunction.IsRetailMode() == false && CommonStatusFunction.IsDevelopMode())
            {
                JsonData jsonData = new JsonData();
                jsonData["msgBoxType"] = 47;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, jsonData, null);
            }
        }

        /// <summary>
        /// When TTS is on, reads the title, the no-content text, the button label and the word for
        /// button, joined with commas.
        /// </summary>
        private void OnFocusGained(object sender, global::System.EventArgs e)
        {
            AppsLogger.Log("");
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder message = new StringBuilder();
                message.Append(StoreResources.GetText("COM_SID_APPSTORE_CDNOV_APPS")).Append(", ").Append(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND")).Append(", ");
                message.Append(this.noContentButton.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(message.ToString(), false);
            }
        }
        #endregion
        #region KPI
        /// <summary>
        /// Builds the P01_MAIN page options from the current list rows and hands them to the KPI
        /// logger. Any exception is logged and dropped, so nothing is reported on failure.
        /// </summary>
        public override void UpdateKPIOption()
        {
            AppsLogger.Log("");
            try
            {
                JsonData custom = new JsonData();

                int categoryCount = 0;
                if (contentView != null && contentView.ListHViewList != null)
                {
                    categoryCount = contentView.ListHViewList.Count;
                }
                // category_sum counts every row, whatever its type; with no content view it is
                // "0".
                custom["category_sum"] = categoryCount.ToString();

                int MarketingAreaCount = 0;
                // Banner count and titles are always reported as "0" and empty.
                custom["banner_sum"] = MarketingAreaCount.ToString();
                custom["banner_titles"] = "";

                int categoryAreaCount = 0;
                String categoryAreaTitles = "";
                String autoDownload = "false";
                int autoDownloadListCount = 0;
                int detailCategoryCount = 0;
                String detailCategoryTitles = "";
                int directLinkCount = 0;
                string directLinkTitle = "";


                // Titles are appended with a trailing comma: two APPLIST rows titled Games and
                // Music give ac_sum "2" and ac_titles "Games,Music,".
                for (int i = 0; i < categoryCount; i++)
                {
                    MainListBaseView listHView = contentView.ListHViewList[i] as MainListBaseView;
                    if (listHView == null)
                    {
                        // A row that is not a MainListBaseView ends the method early, so no
                        // options are sent at all.
                        return;
                    }
                    switch (listHView.CategoryItem.type)
                    {
                        // Promoted apps count as one area but add two titles, the recommended list
                        // title and the basic apps title.
                        case "PROMOTEDAPPS":
                            categoryAreaCount++;
                            categoryAreaTitles += RecommendedAppsCollection.Instance.RecommendedListTitle + ",";
                            categoryAreaTitles += BasicAppsCollection.Instance.BasicAppsTitle + ",";
                            break;
                        case "RECOMMENDATIONROW":
                            categoryAreaCount++;
                            categoryAreaTitles += listHView.TitleText + ",";
                            break;
                        case "APPLIST":
                            categoryAreaCount++;
                            categoryAreaTitles += listHView.TitleText + ",";
                            break;
                        case "DEEPLINK":
                            directLinkCount++;
                            directLinkTitle += listHView.TitleText + ",";
                            break;
                        // An EMPTY row marks auto download as on and reports the size of the
                        // user's app list as its count.
                        case "EMPTY":
                            autoDownload = "true";
                            autoDownloadListCount = MyAppsCollection.Instance.DataList.Count;
                            categoryAreaCount++;
                            categoryAreaTitles += listHView.TitleText + ",";
                            break;
                        case "CATEGORY":
                            detailCategoryCount++;
                            detailCategoryTitles += listHView.TitleText + ",";
                            break;
                        case "GENRE":
                            detailCategoryCount++;
                            detailCategoryTitles += listHView.TitleText + ",";
                            break;
                        default:
                            break;
                    }
                }
                custom["ac_sum"] = categoryAreaCount.ToString();
                custom["ac_titles"] = categoryAreaTitles;
                custom["da_onoff"] = autoDownload;
                custom["da_sum"] = autoDownloadListCount.ToString();
                custom["gc_sum"] = detailCategoryCount.ToString();
                custom["gc_titles"] = detailCategoryTitles;
                custom["cg_sum"] = directLinkCount.ToString();
                custom["cg_title"] = directLinkTitle;

                CommonFunctions.PrintfWholeStr("option = ", custom.ToString());
                AppsKPILogger.SetPageOptionD("P01_MAIN", custom);
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message);
            }
        }
        #endregion
    }
}
