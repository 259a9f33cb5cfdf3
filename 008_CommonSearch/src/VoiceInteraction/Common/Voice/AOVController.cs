/*
 * Reacts to device power-state changes for the search app and moves its single NUI window between
 * the normal and top notification layers. OnPowerStateChanged hides the window or triggers a
 * search exit depending on the transition direction, the launch state and the detail-view state.
 * The raise and restore methods share the cached layer state, which makes repeated calls no-ops.
 * RestoreWindowLevelForcibily resets that cache and the window unconditionally, and a separate
 * method sends a state request to another app.
 */
using System;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.CommonSearch
{
    public class AOVController
    {
        /// <summary>
        /// Single shared instance; the private constructor prevents others, so the layer-state
        /// cache below is process-wide.
        /// </summary>
        public static readonly AOVController Instance = new AOVController();

        private PowerState PrePowerState;
        private PowerState CurPowerState;
        /// <summary>
        /// Starts at None and changes only when the window is actually retyped, so it must stay in
        /// sync with the real window type.
        /// </summary>
        private NotiLayerState CurNotiLayerState;

        private enum NotiLayerState
        {
            None,
            Top
        }

        private AOVController()
        {
            CurNotiLayerState = NotiLayerState.None;
            SearchLogger.Log("");
        }

        /// <summary>
        /// Only two transitions act: Ambient→Normal and Normal→Ambient. Every other transition just
        /// records the states. On Ambient→Normal with the detail view shown and no Bixby launch,
        /// nothing is done.
        /// </summary>
        public void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            SearchLogger.Log($"[AOV] Power changed: state[{e.PrevState.ToString()}->{e.CurState.ToString()}] "
                                        + $"ambient mode[{e.PrevMode.ToString()}->{e.CurMode.ToString()}] "
                                        + $"reason[{Deviced.DevicePowerGetWakeupReason().ToString()}]");

            PrePowerState = e.PrevState;
            CurPowerState = e.CurState;

            // AOV Power-on
            if (PrePowerState == PowerState.Ambient && CurPowerState == PowerState.Normal)
            {
                SearchLogger.Log("[AOV] Power On detected!");

                // Window.Hide command is received from controller launching command flow.
                // So in this case just return because it will work in that flow.
                if (StateMachine.EnterPointState.IsBixbyLaunchCommand)
                {
                    SearchLogger.Log("[AOV] It is Bixby launch command, *do not* hide window.");
                    return;
                }

                // if detail view's shown state is false, it doesn't need to show search view now.
                // So just hide search window.
                if (StateMachine.DetailViewState.isShown == false)
                {
                    SearchLogger.Log("[AOV] Detail View is not showing state, hide window.");
                    Tizen.NUI.Window.Instance.Hide();
                    return;
                }
            }
            // AOV Power-off
            else if (PrePowerState == PowerState.Normal && CurPowerState == PowerState.Ambient)
            {
                // Exit is requested only when the integer mode setting is not 1; with it enabled,
                // the search stays alive through ambient.
                if (!Instance.IsAOVModeEnabled())
                {
                    SearchLogger.Log("[AOV] Power Off detected! Need to exit search...");
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                }
            }
        }

        public bool IsAOVModeOn()
        {
            // Reads a boolean setting, unlike IsAOVModeEnabled, which reads an integer one; the
            // raise and restore methods depend on this one.
            return VconfWrapper.Instance.GetBoolVconf(VconfWrapper.BoolKeys.AOV_NORMAL_OFF);
        }

        public bool IsAOVModeEnabled()
        {
            // Only the exact value 1 counts as enabled; 0 or any other integer yields false.
            if (VconfWrapper.Instance.GetIntVconf(VconfWrapper.IntKeys.AOV_MODE) == 1)
            {
                return true;
            }
            return false;
        }

        public void RaiseUpWindowToNotiLevel()
        {
            if (CurNotiLayerState == NotiLayerState.Top)
            {
                SearchLogger.Log("[AOV] It is already *ALREADY* on NotiLayer, return.");
                return;
            }

            SearchLogger.Log("[AOV] Check AOV Mode is On...");
            // When the setting is false the state stays None and the window is untouched, so a
            // later call can try again.
            if (IsAOVModeOn())
            {
                CurNotiLayerState = NotiLayerState.Top;
                Tizen.NUI.Window.Instance.Type = WindowType.Notification;
                Tizen.NUI.Window.Instance.SetNotificationLevel(NotificationLevel.Top);
                SearchLogger.Log("NOTI LEVEL: TOP");
            }
        }

        public void RestoreWindowLevel()
        {
            if (CurNotiLayerState == NotiLayerState.None)
            {
                SearchLogger.Log("[AOV] It is already *NOT* on NotiLayer, return.");
                return;
            }

            SearchLogger.Log("[AOV] Check AOV Mode is Off...");
            // Restoring happens only once the setting reads false; while it is still true, the
            // window stays on Top and the state remains Top.
            if (!IsAOVModeOn())
            {
                CurNotiLayerState = NotiLayerState.None;
                Tizen.NUI.Window.Instance.Type = WindowType.Normal;
                Tizen.NUI.Window.Instance.SetNotificationLevel(NotificationLevel.None);
                SearchLogger.Log("NOTI LEVEL: None");
            }
        }

        /// <summary>
        /// Skips both the cached-state guard and the setting check, so the window is always
        /// returned to Normal and the cache to None.
        /// </summary>
        public void RestoreWindowLevelForcibily()
        {
            SearchLogger.Log("[AOV] Force operation to make window type normal!");
            CurNotiLayerState = NotiLayerState.None;
            Tizen.NUI.Window.Instance.Type = WindowType.Normal;
            Tizen.NUI.Window.Instance.SetNotificationLevel(NotificationLevel.None);
            SearchLogger.Log("NOTI LEVEL: None");
        }

        public async void SendNormalOpenEventToAOVService()
        {
            // The method returns to its caller at this await, so the launch request is sent
            // roughly 5 ms later and the caller cannot wait for it.
            await Task.Delay(5);
            SearchLogger.Log("Sending 'normal-open-launch-app' to aov-service...");

            AppControl AOVReq = new AppControl();
            AOVReq.ApplicationId = "com.quavilor.tv.aov-service";
            AOVReq.ExtraData?.Add("setstate", "normal-open-launch-app");
            // A failed launch request is only logged, so callers never see the failure.
            try
            {
                AppControl.SendLaunchRequest(AOVReq);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception error = " + e.Message);
            }

            SearchLogger.Log("Sending 'normal-open' to aov-service... end.");
        }
    }
}
