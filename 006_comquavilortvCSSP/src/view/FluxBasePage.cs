/*
 * Base for setup pages drawn with a FLUX Template. The Template is split into TOP, NECK, BODY and
 * BUTTONS areas. CreateTemplate stores a copy of a TemplateParam and builds the Template on the
 * window's default layer. It then runs InitTop, InitNeck, InitBody and InitButtons, which read the
 * stored area weights from that copy. Subclasses override Create, Show, ProcessNextStep,
 * OnKeyEvent and Mouseclick, and call RenderTitleArea to fill the NECK area. SwitchPage hides the
 * page, which disposes the template and top layout and stops the shared loading indicator. It then
 * sends the wizard a Goto_Next, Goto_Prev or Exit_App message. totalStepCount must hold an integer
 * string before CreateTemplate runs, because InitTop parses it.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI.Constants;
using static Tizen.NUI.DummyInputMethodContext;
using System.Globalization;
using Tizen.Applications;
using Button = Tizen.TV.FLUX.Component.Button;
using CheckBox = Tizen.TV.FLUX.Component.CheckBox;
using View = Tizen.NUI.BaseComponents.View;
using CSServiceProvider.CommonUtil;
using Tizen.TV.System.Mbr;
using Tizen.TV.Messaging.Mbr;
using Tizen.NUI.Components;
using Tizen.TV.Broadcast.TVService;
using System;
using Tizen.Uix.Tts;
using Tizen.TV.FLUX.Component.Notification;
using CSServiceProvider.ActionHandler;
using static CSServiceProvider.CommonUtil.CCommonUtil;
using CSServiceProvider.CommonUtil;
using CSServiceProvider;

namespace CSServiceProvider
{
    /// <summary>
    /// Carries the template type and one weight per area. CreateTemplate copies it, and the Init
    /// methods apply the weights to the TOP, NECK, BODY and BUTTONS layouts.
    /// </summary>
    public class TemplateParam
    {
        /// <summary>
        /// Passed unchanged to the Template constructor in CreateTemplate.
        /// </summary>
        public string templateType;
        public int topWeight = 0;
        public int neckWeight = 0;
        public int bodyWeight = 0;
        public int buttonsWeight = 0;

        /// <summary>
        /// buttonsWeight defaults to 0 when the caller passes only three weights.
        /// </summary>
        public TemplateParam(string templateType, int topWeight, int neckWeight, int bodyWeight, int buttonsWeight = 0)
        {
            this.templateType = templateType;
            this.topWeight = topWeight;
            this.neckWeight = neckWeight;
            this.bodyWeight = bodyWeight;
            this.buttonsWeight = buttonsWeight;
        }

        /// <summary>
        /// CreateTemplate keeps its own copy made here, so later changes to the caller's object do
        /// not change the weights that the Init methods read.
        /// </summary>
        public TemplateParam(TemplateParam templateParam)
        {
            this.templateType = templateParam.templateType;
            this.topWeight = templateParam.topWeight;
            this.neckWeight = templateParam.neckWeight;
            this.bodyWeight = templateParam.bodyWeight;
            this.buttonsWeight = templateParam.buttonsWeight;
        }
    }

    /// <summary>
    /// A page lives from CreateTemplate until Hide. Hide disposes the template and sets it to null,
    /// so the next CreateTemplate builds a new one.
    /// </summary>
    public abstract class FluxBasePage
    {
        public PageSupported pageSupport = PageSupported.InvalidStatus;
        public bool bIsFirstShow = true;
        public bool bIsPageShowing = false;

        /// <summary>
        /// Null until CreateTemplate runs, and null again after Hide. CreateTemplate checks this
        /// field to choose between building a new template and showing the existing one again.
        /// </summary>
        protected Template template;
        /// <summary>
        /// Private copy read by InitTop, InitNeck, InitBody and InitButtons. It is null until the
        /// first CreateTemplate, so calling InitTop before then throws.
        /// </summary>
        private TemplateParam templateParam = null;
        protected TextBox titleTextBox = null;
        protected TextBox subtitle1TextBox = null;
        protected TextBox subtitle2TextBox = null;
        /// <summary>
        /// Cleared by Hide. GetNextStepType maps a value of "next" to a skip step.
        /// </summary>
        protected string pageDirection = string.Empty;
        /// <summary>
        /// Parsed as an integer with the invariant culture in InitTop. An empty or non-numeric
        /// value makes int.Parse throw there.
        /// </summary>
        protected string totalStepCount = string.Empty;
        protected string currentStepNum = string.Empty;
        protected Timer pageWaitingTimer = null;
        protected int pageWaitingSec = 0;
        protected string firstEnterTTS = string.Empty;
        protected bool isLoadingShowing = true;
        protected bool isPopupShowing = false;
        protected WidgetMouseSupport mouseSupport = null;
        protected bool bIsFocusSet = false;
        /// <summary>
        /// Static, so one loading indicator is shared by every page. Stopping it from any page ends
        /// an indicator that another page started.
        /// </summary>
        private static SPLoading fullScreenLoading = null;

        /// <summary>
        /// Created once by InitTop and reused until Hide disposes it and sets it back to null.
        /// </summary>
        private Layout topLayoutInTemplate = null;

        public bool bIsFirstEnter = false;

        public FluxBasePage()
        {
            // Clicks raised through mouseSupport reach Mouseclick, which a subclass may override.
            // The base version does nothing.
            mouseSupport = new WidgetMouseSupport();
            mouseSupport.mouseExecute += Mouseclick;
        }

        protected virtual void Mouseclick(Object sender, Component.ExecuteEventArgs e)
        {
        }

        /// <summary>
        /// Copies the sizes, resize policies, alignment, padding, gap and rearrange rules from the
        /// style. It then adds the layout to parent and runs UpdateLayout before returning it.
        /// parent is passed by ref but is never reassigned.
        /// </summary>
        protected FluxLayout CreateLayout(ref Layout parent, Flux.LayoutStyle layoutStyle)
        {
            TRACE_START("");
            var newLayout = new FluxLayout(layoutStyle.layoutTypes)
            {
                MaximumUnitSize = layoutStyle.maxUnitSize,
                MinimumUnitSize = layoutStyle.minUnitSize,
                UnitSize = layoutStyle.unitSize
            };
            newLayout.LayoutParam.HeightResizePolicy = layoutStyle.heightResizePolicyTypes;
            newLayout.LayoutParam.WidthResizePolicy = layoutStyle.widthResizePolicyTypes;
            newLayout.LayoutParam.Align = layoutStyle.aligns;
            newLayout.LayoutParam.Padding = layoutStyle.padding;
            newLayout.LayoutParam.ItemGap = layoutStyle.itemGap;
            newLayout.LayoutParam.Rearrange = layoutStyle.rearrangeRules;

            parent.Add(newLayout);
            parent.UpdateLayout();

            return newLayout;
        }

        protected void CreateTemplate(TemplateParam templateParam)
        {
            TRACE_START("");
            // If a template already exists it is only updated, shown and raised. The Init methods
            // do not run again, and the new templateParam argument is ignored.
            if (template != null)
            {
                ERR("template exists, just show.");
                template.Update();
                template.Show();

                Layout rootLayout = template?.GetAreaLayout("RootLayout");
                if (rootLayout != null)
                {
                    rootLayout.RaiseToTop();
                }
                return;
            }

            // Stored before the Init calls below, because they read this copy rather than the
            // argument.
            this.templateParam = new TemplateParam(templateParam);
            template = new Template(Window.Instance.GetDefaultLayer(), templateParam.templateType);
            template.BackgroundEnabled = false;
            INFO("create new template");

            var outerLayout = template?.GetAreaLayout("RootLayout");
            if (outerLayout != null)
            {
                outerLayout.LayoutParam.ItemGap = 0;
                outerLayout.Name = "template";
                // Key events on the root area go to OnKeyEvent. The base version returns false, so
                // keys are not consumed unless a subclass overrides it.
                outerLayout.KeyEvent += OnKeyEvent;
                outerLayout.Opacity = 1.0f;
                outerLayout.RaiseToTop();
            }

            // The areas are set up in order TOP, NECK, BODY, BUTTONS. InitTop adds the top layout,
            // and the other three restyle area layouts the template already provides.
            InitTop();
            InitNeck();
            InitBody();
            InitButtons();

            // A single Update after all four areas are set applies their combined layout settings.
            template.Update();
        }

        /// <summary>
        /// Turns a touch on the top strip into back or skip navigation. It acts only on the Down
        /// state of the first touch point.
        /// </summary>
        protected bool TopLayoutTouchEventForOOBE(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    if (e.Touch != null)
                    {
                        if (e.Touch.GetState(0) == PointStateType.Down)
                        {
                            // The position is cast to int before the integer division by 8. For
                            // example, X = 160.9 becomes 160 and then 20.
                            int Touched_X = (int)e.Touch.GetLocalPosition(0).X / 8;
                            int Touched_Y = (int)e.Touch.GetLocalPosition(0).Y / 8;
                            INFO(Touched_X + " " + Touched_Y);

                            bool isLeftKeyClicked = false;
                            bool isRightKeyClicked = false;

                            if (sender is Layout senderLayout)
                            {
                                INFO(senderLayout.UnitSize.Width + " " + senderLayout.UnitPositionX + " " + senderLayout.UnitPositionY);
                                // With a sender UnitSize.Width of 219, a scaled X below 25 counts
                                // as the left edge and a scaled X above 194 counts as the right
                                // edge. Touches in between set neither flag.
                                if (Touched_X < 25)
                                {
                                    isLeftKeyClicked = true;
                                    INFO("LEFT Key touch");
                                }
                                else if (Touched_X > (senderLayout.UnitSize.Width - 25))
                                {
                                    isRightKeyClicked = true;
                                    INFO("Right Key touch");
                                }
                            }

                            bool isKeyClickedFirst = false;
                            bool isKeyClickedSecond = false;

                            // When UIUtil.IsReverseOSD() is true the edges swap. A right-edge
                            // touch then means back (the first key), and a left-edge touch means
                            // skip.
                            isKeyClickedFirst = ((isLeftKeyClicked == true) && (UIUtil.IsReverseOSD() == false)) ||
                                ((isRightKeyClicked == true) && (UIUtil.IsReverseOSD() == true));

                            isKeyClickedSecond = ((isRightKeyClicked == true) && (UIUtil.IsReverseOSD() == false)) ||
                                ((isLeftKeyClicked == true) && (UIUtil.IsReverseOSD() == true));

                            if (isKeyClickedFirst == true)
                            {
                                INFO("LeftKeyClickHandlerInOOBE");

                                // curPageName is read as the argument before SwitchPage runs
                                // ResetCurPage, so the name sent to the wizard is the page being
                                // left.
                                SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_BACK);
                            }
                            else if(isKeyClickedSecond == true)
                            {
                                INFO("RightKeyClickHandlerInOOBE");
                                SwitchPage(LaunchManager.Instance.curPageName, NextStepType.NEXT_STEP_SKIP);
                            }
                        }
                    }
                }
                // Returns true for every touch that throws nothing, including non-Down states and
                // touches away from the edges. It returns false only after an exception.
                return true;
            }
            catch (Exception e1)
            {
                ERR("GrabDefaultKey : " + e1.Message);
            }
            return false;
        }

        protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            ERR("");
            return false;
        }

        /// <summary>
        /// Title area의 Text를 초기화, 할당하는 메소드.
        /// </summary>
        protected void RenderTitleArea(string titleText, string subTitle1 = "", string subTitle2 = "")
        {
            // Requires the template to exist. The title, subtitle1 and subtitle2 boxes are added
            // to NECK in that order, even when the subtitles are empty strings. The boxes are kept
            // in fields so the SetSubtitle methods can change their text later.
            TRACE_START("");

            // Title TextBox 생성, 추가
            titleTextBox = UIUtil.CreateTextBox
            (
                new TextBoxInfor
                (
                    new UnitSize(208, 18),
                    new UnitSize(119, 18),
                    new UnitSize(208, 32),
                    "QuavilorOneUI_700",
                    "CC_Basic1100",
                    Tizen.TV.FLUX.Component.Constant.T52,
                    titleText,
                    ResizePolicyTypes.FitToChildren,
                    ResizePolicyTypes.FitToChildren
                ),
                "C_TextBoxMultiLine_01"
            );
            titleTextBox.EnableMarkup = true;
            titleTextBox.OverflowOption = EllipsisOptionType.Disable;
            titleTextBox.MultiLine = true;
            titleTextBox.Opacity = 100;
            titleTextBox.VerticalAlign = VerticalAlignment.Center;
            titleTextBox.HorizontalAlign = HorizontalAlignment.Center;
            // AddItem order decides the vertical order within NECK, so the title comes first.
            template.AddItem("NECK", titleTextBox);

            // SubTitle1 TextBox 생성, 추가
            subtitle1TextBox = UIUtil.CreateTextBox
            (
                new TextBoxInfor
                (
                    new UnitSize(208, 14),
                    new UnitSize(119, 14),
                    new UnitSize(208, 25),
                    "QuavilorOneUI_400",
                    "CC_Basic180",
                    Tizen.TV.FLUX.Component.Constant.T32,
                    subTitle1,
                    ResizePolicyTypes.FitToChildren,
                    ResizePolicyTypes.FitToChildren
                ),
                "C_TextBoxMultiLine_01"
            );
            subtitle1TextBox.EnableMarkup = true;
            subtitle1TextBox.OverflowOption = EllipsisOptionType.Disable;
            subtitle1TextBox.MultiLine = true;
            subtitle1TextBox.Opacity = 80;
            subtitle1TextBox.VerticalAlign = VerticalAlignment.Center;
            subtitle1TextBox.HorizontalAlign = HorizontalAlignment.Center;

            // Added directly below the title.
            template.AddItem("NECK", subtitle1TextBox);

            // SubTitle2 TextBox 생성, 추가
            subtitle2TextBox = UIUtil.CreateTextBox(
                    new TextBoxInfor(
                            new UnitSize(208, 5),
                            new UnitSize(119, 5),
                            new UnitSize(208, 10),
                            "QuavilorOneUI_400",
                            "CC_Basic150",
                            Tizen.TV.FLUX.Component.Constant.T24,
                            subTitle2,
                            ResizePolicyTypes.FitToChildren,
                            ResizePolicyTypes.FitToChildren
                    ),
                    "C_TextBoxMultiLine_01"
            );
            subtitle2TextBox.EnableMarkup = true;
            subtitle2TextBox.OverflowOption = EllipsisOptionType.Disable;
            subtitle2TextBox.MultiLine = true;
            subtitle2TextBox.Opacity = 50;
            subtitle2TextBox.VerticalAlign = VerticalAlignment.Top;
            subtitle2TextBox.HorizontalAlign = HorizontalAlignment.Center;
            // Added last, below subtitle1.
            template.AddItem("NECK", subtitle2TextBox);

            template.Update();
        }

        /// <summary>
        /// Subtitle1의 Text를 Update해주는 메소드.
        /// </summary>
        public void SetSubtitleText(string subTitleText)
        {
            try
            {
                // Before RenderTitleArea has run, subtitle1TextBox is null. The resulting
                // exception is caught and logged, and no text is set.
                subtitle1TextBox.Text = subTitleText;
                template?.Update();
            }
            catch (Exception ex)
            {
                ALL(ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Subtitle2의 Text를 Update해주는 메소드.
        /// </summary>
        public void SetSubtitle2Text(string text)
        {
            try
            {
                // Same rule as SetSubtitleText: before RenderTitleArea this throws, and the
                // exception is logged and ignored.
                subtitle2TextBox.Text = text;
                template?.Update();
            }
            catch (Exception ex)
            {
                ALL(ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Top area의 Span ItemGap를 다루기 위해 reset 할 필요가 있음
        /// </summary>
        public void InitTop()
        {
            // The top strip is 13 units high in landscape view mode and 30 otherwise. Its width
            // can range from 119 to 219 units.
            int top_height = UIUtil.IsLandScapeViewMode() ? 13 : 30;

            ERR($"Window Size:{Window.Instance.WindowSize.Width}; {Window.Instance.WindowSize.Height}");

            // The layout is built only once per page lifetime. Sizes and weight are applied again
            // on each call, and it is added to TOP each time.
            if (topLayoutInTemplate == null)
            {
                topLayoutInTemplate = new Layout(LayoutTypes.LinearHorizontal)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FitToParent,
                        HeightResizePolicy = ResizePolicyTypes.UsingUnitSize,
                    }
                };
            }
            topLayoutInTemplate.UnitSize = new UnitSize(219, top_height);
            topLayoutInTemplate.MaximumUnitSize = new UnitSize(219, top_height);
            topLayoutInTemplate.MinimumUnitSize = new UnitSize(119, top_height);
            // Reads the stored copy, so templateParam must already be set by CreateTemplate.
            topLayoutInTemplate.Weight = templateParam.topWeight;

            template.AddItem("TOP", topLayoutInTemplate);

            // Touch navigation is hooked only for multi-step flows. For example, "3" enables it,
            // while "1" leaves the strip without a touch handler.
            if (int.Parse(totalStepCount, CultureInfo.InvariantCulture) > 1)
            {
                topLayoutInTemplate.TouchAreaOffset = new Offset(-32, 32, 0, 0);
                topLayoutInTemplate.TouchEvent += TopLayoutTouchEventForOOBE;
            }
        }

        /// <summary>
        /// Neck area의 Span ItemGap를 다루기 위해 reset 할 필요가 있음
        /// </summary>
        protected void InitNeck()
        {
            // If the template has no NECK area, nothing is changed.
            Layout NeckLayout = template.GetAreaLayout("NECK");
            if (NeckLayout != null)
            {
                NeckLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
                NeckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                NeckLayout.LayoutParam.ItemGap = 0;
                NeckLayout.LayoutParam.Align = Aligns.HorizontalCenter;

                NeckLayout.LayoutParam.Padding = Flux.Padding.Only(5, 5, 5, 1);
                // The weight comes from the copy stored by CreateTemplate.
                NeckLayout.LayoutParam.Weight = templateParam.neckWeight;

                NeckLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Body area의 Span ItemGap를 다루기 위해 reset 할 필요가 있음
        /// </summary>
        protected void InitBody()
        {
            // If the template has no BODY area, nothing is changed.
            Layout BodyLayout = template.GetAreaLayout("BODY");
            if (BodyLayout != null)
            {
                BodyLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
                BodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                BodyLayout.LayoutParam.Weight = templateParam.bodyWeight;
                BodyLayout.LayoutParam.Align = Aligns.HorizontalCenter;

                BodyLayout.LayoutParam.Padding = Flux.Padding.Only(37, 22, 5, 35);
                BodyLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Button area의 Span ItemGap를 다루기 위해 reset 할 필요가 있음
        /// </summary>
        protected void InitButtons()
        {
            // If the template has no BUTTONS area, nothing is changed. Otherwise buttons are laid
            // out centered with an item gap of 1.
            Layout ButtonLayout = template.GetAreaLayout("BUTTONS");
            if (ButtonLayout != null)
            {
                ButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
                ButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                ButtonLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                ButtonLayout.LayoutParam.Weight = templateParam.buttonsWeight;

                ButtonLayout.LayoutParam.ItemGap = 1;

                ButtonLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Page를 생성하는 메소드.
        //  각 page에 따라 다른 Template과 Widget을 생성함.
        /// </summary>
        public virtual void Create(string pageDirection, string totalStepCount, string currentStepNum)
        {
            // The base version only traces and does not store its arguments. An override must
            // assign the totalStepCount field before CreateTemplate, because InitTop parses that
            // field.
            TRACE_START("");
        }

        /// <summary>
        /// Page를 Show 시키는 메소드.
        //  생성해 놓은 Template을 이용하여 Page(화면)을 표시함.
        /// </summary>
        public virtual void Show()
        {
            // The base version only traces. Pages show their content in overrides.
            TRACE_START("");
        }

        /// <summary>
        /// Page를 Hide 시키는 메소드.
        //  생성해 놓은 Template을 Hide 시킴.
        /// </summary>
        public virtual void Hide()
        {
            TRACE_START("");
            try
            {
                // Stops the shared loading indicator first. That affects any indicator started by
                // any page, because the instance is static.
                StopFullScreenLoading();
                pageDirection = string.Empty;

                if (topLayoutInTemplate != null)
                {
                    // The touch handler is removed before the layout is disposed, and the field is
                    // set to null so the next InitTop builds a new layout.
                    topLayoutInTemplate.TouchEvent -= TopLayoutTouchEventForOOBE;
                    topLayoutInTemplate.Dispose();
                    topLayoutInTemplate = null;
                }

                template?.Hide();
                template?.Dispose();
                // Setting the field to null makes the next CreateTemplate build a new template
                // instead of reshowing this one.
                template = null;

                // The window is lowered and hidden after the template is gone. If an earlier step
                // throws, these later steps are skipped and the exception is only logged.
                Window.Instance.Lower();
                Window.Instance.Hide();
            }
            catch (Exception ex)
            {
                ALL(ex.ToString());
                return;
            }
        }

        public virtual void ProcessNextStep(NextStepType eNextType)
        {
            // The base version only traces. Subclasses decide what each NextStepType does for
            // their page.
            TRACE_START("");
        }

        /// <summary>
        /// Window 중앙에 표시 되는 Loading Image Function.
        /// </summary>
        protected void PlayFullScreenLoading(string showingText = "")
        {
            TRACE_START("");

            // Focus is cleared before the indicator is shown.
            FocusManager.Instance.ClearFocus();
            // Created lazily on first use and reused while it exists. StopFullScreenLoading
            // discards it, so the next call creates a new one.
            if (null == fullScreenLoading)
            {
                fullScreenLoading = new SPLoading("C_Loading_01");
            }
            fullScreenLoading.PlayLoading(showingText);
            isLoadingShowing = true;
        }

        /// <summary>
        /// Windows 중앙의 Loading Image를 종료시키는 메소드.
        /// </summary>
        public void StopFullScreenLoading()
        {
            // With no active indicator, only the isLoadingShowing flag is cleared.
            ERR("StopLoading called.");

            if (null != fullScreenLoading)
            {
                fullScreenLoading.StopLoading();
                fullScreenLoading = null;
            }
            isLoadingShowing = false;
        }

        /// <summary>
        /// 화면전환을 하는 메소드.
        //  nSwitchType에 따라 전환 방향을 정함.
        /// </summary>
        public void SwitchPage(string pageName, CommonUtil.NextStepType nSwitchType)
        {
            ERR($"nSwitchType: {nSwitchType}");
            // The page is hidden, the current page reset and CPU boosting cleared before the
            // wizard is messaged.
            Hide();
            LaunchManager.Instance.ResetCurPage();
            ClearCpuBoosting();

            // SUCESS, TERMINAL and SKIP all send Goto_Next, BACK sends Goto_Prev and EXIT sends
            // Exit_App. Any other type sends nothing, even though the page has already been
            // hidden.
            switch (nSwitchType)
            {
                case CommonUtil.NextStepType.NEXT_STEP_SUCESS:
                case CommonUtil.NextStepType.NEXT_STEP_TERMINAL:
                case CommonUtil.NextStepType.NEXT_STEP_SKIP:
                    MessagePortUtil.Instance.SendMessageToWizard(pageName, "Goto_Next");
                    break;
                case CommonUtil.NextStepType.NEXT_STEP_BACK:
                    MessagePortUtil.Instance.SendMessageToWizard(pageName, "Goto_Prev");
                    break;
                case CommonUtil.NextStepType.NEXT_STEP_EXIT:
                    MessagePortUtil.Instance.SendMessageToWizard(pageName, "Exit_App");
                    break;
                default:
                    break;
            }
        }
        public NextStepType GetNextStepType(string pageDir)
        {
            // Only the exact, case-sensitive string "next" maps to skip. Any other value,
            // including an empty string or "Next", maps to back.
            if (pageDir == "next")
            {
                return NextStepType.NEXT_STEP_SKIP;
            }
            return NextStepType.NEXT_STEP_BACK;
        }

        public virtual void HidePopupIfFocusOut()
        {
            try
            {
                TRACE_START("");
                // Resets the focus flag and asks the common popup, if one exists, to hide with
                // HideByOthers. It then clears keyboard focus.
                bIsFocusSet = false;
                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                FocusManager.Instance.ClearFocus();
            }
            catch (Exception ex)
            {
                ALL(ex.ToString());
                return;
            }
        }

        /// <summary>
        /// loading hide.
        /// </summary>
        public void HideNativeLoading(string pageName)
        {
            ERR("Hide Loading.");
            // Only clears the flag and messages the wizard. It does not stop the in-app
            // fullScreenLoading indicator.
            isLoadingShowing = false;
            MessagePortUtil.Instance.SendMessageToWizard(pageName, "Hide_Loading");
        }

    }

}//end of Namespace
