/*
 * Provides an abstract base for full-screen Apps tab popups that dim the screen, host a
 * subclass-built popup and report back through a reply callback. CreatePopupEx builds the root
 * layout, then the dim layer, then calls the overridable CreatePopup and CreateCustomArea, and
 * records a start time in seconds. Destory computes end time and duration, removes popup handlers,
 * disposes views and detectors, stops the timer and unregisters from BPIFactory. StartTimer arms a
 * one-shot timeout whose tick calls OnHide. The Back key calls OnHide too, so subclasses decide
 * when to call Destory.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.Service.AppsTab.Widget.AppsTabWidgetDefine;
using Newtonsoft.Json.Linq;


namespace Tizen.TV.Service.AppsTab.Widget
{
    public abstract class AppsTabPopupEx : ExternalWidget
    {

        /// <summary>
        /// Parent of dimView and of whatever subclasses add; it is created once and reused while
        /// non-null.
        /// </summary>
        protected Layout rootLayout = null;
        protected Layout dimView = null;
        protected PanGestureDetector panGestureDetector = null;
        protected TapGestureDetector tapGestureDetector = null;
        protected PopupBase popup = null;
        protected Timer timer = null;

        /// <summary>
        /// Local wall-clock time captured when CreatePopupEx finishes; Destory formats it as
        /// start_time.
        /// </summary>
        protected DateTime st = new DateTime();
        /// <summary>
        /// Whole seconds since DateTime.MinValue in UTC, paired with endTime in Destory to get
        /// duration_time.
        /// </summary>
        protected long startTime = 0;

        /// <summary>
        /// Request parameters; InvokeReplyCB does nothing while this is null, even when _pageCB is
        /// set.
        /// </summary>
        protected Dictionary<string, string> _param = null;
        protected ServiceManager.ReplyCallback _pageCB = null;

        protected const string CONTROLLER_SUGGEST_PAGENAME = "CONTROLLER_SUGGEST";

        /// <summary>
        /// The three fields below are added to the timing record only when this equals
        /// CONTROLLER_SUGGEST_PAGENAME.
        /// </summary>
        protected string kpiPageName = "";
        protected string _pre_group_id = "";
        protected string _content_id = "";
        protected string _content_title = "";

        public AppsTabPopupEx()
        {
            AppsCommonLogger.Debug();
        }


        public abstract void OnShow();

        public abstract void OnHide();

        /// <summary>
        /// Order matters: the dim layer is added to rootLayout, and the subclass hooks run
        /// afterwards so their content sits above the dim. Any exception is logged and swallowed,
        /// and the start time is still recorded.
        /// </summary>
        public void CreatePopupEx()
        {
            AppsCommonLogger.Debug();
            try
            {
                CreateRootLayout();

                CreateDimView();

                CreatePopup();

                CreateCustomArea();

                // Runs after the subclass hooks so the newly added content is laid out and the
                // root stays above other layers.
                rootLayout.UpdateLayout();
                rootLayout.RaiseToTop();

                BPIFactory.GetInstance().RegisterWidget(this);
                BPIFactory.GetInstance().VisibleChange(true, true, DimType.DIM, true);

                AppsCommonLogger.Debug();
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("error is: ", ex.Message);
            }

            st = DateTime.Now;
            // Ticks are 100 ns, so dividing by TicksPerMillisecond and then by 1000 truncates to
            // seconds, e.g. 15,000,000 ticks → 1500 ms → 1 s.
            startTime = ((st.ToUniversalTime().Ticks / TimeSpan.TicksPerMillisecond) / 1000);
        }

        private void CreateRootLayout()
        {
            if (rootLayout == null)
            {
                // Attached to the window's default layer, centred and focusable.
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
                rootLayout.BackgroundColor = Color.Transparent;
                rootLayout.Name = "PopupRoot";
                rootLayout.LayoutParam.Align = Aligns.CENTER;
                rootLayout.Focusable = true;
            }
        }

        private void CreateDimView()
        {
            AppsCommonLogger.Debug();
            if (dimView == null)
            {

                dimView = new Layout();
                dimView.LayoutParam.ExpandWidthToUIArea = true;
                dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_LAYOUT_SIZE;
                dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED_LAYOUT_SIZE;

                // Black at alpha 0.5, so the content underneath shows at half brightness.
                dimView.BackgroundColor = new Color(0, 0, 0, 0.5f);
                dimView.LayoutParam.Align = Aligns.CENTER;
                // The handler always returns true, which consumes touches so views beneath the dim
                // do not receive them.
                dimView.TouchEvent += DimViewTouchEvent;
                rootLayout.Add(dimView);
                rootLayout.RaiseToTop();

                // Dali event registration
                CreatTapGestureDetector();
                CreatPanGestureDetector();
            }
        }

        private void CreatPanGestureDetector()
        {
            AppsCommonLogger.Debug();
            if (panGestureDetector == null)
            {
                panGestureDetector = new PanGestureDetector();
                panGestureDetector.Attach(dimView);
                panGestureDetector.Detected += PanGestureDetectorDetected;
            }
        }

        private void PanGestureDetectorDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            AppsCommonLogger.Debug("e: ", e.ToString());
        }

        private void CreatTapGestureDetector()
        {
            AppsCommonLogger.Debug();
            if (tapGestureDetector == null)
            {
                tapGestureDetector = new TapGestureDetector();
                tapGestureDetector.Attach(dimView);
                tapGestureDetector.Detected += TapGestureDetectorDetected;
            }
        }
        private void TapGestureDetectorDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            AppsCommonLogger.Debug("e:", e.ToString());
        }
        private bool DimViewTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsCommonLogger.Debug(e.Touch.GetState(0).ToString());
            return true;
        }

        protected virtual void CreatePopup()
        {
            AppsCommonLogger.Debug();
        }

        protected virtual void CreateCustomArea()
        {
            AppsCommonLogger.Debug();
        }

        protected virtual void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsCommonLogger.Debug();
        }

        /// <summary>
        /// Handles only a Back key press: the key-down triggers OnHide and returns true to consume
        /// the event. Key-up events, other keys and a null key return false so the event keeps
        /// propagating.
        /// </summary>
        protected virtual bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsCommonLogger.Debug();
            if (e.Key == null)
            {
                AppsCommonLogger.Debug("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                AppsCommonLogger.Debug("e.Key.KeyPressedName ： ", e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    OnHide();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tears everything down; calling it again is harmless because each member is null-checked
        /// or already null. Example: startTime 100 and endTime 160 give duration_time "60".
        /// </summary>
        protected virtual void Destory()
        {
            AppsCommonLogger.Debug();

            DateTime et = DateTime.Now;
            long endTime = ((et.ToUniversalTime().Ticks / TimeSpan.TicksPerMillisecond) / 1000);

            JObject temp = new JObject();
            // The "s" format gives the sortable local time without a zone offset.
            temp["start_time"] = string.Format("{0:s}", (st));
            temp["end_time"] = string.Format("{0:s}", (et));
            temp["duration_time"] = (endTime - startTime).ToString();

            if (kpiPageName == CONTROLLER_SUGGEST_PAGENAME)
            {
                temp["prev_group_id"] = _pre_group_id;
                temp["content_id"] = _content_id;
                temp["content_title"] = _content_title;
            }

            if (popup != null)
            {
                // Handlers are removed before the popup is disposed so no event reaches this
                // object afterwards.
                popup.ButtonEvent -= PopupButtonEventHandler;
                popup.KeyEvent -= PopupKeyEventHandler;

                ComponentDispose(ref popup);
            }
            Singleton<AppsTabWidget>.GetInstance().NotifyPopupHide();


            // Detectors are detached before dimView is disposed, because they are attached to it.
            if (tapGestureDetector != null)
            {
                tapGestureDetector.DetachAll();
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
            }
            if (panGestureDetector != null)
            {
                panGestureDetector.DetachAll();
                panGestureDetector.Dispose();
                panGestureDetector = null;
            }

            ComponentDispose(ref dimView);
            // dimView is disposed before its parent rootLayout.
            ComponentDispose(ref rootLayout);

            // Stopping the timer here prevents a later tick from calling OnHide on a torn-down
            // popup.
            StopTimer();
            BPIFactory.GetInstance().UnregisterWidget(this);
            BPIFactory.GetInstance().VisibleChange(false, true, DimType.DIM, false);
        }

        /// <summary>
        /// Defaults to 60000 ms (60 s). The existing timer is stopped first, so at most one timer
        /// is ever active.
        /// </summary>
        protected void StartTimer(uint millisecond = 60000)
        {
            AppsCommonLogger.Debug("StartTime !!!");
            StopTimer();
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        protected void StopTimer()
        {
            AppsCommonLogger.Debug("StopTimer !!!");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        protected bool TimerTick(object source, EventArgs e)
        {
            AppsCommonLogger.Debug("TimerTick !!!");
            OnHide();
            // Returning false from a NUI timer tick stops further ticks, which makes the timeout
            // fire once.
            return false;
        }

        /// <summary>
        /// Invoke Reply callback
        /// </summary>
        /// <param name="replyDataDic">input reply data</param>
        /// <param name="keepCB">whether callback will be called again</param>
        protected void InvokeReplyCB(Dictionary<string, string> replyDataDic = null, bool keepCB = false)
        {
            // Precondition: replyDataDic must not already hold "callbackId" or "KeepCB", since
            // Dictionary.Add throws on a duplicate key.
            AppsCommonLogger.Debug("call reply cb, keep cb? : ", keepCB ? "TRUE" : "FALSE");

            if (_param == null)
            {
                AppsCommonLogger.Debug("_param is null, can't invoke replyCB!");
                return;
            }

            if (replyDataDic == null)
                replyDataDic = new Dictionary<string, string>();

            string callbackid;
            if (_param != null && _param.TryGetValue("callbackId", out callbackid))
            {
                // A missing, empty or whitespace-only callbackId is skipped, so the reply carries
                // only KeepCB.
                if (!string.IsNullOrWhiteSpace(callbackid))
                {
                    AppsCommonLogger.Debug("callback id = ", callbackid);
                    replyDataDic.Add("callbackId", callbackid);
                }
            }
            replyDataDic.Add("KeepCB", keepCB ? "true" : "false");

            // If no page callback was stored, the reply data is built but not delivered.
            _pageCB?.Invoke(replyDataDic);
        }
    }
}
