/*
 * Opens an external number-pad application through a shared AppControl and tracks whether it is
 * showing by listening to a vconf key. RenderView remembers the parent view, saves and clears its
 * four directional focus links, then sends the launch request. When the vconf key changes to any
 * value other than 1, the saved focus links are written back to that parent and InputBackEvent is
 * raised with the value cast to NumPadStatus. The constructor registers the vconf listener;
 * Dispose sends a hide request, drops subscribers and removes the listener.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;

namespace CSServiceProvider
{
    /// <summary>
    /// Event arguments that carry one arbitrary object supplied by the caller.
    /// </summary>
    public class InputBackEventArgs : EventArgs
    {
        public object UserData { get; set; }
        public InputBackEventArgs(object userData)
        {
            UserData = userData;
        }
    }
    public class NumberPadView
    {
        /// <summary>
        /// Raised from the vconf callback only when the status is not 1; the payload is the raw
        /// integer cast to NumPadStatus.
        /// </summary>
        public event EventHandler<NumPadStatus> InputBackEvent = null;

        /// <summary>
        /// One instance is reused for both launch and hide requests, so extra data added by earlier
        /// calls is still attached when later requests are sent.
        /// </summary>
        AppControl appControl = new AppControl();

        private bool isNumberPadShow = false;
        private View parentView = null;

        /*** focus chain saving variable ***/
        private View LeftFocusableView = null;
        private View RightFocusableView = null;
        private View UpFocusableView = null;
        private View DownFocusableView = null;

        public NumberPadView()
        {
            appControl.ApplicationId = "org.tizen.function-osd";
            SetVconfListener();
        }

        /// <summary>
        /// Subscribers are cleared before the listener is removed, so a status change arriving in
        /// between reaches nobody.
        /// </summary>
        public void Dispose()
        {
            Log.Info("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "Dispose", 45);
            HideView();
            InputBackEvent = null;
            UnsetVconfListener();
        }

        public void RenderView(View view)
        {
            Log.Info("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "RenderView", 58);
            parentView = view;

            // Clearing the parent's focus links before the launch keeps directional keys from
            // moving focus out of the parent while the pad is on screen.
            SaveAndBlockFocus(parentView);

            try
            {
                appControl.ExtraData?.Add("launch_mode", "launch_no_toggle");
                appControl.ExtraData?.Add("skipdone", "skip");
                appControl.ExtraData?.Add("type", "NUM_ZIP");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Log.Err("Exception: " + e.Message, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "RenderView", 71);
            }
        }

        /*** save current setting & block focus ***/
        private void SaveAndBlockFocus(View view)
        {
            if (view == null)
            {
                return;
            }

            LeftFocusableView = view.LeftFocusableView;
            RightFocusableView = view.RightFocusableView;
            UpFocusableView = view.UpFocusableView;
            DownFocusableView = view.DownFocusableView;

            view.LeftFocusableView = null;
            view.RightFocusableView = null;
            view.DownFocusableView = null;
            view.UpFocusableView = null;
        }

        /*** border back to saved setting ***/
        private void ResaveOldFocusRule(View view)
        {
            if (view == null)
            {
                return;
            }

            view.LeftFocusableView = LeftFocusableView;
            view.RightFocusableView = RightFocusableView;
            view.DownFocusableView = DownFocusableView;
            view.UpFocusableView = UpFocusableView;
        }

        public void HideView()
        {
            try
            {
                appControl.ExtraData?.Add("cmd", "hide");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Log.Err("Exception: " + e.Message, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "HideView", 113);
            }
        }

        private void SetVconfListener()
        {
            Log.Info("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "SetVconfListener", 119);

            // Registers OnNumberPadStatusChanged for the NUMBERPAD_STATUS key with no user data.
            unsafe
            {
                Tizen.TV.System.Vconf.NotifyKeyChanged(CommonDefines.NUMBERPAD_STATUS, OnNumberPadStatusChanged, IntPtr.Zero);
            }
        }

        private void UnsetVconfListener()
        {
            Log.Info("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "UnsetVconfListener", 126);

            Tizen.TV.System.Vconf.IgnoreKeyChanged(CommonDefines.NUMBERPAD_STATUS, OnNumberPadStatusChanged);
        }

        /// <summary>
        /// Ignores the node argument and reads the key again to get the current integer value.
        /// </summary>
        private void OnNumberPadStatusChanged(IntPtr node, IntPtr userData)
        {
            Log.Info("", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "OnNumberPadStatusChanged", 133);
            int status;

            Tizen.TV.System.Vconf.GetInt(CommonDefines.NUMBERPAD_STATUS, out status);
            Log.Info($"Number pad vconf status: {status} ", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.CSSP-23.12.08124/com.quavilor.tv.CSSP/src/view/NumberPadView.cs", "OnNumberPadStatusChanged", 136);
            
            // Example: a value of 1 only marks the pad as shown; a value of 0 marks it hidden,
            // restores the parent's focus links and raises InputBackEvent with (NumPadStatus)0.
            if (1 == status)
            {
                isNumberPadShow = true;
            }
            else
            {
                isNumberPadShow = false;
                ResaveOldFocusRule(parentView);
                InputBackEvent?.Invoke(this, (NumPadStatus)status);
            }
        }
    }
}
