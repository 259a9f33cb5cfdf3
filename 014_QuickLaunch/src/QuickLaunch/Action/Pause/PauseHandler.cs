/*
 * When initialized, this pauses the current partial app if its id is in a fixed list. It then
 * watches the full-screen app key in vconf and raises OnSelfPause on every change, so subscribers
 * can pause QuickLaunch. Terminate removes that watch. Initialize unregisters before registering,
 * so calling it twice does not add a second callback.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace QuickLaunch.Action.Pause
{
    internal class PauseHandler : Singleton<PauseHandler>
    {
        public delegate void OnSelfPauseDelegate();
        /// <summary>
        /// The empty delegate means OnSelfPause can be raised with no subscribers without a null
        /// check or a NullReferenceException.
        /// </summary>
        public event OnSelfPauseDelegate OnSelfPause = delegate { };

        private static string CurrentFullScreenAppId = "memory/appfw/current_fullscreen_appid";

        static readonly List<string> TargetPauseAppList = new List<string>
          {
              "com.quavilor.tv.csfs",
              "com.quavilor.tv.quicksetting",
              "com.quavilor.tv.stpreview-quickpanel",
          };

        public PauseHandler()
        {
        }

        public void Initialize()
        {
            PauseTargetApps();

            UnregisterCallback();
            RegisterCallback();
        }

        public void Terminate()
        {
            UnregisterCallback();
        }

        private void RegisterCallback()
        {
            try
            {
                // A nonzero return from vconf means failure, and it is only logged. Exceptions are
                // caught here too, so Initialize always finishes.
                if (Vconf.NotifyKeyChanged(CurrentFullScreenAppId, OnFullScreenAppChanged, IntPtr.Zero) != 0)
                {
                    Log.E($"vconf[{CurrentFullScreenAppId}] Notify error");
                }
            }
            catch (Exception e)
            {
                Log.E($"Fail to get vconf callback err : " + e.Message);
            }
        }

        private void UnregisterCallback()
        {
            try
            {
                if (Vconf.IgnoreKeyChanged(CurrentFullScreenAppId, OnFullScreenAppChanged) != 0)
                {
                    Log.E($"vconf[{CurrentFullScreenAppId}] Ignore error");
                }
            }
            catch (Exception e)
            {
                Log.E("Fail to ignore vconf callback err : " + e.Message);
            }
        }

        /// <summary>
        /// This runs on any change of the watched key. The new value is never read, so every change
        /// of full-screen app pauses QuickLaunch.
        /// </summary>
        private void OnFullScreenAppChanged(IntPtr node, IntPtr userData)
        {
            // pause quick launch.
            Log.E($"Full Screen App is changed. So pause QuickLaunch.");
            OnSelfPause();
        }

        private void PauseTargetApps()
        {
            Log.E("PauseCurrentPartialApp");

            var currentPartialApp = GetCurrentPartialApp();

            // If vconf returns null, Contains gives false because the list holds no null, so
            // nothing is paused.
            if (TargetPauseAppList.Contains(currentPartialApp))
            {
                Log.E($"{currentPartialApp} is target pause case. So pause app.");
                AppManagerExtension.PauseApp(currentPartialApp);
            }
        }

        private static string CurrentPartialAppId = "memory/appfw/current_partial_appid";

        private static string GetCurrentPartialApp()
        {
            var currentPartialApp = Vconf.GetString(CurrentPartialAppId);
            // The null-coalescing only keeps the log line valid. The caller still gets null.
            Log.E($"{currentPartialApp ?? ""}");

            return currentPartialApp;
        }
    }
}
