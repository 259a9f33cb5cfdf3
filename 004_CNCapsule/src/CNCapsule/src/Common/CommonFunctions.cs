/*
 * Shared helpers for the views: one easing curve for animations, and teardown routines that detach
 * and dispose a view, or stop, unhook and dispose a timer, each doing nothing when given null.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CNCapsule
{
    class CommonFunctions
    {
        public static readonly AlphaFunction animationFunction = new AlphaFunction(new Vector2(0.33f, 0f), new Vector2(0.2f, 1f));

        public static void DisposeView(View view)
        {
            if (view == null)
            {
                return;
            }
            // A view with no parent skips the removal and is only disposed.
            view.GetParent()?.Remove(view);
            view.Dispose();
        }

        public static void DisposeTimer(Timer timer, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> handler)
        {
            if (timer == null)
            {
                return;
            }
            timer.Stop();
            timer.Tick -= handler;
            timer.Dispose();
        }
    }
}
