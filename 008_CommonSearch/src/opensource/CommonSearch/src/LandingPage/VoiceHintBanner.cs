/*
 * Builds two search landing-page banners from Tizen NUI layouts. VoiceHint shows a voice-guide
 * logo and "try saying" text, followed by up to three quoted spoken-command hints. Its
 * UpdateLayout override hides the second and third hints when their combined widths plus gaps
 * exceed the screen width. Promotion stacks a title and a message whose wording depends on the
 * TV's frame and ambient-screen support, and refreshes both on the language-change event. Each
 * class releases its child views in Dispose and swaps its background image when high contrast
 * changes, but only if an image is already set.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Accessibility;
using SearchTextResources;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Horizontal banner with two areas: the logo area holds the logo and "try saying" text, and
    /// the hint area holds the quoted hints.
    /// </summary>
    internal class VoiceHint : Layout
    {

        /// <summary>
        /// Layout units for the banner's top padding, the gap between its two areas, and the gap
        /// between hints. UpdateLayout drops both gaps to 2 on Sero TVs.
        /// </summary>
        private static readonly int TOP_PADDING = 2;

        private static readonly int ITEM_GAP = 8;

        private static readonly int HINT_TEXT_ITEM_GAP = 8;

        private Layout bixbyLogoArea;

        private Layout hintTextArea;

        private ImageBox bixbyLogo;

        private TextBox trySayingText;

        private TextBox hintText1;
        private TextBox hintText2;
        private TextBox hintText3;

        /// <summary>
        /// Upper bound for the hint fit checks in UpdateLayout. It is reset to
        /// CommonDefine.SCREEN_W on every call.
        /// </summary>
        private int MaxHintTextAreaWidth = 0;


        /// <summary>
        /// hintList must not be null, because Count is read. Only the first three entries are used,
        /// and null or empty ones are skipped, so a list of ["", "b"] yields a single hint "b" in
        /// the first slot.
        /// </summary>
        public VoiceHint(List<string> hintList) : base(LayoutTypes.Horizontal)
        {
            SearchLogger.Log($"");
            Name = "VoiceHint";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;

            LayoutParam.Align = Aligns.Center;
            LayoutParam.Padding.Top = TOP_PADDING;
            LayoutParam.ItemGap = ITEM_GAP;
            LayoutParam.ExpandWidthToUIArea = true;
            this.LayoutParam.Rearrange = RearrangeRules.Stretch;

            // Both areas use FillParentRatio widths and fit their height to content. ExpandItem
            // rearranges each area's children inside it.
            bixbyLogoArea = new Layout(LayoutTypes.Horizontal) { Name = "bixbyLogoArea", UnitSizeHeight = 8 };
            bixbyLogoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParentRatio;
            bixbyLogoArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToLayoutSize;
            bixbyLogoArea.LayoutParam.ItemGap = 2;
            bixbyLogoArea.LayoutParam.Align = Aligns.VerticalCenter;
            bixbyLogoArea.LayoutParam.Rearrange = RearrangeRules.ExpandItem;

            Add(bixbyLogoArea);
            bixbyLogo = new ImageBox("C_ImageBox_01") { Name = "bixbyLogo", UnitSizeWidth = 6, UnitSizeHeight = 6 };
            bixbyLogo.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToLayoutSize;
            bixbyLogo.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToLayoutSize;
            bixbyLogo.ScaleType = ImageBox.ScaleTypes.ResizeFit;
            bixbyLogo.UseOverlayColor = false;

            bixbyLogo.ResourceUrl = ResourceManager.SEARCH_VOICE_GUIDE;
            bixbyLogoArea.Add(bixbyLogo);


            // Relayout fires when the text resizes, such as after a language change. The handler
            // then re-lays out the logo area and the banner.
            trySayingText = new TrySayingTextBox("trySayingText", TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING);
            trySayingText.Relayout += TrySayingText_Relayout;
            bixbyLogoArea.Add(trySayingText);
            // The logo area is laid out once its children are added, so its size is known before
            // the hint area is built.
            FunctionProvider.Instance.UpdateLayout(bixbyLogoArea);

            hintTextArea = new Layout(LayoutTypes.Horizontal) { Name = "hintTextAare", UnitSizeHeight = 8 };
            hintTextArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParentRatio;
            hintTextArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToLayoutSize;
            hintTextArea.LayoutParam.ItemGap = HINT_TEXT_ITEM_GAP;
            hintTextArea.LayoutParam.Align = Aligns.VerticalCenter;
            hintTextArea.LayoutParam.Rearrange = RearrangeRules.ExpandItem;

            Add(hintTextArea);

            hintText1 = new HintTextBox("hintText1");
            hintText2 = new HintTextBox("hintText2");
            hintText3 = new HintTextBox("hintText3");

            if (hintList.Count > 0)
            {
                SearchLogger.Log("recommendtations[0] = " + hintList[0]);
                if (!string.IsNullOrEmpty(hintList[0]))
                {
                    // Each hint is wrapped in double quotes, so hint abc is shown as "abc". The
                    // quotes count toward the width that UpdateLayout compares.
                    hintText1.Text = "\"" + hintList[0] + "\"";
                    hintTextArea.Add(hintText1);
                }
                SearchLogger.Log("recommendtations[1] = " + (hintList.Count > 1 ? hintList[1] : null));
                // Later slots check Count first, so a one- or two-item list never indexes past its
                // end.
                if (hintList.Count > 1 && !string.IsNullOrEmpty(hintList[1]))
                {
                    hintText2.Text = "\"" + hintList[1] + "\"";
                    hintTextArea.Add(hintText2);
                    FunctionProvider.Instance.UpdateLayout(hintTextArea);
                }
                SearchLogger.Log("recommendtations[2] = " + (hintList.Count > 2 ? hintList[2] : null));
                if (hintList.Count > 2 && !string.IsNullOrEmpty(hintList[2]))
                {
                    hintText3.Text = "\"" + hintList[2] + "\"";
                    hintTextArea.Add(hintText3);
                    FunctionProvider.Instance.UpdateLayout(hintTextArea);
                }

                // Final layout pass for the hint area, which also runs when only the first hint
                // was added.
                FunctionProvider.Instance.UpdateLayout(hintTextArea);
            }
            FunctionProvider.Instance.UpdateLayout(this);
            SearchLogger.Log("UnitSizeWidth = " + UnitSizeWidth);

        }


        /// <summary>
        /// Lays out the logo area before the whole banner, so the banner's pass uses the logo
        /// area's updated size.
        /// </summary>
        private void TrySayingText_Relayout(object sender, EventArgs e)
        {
            SearchLogger.Log($"");
            FunctionProvider.Instance.UpdateLayout(bixbyLogoArea);
            FunctionProvider.Instance.UpdateLayout(this);
        }

        /// <summary>
        /// The Disposed check makes repeated calls return early. Child views are released only on
        /// an explicit dispose, and each is unparented before it is disposed.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);

                bixbyLogo.Unparent();
                bixbyLogo.Dispose();
                trySayingText.Unparent();
                trySayingText.Dispose();
                bixbyLogoArea.Unparent();
                bixbyLogoArea.Dispose();

                hintText1.Unparent();
                hintText1.Dispose();
                hintText2.Unparent();
                hintText2.Dispose();
                hintText3.Unparent();
                hintText3.Dispose();
                hintTextArea.Unparent();
                hintTextArea.Dispose();
            }
            base.Dispose(type);
        }


        /// <summary>
        /// Gaps are picked before the width checks so that the sums use the gap that will actually
        /// be applied.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("CommonDefine.SCREEN_W = " + CommonDefine.SCREEN_W);

            if (StateMachine.EnterPointState.isSeroTV)
            {
                LayoutParam.ItemGap = 2;
                hintTextArea.LayoutParam.ItemGap = 2;
            }
            else
            {
                LayoutParam.ItemGap = ITEM_GAP;
                hintTextArea.LayoutParam.ItemGap = HINT_TEXT_ITEM_GAP;
            }

            // Only the screen width bounds the hints. The logo area's width is not subtracted.
            MaxHintTextAreaWidth = CommonDefine.SCREEN_W;
            SearchLogger.Log("MaxHintTextAreaWidth = " + MaxHintTextAreaWidth);

            // With a gap of 8, a first hint 40 wide and a second 50 wide need 40 + 16 + 50 = 106.
            // The second hint is shown only if SCREEN_W is at least 106.
            if (hintText1.UnitSizeWidth + hintTextArea.LayoutParam.ItemGap * 2 + hintText2.UnitSizeWidth <= MaxHintTextAreaWidth)
            {
                hintText2.Show();
            }
            else
            {
                hintText2.Hide();
            }

            // The third-hint test adds four gaps and hint2's width whether or not hint2 was just
            // hidden. If hint2 is hidden, this sum already exceeds the one that failed, so hint3
            // is hidden too.
            if (hintText1.UnitSizeWidth + hintTextArea.LayoutParam.ItemGap * 4 + hintText2.UnitSizeWidth + hintText3.UnitSizeWidth <= MaxHintTextAreaWidth)
            {
                hintText3.Show();
            }
            else
            {
                hintText3.Hide();
            }
            base.UpdateLayout();
        }

        /// <summary>
        /// Reloads the "try saying" string from the text resources for the current language. The
        /// hints themselves are left unchanged.
        /// </summary>
        private void OnLanguageChangeCB(object para)
        {
            SearchLogger.Log($"");
            trySayingText.Text = TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;

        }

        /// <summary>
        /// The default banner image replaces the background only when a background image is already
        /// set, so banners without one stay without one.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            base.OnHighContrastChanged(sender, e);

            if (!string.IsNullOrEmpty(BackgroundImage))
            {
                BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
            }
        }

    }


    /// <summary>
    /// Vertical banner that stacks a fixed-size title over a message. It updates both texts on the
    /// language-change event it subscribes to in the constructor.
    /// </summary>
    internal class Promotion : Layout
    {

        private TextBox title;
        private TextBox message;
        private string allText;

        /// <summary>
        /// Sizes are in layout units. Title and message share the same width, and the message is
        /// taller to fit more lines.
        /// </summary>
        private readonly static int TITLE_H = 7;
        private readonly static int TITLE_W = 133;
        private readonly static int MESSAGE_H = 10;
        private readonly static int MESSAGE_W = 133;

        /// <summary>
        /// Sets itself to fill its parent and left-centres its content with no gap between the two
        /// text boxes.
        /// </summary>
        public Promotion() : base(LayoutTypes.Vertical)
        {
            SearchLogger.Log($"---start---");
            Name = "Promotion";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;

            LayoutParam.Align = Aligns.CenterLeft;
            LayoutParam.ItemGap = 0;

            // The custom color table is loaded before CreateText assigns the chip names used by
            // the title and message.
            ColorChipTable.Instance.UpdateColorChipTable(ResourceManager.SEARCH_CUSTOM_COLORTABLE);

            CreateText();
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);
            SearchLogger.Log($"---end---");
        }

        /// <summary>
        /// There is no Disposed or dispose-type check, so on every call the handler is removed and
        /// both text boxes are unparented and disposed before the base dispose runs.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SearchLogger.Log($"---start---");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);

            title.Unparent();
            title.Dispose();

            message.Unparent();
            message.Dispose();

            base.Dispose(type);
            SearchLogger.Log($"---end---");
        }

        /// <summary>
        /// Both boxes use the multi-line style and clip overflowing text rather than scrolling it.
        /// The title is centred vertically, while the message is top-aligned under it.
        /// </summary>
        private void CreateText()
        {
            SearchLogger.Log($"---start---");

            title = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "PromotionTitle",
                UnitSizeHeight = TITLE_H,
                UnitSizeWidth = TITLE_W,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = TextBox.OverflowOptions.Clip,
                PointSize = Constant.T36,
                TextWeight = "QuavilorOneUI_400",
                Text = TextResources.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT,
            };
            title.ThemeColor["TextColor"].ColorChip = "CC_Point380";
            Add(title);

            message = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "PromotionMessage",
                UnitSizeHeight = MESSAGE_H,
                UnitSizeWidth = MESSAGE_W,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = TextBox.OverflowOptions.Clip,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                Text = GetPromtionMeesage(),
            };
            message.ThemeColor["TextColor"].ColorChip = "CC_SearchPoint60";
            Add(message);
            SearchLogger.Log($"---end---");
        }
        /// <summary>
        /// Picks the artwork-and-decor message only when both frame TV and ambient screen are
        /// supported. Otherwise, or if either status query throws, it falls back to the general
        /// content message.
        /// </summary>
        private string GetPromtionMeesage()
        {
            SearchLogger.Log($"---start---");
            try
            {
                // Short-circuits, so the ambient-screen query runs only on frame-TV-capable sets.
                if (TVStatusGetter.Instance.IsFrameTVSupport() && TVStatusGetter.Instance.IsAmbientScreenSupport())
                {
                    return TextResources.Resources.TV_SID_SEARH_CBAUG_SEARCH_VIDEO_DECOR_ARTWORK_MSG;
                }
                else
                {
                    return TextResources.Resources.TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD;
                }
            }
            catch (Exception e)
            {
                SearchLogger.E("Exception : " + e.Message);
                return TextResources.Resources.TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD;
            }
        }
        /// <summary>
        /// Re-reads the title and re-runs the message choice, since both come from localized
        /// resources, then requests a layout because the new strings may differ in length.
        /// </summary>
        private void OnLanguageChangeCB(object para)
        {
            SearchLogger.Log($"---start---");
            title.Text = TextResources.Resources.TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT;
            message.Text = GetPromtionMeesage();
            FunctionProvider.Instance.UpdateLayout(this);
            SearchLogger.Log($"---end---");
        }
        /// <summary>
        /// The background image is swapped for the no-hint search banner image only if one is
        /// already set.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            base.OnHighContrastChanged(sender, e);

            if (!string.IsNullOrEmpty(BackgroundImage))
            {
                BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
            }
        }

        /// <summary>
        /// Joins the title and message with a comma and no space, for example "Title,Message".
        /// </summary>
        public string GetAllText()
        {
            return title.Text + ","+ message.Text;
        }

    }



}
