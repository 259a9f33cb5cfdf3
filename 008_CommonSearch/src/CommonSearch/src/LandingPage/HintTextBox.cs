/*
 * Single-line text box with a fixed theme style: start-aligned, vertically centred, in a preset
 * info colour and type weight; it is built with a name but no text, so the caller sets the text
 * later.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    internal class HintTextBox : TextBox
    {
        public HintTextBox(string name) : base("C_TextBoxSingleLine_01")
        {
            Name = name;
            UnitSizeHeight = 6;
            HorizontalAlign = HorizontalAlignment.Begin;
            VerticalAlign = VerticalAlignment.Center;
            MultiLine = false;
            OverflowOption = 3;
            PointSize = Constant.T28;
            ThemeColor["TextColor"].ColorPreset = "CP_Info3100";
            TextWeight = "QuavilorOneUI_400";
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_ASSIGNED_SIZE;
        }
    }
}
