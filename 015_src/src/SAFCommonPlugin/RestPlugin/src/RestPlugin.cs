/*
 * Sends GET, POST and PUT requests through one HttpClient and reports each outcome as a JSON
 * object holding the status, data, response headers, request id and final URL. Relative paths are
 * resolved against domains read from Vconf. Callers first set state on the instance (headers,
 * body, timeout and attempt count) through Init, SetHeader, SetBody, SetTimeout and
 * SetSmartTVHeader. They then call one of the SendRequest methods, all of which lead into
 * SendHttpRequestAsync. The Sync variants block and return the JSON text, while the Async variants
 * return a request id at once and pass the JObject to the optional callback. Headers and body live
 * on the instance, so each request carries whatever was set last, including device headers that
 * sending writes into the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.SAFSdk;
using System.Threading.Tasks;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;
using Tizen.TV.Service.SAFCommonPluginLog;
using System.IO.Compression;


namespace Tizen.TV.Service.RestPlugin
{
    using global::System.Threading;

    /// <summary>
    /// Keeps a single HttpClient for the life of the object. Request settings are instance fields,
    /// so all requests sent through one instance share the same headers dictionary and body.
    /// </summary>
    public class RestPlugin : UtilityPlugIn
    {
        private HttpClient httpClient = null;
        /// <summary>
        /// Decompresses gzip and deflate responses without any extra step, which matches the
        /// Accept-Encoding value that SetSmartTVHeaders sends.
        /// </summary>
        private HttpClientHandler handler = new HttpClientHandler() { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate };

        /// <summary>
        /// Sent as UTF-8 JSON content with every method, GET included. It stays null until Init or
        /// ClearBody sets it to empty, and while it is null each send attempt throws and counts as
        /// a failed attempt.
        /// </summary>
        public string body = null;
        /// <summary>
        /// Maximum number of attempts for one request, counted across both exceptions and 401
        /// responses. The do-while loop always makes at least one attempt, even when this is zero
        /// or negative.
        /// </summary>
        public int retryCount = 3;
        /// <summary>
        /// Milliseconds. It is applied as the HttpClient timeout for each attempt; the retry loop
        /// does not wait between attempts.
        /// </summary>
        public int retryInterval = 30000;
        
        /// <summary>
        /// When true, every attempt writes the device headers into headers before the request
        /// message is built.
        /// </summary>
        bool bSmartTVHeader = true;

        /// <summary>
        /// Headers copied onto every request message. Keys are compared case-sensitively, so
        /// "accept" and "Accept" become separate entries.
        /// </summary>
        public Dictionary<string, string> headers = new Dictionary<string, string>();

        public RestPlugin()
        {
            PluginLogger.I("PLUGIN_REST");
            httpClient = new HttpClient(handler);
            PluginLogger.I("End");
        }

        ~RestPlugin()
        {
        }

        /// <summary>
        /// Restores the defaults: three attempts, a 30000 ms timeout, device headers on, and an
        /// empty headers dictionary and body.
        /// </summary>
        public void Init()
        {
            PluginLogger.I("Rest - init - 3.23.04100");
            try
            {
                retryCount = 3;
                retryInterval = 30000;
                // HttpClient refuses Timeout changes once it has sent a request. In that case the
                // exception is logged, and the two retry fields assigned just above keep their new
                // values.
                httpClient.Timeout = TimeSpan.FromMilliseconds(retryInterval);

                bSmartTVHeader = true;

                // Also removes device headers left by earlier requests; they are written again on
                // the next send while bSmartTVHeader is true.
                ClearHeader();
                ClearBody();
            }
            catch (Exception e)
            {
                PluginLogger.E("Exception: " + e.Message);
            }
            PluginLogger.I("Rest - init - End");
        }

        /// <summary>
        /// interval is the per-attempt timeout in milliseconds and retry is the attempt count. The
        /// same Timeout restriction described in Init applies here.
        /// </summary>
        public void SetTimeout(int interval, int retry)
        {
            try
            {
                retryCount = retry;
                retryInterval = interval;
                httpClient.Timeout = TimeSpan.FromMilliseconds(retryInterval);
            }
            catch (Exception e)
            {
                PluginLogger.E("Exception: " + e.Message);
            }
        }

        public void SetSmartTVHeader(bool isUse)
        {
            bSmartTVHeader = isUse;
        }

        /// <summary>
        /// Adds the entry or replaces its value. SetSmartTVHeaders relies on the replace path to
        /// refresh the time and token values on each attempt.
        /// </summary>
        public void SetHeader(string key, string value)
        {

            if (headers.ContainsKey(key))
            {
                headers[key] = value;
            }
            else
            {
                headers.Add(key, value);
            }
        }

        public void ClearHeader()
        {
            headers.Clear();
        }

        public void SetBody(string value)
        {
            body = value;
        }

        public void ClearBody()
        {
            // Uses an empty string rather than null, so the StringContent built on each attempt
            // has a value to wrap.
            body = "";
        }

        /// @fn     string SendRequestSync(string url, string type)
        /// @brief  This function sends http request and gets the result(json string) synchronously
        /// @param  url : [in] request url
        /// @param  type : [in] request method (GET, POST, PUT)
        public string SendRequestSync(string url, string type)
        {
            PluginLogger.I("SendRequestSync");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            // Blocks the calling thread until every attempt, the result building and the callback
            // step have finished. No callback is passed here. It then returns the JSON text.
            string result = SendHttpRequestAsync(reqID, url, type).Result;
            return result;
        }

        public string SendRequestSyncWithoutResponseLog(string url, string type)
        {
            PluginLogger.I("SendRequestSyncWithoutResponseLog");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool isAllLog = false;
            // isAllLog false suppresses only the final log of the whole result. The per-step logs,
            // including header values other than AToken, are still written.
            string result = SendHttpRequestAsync(reqID, url, type, null, isAllLog).Result;
            return result;
        }

        /// @fn     string SendRequestAsync(string url, string type, UIPlugInEventHandler callback)
        /// @brief  This function sends http request and returns the request id
        /// @param  url : [in] request url
        /// @param  type : [in] request method (GET, POST, PUT)
        /// @param  callback : [in] callback is callback function to get the result for http request(jsonObject)

        public string SendRequestAsync(string url, string type, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SendRequestAsync");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            // The task is not awaited, so the id comes back immediately. The result reaches the
            // caller only through callback, which can run on a thread-pool thread after the
            // awaited I/O.
            SendHttpRequestAsync(reqID, url, type, callback);
            return reqID;

         }

        public string SendRequestAsyncWithoutResponseLog(string url, string type, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SendRequestAsyncWithoutResponseLog");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool isAllLog = false;
            SendHttpRequestAsync(reqID, url, type, callback, isAllLog);
            return reqID;

        }

        public string SendRequestAsyncWithoutResponseLogAndResponseParsing(string url, string type, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("SendRequestAsyncWithoutResponseLogAndParsing");

            string reqID = GetReqID();
            PluginLogger.I("reqID :" + reqID);

            bool isAllLog = false;
            bool isUsingParsing = false;
            // isUsingParsing false stores the response body as a raw string under data and never
            // calls JObject.Parse.
            SendHttpRequestAsync(reqID, url, type, callback, isAllLog, isUsingParsing);
            return reqID;

        }

        /// <summary>
        /// Runs up to retryCount attempts and builds the result from the last response, or a
        /// synthetic status 22 when no attempt got one. It disposes the messages, optionally logs,
        /// invokes callback and returns the serialized JSON. Exceptions inside the loop are caught,
        /// so a failed request still completes normally.
        /// </summary>
        async private Task<String> SendHttpRequestAsync(string reqID, string url, string type, UIPlugInEventHandler callback = null, bool printFullLog = true, bool isUsingParsing = true)
        {

            PluginLogger.I("type: " + type + ", url : " + url);
            HttpRequestMessage reqMsg = null;
            Uri uri = null;
            string originalUrl = url;
            HttpResponseMessage httpmsg = null;
            string strResult = string.Empty;
            JObject jResult = new JObject();
            bool isBadRequest = false;

            // One counter for both thrown exceptions and 401 responses. For example, with
            // retryCount 3, a timeout followed by two 401s ends the loop.
            int retry = 0;

            do
            {
                try
                {
                    if (retry > 0)
                    {
                        PluginLogger.E(string.Format("retry: {0}, retryCount : {1}", retry, retryCount));
                    }

                    if (bSmartTVHeader)
                    {
                        // Writes into the shared headers dictionary. These entries therefore stay
                        // for later requests even after SetSmartTVHeader(false), until ClearHeader
                        // removes them.
                        SetSmartTVHeaders();
                    }

                    // Reset to the caller's value on each attempt, so the query parameters
                    // appended below are not added again on a retry.
                    url = originalUrl;
                    AddVDVendorCode(ref url);


                    // An absolute URL is used as given; apart from the vendor code it gets no
                    // domain lookup and no group tag.
                    if (url.StartsWith("http://") || url.StartsWith("https://"))
                    {
                        uri = new Uri(url);
                        PluginLogger.I("url with domain : " + url);
                    }
                    else
                    {
                        // Relative paths also get the target group tag, which is appended after
                        // the vendor code.
                        AddTargetGroupTag(ref url);

                        string requestDomain = GetRequestDomain(url);

                        if (url.StartsWith("/", true, CultureInfo.InvariantCulture) || requestDomain.EndsWith("/", true, CultureInfo.InvariantCulture))
                        {
                            uri = new Uri(requestDomain + url);
                            PluginLogger.I("url with domain : " + requestDomain + url);
                        }
                        else
                        {
                            uri = new Uri(requestDomain + "/" + url);
                            PluginLogger.I("url with domain : " + requestDomain + "/" + url);
                        }
                        requestDomain = null;

                    }

                    string t = type;

                    // Only the exact upper-case names GET, POST and PUT are accepted. Any other
                    // value throws, which the catch below counts as a failed attempt and retries.
                    switch (t)
                    {
                        case "GET":
                            reqMsg = new HttpRequestMessage(HttpMethod.Get, uri);
                            break;
                        case "POST":
                            reqMsg = new HttpRequestMessage(HttpMethod.Post, uri);
                            break;
                        case "PUT":
                            reqMsg = new HttpRequestMessage(HttpMethod.Put, uri);
                            break;
                        default:
                            throw new Exception("Not support method type : " + type.ToString());
                    }

                    if (headers != null)
                    {
                        //  Add the Headers
                        foreach (KeyValuePair<string, string> pair in headers)
                        {
                            // Only the log masks the AToken value; the header itself is sent with
                            // its real value.
                            string logValue = pair.Key == "AToken" ? "****" : pair.Value;
                            PluginLogger.I("header [" + pair.Key + " : " + logValue + "]");
                            // Skips format checks and returns false, logged as ret, when the name
                            // cannot be placed on request headers, such as a content header like
                            // Content-Type.
                            var ret = reqMsg.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                            PluginLogger.I("ret = " + ret);
                        }
                    }


                    reqMsg.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

                    PluginLogger.I("Call SendAsync start");
                    // Network failures and timeouts surface here as exceptions and go to the catch
                    // below, which counts them as attempts.
                    httpmsg = await httpClient.SendAsync(reqMsg).ConfigureAwait(false);
                    PluginLogger.I("Call SendAsync end");

                    if (httpmsg != null)
                    {
                        PluginLogger.I(string.Format("status code : {0}", httpmsg.StatusCode));
                        PluginLogger.I("Call ReadAsStringAsync start");

                        // A 304 carries no body, so strResult is not read here. When it is still
                        // empty, no data field is added.
                        if (httpmsg.StatusCode != HttpStatusCode.NotModified)
                        {
                            try
                            {
                                PluginLogger.I("use ori way to get response data");
                                strResult = await httpmsg.Content.ReadAsStringAsync().ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {

                                PluginLogger.E("use new way to get response data(for CN encodeing issue), ex message : " + ex.Message);

                                   // Fallback read: decodes the raw stream as UTF-8 instead of
                                   // using the charset the response declares.
                                   var getString = httpmsg.Content.ReadAsStreamAsync().Result;
                                   if (getString != null)
                                    {
                                        using (var text = new StreamReader(getString, Encoding.UTF8))
                                        {
                                            strResult = text.ReadToEnd();
                                        }
                                   }

                            }
                        }

                        PluginLogger.I("Call ReadAsStringAsync end");

                        // A 401 passes its body to SetAtokenErrorCode and tries again. Every other
                        // status, including server errors such as 500, ends the loop with that
                        // response.
                        if (httpmsg.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            SetAtokenErrorCode(strResult);
                            retry++;
                            continue;
                        }
                        else
                        {
                            break;
                        }

                    }
                }
                catch (Exception e)
                {
                    PluginLogger.E("Exception:" + e.ToString());
                    // Disposes only the request message here. httpmsg keeps any response from an
                    // earlier attempt, so the result is built from the last response received.
                    retry++;

                    if (reqMsg != null)
                    {
                        reqMsg.Dispose();
                        reqMsg = null;
                    }

                }

            } while (retry < retryCount);

            // httpmsg is null only when no attempt produced a response.
            if (httpmsg != null)
            {
                jResult.Add("status", (int)httpmsg.StatusCode); 
                if (!String.IsNullOrEmpty(strResult))
                {

                    if (isUsingParsing)
                    {
                        try
                        {
                            // JObject.Parse accepts only a JSON object. An array or plain text
                            // throws a JsonException subtype and is stored as the raw string
                            // instead.
                            jResult.Add("data", JObject.Parse(strResult));
                        }
                        catch (JsonException e)
                        {
                            PluginLogger.E("parse error : " + e.Message);
                            jResult.Add("data", strResult);
                        }
                    }
                    else
                    {
                        jResult.Add("data", strResult);
                    }
                }

                JObject headerResult = new JObject();

                try
                {
                    var resultHeaders = httpmsg.Headers;
                    foreach (var head in resultHeaders)
                    {
                        PluginLogger.I("key : " + head.Key);
                        // Keeps only the first value of each response header; later values under
                        // the same name are ignored.
                        foreach (var value in head.Value) // value <string>
                        {
                            PluginLogger.I("value : " + value);
                            headerResult.Add(head.Key, value);
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    PluginLogger.E("e.Message = " + e.Message);
                }


                jResult.Add("headers", headerResult);
            }
            else
            {
                PluginLogger.E("RESPONSE ERROR");
                // Synthetic status 22 with a fail body shaped like
                // {"rsp":{"stat":"fail","err":{...}}}, so callers read transport failures through
                // the same fields as server errors.
                jResult.Add("status", 22);
                var data = new JObject(
                    new JProperty("rsp",
                        new JObject(
                            new JProperty("stat", "fail"),
                            new JProperty("err",
                                new JObject(
                                    new JProperty("code", 22),
                                    new JProperty("msg", "Error happened during request.")
                                )
                             )
                      )));
                jResult.Add("data", data);
                isBadRequest = true;
                PluginLogger.I(jResult.ToString());
                data = null;
            }



            jResult.Add("id", reqID);
            // Holds the last composed URL, including any domain and appended parameters, not the
            // path the caller passed in.
            jResult.Add("requrl", url);

            //dispose resource
            if (httpmsg != null)
            {
                // Safe to dispose at this point because the body text and headers have already
                // been copied into jResult.
                httpmsg.Dispose();
                httpmsg = null;
            }

            if (reqMsg != null)
            {
                reqMsg.Dispose();
                reqMsg = null;
            }

            if (printFullLog)
            {
                PluginLogger.All(jResult.ToString());
            }

            if (isBadRequest == true)
            {
                PluginLogger.E("is bad request, send callback in task");
                // For failed requests the callback runs on a pool thread after a 100 ms sleep, and
                // this method waits for that task before returning.
                await Task.Run(() =>
                {
                    Thread.Sleep(100);
                    PluginLogger.I("invoke callback in task");
                    if (callback != null)
                    {
                        callback(this, jResult);
                    }
                }).ConfigureAwait(false);
            }
            else
            {
                PluginLogger.E("invoke callback");
                if (callback != null)
                {
                    callback(this, jResult);
                }
            }

            // Serialized after the callback runs, so any changes the callback made to jResult
            // appear in the returned text.
            string jsonResult_String = jResult.ToString();

            jResult = null;
            httpmsg = null;
            strResult = null;

            return jsonResult_String;
        }

        private void SetSmartTVHeaders()
        {
            try
            {
                PluginLogger.I("SetSmartTVHeaders");

                SetHeader("Accept", "application/json");
                SetHeader("Cache-Control", "no-cache");
                SetHeader("Accept-Encoding", "gzip, deflate");
                // Local time to the second, followed by the UTC offset that %K produces for a
                // local DateTime, in the +hh:mm form.
                SetHeader("LocalTime", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K"));

                // Token and device id are read from Vconf on every attempt. A token that changes
                // between retries, for example after a 401, is therefore sent on the next attempt.
                SetHeader("AToken", Vconf.GetString("db/comss/atoken"));
                SetHeader("duid", Vconf.GetString("db/comss/duid"));
                SetHeader("SmartTVClient", GetSmartTVClient());
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
        }

        /// <summary>
        /// Builds "OTN-FW/&lt;build version&gt;+T-INFOLINK/&lt;infolink version&gt;". If the second
        /// lookup throws, only the first part is returned; if the first lookup throws, the result
        /// is empty.
        /// </summary>
        private string GetSmartTVClient()
        {
            string SmartTVClient = "";

            try
            {
                string swVersion = Config.system_info.GetString(Config.SystemInfoKeye.tizen_build_version);
                PluginLogger.I("swVersion" + swVersion);
                SmartTVClient = SmartTVClient + "OTN-FW/" + swVersion;

                string infolinkVersion = Vconf.GetString("db/comss/infolinkversion");
                SmartTVClient = SmartTVClient + "+T-INFOLINK/" + infolinkVersion;
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
 
            return SmartTVClient;
        }

        /// <summary>
        /// Uses the first path segment as the lookup key: "/abc/def" splits to ["", "abc", "def"]
        /// and "abc/def" to ["abc", "def"], both giving key abc and Vconf key
        /// rtc/db/comss/gpmurl/abc. Any exception yields an empty domain.
        /// </summary>
        private string GetRequestDomain(string resourcePath)
        {
            PluginLogger.I("resourcePath :" + resourcePath);
            string domain = "";

            try
            {
                string[] keyArray = resourcePath.Split('/');

                foreach (string key in keyArray)
                {
                    PluginLogger.I("KeyArray :" + key);
                }

                string keyValue = "";

                if (resourcePath.StartsWith("/", true, CultureInfo.InvariantCulture))
                {
                    keyValue = keyArray[1];
                }
                else
                {
                    keyValue = keyArray[0];

                }

                PluginLogger.I("keyValue :" + keyValue);

                domain = Vconf.GetString("rtc/db/comss/gpmurl/" + keyValue);
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }

            PluginLogger.I("[REST] Request Domain:" + domain);

            return domain;
        }

        /// <summary>
        /// Builds a three-digit random number, the UTC tick count, then another three-digit number.
        /// For example, s 123 and e 456 give "123" + ticks + "456".
        /// </summary>
        private string GetReqID()
        {
            string reqID = "";

            DateTime t = DateTime.Now;
            t = t.ToUniversalTime();
            long ret = t.Ticks;

            Random r = new Random();

            // The upper bound of Next is exclusive, so each part is between 100 and 998 and always
            // has three digits.
            int s = r.Next(100, 999);
            int e = r.Next(100, 999);

            reqID = s.ToString() + ret.ToString() + e.ToString();

            PluginLogger.I("reqID :" + reqID);

            return reqID;
        }

        /// <summary>
        /// Reads rsp.err.code from a 401 body and, only for the codes 4103 or 4104, stores it in
        /// Vconf. A body that is not a JSON object, or has no such field, is logged and ignored.
        /// </summary>
        private void SetAtokenErrorCode(string result)
        {
            try
            {
                var objResult = JObject.Parse(result);
                if (objResult != null && objResult["rsp"] != null && objResult["rsp"]["err"] != null && objResult["rsp"]["err"]["code"] != null)
                {
                    string errorCode = objResult["rsp"]["err"]["code"].ToString();
                    PluginLogger.I("errorCode = " + errorCode);
                    // Drops the first three characters before comparing; a seven-character code
                    // ending in 4103 becomes "4103". A code shorter than three characters throws,
                    // and the catch logs it.
                    errorCode = errorCode.Substring(3);

                    if (errorCode.Equals("4103") || errorCode.Equals("4104"))
                    {
                        PluginLogger.I("set atoken state");
                        Vconf.SetString("db/volt/rest/atoken_state", errorCode);
                    }

                }
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
        }

        /// <summary>
        /// Looks up a tag under rtc/db/comss/targetgrouptag/ using the same first-segment key as
        /// GetRequestDomain. When the tag is non-empty it appends "&amp;targetgrouptag=&lt;tag&gt;"
        /// to url.
        /// </summary>
        private void AddTargetGroupTag(ref string url)
        {
            try
            {
                string[] keyArray = url.Split('/');

                foreach (string key in keyArray)
                {
                    PluginLogger.I("KeyArray :" + key);
                }

                string keyValue = "";

                if (url.StartsWith("/", true, CultureInfo.InvariantCulture))
                {
                    keyValue = keyArray[1];
                }
                else
                {
                    keyValue = keyArray[0];

                }
                PluginLogger.I("keyValue :" + keyValue);

               string groupTag = Vconf.GetString("rtc/db/comss/targetgrouptag/" + keyValue);
               PluginLogger.I("groupTag :" + groupTag);
 
                if (!String.IsNullOrEmpty(groupTag))
                {
                    url = url + "&targetgrouptag=" + groupTag;
                }
                
              
            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
        }

        /// <summary>
        /// Reads the manufacturer custom string from system info. When it is non-empty it appends
        /// "&amp;vdvendorcode=&lt;value&gt;"; on an exception url is left unchanged.
        /// </summary>
        private void AddVDVendorCode(ref string url)
        {
            try
            {
                string vdVendorCode = Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
                PluginLogger.I("manufacturer :" + vdVendorCode);

                if (!String.IsNullOrEmpty(vdVendorCode))
                {
                    url = url + "&vdvendorcode=" + vdVendorCode;
                }


            }
            catch (Exception e)
            {
                PluginLogger.E("exception : " + e.Message);
            }
        }
    }
}
