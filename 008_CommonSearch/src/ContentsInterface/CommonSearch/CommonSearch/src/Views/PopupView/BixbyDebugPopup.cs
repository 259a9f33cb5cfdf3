/*
 * Shows a debug popup with one OK button and seven stacked menu buttons for diagnostic actions.
 * ShowPopup keeps the host layout and hide callback, builds the popup, then the menu buttons, and
 * only then wires the buttons' key events, because the buttons do not exist until they are built.
 * Menu 1 and Menu 3 flip an ON/OFF setting in SearchStorage and rewrite their own text to match.
 * The other menus export, show TV info or VIF debug data, or start a client test view, and most of
 * them close the popup first. HidePopup removes and disposes the popup and then always runs the
 * hide callback.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    class BixbyDebugPopup : PopupBaseView
    {
        /// <summary>
        /// Set by CreateMsgPopup and reset to null by HidePopup, which is how HidePopup knows
        /// whether there is a popup to remove.
        /// </summary>
        PopupBottom popup = null;
        /// <summary>
        /// The layout handed to ShowPopup; the popup is added to it and later removed from it.
        /// </summary>
        RootLayout bgView = null;
        private ButtonBasicText button1;
        private ButtonBasicText button2;
        private ButtonBasicText button3;
        private ButtonBasicText button4;
        private ButtonBasicText button5;
        private ButtonBasicText button6;
        private ButtonBasicText button7;

        public BixbyDebugPopup()
        {
            //do nothing
        }

        /// <summary>
        /// Bixby Debug Popup
        /// </summary>
        public override void ShowPopup(LitJson.JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {
            SearchLogger.Log("");
            bgView = rootLayout;
            hidecallback = callback;
            
            // Must run before CreateButtonArea, because the menu buttons are added to this popup's
            // custom area.
            CreateMsgPopup();
            CreateButtonArea();

            // All seven buttons share one handler, which tells them apart by their Name.
            button1.KeyEvent += ButtonClickEvent;
            button2.KeyEvent += ButtonClickEvent;
            button3.KeyEvent += ButtonClickEvent;
            button4.KeyEvent += ButtonClickEvent;
            button5.KeyEvent += ButtonClickEvent;
            button6.KeyEvent += ButtonClickEvent;
            button7.KeyEvent += ButtonClickEvent;
        }

        private void CreateMsgPopup()
        {
            SearchLogger.Log(" ");
            popup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "bixby_debug_Popup",
                UnitSize = new UnitSize(119, 110),
                TitleText = "Bixby Debug Popup"
            };

            popup.ButtonEvent += PopupButtonEventHandler;
            // A single footer button at index 0; PopupButtonEventHandler closes the popup when it
            // is clicked.
            popup.ButtonCount = 1;
            popup.SetButtonText(0, "OK");

            bgView.Add(popup);
            FunctionProvider.Instance.UpdateLayout(popup);
            FunctionProvider.Instance.UpdateLayout(bgView);
            // Brings the host layout to the front so the popup is drawn above other content.
            bgView.RaiseToTop();
            // Starts focus on the OK button.
            popup.FocusedButtonIndex = 0;
            SearchLogger.Log(" end");
        }

        private void CreateButtonArea()
        {
            SearchLogger.Log("start");

            //button1
            button1 = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitPosition = new UnitPosition(10, 3),
                UnitSize = new UnitSize(80, 7)
            };
            // The stored value decides the first label. If nothing is stored yet (empty string),
            // the label shows ON and ON is saved as the default. Any other value leaves the text
            // unset.
            string tunablecon = SearchStorage.Instance.GetItem("TunableCheck");
            if (tunablecon == "ON")
            {
                button1.Text = "1. Tunable check logic: ON";
            }
            else if (tunablecon == "OFF")
            {
                button1.Text = "1. Tunable check logic: OFF";
            }
            else if (tunablecon == "")
            {
                button1.Text = "1. Tunable check logic: ON";
                SearchStorage.Instance.SetItem("TunableCheck", "ON");
            }
            button1.Name = "Menu 1";
            button1.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button1);
            popup.AddToCustom(button1);

            //button2
            button2 = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitPosition = new UnitPosition(10, 14),
                UnitSize = new UnitSize(80, 7)
            };
            button2.Text = "2. Show TV Info Data";
            button2.Name = "Menu 2";
            button2.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button2);
            popup.AddToCustom(button2);

            //button3
            button3 = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitPosition = new UnitPosition(10, 25),
                UnitSize = new UnitSize(80, 7)
            };
            // Same rule as the tunable check, but an empty stored value defaults to OFF and OFF is
            // saved.
            string useusb = SearchStorage.Instance.GetItem("UseUSBData");
            if (useusb == "ON")
            {
                button3.Text = "3. Use USB data: ON";
            }
            else if (useusb == "OFF")
            {
                button3.Text = "3. Use USB data: OFF";
            }
            else if (useusb == "")
            {
                button3.Text = "3. Use USB data: OFF";
                SearchStorage.Instance.SetItem("UseUSBData", "OFF");
            }
            button3.Name = "Menu 3";
            button3.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button3);
            popup.AddToCustom(button3);

            //button4
            button4 = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitPosition = new UnitPosition(10, 36),
                UnitSize = new UnitSize(80, 7)
            };
            button4.Text = "4. Export TV info data to USB";
            button4.Name = "Menu 4";
            button4.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button4);
            popup.AddToCustom(button4);

            //button5
            button5 = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitPosition = new UnitPosition(10, 48),
                UnitSize = new UnitSize(80, 7)
            };
            button5.Text = "5. Show TV Info With Plus Data";
            button5.Name = "Menu 5";
            button5.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button5);
            popup.AddToCustom(button5);

            //button6
            button6 = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitPosition = new UnitPosition(10, 60),
                UnitSize = new UnitSize(80, 7)
            };
            button6.Text = "6. Show Message From VIF";
            button6.Name = "Menu 6";
            button6.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button6);
            popup.AddToCustom(button6);

            //button7
            button7 = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitPosition = new UnitPosition(10, 72),
                UnitSize = new UnitSize(80, 7)
            };
            button7.Text = "7. Client Test Tool";
            button7.Name = "Menu 7";
            button7.Focusable = true;
            FunctionProvider.Instance.UpdateLayout(button7);
            popup.AddToCustom(button7);

            SearchLogger.Log("end");
        }

        /// <summary>
        /// Acts only on the key-down event of the Return key. It returns false, so the key event is
        /// not marked as consumed and keeps propagating.
        /// </summary>
        private bool ButtonClickEvent(object sender, View.KeyEventArgs e)
        {
            SearchLogger.Log("btnKeyEvent key pressed State:" + e.Key.State + ", name: " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                OnButtonClick(sender);
            }
            return false;
        }

        private void OnButtonClick(object source)
        {
            SearchLogger.Log("[PlayView] onButtonClick source: " + source);

            ButtonBasicText button = source as ButtonBasicText;

            // Only ButtonBasicText senders are handled; any other sender is ignored.
            if (null == button)
                return;

            SearchLogger.Log("[PlayView] onButtonClick button.Name = " + button.Name);

            if (button.Name == "Menu 1")
            {
                SearchLogger.Log("Menu 1 click");
                // The toggle reads the current label: text containing OFF switches the setting to
                // ON, and otherwise text containing ON switches it to OFF. The label and the
                // stored value are updated together.
                if (button.Text.Contains("OFF"))
                {
                    button.Text = "1.Tunable check logic: ON";
                    SearchStorage.Instance.SetItem("TunableCheck", "ON");
                }
                else if (button.Text.Contains("ON"))
                {
                    button.Text = "1.Tunable check logic: OFF";
                    SearchStorage.Instance.SetItem("TunableCheck", "OFF");
                }
            }
            else if (button.Name == "Menu 2")
            {
                SearchLogger.Log("Menu 2 click");
                // The popup is closed before the TV info view is shown, so the two are not on
                // screen together.
                HidePopup();
                TvInfoView.Instance.ShowTvInfo(SafeJsonElement.Parse(BixbyMgr.Instance.GetTVInfoData()));
            }
            else if (button.Name == "Menu 3")
            {
                SearchLogger.Log("Menu 3 click");
                if (button.Text.Contains("OFF"))
                {
                    button.Text = "3. Use USB data: ON";
                    SearchStorage.Instance.SetItem("UseUSBData", "ON");
                }
                else if (button.Text.Contains("ON"))
                {
                    button.Text = "3. Use USB data: OFF";
                    SearchStorage.Instance.SetItem("UseUSBData", "OFF");
                }
            }
            else if (button.Name == "Menu 4")
            {
                SearchLogger.Log("Menu 4 click, Export");
                string tvInfo = BixbyMgr.Instance.GetTVInfoData();
                // Export leaves the popup open, unlike the menus that show another view.
                FunctionProvider.Instance.SaveDataToUSB(tvInfo);
            }
            else if(button.Name == "Menu 5")
            {
                SearchLogger.Log("Menu 5 click");
                HidePopup();
                TvInfoView.Instance.ShowTvInfo(SafeJsonElement.Parse(BixbyMgr.Instance.GetTVInfoData()));
            }
            else if (button.Name == "Menu 6")
            {
                SearchLogger.Log("Menu 6 click");
                HidePopup();
                SafeJsonElement result = CommonFunction.GetVIFDebugInfo();
                TvInfoView.Instance.ShowTvInfo(result);
            }
            else if (button.Name == "Menu 7")
            {
                SearchLogger.Log("Menu 7 click");
                HidePopup();
                // The test view is shown only if the wrapper reports that initialization
                // succeeded; otherwise nothing is shown after the popup closes.
                if (SAFTestPluginWrapper.Instance.Init())
                {
                    SAFTestPluginWrapper.Instance.ShowView();
                }
            }
        }

        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            SearchLogger.Log(" ");
            // Only a click on button index 0 closes the popup; other event types and indexes are
            // ignored.
            if (e.EventType == PopupBase.EventTypes.CLICKED)
            {
                if (e.ButtonIndex == 0)
                {
                    HidePopup();
                }
            }
        }

        public override void HidePopup()
        {
            SearchLogger.Log("begin");

            // The null check makes a second call skip removal and disposal. The callback below
            // still runs on every call.
            if (popup != null)
            {
                bgView.Remove(popup);
                popup.Dispose();
                popup = null;
            }

            if (hidecallback != null)
                hidecallback();
        }
    }
}
