/*
 * A singleton observer subscribed to ComponentObserver for selected, show, hide and focused
 * events. OnCompPreCondition accepts only Element arguments whose parent component has the ID
 * "d/apps.tab". For those it logs the event type, the component ID and the parent ID. It returns
 * false for every input. The post-condition and notify hooks do nothing.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components
{
    public class CompAppsTabObserver : Singleton<CompAppsTabObserver>, IComponentListener
    {
        /// <summary>
        /// The same mask is passed to both SubscribeListener and UnsubscribeListener, so both calls
        /// cover the same event set.
        /// </summary>
        private readonly uint mask = (uint)(
            Mask.EventType.Selected |
             Mask.EventType.Show |
             Mask.EventType.Hide |
             Mask.EventType.Focused);

        public static Dictionary<string, string> ImpressionLogTable = new Dictionary<string, string>();
        /// <summary>
        /// Subscription happens at construction; the finalizer removes it with the same mask.
        /// </summary>
        private CompAppsTabObserver()
        {
            AppsCommonLogger.Debug("");

            ComponentObserver.GetInstance().SubscribeListener(this, mask);
        }

        ~CompAppsTabObserver()
        {
            AppsCommonLogger.Debug("~");

            ComponentObserver.GetInstance().UnsubscribeListener(this, mask);
        }

        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            Component componentData = null;
            // Any argument that is not an Element leaves componentData null, which fails the ID
            // check below and returns false.
            if (obj is Element element)
            {
                componentData = element.Parent as Component;
            }

            // Events from every component other than "d/apps.tab" stop here without logging.
            if (componentData?.ID != "d/apps.tab")
                return false;

            AppsCommonLogger.Debug("eventType = " + eventType.ToString());
            AppsCommonLogger.Debug("componentData?.ID = " + componentData?.ID);
            AppsCommonLogger.Debug("componentData?.Parent?.ID = " + componentData?.Parent?.ID);

            // Each case only logs its event name; Exit logs nothing.
            switch (eventType)
            {
                case CompEventType.Run:
                    {
                        AppsCommonLogger.Debug("CompEventType.Run");
                    }
                    break;
                case CompEventType.Selected:
                    {
                        AppsCommonLogger.Debug("CompEventType.Selected");
                    }
                    break;
                case CompEventType.Show:
                    {
                        AppsCommonLogger.Debug("CompEventType.Show");
                    }
                    break;
                case CompEventType.Hide:
                    {
                        AppsCommonLogger.Debug("CompEventType.Hide");
                    }
                    break;
                case CompEventType.Focused:
                    {
                        AppsCommonLogger.Debug("CompEventType.Focused");
                        break;
                    }
                case CompEventType.Exit:
                    break;
            }

            // Every path, whether filtered or not, returns false.
            return false;
        }

        private void ProcessLangChange()
        {

        }

        private bool IsOptionRow(Component inputParent)
        {
            return false;
        }

        public void OnCompPostCondition(CompEventType eventType, object obj)
        {

        }

        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {

        }
    }
}
