/*
 * Overlay panel that shows an item's data as pretty-printed JSON text, one page at a time.
 * ShowTvInfo tears down any earlier overlay, builds the panel and labels, splits the text into
 * pages by counting delimiters, shows the first page and moves focus to the panel. The panel's key
 * handler turns pages with Up and Down and closes with Back through HideTvInfo. HideTvInfo frees
 * each child, hands focus back and detaches the panel. All state lives in the single shared
 * instance, so only one overlay exists at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    internal class TvInfoView
    {
        public static readonly TvInfoView Instance = new TvInfoView();

        private FluxView bgView = null;
        private View lastFocusedView = null;
        private TextLabel strContent = null, pageContent = null, guideContent = null;
        /// <summary>
        /// Page boundaries as character offsets into stringBuilder: the first entry is 0 and the
        /// last is the text length, so page p spans startIndex[p] to startIndex[p+1] and the page
        /// count is Count - 1.
        /// </summary>
        private List<int> startIndex = new List<int>();
        private ScrollBar scrollBar = null;
        private StringBuilder stringBuilder = null;
        private int pageIndex = 0;
        private SafeJsonElement data = null;

        public void ShowTvInfo(SafeJsonElement originalData)
        {
            data = originalData;
            SearchLogger.Log("-----start");

            // Clears any overlay still on screen so repeated calls do not stack panels; pageIndex
            // is reset after that for the new data.
            HideTvInfo();
            pageIndex = 0;

            CreateBgView();

            CreateContentView();

            ConvertStringToJsonString();

            // The first page is the slice between the first two offsets; Regex.Unescape turns
            // escape sequences in the JSON text into the characters they stand for.
            strContent.Text = Regex.Unescape(stringBuilder.ToString(startIndex[0], startIndex[1] - startIndex[0]));

            pageContent.Text = "PAGE: " + (pageIndex + 1) + "/" + (startIndex.Count - 1);
            SetFocus();
            SearchLogger.Log("-----end");
        }

        public void HideTvInfo()
        {
            SearchLogger.Log("-----start");
            // Errors during teardown are logged and swallowed, so closing does not throw to the
            // caller.
            try
            {
                if (bgView != null)
                {
                    if (pageContent != null)
                    {
                        bgView.Remove(pageContent);
                        pageContent.Hide();
                        pageContent.Dispose();
                        pageContent = null;
                    }

                    if (guideContent != null)
                    {
                        bgView.Remove(guideContent);
                        guideContent.Hide();
                        guideContent.Dispose();
                        guideContent = null;
                    }

                    if (strContent != null)
                    {
                        bgView.Remove(strContent);
                        strContent.Hide();
                        strContent.Dispose();
                        strContent = null;
                    }

                    if (scrollBar != null)
                    {
                        bgView.Remove(scrollBar);
                        scrollBar.Hide();
                        scrollBar.Dispose();
                        scrollBar = null;
                    }

                    // Focus goes back to the view that held it when the overlay opened, before the
                    // panel itself is detached.
                    if (lastFocusedView != null)
                    {
                        SearchLogger.Log("-----lastFocusedView focus name: " + lastFocusedView.Name);
                        FocusManager.Instance.SetCurrentFocusView(lastFocusedView);
                    }

                    // Unhooking the key handler before disposal keeps key events from reaching the
                    // freed panel.
                    bgView.Focusable = false;
                    bgView.KeyEvent -= KeyEventHandler;
                    Window.Instance.GetDefaultLayer().Remove(bgView);
                    bgView.Dispose();
                    bgView = null;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("-----error : " + e);
            }
            SearchLogger.Log("-----end");
        }

        private void CreateBgView()
        {
            // The panel is 960 by 950 pixels at x 960 on the default layer. It is clipped so long
            // text stays inside, raised above other content and made focusable so it can receive
            // keys.
            bgView = new FluxView();
            bgView.Size2D = new Size2D(960, 950);
            bgView.Position2D = new Position2D(960, 0);
            bgView.BackgroundColor = new Color(0.2f, 0.4f, 0.7f, 1);
            bgView.ClippingMode = ClippingModeType.ClipToBoundingBox;
            Window.Instance.GetDefaultLayer().Add(bgView);
            bgView.RaiseToTop();
            bgView.Show();
            bgView.Focusable = true;
            bgView.Name = "TvInfoBgView";
            bgView.KeyEvent += KeyEventHandler;

            // The key guide strip covers the bottom 20 pixels, from y 930 to 950, below the text
            // area.
            guideContent = new TextLabel();
            guideContent.PositionUsesPivotPoint = true;
            guideContent.ParentOrigin = ParentOrigin.TopLeft;
            guideContent.PivotPoint = PivotPoint.TopLeft;
            guideContent.Position2D = new Position2D(0, 930);
            guideContent.Size2D = new Size2D(960, 20);

            guideContent.MultiLine = true;
            guideContent.PointSize = 16;
            guideContent.BackgroundColor = Color.Cyan;
            guideContent.TextColor = Color.Magenta;
            guideContent.VerticalAlignment = VerticalAlignment.Center;
            guideContent.HorizontalAlignment = HorizontalAlignment.Begin;
            guideContent.Text = "[RETURN_KEY]:return to searchall     [UP_KEY]:previous page     [DOWN_KEY]:next page";
            bgView.Add(guideContent);
            guideContent.RaiseToTop();
        }

        private void CreateContentView()
        {
            // The main text area fills the top 930 pixels and leaves a 5-pixel strip on the right,
            // where the scroll bar sits at x 955.
            strContent = new TextLabel();
            strContent.PositionUsesPivotPoint = true;
            strContent.ParentOrigin = ParentOrigin.TopLeft;
            strContent.PivotPoint = PivotPoint.TopLeft;
            strContent.Position2D = new Position2D(0, 0);
            strContent.Size2D = new Size2D(955, 930);

            strContent.MultiLine = true;
            strContent.PointSize = 11;
            strContent.TextColor = Color.Yellow;
            strContent.VerticalAlignment = VerticalAlignment.Top;
            strContent.HorizontalAlignment = HorizontalAlignment.Begin;
            bgView.Add(strContent);
            strContent.RaiseToTop();

            pageContent = new TextLabel();
            pageContent.PositionUsesPivotPoint = true;
            pageContent.ParentOrigin = ParentOrigin.TopLeft;
            pageContent.PivotPoint = PivotPoint.TopLeft;
            pageContent.Position2D = new Position2D(0, 0);
            pageContent.Size2D = new Size2D(955, 13);

            pageContent.MultiLine = true;
            pageContent.PointSize = 10;
            pageContent.TextColor = Color.Red;
            pageContent.VerticalAlignment = VerticalAlignment.Top;
            pageContent.HorizontalAlignment = HorizontalAlignment.Begin;
            bgView.Add(pageContent);
            pageContent.RaiseToTop();
        }

        /// <summary>
        /// Number of delimiter characters that make up one page.
        /// </summary>
        private const int lastLineMaxLength = 48;

        private void ConvertStringToJsonString()
        {
            SearchLogger.Log("-----start");
            stringBuilder = new StringBuilder();
            try
            {
                // If pretty-printing throws, nothing from it is appended, and the catch below
                // pages a fixed error message instead so there is still text to show.
                stringBuilder.Append(data.ToPrettyJsonString());
                GetLineStartIndex();

            }
            catch (Exception e)
            {
                SearchLogger.Log("-----error : " + e);
                stringBuilder.Append("{\"convert string to json string failed !\"}");
                GetLineStartIndex();
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Scans from index 1 and counts every '{', ',' and '['; each 48th one ends a page, and the
        /// next page starts just after it. Example: 100 delimiters give offsets 0, after the 48th,
        /// after the 96th, then the length, so Count is 4 and there are 3 pages. Fewer than 48
        /// delimiters leave only 0 and the length, which is one page.
        /// </summary>
        private void GetLineStartIndex()
        {
            SearchLogger.Log("-----stringBuilder.Length : " + stringBuilder.Length);
            startIndex.Clear();
            startIndex.Add(0);
            int temp = 0;
            for (int i = 1; i < stringBuilder.Length; i++)
            {
                if (stringBuilder[i] == '{' || stringBuilder[i] == ',' || stringBuilder[i] == '[')
                {
                    temp++;
                    if (temp == lastLineMaxLength)
                    {
                        temp = 0;
                        // The break falls right after the delimiter, so the delimiter stays at the
                        // end of the earlier page.
                        startIndex.Add(i + 1);
                    }
                }
            }
            // The closing offset makes the last page run to the end of the text, even when that
            // page is short or empty.
            startIndex.Add(stringBuilder.Length);
            SearchLogger.Log("-----pageCount : " + startIndex.Count);
        }

        private void SetFocus()
        {
            SearchLogger.Log("");
            // Remembers the current focus so HideTvInfo can hand it back; focus moves to the panel
            // only when some view held it.
            lastFocusedView = FocusManager.Instance.GetCurrentFocusView();

            if (lastFocusedView != null)
            {
                SearchLogger.Log("-----last focus[" + lastFocusedView.Name + "]");
                FocusManager.Instance.SetCurrentFocusView(bgView);

            }
        }

        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("-----e.Key.State : " + e.Key.State);
            SearchLogger.Log("-----e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            // Only key-down is handled; key-up and unlisted keys return false and are passed on.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        SearchLogger.Log("-----pageIndex : " + pageIndex);
                        // The last valid pageIndex is Count - 2; at either end the key returns
                        // false, so it is not consumed.
                        if (pageIndex < (startIndex.Count - 2))
                        {
                            pageIndex++;
                            UpdateScrollBar();
                        }
                        else
                        {
                            return false;
                        }
                        return true;
                    case "Up":
                        SearchLogger.Log("-----pageIndex : " + pageIndex);
                        if (pageIndex > 0)
                        {
                            pageIndex--;
                            UpdateScrollBar();
                        }
                        else
                        {
                            return false;
                        }
                        return true;
                    case "XF86Back":
                        HideTvInfo();
                        return true;
                }
            }

            return false;
        }

        private void UpdateScrollBar()
        {
            SearchLogger.Log("-----start");
            // The scroll bar is created on the first page turn, so a single-page view never shows
            // one.
            if (scrollBar == null)
            {
                scrollBar = new ScrollBar("C_ScrollBarV_01")
                {
                    Size2D = new Size2D(3, 930),
                    Position2D = new Position2D(955, 1),
                    MaxValue = 100,
                    CurrentValue = 0,
                    MinValue = 0,
                };
                bgView.Add(scrollBar);
                scrollBar.RaiseToTop();
            }
            // Maps the page to 0..100: with 3 pages (Count 4), pages 0, 1 and 2 give 0, 50 and
            // 100. The divisor Count - 2 is at least 1 here, because a page turn needs two or more
            // pages.
            scrollBar.SetCurrentValue((uint)(pageIndex * 100) / (uint)(startIndex.Count - 2));

            strContent.Text = Regex.Unescape(stringBuilder.ToString(startIndex[pageIndex], startIndex[pageIndex + 1] - startIndex[pageIndex]));

            pageContent.Text = "PAGE: " + (pageIndex + 1) + "/" + (startIndex.Count - 1);
            SearchLogger.Log("-----end");
        }
    }
}
