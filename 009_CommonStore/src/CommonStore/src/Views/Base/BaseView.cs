/*
 * Gives derived views a shared "no content" panel: a vertical stack under a caller-supplied
 * background view, holding a thin spacer, a tinted box with a localized message, and an OK button.
 * RenderEmptyView builds each widget once, leaves it in a field and reuses it on later calls.
 * ShowEmptyView and HideEmptyView toggle whichever widgets exist. DestroyView unhooks the button
 * handlers and disposes all the widgets, so the next RenderEmptyView builds them again. The button
 * goes back one route when the router stack holds more than one entry; otherwise it triggers the
 * app-exit event.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// BaseView class. This class is for common/basic View
    /// </summary>
    public abstract class BaseView : IBaseView
    {
        /// <summary>
        /// Used as the prefix of the OK button's Name in RenderEmptyView, for example "Home" gives
        /// "Home.noContent".
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// This class never writes this flag and only exposes it read-only through BContentExist,
        /// so only derived code can change it.
        /// </summary>
        protected bool bContentExist = false;
        public bool BContentExist { get { return bContentExist; } }

        /// <summary>
        /// Each of these widgets stays null until RenderEmptyView creates it, and goes back to null
        /// in DestroyView.
        /// </summary>
        protected Layout noContentLayout;
        protected Layout paddingLayout;
        protected Layout noContentTextBg;
        protected TextBox noContentText;
        protected ButtonBasicText noContentButton;
        public abstract void RenderView(ViewInfo viewInfo = null);

        public abstract void ShowView(ViewInfo viewInfo = null);

        public abstract void HideView(ViewInfo viewInfo = null);

        public abstract void ResumeView(ViewInfo viewInfo = null);

        public abstract void PauseView(ViewInfo viewInfo = null);

        public abstract void UpdateKPIOption();

        /// <summary>
        /// Handlers are removed with the same touch-or-mouse test used when they were added, so
        /// each removal matches an earlier subscription. The outer noContentLayout is disposed
        /// last, after its children. Every field is set to null so that RenderEmptyView rebuilds
        /// the panel instead of reusing disposed widgets.
        /// </summary>
        public virtual void DestroyView(ViewInfo viewInfo = null)
        {
            CommonFunctions.ComponentDispose(paddingLayout);
            paddingLayout = null;

            if (null != noContentButton)
            {
                noContentButton.KeyEvent -= OnNoContentButtonClicked;

                if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
                {
                    noContentButton.TouchEvent -= OnNoContentButtonTouch;
                }
            }

            CommonFunctions.ComponentDispose(noContentButton);
            noContentButton = null;

            CommonFunctions.ComponentDispose(noContentText);
            noContentText = null;

            CommonFunctions.ComponentDispose(noContentTextBg);
            noContentTextBg = null;

            CommonFunctions.ComponentDispose(noContentLayout);
            noContentLayout = null;
        }

        /// <summary>
        /// This function will render view based on the data
        /// </summary>
        /// <param name="bgView">background view.</param>
        /// <param name="NO_CONTENT_ITEM_GAP">Distance between buttons.</param>
        protected void RenderEmptyView(Layout bgView, int NO_CONTENT_ITEM_GAP = 0)
        {
            // Logs at error level on every call, whatever the outcome.
            AppsLogger.Log("bgView:" + bgView, AppsLogger.LogLevel.LOG_ERROR);
            // With a null background nothing is built and the existing fields are left as they
            // are.
            if (bgView == null)
            {
                return;
            }
            try
            {
                // Each block below runs only while its field is null. Once built, the panel stays
                // attached to the first bgView it was added to, even if a later call passes a
                // different bgView.
                if (noContentLayout == null)
                {
                    noContentLayout = new Layout(LayoutTypes.LINEAR_LAYOUT_VERTICAL);
                    noContentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;
                    noContentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SIZE_RELATIVE_TO_CHILDREN;
                    noContentLayout.BackgroundColor = Color.Transparent;
                    noContentLayout.LayoutParam.Align = Aligns.CENTER_HORIZONTAL;
                    // A gap of 0 selects the default, so 0 gives OSDDefines.NO_CONTENT_ITEM_GAP
                    // and 20 gives 20.
                    noContentLayout.LayoutParam.ItemGap = (NO_CONTENT_ITEM_GAP == 0) ? OSDDefines.NO_CONTENT_ITEM_GAP : NO_CONTENT_ITEM_GAP;
                    bgView.Add(noContentLayout);
                }
                AppsLogger.Log("noContentLayout.UnitSizeHeight:" + noContentLayout.UnitSizeHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // Children are added in order: spacer, text box, button. This 5-unit-high canvas
                // therefore sits above the message in the vertical stack.
                if (paddingLayout == null)
                {
                    paddingLayout = new Layout(LayoutTypes.CANVAS);
                    paddingLayout.UnitSize = new UnitSize(OSDDefines.NO_CONTENT_LAYOUT_W, 5);
                    paddingLayout.BackgroundColor = Color.Transparent;
                    paddingLayout.LayoutParam.Align = Aligns.CENTER;
                    noContentLayout.Add(paddingLayout);
                }

                if (noContentTextBg == null)
                {
                    noContentTextBg = new Layout(LayoutTypes.CANVAS);
                    noContentTextBg.UnitSize = new UnitSize(OSDDefines.NO_CONTENT_LAYOUT_W, OSDDefines.NO_CONTENT_LAYOUT_H);
                    // RGBA components run from 0 to 1, so alpha 0.2 gives a faint blue tint behind
                    // the text.
                    noContentTextBg.BackgroundColor = new Color(0.05f, 0.6f, 1.0f, 0.2f);
                    noContentTextBg.LayoutParam.Align = Aligns.CENTER;
                    noContentLayout.Add(noContentTextBg);
                }

                if (null == noContentText)
                {
                    noContentText = new TextBox("C_TextBoxSingleLine_01");
                    // The width is measured from the localized string at font size 36, so the box
                    // is sized to the text in the current language.
                    noContentText.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND"), OSDDefines.NO_CONTENT_LAYOUT_H, OSDDefines.FONT_SIZE_36), OSDDefines.NO_CONTENT_LAYOUT_H);
                    noContentText.Text = StoreResources.GetText("TV_SID_NO_CONTENT_FOUND");
                    noContentText.PointSize = OSDDefines.FONT_SIZE_36;
                    noContentText.BackgroundColor = Color.Transparent;
                    noContentText.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_1100;
                    noContentText.TextWeight = OSDDefines.FONT_TYPE_400;
                    noContentText.VerticalAlign = VerticalAlignment.Center;
                    // The text is placed inside the tinted canvas, not directly in the vertical
                    // stack.
                    noContentTextBg.Add(noContentText);
                }
                AppsLogger.Log("noContentText:" + noContentText.UnitSizeHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (null == noContentButton)
                {
                    noContentButton = new ButtonBasicText("C_ButtonBasicText_01");
                    noContentButton.UnitSize = new UnitSize(OSDDefines.BUTTON_COMMON_WIDTH, OSDDefines.BUTTON_COMMON_HEIGHT);
                    noContentButton.Name = ViewName + ".noContent";

                    noContentButton.Text = StoreResources.GetText("SID_OK");
                    noContentButton.Focusable = true;
                    noContentButton.KeyEvent += OnNoContentButtonClicked;

                    // Pointer handling is wired only on devices reporting touch or mouse support.
                    // Otherwise only the key handler reacts.
                    if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
                    {
                        noContentButton.PointingBehavior = PointingBehaviorMode.ENTIRE_COMPONENT;
                        noContentButton.TouchEvent += OnNoContentButtonTouch;
                    }
                    noContentLayout.Add(noContentButton);
                }

                AppsLogger.Log("noContentButton:" + noContentButton.UnitSizeHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // Relayouts the background once the new widgets are in place.
                CommonFunctions.UpdateLayout(bgView, "");
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed. Widgets built before the failure stay in
                // their fields and are reused on the next call.
                AppsLogger.E("exception:" + e);
            }
        }
        #region event functions
        /// <summary>
        /// Reacts only to the release of the Return key. It returns false in every path, so the key
        /// event is never reported as consumed.
        /// </summary>
        private bool OnNoContentButtonClicked(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (e.Key.State == Key.StateType.Up && e.Key.KeyPressedName == "Return")
            {
                ButtonBasicText button = source as ButtonBasicText;
                if (null == button)
                {
                    return false;
                }

                AppsLogger.Log("button.Name = " + button.Name, AppsLogger.LogLevel.LOG_ERROR);

                // The router's list count decides the action. With 2 or more entries it navigates
                // back; with 1 or 0 it asks the app to exit.
                int stackCount = Router.GetInstance().GetListCount();
                AppsLogger.Log("stackCount :" + stackCount, AppsLogger.LogLevel.LOG_ERROR);

				if(1<stackCount)
                {
                    Router.GetInstance().Back();
                }
                else
                {
                    AppsLogger.Log("main/hotel View empty exit", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Trigger("EVENT_EXIT_APP", null);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the first touch point is released, after navigating or exiting.
        /// All other touch states return false.
        /// </summary>
        private bool OnNoContentButtonTouch(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicText button = source as ButtonBasicText;
            if (null == button)
            {
                return false;
            }

            AppsLogger.Log("button.Name = " + button.Name, AppsLogger.LogLevel.LOG_ERROR);

            // Only point index 0 is checked, so other touch points do not trigger the action.
            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                int stackCount = Router.GetInstance().GetListCount();
                AppsLogger.Log("stackCount :" + stackCount, AppsLogger.LogLevel.LOG_ERROR);

                if (1 < stackCount)
                {
                    Router.GetInstance().Back();
                }
                else
                {
                    AppsLogger.Log("main/hotel View empty exit", AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Trigger("EVENT_EXIT_APP", null);
                }

                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
		/// This function will hide Error view
		/// </summary>
		protected void HideEmptyView()
        {
            // Widgets that were never built are skipped, so calling this before RenderEmptyView
            // does nothing beyond logging.
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != noContentLayout)
            {
                noContentLayout.Hide();
            }

            if (null != paddingLayout)
            {
                paddingLayout.Hide();
            }

            if (null != noContentTextBg)
            {
                noContentTextBg.Hide();
            }

            if (null != noContentText)
            {
                noContentText.Hide();
            }

            if (null != noContentButton)
            {
                noContentButton.Hide();
            }
        }
        /// <summary>
        /// This function will show Error view
        /// </summary>
        protected void ShowEmptyView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != noContentLayout)
            {
                // Raising the outer layout before showing it places the panel above its sibling
                // views in the background view.
                noContentLayout.RaiseToTop();
                noContentLayout.Show();
            }

            // Children are shown one by one as well as the container, which mirrors HideEmptyView
            // hiding each widget separately.
            if (null != paddingLayout)
            {
                paddingLayout.Show();
            }

            if (null != noContentTextBg)
            {
                noContentTextBg.Show();
            }

            if (null != noContentText)
            {
                noContentText.Show();
            }

            if (null != noContentButton)
            {
                noContentButton.Show();
            }
        }
    }
}
