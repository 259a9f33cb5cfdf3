/*
 * Shows a bottom-centred toast with ViewManager.Instance.StrToastText and speaks the same text.
 * ShowView shows the layout, starts a one-shot timer and sends startTTS. When the timer fires, the
 * toast hides and disposes itself, then makes the top of ViewManager's view stack the current view
 * again or, if that stack is empty, raises the exit-program event.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>A toast with the text of ViewManager.StrToastText; it goes after 3 seconds.</summary>
    internal class CommonToastView : BaseView
    {
        private const uint TOAST_TIME = 3000;
        private Layout toastBg;
        private TextBox toastText;
        private Timer toastTimer;

        public CommonToastView()
        {
            Logger.Log("");
            toastBg = new Layout(LayoutTypes.HORIZONTAL)
            {
                UnitSizeHeight = 12,
                BackgroundColor = new Color(0.067f, 0.173f, 0.271f, 0.96f)
            };
            toastBg.LayoutParam.Align = Aligns.BOTTOM_CENTER;
            // The text is read once, here, so the toast shows whatever StrToastText held when the
            // toast was built.
            toastText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = ViewManager.Instance.StrToastText,
                PointSize = Constant.T28,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center
            };
            wm.AddView(ViewManager.Instance.rootLayoutWrapper, toastBg);
            wm.AddView(toastBg, toastText);
            toastTimer = new Timer(TOAST_TIME);
            toastTimer.Tick += ToastTimer_Tick;
        }

        private bool ToastTimer_Tick(object source, Timer.TickEventArgs e)
        {
            Logger.Log("");
            HideView();
            Dispose();
            if (ViewManager.Instance.viewStack.Count > 0)
            {
                ViewManager.Instance.curCapsuleView = ViewManager.Instance.viewStack.Peek() as IView;
            }
            else
            {
                EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            }
            // Returning false stops the timer after this single tick.
            return false;
        }

        public override void ShowView()
        {
            Logger.Log("");
            skipEndTTSEvent = true;
            toastBg.Show();
            toastTimer.Start();
            MessagePortManager.Instance.SendStarTTSCmd(ViewManager.Instance.StrToastText);
        }

        public override void HideView()
        {
            toastBg.Hide();
            toastTimer.Stop();
        }

        public override void Dispose()
        {
            // Dispose is also called from inside the tick handler, so the timer is stopped and
            // unhooked from within its own tick.
            CommonFunctions.DisposeTimer(toastTimer, ToastTimer_Tick);
            base.Dispose();
        }

        public override string GetViewType()
        {
            return "toast";
        }
    }
}
