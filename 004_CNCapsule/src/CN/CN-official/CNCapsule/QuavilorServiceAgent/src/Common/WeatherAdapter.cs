/*
 * Fetches weather data for a location name over HTTP and stores the parsed JSON in JWeatherData
 * for callers to read. The private constructor of the shared Instance reads a device id and the
 * service host from vconf once. Each RequestWeatherData call then builds a signed URL through
 * GetWeahterUrl, sends one GET with the device id and local date as headers, and maps the outcome
 * to a ResponseType. The URL, date, timestamp and signature live in instance properties that each
 * request overwrites.
 */
using System;
using LitJson;
using Tizen.TV.System;
using System.Web;
using System.Security.Cryptography;
using System.Text;
using TextResources;

namespace Tizen.TV.Service.CNCapsule
{
    class WeatherAdapter
    {
        public static readonly WeatherAdapter Instance = new WeatherAdapter();
        public enum ResponseType:int{ SUCCESS, BAD_REQUEST, LOCALTION_NEEDED, ERROR }

        public JsonData JWeatherData { get; set; }

        private string strUrl
        {
           get;
           set;
        }

        private string strDuid
        {
            get;
            set;
        }

        private string strAtoken
        {
            get;
            set;
        }

        private string strHost
        {
            get;
            set;
        }
        private string strLocalTime
        {
            get;
            set;
        }

        private string strTimeStamp
        {
            get;
            set;
        }


        private string strSig
        {
            get;
            set;
        }
  
        private readonly string ACCESSID = "<SERVICE_ID>";
        private readonly string SECKEY = "<SECRET_KEY>";
        /// <summary>
        /// Host and device id are read only here, so vconf changes made after Instance is created
        /// do not reach later requests.
        /// </summary>
        private WeatherAdapter()
        {
            strDuid = Vconf.GetString("db/adagent/psid");
            strHost = Vconf.GetString("rtc/db/comss/gpmurl/ciel");

        }

  

        /// <summary>
        /// MD5 encrypt
        /// </summary>
        /// <param name="input">information to be encrypted</param>
        private string GetMd5Hash(string input)
        {
            // Hex-encodes the 16-byte MD5 digest of the UTF-8 input with two lowercase digits per
            // byte, giving a 32-character string; a byte of 10 becomes "0a".
            MD5 md5Hash = MD5.Create();
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder staData = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                staData.Append(data[i].ToString("x2"));
            }
            return staData.ToString();
        }

        /// <summary>
        /// GetWeahterUrl
        /// </summary>
        /// <param name="location">location</param>
        private void GetWeahterUrl(string location)
        {
            // The signature is the MD5 of the Unix-seconds timestamp followed by the key. Both the
            // timestamp and the local date come from one DateTime.Now reading, so they refer to
            // the same moment. The location is URL-encoded so that spaces and non-ASCII names
            // survive in the query.
            strUrl = strHost + "/ciel/voice/v3/weather?serviceid="
                + ACCESSID + "&action=retrieve&vdlangcode=zh_CN&countrycode=CN";
            DateTime dateTimeNow = DateTime.Now;
            strLocalTime = dateTimeNow.ToString("yyyy-MM-dd");
            strTimeStamp = new DateTimeOffset(dateTimeNow).ToUnixTimeSeconds().ToString();
            strSig = GetMd5Hash(strTimeStamp + SECKEY);
            strUrl += "&sig=" + strSig + "&location_name=" + HttpUtility.UrlEncode(location);

        }

        /// <summary>
        /// RequestWeatherData: GET the weather of the location (empty: the server's default city) into JWeatherData
        /// </summary>
        /// <param name="location">location</param>
        public ResponseType RequestWeatherData(string location)
        {
            try
            {
                GetWeahterUrl(location);
                Logger.Log(strUrl);
                using (var client = new global::System.Net.Http.HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(10);
                    var request = new global::System.Net.Http.HttpRequestMessage(global::System.Net.Http.HttpMethod.Get, strUrl);
                    request.Headers.Add("duid", strDuid ?? "");
                    request.Headers.Add("localtime", strLocalTime);
                    var response = client.Send(request);
                    string body = new global::System.IO.StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                    // Bad request is checked before the general success test because a 400 would
                    // otherwise be reported as ERROR. JWeatherData changes only on SUCCESS, so a
                    // failed call leaves earlier data in place. A timeout after 10 seconds, or any
                    // other exception, is logged and returns ERROR.
                    if (response.StatusCode == global::System.Net.HttpStatusCode.BadRequest)
                    {
                        return ResponseType.BAD_REQUEST;
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        return ResponseType.ERROR;
                    }
                    JWeatherData = JsonMapper.ToObject(body);
                    return ResponseType.SUCCESS;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResponseType.ERROR;
            }
        }
    }
}
