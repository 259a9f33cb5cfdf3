/*
 * Shows a debug strip on the window's default layer with four text boxes. They count views under
 * the root parent, views under the popup parent, the rest, and the total. Init shows the strip and
 * starts a one-second timer, and each tick calls UpdateContent while bInit is true. UpdateContent
 * rebuilds all four boxes through the single static instance. Close clears bInit, stops the timer,
 * disposes the boxes and hides the strip, which stays attached for the next Init to reuse.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Accessibility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.Effect;
using Tizen.TV.UIFW.UIConfig;

using Tizen.TV.Service.Flux.SAF;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    public class DisplayViewsNo
    {
        /// <summary>
        /// True between Init and Close; TimerTick checks it before refreshing.
        /// </summary>
        static public bool bInit = false;
        /// <summary>
        /// Exists because RenderTextBox is an instance method; the instance holds no state of its
        /// own.
        /// </summary>
        private static DisplayViewsNo instance = new DisplayViewsNo();

        static Layout displayBg = null;
        static TextBox rootViewInfo = null;
        static TextBox popupViewInfo = null;
        static TextBox displayBgInfo = null;
        static TextBox totalViewInfo = null;
	/// <summary>
	/// Slots 0 to 3 hold the root, popup, remainder and total boxes, and RenderTextBox replaces one
	/// slot at a time.
	/// </summary>
	static TextBox[] textBoxList = new TextBox[4] { null, null, null, null };
	static Tizen.NUI.Timer checkTimer = null;

        public static void Init()
        {
            AppsLogger.Log("——————————————————————");
            bInit = true;
            CreateDisplayBg();
            rootViewInfo = null;
            popupViewInfo = null;
            displayBgInfo = null;
            totalViewInfo = null;

            // These fields are null at this point, so every slot starts empty and the first
            // UpdateContent creates all four boxes.
            textBoxList[0] = rootViewInfo;
            textBoxList[1] = popupViewInfo;
            textBoxList[2] = displayBgInfo;
            textBoxList[3] = totalViewInfo;

            CreateTimer();
        }

        public void RenderTextBox(int index, string text)
        {
            // index must be 0 to 3. The old box in that slot is disposed before the new one is
            // made, so repeated refreshes keep one box per slot.
            AppsLogger.Log("text = " + text);

            if(textBoxList[index] != null)
            {
                AppsLogger.Log("textBox != null");
                CommonFunctions.ComponentDispose(textBoxList[index]);
                textBoxList[index] = null;
            }

            textBoxList[index] = new TextBox("C_TextBoxMultiLine_01");
            int textWidth = CommonFunctions.GetTextWidth(text, 6, 24);
            // Text at least 300 pixels wide, converted to units, is capped at that width, made 12
            // units high and allowed to wrap. Shorter text gets a box exactly its width and 6
            // units high.
            if (textWidth >= DisplayMetrics.Instance.PixelToUnit(300))
            {
                //We need overflow(3 line)
                textBoxList[index].UnitSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit(300), 12);
                textBoxList[index].MultiLine = true;
            }
            else
            {
                textBoxList[index].UnitSize = new UnitSize(textWidth, 6);
            }
            textBoxList[index].PointSize = 24;
            textBoxList[index].Text = text;
            textBoxList[index].OverflowOption = TextOverflowModes.Ellipsis;
            textBoxList[index].VerticalAlign = VerticalAlignment.Center;

            // The new box is added as a child of the horizontal strip.
            displayBg.Add(textBoxList[index]);

            AppsLogger.Log("end render");
        }

        public static void UpdateContent()
        {
            AppsLogger.Log("UpdateContent");

            int rootCnt = CommonOperation.GetChildCnt(CommonFunctions.GetRootParent());
            int popupCnt = CommonOperation.GetChildCnt(CommonFunctions.GetPopupParent());
            int totalCnt = CommonOperation.GetAttachedViewCnt(Window.Instance.GetDefaultLayer());
            // The remainder is whatever the total holds beyond the root and popup parents; for
            // example, total 40, root 25 and popup 5 gives 10.
            int displayBgCnt = totalCnt - rootCnt - popupCnt;

            AppsLogger.Log("rootCnt = " + rootCnt.ToString());
            AppsLogger.Log("popupCnt = " + popupCnt.ToString());

            string rootViewStr = "RootView : " + rootCnt.ToString();
            instance.RenderTextBox(0, rootViewStr);
            AppsLogger.Log("rootViewStr = " + rootViewStr);

            string popupViewStr = "PopupView : " + popupCnt.ToString();
            instance.RenderTextBox(1, popupViewStr);
            AppsLogger.Log("popupViewStr = " + popupViewStr);

            string displayBgStr = "DisplayBg : " + displayBgCnt.ToString();
            instance.RenderTextBox(2, displayBgStr);
            AppsLogger.Log("displayBgStr = " + displayBgStr);

            string totalViewStr = "Total : " + totalCnt.ToString();
            instance.RenderTextBox(3, totalViewStr);
            AppsLogger.Log("totalViewStr = " + totalViewStr);

            // Lays out the strip again once all four boxes have been replaced.
            CommonFunctions.UpdateLayout(displayBg);

            AppsLogger.Log("end update");
        }

        public static void Close()
        {
            AppsLogger.Log("");
            bInit = false;

            // Stopped first, so no further tick runs UpdateContent.
            StopTimer();
            for (int i = 0; i < 4; i++)
            {
                CommonFunctions.ComponentDispose(textBoxList[i]);
                textBoxList[i] = null;
            }
            CommonFunctions.ComponentDispose(rootViewInfo);
            rootViewInfo = null;
            CommonFunctions.ComponentDispose(popupViewInfo);
            popupViewInfo = null;
            CommonFunctions.ComponentDispose(displayBgInfo);
            displayBgInfo = null;
            CommonFunctions.ComponentDispose(totalViewInfo);
            totalViewInfo = null;
            // The strip is only hidden, not removed, so CreateDisplayBg shows the same Layout
            // again on the next Init.
            displayBg.Hide();
        }

        private static void CreateDisplayBg()
        {
            AppsLogger.Log("");

            // Built only once: full screen width, 18 units high, with a 1-unit gap between boxes,
            // then added to the default layer.
            if (displayBg == null)
            {
                displayBg = new Layout(LayoutTypes.Horizontal);
                displayBg.UnitSize = new UnitSize(OSDDefines.Multi_SCREEN_W, 18);
                displayBg.LayoutParam.ItemGap = 1;
                displayBg.LayoutParam.Align = Aligns.VThree;
                displayBg.Name = "displayBg";

                Window.Instance.GetDefaultLayer().Add(displayBg);
            }
            displayBg.Show();
        }

        private static void CreateTimer()
        {
            // Any running timer is stopped and disposed first, so the null check below always
            // passes and at most one timer exists.
            StopTimer();

            if (checkTimer == null)
            {
                AppsLogger.Log("");

                checkTimer = new Tizen.NUI.Timer(1000);
                checkTimer.Tick += TimerTick;
                checkTimer.Start();
            }
        }

        private static void StopTimer()
        {
            AppsLogger.Log("");

            if (checkTimer != null)
            {
                checkTimer.Stop();
                checkTimer.Tick -= TimerTick;
                checkTimer.Dispose();
                checkTimer = null;
            }
        }

        private static bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");

            if(DisplayViewsNo.bInit)
                UpdateContent();

            // Returning false tells NUI not to repeat this timer. CreateTimer disposes it and
            // starts a new 1000 ms timer, so ticks keep coming about once a second until Close
            // stops the timer.
            CreateTimer();

            return false;
        }
    }
}
