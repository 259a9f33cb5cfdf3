/*
 * Scrolls its first child vertically by scrollStep on Up and Down key presses, never moving the
 * child's top below zero and never scrolling past the child's height.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>A scroll view that moves its content by scrollStep pixels on Up/Down while it has the focus.</summary>
    class CustomizedScrollView : Layout
    {
        public int scrollStep;

        public CustomizedScrollView() : base(LayoutTypes.ABSOLUTE)
        {
            KeyEvent += OnKeyEvent;
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || ChildCount == 0)
            {
                return false;
            }
            View content = GetChildAt(0);
            if (e.Key.KeyPressedName == "Up" && content.PositionY < 0)
            {
                // For example, with a step of 100 and the content at -50, Up gives Min(0, 50) = 0,
                // so it stops flush with the top.
                content.PositionY = global::System.Math.Min(0, content.PositionY + scrollStep);
            }
            else if (e.Key.KeyPressedName == "Down" && content.PositionY - scrollStep > -content.SizeHeight)
            {
                content.PositionY -= scrollStep;
            }
            // The key is never consumed, so focus handling still receives Up and Down.
            return false;
        }
    }
}
