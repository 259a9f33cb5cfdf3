// The app store back end (the Store app 009 and the Apps tab 002/010): home rows, recommended apps, group pages with
// paging, detail, computed from the "store" part of data.json (a catalogue of apps with their category, genre, release date and popularity).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Servers
{
    /// <summary>
    /// Answers store requests from the "store" object of data: Route checks the joined path and its
    /// segments against fixed endpoints in turn, and returns a status with a body that Ok wraps as
    /// rsp with stat ok, or a 404 error for a path it does not match. Group orders the apps of a
    /// category, genre or dynamic id, which Page slices and HomeRow cuts down to a row; Title names
    /// an id from the categories, then the genres, then the dynamic map, and otherwise gives the id
    /// itself. Page clamps page and perpage to at least 1 and rounds the last page up, so 280 apps
    /// at 30 a page give lastPage 10, and a page past the end has no items. The grade and
    /// activation PUTs write userGrade and activated into the shared data, so a later detail
    /// request returns the new grade as userRating. A detail request for an unknown id gives an
    /// empty apps array, and accelerator or fixed home-row ids that match no app are left out.
    /// </summary>
    internal static class StoreServer
    {
        private static JObject Ok(JObject rsp)
        {
            rsp["stat"] = "ok";
            return new JObject { ["rsp"] = rsp };
        }

        private static IEnumerable<JObject> Apps(JObject store) => ((JArray)store["apps"]).Cast<JObject>();

        private static JObject App(JObject store, string id) => Apps(store).FirstOrDefault(a => (string)a["id"] == id);

        private static JObject Item(JObject a) => new JObject
        {
            ["id"] = a["id"],
            ["title"] = a["title"],
            ["icon"] = a["icon"],
            ["screenshot"] = a["screenshot"],
        };

        /// <summary>Apps of a category, genre or dynamic list (EDITORSCHOICE: best rated, BESTAPPS: most popular, NEW: newest, ALLAPPS: all and more).</summary>
        private static List<JObject> Group(JObject store, string id)
        {
            var apps = Apps(store);
            switch (id)
            {
                case "EDITORSCHOICE":
                    // the same apps as ALLAPPS (more than a TV installs), best rated first
                    return Group(store, "ALLAPPS").OrderByDescending(a => (double?)a["gradeAvg"] ?? 0).ToList();
                case "BESTAPPS":
                    return apps.OrderByDescending(a => (int)a["popularity"]).ToList();
                case "NEW":
                    return apps.OrderByDescending(a => (string)a["releasedate"]).ToList();
                case "ALLAPPS":
                    // a long group for paging past one page of 99: the catalogue, then 250 generated apps
                    return apps.Concat(Enumerable.Range(1, 250).Select(i => new JObject { ["id"] = (9000000000 + i).ToString(), ["title"] = "App " + i,
                        ["icon"] = "http://apps-cdn.example/store/icon/" + (9000000000 + i) + ".png" })).ToList();
            }
            return apps.Where(a => (string)a["category"] == id || (string)a["genre"] == id).OrderByDescending(a => (string)a["releasedate"]).ToList();
        }

        private static string Title(JObject store, string id)
        {
            var c = ((JArray)store["categories"]).Concat((JArray)store["genres"]).FirstOrDefault(x => (string)x["categoryId"] == id);
            return (string)c?["title"] ?? (string)store["dynamic"]?[id] ?? id;
        }

        public static (int, JToken) Route(HttpListenerRequest req, string[] s, JObject data, string body)
        {
            var store = (JObject)data["store"];
            var q = req.QueryString;
            string path = string.Join("/", s);
            if (path == "store/firstscreen/v2/accelerator/APPS")
            {
                return (200, Ok(new JObject { ["accelerator"] = new JArray(((JArray)store["accelerator"]).Select(id => App(store, (string)id)).Where(a => a != null)
                    .Select(a => new JObject { ["appId"] = a["id"], ["title"] = a["title"], ["icon"] = a["icon"] })) }));
            }
            if (path == "store/marketplace/v2/categories/home")
            {
                return (200, Ok(new JObject { ["pia"] = store["pia"], ["categories"] = new JArray(((JArray)store["home"]).Select(r => HomeRow(store, (JObject)r))) }));
            }
            if (path == "apps/marketplace/v1/categories/apps")
            {
                int limit = int.TryParse(q["applimit"], out int l) ? l : 14;
                return (200, Ok(new JObject
                {
                    ["categories"] = new JArray(((JArray)store["categories"]).Select(c => new JObject
                    {
                        ["id"] = c["categoryId"],
                        ["title"] = c["title"],
                        ["apps"] = new JArray(Apps(store).Where(a => (string)a["category"] == (string)c["categoryId"]).OrderByDescending(a => (int)a["popularity"]).Take(limit).Select(Item)),
                    })),
                }));
            }
            if (s.Length == 6 && s[2] == "v2" && s[5] == "apps" && (s[3] == "categories" || s[3] == "dynamic"))
            {
                return (200, Page(store, s[4], q));
            }
            if (s.Length == 5 && path.StartsWith("store/marketplace/v2/detail/"))
            {
                var a = App(store, s[4]);
                return (200, Ok(new JObject { ["apps"] = a == null ? new JArray() : new JArray(Detail(store, a)) }));
            }
            if (s.Length == 6 && path.StartsWith("store/marketplace/v2/detail/") && s[5] == "iap")
            {
                // the app's in-app items (`iap` in data.json)
                var items = (JArray)App(store, s[4])?["iap"] ?? new JArray();
                return (200, Ok(new JObject { ["dpi"] = new JObject { ["iapSupport"] = items.Count > 0 ? "true" : "false", ["iapTotalCount"] = items.Count.ToString(), ["iapProductDetails"] = items } }));
            }
            if (s.Length == 5 && s[4] == "gradepoint" && req.HttpMethod == "PUT")
            {
                var a = App(store, s[3]);
                var grade = JObject.Parse(body)["gradePoint"];
                if (a == null || grade == null)
                {
                    return (404, ServerHost.Error("ERR404", "no such app"));
                }
                a["userGrade"] = grade;
                return (200, Ok(new JObject { ["id"] = s[3], ["gradePoint"] = grade }));
            }
            if (path == "store/marketplace/v1/digitalcopyright")
            {
                return (200, Ok(new JObject { ["content"] = store["copyright"] }));
            }
            var beta = (JObject)store["beta"];
            // The closed-beta app of an activation code; an unknown code is refused.
            JToken BetaApp(string code) => ((JArray)beta["apps"]).FirstOrDefault(x => (string)x["activationcode"] == code);
            if (path == "apps/marketplace/v1/closed/beta/detail")
            {
                var b = BetaApp(q["activationcode"]);
                if (b == null)
                {
                    return (400, ServerHost.Error("AE0001", "invalid activation code"));
                }
                return (200, Ok(new JObject { ["app"] = new JObject { ["id"] = b["id"], ["betaTargetGroupTag"] = b["betaTargetGroupTag"], ["betaAppGuide"] = b["betaAppGuide"], ["builtinApp"] = b["builtinApp"], ["version"] = b["version"] } }));
            }
            if (path == "apps/marketplace/v1/beta/terms")
            {
                return (200, Ok(new JObject { ["betaTerms"] = new JObject { ["contents"] = beta["terms"] } }));
            }
            if (path == "apps/sync/v1/supported/apps")
            {
                // Whether the normal version of each app is in the store, and its version.
                return (200, Ok(new JObject { ["apps"] = new JArray((q["appids"] ?? "").Split(',').Select(id => (id, a: App(store, id))).Select(x => new JObject { ["id"] = x.id, ["support"] = x.a != null ? "true" : "false", ["version"] = x.a?["version"] ?? "" })) }));
            }
            if (path == "apps/write/v1/activation" && req.HttpMethod == "PUT")
            {
                var b = BetaApp((string)JObject.Parse(body)["activationcode"]);
                if (b == null)
                {
                    return (404, ServerHost.Error("AE0001", "invalid activation code"));
                }
                b["activated"] = true;
                return (200, Ok(new JObject()));
            }
            if (path == "apps/marketplace/v1/digitalserviceact")
            {
                // The EU user count (Digital Services Act): only for the countries that have one.
                var rsp = new JObject();
                if (store["euUserCount"]?[q["countrycode"] ?? ""] is JToken count)
                {
                    rsp["content"] = count;
                }
                return (200, Ok(rsp));
            }
            return (404, ServerHost.Error("ERR404", "no such path: " + path));
        }

        private static JObject HomeRow(JObject store, JObject row)
        {
            var o = new JObject { ["id"] = row["id"], ["title"] = row["title"] };
            if (row["type"] != null)
            {
                o["type"] = row["type"];
            }
            switch ((string)row["type"])
            {
                case null:
                    o["items"] = new JArray(((JArray)row["apps"]).Select(id => App(store, (string)id)).Where(a => a != null).Select(Item));
                    break;
                case "APPLIST":
                    o["items"] = new JArray(Group(store, (string)row["sort"] == "releasedate" ? "NEW" : (string)row["sort"] == "gradeAvg" ? "EDITORSCHOICE" : "BESTAPPS").Take((int?)row["rows"] ?? 10).Select(Item));
                    break;
                case "CATEGORY":
                    o["items"] = store["categories"].DeepClone();
                    break;
                case "GENRE":
                    o["items"] = store["genres"].DeepClone();
                    break;
                case "DEEPLINK":
                    // the app's members (as an app list's item), then the content to continue
                    o["items"] = new JArray(((JArray)store["deeplinks"]).Select(d => new JObject(Item(App(store, (string)d["id"])))
                    {
                        ["content_id"] = d["content_id"],
                        ["content_title"] = d["content_title"],
                        ["content_thumbnail"] = App(store, (string)d["id"])?["screenshot"],
                    }));
                    break;
            }
            return o;
        }

        /// <summary>One page of a group: page (from 1) and perpage from the query.</summary>
        private static JObject Page(JObject store, string id, System.Collections.Specialized.NameValueCollection q)
        {
            int page = Math.Max(1, int.TryParse(q["page"], out int p) ? p : 1);
            int perPage = Math.Max(1, int.TryParse(q["perpage"], out int n) ? n : 30);
            var all = Group(store, id);
            int last = Math.Max(1, (all.Count + perPage - 1) / perPage);
            return Ok(new JObject
            {
                ["title"] = Title(store, id),
                ["apps"] = new JArray(new JObject
                {
                    ["page"] = page,
                    ["lastPage"] = last,
                    ["total"] = all.Count,
                    ["items"] = new JArray(all.Skip((page - 1) * perPage).Take(perPage).Select(Item)),
                }),
            });
        }

        private static JObject Detail(JObject store, JObject a)
        {
            var related = Apps(store).Where(x => (string)x["category"] == (string)a["category"] && (string)x["id"] != (string)a["id"]);
            return new JObject
            {
                ["id"] = a["id"],
                ["title"] = a["title"],
                ["titleLang"] = a["title"],
                ["titleLangDesc"] = a["languages"] ?? "",
                ["icon"] = a["icon"],
                ["icon_r"] = a["icon"],
                ["category"] = Title(store, (string)a["category"]),
                ["description"] = a["description"],
                ["vendor"] = a["vendor"],
                ["version"] = a["version"],
                ["updated"] = a["releasedate"],
                ["rated"] = a["rated"],
                ["gradeAvg"] = a["gradeAvg"].ToString(),
                ["userRating"] = (a["userGrade"] ?? 0).ToString(),
                ["fileSize"] = ((long)a["size"] * 1048576).ToString(),
                ["fileDecompSize"] = ((long)a["size"] * 1048576).ToString(),
                ["fileExtension"] = "wgt",
                ["size"] = a["size"] + "MB",
                ["screenshot1"] = a["screenshot"],
                ["screenshot2"] = "",
                ["screenshot3"] = "",
                ["screenshot4"] = "",
                ["usbInstall"] = "N",
                ["privileges"] = new JArray(new JObject { ["name"] = "http://tizen.org/privilege/internet" }),
                ["relatedApps"] = new JArray(related.Select(x => new JObject { ["id"] = x["id"], ["title"] = x["title"], ["icon"] = x["icon"] })),
            };
        }
    }
}
