/*
 * Builds the landing-page banner: a full-width background image with a dim overlay, topped by
 * either a voice-hint panel or a promotion panel. The constructor fetches a hint list and sizes
 * the banner; then CreateBG builds the background and RenderView picks the panel, so RenderView
 * needs fitimagebox and dimLayout to exist already. The panel is VoiceHint only when UMD is
 * supported and at least one hint came back, and Promotion otherwise. When there is no banner
 * image URL, the dim overlay is hidden and the panel shows a built-in background instead, and
 * UpdateLayout makes that choice again on each layout pass.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    class VoiceHintBanner : ScrollItemLayout
    {
        private Layout fitimageLayout;
        private ImageBox fitimagebox;
        private Layout dimLayout;
        private VoiceHint voiceHint;
        private Promotion promotion;
        /// <summary>
        /// Filled by the voice-hint collection in the constructor; RenderView reads its Count, so
        /// it must be set before RenderView runs.
        /// </summary>
        private List<string> hintList = null;
        /// <summary>
        /// Comma-joined banner text built once in RenderView and returned by GetAllText.
        /// </summary>
        private string allText = "";

        public VoiceHintBanner() : base(LayoutTypes.LinearLayout)
        {
            SearchLogger.Log("");
            VoiceHintCollection.Instance.GetVoiceHintRandomlyWithCheckingCondition(out hintList);
            Name = "VoiceHintBanner";
            UnitSizeHeight = CommonDefine.LANDING_PAGE_BANNER_H;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            ScrollType = ScrollTypes.ScrollView;
            // CreateBG must come first, because RenderView reads fitimagebox.ResourceUrl and may
            // hide dimLayout.
            CreateBG();
            RenderView();
        }

        private void CreateBG()
        {
            SearchLogger.Log("-----start");
            fitimageLayout = new Layout(LayoutTypes.AbsoluteLayout)
            {
                Name = "fitimageLayout"
            };
            this.fitimageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.fitimageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.fitimageLayout.LayoutParam.Align = Aligns.Center;
            this.Add(this.fitimageLayout);

            fitimagebox = new ImageBox("C_ImageBox_01")
            {
                Name = "fitimagebox",
                UnitSizeWidth = CommonDefine.SCREEN_W,
                UnitSizeHeight = CommonDefine.LANDING_PAGE_BANNER_H,
                ScaleType = ImageBox.ScaleTypes.CenterCrop,
            };
            fitimagebox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            fitimagebox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            fitimageLayout.Add(fitimagebox);
            fitimagebox.ResourceReady += Fitimagebox_ResourceReady;
            ImageCachePluginWrapper imageCachePlugin = ImageCachePluginWrapper.Instance;
            string bannerImage = MultiBannerCollection.Instance.GetBannerImage();
            // The banner image path goes through the image cache; an empty result later selects
            // the default-background path.
            fitimagebox.ResourceUrl = imageCachePlugin.GetCachedImagePath(bannerImage);
            FunctionProvider.Instance.UpdateLayout(fitimageLayout);

            // A dim overlay that fills the banner and is centered on it; it is hidden whenever the
            // default background is used.
            dimLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "dimLayout",
                ThemeBackgroundColorChip = "CC_Dim50",
            };
            dimLayout.PositionUsesPivotPoint = true;
            dimLayout.ParentOrigin = ParentOrigin.Center;
            dimLayout.PivotPoint = PivotPoint.Center;
            dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.Add(dimLayout);
        }

        private void RenderView()
        {
            FunctionProvider.Instance.PerformanceCheck("VOICE_HINT_RENDER_VIEW_START");
            if (FunctionProvider.Instance.IsSupportUMD() && hintList.Count > 0)
            {
                voiceHint = new VoiceHint(hintList);
                this.Add(voiceHint);
                if (string.IsNullOrEmpty(fitimagebox.ResourceUrl))
                {
                    SearchLogger.Log("Use default background image.");
                    dimLayout.Hide();
                    voiceHint.BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
                }
                // allText starts with a comma, then the try-saying prompt and each hint, giving
                // ",<prompt>,hint1,hint2".
                allText += "," + TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
                foreach (var item in hintList)
                {
                    allText += "," + item;
                }
            }
            else
            {
                promotion = new Promotion();
                this.Add(promotion);
                if (string.IsNullOrEmpty(fitimagebox.ResourceUrl))
                {
                    SearchLogger.Log("Use default background image.");
                    dimLayout.Hide();
                    promotion.BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
                }
                // The promotion path adds a comma and a space before the promotion's own text.
                allText += ", " + promotion.GetAllText();
            }
            SearchLogger.Log("-----end");
            FunctionProvider.Instance.PerformanceCheck("VOICE_HINT_RENDER_VIEW_END");
        }

        public string GetAllText()
        {
            SearchLogger.Log("allText : " + allText);
            return allText;
        }

        /// <summary>
        /// The Disposed check makes repeat calls return early. Only explicit disposal releases the
        /// child views, each unparented before it is disposed; the base class is disposed in both
        /// cases.
        /// </summary>
        protected override void Dispose( DisposeTypes type )
        {
            if(Disposed)
            {
                return;
            }
            SearchLogger.Log("-----start");
            if(type == DisposeTypes.Explicit)
            {
                hintList.Clear();
                if(voiceHint != null)
                {
                    voiceHint.Unparent();
                    voiceHint.Dispose();
                }
                if(promotion != null)
                {
                    promotion.Unparent();
                    promotion.Dispose();
                }

                dimLayout.Unparent();
                dimLayout.Dispose();

                fitimagebox.Unparent();
                fitimagebox.Dispose();
                fitimageLayout.Unparent();
                fitimageLayout.Dispose();
            }
            base.Dispose( type );
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Shows the image box that raised the event once its image resource is ready.
        /// </summary>
        private void Fitimagebox_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            SearchLogger.Log("start");
            if (sender is ImageBox imagebox)
            {
                SearchLogger.Log("show imagebox");
                imagebox.Show();
            }
            SearchLogger.Log("end");
        }

        /// <summary>
        /// Repeats the background choice after the base layout pass. With no image URL the dim
        /// overlay is hidden and whichever panel exists gets its default background; a null
        /// voiceHint means RenderView built the promotion panel. Otherwise the dim overlay is shown
        /// again.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("StateMachine.EnterPointState.isSeroTV = " + StateMachine.EnterPointState.isSeroTV);
            base.UpdateLayout();
            if (string.IsNullOrEmpty(fitimagebox.ResourceUrl))
            {
                dimLayout.Hide();
                if (voiceHint == null)
                {
                    promotion.BackgroundImage = ResourceManager.GetSearchImgBannerNoHint();
                }
                else
                {
                    voiceHint.BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
                }
            }
            else
            {
                dimLayout.Show();
            }
            FunctionProvider.Instance.UpdateLayout(voiceHint);
        }
    }
}
