/*
 * Shows a bottom popup on its own Layer, wrapped in a dimmed FluxRootLayout, with one or two
 * buttons and either a message or a row of text boxes. The constructor subscribes to key and
 * button events, adds the layer to the window and builds the contents through Create. The Back
 * key, button clicks and the auto-hide timer all pass through HandleBackEvent, which raises
 * PopupBackEvent with one shared PopupBackData, and only while IsShowing is true. Hide stops the
 * timer, removes the popup from the layer and disposes it; an explicit Dispose unsubscribes the
 * handlers and removes the layer from the window.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    /// <summary>
    /// Result passed to PopupBackEvent: what closed or acted on the popup, and the last button
    /// index that received focus.
    /// </summary>
    public class PopupBackData
    {
        public PopupBackEventType eventType { get; set; }
        public FocusedBtnIdx nBtnIdx { get; set; }

        public PopupBackData()
        {
        }
    }

    /// <summary>
    /// Text and color preset name for a text box; both start as empty strings.
    /// </summary>
    public class TextBoxProperty
    {
        public string strText;
        public string strColorPreset;

        public TextBoxProperty()
        {
            strText = string.Empty;
            strColorPreset = string.Empty;
        }
    }

    /// <summary>
    /// Content used by Create: title, message, button labels, the initially focused button and
    /// optional text boxes.
    /// </summary>
    public class PopupInfor
    {
        public string titleText;
        public string message;
        public List<TextBox> textBoxList;
        public string btnText1;
        public string btnText2;
        public int focusedBtnIdx;

        /// <summary>
        /// An empty or null _btnText2 makes Create build a single-button popup; _focusedBtnIdx
        /// defaults to the first button.
        /// </summary>
        public PopupInfor(string _titleText, string _message, string _btnText1, string _btnText2 = null, int _focusedBtnIdx = 0, List<TextBox> _textBoxList = null)
        {
            this.titleText = _titleText;
            this.message = _message;
            this.btnText1 = _btnText1;
            this.btnText2 = _btnText2;
            this.focusedBtnIdx = _focusedBtnIdx;
            this.textBoxList = _textBoxList;
        }
    }

    public class CSSPPopup : PopupBottom
    {
        public event CSSPPopupEventHandler<PopupBackData> PopupBackEvent;
        /// <summary>
        /// Reads the button count that Create set, which is 1 or 2.
        /// </summary>
        public int PopupButtonCount
        {
            get { return this.ButtonCount; }
        }

        /// <summary>
        /// Dedicated layer added to the window in the constructor; Create places the root layout on
        /// it and raises it to the top.
        /// </summary>
        private Layer layer = null;
        private string categoryButtonText = string.Empty;
        private Timer autoHideTimer = null;
        /// <summary>
        /// Auto-hide delay in seconds; 0 means ResetTimer never starts a timer.
        /// </summary>
        private uint popupTimeoutSec = 0;

        /// <summary>
        /// One instance is reused for every event, so subscribers always receive the same object,
        /// and nBtnIdx keeps the last focused index across events.
        /// </summary>
        private PopupBackData popupBackData = new PopupBackData();

        private bool IsShowing = false;                 // true : the popup is showing
        /// <summary>
        /// Replaced in Create by the list from PopupInfor, which may be null.
        /// </summary>
        private List<TextBox> textBoxList = new List<TextBox>();
        FluxRootLayout rootLayout;
        private Layout messageLayout = null;

        /// <summary>
        /// The layer must be created before Create runs, because the root layout is built on it.
        /// </summary>
        public CSSPPopup(PopupInfor popupInfor, uint timeout, string style = "P_PopupSmallBottom_01") : base(style)
        {
            this.KeyEvent += OnKeyEvent;
            this.ButtonEvent += OnButtonEvent;

            popupTimeoutSec = timeout;
            layer = new Layer();
            Window.Instance.AddLayer(layer);

            Create(popupInfor);
        }

        /// <summary>
        /// Handlers and the layer are released only for explicit disposal; the base class is
        /// disposed in every case.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Log.Info("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "Dispose", 103);
            if (type == DisposeTypes.Explicit)
            {
                PopupBackEvent = null;
                this.KeyEvent -= OnKeyEvent;
                this.ButtonEvent -= OnButtonEvent;

                if (layer != null)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// IsShowing is cleared first, so a timer or key event that arrives late is ignored by
        /// HandleBackEvent; after this call the popup object is disposed and should not be used
        /// again.
        /// </summary>
        public void Hide()
        {
            try
            {
                Log.Info("Hide Popup", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "Hide", 130);

                IsShowing = false;

                // stop auto-hide timer
                TimerUtil.StopTimer(ref autoHideTimer, AutoHideTimerCB);

                // remove popup from view container
                layer?.Remove(this);

                this.Dispose();
            }
            catch (Exception e)
            {
                Log.All(e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "Hide", 138);
            }
        }

        /// <summary>
        /// Returns true only for a Back key press, which consumes the key; key releases and other
        /// keys return false and pass on.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            try
            {
                Log.Err("KeyName = " + e.Key.KeyPressedName, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnKeyEvent", 146);

                if (e.Key.State == Key.StateType.Down)
                {
                    Log.Info(string.Format("OnKeyEvent, key name: {0}", e.Key.KeyPressedName), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnKeyEvent", 149);
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        HandleBackEvent(PopupBackEventType.XF86BackClick);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnKeyEvent", 160);
            }
            return false;
        }

        /// <summary>
        /// ButtonIndex is zero-based while element names are one-based, so index 0 looks up
        /// "Button1". A click on index 0 reports Button1Click and any other index reports
        /// Button2Click; a focus change records the index, restarts the auto-hide timer and reads
        /// the focused button aloud.
        /// </summary>
        private void OnButtonEvent(object o, PopupBase.ButtonEventArgs e)
        {
            try
            {
                Log.Err(string.Format("OnClickedEvent, button index: {0}, event type: {1}", e.ButtonIndex,
                    e.EventType.ToString()), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnButtonEvent", 168);
                ButtonBasicText clickedButton = GetElement($"Button{e.ButtonIndex + 1}") as ButtonBasicText;
                if (clickedButton == null)
                {
                    Log.Info("clickedButton is null", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnButtonEvent", 173);
                    return;
                }

                if (e.EventType == PopupBase.EventTypes.ButtonClicked)
                {
                    Log.Info(string.Format("ButtonClicked"), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnButtonEvent", 179);

                    if (e.ButtonIndex == 0)
                    {
                        HandleBackEvent(PopupBackEventType.Button1Click);
                    }
                    else
                    {
                        HandleBackEvent(PopupBackEventType.Button2Click);
                    }
                }
                else if (e.EventType == PopupBase.EventTypes.ButtonFocusChanged)
                {
                    popupBackData.nBtnIdx = (FocusedBtnIdx)e.ButtonIndex;
                    // Each focus move restarts the countdown, so the popup closes only after the
                    // given seconds without a focus change.
                    ResetTimer();

                    Log.Info(string.Format("ButtonFocusChanged"), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnButtonEvent", 194);
                    string ttsText = GetButtonText(FocusedButtonIndex);
                    ttsText = TtsUtil.Instance.ConcatTtsText(ttsText, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                    TtsUtil.Instance.Play(ttsText);
                }
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "OnButtonEvent", 202);
            }
        }

        /// <summary>
        /// Speech text is built from an empty string by appending the message, the focused button's
        /// label and a fixed resource string, then played.
        /// </summary>
        private void TtsPlay()
        {
            Log.Start("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "TtsPlay", 207);
            string ttsText = "";
            ttsText = TtsUtil.Instance.ConcatTtsText(ttsText, MessageText);
            ttsText = TtsUtil.Instance.ConcatTtsText(ttsText, GetButtonText(FocusedButtonIndex));
            ttsText = TtsUtil.Instance.ConcatTtsText(ttsText, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
            TtsUtil.Instance.Play(ttsText);
        }

        /// <summary>
        /// Sets buttons, turns on markup for the message element and wraps the popup in a root
        /// layout. It adds text boxes to the custom area only when the message is empty and a list
        /// was given, then lays out, focuses the requested button and speaks. IsShowing is set
        /// last, so if any step throws, it stays false and HandleBackEvent ignores every later
        /// event.
        /// </summary>
        private void Create(PopupInfor popupInfor)
        {
            try
            {
                Log.Err(string.Format("Show Popup: {0}, {1}, {2}", popupInfor.message, popupInfor.btnText1,
                    popupInfor.btnText2), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "Create", 220);
                MessageText = popupInfor.message;
                textBoxList = popupInfor.textBoxList;

                // Example: btnText2 null gives ButtonCount 1 with only btnText1; "No" gives
                // ButtonCount 2 with both labels.
                if (string.IsNullOrEmpty(popupInfor.btnText2))
                {
                    this.ButtonCount = 1;
                    this.SetButtonText(0, popupInfor.btnText1);
                }
                else
                {
                    this.ButtonCount = 2;
                    this.SetButtonText(0, popupInfor.btnText1);
                    this.SetButtonText(1, popupInfor.btnText2);
                }
                    
                var msg = GetElement("Message") as TextBox;
                if (msg != null)
                {
                    msg.EnableMarkup = true;
                }

                rootLayout = new FluxRootLayout(layer, LayoutTypes.LINEAR_HORIZONTAL)
                {
                    ThemeBackgroundColorChip = "CC_Dim50",
                };
                rootLayout.LayoutParam.Align = Aligns.CENTER_HORIZONTAL | Aligns.CENTER_VERTICAL;
                rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParentLimited;
                rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToParentLimited;

                rootLayout.LayoutParam.ItemGap = 0;
                // The popup becomes the root layout's child under the key "popup".
                rootLayout["popup"] = this;

                // This branch needs textBoxList to be non-null, because AddSpecialMessage loops
                // over it.
                if (string.IsNullOrEmpty(popupInfor.message) && popupInfor.textBoxList != null)
                {
                    Layout custom = GetElement("Custom") as Layout;
                    if (custom != null)
                    {
                        custom.ThemeBackgroundColorChip = "CC_BG200";
                        custom.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenWithLimit;
                    }
                    AddSpecialMessage();
                    AddToCustom(messageLayout);
                }
                UpdateLayout();

                layer.Add(rootLayout);
                layer.RaiseToTop();

                rootLayout.UpdateLayout();
                this.Focusable = false;
                // The initial focus is set after both layout passes, when the buttons exist and
                // are placed.
                this.FocusedButtonIndex = popupInfor.focusedBtnIdx;
                TtsPlay();

                IsShowing = true;
            }
            catch (Exception e)
            {
                Log.All(e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "Create", 287);
            }
        }

        /// <summary>
        /// Public, so owners can report an event themselves; it does nothing once the popup is no
        /// longer marked as showing.
        /// </summary>
        public void HandleBackEvent(PopupBackEventType eventType)
        {
            Log.Err($"IsShowing = {IsShowing}", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "HandleBackEvent", 292);

            if (IsShowing)
            {
                popupBackData.eventType = eventType;
                PopupBackEvent?.Invoke(this, popupBackData);
            }
        }

        private bool AutoHideTimerCB(object source, EventArgs e)
        {
            try
            {
                Log.Err("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "AutoHideTimerCB", 303);

                // autoHideTimer is disposed
                TimerUtil.StopTimer(ref autoHideTimer, AutoHideTimerCB);
                HandleBackEvent(PopupBackEventType.PopupTimeout);
            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "AutoHideTimerCB", 309);
            }

            // A NUI timer tick handler returning false tells the timer not to repeat.
            return false;
        }

        private void ResetTimer()
        {
            try
            {
                Log.Err("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "ResetTimer", 317);

                // Example: a timeout of 5 starts a 5000 ms timer; a timeout of 0 leaves any timer
                // untouched.
                if (popupTimeoutSec != 0)
                {
                    TimerUtil.StartTimer(ref autoHideTimer, popupTimeoutSec * 1000, AutoHideTimerCB);
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "ResetTimer", 325);
            }
        }

        /// <summary>
        /// Builds a horizontal layout that places the text boxes in rows, left to right and top to
        /// bottom, clipped to its bounds. Its height starts at 40 units and can grow to 101 units
        /// (40 + 61) to fit its children, with the width fixed at 109. A null textBoxList throws
        /// inside the try block and is only logged.
        /// </summary>
        public void AddSpecialMessage()
        {
            try
            {
                Log.Err("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "AddSpecialMessage", 332);

                messageLayout = new FluxLayout(LayoutTypes.LINEAR_HORIZONTAL)
                {
                    BackgroundColor = new Color(0,0,0,0),
                    ClippingMode = ClippingModeType.ClipToBoundingBox,
                    UnitSize = new UnitSize(109, 40),
                    MaximumUnitSize = new UnitSize(109, 40 + 61),
                    MinimumUnitSize = new UnitSize(109, 40),
                    LayoutParam =
                {
                    Rearrange = RearrangeRules.Row_LTR_Ttb,
                    Align = Aligns.LEFT,
                    WidthResizePolicy = ResizePolicyTypes.ResizeToParentLimited,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildrenWithLimit,
                    ItemGap = 0

                }
                };

                for (int i = 0; i < textBoxList.Count; i++)
                {
                    messageLayout.Add(textBoxList[i]);
                }

                messageLayout.UpdateLayout();
            }
            catch (Exception e)
            {
                Log.All(e.ToString(), "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/Popup.cs", "AddSpecialMessage", 357);
            }
        }
    }
}
