/*
 * Builds and drives the search entry bar: a linear layout holding a background layout with one
 * wide input field, whose key, focus, text and on-screen keyboard (IME) events are all routed to
 * handlers here. RenderView subscribes to app-wide events and then creates the field, while
 * DestoryView undoes both and disposes the view, so it must be the last call on an instance. Typed
 * text is trimmed, compared with the previous text and debounced by a 100 ms timer before a
 * text-change event fires and the view model fetches auto keywords, which are then pushed to the
 * IME as one delimited string. Shared StateMachine flags (IME shown, USB keyboard, result view
 * type, launch source) decide how keys and text are handled, and showing or hiding the IME also
 * records the KPI enter time and exit method.
 */
using System;
using System.Web;
using System.Runtime;
using System.Collections.Generic;
using System.Reflection;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;

using LitJson;

using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.Service.Flux;
using Tizen.TV.Network.TVConnection;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Holds the input field and its background as children, and keeps the last trimmed text and
    /// the last Up key time so repeated events can be filtered.
    /// </summary>
    internal class EntryView : Layout
    {
        /// <summary>
        /// Created in CreateEntryView; it is null before RenderView and after DestoryView, which is
        /// why several public methods check it before use.
        /// </summary>
        private InputFieldWide inputfield = null;
        /// <summary>
        /// Resolved from the container in the constructor; if resolution throws, the exception is
        /// only logged and this stays null.
        /// </summary>
        private EntryViewModel entryViewModel = null;
        private ViewManager viewManager = null;
        /// <summary>
        /// Last trimmed text handled by InputPanelTextChanged; an incoming text equal to it is
        /// ignored, so "abc" followed by "abc " starts no second search.
        /// </summary>
        private string preText = "";
        /// <summary>
        /// Parent of the input field; its BackgroundImage is what ChangeHighConstract swaps.
        /// </summary>
        private Layout inputfieldBg = null;
        /// <summary>
        /// Time of the last Up key press, accepted or blocked, used to drop Up presses that arrive
        /// less than 300 ms apart.
        /// </summary>
        private uint lastKeyTime = 0;
        /// <summary>
        /// Created lazily on the first non-empty text change and then reused; each change restarts
        /// it, so only a 100 ms pause in typing fires TextChangedTimer.
        /// </summary>
        private Timer textChangedTimer = null;
        private bool isHintTextInit = false;

        bool isFirstIn = true;

        //KPI test data that enter time
        private string kpiEnterTime = "";
        /// <summary>
        /// Reason the IME was closed, reported by SendKpiEV006 and then reset to "na"; callers set
        /// it just before taking a path that hides the panel.
        /// </summary>
        private string kpiExitMethod = "na";

        /// <summary>
        /// Only stores the view manager, resolves the view model, registers the two color presets
        /// that CreateEntryView later assigns to the hint and keyword text, and sizes this layout;
        /// no child view is created until RenderView.
        /// </summary>
        public EntryView(ViewManager mainview ) : base(LayoutTypes.Linear)
        {
            SearchLogger.Log("start");
            viewManager = mainview;
            try
            {
                // A failure here is caught below and only logged, so later code that uses
                // entryViewModel would meet null.
                object o = TinyIoCContainers.Instance.Resolve<EntryViewModel>();
                entryViewModel = o as EntryViewModel;            

                ColorPresetManager.RegisterColorPreset("CP_Search_Input_hint", new CP_Search_Input_hint());
                ColorPresetManager.RegisterColorPreset("CP_Search_Input_keyword", new CP_Search_Input_keyword());
            }
            catch (Exception ex)
            {
                SearchLogger.Log("Catch Exception : " + ex);
            }

            Name = "entryBg";
            UnitSizeHeight = CommonDefine.ENTRY_VIEW_AREA_UNIT_H;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToChildren;
            LayoutParam.Align = Aligns.TopLeft;
            LayoutParam.Rearrange = RearrangeRules.AlongBox;

            SearchLogger.Log("end");
        }    

        /// <summary>
        /// Each subscription here has a matching Remove in DestoryView; a handler added here must
        /// also be removed there, or EventMediator would still hold a handler of this instance
        /// after it is disposed.
        /// </summary>
        public void RenderView()
        {
            SearchLogger.Log("RenderView");

            //autokeywords
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS, ShowAutoKeywords);

            //Changed language
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, UpdateDomianHintTextOnInputField);
            
            //Updated SearchAll TV domain
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED, UpdateDomianHintTextOnInputField);

            // A screen-rotation domain update, like the language and domain events above, only
            // recomputes the hint text through the same handler.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, UpdateDomianHintTextOnInputField);

            //factory reset to clear settings 
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET, ClearHistoryKeywords);

            // SetFocus takes an optional argument, so it serves both as this event handler and as
            // a direct call.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, SetFocus);

            EventMediator.On(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, HideInputPanel_EventHandler);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_IME_PANEL, ShowInputPanel_EventHandler);


            CreateEntryView();
        }

        //force release
        public void DestoryView()
        {
            // Tears down in reverse of setup: event subscriptions first, then the debounce timer,
            // the view model, the field and its background, and finally this view itself.
            SearchLogger.Log("DestoryView start");

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS, ShowAutoKeywords);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, UpdateDomianHintTextOnInputField);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED, UpdateDomianHintTextOnInputField);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, UpdateDomianHintTextOnInputField);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET, ClearHistoryKeywords);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, SetFocus);

            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, HideInputPanel_EventHandler);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_IME_PANEL, ShowInputPanel_EventHandler);

            // The timer exists only after text was typed; stopping it and unhooking Tick before
            // Dispose keeps a pending 100 ms tick from reaching TextChangedTimer.
            if (textChangedTimer != null)
            {
                textChangedTimer.Stop();
                textChangedTimer.Tick -= TextChangedTimer;
                textChangedTimer.Dispose();
                textChangedTimer = null;
            }

            entryViewModel.Dispose();
            entryViewModel = null;

            // The IME is hidden and the field handlers added in CreateEntryView are removed before
            // the field is detached and disposed.
            if (inputfield != null)
            {
                inputfield.HideInputPanel();
                inputfield.FocusChanged -= InputFieldFocusChanged;
                inputfield.KeyEvent -= InputFieldKey;
                inputfield.Execute -= Inputfield_Execute;
                inputfield.InputPanelKey -= InputPanelKey;
                inputfield.TextChanged -= InputPanelTextChanged;
                inputfield.MaxLengthReached -= InputPanelMaxLengthReached;
                inputfield.InputPanelVisibilityChanged -= InputPanelVisibilityChanged;
                inputfield.InputPanelSpecificCommandReceived -= InputPanelSpecificCommandReceived;
                inputfield.Unparent();
                inputfield.Dispose();
                inputfield = null;
            }

            if (inputfieldBg != null)
            {
                inputfieldBg.Unparent();
                inputfieldBg.Dispose();
                inputfieldBg = null;
            }

            // This view is detached and disposed last, after its children have been released and
            // set to null.
            Unparent();
            Dispose();

            SearchLogger.Log("DestoryView end");
        }

        /// <summary>
        /// Moves key focus to the field unless a partial result view is shown, and clears the three
        /// launch flags that make InputPanelTextChanged ignore text, so typing after this call
        /// starts searches again.
        /// </summary>
        public void SetFocus(object o = null)
        {
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- partial view type, do not set focus to entry, return !!! ");
                return;
            }

            FunctionProvider.Instance.PerformanceCheck("INPUTFIELD_SET_FOCUS_START");
            SearchLogger.Log("set focus to entry view");
            FocusManager.Instance.SetCurrentFocusView(inputfield);
            // The highlight value appended is 4 only when the field has text, at least one auto
            // keyword exists and the keyboard is not Chinese; every other case gets 2.
            string specificDataStr = "layouttype=1&entrylimit=255&action=clearall_for_voice_commit&caller=" + CommonFunction.GetSearchAllAppName();
            int autoKeywordCountSize = entryViewModel.autoKeywordCollection.ModelSize;
            SearchLogger.Log("inputfield.Text.Length : " + inputfield.Text.Length);
            SearchLogger.Log("autokeywords count : " + autoKeywordCountSize);
            SearchLogger.Log("is chinese input : " + TVStatusGetter.Instance.IsChineseKeyboard());
            if (inputfield.Text.Length > 0 && autoKeywordCountSize > 0 && !TVStatusGetter.Instance.IsChineseKeyboard())
            {
                specificDataStr += "&IMEHighlight=4";
            }
            else
            {
                specificDataStr += "&IMEHighlight=2";
            }

            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);

            // While any of these flags is true, InputPanelTextChanged returns before starting the
            // debounce timer, so clearing them here re-enables searching.
            StateMachine.EnterPointState.launchFromBixby = false;
            StateMachine.EnterPointState.launchFromVIF = false;
            StateMachine.EnterPointState.isReLaunchFromHidePartial = false;

            FunctionProvider.Instance.PerformanceCheck("INPUTFIELD_SET_FOCUS_END");
        }

        /// <summary>
        /// Builds the background layout and adds it to this view, then creates the field, styles
        /// it, adds it to the background and attaches its event handlers last.
        /// </summary>
        private void CreateEntryView()
        {
            FunctionProvider.Instance.PerformanceCheck("CREATE_INPUT_FIELD_START");

            inputfieldBg = new Layout(LayoutTypes.Linear)
            {
                Name = "inputfieldBg",
                UnitSizeHeight = CommonDefine.ENTRY_VIEW_AREA_UNIT_H,
            };
            inputfieldBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            inputfieldBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToChildren;
            inputfieldBg.LayoutParam.Padding.Left = 24;
            inputfieldBg.LayoutParam.Padding.Right = 24;
            inputfieldBg.LayoutParam.Align = Aligns.BottomCenter;
            inputfieldBg.LayoutParam.Rearrange = RearrangeRules.AlongBox;

            Add(inputfieldBg);

            FunctionProvider.Instance.PerformanceCheck("DRAW_INPUT_FIELD");
            SearchLogger.Log("before new InputFieldWide");
            // The 255-character maximum matches the entrylimit=255 sent to the IME by ResetIME and
            // SetFocus.
            inputfield = new InputFieldWide("C_InputFieldW_01")
            {
                Name = "InputFieldW",
                UnitSizeHeight = 8,
                UnitSizeWidth = 131,
                MinimumUnitSize = new UnitSize(87, 8),
                HintText = GetDefaultDomainHintText(),
                MaximumInputtedTextLength = 255,
                Focusable = true,
                StateEnableAutoInputPanel = false,
                IconUnitSize = new UnitSize(4, 4),
                IconResourceURL = ResourceManager.ICON_SEARCH_HEAD
            };

            // Called without awaiting: the method returns at its first await, so field setup
            // continues while the cached hint is fetched in the background.
            RequestCachedDomainHintAsync();
            // ActionButton is looked up by reflection because it may not be a public instance
            // property of the InputFieldWide in use; when it is missing, i is null and the button
            // title is left unset.
            PropertyInfo i = inputfield.GetType().GetProperty("ActionButton", BindingFlags.Instance | BindingFlags.Public);
            if (i != null)
            {
                SearchLogger.E("support ActionButton ");
                i.SetValue(inputfield, Tizen.NUI.InputMethod.ActionButtonTitleType.Search);
            }
            SearchLogger.Log("after new InputFieldWide");

            inputfield.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNativeSize;

            // These are the preset-based colors registered in the constructor;
            // InputFieldFocusChanged later sets color chips on the same theme entries on every
            // focus change.
            inputfield.ThemeColor["HintTextColor"].ColorChip = null;
            inputfield.ThemeColor["HintTextColor"].ColorPreset = "CP_Search_Input_hint";
            inputfield.ThemeColor["InputTextColor"].ColorPreset = "CP_Search_Input_keyword";
            var element = inputfield.GetElement("InputBox") as InputBox;
            if (element != null)
            {
                element.Ellipsis = true;
                // When both the InputBox element and its TextField child are found, the TextField
                // gets its own key handler, TextField_KeyEvent, in addition to InputFieldKey on
                // the field; otherwise only InputFieldKey is attached.
                var textField = element.FindChildByName("TextField") as TextField;
                if (textField != null)
                {
                    SearchLogger.Log("");
                    textField.KeyEvent += TextField_KeyEvent;
                }
            }
            // CC_BG220 is the unfocused background chip, the same one InputFieldFocusChanged sets
            // again on focus loss.
            inputfield.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";
            if (inputfield.GetElement("InputIcon") != null)
            {
                var element1 = inputfield.GetElement("InputIcon") as Tizen.TV.FLUX.Component.ImageBox;
                if (element1 != null && element1 != null)
                {
                    element1.ThemeColor["OverlayColor"].ColorPreset = "CP_Search_Input_keyword";
                }
            }

            inputfield.AutoCapitalType = InputBox.AutoCapitalTypes.None;
            inputfieldBg.Add(inputfield);


            // Layout is refreshed once the field is in the tree.
            FunctionProvider.Instance.UpdateLayout(this);

            // The field starts empty, so the IME Return key starts disabled; InputPanelTextChanged
            // enables it for non-empty text and disables it again when the text becomes empty.
            inputfield.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.Return);

            // Each handler attached here is detached in DestoryView, and InputPanelKey also
            // detaches FocusChanged on XF86Exit.
            inputfield.FocusChanged += InputFieldFocusChanged;
            inputfield.KeyEvent += InputFieldKey;
            inputfield.Execute += Inputfield_Execute;
            inputfield.InputPanelKey += InputPanelKey;
            inputfield.TextChanged += InputPanelTextChanged;
            inputfield.MaxLengthReached += InputPanelMaxLengthReached;
            inputfield.InputPanelVisibilityChanged += InputPanelVisibilityChanged;
            inputfield.InputPanelSpecificCommandReceived += InputPanelSpecificCommandReceived;

            FunctionProvider.Instance.PerformanceCheck("CREATE_INPUT_FIELD_END");
        }

        /// <summary>
        /// Clears the hardware keyboard flag in vconf before opening the IME, the same pair of
        /// steps the remote Return key runs in InputFieldKey.
        /// </summary>
        private void Inputfield_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);

            ShowInputPanel();
        }

        // new key event
        bool TextField_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);

            // Consumes Right only on key down, from a detent key device, with an empty field;
            // focus moves down only in a full result view with best match shown or when SearchAll
            // is the caller, but the key is consumed either way. Any other key returns false and
            // goes on to normal handling.
            if (e.Key.State == Key.StateType.Down
                 && e.Key.KeyPressedName == "Right"
                 && FunctionProvider.IsDetentKeyDevice(e)
                 && inputfield.Text == "")
            {
                if ((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown == true) // full search
                    || CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()) // is searchAll calling
                {
                    SearchLogger.Log("Move focus down to bgView.");
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
                }
                return true;
            }
            return false;
        }

        //new FoucusChanged logic
        void InputFieldFocusChanged(object sender, bool isFocused)
        {
            // On focus gain the field takes the focused chips, opens the IME unless SearchAll is
            // the caller, and reads the text box label followed by either the hint or the typed
            // text by voice guide; on focus loss it hides the IME and goes back to the unfocused
            // chips.
            SearchLogger.Log("is input box focused : " + isFocused);
            if (isFocused)
            {
                inputfield.ThemeColor["HintTextColor"].ColorChip = "CC_Basic250";
                inputfield.ThemeColor["InputTextColor"].ColorChip = "CC_Basic2100";
                if (inputfield.GetElement("InputBox") != null)
                {
                    var element = inputfield.GetElement("InputBox") as InputBox;
                    if (element != null && element != null)
                    {
                        element.Ellipsis = true;
                    }
                }
                inputfield.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG1100";
                if (inputfield.GetElement("InputIcon") != null)
                {
                    var element1 = inputfield.GetElement("InputIcon") as Tizen.TV.FLUX.Component.ImageBox;
                    if (element1 != null && element1 != null)
                    {
                        element1.ThemeColor["OverlayColor"].ColorChip = "CC_Basic2100";

                    }
                }

                // In SearchAll the IME does not open on focus; there it opens through Return,
                // Execute or the show-IME event.
                if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                {
                    SearchLogger.Log("auto show ime panel in store.");
                    ShowInputPanel();
                }
                string voiceGuideString = SearchTextResources.TextResources.Resources.TV_SID_TEXT_BOX + ", ";
                // With an empty field the guide reads the TV_SID_TEXT_BOX resource, a comma and a
                // space, then the hint; with "news" typed it reads the label, the comma and
                // "news".
                if (inputfield.Text == "")
                {
                    voiceGuideString += inputfield.HintText;
                }
                else
                {
                    voiceGuideString += inputfield.Text;
                }
                SearchLogger.Log("tts:" + voiceGuideString);
                FunctionProvider.Instance.VoiceGuide(voiceGuideString, false);
                SearchLogger.Log("input box focus in");
            }
            else
            {
                // Hiding first also sends the KPI exit record when the IME was shown, because
                // HideInputPanel calls SendKpiEV006.
                HideInputPanel();
                inputfield.ThemeColor["HintTextColor"].ColorChip = "CC_Basic150";
                inputfield.ThemeColor["InputTextColor"].ColorChip = "CC_Basic1100";
                if (inputfield.GetElement("InputBox") != null)
                {
                    var element = inputfield.GetElement("InputBox") as InputBox;
                    if (element != null && element != null)
                    {
                        element.Ellipsis = true;
                    }
                }
                inputfield.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";
                if (inputfield.GetElement("InputIcon") != null)
                {
                    var element1 = inputfield.GetElement("InputIcon") as Tizen.TV.FLUX.Component.ImageBox;
                    if (element1 != null && element1 != null)
                    {
                        element1.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";

                    }
                }
                SearchLogger.Log("input box lost focus");
            }
        }

        
        /// <summary>
        /// Recomputes the hint: the keyword prompt resource for other callers, or the cached domain
        /// hint for SearchAll. The empty first task only provides something to continue from, so
        /// the assignment runs on the UI task scheduler whatever thread called this method.
        /// </summary>
        public void UpdateDomianHintTextOnInputField(object o)
        {
            SearchLogger.Log("language changed or domain is updated for entry view");
            try
            {
                Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to update domain data...");
                }).ContinueWith(t =>
                {
                    string hintText = SearchTextResources.TextResources.Resources.SID_PLEASE_ENTER_A_KEYWORD;
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        hintText = DomainCollection.GetCachedDomainHintString();
                        if (string.IsNullOrEmpty(hintText))
                        {
                            // A single space rather than an empty hint, the same placeholder
                            // GetDefaultDomainHintText uses for SearchAll.
                            hintText = " ";
                        }
                    }

                    {
                        inputfield.HintText = hintText;
                        inputfield.UpdateLayout();
                    }
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch (Exception ex)
            {
                // Only an error while starting the tasks reaches here; an exception thrown inside
                // the continuation stays in that task.
                SearchLogger.Log("e.message = " + ex.Message);
            }
        }

        //request cached domain(network avalible) when inputfield initialized.(searchall caller)
        private async void RequestCachedDomainHintAsync()
        {
            // Only SearchAll loads a domain hint; other callers keep the keyword prompt set at
            // creation.
            if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
            {
                SearchLogger.Log("Apps Case, not request domain API, return.");
                return;
            }
            SearchLogger.Log("Wait for 3000 ms (Before getting cached data)... start");
            // Waits 3 s and then reads the cache; if it is empty, waits another 1 s and requests
            // the domain list instead of setting a hint, so the request goes out about 4 s after
            // field creation.
            await Task.Delay(3000); 
            SearchLogger.Log("Wait for 3000 ms (Before getting cached data)... end.");

            string hint = "";
            hint = DomainCollection.GetCachedDomainHintString();
            SearchLogger.Log("Cached Hint: " + hint);

            if (string.IsNullOrEmpty(hint))
            {
                SearchLogger.Log("Wait for 1000 ms (Before request domain)... start");
                await Task.Delay(1000);
                SearchLogger.Log("Wait for 1000 ms (Before request domain)... end.");

                // No hint is set on this branch; the field keeps its current hint until another
                // call sets one.
                DomainAPI.GetSearchDomains();
            }
            else
            {
                await Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to update domain data...");
                }).ContinueWith(t =>
                {
                    // DestoryView may have run during the delays, so a null field ends the
                    // continuation without touching it.
                    if (inputfield == null)
                    {
                        return;
                    }
                    inputfield.HintText = hint;
                    inputfield.UpdateLayout();
                },   UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
        }

        /// <summary>
        /// Gives the initial hint before any cache or server data: a single space for SearchAll,
        /// which RequestCachedDomainHintAsync may replace later, and the keyword prompt for every
        /// other caller.
        /// </summary>
        private string GetDefaultDomainHintText()
        {
            string hint;

            if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
            {
                hint = " ";
            }
            else
            {
                hint = SearchTextResources.TextResources.Resources.SID_PLEASE_ENTER_A_KEYWORD;
            }
            SearchLogger.Log("hint text(this may be updated after getting cache or server data) : " + hint);
            return hint;
        }

        /// <summary>
        /// Overwrites any earlier value; only the method present when SendKpiEV006 runs is
        /// reported.
        /// </summary>
        public void SetKpiExitMethod(string method)
        {
            kpiExitMethod = method;
        }

        /// <summary>
        /// Reports how long the IME stayed open, from kpiEnterTime (set when the panel became
        /// visible) to now, then resets the exit method. With no enter time it returns without
        /// reporting and leaves the exit method as it is.
        /// </summary>
        public void SendKpiEV006()
        {
            if (String.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0)
            {
                SearchLogger.Log("-----error!!! String.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0");
                return;
            }

            long curUtc = TimeMgr.ConvertStringToUTCTime(TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ"));
            // Integer division drops the remainder: a difference of 45999 gives 45, reported as
            // the string "45".
            long inputStayPeriod = (curUtc - TimeMgr.ConvertStringToUTCTime(kpiEnterTime)) / 1000;// millisecond to second
            KpiLogger.Instance.SendKpiEV006(kpiExitMethod, inputStayPeriod.ToString());

            kpiExitMethod = "na";
        }

        /// <summary>
        /// On show it marks the IME shown, clears the USB keyboard flag, stores the KPI enter time
        /// and sends EV005, then resets the IME and pushes keywords; isIMEShown must already be
        /// true at that point, because SetImeKeywords returns early otherwise. On hide it clears
        /// the flag and restores the hint.
        /// </summary>
        void InputPanelVisibilityChanged(object sender, bool visibility)
        {
            SearchLogger.Log("ime panel visible state: " + visibility);

            if (visibility == true)
            {
                StateMachine.EntryViewState.isUSBKeyboard = false;
                FunctionProvider.Instance.PerformanceCheck("IME_PANEL_SHOWN");
                StateMachine.EntryViewState.isIMEShown = true;

                SearchLogger.Log("re-set flags");

                kpiEnterTime = TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ");
                KpiLogger.Instance.SendKpiEV005();

                StateMachine.EnterPointState.enterPoint = "all";

                if (isFirstIn)
                {
                    isFirstIn = false;
                }

                ResetIME();
                SetImeKeywords();

                // While the IME is open the hint is a single space;
                // UpdateDomianHintTextOnInputField restores the real hint when the panel hides.
                inputfield.HintText = " ";
                inputfield.UpdateLayout();
            }
            else
            {
                SearchLogger.Log("visibility: false / inputfield.Text : " + inputfield.Text);
                StateMachine.EntryViewState.isIMEShown = false;
                UpdateDomianHintTextOnInputField(null);
            }
        }

        /// <summary>
        /// The trimmed text decides the path. Empty text, spaces only included, resets the parse
        /// id, shows the landing page in SearchAll or triggers a text-change event elsewhere,
        /// clears auto keywords and shows history in the IME. New non-empty text is debounced
        /// unless a launch flag marks it as coming from voice or a relaunch.
        /// </summary>
        void InputPanelTextChanged(object sender, string keyword)
        {
            SearchLogger.Log("inputed keyword");

            FunctionProvider.Instance.PerformanceCheck("INPUT_KEYWORD");
            string currentText = keyword.Trim();
            SearchLogger.Log("current text: [" + currentText + "]");

            if (currentText == string.Empty)
            {
                StateMachine.SearchResultViewState.currentParsingRestID = "";
                if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                {
                    viewManager.ShowLandingPageView(false);
                }
                else
                {
                    // Outside SearchAll the empty keyword is still announced through the
                    // text-change event; the untrimmed inputfield.Text is sent, so a field holding
                    // only spaces sends those spaces.
                    JsonData jd = new JsonData();
                    jd["keyword"] = inputfield.Text;
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, SafeJson.Parse(jd));
                }
                entryViewModel.autoKeywordCollection.ClearAll();
                SetImeKeywords();
                inputfield.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.Return);
                // Storing the empty value means retyping the previous text starts a search again,
                // since preText no longer matches it.
                preText = currentText;
                StateMachine.EntryViewState.isFromVoiceQueryFullscreen = false;
            }
            else
            {
                inputfield.EnableMetaKeyAtInputPanel(true, InputBox.InputPanelMetaKey.Return);
                // With preText "tv", the new text "tv " trims to "tv" and returns here, so no
                // timer starts.
                if (preText == currentText)
                {
                    SearchLogger.Log("preText is same to current text");
                    return;
                }

                preText = currentText;
                // These launch flags are cleared in SetFocus; while one is set, text changes still
                // update preText but never start a search.
                if (StateMachine.EnterPointState.launchFromVIF || StateMachine.EnterPointState.isReLaunchFromHidePartial)
                {
                    SearchLogger.Log("vif launch search or re launch from hide partial view, return");
                    return;
                }

                if (StateMachine.EnterPointState.launchFromBixby)
                {
                    SearchLogger.Log("bixby launch search, return");
                    return;
                }

                // This flag acts once: it skips exactly one text change and is then cleared.
                if (StateMachine.EntryViewState.isFromVoiceQueryFullscreen)
                {
                    SearchLogger.Log("Query is From Voice Fullscreen, return.");
                    StateMachine.EntryViewState.isFromVoiceQueryFullscreen = false;
                    return;
                }


                if (textChangedTimer == null)
                {
                    textChangedTimer = new Timer(100);
                    textChangedTimer.Tick += TextChangedTimer;
                }
                // Stop followed by Start restarts the 100 ms wait; with keystrokes 50 ms apart the
                // tick fires only 100 ms after the last one.
                textChangedTimer.Stop();

                // isIMEInputFinish stays false until ProcessDone sets it.
                StateMachine.EntryViewState.isIMEInputFinish = false;
                textChangedTimer.Start();
            }
        }

        /// <summary>
        /// Replaces the background only when one is already set, then lets the base class handle
        /// the rest of the change.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            SearchLogger.Log("---start---");
            if (!String.IsNullOrEmpty(BackgroundImage))
            {
                SearchLogger.Log("------");
                BackgroundImage = ResourceManager.GetHeaderBg();
            }
            base.OnHighContrastChanged(sender, e);
            SearchLogger.Log("---end---");
        }


        /// <summary>
        /// Any terms value other than 1 shows the terms popup and returns false; a failure while
        /// creating the popup is logged and still returns false.
        /// </summary>
        bool CheckTermsAndCondition()
        {
            SearchLogger.Log("-----");

            if (FunctionProvider.Instance.GetTermsAndCondition() != 1)
            {
                try
                {
                    PopupManager.Instance.CreatePopup("ask_check_terms_condition", "");
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                }
                return false;
            }

            return true;
        }


        // text change delay event handler
        bool TextChangedTimer(object source, Timer.TickEventArgs e)
        {
            // Returning false from the Tick handler stops the timer, and every path here returns
            // false, so each debounce fires once and the next text change must start the timer
            // again.
            SearchLogger.Log("start");

            // check network status
            bool networkState = true;
            // Uses the registered network callback state when the callback exists, otherwise asks
            // FunctionProvider; either source reporting no connection shows the network popup and
            // ends without searching.
            if (NetworkUtil.Instance.GetIsNetworkChangedCallbackRegistered())
            {
                if (NetworkUtil.Instance.GetCurrentNetworkState() == Tizen.Network.Connection.ConnectionState.Disconnected)
                {
                    networkState = false;
                    SearchLogger.Log("network  error!!!");
                }
            }
            else if (!FunctionProvider.Instance.GetNetworkState())
            {
                networkState = false;

                SearchLogger.Log("network  error!!!");
            }

            if (!networkState)
            {
                PopupManager.Instance.CreatePopup("ask_check_network", "");
                return false;
            }


            if(!CheckTermsAndCondition())
            {
                SearchLogger.Log("smarthub error!!!");
                return false;
            }

            if (inputfield == null)
            {
                SearchLogger.Log("inputfield == null , return");
                return false;
            }

            // Triggers the text-change event with the untrimmed field text at tick time, which may
            // differ from the trimmed preText.
            JsonData jd = new JsonData();
            jd["keyword"] = inputfield.Text;
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, SafeJson.Parse(jd));

            // Auto keywords are fetched only when the last key did not come from a USB keyboard,
            // using the flag InputFieldKey sets on each key.
            if (!StateMachine.EntryViewState.isUSBKeyboard)
            {
                entryViewModel.Fetch(inputfield.Text);
            }

            return false;
        }

        // cannot input more than 255 character
        void InputPanelMaxLengthReached(object sender, int currentLength)
        {
            // Only logs the lengths; nothing else here reacts when MaximumInputtedTextLength is
            // reached.
            SearchLogger.Log("Text Length[" + inputfield.Text.Length + "] Max Text Length [" + currentLength + "]");
            SearchLogger.Log("Exceed the maxmimum text length");
        }

        /// <summary>
        /// Three IME commands are recognized; any other command is only logged.
        /// </summary>
        void InputPanelSpecificCommandReceived(object sender, string command)
        {
            SearchLogger.Log("Private Command is " + command);
            // Clears the stored recent keywords, tells the recent keyword view to refresh, clears
            // auto keywords and sends an empty keyword list to the IME.
            if (command == "IME_F34")
            {
                RecentKeywordCollection.Instance.ClearAllKeyword();
                SearchLogger.Log("Clear IME History");

                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, null);

                //Clear All Auto Keyword by IME Delete All
                entryViewModel.autoKeywordCollection.ClearAll();
                ClearImeKeywords();
                return;
            }

            // Empties the field through SetKeyword; a text change raised by the field then runs
            // the empty-text path of InputPanelTextChanged.
            if (command == "Clear_current_str")
            {
                SearchLogger.Log("pre Auto keywords.Count: " + entryViewModel.autoKeywordCollection.ModelSize);
                SetKeyword("");
                return;
            }

            if (command == "IME_CLEAR_ENTRY")
            {
                //show history keywords after ime_clear or Clear_current_str
                SearchLogger.Log("need to show history keywords");
                SetImeKeywords();
            }
        }



        /// <summary>
        /// Runs on the factory reset event; only with an empty field does it refresh the IME list,
        /// which SetImeKeywords fills from recent keywords when the text is empty.
        /// </summary>
        void ClearHistoryKeywords(object o)
        {
            // This command will be executed when factory reset
            SearchLogger.Log("");

            if (inputfield.Text == "")
            {
                SetImeKeywords();
            }
        }

        /// <summary>
        /// Handles keys reported by the IME panel, then passes every key name, handled or not, to
        /// QuickKeyController along with a timestamp.
        /// </summary>
        void InputPanelKey(object sender, string keyName)
        {
            SearchLogger.Log("keyName : " + keyName);
            switch (keyName)
            {
                case "Select":
                    SearchLogger.Log("InputPanel Done metaKey is pressed");

                    // The exit method is set before ProcessDone, so the KPI record sent by its
                    // HideInputPanel call carries "OK".
                    SetKpiExitMethod("OK");

                    ProcessDone();
                    break;

                case "Cancel":
                    SearchLogger.Log("InputPanel Cancel metaKey is pressed");
                    SetKpiExitMethod("return");
                    // Cancel acts like Select when full results with best match are shown;
                    // otherwise, unless the loading view is shown, it hides an open IME and on the
                    // landing page moves focus down.
                    if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE
                        && StateMachine.SearchResultViewState.isBestMatchShown == true)
                    {
                        ProcessDone();
                    }
                    else if (StateMachine.SearchResultViewState.isLoadingViewShow == false)
                    {
                        if (StateMachine.EntryViewState.isIMEShown == true)
                        {
                            HideInputPanel();
                        }

                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                        {
                            SearchLogger.Log("Move focus down to bgView.");
                            FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
                        }
                    }
                    break;

                case "XF86Exit":
                    if (StateMachine.EntryViewState.isIMEShown == true)
                    {
                        SetKpiExitMethod("exit");
                    }
                    // Once FocusChanged is detached, later focus loss neither hides the IME
                    // through this class nor restyles the field.
                    inputfield.FocusChanged -= InputFieldFocusChanged;
                    break;

                case "XF86Search":
                    
                    // Only SearchAll exits on this key, and it resets the exit method to "na"
                    // before triggering the exit.
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        SetKpiExitMethod("na");
                        SearchLogger.Log("receive XF86Search key in inputfield.InputPanelKey,  Window.Instance.KeyEvent cannot receive XF86Search key any more,  need handle it here");
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                    }
                    break;

                default:
                    break;
            }

            // Only the last six digits of the UTC timestamp are kept so the value fits the uint
            // argument; 987654321 becomes 654321.
            QuickKeyController.Instance.ProcessKey(keyName, (uint)(TimeMgr.GetCurUtcTimestamp() % 1000000));
        }

        /// <summary>
        /// Records on each key whether it came from a USB keyboard, then handles key-down Left,
        /// Right, Up, Back and Return, with Left and Right always consumed. Keys the switch leaves
        /// unconsumed reach the key-up Return check below, and anything else returns false.
        /// </summary>
        bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);

            if (FunctionProvider.IsUSBKeyboard(e))
            {
                StateMachine.EntryViewState.isUSBKeyboard = true;
            }
            else
            {
                StateMachine.EntryViewState.isUSBKeyboard = false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Left":
                        SearchLogger.Log("----- add protection code here to block Left/Right key from IME, to avoid handle by other focusable component's auto focus (inputfield lost focus and IME panel hide)");

                        //UAF request 
                        return true;
                    case "Right":
                        if (FunctionProvider.IsDetentKeyDevice(e))
                        {
                            if ((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown == true) // full search
                                || CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()) // is searchAll calling
                            {
                                SearchLogger.Log("Move focus down to bgView.");
                                FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
                            }
                        }
                        else
                        {
                            SearchLogger.Log("----- add protection code here to block Left/Right key from IME, to avoid handle by other focusable component's auto focus (inputfield lost focus and IME panel hide)");
                        }

                        //UAF request 
                        return true;

                    case "Up":
                        // Presses at 1000 and 1200 ms differ by 200, so the second is blocked and
                        // lastKeyTime becomes 1200; a third at 1600 differs by 400 and passes.
                        if (e.Key.Time - lastKeyTime < 300)
                        {
                            SearchLogger.Log("Block continue pressed up key : " + (e.Key.Time - lastKeyTime));
                            lastKeyTime = e.Key.Time;
                            return true;
                        }

                        lastKeyTime = e.Key.Time;

                        // With the IME hidden, Up leaves the switch unconsumed and is left to the
                        // later check and normal focus handling.
                        if (StateMachine.EntryViewState.isIMEShown == false)
                        {
                            break;
                        }
                        if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                        {
                            HideInputPanel();
                            SearchLogger.Log("Move focus down to bgView.");
                            viewManager.SetDefaultFocus();
                        }
                        else
                        {
                            SetKpiExitMethod("up");
                            ProcessDone();
                        }

                        //UAF request 
                        return true;
                    case "XF86Back":
                        SearchLogger.Log("isIMEShown: " + StateMachine.EntryViewState.isIMEShown);
                        // Back hides an open IME; with the IME closed outside SearchAll it clears
                        // the keyword and the full search data and triggers exit; in SearchAll
                        // with the IME closed it returns false so other handlers can take the key.
                        if (StateMachine.EntryViewState.isIMEShown)
                        {
                            HideInputPanel();
                        }
                        else if (CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                        {
                            SetKeyword("");
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);
                            KpiLogger.Instance.pgExitMethod = "return";
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
                        }
                        else
                        {
                            return false;
                        }

                        //UAF request 
                        return true;

                    case "Return":
                        SearchLogger.Log("press enter on R/C");
                        // A Return from a USB keyboard submits at once; a Return from the remote
                        // clears the hardware keyboard flag and opens the IME.
                        if (StateMachine.EntryViewState.isUSBKeyboard)
                        {
                            ProcessDone();
                        }
                        else
                        {
                            Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
                            ShowInputPanel();
                        }

                        //UAF request 
                        return true;

                    default:
                        break;
                }
            }

            // Key-up Return is handled only while full results with best match or the no-result
            // view are shown; key-down Return has already returned above.
            if ((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE && StateMachine.SearchResultViewState.isBestMatchShown == true)
                || StateMachine.SearchResultViewState.isNoResultShown)
            {
                if (e.Key.State == Key.StateType.Up && e.Key.KeyPressedName == "Return")
                {
                    SearchLogger.Log("press enter on R/C");
                    SearchLogger.Log("isUSBKeyboard : " + StateMachine.EntryViewState.isUSBKeyboard);
                    if (StateMachine.EntryViewState.isUSBKeyboard)
                    {
                        ProcessDone();
                        return true;
                    }

                    Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
                    ShowInputPanel();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Submits the current input: it checks network and terms, hides the IME (which sends the
        /// KPI record with the current exit method), marks input finished and moves focus to the
        /// results only when a best match is shown.
        /// </summary>
        private void ProcessDone()
        {
            SearchLogger.Log("begain");
            // Unlike TextChangedTimer, this check uses only FunctionProvider's network state.
            if (!FunctionProvider.Instance.GetNetworkState())
            {
                PopupManager.Instance.CreatePopup("ask_check_network", "");
                SearchLogger.Log("network  error!!!");
                return;
            }

            if (!CheckTermsAndCondition())
            {
                SearchLogger.Log("-----network or smarthub error!!!");
                return;
            }

            HideInputPanel();

            StateMachine.EntryViewState.isIMEInputFinish = true;
            if (StateMachine.SearchResultViewState.isBestMatchShown)
            {
                SearchLogger.Log("Move focus down to bgView.");
                viewManager.SetFocusToSearchResultView();
            }
            else
            {
                SearchLogger.Log("search results is empty now");
            }
        }

        /// <summary>
        /// Sends the same layout, entry limit, action and caller data that SetFocus assembles,
        /// without the highlight part.
        /// </summary>
        private void ResetIME()
        {
            string specificDataStr = "layouttype=1&entrylimit=255&" + "action=clearall_for_voice_commit&caller=" + CommonFunction.GetSearchAllAppName();
            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }


        /// <summary>
        /// Byte count in the platform default encoding, used only to log the length of the IME
        /// data.
        /// </summary>
        private int GetByteLength(string input)
        {
            return Encoding.Default.GetByteCount(input);
        }

        

        /// <summary>
        /// Sends an autoword list with no entries, and only while the IME is shown.
        /// </summary>
        private void ClearImeKeywords()
        {
            SearchLogger.Log("ClearImeKeywords");
            if (StateMachine.EntryViewState.isIMEShown == false)
            {
                SearchLogger.Log("ime panel hide , do not show keywords");
                return;
            };
            SearchLogger.Log("inputfield.Text : " + inputfield.Text);
            string specificDataStr = "ignorecaller=1&autoword=";
            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }
        /// <summary>
        /// Chooses the list to show: recent history when the field is empty, otherwise the view
        /// model's auto keywords, except with a Chinese keyboard or country code CN, where nothing
        /// is sent. Does nothing while the IME is hidden.
        /// </summary>
        private void SetImeKeywords()
        {
            if (StateMachine.EntryViewState.isIMEShown == false)
            {
                SearchLogger.Log("ime panel hide , do not show keywords");
                return;
            }
            ;
            SearchLogger.Log("inputfield.Text : " + inputfield.Text);
            List<string> keywords = new List<string>();
            if (inputfield.Text == "")
            {
                SearchLogger.Log("keywords is empty, need show history keywords");

                keywords = RecentKeywordCollection.Instance.GetIMEKeywords();
                SearchLogger.Log("keywords.Count = " + keywords.Count);
                for (int i = 0; i < keywords.Count; i++)
                {
                    SearchLogger.Log("keywords.Count = " + keywords.Count);
                    SearchLogger.Log("his keyword[" + i + "] " + keywords[i]);
                }
                SearchLogger.Log("keywords.Count = " + keywords.Count);
            }
            else
            {
                SearchLogger.Log("keywords is not empty, need show auto keywords");
                if (TVStatusGetter.Instance.IsChineseKeyboard() == true)
                {
                    SearchLogger.Log("it is chinese keyboard , do not send auto keyword to ime panel");
                    return;
                }

                if(SystemSettingsWrapper.Instance.GetCountrycode() == "CN")
                {
                    SearchLogger.Log("China TV, do not send specific data to IME.");
                    return;
                }

                List<object> autoW = entryViewModel.autoKeywordCollection.GetDataList();
                for (int i = 0; i < autoW.Count; i++)
                {
                    SearchLogger.Log("auto keyword[" + i + "] " + autoW[i]);
                    keywords.Add(autoW[i].ToString());
                }
            }
            // The keywords follow the autoword= prefix, joined by a two-character separator.
            string specificDataStr = "ignorecaller=1&autoword=";
            string seperater = Convert.ToChar(0x07).ToString() + Convert.ToChar(0x06).ToString();
            for (int i = 0; i < keywords.Count; i++)
            {
                string tmpKey = keywords[i];
                // The &quot; entity becomes a plain double quote before & is replaced, otherwise
                // its ampersand would already be a control character and the entity would no
                // longer match. Then & and = are replaced by control characters, so a keyword
                // cannot add a new key=value pair to this string; a&b becomes a, \x0C, b.
                tmpKey = Regex.Replace(tmpKey, "&quot;", "\"");
                tmpKey = Regex.Replace(tmpKey, "&", "\x0C");
                tmpKey = Regex.Replace(tmpKey, "=", "\x0B");
                // There is no separator before the first keyword, so one keyword gives the prefix
                // plus that keyword and an empty list gives just the prefix.
                if (i == 0)
                {
                    specificDataStr += tmpKey;
                }
                else
                {
                    specificDataStr += seperater + tmpKey;
                }
            }
            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            SearchLogger.Log("send specificDataStr to ime data length : " + GetByteLength(specificDataStr));
            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Event handler form of SetImeKeywords; it ignores the event argument.
        /// </summary>
        private void ShowAutoKeywords(object o)
        {
            SetImeKeywords();
        }

        /// <summary>
        /// Picks the inputfieldBg image for the current theme: a value of 1 selects the high
        /// contrast image and any other value the depth image, and an unknown theme uses the dark
        /// theme images. The argument must be a boxed int, or the cast throws.
        /// </summary>
        private void ChangeHighConstract(object o)
        {
            int value = (int)o;
            SearchLogger.Log("value = " + value);
            if (inputfieldBg != null)
            {
                string theme = ThemeHelper.Instance.CurrentTheme;
                SearchLogger.Log("theme = " + theme);
                switch (theme)
                {
                    case "DARK_THEME":
                        if (value == 1)
                            inputfieldBg.BackgroundImage = ResourceManager.DARK_THEME_IME_BG_INPUT_HC_9;
                        else
                            inputfieldBg.BackgroundImage = ResourceManager.DARK_THEME_IME_DEPTH_BG_9;
                        break;
                    case "OPEN_THEME":
                        if (value == 1)
                            inputfieldBg.BackgroundImage = ResourceManager.OPEN_THEME_IME_BG_INPUT_HC_9;
                        else
                            inputfieldBg.BackgroundImage = ResourceManager.OPEN_THEME_IME_DEPTH_BG_9;
                        break;
                    case "OPTIONAL1_THEME":
                        if (value == 1)
                            inputfieldBg.BackgroundImage = ResourceManager.OPTIONAL1_THEME_IME_BG_INPUT_HC_9;
                        else
                            inputfieldBg.BackgroundImage = ResourceManager.OPTIONAL1_THEME_IME_DEPTH_BG_9;
                        break;
                    case "OPTIONAL2_THEME":
                        if (value == 1)
                            inputfieldBg.BackgroundImage = ResourceManager.OPTIONAL2_THEME_IME_BG_INPUT_HC_9;
                        else
                            inputfieldBg.BackgroundImage = ResourceManager.OPTIONAL2_THEME_IME_DEPTH_BG_9;
                        break;
                    default:
                        if (value == 1)
                            inputfieldBg.BackgroundImage = ResourceManager.DARK_THEME_IME_BG_INPUT_HC_9;
                        else
                            inputfieldBg.BackgroundImage = ResourceManager.DARK_THEME_IME_DEPTH_BG_9;
                        break;
                }


            }
        }

        /// <summary>
        /// Acts only when the field exists and the IME is marked shown, so a second call does
        /// nothing and sends no second KPI record.
        /// </summary>
        public void HideInputPanel()
        {
            SearchLogger.Log("-----start");
            if (inputfield != null && StateMachine.EntryViewState.isIMEShown)
            {
                inputfield.HideInputPanel();
                StateMachine.EntryViewState.isIMEShown = false;
                SendKpiEV006();
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Acts only while the IME is marked hidden: it sends the floating_ui action, opens the
        /// panel and marks it shown, then makes the tuning, network event and CSFWrapper calls,
        /// which repeat on every opening.
        /// </summary>
        public void ShowInputPanel()
        {
            SearchLogger.Log("-----start");

            if (inputfield != null && StateMachine.EntryViewState.isIMEShown == false)
            {
                inputfield.SendSpecificDataToInputPanel("action=floating_ui");
                inputfield.ShowInputPanel();
                StateMachine.EntryViewState.isIMEShown = true;

                Tuning.Instance.GetVCTuableCHList();

                NetworkUtil.Instance.RegisterNetworkEvent();

                CSFWrapper.Instance.Init();
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// A non-string argument becomes null through the as cast, and nothing happens before the
        /// field is created.
        /// </summary>
        public void SetKeyword(object keyword)
        {
            if (inputfield != null)
            {
                SearchLogger.Log("-----set inputfield.Text = " + keyword);
                inputfield.Text = keyword as string;
            }
            
        }

        /// <summary>
        /// Returns null, not an empty string, when no field exists.
        /// </summary>
        public string GetKeyword()
        {
            if (inputfield != null)
            {
                return inputfield.Text;
            }
            return null;
        }


        /// <summary>
        /// These wrappers let the show and hide IME events, which pass one argument, call
        /// ShowInputPanel and HideInputPanel.
        /// </summary>
        private void ShowInputPanel_EventHandler(object o)
        {
            ShowInputPanel();
        }

        private void HideInputPanel_EventHandler(object o)
        {
            HideInputPanel();
        }
    }
}
