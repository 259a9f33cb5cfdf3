/*
 * Shows a modal popup over a dimmed screen and tears it down again; subclasses supply the buttons,
 * content, focus rules and timer behaviour. ShowView reads a BasePopupPara from the navigation
 * info, dims the screen, raises the popup layer and builds a full-screen transparent background.
 * It then picks a popup template and title by popup type and calls the virtual render and focus
 * hooks. An auto-hide timer starts for every type except LockAppsPinPopup, and focus changes and
 * key releases restart it. HideView undoes the show and returns focus to the saved widget, while
 * DestroyView disposes the background, so ShowView must run before either.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using LitJson;
namespace Tizen.TV.Service.CommonStore
{
    internal class BasePopupView: IBaseView
    {
        /// <summary>
        /// Settings passed as the navigation Parameter: size in popup units, which template and
        /// title to use, an optional model and extra parameter, and the view whose focus widget
        /// gets focus back on hide. The defaults are 120 by 100 with type NONE.
        /// </summary>
        public class BasePopupPara
        {
            public BasePopupPara()
            {
                Width = 120;
                Height = 100;
                Type = CommonDefines.PopupType.NONE;
                Model = null;
                LastFocusV = null;
                Param = null;
            }
            public int Width { set; get; }
            public int Height { set; get; }
            public CommonDefines.PopupType Type { set; get; }
            public Object Model { set; get; }
            public FluxViewEx LastFocusV { set; get; }
            public Object Param { set; get; }
        }



        /// <summary>
        /// Created anew on each ShowView and added to the popup parent; it holds basePopup.
        /// HideView only hides it, and DestroyView disposes it.
        /// </summary>
        public Layout baseBgView;

        /// <summary>
        /// Set by RenderView or ShowView. A later ShowView without a Parameter keeps the previous
        /// value; HideView and the focus handlers dereference it.
        /// </summary>
        protected BasePopupPara para = null;
        /// <summary>
        /// Auto-hide countdown whose Tick runs TimerTick; a NUI timer keeps ticking only while its
        /// handler returns true.
        /// </summary>
        protected Timer timer = null;
        protected PopupBase basePopup = null;
        protected string ViewName = "basePopup";

        /// <summary>
        /// True from the end of ShowView until HideView.
        /// </summary>
        protected bool isFirstEntered = false;

        /// <summary>
        /// One-second timer, independent of the auto-hide timer; only RemoveScrollTimer stops it.
        /// </summary>
        private Timer scrollTimer = null;

        private FluxView ParentView = null;

        public BasePopupView()
        {
        }

        /// <summary>
        /// Both sizes read para directly, so para must be set before they are used.
        /// </summary>
        public float Width
        {
            get
            {
                return this.para.Width;
            }
        }

        public float Height
        {
            get
            {
                return this.para.Height;
            }
        }
        
        /// <summary>
        /// Only captures the parent view and parameters; nothing is drawn until ShowView.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if(viewInfo != null && viewInfo.navigateViewInfo.Parameter != null)
            {
                ParentView = viewInfo.navigateViewInfo.ParentView;
                para = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }
        }

        public virtual void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("BasePopupView", AppsLogger.LogLevel.LOG_ERROR);
            //init parameter
            if(viewInfo != null && viewInfo.navigateViewInfo.Parameter != null)
            {
                ParentView = viewInfo.navigateViewInfo.ParentView;
                para = viewInfo.navigateViewInfo.Parameter as BasePopupPara;
            }
            // Without parameters nothing is built and no timer starts, so baseBgView stays as it
            // was.
            if(para == null)
            {
                AppsLogger.Log("Wrong para!!!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            AppsLogger.Log("para:" + para.ToString() + ",width: " + para.Width.ToString()+",height:" + para.Height.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // The dim goes up first and the popup layer is raised after it, so the popup sits
            // above the dim.
            DimView.Instance.RenderDim(CommonDefines.DimType.eDimPopup);
            CommonFunctions.GetPopupParent().RaiseToTop();

            // The background must exist first because RenderBasePopup adds the popup into it.
            RenderBaseBgView();
            RenderBasePopup();

            baseBgView.Show();

            //set focus
            SetFocusRule();

            isFirstEntered = true;

            // The PIN popup never auto-hides; the same check guards every StartTimer call in this
            // class.
            if(para.Type != CommonDefines.PopupType.LockAppsPinPopup)
            {
                StartTimer();
            }
        }

        private void RenderBaseBgView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Fills the parent and is transparent, so it only positions the popup; the dimming
            // comes from DimView.
            baseBgView = new Layout()
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    Align = Aligns.CENTER,
                },
                BackgroundColor = Color.Transparent,
            };
            CommonFunctions.GetPopupParent().Add(baseBgView);
        }

        private void RenderBasePopup()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Maps each type to a bottom or right-side template. Any other type, such as NONE,
            // leaves basePopup as it was (null after construction or HideView), and the next line
            // then dereferences it.
            switch(para.Type)
            {
                case CommonDefines.PopupType.RatingPopup:
                case CommonDefines.PopupType.DeveloperPopup:
                case CommonDefines.PopupType.SettingCopyRightPopup:
                    basePopup = new PopupBottom("P_PopupLargeBottom_01");
                    break;
                case CommonDefines.PopupType.LockAppsPinPopup:
                case CommonDefines.PopupType.DetailMorePopup:
                case CommonDefines.PopupType.AutoUpdatePopup:
                case CommonDefines.PopupType.SettingUserCountPopup:
                case CommonDefines.PopupType.SettingActivationPopup:
                case CommonDefines.PopupType.SmartHubInfoPopup:
                case CommonDefines.PopupType.DeepLink3rdPartyPopup:
                    basePopup = new PopupBottom("P_PopupBasicBottom_01");
                    break;
                case CommonDefines.PopupType.DeletePopup:
                case CommonDefines.PopupType.UsbInstallPopup:
                    basePopup = new PopupRight("P_PopupLargeRight_01");
                    break;
            }
            // Example: with the default parameters the popup is 120 by 100 units.
            basePopup.UnitSize = new UnitSize(para.Width, para.Height);
            basePopup.Name = ViewName;
            // HideView removes this subscription before disposing the popup.
            basePopup.ButtonEvent += this.PopupButtonEventHandler;
            baseBgView.Add(basePopup);

            // Title comes first, then buttons, then content, so a subclass's RenderContentView can
            // rely on its buttons already existing.
            RenderTitleView();

            RenderButtonView();

            RenderContentView();
            
        }

        private void RenderTitleView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // DeveloperPopup and unlisted types get no title here. LockAppsPinPopup gets one only
            // when Param holds JsonData.
            switch(para.Type)
            {
                case CommonDefines.PopupType.DetailMorePopup:
                    basePopup.TitleText = StoreResources.GetText("TV_SID_MORE_INFORMATION");
                    break;
                case CommonDefines.PopupType.AutoUpdatePopup:
                    basePopup.TitleText = StoreResources.GetText("COM_AUTO_UPDATE");
                    break;
                case CommonDefines.PopupType.DeletePopup:
                    basePopup.TitleText = StoreResources.GetText("TV_SID_DELETE_APP");
                    break;
                case CommonDefines.PopupType.UsbInstallPopup:
                    basePopup.TitleText = StoreResources.GetText("COM_SID_INSTALL");
                    break;
                case CommonDefines.PopupType.DeepLink3rdPartyPopup:
                    basePopup.TitleText = "Deeplink to Third Party Apps";
                    break;
                case CommonDefines.PopupType.SettingCopyRightPopup:
                    basePopup.TitleText = StoreResources.GetText("TV_SID_COPYRIGHT");
                    break;
                case CommonDefines.PopupType.SettingUserCountPopup:
                    basePopup.TitleText = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    break;
                case CommonDefines.PopupType.LockAppsPinPopup:
                    if(para.Param is JsonData)
                        basePopup.TitleText = StoreResources.GetText("SID_LOCK_KR_HOTEL");
                    break;
                case CommonDefines.PopupType.SmartHubInfoPopup:
                    basePopup.TitleText = StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE");
                    break;
                case CommonDefines.PopupType.SettingActivationPopup:
                    basePopup.TitleText = StoreResources.GetText("COM_SID_VG_ENTER") + " " + StoreResources.GetText("COM_TV_SID_ACTIVATION_CODE");
                    break;
                case CommonDefines.PopupType.DeveloperPopup:
                default:
                    break;
            }
        }

        /// <summary>
        /// Hooks left empty in this class; subclasses fill the popup through them.
        /// </summary>
        protected virtual void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected virtual void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected virtual void SetFocusRule()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("ResumeView", AppsLogger.LogLevel.LOG_ERROR);
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("PauseView", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Reverses ShowView: lowers the popup layer, removes the dim, stops the auto-hide timer,
        /// then detaches and disposes the popup.
        /// </summary>
        public virtual void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" HideView", AppsLogger.LogLevel.LOG_ERROR);

            CommonFunctions.GetPopupParent().LowerToBottom();

            DimView.Instance.DestroyDim();

            StopTimer();

            if(basePopup != null)
            {
                basePopup.ButtonEvent -= this.PopupButtonEventHandler;
            }
            CommonFunctions.ComponentDispose(basePopup);
            basePopup = null;
            // Hidden rather than disposed, so DestroyView can still dispose it later.
            baseBgView.Hide();
            isFirstEntered = false;

            // Set last Fucus
            AppsLogger.Log(" para.LastFocusV :" + para.LastFocusV, AppsLogger.LogLevel.LOG_ERROR);
            // Focus returns only when the caller supplied a view with a focus widget; otherwise
            // focus is left where it lands.
            if(para.LastFocusV != null && para.LastFocusV.FocusWidget != null) {
                StoreFocusController.SetFocus(para.LastFocusV.FocusWidget);
            }

        }

        /// <summary>
        /// Removes the dim again and disposes the background with all its children.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("DestroyView", AppsLogger.LogLevel.LOG_ERROR);
            DimView.Instance.DestroyDim();
            CommonFunctions.ComponentDispose(baseBgView);
            baseBgView = null;
            // On lite-mode devices a full collection and finalizer wait run straight away, so
            // memory is reclaimed before the next screen is built.
            if (DeviceInfo.GetInstance().LiteMode)
            {
                AppsLogger.Log("This is low end model,  call GC manually to release memory.", AppsLogger.LogLevel.LOG_ERROR);
                global::System.GC.Collect();
                global::System.GC.WaitForPendingFinalizers();
                AppsLogger.Log("BasePopup GC Called end!", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Restarts rather than stacks: any running timer is stopped and disposed first, so
        /// repeated calls only reset the countdown. The default of 60000 ms is one minute.
        /// </summary>
        public void StartTimer(uint millisecond = 60000)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            StopTimer();

            AppsLogger.Log("CreateTimer! ", AppsLogger.LogLevel.LOG_ERROR);
            timer = new Timer(millisecond);
            timer.Tick += this.TimerTick;
            timer.Start();
        }

        public void StopTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if(timer != null)
            {
                timer.Stop();
                timer.Tick -= this.TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Base handler does nothing and returns false, so the timer stops after one tick;
        /// subclasses decide what expiry does.
        /// </summary>
        protected virtual bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            return false;
        }

        /// <summary>
        /// Like StartTimer, this replaces any existing scroll timer, so at most one is active.
        /// </summary>
        public void CreateScrollTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveScrollTimer();
            
            scrollTimer = new Timer(1000);
            scrollTimer.Tick += this.ScrollTimerTick;
            scrollTimer.Start();
        }

        public void RemoveScrollTimer()
        {
            if(scrollTimer != null) 
            {
                scrollTimer.Stop();
                scrollTimer.Tick -= this.ScrollTimerTick;
                scrollTimer.Dispose();
                scrollTimer = null;
            }    
        }

        public virtual bool ScrollTimerTick(object source, EventArgs e)
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            return false;
        }

        /// <summary>
        /// Any focused element restarts the auto-hide countdown. Only ButtonBasicText senders are
        /// then read aloud when TTS is on, as the button text followed by the localized button word
        /// and, if disabled, the localized disabled word, joined by commas.
        /// </summary>
        public void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            //restart autohide timer when focus moved on button
            if(para.Type != CommonDefines.PopupType.LockAppsPinPopup)
            {
                StartTimer();
            }

            ButtonBasicText btn = sender as ButtonBasicText;
            if (btn == null) return;
            if (DeviceInfo.Instance.TTSOn)
            {
                global::System.Text.StringBuilder voice = new global::System.Text.StringBuilder();
                voice.Append(btn.Text).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                if (btn.Disabled)
                {
                    voice.Append(",").Append(StoreResources.GetText("TV_SID_DISABLED"));
                }
                VoiceGuideMgr.Instance.VoiceGuide(voice.ToString(), false);
            }
        }

        /// <summary>
        /// Moving focus within a list counts as activity and restarts the countdown, as focus
        /// changes on buttons do.
        /// </summary>
        public void OnListFocusChanged(ListHEx listView, int fromIndex, int toIndex)
        {
            if(para.Type != CommonDefines.PopupType.LockAppsPinPopup)
            {
                StartTimer();
            }
        }

        /// <summary>
        /// On key-down, Back navigates the router back and is consumed, while Left calls the
        /// OnFocusCustomerComponent hook but returns false, leaving the key to other handlers. On
        /// key-up, every key except Back restarts the countdown and is consumed; a Back release
        /// returns false.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log(e.Key.KeyPressedName + " [KeyState] : " + e.Key.State + " [KeyTime] : " + e.Key.Time, AppsLogger.LogLevel.LOG_ERROR);
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        Router.GetInstance().Back();
                        return true;
                    } 
                    else if(e.Key.KeyPressedName.Equals("Left"))
                    {
                        OnFocusCustomerComponent(source, e);
                    }
                    break;

                case Key.StateType.Up:
                    if(e.Key.KeyPressedName != "XF86Back")
                    {
                        //restart auto-hide timer when key up
                        if(para.Type != CommonDefines.PopupType.LockAppsPinPopup)
                        {
                            StartTimer();
                        }
                        return true;
                    }
                    break;
            }

            return false;
        }
        /// <summary>
        /// Sorts the template's ButtonEvent into a click or a focus change and passes it to the
        /// matching virtual hook; other event types are ignored.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("e.EventType:" + e.EventType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                OnPopupButtonClicked(sender, e);
            } 
            else if(e.EventType == PopupBase.EventTypes.FocusChanged)
            {
                OnPopupFocusChanged(sender, e);
            }
        }

        /// <summary>
        /// Runs on the Left key-down; empty here for subclasses that move focus to their own
        /// components.
        /// </summary>
        protected virtual void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected virtual void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("ButtonIndex: " + args.ButtonIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        protected virtual void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("ButtonIndex: " + args.ButtonIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }
    }
}
