using System;
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using View = Tizen.NUI.BaseComponents.View;
using Layout = Tizen.TV.FLUX.Component.Layout;
using ScrollView = Tizen.TV.FLUX.Component.ScrollView;

namespace Tizen.TV.Service.CommonStore
{
    using global::System.Text;

    /// <summary>
    /// Page object for one app's details. The BaseView lifecycle overrides (RenderView, ShowView,
    /// HideView, DestroyView) create the layout tree, fill it and tear it down. Sub-views and
    /// section layouts are created on the first show and reused with a new app id on later shows.
    /// </summary>
    public class DetailView : BaseView
    {
        /// <summary>
        /// Root taken from the navigation's ParentView in RenderView. DestroyView disposes it only
        /// when CommonStatusFunction.IsCommonDetail is set.
        /// </summary>
        private MainRoot detailRootLayout;
        /// <summary>
        /// Full-screen transparent layout attached to the root. It carries KeyEventHandler between
        /// ShowView and HideView, and on non-flip products it is also the parent of the section
        /// layouts.
        /// </summary>
        private Layout detailBgLayout;
        /// <summary>
        /// Section layouts are built lazily in RenderSeprateLayout and never rebuilt while
        /// non-null, so later shows reuse the same containers.
        /// </summary>
        private Layout InfoLayout;
        private Layout buttonLayout;
        private Layout descLayout;


        /// <summary>
        /// Most recent ViewInfo given to RenderView or ShowView. ShowView overwrites it even with
        /// null, and the focus, click and back handlers read currentViewInfo from it.
        /// </summary>
        private ViewInfo viewInfo;
        private DetailInfoView infoView;
        private DetailViewModel detailViewModel;
        private DetailButtonView buttonView;
        private DetailDescriptionView detailDescriptionView;
        private DetailListView listView;
        /// <summary>
        /// Vertical scroll container that hosts DetailListView. It is the only view wired to
        /// OnScrollWheelEvent, and that handler is detached before disposal in DestroyView.
        /// </summary>
        private ScrollView listScrollView;
        /// <summary>
        /// One-shot flag set by the back key or a mouse click while focus sits on the related list
        /// (the back key also sets it for a deeplink). The next ShowView consumes it and clears it.
        /// </summary>
        private bool isBackFromRelated = false;
        /// <summary>
        /// Flip-product wrapper pair: detailOpenView sits inside detailBgLayout, and
        /// detailOpenViewLayout sits inside detailOpenView with a fixed flip window size.
        /// </summary>
        private OpenView detailOpenView;
        private Layout detailOpenViewLayout;

        /// <summary>
        /// Container that all four section layouts are added to. It is detailOpenViewLayout on flip
        /// products and detailBgLayout otherwise, and RenderView must set it before any
        /// Render*Layout call.
        /// </summary>
        private Layout detailParentLayout;

        /// <summary>
        /// Read-only access to the app id this page currently shows.
        /// </summary>
        public string AppId
        {
            get { return appId; }
        }

        /// <summary>
        /// Starts empty and is set in ShowView. Event handlers compare payload app ids with it to
        /// ignore events about other apps.
        /// </summary>
        private string appId = "";

        /// <summary>
        /// ViewName is also the key passed to ViewModelContainer.GetViewModel, so it has to stay
        /// the same across instances to find the same view models.
        /// </summary>
        public DetailView()
        {
            ViewName = "DetailView";
        }

        /// <summary>
        /// Builds the background only when viewInfo is given. With a null viewInfo, detailBgLayout
        /// keeps whatever an earlier call built, and only the flip wrapper and parent choice run.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] RenderView!", AppsLogger.LogLevel.LOG_ERROR);
            if (viewInfo != null)
            {
                this.viewInfo = viewInfo;
                detailRootLayout = viewInfo.navigateViewInfo.ParentView as MainRoot;
                detailBgLayout = new Layout(LayoutTypes.Linear)
                {
                    BackgroundColor = Color.Transparent,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                        ExpandWidthToUIArea = true,
                        ItemGap = 0
                    },
                    Name = "DetailBgLayout"
                };
                // If ParentView is not a MainRoot, the cast yields null and the background is
                // built but not attached anywhere.
                detailRootLayout?.Add(detailBgLayout);
            }

            if (CommonStatusFunction.IsFlipProduct())
            {
                CreatedetailOpenView();
            }

            // This has to come after CreatedetailOpenView; otherwise detailOpenViewLayout would
            // still be null on flip products and the section layouts would have no parent.
            detailParentLayout = CommonStatusFunction.IsFlipProduct() ? detailOpenViewLayout : detailBgLayout;
        }

        /// <summary>
        /// Each piece is created only when missing, so repeated RenderView calls do not stack
        /// wrappers. The inner layout uses fixed resize policies with the flip window unit size
        /// instead of filling its parent.
        /// </summary>
        private void CreatedetailOpenView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == detailOpenView)
            {
                detailOpenView = new OpenView("C_OpenView_02")
                {
                    Name = "detailOpenView",
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent
                    }
                };
                detailBgLayout?.Add(detailOpenView);
            }

            if (null == detailOpenViewLayout)
            {
                detailOpenViewLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "detailopenViewLayout",
                    BackgroundColor = Color.Transparent,
                    UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP,
                        OSDDefines.WINDOW_SCREEN_APPS_H_FLIP),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.Fixed,
                        HeightResizePolicy = ResizePolicyTypes.Fixed
                    }
                };
                detailOpenView?.Add(detailOpenViewLayout);
            }
        }

        /// <summary>
        /// Resolves the app id, then registers the event handlers and the key handler. It then
        /// either triggers EVENT_SHOW_DETAIL synchronously when the view model already has valid
        /// data, or starts a fetch, and finally logs the KPI page entry.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("show detail view", AppsLogger.LogLevel.LOG_ERROR);
            if (detailBgLayout != null)
            {
                detailBgLayout.Show();
                detailRootLayout.CheckAngleChange();
            }

            // Stored even when null, so handlers running after this call see this call's
            // navigation info rather than an earlier one.
            this.viewInfo = viewInfo;
            // Hidden again in OnShowDetailView once content is built, or in HideView if the page
            // leaves first.
            LoadingView.Instance.ShowLoading();
            // The primary source is the AppID of the navigation parameter. If that AppsViewInfo
            // carries a null AppID, the AppID of currentViewInfo's parameter is used instead; for
            // example, null and then "X" gives appId "X". If the parameter is not an AppsViewInfo,
            // appId keeps its previous value.
            if (viewInfo != null && viewInfo.navigateViewInfo.Parameter != null)
            {
                if (viewInfo.navigateViewInfo.Parameter is AppsViewInfo tmp)
                {
                    appId = tmp.AppID;
                    AppsLogger.Log("this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                    if (tmp.AppID == null)
                    {
                        if (viewInfo.currentViewInfo?.Parameter is AppsViewInfo parameter && parameter.AppID != null)
                        {
                            appId = parameter.AppID;
                            AppsLogger.Log("isBackFrom Setting this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                }
            }

            AppsLogger.Log("isBackFromRelated:" + isBackFromRelated, AppsLogger.LogLevel.LOG_ERROR);
            // The flag is set by HandlerWhilePressXF86Back or OnPreButtonClick before leaving.
            // Coming back to this page, currentViewInfo's parameter overrides the app id chosen
            // above, but only when the recorded focus widget id is the related list or "deeplink".
            if (isBackFromRelated == true)
            {
                if (viewInfo != null && viewInfo.currentViewInfo != null && viewInfo.currentViewInfo.Parameter != null)
                {
                    AppsLogger.Log(
                        "isBackFromRelated viewInfo.currentViewInfo.focusWidgetID = " +
                        viewInfo.currentViewInfo.focusWidgetID, AppsLogger.LogLevel.LOG_ERROR);
                    if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList" ||
                        viewInfo.currentViewInfo.focusWidgetID == "deeplink")
                    {
                        if (viewInfo.currentViewInfo.Parameter is AppsViewInfo appsBeforeParameter &&
                            appsBeforeParameter.AppID != null)
                        {
                            appId = appsBeforeParameter.AppID;
                            AppsLogger.Log("isBackFromRelated this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                }

                // Cleared whether or not the override happened, so it affects only one return.
                isBackFromRelated = false;
            }

            // Registered before the model lookup, so the immediate Trigger below reaches
            // OnShowDetailView. It stays registered until HideView removes it.
            EventMediator.On("EVENT_SHOW_DETAIL", OnShowDetailView);

            if (detailBgLayout != null)
            {
                detailBgLayout.KeyEvent += KeyEventHandler;
            }

            // AddEventListener removes the same handlers first, so a second ShowView without
            // HideView does not register them twice.
            AddEventListener();
            AppsLogger.Log("old.appId:" + detailViewModel?.AppID + " ,new.appId:" + appId, AppsLogger.LogLevel.LOG_ERROR);
            // infoView is reused across app ids, so a progress bar left visible from another app
            // is hidden unless this app is still installing.
            if (WasWrapper.IsInstallingApp(appId) == false)
            {
                if (infoView?.InstallProgressBar != null)
                {
                    infoView.InstallProgressBar.Hide();
                }
            }

            // View models are looked up per ViewName and app id. DataValid decides whether to
            // render from cached data now or to fetch; on the fetch path the loading indicator
            // stays up.
            detailViewModel = ViewModelContainer.GetViewModel(ViewName, this, appId) as DetailViewModel;
            AppsLogger.Log("detailViewModel.DataValid = " + detailViewModel?.DataValid, AppsLogger.LogLevel.LOG_ERROR);
            if (detailViewModel != null && detailViewModel.DataValid)
            {
                EventMediator.Trigger("EVENT_SHOW_DETAIL");
            }
            else
            {
                AppsLogger.Log("[Perf][Appstore Detail Exclude] Start", AppsLogger.LogLevel.LOG_ERROR);
                RequestData(appId);
            }

            AppsLogger.Log("show detail view end", AppsLogger.LogLevel.LOG_ERROR);

            // KPI
            JsonData args = new JsonData();
            // appstatus_before records whether WasWrapper knows the app when the page opens.
            // UpdateKPIOption later records appstatus_after for the same page key, so the two can
            // be compared.
            args["appid"] = appId;
            args["appstatus_before"] = WasWrapper.GetAppInfo(appId) != null ? "true" : "false";
            AppsKPILogger.EnterPage("P03_DETAIL", args);
        }

        /// <summary>
        /// Reverses ShowView: logs KPI data, cancels the model's fetch, removes every handler
        /// ShowView added, hides the sub-views and the background, and clears the loading
        /// indicator. Sub-views are hidden rather than destroyed so the next ShowView can reuse
        /// them.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] HideView", AppsLogger.LogLevel.LOG_ERROR);

            // Runs first, while appId still names the page's app and the app's install state can
            // be read for appstatus_after.
            UpdateKPIOption();

            // Marked false here and set back to true only when OnShowDetailView finishes building
            // content.
            bContentExist = false;
            detailViewModel.CancelFetch();
            detailViewModel.RemoveEventListener();
            EventMediator.Remove("EVENT_SHOW_DETAIL", OnShowDetailView);
            RemoveEventListener();
            if (detailBgLayout != null)
            {
                detailBgLayout.KeyEvent -= KeyEventHandler;
            }

            infoView?.HideView(null);
            detailDescriptionView?.HideView(null);
            buttonView?.HideView(null);
            listView?.HideView(null);
            LoadingView.Instance.HideLoading();

            if (detailBgLayout != null)
            {
                detailBgLayout.Hide();
            }

            AppsLogger.Log("[DetailView] HideView End!", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Pausing and resuming only log. State is kept and restored through HideView and ShowView
        /// instead.
        /// </summary>
        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Full teardown runs only when a root was found in RenderView. It calls HideView first so
        /// handlers are gone before components are disposed. Sub-views are destroyed and nulled,
        /// then the scroll view, the flip wrappers and the parent layout are disposed, and the root
        /// last.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] DestroyView", AppsLogger.LogLevel.LOG_ERROR);
            if (detailRootLayout != null)
            {
                HideView(null);

                if (infoView != null)
                {
                    infoView.DestroyView();
                    infoView = null;
                }

                if (buttonView != null)
                {
                    buttonView.DestroyView(null);
                    buttonView = null;
                }

                if (detailDescriptionView != null)
                {
                    detailDescriptionView.DestroyView(null);
                    detailDescriptionView = null;
                }

                if (listView != null)
                {
                    listView.DestroyView(null);
                    listView = null;
                }

                if (null != listScrollView)
                {
                    // Detached before disposal so no wheel event reaches a handler whose list view
                    // has just been destroyed.
                    listScrollView.KeyEvent -= OnScrollWheelEvent;
                    CommonFunctions.ComponentDispose(listScrollView);
                    listScrollView = null;
                }

                if (null != detailOpenViewLayout)
                {
                    CommonFunctions.ComponentDispose(detailOpenViewLayout);
                    detailOpenViewLayout = null;
                }

                if (null != detailOpenView)
                {
                    CommonFunctions.ComponentDispose(detailOpenView);
                    detailOpenView = null;
                }

                if (null != detailParentLayout)
                {
                    CommonFunctions.ComponentDispose(detailParentLayout);
                    detailParentLayout = null;
                }

                // In common detail mode the root is disposed here too; otherwise the root is left
                // in place.
                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("Destroy RootLayout", AppsLogger.LogLevel.LOG_ERROR);
                    CommonFunctions.ComponentDispose(detailRootLayout);
                    detailRootLayout = null;
                }
            }
        }

        /// <summary>
        /// Asks the view model to fetch the app's data. Unless the app is a beta test app, it also
        /// writes the app id to the MEMORY_WAS_NOFITY_APPID vconf key.
        /// </summary>
        private void RequestData(string appId)
        {
            AppsLogger.Log("[DetailView] RequestData", AppsLogger.LogLevel.LOG_ERROR);
            detailViewModel.Fetch(appId);

            if (BetaTestDataManager.Instance.IsBetaTestApp(appId))
            {
                AppsLogger.Log("BetaTest app, no need set MEMORY_WAS_NOFITY_APPID", AppsLogger.LogLevel.LOG_ERROR);
            }
            else
            {
                VconfWrapper.SetString(CommonDefines.MEMORY_WAS_NOFITY_APPID, appId);
            }
        }

        /// <summary>
        /// Handler for EVENT_SHOW_DETAIL. Content is built first, because SetFocusByViewInfo and
        /// SetFocusRule need the sub-views and their buttons and lists to exist. The voice text is
        /// played only when TTS is on.
        /// </summary>
        private void OnShowDetailView(object o)
        {
            AppsLogger.Log("[DetailView] OnShowDetailView", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("[Perf][Appstore Detail Exclude] End", AppsLogger.LogLevel.LOG_ERROR);
            bContentExist = true;
            RenderSeprateLayout();
            SetFocusByViewInfo();
            SetFocusRule();
            LoadingView.Instance.HideLoading();

            VoiceGuideMgr.Instance.IsFirstEnterInfoDetail = true;
            if (DeviceInfo.Instance.TTSOn)
            {
                PlayVoiceText();
            }

            VoiceGuideMgr.Instance.IsBackIntoApps = true;
            AppsLogger.Log("[DetailView] OnShowDetailView End", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("[Perf][Appstore Detail Entering] End", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Layouts are created before sub-views because each Render*View hands its layout to the
        /// sub-view's RenderView. On later shows both steps reuse what exists, and the sub-views
        /// only get ShowView with the new app id. The root is relaid out last.
        /// </summary>
        private void RenderSeprateLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RenderInfoLayout();

            RenderButtonLayout();

            RenderDescLayout();

            RenderListLayout();

            RenderDetailInfo();
            RenderButtonView();
            RenderDescription();
            RenderListView();
            CommonFunctions.UpdateLayout(detailRootLayout, "");
        }

        /// <summary>
        /// Links focus across sections: down from the install button goes to the description's More
        /// button, and up from each screenshot item goes to the same More button. Only items in
        /// group 0 are touched, and items that GetLoadedItemView returns as null are skipped.
        /// </summary>
        private void SetFocusRule()
        {
            if (buttonView != null && null != buttonView.InstallButton && detailDescriptionView != null)
            {
                buttonView.InstallButton.DownFocusableView = detailDescriptionView.MoreButton;
            }

            if (listView != null && null != listView.ScreenshotList && detailDescriptionView != null)
            {
                // ChildCount is narrowed to a 16-bit value before driving the loop over group 0
                // item indexes.
                var count = Convert.ToInt16(listView.ScreenshotList.ChildCount);
                AppsLogger.Log("count = " + count, AppsLogger.LogLevel.LOG_ERROR);
                for (var i = 0; i < count; i++)
                {
                    var itemView = listView.ScreenshotList.GetLoadedItemView(0, i);
                    if (null != itemView)
                    {
                        AppsLogger.Log("itemView = " + itemView, AppsLogger.LogLevel.LOG_ERROR);
                        itemView.UpFocusableView = detailDescriptionView.MoreButton;
                    }
                }
            }
        }

        /// <summary>
        /// Vertical info section whose height is a weighted share of the parent, alongside the
        /// description and list sections. It is created once and added to detailParentLayout, so
        /// RenderView must have run.
        /// </summary>
        private void RenderInfoLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null == InfoLayout)
            {
                InfoLayout = new Layout(LayoutTypes.Vertical)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.Sharing,
                        Weight = OSDDefines.DETAIL_INFO_LAYOUT_HEIGHT_SHARED,
                        Rearrange = RearrangeRules.ResizeWidth,
                        Align = Aligns.HorizontalCenter,
                        Padding =
                        {
                            Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                            Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                            Top = OSDDefines.DETAIL_INFO_PADDING_TOP,
                            Bottom = OSDDefines.DETAIL_INFO_PADDING_BOTTOM
                        },
                        ItemGap = OSDDefines.DETAIL_INFO_ITEM_GAP
                    },
                    Name = "InfoLayout"
                };
                detailParentLayout.Add(InfoLayout);
            }
        }

        /// <summary>
        /// Horizontal button row with a fixed height. Its width may resize between the minimum and
        /// maximum unit sizes, and it is centered horizontally.
        /// </summary>
        private void RenderButtonLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null == buttonLayout)
            {
                buttonLayout = new Layout(LayoutTypes.Horizontal)
                {
                    UnitSizeWidth = OSDDefines.DETAIL_BUTTON_LAYOUT_MAX_WIDTH,
                    UnitSizeHeight = OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT,
                    MaximumUnitSize = new UnitSize(OSDDefines.DETAIL_BUTTON_LAYOUT_MAX_WIDTH,
                        OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT),
                    MinimumUnitSize = new UnitSize(OSDDefines.DETAIL_BUTTON_LAYOUT_MIN_WIDTH,
                        OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT),
                    LayoutParam =
                    {
                        Align = Aligns.CenterHorizontal,
                        Rearrange = RearrangeRules.ResizeWidth,
                        Padding =
                        {
                            Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                            Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                            Top = OSDDefines.DETAIL_BUTTON_PADDING_TOP,
                            Bottom = OSDDefines.DETAIL_BUTTON_PADDING_BOTTOM
                        },
                        ItemGap = OSDDefines.DETAIL_BUTTON_ITEM_GAP
                    },
                    Name = "ButtonLayout"
                };
                detailParentLayout.Add(buttonLayout);
            }
        }

        /// <summary>
        /// Description section, also sized by a weighted share of the parent's height, with no top
        /// padding.
        /// </summary>
        private void RenderDescLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null == descLayout)
            {
                descLayout = new Layout(LayoutTypes.Linear)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.Sharing,
                        Weight = OSDDefines.DETAIL_DESCRIPTION_MAIN_LAYOUT_HEIGHT_SHARED,
                        Rearrange = RearrangeRules.ResizeWidth,
                        Padding =
                        {
                            Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                            Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                            Bottom = OSDDefines.DETAIL_DESCRIPTION_PADDING_BOTTOM
                        }
                    },
                    Name = "DescLayout"
                };
                detailParentLayout.Add(descLayout);
            }
        }

        /// <summary>
        /// Vertical scroll section holding the lists. It is the last child added, and LowerToBottom
        /// moves it to the bottom of its siblings' order.
        /// </summary>
        private void RenderListLayout()
        {
            if (null == listScrollView)
            {
                listScrollView = new ScrollView("Vertical")
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.Sharing,
                        Weight = OSDDefines.DETAIL_LIST_SCROLL_VIEW_SHARED,
                        ExpandWidthToUIArea = true,
                    },
                    ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_210,
                    Name = "DetailScroll"
                };
                listScrollView.KeyEvent += OnScrollWheelEvent;
                detailParentLayout.Add(listScrollView);
                listScrollView.LowerToBottom();
            }
        }

        /// <summary>
        /// Restores a saved list focus when currentViewInfo's parameter names this same app with
        /// non-negative group and item indexes. For example, group 1, item 3 scrolls DetailList to
        /// (1,3), brings it on screen and focuses it. Otherwise both lists are reset to (0,0) and
        /// the install button gets focus.
        /// </summary>
        private void SetFocusByViewInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (viewInfo != null && viewInfo.currentViewInfo.Parameter != null)
            {
                if (viewInfo.currentViewInfo.Parameter is AppsViewInfo parameter && parameter.AppID != null &&
                    parameter.AppID == appId && parameter.FocusWidgetGroupIndex >= 0 &&
                    parameter.FocusWidgetItemIndex >= 0)
                {
                    AppsLogger.Log("FocusWidgetGroupIndex = " + parameter.FocusWidgetGroupIndex,
                        AppsLogger.LogLevel.LOG_ERROR);
                    AppsLogger.Log("FocusWidgetItemIndex = " + parameter.FocusWidgetItemIndex,
                        AppsLogger.LogLevel.LOG_ERROR);


                    if (listView != null)
                    {
                        listView?.DetailList?.ScrollTo(parameter.FocusWidgetGroupIndex,
                            parameter.FocusWidgetItemIndex);
                        listView.ScrollView?.RequestChildOnScreen(listView.DetailList);
                        StoreFocusController.SetListFocus(listView.DetailList, parameter.FocusWidgetGroupIndex,
                            parameter.FocusWidgetItemIndex);

                        AppsLogger.Log("Set focus to detail list item", AppsLogger.LogLevel.LOG_ERROR);
                        // Returning here skips the default install-button focus below. Without a
                        // listView, control falls through to that default.
                        return;
                    }
                }
            }

            if (buttonView != null && buttonView.InstallButton != null)
            {
                AppsLogger.Log("Set focus to InstallButton", AppsLogger.LogLevel.LOG_ERROR);
                listView?.DetailList?.ScrollTo(0, 0);
                listView?.ScreenshotList?.ScrollTo(0, 0);
                StoreFocusController.SetFocus(buttonView.InstallButton);
                listView?.ScrollView?.RequestChildOnScreen(listView.ScreenshotList);

                AppsLogger.Log("Set focus End", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Handler for EVENT_SET_DETAIL_DEFAULT_FOCUS. The payload is ignored, and nothing happens
        /// until the button view exists.
        /// </summary>
        private void SetDefaultFocus(object obj)
        {
            AppsLogger.Log("SetDefaultFocus to InstallButton", AppsLogger.LogLevel.LOG_ERROR);
            if (buttonView != null && buttonView.InstallButton != null)
            {
                StoreFocusController.SetFocus(buttonView.InstallButton);
                AppsLogger.Log("SetDefaultFocus End", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Builds one comma-joined TTS string in this order: title, category if non-empty, the star
        /// text with {0} replaced by the average grade, privilege text if any, the install button
        /// text, the button word, a disabled suffix, and the whole message. For example, title "A"
        /// with an empty category gives "A,&lt;stars&gt;,...". Any exception is logged and
        /// swallowed, so the page just stays silent.
        /// </summary>
        private void PlayVoiceText()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                var builder = new StringBuilder();
                builder.Append(detailViewModel.model.title);
                //Category
                var categoryVal = detailViewModel.model.category;
                if ((null != categoryVal) && (categoryVal.Length > 0))
                {
                    builder.Append(",").Append(categoryVal);
                }

                //content rating
                var contentVal = ConvertFunction.GetGradeAvg(detailViewModel.model);
                builder.Append(",").Append(StoreResources.GetText("COM_TV_SID_MIX_STARTS").Replace("{0}", contentVal.ToString()));


                var ratingVal = "";
                if (detailDescriptionView != null && detailDescriptionView.PrivilegeView != null)
                {
                    if (detailDescriptionView.PrivilegeView.Text?.Length > 0)
                    {
                        ratingVal = detailDescriptionView.PrivilegeView.Text;
                        builder.Append(",").Append(ratingVal);
                    }
                }

                // The disabled word is appended directly after the button word with no comma in
                // between.
                builder.Append(",").Append(buttonView.InstallButton?.Text).Append(",")
                    .Append(StoreResources.GetText("TV_SID_BUTTON"));

                if (buttonView.InstallButton != null && buttonView.InstallButton.Disabled)
                {
                    builder.Append(StoreResources.GetText("TV_SID_DISABLED"));
                }

                builder.Append(",").Append(CommonFunctions.GetWholeMsg());

                // The joined text is passed through CheckWholeMsgByte with the detail TTS offset
                // before speaking, and the returned text is what is voiced.
                var trimContent =
                    ConvertFunction.CheckWholeMsgByte(builder, OSDDefines.DETAIL_MORE_TTS_OFFSET);

                VoiceGuideMgr.Instance.VoiceGuide(trimContent, false);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Records the exit-side KPI options for the detail page: install state after the visit,
        /// caller id, and formatted used and available memory. Failures are only logged, so
        /// HideView continues regardless.
        /// </summary>
        public override void UpdateKPIOption()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

                // KPI
                JsonData data = new JsonData();
                data["appstatus_after"] = WasWrapper.GetAppInfo(appId) != null ? "true" : "false";
                data["caller"] = CommonFunctions.GetCallerID();
                data["usedmemory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());
                data["availablememory"] =
                    ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
                AppsKPILogger.SetPageOptionD("P03_DETAIL", data);
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Mouse-click handler. When the recorded focus widget is the related list, it marks the
        /// return so the next ShowView restores the app id. Unlike the back key, it does not check
        /// "deeplink".
        /// </summary>
        private void OnPreButtonClick(object para)
        {
            AppsLogger.Log("[OnPreButtonClick]viewInfo.currentViewInfo.focusWidgetID = " +
                           viewInfo.currentViewInfo.focusWidgetID, AppsLogger.LogLevel.LOG_ERROR);
            if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList")
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                isBackFromRelated = true;
            }
        }

        /// <summary>
        /// Acts only on key-down events from "detent_key_device" when wheel support is on. Right
        /// while focus is in the screen list moves to DetailList item (0,0); Left while focus is in
        /// the related list moves to ScreenshotList item (0,2). Every such detent down event
        /// returns true and is consumed, even when neither branch matched.
        /// </summary>
        private bool OnScrollWheelEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source + ",[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " +
                           e.Key.State + ", e.Key.DeviceName : " + e.Key.DeviceName, AppsLogger.LogLevel.LOG_ERROR);

            if (CommonStatusFunction.IsWheelSupport() == false)
            {
                AppsLogger.Log("Wheel event doesn't support.", AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }


            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                var curFocusWgt = StoreFocusController.GetCurrentFocus();

                if (curFocusWgt == null || curFocusWgt.FocusWidget == null)
                {
                    AppsLogger.Log("curFocusWgt is null", AppsLogger.LogLevel.LOG_ERROR);
                    return false;
                }

                var name = curFocusWgt?.FocusWidget?.Name;

                AppsLogger.Log("curFocusWgt :" + curFocusWgt?.FocusWidget?.Name, AppsLogger.LogLevel.LOG_ERROR);
                if (name.Contains("DetailView.ScreenList") && null != listView.DetailList &&
                    e.Key.KeyPressedName == "Right")
                {
                    listScrollView?.RequestChildOnScreen(listView.DetailList, true);
                    listView.DetailList.ScrollTo(0, 0);
                    StoreFocusController.SetListFocus(listView.DetailList, 0, 0);
                }

                if (name.Contains("DetailView.ReleatedList") && null != listView.ScreenshotList &&
                    e.Key.KeyPressedName == "Left")
                {
                    listScrollView?.RequestChildOnScreen(listView.ScreenshotList, true);
                    listView.ScreenshotList.ScrollTo(0, 2);
                    StoreFocusController.SetListFocus(listView.ScreenshotList, 0, 2);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles only key-down events. Back runs the back logic and is consumed. Arrow keys
        /// return false so normal focus navigation still handles them. Any other key goes to
        /// QuickKeyController with its timestamp and is consumed.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("[DetailView]  [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " +
                           e.Key.State + " [KeyTime] : " + e.Key.Time, AppsLogger.LogLevel.LOG_ERROR);
            if (e.Key.State == Key.StateType.Down)
            {
                var result = false;
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        HandlerWhilePressXF86Back();
                        result = true;
                        break;
                    case "Down":
                    case "Up":
                    case "Left":
                    case "Right":
                        result = false;
                        break;
                    default:
                        QuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                        result = true;
                        break;
                }

                return result;
            }

            return false;
        }

        /// <summary>
        /// Sets the return flag when leaving from the related list or a deeplink. It then goes back
        /// through the router when more than one entry is on its stack. Otherwise the exit depends
        /// on mode: common detail hides and returns, the SDK emulator destroys the page and exits,
        /// LFD models navigate to MainView under the root parent, and any other case triggers
        /// EVENT_HIDE_APP.
        /// </summary>
        private void HandlerWhilePressXF86Back()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (viewInfo != null)
            {
                AppsLogger.Log("viewInfo.currentViewInfo.focusWidgetID = " + viewInfo.currentViewInfo.focusWidgetID,
                    AppsLogger.LogLevel.LOG_ERROR);

                if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList" ||
                    viewInfo.currentViewInfo.focusWidgetID == "deeplink")
                {
                    AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                    isBackFromRelated = true;
                }
            }

            AppsLogger.Log("press return key", AppsLogger.LogLevel.LOG_ERROR);
            var stackCount = Router.GetInstance().GetListCount();
            AppsLogger.Log("stackCount :" + stackCount, AppsLogger.LogLevel.LOG_ERROR);
            if (stackCount > 1)
            {
                Router.GetInstance().Back();
            }
            else
            {
                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("CommonDetail.IsCommonDetail", AppsLogger.LogLevel.LOG_ERROR);
                    // HideView runs before ReturnFromDetail so this page's handlers are removed
                    // before control returns.
                    HideView();
                    CommonDetail.ReturnFromDetail(null);
                }
                else
                {
                    AppsLogger.Log("setting from deeplink exit:", AppsLogger.LogLevel.LOG_ERROR);
                    if (CommonStatusFunction.IsSDKEmulator())
                    {
                        // Destroyed before EVENT_EXIT_APP so every component is disposed ahead of
                        // the exit.
                        DestroyView();
                        EventMediator.Trigger("EVENT_EXIT_APP");
                    }
                    else if (CommonStatusFunction.IsLFDModel())
                    {
                        AppsLogger.Log("back from deeplink,  return to MainView", AppsLogger.LogLevel.LOG_ERROR);
                        var navigateViewInfo = new ViewInfo
                        {
                            navigateViewInfo = {ParentView = (Layout) CommonFunctions.GetRootParent()}
                        };
                        Router.GetInstance().Navigate("MainView", navigateViewInfo);
                    }
                    else
                    {
                        AppsLogger.Log("back from deeplink,  return to Apps Tab", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_HIDE_APP");
                    }
                }
            }
        }

        /// <summary>
        /// The first call creates the info sub-view inside InfoLayout. Later calls only show it
        /// with the current app id, so one instance serves successive apps.
        /// </summary>
        private void RenderDetailInfo()
        {
            AppsLogger.Log("start render detailInfo view", AppsLogger.LogLevel.LOG_ERROR);

            if (infoView == null)
            {
                infoView = new DetailInfoView();
                infoView.RenderView(InfoLayout, appId);
            }
            else
            {
                infoView.ShowView(appId);
            }
            AppsLogger.Log("End render detailInfo view", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Same create-once pattern for the button row. The install and rating buttons used
        /// elsewhere come from this sub-view.
        /// </summary>
        private void RenderButtonView()
        {
            AppsLogger.Log("Render button view start", AppsLogger.LogLevel.LOG_ERROR);

            if (buttonView == null)
            {
                buttonView = new DetailButtonView();
                buttonView.RenderView(buttonLayout, appId);
            }
            else
            {
                buttonView.ShowView(appId);
            }

            AppsLogger.Log("Render button view end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Same create-once pattern for the description. Its MoreButton is the focus target wired
        /// in SetFocusRule.
        /// </summary>
        private void RenderDescription()
        {
            AppsLogger.Log("RenderDescription start", AppsLogger.LogLevel.LOG_ERROR);
            if (detailDescriptionView == null)
            {
                detailDescriptionView = new DetailDescriptionView();
                detailDescriptionView.RenderView(descLayout, appId);
            }
            else
            {
                detailDescriptionView.ShowView(appId);
            }

            AppsLogger.Log("RenderDescription end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// The list sub-view is hosted directly in listScrollView rather than a Layout. Its
        /// DetailList and ScreenshotList drive focus restore and the wheel jumps.
        /// </summary>
        private void RenderListView()
        {
            AppsLogger.Log("RenderListView start ", AppsLogger.LogLevel.LOG_ERROR);

            if (listView == null)
            {
                listView = new DetailListView();
                listView.RenderView(listScrollView, appId);
            }
            else
            {
                listView.ShowView(appId);
            }

            AppsLogger.Log("RenderListView End ", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Every download, install and uninstall event shares OnInstallEvent, which dispatches on
        /// the eventType field inside the payload rather than on the event name.
        /// </summary>
        private void AddEventListener()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            RemoveEventListener();
            EventMediator.On("EVENT_SYNC_RATTING_STATE", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_START", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_PROGRESS", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_CANCELED", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_FAILED", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_SUCCESS", OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_PROGRESS", OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_SUCCESS", OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_FAILED", OnInstallEvent);
            EventMediator.On("EVENT_UNINSTALL_START", OnInstallEvent);
            EventMediator.On("EVENT_UNINSTALL_SUCCESS", OnInstallEvent);
            EventMediator.On("EVENT_APP_NUMBER_CHANGE",
                OnAppNumChanged); //As Detail need to update info about version and size, so must update when we add / remove apps
            EventMediator.On("EVENT_ON_ACTIVE", OnActive);
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
            EventMediator.On("EVENT_ENLARGE_CHANGE", OnEnlargeChanged);
            EventMediator.On("EVENT_SET_DETAIL_DEFAULT_FOCUS", SetDefaultFocus);
            EventMediator.On("EVENT_MOUSE_CLICK", OnPreButtonClick);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.On("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
        }

        /// <summary>
        /// Must mirror AddEventListener exactly. Any handler added there but not removed here keeps
        /// firing after HideView, against sub-views that may be hidden or destroyed.
        /// </summary>
        private void RemoveEventListener()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Remove("EVENT_SYNC_RATTING_STATE", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_START", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_PROGRESS", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_CANCELED", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_FAILED", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_SUCCESS", OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_PROGRESS", OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_SUCCESS", OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_FAILED", OnInstallEvent);
            EventMediator.Remove("EVENT_UNINSTALL_START", OnInstallEvent);
            EventMediator.Remove("EVENT_UNINSTALL_SUCCESS", OnInstallEvent);

            EventMediator.Remove("EVENT_APP_NUMBER_CHANGE",
                OnAppNumChanged); //As Detail need to update info about version and size, so must update when we add / remove apps
            EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.Remove("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
            EventMediator.Remove("EVENT_ENLARGE_CHANGE", OnEnlargeChanged);
            EventMediator.Remove("EVENT_SET_DETAIL_DEFAULT_FOCUS", SetDefaultFocus);
            EventMediator.Remove("EVENT_MOUSE_CLICK", OnPreButtonClick);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.Remove("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
        }

        private void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }

        /// <summary>
        /// Re-lays out the description's line view when the enlarge setting changes. The payload is
        /// cast to bool only for the log line.
        /// </summary>
        private void OnEnlargeChanged(object obj)
        {
            AppsLogger.Log("OnEnlargeChanged:" + (bool) obj, AppsLogger.LogLevel.LOG_ERROR);
            detailDescriptionView?.UpdateLineView();
        }

        /// <summary>
        /// The payload must be a List&lt;ChangeItem&gt;; a null or other payload is logged and
        /// ignored. The first entry matching appId refreshes the rating and all buttons, and also
        /// the USB description unless the app is paused. Later entries are skipped by the break.
        /// </summary>
        private void OnAppNumChanged(object obj)
        {
            AppsLogger.Log("OnAppNumChanged", AppsLogger.LogLevel.LOG_ERROR);
            if (obj == null)
            {
                AppsLogger.Log("obj is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            var changeItemList = obj as List<ChangeItem>;

            if (changeItemList == null)
            {
                AppsLogger.Log("changeItemList is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            foreach (var change in changeItemList)
            {
                AppsLogger.Log("this.appId:" + appId + " change.appId:" + change.appId, AppsLogger.LogLevel.LOG_ERROR);
                if (appId == change.appId && buttonView != null)
                {
                    AppsLogger.Log("Update button view", AppsLogger.LogLevel.LOG_ERROR);
                    detailViewModel.UpdateRating();

                    if (buttonView != null)
                    {
                        buttonView.UpdateAllButton(appId);
                    }

                    if (detailDescriptionView != null)
                    {
                        AppsLogger.Log(
                            "update description of version and install information", AppsLogger.LogLevel.LOG_ERROR);
                        var currentAppState = AppController.GetAppState();
                        if (currentAppState != AppController.AppState.Stat_Pause)
                        {
                            detailDescriptionView.UpdateDescriptionForUSB();
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Ignores payloads without a matching appID, or that arrive before the button view exists.
        /// Progress comes from the app model and is shown only in the range above -1 up to 100; for
        /// example, 45 sets the bar to 45 with text "45", while -1 leaves the bar unchanged.
        /// </summary>
        private void OnInstallEvent(object obj)
        {
            AppsLogger.I(" ");
            var data = obj as JsonData;
            if (data == null || (string) data["appID"] != appId || buttonView == null)
            {
                AppsLogger.Log("data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            var progress = AppModelContainer.GetAppModel(detailViewModel.model.id).InstallProgress;
            if (infoView != null && infoView.InstallProgressBar != null && progress > -1 && progress <= 100)
            {
                infoView.InstallProgressBar.CurrentValue = progress;
                infoView.InstallProgressBar.CurrentValueText = progress.ToString();
                infoView.InstallProgressBar.Show();
            }

            // EVENT_DOWNLOAD_PROGRESS and EVENT_UNINSTALL_SUCCESS have no case here, so for them
            // only the progress bar update above applies.
            switch ((string) data["eventType"])
            {
                case "EVENT_DOWNLOAD_START":
                    AppsLogger.Log(" EVENT_DOWNLOAD_START data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                    buttonView.UpdateAllButton(appId);
                    break;

                case "EVENT_INSTALL_SUCCESS":
                    AppsLogger.Log("EVENT_INSTALL_SUCCESS data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                    // After a successful install the privilege text and progress bar are hidden
                    // and the size text and line view are refreshed. The spoken completion message
                    // plays only when the install button has focus and TTS is on.
                    detailDescriptionView.PrivilegeView?.Hide();
                    infoView?.InstallProgressBar?.Hide();
                    detailViewModel.UpdateDetailAppSizeText(null);
                    detailDescriptionView.UpdateLineView();
                    if (StoreFocusController.GetFocus()?.Name == "DetailView.Install" && DeviceInfo.Instance.TTSOn)
                    {
                        var builder = new StringBuilder(StoreResources.GetText("COM_SID_INSTALL"));

                        VoiceGuideMgr.Instance.VoiceGuide(
                            builder.Append(StoreResources.GetText("TV_SID_MIX_COMPLETE").Replace("{0}", " "))
                                .Append(",").Append(StoreResources.GetText("COM_TV_OPEN_M_START_KR_RUN")).Append(", ")
                                .Append(StoreResources.GetText("TV_SID_BUTTON")).ToString(), false);
                    }

                    buttonView.UpdateAllButton(appId);
                    break;

                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_INSTALL_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                    AppsLogger.Log(
                        "EVENT_DOWNLOAD_FAILED,EVENT_INSTALL_FAILED,EVENT_DOWNLOAD_CANCELEDdata = " + data,
                        AppsLogger.LogLevel.LOG_ERROR);
                    buttonView.UpdateAllButton(appId);
                    infoView?.InstallProgressBar?.Hide();
                    break;

                case "EVENT_DOWNLOAD_SUCCESS":
                    AppsLogger.Log("EVENT_DOWNLOAD_SUCCESS data = " + data, AppsLogger.LogLevel.LOG_ERROR);
                    buttonView.UpdateAllButton(appId);
                    break;

                case "EVENT_UNINSTALL_START":
                    AppsLogger.Log("EVENT_UNINSTALL_STARTdata = " + data, AppsLogger.LogLevel.LOG_ERROR);
                    buttonView.UpdateAllButton(appId);
                    detailDescriptionView.PrivilegeView?.Show();
                    break;

                // Disables the install button while installation is in progress so it cannot be
                // pressed.
                case "EVENT_INSTALL_PROGRESS":

                    if (buttonView.InstallButton != null)
                    {
                        buttonView.InstallButton.Disabled = true;
                    }

                    break;

                // starNum is parsed with the invariant culture and stored back as a string; for
                // example, "4" becomes 4 and then "4" in userRating. A non-integer value makes
                // int.Parse throw.
                case "EVENT_SYNC_RATTING_STATE":
                    AppsLogger.I("EVENT_SYNC_RATTING_STATE  data = " + data);
                    if (buttonView != null && buttonView.RatingButton != null)
                    {
                        var count = int.Parse(data["starNum"].ToString(),
                            global::System.Globalization.CultureInfo.InvariantCulture);
                        detailViewModel.model.userRating = count.ToString();
                    }

                    break;
            }
        }

        /// <summary>
        /// After an app sync, every button is redrawn for the current app id, since install states
        /// may have changed.
        /// </summary>
        private void OnAppSyncFinished(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            buttonView?.UpdateAllButton(appId);
        }

        /// <summary>
        /// Shows the loading indicator on activation only while the view model still lacks valid
        /// data. OnShowDetailView hides it again.
        /// </summary>
        private void NeedShowLoadingOnActive(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (detailViewModel != null)
            {
                AppsLogger.Log("detailViewModel.DataValid : " + detailViewModel.DataValid.ToString(),
                    AppsLogger.LogLevel.LOG_ERROR);
                if (!detailViewModel.DataValid)
                {
                    LoadingView.Instance.ShowLoading();
                }
            }
        }

        /// <summary>
        /// On activation the buttons are refreshed and the info sub-view's progress is hidden,
        /// whatever happened while the page was inactive.
        /// </summary>
        private void OnActive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (buttonView != null)
            {
                buttonView.UpdateAllButton(appId);
            }

            if (infoView != null)
            {
                infoView.HideProgress();
            }
        }

        /// <summary>
        /// Deactivation only logs, and no state changes here.
        /// </summary>
        private void OnDeactive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }
    }
}
