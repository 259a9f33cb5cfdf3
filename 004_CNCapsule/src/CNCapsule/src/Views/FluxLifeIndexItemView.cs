/*
 * Builds a fixed-size life-index tile from FLUX unit-sized layouts and fills it later. The
 * constructor builds the whole view tree once: a top row with a small icon, and a vertical column
 * with a two-line text block above a larger icon. Layout is computed once, at the end of the
 * constructor. SetCustomResource only swaps texts and image URLs on the existing children, so it
 * can be called repeatedly without rebuilding anything. Dispose releases every child it created
 * before handing off to the base class.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using UifwDali = Tizen.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    public class FluxLifeIndexItemView : Layout
    {
        //LayoutTypes.Normal, unit: (34,14)
        //	Layout type="Normal", unit="34,14", item-gap="0", theme-background-color="CC_Basic110"
        private static readonly UnitSize BASE_UNITSIZE = new UnitSize(34, 14);
        //Layout type="Normal", unit="32,2", align="RightCenter", item-gap="0"
        private static readonly UnitSize LAYOUT_1_UNITSIZE = new UnitSize(32, 2);
        /// <summary>
        /// Top row container. It holds only icon1_1 and is kept as a field so Dispose can release
        /// it.
        /// </summary>
        private Layout layout1;
        //ImageBox unit="2,2"
        private static readonly UnitSize ICON_1_1_UNITSIZE = new UnitSize(2, 2);
        /// <summary>
        /// Small icon in the top row. SetCustomResource fills it from its dotIconUrl argument.
        /// </summary>
        private ImageBox icon1_1;
        //Layout type="Vertical", unit="32,10", align="RightCenter", item-gap="2" 
        private static readonly UnitSize LAYOUT_2_UNITSIZE = new UnitSize(32, 10);
        private Layout layout2;
        //Layout type="Normal", unit="20,10", item-gap="0" padding="2, 0, 0, 0" 
        private static readonly UnitSize LAYOUT_2_1_UNITSIZE = new UnitSize(20, 10);
        /// <summary>
        /// Inner text block. Its 2-unit left padding leaves 20 - 2 = 18 units of width, exactly the
        /// width of both text boxes. Their heights, 4 + 6, fill its 10 units.
        /// </summary>
        private Layout layout2_1;
        //TextBox class="C_TextBoxSingleLine_01", unit="18,4", line-overflow="OverflowMarquee", point-size="20", text-weight="QuavilorOneUI_400", text-color="242,242,242,153", align="start,center", text=""
        private static readonly UnitSize TEXTBOX_2_1_1_UNITSIZE = new UnitSize(18, 4);
        private TextBox textBox2_1_1;
        //TextBox class="C_TextBoxSingleLine_01", unit="18,6", line-overflow="OverflowMarquee", point-size="28", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="start,center", text=""
        private static readonly UnitSize TEXTBOX_2_1_2_UNITSIZE = new UnitSize(18, 6);
        private TextBox textBox2_1_2;
        //ImageBox unit="10,10", resource-url=""
        private static readonly UnitSize ICON_2_2_UNITSIZE = new UnitSize(10, 10);
        /// <summary>
        /// Larger icon placed after the text block in the vertical column. SetCustomResource fills
        /// it from lifeIconUrl.
        /// </summary>
        private ImageBox icon2_2;
        public FluxLifeIndexItemView() :
            base(LayoutTypes.Normal)
        {
            UnitSize = BASE_UNITSIZE;
            // A padding of 1 unit on every side shrinks the 34x14 base to a 32x12 inner area. Both
            // children are 32 units wide, and their heights, 2 and 10, add up to those 12 units.
            LayoutParam.Padding.Top = 1;
            LayoutParam.Padding.Bottom = 1;
            LayoutParam.Padding.Left = 1;
            LayoutParam.Padding.Right = 1;
            LayoutParam.ItemGap = 0;
            ThemeBackgroundColorChip = "CC_Basic110";

            //Layout type="Normal", unit="32,2", align="RightCenter", item-gap="0"
            layout1 = new Layout(LayoutTypes.Normal)
            {
                UnitSize = LAYOUT_1_UNITSIZE,
            };
            layout1.LayoutParam.ItemGap = 0;
            layout1.LayoutParam.Align = Aligns.RightCenter;
            Add(layout1);

            icon1_1 = new ImageBox()
            {
                UnitSize = ICON_1_1_UNITSIZE
            };
            layout1.Add(icon1_1);

            //Layout type="Vertical", unit="32,10", align="RightCenter", item-gap="2" 
            layout2 = new Layout(LayoutTypes.Vertical)
            {
                UnitSize = LAYOUT_2_UNITSIZE,
            };
            layout2.LayoutParam.ItemGap = 2;
            layout2.LayoutParam.Align = Aligns.RightCenter;
            Add(layout2);

            //Layout type="Normal", unit="20,10", item-gap="0" padding="2, 0, 0, 0" 
            layout2_1 = new Layout(LayoutTypes.Normal)
            {
                UnitSize = LAYOUT_2_1_UNITSIZE,
            };
            layout2_1.LayoutParam.ItemGap = 0;
            layout2_1.LayoutParam.Padding.Left = 2;
            layout2.Add(layout2_1);

            //TextBox class="C_TextBoxSingleLine_01", unit="18,4", line-overflow="OverflowMarquee", point-size="20", text-weight="QuavilorOneUI_400", text-color="242,242,242,153", align="start,center", text=""
            textBox2_1_1 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_2_1_1_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f),
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            // The name line is added first to layout2_1. Its 0.95 colour channels approximate
            // 242/255 and its 0.6 alpha equals 153/255 from the spec line, so it renders dimmer
            // than the value line.
            layout2_1.Add(textBox2_1_1);

            //TextBox class="C_TextBoxSingleLine_01", unit="18,6", line-overflow="OverflowMarquee", point-size="28", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="start,center", text=""
            textBox2_1_2 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_2_1_2_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1f),
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            // The value line uses full alpha (255/255) and the larger T28 point size, so it stands
            // out against the name above it.
            layout2_1.Add(textBox2_1_2);

            icon2_2 = new ImageBox()
            {
                UnitSize = ICON_2_2_UNITSIZE
            };
            layout2.Add(icon2_2);
            // Layout runs once, after the full tree is attached. Unit sizes stay as set here;
            // later calls change only content.
            this.UpdateLayout();
        }

        /// <summary>
        /// Maps the four strings onto the prebuilt children. lifeStyleName and lifeStyleValue go to
        /// the dim and bright text lines, lifeIconUrl to the large icon in the column, and
        /// dotIconUrl to the small top-row icon. Nothing is cached, so each call overwrites the
        /// values set by the previous one.
        /// </summary>
        public void SetCustomResource(string lifeIconUrl, string lifeStyleName, string lifeStyleValue, string dotIconUrl)
        {
            icon2_2.ResourceUrl = lifeIconUrl;
            textBox2_1_1.Text = lifeStyleName;
            textBox2_1_2.Text = lifeStyleValue;
            icon1_1.ResourceUrl = dotIconUrl;
        }

        /// <summary>
        /// Releases leaf views before the layouts that contain them: layout2_1 before layout2, and
        /// icon1_1 before layout1. The base class is disposed last, after all children.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            CommonFunctions.DisposeView(icon2_2);
            CommonFunctions.DisposeView(textBox2_1_1);
            CommonFunctions.DisposeView(textBox2_1_2);
            CommonFunctions.DisposeView(layout2_1);
            CommonFunctions.DisposeView(layout2);
            CommonFunctions.DisposeView(icon1_1);
            CommonFunctions.DisposeView(layout1);

            base.Dispose(type);
        }
    }
}
