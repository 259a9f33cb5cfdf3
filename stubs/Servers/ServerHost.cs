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
                foreach (var prefix in new[] { BackEnd, Mvpd })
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

        private static JObject Error(string code, string msg) => new JObject { ["rsp"] = new JObject { ["stat"] = "fail", ["err"] = new JObject { ["code"] = code, ["msg"] = msg } } };

        private static (int, JToken) Route(HttpListenerRequest req, string body)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/');
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

            if (req.Url.Port == 4000)
            {
                return MvpdBox(segments);
            }
            if (segments.Length > 0 && segments[0] == "echo")
            {
                return Echo(req, body);
            }
            if (segments.Length >= 4 && (segments[0] == "store" || segments[0] == "apps") && segments[1] != "sync" && segments[1] != "write")
            {
                return StoreServer.Route(req, segments, data, body);
            }
            if (segments.Length >= 4 && segments[0] == "meta" && segments[1] == "v1")
            {
                return ServiceProviderMeta(segments);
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
                return (404, new JObject { ["stat"] = "fail", ["err"] = new JObject { ["code"] = "1015404", ["msg"] = "data not found" } });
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
                        : (400, new JObject { ["stat"] = "fail", ["err"] = new JObject { ["code"] = "1015400", ["msg"] = "invalid zipcode" } });
            }
            return (404, Error("ERR404", "no such path"));
        }

        private static JObject Lineup(JToken l)
        {
            var o = (JObject)l.DeepClone();
            o.Remove("zipcodes");
            return o;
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
    }
}
