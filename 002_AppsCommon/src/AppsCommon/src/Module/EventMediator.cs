using System;
using System.Diagnostics;
using System.Collections.Generic;
using Tizen.TV.Logger;
namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Static table of named events, each holding one combined delegate. While scoped, names are
    /// prefixed with the caller's namespace, so only code in the same namespace reaches handlers
    /// registered there.
    /// </summary>
    public static class EventMediator
    {
        private static char separator = '_';
        private static bool isScopeInCurNamespace = true; //if over one process:for example the event caller and reciver, need set this false                                                          
        private static Dictionary<string,_EventHandler> eventTable = new Dictionary<string, _EventHandler>();
        /// <summary>
        /// set event name effective in current namepace
        /// </summary>
        /// <param name="isOnlyInCurNS">true or false</param>
        public static void SetEventScopeInCurNS(bool isOnlyInCurNS = true){
            AppsCommonLogger.Debug("event name only used in current namespace : " + isOnlyInCurNS);
            // Affects only later calls; events registered under prefixed names are not found by
            // unprefixed calls, and the reverse.
            isScopeInCurNamespace = isOnlyInCurNS;
        }

        /// <summary>
        /// register a event with eventName and eventCB
        /// </summary>
        /// <param name="eventBaseName">basename of event, can not has the char of '_'</param>
        /// <param name="eh">event processor</param>
        public static void On(string eventBaseName, _EventHandler eh){
            string newEventName = concatEventName(eventBaseName);
            if(eventTable.ContainsKey(newEventName)){
               // Delegates combine; adding the same handler twice makes it run twice per Trigger
               // and needs two Remove calls.
               eventTable[newEventName] += eh;//Combine eh and eventCB
            }else{
                eventTable.Add(newEventName, eh);
            }
        }
       

        /// <summary>
        /// remove the event with eventName
        /// </summary>
        /// <param name="eventBaseName">basename of event, can not has the char of '_'</param>
        /// <param name="eh">event processor, if is null meaning remove all of eventhandler binded event</param>
        public static void Remove(string eventBaseName, _EventHandler eh = null){
            string newEventName = concatEventName(eventBaseName);
            if(eventTable.ContainsKey(newEventName) && eventTable[newEventName] != null){
                if(eh == null){
                    AppsCommonLogger.Debug("CB is null, remove all of CBS for event = " + newEventName);
                    Delegate[] dgts = eventTable[newEventName].GetInvocationList();
                    AppsCommonLogger.Debug(newEventName + "'s dgts.count=" + dgts.Length );

                    foreach(_EventHandler dgt in dgts){//dgt:delegates
                        // Each Delegate.Remove drops one occurrence; after the last the entry is
                        // null and is deleted below.
                        eventTable[newEventName] = (_EventHandler)Delegate.Remove(eventTable[newEventName], dgt);//remove all of eventHanders
                    }
                }
                else{
                    eventTable[newEventName] = (_EventHandler)Delegate.Remove(eventTable[newEventName], eh);
                }
                //check if has other event cb, remove the reigster event if all of it's cb has been removed
                if(eventTable[newEventName] == null){
                    AppsCommonLogger.Debug(newEventName + " not any Hander, remove the reigster event ");
                    eventTable.Remove(newEventName);
                }
            }
            else{
                AppsCommonLogger.Debug("Can not find event: " + newEventName);
            }
        }

        /// <summary>
        /// trigger the registered events with eventName
        /// </summary>
        /// <param name="eventBaseName">basename of event, can not has the char of '_'</param>
        /// <param name="para">parameters of event processor, for example: object o = new { Title = "Inception",Rating = 9.2 }</param>
        public static void Trigger(string eventBaseName, object para = null){
            string newEventName = concatEventName(eventBaseName);
            if(eventTable.ContainsKey(newEventName) && eventTable[newEventName] != null){
                // The list is taken first, so handlers added or removed during this Trigger do not
                // change the current run.
                Delegate[] dgts = eventTable[newEventName].GetInvocationList();
                AppsCommonLogger.Debug(newEventName + "'s dgts.count = " + dgts.Length );
                foreach(_EventHandler dgt in dgts ){ //dgt:delegates
                    // Each handler runs under its own try so one exception does not stop the rest;
                    // exceptions are only logged.
                    try{
                        AppsCommonLogger.Debug("Exe Event:"+newEventName+"'s callback = "+ dgt.Method.Name +"()");
                        dgt(para);
                    }catch(Exception e){
                        AppsCommonLogger.Debug("Fatal!!! event:"+ newEventName +"'s callback["+ dgt.Method.Name +"()] throw exception = " + e.Message);
                    }
                }
            }
            else{
                AppsCommonLogger.Debug("can not find event:" + newEventName);
            }
        }
        private static string getEventCallerNamespace(int depth = 1){
            string nameSpace = string.Empty;
            StackTrace st = new StackTrace(true);
            // With depth 2: frame 0 is this method, 1 concatEventName, 2 On, Remove or Trigger, 3
            // their caller. Inserting another method between them shifts the frame read.
            nameSpace = st.GetFrame(depth+1).GetMethod().DeclaringType.Namespace;
            return nameSpace; 
        }

        private static string concatEventName(string eventBaseName){
            if(isScopeInCurNamespace == false){
                return eventBaseName;
            }
            return getEventCallerNamespace(2) + separator + eventBaseName;
        }
    }
}
