/*
 * Builds one day column of a weekly weather forecast as a fixed FLUX layout and fills it later.
 * The constructor adds four children in sequence: a large day text, a smaller weekday text, a
 * weather image and a temperature text. It then computes layout once. SetCustomResource only
 * replaces the texts and the image URL. Dispose releases the four children in reverse order of
 * creation, then the base class.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using UifwDali = Tizen.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    public class FluxWeatherWeekItemView : Layout
    {

        //LayoutTypes.Normal, unit: (11,27)
        //	Layout type="Normal", unit="11,27", item-gap="0"
        private static readonly UnitSize BASE_UNITSIZE = new UnitSize(11, 27);
        //TextBox class="C_TextBoxSingleLine_01", unit="11,7", line-overflow="OverflowMarquee", point-size="36", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="center,center", text=""
        private static readonly UnitSize TEXTBOX_1_UNITSIZE = new UnitSize(11, 7);
        private TextBox textBox1;
        //TextBox class="C_TextBoxSingleLine_01", unit="11,5", line-overflow="OverflowMarquee", point-size="24", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="center,center", text=""
        private static readonly UnitSize TEXTBOX_2_UNITSIZE = new UnitSize(11, 5);
        private TextBox textBox2;
        //ImageBox unit="11,10", resource-url=""
        private static readonly UnitSize IMAGEBOX_1_UNITSIZE = new UnitSize(11, 10);
        private ImageBox imageBox1;
        //TextBox class="C_TextBoxSingleLine_01", unit="11,5", line-overflow="OverflowMarquee", point-size="24", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="center,center", text=""
        private static readonly UnitSize TEXTBOX_3_UNITSIZE = new UnitSize(11, 5);
        private TextBox textBox3;
        public FluxWeatherWeekItemView() :
            base(LayoutTypes.Normal)
        {
            UnitSize = BASE_UNITSIZE;
            // A zero item gap is what lets the four child heights fill the 27 units exactly.
            LayoutParam.ItemGap = 0;
            //TextBox class="C_TextBoxSingleLine_01", unit="11,7", line-overflow="OverflowMarquee", point-size="36", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="center,center", text=""
            textBox1 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_1_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T36,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1f),
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            // The 0.95 colour channels approximate 242/255 and alpha 1 equals 255. All three text
            // boxes share this colour and alignment and differ only in unit height and point size:
            // T36 for the day, T24 for the other two.
            Add(textBox1);

            //TextBox class="C_TextBoxSingleLine_01", unit="11,5", line-overflow="OverflowMarquee", point-size="24", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="center,center", text=""
            textBox2 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_2_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1f),
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            Add(textBox2);

            imageBox1 = new ImageBox()
            {
                UnitSize = IMAGEBOX_1_UNITSIZE
            };
            Add(imageBox1);

            //TextBox class="C_TextBoxSingleLine_01", unit="11,5", line-overflow="OverflowMarquee", point-size="24", text-weight="QuavilorOneUI_400", text-color="242,242,242,255", align="center,center", text=""
            textBox3 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_3_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1f),
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            Add(textBox3);
            // Layout runs once, after all four children are attached.
            this.UpdateLayout();
        }

        /// <summary>
        /// Writes the four values directly onto the children created by the constructor, matched in
        /// order of creation. Each call replaces whatever the previous call set.
        /// </summary>
        public void SetCustomResource(string day, string weekday, string weatherIconUrl, string temperature)
        {
            textBox1.Text = day;
            textBox2.Text = weekday;
            imageBox1.ResourceUrl = weatherIconUrl;
            textBox3.Text = temperature;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Disposes the children in reverse order of creation and disposes the base class last.
            CommonFunctions.DisposeView(textBox3);
            CommonFunctions.DisposeView(imageBox1);
            CommonFunctions.DisposeView(textBox2);
            CommonFunctions.DisposeView(textBox1);

            base.Dispose(type);
        }
    }
}
