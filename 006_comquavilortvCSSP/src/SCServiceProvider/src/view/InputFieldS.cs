/*
 * Implements a single-line text input that collects a zip code or city for the current setting
 * page. A click or Enter opens one of three entry surfaces: a number pad, an on-screen IME entry
 * view, or a location popup. Which one opens depends on the provider display state and whether zip
 * codes are numeric. `showingOSDStyle` records which surface is open, and further clicks are
 * ignored until it returns to `OSD_HIDDEN`. Each surface reports back through its handler, which
 * writes the result into `CommonData.curSettingViewInfo` and raises `PageBackEventCB`, so the
 * owning page can move on or restore focus.
 */
using System;
using System.Text.RegularExpressions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using CSSPTextResources;
using CSServiceProvider.ActionHandler;

namespace CSServiceProvider
{
    public class CSSPInputFieldS: InputFieldStack
    {

        /// <summary>
        /// Carries every page-level request from this field: Left/Right key presses, the
        /// region-list request, moving to the next page after entry, and focus refresh.
        /// </summary>
        public event PageEventHandler<Tizen.TV.FLUX.Component.Component, PageEvent> PageBackEventCB;

        /// <summary>
        /// Raised after the base focus handling completes, with null event args.
        /// </summary>
        public event EventHandler<EventArgs> FocusGainedEvent = null;

        /// <summary>
        /// Raised only from `Mouseclick`, on The Wall product, when a number was entered before.
        /// </summary>
        public event EventHandler<EventArgs> SetCityInfoEvent = null;


        private EntryView normalImeView;
        private NumberPadView numberPadView;

        //popups
        protected LocationSelectPopup locationPopup;

        /// <summary>
        /// The last accepted value, used as the rollback target when digit-only filtering rejects a
        /// change.
        /// </summary>
        private string lastText = "";
        public string InputFiledText
        {
            get => Text;
            // Updates `lastText` before `Text`, so a programmatic value becomes the new rollback
            // baseline before `OnTextChanged` checks it.
            set
            {
                lastText = value;
                Text = value;
            }
        }

        /// <summary>
        /// When true, `OnTextChanged` rejects any text that is not all digits; `ShowNumpad` sets it
        /// and `ShowImeView` clears it.
        /// </summary>
        public bool DigitOnly { get; set; } = false;
        public bool NeedToShowIME { get; set; }

        private string imeTitle = "";
        public string ImeTitle
        {
            get => imeTitle;

            set => imeTitle = value;
        }

        /// <summary>
        /// Guards `ShowImeView` against creating a second `EntryView`; `DestroyImeView` resets it.
        /// </summary>
        private bool isImeShow = false;
        public bool IsImeShow
        {
            get => isImeShow;

            set => isImeShow = value;
        }

        /// <summary>
        /// IME type handed to each new `EntryView`; it is taken from the constructor argument.
        /// </summary>
        private InputBox.InputMethodTypes imeType = InputBox.InputMethodTypes.TOTAL;
        /// <summary>
        /// While set, a report that the input panel is hidden makes `InputPanelShowStateChange`
        /// tear the views down; `ShowImeView` and that handler reset it to false.
        /// </summary>
        private bool isSelectDone = false;
        /// <summary>
        /// Last panel visibility reported by the `EntryView`, separate from `isImeShow`, which
        /// tracks whether the view object exists.
        /// </summary>
        private bool isIMEShow = false;
        /// <summary>
        /// Updated with bitwise operators in `Mouseclick` to decide between opening input and
        /// raising `SetCityInfoEvent`.
        /// </summary>
        public ActionType actionType = ActionType.EnteredNone;

        /// <summary>
        /// Scratch holder for the current text and event type; `OnTextChanged` and
        /// `NumberPad_InputBack` fill it.
        /// </summary>
        public InputFieldData inputFieldData = new();

        /// <summary>
        /// Tracks which entry surface is open; `OnInputFieldClick` only acts while this is
        /// `OSD_HIDDEN`.
        /// </summary>
        public FUNCTIONOSD_STATUS showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
        private WidgetMouseSupport mouseSupport = null;

        public CSSPInputFieldS(UnitSize size, UnitSize maxSize, UnitSize minSize, string text,
                              string hintext, InputBox.InputMethodTypes type = InputBox.InputMethodTypes.TOTAL, string style = "C_InputFieldS_01") : base(style)
        {
            Log.Err("");
            EnableChangeStateFromFocusedToSelectedAutomatically = true;
            Selected = false;
            Focusable = true;
            StateLabelEnabled = true;
            TTSEnabled = false;
            HintText = hintext;
            // Hides the style's Label element when it is a `TextBox`, leaving only the hint and
            // entered text visible.
            if (GetElement("Label") is TextBox label)
            {
                label.Hide();
            }

            // Set before `TextChanged` is subscribed, so the initial text skips filtering and
            // `lastText` stays empty.
            Text = text;
            UnitSize = size;
            MaximumUnitSize = maxSize;
            MinimumUnitSize = minSize;
            LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fill;
            LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.UseNaturalSize;
            KeyEvent += OnKeyEvent;
            this.TextChanged += OnTextChanged;
            imeType = type;

            // Routes mouse execution to the same `Mouseclick` path that Enter uses in
            // `OnKeyEvent`.
            mouseSupport = new WidgetMouseSupport();
            mouseSupport.mouseExecute += Mouseclick;
            mouseSupport.SetMouseEvent(this);
        }
        /// <summary>
        /// Mirrors every change into both zip code and city name. A disabled field is cleared
        /// instead. In digit-only mode, a change that is not all digits is reverted: with
        /// `lastText` "123", typing "12a" restores "123", while "124" is accepted and becomes
        /// `lastText`.
        /// </summary>
        private void OnTextChanged(object obj, string text)
        {
            try
            {
                Log.Info($"curText = {text}, Disabled = {Disabled}, DigitOnly = {DigitOnly}");
                inputFieldData.zipcode = text;
                inputFieldData.cityname = text;
                Log.Err("strCityZipCode:" + inputFieldData.zipcode + ",strCityName:" + inputFieldData.cityname);
                if (Disabled)
                {
                    Text = "";
                    return;
                }
                // Matches the empty string or any run of digits, so clearing the field is still
                // accepted in digit-only mode.
                string strRegex = "^\\d*$";
                Regex re = new Regex(strRegex);
                if (DigitOnly)
                {
                    if (!re.IsMatch(text))
                    {
                        Log.Err("");
                        Text = lastText;
                        return;
                    }
                    else
                    {
                        Log.Err("");
                        lastText = text;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }
        protected override void Dispose(DisposeTypes type)
        {
            // Teardown of handlers and the IME view runs only on explicit disposal; the base
            // dispose runs in every case.
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                mouseSupport.RemoveMouseEvent(this);

                try
                {
                    // Each event's subscribers are removed one by one; the `finally` block then
                    // nulls all three events, so they are cleared even if a removal throws.
                    if (PageBackEventCB != null)
                    {
                        Delegate[] delegates = PageBackEventCB.GetInvocationList();
                        if (delegates != null && delegates.Length > 0)
                        {
                            foreach (var t in delegates)
                            {
                                PageBackEventCB -= t as PageEventHandler<Tizen.TV.FLUX.Component.Component, PageEvent>;
                            }
                        }
                    }

                    if (FocusGainedEvent != null)
                    {
                        Delegate[] delegates = FocusGainedEvent.GetInvocationList();
                        if (delegates != null && delegates.Length > 0)
                        {
                            foreach (var t in delegates)
                            {
                                FocusGainedEvent -= t as EventHandler<EventArgs>;
                            }
                        }
                    }
                    if (SetCityInfoEvent != null)
                    {
                        Delegate[] delegates = SetCityInfoEvent.GetInvocationList();
                        if (delegates != null && delegates.Length > 0)
                        {
                            foreach (var t in delegates)
                            {
                                SetCityInfoEvent -= t as EventHandler<EventArgs>;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Err(e.ToString());
                }
                finally
                {
                    PageBackEventCB = null;
                    FocusGainedEvent = null;
                    SetCityInfoEvent = null;
                }

                if (null != normalImeView)
                {
                    normalImeView.Dispose();
                    normalImeView = null;
                }
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Lets the base class update focus state before subscribers are told the field gained
        /// focus.
        /// </summary>
        public override void OnFocusGained()
        {
            Log.Err("InputField get focus.");
            base.OnFocusGained();
            FocusGainedEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Enables digit filtering before clearing the text, so keys from the new number pad are
        /// filtered from the start. Each call creates a new `NumberPadView`, and its result arrives
        /// in `NumberPad_InputBack`.
        /// </summary>
        public void ShowNumpad()
        {
            Log.Err("ShowNumpad");
            DigitOnly = true;
            showingOSDStyle = FUNCTIONOSD_STATUS.NUMPAD_SHOW;
            EnableChangeStateFromFocusedToSelectedAutomatically = true;

            Text = "";
            numberPadView = new NumberPadView();
            numberPadView.InputBackEvent += NumberPad_InputBack;
            numberPadView.RenderView(this);
        }

        /// <summary>
        /// Clears the text and, if no `EntryView` exists yet, creates and renders one. Its
        /// panel-visibility and result callbacks go to `InputPanelShowStateChange` and
        /// `HandleImeEvent`. The OSD state is set to `IME_SHOW` even when a view already existed.
        /// </summary>
        public void ShowImeView()
        {
            Log.Err($"isImeShow = {IsImeShow}");
            DigitOnly = false;
            Text = "";
            if (!isImeShow)
            {
                normalImeView = new EntryView(imeType);

                normalImeView.InputPanelShowStateChangeEvent += InputPanelShowStateChange;
                normalImeView.ImeEntryViewEventHandler += HandleImeEvent;
                normalImeView.RenderView();
                isSelectDone = false;
                NeedToShowIME = false;
                isImeShow = true;
            }
            showingOSDStyle = FUNCTIONOSD_STATUS.IME_SHOW;
            EnableChangeStateFromFocusedToSelectedAutomatically = true;
        }

        /// <summary>
        /// Focus is cleared before the popup is created. Its Done/Cancel result comes back through
        /// `HandleLocationPopupEvent`, which also resets the OSD state.
        /// </summary>
        public void LaunchLocationPopup()
        {
            Log.Start();
            FocusManager.Instance.ClearFocus();
            locationPopup = new LocationSelectPopup("P_PopupLargeRight_01");
            locationPopup.MessageText = CSSPTextResources.TextResources.Resources.TV_SID_SELECT_YOUR_LOCATION_POINT;
            PopupInfor popupInfor = new PopupInfor(
                    CSSPTextResources.TextResources.Resources.SID_LOCATION,
                    CSSPTextResources.TextResources.Resources.TV_SID_SELECT_YOUR_LOCATION_POINT,
                    CSSPTextResources.TextResources.Resources.SID_CANCEL);
            locationPopup.popupKeyEvent += HandleLocationPopupEvent;
            locationPopup.Create(popupInfor);
           
            showingOSDStyle = FUNCTIONOSD_STATUS.LOCATION_POPUP_SHOW;
        }

        /// <summary>
        /// Disposes whichever entry views exist and returns the field to the hidden state, which
        /// re-enables `OnInputFieldClick`.
        /// </summary>
        public void DestroyImeView()
        {
            Log.Err("DestroyImeView");
            if (normalImeView != null)
            {
                normalImeView.Dispose();
                normalImeView = null;
            }
            if (numberPadView != null)
            {
                numberPadView.Dispose();
                numberPadView = null;
            }
            isImeShow = false;
            showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
            EnableChangeStateFromFocusedToSelectedAutomatically = false;
        }

        public void SetText(string text, string hintext)
        {
            Log.Start($"text:{text},hintext:{hintext}");
            Text = text;
            HintText = hintext;
            Log.Start($"text:{Text},hintext:{HintText}");
        }

        /// <summary>
        /// Handles only key-down events. Return and KP_Enter act as a click, and Left and Right are
        /// forwarded to the page; all these return true to consume the key. Any other key, or an
        /// exception, returns false so normal handling continues.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    Log.Err("keyName: " + e?.Key?.KeyPressedName);
                    var keyName = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (keyName == "Return" || keyName == "KP_Enter")
                    {
                        Mouseclick(this, null);
                        return true;
                    }
                    else if (keyName == "Right")
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressRightKey);
                        return true;
                    }
                    else if (keyName == "Left")
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressLeftKey);
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Err(exception.ToString());
            }
            return false;
        }

        /// <summary>
        /// Starts a fresh entry by clearing the text and resetting the zip-code info. For the KR
        /// display state it requests the region list if it is not yet available, otherwise it opens
        /// the location popup. For the ALL_LOC and NO_LOC states it opens the number pad or the
        /// IME, depending on whether zip codes are numeric. `PageCancelNoFocus` is raised
        /// afterwards on every path that does not return early, including display states that match
        /// neither branch.
        /// </summary>
        public void OnInputFieldClick()
        {
            try
            {
                if (showingOSDStyle != FUNCTIONOSD_STATUS.OSD_HIDDEN)
                {
                    Log.Err("Needn't response.");
                    return;
                }
                SetText(string.Empty, string.Empty);
                CommonData.curSettingViewInfo.SetZipCodeInfo(new SettingViewInfo());

                var display_state = SettingDataProvider.GetProviderDisPlayState();
                if (DisplayState.PROVIDER_DISPLAY_KR == display_state)
                {
                    if (!ApiRequest.Instance.CheckRegionListAvailable())
                    {
                        Log.Err("show loading & request data");
                        inputFieldData.type = InputFieldEventType.RequestRegionList;
                        PageBackEventCB?.Invoke(this, PageEvent.PageRequestRegionList);
                    }
                    else
                    {
                        LaunchLocationPopup();
                    }

                }
                else if (DisplayState.PROVIDER_DISPLAY_ALL_LOC == display_state ||
                    DisplayState.PROVIDER_DISPLAY_NO_LOC == display_state)
                {
                    if (SettingDataProvider.IsNumZipCode())
                    {
                        Log.Err("ShowNumpad called.");
                        ShowNumpad();
                    }
                    else
                    {
                        ShowImeView();
                    }
                }
                PageBackEventCB?.Invoke(this, PageEvent.PageCancelNoFocus);

            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// The `&amp;=` keeps only the bits `actionType` shares with `EnteredNumber`, dropping the
        /// `PressedEnter` bit added by the previous click. If any bit remains on The Wall product,
        /// `SetCityInfoEvent` fires and the state resets. Otherwise the input opens and
        /// `PressedEnter` is set.
        /// </summary>
        private void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {
            Log.Err("");

            actionType &= ActionType.EnteredNumber;
            if ((ProductType.ProductTypeTheWall == FmsUtil.GetProductType()) && (actionType != ActionType.EnteredNone))
            {
                Log.Err("Entered zipcode before.");
                SetCityInfoEvent?.Invoke(this, null);
                actionType = ActionType.EnteredNone;
            }
            else
            {
                Log.Err("no enter before.");
                OnInputFieldClick();
                actionType |= ActionType.PressedEnter;
            }
        }

        public void ShowKeyboardAndSelect()
        {
            Selected = true;
            ShowImeView();
        }

        /// <summary>
        /// Records panel visibility and, only while `isSelectDone` is set, destroys the views when
        /// the panel reports hidden; the flag is then cleared either way.
        /// </summary>
        private void InputPanelShowStateChange(object obj, InputPanelShowStateArgs e)
        {
            Log.Start($"{e?.IsIMEShow}");
            if (e != null)
            {
                isIMEShow = e.IsIMEShow;

                if(isSelectDone)
                {
                    if (!isIMEShow)
                    {
                        Log.Info("select done IME hide, then try to DestroyImeView");
                        DestroyImeView();
                    }
                    isSelectDone = false;
                }
            }
        }

        /// <summary>
        /// Tears down the views first, whatever the result. Done and Empty both store the entered
        /// text (possibly empty) as city name and zip code and go to the next page. Cancel restores
        /// the primary setting info, and any other result only refreshes focus.
        /// </summary>
        public void HandleImeEvent(object obj, ImeEntryViewArgs args)
        {
            DestroyImeView();
            Log.Err($"eType = {args.eType},inputText = {args.inputText}");
            var curInfo = CommonData.curSettingViewInfo;
            switch (args.eType)
            {
                case InputFieldEventType.DoneEvent:
                case InputFieldEventType.EmptyEvent:
                    {
                        curInfo.bAllLocSelected = false;
                        curInfo.strCityName = args.inputText;
                        curInfo.strCityZipCode = args.inputText;
                        PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
                        break;
                    }
                case InputFieldEventType.CancelEvent:
                    {
                        FocusManager.Instance.ClearFocus();
                        curInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                        break;
                    }
                default:
                    FocusManager.Instance.ClearFocus();
                    PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                    break;
            }
        }


        /// <summary>
        /// Only Done and Cancel are handled; they hide the popup, return the OSD state to hidden
        /// and show the popup's city name. Done stores the chosen city and zip and moves on, while
        /// Cancel restores the primary info. Other types leave the popup open.
        /// </summary>
        public void HandleLocationPopupEvent(object source, InputFieldData curData)
        {
            Log.Err($"type = {curData.type.ToString()},zipcode = {curData.zipcode},cityname = {curData.cityname}");

            var curInfo = CommonData.curSettingViewInfo;

            switch (curData.type)
            {
                case InputFieldEventType.DoneEvent:
                case InputFieldEventType.CancelEvent:
                    {
                        showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
                        {
                            Text = curData.cityname;
                        }
                        locationPopup?.HidePopup();
                        if (curData.type == InputFieldEventType.DoneEvent)
                        {
                            curInfo.bAllLocSelected = false;
                            curInfo.strCityName = curData.cityname;
                            curInfo.strCityZipCode = curData.zipcode;
                            PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
                        }
                        else
                        {
                            curInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                            PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// `StatusDoneHidden` stores the pad's text. It is marked `EmptyEvent` when empty and
        /// `DoneEvent` otherwise, and both go to the next page. `StatusReturnHidden` discards input
        /// and restores the primary info. Any other status means the pad is still open, so nothing
        /// changes.
        /// </summary>
        private void NumberPad_InputBack(object obj, NumPadStatus status)
        {
            Log.Err($"status = {status},Text = {Text}");
            var curInfo = CommonData.curSettingViewInfo;
            if (status == NumPadStatus.StatusDoneHidden)
            {
                DestroyImeView();
                inputFieldData.zipcode = Text.Length == 0 ? string.Empty : Text;
                inputFieldData.cityname = Text.Length == 0 ? string.Empty : Text;
                curInfo.bAllLocSelected = false;
                curInfo.strCityName = inputFieldData.cityname;
                curInfo.strCityZipCode = inputFieldData.zipcode;
                if (inputFieldData.zipcode == string.Empty)
                {
                    inputFieldData.type = InputFieldEventType.EmptyEvent;
                }
                else
                {
                    inputFieldData.type = InputFieldEventType.DoneEvent;
                }
                PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
            }
            else if (status == NumPadStatus.StatusReturnHidden)
            {
                DestroyImeView();
                FocusManager.Instance.ClearFocus();
                curInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
            }
            else
            {
                Log.Err("NumPad is showing.");
            }
        }
    }
}
