/*
 * Builds the store's main page content: a vertical scroll view holding one content layout, into
 * which a banner background and one list view per category of the view model are added, and moves
 * focus between those lists on key and wheel input. RenderView must run first. It creates the
 * scroll view, the content layout and the banner background, draws the first list at once and
 * hands the rest to IdleCallbackFunction. That callback, the 5 ms timer from CreateTimer and
 * TimerTick form a loop that draws one more list per pass, fills the banner once two lists are
 * drawn, and then starts the data requests. drawIndex is the loop's shared cursor, and
 * listHViewList collects every list view made; the refresh, wheel and destroy paths all read it.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Class MainContentView.
    /// </summary>
    internal class MainContentView
    {
        /// <summary>
        /// The bg layout.
        /// </summary>
        public Layout BgLayout;

        /// <summary>
        /// The content scroll view.
        /// </summary>
        public ScrollView ContentScrollView;

        /// <summary>
        /// The list h view list.
        /// </summary>
        /// <value>The list h view list.</value>
        public List<object> ListHViewList
        {
            // Holds the list views in the order they were rendered, one for each category that
            // produced a view. An EMPTY category with no downloads, or an unknown type, adds
            // nothing, so a position here can fall behind the category index. Readers cast each
            // element to MainListBaseView.
            get
            {
                return listHViewList;
            }
        }

        /// <summary>
        /// Gets the banner view.
        /// </summary>
        /// <value>The banner view.</value>
        public MainBannerView BannerView
        {
            // Null until RenderView has run RenderBannerBGLayout. IdleCallbackFunction reads its
            // BStartCreatedBanner flag to decide whether the banner step is still pending.
            get
            {
                return bannerView;
            }
        }

        /// <summary>
        /// The parent layout.
        /// </summary>
        private Layout parentLayout;

        /// <summary>
        /// The banner view.
        /// </summary>
        private MainBannerView bannerView;

        /// <summary>
        /// The download list view.
        /// </summary>
        private MainDownloadListView downloadListView;

        /// <summary>
        /// The list h view list.
        /// </summary>
        private List<object> listHViewList = new List<object>();

        /// <summary>
        /// The main view model.
        /// </summary>
        private MainViewModel mainViewModel;

        /// <summary>
        /// The draw index.
        /// </summary>
        private int drawIndex;

        /// <summary>
        /// The popular show.
        /// </summary>
        private bool popularShow = false;

        /// <summary>
        /// The promoted show.
        /// </summary>
        private bool promotedShow = false;

        /// <summary>
        /// The idle event delegate.
        /// </summary>
        private Delegate IdleEventDelegate;

        /// <summary>
        /// The render list timer.
        /// </summary>
        private Timer renderListTimer;

        /// <summary>
        /// Matches the signature of IdleCallbackFunction so it can be wrapped as the Delegate that
        /// is passed to AddIdle.
        /// </summary>
        private delegate void IdleCallbackFunctionDelegate();

        /// <summary>
        /// Initializes a new instance of the <see cref="MainContentView"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public MainContentView(Layout parent)
        {
            // RenderContentScrollView adds the scroll view to this layout, and OnKeyEvent
            // refreshes this layout after changing the clipping offset.
            parentLayout = parent;
            // Built once and kept in a field, so RenderListViews and every TimerTick pass the same
            // delegate instance to AddIdle.
            IdleEventDelegate = new IdleCallbackFunctionDelegate(IdleCallbackFunction);
            // The handler works on listHViewList. Until the first list has been drawn, its Count
            // checks skip the show and hide work and only the on-screen event is fired.
            EventMediator.On("EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST", RefreshRecommendedList);
        }

        /// <summary>
        /// Renders the view.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public void RenderView(MainViewModel viewModel)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Must be set before any render step, because RenderListView and the idle loop read
            // the categories and collections from it.
            mainViewModel = viewModel;
            // Order matters: BgLayout goes into ContentScrollView, the banner background into
            // BgLayout, and the lists into BgLayout after it. Swapping these calls would meet a
            // null parent or change the order of children in BgLayout.
            RenderContentScrollView();
            RenderBGLayout();
            RenderBannerBGLayout();
            RenderListViews();
            VoiceGuideMgr.Instance.IsFirstEnterIntoApps = true;
        }

        /// <summary>
        /// Renders the content scroll view.
        /// </summary>
        private void RenderContentScrollView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Fills the parent's width and takes its natural height. The clipping offset starts at
            // zero and only OnKeyEvent changes it later.
            ContentScrollView = new ScrollView("Vertical")
            {
                Name = "mainScroll",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE
                },
                ClippingOffset = new Extents(0, 0, 0, 0)
            };

            // ScrollFinished drives the ad viewability event in OnScrollFinishedEvent. DestroyView
            // removes this handler before disposing the view.
            ContentScrollView.ScrollFinished += OnScrollFinishedEvent;

            parentLayout.Add(ContentScrollView);
        }

        /// <summary>
        /// Renders the bg layout.
        /// </summary>
        private void RenderBGLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Single container for the banner background and all lists. FIT_TO_CHILDREN lets its
            // height follow the lists that the idle loop adds one by one, and that height is what
            // the scroll view scrolls.
            BgLayout = new Layout(LayoutTypes.HorizLayout)
            {
                Name = "scrollBgLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN,
                    Align = Aligns.CenterLeft,
                    ItemGap = OSDDefines.MAIN_CONTENT_ITEMGAP,
                    Padding =
                    {
                        Bottom = OSDDefines.MAIN_CONTENT_BOTTOM_PADDING
                    }
                },
                BackgroundColor = Color.Transparent
            };

            ContentScrollView.Add(BgLayout);

            // The layout is refreshed from the parent down once the still-empty content layout is
            // attached, before the banner background goes in.
            CommonFunctions.UpdateLayout(parentLayout);
        }

        /// <summary>
        /// Renders the banner bg layout.
        /// </summary>
        private void RenderBannerBGLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            //banner bgLayout
            bannerView = new MainBannerView();
            // The banner background is added to BgLayout here, ahead of any list. The banner
            // content is filled in later by RenderBannerView from the idle loop.
            bannerView.RenderBGView(BgLayout);

            CommonFunctions.UpdateLayout(BgLayout);
        }

        /// <summary>
        /// Renders the list views.
        /// </summary>
        private void RenderListViews()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Resets the loop cursor. List 0 is drawn synchronously so content exists before the
            // first idle pass, and that pass only advances drawIndex to 1 without drawing.
            drawIndex = 0;
            RenderListView(drawIndex);

            // A false result means the idle was not registered, so the callback runs at once to
            // keep the chain going. If AppInstant is null, the null-conditional yields null, the
            // comparison with false is false, and neither path runs.
            if (AppController.AppInstant?.AddIdle(IdleEventDelegate) == false)
            {
                //directly called IdleCallbackFunction. later the UI maybe not correct!
                AppsLogger.Log("Error Add Idle function,  call Idle callback directly!!", AppsLogger.LogLevel.LOG_ERROR);
                IdleCallbackFunction();
            }
        }

        /// <summary>
        /// Renders the banner view.
        /// </summary>
        private void RenderBannerView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Acts only after RenderBannerBGLayout has created the view. The banner step of
            // IdleCallbackFunction is its only caller.
            if (bannerView != null)
            {
                bannerView.RenderView();

                AppsLogger.Log("bannerView.bgLayout.UnitSizeHeight:" + bannerView.BgLayout.UnitSizeHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }
        /// <summary>
        /// Refreshes the recommended list.
        /// Initialized when Recommended Apps or Recommended Ad data take effect.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void RefreshRecommendedList(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
          

            // The recommended apps count decides whether the view at position 0 is shown, and that
            // view is taken as the promoted list without checking its name. When it is shown,
            // OnKeyEvent is removed from the first later list whose name contains
            // RecommendationRowList or AppList. When it is hidden, that list gets OnKeyEvent
            // instead, in line with the index == 0 and promotedShow rules RenderListView applies
            // at first draw.
            if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
            {
                AppsLogger.Log("There is " + RecommendedAppsCollection.Instance.GetDataList().Count + " Recommended apps,  show Recommended list!", AppsLogger.LogLevel.LOG_ERROR);
                // Nothing is shown or hidden before the first list exists in listHViewList.
                if (listHViewList.Count > 0 && listHViewList[0] != null)
                {
                    MainListBaseView promotedAppListHView = this.listHViewList[0] as MainListBaseView;
                    // The view model's promoted list is updated before the view is made visible.
                    mainViewModel.UpdatePromotedAppList();
                    // The null-conditionals skip Show when position 0 is not a MainListBaseView or
                    // has no ListHView.
                    promotedAppListHView?.ListHView?.Show();
                    CommonFunctions.UpdateLayout(BgLayout);
                    // Position 0 is included in the scan, and the loop stops at the first name
                    // match, so at most one list loses the handler. Names are matched by substring
                    // because app list names end with their category index.
                    foreach (MainListBaseView listView in listHViewList)
                    {
                        AppsLogger.Log("find wheater have popular list or editor list(remove keyEvent) : " + listView.ListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);
                        if (listView.ListHView?.Name?.Contains("MainView.RecommendationRowList") == true)
                        {
                            AppsLogger.Log("popular list? : " + listView.ListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);
                            listView.ListHView.KeyEvent -= OnKeyEvent;
                            break;
                        }
                        if (listView.ListHView?.Name?.Contains("MainView.AppList")==true)
                        {
                            AppsLogger.Log("editor list? : " + listView.ListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);
                            listView.ListHView.KeyEvent -= OnKeyEvent;
                            break;
                        }
                    }
                }
            }
            else
            {
                AppsLogger.Log("There is no Recommended apps need be show,  hide the Recommended list.", AppsLogger.LogLevel.LOG_ERROR);
                if (listHViewList.Count > 0 && listHViewList[0] != null)
                {
                    (this.listHViewList[0] as MainListBaseView)?.ListHView?.Hide();
                    // BgLayout is refreshed right after the visibility change, as in the shown
                    // branch.
                    CommonFunctions.UpdateLayout(BgLayout);
                    // Same first-match scan as above, but here OnKeyEvent is added to the matched
                    // list.
                    foreach (MainListBaseView listView in listHViewList)
                    {
                        AppsLogger.Log("find wheater have popular list or editor list(add key event) : " + listView.ListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);
                        if (listView.ListHView?.Name?.Contains("MainView.RecommendationRowList") == true)
                        {
                            AppsLogger.Log("popular list? : " + listView.ListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);
                            listView.ListHView.KeyEvent += OnKeyEvent;
                            break;
                        }
                        if (listView.ListHView?.Name?.Contains("MainView.AppList") == true)
                        {
                            AppsLogger.Log("editor list? : " + listView.ListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);
                            listView.ListHView.KeyEvent += OnKeyEvent;
                            break;
                        }
                    }
                }
            }

            //Check visible areas for schedule items
            EventMediator.Trigger("EVENT_SCROLL_LIST_ON_SCREEN");
        }

        /// <summary>
        /// Renders the list view.
        /// Draw the list view by the data.
        /// </summary>
        /// <param name="index">The index.</param>
        private void RenderListView(int index)
        {
            AppsLogger.Log("index = " + index.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // The category at index picks the view type, and the main collection is read at the
            // same index further down, so the two lists are parallel. The idle loop checks that
            // index is below the category count before calling.
            MainViewCollection.CategoryItem collectionItem = (MainViewCollection.CategoryItem)mainViewModel.GetCategoriesList()?[index];
            HWCLog.LogCheck("PERFORMANCE HWC LOG - render the " + index.ToString() + " list,  list title is : " + collectionItem.title);

            // A type not listed here adds no view, and the caller still advances drawIndex past
            // it.
            switch (collectionItem.type)
            {
                case "APPLIST":
                    {
                        // Only APPLIST is wrapped. A throw during creation or rendering is logged
                        // and leaves the category without a view. If it comes after the Add, the
                        // view stays in listHViewList without key handlers.
                        try
                        {
                            MainAppListView mainAppListView = new MainAppListView("MainView.AppList" + index.ToString());

                            // Every list's RenderView gets the container, the data for this index,
                            // the category item, the index and the total category count.
                            mainAppListView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as BaseCollection)?.GetDataList(), collectionItem, index, mainViewModel.GetCategoriesList().Count);
                            listHViewList.Add(mainAppListView);

                            if (mainAppListView.ListHView != null)
                            {
                                // Each list view gets OnWheelEventHandler, so a wheel detent on
                                // any list can move focus to a neighbouring list.
                                mainAppListView.ListHView.KeyEvent += OnWheelEventHandler;

                                //Add onkey event for first list and promoted list and popular list when it don't show
                                if (index == 0
                                    || (!promotedShow
                                    && !popularShow))
                                {
                                    AppsLogger.Log("index:" + index.ToString() + " & promatedShow : " + promotedShow.ToString() + " & popularShow :" + popularShow.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                                    // The flags come from earlier indexes, because lists are drawn
                                    // in order. With PROMOTEDAPPS (recommended apps present),
                                    // RECOMMENDATIONROW and APPLIST, only the promoted list at 0
                                    // gets the handler. With no recommended apps, the row at 1
                                    // gets it and sets popularShow, so the APPLIST at 2 does not.
                                    mainAppListView.ListHView.KeyEvent += OnKeyEvent;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            AppsLogger.Log("exception = " + exc.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        }
                        break;
                    }
                case "EMPTY":
                    {
                        // The number of items in the collection at this index decides whether a
                        // download list is drawn. With zero, nothing is added to listHViewList.
                        int DownloadingCnt = (int)(mainViewModel.GetMainCollection()[index] as MyAppsCollection)?.GetDataList().Count;
                        AppsLogger.Log("downloadlist.Count = " + DownloadingCnt.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        if (DownloadingCnt > 0)
                        {
                            MainDownloadListView mainDownloadListView = new MainDownloadListView(BgLayout, "MainView.DownloadList");
                            mainDownloadListView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as MyAppsCollection)?.GetDataList(), collectionItem, index, mainViewModel.GetCategoriesList().Count);
                            if (null != mainDownloadListView.ListHView)
                            {
                                // Padding values come from OSDDefines and are cast to ushort for
                                // Extents.
                                mainDownloadListView.ListHView.Padding = new Extents((ushort)OSDDefines.COMMON_PADDING_LEFT, (ushort)OSDDefines.COMMON_PADDING_RIGHT,
                                (ushort)OSDDefines.MAIN_DOWNLOAD_PADDING_TOP, (ushort)OSDDefines.MAIN_DOWNLOAD_PADDING_BOTTOM);
                                mainDownloadListView.ListHView.KeyEvent += OnWheelEventHandler;
                            }
                            // Kept in a field and also in listHViewList. DestroyView destroys it
                            // through listHViewList.
                            downloadListView = mainDownloadListView;
                            listHViewList.Add(mainDownloadListView);
                        }
                        break;
                    }
                case "PROMOTEDAPPS":
                    {
                        // Rendered with null data. Its name has no index suffix, and the wheel
                        // handlers compare it exactly with "MainView.PromotedAppsList".
                        MainPromotedAppListView mainPromotedAppListHView = new MainPromotedAppListView(BgLayout, "MainView.PromotedAppsList");

                        mainPromotedAppListHView.RenderView(BgLayout, null, collectionItem, index, mainViewModel.GetCategoriesList().Count);
                        listHViewList.Add(mainPromotedAppListHView);

                        //Add onkey event for first or promoted or popular list
                        if (index == 0)
                        {
                            // Unlike the other lists, this one takes OnKeyEvent only at index 0,
                            // whatever the flags are.
                            if (null != mainPromotedAppListHView.ListHView)
                            {
                                mainPromotedAppListHView.ListHView.KeyEvent += OnKeyEvent;
                            }
                        }

                        if (null != mainPromotedAppListHView.ListHView)
                        {
                            mainPromotedAppListHView.ListHView.KeyEvent += OnWheelEventHandler;
                        }

                        // promotedShow is set from the recommended apps count at draw time, and
                        // later lists read it. With none, the list is still created and added but
                        // hidden, so it keeps its position in listHViewList.
                        if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                        {
                            promotedShow = true;
                            AppsLogger.Log("There is " + RecommendedAppsCollection.Instance.GetDataList().Count + " Recommended apps,  must show Promoted list!", AppsLogger.LogLevel.LOG_ERROR);
                        }
                        else
                        {
                            AppsLogger.Log("There is no Recommended apps need be show,  hide the first list.", AppsLogger.LogLevel.LOG_ERROR);
                            promotedShow = false;
                            mainPromotedAppListHView.ListHView?.Hide();
                        }
                        break;
                    }
                case "RECOMMENDATIONROW":
                    {
                        AppsLogger.Log("popular this week list : " + index.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        // The name has no index suffix. RefreshRecommendedList finds this list by
                        // the "MainView.RecommendationRowList" substring.
                        MainRecommendationRowView mainRecommendationRowListHView = new MainRecommendationRowView(BgLayout, "MainView.RecommendationRowList");

                        mainRecommendationRowListHView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as BaseCollection)?.GetDataList(), collectionItem, index, mainViewModel.GetCategoriesList().Count);
                        listHViewList.Add(mainRecommendationRowListHView);

                        if (mainRecommendationRowListHView.ListHView != null)
                        {
                            mainRecommendationRowListHView.ListHView.KeyEvent += OnWheelEventHandler;

                            //Add onkey event for first or promoted or popular list
                            if (index == 0 ||
                                !promotedShow)
                            {
                                AppsLogger.Log("index : " + index.ToString() + "& promotedShow :" + promotedShow.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                                mainRecommendationRowListHView.ListHView.KeyEvent += OnKeyEvent;
                                // popularShow is set only when this row takes OnKeyEvent, and that
                                // keeps later APPLIST views from taking it.
                                popularShow = true;
                            }
                        }
                        break;
                    }
                case "CATEGORY":
                    {
                        // Category and genre lists differ only in view class and name prefix. Both
                        // carry the index in their name and take only the wheel handler.
                        MainCategoryListView genreListHView = new MainCategoryListView("MainView.CategoryList" + index.ToString());
                        genreListHView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as ListItemCollection)?.GetDataList(), collectionItem, index, mainViewModel.GetCategoriesList().Count);

                        if (null != genreListHView.ListHView)
                        {
                            genreListHView.ListHView.KeyEvent += OnWheelEventHandler;
                        }
                        listHViewList.Add(genreListHView);
                        break;
                    }
                case "GENRE":
                    {
                        MainGenreListView genreListHView = new MainGenreListView("MainView.GenreList" + index.ToString());
                        genreListHView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as ListItemCollection)?.GetDataList(), collectionItem, index, mainViewModel.GetCategoriesList().Count);

                        if (null != genreListHView.ListHView)
                        {
                            genreListHView.ListHView.KeyEvent += OnWheelEventHandler;
                        }
                        listHViewList.Add(genreListHView);
                        break;
                    }
                case "DEEPLINK":
                    {
                        // Fixed name with no index. It gets only the wheel handler.
                        MainDeeplinkListView deepLinkListHView = new MainDeeplinkListView("MainView.DeepLinkList");
                        deepLinkListHView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as ListItemCollection)?.GetDataList(), collectionItem, index, mainViewModel.GetCategoriesList().Count);
                        if (null != deepLinkListHView.ListHView)
                        {
                            deepLinkListHView.ListHView.KeyEvent += OnWheelEventHandler;
                        }
                        listHViewList.Add(deepLinkListHView);
                        break;
                    }
            }
            AppsLogger.Log("Finish drawing list " + index.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Idles the callback function.
        /// </summary>
        private void IdleCallbackFunction()
        {
            AppsLogger.Log("IdleCallback : drawIndex = " + drawIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Each pass does one step chosen by drawIndex and, until the end, schedules the next
            // pass through a 5 ms timer whose tick registers this callback again. With 5
            // categories: the pass at 0 moves to 1; the pass at 1 draws list 1 and moves to 2; the
            // next pass at 2 renders the banner; passes at 2, 3 and 4 draw lists 2 to 4; the pass
            // at 5 runs the finishing work and schedules nothing.
            if (drawIndex == 0)
            {
                // List 0 was drawn by RenderListViews, so this pass only advances the cursor.
                AppsLogger.Log("drawIndex == 0,  continue to render next list.", AppsLogger.LogLevel.LOG_ERROR);
                //it's first list, run next list draw
                drawIndex++;

                //go to normal rendering, draw next list
                CreateTimer(5);
            }
            else if (drawIndex == mainViewModel.GetCategoriesList()?.Count
                || (null != bannerView && !BannerView.BStartCreatedBanner && drawIndex == 2 && drawIndex < mainViewModel.GetCategoriesList()?.Count))
            {
                //All the list draw finished, or the banner is shown once drawIndex == 2
                AppsLogger.Log("drawIndex = " + drawIndex.ToString() + ", mainViewModel.GetCategoriesList().Count = " + mainViewModel.GetCategoriesList()?.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                //At first time,  show main ui, we will wait banner loaded, then show main ui and banner together.
                //Data loaded before this function called, so banner here should be already loaded completely.
                if ((null != bannerView && !BannerView.BStartCreatedBanner))
                {
                    //hide loading background and display all component together to avoid looks like blinking
                    AppsLogger.Log("IdleCallback : HideLoading", AppsLogger.LogLevel.LOG_ERROR);
                    // Reached when drawIndex is 2 and more lists remain, or when all lists are
                    // drawn and the banner step has not run. With one or two categories, the
                    // banner is therefore filled after the last list. The loading screen is hidden
                    // before the banner renders.
                    LoadingView.Instance.HideLoading();
                    EventMediator.Trigger("EVENT_SET_HEADER_BUTTON_ICON_RESOURCES");
                    CommonFunctions.UpdateLayout(CommonFunctions.GetRootParent());
                    CommonFunctions.UpdateLayout(BgLayout);
                    AppsLogger.Log("IdleCallback : Show Main page together.", AppsLogger.LogLevel.LOG_ERROR);

                    AppsLogger.Log("IdleCallback : Render Banner Start", AppsLogger.LogLevel.LOG_ERROR);

                    RenderBannerView();
                    // This flag keeps the banner step from running twice. The next pass sees the
                    // same drawIndex and falls through to list drawing or to the finishing branch.
                    BannerView.BStartCreatedBanner = true;

                    AppsLogger.Log("IdleCallback : Render Banner End!", AppsLogger.LogLevel.LOG_ERROR);

                    // With a deep link pending, the draw-done event is left to the deep link check
                    // at the end of this method.
                    if (AppController.DeeplinkToMainPublicTVList == null)
                    {
                        AppsLogger.Log("Set Main Foucs after all component shown.", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_MAIN_LIST_DRAWDONE");
                    }

                    AppsLogger.Log("EVENT_SETUP_AFTER_Drow_Banner", AppsLogger.LogLevel.LOG_ERROR);

                    // The banner step draws no list, so another pass is scheduled with drawIndex
                    // unchanged.
                    CreateTimer(5);
                }
                else
                {
                    // Finishing branch: drawIndex equals the category count and the banner already
                    // exists. No timer is created, so the loop ends here.
                    HWCLog.LogCheck("PERFORMANCE HWC LOG - Drow list end. list count is : " + drawIndex.ToString());

                    AppsLogger.Log("IdleCallback : Drow list end!", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Trigger("EVENT_SETUP_AFTER_SHOW_MAINVIEW");

                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        string CountryCode = DeviceInfo.Instance.Countrycode;

                        AppsLogger.Log("country code " + CountryCode, AppsLogger.LogLevel.LOG_ERROR);
                        if (CountryCode == "US")
                        {
                            AppsLogger.Log("request copy right data", AppsLogger.LogLevel.LOG_ERROR);
                            (ViewModelContainer.GetViewModel("SettingView") as SettingViewModel)?.FetchCopyRightData();
                        }
                    }

                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        //We need refresh data after first view shown. Then refresh UI 
                        AppsLogger.Log("Refresh Main data!", AppsLogger.LogLevel.LOG_ERROR);
                        // Both fetches run one after the other on a thread-pool task, off the UI
                        // thread, and this method does not wait for them.
                        global::System.Threading.Tasks.Task.Run(() =>
                        {
                            AppsLogger.Log("FetchLatestData", AppsLogger.LogLevel.LOG_ERROR);
                            mainViewModel.FetchLatestData();

                            AppsLogger.Log("Refresh EU UserCount Data", AppsLogger.LogLevel.LOG_ERROR);
                            mainViewModel.FetchEUUserCountData();
                        });
                    }

                    // The beta supported apps request runs in every mode, unlike the
                    // retail-guarded requests around it.
                    BetaTestDataManager.Instance.GetSupportedAppsData();

                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        EditorChoiceDataManager.Instance.RequestEditorChoiceData();
                    }

                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        RecommendationRowDataManager.Instance.Init();
                    }

                    AppsLogger.Log("parentLayout.UnitSizeWidth = " + parentLayout.UnitSizeWidth.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("bgLayout.UnitSizeWidth = " + BgLayout.UnitSizeWidth.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("bgLayout.UnitSizeHeight:" + BgLayout.UnitSizeHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            else
            {
                // continue the initial rendering process
                if (drawIndex < mainViewModel.GetCategoriesList()?.Count)
                {
                    // Draws the list at drawIndex, then advances the cursor. The layout update
                    // lets the new list take its space in BgLayout before the next pass.
                    RenderListView(drawIndex);
                    drawIndex++;

                    AppsLogger.Log("IdleCallback : UpdateLayout 333", AppsLogger.LogLevel.LOG_ERROR);
                    CommonFunctions.UpdateLayout(BgLayout);
                    AppsLogger.Log("IdleCallback : UpdateLayout 444 --- render a list,  update layout to show it!", AppsLogger.LogLevel.LOG_ERROR);

                    //go to normal rendering, draw next list
                    CreateTimer(5);
                }
                else
                {
                    // Reached when drawIndex is past the category count or the category list is
                    // null. No further pass is scheduled.
                    AppsLogger.Log("IdleCallback : Already finish Drow list and banner!", AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            // This check runs after every pass, whichever branch ran.
            if (AppController.DeeplinkToMainPublicTVList != null)
            {
                AppsLogger.Log("set focus to Main PUBLICTV List", AppsLogger.LogLevel.LOG_ERROR);

                // drawIndex - 1 is the most recently drawn category here. After the pass that
                // draws list 3, drawIndex is 4 and list 3 is checked. Focus is set once the target
                // list exists, or once all lists are drawn if no id matched. Clearing the deep
                // link stops further checks.
                int curListIdx = drawIndex - 1;
                AppsLogger.Log("drawIndex = " + drawIndex.ToString() + ", mainViewModel.GetCategoriesList().Count = " + mainViewModel.GetCategoriesList()?.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (((MainViewCollection.CategoryItem)mainViewModel.GetCategoriesList()?[curListIdx]).id == AppController.DeeplinkToMainPublicTVList)
                {
                    AppsLogger.Log(AppController.DeeplinkToMainPublicTVList + " Already draw finished,  set focus to it.", AppsLogger.LogLevel.LOG_ERROR);
                    //Last list draw finished,  set default focus
                    EventMediator.Trigger("EVENT_MAIN_LIST_DRAWDONE");

                    AppController.DeeplinkToMainPublicTVList = null;
                }
                else if (drawIndex == mainViewModel.GetCategoriesList()?.Count)
                {
                    AppsLogger.Log("All the list draw finished,  set default focus.", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Trigger("EVENT_MAIN_LIST_DRAWDONE");
                    AppController.DeeplinkToMainPublicTVList = null;
                }
            }
        }

        /// <summary>
        /// Creates the timer.
        /// </summary>
        /// <param name="milliSec">Millisecond.</param>
        private void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // destory the previous timer
            RemoveTimer();

            // RemoveTimer runs first, so at most one render timer exists. The tick registers the
            // idle callback rather than drawing directly, so each list is drawn in its own idle
            // pass.
            renderListTimer = new Timer(milliSec);
            renderListTimer.Tick += TimerTick;
            renderListTimer.Start();
        }

        /// <summary>
        /// Removes the timer.
        /// </summary>
        private void RemoveTimer()
        {
            // Does nothing when no timer exists. TimerTick, CreateTimer and DestroyView all call
            // it.
            if (renderListTimer != null)
            {
                renderListTimer.Stop();
                renderListTimer.Tick -= TimerTick;
                renderListTimer.Dispose();
                renderListTimer = null;
            }
        }

        /// <summary>
        /// Timers the tick.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The e.</param>
        /// <returns>System.Boolean.</returns>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("Add Idle callback in TimerTick.", AppsLogger.LogLevel.LOG_ERROR);
            // Same idle registration and direct-call fallback as in RenderListViews.
            if (AppController.AppInstant?.AddIdle(IdleEventDelegate) == false)
            {
                //directly called IdleCallbackFunction. later the UI maybe not correct!
                AppsLogger.Log("Error Add Idle function,  call Idle callback directly!!", AppsLogger.LogLevel.LOG_ERROR);
                IdleCallbackFunction();
            }

            // The timer is removed inside its own Tick handler, after the idle is queued.
            // Returning false also tells the NUI timer not to fire again.
            RemoveTimer();

            return false;
        }

        /// <summary>
        /// Hides the view.
        /// </summary>
        public void HideView()
        {
            // The two are hidden together, and BgLayout is touched only when the scroll view
            // exists.
            if (null != ContentScrollView)
            {
                ContentScrollView.Hide();

                if (null != BgLayout)
                {
                    BgLayout.Hide();
                }
            }
        }

        /// <summary>
        /// Shows the view.
        /// </summary>
        public void ShowView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != ContentScrollView)
            {
                ContentScrollView.Show();

                if (null != BgLayout)
                {
                    BgLayout.Show();
                }
            }
        }

        /// <summary>
        /// Destroys the view.
        /// </summary>
        /// <param name="viewInfo">The view information.</param>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // The timer goes first, so no tick can re-enter the draw loop while views are being
            // disposed.
            RemoveTimer();

            if (listHViewList != null)
            {
                // Each entry is cast to MainListBaseView and destroyed. RenderView never clears
                // this list, so this is the only place entries are removed.
                foreach (object obj in listHViewList)
                {
                    ((MainListBaseView)obj).DestroyView();
                }

                listHViewList.Clear();
            }

            if (null != ContentScrollView)
            {
                // The handler is removed before the scroll view is disposed.
                ContentScrollView.ScrollFinished -= OnScrollFinishedEvent;

                CommonFunctions.ComponentDispose(ContentScrollView);
                ContentScrollView = null;
            }

            // Disposed apart from the scroll view that holds it, then set to null. HideView,
            // ShowView and OnScrollFinishedEvent check it for null.
            CommonFunctions.ComponentDispose(BgLayout);
            BgLayout = null;
        }

        /// <summary>
        /// Called when [key event].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        /// <returns>System.Boolean.</returns>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Acts only on key-down. Up sets a top clipping offset of 3 units converted to pixels
            // by DisplayMetrics, Down sets it back to zero, and then the parent layout is
            // refreshed. Returning false leaves the key unconsumed, so the list still handles its
            // own navigation.
            if (Key.StateType.Down == e.Key.State)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    AppsLogger.Log("SetClippingOffsetThree  ", AppsLogger.LogLevel.LOG_ERROR);
                    ContentScrollView.ClippingOffset = new Extents(0, 0, (ushort)DisplayMetrics.Instance.UnitToPixel(3), 0);
                    CommonFunctions.UpdateLayout(parentLayout);
                }
                if (e.Key.KeyPressedName == "Down")
                {
                    AppsLogger.Log("SetClippingOffsetZero  ", AppsLogger.LogLevel.LOG_ERROR);
                    ContentScrollView.ClippingOffset = new Extents(0, 0, 0, 0);
                    CommonFunctions.UpdateLayout(parentLayout);
                }

            }
            return false;
        }

        /// <summary>
        /// Called when [wheel event handler].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The e.</param>
        /// <returns>System.Boolean.</returns>
        private bool OnWheelEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // On devices without wheel support, the event is ignored entirely.
            if (!CommonStatusFunction.IsWheelSupport())
            {
                AppsLogger.Log("Wheel event doesn't support.", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
            AppsLogger.Log("source :" + source?.ToString() + ",[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString() + ", e.Key.DeviceName : " + e.Key.DeviceName, AppsLogger.LogLevel.LOG_ERROR);

            // Only key-down from "detent_key_device" moves between lists. For such events the
            // method returns true even when no move happens (first or last list, hidden promoted
            // list, no bridge), while other keys return false.
            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                ListHEx curListHView = source as ListHEx;
                AppsLogger.Log("curListView : " + curListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);
                if (null == curListHView || null == ListHViewList)
                {
                    return false;
                }

                int listCnt = ListHViewList.Count;
                // The source list's MainListIndex is used as its position in ListHViewList, and
                // the move goes to the entry one before or one after it.
                int curFocusListIdx = curListHView.MainListIndex;

                AppsLogger.Log("listCnt :" + listCnt.ToString() + ",curFocusListIdx:" + curFocusListIdx.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (e.Key.KeyPressedName == "Left")
                {
                    AppsLogger.Log("move left ", AppsLogger.LogLevel.LOG_ERROR);
                    // At position 0 the left move does nothing.
                    if (curFocusListIdx == 0)
                    {
                        AppsLogger.Log("It's the first one", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                        curFocusListIdx--;

                        if (ListHViewList[curFocusListIdx] is MainListBaseView curListView && null != curListView.ListHView)
                        {
                            AppsLogger.Log("listView.ListHView.Name :" + curListView.ListHView.Name, AppsLogger.LogLevel.LOG_ERROR);
                            // The promoted list is hidden when there are no recommended apps.
                            // Focus then stays where it is and does not skip further back.
                            if ((curListView.ListHView.Name == "MainView.PromotedAppsList") && RecommendedAppsCollection.Instance.GetDataList().Count == 0)
                            {
                                AppsLogger.Log("promoted list has been hided, no need set focus on it.", AppsLogger.LogLevel.LOG_ERROR);
                            }
                            else
                            {
                                ListHBridge listHBridge = curListView.ListHView.GetBridge() as ListHBridge;
                                if (listHBridge != null)
                                {
                                    ContentScrollView.RequestChildOnScreen(curListView.ListHView, true);
                                    // Focus lands on the last item of the last group. A bridge
                                    // with 3 groups whose last group holds 4 items gives
                                    // ScrollTo(2, 3) and the same focus target.
                                    // RequestChildOnScreen first brings the list into the scroll
                                    // view's visible area.
                                    curListView.ListHView.ScrollTo(listHBridge.GetGroupCount() - 1, listHBridge.GetItemCount(listHBridge.GetGroupCount() - 1) - 1);
                                    StoreFocusController.SetListFocus(curListView.ListHView, listHBridge.GetGroupCount() - 1, listHBridge.GetItemCount(listHBridge.GetGroupCount() - 1) - 1);
                                }

                            }
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    AppsLogger.Log("move right ", AppsLogger.LogLevel.LOG_ERROR);
                    // On the last position nothing moves. Otherwise the next list is scrolled to
                    // group 0, item 0 and focused there.
                    if (curFocusListIdx == listCnt - 1)
                    {
                        AppsLogger.Log("It's the lasted one", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                        AppsLogger.Log("move to next list", AppsLogger.LogLevel.LOG_ERROR);
                        curFocusListIdx++;

                        if (ListHViewList[curFocusListIdx] is MainListBaseView curListView && null != curListView.ListHView)
                        {
                            ContentScrollView.RequestChildOnScreen(curListView.ListHView, true);
                            curListView.ListHView.ScrollTo(0, 0);
                            StoreFocusController.SetListFocus(curListView.ListHView, 0, 0);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called when [scroll wheel event handler].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The e.</param>
        /// <returns>System.Boolean.</returns>
        private bool OnScrollWheelEventHandler(object source, View.KeyEventArgs e)
        {
            if (!CommonStatusFunction.IsWheelSupport())
            {
                AppsLogger.Log("Wheel event doesn't support.", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }
            AppsLogger.Log("source :" + source?.ToString() + ",[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State.ToString() + ", e.Key.DeviceName : " + e.Key.DeviceName, AppsLogger.LogLevel.LOG_ERROR);

            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                // Same moves as OnWheelEventHandler, but the current list is found from the
                // focused widget instead of from the event source.
                FluxViewEx curFocusWgt = StoreFocusController.GetCurrentFocus();
                AppsLogger.Log("curFocusWgt :" + curFocusWgt?.FocusWidget?.Name, AppsLogger.LogLevel.LOG_ERROR);
                if (null == curFocusWgt || null == curFocusWgt.FocusWidget || null == ListHViewList)
                {
                    return false;
                }

                int listCnt = ListHViewList.Count;
                int curFocusListIdx = 0;

                for (int i = 0; i < listCnt; i++)
                {
                    MainListBaseView curListView = ListHViewList[i] as MainListBaseView;
                    AppsLogger.Log("listView.ListHView.Name :" + curListView?.ListHView?.Name, AppsLogger.LogLevel.LOG_ERROR);

                    // The part of the focused widget's name before the first comma is compared
                    // with each list name. If no list matches, curFocusListIdx stays 0, as if the
                    // first list had focus.
                    string[] subStrings = (curFocusWgt.FocusWidget.Name.Split(","));
                    AppsLogger.Log("sub[0] :" + subStrings[0], AppsLogger.LogLevel.LOG_ERROR);
                    if (null != curListView && null != curListView.ListHView && curListView.ListHView.Name.Equals(subStrings[0]))
                    {
                        curFocusListIdx = i;
                        break;
                    }
                }

                AppsLogger.Log("listCnt :" + listCnt.ToString() + ",curFocusListIdx:" + curFocusListIdx.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (e.Key.KeyPressedName == "Left")
                {
                    // At position 0 nothing moves. The hidden promoted list skip and the last-item
                    // focus work as in OnWheelEventHandler.
                    if (curFocusListIdx != 0)
                    {
                        curFocusListIdx--;

                        if (ListHViewList[curFocusListIdx] is MainListBaseView curListView && null != curListView.ListHView)
                        {
                            AppsLogger.Log("listView.ListHView.Name :" + curListView.ListHView.Name, AppsLogger.LogLevel.LOG_ERROR);
                            if ((curListView.ListHView.Name == "MainView.PromotedAppsList") && RecommendedAppsCollection.Instance.GetDataList().Count == 0)
                            {
                                AppsLogger.Log("promoted list has been hided, no need set focus on it.", AppsLogger.LogLevel.LOG_ERROR);
                            }
                            else
                            {
                                ListHBridge listHBridge = curListView.ListHView.GetBridge() as ListHBridge;
                                if (listHBridge != null)
                                {
                                    ContentScrollView.RequestChildOnScreen(curListView.ListHView, true);
                                    curListView.ListHView.ScrollTo(listHBridge.GetGroupCount() - 1, listHBridge.GetItemCount(listHBridge.GetGroupCount() - 1) - 1);
                                    StoreFocusController.SetListFocus(curListView.ListHView, listHBridge.GetGroupCount() - 1, listHBridge.GetItemCount(listHBridge.GetGroupCount() - 1) - 1);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Any detent key other than Left is treated here as a move to the next list.
                    if (curFocusListIdx == listCnt - 1)
                    {
                        AppsLogger.Log("It's the last one", AppsLogger.LogLevel.LOG_ERROR);
                    }
                    else
                    {
                        curFocusListIdx++;
                        if (ListHViewList[curFocusListIdx] is MainListBaseView curListView && null != curListView.ListHView)
                        {
                            ContentScrollView.RequestChildOnScreen(curListView.ListHView, true);
                            curListView.ListHView.ScrollTo(0, 0);
                            StoreFocusController.SetListFocus(curListView.ListHView, 0, 0);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles the <see cref="E:ScrollFinished" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnScrollFinishedEvent(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // After DestroyView has cleared BgLayout, no event is sent.
            if (null != BgLayout)
            {
                AppsLogger.Log("UnitPositionY = " + BgLayout.UnitPositionY.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // The check runs only when a scroll ends. A content top at or below y = 0 sends -1
                // with the event, and any upward offset, even one unit, sends 1.
                if (BgLayout.UnitPositionY >= 0)  //banner & ad is on UI, show bannerAD
                {
                    AppsLogger.Log("banner is in screen, ADView need show", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                }
                else
                {
                    AppsLogger.Log("banner is out of screen, ADView should not show", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", 1);
                }
            }
        }
    }
}
