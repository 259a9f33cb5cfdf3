/*
 * Shows a modal update prompt for one app through a shared singleton. CreateUpdatePopup dims the
 * screen, raises the shared popup parent and adds a full-screen transparent layout that catches
 * keys. That layout holds a bottom popup with two buttons and a check tile in the popup's custom
 * area. A 60-second timer closes the prompt when idle, and key releases and focus on the tile
 * restart it. Each way out (Back key, button click, timer expiry) first calls HideView, which
 * tears down the dim, timer, handlers and views and restores the last focused widget, then passes
 * a JSON string with a "result" code to the stored callback.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;
using System.Text;
using static Tizen.TV.Service.AppLaunchPlugin.LaunchPluginDefines;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class CSFUpdatePopupView
    {
        private Tizen.TV.FLUX.Component.PopupBase updateBasePopup;
        private Tizen.TV.FLUX.Component.Layout updateBaseBgView;
        private Tizen.TV.FLUX.Component.TextTileSingleLine textTile;
        private Tizen.TV.FLUX.Component.ComponentBase updateCustomerCmp;
        private Tizen.NUI.Timer updatePopupTimer = null;
        /// <summary>
        /// Created eagerly and reached through Instance, so every caller shares the view fields
        /// below and only one prompt is tracked at a time.
        /// </summary>
        private static CSFUpdatePopupView instance = new CSFUpdatePopupView();
        /// <summary>
        /// Static, so the callback from the most recent CreateUpdatePopup call is the one each
        /// close path invokes.
        /// </summary>
        private static Action<string> popupCallback = null;
        private bool bChecked = false;
        public static CSFUpdatePopupView Instance { get { return instance; } }
        public CSFUpdatePopupView() { }
        private string appId = "";
        public void CreateUpdatePopup(JObject param = null, Action<string> cb = null)
        {
            LaunchPluginLogger.Log("");

            // Without parameters nothing is shown and cb is never called.
            if (param == null)
            {
                return;
            }
            // param must hold an "appId" entry, because ToString is called on it; its text is sent
            // back with button results.
            appId = ((Object)param["appId"]).ToString();

            if (popupCallback != null)
            {
                // Whatever was stored before, the field ends up holding only cb, so a callback
                // from an earlier popup is not called again.
                popupCallback -= cb;
            }
            popupCallback = cb;

            // The order matters: the dim is rendered first, then the popup parent is raised above
            // it, and only then are the background layout and popup built on that parent.
            LaunchPluginDimView.Instance.RenderDim();
            LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
            RenderBaseBgView();
            RenderPopup();
        }

        private void RenderBaseBgView()
        {
            LaunchPluginLogger.Log("");

            // Fills the popup parent and stays transparent; it receives the key events for the
            // whole popup through KeyEventHandler.
            updateBaseBgView = new Tizen.TV.FLUX.Component.Layout(LayoutTypes.Default);
            updateBaseBgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            updateBaseBgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            updateBaseBgView.BackgroundColor = Color.Transparent;
            updateBaseBgView.LayoutParam.Align = Aligns.Center;
            updateBaseBgView.KeyEvent += KeyEventHandler;
            LaunchPluginCommonUtils.GetPopupParent().Add(updateBaseBgView);
        }

        private void RenderPopup()
        {
            LaunchPluginLogger.Log("");

            // Button 0 is the update-now choice and button 1 the later choice;
            // OnPopupButtonClicked maps these indexes to result codes.
            updateBasePopup = new Tizen.TV.FLUX.Component.PopupBottom("P_PopupBasicBottom_01");
            updateBasePopup.UnitSize = new Tizen.TV.FLUX.UnitSize(LaunchPluginOSDDefines.PIN_POPUP_W, LaunchPluginOSDDefines.PIN_POPUP_H);
            updateBasePopup.TitleText = ResourcesMgr.GetText("COM_SID_UPDATE");
            updateBasePopup.MessageText = ResourcesMgr.GetText("COM_TV_SID_NEW_VERSION_APP_AVIAL_UPDATE");
            updateBasePopup.ButtonCount = 2;
            updateBasePopup.SetButtonText(0, ResourcesMgr.GetText("COM_TV_SID_UPDATE_NOW"));
            updateBasePopup.SetButtonText(1, ResourcesMgr.GetText("COM_UPDATE_LATER"));
            updateBaseBgView.Add(updateBasePopup);

            LaunchPluginLogger.Log("111");
            // The tile needs updateBasePopup to exist already, since it is added to the popup's
            // custom area.
            RenderTextTile();

            // The custom element may be absent; the tile then keeps its fill-to-parent sizing and
            // OnRelayout never resizes it.
            updateCustomerCmp = (ComponentBase)updateBasePopup.GetElement("Custom");
            if (updateCustomerCmp != null)
            {
                updateCustomerCmp.Relayout += OnRelayout;
            }
            updateBasePopup.ButtonEvent += PopupButtonEventHandler;
            // Layout is updated before focus is set, the timer is started and the title and
            // message are read aloud.
            LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();
            SetFocusRule();
            StartTimer();
            PlayVoiceGuide();
        }

        protected void SetFocusRule()
        {
            updateBasePopup.FocusedButtonIndex = 0;
        }

        private void RenderTextTile()
        {
            textTile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            textTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            textTile.MainText = ResourcesMgr.GetText("TV_SID_APPS_CAAUG_DONOT_ASK_AGAIN_FOR_THIS_VER");
            textTile.GetElement("SubText1").Hide();

            // The tile starts unchecked and disabled but focusable, so Left can reach it and it is
            // spoken on focus, while OnTextTileKeyEvent leaves its check state alone as long as it
            // is disabled.
            textTile.CheckBoxVisibility = true;
            textTile.Checked = false;
            textTile.Disabled = true;
            textTile.Focusable = true;
            textTile.FocusGained += OnFocusGained;
            textTile.FocusLost += OnFocusLost;
            textTile.KeyEvent += OnTextTileKeyEvent;
            updateBasePopup.AddToCustom(textTile);
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            // Copies the custom area's unit size onto the tile and relays it out: a 900 by 120
            // area gives the tile 900 by 120. Senders that are not a FluxView are ignored.
            Tizen.TV.FLUX.FluxView custom = sender as Tizen.TV.FLUX.FluxView;

            if (custom != null)
            {
                int width = custom.UnitSize.Width;
                int height = custom.UnitSize.Height;
                LaunchPluginLogger.Log("Height = " + height + ",width :" + width);
                if (textTile != null)
                {
                    textTile.UnitSizeWidth = width;
                    textTile.UnitSizeHeight = height;
                    textTile.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Returns true when the key is consumed. Back on press closes with the
        /// closed-without-action code and no appId. Left on press moves focus to the check tile but
        /// returns false, so the key is not consumed. Any release other than Back restarts the
        /// 60-second timer and is consumed.
        /// </summary>
        public bool KeyEventHandler(object source, View.KeyEventArgs ev)
        {
            LaunchPluginLogger.Log(ev.Key.KeyPressedName + " [KeyState] : " + ev.Key.State + " [KeyTime] : " + ev.Key.Time);
            switch (ev.Key.State)
            {
                case Key.StateType.Down:
                    {
                        if (ev.Key.KeyPressedName.Equals("XF86Back"))
                        {
                            HideView();
                            JObject result = new JObject();
                            result["result"] = (int)PopupResult.WEB_EVENT_POPUP_RESULT_CLOSED_WITHOUT_ACTION;
                            popupCallback?.Invoke(result.ToString());
                            return true;
                        }
                        else if (ev.Key.KeyPressedName.Equals("Left"))
                        {
                            OnFocusCustomerComponent(source, ev);
                        }
                        break;
                    }

                case Key.StateType.Up:
                    {
                        if (ev.Key.KeyPressedName != "XF86Back")
                        {
                            StartTimer();
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }
        private void PlayVoiceGuide()
        {
            // Spoken only when TTS is on: the title, a comma, the message, a comma, then the
            // update label followed directly by the button word.
            if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                StringBuilder text = new StringBuilder();
                text.Append(updateBasePopup.TitleText).Append(",").Append(updateBasePopup.MessageText);
                text.Append(",").Append(ResourcesMgr.GetText("COM_SID_UPDATE")).Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
                LaunchPluginTTSWrapper.GetInstance().Play(text.ToString());
            }
        }
        public void HideView()
        {
            LaunchPluginLogger.Log("");
            // Dim removal and the timer stop run on each call; the rest is guarded by
            // updateBaseBgView, so a later call after teardown only repeats those two null-checked
            // steps.
            LaunchPluginDimView.Instance.DestroyDim();
            StopTimer();

            if (updateBaseBgView != null)
            {
                if (textTile != null)
                {
                    // Handlers are removed before each component is disposed so no event reaches a
                    // disposed view, and each field is nulled for the checks here and in the other
                    // methods.
                    textTile.FocusGained -= OnFocusGained;
                    textTile.FocusLost -= OnFocusLost;
                    textTile.KeyEvent -= OnTextTileKeyEvent;
                    LaunchPluginCommonUtils.ComponentDispose(textTile);
                    textTile = null;
                }
                if (updateCustomerCmp != null)
                {
                    updateCustomerCmp.Relayout -= OnRelayout;
                    LaunchPluginCommonUtils.ComponentDispose(updateCustomerCmp);
                    updateCustomerCmp = null;
                }
                if (updateBasePopup != null)
                {
                    updateBasePopup.ButtonEvent -= PopupButtonEventHandler;
                    LaunchPluginCommonUtils.ComponentDispose(updateBasePopup);
                    updateBasePopup = null;
                }
                // Focus goes back to the widget recorded as last focused before the background
                // layout is disposed, and the popup controller is told last.
                LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();
                var focusWgt = LaunchPluginCommonUtils.GetLastFocusWgt();
                LaunchPluginLogger.Log("focusWgt:" + focusWgt);
                FocusManager.Instance.SetCurrentFocusView(focusWgt);
                updateBaseBgView.KeyEvent -= KeyEventHandler;
                LaunchPluginCommonUtils.ComponentDispose(updateBaseBgView);
                updateBaseBgView = null;
                LaunchPluginPopupController.Instance.HidePopup();
            }
            LaunchPluginLogger.Log("END");
        }

        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log("e.EventType:" + e.EventType);
            // Only click and focus-change events are handled; any other type is logged and
            // dropped.
            if (e.EventType == PopupBase.EventTypes.ButtonClick)
            {
                OnPopupButtonClicked(sender, e);
            }
            else if (e.EventType == PopupBase.EventTypes.ButtonFocusChange)
            {
                OnPopupFocusChanged(sender, e);
            }
        }
        private void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            LaunchPluginLogger.Log("");
            FocusManager.Instance.SetCurrentFocusView(textTile);
        }
        private void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            LaunchPluginLogger.Log("ButtonIndex: " + e.ButtonIndex);
            if (e.EventType == PopupBase.EventTypes.ButtonClick)
            {
                // As on every close path, teardown happens before the callback is invoked.
                HideView();
                JObject result = new JObject();
                // appId starts as an empty string and is set from param, so button results carry
                // it; Back and timer results do not.
                if (appId != null)
                {
                    result["appId"] = appId;
                }
                // A button index other than 0 or 1 produces JSON with no "result" key.
                if (e.ButtonIndex == 0)
                {
                    result["result"] = (int)PopupResult.WEB_EVENT_POPUP_RESULT_CONFIRM;
                }
                else if (e.ButtonIndex == 1)
                {
                    result["result"] = (int)PopupResult.WEB_EVENT_POPUP_RESULT_CANCELED;
                }
                popupCallback?.Invoke(result.ToString());
            }
        }
        private void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            LaunchPluginLogger.Log("ButtonIndex: " + args.ButtonIndex);
            if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn())
            {
                StringBuilder text = new StringBuilder();
                // Reads out the newly focused button's text, a comma and the button word, for
                // example the later-choice text for index 1.
                text.Append(updateBasePopup.GetButtonText(args.ButtonIndex)).Append(",").Append(ResourcesMgr.GetText("TV_SID_BUTTON"));
                LaunchPluginTTSWrapper.GetInstance().Play(text.ToString());
            }
        }
        private bool OnTextTileKeyEvent(object source, View.KeyEventArgs e)
        {
            LaunchPluginLogger.Log("");
            // Only an enabled tile is changed, set to match bChecked; returning false leaves the
            // key unconsumed.
            if (!textTile.Disabled)
            {
                textTile.Checked = bChecked == true;
            }
            return false;
        }
        private void OnFocusLost(object sender, EventArgs e)
        {
            LaunchPluginLogger.Log("");
        }
        private void OnFocusGained(object sender, EventArgs e)
        {
            LaunchPluginLogger.Log("");
            // Focus on the tile counts as activity and restarts the timer. The spoken text is the
            // checked or unchecked word, a comma, the main text, and the disabled word when the
            // tile is disabled.
            StartTimer();
            StringBuilder text = new StringBuilder();
            if (textTile.Checked)
            {
                text.Append(ResourcesMgr.GetText("TV_SID_CHECKED"));
            }
            else
            {
                text.Append(ResourcesMgr.GetText("TV_SID_UNCHECKED"));
            }
            text.Append(",").Append(textTile.MainText);

            if (textTile.Disabled)
            {
                text.Append(ResourcesMgr.GetText("TV_SID_DISABLED"));
            }
            LaunchPluginTTSWrapper.GetInstance().Play(text.ToString());
        }
        public void StartTimer(uint millisecond = 60000)
        {
            // Any running timer is stopped first, so at most one exists and each call restarts the
            // full countdown; every call in this class uses the 60000 ms default.
            StopTimer();
            LaunchPluginLogger.Log("CreateTimer! ");
            //millisecond : 1min
            updatePopupTimer = new Timer(millisecond);
            updatePopupTimer.Tick += TimerTick;
            updatePopupTimer.Start();
        }
        public void StopTimer()
        {
            LaunchPluginLogger.Log("");
            // Does nothing when no timer exists, so repeated calls have no effect.
            if (updatePopupTimer != null)
            {
                updatePopupTimer.Stop();
                updatePopupTimer.Tick -= TimerTick;
                updatePopupTimer.Dispose();
                updatePopupTimer = null;
            }
        }
        /// <summary>
        /// Fires after the idle period, closes the popup and reports closed-without-action without
        /// appId; returning false tells the NUI timer not to repeat, though HideView has already
        /// disposed it.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            LaunchPluginLogger.Log("");
            HideView();
            JObject result = new JObject();
            result["result"] = (int)PopupResult.WEB_EVENT_POPUP_RESULT_CLOSED_WITHOUT_ACTION;
            popupCallback?.Invoke(result.ToString());
            return false;
        }
    }
}
