/*
 * Grabs a fixed set of remote-control keys for the main NUI window on Initialize and releases the
 * same set on Terminate. Both paths get their list from GetGrabKeyList, so the grabbed and
 * released keys stay identical. Back, exit, arrow, Return and More keys are grabbed shared, while
 * Home and channel up/down are grabbed exclusive.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;

namespace QuickLaunch.Common.System.Key
{
    class KeyMonitor : Singleton<KeyMonitor>
    {
        public KeyMonitor()
        {
        }

        public void Initialize()
        {
            GrabKeysForMainWindow();
        }

        /// <summary>
        /// Meant to follow Initialize, since it releases the keys that Initialize grabbed.
        /// </summary>
        public void Terminate()
        {
            UnGrabKeysForMainWindow();
        }

        /// <summary>
        /// Builds a fresh list on each call. Editing it changes both grab and ungrab together, so
        /// the two cannot drift apart.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> GetGrabKeyList()
        {
            return new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.SHARED),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.SHARED),

                new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.SHARED),
                new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.SHARED),
                new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.SHARED),
                new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.SHARED),
                new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.SHARED),
                new KeyValuePair<string, TVKeyGrabModes>("XF86More", TVKeyGrabModes.SHARED),

                new KeyValuePair<string, TVKeyGrabModes>("XF86Home", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel", TVKeyGrabModes.EXCLUSIVE),
                new KeyValuePair<string, TVKeyGrabModes>("XF86LowerChannel", TVKeyGrabModes.EXCLUSIVE)
            };
        }

        private void GrabKeysForMainWindow()
        {
            Log.E("GrabKeysForMainWindow START");
            List<KeyValuePair<string, TVKeyGrabModes>> grabKeyList = GetGrabKeyList();
            TVWindow.GrabKeyList(Window.Instance, grabKeyList);
            Log.E("GrabKeysForMainWindow END");
        }

        private void UnGrabKeysForMainWindow()
        {
            Log.E("UnGrabKeysForMainWindow START");
            // Rebuilt rather than cached, because the list's content is the same on each call.
            var ungrabKeyList = GetGrabKeyList();
            TVWindow.UnGrabKeyList(Window.Instance, ungrabKeyList);
            Log.E("UnGrabKeysForMainWindow END");
        }
    }
}
