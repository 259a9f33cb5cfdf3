/*
 * Bottom-centred strip that fills its parent's width, keeps its natural height and draws the quick
 * launch background image.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.Source;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Action.Network;
using Tizen.TV.System;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Uix.Tts;
using Tizen.TV.Application.Utility;
using QuickLaunch.Action.Pause;
using QuickLaunch.Apps;
using QuickLaunch.System.AutoRotation;
using QuickLaunch.System;
using QuickLaunch.Common.System.Key;

namespace QuickLaunch.View
{
    internal class MainLayout : Layout
    {
        public MainLayout() : base()
        {
            Log.E("MainLayout Create");
            // 0x2d is 45 units.
            UnitSizeHeight = 0x2d;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            LayoutParam.Align = Aligns.BottomCenter;
            BackgroundImage = ResourceUtil.GetResourcePathOnlyPng("quicklaunch_bg");
            // Starts fully transparent, so nothing shows until other code raises its opacity.
            Opacity = 0.0f; // Default setting
        }
    }
}
