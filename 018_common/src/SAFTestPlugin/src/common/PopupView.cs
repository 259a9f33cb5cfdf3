/*
 * Shows one reusable bottom popup whose title, message, buttons, focus, timeout and launch target
 * come from a JSON object. Init stores the caller and the view that gets focus back, and Show then
 * reads the JSON, builds the popup on a shared translucent root layer, and starts an auto-hide
 * timer. All state lives in fields of the shared Instance, so each Show overwrites what the
 * previous one set. Button presses, the Back key and the timer all end in Hide. Hide disposes the
 * popup, hides the background, stops the timer and restores the saved focus.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Color = Tizen.NUI.Color;
using Path = Tizen.NUI.Path;
using Newtonsoft.Json.Linq;
namespace Tizen.TV.Service.SAFTest
{
    public class PopupView
    {
        private Tizen.TV.FLUX.Component.PopupBottom popup;
        private Layout bgView;
        private Timer timer;
        private string callerName = "";
        private string userParam = "";
        private bool isUsedPayload;
        private FluxView lastFocusView;
        private RootLayout popupBgLayout;
        private string popupType = "";
        private string title = "";
        private string message = "";
        /// <summary>
        /// Filled by SetParams from the buttonNTextkeys and read by position in CreateMsgBox, so it
        /// may hold fewer entries than buttonNum.
        /// </summary>
        private List<string> buttonList = new List<string>();
        private int buttonNum = 0;
        private int defaultFocus = 0;
        /// <summary>
        /// Auto-hide delay in milliseconds, used by Show; 60000 is one minute, restored by
        /// InitParams and replaced by the JSON "timer" value.
        /// </summary>
        private uint mSeconds = 60000;
        private string appid = "";
        private string payload = "";
        public PopupView()
        {
        }

        /// <summary>
        /// Shared instance whose fields carry state between Show and Hide, so callers reuse one
        /// popup and one background layer.
        /// </summary>
        public static PopupView Instance = new PopupView();


        /// <summary>
        /// Init() 
        /// </summary>
        public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null, FluxView lastFocus = null)
        {
            PluginLogger.I();
            // The cast throws InvalidCastException unless parentView is really a Layout.
            bgView = (Layout)parentView;
            this.callerName = callerID;
            this.lastFocusView = lastFocus;

        }

        /// <summary>
        /// Show
        /// </summary>
        public void Show(JObject viewinfo = null)
        {
            PluginLogger.I();

            // SetParams must run first because CreateMsgBox reads the fields it sets; StartTimer
            // comes last and replaces any running timer.
            SetParams(viewinfo);
            //Create popup
            CreateMsgBox();
            StartTimer(mSeconds);
        }

        /// <summary>
        /// Reads the popup settings from the given JSON data.
        /// </summary>
        private void SetParams(JObject mdata)
        {
            PluginLogger.I();
            // A null argument returns before InitParams, so the popup is built again from the
            // previous call's settings.
            if (mdata == null)
            {
                return;
            }
            InitParams();
            JObject viewinfo = mdata;
            PluginLogger.I(" data:" + viewinfo);
            popupType = (viewinfo["popupType"])?.ToString();
            title = (viewinfo["title"])?.ToString();
            message = (viewinfo["message"])?.ToString();
            if (viewinfo["buttonNum"] != null)
            {
                // The explicit JToken cast throws if the value cannot be converted to int.
                buttonNum = (int)viewinfo["buttonNum"];
            }
            if (viewinfo["defaultFocus"] != null)
            {
                defaultFocus = (int)viewinfo["defaultFocus"];
            }
            if (viewinfo["timer"] != null)
            {
                mSeconds = (uint)viewinfo["timer"];
            }
            appid = (viewinfo["appId"])?.ToString();
            payload = (viewinfo["payload"])?.ToString();
            if (viewinfo["isUsedPayload"] != null)
            {
                // Boolean.Parse accepts "true" or "false" in any case and throws FormatException
                // for any other text.
                isUsedPayload = System.Boolean.Parse((viewinfo["isUsedPayload"]).ToString());
            }
     
            PluginLogger.I("popupType = " + popupType + " ,title = " + title + " ,message = " + message
                                      + ",buttonNum = " + this.buttonNum.ToString()
                                      + ",defaultFocus = " + this.defaultFocus.ToString()
                                      + ", timer(ms) = " + this.mSeconds.ToString()
                                      );

            // Missing keys are skipped without a placeholder, so later texts shift down; with
            // buttonNum 2 and only "button1Text" present, that text lands at index 0 and is shown
            // on button 0.
            for (int i = 0; i < this.buttonNum; i++)
            {
                string buttonindex = string.Empty;
                buttonindex = "button" + i.ToString() + "Text";
                if (viewinfo[buttonindex] != null)
                {
                    buttonList.Add((viewinfo[buttonindex]).ToString());
                    PluginLogger.I(" ,button"+i.ToString()+ "Text = " + buttonList[buttonList.Count - 1]);
                }
            }
        }




        /// <summary>
        /// Create popup bg view.
        /// </summary>
        public RootLayout CreateBg()
        {
            PluginLogger.I("begin");
            // The layer is created once on the default layer; after Hide has only hidden it, later
            // calls just show it again.
            if (popupBgLayout == null)
            {
                PluginLogger.I("create popup bg view");
                popupBgLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LINEAR_LAYOUT_VERTICAL)
                {
                    Name = "popupBgLayout",
                    BackgroundColor = new Color(0.5f, 0.6f, 0.7f, 0.5f),
                };
                popupBgLayout.LayoutParam.Align = Aligns.CENTER;
                // Back-key handling is attached to this layer rather than to the popup.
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
            // Hide disposes and nulls the popup, so each Show after a Hide builds a new one and
            // subscribes ButtonEvent exactly once for it.
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01")
                {
                    Name = "POPUP",
                };
                popup.ButtonEvent += ButtonEventHandler;

            }
            PluginLogger.I();

            popup.UnitSize = new UnitSize(125, 50);
            popup.TitleText = title;
            popup.MessageText = message;
            popup.ButtonCount = buttonNum;
            popup.CellVerticalAlignment = VerticalAlignmentType.Center;
 
            for (int i = 0; i < this.buttonNum; i++)
            {

                // Guards the index because buttonList can be shorter than buttonNum, leaving later
                // buttons without text.
                if (i < buttonList.Count && buttonList[i] != null)
                {
                    popup.SetButtonText(i, buttonList[i]);
                    PluginLogger.I("buttonlist "+ i.ToString() +" = " + buttonList[i]);
                }
            }


            // popup Message height auto fit
            int messHeight = GetTextHeightForWidth(popup.MessageText, popup.GetElement("Message").UnitSizeWidth);
            PluginLogger.I("text height =" + messHeight.ToString());
            // The message is measured at the message element's width; for a measured height of 24
            // the message becomes 24 and the popup 24 + 29 = 53, while 18 or less gives a fixed
            // height of 47.
            if (messHeight > 18)
            {
                popup.GetElement("Message").UnitSizeHeight = messHeight;
                popup.UnitSizeHeight = messHeight + 29;
            }
            else
            {
                popup.UnitSizeHeight = 47;
            }

            var layout = CreateBg();
            layout.Add(popup);
            layout.UpdateLayout();
            layout.RaiseToTop();
            // Focus is set after the popup is added to the layout and the layout is updated.
            popup.FocusedButtonIndex = defaultFocus;
        }


        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            PluginLogger.I();
            // Events from senders that are not PopupBase are logged and ignored.
            if ((sender as PopupBase) == null)
            {
                PluginLogger.E("sender is null");
                return;
            }

            // For these three types only a press on the first button closes the popup; every other
            // event is ignored.
            if(popupType == "PINGPONG" || popupType == "SUCCESS" || popupType =="FAIL")
            {
                if (e.ButtonIndex == 0 && e.EventType == PopupBase.EventTypes.Pressed)
                {
                    Hide();
                }
                return;
            }

            if (popupType == "DeeplinkTest")
            {
                // Button 0 hides the popup and launches appid with the stored payload, and button
                // 1 only hides it.
                if (e.ButtonIndex == 0 && e.EventType == PopupBase.EventTypes.Pressed)
                {
                    PluginLogger.I("popupType = " + popupType + ", appid = " + appid + " callerName = " + callerName + " FocusButtonIndex = " + e.ButtonIndex.ToString());
                    Hide();
                    //launch app
                    CommonFunctions.LaunchApp(appid, payload, callerName, isUsedPayload);
                }

                if (e.ButtonIndex == 1 && e.EventType == PopupBase.EventTypes.Pressed)
                {
                    Hide();
                }

                return;
            }
            return;
        }


        private bool BgViewKeyEventHandler(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.State = " + e.Key.State.ToString() + ",e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            // Only a key-down of XF86Back is consumed (true); every other key returns false.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    Hide();
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Hide popup view.
        /// </summary>
        public void Hide()
        {
            PluginLogger.I();
            if (popup != null)
            {
                // The handler is removed before Dispose so the popup holds no reference back to
                // this object.
                popup.ButtonEvent -= ButtonEventHandler;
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
                // The background is only hidden, not removed, so CreateBg can show it again.
                popupBgLayout.Hide();
            }

            StopTimer();
            callerName = "";
            if (lastFocusView != null)
            {
                // Focus returns to the view passed to Init, if one was given.
                FocusManager.Instance.SetCurrentFocusView(lastFocusView);
            }


        }

        private void InitParams()
        {
            PluginLogger.I();
            popupType = "";
            message = "";
            title = "";
            // The list is cleared so that buttons from the previous show are not appended to.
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
            PluginLogger.I("CreateTimer! " + mSeconds.ToString());
            // Stopping first keeps at most one timer alive, so a repeated Show restarts the
            // countdown instead of adding a second one.
            StopTimer();
            timer = new Timer(mSeconds);
            timer.Tick += TimerTick;
            timer.Start();
        }

        public void StopTimer()
        {
            PluginLogger.I();
            // Returns early when no timer exists, so the StopTimer call in Hide does nothing after
            // the timer is already gone.
            if (timer == null)
            {
                return;
            }
            timer.Stop();
            timer.Tick -= TimerTick;
            timer.Dispose();
            timer = null;
        }
        private bool TimerTick(object source, System.EventArgs e)
        {
            PluginLogger.I();
            Hide();
            // Returning false stops the NUI timer from firing again; Hide has already stopped and
            // disposed it.
            return false;
        }




        private int GetTextHeightForWidth(string text, int width )
        {
            // Measures the height by laying the text out in a temporary multi-line TextBox with
            // the given width and clipping, reading its unit height, then disposing it.
            TextBox FontInfoText = new TextBox("C_TextBoxMultiLine_01");
            FontInfoText.UnitSizeWidth = width;
            FontInfoText.OverflowOption = TextBox.Overflow.CLIP;
            FontInfoText.Text = text;
            int high = -1;
            high = FontInfoText.UnitSize.Height;
            FontInfoText.Dispose();
            FontInfoText = null;
            return high;

        }
    }
}
