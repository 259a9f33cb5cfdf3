/*
 * Builds and runs the response panel of a voice capsule. The panel is a background layout holding
 * a response text box and, when the recommendation data has a non-empty "list", a row of hint
 * items in a flex container next to a domain icon and name. The constructor builds the view tree
 * under ViewManager's response base and renders the hints once; UpdateLayout fetches the
 * recommendations again, re-renders them and restores focus by position. Pressing Return on a
 * focused hint logs a KPI select event and passes the hint text to AppLauncher.SendVoiceCommand,
 * using a timer to wait until 2000 ms have passed since DataManager's last message time. Dispose
 * unhooks the timer and key handler before tearing down the views.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    internal class ResponseView
    {
        /// <summary>
        /// Text of the hint last chosen with Return, read later by the timer tick. It keeps its
        /// previous value when Return arrives with no hint item focused.
        /// </summary>
        private string clickHintText = "";
        private Layout parentView;
        private Layout bgArea;
        private Layout domainInfoArea;
        private Layout responseArea;
        private Layout textArea;

        private Layout hintArea;
        private TextBox responseText;
        /// <summary>
        /// Stays null until a non-empty list is rendered. SetFocus, UpdateLayout and ShowView treat
        /// null as "no hints shown".
        /// </summary>
        private HintItemView[] hintContent;
        private FlexContainer flexContainer;
        /// <summary>
        /// Last non-empty "list" array fetched. UpdateLayout keeps the old array when a fresh fetch
        /// has no entries.
        /// </summary>
        private JsonData hintList;
        /// <summary>
        /// Acts as a one-shot delay: the tick handler returns false, and the key handler sets
        /// Interval before each Start.
        /// </summary>
        private Timer hintClickTimer;

        //Domain
        private ImageBox domainIcon;
        private TextBox domainName;

        /// <summary>
        /// When false, Return is not treated as a hint click and falls through to the Up/Down
        /// checks, so the handler returns false for it.
        /// </summary>
        public bool isHandleHintClick = true;

        /// <summary>
        /// OnConstruction
        /// </summary>
        public ResponseView()
        {
            Logger.Log("");

            // 1500 ms is only the starting interval; FlexContainer_KeyEvent replaces it before
            // every start.
            hintClickTimer = new Timer(1500);
            hintClickTimer.Tick += HintClickTimer_Tick;

            parentView = ViewManager.Instance.responseBase;

            // Root of the whole panel; HideView and Show toggle only this layout, which also hides
            // or shows every child.
            bgArea = new Layout(LayoutTypes.LayoutLinearE)
            {
                UnitSizeHeight = 25,
                LayoutParam =
                {
                    Rearrange = RearrangeRules.Exchange,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.Sync,
                    Padding = { Left = 10, Right = 10},
                    Align = Aligns.BottomFit,
                    ItemGap = 0,
                },
                BackgroundImageSynchronosLoading = true
            };
            parentView.Add(bgArea);

            responseArea = new Layout(LayoutTypes.LayoutLinearE)
            {
                UnitSizeHeight = 20,
                LayoutParam =
                {
                    ItemGap = 0,
                    HeightResizePolicy = ResizePolicyTypes.Sync,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent
                }
            };
            bgArea.Add(responseArea);

            textArea = new Layout(LayoutTypes.LayoutLinearHorizontal)
            {
                UnitSizeHeight = 7,
                LayoutParam =
                {
                    ItemGap = 0,
                    HeightResizePolicy = ResizePolicyTypes.Sync,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent
                }
            };
            responseArea.Add(textArea);

            responseText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = "",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.Sync,
                },
                MultiLine = true,
                TextWeight = "QuavilorOneUI_400",
                PointSize = Constant.T36,
                TextColor = CommonDefine.getResponseColor(),
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center
            };
            textArea.Add(responseText);

            // Holds both the domain icon/name row and, when hints exist, the flex container of
            // hint items.
            hintArea = new Layout(LayoutTypes.LayoutLinearH | LayoutTypes.LayoutFlex)
            {
                UnitSizeHeight = 13,
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.Sync,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.BottomPosition
                }
            };
            responseArea.Add(hintArea);

            domainInfoArea = new Layout(LayoutTypes.LayoutLinearHorizontal)
            {
                UnitSize = new UnitSize(35, 7),
                LayoutParam =
                {
                    Align = Aligns.TopLeft,
                    ItemGap = 1,
                }
            };
            hintArea.Add(domainInfoArea);

            domainIcon = new ImageBox
            {
                UnitSize = new UnitSize(4, 4)
            };
            domainInfoArea.Add(domainIcon);
            domainName = new TextBox("C_TextBoxSingleLine_01")
            {
                TextWeight = "QuavilorOneUI_400",
                PointSize = Constant.T24,
                ThemeTextColorChip = "CC_Basic140",
                UnitSize = new UnitSize(29, 5),
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };
            domainInfoArea.Add(domainName);

            // The response text stays hidden until ShowView sets its size and shows it.
            responseText.Hide();

            try
            {
                // The flex container is created only for a non-empty list. If it is not created
                // here, RenderHintItem always returns early, so later UpdateLayout calls cannot
                // add hints.
                JsonData list = DataManager.Instance.GetRecommend();
                if (list != null && list.ContainsKey("list") && list["list"].Count > 0)
                {
                    hintList = list["list"];
                    flexContainer = new FlexContainer();
                    hintArea.Add(flexContainer);
                    flexContainer.WidthResizePolicy = ResizePolicyType.FillToParent;
                    flexContainer.HeightResizePolicy = ResizePolicyType.FillToParent;
                    flexContainer.FlexDirection = FlexContainer.FlexDirectionType.Row;
                    flexContainer.JustifyContent = FlexContainer.Justification.JustifyCenter;

                    // In no-screen mode no key handler is attached, so Return, Up and Down on the
                    // hints are not handled here.
                    if (!TVStatusGetter.Instance.IsNoScreenMode())
                    {
                        flexContainer.KeyEvent += FlexContainer_KeyEvent;
                    }

                    // The min and max widths are 30 and 40 in landscape and 15 and 18 otherwise.
                    // They go to SetParam together with the value 7; UpdateLayout uses the same
                    // pairs.
                    if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
                    {
                        RenderHintItem(hintList, 30, 40);
                    }
                    else
                    {
                        RenderHintItem(hintList, 15, 18);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }

            parentView.UpdateLayout();
        }

        private bool HintClickTimer_Tick(object source, Timer.TickEventArgs e)
        {
            AppLauncher.SendVoiceCommand(clickHintText);
            // Returning false stops the timer after this tick, so each start sends the command
            // once.
            return false;
        }

        /// <summary>
        /// Rebuilds the hint row: it hides, detaches and disposes the previous items, then creates
        /// one item per entry in jData, in order.
        /// </summary>
        private void RenderHintItem(JsonData jData, int min_width, int max_width)
        {
            if (flexContainer == null)
            {
                return;
            }

            if (hintContent != null)
            {
                foreach (HintItemView item in hintContent)
                {
                    Remove(item);
                }
            }

            try
            {
                if (jData.Count > 0)
                {
                    hintContent = new HintItemView[jData.Count];
                    for (int i = 0; i < jData.Count; i++)
                    {
                        Logger.Log("");

                        hintContent[i] = new HintItemView();
                        hintContent[i].SetParam(7, min_width, max_width);
                        hintContent[i].hintText.Text = jData[i].ToString();
                        hintContent[i].hintText.UpdateLayout();
                        // The text box's width after its own layout pass is passed to the item's
                        // UpdateLayout, so the item is sized from its text.
                        int width = hintContent[i].hintText.UnitSizeWidth;                        
                        hintContent[i].UpdateLayout(width);
                        // Every item gets a 3-unit margin above and below. All items except the
                        // last also get a 4-unit margin on the right, so gaps appear only between
                        // neighbours. For example, with three hints there are two 4-unit gaps.
                        if (i == jData.Count - 1)
                        {
                            hintContent[i].FlexMargin = new Vector4(0, DisplayMetrics.Instance.UnitToPixel(3), 0, DisplayMetrics.Instance.UnitToPixel(3));
                        }
                        else
                        {
                            hintContent[i].FlexMargin = new Vector4(0, DisplayMetrics.Instance.UnitToPixel(3), DisplayMetrics.Instance.UnitToPixel(4), DisplayMetrics.Instance.UnitToPixel(3));
                        }
                        flexContainer?.Add(hintContent[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        private bool FlexContainer_KeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled; key-up and other states return false.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("KeyPressedName:" + e.Key.KeyPressedName);

                // Any key-down restarts the current capsule view's exit timer, except for an
                // ExpandableBaseView that is expanded. The BaseView cast is tried only when the
                // ExpandableBaseView cast fails.
                ExpandableBaseView ExpandableBaseView = ViewManager.Instance.curCapsuleView as ExpandableBaseView;
                if (ExpandableBaseView != null)
                {
                    if (!ExpandableBaseView.Expanded)
                    {
                        ExpandableBaseView.exitTimer.Start();
                    }
                }
                else
                {
                    BaseView basView = ViewManager.Instance.curCapsuleView as BaseView;
                    if (basView != null)
                    {
                        basView.exitTimer.Start();
                    }
                }

                if (e.Key.KeyPressedName == "Return" && isHandleHintClick)
                {
                    HintItemView focusItem = FocusManager.Instance.GetCurrentFocusView() as HintItemView;
                    if (focusItem != null)
                    {
                        clickHintText = focusItem.hintText.Text;

                        // Linear scan for the focused item's position, which is sent as the KPI
                        // index. If no item matches, focusIndex ends equal to the array length.
                        int focusIndex = 0;
                        foreach (HintItemView item in hintContent)
                        {
                            if (item.IsEqual(focusItem))
                                break;

                            focusIndex++;
                        }
                        KPILogger.Instance.SendSelectEventAsync("voice_hint_view", DataManager.Instance.strKPISessionId, focusItem.hintText.Text, 0, focusIndex, null, null, null);
                    }

                    // A hint command is held back until 2000 ms after the last message. For
                    // example, if the last message came 500 ms ago, the interval becomes 1500 and
                    // the timer sends the text at the 2000 ms mark. At 2000 ms or later the text
                    // is sent at once, but only if it is non-empty.
                    var time = DateTime.Now - DataManager.Instance.lastMessageTime;
                    double timeSpanMs = time.TotalMilliseconds;

                    Logger.Log("lastMessageTime: " + DataManager.Instance.lastMessageTime.ToString());
                    Logger.Log("timeSpanMs: " + timeSpanMs.ToString());

                    if (timeSpanMs < 2000)
                    {
                        hintClickTimer.Interval = (uint)(2000 - timeSpanMs);
                        hintClickTimer.Start();
                    }
                    else if (clickHintText != null && clickHintText.Length > 0)
                    {
                        AppLauncher.SendVoiceCommand(clickHintText);
                    }
                    // Return is consumed even when no hint item had focus, and then the previously
                    // stored clickHintText is what the timer or direct send uses.
                    return true;
                }

                if (e.Key.KeyPressedName == "Up")
                {
                    // Up is forwarded to the current capsule view. Down is consumed without
                    // action, so focus cannot move downward out of the hint row.
                    ViewManager.Instance.curCapsuleView.HandleBtnFromResView(e.Key.KeyPressedName);
                    return true;
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SetReponseFocus
        /// </summary>
        public void SetFocus()
        {
            // Focuses the first hint. A non-null hintContent is only ever created from a list with
            // at least one entry, so index 0 exists.
            if (hintContent != null)
            {
                Logger.Log("");
                FocusManager.Instance.SetCurrentFocusView(hintContent[0]);
            }
        }

        /// <summary>
        /// UpdateLayout
        /// </summary>
        public void UpdateLayout()
        {
            Logger.Log("");
            // The focused position is recorded before the rebuild, because RenderHintItem disposes
            // the currently focused item.
            bool isFocused = false;
            int index = 0;
            if (hintContent != null)
            {
                foreach (HintItemView item in hintContent)
                {
                    if (item.HasFocus())
                    {
                        isFocused = true;
                        break;
                    }
                    index++;
                }
            }

            try
            {
                JsonData list = DataManager.Instance.GetRecommend();
                if (list != null && list.ContainsKey("list") && list["list"].Count > 0)
                {
                    hintList = list["list"];
                }

                if (hintList != null && hintList.Count > 0)
                {
                    if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape)
                    {
                        RenderHintItem(hintList, 30, 40);
                    }
                    else
                    {
                        RenderHintItem(hintList, 15, 18);
                    }

                    // Focus returns to the same position only if the new list is long enough. For
                    // example, with focus on index 2 and a new two-entry list, no item is focused.
                    if (isFocused && index < hintList.Count)
                    {
                        FocusManager.Instance.SetCurrentFocusView(hintContent[index]);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
            parentView.UpdateLayout();
            // With no hints, the response area is moved to the top position.
            if (hintContent == null)
            {
                responseArea.UnitPositionY = 0;
            }
        }

        /// <summary>
        /// ShowView
        /// </summary>
        /// <param name="response">response</param>
        public void ShowView(string response)
        {
            Logger.Log("");

            responseText.Text = response;

            domainIcon.ResourceUrl = DataManager.Instance.strDomainIcon;
            domainName.Text = DataManager.Instance.strDomainName;

            // With hints, the text gets 7 units so the hint row fits below it. Without hints, it
            // takes 13 units, is bottom-aligned, switches to begin alignment when it wraps to more
            // than one line, and uses a 5-unit item gap.
            if (hintContent != null)
            {
                textArea.UnitSizeHeight = 7;
                responseText.UnitSizeHeight = 7;

                bgArea.RaiseToTop();
                responseText.Show();
                responseText.RaiseToTop();
                responseArea.UpdateLayout();
            }
            else
            {
                Logger.Log("no hint");

                textArea.UnitSizeHeight = 13;
                responseText.UnitSizeHeight = 13;

                responseText.VerticalAlign = VerticalAlignment.Bottom;
                // LineCount is read after Text was assigned above; the alignment depends on that
                // order.
                if (responseText.LineCount > 1) responseText.HorizontalAlign = HorizontalAlignment.Begin;
                responseText.Show();
                responseText.RaiseToTop();
                responseArea.LayoutParam.ItemGap = 5;
                responseArea.UpdateLayout();

                responseArea.UnitPositionY = 0;
            }
        }

        /// <summary>
        /// Changes only the text, leaving sizes, alignment and visibility as ShowView set them.
        /// </summary>
        public void SetResponseText(string response)
        {
            Logger.Log("");
            responseText.Text = response;
        }

        /// <summary>
        /// Hides, detaches from any parent and disposes. The null assignment clears only the
        /// parameter; the caller's field still holds the disposed object.
        /// </summary>
        private void Remove(View view)
        {
            if (view != null)
            {
                view.Hide();
                view.GetParent()?.Remove(view);
                view.Dispose();
                view = null;
            }
        }
        /// <summary>
        /// Layout-typed arguments bind to this overload; text boxes, image boxes, hint items and
        /// the flex container use the View overload.
        /// </summary>
        private void Remove(Layout layout)
        {
            if (layout != null)
            {
                layout.Hide();
                layout.GetParent()?.Remove(layout);
                layout.Dispose();
                layout = null;
            }
        }

        /// <summary>
        /// HideView
        /// </summary>
        public void HideView()
        {
            // Stopping the timer also cancels a hint command still waiting for its delay.
            hintClickTimer?.Stop();
            bgArea?.Hide();
        }

        public void Show()
        {
            bgArea?.Show();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Logger.Log("");

            // The timer and the key handler are detached first, so no tick or key event can reach
            // the views disposed below.
            CommonFunctions.DisposeTimer(hintClickTimer, HintClickTimer_Tick);
            if (flexContainer != null)
            {
                flexContainer.KeyEvent -= FlexContainer_KeyEvent;
            }

            Remove(responseText);
            Remove(textArea);
            Remove(responseArea);

            Remove(domainName);
            Remove(domainIcon);
            Remove(domainInfoArea);

            Remove(hintArea);
            if (hintContent != null)
            {
                foreach (HintItemView item in hintContent)
                {
                    Remove(item);
                }
            }
            Remove(flexContainer);
            Remove(hintArea);
            
            Remove(bgArea);
        }
    }
}
