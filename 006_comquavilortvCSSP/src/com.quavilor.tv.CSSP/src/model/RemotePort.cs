/*
 * Watches the wizard's message port, named from CommonData.nativeAppID plus
 * _UGProviderSetup_MessagePort, and exits the program when that port goes away. The registration
 * state is kept on the singleton, so an Unregistered event causes an exit only after a Registered
 * event has been seen.
 */
using System.Reflection;
using Tizen.Applications;
using Tizen.Applications.Messages;

namespace CSServiceProvider
{
    public class RemotePortUtil
    {
        public static RemotePortUtil Instance { get; } = new RemotePortUtil();
        private RemotePort remotePort = null;
        private bool isRemotePortRegistered = false;

        private RemotePortUtil() { 
            Log.Start("", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 13);
        }

        public void Init()
        { 
            CreateRomotePort();
        }

        public void DeInit()
        {
            if (remotePort != null)
            {
                remotePort.RemotePortStateChanged -= RemotePortStateChanged;
                remotePort.Dispose();
                remotePort = null;
            }
        }

        /// <summary>
        /// Always returns true. It clears the registered flag, so each new watch starts as
        /// unregistered.
        /// </summary>
        bool CreateRomotePort()
        {
            Log.Err("nativeAppID = " + CommonData.nativeAppID + ", MessagePort_To = UGProviderSetup_MessagePort", GetType().FullName, MethodInfo.GetCurrentMethod().Name, 30);
            remotePort = new RemotePort(CommonData.nativeAppID, CommonData.nativeAppID + "_UGProviderSetup_MessagePort", false);
            isRemotePortRegistered = false;
            remotePort.RemotePortStateChanged += RemotePortStateChanged;            
            return true;
        }

        /// <summary>
        /// This static handler reaches the state through Instance. An Unregistered event that comes
        /// before any Registered one, such as before the wizard has started, is only logged.
        /// </summary>
        static void RemotePortStateChanged(object sender, RemotePortStateChangedEventArgs e)
        {
            switch (e.Status)
            {
                case State.Registered:
                    Instance.isRemotePortRegistered = true;
                    Log.Err("Remote Port Registered ", Instance.GetType().FullName, MethodInfo.GetCurrentMethod().Name, 43);
                    break;
                case State.Unregistered:
                    Log.Err("Remote Port Unregistered ", Instance.GetType().FullName, MethodInfo.GetCurrentMethod().Name, 46);
                    if (Instance.isRemotePortRegistered)
                    {
                        Log.Err("exit CSCPP.", Instance.GetType().FullName, MethodInfo.GetCurrentMethod().Name, 49);
                        Program.Instance.Exit();
                    }
                    break;
            }
        }
    }
}
