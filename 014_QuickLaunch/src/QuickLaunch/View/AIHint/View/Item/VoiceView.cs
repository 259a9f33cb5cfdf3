/*
 * Non-focusable frame animation loaded from a JSON resource and looped; Initialize starts
 * playback, Terminate stops it and Destroy disposes the view.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.AIHint.View;
using QuickLaunch.System;

namespace QuickLaunch.AIHint.View.Item
{
    internal class VoiceView : FrameImageBox
    {
        public VoiceView()
        {
            // Width and height both use VoiceItemSize, which keeps the view square.
            UnitSize = new UnitSize(ViewConstants.VoiceItemSize, ViewConstants.VoiceItemSize);
            Focusable = false;
            CreateUI();
        }

        public void Initialize()
        {
            base.Play();
        }

        public void Terminate()
        {
            Stop();
        }

        public void Destroy()
        {
            base.Dispose();
        }

        private void CreateUI()
        {
            JsonFilePath = ResourceUtil.GetResourcePathJson("glow_effect/quicklaunch_glow");
            LoopCount = -1; // infinite     
        }
    }
}
