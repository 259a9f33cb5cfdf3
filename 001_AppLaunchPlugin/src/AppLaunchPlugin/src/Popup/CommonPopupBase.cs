/*
 * Builds and tears down one popup anchored at the bottom of the screen. The constructor stores the
 * parameters and renders at once: a full-screen transparent layout goes into the shared popup
 * parent, a PopupBottom component goes inside it, and the component gets its title, message,
 * button count and button texts from the parameters. The parent is then laid out and raised to the
 * top. ShowView only shows the background layout, while HideView removes and disposes the
 * component first and the background second. CommonPopupEx creates one instance for each popup it
 * displays and wires key and button events onto the public bgView and commonPopup fields.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    class BasePopup
    {
        /// <summary>
        /// Each value equals the number of buttons, because RenderPopupComp casts the style
        /// straight to ButtonCount, so TwoButton gives 2.
        /// </summary>
        public enum PopupStyle
        {
            OneButton = 1,
            TwoButton = 2,
            ThreeButton = 3
        }
        public enum FocusedButton
        {
            FirstButton, SecondButton, ThirdButton
        }

        /// <summary>
        /// Created in RenderPopupComp and set to null by Dispose. Callers subscribe to its
        /// ButtonEvent and set FocusedButtonIndex on it.
        /// </summary>
        public PopupBottom commonPopup;
        /// <summary>
        /// Full-screen container that owns commonPopup as its child. Callers attach a KeyEvent
        /// handler here to catch remote keys.
        /// </summary>
        public Layout bgView;
        private CommonPopupParam para;

        //Base popup param contains : popup style, title, button stuff and default focus
        public class CommonPopupParam
        {
            public PopupStyle msgStyle;
            public string title;
            public string contentText;
            public string button1Text;
            public string button2Text;
            public string button3Text;
            public int defaultfocus;
            /// <summary>
            /// Null button texts are skipped by RenderPopupComp, so by default only the first
            /// button gets a label. msgStyle and defaultfocus keep their default value 0 unless the
            /// caller sets them.
            /// </summary>
            public CommonPopupParam()
            {
                title = "Information";
                button1Text = "test";
                button2Text = null;
                button3Text = null;
            }
        }
        /// <summary>
        //Constructor for common popup
        /// </summary>
        /// <param name="popupParam"></param>
        public BasePopup(CommonPopupParam popupParam)
        {
            LaunchPluginLogger.Log("IN");
            para = popupParam;
            // Rendering happens inside the constructor, so the popup is already in the view tree
            // when the object is returned.
            RenderPopupView();
        }

        /// <summary>
        /// Render common popup.
        /// </summary>
        private void RenderPopupView()
        {
            LaunchPluginLogger.Log("");
            // The background has to exist before RenderPopupComp runs, because the component is
            // added to bgView.
            RenderBgView();
            RenderPopupComp();
            LaunchPluginCommonUtils.GetPopupParent().UpdateLayout();
            // Raising the shared parent puts the popup above other layers. CommonPopupEx.HideView
            // lowers it again before calling HideView here.
            LaunchPluginCommonUtils.GetPopupParent().RaiseToTop();
            LaunchPluginLogger.Log("end");

        }

        /// <summary>
        /// Dispose.
        /// </summary>
        private void Dispose()
        {
            LaunchPluginLogger.Log("");
            try
            {
                if (bgView != null)
                {
                    // The component is detached from bgView and disposed before bgView itself is
                    // detached. Each view therefore leaves its parent before it is disposed.
                    if (commonPopup != null)
                    {
                        if (commonPopup.GetParent() != null)
                        {
                            commonPopup.GetParent().Remove(commonPopup);
                        }
                        commonPopup.Hide();
                        commonPopup.Dispose();
                        commonPopup = null;
                    }
                    // bgView is hidden, disposed and cleared only while it still has a parent.
                    if (bgView.GetParent() != null)
                    {
                        bgView.GetParent().Remove(bgView);
                        bgView.Hide();
                        bgView.Dispose();
                        bgView = null;
                    }
                }
                LaunchPluginLogger.Log("END");
            }
            catch (Exception e)
            {
                // Failures during teardown are logged and swallowed, so HideView returns normally.
                LaunchPluginLogger.Log("exception e = " + e.Message);
            }

        }

        /// <summary>
        /// Show one of custom popup.
        /// </summary>
        public void ShowView()
        {
            if (bgView != null)
            {
                // Does nothing if the views were already destroyed by Dispose.
                bgView.Show();
            }
        }

        /// <summary>
        /// Hide one of custom popup.
        /// </summary>
        public void HideView()
        {
            LaunchPluginLogger.Log("");
            // Destroys both views, so this instance cannot be shown again afterwards.
            Dispose();
            LaunchPluginLogger.Log(" end!");
        }

        //rebder the bg.
        private void RenderBgView()
        {
            LaunchPluginLogger.Log("");
            // The relative layout fills the parent and aligns its child at the horizontal centre
            // and the bottom. The transparent background leaves only the component visible.
            bgView = new Layout(LayoutTypes.Relative)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                    Align = Aligns.HorizontalCenter|Aligns.VerticalBottom,
                },
                Name = "launchPluginPopupBg",
                BackgroundColor = Color.Transparent

            };
            LaunchPluginCommonUtils.GetPopupParent().Add(bgView);
        }

        private void RenderPopupComp()
        {
            LaunchPluginLogger.Log("");
            commonPopup = new PopupBottom("P_PopupBasicBottom_01");
            commonPopup.UnitSize = new UnitSize(LaunchPluginOSDDefines.COMMON_POPUP_W,LaunchPluginOSDDefines.POPUP_BASIC_BOTTOM_COMMON_H);
            commonPopup.Name = "MessageBoxPopup";
            bgView.Add(commonPopup);

            //set param
            LaunchPluginLogger.Log("this.para : " + para.ToString());
            LaunchPluginLogger.Log("this.para.title : " + para.title);
            commonPopup.TitleText = para.title;
            commonPopup.MessageText = para.contentText;
            // The style value becomes the button count, e.g. ThreeButton gives 3 buttons.
            commonPopup.ButtonCount = (int)(para.msgStyle);
            // A null or empty text skips the call, so the button at that index keeps whatever
            // label the component already has.
            if (para.button1Text != null && para.button1Text.Length > 0)
            {
                LaunchPluginLogger.Log("button1Text:" + para.button1Text);
                commonPopup.SetButtonText(0, para.button1Text);
            }
            if (para.button2Text != null && para.button2Text.Length > 0)
            {
                LaunchPluginLogger.Log("button2Text:" + para.button2Text);
                commonPopup.SetButtonText(1, para.button2Text);
            }
            if (para.button3Text != null && para.button3Text.Length > 0)
            {
                LaunchPluginLogger.Log("button3Text:" + para.button3Text);
                commonPopup.SetButtonText(2, para.button3Text);
            }
            // defaultfocus is only logged here. The caller applies it through FocusedButtonIndex
            // after construction.
            LaunchPluginLogger.Log(" FocusedButtonIndex :" + para.defaultfocus.ToString());
            commonPopup.UpdateLayout();
        }
    }
}
