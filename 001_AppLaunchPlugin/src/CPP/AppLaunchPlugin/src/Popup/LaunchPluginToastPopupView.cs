/*
 * Shows a short toast message over the shared popup parent, using one shared instance. ShowView
 * builds a full-size transparent background layout and a PopupToast on first use, puts the toast
 * in the layout, raises the parent to the top and starts a 3-second timer. If text-to-speech is
 * on, the text is also spoken. When the timer fires, or HideView is called, the parent is lowered
 * and both components are disposed and set to null, so the next ShowView builds them again.
 * Calling ShowView while a toast is still up reuses it with the new text and restarts the timer.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Timer = Tizen.NUI.Timer;
using Color = Tizen.NUI.Color;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    // app launch toast popup
    internal class LaunchPluginToastPopupView
    {
        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        static LaunchPluginToastPopupView ToastInstance = new LaunchPluginToastPopupView();
        public static LaunchPluginToastPopupView Instance
        {
            get
            {
                return ToastInstance;
            }
        }

        Layout bgLayout;
        PopupToast toastPopup;
        Timer toastTimer;
        private LaunchPluginToastPopupView()
        {
        }

        /// <summary>
        /// Built once and added to the popup parent. It fills the parent and stays transparent, so
        /// only the toast shows.
        /// </summary>
        void RenderBgLayout()
        {
            if (bgLayout == null)
            {
                bgLayout = new Layout(LayoutTypes.LAYOUT_AUTO_RESIZING);
                bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_TYPE_FILL;
                bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_TYPE_FILL;
                bgLayout.LayoutParam.Align = Aligns.CENTER;
                bgLayout.BackgroundColor = Color.Transparent;

                LaunchPluginCommonUtils.GetPopupParent().Add(bgLayout);
            }
        }

        /// <summary>
        /// The text is applied only when the toast is created. ShowView sets later texts on the
        /// existing toast.
        /// </summary>
        void RenderToast(string text)
        {
            if (toastPopup == null)
            {
                toastPopup = new PopupToast("P_PopupToast_01");
                toastPopup.MessageText = text;
                toastPopup.UnitSize = new UnitSize(LaunchPluginOSDDefines.POPUP_TOAST_W, LaunchPluginOSDDefines.POPUP_TOAST_SINGLELINE_H);
                toastPopup.BackgroundColor = Color.Transparent;
                toastPopup.UpdateLayout();
            }
        }

        public void ShowView(string text)
        {
            LaunchPluginLogger.Log($"toastPopup :{toastPopup}");
            if (bgLayout == null)
            {
                RenderBgLayout();
            }
            if (toastPopup == null)
            {
                RenderToast(text);
            }
            else
            {
                toastPopup.MessageText = text;
                toastPopup.UpdateLayout();
            }
            // Both are non-null after the render calls above, so this block runs whenever those
            // components exist.
            if (toastPopup != null && bgLayout != null)
            {
                LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
                bgLayout.Add(toastPopup);
                LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();

                bgLayout.Show();
                toastPopup.Show();

                // Called on every ShowView, so each new message gets a full 3 seconds.
                CreateTimer();

                if (LaunchPluginTTSWrapper.GetInstance().IsTtsOn() == true)
                {
                    LaunchPluginTTSWrapper.GetInstance().Play(text, true);
                }
            }
        }

        public void HideView()
        {
            LaunchPluginLogger.Log();
            StopTimer();
            // The parent is lowered even when nothing is showing, which makes HideView safe to
            // call more than once.
            LaunchPluginCommonUtils.GetPopupParent().LowerToBottom();
            if (toastPopup != null)
            {
                toastPopup.Hide();
                LaunchPluginCommonUtils.ComponentDispose(toastPopup);
                toastPopup = null;
            }

            if (bgLayout != null)
            {
                LaunchPluginCommonUtils.ComponentDispose(bgLayout);
                bgLayout = null;
            }
        }

        /// <summary>
        /// StopTimer runs first so that at most one timer is active. The 3000 ms interval sets how
        /// long the toast stays up.
        /// </summary>
        private void CreateTimer()
        {
            StopTimer();
            LaunchPluginLogger.Log("CreateTimer! ");
            toastTimer = new Timer(3000);
            toastTimer.Tick += TimerTick;
            toastTimer.Start();
        }

        public void StopTimer()
        {
            LaunchPluginLogger.Log("StopTimer! ");
            if (toastTimer != null)
            {
                toastTimer.Stop();
                // The handler is detached before disposal, so a disposed timer cannot call
                // HideView.
                toastTimer.Tick -= TimerTick;
                toastTimer.Dispose();
                toastTimer = null;
            }
        }

        private bool TimerTick(object source, EventArgs e)
        {
            LaunchPluginLogger.Log();
            HideView();
            // Returning false tells the NUI Timer not to fire again, so each timer hides the toast
            // once.
            return false;

        }
    }
}
