/*
 * Shows a text entry bar anchored to the bottom of the screen, with an optional example line, an
 * input field and a character counter, on a static full-screen layer shared by every instance.
 * After construction, RenderView sets the length limit and builds the layout tree. It then adds
 * the layer, focuses the field and opens the on-screen input panel. Input-panel callbacks keep the
 * counter current, track whether the panel is visible and grow the bar when the panel's area
 * changes. Confirm or cancel keys from the panel hide the view and report the trimmed text through
 * ImeEntryViewEventHandler, while the static IsEntryShow flag records whether an entry bar is up.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using View = Tizen.NUI.BaseComponents.View;

using CSSPTextResources;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CSServiceProvider
{
    /// <summary>
    /// Root layout built on the shared full-screen layer; RenderView must run before ShowView,
    /// HideView, rotation or panel callbacks, since they dereference fields created there.
    /// </summary>
    public class EntryView : RootLayout, IPartialView
    {
        /// <summary>
        /// Raised by the confirm and cancel keys, always with the single imeEntryViewArgs object;
        /// cleared on explicit disposal.
        /// </summary>
        public event EventHandler<ImeEntryViewArgs> ImeEntryViewEventHandler = null;
        /// <summary>
        /// Raised only when the reported visibility differs from isIMEShow, so repeated identical
        /// notifications are dropped.
        /// </summary>
        public event EventHandler<InputPanelShowStateArgs> InputPanelShowStateChangeEvent = null;
        /// <summary>
        /// Static, so it is shared by all instances: set true in RenderView and reset to false by
        /// the constructor, HideView, OnAutoHideView and Dispose.
        /// </summary>
        public static bool IsEntryShow { get; set; }
        private FluxLayout entryBgLayout = null;
        private FluxLayout entryBgLPLayout = null;
        private FluxLayout entryBgRPLayout = null;
        private FluxLayout entryBgContentLayout = null;
        private FluxLayout entryBgV2Layout = null;
        private FluxLayout entryBgV2G1Layout = null;
        private FluxLayout entryBgV2G2Layout = null;
        /// <summary>
        /// Extra height units added to the bar's base height on rotation; the portrait value is
        /// used when the rotated width is smaller than the height.
        /// </summary>
        private static readonly int IMEHEIGHT_PORTRAIT = 75;
        private static readonly int IMEHEIGHT_LANDSCAPE = 55;

        private TextBox titleText = null;
        private TextBox inputCharCount = null;

        private InputFieldWide inputField = null;
        /// <summary>
        /// Set when the input field gains focus; ResetFocus only restores focus when this still
        /// refers to the input field.
        /// </summary>
        protected View lastFocusObj = null;
        /// <summary>
        /// Last panel visibility this view accepted; it filters duplicate visibility callbacks and
        /// stops focus-gain from reopening an already open panel.
        /// </summary>
        private bool isIMEShow = false;
        private string inputTitle = "";
        /// <summary>
        /// Both stay empty here and are passed to RenderInputField; initText is written into the
        /// field after the panel is opened.
        /// </summary>
        private string hintText = "";
        private string initText = "";
        /// <summary>
        /// Assigned in RenderView before any widget is built, because the field limit, counter text
        /// and counter updates all read it.
        /// </summary>
        private int maxTextLength;
        /// <summary>
        /// One args object is reused for every report, so its fields are overwritten on each key; a
        /// handler that keeps the reference will see later values.
        /// </summary>
        private ImeEntryViewArgs imeEntryViewArgs = new ImeEntryViewArgs(InputFieldEventType.CancelEvent, "");

        private InputBox.InputMethodTypes imeType;

        /// <summary>
        /// Static, so every EntryView renders into the same layer; RenderLayouts adds it to the
        /// window and Dispose removes it for all instances.
        /// </summary>
        private static Layer full_screen_layer = new Layer();

        /// <summary>
        /// Defaults to number-only input; the base receives the shared layer and an absolute
        /// layout.
        /// </summary>
        public EntryView(InputBox.InputMethodTypes imeType = InputBox.InputMethodTypes.NumberOnly) : base(full_screen_layer, LayoutTypes.Absolute)
        {
            this.imeType = imeType;
            MinimumUnitSize = new UnitSize(1, 1);

            base.KeyEvent += OnKeyEvent;
            AngleChangeEventHandler += OnAngleChangeEvent;
            IsEntryShow = false;
        }

        /// <summary>
        /// Re-sizes the bar after rotation. For example, a rotated size of 1080×1920 counts as
        /// portrait, giving Entry_BgLayout_H + 75, while 1920×1080 gives Entry_BgLayout_H + 55.
        /// </summary>
        private void OnAngleChangeEvent(object sender, AngleChangeEventArgs args)
        {
            // With null args both values are null, the comparison is false and the landscape
            // height is used.
            var newWidth = args?.RotatedUnitSize.Width;
            var winHeight = args?.RotatedUnitSize.Height;
            Log.Info(newWidth + " " + winHeight + " " + $"angle : {args?.Angle}");

            var imeHigh = IMEHEIGHT_LANDSCAPE;
            if (newWidth < winHeight)
            {
                imeHigh = IMEHEIGHT_PORTRAIT;
            }

            // Depends on entryBgLayout, which exists only after RenderView and is set to null by
            // explicit disposal.
            entryBgLayout.UnitSizeHeight = OSDDefines.Entry_BgLayout_H + imeHigh;
            this.UpdateLayout();
        }

        /// <summary>
        /// Hides the view and then disposes it, so the instance can't be shown again afterwards.
        /// </summary>
        public void OnAutoHideView(object obj)
        {
            Log.Start();
            HideView();
            this.Dispose();
            IsEntryShow = false;
        }

        /// <summary>
        /// Entry point after construction; the limit is set first because RenderMainView creates
        /// the field and counter from it.
        /// </summary>
        public void RenderView()
        {
            Log.Info();
            this.maxTextLength = CommonDefines.MAX_TEXT_LEN;
            RenderMainView();
            IsEntryShow = true;
            // Registration undone in HideView and Dispose.
            PartialView.AddFocusLostEvent(this);
        }

        /// <summary>
        /// Only refocuses when the input field was the last view to gain focus; otherwise focus is
        /// left unchanged.
        /// </summary>
        public void ResetFocus()
        {
            if (lastFocusObj != null && lastFocusObj.Equals(inputField))
            {
                Log.Info("window get focus again and set inputField focus");
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /// <summary>
        /// Brings back a view hidden by HideView; the panel is opened explicitly because the
        /// field's auto panel is disabled.
        /// </summary>
        public void ShowView()
        {
            this.Show();

            inputField.ShowInputPanel();
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }


        /// <summary>
        /// Closes the panel before hiding the view, but doesn't dispose it, so ShowView can show it
        /// again.
        /// </summary>
        public void HideView()
        {
            Log.Start();

            inputField.HideInputPanel();
            this.Hide();

            PartialView.RemoveFocusLostEvent(this);
            IsEntryShow = false;
        }

        /// <summary>
        /// Builds entryBgLayout, aligned bottom-center, holding a horizontal background row whose
        /// children are added in order: left column, content column and right column. The content
        /// column holds the title text and the row that RenderLayouts fills with the field and
        /// counter.
        /// </summary>
        private void RenderMainView()
        {
            this.LayoutParam.Align = Aligns.HorizontalCenter;
            this.LayoutParam.ItemGap = 0;

            // Null-conditional chain: a missing response, config or sample value, or an empty
            // string, leaves display_string empty and the title blank.
            string sampleZipcode = ApiRequest.Instance.GetConfigurationResp()?.sp_config?.sample_zipcode;
            string display_string = "";
            if (!string.IsNullOrEmpty(sampleZipcode))
            {
                // For a sample value of 12345 the title becomes the localized example label, then
                // ": 12345".
                display_string = CSSPTextResources.TextResources.Resources.COM_MIS_TEXT_FTP_EXAMPLE_P + ": ";
                display_string += sampleZipcode;
            }

            entryBgLayout = new FluxLayout(LayoutTypes.Absolute)
            {
                Name = "entryBgLayout",
                UnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W_MIN, OSDDefines.Entry_BgLayout_H)
            };
            entryBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MinMax;
            entryBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;
            entryBgLayout.LayoutParam.Rearrange = RearrangeRules.Linear;
            entryBgLayout.LayoutParam.Align = Aligns.BottomCenter;
            // Uses the high-contrast background image only when that vconf key reads exactly 1.
            entryBgLayout["entryBgHorizontalLayout"] = new FluxLayout(LayoutTypes.Horizontal)
            {
                BackgroundImage = UIUtil.GetImageResourceURL(VconfUtil.GetInt("db/menu/system/accessibility/highcontrast") == 1 ? "ime_input_bg_hc.9.png" : "ime_input_bg.9.png"),
                UnitSizeHeight = OSDDefines.Entry_BgLayout_H
            };
            entryBgLayout["entryBgHorizontalLayout"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.Maximum;
            entryBgLayout["entryBgHorizontalLayout"].LayoutParam.HeightResizePolicy = ResizePolicyTypes.Minimum;
            entryBgLayout["entryBgHorizontalLayout"].LayoutParam.ItemGap = 0;
            // Left column: fills its parent, width bounded between its minimum and maximum widths.
            entryBgLayout["entryBgHorizontalLayout"]["entryBgLPLayout"] = entryBgLPLayout = new FluxLayout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W_MIN, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W, OSDDefines.Entry_BgLayout_H)
            };
            entryBgLayout["entryBgHorizontalLayout"]["entryBgLPLayout"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            entryBgLayout["entryBgHorizontalLayout"]["entryBgLPLayout"].LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;

            // Content column between the side columns; its width is kept between
            // Entry_BgContent_W_MIN and Entry_BgContent_W.
            entryBgLayout["entryBgHorizontalLayout"]["entryBgContentLayout"] = entryBgContentLayout = new FluxLayout(LayoutTypes.Absolute)
            {
                UnitSize = new UnitSize(OSDDefines.Entry_BgContent_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgContent_W_MIN, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgContent_W, OSDDefines.Entry_BgLayout_H)
            };
            entryBgLayout["entryBgHorizontalLayout"]["entryBgContentLayout"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            entryBgLayout["entryBgHorizontalLayout"]["entryBgContentLayout"].LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;
            entryBgLayout["entryBgHorizontalLayout"]["entryBgContentLayout"].LayoutParam.Padding.Top = 1;
            entryBgContentLayout["titleText"] = titleText = new TextBox(TextBoxTypes.C_TextBoxSingleLine_01)
            {
                UnitSizeHeight = OSDDefines.Entry_Count_H,
                Text = display_string,
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info190",
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };
            titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Maximum;
            // Created empty here; RenderLayouts adds the field and counter, and the linear
            // arrangement places them side by side.
            entryBgContentLayout["entryBgV2Layout"] = entryBgV2Layout = new FluxLayout(LayoutTypes.Horizontal)
            {
                UnitSizeHeight = OSDDefines.INPUTFIELD_H
            };
            entryBgV2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Maximum;
            entryBgV2Layout.LayoutParam.Rearrange = RearrangeRules.Linear;
            entryBgV2Layout.LayoutParam.Align = Aligns.VerticalCenter;

            // Added after the content column, so it is the right-most child of the horizontal row.
            this.entryBgLayout["entryBgHorizontalLayout"]["entryBgRPLayout"] = entryBgRPLayout = new FluxLayout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W_MIN, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W, OSDDefines.Entry_BgLayout_H)
            };
            entryBgLayout["entryBgHorizontalLayout"]["entryBgRPLayout"].LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            entryBgLayout["entryBgHorizontalLayout"]["entryBgRPLayout"].LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;

            // Added before RenderLayouts, which finishes the children and then shows the whole
            // tree.
            this.Add(entryBgLayout);
            RenderLayouts();
        }

        /// <summary>
        /// Creates the field and counter, places them, then updates layouts from the innermost out.
        /// It raises the view, attaches the shared layer and focuses the field. It opens the panel
        /// and applies initText last.
        /// </summary>
        private void RenderLayouts()
        {
            Log.Start();
            RenderInputField(hintText, initText);
            RenderInputCharCounter();
            entryBgV2Layout.Add(inputField);
            entryBgV2Layout.Add(inputCharCount);
            entryBgV2Layout.UpdateLayout();
            entryBgContentLayout.Add(entryBgV2Layout);
            entryBgContentLayout.UpdateLayout();
            entryBgLayout.UpdateLayout();
            this.UpdateLayout();

            this.RaiseToTop();
            Window.Instance.AddLayer(full_screen_layer);
            FocusManager.Instance.SetCurrentFocusView(inputField);

            Log.Info("inputField.ShowInputPanel()");
            inputField.ShowInputPanel();
            inputField.Text = initText;
            Log.End();
        }

        /// <summary>
        /// Each change in the panel's reported area resizes the bar through EntryViewSlide.
        /// </summary>
        private void InputField_InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            Log.Info("rectangle.Height: " + rectangle.Height.ToString());

            EntryViewSlide(rectangle);
        }

        /// <summary>
        /// With maxTextLength 30 the string starts
        /// "entrylimit=30&amp;action=clearall_for_voice_commit&amp;caller=", followed by the fixed
        /// caller id.
        /// </summary>
        private void ResetIME()
        {
            String specificDataStr = "";
            specificDataStr = string.Format("entrylimit={0}&action=clearall_for_voice_commit&caller={1}", maxTextLength, "com.quavilor.tv.CSSP");

            Log.Info("ResetIME send specificDataStr to ime data : " + specificDataStr);
            inputField.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Flips isIMEShow and raises InputPanelShowStateChangeEvent only on a real change; for
        /// example, two "true" callbacks in a row raise the event once.
        /// </summary>
        private void InputField_InputPanelVisibilityChanged(object o, bool visibility)
        {
            Log.Info("Visiblity: " + visibility.ToString());

            if (visibility)
            {
                if (isIMEShow)
                {
                    Log.Info("Ime panel has in visible statue");
                    return;
                }
                isIMEShow = true;
            }
            else
            {
                if (!isIMEShow)
                {
                    Log.Info("Ime panel is not in visible statue, return");
                    return;
                }
                isIMEShow = false;
            }
            InputPanelShowStateChangeEvent?.Invoke(this, new InputPanelShowStateArgs(visibility));
        }

        /** text changed from IME to Widget **/
        private void InputField_TextChanged(object sender, string text)
        {
            // Writes the panel's text into the widget and updates the counter from the untrimmed
            // length; "ab " with a limit of 30 shows "3/30". Errors are logged, not rethrown.
            Log.Start(text);
            try
            {
                string unTrimedText = text;
                inputField.Text = text;
                inputCharCount.Text = (unTrimedText.Length).ToString() + "/" + this.maxTextLength.ToString();
            }
            catch (Exception e)
            {
                Log.Err(e.GetType().ToString() + " + :: " + e.Message);
            }
        }

        /** max length reached from IME to Widget **/
        private void InputField_MaxLengthReached(object sender, int currentLength)
        {
            // Only logs the length; the text limit itself is applied by MaximumInputtedTextLength.
            InputFieldWide inputField = sender as InputFieldWide;
            Log.Info($"Text Length: {currentLength}");
        }

        /** special command from IME to Widget **/
        private void InputField_InputPanelSpecificCommandReceived(object sender, string command)
        {
            Log.Info(command);
            // Exact, case-sensitive match; other commands are only logged.
            if (command == "Clear_current_str")
            {
                inputField.Text = "";
            }
        }

        /** key received from IME to Widget **/
        private void InputField_InputPanelKey(object sender, string keyName)
        {
            Log.Err("keyName = " + keyName);
            // Select, Return and KP_Enter confirm; the view is hidden before the handler runs. The
            // empty test uses the untrimmed text, so "   " gives DoneEvent with inputText "".
            if (keyName == "Select" || keyName == "Return" || keyName == "KP_Enter")
            {
                HideView();
                imeEntryViewArgs.inputText = inputField.Text.Trim();
                if (inputField.Text.Length == 0)
                {
                    imeEntryViewArgs.eType = InputFieldEventType.EmptyEvent;
                }
                else
                {
                    imeEntryViewArgs.eType = InputFieldEventType.DoneEvent;
                }
                ImeEntryViewEventHandler?.Invoke(this, imeEntryViewArgs);
            }
            else if (keyName == "Cancel" || keyName == "XF86Back")
            {
                // Cancel or Back reports CancelEvent with empty text, whatever was typed.
                HideView();
                imeEntryViewArgs.inputText = "";
                imeEntryViewArgs.eType = InputFieldEventType.CancelEvent;
                ImeEntryViewEventHandler?.Invoke(this, imeEntryViewArgs);
            }
        }

        /// <summary>
        /// Opens the panel on focus only when it isn't already visible, sending the two action
        /// parameters first; the field is always recorded as last focused.
        /// </summary>
        private void InputField_OnFocusGained(object sender, EventArgs e)
        {
            Log.Info();
            if (!isIMEShow)
            {
                inputField.SendSpecificDataToInputPanel("action=postal_code&action=floating_ui");
                inputField.ShowInputPanel();
            }
            lastFocusObj = inputField;
        }

        /// <summary>
        /// A focused field scrolls the title as a marquee; without focus the title shrinks to fit,
        /// then it is re-laid out.
        /// </summary>
        private void InputField_OnFocusChanged(object sender, bool isFocused)
        {
            Log.Start("[InputField isFocused = ] " + isFocused.ToString());

            if (isFocused)
            {
                if (null != inputField && null != titleText)
                {
                    titleText.OverflowOption = TextOverFlowOptions.MarqueeH;
                }
            }
            else
            {
                if (null != inputField && null != titleText)
                {
                    titleText.OverflowOption = TextOverFlowOptions.Shrink;
                }
            }
            titleText?.UpdateLayout();
        }

        /// <summary>
        /// Returning false leaves the key event unconsumed, so it continues to propagate.
        /// </summary>
        private bool InputField_KeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Info();
            return false;
        }

        /// <summary>
        /// Acts only on key-down: Back and the rotate-panel key are consumed with no action, and
        /// Return reopens the panel. Key-up events and all other keys return false.
        /// </summary>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        return true;
                    case "Return":
                        inputField.ShowInputPanel();
                        return true;
                    case "XF86KeyRotatePanel":
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one eighth of the panel height to the base height using integer division; a
        /// 400-unit panel adds 50, and so does 405.
        /// </summary>
        public void EntryViewSlide(Rectangle rectangle)
        {
            var IMEHigh = rectangle.Height;
            Log.Info("Entry view slide: " + IMEHigh.ToString());
            entryBgLayout.UnitSizeHeight = OSDDefines.Entry_BgLayout_H + IMEHigh / 8;
            this.UpdateLayout();
        }

        /// <summary>
        /// True when y lies outside 0..1080 or x lies outside 0..1920; for example (0, 1200) gives
        /// true because y exceeds 1080.
        /// </summary>
        private bool IsPortraitMode(Rectangle rectangle)
        {
            Log.Start();
            int width = 1080;
            int height = 1920;
            int y = rectangle.Y;
            int x = rectangle.X;
            return !(width >= y && 0 <= y && height >= x && 0 <= x);
        }

        /// <summary>
        /// Configures the field and wires its callbacks; the parameters shadow the fields of the
        /// same names. Because StateEnableAutoInputPanel is false, the panel opens only through
        /// explicit ShowInputPanel calls.
        /// </summary>
        private void RenderInputField(string hintText, string initText)
        {
            Log.Start();
            inputField = new InputFieldWide("C_InputFieldW_01");
            inputField.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MinMax;
            inputField.InputMethodType = this.imeType;
            inputField.UnitSize = new UnitSize(OSDDefines.INPUTFIELD_W, OSDDefines.INPUTFIELD_H);
            inputField.MinimumUnitSize = new UnitSize(OSDDefines.INPUTFIELD_W_MIN, OSDDefines.INPUTFIELD_H);
            inputField.MaximumUnitSize = new UnitSize(OSDDefines.INPUTFIELD_W, OSDDefines.INPUTFIELD_H);
            inputField.AutoCapitalType = AutoCapitalTypes.Automatic;
            inputField.HintText = hintText;
            inputField.PivotPoint = PivotPoint.CenterLeft;
            inputField.Focusable = true;
            // Mirrors maxTextLength, so the field's limit and the counter's denominator stay
            // equal.
            inputField.MaximumInputtedTextLength = this.maxTextLength;
            inputField.EnableChangeStateFromFocusedToSelectedAutomatically = true;
            inputField.StateEnableAutoInputPanel = false;

            inputField.TextPredictionEnabled = false;

            // Set input box user interface setting
            inputField.UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(1.0f, 1.0f, 1.0f));

            this.inputField.Name = "C_InputFieldW_01";

            // Sub-elements are looked up by name and only changed when present, so they keep scale
            // 1 regardless of the field's state scaling.
            if (null != inputField.GetElement("UIPlate"))
            {
                inputField.GetElement("UIPlate").InheritScale = false;
            }

            if (null != inputField.GetElement("InputBox"))
            {
                inputField.GetElement("InputBox").InheritScale = false;
            }

            // Add event handler
            inputField.InputPanelAreaInfoChanged += InputField_InputPanelAreaInfoChanged;
            // Each handler attached here is detached on the explicit path of Dispose, which must
            // be kept in sync when handlers are added.
            inputField.InputPanelVisibilityChanged += InputField_InputPanelVisibilityChanged;
            inputField.TextChanged += InputField_TextChanged;
            inputField.InputPanelSpecificCommandReceived += InputField_InputPanelSpecificCommandReceived;
            inputField.MaxLengthReached += InputField_MaxLengthReached;
            inputField.InputPanelKey += InputField_InputPanelKey;
            inputField.KeyEvent += this.InputField_KeyEvent;

            // Foucus handling
            inputField.FocusGained += this.InputField_OnFocusGained;
            inputField.FocusChanged += this.InputField_OnFocusChanged;
        }

        /// <summary>
        /// The counter starts at "0/limit" with a fixed width, so changing counts don't shift the
        /// field.
        /// </summary>
        private void RenderInputCharCounter()
        {
            Log.Start();
            this.inputCharCount = new TextBox(TextBoxTypes.C_TextBoxSingleLine_01)
            {
                Text = "0/" + this.maxTextLength.ToString(),
                UnitSizeHeight = OSDDefines.Entry_Count_H,
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_Count_W, OSDDefines.Entry_Count_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_Count_W, OSDDefines.Entry_Count_H),
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info180",
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                Opacity = 0.6f,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom,
            };
            this.inputCharCount.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
        }

        /// <summary>
        /// Always hides the view, drops focus-lost handling and removes the shared layer. On
        /// explicit disposal it also clears both events, closes the panel, detaches every field
        /// handler and disposes the layout tree. The view's own key and rotation handlers are then
        /// detached before base disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            Log.Start();
            IsEntryShow = false;
            this.Hide();
            PartialView.RemoveFocusLostEvent(this);
            Window.Instance.RemoveLayer(full_screen_layer);
            if (type == DisposeTypes.Explicit)
            {
                Log.Info("remove widget");
                InputPanelShowStateChangeEvent = null;
                ImeEntryViewEventHandler = null;
                if (null != inputField)
                {
                    inputField.HideInputPanel();
                    inputField.InputPanelAreaInfoChanged -= this.InputField_InputPanelAreaInfoChanged;
                    inputField.InputPanelVisibilityChanged -= this.InputField_InputPanelVisibilityChanged;
                    inputField.TextChanged -= this.InputField_TextChanged;
                    inputField.InputPanelSpecificCommandReceived -= this.InputField_InputPanelSpecificCommandReceived;
                    inputField.MaxLengthReached -= this.InputField_MaxLengthReached;
                    inputField.InputPanelKey -= this.InputField_InputPanelKey;
                    inputField.KeyEvent -= this.InputField_KeyEvent;

                    // Foucus handling
                    inputField.FocusGained -= this.InputField_OnFocusGained;
                    inputField.FocusChanged -= this.InputField_OnFocusChanged;
                }
                // Explicit disposal needs entryBgLayout, so it assumes RenderView ran earlier.
                entryBgLayout.Dispose();
                entryBgLayout = null;
            }

            base.KeyEvent -= this.OnKeyEvent;
            AngleChangeEventHandler -= OnAngleChangeEvent;
            Window.Instance.GetDefaultLayer().Remove(this);
            base.Dispose(type);
            Log.End();
        }
    }
}
