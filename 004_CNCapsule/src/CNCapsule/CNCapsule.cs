/*
 * Hosts the transparent-window FLUX application that serves voice-assistant results, and it checks
 * at creation that the configured default assistant is the expected one. Initialization brings up
 * FLUX components first, then the message-port, view, Bixby and message-connection singletons, and
 * subscribes to the exit-program event, which lowers the window instead of ending the process.
 * App-control launches carry extra data that drive the views: a wake-up flag shows or hides the
 * voice UI, and a toast key shows an unsupported-feature notice. Termination frees the native hint
 * library and then tears down the same singletons, logging rather than rethrowing any exception.
 */
using System;
using System.Linq;
using Tizen;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    class Program : FluxApplication
    {
        /// <summary>
        /// Native entry point in the assistant's own shared library, called only from OnTerminate
        /// to free unmanaged hint resources before the managed singletons are released.
        /// </summary>
        [global::System.Runtime.InteropServices.DllImport("/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/lib/libhints-recommender-api.so", EntryPoint = "releaseVoiceHint")]
        internal static extern void releaseVoiceHint();
        private static readonly string callerID = CommonDefine.APP_ID;
        /// <summary>
        /// Assigned by the static initializer before Main runs and never reassigned in this class,
        /// so Main only has to call Run on it.
        /// </summary>
        private static Program myProgram = new Program();

        /// <summary>
        /// Requests a transparent NUI window, which every view in this app is drawn into.
        /// </summary>
        public Program() : base(Tizen.NUI.NUIApplication.WindowMode.Transparent)
        {
            Logger.Log("");
        }
       
        /// <summary>
        /// Asks the platform to exit the running application. It is used when the default assistant
        /// does not match and when initialization throws.
        /// </summary>
        public static void ExitApp()
        {
            Logger.Log("exit.");
            Tizen.Applications.Application.Current.Exit();
        }

        protected override void OnCreate()
        {
            Logger.Log("");
            // The default voice-assistant app id must equal BIXBY_VA_APP_ID for the app to be
            // wanted; any other assistant triggers an exit request.
            if (TVStatusGetter.Instance.GetDefaultVaAppId() != CommonDefine.BIXBY_VA_APP_ID)
            {
                Logger.Log("current VA is not bixby. exit");
                ExitApp();
            }
            base.OnCreate();
            Init();
        }

        /// <summary>
        /// The singletons are started in a fixed order, beginning with FLUX components as the
        /// existing comment requires. Any exception from these steps is logged and leads to an exit
        /// request rather than propagating to the framework.
        /// </summary>
        private void Init()
        {
            Logger.Log("");

            try
            {
                //should be called first before other functions are called FLUX.
                ComponentEntry.Initialize();
                MessagePortManager.Instance.Init();
                ViewManager.Instance.Init();
                BixbyManager.Instance.Init();
                MessageConnectionStub.Instance.Init();
                EventMediator.ListenEvent(Events.EVENT_EXIT_PROGRAM, OnExitProgram);
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e);
                ExitApp();
            }
        }

        /// <summary>
        /// Handler for EVENT_EXIT_PROGRAM, which AppLauncher raises after forwarding a voice
        /// command. It only lowers the window, so the process and its singletons stay alive for the
        /// next request.
        /// </summary>
        private void OnExitProgram(object o)
        {
            Logger.Log("");
            ViewManager.Instance.LowerWindow();
        }

        /// <summary>
        /// Scans the extra-data keys in enumeration order. For wake_up, "1" shows the voice view
        /// and "0" hides it, and both return at once. Any other value hits the break, which ends
        /// the scan, so later keys such as Toast are not read. A null wake_up or Toast value
        /// returns early. Toast with the value NoWakeUp shows the continuous-dialogue-not-supported
        /// toast, and the loop then goes on to the next key.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Logger.Log("");
            //Get the bundle data from the app control.
            Tizen.Applications.ReceivedAppControl receivedAppControl = e.ReceivedAppControl;
            if (receivedAppControl != null)
            {
                string appID = receivedAppControl.CallerApplicationId;
                Logger.Log("appID: " + appID);

                //Get the extra data using the key
                if (receivedAppControl.ExtraData != null)
                {
                    var keys = receivedAppControl.ExtraData.GetKeys();
                    if (keys == null)
                        return;
                    foreach (string key in keys)
                    {
                        Logger.Log("key:" + key);
                        if (key == "wake_up")
                        {
                            string wakeUpData = receivedAppControl.ExtraData.Get(key) as string;
                            if (wakeUpData == null)
                                return;

                            if (wakeUpData == "1")
                            {
                                Logger.Log("FarField VoiceApp Show.....");
                                ViewManager.Instance.HandleVoiceAppShow(true);
                                return;
                            }
                            else if (wakeUpData == "0")
                            {
                                Logger.Log("FarField VoiceApp Hide.....");
                                ViewManager.Instance.HandleVoiceAppHide(true);
                                return;
                            }
                            break;
                        }
                        if (key == "Toast")
                        {
                            string toastData = receivedAppControl.ExtraData.Get(key) as string;
                            if (toastData == null)
                                return;

                            if (toastData== "NoWakeUp")
                            {
                                Logger.Log("NoWakeUp Toast Show.....");
                                ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lowers the window before the base pause handling, which is the same step the exit event
        /// takes.
        /// </summary>
        protected override void OnPause()
        {
            Logger.Log("");
            ViewManager.Instance.LowerWindow();
            base.OnPause();
        }

        protected override void OnResume()
        {
            Logger.Log("");
            base.OnResume();
        }

        /// <summary>
        /// Native hints are freed first, followed by views, message ports, Bixby and the connection
        /// stub. If any step throws, the remaining releases and base.OnTerminate are skipped and
        /// the exception is only logged.
        /// </summary>
        protected override void OnTerminate()
        {
            try
            {
                Logger.Log("");
                // Release unmanaged resource
                releaseVoiceHint();
                ViewManager.Instance.Finish();
                MessagePortManager.Instance.Release();
                BixbyManager.Instance.Release();
                MessageConnectionStub.Instance.Finish();
                base.OnTerminate();
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e);
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            Logger.Log("");
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            Logger.Log("");
            base.OnLocaleChanged(e);
        }

        /// <summary>
        /// Exceptions escaping Run are logged, and Main then returns normally.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                Logger.Log("main function");
                if (myProgram != null)
                {
                    Logger.Log("myProgram runing");
                    myProgram.Run(args);
                }

            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e);
            }
        }
    }
}
