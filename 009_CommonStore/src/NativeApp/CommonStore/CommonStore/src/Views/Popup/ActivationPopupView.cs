/*
 * Shows a popup where the user types an activation code and either confirms it with OK or
 * dismisses it with Cancel. ShowView records the optional parameter, lets the base class show the
 * popup, and then speaks the title and hint when TTS is on. RenderContentView builds a vertical
 * layout holding one wide input field, whose events open the on-screen input panel, capture the
 * typed code and restart the close timer. The code is kept in inputActivateCode only when the
 * input panel reports Cancel or Select with non-empty text, and the OK button reads it to close
 * the popup and start authentication. HideView unsubscribes and disposes the field and layout, and
 * TimerTick closes the popup when the timer fires.
 */
using System;
using System.Text;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Account.SSO;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    internal class ActivationPopupView : BasePopupView
    {
        private ViewInfo viewInfo;
        private object param;
        /// <summary>
        /// Holds the last non-empty text taken from the field when the input panel sent Cancel or
        /// Select, and OK sends it for authentication. It is null until then, and an empty field
        /// never overwrites an earlier value.
        /// </summary>
        private String inputActivateCode;
        private Layout inputLayout;
        private InputFieldWide inputFieldWide;
        /// <summary>
        /// Filled from the parameter's appId entry in ShowView; it keeps its initial value when no
        /// JsonData parameter is given.
        /// </summary>
        private String appId = "";
        /// <summary>
        /// Set by RenderButtonView and cleared by the first OnPopupFocusChanged, so the button text
        /// is spoken only once per button render.
        /// </summary>
        private bool setButton = false;

        public ActivationPopupView()
        {
            ViewName = "ActivationPopupView";
        }

        /// <summary>
        /// NotifyPopupShow here and NotifyPopupHide in HideView use the same popup type, so the
        /// pair brackets the time the popup is shown.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.SettingActivationPopup);

            this.viewInfo = viewInfo;
            // Only a BasePopupPara with a non-null Param is kept; otherwise param and appId keep
            // whatever they already held.
            if (viewInfo is not null && viewInfo.currentViewInfo.Parameter is not null &&
                viewInfo.currentViewInfo.Parameter is BasePopupPara para && para.Param is not null)
            {
                param = para.Param;
                if (param is JsonData jsonData)
                {
                    appId = ((object)jsonData["appId"]).ToString();
                }
            }

            // PlayVoiceGuide reads inputFieldWide.HintText, so it relies on CreateInputFieldWide
            // having already run when this call returns.
            base.ShowView(viewInfo);
            baseBgView.KeyEvent += KeyEventHandler;
            PlayVoiceGuide();
            AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
        }

        private void PlayVoiceGuide()
        {
            if (DeviceInfo.Instance.TTSOn == true)
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The title and hint are joined with a comma, so title T and hint H are spoken as
                // "T,H".
                stringBuilder.Append(basePopup.TitleText)
                             .Append(",")
                             .Append(inputFieldWide.HintText);
                VoiceGuideMgr.Instance.VoiceGuide(stringBuilder.ToString(), true);
            }
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.SettingActivationPopup);
            StopTimer();
            // inputLayout and inputFieldWide are created together in CreateInputLayout, so a
            // non-null layout is taken to mean the field exists too. Each of the nine handlers
            // added in CreateInputFieldWide is removed before the field is disposed, and both
            // references are cleared so that a later render builds fresh ones.
            if (inputLayout != null)
            {
                inputFieldWide.Execute -= OnInputFieldExecute;
                inputFieldWide.FocusChanged -= OnInputFieldFocusChanged;
                inputFieldWide.KeyEvent -= OnInputFieldKeyEvent;
                inputFieldWide.InputPanelKey -= OnInputPanelKey;
                inputFieldWide.TextChanged -= OnInputPanelTextChanged;
                inputFieldWide.MaxLengthReached -= OnInputPanelMaxLengthReached;
                inputFieldWide.InputPanelAreaInfoChanged -= OnInputPanelAreaInfoChanged;
                inputFieldWide.InputPanelVisibilityChanged -= OnInputPanelVisibilityChanged;
                inputFieldWide.InputPanelSpecificCommandReceived -= OnInputPanelSpecificCommandReceived;
                CommonFunctions.ComponentDispose(inputFieldWide);
                inputFieldWide = null;

                CommonFunctions.ComponentDispose(inputLayout);
                inputLayout = null;
            }

            // This matches the subscription made in ShowView; without it, every show would add one
            // more handler on baseBgView.
            baseBgView.KeyEvent -= KeyEventHandler;
            base.HideView(viewInfo);
        }

        protected override void SetFocusRule()
        {
            AppsLogger.Log("inputFieldWide =" + inputFieldWide, AppsLogger.LogLevel.LOG_ERROR);
            FocusManager.Instance.SetCurrentFocusView(inputFieldWide);
        }

        protected override void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            CreateInputLayout();
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent(), string.Empty);
        }

        private void CreateInputLayout()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // The layout is built only once. While inputLayout is non-null, later renders reuse it
            // and only refresh and show it.
            if (inputLayout == null)
            {
                inputLayout = new Layout(LayoutTypes.TypeVLayout)
                {
                    Name = "inputLayout",
                };
                inputLayout.LayoutParam.ExpandWidthToUIArea = true;
                inputLayout.LayoutParam.ItemGap = 0;

                inputLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                inputLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;

                inputLayout.LayoutParam.Padding.Top = 3;
                inputLayout.LayoutParam.Align = Aligns.VerticalCenter;

                // The layout is added to the popup's custom area before the field is created, and
                // CreateInputFieldWide then adds the field to this layout.
                basePopup.AddToCustom(inputLayout);
                CreateInputFieldWide();
            }
            if (inputLayout != null)
            {
                inputLayout.UpdateLayout();
                inputLayout.Show();
            }
        }

        private void CreateInputFieldWide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            inputFieldWide = new InputFieldWide("C_InputFieldW_01")
            {
                Name = "InputFieldWide_01",
                UnitSize = new UnitSize(OSDDefines.ACTIVATION_POPUP_INPUTFIELD_W, OSDDefines.ACTIVATION_POPUP_INPUTFIELD_H)
            };
            // The hint joins two resource strings with a space and is also the text spoken by
            // PlayVoiceGuide.
            inputFieldWide.HintText = StoreResources.GetText("COM_SID_VG_ENTER") + " " + StoreResources.GetText("COM_TV_SID_ACTIVATION_CODE");
            inputFieldWide.StateLabelEnabled = true;
            inputFieldWide.MaximumInputtedTextLength = 30;
            inputFieldWide.Focusable = true;

            // The Label element is resized only when the template provides it as a TextBox.
            var Label = inputFieldWide.GetElement("Label") as TextBox;
            if (Label != null)
            {
                Label.UnitSizeWidth = 5;
            }
            // This is not used anymore as it's been restricted from framework.
            inputFieldWide.AutoCapitalType = InputBox.AutoCapitalTypes.None;

            // Every handler added here has a matching removal in HideView, so any handler added
            // here must also be removed there.
            inputFieldWide.Execute += OnInputFieldExecute;
            inputFieldWide.FocusChanged += OnInputFieldFocusChanged;
            inputFieldWide.KeyEvent += OnInputFieldKeyEvent;
            inputFieldWide.InputPanelKey += OnInputPanelKey;
            inputFieldWide.TextChanged += OnInputPanelTextChanged;
            inputFieldWide.MaxLengthReached += OnInputPanelMaxLengthReached;
            inputFieldWide.InputPanelAreaInfoChanged += OnInputPanelAreaInfoChanged;
            inputFieldWide.InputPanelVisibilityChanged += OnInputPanelVisibilityChanged;
            inputFieldWide.InputPanelSpecificCommandReceived += OnInputPanelSpecificCommandReceived;
            // If you want show a long text InputFW. You have to set this entrylimit - TV_AXL_021_SUP_P3_FSH_CCSL_09_6.0 with 2024 New UX for Activation Popup
            inputFieldWide.SendSpecificDataToInputPanel("entrylimit=300");

            // This previewWatchInputField.UpdateLayout() is required for input box of a popup. TV_AXL_021_SUPT_P2_FSH_CCSL_02_5.0   TV_AXL_021_SUPT_P2_FSH_CCSL_03_5.0
            inputFieldWide.UpdateLayout();

            inputLayout?.Add(inputFieldWide);
        }

        private void OnInputFieldExecute(object sender, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Executing the field opens the input panel, in the same way as Return in
            // OnInputFieldKeyEvent.
            inputFieldWide.ShowInputPanel();
        }

        private void OnInputFieldFocusChanged(object sender, bool isFocused)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Gaining focus opens the panel and starts the timer with 60000, while losing focus
            // does nothing here. Text changes and panel area changes restart the timer, and
            // TimerTick closes the popup if it fires.
            if (isFocused)
            {
                // Below code sent UX from 2024
                if (sender is InputFieldBase inputFieldBase)
                {
                    inputFieldBase.ShowInputPanel();
                    StartTimer(60000);
                }
            }
        }

        private bool OnInputFieldKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName, AppsLogger.LogLevel.LOG_ERROR);

            // Only a Return key-down is consumed. Other keys return false, so they pass on for
            // normal handling.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                inputFieldWide.ShowInputPanel();
                return true;
            }

            return false;
        }

        private void OnInputPanelKey(object sender, string keyName)
        {
            AppsLogger.Log("keyName : " + keyName, AppsLogger.LogLevel.LOG_ERROR);
            // Cancel and Select both store non-empty text as the code, and only Select also hides
            // the panel. For example, typing "AB12" and pressing Select sets inputActivateCode to
            // "AB12"; clearing the field and pressing Select again leaves "AB12" in place.
            if (keyName is "Cancel")
            {
                InputFieldBase inputFieldBase = sender as InputFieldBase;
                if (inputFieldBase != null)
                {
                    AppsLogger.Log("inputFieldBase.Text : " + inputFieldBase.Text, AppsLogger.LogLevel.LOG_ERROR);
                    if (inputFieldBase.Text.Length > 0)
                    {
                        inputActivateCode = inputFieldBase.Text;
                    }
                }
            }
            else if (keyName is "Select")
            {
                InputFieldBase inputFieldBase = sender as InputFieldBase;
                if (inputFieldBase != null)
                {
                    AppsLogger.Log("inputFieldBase.Text : " + inputFieldBase.Text, AppsLogger.LogLevel.LOG_ERROR);
                    if (inputFieldBase.Text.Length > 0)
                    {
                        inputActivateCode = inputFieldBase.Text;
                    }

                    inputFieldWide.HideInputPanel();
                }
            }
        }

        private void OnInputPanelTextChanged(object sender, string text)
        {
            AppsLogger.Log("text : " + text, AppsLogger.LogLevel.LOG_ERROR);
            // Each text change restarts the timer, so the popup stays open while the user is
            // typing.
            StartTimer(60000);
        }

        private void OnInputPanelMaxLengthReached(object sender, int currentLength)
        {
            AppsLogger.Log("currentLength : " + currentLength, AppsLogger.LogLevel.LOG_ERROR);
        }

        private void OnInputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // A change in the panel's area also restarts the timer with the same value used on
            // focus and on typing.
            StartTimer(60000);
            AppsLogger.Log("InputPanel rectangle, w = " + rectangle.Width + ", h = " + rectangle.Height +
                ", x = " + rectangle.X + ", y = " + rectangle.Y, AppsLogger.LogLevel.LOG_ERROR);
        }

        private void OnInputPanelVisibilityChanged(object sender, bool visibility)
        {
            AppsLogger.Log("InputPanel visibility : " + visibility, AppsLogger.LogLevel.LOG_ERROR);
        }

        private void OnInputPanelSpecificCommandReceived(object sender, string command)
        {
            AppsLogger.Log("InputPanel specific command : " + command, AppsLogger.LogLevel.LOG_ERROR);
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Index 0 is OK and index 1 is Cancel, and OnPopupButtonClicked relies on this order.
            basePopup.ButtonCount = 2;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
            basePopup.SetButtonText(1, StoreResources.GetText("COM_SID_CANCEL"));
            setButton = true;
        }

        protected override void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            AppsLogger.Log("set focus on basePopup button", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("ButtonIndex: " + e.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);

            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (e.ButtonIndex == 0)
                {
                    AppsLogger.Log("inputActivateCode: " + inputActivateCode, AppsLogger.LogLevel.LOG_ERROR);

                    // A null or empty code keeps the popup open and moves focus back to the input
                    // field.
                    if (string.IsNullOrEmpty(inputActivateCode))
                    {
                        FocusManager.Instance.SetCurrentFocusView(inputFieldWide);
                    }
                    else
                    {
                        AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
                        // The popup is closed before the network check, so it closes whether or
                        // not the request is sent. With a network, the code is stored in
                        // BetaTestDataManager and passed to GetAuthentication.
                        Router.GetInstance().Back();
                        if (NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus(), true) == true)
                        {
                            BetaTestDataManager.Instance!.tempActivateCode = inputActivateCode;
                            ServerAPI.GetInstance().GetAuthentication(inputActivateCode);
                        }
                    }
                }
                else
                if (e.ButtonIndex == 1)
                {
                    AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
                    Router.GetInstance().Back();
                }
            }
        }

        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log("ButtonIndex: " + args.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);

            // The focused button's text is spoken, followed by the resource word for a button,
            // only on the first focus change after RenderButtonView. Later focus changes stay
            // silent until the buttons are rendered again.
            if (DeviceInfo.Instance.TTSOn == true && setButton == true)
            {
                setButton = false;
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(basePopup.GetButtonText(args.ButtonIndex))
                             .Append(", ")
                             .Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(stringBuilder.ToString(), true);
            }
        }

        /// <summary>
        /// OSDTimer tick event handler.
        /// </summary>
        /// <param name="source">source object</param>
        /// <param name="e">EventArgs</param>
        /// <returns>stop Timer</returns>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // On timeout the dim layer is removed and the popup is closed through the router,
            // using the same Back call as the buttons.
            DimView.Instance.DestroyDim();
            Router.GetInstance().Back();

            return false;
        }
    }
}
