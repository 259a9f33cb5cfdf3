/*
 * Builds a right-aligned horizontal row of three icon buttons, minimize, maximize and close, for a
 * desktop window. An event from the mediator enables or disables all three together. Pressing
 * Return on an enabled close button raises the quit event through the same mediator. The layout
 * subscribes to the icon-status event when built and unsubscribes when disposed.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Footer of the "Flip" desktop window: minimize, maximize and close icons. Close quits the app from the menu bar.
    /// </summary>
    internal class FooterLayout : Layout
    {
        private DesktopWindow windowDesktop;
        private ButtonBasicIcon minIcon;
        private ButtonBasicIcon maxIcon;
        private ButtonBasicIcon closeIcon;

        public FooterLayout(DesktopWindow desktopWindow) : base(LayoutTypes.HorizontalLayout)
        {
            windowDesktop = desktopWindow;
            Name = "footerUI";
            UnitSizeHeight = OSDDefines.DESKTOP_WINDOW_HEADER_UINT_HEIGHT;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Right;

            minIcon = CreateIcon(CommonDefines.Name_Footer_MinIcon);
            maxIcon = CreateIcon(CommonDefines.Name_Footer_MaxIcon);
            closeIcon = CreateIcon(CommonDefines.Name_Footer_CloseIcon);
            // Only the close icon handles keys; minimize and maximize have no handler here.
            closeIcon.KeyEvent += OnCloseKey;

            // Registered for the layout's lifetime; Dispose removes it.
            EventMediator.On(CommonDefines.EVENT_UPDATE_ICON_STATUS, OnUpdateIconStatus);
        }

        private ButtonBasicIcon CreateIcon(string name)
        {
            ButtonBasicIcon icon = new ButtonBasicIcon("C_ButtonBasicIcon_01");
            icon.Name = name;
            // Icons are added in creation order, so they sit as minimize, maximize, close, each 3
            // by 3 units.
            icon.UnitSize = new UnitSize(3, 3);
            Add(icon);
            return icon;
        }

        /// <summary>
        /// While a message box that must be answered is shown, the window icons are disabled.
        /// </summary>
        private void OnUpdateIconStatus(object obj)
        {
            // Any payload other than a boxed true, including null, enables the icons.
            bool disable = obj is bool b && b;
            AppsLogger.Log("disable = " + disable);
            minIcon.Disabled = disable;
            maxIcon.Disabled = disable;
            closeIcon.Disabled = disable;
        }

        private bool OnCloseKey(object source, View.KeyEventArgs e)
        {
            // Acts on key-down only, and not while the icon is disabled; returning true consumes
            // the key.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && !closeIcon.Disabled)
            {
                AppsLogger.Log("quit from the menu bar", AppsLogger.LogLevel.LOG_ERROR);
                EventMediator.Trigger(CommonDefines.EVENT_QUIT_FROM_MENUBAR_ON_FLIP, null);
                return true;
            }
            return false;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second Dispose removing the handler again.
            if (Disposed)
            {
                return;
            }
            EventMediator.Remove(CommonDefines.EVENT_UPDATE_ICON_STATUS, OnUpdateIconStatus);
            base.Dispose(type);
        }
    }
}
