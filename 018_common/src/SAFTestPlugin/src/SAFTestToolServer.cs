/*
 * Runs a small HTTP server on port 9075 that turns request paths and query strings into test
 * actions on the TV: message boxes, listing installed apps, launching apps, building deep-link
 * item boxes in SAFTestMainView, and writing or reading continue-watching items.
 * StartTestToolServer creates and starts one shared HttpListener and begins
 * HandleIncomingConnections, which takes one request per loop pass while runServer is true.
 * EndTestToolServer closes the listener and clears both fields, which ends that loop. All state is
 * static and reached through the Instance singleton. Recognized paths are answered with doneData
 * and any other path with defaultData.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;

namespace Tizen.TV.Service.SAFTest
{
    internal class SAFTestToolServer
    {
        /// <summary>
        /// The constructor is private, so this field is the only instance.
        /// </summary>
        public static SAFTestToolServer Instance = new SAFTestToolServer();


        // Server address
        private static string url = "http://*:9075/";

        private static string defaultData = "<!DOCTYPE><html>" +
            "  <head>" +
            "    <title>Client Test Tool</title>" +
            "  </head>" +
            "  <body>" +
            "    <h1>Client Test Tool</h1>" +
            "    <p>This tool is made by Service Client Team.<br />" +
            "    To use this, please see the guide here: <a href=" +
            "'http://docs.example/display/searchall/08.+Client+Test+Tool'>" +
            "http://docs.example/display/searchall/08.+Client+Test+Tool</a></p>" +
            "  </body>" +
            "</html>";

        /// <summary>
        /// Sent for every recognized path; its script asks the browser to close the page once the
        /// action has been queued.
        /// </summary>
        private static string doneData = "<!DOCTYPE><html>" +
            "  <head>" +
            "    <title>Client Test Tool</title>" +
            "  </head>" +
            "  <body>" +
            "    Job is done!" +
            "    <script>window.close();</script>" +
            "  </body>" +
            "</html>";

        // Listener
        private static HttpListener listener;

        /// <summary>
        /// Loop condition for HandleIncomingConnections; set true only after listener.Start returns
        /// and set false by EndTestToolServer.
        /// </summary>
        private static bool runServer = false;

        /// <summary>
        /// Shared by all requests: appDB resolves store IDs and lists apps, and appLaunch is used
        /// for the /testAppLaunch path.
        /// </summary>
        private static AppDB appDB = new AppDB();
        private static AppLaunch appLaunch = new AppLaunch();

        private SAFTestToolServer()
        {
        }

        private void ShowMsgBox(string title, string msg, Action cb, bool isConfirmation = false)
        {
        }

        public void StartTestToolServer(FluxView parentView)
        {
            // Guards against a second listener and a second accept loop while one already exists;
            // repeated calls do nothing.
            if (listener == null)
            {
                // Create a listener.
                listener = new HttpListener();
                // Add the prefixes.
                listener.Prefixes.Add(url);
                // The listener must be started before the loop calls GetContextAsync on it, so
                // Start comes before runServer and the loop.
                listener.Start();
                runServer = true;

                // The returned Task is not awaited, so this method returns at the loop's first
                // await and requests are handled in the background.
                HandleIncomingConnections(parentView);
            }
        }

        public void EndTestToolServer()
        {
            // Closing the listener makes a pending GetContextAsync throw; the catch absorbs it,
            // and the loop then sees runServer false and exits.
            if(runServer && listener != null)
            {
                listener.Close();
                listener = null;
                runServer = false;
            }
        }

        private async Task HandleIncomingConnections(FluxView parentView)
        {
            // Keep on handling requests while the server runs
            while (runServer)
            {
                // Each pass handles exactly one request. Any exception, including one from a
                // closed listener, is swallowed and the loop re-checks runServer.
                try
                {
                    // Will wait here until we hear from a connection
                    HttpListenerContext ctx = await listener.GetContextAsync();

                    // Peel out the requests and response objects
                    HttpListenerRequest req = ctx.Request;
                    HttpListenerResponse resp = ctx.Response;
                    // The reply defaults to doneData; only the default branch swaps in the guide
                    // page.
                    byte[] writeBytes = System.Text.Encoding.UTF8.GetBytes(doneData);

                    // All handlers read their inputs from these query parameters; Get returns null
                    // for a missing key.
                    System.Collections.Specialized.NameValueCollection coll = req.QueryString;

                    // Matching is on the exact path string, so "/Ping" or "/ping/" falls through
                    // to default.
                    switch (req.Url.AbsolutePath)
                    {
                        case "/ping":
                            CommonFunctions.ShowMSGBox(parentView, "", "PINGPONG");
                            break;
                        case "/testmsg":
                            if(coll.Get("msg") != null)
                            {
                                ShowMsgBox("Test Msg", coll.Get("msg"), () => { });
                            }
                            break;
                        case "/getAppInfo":
                            // The list is fetched once for the null check and again to iterate.
                            // Each app adds five lines, so two apps give ten lines.
                            if(appDB.GetAppList(APPFeature.ALL, APPViewMode.ALL_APP) != null)
                            {
                                string msg = "";
                                foreach (DownloadableApp app in appDB.GetAppList(APPFeature.ALL, APPViewMode.ALL_APP))
                                {
                                    msg += "Title: " + app.Title + "\n";
                                    msg += "AppId: " + app.AppId + "\n";
                                    msg += "StoreId: " + app.StoreId + "\n";
                                    msg += "InstalledPath: " + app.InstalledPath + "\n";
                                    msg += "----------------------------\n";
                                }
                                ShowMsgBox("App List Info", msg, () => { });
                            }
                            break;
                        case "/testAppControl":
                        // Both paths share the same setup; which launch API is used is decided
                        // later, inside the callback, by the path.
                        case "/testAppLaunch":
                            AppControl appControl = new AppControl();
                            string storeId = coll.Get("__storeID");
                            string tizenId = coll.Get("__tizenID");
                            // __storeID wins over __tizenID; a store ID is first mapped to an app
                            // ID through appDB.
                            if (!string.IsNullOrEmpty(storeId))
                            {
                                appControl.ApplicationId = appDB.GetAppId(storeId);
                            }
                            else if (!string.IsNullOrEmpty(tizenId))
                            {
                                appControl.ApplicationId = tizenId;
                            }

                            // Checked after the lookup, so neither a missing ID nor a store ID
                            // that maps to no app ID leads to the confirmation box.
                            if (!string.IsNullOrEmpty(appControl.ApplicationId))
                            {
                                string strMsg = "";
                                foreach (string key in coll.AllKeys)
                                {
                                    // The two selector keys are skipped; every other parameter
                                    // becomes launch extra data and a line of the prompt. For
                                    // example, ?__tizenID=abc&foo=1 sets ApplicationId "abc", adds
                                    // extra data foo=1 and lists "foo: 1".
                                    if (key == "__storeID" || key == "__tizenID")
                                    {
                                        continue;
                                    }
                                    appControl.ExtraData.Add(key, coll.Get(key));
                                    strMsg += key + ": " + coll.Get(key) + "\n";
                                }
                                // The launch is passed as the callback, with isConfirmation true,
                                // and any exception it throws is discarded.
                                ShowMsgBox("Confirm", "Do you want to launch below App?\n\nAppID: " + appControl.ApplicationId + "\nStoreID: " + storeId + "\n" + strMsg, () => {
                                    try
                                    {
                                        // req is captured by the closure: /testAppControl uses the
                                        // static AppControl.SendLaunchRequest, and /testAppLaunch
                                        // uses appLaunch with IntPtr.Zero.
                                        if(req.Url.AbsolutePath == "/testAppControl")
                                        {
                                            AppControl.SendLaunchRequest(appControl);
                                        } else
                                        {
                                            appLaunch.SendLaunchRequest(appControl, IntPtr.Zero);
                                        }
                                    } catch(Exception)
                                    {
                                      // Ignore
                                    }
                                }, true);
                            }
                            break;
                        case "/deepLinkTestWithContentID":
                            appControl = new AppControl();
                            string appID = coll.Get("__appID");
                            string contentsTitle = coll.Get("__contentsTitle");
                            string deeplinkId = coll.Get("deeplinkID");
                            string imgUrl = coll.Get("IMAGEURL");
                            // Query values go to the main view unchanged; a missing parameter
                            // arrives as null.
                            SAFTestMainView.Instance.CreateItemBoxWithDeeplinkID(appID, contentsTitle, imgUrl, deeplinkId);
                            break;
                        case "/deeplinkTestWithPayload":
                            appControl = new AppControl();
                            string appID2 = coll.Get("__appID");
                            string contentsTitle2 = coll.Get("__contentsTitle");
                            string payload = coll.Get("PAYLOAD");
                            string imgUrl2 = coll.Get("IMAGEURL");
                            // Same as the content-ID case, but carries PAYLOAD instead of
                            // deeplinkID.
                            SAFTestMainView.Instance.CreateItemBoxWithPayload(appID2, contentsTitle2, imgUrl2, payload);
                            break;
                        case "/addCWItem":
                            CWItemAttribute attr = new CWItemAttribute();
                            // Every missing parameter becomes an empty string, so Set gets no null
                            // fields. For example, only __appID=x gives app_id "x" and every other
                            // field "".
                            attr.app_id = (coll.Get("__appID") != null) ? coll.Get("__appID") : "";
                            attr.app_name = (coll.Get("__appName") != null) ? coll.Get("__appName") : "";
                            attr.content_id = (coll.Get("__contentId") != null) ? coll.Get("__contentId") : "";
                            attr.content_title = (coll.Get("__contentTitle") != null) ? coll.Get("__contentTitle") : "";
                            attr.payload = (coll.Get("__payload") != null) ? coll.Get("__payload") : "";
                            attr.image_url = (coll.Get("__imageUrl") != null) ? coll.Get("__imageUrl") : "";
                            attr.timestamp = (coll.Get("__timeStamp") != null) ? coll.Get("__timeStamp") : "";
                            attr.app_icon = (coll.Get("__appIcon") != null) ? coll.Get("__appIcon") : "";
                            attr.playback = (coll.Get("__playback") != null) ? coll.Get("__playback") : "";
                            attr.duration = (coll.Get("__duration") != null) ? coll.Get("__duration") : "";
                            attr.sub_title = (coll.Get("__subTitle") != null) ? coll.Get("__subTitle") : "";
                            attr.description = (coll.Get("__description") != null) ? coll.Get("__description") : "";
                            attr.rate = (coll.Get("__rate") != null) ? coll.Get("__rate") : "";
                            attr.genre = (coll.Get("__genre") != null) ? coll.Get("__genre") : "";
                            attr.release = (coll.Get("__release") != null) ? coll.Get("__release") : "";
                            attr.expiry = (coll.Get("__expiry") != null) ? coll.Get("__expiry") : "";
                            ContinueWatchingItem.Set(attr);
                            break;
                        case "/getCWItem":
                            string itemID = coll.Get("__appID");
                            // The item is read by __appID, but the reply is still doneData
                            // whatever Get finds.
                            ContinueWatchingItem.Get(itemID);
                            break;
                        default:
                            // Unknown paths get the guide page instead of the done page.
                            writeBytes = System.Text.Encoding.UTF8.GetBytes(defaultData);
                            break;
                    }

                    // Write the response info
                    resp.ContentType = "text/html";
                    // The headers are set before the body is written, and ContentLength64 equals
                    // the byte count written next. Close then sends the reply and frees the
                    // connection.
                    resp.ContentEncoding = System.Text.Encoding.UTF8;
                    resp.ContentLength64 = writeBytes.Length;
                    await resp.OutputStream.WriteAsync(writeBytes, 0, writeBytes.Length);

                    // Write out to the response stream (asynchronously), then close it
                    resp.Close();
                }
                catch (Exception ex)
                {
                    // Just ignore
                }
            }
        }
    }
}
