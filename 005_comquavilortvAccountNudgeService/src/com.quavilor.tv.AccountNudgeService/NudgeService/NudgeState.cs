/*
 * Nudge lifecycle states: NONE is -1, and the rest count up from zero.
 */
using Tizen.NUI.BaseComponents;
using NudgeService.Common;
using NudgeService.Common.KPI;

namespace com.quavilor.tv.NudgeService
{
    internal enum NUDGE_STATE
    {
        NONE = -1,
        ACTIVE = 0,
        WAIT = 1,
        INACTIVE = 2
    }
}
