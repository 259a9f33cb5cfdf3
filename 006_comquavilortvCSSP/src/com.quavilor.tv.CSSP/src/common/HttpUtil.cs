/*
 * Sends HTTP GET requests that carry the device's standard headers and are retried under set
 * conditions. GetSync encodes the query, builds the URL through CurlManager, attaches common and
 * caller headers, and hands the message to ExecuteRetry. ExecuteRetry waits for network and token
 * and sends a fresh copy on each attempt. SendHttpRequest creates and disposes a short-lived
 * HttpClient per send, so no client is shared between calls.
 */
using System.Collections.Generic;
using System.Net.Http;
using Tizen.TV.Network.Curl;
using System.Text;
using System.Net;
using Tizen.TV.Logger;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;

namespace CSServiceProvider
{
    class HttpUtil
    {
        /// <summary>
        /// RETRY is the attempt count, TIMESLEEP the wait between attempts in milliseconds, and
        /// TIMEOUT the per-request client timeout in seconds.
        /// </summary>
        static readonly int RETRY = 3;
        static readonly int TIMESLEEP = 5000;
        static readonly int TIMEOUT = 30;

        //---------- http request global variable ----------
        static private HttpClient CreateHttpClient()
        {
            // The handler decodes responses compressed with gzip or deflate. ExpectContinue is
            // off, so a body is sent without waiting for a 100 Continue reply.
            HttpClientHandler httpClientHandler = new HttpClientHandler()
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            var httpClient = new HttpClient(httpClientHandler);
            httpClient.Timeout = System.TimeSpan.FromSeconds(TIMEOUT);
            httpClient.DefaultRequestHeaders.ExpectContinue = false;
            return httpClient;
        }

        static private Dictionary<string, string> GetRequestCommonHeader()
        {
            // The local is typed as IDictionary because its Add overload taking a KeyValuePair
            // comes from ICollection, which Dictionary implements only explicitly. This lets the
            // DeviceInfo pairs be added as returned.
            IDictionary<string, string> requestHeaders = new Dictionary<string, string>
            {
                { "Accept", "application/json" },
                { "Cache-Control", "no-cache"},
                { "X-Vd-Caller", "org.tizen.wizard" },
            };
            requestHeaders.Add(DeviceInfo.SmartTVClient());
            requestHeaders.Add(DeviceInfo.AToken());
            requestHeaders.Add(DeviceInfo.DUID());
            requestHeaders.Add(DeviceInfo.LocalTime());
            return requestHeaders as Dictionary<string, string>;
        }

        static private HttpRequestMessage CreateHttpRequest(HttpMethod method, Dictionary<string, string> header, string url)
        {
            var requestMessage = new HttpRequestMessage(method, url);

            foreach (var h in GetRequestCommonHeader())
            {
                requestMessage.Headers.Add(h.Key, h.Value);
            }

            // Caller headers are optional and go on after the common set.
            if (header != null)
            {
                foreach (var h in header)
                {
                    requestMessage.Headers.Add(h.Key, h.Value);
                }
            }
            return requestMessage;
        }

        /// <summary>
        /// The query is joined with '&amp;', so the URI from GetUri is expected to already hold a
        /// query string. An empty or null query leaves it untouched.
        /// </summary>
        public static string CreateURL(string url, string strQuery)
        {
            Log.Info("CreateURL");
            CurlManager.GetUri(url, "", out StringBuilder stringUrl);

            if (!string.IsNullOrEmpty(strQuery))
            {
                stringUrl.Append("&" + strQuery);
            }
            return stringUrl.ToString();
        }

        //---------- http request response global function ----------
        private static async Task<string> HandleResponse(HttpResponseMessage response)
        {
            // A null response gives a null body and a logged code of -1. Otherwise the numeric
            // status, such as 404, is logged with the body.
            var responseStr = response?.Content != null ? await response.Content.ReadAsStringAsync() : null;
            int returnCode = -1;
            if (response != null)
            {
                returnCode = System.Convert.ToInt32(response.StatusCode);
            }
            Log.Info($"return : {returnCode}");
            Log.Info("responseStr : " + responseStr);
            return responseStr;
        }


        //---------- http request api ----------

        /// <summary>
        /// Get for TB, Premium API
        /// </summary>
        public static async Task<HttpResponseMessage> GetSync(string url, bool isCheckAtoken = true, Dictionary<string, string> header = null, Dictionary<string, string> query = null)
        {
            Debug.Assert(!string.IsNullOrEmpty(url));

            string strQuery = string.Empty;
            // FormUrlEncodedContent escapes each pair, so {"a":"1","b":"x y"} becomes "a=1&b=x+y".
            if (query != null)
            {
                using (var encodedContent = new FormUrlEncodedContent(query))
                {
                    strQuery = await encodedContent.ReadAsStringAsync();
                }
            }

            string requestUrl = CreateURL(url, strQuery);
            Log.Info("requestUrl : " + requestUrl);

            // The message is disposed when the await finishes. Only clones are ever sent, so it
            // stays usable for every retry.
            using (var requestMessage = CreateHttpRequest(HttpMethod.Get, header, requestUrl))
            {
                return await ExecuteRequestSync(HttpMethod.Get, requestMessage, isCheckAtoken);
            }
        }

        private static async Task<HttpResponseMessage> ExecuteRequestSync(HttpMethod method, HttpRequestMessage requestMessage, bool isCheckAtoken = true)
        {
            Log.Start();
            return await ExecuteRetry(method, requestMessage, isCheckAtoken);
        }

        private static async Task<HttpResponseMessage> ExecuteRetry(HttpMethod method, HttpRequestMessage requestMessage, bool isCheckAtoken = true)
        {
            Log.Start();
            // Three attempts normally, six when isOOBERestarted is set.
            int nRetryCnt = CommonUtil.CCommonUtil.isOOBERestarted ? RETRY * 2 : RETRY;
            for (var i = 0; i < nRetryCnt; i++)
            {
                try
                {
                    // A disconnected network waits 10 seconds and uses up an attempt, so with no
                    // network three attempts take about 30 seconds and then return null.
                    if (!CommonUtil.CCommonUtil.IsNetworkEabled())
                    {
                        Log.Err($"Network is disconnected, Retry time : {i + 1}");
                        await Task.Delay(TIMESLEEP * 2);
                        continue;
                    }

                    if (isCheckAtoken && !VconfUtil.CheckATokenAvailable())
                    {
                        Log.Err($"Atoken is empty, Retry time : {i + 1}");
                        await Task.Delay(TIMESLEEP);
                        continue;
                    }

                    // A response is returned whatever its status code. Only exceptions and the two
                    // precondition checks lead to another attempt.
                    return await SendHttpRequest(method, await CloneRequest(requestMessage));
                }
                catch (System.Exception ex)
                {
                    Log.All(ex.ToString());
                    await Task.Delay(TIMESLEEP);
                }
            }
            // Null means every attempt was used without a response.
            return null;
        }

        static private async Task<HttpResponseMessage> SendHttpRequest(HttpMethod method, HttpRequestMessage requestMessage)
        {
            HttpClient httpClient = null;
            try
            {
                // Only header names are logged, never their values.
                foreach (var header in requestMessage.Headers)
                {
                    Log.Info($"[{header.Key}]");
                }
                Log.Err($"RequestUri: {requestMessage.RequestUri}");
                if (requestMessage.Content != null) Log.All("Content :[" + await requestMessage.Content.ReadAsStringAsync() + "]");
                Log.Info("Method :[" + requestMessage.Method.ToString() + "]");
                httpClient = CreateHttpClient();
                return await httpClient.SendAsync(requestMessage);
            }
            catch (System.Exception ex)
            {
                Log.All(ex.ToString());
                throw;
            }
            finally
            {
                Log.Err("HTTP End");
                // The message is disposed whether the send succeeds or throws, which is why
                // ExecuteRetry sends a clone. Exceptions are rethrown so the retry loop sees them.
                requestMessage?.Dispose();
                requestMessage = null;
                httpClient?.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Copies the method, URI and request headers and, when present, the body bytes with their
        /// content headers. TryAddWithoutValidation keeps header values exactly as they were.
        /// </summary>
        private static async Task<HttpRequestMessage> CloneRequest(HttpRequestMessage request)
        {
            var clone = new HttpRequestMessage(request.Method, request.RequestUri);
            foreach (var h in request.Headers)
            {
                clone.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            if (request.Content != null)
            {
                clone.Content = new ByteArrayContent(await request.Content.ReadAsByteArrayAsync());
                foreach (var h in request.Content.Headers)
                {
                    clone.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            return clone;
        }

    }
}
