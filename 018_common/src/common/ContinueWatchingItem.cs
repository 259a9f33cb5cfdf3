/*
 * Talks to a local HTTP service on port 9013 to add and fetch continue-watching items. Set sends
 * every item attribute as a request header on a GET to the AddItem function and logs the reply.
 * Get asks GetItems for one app's items, parses the reply as JSON, and passes the root element to
 * SAFTestMainView.Instance.RenderContinueWatchingItem. Both methods are static and synchronous,
 * can block for up to 30 seconds, and only log a WebException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using Tizen.TV.Service.SAFCommonPluginLog;

namespace Tizen.TV.Service.SAFTest
{
    /// <summary>
    /// The instance holds an HttpClient built over a decompressing handler, but the static Set and
    /// Get need no instance.
    /// </summary>
    class ContinueWatchingItem
    {
        private HttpClient httpClient;
        /// <summary>
        /// The handler transparently unpacks gzip and deflate response bodies.
        /// </summary>
        private HttpClientHandler handler = new HttpClientHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
        };

        public System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();

        public ContinueWatchingItem()
        {
            httpClient = new HttpClient(handler);
        }

        ~ContinueWatchingItem()
        {
        }

        /// <summary>
        /// Each CWItemAttribute field except sub_title goes out as a header of the same name. The
        /// headers are added before the try, so an exception from Add reaches the caller; only a
        /// WebException from the request is caught.
        /// </summary>
        public static void Set(CWItemAttribute item)
        {
            PluginLogger.I("");
            string url = "http://localhost:9013/?module=EBHelper&func=AddItem";
            PluginLogger.I(item.app_id);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "GET";
            request.Timeout = 30000; // 서버에 데이터 요청 후 30초 타임아웃
            request.Headers.Add("field", "0");
            request.Headers.Add("app_id", item.app_id);
            request.Headers.Add("app_name", item.app_name);
            request.Headers.Add("app_icon", item.app_icon);
            request.Headers.Add("content_id", item.content_id);
            request.Headers.Add("payload", item.payload);
            request.Headers.Add("image_url", item.image_url);
            request.Headers.Add("content_title", item.content_title);
            request.Headers.Add("description", item.description);
            request.Headers.Add("rate", item.rate);
            request.Headers.Add("genre", item.genre);
            request.Headers.Add("release", item.release);
            request.Headers.Add("duration", item.duration);
            request.Headers.Add("playback", item.playback);
            request.Headers.Add("expiry", item.expiry);
            request.Headers.Add("timestamp", item.timestamp);

            try
            {
                // GetResponse throws a WebException for non-success statuses, so this block only
                // sees successful replies.
                using (var response = (HttpWebResponse)request.GetResponse())  // Get 방식 응답 가져오기
                {
                    PluginLogger.I(response.StatusCode.ToString());
                    string strData = string.Empty;
                    Stream stream = response.GetResponseStream();

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        strData = reader.ReadToEnd();
                    }

                    PluginLogger.I(strData);
                }
            }
            catch (WebException e)
            {
                // A 404 is told apart from other errors, but every branch logs only e.Status, for
                // example ProtocolError. The HTTP status code is not recorded here.
                if (e.Response != null && e.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse response = (HttpWebResponse)e.Response;
                    if (response != null && response.StatusCode == HttpStatusCode.NotFound)
                    {
                        PluginLogger.E(e.Status.ToString());
                    }
                    else
                        PluginLogger.E(e.Status.ToString());
                }
                else
                    PluginLogger.E(e.Status.ToString());
            }
        }

        /// <summary>
        /// The app_id header selects which items the service returns. Items are rendered only when
        /// the request succeeds.
        /// </summary>
        public static void Get(string appId)
        {
            PluginLogger.I("");
            string url = "http://localhost:9013/?module=EBHelper&func=GetItems";
            PluginLogger.I("");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "GET";
            request.Timeout = 30000; // 서버에 데이터 요청 후 30초 타임아웃
            request.Headers.Add("app_id", appId);
            PluginLogger.I(appId);

            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())  // Get 방식 응답 가져오기
                {
                    string strData = string.Empty;
                    PluginLogger.I(response.StatusCode.ToString());

                    //주신 결과값 스트림 받아옴
                    Stream stream = response.GetResponseStream();

                    // 결과값 읽어옴
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        strData = reader.ReadToEnd();
                    }

                    PluginLogger.I(strData);
                    // A body that is not valid JSON makes covertToJson throw a JsonException. That
                    // exception is not caught here, since only WebException is handled.
                    SAFTestMainView.Instance.RenderContinueWatchingItem(covertToJson(strData));
                }
            }
            catch (WebException e)
            {
                if (e.Response != null && e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = (HttpWebResponse)e.Response;
                    // The status code and exception status are joined with no separator. For
                    // example, a 500 reply logs InternalServerErrorProtocolError.
                    PluginLogger.E(response.StatusCode.ToString() + e.Status.ToString());
                }
                else
                    PluginLogger.E(e.Status.ToString());
            }

        }

        /// <summary>
        /// Clone copies the root out of the document. This is needed because elements tied to a
        /// JsonDocument become unusable once it is disposed, and the copy survives the Dispose
        /// below.
        /// </summary>
        private static JsonElement covertToJson(String rsp)
        {
            JsonDocument document = JsonDocument.Parse(rsp);
            JsonElement root = document.RootElement.Clone();
            PluginLogger.I(root.ToString());

            document.Dispose();

            return root;
        }
    }

    /// <summary>
    /// Every field is a string, and the names match the header names Set sends.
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
