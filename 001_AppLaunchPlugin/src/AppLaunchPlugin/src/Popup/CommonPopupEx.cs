/*
 * Shows one modal popup at a time through a shared singleton and reports the user's choice as a
 * JSON string. CreateBasePopup maps a popup type to title, message and button texts, dims the
 * screen, and passes these as a JObject to ShowBasePopup. ShowBasePopup turns them into BasePopup
 * parameters, builds the popup, hooks the Back key and button events, starts a 60-second idle
 * timer and reads the popup aloud when TTS is on. A button click closes the popup and then calls
 * the registered callbacks with a result picked by popupType and button index. The Back key and
 * the idle timer close it without any callback.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    class CommonPopupEx
    {
        private BasePopup basePopup;
        /// <summary>
        /// Static field created once; Instance returns this same object, so popup type, parameters,
        /// callbacks and timer are shared by every caller.
        /// </summary>
        public static CommonPopupEx instance = new CommonPopupEx();
        /// <summary>
        /// StartTimer stops any previous timer before creating a new one, so at most one timer is
        /// held here.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Multicast delegate that HideView never clears, so callbacks added for one popup also
        /// receive the results of later popups.
        /// </summary>
        private Action<string> popupCallback;
        /// <summary>
        /// Set by CreateBasePopup. OnPopupButtonClicked reads it after the popup is hidden to
        /// choose the result.
        /// </summary>
        private LaunchPluginDefines.PopupType popupType = LaunchPluginDefines.PopupType.NONE;
        /// <summary>
        /// Replaced only when a non-null param is passed. A call without param keeps the previous
        /// popup's values, such as its appId.
        /// </summary>
        private JObject popupPara;

        /// <summary>
        /// Construnctor of CommonPopupEx.
        /// </summary>
        public CommonPopupEx()
        {

        }

        /// <summary>
        /// Singleton getter
        /// </summary>
        public static CommonPopupEx Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Create and show the popup of the given type.
        /// </summary>
        public void CreateBasePopup(LaunchPluginDefines.PopupType type, JObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log("param : " + param?.ToString());
            // The dim is rendered before the popup is built. HideView destroys it.
            LaunchPluginDimView.Instance.RenderDim();
            JObject para = new JObject();
            string title = "Information";
            string cont = "";
            // Popup types without a case in the switch below keep these defaults: one-button
            // style, focus on the first button, empty content and no button texts.
            short msgStyle = 1;
            int defaultFocus = 0;
            string button1Text = "";
            string button2Text = "";
            string button3Text = "";
            popupType = type;
            if(param != null)
            {
                popupPara = param;
            }

            if (cb != null)
            {
                // Removing cb before adding it keeps an already subscribed delegate from being
                // invoked twice. Removing a delegate that is not in the list leaves the list
                // unchanged.
                if(popupCallback != null)
                {
                    popupCallback -= cb;
                }
                popupCallback += cb;
            }

            switch (type)
            {
                case LaunchPluginDefines.PopupType.NeedLoginPopup:
                    title = ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    cont = ResourcesMgr.GetText("COM_TV_SID_NEED_SIGN_IN_QUAVILOR_ACCOUNT_SIGN");
                    button1Text = ResourcesMgr.GetText("COM_TV_SID_LOGIN_SIGN_IN");
                    button2Text = ResourcesMgr.GetText("COM_SID_CANCEL");
                    msgStyle = 2;
                    defaultFocus = 0;
                    break;
                case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    cont = ResourcesMgr.GetText("COM_TV_SID_NEW_VERSION_APP_AVIAL_UPDATE");
                    button1Text = ResourcesMgr.GetText("COM_SID_UPDATE");
                    button2Text = ResourcesMgr.GetText("COM_UPDATE_LATER");
                    msgStyle = 2;
                    defaultFocus = 0;
                    break;
                case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    // The "{0}" placeholder in the resource text is replaced by appTitle from
                    // popupPara. This type therefore relies on popupPara holding an appTitle
                    // entry, either from this call's param or from an earlier one.
                    cont = ResourcesMgr.GetText("TV_SID_APPS_MIX_CCSEP_CONNECT_GAMEPAD_ENJOY_APP").Replace("{0}", popupPara["appTitle"].ToString());
                    button1Text = ResourcesMgr.GetText("COM_TV_OPEN_M_START_KR_RUN");
                    button2Text = ResourcesMgr.GetText("COM_SID_CANCEL");
                    button3Text = ResourcesMgr.GetText("COM_TV_SID_GAMES_MSG_GAMEPAD_GUIDE");
                    msgStyle = 3;
                    defaultFocus = 0;
                    break;
                case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    // This type and the next use literal message text instead of a ResourcesMgr
                    // lookup and show a single OK button.
                    cont = "본 게임은 청소년 이용불가 게임물로 이용하실 수 없습니다";
                    button1Text = ResourcesMgr.GetText("SID_OK");
                    msgStyle = 1;
                    defaultFocus = 0;
                    break;
                case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
                    title = ResourcesMgr.GetText("COM_SID_INFORMATION_M_INFO");
                    cont = "본 게임은 청소년 이용불가 게임물로 본인인증이 필요합니다. PC나 모바일을 통해 아래 사이트에서 삼성계정 로그인 후 본인인증을 하실 수 있습니다. << A >> ";
                    button1Text = ResourcesMgr.GetText("SID_OK");
                    msgStyle = 1;
                    defaultFocus = 0;
                    break;
            }
            para["title"] = title;
            para["contentText"] = cont;
            para["msgStyle"] = msgStyle;
            para["defaultFocus"] = defaultFocus;
            // Empty button texts are left out of the JSON, so ShowBasePopup keeps
            // CommonPopupParam's own defaults for those buttons.
            if (!string.IsNullOrEmpty(button1Text))
            {
                para["button1Text"] = button1Text;
            }
            if (!string.IsNullOrEmpty(button2Text))
            {
                para["button2Text"] = button2Text;
            }
            if (!string.IsNullOrEmpty(button3Text))
            {
                para["button3Text"] = button3Text;
            }
            // For NeedUpdatePopup the object holds title, contentText, msgStyle 2, defaultFocus 0,
            // button1Text and button2Text, with no button3Text.
            ShowBasePopup(para);
        }

        /// <summary>
        /// Show Base Popup
        /// </summary>
        public void ShowBasePopup(JObject jsonParm = null)
        {
            LaunchPluginLogger.Log("jsonParm : " + jsonParm?.ToString());
            try
            {
                // Stays 0 unless msgStyle, title and contentText are all present. In that case no
                // button text is read from the JSON, and the CommonPopupParam constructor defaults
                // remain.
                short msgStyle = 0;
                BasePopup.CommonPopupParam para = new BasePopup.CommonPopupParam();
                if (jsonParm != null)
                {
                    if (jsonParm["msgStyle"] != null && jsonParm["title"] != null && jsonParm["contentText"] != null)
                    {
                        // The JSON number is converted to a signed byte and widened to short.
                        // GetStyle then maps it to a style.
                        msgStyle = Convert.ToSByte(jsonParm["msgStyle"]);
                        para.msgStyle = GetStyle(msgStyle);
                        para.title = jsonParm["title"].ToString();
                        para.contentText = jsonParm["contentText"].ToString();
                    }
                    // this popup style requires least one button.
                    if (msgStyle >= 1)
                    {
                        // Only texts within the style's button count are read, e.g. with msgStyle
                        // 2 a button3Text entry is ignored.
                        if (jsonParm["button1Text"] != null)
                        {
                            para.button1Text = jsonParm["button1Text"].ToString();
                        }
                    }
                    // this popup style requires least two button.
                    if (msgStyle >= 2)
                    {
                        if (jsonParm["button2Text"] != null)
                        {
                            para.button2Text = jsonParm["button2Text"].ToString();
                        }
                    }
                    // this popup style requires least three button.
                    if (msgStyle >= 3)
                    {
                        if (jsonParm["button3Text"] != null)
                        {
                            para.button3Text = jsonParm["button3Text"].ToString();
                        }
                    }
                    if (jsonParm["defaultFocus"] != null)
                    {
                        // Index of the button focused at start. It is used both for
                        // FocusedButtonIndex and for the first voice guide.
                        para.defaultfocus = Convert.ToInt16(jsonParm["defaultFocus"]);
                    }
                }
                LaunchPluginLogger.Log("new basePopup");
                // The BasePopup constructor renders the popup at once, and ShowView then shows its
                // background.
                basePopup = new BasePopup(para);
                basePopup.ShowView();
                // Both handlers are attached after construction, and HideView detaches both before
                // disposing the popup.
                basePopup.bgView.KeyEvent += OnKeyPressed;
                basePopup.commonPopup.ButtonEvent += OnStateChangeEvent;
                basePopup.commonPopup.FocusedButtonIndex = para.defaultfocus;
                // With the default interval, the popup closes itself after 60 seconds unless a
                // focus change restarts the timer.
                StartTimer();
                PlayVoiceGuide(para.defaultfocus);
            }
            catch (Exception e)
            {
                // A failure while building or wiring the popup is only logged. The dim from
                // CreateBasePopup stays until HideView runs.
                LaunchPluginLogger.Log("exception:" + e.ToString());
            }

        }

        /// <summary>
        /// Hide view.
        /// </summary>
        public void HideView()
        {
            LaunchPluginLogger.Log("");
            // The dim and the timer are cleared even when no popup exists. A second HideView call
            // repeats only these two steps, because basePopup is already null.
            LaunchPluginDimView.Instance.DestroyDim();
            StopTimer();
            if (basePopup != null)
            {
                // Reverses the RaiseToTop done when the popup was rendered.
                LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();
                basePopup.bgView.KeyEvent -= OnKeyPressed;
                View focusWgt = LaunchPluginCommonUtils.GetLastFocusWgt();
                LaunchPluginLogger.Log("focusWgt:" + focusWgt);
                // Focus goes back to the widget recorded by LaunchPluginCommonUtils, so navigation
                // resumes where it was before the popup.
                FocusManager.Instance.SetCurrentFocusView(focusWgt);
                basePopup.commonPopup.ButtonEvent -= OnStateChangeEvent;
                // Removes and disposes the component and its background. Both event handlers are
                // already detached at this point.
                basePopup.HideView();

                LaunchPluginCommonUtils.ComponentDispose(basePopup);
                basePopup = null;
                // Tells the popup controller that the popup is gone.
                LaunchPluginPopupController.Instance.HidePopup();
            }
            LaunchPluginLogger.Log("END");
        }

        /// <summary>
        /// Get style.
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public BasePopup.PopupStyle GetStyle(short num)
        {
            // Any value other than 1, 2 or 3, such as 0 or 5, falls through to OneButton.
            if (num == 1)
            {
                return BasePopup.PopupStyle.OneButton;
            }
            else if (num == 2)
            {
                return BasePopup.PopupStyle.TwoButton;
            }
            else if (num == 3)
            {
                return BasePopup.PopupStyle.ThreeButton;
            }
            return BasePopup.PopupStyle.OneButton;
        }

        private void PlayVoiceGuide(int defaultFocusIdx)
        {
            LaunchPluginLogger.Log("");
            if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                StringBuilder ttsBuider = new StringBuilder();
                // Builds the title, a comma and space, then the message directly followed by the
                // focused button's text, a space and the "button" resource text. For a title
                // "Info", message "M" and button "OK", the result starts "Info, MOK ".
                ttsBuider.Clear().Append(basePopup.commonPopup.TitleText).Append(", ")
                                         .Append(basePopup.commonPopup.MessageText).Append(basePopup.commonPopup.GetButtonText(defaultFocusIdx)).Append(" ")
                                         .Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
                LaunchPluginTTSWrapper.GetInstance().Play(ttsBuider.ToString(), false);
            }
        }

        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            LaunchPluginLogger.Log("");
            // Only the key-down of XF86Back closes the popup, and the callbacks are not invoked.
            // Returning false leaves the event unconsumed.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                HideView();
            }
            return false;
        }

        /// <summary>
        /// Call back for popup state change event.
        /// </summary>
        /// <param name="e"></param>
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log("");
            // Events from a sender that is not a PopupBase are ignored.
            PopupBase source = sender as PopupBase;
            if (null == source)
            {
                LaunchPluginLogger.Log("source is null");
                return;
            }
            // Events that are neither a focus change nor a click are ignored.
            if (e.EventType == PopupBase.EventTypes.FocusChange)
            {
                OnPopupFocusChangeCmd(sender, e.ButtonIndex);
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonClick)
            {
                LaunchPluginLogger.Log("focus index : " + source.FocusedButtonIndex.ToString() + ",ButtonClicked index : " + e.ButtonIndex.ToString());
                OnPopupButtonClicked(sender, e.ButtonIndex);
            }
        }

        /// <summary>
        /// Call back for on popup button clicked.
        /// </summary>
        private void OnPopupButtonClicked(object sender, int buttonIndex)
        {
            LaunchPluginLogger.Log("");
            // The popup is hidden before the result is built. HideView resets neither popupType
            // nor popupPara, so both still describe the clicked popup.
            HideView();
            JObject result = new JObject();
            if (buttonIndex == 0)
            {
                switch (popupType)
                {
                    // These types add no result entry, so the callbacks receive an empty object,
                    // "{}".
                    case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
                    case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
                    case LaunchPluginDefines.PopupType.PinPopup:
                        //Do nothing
                        break;
                    case LaunchPluginDefines.PopupType.NeedLoginPopup:
                        {
                            LaunchPluginLogger.Log("show sso popup");
                            // NeedLoginPopup's first button yields a result entry holding the
                            // integer value of RESULT_OK.
                            result["result"] = (int)LaunchPluginDefines.PopupResult.RESULT_OK;
                        }
                        break;
                    case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                        {
                            LaunchPluginLogger.Log("update this app");
                            result["result"] = (int)LaunchPluginDefines.PopupResult.RESULT_UPDATE;
                            if (popupPara != null && popupPara["appId"] != null)
                            {
                                // appId is copied from the param passed to CreateBasePopup, when
                                // one was given.
                                result["appId"] = popupPara["appId"];
                            }
                        }
                        break;
                    case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                        {
                            LaunchPluginLogger.Log("gamepad OPEN and run app.");
                            result["result"] = (int)LaunchPluginDefines.PopupResult.PopupGamepadGameLoad;
                        }
                        break;
                    default:
                        //none do
                        break;
                }
            }
            else if (buttonIndex == 1)
            {
                switch (popupType)
                {
                    case LaunchPluginDefines.PopupType.AccountAgeTooSmallPopup:
                    case LaunchPluginDefines.PopupType.AccountNoAgeInfoPopup:
                    case LaunchPluginDefines.PopupType.PinPopup:
                        //Do nothing
                        break;
                    case LaunchPluginDefines.PopupType.NeedLoginPopup:
                        {
                            LaunchPluginLogger.Log("cancel login.");
                            result["result"] = (int)LaunchPluginDefines.PopupResult.RESULT_FAIL;
                        }
                        break;
                    case LaunchPluginDefines.PopupType.NeedUpdatePopup:
                        {
                            LaunchPluginLogger.Log("update this app later. The old version will be launched.");
                            result["result"] = (int)LaunchPluginDefines.PopupResult.RESULT_UPDATELATER;
                            if (popupPara != null && popupPara["appId"] != null )
                            {
                                result["appId"] = popupPara["appId"];
                            }
                        }
                        break;
                    case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                        {
                            LaunchPluginLogger.Log("gamepad cancel.");
                            result["result"] = (int)LaunchPluginDefines.PopupResult.PopupGamepadCancel;
                        }
                        break;
                    default:
                        //none do
                        break;
                }
            }

            else if (buttonIndex == 2)
            {
                // A third button exists only for the gamepad popup. Every other type gives an
                // empty result for index 2.
                switch (popupType)
                {
                    case LaunchPluginDefines.PopupType.GamepadConnectionPopup:
                        {
                            LaunchPluginLogger.Log("gamepad guide.");
                            result["result"] = (int)LaunchPluginDefines.PopupResult.PopupGamepadGuide;
                        }
                        break;
                    default:
                        //none do
                        break;
                }
            }
            // The callbacks run after every click, even when the result is empty.
            popupCallback?.Invoke(result.ToString());        
        }

        private void OnPopupFocusChangeCmd(object sender, int buttonIndex)
        {
            LaunchPluginLogger.Log("buttonIndex = " + buttonIndex.ToString());
            // On a focus change, TTS reads only the newly focused button's label followed by the
            // "button" resource text.
            if (buttonIndex >= 0)
            {
                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
                {
                    string message = "";
                    message = basePopup.commonPopup.GetButtonText(buttonIndex) + " " + ResourcesMgr.GetText("TV_SID_BUTTON");
                    LaunchPluginTTSWrapper.GetInstance().Play(message, false);
                }
            }
            // A non-negative index restarts the 60-second timer, so each focus move delays the
            // auto-close. A negative index stops the timer, and the popup then stays open until a
            // click or Back.
            if (buttonIndex >= 0)
            {
                StartTimer();
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Uses the same remove-then-add step as CreateBasePopup, so callers can register a
        /// callback without creating a popup.
        /// </summary>
        public void AddpopupCallback(Action<string> cb)
        {
            LaunchPluginLogger.Log("");
            if (popupCallback != null)
            {
                popupCallback -= cb;
            }
            popupCallback += cb;
        }

        /// <summary>
        /// Hide popup when idle deactive.
        /// </summary>
        private void OnDeactiveHide(object obj)
        {
            LaunchPluginLogger.Log("");
            HideView();
        }
        /// <summary>
        /// Create timer.
        /// </summary>
        private void StartTimer(uint millisecond = 60000)
        {
            // Stopping first keeps a single timer alive, and calling this again restarts the
            // countdown from the full interval.
            StopTimer();

            LaunchPluginLogger.Log("CreateTimer! ");
            // The interval is in milliseconds, so the default 60000 means 60 seconds.
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        /// <summary>
        /// Stop and destroy timer.
        /// </summary>
        private void StopTimer()
        {
            LaunchPluginLogger.Log("");
            if (timer != null)
            {
                timer.Stop();
                // The handler is removed before Dispose, so the discarded timer can no longer call
                // TimerTick.
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Tick function of timer.
        /// Hide popup.
        /// </summary>
        /// <returns>Return False to stop the timer, because one event doesn't needs repetition.</returns>
        private bool TimerTick(object source, EventArgs e)
        {
            LaunchPluginLogger.Log("");
            // HideView also stops and disposes this timer, and returning false keeps it from
            // firing again.
            HideView();
            return false;
        }
    }
}
