/*
 * A text box that keeps its own copies of the point size and theme color chip while forwarding
 * both to the base. Focus gain applies a highlight chip, "CC_Basic2100" by default. Focus loss
 * restores the stored chip.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using TextResources;

namespace NudgeService.Common.Widget
{
    public class NudgeTextBox : TextBox
    {
        private int pointSize;
        /// <summary>
        /// This property hides the base member, so setting it through a TextBox-typed reference
        /// skips the stored copy.
        /// </summary>
        public int PointSize
        {
            get => pointSize;
            set {
                pointSize = value;
                base.PointSize = pointSize;
            }
        }


        private bool enlarge = false;
        private string themeColorChip;
        public string ThemeTextColorChip
        {
            get => themeColorChip;
            set
            {
                themeColorChip = value;
                base.ThemeTextColorChip = themeColorChip;
            }
        }

        public NudgeTextBox(string preset = "C_TextBoxSingleLine_01", bool enlarge = false) : base(preset)
        {
            this.enlarge = enlarge;
            MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info("");
            // A repeated dispose returns early and does not call the base again.
            if (this.disposed)
            {
                return;
            }

            base.Dispose(type);
        }



        public void OnFocusGained(string focusChip = "CC_Basic2100")
        {
            base.ThemeTextColorChip = focusChip;
            base.OnFocusGained();
        }

        public override void OnFocusLost()
        {
            // If ThemeTextColorChip was never set through this class, null is restored here.
            base.ThemeTextColorChip = themeColorChip;
            base.OnFocusLost();
        }

        public void OnHighContrastChanged(object obj)
        {
            Logger.Info("");
        }

        public void OnEnlargeChanged(object obj)
        {
            Logger.Info("");
        }

        public void OnLanguageChanged(object obj)
        {
            Logger.Info("");
        }
    }
}
