/*
 * Runs the account nudge screen in a transparent window. OnCreate sets up the components, the menu
 * language and a root layout; each launch request then shows the nudge page when no account is
 * signed in, or exits the app when one is. OnTerminate releases the components and the page, and
 * Main disposes the app once its run loop returns.
 */
using System;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.Uix.Tts;
using com.quavilor.tv.NudgeService;
using NudgeService.Common;
using Tizen.TV.Service.Sso;

namespace NudgeService
{
    class Program : FluxApplication
    {
        private RootLayout rootLayout = null;
        private StartPage startPage = null;

        public Program() : base(Tizen.NUI.NUIApplication.WindowMode.Transparent)
        {
        }

        protected override void OnCreate()
        {
            Logger.Start("");
            base.OnCreate();
            // Components are set up before any layout is built and cleaned up again in
            // OnTerminate.
            ComponentEntry.Initialize();

            // The resource culture is set before the page renders any localized text.
            NudgeService.Common.Util.InitMenuLanguage();

            Window.Instance.SetTransparency(false);
            Window.Instance.BackgroundColor = Color.Transparent;

            //init RootLayout
            Layer mainLayer = new Layer();
            // The nudge page is later rendered into this layout on the layer added below.
            rootLayout = new RootLayout(mainLayer, LayoutTypes.Vertical, true)
            {
                Name = "MyAccount_RootLayout",
                ClippingMode = ClippingModeType.ClipToBoundingBox
            };
            rootLayout.LayoutParam.Align = Aligns.Jusify;
            Window.Instance.AddLayer(mainLayer);

            // Grab media keys
            TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Exclusive);

            NudgeService.Common.Logger.Err("Current App version : " + NudgeService.Common.Util.GetAppVersion());

            Window.Instance.FocusChanged += Instance_FocusChanged;

            Logger.End();
        }

        private void Instance_FocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Start("");
            NudgeService.Common.Logger.Err("[FocusGained] " + e.FocusGained.ToString());
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Start("");
            base.OnLocaleChanged(e);
            Logger.End();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Logger.Start("");
            // Focus acceptance is turned back on when resuming, so the page can take key input
            // again.
            if (!Window.Instance.IsFocusAcceptable())
            {
                Window.Instance.SetAcceptFocus(true);
            }
            NudgeService.Common.UtilExtend.DisableZoomFill();
            Logger.End();
        }

        protected override void OnPause()
        {
            Logger.Start("");
            NudgeService.Common.UtilExtend.EnableZoomFill();
            base.OnPause();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Start("");

            // KPI logging is handed the app control before the null check below.
            NudgeService.Common.KPI.SSOKPILog.Init(e.ReceivedAppControl);

            if (e.ReceivedAppControl == null)
            {
                Logger.Err("Received AppControl is NULL");
                return;
            }
            //BASEUI-19937 Light version, always exit account nudge after half of max duration of account nudge service
            bool isHalfOfMaxDuration = false;
            string isHalfOfMaxDurationStr = string.Empty;
            if (e.ReceivedAppControl.ExtraData.TryGet("IsHalfOfMaxDuration", out isHalfOfMaxDurationStr))
            {
                // Only a value equal to "true", ignoring case, turns the flag on; a missing key or
                // any other value leaves it false.
                isHalfOfMaxDuration = (false == String.IsNullOrEmpty(isHalfOfMaxDurationStr)) && ("true".Equals(isHalfOfMaxDurationStr.ToLowerInvariant()));
            }

            // With no signed-in account the page is built once, so repeated launch requests do not
            // recreate it; with an account the app exits straight away.
            if (Sso.GetLoginStatus() != 1)
            {
                Logger.Err("no account login");
                if (null == startPage)
                {
                    startPage = new StartPage(rootLayout, isHalfOfMaxDuration);
                    startPage.RenderView();
                }
            }
            else
            {
                Logger.Err("have account login, exit");
                Tizen.Applications.Application.Current.Exit();
            }

            Logger.End();
        }

        protected override void OnTerminate()
        {
            Logger.Start("");
            ComponentEntry.CleanUp();
            // The page exists only if a launch request reached the no-login path, hence the
            // null-conditional call.
            startPage?.DestroyView();
            Window.Instance.FocusChanged -= Instance_FocusChanged;
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            Logger.Start("");
            var app = new Program();

            // Run returns only when the app ends, after which the app object is disposed.
            app.Run(args);

            Logger.End("Main Func Dispose");
            app.Dispose();
        }
    }
}
