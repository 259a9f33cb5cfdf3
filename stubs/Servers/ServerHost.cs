// Replacement for the servers that the code calls (the back ends and the local helper services), on this
// machine. Each answer is computed from the request and the data file data.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Servers
{
    public static class ServerHost
    {
        /// <summary>The back-end server; the settings' server hosts (rtc/db/comss/gpmurl/...) point here.</summary>
        public const string BackEnd = "http://127.0.0.1:18080/";
        /// <summary>The local MVPD service of the set-top box, as TuneUtil calls it.</summary>
        public const string Mvpd = "http://localhost:4000/";
        /// <summary>The local EBHelper service (Continue-Watching items), as the SAFTest plug-in calls it.</summary>
        public const string EBHelper = "http://localhost:9013/";

        private static readonly List<HttpListener> listeners = new List<HttpListener>();
        private static JObject data;

        /// <summary>Every request served: "METHOD path?query".</summary>
        public static readonly List<string> Requests = new List<string>();

        public static JObject Data => data;

        public static void Start()
        {
            lock (listeners)
            {
                if (listeners.Count > 0)
                {
                    return;
                }
                data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
                // Tests run programs in parallel and wait on them; replies need threads at once.
                global::System.Threading.ThreadPool.SetMinThreads(64, 64);
                foreach (var prefix in new[] { BackEnd, Mvpd, EBHelper })
                {
                    var l = new HttpListener();
                    l.Prefixes.Add(prefix);
                    l.Start();
                    listeners.Add(l);
                    Task.Run(() => Serve(l));
                }
            }
        }

        public static void Stop()
        {
            lock (listeners)
            {
                foreach (var l in listeners)
                {
                    l.Close();
                }
                listeners.Clear();
            }
        }

        private static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(ctx));
            }
        }

        private static void Answer(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            lock (Requests)
            {
                Requests.Add(req.HttpMethod + " " + req.Url.PathAndQuery);
            }
            if (req.Url.AbsolutePath.StartsWith("/img/"))
            {
                // the images that the data names are one blank placeholder
                ctx.Response.ContentType = "image/png";
                ctx.Response.OutputStream.Write(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png")));
                ctx.Response.Close();
                return;
            }
            int status;
            JToken answer;
            try
            {
                (status, answer) = Route(req, body);
            }
            catch (Exception e)
            {
                (status, answer) = (500, Error("ERR500", e.Message));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Newtonsoft.Json.Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.Headers["X-Served-By"] = "stubs/Servers";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        internal static JObject Error(string code, string msg) => new JObject { ["rsp"] = new JObject { ["stat"] = "fail", ["err"] = new JObject { ["code"] = code, ["msg"] = msg } } };

        private static (int, JToken) Route(HttpListenerRequest req, string body)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/');
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

            if (req.Url.Port == 4000)
            {
                return MvpdBox(segments);
            }
            if (req.Url.Port == 9013)
            {
                return EBHelperItems(req);
            }
            if (segments.Length > 0 && segments[0] == "echo")
            {
                return Echo(req, body);
            }
            if (segments.Length >= 4 && (segments[0] == "store" || segments[0] == "apps"))
            {
                return StoreServer.Route(req, segments, data, body);
            }
            if (segments.Length >= 4 && segments[0] == "meta" && segments[1] == "v1")
            {
                return ServiceProviderMeta(segments);
            }
            if (path == "/ciel/voice/v3/weather")
            {
                return Weather(req.QueryString["location_name"] ?? "");
            }
            if (path == "/terra/service/v3/rec4search")
            {
                return Rec4Search(req.QueryString["countrycode"] ?? "");
            }
            if (segments.Length == 4 && segments[0] == "searchall" && segments[1] == "service" && segments[2] == "v7")
            {
                // the search server refuses a request without the valid AToken with its code 1024103
                if (req.Headers["AToken"] != (string)data["atoken"])
                {
                    return (401, Error("1024103", "invalid access token"));
                }
                return SearchAll(segments[3], req.QueryString["sentence"] ?? "", body);
            }
            return (404, Error("ERR404", "no such path: " + path));
        }

        /// <summary>/echo/...: the request as the server saw it, for a valid AToken; else 401 with ERR4103.</summary>
        private static (int, JToken) Echo(HttpListenerRequest req, string body)
        {
            if (req.Headers["AToken"] != (string)data["atoken"])
            {
                return (401, Error("ERR4103", "invalid access token"));
            }
            var headers = new JObject();
            foreach (string key in req.Headers.AllKeys)
            {
                headers[key] = req.Headers[key];
            }
            return (200, new JObject
            {
                ["method"] = req.HttpMethod,
                ["path"] = req.Url.AbsolutePath,
                ["query"] = req.Url.Query,
                ["headers"] = headers,
                ["body"] = body,
            });
        }

        /// <summary>The set-up back end: /meta/v1/{country}/configuration/{year}, /lineups, /lineups/{zip}, /regions.</summary>
        private static (int, JToken) ServiceProviderMeta(string[] s)
        {
            var country = data["serviceProvider"]?[s[2]];
            if (country == null)
            {
                return (404, Error("1015404", "data not found"));
            }
            var lineups = (JArray)country["lineups"];
            switch (s[3])
            {
                case "configuration":
                    return (200, country["configuration"]);
                case "regions":
                    return (200, country["regions"] ?? new JArray());
                case "lineups" when s.Length == 4:
                    return (200, new JArray(lineups.Select(l => Lineup(l))));
                case "lineups":
                    var found = lineups.Where(l => ((JArray)l["zipcodes"]).Any(z => (string)z == s[4])).Select(l => Lineup(l)).ToList();
                    return found.Count > 0 ? (200, new JArray(found))
                        : (400, Error("1015400", "invalid zipcode"));
            }
            return (404, Error("ERR404", "no such path"));
        }

        /// <summary>The search back end: /searchall/service/v7/programs (the contents whose title holds the keyword, or one of the
        /// keywords of a voice request's fields, search.queries[].fields[], in the POST body), /keywords (up to 7 titles that start
        /// with or hold it), /domains, /sentences (recorded). A channel's schedule is the hour around now.</summary>
        private static (int, JToken) SearchAll(string api, string keyword, string body)
        {
            var search = data["searchall"];
            var fields = api == "programs" && body.Length > 0 ? JObject.Parse(body).SelectTokens("search.queries[*].fields[*].keyword").Select(k => (string)k).ToList() : new List<string>();
            var keywords = fields.Count > 0 ? fields : new List<string> { keyword };
            var found = search["tvcontent"].Where(c => keywords.Any(k => k.Length > 0 && Title(c).IndexOf(k, StringComparison.OrdinalIgnoreCase) >= 0)).Select(c =>
            {
                var o = (JObject)c.DeepClone();
                o["scores"]["match"] = keywords.Any(k => string.Equals(Title(c), k, StringComparison.OrdinalIgnoreCase)) ? "EXACT" : "PARTIAL";
                foreach (var schedule in o.Descendants().OfType<JObject>().Where(j => j.Parent is JProperty { Name: "schedule" } || j.Parent?.Parent is JProperty { Name: "schedules" }).ToList())
                {
                    schedule["start_time"] = DateTime.UtcNow.AddMinutes(-30).ToString("yyyy-MM-ddTHH:mm:ssZ");
                    schedule["end_time"] = DateTime.UtcNow.AddMinutes(30).ToString("yyyy-MM-ddTHH:mm:ssZ");
                }
                return o;
            }).ToList();
            var categories = new JArray(search["domains"].Select(d => new JObject { ["domain"] = d }));
            switch (api)
            {
                case "programs":
                    return (200, new JObject { ["rsp"] = new JObject { ["stat"] = "ok", ["uuid"] = Guid.NewGuid().ToString(), ["categories"] = categories, ["tvcontent"] = new JArray(found) } });
                case "keywords":
                    var words = found.Select(c => Title(c)).OrderBy(t => t.StartsWith(keyword, StringComparison.OrdinalIgnoreCase) ? 0 : 1).Take(7);
                    return (200, new JObject { ["rsp"] = new JObject { ["stat"] = "ok", ["completions"] = new JArray(words.Select(w => new JObject { ["completion"] = w })) } });
                case "domains":
                    return (200, new JObject { ["rsp"] = new JObject { ["stat"] = "ok", ["categories"] = categories } });
                case "sentences":
                    return (200, new JObject { ["rsp"] = new JObject { ["stat"] = "ok" } });
            }
            return (404, Error("ERR404", "no such path"));
        }

        /// <summary>/terra/service/v3/rec4search: the landing page's recommendation rows (groups) for the country asked, and its banner.</summary>
        private static (int, JToken) Rec4Search(string country)
        {
            var rec = data["searchall"]["rec4search"];
            var groups = rec["groups"].Where(g => g["countries"].Any(c => (string)c == country)).Select(g => new JObject { ["group_title"] = g["group_title"], ["items"] = g["items"] });
            return (200, new JObject { ["rsp"] = new JObject { ["stat"] = "ok", ["payload"] = new JObject { ["banner_image"] = rec["banner_image"], ["banners"] = rec["banners"], ["groups"] = new JArray(groups) } } });
        }

        private static string Title(JToken c) => (string)(c["app_info"]?["title"] ?? c["content_info"]?["title"] ?? c["title"]) ?? "";

        private static JObject Lineup(JToken l)
        {
            var o = (JObject)l.DeepClone();
            o.Remove("zipcodes");
            return o;
        }

        /// <summary>/ciel/voice/v3/weather?location_name=CITY: today, the next six days, 24 hours and five days of life
        /// indexes of the city (empty name: the default city) from today's date; an unknown city is a bad request (400).</summary>
        private static (int, JToken) Weather(string location)
        {
            var w = data["weather"];
            string name = location == "" ? (string)w["default_city"]
                : ((JObject)w["cities"]).Properties().Select(p => p.Name).FirstOrDefault(n => location.StartsWith(n));
            if (name == null)
            {
                return (400, Error("ERR400", "unknown location " + location));
            }
            var city = w["cities"][name];
            var days = (JArray)city["days"];
            DateTime now = DateTime.Now;
            string Date(int d) => now.Date.AddDays(d).ToString("yyyy-MM-dd");
            string WeekDay(int d) => "星期" + "日一二三四五六"[(int)now.Date.AddDays(d).DayOfWeek];
            int Temp(JToken day, int hour)
            {
                int max = (int)day["temperature_max"], min = (int)day["temperature_min"];
                return min + (int)Math.Round((max - min) * Math.Max(0, 1 - Math.Abs(hour - 14) / 12.0));
            }
            JObject Day(int d) => new JObject((JObject)days[d]) { ["date_time"] = Date(d) + " 00:00:00", ["day_of_week"] = WeekDay(d) };

            var forecast = Day(0);
            forecast["date_time"] = Date(0) + now.ToString(" HH:mm:ss");
            forecast["location"] = name;
            forecast["temperature"] = Temp(days[0], now.Hour).ToString();
            foreach (var key in new[] { "air_clearity", "wind", "uv_index", "relative_humidity", "pressure", "precipitation", "snow_precipitation" })
            {
                forecast[key] = city[key];
            }
            forecast["precipitation_sign"] = "mm";
            forecast["snow_precipitation_sign"] = "cm";
            forecast["pressure_sign"] = "hPa";
            forecast["sunrise"] = Date(0) + " " + city["sunrise"];
            forecast["sunset"] = Date(0) + " " + city["sunset"];

            var hours = new JArray();
            for (int h = 0; h < 24; h++)
            {
                DateTime t = now.Date.AddHours(now.Hour + h);
                var day = days[(t.Date - now.Date).Days];
                hours.Add(new JObject { ["date_time"] = t.ToString("yyyy-MM-dd HH:00:00"), ["weather_code"] = day["weather_code"], ["temperature"] = Temp(day, t.Hour).ToString() });
            }
            var indexes = new JArray(Enumerable.Range(0, 5).Select(d => new JObject { ["date_time"] = Date(d) + " 00:00:00", ["index_list"] = city["index"] }));
            var item = new JObject
            {
                ["forecast"] = forecast,
                ["forecast_weekly"] = new JArray(Enumerable.Range(1, days.Count - 1).Select(Day)),
                ["forecast24h"] = hours,
                ["forecast_index"] = indexes,
            };
            return (200, new JObject { ["rsp"] = new JObject { ["stat"] = "ok", ["list"] = new JArray(item) } });
        }

        /// <summary>The MVPD box: /api/v1/info/getChannels and /api/v1/{directv|dish|twc}/tune/{major}.</summary>
        private static (int, JToken) MvpdBox(string[] s)
        {
            var channels = (JArray)data["mvpd"]["channels"];
            if (s.Length == 4 && s[0] == "api" && s[2] == "info" && s[3] == "getChannels")
            {
                return (200, new JObject { ["channels"] = channels });
            }
            if (s.Length == 5 && s[0] == "api" && s[3] == "tune" && new[] { "directv", "dish", "twc" }.Contains(s[2]))
            {
                bool known = channels.Any(c => ((string)c).Split('-', '.')[0] == s[4]);
                data["mvpd"]["tuned"] = known ? s[2] + "/" + s[4] : data["mvpd"]["tuned"];
                return known ? (200, new JObject { ["result"] = "ok", ["mvpd"] = s[2], ["major"] = s[4] }) : (404, Error("ERR404", "no channel " + s[4]));
            }
            return (404, Error("ERR404", "no such path"));
        }
    

        private static readonly string[] CwFields = { "app_id", "app_name", "app_icon", "content_id", "payload", "image_url", "content_title",
            "description", "rate", "genre", "release", "duration", "playback", "expiry", "timestamp" };

        /// <summary>EBHelper: ?module=EBHelper&amp;func=AddItem keeps the item given in the headers (one per app and content id);
        /// func=GetItems lists the kept items, of the app in the app_id header if one is given.</summary>
        private static (int, JToken) EBHelperItems(HttpListenerRequest req)
        {
            if (req.QueryString["module"] != "EBHelper")
            {
                return (404, Error("ERR404", "no such module"));
            }
            var items = (JArray)(data["cwItems"] ??= new JArray());
            string appId = req.Headers["app_id"] ?? "";
            lock (items)
            {
                switch (req.QueryString["func"])
                {
                    case "AddItem":
                        var item = new JObject();
                        foreach (var f in CwFields)
                        {
                            item[f] = req.Headers[f] ?? "";
                        }
                        items.Where(i => (string)i["app_id"] == appId && (string)i["content_id"] == (string)item["content_id"]).ToList().ForEach(i => i.Remove());
                        items.Add(item);
                        return (200, new JObject { ["result"] = "success" });
                    case "GetItems":
                        return (200, new JArray(items.Where(i => appId == "" || (string)i["app_id"] == appId).Select(i => i.DeepClone())));
                }
            }
            return (404, Error("ERR404", "no such func"));
        }
    }
}
