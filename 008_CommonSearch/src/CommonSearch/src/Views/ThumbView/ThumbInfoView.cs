using System;
using System.Collections.Generic;
using System.Web;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using BaseComponent = Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonSearch
{
    class ThumbInfoView
    {
        public static readonly ThumbInfoView Instance = new ThumbInfoView();
        private List<ImageBox> divider = new List<ImageBox>();
        private int logocnt = 0;
        private Layout infoBgLayout = null, basicInfoBgLayout = null, cpLogoListBgLayout = null, imdbBgLayout = null;
        private TextBox moreCountText = null, channelNumText = null, priceText = null, discountText = null;
        private ImageBox discountIcon = null;
        private List<TextBox> addtionalInfoText = new List<TextBox>();
        private TextBox imdbRatingScore = null;
        private ImageBox imdbLogo = null;
        private List<ImageBox> cpLogos = new List<ImageBox>();
        private TextBox titleText = null;
        private ImageBox hdr10Icon = null;
        private bool needdivider = false;

        public ThumbInfoView()
        {
            CreateInfoView();
        }

        public void ShowInfoView(Layout layout)
        {
            SearchLogger.Log($"----- START SHOW ME [{layout.Name}]-----");
            if (titleText != null)
            {
                layout.Add(titleText);
            }
            if (infoBgLayout != null)
            {
                layout.Add(infoBgLayout);
            }

            if (basicInfoBgLayout != null)
            {
                basicInfoBgLayout.Show();
            }
            FunctionProvider.Instance.UpdateLayout(layout);
            SearchLogger.Log($"----- END SHOW ME [{layout.Name}]-----");
        }
        /// <summary>
        /// 应用
        /// </summary>
        public void UpdateAppInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateAddtionText(model, true);
            FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }

        public void UpdateYoutubeInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            if (!string.IsNullOrEmpty(model.logoIcon[0]) && cpLogos[0] != null)
            {
                cpLogos[0].ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(ThumbInfoView_ResourceReady);
                cpLogos[0].ResourceReady += new EventHandler<ImageBox.ResourceReadyEventArgs>(ThumbInfoView_ResourceReady);
                cpLogos[0].ResourceUrl = model.logoIcon[0];
                cpLogos[0].Show();
                logocnt++;
            }

            if (cpLogoListBgLayout != null && logocnt > 0)
            {
                cpLogoListBgLayout.Show();
                FunctionProvider.Instance.UpdateLayout(cpLogoListBgLayout);
            }
            UpdateAddtionText(model);
            FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }

        public void UpdateVodLiveShowInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateMultiCpLogo(model);

            if (channelNumText != null && !string.IsNullOrEmpty(model.channeNo))
            {
                channelNumText.Text = model.channeNo;
                channelNumText.Show();
                needdivider = true;
            }

            if (priceText != null && !string.IsNullOrEmpty(model.price))
            {
                if (divider[0] != null && needdivider)
                {
                    divider[0].Show();
                }
                priceText.Text = model.price;
                priceText.Show();
                needdivider = true;
            }

            UpdateAddtionText(model);

            if (hdr10Icon != null && !string.IsNullOrEmpty(model.hdr10Url))
            {
                if (divider[5] != null && needdivider)
                {
                    divider[5].Show();
                }
                hdr10Icon.ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(Hdr10Icon_ResourceReady);
                hdr10Icon.ResourceReady += new EventHandler<ImageBox.ResourceReadyEventArgs>(Hdr10Icon_ResourceReady);
                hdr10Icon.ResourceUrl = model.hdr10Url;
                hdr10Icon.Show();
                needdivider = true;
            }

            if (imdbBgLayout != null && !string.IsNullOrEmpty(model.imdbUrl) && !string.IsNullOrEmpty(model.imdbScore))
            {
                if (divider[6] != null && needdivider)
                {
                    divider[6].Show();
                }
                imdbLogo.ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(ImdbLogo_ResourceReady);
                imdbLogo.ResourceReady += new EventHandler<ImageBox.ResourceReadyEventArgs>(ImdbLogo_ResourceReady);
                imdbLogo.ResourceUrl = model.imdbUrl;
                imdbRatingScore.Text = model.imdbScore;
                imdbBgLayout.Show();
                FunctionProvider.Instance.UpdateLayout(imdbBgLayout);
            }
            FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }

        private void ImdbLogo_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            ImageBox imageBox = sender as ImageBox;
            if (imageBox != null)
            {
                imageBox.ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(ImdbLogo_ResourceReady);
                SearchLogger.Log($"----- [{imageBox.Name}]load STATUS=====[{imageBox.LoadingStatus}], ResourceUrl=[{imageBox.ResourceUrl}]");
                if (imageBox.LoadingStatus == ImageBox.LoadingStatusTypes.Failed)
                {
                    divider[6].Hide();
                    imdbBgLayout.Hide();
                    FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
                }
            }
        }

        private void Hdr10Icon_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            ImageBox imageBox = sender as ImageBox;
            if (imageBox != null)
            {
                imageBox.ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(Hdr10Icon_ResourceReady);
                SearchLogger.Log($"----- [{imageBox.Name}]load STATUS=====[{imageBox.LoadingStatus}], ResourceUrl=[{imageBox.ResourceUrl}]");
                if (imageBox.LoadingStatus == ImageBox.LoadingStatusTypes.Failed)
                {
                    divider[5].Hide();
                    hdr10Icon.Hide();
                    FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
                }
            }
        }

        private void UpdateMultiCpLogo(BaseModel model)
        {
            int cplogoW = 0;
            for (int i = 0; i < 3; i++)
            {
                if (model != null && model.logoIcon.Length > i && !string.IsNullOrEmpty(model.logoIcon[i]) && cpLogos.Count > i && cpLogos[i] != null)
                {
                    cpLogos[i].ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(ThumbInfoView_ResourceReady);
                    cpLogos[i].ResourceReady += new EventHandler<ImageBox.ResourceReadyEventArgs>(ThumbInfoView_ResourceReady);
                    cpLogos[i].ResourceUrl = model.logoIcon[i];
                    cpLogos[i].Show();
                    cplogoW += CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H + 1;
                    logocnt++;
                }
            }

            if (moreCountText != null && model != null && !string.IsNullOrEmpty(model.morecount))
            {
                moreCountText.Text = model.morecount;
                moreCountText.Show();
                cplogoW += moreCountText.UnitSizeWidth;
            }

            if (cpLogoListBgLayout != null && logocnt > 0)
            {
                cpLogoListBgLayout.UnitSizeWidth = cplogoW;
                cpLogoListBgLayout.Show();
                FunctionProvider.Instance.UpdateLayout(cpLogoListBgLayout);
            }
        }

        private void UpdateAddtionText(BaseModel model, bool isapps = false)
        {
            for (int i = 0; i < 4; i++)
            {
                if (!string.IsNullOrEmpty(model.addtext[i]) && addtionalInfoText[i] != null)
                {
                    if (divider[i + 1] != null && needdivider)
                    {
                        divider[i + 1].Show();
                    }
                    addtionalInfoText[i].Text = model.addtext[i];
                    addtionalInfoText[i].Show();
                    needdivider = true;
                }
            }

            if (!string.IsNullOrEmpty(model.addtext[2]) && addtionalInfoText[2] != null)
            {
                if (isapps)
                {
                    addtionalInfoText[2].ThemeTextColorChip = "CC_Point3100";
                    addtionalInfoText[2].EnableMarkup = true;
                }
                else
                {
                    addtionalInfoText[2].ThemeTextColorChip = "CC_Basic170";
                }
            }
        }

        public void UpdateTitle(string text)
        {
            ViewAnimation.Instance.InfoAnimationPlay(titleText, infoBgLayout);
            HideElement();
            if (titleText != null)
            {
                titleText.Text = HttpUtility.HtmlDecode(text);
            }
        }

        public void HideInfoView()
        {
            SearchLogger.Log("----- START HIDE ME -----");
            HideElement();
            if (infoBgLayout != null)
            {
                infoBgLayout.Unparent();
            }
            if (titleText != null)
            {
                titleText.Text = "";
                titleText.Unparent();
            }
            SearchLogger.Log("----- END HIDE ME -----");
        }

        private void ThumbInfoView_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
        {
            ImageBox imageBox = sender as ImageBox;
            if (imageBox != null)
            {
                imageBox.ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(ThumbInfoView_ResourceReady);
                SearchLogger.Log($"----- [{imageBox.Name}]load STATUS=====[{imageBox.LoadingStatus}], ResourceUrl=[{imageBox.ResourceUrl}]");
                if (imageBox.LoadingStatus == ImageBox.LoadingStatusTypes.Failed)
                {
                    if (imageBox.ResourceUrl.Contains("tvp"))
                    {
                        imageBox.ResourceUrl = ResourceManager.ICON_SEARCH_TVPLUS_DEFAULT_LOGO;
                    }
                    else if (imageBox.ResourceUrl.Contains("round"))
                    {
                        imageBox.ResourceUrl = ResourceManager.ICON_SEARCH_CH_DEFAULT_LOGO;
                    }
                    else
                    {
                        imageBox.ResourceUrl = ResourceManager.ICON_SEARCH_APP_DEFAULT_LOGO;
                    }
                }
            }
        }

        private void AddDivider(int index)
        {
            if (divider != null && divider.Count > index && divider[index] != null)
            {
                basicInfoBgLayout.Add(divider[index]);
            }
        }


        public void DestroyInfoView()
        {
            SearchLogger.I("----- START KILL ME -----");
            ViewAnimation.Instance.InfoAnimationDestroy();
            if (imdbLogo != null)
            {
                imdbLogo.ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(ImdbLogo_ResourceReady);
                imdbLogo.Unparent();
                imdbLogo.Dispose();
                imdbLogo = null;
            }
            if (imdbRatingScore != null)
            {
                imdbRatingScore.Unparent();
                imdbRatingScore.Dispose();
                imdbRatingScore = null;
            }
            if (discountIcon != null)
            {
                discountIcon.Unparent();
                discountIcon.Dispose();
                discountIcon = null;
            }
            if (discountText != null)
            {
                discountText.Unparent();
                discountText.Dispose();
                discountText = null;
            }
            if (priceText != null)
            {
                priceText.Unparent();
                priceText.Dispose();
                priceText = null;
            }
            if (channelNumText != null)
            {
                channelNumText.Unparent();
                channelNumText.Dispose();
                channelNumText = null;
            }
            if (moreCountText != null)
            {
                moreCountText.Unparent();
                moreCountText.Dispose();
                moreCountText = null;
            }
            if (cpLogos.Count > 0)
            {
                for (int i = 0; i < cpLogos.Count; i++)
                {
                    cpLogos[i].ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(ThumbInfoView_ResourceReady);
                    cpLogos[i].Unparent();
                    cpLogos[i].Dispose();
                    cpLogos[i] = null;
                }
                cpLogos.Clear();
            }
            if (hdr10Icon != null)
            {
                hdr10Icon.ResourceReady -= new EventHandler<ImageBox.ResourceReadyEventArgs>(Hdr10Icon_ResourceReady);
                hdr10Icon.Unparent();
                hdr10Icon.Dispose();
                hdr10Icon = null;
            }
            if (imdbBgLayout != null)
            {
                imdbBgLayout.Unparent();
                imdbBgLayout.Dispose();
                imdbBgLayout = null;
            }
            if (cpLogoListBgLayout != null)
            {
                cpLogoListBgLayout.Unparent();
                cpLogoListBgLayout.Dispose();
                cpLogoListBgLayout = null;
            }
            if (divider != null && divider.Count > 0)
            {
                for (int i = 0; i < divider.Count; i++)
                {
                    divider[i].Unparent();
                    divider[i].Dispose();
                    divider[i] = null;
                }
                divider.Clear();
            }
            if (addtionalInfoText != null && addtionalInfoText.Count > 0)
            {
                for (int i = 0; i < addtionalInfoText.Count; i++)
                {
                    addtionalInfoText[i].Unparent();
                    addtionalInfoText[i].Dispose();
                    addtionalInfoText[i] = null;
                }
                addtionalInfoText.Clear();
            }
            if (basicInfoBgLayout != null)
            {
                basicInfoBgLayout.Unparent();
                basicInfoBgLayout.Dispose();
                basicInfoBgLayout = null;
            }
            if (infoBgLayout != null)
            {
                infoBgLayout.Unparent();
                infoBgLayout.Dispose();
                infoBgLayout = null;
            }
            if (titleText != null)
            {
                titleText.Unparent();
                titleText.Dispose();
                titleText = null;
            }
            SearchLogger.I("----- END KILL ME -----");
        }
        public void CreateInfoView()
        {
            SearchLogger.I("----- START DRAW ME -----");
            if (titleText == null)
            {
                titleText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "titleText",
                    UnitSizeWidth = 176,
                    UnitSizeHeight = CommonDefine.RESULT_INFO_UNIT_H,
                    MinimumUnitSize = new UnitSize(115, CommonDefine.RESULT_INFO_UNIT_H),
                    MaximumUnitSize = new UnitSize(176, CommonDefine.RESULT_INFO_UNIT_H),
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T44,
                    TextWeight = "QuavilorOneUI_600",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = TextBox.OverflowOptions.Expand,
                };
            }

            if (infoBgLayout == null)
            {
                infoBgLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "infoBgLayout",
                    UnitSizeHeight = CommonDefine.RESULT_INFO_UNIT_H,
                    Focusable = false,
                };
                infoBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                infoBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedSize;
                infoBgLayout.LayoutParam.Align = Aligns.VerticalCenter;
                infoBgLayout.LayoutParam.ItemGap = 3;
                infoBgLayout.LayoutParam.Rearrange = RearrangeRules.LeftToRight;
            }

            if (cpLogoListBgLayout == null)
            {
                cpLogoListBgLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "cpLogoListBgLayout",
                    UnitSizeWidth = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H + 1,// + 1 是因為每個Logo之間相隔1 Unit
                    Focusable = false,
                };
                cpLogoListBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
                cpLogoListBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                cpLogoListBgLayout.LayoutParam.Align = Aligns.VerticalCenter;
                cpLogoListBgLayout.LayoutParam.ItemGap = 1;
                cpLogoListBgLayout.LayoutParam.Rearrange = RearrangeRules.LeftToRight;
                cpLogoListBgLayout.Hide();
                infoBgLayout.Add(cpLogoListBgLayout);
            }

            if (cpLogos.Count == 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    ImageBox imageBox = new ImageBox("C_ImageBox_01")
                    {
                        Name = "cpLogos_" + i,
                        UnitSizeWidth = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H,
                        UnitSizeHeight = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H,
                        UseOverlayColor = false,
                        RoundCornerEnabled = true,
                        UnitCornerRadiusSizeType = (int)UnitCornerRadiusSizeTypes.Size20,
                    };
                    cpLogos.Add(imageBox);
                    cpLogoListBgLayout.Add(cpLogos[i]);
                    cpLogos[i].Hide();
                }
            }

            if (moreCountText == null)
            {
                moreCountText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "moreCountText",
                    UnitSizeWidth = 3,
                    UnitSizeHeight = 4,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T20,
                    TextWeight = "QuavilorOneUI_500",
                    ThemeTextColorChip = "CC_Basic170",
                    OverflowOption = TextBox.OverflowOptions.Ellipsis,
                };
                cpLogoListBgLayout.Add(moreCountText);
                moreCountText.Hide();
            }

            if (basicInfoBgLayout == null)
            {
                basicInfoBgLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "basicInfoBgLayout",
                    Focusable = false,
                };
                basicInfoBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                basicInfoBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                basicInfoBgLayout.LayoutParam.Align = Aligns.VerticalCenter;
                basicInfoBgLayout.LayoutParam.ItemGap = 0;
                basicInfoBgLayout.LayoutParam.Rearrange = RearrangeRules.LeftToRight;
                infoBgLayout.Add(basicInfoBgLayout);
            }

            if (channelNumText == null)
            {
                channelNumText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "channelNumText",
                    UnitSizeWidth = 1,
                    UnitSizeHeight = 4,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T20,
                    TextWeight = "QuavilorOneUI_700",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = TextBox.OverflowOptions.Ellipsis,
                };
                basicInfoBgLayout.Add(channelNumText);
                channelNumText.Hide();
            }

            if (divider.Count == 0)
            {
                for (int i = 0; i < 7; i++)
                {
                    ImageBox imageBox = new ImageBox("C_ImageBox_01")
                    {
                        Name = "divider_" + i,
                        UnitSizeWidth = 4,
                        UnitSizeHeight = 4,
                        ResourceUrl = ResourceManager.ICON_SEARCH_DIVIDER,
                        UseOverlayColor = false,
                    };
                    divider.Add(imageBox);
                    divider[i].Hide();
                }
            }
            if (priceText == null)
            {
                priceText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "priceText",
                    UnitSizeWidth = 1,
                    UnitSizeHeight = 5,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T20,
                    TextWeight = "QuavilorOneUI_700",
                    ThemeTextColorChip = "CC_Point190",
                    OverflowOption = TextBox.OverflowOptions.Ellipsis,
                };
                AddDivider(0);
                basicInfoBgLayout.Add(priceText);
                priceText.Hide();
            }
            if (discountText == null)
            {
                discountText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "discountText",
                    UnitSizeWidth = 1,
                    UnitSizeHeight = 4,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T20,
                    TextWeight = "QuavilorOneUI_600",
                    ThemeTextColorChip = "CC_Point590",
                    OverflowOption = TextBox.OverflowOptions.Ellipsis,
                    UnitPadding = new Extents(1, 1, 0, 0),
                };
                basicInfoBgLayout.Add(discountText);
                discountText.Hide();
            }
            if (discountIcon == null)
            {
                discountIcon = new ImageBox("C_ImageBox_01")
                {
                    Name = "discountIcon",
                    UnitSizeWidth = 2,
                    UnitSizeHeight = 4,
                    ResourceUrl = ResourceManager.ICON_SEARCH_DISCOUNT_DOWN_ARROW,
                    UseOverlayColor = false,
                };
                basicInfoBgLayout.Add(discountIcon);
                discountIcon.Hide();
            }
            if (addtionalInfoText.Count == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    TextBox textBox = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = "addtionalInfoText_" + i,
                        UnitSizeWidth = 1,
                        UnitSizeHeight = 5,
                        MultiLine = false,
                        HorizontalAlign = HorizontalAlignment.Begin,
                        VerticalAlign = VerticalAlignment.Center,
                        PointSize = Constant.T20,
                        TextWeight = "QuavilorOneUI_500",
                        ThemeTextColorChip = "CC_Basic170",
                        OverflowOption = TextBox.OverflowOptions.Ellipsis,
                    };
                    AddDivider(i + 1);
                    addtionalInfoText.Add(textBox);
                    basicInfoBgLayout.Add(addtionalInfoText[i]);
                    addtionalInfoText[i].Hide();
                }
            }
            if (hdr10Icon == null)
            {
                hdr10Icon = new ImageBox("C_ImageBox_01")
                {
                    Name = "hdr10Icon",
                    UnitSizeWidth = 18,
                    UnitSizeHeight = 4,
                    ResourceUrl = "",
                    UseOverlayColor = false,
                };
                AddDivider(5);
                basicInfoBgLayout.Add(hdr10Icon);
                hdr10Icon.Hide();
            }
            if (imdbBgLayout == null)
            {
                imdbBgLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "imdbBgLayout",
                    Focusable = false,
                    UnitSizeWidth = 16,
                };
                imdbBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedSize;
                imdbBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                imdbBgLayout.LayoutParam.Align = Aligns.VerticalCenter;
                imdbBgLayout.LayoutParam.ItemGap = 1;
                imdbBgLayout.LayoutParam.Rearrange = RearrangeRules.LeftToRight;
                AddDivider(6);
                basicInfoBgLayout.Add(imdbBgLayout);
                imdbBgLayout.Hide();
            }
            if (imdbLogo == null)
            {
                imdbLogo = new ImageBox("C_ImageBox_01")
                {
                    Name = "imdbLogo",
                    UnitSizeWidth = 8,
                    UnitSizeHeight = 4,
                    ResourceUrl = "",
                    UseOverlayColor = false,
                };
                imdbBgLayout.Add(imdbLogo);
            }
            if (imdbRatingScore == null)
            {
                imdbRatingScore = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "imdbRatingScore",
                    UnitSizeWidth = 5,
                    UnitSizeHeight = 5,
                    MultiLine = false,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_700",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = TextBox.OverflowOptions.Ellipsis,
                };
                imdbBgLayout.Add(imdbRatingScore);
            }
            SearchLogger.I("----- END DRAW ME -----");
        }

        void HideElement()
        {
            needdivider = false;
            logocnt = 0;
            if (cpLogos.Count > 0)
            {
                for (int i = 0; i < cpLogos.Count; i++)
                {
                    if (cpLogos[i] != null)
                    {
                        cpLogos[i].ResourceUrl = "";
                        cpLogos[i].Hide();
                    }
                }
            }
            if (moreCountText != null)
            {
                moreCountText.Hide();
            }
            if (cpLogoListBgLayout != null)
            {
                cpLogoListBgLayout.UnitSizeWidth = CommonDefine.RESULT_INFO_CP_LOGO_UNIT_W_H + 1; // + 1 是因為每個Logo之間相隔1 Unit
                cpLogoListBgLayout.Hide();
            }

            if (channelNumText != null)
            {
                channelNumText.Hide();
            }
            if (discountIcon != null)
            {
                discountIcon.Hide();
            }
            if (discountText != null)
            {
                discountText.Hide();
            }
            if (priceText != null)
            {
                priceText.Hide();
            }
            if (hdr10Icon != null)
            {
                hdr10Icon.Hide();
            }
            if (imdbBgLayout != null)
            {
                imdbBgLayout.Hide();
            }
            if (divider != null && divider.Count > 0)
            {
                for (int i = 0; i < divider.Count; i++)
                {
                    if (divider[i] != null)
                    {
                        divider[i].Hide();
                    }
                }
            }
            if (addtionalInfoText != null && addtionalInfoText.Count > 0)
            {
                for (int i = 0; i < addtionalInfoText.Count; i++)
                {
                    if (addtionalInfoText[i] != null)
                    {
                        addtionalInfoText[i].Hide();
                    }
                }
            }
        }

        public void UpdateTitleAndText(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateAddtionText(model);
            FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }

        public void UpdateGameInfo(BaseModel model)
        {
            UpdateTitle(model.title);
            UpdateMultiCpLogo(model);
            UpdateAddtionText(model);
            FunctionProvider.Instance.UpdateLayout(basicInfoBgLayout);
            FunctionProvider.Instance.UpdateLayout(infoBgLayout);
        }
    }
}
