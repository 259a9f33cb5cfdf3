/*
 * Builds and runs the service-provider summary step of a setup wizard on a TV screen, with a
 * title, three body text blocks and one or two buttons placed in template areas. Create stores the
 * step data, may update a vconf JSON entry, and calls GetBodyText, which sets hasProvider and the
 * three body strings from the current setting info. CreatePage then builds the neck, body and
 * buttons from that state and reads the whole page aloud once. Enter, Left, Right, Back and mouse
 * clicks all end in SwitchPage with a forward or back step type. The bIsFirstEnter and bIsFocusSet
 * flags are shared between the focus handlers, the first-entry speech and Show.
 */
using System;
using Tizen.TV.FLUX;
using CommonUtil = CSServiceProvider.CommonUtil;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.NUI.Binding;
using View = Tizen.NUI.BaseComponents.View;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CSServiceProvider
{
    /// <summary>
    /// Has two layouts. With a provider, it shows the chosen settings and a single OK button.
    /// Without one, it explains what will be disabled and offers Complete and Cancel.
    /// </summary>
    internal class CompletePage : FluxBasePage
    {

        /// <summary>
        /// Must run after GetBodyText, because the title text depends on hasProvider.
        /// </summary>
        private void CreateNeckPart()
        {
            //--------------neck part layout--------------------
            Layout neckLayout = template.GetAreaLayout("NECK");

            // If the NECK area is missing, no title is created, and titleTextBox keeps whatever
            // value it had before.
            if (neckLayout != null)
            {
                neckLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SIZE_RELATIVE;
                neckLayout.LayoutParam.ItemGap = 0;
                neckLayout.LayoutParam.Align = Aligns.START_LEFT;
                neckLayout.LayoutParam.Padding = Flux.Padding.Only(0, 0, 5, 0);

                //-------------title---------------------------
                titleTextBox = CompletePageUtil.CreateTitle(ref neckLayout);

                // hasProvider is set by GetBodyText, so the title agrees with the body text shown
                // below it.
                if (hasProvider)
                {
                    titleTextBox.Text = CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_SETUP_COMPLETE;
                }
                else
                {
                    titleTextBox.Text = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_NO_SP;
                }

                template.AddItem("NECK", titleTextBox);
            }

            // This reads titleTextBox outside the null check, so it relies on the title having
            // been created above.
            Log.Err("titleText: " + titleTextBox.Text);
        }

        /// <summary>
        /// Holds text_1_3_1, the heading line of the body.
        /// </summary>
        protected TextBox bodyTextBox_1_3_1 = null;

        /// <summary>
        /// Holds text_1_3_2, which is three lines joined with newlines.
        /// </summary>
        protected TextBox bodyTextBox_1_3_2 = null;

        /// <summary>
        /// Holds text_1_3_3, which is empty when a provider is set and is a confirmation question
        /// when none is set.
        /// </summary>
        protected TextBox bodyTextBox_1_3_3 = null;

        /// <summary>
        /// Creates the three body boxes and fills them from the strings GetBodyText prepared, so
        /// GetBodyText must have run first.
        /// </summary>
        private void CreateBodyPart()
        {
            //--------------body part layout--------------------
            Layout bodyLayout = template.GetAreaLayout("BODY");

            if (bodyLayout != null)
            {
                bodyLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                bodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SIZE_RELATIVE;
                bodyLayout.LayoutParam.ItemGap = 0;
                bodyLayout.LayoutParam.Align = Aligns.START_LEFT;
                bodyLayout.LayoutParam.Padding = Flux.Padding.Only(0, 0, 4, 0);

                //-------------body---------------------------
                bodyTextBox_1_3_1 = CompletePageUtil.CreateBodyTextBox_1_3_1(ref bodyLayout);
                bodyTextBox_1_3_2 = CompletePageUtil.CreateBodyTextBox_1_3_2(ref bodyLayout);
                bodyTextBox_1_3_3 = CompletePageUtil.CreateBodyTextBox_1_3_3(ref bodyLayout);
                // The texts are assigned only after all three boxes exist, so every box receives
                // its string in the same pass.
                Log.Err("text_1_3_2: " + text_1_3_2);

                bodyTextBox_1_3_1.Text = text_1_3_1;
                bodyTextBox_1_3_2.Text = text_1_3_2;
                bodyTextBox_1_3_3.Text = text_1_3_3;

                bodyLayout.UpdateLayout();
            }
        }


        /// <summary>
        /// First button. With a provider it shows OK; without one it shows Complete. It moves
        /// forward in both cases.
        /// </summary>
        protected ButtonBasicText basicButton1 = null;

        /// <summary>
        /// Second button, labeled Cancel. It is created only when hasProvider is false, so a null
        /// value means the provider layout is shown.
        /// </summary>
        protected ButtonBasicText basicButton2 = null;

        private string text_1_3_1;

        private string text_1_3_2;

        private string text_1_3_3;

        /// <summary>
        /// Defaults to true, but GetBodyText overwrites it before any part of the page is built.
        /// </summary>
        private bool hasProvider = true;

        /// <summary>
        /// Builds one button when a provider is set and two when none is set. Both layouts put
        /// initial focus on basicButton1.
        /// </summary>
        private void CreateButtonsPart()
        {
            //--------------button part layout--------------------
            Layout buttonsLayout = template.GetAreaLayout("BUTTONS");

            if (buttonsLayout != null)
            {
                buttonsLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                buttonsLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                buttonsLayout.LayoutParam.Align = Aligns.START_LEFT;
                buttonsLayout.LayoutParam.ItemGap = 3;

                //button1
                basicButton1 = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    UnitSize = new UnitSize(49, 9),
                    Focusable = true,
                    Text = ""
                };
                buttonsLayout.Add(basicButton1);
                mouseSupport?.SetMouseEvent(basicButton1);

                // Returns true only for keys it acts on. Every other key returns false, so the
                // event is not consumed here.
                basicButton1.KeyEvent += (o, key) =>
                {
                    try
                    {
                        if (key.Key.State == Key.StateType.Down)
                        {
                            Log.Err("keyname: " + key?.Key?.KeyPressedName);
                            // Key names are passed through UIUtil.ReverseKey before comparison.
                            // OnKeyEvent compares the raw name instead.
                            string keyname = UIUtil.ReverseKey(key?.Key?.KeyPressedName);

                            if (keyname == "Return" || keyname == "KP_Enter")
                            {
                                Log.Info("goto nextpage");
                                // basicButton2 exists only in the no-provider layout.
                                // SetMenuItemStatus(0) is therefore called only when the user
                                // completes setup without a provider.
                                if (basicButton2 != null)
                                {
                                    CompletePageUtil.SetMenuItemStatus(0);
                                }

                                SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_SUCESS);
                                return true;
                            }
                            else if (keyname == "Left")
                            {
                                SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_BACK);
                                return true;
                            }
                            else if (keyname == "Right")
                            {
                                if (basicButton2 == null)
                                {
                                    SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_SUCESS);
                                    return true;
                                }
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        Log.All(e.ToString());
                    }

                    return false;
                };

                // Sets bIsFocusSet so that Show does not force focus again. Per-button speech is
                // skipped while bIsFirstEnter is still true, because ReadFirstEnterTTS speaks the
                // whole page on first entry.
                basicButton1.FocusGained += (o, e) =>
                {
                    Log.Err("basicButton1.FocusGained");

                    bIsFocusSet = true;
                    if (bIsFirstEnter == false)
                    {
                        string currentText = basicButton1.Text;
                        currentText = TtsUtil.Instance.ConcatTtsText(currentText, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);

                        TtsUtil.Instance.Play(currentText);
                    }
                };

                // The label is chosen after the handlers are attached. Both handlers read the
                // button text only when they fire, so the final label is what gets spoken.
                if (hasProvider)
                {
                    basicButton1.Text = CSSPTextResources.TextResources.Resources.SID_OK;
                }
                else
                {
                    basicButton1.Text = CSSPTextResources.TextResources.Resources.SID_COMPLETE_COMPLETE;

                    basicButton2 = new ButtonBasicText("C_ButtonBasicText_01")
                    {
                        UnitSize = new UnitSize(49, 9),
                        Focusable = true,
                        Text = CSSPTextResources.TextResources.Resources.SID_CANCEL
                    };
                    buttonsLayout.Add(basicButton2);
                    mouseSupport?.SetMouseEvent(basicButton2);

                    // On Cancel, Enter goes back a step and Right goes forward. Left is not
                    // handled here and returns false.
                    basicButton2.KeyEvent += (o, key) =>
                    {
                        try
                        {
                            if (key.Key.State == Key.StateType.Down)
                            {
                                Log.Err("keyname: " + key?.Key?.KeyPressedName);

                                string keyname = UIUtil.ReverseKey(key?.Key?.KeyPressedName);

                                if (keyname == "Return" || keyname == "KP_Enter")
                                {
                                    Log.Info("goto previous page");
                                    SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_BACK);
                                    return true;
                                }
                                else if (keyname == "Right")
                                {
                                    SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_SUCESS);
                                    return true;
                                }

                            }
                        }
                        catch (Exception e)
                        {
                            Log.All(e.ToString());
                        }

                        return false;
                    };

                    basicButton2.FocusGained += (o, e) =>
                    {
                        Log.Err("basicButton2.FocusGained");

                        bIsFocusSet = true;
                        if (bIsFirstEnter == false)
                        {
                            string currentText = basicButton2.Text;
                            currentText = TtsUtil.Instance.ConcatTtsText(currentText, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);

                            TtsUtil.Instance.Play(currentText);
                        }
                    };
                }
                 
                // Focus is set before the layout update, so basicButton1 holds focus in both
                // layouts.
                FocusManager.Instance.SetCurrentFocusView(basicButton1);
                buttonsLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Builds a single spoken string from the step counter, title, body texts and first button
        /// label, then plays it. It clears bIsFirstEnter afterward so that later focus changes
        /// speak only the focused button.
        /// </summary>
        private void ReadFirstEnterTTS()
        {
            try
            {
                Log.Start();
                string strTTS = string.Empty;

                // The step prefix is added only when both values are non-empty. For example,
                // totalStepCount "5" and currentStepNum "3" are passed to the format as arguments
                // {0}=5 and {1}=3.
                if (!string.IsNullOrEmpty(currentStepNum) && !string.IsNullOrEmpty(totalStepCount))
                {
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, string.Format(CSSPTextResources.TextResources.Resources.TV_MIX_STEP_OF,
                        totalStepCount, currentStepNum));
                }

                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, titleTextBox.Text);
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_1.Text);
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_2.Text);

                // True when basicButton2 is absent, meaning the provider layout. That layout has
                // no question in bodyTextBox_1_3_3, so only the button label follows the body.
                if (!basicButton2)
                {
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, basicButton1.Text);
                }
                else
                {
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_3.Text);
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, basicButton1.Text);
                }

                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);

                Log.Err("strTTS:" + strTTS);

                TtsUtil.Instance.Play(strTTS);
                // Reached only when speech was built and played without throwing. After an
                // exception, bIsFirstEnter stays true.
                bIsFirstEnter = false;
            }
            catch (Exception e)
            {
                Log.Err(e.ToString());
            }
        }

        /// <summary>
        /// Order matters: the three parts read hasProvider and the body strings, and
        /// ReadFirstEnterTTS reads the boxes and buttons these calls create.
        /// </summary>
        public void CreatePage()
        {
            //--------------template--------------------
            CreateTemplate(new TemplateParam("StackUp1", 10, 28, 50, 13));
            CreateNeckPart();
            CreateBodyPart();
            CreateButtonsPart();

            template.Update();
            ReadFirstEnterTTS();

        }

        /// <summary>
        /// Resets the per-entry flags before building, so each new entry to the page gets the full
        /// first-entry speech again.
        /// </summary>
        public override void Create(string pageDirection, string totalStepCount, string currentStepNum)
        {
            try
            {
                Log.Start();
                this.pageDirection = pageDirection;
                this.totalStepCount = totalStepCount;
                this.currentStepNum = currentStepNum;

                bIsFirstEnter = true;
                bIsFocusSet = false;

                // In provider-recommend mode, the JSON stored under this vconf key is read, two
                // fields are set, and the result is written back as a string. The other fields in
                // the object are kept.
                if (CommonUtil.CCommonUtil.wizardEntryMode == CommonUtil.SettingActiveData.PROVIDER_RECOMMEND_SETUP)
                {
                    JObject o = VconfUtil.GetJObject("db/ontv/menu_entry_support");
                    o["str_menuitem_clicked"] = "about-service-provider";
                    o["int_item_enable"] = 1;

                    VconfUtil.SetString("db/ontv/menu_entry_support", o.ToString());
                }

                // GetBodyText must run before CreatePage, because it decides hasProvider and the
                // texts the page is built from.
                GetBodyText();

                CreatePage();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
                SwitchPage("ProviderCompletePage", GetNextStepType(pageDirection));
            }
        }

        /// <summary>
        /// Mouse clicks do what Enter does on each button: basicButton1 moves forward, calling
        /// SetMenuItemStatus(0) first in the two-button layout, and basicButton2 goes back.
        /// </summary>
        protected override void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {
            Log.Err("");

            if (sender != null && sender == basicButton1)
            {
                Log.Err("basicButton1 clicked,goto nextpage");

                if (basicButton2 != null)
                {
                    CompletePageUtil.SetMenuItemStatus(0);
                }

                SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_SUCESS);
            }
            else if (sender != null && sender == basicButton2)
            {
                Log.Err("basicButton2 clicked,goto previous page");
                SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_BACK);
            }
        }

        /// <summary>
        /// Unhooks mouse events and removes every item from its template area before base.Hide
        /// runs.
        /// </summary>
        public override void Hide()
        {
            Log.Start();

            try
            {
                UIUtil.RemoveTemplateItem(ref template, "NECK", titleTextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle1TextBox);
                UIUtil.RemoveTemplateItem(ref template, "NECK", subtitle2TextBox);

                UIUtil.RemoveTemplateItem(ref template, "BODY", bodyTextBox_1_3_1);
                UIUtil.RemoveTemplateItem(ref template, "BODY", bodyTextBox_1_3_2);
                UIUtil.RemoveTemplateItem(ref template, "BODY", bodyTextBox_1_3_3);

                mouseSupport?.RemoveMouseEvent(basicButton1);
                mouseSupport?.RemoveMouseEvent(basicButton2);

                UIUtil.RemoveTemplateItem(ref template, "BUTTONS", basicButton1);
                UIUtil.RemoveTemplateItem(ref template, "BUTTONS", basicButton2);

                base.Hide();
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// Restores focus to basicButton1 only if no button has gained focus since Create reset
        /// bIsFocusSet.
        /// </summary>
        public override void Show()
        {
            try
            {
                Log.Start();

                if(bIsFocusSet == false)
                {
                    FocusManager.Instance.SetCurrentFocusView(basicButton1);
                    template.Update();
                }
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// The page is offered only in provider-recommend entry mode. In every other mode it is
        /// reported as not supported.
        /// </summary>
        public PageSupported CheckToSkip()
        {
            Log.Err("wizardEntryMode = " + CommonUtil.CCommonUtil.wizardEntryMode + ",pageDirection = " + pageDirection);

            if (CommonUtil.CCommonUtil.wizardEntryMode == CommonUtil.SettingActiveData.PROVIDER_RECOMMEND_SETUP)
            {
                return PageSupported.Supported;
            }

            return PageSupported.NotSupported;
        }

        /// <summary>
        /// Fills text_1_3_1 to text_1_3_3 and sets hasProvider from CommonData.curSettingViewInfo.
        /// </summary>
        public void GetBodyText()
        {
            Log.Start();

            SettingViewInfo info = CommonData.curSettingViewInfo;
            // Logs the whole info object as formatted JSON for tracing.
            Log.All(JObject.Parse(JsonConvert.SerializeObject(info))?.ToString());

            // The null-conditional reads leave all four strings null when info is null. That case
            // then takes the no-provider branch, so info.bAllLocSelected is never read on a null
            // object.
            string strCityZipCode = info?.strCityZipCode;
            string strCityName = info?.strCityName;
            string strProviderName = info?.strProviderName;
            string strTvSource = info?.strTvSource;

            string channellistContent1 = CSSPTextResources.TextResources.Resources.TV_SID_SP_MIX_CAAUG_A_WILL_DISABLED;
            string channellistContent2 = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_SOME_BC_FEATURE_WILL_UNAVAILABLE;
            string channellistContent3 = CSSPTextResources.TextResources.Resources.TV_SID_SP_MIX_CAAUG_U_CAN_A_IN_B;

            // Both the provider name and the source must be null or empty to count as no provider.
            // If only one is empty, the provider branch runs and shows that field blank after its
            // label.
            if (string.IsNullOrEmpty(strProviderName)
               && string.IsNullOrEmpty(strTvSource))
            {
                hasProvider = false;

                // Builds a menu path by joining three resource strings with " > " and inserts it
                // into the third line.
                string navigationPath = CSSPTextResources.TextResources.Resources.COM_SID_SETTINGS;
                navigationPath += " > ";
                navigationPath += CSSPTextResources.TextResources.Resources.TV_SID_BRODCASTING_M_MENU;
                navigationPath += " > ";
                navigationPath += CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_SERVICE_PROVIDER;


                channellistContent1 = string.Format(channellistContent1, CSSPTextResources.TextResources.Resources.TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS);
                channellistContent3 = string.Format(channellistContent3, CSSPTextResources.TextResources.Resources.TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS, navigationPath);


                text_1_3_1 = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_U_NOT_SELECTED_SP;
                // The three content lines become one newline-separated string, so they appear in a
                // single text box and are spoken together.
                text_1_3_2 = channellistContent1 + "\n" + channellistContent2 + "\n" + channellistContent3;
                text_1_3_3 = CSSPTextResources.TextResources.Resources.TV_SID_SP_CAAUG_DO_WANT_COMPLETE_SETUP;
            }
            else
            {
                hasProvider = true;

                channellistContent1 = CSSPTextResources.TextResources.Resources.SID_LOCATION;

                // If all locations were selected, the location line shows the all-locations text
                // followed by the country code in parentheses, with no space before it.
                if (info.bAllLocSelected)
                {
                    channellistContent1 = channellistContent1 + ": " + CSSPTextResources.TextResources.Resources.TV_SID_ALL_LOCATIONS + "(" + VconfUtil.GetCountryCode() + ")";
                }
                else
                {
                    // How the location is shown depends on the provider type from the
                    // configuration response. For example, type "zipcode" with zip "10001" gives
                    // the location label followed by ": 10001", and type "list" shows the city
                    // name.
                    string sp_type = ApiRequest.Instance?.GetConfigurationResp()?.sp_config?.sp_type;
                    if (sp_type == "zipcode")
                    {
                        channellistContent1 = channellistContent1 + ": " + strCityZipCode;
                    }
                    else if (sp_type == "list")
                    {
                        channellistContent1 = channellistContent1 + ": " + strCityName;
                    }
                    else
                    {
                        // For any other type, including a missing configuration, only the label
                        // and a colon are shown.
                        channellistContent1 += ":";
                        Log.Err("wrong type, show empty text.");
                    }
                }

                channellistContent2 = CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_SERVICE_PROVIDER;
                channellistContent2 = channellistContent2 + ": " + strProviderName;

                channellistContent3 = CSSPTextResources.TextResources.Resources.TV_SID_SOURCE;
                channellistContent3 = channellistContent3 + ": " + strTvSource;

                text_1_3_1 = CSSPTextResources.TextResources.Resources.TV_SID_CAJUL_YOUR_SERVICE_PROVIDER_SET_AS_BELOW;
                text_1_3_2 = channellistContent1 + "\n" + channellistContent2 + "\n" + channellistContent3;
                // Left empty because the provider layout has no confirmation question.
                // ReadFirstEnterTTS also skips this box when there is one button.
                text_1_3_3 = "";
            }

            Log.Err("text_1_3_1: " + text_1_3_1);
            Log.Err("text_1_3_2: " + text_1_3_2);
            Log.Err("text_1_3_3: " + text_1_3_3);
        }

        /// <summary>
        /// Handles only the Back key, sending the wizard one step back. Other keys and key releases
        /// return false.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Start();

            try
            {
                Log.Err("source: " + source + ",basicButton1: " + basicButton1 + ",basicButton2: " + basicButton2);
                Log.Err("keyName: " + e.Key.KeyPressedName + ",keyState: " + e.Key.State.ToString());

                if (e.Key.State == Key.StateType.Down)
                {
                    string keyname = e.Key.KeyPressedName;

                    // Compared without ReverseKey, unlike the button handlers.
                    if (keyname == "XF86Back")
                    {
                        SwitchPage("ProviderCompletePage", CommonUtil.NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
                Log.Err(e1.ToString());
            }

            return false;
        }
    }
}
