/*
 * Base for collections that parse search responses and report each outcome to one bound callback.
 * The report helpers first log on a background task. They then invoke the callback in a
 * continuation scheduled on the UI task scheduler, so the callback runs there rather than on the
 * calling thread. HasSearchServerError inspects a REST response, fires the matching error event
 * itself when it finds an error, and returns true in that case. Subclasses must implement Dispose
 * and can override Parse, which only logs here.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonSearch.VuiAnalysisResultCollection;

namespace Tizen.TV.Service.CommonSearch
{
    public abstract class BaseCollection : DataCollectionBase
    {
        /// <summary>
        /// Single callback for parse outcomes. It receives the result type plus null on success or
        /// the error code string on failure, and only one can be bound at a time.
        /// </summary>
        public Action<eParseResultType, Object> parseFinishAction = null;
        public BaseCollection()
        {
            SearchLogger.Log("start");
        }

        public void BindParseFinishAction(Action<eParseResultType, Object> action)
        {
            parseFinishAction = action;
        }
        
        /// <summary>
        /// Clears the callback whatever action is passed; the argument is never compared with the
        /// bound one.
        /// </summary>
        public void UnBindParseFinishAction(Action<eParseResultType, Object> action)
        {
            parseFinishAction = null;
        }

        public virtual void Parse(Object o)
        {
            SearchLogger.Log("in base class");
        }

        /// <summary>
        /// Reports nothing right away. After the log task, it subscribes on the UI scheduler to the
        /// network online-state event, and the outcome is reported only when that event is raised.
        /// </summary>
        protected void SendVDCurlErrorEvent(SafeJsonElement restValue)
        {
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("Has VDCurl error");
            }).ContinueWith(t =>
            {
                try
                {
                    // Each call adds one more handler to this event. The handler captures
                    // restValue and uses whichever callback is bound when the event fires.
                    NetworkAPIs.IsOnlineAsyncStateEventArgs += ((sender, e) =>
                    {
                        SearchLogger.Log("IsOnlineAsyncStateChangedEvent start");
                        SearchLogger.Log("network online result : " + e.Result.ToString());
                        try
                        {
                            SearchLogger.Log("reason : " + (string)restValue["reason"]);
                            String errorCode = "";
                            // errorCode stays empty when the response has no status field.
                            if (restValue["status"] != null)
                            {
                                errorCode = (string)restValue["status"];
                            }
                            SearchLogger.Log("server errorCode : " + errorCode);
                            // A result of 0 is reported as a server error and any other value as a
                            // VDCurl error, both carrying the status as the error code.
                            if (e.Result == 0)
                                parseFinishAction?.Invoke(eParseResultType.TYPE_FAIL_SERVER_ERROR,errorCode);
                            else
                                parseFinishAction?.Invoke(eParseResultType.TYPE_FAIL_VDCURL_ERROR, errorCode);
                        }
                        catch (Exception exception)
                        {
                            SearchLogger.Log("error : " + exception);
                        }

                        SearchLogger.Log("IsOnlineAsyncStateChangedEvent end");
                    });
                }
                catch (Exception e)
                {
                    SearchLogger.Log("error : " + e);
                }
                
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Reports success with a null payload once the log task has finished, on the UI scheduler.
        /// </summary>
        protected void SendSuccessEvent()
        {
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("parse data success");
            }).ContinueWith(t=>
            {
                SearchLogger.Log("trigger event to show results");
                parseFinishAction?.Invoke(eParseResultType.TYPE_SUCCESS,null);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        protected void SendServerErrorEvent(String errorCode)
        {
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("server error");
            }).ContinueWith(t =>
            {
                parseFinishAction?.Invoke(eParseResultType.TYPE_FAIL_SERVER_ERROR, errorCode);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Unlike SendServerErrorEvent, this reports TYPE_RECOVERABLE_SERVER_ERROR so the receiver
        /// can tell the two apart by result type.
        /// </summary>
        protected void SendRecoverableServerErrorEvent(String errorCode)
        {
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("SERVER error with EEROR CODE:" + errorCode);
            }).ContinueWith(t =>
            {
                parseFinishAction?.Invoke(eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR, errorCode);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        protected Boolean HasSearchServerError(SafeJsonElement restValue)
        {
            // The data field is turned back into text and parsed into a separate element before
            // the nested rsp.err.code lookup.
            SafeJsonElement data = SafeJsonElement.Parse(restValue.GetValue("data").ToString());
            // A recoverable error code is checked first and wins over the HTTP status. For
            // example, a recoverable code with status 500 sends only the recoverable event.
            if(data["rsp"]["err"]["code"] != null && FunctionProvider.Instance.IsRecoverableError((String)data["rsp"]["err"]["code"]))
            {
                SendRecoverableServerErrorEvent((String)data["rsp"]["err"]["code"]);
                return true;
            }

            SafeJsonElement httpStatusCodeJNode = restValue.GetValue("status");
            // A missing status counts as no error. A status of 404, for example, sends a server
            // error event with the status text and returns true.
            if (httpStatusCodeJNode != null && (int)httpStatusCodeJNode != 200)
            {
                SearchLogger.Log("status error[" + (String)httpStatusCodeJNode + "]");
                SendServerErrorEvent(httpStatusCodeJNode.ToString());
                return true;
            }
         // False means neither error event was sent.
         return false;
        }

        public abstract void Dispose();
    }
}
