/*
 * Builds a panel whose background sits at a half-height position and can expand to a full
 * position, with a paged scroll area and edge shadows. Subclasses call AddBgLayout first, since
 * CreateBgView builds the expand animation on bgView and AddTopArea adds the header into it.
 * AddScrollView is optional, and every shadow step skips itself until it has run. SlideUp and
 * SlideDown switch the shared Expanded flag, the background opacities and the exit timer, while
 * curPage and pageCount decide which edge shadows show. The Up key either expands the collapsed
 * panel or, once expanded, pages through it along with Down.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using static Tizen.TV.Service.CNCapsule.CommonDefine;

namespace Tizen.TV.Service.CNCapsule
{
    internal class ExpandableBaseView : BaseView
    {
        protected Layout bgView;
        protected Layout halfBgImageView;
        protected Layout fullBgImageView;
        protected Layout upBtn;
        protected FluxAnimation bgViewAnimation;

        /// <summary>
        /// Target UnitPositionY of bgView when expanded; it is read when CreateBgView builds the
        /// animation and in the no-animation path of SlideUp, so it must be set before both.
        /// </summary>
        protected int bgFullY;
        protected int f;
        /// <summary>
        /// Collapsed Y positions for each orientation, both filled by CreateBgView so SlideDown can
        /// pick the one matching the current orientation after a rotation.
        /// </summary>
        protected int bgHalfLandscapeY;
        protected int bgHalfPortraitY;

        private Layout parentView;

        /// <summary>
        /// True between SlideUp and the next SlideDown or ShowView; shadows, key handling and
        /// IsExitProgram all branch on it.
        /// </summary>
        public bool Expanded = false;
        /// <summary>
        /// Cleared only by DisableExpand; when false, Up never expands the panel.
        /// </summary>
        public bool enableExpand { get; set; } = true;

        protected View scrollableView;
        /// <summary>
        /// Zero-based index into pageCount pages; reset to 0 on rotate and on expand, and kept in
        /// range by ScrollUp and ScrollDown.
        /// </summary>
        protected int curPage;
        protected int pageCount;
        protected int scrollStep;
        /// <summary>
        /// Side padding for the name row in landscape; 0 means the default of 45. It is read when
        /// the top area is built and on rotation, so a nonzero value must be set before
        /// CreateBgView to apply at creation.
        /// </summary>
        protected int cpInfoRightPad;
        protected Tizen.TV.NUI.ScrollBar scrollBar;
        protected Layout shadowUp, shadowDown;
        /// <summary>
        /// When true, SlideDown resets scrollableView to the top, so scrollableView must be
        /// assigned by then.
        /// </summary>
        protected bool isScrollable = true;
        protected Layout scrollBase, shadowBase, shadowFiller;
        protected CustomizedScrollView scrollView;
        protected Layout topArea;
        private Layout topAreaLeftPad, topBtnBase, cpNameBase;
        protected TextBox cpName;
        protected Layout cpLogo, contentArea, contentBg, contentBase;
        public ExpandableBaseView(Layout parentView)
        {
            Logger.Log("");
            this.parentView = parentView;
            cpInfoRightPad = 0;
        }

        /// <summary>
        /// Sizes both InitHalfBg and bgView to halfH; must run before CreateBgView, which animates
        /// bgView and nests the top area in it.
        /// </summary>
        protected virtual void AddBgLayout(int halfH)
        {
            ViewManager.Instance.InitHalfBg(halfH);

            bgView = new Layout(LayoutTypes.LINEAR)
            {
                UnitSizeHeight = halfH
            };
            bgView.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;
            bgView.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_UNIT;
            bgView.LayoutParam.Align = Aligns.TOP;
            bgView.LayoutParam.ItemGap = 0;
        }

        protected virtual void CreateBgView(int halfH)
        {
            Logger.Log("");
            f = halfH;
            // Each collapsed position is a screen dimension minus halfH, and the branch swaps
            // which dimension is used so each value stays tied to its orientation. For example,
            // with a 108-unit dimension and halfH 40, the position is 68.
            if (CommonDefine.UI.ORIENTATION == Orientation.LANDSCAPE)
            {
                bgHalfLandscapeY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - halfH;
                bgHalfPortraitY = CommonDefine.UI.SCREEN_WIDTH_UNIT - halfH;
            }
            else
            {
                bgHalfLandscapeY = CommonDefine.UI.SCREEN_WIDTH_UNIT - halfH;
                bgHalfPortraitY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - halfH;
            }

            fullBgImageView = ViewManager.Instance.fullBg;
            halfBgImageView = ViewManager.Instance.halfBg;

            // The full background starts invisible and beneath other views, so only the half
            // background shows until expansion.
            fullBgImageView.Opacity = 0;
            fullBgImageView.LowerToBottom();

            // One animation moves bgView up to bgFullY while crossfading the two backgrounds; it
            // is built once and replayed by each animated SlideUp.
            bgViewAnimation = new FluxAnimation(333);
            bgViewAnimation.AnimateTo(bgView, "UnitPositionY", bgFullY, CommonFunctions.animationFunction);
            bgViewAnimation.AnimateTo(halfBgImageView, "Opacity", 0f, CommonFunctions.animationFunction);
            bgViewAnimation.AnimateTo(fullBgImageView, "Opacity", 1f, CommonFunctions.animationFunction);

            // Shadows are refreshed only when the slide ends, so they do not appear while the
            // panel is still moving.
            bgViewAnimation.Finished += BgViewAnimationFinished;

            AddTopArea();
        }

        /// <summary>
        /// Builds the header row inside bgView: a right-aligned up-arrow base and the name row,
        /// added in that order under a REVERSE rearrange rule.
        /// </summary>
        private void AddTopArea()
        {
            topArea = new Layout(LayoutTypes.LINEAR);
            topArea.LayoutParam.Rearrange = RearrangeRules.REVERSE;
            topArea.UnitSizeHeight = 15;
            topArea.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_UNIT;
            topArea.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;
            topArea.LayoutParam.ItemGap = 0;

            wm.AddView(bgView, topArea);

            topBtnBase = new Layout(LayoutTypes.LINEAR)
            {
                UnitSizeHeight = 8
            };
            topBtnBase.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_UNIT;
            topBtnBase.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;
            topBtnBase.LayoutParam.Align = Aligns.RIGHT;

            wm.AddView(topArea, topBtnBase);

            upBtn = new Layout(LayoutTypes.LINEAR)
            {
                UnitSizeWidth = 4,
                UnitSizeHeight = 4,
                BackgroundImage = ResourceManager.ICON_ARROW_FULLQUE,
                Focusable = false
            };

            wm.AddView(topBtnBase, upBtn);

            cpNameBase = new Layout(LayoutTypes.LINEAR);
            cpNameBase.UnitSizeHeight = 7;
            cpNameBase.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_UNIT;
            cpNameBase.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;
            cpNameBase.LayoutParam.Align = Aligns.LEFT;
            cpNameBase.LayoutParam.ItemGap = 0;

            // Landscape uses cpInfoRightPad on both sides when it is nonzero and 45 otherwise;
            // portrait always uses 10. OnRotate repeats this rule.
            if (CommonDefine.UI.ORIENTATION == Orientation.LANDSCAPE)
            {
                cpNameBase.LayoutParam.Padding.Left = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
                cpNameBase.LayoutParam.Padding.Right = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
            }
            else
            {
                cpNameBase.LayoutParam.Padding.Left = 10;
                cpNameBase.LayoutParam.Padding.Right = 10;
            }

            wm.AddView(topArea, cpNameBase);

            cpName = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(149, 5)
            };
            cpName.MultiLine = false;
            cpName.PointSize = Constant.T24;
            cpName.TextWeight = "QuavilorOneUI_400";
            cpName.TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f);
            cpName.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_UNIT;
            cpName.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;
            cpName.VerticalAlign = VerticalAlignment.Center;
            cpName.HorizontalAlign = HorizontalAlignment.End;

            wm.AddView(cpNameBase, cpName);

            topArea.UpdateLayout();
        }

        /// <summary>
        /// Creates an absolute container holding the scroll view and, added after it, a shadow
        /// layer covering the same area. The filler takes the leftover height so the up shadow
        /// stays at the top and the down shadow at the bottom. The content view goes into the
        /// scroll view last.
        /// </summary>
        protected void AddScrollView(Layout parent, Layout scrollingView, int scrollHeight)
        {
            scrollBase = new Layout(LayoutTypes.ABSOLUTE)
            {
                UnitSizeHeight = scrollHeight
            };
            scrollBase.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_UNIT;
            scrollBase.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;

            wm.AddView(parent, scrollBase);

            scrollView = new CustomizedScrollView()
            {
            };
            scrollView.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_FILL;
            scrollView.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;

            wm.AddView(scrollBase, scrollView);

            shadowBase = new Layout(LayoutTypes.LINEAR);
            shadowBase.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_FILL;
            shadowBase.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;

            wm.AddView(scrollBase, shadowBase);

            shadowUp = new Layout(LayoutTypes.LINEAR)
            {
                BackgroundImage = ResourceManager.SHADOW_UP,
                UnitSizeHeight = 4
            };
            shadowUp.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_SELF;
            shadowUp.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;
            shadowUp.LayoutParam.Align = Aligns.TOP;

            wm.AddView(shadowBase, shadowUp);

            shadowFiller = new Layout(LayoutTypes.LINEAR);
            shadowFiller.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_MORE;
            shadowFiller.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;

            wm.AddView(shadowBase, shadowFiller);

            shadowDown = new Layout(LayoutTypes.LINEAR)
            {
                BackgroundImage = ResourceManager.SHADOW_DOWN,
                UnitSizeHeight = 4
            };
            shadowDown.LayoutParam.HeightResizePolicy = CommonDefine.H_ALL_SELF;
            shadowDown.LayoutParam.WidthResizePolicy = CommonDefine.W_ALL_FILL;
            shadowDown.LayoutParam.Align = Aligns.BOTTOM;

            wm.AddView(shadowBase, shadowDown);

            wm.AddView(scrollView, scrollingView);
        }

        /// <summary>
        /// Returns paging to the first page, reapplies the orientation padding to the name row and
        /// refreshes the shadows for the new state.
        /// </summary>
        protected void OnRotate()
        {
            curPage = 0;
            if (CommonDefine.UI.ORIENTATION == Orientation.LANDSCAPE)
            {
                cpNameBase.LayoutParam.Padding.Left = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
                cpNameBase.LayoutParam.Padding.Right = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
            }
            else
            {
                cpNameBase.LayoutParam.Padding.Left = 10;
                cpNameBase.LayoutParam.Padding.Right = 10;
            }
            cpNameBase.UpdateLayout();

            ShadowControl();
        }

        /// <summary>
        /// Returns early until AddScrollView has created the shadows. Both are hidden first; only
        /// when expanded does the up shadow show away from the first page and the down shadow away
        /// from the last. With pageCount 3, page 0 shows only down, page 1 both and page 2 only up;
        /// with one page neither shows.
        /// </summary>
        private void ShadowControl()
        {
            if (shadowUp == null || shadowDown == null)
            {
                return;
            }

            shadowUp.Hide();
            shadowDown.Hide();

            if (!Expanded)
            {
                return;
            }
            if (curPage != 0)
            {
                shadowUp.Show();
            }
            else
            {
                shadowUp.Hide();
            }
            if (curPage != pageCount - 1)
            {
                shadowDown.Show();
            }
            else
            {
                shadowDown.Hide();
            }

            shadowBase.UpdateLayout();
        }
        /// <summary>
        /// Changes only curPage and the shadows and returns whether the page moved; it stops at
        /// page 0.
        /// </summary>
        protected bool ScrollUp()
        {
            if (curPage != 0)
            {
                curPage--;
                ShadowControl();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false on the last page, which KeyEventHandlerForFull uses to move focus
        /// elsewhere.
        /// </summary>
        protected bool ScrollDown()
        {
            if (curPage + 1 < pageCount)
            {
                curPage++;
                ShadowControl();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets Expanded and page 0 before any shadow refresh, so the first-page expanded shadows
        /// are chosen. The exit timer stays stopped while the panel is expanded.
        /// </summary>
        protected virtual void SlideUp(bool isUseAni = true)
        {
            Logger.Log("");
            Expanded = true;
            curPage = 0;

            exitTimer.Stop();
            upBtn.Hide();
            fullBgImageView.Show();
            if (isUseAni)
            {
                bgViewAnimation.Play();
            }
            else
            {
                // Without animation the end state is set directly and the shadows are refreshed
                // here, because the Finished handler will not run.
                bgView.UnitPositionY = bgFullY;
                fullBgImageView.Opacity = 1;
                halfBgImageView.Opacity = 0;
                ShadowControl();
            }
        }

        protected virtual void BgViewAnimationFinished(object sender, EventArgs e)
        {
            ShadowControl();
            Logger.Log("");
        }
        /// <summary>
        /// True only after CreateBgView has built the animation and while it is stopped; after
        /// Dispose it returns false.
        /// </summary>
        public bool IsBgViewAnimationFinished()
        {
            if (bgViewAnimation != null && Animation.States.Stopped == bgViewAnimation.State)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Collapses at once, with no animation. Expanded is cleared first so ShadowControl hides
        /// both shadows; the content scrolls back to the top, bgView returns to the collapsed Y for
        /// the current orientation and the exit timer restarts.
        /// </summary>
        public virtual void SlideDown()
        {
            Logger.Log("");
            Expanded = false;
            if (isScrollable)
            {
                scrollableView.PositionY = 0;
                ShadowControl();
            }
            if (CommonDefine.UI.ORIENTATION == Orientation.LANDSCAPE)
            {
                bgView.UnitPositionY = bgHalfLandscapeY;
            }
            else
            {
                bgView.UnitPositionY = bgHalfPortraitY;
            }
            bgView.UpdateLayout();

            exitTimer.Start();
            fullBgImageView.Opacity = 0;
            halfBgImageView.Opacity = 1;
            upBtn.Show();

            topArea.UpdateLayout();
        }

        /// <summary>
        /// Each show starts collapsed. Shadows are refreshed only for scrollable panels, and bgView
        /// may still be null if no background was built.
        /// </summary>
        public override void ShowView()
        {
            Logger.Log("");
            Expanded = false;
            if (isScrollable)
            {
                ShadowControl();
            }
            bgView?.Show();

            base.ShowView();
        }

        /// <summary>
        /// Needs upBtn, so it can only be called after CreateBgView.
        /// </summary>
        public void DisableExpand()
        {
            Logger.Log("");
            enableExpand = false;
            upBtn.Hide();
        }

        /// <summary>
        /// Raises the exit event and returns true only while collapsed; when expanded it does
        /// nothing and returns false.
        /// </summary>
        public bool IsExitProgram()
        {
            if (!Expanded)
            {
                EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only for Up while collapsed with expansion enabled. When already expanded
        /// with more than one page, it moves focus to the scroll view for paging and still returns
        /// false.
        /// </summary>
        public bool IsExpandOnKeyPressed(string keyPressedName)
        {
            if (keyPressedName != "Up")
            {
                return false;
            }

            if (!enableExpand)
            {
                return false;
            }

            if (Expanded)
            {
                if (pageCount > 1)
                {
                    FocusManager.Instance.SetCurrentFocusView(scrollView);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles key-down only. Up is always consumed, even on the first page, and Down on the
        /// last page moves focus to responseView. Other keys and key-up events return false.
        /// </summary>
        protected bool KeyEventHandlerForFull(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        ScrollUp();
                        return true;
                    case "Down":
                        if (!ScrollDown())
                        {
                            responseView?.SetFocus();
                        }
                        return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Both backgrounds go fully transparent. ShowView does not restore them; only SlideUp or
        /// SlideDown sets them again.
        /// </summary>
        public override void HideView()
        {
            Logger.Log("");
            bgView?.Hide();
            if (fullBgImageView != null && halfBgImageView != null)
            {
                fullBgImageView.Opacity = 0;
                halfBgImageView.Opacity = 0;
            }
            base.HideView();
        }

        /// <summary>
        /// The Finished handler is detached before disposal and the field is nulled, so
        /// IsBgViewAnimationFinished returns false afterwards.
        /// </summary>
        public override void Dispose()
        {
            Logger.Log("");
            if (bgViewAnimation != null)
            {
                bgViewAnimation.Stop();
                bgViewAnimation.Finished -= BgViewAnimationFinished;
                bgViewAnimation.Dispose();
                bgViewAnimation = null;
            }

            base.Dispose();
        }
    }
}
