/*
 * Builds, shows and removes a bottom popup that reports a network problem, and reports each step
 * to the host as a JObject through a single callback. Init must come first: it stores the parent
 * layout and callback and loads text resources. Show fills the shared fields from system settings
 * or from a JSON description, builds the popup, starts an auto-hide timer and sends a shown event.
 * Focus changes restart the timer, and clicks are reported with the current network type.
 * HideErrorPopup runs on Back, on timer expiry or at the host's request; it disposes the popup,
 * sends a hidden event and clears the callback and parent.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.NetErrorPopup
{
    public class NetErrorPopupView
    {
        /// <summary>
        /// Single shared instance, so only one popup and one set of fields are tracked at a time.
        /// </summary>
        public static NetErrorPopupView Instance = new NetErrorPopupView();

        private static readonly string USER_PARAM_WIFI_CONNECT_ERROR = "wifi_connect_error";
        private static readonly string USER_PARAM_DEFAULT_NETWORK_ERROR = "default_network_error";

        private string callerName = "";
        private string popupType = "";
        private string userParam = "";
        private string title = "";
        private string message = "";

        private int buttonNum = 0;
        private List<string> buttonList = new List<string>();
        private int defaultFocus = 0;
        /// <summary>
        /// Auto-hide delay in milliseconds, 60000 by default. InitParams restores it and a JSON
        /// "timer" value can override it.
        /// </summary>
        private uint mSeconds = 60 * 1000;

        /// <summary>
        /// Starts at -1, so the first focus event brings it to 0 and only later events pass the
        /// focusTimes &gt; 0 check in ButtonEventHandler.
        /// </summary>
        private int focusTimes = -1;

        private PopupBottom popup = null;
        private Layout bgView = null;
        private UIPlugInEventHandler NetErrorCallBack;

        private Timer timer;

        /// <summary>
        /// The parent view is cast directly to Layout, so a non-Layout parent throws
        /// InvalidCastException here. LoadDll loads the text assemblies that SetParams later reads
        /// its strings from.
        /// </summary>
        public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("NetErrorPopupPluginVersion is " + CommonDefines.NetErrorPopupPluginVersion);
            bgView = (Layout)parentView;
            callerName = callerID;
            NetErrorCallBack = callback;
            ResourceManager.Instance.LoadDll();
        }

        /// <summary>
        /// Show the net error popup
        /// </summary>
        /// <param name="viewinfo"></param>
        public void Show(object viewinfo = null)
        {
            PluginLogger.I("");
            // Without a description the content is chosen from system settings; otherwise every
            // field comes from the JSON in viewinfo.
            if (viewinfo == null)
            {
                SetParams();
            }
            else
            {
                SetParams(viewinfo);
            }

            CreateMsgBox();
            // The timer is armed after the popup is built, so on expiry it hides the popup that
            // was just shown.
            StartTimer(mSeconds);
            JObject param = new JObject();
            param["popupType"] = popupType;
            param["userParam"] = userParam;
            param["eventType"] = CommonDefines.EVENT_NET_ERROR_POPUP_SHOWN;
            param["title"] = title;
            param["message"] = message;
            // defaultFocus must be a valid index into buttonList or this throws
            // ArgumentOutOfRangeException. With defaultFocus 0 the payload carries the first
            // button's text.
            param["buttonText"] = buttonList[defaultFocus];
            NetErrorCallBack?.Invoke(null, param);
        }

        private void SetParams()
        {
            PluginLogger.I("");
            // Clears the previous fields and empties buttonList first, because the branches below
            // append to the list rather than replace it.
            InitParams();
            try
            {
                string strNetworkType = Vconf.GetString("db/menu/network/network_type");
                PluginLogger.I("strNetworkType = " + strNetworkType);
                int nWifiEnable;
                Vconf.GetInt("db/wifi/enabled", out nWifiEnable);
                PluginLogger.I("nWifiEnable = " + nWifiEnable);

                /* wifi info */
                if (strNetworkType == "Wireless" && nWifiEnable == 0)
                {
                    popupType = CommonDefines.POPUP_TYPE;
                    title = PluginTextResources.TextResources.Resources.TV_SID_CBJAN_NO_WIFI_CONNECTION;
                    message = PluginTextResources.TextResources.Resources.COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE;
                    userParam = USER_PARAM_WIFI_CONNECT_ERROR;
                    buttonNum = 2;
                    defaultFocus = 0;

                    buttonList.Add(PluginTextResources.TextResources.Resources.TV_SID_CONNECT);
                    buttonList.Add(PluginTextResources.TextResources.Resources.COM_SID_CANCEL);
                }
                else //network error
                {
                    SetNetworkErrorParams();
                }
                PluginLogger.I("popupType = " + popupType + " ,title = " + title + " ,message = " + message
                    + " ,userParam = " + userParam + ",buttonNum = " + buttonNum.ToString() + ",defaultFocus = " + defaultFocus.ToString()
                        + ", button0Text = " + buttonList[0] + ", button1Text = " + buttonList[1] + ", timer(ms) = " + mSeconds.ToString());
            }
            catch (Exception e)
            {
                // If reading settings fails, the fields are reset and the generic content is used,
                // so Show still has two button texts to display.
                PluginLogger.E("SetParams exception = " + e.Message);
                InitParams();
                SetNetworkErrorParams();
            }
        }

        /// <summary>
        /// Used by both the settings path and its failure path. It sets two buttons, troubleshoot
        /// then cancel, with focus on the first.
        /// </summary>
        private void SetNetworkErrorParams()
        {
            popupType = CommonDefines.POPUP_TYPE;
            title = PluginTextResources.TextResources.Resources.TV_SID_FRAMETV_NETWORK_ERROR;
            message = PluginTextResources.TextResources.Resources.TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION;
            userParam = USER_PARAM_DEFAULT_NETWORK_ERROR;
            buttonNum = 2;
            defaultFocus = 0;

            buttonList.Add(PluginTextResources.TextResources.Resources.COM_TV_SID_TROUBLESHOOT);
            buttonList.Add(PluginTextResources.TextResources.Resources.COM_SID_CANCEL);
        }

        /// <summary>
        /// mdata's ToString must be JSON object text. JObject.Parse throws otherwise, and nothing
        /// here catches it, so the exception leaves Show. Absent keys keep the InitParams defaults.
        /// </summary>
        private void SetParams(object mdata)
        {
            PluginLogger.I("");
            if (mdata == null)
            {
                return;
            }
            InitParams();
            JObject objData = JObject.Parse(mdata.ToString());
            PluginLogger.I(" data:" + objData);
            if (objData["popupType"] != null)
            {
                popupType = objData["popupType"].ToString();
            }
            if (objData["title"] != null)
            {
                title = objData["title"].ToString();
            }
            if (objData["message"] != null)
            {
                message = objData["message"].ToString();
            }
            if (objData["userParam"] != null)
            {
                userParam = objData["userParam"].ToString();
            }
            if (objData["message"] != null)
            {
                message = objData["message"].ToString();
            }
            if (objData["buttonNum"] != null)
            {
                // The explicit casts throw if buttonNum, defaultFocus or timer is present but not
                // a number. A negative timer value also fails the uint conversion.
                buttonNum = (int)objData["buttonNum"];
            }
            if (objData["defaultFocus"] != null)
            {
                defaultFocus = (int)objData["defaultFocus"];
            }
            if (objData["timer"] != null)
            {
                mSeconds = (uint)objData["timer"];
            }
            PluginLogger.I("popupType = " + popupType + " ,title = " + title + " ,message = " + message + " ,userParam = "
                + userParam + ",buttonNum = " + buttonNum.ToString() + ",defaultFocus = " + defaultFocus.ToString() + ", timer(ms) = " + mSeconds.ToString());
            // Button texts come from keys button0Text, button1Text and so on. A missing key adds
            // null so list positions still match button positions. For example, buttonNum 2 with
            // only button1Text present gives [null, text].
            for (int j = 0; j < buttonNum; j++)
            {
                string strButtonText = "button" + j.ToString() + "Text";
                if (objData[strButtonText] != null)
                {
                    buttonList.Add(objData[strButtonText].ToString());
                }
                else
                {
                    buttonList.Add(null);
                }
            }

        }

        private void CreateMsgBox()
        {
            PluginLogger.I("");
            // The popup is reused while it exists, and ButtonEventHandler is subscribed only when
            // it is created. HideErrorPopup unsubscribes it before disposing.
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01");
                popup.Name = CommonDefines.NAME_POPUP_NETERROR;
                popup.ButtonEvent += ButtonEventHandler;
            }

            popup.UnitSize = new UnitSize(125, 50);
            popup.TitleText = title;
            popup.MessageText = message;
            popup.ButtonCount = buttonNum;

            // A null entry leaves that button's text unchanged.
            for (int i = 0; i <= buttonNum - 1; i++)
            {
                if (buttonList[i] != null)
                {
                    popup.SetButtonText(i, buttonList[i]);
                }
            }

            int defaultWidth = 18;
            int msgTopBottomGap = 29;
            //Caculated the message height

            int height = GetTextHeightForWidth(popup.MessageText, ((FluxView)popup.GetElement("Message")).UnitSizeWidth);

            // If the measured message height is 18 units or less, the popup keeps the fixed height
            // of 47. A taller message gets its measured height, and the popup gets that height
            // plus 29; for example, a measured height of 40 gives a popup height of 69.
            if (height <= defaultWidth)
            {
                popup.UnitSizeHeight = 47;
            }
            else
            {
                ((FluxView)popup.GetElement("Message")).UnitSizeHeight = height;
                popup.UnitSizeHeight = height + msgTopBottomGap;
            }

            if (bgView != null)
            {
                bgView.Add(popup);
                // Subscribed on every CreateMsgBox call; HideErrorPopup removes it when it clears
                // bgView.
                bgView.KeyEvent += BgViewKeyEventHandler;
                bgView.UpdateLayout();
            }
            // Focus is set after the popup has been added and laid out in the parent.
            popup.FocusedButtonIndex = defaultFocus;
        }

        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            PopupBase source = sender as PopupBase;
            if (null == source)
            {
                PluginLogger.E("source is null");
                return;
            }

            /// <summary>
            /// Event triggered when focus moves in a popup.
            /// Click events are not included, include button movement events by touch.
            /// </summary>
            if (e.EventType == PopupBase.EventTypes.ButtonFocusChanged)
            {
                PluginLogger.I("source.Name =" + source.Name + ", FocusButtonIndex =" + e.ButtonIndex);
                // Any focus move restarts the full countdown, so the popup stays open while the
                // user is navigating.
                StartTimer(mSeconds);
                //START should be the first focus event filtered out
                focusTimes++;
                PluginLogger.I("focusTimes=" + focusTimes);
                if (focusTimes > 0)
                {
                    JObject param = new JObject();
                    param["popupType"] = popupType;
                    param["userParam"] = userParam;
                    param["eventType"] = CommonDefines.EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED;
                    param["FocusButtonIndex"] = e.ButtonIndex;
                    // This can be null when the JSON gave no text for that button index.
                    param["buttonText"] = buttonList[e.ButtonIndex];
                    NetErrorCallBack?.Invoke(null, param);
                }
            }

            else if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                PluginLogger.I("popupType = " + popupType + ", source.Name = " + source.Name + ", FocusButtonIndex = " + e.ButtonIndex);
                JObject param = new JObject();
                param["popupType"] = popupType;
                param["userParam"] = userParam;
                param["eventType"] = CommonDefines.EVENT_NET_ERROR_POPUP_BUTTON_CLICKED;
                param["FocusButtonIndex"] = e.ButtonIndex;
                // Read when the click happens, so the host receives the current type rather than
                // the type at Show time.
                param["networkType"] = Vconf.GetString("db/menu/network/network_type");
                NetErrorCallBack?.Invoke(null, param);
            }
        }

        // bgview KeyEvent Handler
        private bool BgViewKeyEventHandler(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            // Only a Back key press (Down state) is consumed, and it hides the popup. Returning
            // false lets every other key reach other handlers.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                HideErrorPopup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Can run more than once. When no popup exists it only detaches from the parent, stops the
        /// timer and clears the caller fields, and no hidden event is sent.
        /// </summary>
        public void HideErrorPopup()
        {
            PluginLogger.I("");
            if (popup != null)
            {
                // Unsubscribed before Dispose so no button event reaches this handler after the
                // popup is gone.
                popup.ButtonEvent -= ButtonEventHandler;
                if (bgView != null)
                {
                    bgView.Remove(popup);
                }
                popup.Dispose();
                popup = null;
                JObject param = new JObject();
                param["eventType"] = CommonDefines.EVENT_NET_ERROR_POPUP_HIDDEN;
                param["popupType"] = popupType;
                param["userParam"] = userParam;
                if (NetErrorCallBack != null)
                {
                    // Sent before NetErrorCallBack is cleared at the end of this method, so the
                    // host still receives it.
                    NetErrorCallBack(null, param);
                }
            }
            if (bgView != null)
            {
                bgView.KeyEvent -= BgViewKeyEventHandler;
                // Because the parent is dropped, Init must run again before a new popup can be
                // placed in a layout.
                bgView = null;
            }
            StopTimer();
            callerName = "";
            NetErrorCallBack = null;
        }

        /// <summary>
        /// Resets content, button state, the timer delay and the focus counter so each Show starts
        /// from defaults.
        /// </summary>
        private void InitParams()
        {
            PluginLogger.I("");
            popupType = "";
            title = "";
            message = "";
            buttonNum = 0;
            defaultFocus = 0;
            if (buttonList != null && buttonList.Count > 0)
            {
                buttonList.Clear();
            }
            mSeconds = 60 * 1000;
            focusTimes = -1;
        }

        private void StartTimer(uint mSeconds)
        {
            PluginLogger.I("CreateTimer! ");
            // A restart always disposes the old timer and creates a new one. This is how each
            // focus change resets the countdown to the full delay.
            StopTimer();
            if (timer == null)
            {
                timer = new Timer(mSeconds);
                timer.Tick += TimerTick;
            }
            timer.Start();
        }

        private bool TimerTick(object source, EventArgs e)
        {
            PluginLogger.I("");
            HideErrorPopup();
            // Returning false from a NUI Timer tick stops the timer after this single expiry.
            return false;
        }

        /// <summary>
        /// Stops and disposes the auto-hide timer. Does nothing if no timer exists.
        /// </summary>
        public void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Measures how tall the text would be by laying it out in a temporary multi-line TextBox
        /// at the given width. The box's resulting unit height is returned and the box is disposed
        /// right away.
        /// </summary>
        private int GetTextHeightForWidth(string text, int width)
        {
            int height = 0;
            TextBox textBox = new TextBox("C_TextBoxMultiLine_01");
            textBox.OverflowOption = 3;
            textBox.UnitSizeWidth = width;
            textBox.Text = text;
            height = textBox.UnitSize.Height;
            textBox.Dispose();
            textBox = null;
            return height;
        }

    }
}
