/*
 * Builds and runs the banner strip at the top of the main store screen. RenderBGView must run
 * first: it keeps the parent layout and adds a transparent background layout whose height depends
 * on the screen type, with a static default image on wide-screen or LFD models. RenderView then
 * subscribes to mediator events and, on all other models, creates the ad view inside that layout.
 * Mediator events resume, pause, rotate, change the viewability of or tear down the ad view. A
 * Return key on the background layout either lets the ad view handle the click or opens the group
 * view.
 */
using System;


using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.AdViewBridge;

namespace Tizen.TV.Service.CommonStore
{
    using Log = global::AppsLogger;
    using SAF = Tizen.TV.Service.Flux.SAF;
    internal class MainBannerView
    {
        /// <summary>
        /// Background layout built by RenderBGLayout. It hosts either the ad view or the default
        /// image, and DestroyView sets it to null.
        /// </summary>
        public Tizen.TV.FLUX.Component.Layout BgLayout;
        public bool BStartCreatedBanner;
        public AdView BannerView;

        private Tizen.TV.FLUX.Component.Layout parentLayout = null;
        /// <summary>
        /// Campaign count last reported by the ad view, sent as ad_sum in the click KPI log. It
        /// stays 0 until the first campaign event arrives.
        /// </summary>
        private int bannerItemCount = 0;
        /// <summary>
        /// Static image, created only on wide-screen or LFD models, where no ad view is built.
        /// </summary>
        private ImageBox bannerImageDefault = null;

        public MainBannerView() : base()
        {
        }

        /// <summary>
        /// With a null parent nothing happens, and any previously stored parent and layout stay as
        /// they were.
        /// </summary>
        public void RenderBGView(Tizen.TV.FLUX.Component.Layout ParentLayout = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null!= ParentLayout)
            {
                parentLayout = ParentLayout;
                RenderBGLayout();
            }
        }

        /// <summary>
        /// Does nothing unless RenderBGView has stored a parent. The ad view is created only on
        /// models that are neither wide-screen nor LFD, the same models where RenderBGLayout adds
        /// no default image.
        /// </summary>
        public void RenderView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != parentLayout)
            {
                AddEventListener();

                if (!CommonStatusFunction.IsWideScreen() && !CommonStatusFunction.IsLFDModel())
                {
                    RenderBanner();
                }

                CommonFunctions.UpdateLayout(BgLayout, "");
            }
        }

        private void AddEventListener()
        {
            // Clearing the same five handlers first keeps a repeated RenderView call from
            // registering them a second time.
            RemoveEventListener();

            SAF.EventMediator.On("EVENT_ON_ACTIVE", OnActive);
            SAF.EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            SAF.EventMediator.On("EVENT_EXIT_AD_VIEW", DestroyView);
            SAF.EventMediator.On("EVENT_UPDATE_AD_VIEWABLE", UpdateADViewViewable);
            SAF.EventMediator.On("EVENT_ROTATION_CHANGED", RotateChangeEvent);
        }

        private void RemoveEventListener()
        {
            SAF.EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
            SAF.EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            SAF.EventMediator.Remove("EVENT_EXIT_AD_VIEW", DestroyView);
            SAF.EventMediator.Remove("EVENT_UPDATE_AD_VIEWABLE", UpdateADViewViewable);
            SAF.EventMediator.Remove("EVENT_ROTATION_CHANGED", RotateChangeEvent);
        }

        /// <summary>
        /// The layout is refreshed before the rotation payload is passed unchanged to the ad view.
        /// A null payload or a missing ad view skips both steps.
        /// </summary>
        public void RotateChangeEvent(object obj)
        {
            if (null == this.BannerView || null == obj)
            {
                Log.Log("bannerView == null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            CommonFunctions.UpdateLayout(BgLayout,"");
             BannerView.SetAngleState(obj);

            Log.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Teardown runs only when an ad view exists, so on wide-screen or LFD models the layout
        /// and default image are left in place. Exceptions are logged and swallowed, which can
        /// leave the fields partly reset.
        /// </summary>
        public void DestroyView(Object obj)
        {
            try
            {
                Log.Log("DestroyView In", AppsLogger.LogLevel.LOG_ERROR);

                if (null != BannerView)
                {
                    // The campaign handler is detached before Dispose, so the disposed ad view no
                    // longer calls back into this object.
                    BannerView.AdCampaignChangedEvent -= OnAdCampaignChangedEvent;

                    BannerView.Dispose();

                    Log.Log("BannerView.Dispose", AppsLogger.LogLevel.LOG_ERROR);
                    BannerView = null;

                    if (null != BgLayout)
                    {
                        if (null != bannerImageDefault)
                        {
                            CommonFunctions.ComponentDispose(bannerImageDefault);
                        }

                        // The key handler is detached before the layout is disposed.
                        BgLayout.KeyEvent -= OnKeyEvent;

                        CommonFunctions.ComponentDispose(BgLayout);
                        BgLayout = null;
                    }
                }
                Log.Log("DestroyView End", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception ex)
            {
                Log.Log("BannerView DestroyView exception : " +ex.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        private void RenderBGLayout()
        {
            Log.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // The linear layout fills the parent's width, and its height is chosen per model
            // below.
            BgLayout = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.LINEARLAYOUT);
            BgLayout.BackgroundColor = Color.Transparent;
            BgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            Log.Log("IsSeroMode = " + DeviceInfo.Instance.IsSeroMode, AppsLogger.LogLevel.LOG_ERROR);

            // Wide-screen and LFD models get a fixed LFD height, side padding and the static image
            // in place of an ad.
            if (CommonStatusFunction.IsWideScreen() || CommonStatusFunction.IsLFDModel())
            {
                BgLayout.UnitSizeHeight = OSDDefines.MAIN_BANNER_LFD_HEIGHT;
                BgLayout.LayoutParam.Padding.Left = BgLayout.LayoutParam.Padding.Right = OSDDefines.COMMON_PADDING_LEFT;

                RenderBannerImage();
            }
            else
            {
                // Sero mode uses its own banner height on the remaining models.
                BgLayout.UnitSizeHeight = DeviceInfo.Instance.IsSeroMode? OSDDefines.MAIN_BANNER_HEIGHT_SERO : OSDDefines.MAIN_BANNER_HEIGHT;
            }
            BgLayout.LayoutParam.Align = Aligns.TOP;
            BgLayout.Focusable = false;
            BgLayout.KeyEvent += OnKeyEvent;
            BgLayout.Name = "BannerBgLayout";

            BgLayout.UpdateLayout();

            parentLayout.Add(BgLayout);
        }

        private void RenderBannerImage()
        {
            Log.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The image is built only once, so later calls keep the existing one.
            if(null== bannerImageDefault)
            {
                bannerImageDefault = new ImageBox("C_ImageBox_01");

                // Wide-screen is checked first, so a device that is both wide-screen and LFD gets
                // the PNG rather than the SVG.
                if (CommonStatusFunction.IsWideScreen())
                {
                    bannerImageDefault.ResourceUrl = ResourceManager.GetImagePath() + "store_img_bigbanner_default_01.png";
                }
                else if (CommonStatusFunction.IsLFDModel())
                {
                    bannerImageDefault.ResourceUrl = "";  //tip: we should reload image.
                    bannerImageDefault.ResourceUrl = ResourceManager.GetImagePath() + "banner_default.svg";
                }

                bannerImageDefault.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                bannerImageDefault.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

                bannerImageDefault.Name = "BannerImageDefault";
                // The image is attached only if BgLayout exists. From RenderBGLayout it always
                // does, because BgLayout is assigned before this call.
                BgLayout?.Add(bannerImageDefault);
            }
        }

        private void RenderBanner()
        {
            Log.Log("RenderBanner", AppsLogger.LogLevel.LOG_ERROR);

            // A second RenderView call reuses the existing ad view instead of creating another.
            if (null == BannerView)
            {
                string defaultImgPath = ResourceManager.GetImagePath() + "store_img_bigbanner_default_01.png";
                // The ad view is placed in BgLayout with the request ID and the default banner
                // image path.
                BannerView = AdViewFactory.CreateAdView(BgLayout, AdWrapper.REQUEST_PID, defaultImgPath);

                BannerView.SetVoiceGuideText(StoreResources.GetText("COM_DID_LFD_ADVERTISEMENT"));
                // Campaign updates keep bannerItemCount current for the click KPI log.
                BannerView.AdCampaignChangedEvent += OnAdCampaignChangedEvent;

                BannerView.Show();
            }

            Log.Log("RenderBanner End", AppsLogger.LogLevel.LOG_ERROR);
        }

        private void OnAdCampaignChangedEvent(object sender, AdView.CampaignChangedEventArgs e)
        {
            Log.Log("banner item Count :" + e.Count, AppsLogger.LogLevel.LOG_ERROR);
            bannerItemCount = e.Count;
        }

        /// <summary>
        /// Return triggers the press only on key-down. Down is checked in any key state, so both
        /// press and release set the voice-guide flag. Returning false leaves the event unconsumed.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.Log("Banner KeyName = " + e.Key.KeyPressedName, AppsLogger.LogLevel.LOG_ERROR);
                if (e.Key.KeyPressedName == "Return")
                {
                    OnBannerItemPressed();
                }
            }

            if (e.Key.KeyPressedName == "Down")
            {
                Log.Log("Banner KeyName = " + e.Key.KeyPressedName, AppsLogger.LogLevel.LOG_ERROR);
                VoiceGuideMgr.Instance.IsBackIntoApps = true;
            }
            
            return false;
        }

        /// <summary>
        /// Retail mode or a failed network check ends the method before any click or KPI log. The
        /// KPI entry is then written whatever the click result. When there is no ad view or Click
        /// returns false, the method navigates to MainGroupView instead.
        /// </summary>
        private void OnBannerItemPressed()
        {
            Log.Log("OnBannerItemPressed", AppsLogger.LogLevel.LOG_ERROR);

            if(CommonStatusFunction.IsRetailMode())
            {
                return;
            }

            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true))
            {
                return;
            }

            bool ret = false;

            if (null != BannerView)
            {
                ret = BannerView.Click();
            }

            Log.Log("Banner click result = " + ret, AppsLogger.LogLevel.LOG_ERROR);

            LitJson.JsonData data = new LitJson.JsonData();

            // For example, a last campaign event with Count 3 gives "3", and "0" is sent if no
            // campaign event has come in yet.
            data["ad_sum"] = bannerItemCount.ToString();

            AppsKPILogger.AddEventLog("BIGBANNERCLICK", data);

            if (!ret)
            {
                Log.Log("Deeplink to group tile view.", AppsLogger.LogLevel.LOG_ERROR);

                SAF.ViewInfo viewInfo = new SAF.ViewInfo();
                // The current view's parameter records the focused widget, and the target view
                // receives the default ID as its app ID.
                viewInfo.navigateViewInfo.ParentView = (Tizen.TV.FLUX.Component.Layout)CommonFunctions.GetRootParent();
                viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

                AppsViewInfo BannerViewInfo = new AppsViewInfo();
                BannerViewInfo.FocusWidget = StoreFocusController.GetFocus();

                AppsViewInfo BannerItemInfo = new AppsViewInfo();
                BannerItemInfo.AppID = AdWrapper.PiaDefaultID;

                viewInfo.currentViewInfo.Parameter = BannerViewInfo;
                viewInfo.navigateViewInfo.Parameter = BannerItemInfo;

                SAF.Router.GetInstance().Navigate("MainGroupView", viewInfo, null, null);
            }
                
        }

        /// <summary>
        /// Activation and deactivation map to the Running and Pause states. Without an ad view,
        /// nothing happens.
        /// </summary>
        private void OnActive(Object obj)
        {
            Log.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != BannerView)
            {
                BannerView.SetViewState(AdViewState.Running);
            }
        }

        private void OnDeactive(Object obj)
        {
            Log.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != BannerView)
            {
                BannerView.SetViewState(AdViewState.Pause);
            }
        }

        /// <summary>
        /// Show and Hide do nothing when no ad view exists.
        /// </summary>
        public void ShowADView()
        {
            Log.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != BannerView)
            {
                BannerView.Show();
            }
        }

        public void HideADView()
        {
            Log.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != BannerView)
            {
                BannerView.Hide();
            }
        }

        /// <summary>
        /// obj must be a boxed int, or the cast throws InvalidCastException. The values -1, 0 and 1
        /// map to Viewable, PartialViewable and Unviewable, and any other value leaves the state
        /// unchanged. For example, 0 sets PartialViewable.
        /// </summary>
        public void UpdateADViewViewable(Object obj)
        {
            if (null == BannerView)
            {
                Log.Log("bannerView == null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            int state = (int)obj;
            Log.Log("state = " + state, AppsLogger.LogLevel.LOG_ERROR);

            if (state == -1)
            {
                BannerView.SetViewState(AdViewState.Viewable);
            }
            else if (state == 0)
            {
                BannerView.SetViewState(AdViewState.PartialViewable);
            }
            else if (state == 1)
            {
                BannerView.SetViewState(AdViewState.Unviewable);
            }
        }
    }
}
