/*
 * Keeps a single on-screen toast message on the shared popup parent and removes it after three
 * seconds. ShowView first tears down any earlier toast, then builds a transparent full-screen
 * background layout and a PopupToast styled by toast type. It raises the popup parent, starts the
 * timer and reads the text aloud when TTS is on. The timer tick and HideView share one teardown
 * path: stop the timer, lower the popup parent, and dispose both the toast and its background. No
 * toast is shown while the long-press context menu list is visible.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
    internal class ToastPopupView
    {
        private Layout bgLayout;
        private PopupToast toastPopup;
        private Timer timer;
        /// <summary>
        /// Created eagerly, and the constructor is private, so every caller shares the same
        /// bgLayout, toastPopup and timer fields.
        /// </summary>
        private static ToastPopupView toastInstance = new ToastPopupView();
        public static ToastPopupView Instance
        {
            get
            {
                return toastInstance;
            }
        }

        private ToastPopupView()
        {
        }

        private void RenderBgLayout()
        {
            // Built only while no layout exists; HideView disposes it and clears the field, so
            // each ShowView gets a fresh one.
            if (bgLayout == null)
            {
                bgLayout = new Layout(LayoutTypes.eAbsolute)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.MatchParent,
                        HeightResizePolicy = ResizePolicyTypes.MatchParent,
                        Align = Aligns.Center,
                    },
                    BackgroundColor = Color.Transparent
                };
                CommonFunctions.GetPopupParent().Add(bgLayout);
            }
        }

        /// <summary>
        /// eDimUpdateAll and eDefault use the multiline template and height; every other type gets
        /// the single-line template and height.
        /// </summary>
        private void RenderToast(string text, CommonDefines.ToastType type= CommonDefines.ToastType.eDefault)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (toastPopup == null)
            {
                if (type == CommonDefines.ToastType.eDimUpdateAll || type == CommonDefines.ToastType.eDefault)
                {
                    toastPopup = new PopupToast("P_PopupToast_03")
                    {
                        UnitSize = new UnitSize(OSDDefines.POPUP_TOAST_W, OSDDefines.POPUP_TOAST_MULTILINE_H)
                    };
                } else
                {
                    toastPopup = new PopupToast("P_PopupToast_01")
                    {
                        UnitSize = new UnitSize(OSDDefines.POPUP_TOAST_W, OSDDefines.POPUP_TOAST_SINGLELINE_H)
                    };
                }

                toastPopup.MessageText = text;

                // The font size, weight and colour are overridden only when the template has a
                // "Message" element that is a TextBox; otherwise the template's own text style
                // stays.
                ComponentBase component = toastPopup.GetElement("Message");
                AppsLogger.Log("component :" + component, AppsLogger.LogLevel.LOG_ERROR);
                if (component != null)
                {
                    TextBox? textElement = component as TextBox;
                    if (textElement != null)
                    {
                        textElement.PointSize = OSDDefines.FONT_SIZE_28;
                        textElement.TextWeight = OSDDefines.FONT_TYPE_500;
                        textElement.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_1100;
                    }
                }
                 
                // Runs after the text and font changes so the toast's layout reflects them.
                toastPopup.UpdateLayout();
            }
        }
        public void ShowView(string text, CommonDefines.ToastType type = CommonDefines.ToastType.eDefault)
        {
            AppsLogger.Log("toastPopup :" + toastPopup, AppsLogger.LogLevel.LOG_ERROR);
            if (IsLongpressMenuShow())
            {
                AppsLogger.Log("Longpress menu is displaying, no need show this toast.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            // Clears any toast still showing and its timer, so a new call replaces it rather than
            // stacking; the null checks below therefore always build new views.
            HideView();

            if (bgLayout == null)
                RenderBgLayout();

            if (toastPopup == null)
                RenderToast(text, type);

            // Skips showing, the timer and voice guidance if either view failed to be created.
            if (toastPopup != null && bgLayout != null)
            {
                // Puts the popup parent above other content; HideView lowers it again.
                CommonFunctions.GetPopupParent().RaiseToTop();
                bgLayout.Add(toastPopup);
                CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
                bgLayout.Show();
                toastPopup.Show();
                CreateTimer();
                // The text is spoken only when the device reports TTS on; the other two
                // voice-guide calls run either way.
                VoiceGuideMgr.Instance.ForceDisable(false);
                if(DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(text,true);
                }
                VoiceGuideMgr.Instance.IsDeleteSuccessfully = true;
            }
        }
        public void HideView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The timer is stopped first so a pending tick cannot hide a toast that a later
            // ShowView creates.
            StopTimer();
            // Runs even when no toast exists, so calling HideView alone always lowers the popup
            // parent.
            CommonFunctions.GetPopupParent().LowerToBottom();
            if (toastPopup != null)
            {
                toastPopup.Hide();
                CommonFunctions.ComponentDispose(toastPopup);
                toastPopup = null;
            }

            if (bgLayout != null)
            {
                CommonFunctions.ComponentDispose(bgLayout);
                bgLayout = null;
            }
        }

        private void CreateTimer()
        {
            // Stopping the previous timer first ensures at most one pending auto-hide.
            StopTimer();
            AppsLogger.Log("CreateTimer! ", AppsLogger.LogLevel.LOG_ERROR);
            // Interval is in milliseconds, giving three seconds on screen.
            timer = new Timer(3000);
            timer.Tick += TimerTick;
            timer.Start();
        }
        public void StopTimer()
        {
            AppsLogger.Log("StopTimer! ", AppsLogger.LogLevel.LOG_ERROR);
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        private bool TimerTick(global::System.Object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            HideView();
            // Returning false tells the NUI timer not to fire again.
            return false;
        }

        private bool IsLongpressMenuShow()
        {
            // Looks up the context menu list by name; the result is true only when it exists and
            // is visible.
            View? currentView = CommonFunctions.GetPopupParent().FindChildByName("ContextMenuPopup.List");
            AppsLogger.Log("currentView : " + currentView + ",currentView.Visibility :" + currentView?.Visibility, AppsLogger.LogLevel.LOG_ERROR);
            if (currentView != null && currentView.Visibility == true)
                return true;

            return false;
        }


    }
}
