/*
 * Plain data holder for text box layout and style values: the constructor copies each argument
 * into the public field of the same name without checks, and every field stays writable
 * afterwards.
 */
using Tizen.NUI;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider
{
    public class TextBoxInfor
    {
        public TextBoxInfor(UnitSize _UnitSize, UnitSize _MinimumUnitSize, UnitSize _MaximumUnitSize, 
                            string _TextWeight, string _ThemeTextColorChip, int _PointSize, string _Text,
                            ResizePolicyTypes _WidthResizePolicy, ResizePolicyTypes _HeightResizePolicy)
        {
            UnitSize = _UnitSize;
            MinimumUnitSize = _MinimumUnitSize;
            MaximumUnitSize = _MaximumUnitSize;
            TextWeight = _TextWeight;
            ThemeTextColorChip = _ThemeTextColorChip;
            PointSize = _PointSize;
            Text = _Text;
            WidthResizePolicy = _WidthResizePolicy;
            HeightResizePolicy = _HeightResizePolicy;
        }

        public UnitSize UnitSize;
        public UnitSize MinimumUnitSize;
        public UnitSize MaximumUnitSize;
        public string TextWeight;
        public string ThemeTextColorChip;
        /// <summary>
        /// Text size in points, stored as given; no range is enforced here.
        /// </summary>
        public int PointSize;
        public string Text;
        public ResizePolicyTypes WidthResizePolicy;
        public ResizePolicyTypes HeightResizePolicy;
    }
}
