/*
 * Routes named events to handlers through one static table. ListenEvent adds a handler to the
 * multicast delegate stored under a name. UnListenEvent takes a handler off and drops the name
 * once no handler is left. TriggerEvent calls every handler under that name with one optional
 * object. The table is shared by all callers, so a handler must be registered before the trigger
 * to receive it.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CNCapsule
{
    public static class EventMediator
    {
        /// <summary>
        /// Key is the event name and value is a multicast delegate. The value is not left null,
        /// because UnListenEvent removes the key when the last handler goes.
        /// </summary>
        private static Dictionary<string, _EventHandler> eventTable = new Dictionary<string, _EventHandler>();

        /**
         * Register specific event
         * 
         * @param eventName - Event name
         * @param eh - EventHandler, the handler will been called while event triggered
         */
        public static void ListenEvent(string eventName, _EventHandler eh)
        {

            if (eventTable.ContainsKey(eventName))
            {
                // Delegate.Combine appends, so adding the same handler twice makes it run twice
                // per trigger.
                eventTable[eventName] = (_EventHandler)Delegate.Combine(eventTable[eventName], eh);
            }
            else
            {
                Logger.I("Register new event: " + eventName);
                eventTable.Add(eventName, eh);
            }
        }

        /**
         * Remove specific event from watch list
         * 
         * @param eventName - Event name
         * @param eh - EventHandler
         */
        public static void UnListenEvent(string eventName, _EventHandler eh)
        {

            if (eventTable.ContainsKey(eventName))
            {
                // Delegate.Remove drops the last matching occurrence, and removing a handler that
                // was never added leaves the list unchanged.
                eventTable[eventName] = (_EventHandler)Delegate.Remove(eventTable[eventName], eh);
                if (eventTable[eventName] == null)
                {
                    Logger.I(string.Format("Empty handler, remove event: {0} ", eventName));
                    eventTable.Remove(eventName);
                }
            }
            else
            {
                Logger.E("Can not find event: " + eventName);
            }
        }

        /**
         * Trigger event
         * 
         * @param eventName - Event name
         * @param userdata - Event params, could empty (default = null)
         */
        public static void TriggerEvent(string eventName, object userdata = null)
        {
            Logger.I("Trigger event: " + eventName);
            if (eventTable.ContainsKey(eventName) && eventTable[eventName] != null)
            {
                // Each delegate is invoked on its own, so an exception from one handler is logged
                // and the rest still run.
                Delegate[] list = eventTable[eventName].GetInvocationList();
                Logger.I("Find handler count: " + list.Length);
                foreach (var item in list)
                {
                    try
                    {
                        (item as _EventHandler).Invoke(userdata);
                    }
                    catch (Exception e)
                    {
                        Logger.I("Invoke exception: " + e.Message);
                        Logger.I("trace: " + e.StackTrace);
                    }
                }
            }
            else
            {
                Logger.E("Can not find event: " + eventName);
            }
        }
    }
}
