/*
 * Stops the timer, detaches the given tick handler, disposes the timer and clears the caller's
 * field through ref, so a repeat call does nothing.
 */
using Tizen.NUI;

namespace CSServiceProvider
{
    public partial class TimerUtil
    {
        public static void StopTimer(ref Timer timer, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> timerTickCB)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= timerTickCB;
                timer.Dispose();
                timer = null;
            }
        }
    }
}
