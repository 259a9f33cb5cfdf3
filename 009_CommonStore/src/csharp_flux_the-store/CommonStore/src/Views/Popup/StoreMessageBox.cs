/*
 * Builds a bottom-style message box as soon as it is constructed. A transparent layout is added to
 * the popup parent, the PopupBottom is placed inside it using the title, text and button labels
 * from MessageBoxParam, and the popup parent is then laid out and raised to the top. HideView
 * detaches and disposes both views. ShowView only shows the background layout, and only until
 * HideView clears it.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonStore
{
    public class StoreMessageBox
    {
        /// <summary>
        /// Defaults are title "Information", button1Text "test" and no second or third label.
        /// msgStyle is left at its default of 0 unless the caller sets it, and it becomes the
        /// button count.
        /// </summary>
        public class MessageBoxParam
        {
            public MessageBoxStyle msgStyle;
            public string title;
            public string contentText;
            public string button1Text;
            public string button2Text;
            public string button3Text;
            //default on button1, Id of ths value shall <= msgStyle
            public int defaultfocus;

            public MessageBoxParam()
            {
                title = "Information";
                button1Text = "test";
                button2Text = null;
                button3Text = null;
            }
        }

        //Extra param of focus change event
        public class FocusChangeIndexArgs
        {
            public int FromIndex;
            public int ToIndex;
        }

        /// <summary>
        /// Each value equals the number of buttons, because RenderMsgBoxView casts it directly to
        /// ButtonCount; for example, TwoButton gives 2.
        /// </summary>
        public enum MessageBoxStyle
        {
            //OK
            OneButton = 1,
            //OK and CANCEL
            TwoButton = 2,
            //YES NO CANCEL
            ThreeButton = 3
        }

        //button index of messagebox button
        public enum FocusedButton
        {
            /// <summary>
            /// These are zero-based indices that match the indices RenderMsgBoxView passes to
            /// SetButtonText.
            /// </summary>
            FirstButton = 0,
            SecondButton = 1,
            ThirdButton = 2,
        }

        /// <summary>
        /// Both public view fields become null once HideView has run.
        /// </summary>
        public PopupBottom msgBoxPopup;
        public Layout bgView;
        private MessageBoxParam para;
        private int popupWidth = OSDDefines.MSGBOX_W;
        /// <summary>
        /// Rendering happens in the constructor, so the box is already on screen when construction
        /// returns, and the caller must call HideView to remove it.
        /// </summary>
        public StoreMessageBox(MessageBoxParam msgParam)
        {
            AppsLogger.Log("IN",AppsLogger.LogLevel.LOG_ERROR);
            para = msgParam;
            RenderMessageBox();
        }

        private void RenderMessageBox()
        {
            AppsLogger.Log("popupWidth :" + popupWidth);
            AppsLogger.Log("this.contentText = " + para.contentText);
            // The background must be built first, because RenderMsgBoxView adds the popup to
            // bgView.
            RenderBgView();
            RenderMsgBoxView();
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent(),"");
            // Raising the popup parent keeps the message box above other content in the same
            // window.
            CommonFunctions.GetPopupParent().RaiseToTop();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Each view is removed from its parent before it is hidden and disposed. Each field is set
        /// to null so a second HideView does nothing. Any exception is logged and swallowed, so
        /// HideView does not throw, but fields after the failing step stay set.
        /// </summary>
        private void Dispose()
        {
            try
            {
                AppsLogger.Log("IN", AppsLogger.LogLevel.LOG_ERROR);
                if(msgBoxPopup != null)
                {
                    if (msgBoxPopup.GetParent() != null)
                    {
                       msgBoxPopup.GetParent().Remove(msgBoxPopup);
                    }
                    msgBoxPopup.Hide();
                    AppsLogger.Log("msgBoxPopup", AppsLogger.LogLevel.LOG_ERROR);
                    msgBoxPopup.Dispose();
                    msgBoxPopup = null;
                }
                if (bgView != null)
                {
                    if (bgView.GetParent() != null)
                    {
                       bgView.GetParent().Remove(bgView);
                    }
                    bgView.Dispose();
                    bgView = null;
                }

                AppsLogger.Log("END", AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        public void ShowView()
        {
            // After HideView, bgView is null and this does nothing.
            if (bgView != null)
            {
                bgView.Show();
            }
        }

        public void HideView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            Dispose();
            AppsLogger.Log(" end!", AppsLogger.LogLevel.LOG_ERROR);
        }

        private void RenderBgView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The layout fills the popup parent in both directions, centres its child and stays
            // transparent, so it positions the popup without tinting what lies behind it.
            bgView = new Layout(LayoutTypes.LinearVertical);
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToFixedParent;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToFixedParent;
            bgView.LayoutParam.Align = Aligns.MiddleCenter;
            bgView.Name = "mesageBoxLayout";
            bgView.BackgroundColor = Tizen.NUI.Color.Transparent;
            CommonFunctions.GetPopupParent().Add(bgView);
        }

        private void RenderMsgBoxView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            msgBoxPopup = new PopupBottom("P_PopupBasicBottom_01");
            msgBoxPopup.UnitSize = new UnitSize(OSDDefines.MSGBOX_W, OSDDefines.POPUP_BASIC_BOTTOM_COMMON_H);
            msgBoxPopup.Name = "MessageBoxPopup";
            bgView.Add(msgBoxPopup);

            AppsLogger.Log("this.para : " + para.ToString());
            msgBoxPopup.TitleText = para.title;
            msgBoxPopup.MessageText = para.contentText;
            // The button count comes straight from the style value; for example, ThreeButton gives
            // 3 buttons.
            msgBoxPopup.ButtonCount = (int)para.msgStyle;
            // A label is set only when it is non-null and non-empty, at indices 0, 1 and 2. With
            // the default parameters only button 0 receives text, "test".
            if (para.button1Text != null && para.button1Text.Length > 0)
            {
                AppsLogger.Log("button1Text:" + para.button1Text);
                msgBoxPopup.SetButtonText(0, para.button1Text);
            }
            if (para.button2Text != null && para.button2Text.Length > 0)
            {
                AppsLogger.Log("button2Text:" + para.button2Text);
                msgBoxPopup.SetButtonText(1, para.button2Text);
            }
            if (para.button3Text != null && para.button3Text.Length > 0)
            {
                AppsLogger.Log("button3Text:" + para.button3Text);
                msgBoxPopup.SetButtonText(2, para.button3Text);
            }

            AppsLogger.Log(" FocusedButtonIndex :" + para.defaultfocus);
            // The height is logged after UpdateLayout so it reflects the size the layout has just
            // computed.
            msgBoxPopup.UpdateLayout();
            AppsLogger.Log("msgBoxPopup.UnitSizeHeight :" + msgBoxPopup.UnitSizeHeight);
        }
    }
}
