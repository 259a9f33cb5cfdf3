/*
 * Shows one category or genre of apps as a paged grid, or as an empty view when the group has no
 * content, under a header with optional previous and close buttons. RenderView builds the
 * background and header once, and ShowView decides from the navigation info whether to restore
 * focus, reuse data or fetch page 1 from the view model. Fetched results arrive through the
 * EventMediator handlers registered in AddEventListener, which rebind the grid to the current
 * model. Scrolling down triggers further page fetches, and item presses open the detail view or
 * launch the app. HideView and DestroyView undo the listeners, handlers and components that the
 * show and render steps attached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.Service.CommonStore.CommonDefines;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Group view that shows the apps of one category or genre in a grid list.
    /// </summary>
    public class MainGroupView : BaseView
    {
        /// <summary>
        /// Full-screen transparent root of this view. ShowView does nothing while it is null, so
        /// RenderView must run with a non-null ViewInfo first.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout groupViewBgLayout = null;
        /// <summary>
        /// Frame that holds the header; RenderHeaderView rebuilds the header only while this or
        /// groupHeader is null.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout groupHeaderBg = null;
        private MainRoot parentRootLayout = null;

        /// <summary>
        /// Header whose text is the group title and whose MainIcon and ComponentArea elements host
        /// the previous and close button layouts.
        /// </summary>
        private Header groupHeader = null;
        /// <summary>
        /// View model for the current appId, looked up again from ViewModelContainer whenever
        /// ShowView gets a navigation parameter; RebindModel points the grid at whichever instance
        /// is current.
        /// </summary>
        private MainGroupViewModel mainGroupViewModel = null;
        /// <summary>
        /// Created lazily by RenderGridList and disposed by AppGridViewDispose, including when the
        /// empty view replaces it or when CheckResetList sees the GAMERPACK status change.
        /// </summary>
        private GridViewEx appGridView = null;

        /// <summary>
        /// Identifier of the group being shown; starts empty, so the first ShowView with any
        /// non-empty AppID counts as a change and fetches.
        /// </summary>
        String appId = "";

        private Layout preBtnLayout = null, closeBtLayout = null;
        private ButtonBasicIcon preIconButton = null, closeIconButton = null;
        private Tooltip preBtTooltip = null, closeBtTooltip = null;

        /// <summary>
        /// Set to true on every ShowView. The first grid focus change or no-content focus then
        /// clears it, so only that first voice guide reads the group title and count.
        /// </summary>
        private bool isFirstEnterIntoGroupTile = true;

        /// <summary>
        /// Either "CATEGORY" or "GENRE" selects the KPI page and click event names; any other value
        /// logs no KPI page or click.
        /// </summary>
        private string categoryType = "";

        public string CategoryId
        {
            get
            {
                return appId;
            }
        }

        /// <summary>
        /// Page size passed to every fetch and used by NeedToGetNewPage to work out how many loaded
        /// items lie below the focus.
        /// </summary>
        private const int perPageApps = 99;
        /// <summary>
        /// Column count copied from the grid's SpanCount. While it stays 0 the prefetch window in
        /// NeedToGetNewPage is empty, so no further pages are requested.
        /// </summary>
        private int perLineApps = 0;

        #region open view
        private OpenView groupOpenView = null;
        private Layout groupOpenViewLayout = null;
        /// <summary>
        /// Container that header, grid and empty view are added to: the inner open-view layout on
        /// flip products, otherwise groupViewBgLayout itself.
        /// </summary>
        private Layout groupParentLayout = null;
        #endregion

        public MainGroupView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "MainGroupView";
        }

        /// <summary>
        /// Render MainGroupView
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            // Marks for the voice guide manager that the user came back into the apps screens.
            AppsLogger.Log("Render MainGroupView!", AppsLogger.LogLevel.LOG_ERROR);
            VoiceGuideMgr.Instance.IsBackIntoApps = true;
            if (null != viewInfo)
            {
                // The parent must be a MainRoot; ShowView later calls CheckAngleChange on it.
                parentRootLayout = viewInfo.navigateViewInfo.ParentView as MainRoot;
                // Background first, because RenderHeaderView adds into groupParentLayout, which
                // RenderbgLayout assigns.
                RenderbgLayout();
                RenderHeaderView();
                CommonFunctions.UpdateLayout(parentRootLayout);
            }
        }

        /// <summary>
        /// Builds the background once and decides where child content goes. On flip products the
        /// open view must be created before groupParentLayout is chosen, otherwise the chosen
        /// container would still be null.
        /// </summary>
        private void RenderbgLayout()
        {
            if (null == groupViewBgLayout)
            {
                groupViewBgLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.BoxLayout)
                {
                    Name = "GroupBGView",
                    LayoutParam = { 
                        WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                        HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    },
                    BackgroundColor = Tizen.NUI.Color.Transparent,
                };
                // Lets the background span the whole UI area instead of stopping at padding.
                groupViewBgLayout.LayoutParam.ExpandWidthToUIArea = true;
                parentRootLayout?.Add(groupViewBgLayout);
                groupViewBgLayout.UpdateLayout();
                if (CommonStatusFunction.IsFlipProduct())//need to create child window
                {
                    CreateWindowOpenView();
                }
                // Every later Add of header, grid or empty view goes through this alias, so the
                // flip decision is made only here.
                groupParentLayout = (CommonStatusFunction.IsFlipProduct() ? groupOpenViewLayout : groupViewBgLayout);
            }
        }

        /// <summary>
        /// Create open view
        /// </summary>
        private void CreateWindowOpenView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Each piece is created only if still null, so repeated calls reuse the existing open
            // view and inner layout.
            if (null == groupOpenView)
            {
                groupOpenView = new OpenView("C_OpenView_02")
                {
                    Name = "groupOpenView"
                };
                groupOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                groupOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                groupViewBgLayout?.Add(groupOpenView);
            }

            if (null == groupOpenViewLayout)
            {
                // The inner layout uses a fixed size taken from the flip window constants rather
                // than filling the parent.
                groupOpenViewLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.BoxLayout)
                {
                    Name = "groupOpenViewLayout",
                    LayoutParam = 
                    {
                        WidthResizePolicy = ResizePolicyTypes.FIXED,
                        HeightResizePolicy = ResizePolicyTypes.FIXED
                    },
                    BackgroundColor = Tizen.NUI.Color.Transparent,
                    UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP, OSDDefines.WINDOW_SCREEN_APPS_H_FLIP)
                };
                groupOpenView?.Add(groupOpenViewLayout);
            }
        }

        private void RenderHeaderView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);//The HeaderView exists in all subview, so need processing first because need to exit this viwe if can't get data.
            // Both header pieces already exist after a previous render, so nothing is rebuilt.
            if (null != groupHeaderBg && null != groupHeader)
            {
                AppsLogger.Log("groupHeader exist", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            groupHeaderBg = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.FrameLayout)
            {
                UnitSizeHeight = OSDDefines.MAIN_HEADER_H,
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
                BackgroundColor = Tizen.NUI.Color.Transparent,
                Name = "GroupHeaderBg",
                Focusable = false
            };

            // Requires groupParentLayout, which RenderbgLayout sets.
            groupParentLayout.Add(groupHeaderBg);

            groupHeader = new Header("C_Header_01")
            {
                LayoutParam = { 
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT
                },
                Text = "",
                Focusable = false,
                Name = "GroupHeader",
                ExpandBgWidthToUIArea = false,
            };

            // The header's MainHeader element gets equal left and right padding; if the element is
            // absent the default padding stays.
            Layout headerMainLayout = groupHeader.GetElement("MainHeader") as Layout;
            if(null != headerMainLayout)
            {
                headerMainLayout.LayoutParam.Padding.Left = headerMainLayout.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;
            }
            
            groupHeaderBg.Add(groupHeader);
            // Relayout is needed after adding so the header has its size before buttons are placed
            // into its elements.
            groupHeader.UpdateLayout();

            AppsLogger.Log("render header end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Sets an icon on the header and puts the previous button's frame into the MainIcon
        /// element. It runs only once the header exists and only while the frame has not been
        /// created.
        /// </summary>
        private void RenderPreLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);//return to previous view
            if(null != groupHeader && null == preBtnLayout)
            {
                preBtnLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.FrameLayout)
                {
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H),
                    LayoutParam = { Align = Aligns.VerticalCenter },
                    BackgroundColor = Tizen.NUI.Color.Transparent,
                    Name = "GroupPreBtLayout"
                };

                // Assigning MainIcon comes before GetElement("MainIcon"), so the element is
                // present when the frame is added to it.
                groupHeader.MainIcon = ResourceManager.GetImagePath() + "common/10_10.png";
                groupHeader.GetElement("MainIcon")?.Add(preBtnLayout);
            }
        }

        /// <summary>
        /// Resizes the header's ComponentArea to the button height and adds a frame for the close
        /// button. It needs the header and its ComponentArea and runs only while closeBtLayout is
        /// null.
        /// </summary>
        private void RnderCloseBtLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);//close
            if(null != groupHeader && null == closeBtLayout && null != groupHeader.ComponentArea)
            {
                groupHeader.ComponentArea.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_COMPONENTAREA_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);

                closeBtLayout = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.FrameLayout)
                {
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H),
                    LayoutParam = { Align = Aligns.VerticalCenter },
                    BackgroundColor = Tizen.NUI.Color.Transparent,
                    Name = "GroupPreBtLayout"
                };
                groupHeader.ComponentArea.Add(closeBtLayout);
            }
        }

        /// <summary>
        /// Creates the previous button once and adds it to preBtnLayout, so RenderPreLayout must
        /// have run before it.
        /// </summary>
        private void RenderPreButton()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(null == preIconButton)
            {
                preIconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
                {
                    Name = "GroupPreButton",
                    Focusable = true,
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W),
                    IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg",
                    IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W)
                };
                // Touch handling is attached only on touch-capable devices; DestroyView checks the
                // same condition before detaching it.
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preIconButton.PointingBehavior = PointingBehaviorMode.Enable;
                    preIconButton.TouchEvent += OnTouchEvent;
                }
                // Focus and key handlers are attached in every case, so remote Return presses go
                // through OnBtKeyEvent and focus is read aloud through OnBtFocusGained.
                preIconButton.FocusGained += OnBtFocusGained;
                preIconButton.FocusLost += OnBtFocusLost;
                preIconButton.KeyEvent += OnBtKeyEvent;

                preBtnLayout.Add(preIconButton);
                preBtnLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Attaches a localized Previous tooltip under the button; OnBtFocusGained reads its Label
        /// for the voice guide.
        /// </summary>
        private void RenderPreBtTooltip()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(null == preBtTooltip)
            {
                preBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                preIconButton.AttachTooltip(preBtTooltip, Tooltip.ArrowImagePosition.Top);
            }
        }

        /// <summary>
        /// Creates the close button once inside closeBtLayout. Pointing and touch are always
        /// enabled here; ShowPreAndCloseBt only calls it on touch devices.
        /// </summary>
        private void RenderCloseButton()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(null == closeIconButton)
            {
                closeIconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
                {
                    Name = "GroupCloseButton",
                    Focusable = true,
                    UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W),
                    IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg",
                    IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W)
                };
                closeIconButton.PointingBehavior = PointingBehaviorMode.Enable;
                closeIconButton.TouchEvent += OnTouchEvent;
                closeIconButton.FocusGained += OnBtFocusGained;
                closeIconButton.KeyEvent += OnBtKeyEvent;

                closeBtLayout.Add(closeIconButton);
                closeBtLayout.UpdateLayout();
            }
        }

        private void RenderCloseBtTooltip()
        {
            if (null == closeBtTooltip)
            {
                closeBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                // The arrow side follows the reading direction: Left on reversed layouts, Right
                // otherwise.
                closeIconButton?.AttachTooltip(closeBtTooltip, (DeviceInfo.Instance.IsReversed ? Tooltip.ArrowImagePosition.Left : Tooltip.ArrowImagePosition.Right));
            }
        }

        /// <summary>
        /// Show MainGroupView
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" ShowView", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);
            // Nothing was rendered, so there is nothing to show and no listeners are registered.
            if (null == groupViewBgLayout)
            {
                AppsLogger.Log(" groupViewRoot is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            groupViewBgLayout.Show();

            // Listeners are registered before any fetch starts, so the result events have a
            // handler when they fire.
            AddEventListener();
            bool isFetchDataFlag = false;

            // Reset on every show, so the next grid focus announces the full group summary again.
            isFirstEnterIntoGroupTile = true;
            if (null != viewInfo && null != viewInfo.currentViewInfo.Parameter)
            {
                // The grid's own name, which OnGridItemPressed stores as FocusWidget, marks a
                // return to this grid. Its stored group and item indices restore focus, with item
                // 0 of group 0 as the fallback when the index is negative.
                if (viewInfo.currentViewInfo.FocusWidget?.Name != null && viewInfo.currentViewInfo.FocusWidget.Name.Contains("MainGroupView.GridList"))
                {//from list to list
                    AppsLogger.Log("back to groupView, set focus to list", AppsLogger.LogLevel.LOG_ERROR);
                    AppsViewInfo appviewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                    if (appviewInfo != null && appviewInfo.FocusWidgetItemIndex > -1)
                    {
                        AppsLogger.Log("FocusWidget.Name: " + appviewInfo.FocusWidget?.Name + "," + appviewInfo.FocusWidgetGroupIndex + "," + appviewInfo.FocusWidgetItemIndex, AppsLogger.LogLevel.LOG_ERROR);
                        StoreFocusController.SetListFocus(appGridView, appviewInfo.FocusWidgetGroupIndex, appviewInfo.FocusWidgetItemIndex);
                    }
                    else
                    {
                        AppsLogger.Log("StoreFocusController.SetListFocus(this.appGridView, 0, 0);", AppsLogger.LogLevel.LOG_ERROR);
                        StoreFocusController.SetListFocus(appGridView, 0, 0);
                    }
                    appGridView?.Show();
                    // Prevents the navigate-parameter branch below from re-fetching when focus was
                    // restored to the existing grid.
                    isFetchDataFlag = true;
                    ShowPreAndCloseBt();
                }
            }
            // Entry from another view with a target group: update the title, reset or reuse the
            // grid, and fetch or reuse data.
            if (!isFetchDataFlag && null != viewInfo && null != viewInfo.navigateViewInfo.Parameter)
            {
                AppsViewInfo appviewInfo = viewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                if (appviewInfo == null)
                {
                    return;
                }
                AppsLogger.Log("appTitle.new:" + appviewInfo.Title, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("appID:" + appId + " ,newAppID:" + appviewInfo.AppID, AppsLogger.LogLevel.LOG_ERROR);
                try
                {
                    // A given title wins; without a title, a different AppID clears the old title
                    // until RebindModel sets the model's GroupTitle.
                    if (appviewInfo.Title != null)
                    {
                        groupHeader.Text = appviewInfo.Title;
                    }
                    else if (!appviewInfo.AppID.Equals(appId))
                    {
                        groupHeader.Text = "";//from list to item of another category, the title is not transfer, so need an empty.
                    }
                    // Compared before appId is overwritten; for example, switching from "A" to "B"
                    // sets needFetch, while showing "A" again reuses the loaded model.
                    bool needFetch = (appId != appviewInfo.AppID);
                    // Runs with the old and new ids so a GAMERPACK switch disposes the grid before
                    // it could be reused.
                    CheckResetList(appId, appviewInfo.AppID);
                    appId = appviewInfo.AppID;
                    AppsLogger.Log("this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                    categoryType = appviewInfo.CategoryType;

                    // The model is looked up per view name, this view and appId, so each group has
                    // its own model and data.
                    mainGroupViewModel = ViewModelContainer.GetViewModel(this.ViewName, this, appId) as MainGroupViewModel;
                    AppsLogger.Log("mainGroupViewModel:"+ mainGroupViewModel?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    // An empty model (TotalApps 0) is refetched even for the same group. A null
                    // model makes the lifted comparison false, so then only needFetch decides.
                    if (needFetch || (this.mainGroupViewModel?.TotalApps <= 0))
                    {
                        AppsLogger.Log("enter into another category", AppsLogger.LogLevel.LOG_ERROR);
                        LoadingView.Instance.ShowLoading();
                        // Always page 1; later pages are requested from OnListEvent as focus moves
                        // down.
                        FetchData(appId, 1);
                    }
                    else
                    {
                        AppsLogger.Log("enter into same page", AppsLogger.LogLevel.LOG_ERROR);
                        ShowPreAndCloseBt();
                        // No grid or no apps means the stored data has nothing to show, so the
                        // empty view is rebuilt instead of showing the grid.
                        if (null == appGridView || this.mainGroupViewModel?.TotalApps <= 0)//first enter into groupView, when this category has no content, the model doesn't have change.
                        {
                            AppsLogger.Log("OnShowGroupEmpty", AppsLogger.LogLevel.LOG_ERROR);
                            OnShowGroupEmpty(null);
                        }
                        else if(null != appGridView)
                        {
                            AppsLogger.Log("this.appGridView.Show", AppsLogger.LogLevel.LOG_ERROR);
                            appGridView.Show();
                            SetDefaultFocus();
                        }
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception e: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            // After a change of screen angle the layout is recomputed and the column count reread,
            // because NeedToGetNewPage depends on it.
            if (parentRootLayout.CheckAngleChange())
            {
                CommonFunctions.UpdateLayout(groupViewBgLayout);
                UpdatePerLineNum();
            }
            if(categoryType == "CATEGORY")
            {
                AppsKPILogger.EnterPage("P04_GROUPCONTENTS", null);
            }
            if(categoryType == "GENRE")
            {
                AppsKPILogger.EnterPage("P05_GENRE", null);
            }
            // Subscribed on each show and removed in HideView, so show and hide calls have to
            // alternate to keep a single subscription.
            groupViewBgLayout.KeyEvent += OnKeyPressed;
            AppsLogger.Log(" ShowView End", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Hide MainGroupView
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" HideView", AppsLogger.LogLevel.LOG_ERROR);
            // Cancels any fetch still in flight so its result does not arrive after the view is
            // hidden.
            mainGroupViewModel?.CancelFetch();

            // Records page options while the header text and model totals still describe this
            // page.
            UpdateKPIOption();
            RemoveEventListener();
            LoadingView.Instance.HideLoading();

            // Detaches the handler OnShowGroupEmpty attached, so a later empty show does not add a
            // second one.
            if (null != noContentButton)
            {
                noContentButton.FocusGained -=  OnFocusGained;
            }
            HideEmptyView();
            if (null != groupViewBgLayout) {
                appGridView?.Hide();
                groupViewBgLayout.KeyEvent -= OnKeyPressed;
                groupViewBgLayout.Hide();
            }
            HidePreAndCloseBt();
        }

        private void HidePreAndCloseBt()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != preIconButton)
            {
                preIconButton.Hide();
            }
            if (null != closeIconButton)
            {
                closeIconButton.Hide();
            }
        }

        /// <summary>
        /// Buttons exist only on touch-capable devices, and the close button is left out on flip
        /// products. Each is built once with layout, button and tooltip in that order, and later
        /// calls just show it again.
        /// </summary>
        private void ShowPreAndCloseBt()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (CommonStatusFunction.IsTouchSupport())
            {
                if (null == preIconButton)
                {
                    RenderPreLayout();
                    RenderPreButton();
                    RenderPreBtTooltip();
                }
                else
                {
                    preIconButton.Show();
                }
                if (!CommonStatusFunction.IsFlipProduct())
                {
                    if (null == closeIconButton)
                    {
                        RnderCloseBtLayout();
                        RenderCloseButton();
                        RenderCloseBtTooltip();
                    }
                    else
                    {
                        closeIconButton.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Removes first so that repeated calls never register the same handler twice with
        /// EventMediator.
        /// </summary>
        private void AddEventListener()
        {
            RemoveEventListener();    
            // OnShowGroupContent, OnUpdateGroupContent and OnShowGroupEmpty are how fetched data
            // reaches this view; the others handle buttons, popups, loading and server errors.
            EventMediator.On("EVENT_SHOW_GROUP", OnShowGroupContent);
            EventMediator.On("EVENT_UPDATE_GROUP", OnUpdateGroupContent);
            EventMediator.On("EVENT_SHOW_GROUP_EMPTY", OnShowGroupEmpty);
            EventMediator.On("EVENT_SHOW_PRE_CLOSE_BUTTON", OnShowPreCloseBt);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.On("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
            EventMediator.On("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW", HandleServerErrorOnGroupView);
        }

        private void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_SHOW_GROUP", OnShowGroupContent);
            EventMediator.Remove("EVENT_UPDATE_GROUP", OnUpdateGroupContent);
            EventMediator.Remove("EVENT_SHOW_GROUP_EMPTY", OnShowGroupEmpty);
            EventMediator.Remove("EVENT_SHOW_PRE_CLOSE_BUTTON", OnShowPreCloseBt);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.Remove("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
            EventMediator.Remove("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW", HandleServerErrorOnGroupView);
        }

        /// <summary>
        /// On a server error the app exits only if the model has no data yet; with data already
        /// shown the view stays. With no model nothing happens.
        /// </summary>
        private void HandleServerErrorOnGroupView(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != mainGroupViewModel)
            {
                AppsLogger.Log("mainGroupViewModel.BDataReady :" + mainGroupViewModel.BDataReady, AppsLogger.LogLevel.LOG_ERROR);
                if (mainGroupViewModel.BDataReady)
                {
                    AppsLogger.Log("Data already exists, no need exit this view.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                EventMediator.Trigger("EVENT_EXIT_APP");
            }
        }

        /// <summary>
        /// When the app becomes active again, the loading indicator is shown only if the current
        /// model's data is not ready.
        /// </summary>
        private void NeedShowLoadingOnActive(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != mainGroupViewModel)
            {
                AppsLogger.Log("mainGroupViewModel.BDataReady :" + mainGroupViewModel.BDataReady, AppsLogger.LogLevel.LOG_ERROR);
                if (!mainGroupViewModel.BDataReady)
                {
                    LoadingView.Instance.ShowLoading();
                }
            }
        }

        private void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }

        /// <summary>
        /// Destroy MainGroupView 
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" DestroyView", AppsLogger.LogLevel.LOG_ERROR);
            RemoveEventListener();
            CommonFunctions.ComponentDispose(groupHeader);
            groupHeader = null;
            CommonFunctions.ComponentDispose(groupHeaderBg);
            groupHeaderBg = null;

            CommonFunctions.ComponentDispose(preBtnLayout);
            preBtnLayout = null;
            // Handlers are detached before disposing so that the disposed button no longer calls
            // back into this view.
            if (null != preIconButton)
            {
                // Mirrors the touch-only subscription in RenderPreButton.
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preIconButton.TouchEvent -= OnTouchEvent;
                }
                preIconButton.FocusGained -= OnBtFocusGained;
                preIconButton.FocusLost -= OnBtFocusLost;
                preIconButton.KeyEvent -= OnBtKeyEvent;
                CommonFunctions.ComponentDispose(preIconButton);
                preIconButton = null;
            }
            CommonFunctions.ComponentDispose(preBtTooltip);
            preBtTooltip = null;

            if (null != closeIconButton)
            {
                closeIconButton.TouchEvent -= OnTouchEvent;
                closeIconButton.FocusGained -= OnBtFocusGained;
                closeIconButton.FocusLost -= OnBtFocusLost;
                closeIconButton.KeyEvent -= OnBtKeyEvent;
                CommonFunctions.ComponentDispose(closeIconButton);
                closeIconButton = null;
            }
            CommonFunctions.ComponentDispose(closeBtTooltip);
            closeBtTooltip = null;

            // Also detaches the grid's click, list and relayout handlers.
            AppGridViewDispose();

            if (null != noContentButton)
            {
                noContentButton.FocusGained -= OnFocusGained;
            }

            if(null != groupOpenViewLayout)
            {
                CommonFunctions.ComponentDispose(groupOpenViewLayout);
                groupOpenViewLayout = null;
            }
            if(null != groupOpenView)
            {
                CommonFunctions.ComponentDispose(groupOpenView);
                groupOpenView = null;
            }

            if(null != groupParentLayout)
            {
                CommonFunctions.ComponentDispose(groupParentLayout);
                groupParentLayout = null;
            }

            if (null != groupViewBgLayout) {
                CommonFunctions.ComponentDispose(groupViewBgLayout);
                groupViewBgLayout = null;
            }
            base.DestroyView(null);
        }

        /// <summary>
        /// Resume MainGroupView
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Pause MainGroupView
        /// </summary>
        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        #region Group View
        /// <summary>
        /// Fetch group data, it is async
        /// </summary>
        private void FetchData(String appId, int page)
        {
            AppsLogger.Log("[FetchData] appId: " + appId + " ,page:" + page, AppsLogger.LogLevel.LOG_ERROR);
            // A first-page fetch marks content as not yet present; OnShowGroupContent and
            // OnShowGroupEmpty set it back to true.
            if (page == 1)
            {
                bContentExist = false;
            }
            AppsLogger.Log("mainGroupViewModel:" + mainGroupViewModel?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            mainGroupViewModel.FetchData(appId, page, perPageApps);
        }

        /// <summary>
        /// Handles arrival of a group's data: hides loading, points the grid and header at the
        /// current model, builds or shows the grid, then focuses its first item. Does nothing if
        /// the background was never rendered.
        /// </summary>
        private void OnShowGroupContent(object obj)
        {
            AppsLogger.Log(" OnShowGroupContent", AppsLogger.LogLevel.LOG_ERROR);
            if (null != groupViewBgLayout)
            {
                bContentExist = true;
                LoadingView.Instance.HideLoading();

                RebindModel();
                RenderGridList();

                CommonFunctions.UpdateLayout(parentRootLayout);
                // Only the first content after entry reads the column count here; later changes
                // come through OnRelayout and the angle check in ShowView.
                if (isFirstEnterIntoGroupTile)
                {
                    AppsLogger.Log(" First enter into groupView", AppsLogger.LogLevel.LOG_ERROR);
                    UpdatePerLineNum();
                }
                SetDefaultFocus();
                groupViewBgLayout.Show();
            }
        }

        private void OnShowPreCloseBt(object o)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ShowPreAndCloseBt();
            groupHeader.UpdateLayout();
        }

        /// <summary>
        /// Appends the items of a later page to group 0 of the grid's bridge. Input that is not a
        /// List&lt;object&gt; is ignored.
        /// </summary>
        private void OnUpdateGroupContent(object obj)
        {
            AppsLogger.Log(" OnUpdateGroupContent", AppsLogger.LogLevel.LOG_ERROR);
            List<object> moreDataList = obj as List<object>;
            if (null == moreDataList)
            {
                return;
            }

            AppsLogger.Log(" DataList.Count:" + moreDataList.Count, AppsLogger.LogLevel.LOG_ERROR);
            GridBridge gridBridge = appGridView.GetBridge() as GridBridge;
            if(null != gridBridge)
            {
                gridBridge.AddData(0, moreDataList);
            }
        }

        /// <summary>
        /// Shows the no-content state: rebinds the model for the header title, removes any grid,
        /// renders and shows the empty view, and focuses its button.
        /// </summary>
        private void OnShowGroupEmpty(object obj)
        {
            AppsLogger.Log(" OnShowGroupEmpty", AppsLogger.LogLevel.LOG_ERROR);
            if (null != groupParentLayout)
            {
                bContentExist = true;
                LoadingView.Instance.HideLoading();

                RebindModel();
                AppGridViewDispose();
                RenderEmptyView(groupParentLayout, 0);
                ShowEmptyView();
                CommonFunctions.UpdateLayout(parentRootLayout);
                if (null != noContentButton)
                {
                    // Attached here and detached in HideView and DestroyView, so it reads the
                    // no-content message once per entry.
                    noContentButton.FocusGained += OnFocusGained;
                    StoreFocusController.SetFocus(noContentButton);
                }
                groupViewBgLayout.Show();
            }
        }

        /// <summary>
        /// Builds the grid once from the current model's DataList and binds it so later model
        /// changes reach the grid. An existing grid is only shown again.
        /// </summary>
        private void RenderGridList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != appGridView)
            {
                AppsLogger.Log("appGridView != null Return！!!!!!!!", AppsLogger.LogLevel.LOG_ERROR);
                appGridView.Show();
                return;
            }

            appGridView = new GridViewEx(CommonDefines.GridType.eGridTypeGroupView, "P_GridV_01"){
                Name = "MainGroupView.GridList",
                BackgroundColor = Tizen.NUI.Color.Transparent,
                LayoutParam = { 
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.USE_PARENT
                },//width height decide display list content region
                DataList = this.mainGroupViewModel.DataList,//can't use data.AppsDataModel[0].AppList, because this app may not has any content
                Padding = new Extents((DeviceInfo.Instance.IsReversed ? (ushort)(OSDDefines.MAIN_GRID_PADDING_LEFT - 5) : (ushort)OSDDefines.MAIN_GRID_PADDING_LEFT),
                                        (ushort)OSDDefines.MAIN_GRID_PADDING_RIGHT, (ushort)OSDDefines.MAIN_GRID_PADDING_TOP, (ushort)OSDDefines.MAIN_GRID_PADDING_BOTTOM),
                RowGap = OSDDefines.MAIN_GRID_ROW_GAP,
                ColumnGap = OSDDefines.MAIN_GRID_COLUMN_GAP,
                PressFeedbackEnabled = true,
                ScrollBarEnable = true
            };
            appGridView.LayoutParam.ExpandWidthToUIArea = true;

            if (CommonStatusFunction.IsLFDModel())
            {
                appGridView.BounceBackEnabled = false;//It will let up focus firstly, when top reach top.
            }
            // The bridge is created with the GAMERPACK flag only here, which is why CheckResetList
            // disposes the grid when that flag changes between groups.
            bool isEnableGamerPack = appId.Contains("GAMERPACK");
            appGridView.CreateBridge(isEnableGamerPack, "MainGroupView.GridList");
            appGridView.BindProperty(GridViewEx.BindPropertyType.DATA_LIST, mainGroupViewModel, "DataList");
            appGridView.ItemClickEvent += OnGridItemPressed;
            appGridView.ListEvent += OnListEvent;
            appGridView.Relayout += OnRelayout;
            // Goes into groupParentLayout, so on flip products the grid lives inside the open-view
            // layout.
            groupParentLayout.Add(appGridView);

            if (DeviceInfo.Instance.IsReversed)
            {//PaddingLeft -> PaddingRight
                Tizen.TV.FLUX.Component.Layout gridViewRootLayout = appGridView.GetElement("RootLayout") as Tizen.TV.FLUX.Component.Layout;
                if(null != gridViewRootLayout)
                    gridViewRootLayout.LayoutParam.ItemGap = 5;
            }

            appGridView.UpdateLayout();
        }

        /// <summary>
        /// Set focus to the first item of the grid list
        /// </summary>
        public void SetDefaultFocus()
        {
            AppsLogger.Log(" SetDefaultFocus", AppsLogger.LogLevel.LOG_ERROR);
            if (null != appGridView)
            {
                appGridView?.ScrollTo(0, 0);
                StoreFocusController.SetListFocus(appGridView, 0, 0);
            }
        }

        /// <summary>
        /// The model instance can change with each ShowView, so the binding is dropped and remade
        /// against the current one, and the header takes the model's title.
        /// </summary>
        private void RebindModel()
        {
            AppsLogger.Log("appGridView :" + appGridView?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (null != appGridView)
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                appGridView.UnBindProperty(GridViewEx.BindPropertyType.DATA_LIST);
                appGridView.BindProperty(GridViewEx.BindPropertyType.DATA_LIST, mainGroupViewModel, "DataList");
            }
            if (null != groupHeader)
            {
                groupHeader.Text = mainGroupViewModel.GroupTitle;
            }
        }

        /// <summary>
        /// Each grid relayout can change the column count, so it is reread here.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("OnRelayout", AppsLogger.LogLevel.LOG_ERROR);//Get perLineApps, touch AppGrid → some events are generated inside the GridView → , Relayout->UpdatePerLineNum
            UpdatePerLineNum();
        }

        /// <summary>
        /// Copies the grid's SpanCount; with no grid the previous value, initially 0, is kept.
        /// </summary>
        private void UpdatePerLineNum()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);//DisplayPortraitInfo only open/close Flip once, but AppDataDispaly has display one time Portrait/One time Landscape, So need update perLineApps.
            if (null != appGridView)
            {
                perLineApps = appGridView.SpanCount;
            }
            AppsLogger.Log("PerLineApps :" + perLineApps, AppsLogger.LogLevel.LOG_ERROR);
        }

        private void AppGridViewDispose()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            if (null != appGridView)
            {
                appGridView.ItemClickEvent -= OnGridItemPressed;
                appGridView.ListEvent -= OnListEvent;
                appGridView.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(appGridView);
                appGridView = null;
            }
        }

        /// <summary>
        /// Disposes the grid when exactly one of the two ids contains GAMERPACK. The first call
        /// passes the empty initial appId, which never contains it.
        /// </summary>
        private void CheckResetList(string preID, string nextID)
        {
            AppsLogger.Log("preID = " + preID + ", nextID = " + nextID, AppsLogger.LogLevel.LOG_ERROR);
            bool isPreGamerPack = preID.Contains("GAMERPACK");
            bool isNextGamerPack = nextID.Contains("GAMERPACK");
            AppsLogger.Log("preGamerPack = " + isPreGamerPack + ", nextGamerPack = " + isNextGamerPack, AppsLogger.LogLevel.LOG_ERROR);
            if (isPreGamerPack != isNextGamerPack)
            {
                AppGridViewDispose();
            }
        }

        /// <summary>
        /// Decides whether moving focus to toItemIndex should fetch the next page. remainItems
        /// counts loaded items after the focus, and a fetch starts only when it lies in
        /// [12*perLineApps, 15*perLineApps), no fetch is running and more pages exist. Example with
        /// 6 columns on page 1: remainItems = 98 - toItemIndex must be in [72, 90), so indices 9 to
        /// 26 request page 2.
        /// </summary>
        private bool NeedToGetNewPage(int toItemIndex, out int page)
        {
            AppsLogger.Log("toItemIndex = " + toItemIndex + ",LastPage = " + mainGroupViewModel.LastPage, AppsLogger.LogLevel.LOG_ERROR);
            // -1 means no page to fetch; it is returned with false.
            page = -1;
            // Index 0 never triggers a fetch.
            if (toItemIndex > 0)
            {
                int remainItems = (mainGroupViewModel.CurrentPage * perPageApps) - toItemIndex - 1;
                if ((remainItems >= (3 * this.perLineApps) * 4) && (remainItems < (3 * this.perLineApps) * 5) && (!mainGroupViewModel.IsFetching) && (mainGroupViewModel.CurrentPage < mainGroupViewModel.LastPage))
                {
                    page = mainGroupViewModel.CurrentPage + 1;
                    AppsLogger.Log("get more page:" + page + " toItemIndex:" + toItemIndex + " remainItems:" + remainItems, AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
            }
            return false;
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log("ListEventType : " + e.EventType, AppsLogger.LogLevel.LOG_ERROR);
            // Listens for repeat-key events only while the list reports ControlUp and stops on
            // ControlDown.
            if (e.EventType == ListBase.ListEventType.ControlUp)
            {
                RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;
            }
            else if (e.EventType == ListBase.ListEventType.ControlDown)
            {
                RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
            }
            else if (e.EventType == ListBase.ListEventType.FOCUS_CHANGE)
            {
                PlayVoideGuide(e);
                int fromItemIndex = e.param[1];
                int toItemIndex = e.param[3];
                AppsLogger.Log("fromItemIndex = " + fromItemIndex + "toItemIndex = " + toItemIndex, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("totalIndex = " + toItemIndex, AppsLogger.LogLevel.LOG_ERROR);
                int getMorePage;
                if(fromItemIndex < toItemIndex && toItemIndex > 0){//only moving down needs to fetch more pages
                    if(NeedToGetNewPage(toItemIndex, out getMorePage)){
                        this.FetchData(appId, getMorePage);//get more page when the remainning is less than 3 lines
                    }
                }
            }
        }

        /// <summary>
        /// While a key repeats, the grid is registered as the repeat-key responder. On release the
        /// responder is cleared and every loaded item view is loaded again from its bridge data.
        /// </summary>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs e)
        {
            AppsLogger.Log(e.EventType.ToString() ?? "", AppsLogger.LogLevel.LOG_ERROR);
            if(null == appGridView)
            {
                return ;
            }

            if (e.EventType == RepeatKeyManager.EventType.KeyPressed)
            {
                CommonFunctions.SetResponseRepeatKeyObject(appGridView);
            }
            else if (e.EventType == RepeatKeyManager.EventType.KeyReleased)
            {
                CommonFunctions.SetResponseRepeatKeyObject(null);
                List<ListBase.Item> itemList = appGridView.GetLoadedItems();
                AppsLogger.Log("GetLoadedItems().Count : " + itemList?.Count, AppsLogger.LogLevel.LOG_ERROR);
                if (null != itemList)
                {
                    foreach (ListBase.Item item in itemList)
                    {
                        GridAppItemView itemView = item.ItemView as GridAppItemView;
                        // Items whose view is not a GridAppItemView or whose data is not a
                        // ListItemModel are skipped.
                        var model = appGridView.Bridge?.GetData(item.GroupIndex, item.ItemIndex) as ListItemModel;
                        if (null != itemView && null != model)
                        {
                            itemView.LoadItem(model);//load screenshort
                        }
                    }
                }
            }
        }

        /// <summary>
        /// if update view, such as all apps from A view,to B view,comeback to A view will cause that A focus item voice guide fail
        /// because focus didn't change when update view, only change item info
        /// </summary>
        /// <param name="e">GridView.ListEventArgs</param>
        private void PlayVoideGuide(ListBase.ListEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == e)
                return;
            if (DeviceInfo.Instance.TTSOn)
            {
                var currentFoucs = (e.data as object[])[1] as GridAppItemView;
                AppsLogger.Log("currentFocus : " + currentFoucs, AppsLogger.LogLevel.LOG_ERROR);
                if (null == currentFoucs)
                    return;
                String focusAppId = currentFoucs.GetAppID();
                AppsLogger.Log("app id ~~~ : " + focusAppId, AppsLogger.LogLevel.LOG_ERROR);
                // The model is looked up again by appId so the count and title match the group now
                // shown.
                mainGroupViewModel = ViewModelContainer.GetViewModel(this.ViewName, this, this.appId) as MainGroupViewModel;

                // Fills the {0} placeholder of the localized count text with the model's
                // TotalApps.
                string groupViewItemCount = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", this.mainGroupViewModel?.TotalApps.ToString());
                String appGroupTitle = this.mainGroupViewModel?.GroupTitle;
                String appTitle = currentFoucs.MainText;
                AppsLogger.Log("GroupViewItemCount ~~ " + (groupViewItemCount), AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("appTitle ~~~ " + appTitle, AppsLogger.LogLevel.LOG_ERROR);
                String voiceText = "";
                // The first focus after entry reads title, count, app name, installed state when
                // the app is installed, and a trailing guide; later focus changes read only the
                // app name.
                if (this.isFirstEnterIntoGroupTile)
                {
                    isFirstEnterIntoGroupTile = false;
                    if (WasWrapper.IsInstalledApp(focusAppId))
                    {
                        voiceText = appGroupTitle + "," + groupViewItemCount + "," + appTitle + "," + StoreResources.GetText("COM_TV_SID_INSTALLED") + ", " + StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS");
                    }
                    else
                    {
                        voiceText = appGroupTitle + "," + groupViewItemCount + "," + appTitle + "," + StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS");
                    }
                }
                else
                {
                    voiceText = appTitle;
                }
                VoiceGuideMgr.Instance.VoiceGuide(voiceText);
                AppsLogger.Log("voiceText ~~~ " + voiceText, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// OnFocusGained of the no content button.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("isFirstEnterIntoGroupTile = " + isFirstEnterIntoGroupTile, AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder sb = new StringBuilder();
                if (isFirstEnterIntoGroupTile)
                {
                    isFirstEnterIntoGroupTile = false;
                    sb.Append(mainGroupViewModel.GroupTitle).Append(",").Append(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND")).Append(", ");
                    sb.Append(noContentButton.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                    VoiceGuideMgr.Instance.VoiceGuide(sb.ToString());
                }
            }
            else
            {
                isFirstEnterIntoGroupTile = false;
            }
        }

        /// <summary>
        /// OnKeyPressed of GroupView.
        /// <remarks><seealso cref="KeyEvent"/></remarks>
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("keyEventHandler : " + e.Key.KeyPressedName + " KeyCode:" + e.Key.KeyCode, AppsLogger.LogLevel.LOG_ERROR);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // A router list of one view means this view was opened directly; LFD models go
                    // to MainView, others trigger EVENT_HIDE_APP instead of going back.
                    if (Router.GetInstance().GetListCount() == 1)//deep link, direct into group view
                    {
                        if (CommonStatusFunction.IsLFDModel())
                        {
                            AppsLogger.Log("return to MainView", AppsLogger.LogLevel.LOG_ERROR);
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)CommonFunctions.GetRootParent();
                            Router.GetInstance().Navigate("MainView", viewInfo);
                        }
                        else
                        {
                            AppsLogger.Log("return to Apps Tab", AppsLogger.LogLevel.LOG_ERROR);
                            EventMediator.Trigger("EVENT_HIDE_APP");
                        }
                    }
                    else
                    {
                        Router.GetInstance().Back();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("Down") || e.Key.KeyPressedName.Equals("Up") || e.Key.KeyPressedName.Equals("Left") || e.Key.KeyPressedName.Equals("Right"))
                {
                    return false;//appGridView has handled this key  
                }
                AppsLogger.Log("QuickKeyController", AppsLogger.LogLevel.LOG_ERROR);
                //quick key
                QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// OnItemPressed of grid list item.
        /// </summary>
        private void OnGridItemPressed(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                var appData = appGridView.Bridge?.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
                if (appData == null)
                {
                    return;
                }
                JsonData attribute = new JsonData();
                if (categoryType == "CATEGORY")
                {
                    attribute["appid"] = appData.Id;
                    attribute["appposition"] = (e.ItemIndex + 1).ToString();
                    attribute["app_sum"] = this.mainGroupViewModel.TotalApps.ToString();
                    attribute["grouptitle"] = this.mainGroupViewModel.GroupTitle;
                    AppsKPILogger.AddEventLog("GROUPAPPCLICK", attribute);
                }
                else if (categoryType == "GENRE")
                {
                    attribute["appid"] = appData.Id;
                    attribute["appposition"] = (e.ItemIndex + 1).ToString();
                    attribute["app_sum"] = this.mainGroupViewModel.TotalApps.ToString();
                    attribute["genretitle"] = this.mainGroupViewModel.GroupTitle;
                    AppsKPILogger.AddEventLog("GENREAPPCLICK", attribute);
                }

                if (appId.Contains("GAMERPACK") && WasWrapper.IsInstalledApp(appData.Id))
                {
                    LaunchWrapper.LaunchApp(appData.Id, appData.ContentId);
                }
                else
                {
                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)CommonFunctions.GetRootParent();//necessary
                    // The grid and its indices stored in currentViewInfo are what ShowView's first
                    // branch uses to restore focus to the pressed item on return.
                    viewInfo.currentViewInfo.FocusWidget = this.appGridView;

                    AppsViewInfo fromInfo = new AppsViewInfo();
                    fromInfo.FocusWidget = this.appGridView;
                    fromInfo.AppID = this.appId;
                    fromInfo.FocusWidgetGroupIndex = e.GroupIndex;
                    fromInfo.FocusWidgetItemIndex = e.ItemIndex;

                    AppsViewInfo toInfo = new AppsViewInfo();
                    toInfo.AppID = appData.Id;

                    viewInfo.currentViewInfo.Parameter = fromInfo;
                    viewInfo.navigateViewInfo.Parameter = toInfo;
                    viewInfo.navigateViewInfo.ViewID = "DetailView";
                    Router.GetInstance().Navigate("DetailView", viewInfo);
                }
            }
        }

        /// <summary>
        /// OnTouchEvent of bt.
        /// <remarks><seealso cref="TouchEvent"/></remarks>
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                return false;
            }
            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                AppsLogger.Log(button.Name, AppsLogger.LogLevel.LOG_ERROR);
                switch (button.Name)
                {
                    case "GroupCloseButton":
                        closeBtTooltip?.Hide();
                        OnCloseButtonClicked();
                        break;
                    case "GroupPreButton":
                        preBtTooltip?.Hide();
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
        /// OnBtKeyEvent of bt.
        /// <remarks><seealso cref="KeyEvent"/></remarks>
        /// </summary>
        private bool OnBtKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = source as ButtonBasicIcon;
            if (null == button)
            {
                return false;
            }
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Up)
            {
                AppsLogger.Log(button.Name, AppsLogger.LogLevel.LOG_ERROR);
                switch (button.Name)
                {
                    case "GroupCloseButton":
                        OnCloseButtonClicked();
                        break;
                    case "GroupPreButton":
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
        /// Asks for a close-app confirmation popup instead of closing directly.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            AppsLogger.Log("OnCloseButtonClicked", AppsLogger.LogLevel.LOG_ERROR);
            JsonData popupParams = new JsonData();
            popupParams["msgBoxType"] = (int)CommonDefines.MsgBoxType.NORMAL_CLOSE_APP_NO_FOCUS;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, popupParams, null);
        }

        /// <summary>
        /// Triggers EVENT_MOUSE_CLICK and then navigates back. When this view is the only one in
        /// the router, the SDK emulator destroys the view and exits the app, and other devices
        /// navigate to MainView.
        /// </summary>
        private void OnPreButtonClicked()
        {
            AppsLogger.Log("OnPreButtonClicked", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_MOUSE_CLICK");
            if (Router.GetInstance().GetListCount() == 1)
            {//deeplink，has no MainView，why not use Back，because MainView active will request server data
                AppsLogger.Log("deeplink group -> exit:", AppsLogger.LogLevel.LOG_ERROR);
                if (CommonStatusFunction.IsSDKEmulator())
                {
                    DestroyView();
                    EventMediator.Trigger("EVENT_EXIT_APP");
                }
                else
                {
                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)CommonFunctions.GetRootParent();
                    Router.GetInstance().Navigate("MainView", viewInfo);
                }
            }
            else
            {
                Router.GetInstance().Back();
            }
        }

        /// <summary>
        /// OnFocusGained of Top Bt.
        /// <remarks><seealso cref="FocusGained"/></remarks>
        /// </summary>
        private void OnBtFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (null == button)
            {
                return;
            }
            string voiceText = "";
            switch (button.Name)
            {
                case "GroupCloseButton":
                    voiceText = closeBtTooltip?.Label;
                    break;
                case "GroupPreButton":
                    voiceText = preBtTooltip?.Label;
                    break;
            }
            if (DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(voiceText);
            }
        }

        private void OnBtFocusLost(object sender, EventArgs e)
        {
        }
        #endregion Group View

        /// <summary>
        /// Stores the header title and app total as page options under the page name chosen by
        /// categoryType. A null model makes the TotalApps access throw, which is caught and logged.
        /// </summary>
        public override void UpdateKPIOption()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                JsonData attribute = new JsonData();
                attribute["title"] = groupHeader?.Text;
                attribute["app_sum"] = this.mainGroupViewModel.TotalApps.ToString();
                if (categoryType == "CATEGORY")
                {
                    AppsKPILogger.SetPageOptionD("P04_GROUPCONTENTS", attribute);
                }
                else if (categoryType == "GENRE")
                {
                    AppsKPILogger.SetPageOptionD("P05_GENRE", attribute);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }
    }
}
