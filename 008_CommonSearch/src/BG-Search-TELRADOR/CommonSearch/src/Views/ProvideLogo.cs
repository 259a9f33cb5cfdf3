/*
 * Manages the "provided by" text and logo shown at the bottom right of a parent layout, through a
 * shared static Instance. CreateHeaderLogoBg must be called first to add the container.
 * ShowHeaderLogo creates the text and logo the first time it runs and sets the container's top
 * padding by the current view type. HideHeaderLogo only hides the container. DestroyHeaderLogo
 * disposes all the parts and clears their fields, so ShowHeaderLogo does nothing until
 * CreateHeaderLogoBg is called again.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class ProviderLogo
    {
        public static readonly ProviderLogo Instance = new ProviderLogo();
        public static readonly int PARTIAL_TOP_PADDING = 49;
        public static readonly int PARTIAL_NO_RESULT_TOP_PADDING = 10;
        /// <summary>
        /// Centres two stacked items of logo-item height within the entry area, using integer
        /// division. For example, an area 40 units high with items 10 units high gives (40 - 20) /
        /// 2 = 15.
        /// </summary>
        private static readonly int FULL_TOP_PADDING = (CommonDefine.ENTRY_VIEW_AREA_UNIT_H -
                                                         CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H * 2) / 2;
        private static readonly int RIGHT_PADDING = 3;

        private Layout parentLayout = null;
        private Layout providedBg = null;
        private Layout headerLogoLayout = null;
        private TextBox headerLogoText = null;
        private ImageBox headerLogo = null;

        public ProviderLogo()
        {
        }

        /// <summary>
        /// Stores the parent, and adds a container that fills it with bottom-right alignment and
        /// the partial-view top padding. Calling it again replaces the stored reference without
        /// removing the earlier container.
        /// </summary>
        public void CreateHeaderLogoBg(Layout parent)
        {
            parentLayout = parent;
            providedBg = new Layout(LayoutTypes.Box)
            {
                Name = "providedBg"
            };
            providedBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeToParent;
            providedBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeToParent;

            providedBg.LayoutParam.Align = Aligns.BottomRight;
            providedBg.LayoutParam.Padding.Top = PARTIAL_TOP_PADDING;
            providedBg.LayoutParam.Padding.Right = RIGHT_PADDING;
            providedBg.LayoutParam.Rearrange = RearrangeRules.InsideFill;
            providedBg.LayoutParam.ItemGap = 0;

            parentLayout.Add(providedBg);
        }

        /// <summary>
        /// Each part is unparented, disposed and set to null. Clearing the fields lets
        /// CreateHeaderLogo build fresh parts later, and makes ShowHeaderLogo return early until a
        /// new container exists.
        /// </summary>
        public void DestroyHeaderLogo()
        {
            SearchLogger.Log("-----start");

            if (headerLogo != null)
            {
                headerLogo.Unparent();
                headerLogo.Dispose();
                headerLogo = null;
            }

            if (headerLogoLayout != null)
            {
                headerLogoLayout.Unparent();
                headerLogoLayout.Dispose();
                headerLogoLayout = null;
            }

            if (headerLogoText != null)
            {
                headerLogoText.Unparent();
                headerLogoText.Dispose();
                headerLogoText = null;
            }

            if (providedBg != null)
            {
                providedBg.Unparent();
                providedBg.Dispose();
                providedBg = null;
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Each part is created only when its field is null, so repeated ShowHeaderLogo calls add
        /// no duplicates. The text is added to the container before the logo layout. The logo image
        /// is created only when its layout is created.
        /// </summary>
        private void CreateHeaderLogo()
        {
            SearchLogger.Log("-----start");

            if (headerLogoText == null)
            {
                headerLogoText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "headerLogoText",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_TEXT_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    MultiLine = false,
                    PointSize = Constant.T16,
                    TextWeight = "QuavilorOneUI_400",
                    ThemeTextColorChip = "CC_Basic150",
                    OverflowOption = TextBox.OverflowTypes.Ellipsis,
                    Text = TextResources.Resources.TV_SID_UB_VALRALIN_PROVIDED_BY,
                };

                providedBg.Add(headerLogoText);
            }

            if (headerLogoLayout == null)
            {
                headerLogoLayout = new Layout(LayoutTypes.LinearHorizontal)
                {
                    Name = "headerLogoLayout",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,
                };
                headerLogoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                headerLogoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                headerLogoLayout.LayoutParam.Align = Aligns.CenterBegin;

                providedBg.Add(headerLogoLayout);

                headerLogo = new ImageBox("C_ImageBox_01")
                {
                    Name = "headerLogo",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,
                    ScaleType = ImageBox.ScaleTypes.FitCenter,
                    UseOverlayColor = false,
                    ResourceUrl = ResourceManager.ICON_SEARCH_QUAVILOR_LOGO,
                };

                headerLogoLayout.Add(headerLogo);
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// The toppading argument is used only when the shown view is the partial result view. Any
        /// other view type gets FULL_TOP_PADDING instead.
        /// </summary>
        public void ShowHeaderLogo(int toppading)
        {
            SearchLogger.Log("-----start");
            if (providedBg == null)
            {
                SearchLogger.Log("providedBg is null");
                return;
            }

            CreateHeaderLogo();

            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                providedBg.LayoutParam.Padding.Top = toppading;
            }
            else
            {
                providedBg.LayoutParam.Padding.Top = FULL_TOP_PADDING;
            }
            FunctionProvider.Instance.UpdateLayout(providedBg);
            providedBg.Show();

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Only hides the container and keeps its children, so the next ShowHeaderLogo reuses them.
        /// </summary>
        public void HideHeaderLogo()
        {
            SearchLogger.Log("-----start");
            if (providedBg != null)
            {
                providedBg.Hide();
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Needs an existing container, because providedBg is used without a null check. The
        /// padding is set without regard to the current view type.
        /// </summary>
        public void PartialToFull()
        {
            providedBg.LayoutParam.Padding.Top = FULL_TOP_PADDING;
            FunctionProvider.Instance.UpdateLayout(providedBg);
        }
    }
}
