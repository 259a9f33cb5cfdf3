/*
 * Shows a modal message popup on a full-screen translucent background layer, configured from a
 * JSON object, and closes it on a button click, the Back key or a timeout. Callers share Instance:
 * Init stores the caller id and the view to refocus later, then Show copies the JSON fields into
 * this object, builds or reuses the PopupBottom and starts the auto-close timer. The button
 * handler, the Back key handler and the timer all close through Hide, which disposes the popup,
 * hides the background layer, stops the timer and restores focus. What a button click does depends
 * on popupType.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFCommonPluginLog;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Tizen.TV.Service.SAFTest
{
    public class PopupView
    {
        private string callerName = "";
        private string userParam = "";

        private string popupType = "";
        private string title = "";
        private string message = "";

        private List<string> buttonList = new List<string>();
        /// <summary>
        /// Auto-close delay in milliseconds; 60000 is 60 seconds, restored by InitParams and
        /// overwritten by the JSON "timer" field.
        /// </summary>
        private uint mSeconds = 60000;
        private PopupBottom popup;
        private Layout bgView;
        private Timer timer;

        private int buttonNum;
        private int defaultFocus;

        //PopupTestPlugin
        private string appid = "";
        private string payload = "";
        /// <summary>
        /// InitParams does not reset this flag, so a value from an earlier Show stays in effect
        /// when later JSON omits "isUsedPayload".
        /// </summary>
        private bool isUsedPayload;

        //common
        private FluxView lastFocusView = null;
        /// <summary>
        /// Created once by CreateBg and kept for reuse; Hide only hides it.
        /// </summary>
        private RootLayout popupBgLayout;

        //SAFTestToolServer message box: run on OK
        public global::System.Action ConfirmCallback;

        public PopupView() { }

        /// <summary>
        /// One shared instance, so every caller reads and writes the same popup state.
        /// </summary>
        public static PopupView Instance = new PopupView();

        /// <summary>
        /// parentView must be a Layout or the cast throws; lastFocus is the view that Hide gives
        /// focus back to.
        /// </summary>
        public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null, FluxView lastFocus = null)
        {
            PluginLogger.I();
            bgView = (Layout)parentView;
            callerName = callerID;
            lastFocusView = lastFocus;
        }

        public void Show(JObject viewinfo = null)
        {
            PluginLogger.I();

            // Parameters are read before the box is built, and the timer starts only after it is
            // on screen.
            SetParams(viewinfo);
            CreateMsgBox();

            StartTimer(mSeconds);
        }

        private void SetParams(JObject mdata)
        {
            PluginLogger.I();
            // A null argument returns before InitParams, so the popup is rebuilt with the values
            // from the previous Show.
            if (mdata == null)
            {
                return;
            }
            InitParams();


            JObject jsonInfo = mdata as JObject;
            PluginLogger.I(" data:" + jsonInfo);

            popupType = jsonInfo["popupType"]?.ToString();
            title = jsonInfo["title"]?.ToString();
            message = jsonInfo["message"]?.ToString();

            if (jsonInfo["buttonNum"] != null)
            {
                // These casts throw if the JSON value cannot convert to a number.
                buttonNum = (int)jsonInfo["buttonNum"];
            }

            if (jsonInfo["defaultFocus"] != null)
            {
                defaultFocus = (int)jsonInfo["defaultFocus"];
            }

            if (jsonInfo["timer"] != null)
            {
                // For example, "timer": 5000 closes the popup after five seconds.
                mSeconds = (uint)jsonInfo["timer"];
            }

            appid = jsonInfo["appId"]?.ToString();
            payload = jsonInfo["payload"]?.ToString();
            if (jsonInfo["isUsedPayload"] != null)
            {
                // bool.Parse accepts "true" or "True" in any case and throws FormatException on
                // any other text.
                isUsedPayload = bool.Parse(jsonInfo["isUsedPayload"].ToString());
            }

            PluginLogger.I("popupType = " + popupType + " ,title = " + title + " ," + "message = "
                                + message + ",buttonNum = " + buttonNum + ",defaultFocus = " + defaultFocus
                                + ", timer(ms) = " + mSeconds);

            // Keys are button0Text, button1Text and so on; a missing key adds null so list index
            // matches button index, e.g. buttonNum 2 with only button1Text gives [null, text].
            for (int i = 0; i < buttonNum; i++)
            {
                string buttonText = string.Empty;
                buttonText = "button" + i + "Text";
                if (jsonInfo[buttonText] != null)
                {
                    buttonList.Add(jsonInfo[buttonText].ToString());
                    PluginLogger.I(" ,button" + i + "Text = " + buttonList[i]);
                }
                else
                {
                    buttonList.Add(null);
                }
            }
        }

        /// <summary>
        /// The first call creates the layer on the default layer and hooks the Back key handler;
        /// later calls only show the existing layer.
        /// </summary>
        public RootLayout CreateBg()
        {
            PluginLogger.I("begin");
            if (popupBgLayout == null)
            {
                PluginLogger.I("create popup bg view");
                popupBgLayout = new RootLayout(Window.Instance.GetDefaultLayer())
                {
                    Name = "popupBgLayout",
                    BackgroundColor = new Color(0.5f, 0.6f, 0.7f, 0.5f),
                };
                popupBgLayout.LayoutParam.Align = Aligns.Center;
                popupBgLayout.KeyEvent += BgViewKeyEventHandler;
                popupBgLayout.RaiseToTop();
            }
            else
            {
                popupBgLayout.Show();
            }
            return popupBgLayout;
        }

        private void CreateMsgBox()
        {
            PluginLogger.I();

            // The popup is reused only when Hide has not disposed it since the last Show.
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01");
                popup.Name = "POPUP";
                popup.ButtonEvent += ButtonEventHandler;
            }

            PluginLogger.I();
            popup.UnitSize = new UnitSize(125, 50);
            popup.TitleText = title;
            popup.MessageText = message;
            popup.ButtonCount = buttonNum;
            popup.CellVerticalAlignment = VerticalAlignmentType.Center;

            // A null entry leaves that button with the template's own text.
            for (int i = 0; i < buttonNum; i++)
            {
                if (buttonList[i] != null)
                {
                    popup.SetButtonText(i, buttonList[i]);
                    PluginLogger.I("buttonlist " + i + " = " + buttonList[i]);
                }
            }

            // Measures how tall the message would be at the message element's current width.
            int heightwidth = GetTextHeightForWidth(popup.MessageText, popup.GetElement("Message").UnitSizeWidth);
            PluginLogger.I("text height =" + heightwidth);

            // For example, a measured height of 25 units sets the message to 25 and the popup to
            // 54; 18 or less uses the fixed height 47.
            if (heightwidth > 18)
            {
                popup.GetElement("Message").UnitSizeHeight = heightwidth;
                popup.UnitSizeHeight = heightwidth + 29; ;
            }
            else
            {
                popup.UnitSizeHeight = 47;
            }

            RootLayout rootLayout = this.CreateBg();
            rootLayout.Add(popup);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();

            // Focus is set after the popup is added to the layout.
            popup.FocusedButtonIndex = defaultFocus;
        }

        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            PluginLogger.I();
            if (sender as PopupBase == null)
            {
                PluginLogger.E("sender is null");
                return;
            }

            // Any other popupType makes button clicks do nothing, leaving only Back or the timer
            // to close the popup.
            if (popupType == "PINGPONG" || popupType == "SUCCESS" || popupType == "FAIL")
            {
                if (e.ButtonIndex == 0 && e.EventType == PopupBase.EventTypes.Click)
                {
                    this.Hide();
                }
            }
            else if (popupType == "DeeplinkTest")
            {
                // Button 0 closes the popup and launches appid with the stored payload; button 1
                // only closes it.
                if (e.ButtonIndex == 0 && e.EventType == PopupBase.EventTypes.Click)
                {
                    PluginLogger.I("popupType = " + popupType + ", appid = " + appid + " callerName = "
                        + callerName + " FocusButtonIndex = " + e.ButtonIndex);

                    this.Hide();
                    CommonFunctions.LaunchApp(appid, payload, callerName, isUsedPayload);
                }
                if (e.ButtonIndex == 1 && e.EventType == PopupBase.EventTypes.Click)
                {
                    this.Hide();
                }
            }
            else if (popupType == "MSG" || popupType == "CONFIRM")
            {
                if (e.EventType == PopupBase.EventTypes.Click)
                {
                    // Only button 0 runs ConfirmCallback, and it runs after Hide so the popup is
                    // already gone; other buttons just close.
                    global::System.Action cb = e.ButtonIndex == 0 ? ConfirmCallback : null;
                    this.Hide();
                    cb?.Invoke();
                }
            }
        }

        private bool BgViewKeyEventHandler(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.State = " + e.Key.State + ",e.Key.KeyPressedName = " + e.Key.KeyPressedName);

            //KeyPress
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                this.Hide();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each step checks for null, so repeated calls do no harm; bgView is cleared, so Init must
        /// run again to set it.
        /// </summary>
        public void Hide()
        {
            PluginLogger.I();
            if (popup != null)
            {
                popup.ButtonEvent -= ButtonEventHandler;
                // The popup is detached from the background before it is disposed.
                popupBgLayout?.Remove(popup);
                popup.Dispose();
                popup = null;
            }
            if (bgView != null)
            {
                bgView = null;
            }
            if (popupBgLayout != null)
            {
                popupBgLayout.Hide();
            }

            StopTimer();

            callerName = "";

            if (lastFocusView != null)
            {
                // Gives focus back to the view passed to Init.
                FocusManager.Instance.SetCurrentFocusView(lastFocusView);
            }
        }

        private void InitParams()
        {
            PluginLogger.I();

            popupType = "";
            message = "";
            title = "";
            if (buttonList != null && buttonList.Count > 0)
            {
                buttonList.Clear();
            }
            appid = "";
            payload = "";
            buttonNum = 0;
            defaultFocus = 0;
            mSeconds = 60000;
        }

        private void StartTimer(uint mSeconds)
        {
            PluginLogger.I("CreateTimer! " + mSeconds);
            // Stopping any earlier timer first keeps it from firing and closing the new popup.
            StopTimer();

            timer = new Timer(mSeconds);
            timer.Tick += TimerTick;
            timer.Start();
        }

        public void StopTimer()
        {
            PluginLogger.I();
            if (timer == null)
            {
                return;
            }
            timer.Stop();
            // The handler is detached before Dispose so a disposed timer cannot call TimerTick.
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;
        }

        private bool TimerTick(object source, global::System.EventArgs e)
        {
            PluginLogger.I();
            // Closing on the first tick also disposes this timer through StopTimer.
            this.Hide();

            // Returning false tells the timer not to tick again.
            return false;
        }

        private int GetTextHeightForWidth(string text, int width)
        {
            // A temporary multi-line text box with the message text gives the needed height; it is
            // disposed before returning.
            TextBox hiddentext = new TextBox("C_TextBoxMultiLine_01");
            hiddentext.UnitSizeWidth = width;
            hiddentext.OverflowOption = 3;
            hiddentext.Text = text;

            int heightNeeded = -1;
            heightNeeded = hiddentext.UnitSize.Height;
            hiddentext.Dispose();

            return heightNeeded;
        }
    }
}
