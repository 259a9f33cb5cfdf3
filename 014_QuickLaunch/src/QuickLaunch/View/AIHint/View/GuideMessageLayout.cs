/*
 * Builds a horizontal strip holding a voice view followed by the guide text box. The strip fills
 * the parent width at the guide-message height. It starts fully transparent, and Terminate drops
 * opacity back to zero, so each new session begins hidden until the owner animates it. Initialize,
 * Terminate and Destroy forward only to the voice view.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.AIHint.View.Item;
using QuickLaunchAppTextResource;
using QuickLaunch.View;
using QuickLaunch.View.AIHint.View.Item;
using Tizen.NUI;
using QuickLaunch.System;

namespace QuickLaunch.View.AIHint.View
{
    class GuideMessageLayout : Layout
    {
        VoiceView voiceView;
        GuideMessageTextView guideMessageView;

        public GuideMessageLayout() : base(LayoutTypes.Horizontal)
        {
            UnitSize = new UnitSize(0, ViewConstants.GuideMessgeLayoutHeight);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            LayoutParam.ItemGap = 0;
            LayoutParam.Padding.Left = ViewConstants.PaddingLeft;
            CreateUI();
            UpdateLayout();
            Opacity = 0.0f;
        }

        public void Initialize()
        {
            voiceView.Initialize();
        }

        public void Terminate()
        {
            voiceView.Terminate();
            Opacity = 0.0f;
        }

        public void Destroy()
        {
            voiceView.Destroy();
        }

        private void CreateUI()
        {
            voiceView = new VoiceView();
            Add(voiceView);
            guideMessageView = new GuideMessageTextView();
            Add(guideMessageView);
        }
    }
}
