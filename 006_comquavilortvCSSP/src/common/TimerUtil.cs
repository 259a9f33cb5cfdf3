/*
 * Replaces the timer in the caller's variable: StopTimer first gets the old timer and callback,
 * then a new NUI timer with the given interval is created, wired to timerTickCB and started.
 */
using Tizen.NUI;

namespace CSServiceProvider
{
    public partial class TimerUtil
    {
        public static void StartTimer(ref Timer timer, uint milliSec, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> timerTickCB)
        {
            Log.Err($"Create Timer: {milliSec} msec.");
            StopTimer(ref timer, timerTickCB);
            timer = new Timer(milliSec);
            timer.Tick += timerTickCB;
            timer.Start();
        }
    }
}
