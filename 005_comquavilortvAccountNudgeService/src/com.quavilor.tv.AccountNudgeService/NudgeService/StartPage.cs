/*
 * Shows a one-time account sign-in nudge on the given root layout and exits the application when
 * it closes. RenderView builds the page once and moves the state from NONE to ACTIVE. A sign-in
 * click moves it to WAIT. Every way out (sign-in, the close button, the exit key, the timer) goes
 * through Close. Close logs a KPI event carrying the check-box value, tears the page down through
 * DestroyView, which sets INACTIVE, and then exits. The text read aloud for the first focus is
 * built from the title, each benefit and the sign-in button.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Sso;
using NudgeService.Common;
using NudgeService.Common.KPI;
using NudgeService.Common.Widget;

namespace com.quavilor.tv.NudgeService
{
    /// <summary>
    /// The account nudge page: the benefits of signing in, a sign-in button, a close button and a check box.
    /// It closes by itself at the end of its duration (the light version at half of it).
    /// </summary>
    internal class StartPage
    {
        /// <summary>
        /// Timer interval in milliseconds: 30000 ms is 30 seconds, or 15000 ms when
        /// IsHalfOfMaxDuration is set.
        /// </summary>
        private const uint MaxDuration = 30000;

        private RootLayout rootLayout = null;
        private NudgeLayout pageLayout = null;
        private Timer closeTimer = null;
        /// <summary>
        /// Remembers which button last got focus, so Up from the check box goes back to that button
        /// rather than always to sign-in.
        /// </summary>
        private ButtonText lastButton = null;
        /// <summary>
        /// Guards every entry point: keys and sign-in need ACTIVE, Close needs ACTIVE or WAIT, and
        /// DestroyView skips NONE and INACTIVE.
        /// </summary>
        private NUDGE_STATE state = NUDGE_STATE.NONE;

        public bool IsHalfOfMaxDuration { get; }

        public StartPage(RootLayout rootLayout, bool isHalfOfMaxDuration)
        {
            this.rootLayout = rootLayout;
            IsHalfOfMaxDuration = isHalfOfMaxDuration;
        }

        /// <summary>
        /// The list order sets both the child names Benefit0 to Benefit2 and the order in which the
        /// benefits are read aloud.
        /// </summary>
        private static List<BenefitMsg> GetBenefitMsgs()
        {
            return new List<BenefitMsg>
            {
                new BenefitMsg(ResourceText.R("TV_SID_BENEFIT_RECOMMEND"), ResourceText.R("TV_SID_BENEFIT_RECOMMEND_DESC")),
                new BenefitMsg(ResourceText.R("TV_SID_BENEFIT_APPS"), ResourceText.R("TV_SID_BENEFIT_APPS_DESC")),
                new BenefitMsg(ResourceText.R("TV_SID_BENEFIT_DEVICES"), ResourceText.R("TV_SID_BENEFIT_DEVICES_DESC"))
            };
        }

        public void RenderView()
        {
            Logger.Start();
            // The page renders at most once: after DestroyView the state is INACTIVE, not NONE, so
            // calling RenderView again only logs.
            if (state != NUDGE_STATE.NONE)
            {
                Logger.Err("already rendered, state = " + state);
                return;
            }

            // Paired with Deinitialize in DestroyView; it runs before FocusButton so the first
            // focus can be spoken.
            TtsWrapper.Instance.Init();

            string title = ResourceText.R("TV_SID_ACCOUNT_NUDGE_TITLE");
            string ttsText = title;

            // The child names given here are the paths that Select uses in OnKeyEvent and Close,
            // so renaming one breaks those lookups.
            pageLayout = new NudgeLayout(LayoutTypes.Vertical) { Name = "NudgePage" };
            pageLayout.AddView("Title", new NudgeTextBox() { Text = title });

            NudgeLayout benefitsLayout = new NudgeLayout(LayoutTypes.Vertical);
            pageLayout.AddView("Benefits", benefitsLayout);
            List<BenefitMsg> benefitMsgs = GetBenefitMsgs();
            for (int i = 0; i < benefitMsgs.Count; i++)
            {
                NudgeLayout benefitLayout = new NudgeLayout(LayoutTypes.Vertical);
                benefitLayout.AddView("Header", new NudgeTextBox() { Text = benefitMsgs[i].header });
                benefitLayout.AddView("Description", new NudgeTextBox() { Text = benefitMsgs[i].description });
                benefitsLayout.AddView("Benefit" + i, benefitLayout);
                ttsText = Util.ConcatTtsText(ttsText, benefitMsgs[i].header);
                ttsText = Util.ConcatTtsText(ttsText, benefitMsgs[i].description);
            }

            NudgeLayout buttonsLayout = new NudgeLayout(LayoutTypes.Horizontal);
            pageLayout.AddView("Buttons", buttonsLayout);
            ButtonText signInButton = new ButtonText() { Text = ResourceText.R("TV_SID_SIGN_IN") };
            signInButton.ClickedEvent += OnSignInClicked;
            buttonsLayout.AddView("SignIn", signInButton);
            ButtonText closeButton = new ButtonText() { Text = ResourceText.R("COM_SID_CLOSE") };
            closeButton.ClickedEvent += OnCloseClicked;
            buttonsLayout.AddView("Close", closeButton);

            NudgeCheckBox checkBox = new NudgeCheckBox(new UnitSize(60, 6), ResourceText.R("TV_SID_DO_NOT_SHOW_AGAIN"), false);
            checkBox.ClickAction = OnCheckBoxClicked;
            pageLayout.AddView("CheckBox", checkBox);

            pageLayout.KeyEvent += OnKeyEvent;
            rootLayout.Add(pageLayout);
            // Set before the timer starts and focus is set, because the handlers ignore input
            // unless the state is ACTIVE.
            state = NUDGE_STATE.ACTIVE;

            // For example, true gives 30000 / 2 = 15000 ms.
            uint duration = IsHalfOfMaxDuration ? MaxDuration / 2 : MaxDuration;
            Logger.Info("duration = " + duration + ", IsHalfOfMaxDuration = " + IsHalfOfMaxDuration);
            closeTimer = new Timer(duration);
            closeTimer.Tick += OnCloseTimerTick;
            closeTimer.Start();

            SSOKPILog.SendEventLog(KPICategory.PG061, "action=show");

            // Only this first focus carries the whole page text; later calls to FocusButton pass
            // no text, so only the button is read.
            FocusButton(signInButton, ttsText);
            Logger.End();
        }

        public void DestroyView()
        {
            Logger.Start("state = " + state);
            if (state == NUDGE_STATE.NONE || state == NUDGE_STATE.INACTIVE)
            {
                return;
            }

            // Set first so that a nested or repeated call returns at the guard above.
            state = NUDGE_STATE.INACTIVE;
            closeTimer?.Stop();
            closeTimer?.Dispose();
            closeTimer = null;
            TtsWrapper.Instance.Deinitialize();

            pageLayout.KeyEvent -= OnKeyEvent;
            // Children are disposed, then the layout is detached from the root and disposed
            // itself; pageLayout is null afterwards.
            pageLayout.DisposeAll();
            rootLayout.Remove(pageLayout);
            pageLayout.Dispose();
            pageLayout = null;
            Logger.End();
        }

        private void FocusButton(ButtonText button, string ttsText = "")
        {
            // PlayText is the given text, then the button label, then the resource text
            // COM_IDS_CATEGORY_CALENDAR_BUTTON, each joined by Util.ConcatTtsText.
            button.PlayText = Util.ConcatTtsText(Util.ConcatTtsText(ttsText, button.Text), ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON"));
            lastButton = button;
            FocusManager.Instance.SetCurrentFocusView(button);
        }

        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Key-up events and any key while the state is not ACTIVE (for example WAIT after
            // sign-in) return false, leaving them to other handlers.
            if (e.Key.State != Key.StateType.Down || state != NUDGE_STATE.ACTIVE)
            {
                return false;
            }

            Logger.Info("key name: " + e.Key.KeyPressedName);
            // The controls are looked up by child name on every key press rather than kept in
            // fields.
            ButtonText signInButton = pageLayout.Select<ButtonText>("Buttons", "SignIn");
            ButtonText closeButton = pageLayout.Select<ButtonText>("Buttons", "Close");
            NudgeCheckBox checkBox = pageLayout.Select<NudgeCheckBox>("CheckBox");
            View focused = FocusManager.Instance.GetCurrentFocusView();

            switch (e.Key.KeyPressedName)
            {
                // Arrow keys return true even when focus does not move, so a key that would leave
                // the row is consumed here.
                case "Left":
                    if (focused == closeButton)
                    {
                        FocusButton(signInButton);
                    }
                    return true;
                case "Right":
                    if (focused == signInButton)
                    {
                        FocusButton(closeButton);
                    }
                    return true;
                // Down from either button goes to the check box; lastButton still holds the button
                // it came from.
                case "Down":
                    if (focused != checkBox)
                    {
                        FocusManager.Instance.SetCurrentFocusView(checkBox);
                    }
                    return true;
                case "Up":
                    if (focused == checkBox)
                    {
                        // The fallback to sign-in covers a null lastButton.
                        FocusButton(lastButton ?? signInButton);
                    }
                    return true;
                case "XF86Exit":
                    Close("exit");
                    return true;
            }
            return false;
        }

        private void OnSignInClicked(object sender, OnButtonClickEventArgs e)
        {
            Logger.Start();
            if (state != NUDGE_STATE.ACTIVE)
            {
                return;
            }

            // With no connection the page stays ACTIVE and only a toast is shown.
            if (!Util.GetInternetConnState())
            {
                Logger.Err("no network, can not sign in");
                Util.LaunchSystemToast(ResourceText.R("TV_SID_NO_NETWORK_CONNECTION"));
                return;
            }

            // WAIT blocks keys and further clicks during the launch, yet still lets Close run.
            state = NUDGE_STATE.WAIT;
            AppControl appControl = new AppControl();
            appControl.ApplicationId = Sso.GetAccountUIApplicationPackageID();
            appControl.Operation = AppControlOperations.Default;
            appControl.ExtraData.Add("CallerId", Application.Current.ApplicationInfo.ApplicationId);
            AppControl.SendLaunchRequest(appControl);

            // The page closes right after the launch request, with the KPI action "signin".
            Close("signin");
            Logger.End();
        }

        private void OnCloseClicked(object sender, OnButtonClickEventArgs e)
        {
            Logger.Start();
            Close("close");
        }

        private void OnCheckBoxClicked(object obj)
        {
            // If the sender is not a NudgeCheckBox, Checked reads as null and the unchecked text
            // is played.
            NudgeCheckBox checkBox = obj as NudgeCheckBox;
            Logger.Info("checked = " + checkBox?.Checked);
            TtsWrapper.Instance.Play(checkBox?.Checked == true ? TextResources.TextResources.Resources.TV_SID_CHECKED : TextResources.TextResources.Resources.TV_SID_UNCHECKED_KR_UN);
        }

        private bool OnCloseTimerTick(object sender, Timer.TickEventArgs e)
        {
            Logger.Info("nudge duration is over");
            Close("timeout");
            // Returning false stops the timer, so it fires once.
            return false;
        }

        private void Close(string action)
        {
            Logger.Start(action);
            // A second Close, such as one arriving after the app has started to exit, returns here
            // because DestroyView has set INACTIVE.
            if (state != NUDGE_STATE.ACTIVE && state != NUDGE_STATE.WAIT)
            {
                return;
            }

            // Read before DestroyView disposes the layout; for example a checked box on timeout
            // logs "action=timeout;dont_show_again=1".
            bool dontShowAgain = pageLayout.Select<NudgeCheckBox>("CheckBox")?.Checked == true;
            SSOKPILog.SendEventLog(KPICategory.PG061, "action=" + action + ";dont_show_again=" + (dontShowAgain ? "1" : "0"));

            DestroyView();
            Application.Current.Exit();
            Logger.End();
        }
    }
}
