/*
 * A focusable hint chip whose width follows its text. SetParam fixes the height and the width
 * bounds; UpdateLayout then clamps the text width plus 4 units into those bounds and gives the
 * text 4 units less than the chip.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>A focusable voice-hint chip: its text sets its width between a minimum and a maximum.</summary>
    class HintItemView : Layout
    {
        public TextBox hintText;
        public Vector4 FlexMargin { get; set; }
        private int minWidth;
        private int maxWidth;

        public HintItemView() : base(LayoutTypes.HORIZONTAL)
        {
            Focusable = true;
            BackgroundImage = ResourceManager.UTTERANCE_BG_N;
            hintText = new TextBox("C_TextBoxSingleLine_01");
            hintText.PointSize = Constant.T24;
            hintText.HorizontalAlign = HorizontalAlignment.Center;
            hintText.VerticalAlign = VerticalAlignment.Center;
            Add(hintText);
        }

        public void SetParam(int height, int min, int max)
        {
            UnitSizeHeight = height;
            hintText.UnitSizeHeight = height;
            minWidth = min;
            maxWidth = max;
        }

        public void UpdateLayout(int textWidth)
        {
            // For example, with min 20 and max 60, a text width of 10 gives 20, 30 gives 34, and
            // 80 gives 60. SetParam must run first, or both bounds are 0.
            UnitSizeWidth = global::System.Math.Max(minWidth, global::System.Math.Min(maxWidth, textWidth + 4));
            hintText.UnitSizeWidth = UnitSizeWidth - 4;
        }

        public bool IsEqual(HintItemView other)
        {
            return ReferenceEquals(this, other);
        }
    }
}
