/*
 * Keeps one local message port through which the C# app talks to the setup wizard. Init opens a
 * port named after CommonData.nativeAppID and listens on it. SendMessageToWizard packs a page name
 * and a message into a bundle and sends it to the wizard's port under the same app ID.
 * MessageReceived_Callback turns the wizard's commands into LaunchManager calls and window
 * changes. When creating the port or sending fails in the handled cases, a one-second timer
 * retries up to 30 times. The messagePort field is shared by every path, and bundleMsg carries the
 * last outgoing message to the send retry.
 */
using System;
using System.Reflection;
using CSServiceProvider.CommonUtil;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;

namespace CSServiceProvider
{
    public class MessagePortUtil
    {
        /// <summary>
        /// There is a single shared instance, and the private constructor stops others from being
        /// made, so all callers share one port and one pair of retry timers.
        /// </summary>
        public static MessagePortUtil Instance { get; } = new MessagePortUtil();
        /// <summary>
        /// Holds the last bundle built by SendMessageToWizard, and the send retry timer resends it.
        /// A newer call made before a retry fires replaces what gets resent.
        /// </summary>
        private Bundle bundleMsg;
        public MessagePort messagePort = null;
        Timer createTimer = null;
        Timer sendMsgTimer = null;
        /// <summary>
        /// Tick counters for the two retry timers. Each is reset to 0 before its timer starts and
        /// stops the timer once it passes 30.
        /// </summary>
        private int createTimerSecs = 0;
        private int sendMsgTimerSec = 0;
        /// <summary>
        /// Set true by Init and on Hide_Csharp_App, and false once a page is shown.
        /// </summary>
        private bool isFirstLaunch = true;

        private MessagePortUtil()
        {
            Log.Start("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 20);
        }

        public void Init()
        {
            isFirstLaunch = true;
            CreateMessagePort();
        }

        public void DeInit()
        {
            if (messagePort != null)
            {
                // The handler is unhooked before disposing. The field is then nulled so that a
                // later Init gets past CreateMessagePort's guard and opens a new port.
                messagePort.MessageReceived -= MessageReceived_Callback;
                messagePort.Dispose();
                messagePort = null;
            }
        }

        private void CreateMessagePort()
        {
            Log.Start("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 38);
            try
            {
                // Guards against a second Init opening another listener on the same port name.
                if (messagePort != null)
                {
                    Log.Err("messageport already in use,should be return.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 43);
                    return;
                }
                Log.Err("create messageport: CSServiceProvider_MessagePort", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 46);
                // The local port name is the native app ID plus a fixed suffix, and the wizard
                // must send to exactly this name.
                messagePort = new MessagePort(CommonData.nativeAppID + "_CSServiceProvider_MessagePort", false);
                if (messagePort == null)
                {
                    Log.Err("create messageport failed.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 50);
                    createTimerSecs = 0;
                    TimerUtil.StartTimer(ref createTimer, 1000, CreateMessagePortTimerCB);
                    return;
                }
                // The handler is subscribed before Listen, so no message delivered once listening
                // starts goes unhandled.
                messagePort.MessageReceived += MessageReceived_Callback;
                messagePort.Listen();
            }
            catch (Exception e)
            {
                // A failure here is only logged, and no retry timer is started on this path.
                Log.All("messageport create failed: " + e.Message, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 60);
            }
        }

        /// <summary>
        /// Retry tick for creating the port: true runs it again and false stops it. It stops after
        /// a successful Listen or once the counter passes 30, so there are at most 30 attempts one
        /// second apart. An exception falls through to the final return true and is retried.
        /// </summary>
        private bool CreateMessagePortTimerCB(object source, EventArgs e)
        {
            Log.Start("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 65);
            try
            {
                createTimerSecs++;
                if (createTimerSecs > 30)
                {
                    Log.Err("create timer failed.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 71);
                    return false;
                }
                messagePort = new MessagePort(CommonData.nativeAppID + "_CSServiceProvider_MessagePort", false);
                if (messagePort == null)
                {
                    Log.Err("create messageport failed.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 77);
                    return true;
                }
                messagePort.MessageReceived += MessageReceived_Callback;
                messagePort.Listen();
                return false;
            }
            catch (Exception ex)
            {
                Log.All("messageport create failed: " + ex.Message, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 87);
            }
            return true;
        }

        /// <summary>
        /// Sends the page name and message under the keys Current_Csharp_Page and
        /// Message_From_Csharp. With no port yet, or on InvalidOperationException, the bundle stays
        /// in bundleMsg and a one-second retry timer starts. Any other exception is only logged.
        /// </summary>
        public void SendMessageToWizard(string currentPageName, string strMessage)
        {
            Log.Err("currentPageName=" + currentPageName + ",strMessage=" + strMessage, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 94);

            try
            {
                bundleMsg = new Bundle();
                bundleMsg.AddItem("Current_Csharp_Page", currentPageName);
                bundleMsg.AddItem("Message_From_Csharp", strMessage);

                if (messagePort == null)
                {
                    Log.Err("messagePort is null.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 103);
                    sendMsgTimerSec = 0;
                    TimerUtil.StartTimer(ref sendMsgTimer, 1000, SendMessagePortTimerCB);
                    return;
                }
                // The target is the port named nativeAppID plus _UGProviderSetup_MessagePort in
                // the app nativeAppID, which is the same port RemotePortUtil watches.
                messagePort.Send(bundleMsg, CommonData.nativeAppID, CommonData.nativeAppID + "_UGProviderSetup_MessagePort");
            }
            catch (System.InvalidOperationException)
            {
                Log.Err("remote messageport is not found or occured I/O error.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 112);
                //SEND_MESSAGE_FAILED (if please, recommended retrying to send after some milliseconds)
                sendMsgTimerSec = 0;
                TimerUtil.StartTimer(ref sendMsgTimer, 1000, SendMessagePortTimerCB);
            }
            catch (Exception ex)
            {
                Log.Err("Exception: " + ex.Message, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 118);
            }


        }

        /// <summary>
        /// Resend tick: true retries and false stops. It stops after a send that does not throw, on
        /// any exception other than InvalidOperationException, or once the counter passes 30. For
        /// example, the tick that moves sendMsgTimerSec from 30 to 31 ends the retry without
        /// sending.
        /// </summary>
        private bool SendMessagePortTimerCB(object source, EventArgs args)
        {
            Log.Err($"sendMsgTimerSec={sendMsgTimerSec}", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 123);
            sendMsgTimerSec++;
            if (sendMsgTimerSec > 30)
            {
                Log.Err("send message timeout.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 127);
                return false;
            }

            try
            {
                Log.Err($"sendMsgTimerSec={sendMsgTimerSec}", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 132);
                if (messagePort != null)
                {
                    Log.Err($"sendMsgTimerSec={sendMsgTimerSec}", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 135);
                    messagePort.Send(bundleMsg, CommonData.nativeAppID, CommonData.nativeAppID + "_UGProviderSetup_MessagePort");
                }
                else
                {
                    Log.Err($"sendMsgTimerSec={sendMsgTimerSec}", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 140);
                    return true;
                }

            }
            catch (InvalidOperationException)
            {
                Log.Err("remote messageport is not found or occured I/O error.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 146);
                return true;
            }
            catch (Exception ex)
            {
                Log.Err("Exception: " + ex.Message, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 151);
            }
            Log.Err($"sendMsgTimerSec={sendMsgTimerSec}", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 154);
            return false;
        }

        /// <summary>
        /// Dispatches on the bundle's Message_Type: Exit and Hide go to LaunchManager,
        /// Show_Page_Name brings the window up and opens the requested page, and Mobile_Oobe_Setup
        /// goes to the mobile setup handler. Other types are ignored. A missing or null type ends
        /// in the catch and is only logged.
        /// </summary>
        void MessageReceived_Callback(object sender, MessageReceivedEventArgs e)
        {
            if (e == null || e.Message == null)
            {
                Log.Err("e/e.Message is null", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 161);
                return;
            }
            Log.Start("App ID: " + e?.Remote?.AppId + ", PortName: " + e?.Remote?.PortName, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 164);

            try
            {
                string msgType = e.Message.GetItem<string>("Message_Type");
                Log.Err("msgType: " + msgType, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 169);
                if (msgType.Equals("Exit_Csharp_App"))
                {
                    LaunchManager.Instance.ExitCsharpApp(e);
                }
                else if (msgType.Equals("Hide_Csharp_App"))
                {
                    LaunchManager.Instance.HideCsharpApp(e);
                    isFirstLaunch = true;
                }
                else if (msgType.Equals("Show_Page_Name"))
                {
                    Log.Info("call AttachWindow.", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 185);
                    Log.Err("nativeAppID = " + CommonData.nativeAppID + ",curAppID = " + CommonData.curAppID, GetType().FullName, MethodInfo.GetCurrentMethod().Name, 186);
                    //if i try to show, must detach window then attach window. otherwise wizard doesn't show the cinema mode page.
                    ApplicationManager.DetachWindow(CommonData.curAppID);
                    // Re-attaches the C# window (curAppID) to the native app's window
                    // (nativeAppID) before the window is shown.
                    ApplicationManager.AttachWindow(CommonData.nativeAppID, CommonData.curAppID);
                    isFirstLaunch = false;
                    CCommonUtil.UpdateCpuBoosting();
                    Window.Instance.Show();
                    LaunchManager.Instance.LaunchSpecialPage(e);
                }
                else if (msgType.Equals("Mobile_Oobe_Setup")) {
                    LaunchManager.Instance.HandleMobileOOBE(e);
                }

            }
            catch (Exception ex)
            {
                Log.All(ex.ToString(), GetType().FullName, MethodInfo.GetCurrentMethod().Name, 209);
            }
        }
    }
}
