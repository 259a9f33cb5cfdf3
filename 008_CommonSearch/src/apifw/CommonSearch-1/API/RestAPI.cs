/*
 * Sends one asynchronous HTTP request through a dynamically loaded REST utility plugin.
 * SendRequest loads and configures the plugin, starts the request with the caller's callback, and
 * returns the request ID the plugin reports. Responses reach the callback, not the return value.
 */
using System;
using Tizen.TV.Service.SAFSdk;


namespace Tizen.TV.Service.CommonSearch
{
    public static class RestAPI
    {

        ///<summary>
        ///Send HTTP request to server
        ///</summary>
        public static string SendRequest(string url, UIPlugInEventHandler callback, string type = "GET")
        {
            SearchLogger.Log();
            IUtilityPlugInBase utilPlugIn =
                FunctionProvider.UnsafeCreateUtiliyPlugin("/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFRestPlugin.dll", "Tizen.TV.Service.RestPlugin.RestPlugin");

            // When the plugin cannot be created, an empty string is returned and the callback is
            // never invoked.
            if (utilPlugIn == null)
            {
                SearchLogger.Log("RestPlugin Loading Failed!!!!!!");
                return "";
            }

            // Init precedes the timeout and header settings. Nothing is cached between calls, so
            // the plugin is loaded and configured again for every request.
            utilPlugIn.CallAPI("Init");
            utilPlugIn.CallAPI("SetTimeout", 10000, 3);
            utilPlugIn.CallAPI("SetHeader", "X-VD-Caller", CommonFunction.GetCallerID());

            global::System.DateTime startDateTime = new global::System.DateTime(1970, 1, 1);//UTC 시작점
            // Ticks are 100-nanosecond units, so dividing the difference by 10000 gives
            // milliseconds since the Unix epoch. The value is only logged.
            long timeStamp = (DateTime.Now.ToUniversalTime().Ticks - startDateTime.ToUniversalTime().Ticks) / 10000;

            SearchLogger.Log("url= " + url);
            SearchLogger.Log("timestamp= " + timeStamp);

            SearchLogger.Log("SendRequestAsync start");
            // The ?. yields null when the plugin returns null. Both callers shown ignore the
            // returned ID.
            string restID = utilPlugIn.CallAPI("SendRequestAsync", url, type, callback)?.ToString();
            SearchLogger.Log("SendRequestAsync end restID = " + restID);

            return restID;
        }
    }

}
