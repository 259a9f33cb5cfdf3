/*
 * Singleton that owns the window's layout tree and a stack of capsule views, and routes keys,
 * voice wake-up and layout events to the current view. Init must run first, because it creates
 * viewStack and every layout that later calls use. ShowView reads the UI type from DataManager,
 * builds the matching IView on baseLayout, may swap it for a fallback view according to its
 * Result(), then pushes it, shows the window and hooks the key handler. HandleBack pops one level
 * or exits on the last view. LowerWindow hides the window, unhooks keys and empties the stack.
 * Root layout events update the shared screen size and orientation in CommonDefine.UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.NUI;
using Tizen.TV.Application;

namespace Tizen.TV.Service.CNCapsule
{
    class ViewManager
    {
        /// <summary>
        /// Created when the type is first used, and its constructor subscribes to the wake-up flag
        /// event at that moment.
        /// </summary>
        public static readonly ViewManager Instance = new ViewManager();
        public RootLayout rootLayout;
        public Layout rootLayoutWrapper;
        public Layout baseLayout;
        public Layout fullBg;
        public Layout halfBgBase;
        public Layout halfBg;
        public Layout responseBase;
        public bool ttsFinished;
        public bool timeOut;
        /// <summary>
        /// Set to true in Init.
        /// </summary>
        public bool exitOnVoiceKey
        {
            get;
            set;
        }

        /// <summary>
        /// Read once in Init from TVStatusGetter.
        /// </summary>
        public bool IsSupportAnimation;

        /// <summary>
        /// Holds IView objects, with the top one being the view the user sees. It stays null until
        /// Init, so HandleBack, ShowView and ClearViewStack need Init to have run.
        /// </summary>
        public Stack viewStack;
        public bool voiceKeyPressed
        {
            get;
            set;
        }
        public bool isGrabKey;
        /// <summary>
        /// Guards against adding KeyEventHandler to Window.Instance.KeyEvent twice, or removing it
        /// when it was never added.
        /// </summary>
        public bool isRegisterKeyEvent;

        public string StrToastText;
        public IView curCapsuleView {
            get;
            set;
        }
        /// <summary>
        /// Each EVENT_INIT_HANDLE_WAKEUP_FLAG is passed to the current view as
        /// HandleFarFieldWakeUp(false).
        /// </summary>
        public ViewManager() {
            Logger.Log("");
            EventMediator.ListenEvent(Events.EVENT_INIT_HANDLE_WAKEUP_FLAG, new _EventHandler(OnSetHandleWakeupFlag));
        }

        private void OnSetHandleWakeupFlag(Object o) {
            Logger.Log("");
            if (curCapsuleView != null) {
                curCapsuleView.HandleFarFieldWakeUp(false);
            }
        }

        /// <summary>
        /// Can be called on every ShowView; the flag makes later calls do nothing until
        /// UnregisterEvent clears it.
        /// </summary>
        protected void RegisterEvent()
        {
            Logger.Log("");
            if (!isRegisterKeyEvent)
            {
                isRegisterKeyEvent = true;
                Window.Instance.KeyEvent += KeyEventHandler;
            }
        }

        protected void UnregisterEvent()
        {
            Logger.Log("");
            if (isRegisterKeyEvent)
            {
                Logger.Log("isRegisterKeyEvent is true");
                isRegisterKeyEvent = false;
                Window.Instance.KeyEvent -= KeyEventHandler;
            }
        }

        /// <summary>
        /// Stores the far-field flag in DataManager before telling the current view that a wake-up
        /// happened.
        /// </summary>
        public void HandleVoiceAppShow(bool farfield)
        {
            Logger.Log("");
            DataManager.Instance.bFarFieldVoice = farfield;
            if (curCapsuleView != null)
            {
                curCapsuleView.HandleFarFieldWakeUp(true);
            }                
        }

        /// <summary>
        /// Only a far-field hide reaches the current view; with false, the method only logs.
        /// </summary>
        public void HandleVoiceAppHide(bool farfield)
        {
            Logger.Log("");
            if (farfield)
            {
                if (curCapsuleView != null)
                {
                    curCapsuleView.HandleFarFieldWakeUp(false);
                }
            }
        }

        /// <summary>
        /// Acts on key-down for most keys; on key-up it only looks at XF86BTVoice.
        /// </summary>
        private void KeyEventHandler(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                switch(e.Key.KeyPressedName)
                {
                    case "XF86BTVoice":
                    case "XF86KeyBtFarVoice":
                        // Only records the press. ShowView sets this back to false.
                        voiceKeyPressed = true;
                        break;
                    case "XF86Back":
                        HandleBack();
                        break;
                    case "XF86Exit":
                    case "XF86Home":
                        EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
                        break;
                    case "Up":
                        {
                            // Up is passed to the view only when the TV is not in no-screen mode.
                            if (!TVStatusGetter.Instance.IsNoScreenMode())
                            {
                                if (curCapsuleView != null)
                                {
                                    curCapsuleView.HandleBtnFromResView("Up");
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            else if(e.Key.State == Key.StateType.Up)
            {
                if (e.Key.KeyPressedName == "XF86BTVoice")
                {
                    HandleVoiceAppHide(false);
                }
            }
        }

        /// <summary>
        /// With one view left, the view's Exit is called and the stack is not popped. With more,
        /// the top is popped and hidden, the new top becomes current and resumes, and only after
        /// that is the popped view disposed and memory collected. An empty stack does nothing.
        /// </summary>
        public void HandleBack() {
                                       
            if (viewStack.Count == 1)
            {
                var currentView = viewStack.Peek() as IView;
                if (currentView != null) {
                    currentView.Exit();
                }
            }
            else if(viewStack.Count > 1)
            {
               
                var currentView = viewStack.Pop() as IView;
                if(currentView != null)
                    currentView.HideView();

                // Peek after Pop so curCapsuleView points at the view now on top.
                curCapsuleView = viewStack.Peek() as IView;
                if (curCapsuleView != null)
                    curCapsuleView.Resume();

                if(currentView != null)
                {
                    currentView.Dispose();
                }
                FullGC();
            }
        }

        /// <summary>
        /// Compares the current width in units with the landscape width to set the shared
        /// orientation that other views read.
        /// </summary>
        private void SetOrientation()
        {
            if (CommonDefine.UI.SCREEN_WIDTH_UNIT >= CommonDefine.UI.LANDSCAPE_SCREEN_WIDTH)
            {
                Logger.Log("landscape mode");
                CommonDefine.UI.ORIENTATION = CommonDefine.Orientation.Landscape;
            }
            else
            {
                Logger.Log("portait mode");
                CommonDefine.UI.ORIENTATION = CommonDefine.Orientation.Portrait;
            }

        }

        /// <summary>
        /// Set the half of background's height as parameter
        /// </summary>
        /// <param name="height"> The height of half background</param>
        public void SetHalfBg(int height)
        {
            // Changes only the height; colour, opacity and visibility stay as InitHalfBg set them.
            // halfBgBase is re-laid out so the new height takes effect.
            halfBg.UnitSizeHeight = height;
            ViewManager.Instance.halfBgBase.UpdateLayout();
        }

        /// <summary>
        /// Set the half of background's height as parameter
        /// </summary>
        /// <param name="height"> The height of half background</param>
        public void InitHalfBg(int height)
        {
            // Sets colour, opacity and visibility, which SetHalfBg does not. ShowToastView calls
            // this with height 0 when no view exists.
            halfBg.BackgroundColor = new Color(0.067f, 0.173f, 0.271f, 0.96f);
            halfBg.Opacity = 1.0f;
            halfBg.UnitSizeHeight = height;
            halfBg.Show();
            ViewManager.Instance.halfBgBase.UpdateLayout();
        }

        public void Init()
        {
            Logger.Log("");
            // Resets the stack and both key flags, so Init also wipes any earlier state.
            viewStack = new Stack();
            isGrabKey = false;
            isRegisterKeyEvent = false;

            if (Window.Instance != null)
                Window.Instance.Hide();

            rootLayoutWrapper = new Layout(LayoutTypes.HORIZONTAL);
            rootLayoutWrapper.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayoutWrapper.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayoutWrapper.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            rootLayoutWrapper.LayoutParam.ExpandWidthToUIArea = true;

            // Starts fully transparent (opacity 0).
            fullBg = new Layout(LayoutTypes.LINEAR)
            {
                BackgroundColor = new Color(0.067f, 0.173f, 0.271f, 0.98f),
                Opacity = 0.0f
            };

            halfBgBase = new Layout(LayoutTypes.LINEAR);
            halfBgBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            halfBgBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            halfBgBase.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            halfBgBase.LayoutParam.ExpandWidthToUIArea = true;

            halfBg = new Layout(LayoutTypes.LINEAR);
            halfBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            // Fixed height, so SetHalfBg and InitHalfBg alone decide how tall it is.
            halfBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            halfBgBase.Add(halfBg);

            responseBase = new Layout(LayoutTypes.LINEAR);
            responseBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            responseBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            responseBase.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            responseBase.LayoutParam.ExpandWidthToUIArea = true;

            baseLayout = new Layout(LayoutTypes.LINEAR);
            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            baseLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            baseLayout.LayoutParam.ItemGap = 0;
            baseLayout.LayoutParam.ExpandWidthToUIArea = true;

            // The root layout lives on the window's default layer; both handlers are removed again
            // in Finish.
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            rootLayout.AngleChangeEventHandler += RootLayoutAngleChange;
            rootLayout.UpdateLayoutFinished += RootLayout_UpdateLayoutFinished;

            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.AddAuxiliaryHint("wm.comp.win.always.selective.mode", "1");

            exitOnVoiceKey = true;

            IsSupportAnimation = TVStatusGetter.Instance.IsSupportAnimation();

            // Tree: rootLayout holds rootLayoutWrapper, which holds fullBg, halfBgBase (containing
            // halfBg), baseLayout and responseBase, in this order. Capsule views are built on
            // baseLayout.
            rootLayout.Add(rootLayoutWrapper);
            rootLayoutWrapper.Add(fullBg);
            rootLayoutWrapper.Add(halfBgBase);
            rootLayoutWrapper.Add(baseLayout);
            rootLayoutWrapper.Add(responseBase);

            // Layout runs before the unit sizes are read, so the shared screen size reflects the
            // laid-out root.
            rootLayout.UpdateLayout();
            CommonDefine.UI.SCREEN_WIDTH_UNIT = rootLayout.UnitSizeWidth;
            CommonDefine.UI.SCREEN_HEIGHT_UNIT = rootLayout.UnitSizeHeight;
            SetOrientation();

        }

        private void RootLayout_UpdateLayoutFinished(object sender, RootLayout.UpdateLayoutFinishedEventArgs e)
        {
            Logger.Log("");

            // Only rule-driven layout updates are passed on to the current view.
            if (e.Types == RootLayout.UpdateLayoutFinishedTypes.RULE_UPDATE_LAYOUT_FINISHED)
            {
                if (curCapsuleView != null)
                    curCapsuleView.UpdateLayout();
            }
        }

        /// <summary>
        /// On rotation, the shared width and height take the rotated size and orientation is worked
        /// out again.
        /// </summary>
        private void RootLayoutAngleChange(object sender, RootLayout.AngleChangeEventArgs data)
        {
            Logger.Log("Angle =" + data.Angle);                    
            Logger.Log("Width =" + data.RotatedUnitSize.Width);
            Logger.Log("Height =" + data.RotatedUnitSize.Height);
            
            CommonDefine.UI.SCREEN_WIDTH_UNIT = data.RotatedUnitSize.Width;
            CommonDefine.UI.SCREEN_HEIGHT_UNIT = data.RotatedUnitSize.Height;
            SetOrientation();
        }

        /// <summary>
        /// Handlers are removed before dispose, and rootLayout is set to null, so a second call
        /// does nothing.
        /// </summary>
        public void Finish()
        {
            Logger.Log("");
            if (rootLayout != null)
            {
                rootLayout.AngleChangeEventHandler -= RootLayoutAngleChange;
                rootLayout.UpdateLayoutFinished -= RootLayout_UpdateLayoutFinished;
                rootLayout.Dispose();
                rootLayout = null;
            }
        }

        public void ShowView()
        {
            voiceKeyPressed = false;

            string uiType = DataManager.Instance.GetUiType();
            Logger.Log("uitype " + uiType);
            // An empty UI type leaves the current view and window unchanged.
            if (uiType == "") {
                return;
            }

            if (curCapsuleView != null)
            {
                string cur_uiType = curCapsuleView.GetViewType();
                // Between search and source_pick the stack is kept only in one case: a new search
                // while the current view is search, or source_pick with more than one view on the
                // stack, calls UpdateView("") on the current view and returns. A source_pick that
                // is the only view clears the stack and builds a new search view. A new
                // source_pick, or any other pair of types, clears the stack first.
                if ((cur_uiType == "search" || cur_uiType == "source_pick") && (uiType == "search" || uiType == "source_pick"))
                {
                    if (uiType == "search")
                    {
                        if (curCapsuleView.GetViewType() == "source_pick" && viewStack.Count == 1)
                        {
                            ClearViewStack();
                            // do not return here. need to proceed for new uiType=search                            
                        }
                        else
                        {
                            curCapsuleView.UpdateView("");
                            return;
                        }
                    }
                    else
                    {
                        ClearViewStack();
                    }
                }
                else
                {
                    ClearViewStack();
                }
            }

            Window.Instance.Type = WindowType.Notification;

            // With AOV available the window goes to the top notification level; LowerWindow puts
            // it back to Base.
            if (TVStatusGetter.Instance.IsAOVAvailable())
            {
                Logger.Log("AOV mode");
                Window.Instance.SetNotificationLevel(NotificationLevel.Top);
            }
            else                
                Window.Instance.SetNotificationLevel(NotificationLevel.Base);

            Window.Instance.SetAcceptFocus(true);
            AppContextExtension.SetUIType(UIType.Command);

            // An unknown type builds nothing. curCapsuleView is then null here, whether the stack
            // was cleared or was empty, so the block below is skipped and nothing is shown.
            if (uiType == "text")
                curCapsuleView = new TextView(baseLayout);
            else if (uiType == "utility")
                curCapsuleView = new UtilityView(baseLayout);
            else if (uiType == "message")
                curCapsuleView = new MessageView(baseLayout);
            else if (uiType == "restaurant")
                curCapsuleView = new RestaurantView(baseLayout);
            else if (uiType == "train_ticket" || uiType == "flight_ticket")
                curCapsuleView = new TicketView(baseLayout);
            else if (uiType == "reset")
                curCapsuleView = new ResetView(baseLayout);
            else if (uiType == "sso")
                curCapsuleView = new SSOView(baseLayout);
            else if (uiType == "source")
                curCapsuleView = new SourceView(baseLayout);
            else if (uiType == "iot")
                curCapsuleView = new IotView(baseLayout);
            else if (uiType == "weather_week")
                curCapsuleView = new WeatherWeekView(baseLayout);
            else if (uiType == "weather_today")
                curCapsuleView = new WeatherTodayView(baseLayout);
            else if (uiType == "weather_future")
                curCapsuleView = new WeatherFutureView(baseLayout);
            else if (uiType == "weather_index")
                curCapsuleView = new WeatherIndexView(baseLayout);
            else if (uiType == "weather_special_moment")
                curCapsuleView = new WeatherMomentView(baseLayout);


            if (curCapsuleView != null)
            {
                // Result() is checked once, on the view just built. Invalid_Location is replaced
                // by a WeatherTodayView and Invalid_Date by a WeatherWeekView, each built with
                // true. Error is replaced by a MessageView. Only the final view is pushed.
                if (curCapsuleView.Result() == CommonDefine.ViewResultType.Invalid_Location)
                {
                    curCapsuleView = new WeatherTodayView(baseLayout, true);
                }
                else if (curCapsuleView.Result() == CommonDefine.ViewResultType.Invalid_Date)
                {
                    curCapsuleView = new WeatherWeekView(baseLayout, true);
                }
                else if (curCapsuleView.Result() == CommonDefine.ViewResultType.Error)
                {
                    // show text error from service
                    uiType = DataManager.Instance.GetFailedUIType();
                    curCapsuleView = new MessageView(baseLayout);
                }
                // The view is pushed and shown before the key handler is added and the window is
                // raised and shown. The voice app is then told the capsule is visible.
                viewStack.Push(curCapsuleView);
                curCapsuleView.ShowView();
                RegisterEvent();
                Window.Instance.Raise();
                Window.Instance.Show();
                AppLauncher.SyncViewstatusWithVoiceApp("show");
            }
        }

        /// <summary>
        /// The toast becomes curCapsuleView but is not pushed onto viewStack, so HandleBack and
        /// ClearViewStack do not reach it. The text is stored in StrToastText before the toast is
        /// built.
        /// </summary>
        public void ShowToastView(string text)
        {
            Logger.Log("");

            if (curCapsuleView == null)
            {
                Logger.Log("curCapsuleView is null");
                InitHalfBg(0);
            }

            StrToastText = text;
            curCapsuleView = new CommonToastView();
            curCapsuleView.ShowView();
            Window.Instance.Raise();
            Window.Instance.Show();
        }

        /// <summary>
        /// Exits only if timeOut is already true; otherwise ttsFinished stays set for whatever sets
        /// timeOut to read later.
        /// </summary>
        public void SetTTSFinished()
        {
            Logger.Log("");
            ttsFinished = true;
            if (timeOut)
            {
                Logger.Log("TTS finished, time out");
                EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            }
            else
                Logger.Log("TTS finished, But timer does not tick yet");
        }


        public void Select()
        {
            Logger.Log("No view to perform select");
        }

        public void OperatePage()
        {
            Logger.Log("No view to perform operatePage");
        }

        /// <summary>
        /// Returns true only when the command is "Exit" and a view is showing, after triggering the
        /// exit event; every other case returns false.
        /// </summary>
        public bool HandleFarFieldCmd()
        {
            if (DataManager.Instance.keyCodeFromBixManager == "Exit")
            {
                if (curCapsuleView != null)
                {
                    EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
                    return true;
                }
                else
                {
                    Logger.Log("No view to perform Exit");
                    return false;
                }
            }
            else
                return false;                       
        }

        /// <summary>
        /// Restores the Base notification level that ShowView raised in AOV mode, hides and lowers
        /// the window, removes the key handler, then disposes every stacked view.
        /// </summary>
        public void LowerWindow()
        {
            Logger.Log("");

            if (TVStatusGetter.Instance.IsAOVAvailable())
            {
                Logger.Log("AOV mode");
                Window.Instance.SetNotificationLevel(NotificationLevel.Base);
            }

            Window.Instance.Hide();
            Window.Instance.Lower();
            UnregisterEvent();

            ClearViewStack();
        }

        
        /// <summary>
        /// Each popped view becomes curCapsuleView in turn, so HideView and DisposeView act on it.
        /// Every view therefore sends its own "hide" sync. When the loop ends, curCapsuleView is
        /// null. Collection runs even when the stack was already empty.
        /// </summary>
        public void ClearViewStack()
        {
            Logger.Log("");
            if (viewStack.Count > 0)
            {
                Logger.Log("############## viewStack count: " + viewStack.Count + " #################");
                while (viewStack.Count != 0)
                {
                    curCapsuleView = viewStack.Pop() as IView;
                    HideView();
                    DisposeView();
                }
            }
            FullGC();
        }

        public void HideView()
        {
            Logger.Log("");
            if (curCapsuleView != null)
            {
                curCapsuleView.HideView();
                AppLauncher.SyncViewstatusWithVoiceApp("hide");
            }
                
        }

        public void DisposeView()
        {
            Logger.Log("");

            if (curCapsuleView != null)
            {
                curCapsuleView.Dispose();
                curCapsuleView = null;
            }                
                
        }

        /// <summary>
        /// The second Collect frees objects that were kept alive only until their finalizers ran in
        /// WaitForPendingFinalizers.
        /// </summary>
        public void FullGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
