/*
 * Static factory helpers that build the shared widgets of the weather screens: text boxes for the
 * city name, date, description and provider name, icon layouts, divider lines and the top bar
 * layout. Each call returns a new, unattached instance with fixed unit sizes, colors and point
 * sizes, and the caller adds it to its own tree. Nothing is cached or shared between calls. The
 * top bar padding reads the orientation only at the moment it is built, so a view that rotates
 * must set it again, as WeatherFutureView.UpdateLayout does.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    class WeatherCommon
    {
        /// <summary>
        /// City name box: near-white text at full alpha and T36 size in a 54×7 unit box, with
        /// MultiLine on so a long name can wrap.
        /// </summary>
        public static TextBox GetCityNameTextBox(string cityName)
        {
            TextBox cityNameText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = cityName,
                UnitSize = new UnitSize(54, 7),
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1),
                MultiLine = true,
                PointSize = Constant.T36,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };

            return cityNameText;
        }

        /// <summary>
        /// Date box: the same 54-unit width as the city name box, so the two stack into one column.
        /// Alpha 0.6 dims it below the city name, and it stays on a single line at T24.
        /// </summary>
        public static TextBox GetDateTextBox(string date)
        {
            TextBox dateText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = date,
                UnitSize = new UnitSize(54, 5),
                TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f),
                MultiLine = false,
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
            };

            return dateText;
        }

        public static TextBox GetWeatherDescription(string description)
        {
            TextBox descriptionText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = description,
                UnitSize = new UnitSize(1, 9),
                TextColor = new Color(0.95f, 0.95f, 0.95f, 1),
                MultiLine = false,
                PointSize = 51,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
                OverflowOption = 3,
            };

            return descriptionText;
        }

        /// <summary>
        /// The given string becomes the background image of a 13×13 unit vertical layout, so the
        /// icon scales to that square.
        /// </summary>
        public static Layout GetMainIcon(string icon)
        {
            Layout mainIcon = new Layout(LayoutTypes.VerticalLayout)
            {
                BackgroundImage = icon,
                UnitSize = new UnitSize(13, 13),
            };

            return mainIcon;
        }

        /// <summary>
        /// Same approach as GetMainIcon but at 2×2 units, with the default layout type.
        /// </summary>
        public static Layout GetIndicatorIcon(string icon)
        {
            Layout indicator = new Layout()
            {
                BackgroundImage = icon,
                UnitSize = new UnitSize(2, 2),
            };

            return indicator;
        }

        /// <summary>
        /// An imageless 1×17 unit layout, the same height as GetVerticalLine, usable as a spacer
        /// beside it.
        /// </summary>
        public static Layout GetVerticalLineBase()
        {
            Layout verticalLineBase = new Layout(LayoutTypes.VerticalLayout)
            {
                UnitSizeHeight = 17,
                UnitSizeWidth = 1,
            };

            return verticalLineBase;
        }

        /// <summary>
        /// Height is in units but width is a fixed 2.0 size, so the line's thickness does not
        /// follow the unit grid.
        /// </summary>
        public static Layout GetVerticalLine()
        {
            Layout verticalLine = new Layout(LayoutTypes.VerticalLayout)
            {
                BackgroundImage = ResourceManager.DIVIDER_VERTICAL,
                UnitSizeHeight = 17,
                SizeWidth = 2.0f,
            };

            return verticalLine;
        }

        /// <summary>
        /// A 1.0-high, 88-unit-wide band of white at 10% alpha, which reads as a faint separator.
        /// </summary>
        public static Layout GetHorizontalLine()
        {
            Layout weatherInfoLine = new Layout(LayoutTypes.VerticalLayout)
            {
                BackgroundColor = new Color(1.0f, 1.0f, 1.0f, 0.1f),
                UnitSizeWidth = 88,
                SizeHeight = 1.0f,
            };

            return weatherInfoLine;
        }

        /// <summary>
        /// Top bar: 9 units high and filling the parent's width, with items centered vertically and
        /// no gap between them.
        /// </summary>
        public static Layout GetTopAreaLayout()
        {
            Layout topAreaLayout = new Layout(LayoutTypes.HorizontalLayout) { UnitSizeHeight = 9 };
            topAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            topAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseAssignedSize;
            topAreaLayout.LayoutParam.Rearrange = RearrangeRules.Auto;
            topAreaLayout.LayoutParam.Align = Aligns.CenterVertical;
            // Left and right padding is 45 in landscape and 10 otherwise. It is fixed when the bar
            // is built, so callers reapply it after a rotation.
            topAreaLayout.LayoutParam.Padding.Left = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? 45 : 10;
            topAreaLayout.LayoutParam.Padding.Right = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape ? 45 : 10;
            topAreaLayout.LayoutParam.ItemGap = 0;

            return topAreaLayout;
        }

        public static TextBox GetCPNameTextBox()
        {
            TextBox cpName = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(149, 5),
                MultiLine = false,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f),
            };
            // The width policy is set to FillToParent after the 149-unit size is given, and End
            // alignment pushes the text to the right edge of the bar.
            cpName.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseAssignedSize;
            cpName.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            cpName.VerticalAlign = VerticalAlignment.Center;
            cpName.HorizontalAlign = HorizontalAlignment.End;
            // Always shows the weather provider constant; the method takes no text parameter.
            cpName.Text = Strings.CP_NAME_CHINA_WEATHER;

            return cpName;
        }
    }
}
