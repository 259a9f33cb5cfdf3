/*
 * Holds the KPI page name used for this login nudge and two window-layout hooks that only log a
 * marker and change nothing on screen.
 */
using Tizen.Applications;
using Tizen.TV.Service.Sso;

namespace NudgeService.Common
{
    class ConstDefinesSub
    {
        public static readonly string PG061KPIName = "PG_LOGIN_NUDGE";
    }

    /// <summary>
    /// Window Layout
    /// </summary>
    public class UtilExtend
    {
        public static void DisableZoomFill()
        {
            Logger.Start("Nothing for DisableZoomFill");
        }

        public static void EnableZoomFill()
        {
            Logger.Start("Nothing for EnableZoomFill");
        }
    }
}
