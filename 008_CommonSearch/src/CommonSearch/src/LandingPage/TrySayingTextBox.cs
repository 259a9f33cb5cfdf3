/*
 * Single-line, start-aligned text box whose text is given at construction and which uses a theme
 * colour chip rather than a preset colour; unlike HintTextBox it leaves MultiLine at its default.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    internal class TrySayingTextBox : TextBox
    {
        public TrySayingTextBox(string name, string text) : base("C_TextBoxSingleLine_01")
        {
            Name = name;
            UnitSizeHeight = 6;
            HorizontalAlign = HorizontalAlignment.Begin;
            VerticalAlign = VerticalAlignment.Center;
            OverflowOption = 3;

            PointSize = Constant.T28;
            ThemeTextColorChip = "CC_Basic1100";
            TextWeight = "QuavilorOneUI_400";
            Text = text;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_ASSIGNED_SIZE;
        }
    }
}
