/*
 * Shows a singleton on-screen debug overlay: a yellow 800×500 panel on the window's default layer
 * holding a multi-line text label. Each ShowDebugInfo call appends text to an accumulated string,
 * creates the panel and label if they are missing, and restarts a 30-second timer whose tick calls
 * HideDebugInfo. Hiding removes and disposes both views and resets the text to the version header,
 * so the next show starts fresh.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using NuiWindow = Tizen.NUI.Window;

namespace Tizen.TV.Service.CommonSearch {
    internal class DebugView {
        /// <summary>
        /// Milliseconds, i.e. 30 seconds after the latest message.
        /// </summary>
        private static readonly uint HideTimerInterval = 30000;

        public static readonly DebugView Instance = new DebugView();
        View bgView;
        TextLabel strContent;
        Timer showTimer = null;
        /// <summary>
        /// Accumulated overlay text; it always begins with the search version header.
        /// </summary>
        string data = "Search Version: " + FunctionProvider.Instance.GetCommonSearchVer() + "\n\n";

        public DebugView() {}

        public void ShowDebugInfo(string showInfo) {
            SearchLogger.Log("-----start");
            data += showInfo + "\n\n";
            if (bgView == null) {
                CreateBgView();
            }

            if (strContent == null) {
                CreateContentView();
            }

            strContent.Text = data;
            // The previous timer is stopped, unhooked and disposed, so each new message pushes the
            // hide back to a full 30 seconds and only one timer is pending.
            if (showTimer != null) {
                showTimer.Stop();
                showTimer.Tick -= ShowTimerTick;
                showTimer.Dispose();
                showTimer = null;
            }

            showTimer = new Timer(HideTimerInterval);
            showTimer.Tick += ShowTimerTick;
            showTimer.Start();
            SearchLogger.Log("-----end");
        }

        private bool ShowTimerTick(object source, EventArgs e) {
            showTimer.Stop();
            showTimer.Dispose();
            showTimer = null;
            HideDebugInfo();
            // Returning false stops the timer from firing again.
            return false;
        }

        public void HideDebugInfo() {
            SearchLogger.Log("-----start");
            if (showTimer != null) {
                showTimer.Stop();
                showTimer.Tick -= ShowTimerTick;
                showTimer.Dispose();
                showTimer = null;
            }

            // Errors while removing views are logged and swallowed, so the text reset below still
            // runs.
            try {
                if (bgView != null) {
                    if (strContent != null) {
                        bgView.Remove(strContent);
                        strContent.Hide();
                        strContent.Dispose();
                        strContent = null;
                    }

                    bgView.Focusable = false;
                    NuiWindow.Instance.GetDefaultLayer().Remove(bgView);
                    bgView.Dispose();
                    bgView = null;
                }
            }
            catch (Exception e) {
                SearchLogger.Log("-----error : " + e);
            }

            data = "Search Version: " + FunctionProvider.Instance.GetCommonSearchVer() + "\n\n";
            SearchLogger.Log("-----end");
        }

        void CreateBgView() {
            bgView = new View();
            bgView.Size2D = new Size2D(800, 500);
            bgView.Position2D = new Position2D(500, 0);
            bgView.BackgroundColor = new Color(1, 1, 0, 1);
            // The label is 795×495 inside this 800×500 panel; clipping cuts off text that grows
            // past the panel.
            bgView.ClippingMode = ClippingModeType.ClipChildren;
            NuiWindow.Instance.GetDefaultLayer().Add(bgView);
            bgView.RaiseToTop();
            bgView.Show();
            bgView.Focusable = false;
            bgView.Name = "TvDebugBgView";
        }

        void CreateContentView() {
            strContent = new TextLabel();
            strContent.PositionUsesPivotPoint = true;
            strContent.ParentOrigin = ParentOrigin.TopLeft;
            strContent.PivotPoint = PivotPoint.TopLeft;
            strContent.Position2D = new Position2D(0, 0);
            strContent.Size2D = new Size2D(795, 495);
            strContent.MultiLine = true;
            strContent.PointSize = 11f;
            strContent.TextColor = Color.Black;
            strContent.VerticalAlignment = VerticalAlignment.Top;
            strContent.HorizontalAlignment = HorizontalAlignment.Begin;
            bgView.Add(strContent);
            strContent.RaiseToTop();
        }
    }
}
