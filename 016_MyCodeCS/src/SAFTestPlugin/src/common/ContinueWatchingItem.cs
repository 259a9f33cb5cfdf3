/*
 * Sends continue-watching item data to a local helper service over HTTP and reads stored items
 * back for display. Set copies every sent CWItemAttribute field into request headers of a GET
 * request and only logs the reply. Get sends the app id in a header, parses the reply body into a
 * JsonElement and hands it to SAFTestMainView to render. Both methods are static, block the
 * calling thread on a synchronous HttpWebRequest with a 30-second timeout, and catch and log only
 * WebException.
 */
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Text.Json;

namespace Tizen.TV.Service.SAFTest
{
    class ContinueWatchingItem
    {
        private HttpClient httpClient;
        /// <summary>
        /// The handler transparently decompresses Deflate and GZip response bodies for the
        /// HttpClient that the constructor builds from it.
        /// </summary>
        private HttpClientHandler handler = new HttpClientHandler()
        {
            AutomaticDecompression = global::System.Net.DecompressionMethods.Deflate | global::System.Net.DecompressionMethods.GZip,
        };

        public Dictionary<string, string> headers = new Dictionary<string, string>();

        public ContinueWatchingItem()
        {
            httpClient = new HttpClient(handler);
        }

       ~ContinueWatchingItem()
        {
        }

        /// <summary>
        /// Each value is written as "" + property, so a null property is sent as an empty header
        /// value rather than being skipped.
        /// </summary>
        public static void Set(CWItemAttribute item)
        {
            PluginLogger.I("");
            string url = "http://localhost:9013/?module=EBHelper&func=AddItem";
            PluginLogger.I(item.app_id);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = 30000;
            request.Headers.Add("field", "" + 0);
            request.Headers.Add("app_id", "" + item.app_id);
            request.Headers.Add("app_name", "" + item.app_name);
            request.Headers.Add("app_icon", "" + item.app_icon);
            request.Headers.Add("content_id", "" + item.content_id);
            request.Headers.Add("payload", "" + item.payload);
            request.Headers.Add("image_url", "" + item.image_url);
            request.Headers.Add("content_title", "" + item.content_title);
            request.Headers.Add("description", "" + item.description);
            request.Headers.Add("rate", "" + item.rate);
            request.Headers.Add("genre", "" + item.genre);
            request.Headers.Add("release", "" + item.release);
            request.Headers.Add("duration", "" + item.duration);
            request.Headers.Add("playback", "" + item.playback);
            request.Headers.Add("expiry", "" + item.expiry);
            request.Headers.Add("timestamp", "" + item.timestamp);
            try
            {
                // GetResponse blocks for up to Timeout (30000 ms, so 30 s); a non-success HTTP
                // status surfaces as a WebException with ProtocolError rather than as a response
                // here.
                using (var httpResonse = (HttpWebResponse)request.GetResponse())
                {
                    HttpStatusCode statusCode = httpResonse.StatusCode;
                    PluginLogger.I($"{statusCode}");

                    string result = string.Empty;
                    using (global::System.IO.StreamReader sr = new global::System.IO.StreamReader(httpResonse.GetResponseStream()))
                    {
                        result = sr.ReadToEnd();
                    }
                    PluginLogger.I(result);
                }
            }
            catch (WebException ex)
            {
                // ProtocolError with a Response means the server answered with an error status.
                // Every branch logs only ex.Status, so a 404 and any other failure produce the
                // same log line.
                if (ex.Response != null && ex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse Response = (HttpWebResponse)ex.Response;
                    if (Response != null && Response.StatusCode == HttpStatusCode.NotFound)
                    {
                        PluginLogger.E($"{ex.Status}");
                    }
                    else
                    {
                        PluginLogger.E($"{ex.Status}");
                    }
                }
                else
                {
                    PluginLogger.E($"{ex.Status}");
                }
            }
        }
        /// <summary>
        /// Uses the same request pattern as Set, but the item list comes back in the body and is
        /// rendered before this method returns.
        /// </summary>
        public static void Get(string appId)
        {
            PluginLogger.I("");
            string url = "http://localhost:9013/?module=EBHelper&func=GetItems";
            PluginLogger.I("");
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = 30000;
            request.Headers.Add("app_id", "" + appId);
            PluginLogger.I(appId);
            try
            {
                using (var httpResonse = (HttpWebResponse)request.GetResponse())
                {
                    string result = string.Empty;
                    PluginLogger.I($"{httpResonse.StatusCode}");
                    using (global::System.IO.StreamReader sr = new global::System.IO.StreamReader(httpResonse.GetResponseStream()))
                    {
                        result = sr.ReadToEnd();
                    }
                    PluginLogger.I(result);
                    // The body must be valid JSON: otherwise JsonDocument.Parse throws a
                    // JsonException, which the WebException handler below does not catch.
                    SAFTestMainView.Instance.RenderContinueWatchingItem(covertToJson(result));
                }
            }
            catch (WebException ex)
            {
                if (ex.Response != null && ex.Status == WebExceptionStatus.ProtocolError)
                {
                    // Logs the HTTP code followed by the exception status with no separator, e.g.
                    // "NotFoundProtocolError".
                    PluginLogger.E($"{((HttpWebResponse)ex.Response).StatusCode}" + $"{ex.Status}");
                }
                else
                {
                    PluginLogger.E($"{ex.Status}");
                }
            }
        }

        /// <summary>
        /// Clone copies the root element out of the document's pooled buffer. Without it, the
        /// returned element would throw ObjectDisposedException once jsonDoc is disposed on the
        /// next lines.
        /// </summary>
        private static JsonElement covertToJson(string rsp)
        {
            var jsonDoc = JsonDocument.Parse(rsp);
            JsonElement root = jsonDoc.RootElement.Clone();
            PluginLogger.I($"{root.ToString()}");
            jsonDoc.Dispose();

            return root;

        }
    }


    /// <summary>
    /// A plain bag of string properties. Set sends each of these values as a request header, so
    /// every value travels as text.
    /// </summary>
    class CWItemAttribute
    {
        public string app_id { get; set; }
        public string app_name { get; set; }
        public string content_id { get; set; }
        public string content_title { get; set; }
        public string payload { get; set; }
        public string image_url { get; set; }
        public string timestamp { get; set; }

        public string app_icon { get; set; }

        //status data
        public string playback { get; set; }
        public string duration { get; set; }
        public string sub_title { get; set; }
        public string description { get; set; }
        public string rate { get; set; }
        public string genre { get; set; }
        public string release { get; set; }
        public string expiry { get; set; }

    }

}
