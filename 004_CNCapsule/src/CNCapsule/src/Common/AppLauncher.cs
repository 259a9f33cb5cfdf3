/*
 * Forwards work to other applications through Tizen app-control launch requests. It can pass
 * recognized command text or a view status to the voice app, or open a named page in another voice
 * application. Each request uses single launch mode and logs failures instead of throwing them.
 * Only SendVoiceCommand then raises the exit-program event, which lowers this app's window.
 */
using Tizen.Applications;

namespace Tizen.TV.Service.CNCapsule
{
    class AppLauncher
    {
        /// <summary>
        /// Sends the command text as extra data, together with a fixed caller id. The exit event is
        /// raised even when the launch request threw, because the trigger sits outside the try
        /// block.
        /// </summary>
        public static void SendVoiceCommand(string commandText)
        {
            Logger.E("Send Voice Command : " + commandText);
            try
            {
                AppControl request = new AppControl()
                {
                    ApplicationId = "org.tizen.voice-app"
                };
                request.ExtraData?.Add("CallerId", "com.quavilor.tv.mybixby");
                request.ExtraData?.Add("cmd_from_mybixby", commandText);

                request.LaunchMode = AppControlLaunchMode.Single;

                AppControl.SendLaunchRequest(request);
            }
            catch (global::System.Exception e)
            {
                Logger.E("SendVoiceCommand error : " + e.ToString());
            }
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
        }
        /// <summary>
        /// Sends only a status string under the status key. Unlike SendVoiceCommand, no exit event
        /// follows, so this app's window stays as it is.
        /// </summary>
        public static void SyncViewstatusWithVoiceApp(string status)
        {
            Logger.E("status : " + status);
            try
            {
                AppControl request = new AppControl()
                {
                    ApplicationId = "org.tizen.voice-app"
                };
                request.ExtraData?.Add("status", status);

                request.LaunchMode = AppControlLaunchMode.Single;

                AppControl.SendLaunchRequest(request);
            }
            catch (global::System.Exception e)
            {
                Logger.E("SendVoiceCommand error : " + e.ToString());
            }
        }
        /// <summary>
        /// The capsuleName value travels as target_page, which tells the launched application which
        /// page to open.
        /// </summary>
        public static void LaunchCNVoice(string capsuleName)
        {
            Logger.E("LaunchMyBixby, capsuleName: " + capsuleName);
            try
            {
                AppControl request = new AppControl()
                {
                    ApplicationId = "com.quavilor.tv.cnvoice"
                };
                request.ExtraData?.Add("target_page", capsuleName);

                request.LaunchMode = AppControlLaunchMode.Single;

                AppControl.SendLaunchRequest(request);
            }
            catch (global::System.Exception e)
            {
                Logger.E("LaunchMyBixby error : " + e.ToString());
            }
        }
    }
}
