/*
 * Mutable state held in one shared singleton: AppsLastIndex starts at -1, and AppLauncher writes
 * NudgeType after each alert popup launch.
 */
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Action.ToastPopup;

namespace QuickLaunch.System
{
    internal class QuickLaunchContext : Singleton<QuickLaunchContext>
    {
        public int AppsLastIndex { get; set; } = -1;
        public ShowMode ShowingMode { get; set; }
        public bool IsInitialized { get; set; }
        public ToastPopupConstants.ToastPopupType NudgeType { get; set; }
    }
}
