/*
 * Declares view event delegate types and a helper that turns on pointer input for widgets.
 * AddWidgetMouseSupport switches the global pointing mode, and SetMouseEvent and RemoveMouseEvent
 * attach and detach the handlers in mouseExecute on single components, ignoring null ones.
 */
using Tizen.NUI;

using Tizen.NUI.Components;
using System;
using Tizen.NUI.BaseComponents;

using CSServiceProvider;
using Tizen.TV.UIFW.UIConfig;
using UT = CSServiceProvider.CommonUtil.CCommonUtil;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider.ActionHandler
{
    public class ActionHandler
    {
        // The obj parameter specifies the view that is the source of the event.
        public delegate void ClickHandler(View obj);
        public delegate void FocusHandler(View obj);
        public delegate void CloseHandler(View obj);
    }

    public class WidgetMouseSupport
    {
        private DateTime returnClickTime = DateTime.MinValue;

        public event EventHandler<Component.ExecuteEventArgs> mouseExecute;

        public static void AddWidgetMouseSupport()
        {
            UIConfig.SupportPointingMode = UIConfig.PointingMode.PointingModeProvide;
        }

        public void SetMouseEvent(Component com)
        {
            Log.Start();
            if (com != null)
            {
                // Adds the handlers subscribed to mouseExecute at this moment; handlers added to
                // mouseExecute later are not attached to this component, and removal below only
                // matches if the same handlers are still subscribed.
                com.Execute += mouseExecute;
                com.PointingBehavior = PointingBehaviorMode.UsePointingBehavior;
            }
        }

        public void RemoveMouseEvent(Component com)
        {
            if (com != null)
            {
                com.Execute -= mouseExecute;
            }
         }
     }

}
