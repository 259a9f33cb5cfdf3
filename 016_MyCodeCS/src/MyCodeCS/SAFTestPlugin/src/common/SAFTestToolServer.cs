/*
 * Runs a small HTTP server on port 9075 that lets an outside page or script drive the test tool
 * through the URL path and query string. StartTestToolServer creates one HttpListener and starts a
 * loop that waits for each request, acts on its path and replies with a small HTML page. The paths
 * show popups, list installed apps, launch apps after confirmation, add tiles to SAFTestMainView,
 * or set and read continue-watching items. The listener and the run flag are static and shared.
 * EndTestToolServer closes the listener and clears both so that a later start can create a new
 * listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using System.Text.Json;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using System.Net;
using System.Linq;
using System.Xml.Serialization;
#nullable enable
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Tizen.TV.Service.SAFTest
{
    internal class SAFTestToolServer
    {
        /// <summary>
        /// The constructor is private, so this is the only instance.
        /// </summary>
        static public SAFTestToolServer Instance = new SAFTestToolServer();
        static HttpListener listener;
        /// <summary>
        /// The '*' host matches requests for any host name on port 9075, the port named in the main
        /// view's info tile.
        /// </summary>
        static string url = "http://*:9075/";
        /// <summary>
        /// Reply page for any path the switch does not recognise.
        /// </summary>
        static string defaultData = "<!DOCTYPE><html>  <head>    <title>Client Test Tool</title>  </head>  <body>    <h1>Client Test Tool</h1>    <p>This tool is made by Service Client Team.<br />    To use this, please see the guide here: <a href='http://wiki.example/display/searchall/08.+Client+Test+Tool'>http://wiki.example/display/searchall/08.+Client+Test+Tool</a></p>  </body></html>";
        /// <summary>
        /// Reply page for every recognised path; its script closes the browser window.
        /// </summary>
        static string doneData = "<!DOCTYPE><html>  <head>    <title>Client Test Tool</title>  </head>  <body>    Job is done!    <script>window.close();</script>  </body></html>";
        /// <summary>
        /// Loop condition for HandleIncomingConnections: StartTestToolServer sets it and
        /// EndTestToolServer clears it.
        /// </summary>
        static bool runServer = false;
        static AppDB appDB = new AppDB();
        static AppLaunch appLaunch = new AppLaunch();

        /// <summary>
        /// Shows a popup through PopupView, passing the currently focused view to its Init. A
        /// confirmation gets popup type CONFIRM and two buttons, OK and Cancel; a plain message
        /// gets type MSG and one button. The callback is stored as PopupView's ConfirmCallback.
        /// </summary>
        void ShowMsgBox(string title, string msg, Action cb, bool isConfirmation = false) {
            PopupView.Instance.Init(null, "", null, (FluxView)FocusManager.Instance.GetCurrentFocusView());
            JObject jsonParam = new JObject();
            jsonParam["popupType"] = isConfirmation ? "CONFIRM" : "MSG";
            jsonParam["title"] = title;
            jsonParam["message"] = msg;
            jsonParam["buttonNum"] = isConfirmation ? 2 : 1;
            jsonParam["button0Text"] = "OK";
            jsonParam["button1Text"] = "Cancel";
            jsonParam["defaultFocus"] = 0;
            jsonParam["timer"] = 60000;
            PopupView.Instance.ConfirmCallback = cb;
            PopupView.Instance.Show(jsonParam);
        }

        /// <summary>
        /// Serves one request at a time: each pass waits for the next context, handles it, and
        /// writes the reply before waiting again. An exception while handling a request is caught,
        /// so one failing request does not end the loop. The loop checks runServer before each
        /// wait.
        /// </summary>
        async Task HandleIncomingConnections(FluxView parentView)
        {
            while (runServer) {
                try {
                    // Will wait here until we hear from a connection
                    HttpListenerContext ctx = await listener.GetContextAsync();

                    // Peel out the requests and response objects
                    HttpListenerRequest req = ctx.Request;
                    HttpListenerResponse resp = ctx.Response;
                    // The reply is the "done" page unless the default case swaps in the info page.
                    byte[] data = Encoding.UTF8.GetBytes(doneData);
                    var queryParams = req.QueryString;
                    // The command is picked by path alone, and the query string carries its
                    // arguments; for example, /testmsg?msg=hello shows a popup reading hello.
                    var cmd = req.Url.AbsolutePath;

        switch (cmd) {
            case "/ping":
                // Shows a fixed message box over the view that was passed in at start.
                CommonFunctions.ShowMSGBox(parentView, "", "PINGPONG", null);
                break;
            case "/testmsg":
                if (queryParams.Get("msg") != null) {
                    ShowMsgBox("Test Msg", queryParams.Get("msg"), () => {
                    }, false);
                }
                break;
            case "/getAppInfo":
                // Each installed app adds four lines and a separator line to a single popup text.
                if (appDB.GetAppList() != null) {
                    var allAppsInfo = "";
                    foreach (DownloadableApp app in appDB.GetAppList()) {
                        allAppsInfo += "Title: " + app.Title + "\n";
                        allAppsInfo += "AppId: " + app.AppId + "\n";
                        allAppsInfo += "StoreId: " + app.StoreId + "\n";
                        allAppsInfo += "InstalledPath: " + app.InstalledPath + "\n";
                        allAppsInfo += "----------------------------\n";
                    }
                    ShowMsgBox("App List Info", allAppsInfo.ToString(), () => {}, false);
                }
                break;
            case "/testAppControl":
            case "/testAppLaunch":
                var query = new AppControl();
                var storeId = queryParams.Get("__storeID");
                var tizenId = queryParams.Get("__tizenID");
                // __storeID takes priority over __tizenID: a store ID is mapped to an app ID
                // through AppDB, while a Tizen ID is used as it is. If the resulting ID is empty,
                // no popup appears and nothing is launched.
                if (!string.IsNullOrEmpty(storeId)) {
                    var appIdFromStoreId = appDB.GetAppId(storeId);
                    query.ApplicationId = appIdFromStoreId;
                } else if (!string.IsNullOrEmpty(tizenId)) {
                    query.ApplicationId = tizenId;
                }

                if (!string.IsNullOrEmpty(query.ApplicationId)) {
                    var extraAppControlData = "";
                    // Every other query key is sent as app-control extra data and listed in the
                    // confirmation text; for example, ?__tizenID=x&mode=1 sends mode=1.
                    foreach (var key in queryParams.AllKeys) {
                        if (key != "__storeID" && key != "__tizenID") {
                            query.ExtraData?.Add(key, queryParams.Get(key));
                            extraAppControlData += key + ": " + queryParams.Get(key) + "\n";
                        }
                    }
                    // The launch happens only after the user confirms, and the HTTP reply has
                    // already gone out by then. The closure reads the request path again to choose
                    // the launcher: /testAppControl calls AppControl.SendLaunchRequest directly,
                    // /testAppLaunch goes through AppLaunch. Any exception from the launch is
                    // discarded.
                    ShowMsgBox("Confirm", $"Do you want to launch below App?\n\nAppID: {query.ApplicationId}\nStoreID: {storeId}\n{extraAppControlData}", () => {
                        try {
                            if (req.Url.AbsolutePath == "/testAppControl")
                            {
                                AppControl.SendLaunchRequest(query);
                            }
                            else
                            {
                                appLaunch.SendLaunchRequest(query);
                            }
                        } catch (Exception) {
                        }
                    }, true);
                }
                break;
            case "/deepLinkTestWithContentID":
                var testQuery = new AppControl();
                var storeIdDL = queryParams.Get("__appID");
                var contentsTitle = queryParams.Get("__contentsTitle");
                var deeplinkID = queryParams.Get("deeplinkID");
                var imageUrl = queryParams.Get("IMAGEURL");
                // Adds a deep-link tile to the main view, using the query names __appID,
                // __contentsTitle, deeplinkID and IMAGEURL.
                SAFTestMainView.Instance.CreateItemBoxWithDeeplinkID(storeIdDL, contentsTitle, imageUrl, deeplinkID);
                break;
            case "/deeplinkTestWithPayload":
                var testQuery2 = new AppControl();
                var __appIDPayload = queryParams.Get("__appID");
                var __contentsTitlePayload = queryParams.Get("__contentsTitle");
                var payload = queryParams.Get("PAYLOAD");
                var imageUrlPayload = queryParams.Get("IMAGEURL");
                // Adds a payload tile; the payload comes from PAYLOAD, and the other values use
                // the same names as the deep-link case.
                SAFTestMainView.Instance.CreateItemBoxWithPayload(__appIDPayload, __contentsTitlePayload, imageUrlPayload, payload);
                break;
            case "/addCWItem":
                // Every query value that is missing becomes an empty string before the item is
                // stored.
                ContinueWatchingItem.Set(new CWItemAttribute {
                    app_id = queryParams.Get("__appID") != null ? queryParams.Get("__appID") : "",
                    app_name = queryParams.Get("__appName") != null ? queryParams.Get("__appName") : "",
                    content_id = queryParams.Get("__contentId") != null ? queryParams.Get("__contentId") : "",
                    content_title = queryParams.Get("__contentTitle") != null ? queryParams.Get("__contentTitle") : "",
                    payload = queryParams.Get("__payload") != null ? queryParams.Get("__payload") : "",
                    image_url = queryParams.Get("__imageUrl") != null ? queryParams.Get("__imageUrl") : "",
                    timestamp = queryParams.Get("__timeStamp") != null ? queryParams.Get("__timeStamp") : "",
                    app_icon = queryParams.Get("__appIcon") != null ? queryParams.Get("__appIcon") : "",
                    playback = queryParams.Get("__playback") != null ? queryParams.Get("__playback") : "",
                    duration = queryParams.Get("__duration") != null ? queryParams.Get("__duration") : "",
                    sub_title = queryParams.Get("__subTitle") != null ? queryParams.Get("__subTitle") : "",
                    description = queryParams.Get("__description") != null ? queryParams.Get("__description") : "",
                    rate = queryParams.Get("__rate") != null ? queryParams.Get("__rate") : "",
                    genre = queryParams.Get("__genre") != null ? queryParams.Get("__genre") : "",
                    release = queryParams.Get("__release") != null ? queryParams.Get("__release") : "",
                    expiry = queryParams.Get("__expiry") != null ? queryParams.Get("__expiry") : ""
                });
                break;
            case "/getCWItem":
                // Reads continue-watching data for __appID; the client still gets the done page.
                ContinueWatchingItem.Get(queryParams.Get("__appID"));
                break;
            default:
                data = Encoding.UTF8.GetBytes(defaultData);
                break;
        }


                    // Write the response info
                    resp.ContentType = "text/html";
                    resp.ContentEncoding = Encoding.UTF8;
                    // The length comes from the byte array, not the string, because UTF-8 can use
                    // several bytes per character.
                    resp.ContentLength64 = data.LongLength;

                    // Write out to the response stream (asynchronously), then close it
                    await resp.OutputStream.WriteAsync(data, 0, data.Length);
                    // Closing the response completes the request for the client.
                    resp.Close();
                } catch (Exception ex) {
                }
            }
        }

        private SAFTestToolServer() {
        }

        /// <summary>
        /// Starts only if no listener exists, so later calls do nothing until EndTestToolServer
        /// clears it. The loop is started without being awaited, so this method returns as soon as
        /// the listener has started, and requests are handled as they arrive.
        /// </summary>
        public void StartTestToolServer(FluxView parentView) {
            if (listener == null)
            {
                listener = new HttpListener();
                listener.Prefixes.Add(url);
                listener.Start();
                runServer = true;
                HandleIncomingConnections(parentView);
            }
        }

        /// <summary>
        /// Does nothing unless the server is running. Closing the listener also ends the pending
        /// wait for a request, whose exception the loop catches; clearing runServer and the
        /// listener lets a later StartTestToolServer begin again.
        /// </summary>
        public void EndTestToolServer() {
            if (runServer && listener != null) {
                listener.Close();
                listener = null;
                runServer = false;
            }
        }
    }
}
