using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;
using Xunit;

namespace Tests
{
    /// <summary>The SAF plug-ins, created through the platform's factory by the names their hosts use.</summary>
    [Collection("platform")]
    public class SafPluginTests
    {
        /// <summary>
        /// Returns whatever the factory builds for the name; callers cast each CallAPI result to
        /// the type that API is expected to return.
        /// </summary>
        private static IUtilityPlugInBase Utility(string name) => UtilityPlugInFactory.Instance.CreateUtilityPlugIn(name);

        private static IUtilityPlugInBase Rest(PluginHost host)
        {
            host.Set("rtc/db/comss/gpmurl/echo", "http://127.0.0.1:18080");
            var rest = Utility("SAFRestPlugin");
            rest.CallAPI("Init", null);
            rest.CallAPI("SetTimeout", new object[] { 5000, 2 });
            return rest;
        }

        [Fact]
        public void Rest_SendsConfiguredGetPostPut_SyncAndAsync()
        {
            using var host = new PluginHost();
            var rest = Rest(host);
            // The header and body are set on the plug-in ahead of sending and travel with the next
            // request; the echo server hands back what it received under data.
            rest.CallAPI("SetHeader", new object[] { "X-Caller", "tests" });
            rest.CallAPI("SetBody", new object[] { "{\"q\":\"news\"}" });

            // SendRequestSync returns JSON text holding the status, the echoed request under data,
            // the server's reply headers, requrl exactly as passed in, and a non-empty generated
            // id.
            var post = JObject.Parse((string)rest.CallAPI("SendRequestSync", new object[] { "echo/v1/items?x=1", "POST" }));
            Assert.Equal(200, (int)post["status"]);
            Assert.Equal("POST", (string)post["data"]["method"]);
            Assert.Equal("/echo/v1/items", (string)post["data"]["path"]);
            Assert.Equal("{\"q\":\"news\"}", (string)post["data"]["body"]);
            Assert.Equal("tests", (string)post["data"]["headers"]["X-Caller"]);
            // The test sets neither AToken nor SmartTVClient; the plug-in adds both headers itself
            // from platform values.
            Assert.Equal("atoken-0001", (string)post["data"]["headers"]["AToken"]);
            Assert.Equal("OTN-FW/T-KSU2EAKUC-1010.5+T-INFOLINK/T-INFOLINK2023-1010", (string)post["data"]["headers"]["SmartTVClient"]);
            Assert.Equal("stubs/Servers", (string)post["headers"]["X-Served-By"]);
            Assert.Equal("echo/v1/items?x=1", (string)post["requrl"]);
            Assert.False(string.IsNullOrEmpty((string)post["id"]));

            // Each of the two async requests fires the callback once, so the countdown starts at
            // 2, and Wait(10000) returns false if either reply is still missing after ten seconds.
            var got = new List<JObject>();
            using var done = new CountdownEvent(2);
            // The callbacks may run on other threads, so adding to the list is locked.
            UIPlugInEventHandler callback = (sender, data) => { lock (got) { got.Add((JObject)data); } done.Signal(); };
            // ClearBody drops the POST body set above before the GET and PUT go out.
            rest.CallAPI("ClearBody", null);
            // The async call returns the request id straight away; the replies may arrive in
            // either order, so they are told apart by that id.
            string id = (string)rest.CallAPI("SendRequestAsync", new object[] { "/echo/v1/items?x=2", "GET", callback });
            // This variant skips response parsing, so its data arrives as raw JSON text that the
            // test parses itself, unlike the GET's data object.
            rest.CallAPI("SendRequestAsyncWithoutResponseLogAndResponseParsing", new object[] { "http://127.0.0.1:18080/echo/put?x=3", "PUT", callback });
            Assert.True(done.Wait(10000));
            var get = got.Single(r => (string)r["id"] == id);
            Assert.Equal("GET", (string)get["data"]["method"]);
            var put = got.Single(r => (string)r["id"] != id);
            Assert.Equal("PUT", (string)JObject.Parse((string)put["data"])["method"]);
        }

        [Fact]
        public void Rest_Unauthorized_RetriesAndStoresTheTokenState_UnreachableGivesStatus22()
        {
            using var host = new PluginHost();
            var rest = Rest(host);
            host.Set("db/comss/atoken", "expired-token");
            host.Set("db/volt/rest/atoken_state", "");
            // The stub's request log outlives this test, so the count is taken before the call and
            // compared as a difference.
            int before = Servers.ServerHost.Requests.Count(r => r.StartsWith("GET /echo/auth"));
            // With the expired token the server answers 401, and the plug-in sends the request
            // twice, which gives the difference of 2 below. It also writes 4103 to the
            // atoken_state setting, which was emptied above so that the write shows.
            var result = JObject.Parse((string)rest.CallAPI("SendRequestSync", new object[] { "echo/auth", "GET" }));
            Assert.Equal(401, (int)result["status"]);
            Assert.Equal("4103", Vconf.GetString("db/volt/rest/atoken_state"));
            Assert.Equal(2, Servers.ServerHost.Requests.Count(r => r.StartsWith("GET /echo/auth")) - before);

            // A prefix pointed at port 1 on localhost gets no connection; the plug-in reports this
            // as status 22, both at the top level and in data.rsp.err.code.
            host.Set("rtc/db/comss/gpmurl/closed", "http://127.0.0.1:1");
            result = JObject.Parse((string)rest.CallAPI("SendRequestSync", new object[] { "closed/v1", "GET" }));
            Assert.Equal(22, (int)result["status"]);
            Assert.Equal(22, (int)result["data"]["rsp"]["err"]["code"]);
        }

        /// <summary>
        /// Builds a fresh parent layout on the default layer and gives it focus before the popup
        /// exists. The popup's events are collected in the order they fire, so events[0] is always
        /// the shown event in the asserts.
        /// </summary>
        private static (UIPlugIn popup, RootLayout parent, List<JObject> events) NetErrorPopup()
        {
            var parent = new RootLayout(Window.Instance.GetDefaultLayer());
            FocusManager.Instance.SetCurrentFocusView(parent);
            var events = new List<JObject>();
            var popup = UIPlugInFactory.Instance.CreateUIPlugIn("SAFNetErrorPopupPlugIn");
            popup.Init(parent, "tests", (sender, data) => events.Add((JObject)data));
            return (popup, parent, events);
        }

        [Fact]
        public void NetErrorPopup_FromSettings_ReportsShownFocusClickAndBack()
        {
            using var host = new PluginHost();
            // The Wireless type with Wi-Fi disabled selects the Wi-Fi title and a Connect button;
            // the shown event's userParam names that case.
            host.Set("db/menu/network/network_type", "Wireless");
            host.Set("db/wifi/enabled", 0);
            var (popup, parent, events) = NetErrorPopup();
            popup.Show(null);
            var shown = (PopupBottom)parent.Children.Single();
            Assert.Equal("No Wi-Fi Connection", shown.TitleText);
            Assert.Equal("Connect", shown.GetButtonText(0));
            Assert.Equal("event_net_error_popup_shown", (string)events[0]["eventType"]);
            Assert.Equal("wifi_connect_error", (string)events[0]["userParam"]);

            // Right moves the focus from button 0 to button 1 and reports the new index; Return
            // then clicks, and the click event carries the network type.
            host.Key("Right");
            Assert.Equal("event_net_error_popup_button_focus_changed", (string)events[1]["eventType"]);
            Assert.Equal(1, (int)events[1]["FocusButtonIndex"]);
            host.Key("Return");
            Assert.Equal("event_net_error_popup_button_clicked", (string)events[2]["eventType"]);
            Assert.Equal("Wireless", (string)events[2]["networkType"]);
            // Back hides the popup and removes it from the parent, leaving no children.
            host.Key("XF86Back");
            Assert.Equal("event_net_error_popup_hidden", (string)events.Last()["eventType"]);
            Assert.Empty(parent.Children);

            // Setting Wired before a new parent and popup are built gives the generic title;
            // Hide(null) sends the same hidden event that Back does.
            host.Set("db/menu/network/network_type", "Wired");
            (popup, parent, events) = NetErrorPopup();
            popup.Show(null);
            Assert.Equal("Network Error", ((PopupBottom)parent.Children.Single()).TitleText);
            popup.Hide(null);
            Assert.Equal("event_net_error_popup_hidden", (string)events.Last()["eventType"]);
        }

        [Fact]
        public void NetErrorPopup_FromJson_UsesItsTextButtonsFocusAndTimer()
        {
            using var host = new PluginHost();
            var (popup, parent, events) = NetErrorPopup();
            // JSON input replaces the settings-based text. defaultFocus 1 focuses the second
            // button, whose text the shown event reports, and timer is in milliseconds.
            popup.Show(new JObject { ["popupType"] = "custom", ["title"] = "Server down", ["message"] = "Try later", ["buttonNum"] = 2,
                ["button0Text"] = "Retry", ["button1Text"] = "Close", ["defaultFocus"] = 1, ["timer"] = 5000 }.ToString());
            var shown = (PopupBottom)parent.Children.Single();
            Assert.Equal("Server down", shown.TitleText);
            Assert.Equal("Try later", shown.MessageText);
            Assert.Equal(1, shown.FocusedButtonIndex);
            Assert.Equal("Close", (string)events[0]["buttonText"]);
            // With timer 5000 the popup is still there after 4000 ms, and by 5500 ms in total it
            // has hidden itself and sent the hidden event.
            host.Wait(4000);
            Assert.Single(parent.Children);
            host.Wait(1500);
            Assert.Empty(parent.Children);
            Assert.Equal("event_net_error_popup_hidden", (string)events.Last()["eventType"]);

            // A button without its text still leaves the others shown.
            (popup, parent, _) = NetErrorPopup();
            // Only button0Text is given although buttonNum is 2; the first button still shows its
            // text.
            popup.Show(new JObject { ["title"] = "Server down", ["buttonNum"] = 2, ["button0Text"] = "Retry" }.ToString());
            Assert.Equal("Retry", ((PopupBottom)parent.Children.Single()).GetButtonText(0));
        }

        /// <summary>
        /// Writes the country and both lock switches, then creates a new plug-in, so each check
        /// runs against the settings just written. Those settings stay in the host until
        /// overwritten, which is why later calls pass the defaults again.
        /// </summary>
        private static IUtilityPlugInBase ParentLock(PluginHost host, string country, bool parental = true, bool program = true)
        {
            host.Set("db/comss/countrycode", country);
            host.Set("db/menu/security/parental-lock", parental);
            host.Set("db/menu/broadcasting/program-rating-lock", program);
            return Utility("SAFParentLockPlugin");
        }

        /// <summary>
        /// Passes the rating label as the country shows it and returns whether that rating is
        /// locked.
        /// </summary>
        private static bool Locked(IUtilityPlugInBase plugin, string rating) => (bool)plugin.CallAPI("CheckAdultLock", new object[] { rating });

        [Fact]
        public void ParentLock_CheckAdultLock_PerCountryTable_WithTheLockSettings()
        {
            using var host = new PluginHost();
            // With the US TV-MA lock on, TV-MA is blocked and TV-G is not; turning off either
            // master switch unlocks TV-MA.
            host.Set("db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma", 1);
            var us = ParentLock(host, "US");
            Assert.True(Locked(us, "TV-MA"));
            Assert.False(Locked(us, "TV-G"));
            Assert.False(Locked(ParentLock(host, "US", parental: false), "TV-MA"));
            Assert.False(Locked(ParentLock(host, "US", program: false), "TV-MA"));

            // Korea follows adult_content_lock: 19+ locks only while it is true, and 15+ stays
            // open.
            host.Set("db/menu/system/adult_content_lock", true);
            var kr = ParentLock(host, "KR");
            Assert.True(Locked(kr, "19+"));
            Assert.False(Locked(kr, "15+"));
            host.Set("db/menu/system/adult_content_lock", false);
            Assert.False(Locked(ParentLock(host, "KR"), "19+"));

            // The DVB lock value 13 applies to the European and Indian tables below; setting it to
            // 255 unlocks NL 17, which was locked under 13.
            host.Set("db/menu/broadcasting/program-rating-lock-dvb", 13);
            Assert.True(Locked(ParentLock(host, "DE"), "FSK: 16"));
            Assert.False(Locked(ParentLock(host, "DE"), "FSK: 12"));
            Assert.True(Locked(ParentLock(host, "GB"), "18"));
            Assert.False(Locked(ParentLock(host, "GB"), "PG"));
            Assert.True(Locked(ParentLock(host, "FR"), "18"));
            Assert.True(Locked(ParentLock(host, "IT"), "18"));
            Assert.True(Locked(ParentLock(host, "ES"), "18"));
            Assert.True(Locked(ParentLock(host, "IN"), "A"));
            Assert.False(Locked(ParentLock(host, "IN"), "U"));
            Assert.True(Locked(ParentLock(host, "NL"), "17"));
            Assert.False(Locked(ParentLock(host, "NL"), "15"));
            host.Set("db/menu/broadcasting/program-rating-lock-dvb", 255);
            Assert.False(Locked(ParentLock(host, "NL"), "17"));

            // TransferRatingValue turns a country's rating label into a number: U/A in India gives
            // 12, and FSK: 16 in Germany gives 16.
            Assert.Equal(12, (int)ParentLock(host, "IN").CallAPI("TransferRatingValue", new object[] { "U/A" }));
            Assert.Equal(16, (int)ParentLock(host, "DE").CallAPI("TransferRatingValue", new object[] { "FSK: 16" }));
        }

        [Fact]
        public void ParentLock_CanadaMultiRatingJson_BrokenJsonLocks_ListsFollowTheSettings()
        {
            using var host = new PluginHost();
            // For CA the JSON's MPAA rating is checked against movie_rating. A value of 0 leaves R
            // open, and 4 locks R but not PG. JSON that cannot be parsed locks under CA but not
            // under US.
            host.Set("db/menu/broadcasting/program_rating_lock/movie_rating", 0);
            var ca = ParentLock(host, "CA");
            Assert.False((bool)ca.CallAPI("CheckAdultLockUsingMultiJsonString", new object[] { "{\"MPAA\":\"R\"}" }));
            host.Set("db/menu/broadcasting/program_rating_lock/movie_rating", 4);
            Assert.True((bool)ca.CallAPI("CheckAdultLockUsingMultiJsonString", new object[] { "{\"MPAA\":\"R\"}" }));
            Assert.False((bool)ca.CallAPI("CheckAdultLockUsingMultiJsonString", new object[] { "{\"MPAA\":\"PG\"}" }));
            Assert.True((bool)ca.CallAPI("CheckAdultLockUsingMultiJsonString", new object[] { "{broken" }));
            Assert.False((bool)ParentLock(host, "US").CallAPI("CheckAdultLockUsingMultiJsonString", new object[] { "{broken" }));
        }

        /// <summary>
        /// The defaults give an RF setup, with an empty is_ipcontrol and source 0. MBR or IP in
        /// is_ipcontrol, together with source 13 in the mso_config JSON, change the channel lists
        /// and the tune path.
        /// </summary>
        private static IUtilityPlugInBase TuneUtil(PluginHost host, string ipControl = "", string source = "0", string mvpd = "")
        {
            host.Set("db/comss/countrycode", "US");
            host.Set("db/mvpd_list/is_ipcontrol", ipControl);
            host.Set("db/mvpd_list/selected_mvpd", mvpd);
            host.Set("db/mw/mso_config", "{\"config\":{\"strDeviceType\":\"\",\"source\":\"" + source + "\"}}");
            return Utility("SAFTuneUtilPlugin");
        }

        [Fact]
        public void TuneUtil_ChannelAndSourceIdLists_ForRfMbrAndIp()
        {
            using var host = new PluginHost();
            var rf = TuneUtil(host);
            // RF numbers are major.minor with matching source IDs, MBR gives majors only, and IP
            // gives its own longer list with no source IDs.
            Assert.Equal(new[] { "2.1", "4.1", "7.1", "11.2" }, (List<string>)rf.CallAPI("GetChannelNumberList", null));
            Assert.Equal(new[] { "SRC-2-1", "SRC-4-1", "SRC-7-1", "SRC-11-2" }, (List<string>)rf.CallAPI("GetSourceIdList", null));
            Assert.Equal(new[] { "2", "4", "7", "11" }, (List<string>)TuneUtil(host, "MBR", "13").CallAPI("GetChannelNumberList", null));
            var ip = TuneUtil(host, "IP", "13");
            Assert.Equal(new[] { "2", "4", "7", "11", "13", "202", "206", "249" }, (List<string>)ip.CallAPI("GetChannelNumberList", null));
            Assert.Empty((List<string>)ip.CallAPI("GetSourceIdList", null));
        }

        [Fact]
        public void TuneUtil_TunesRfMbrAndIp_ThenTheTvViewer_OrAskTheAovService()
        {
            using var host = new PluginHost();
            // An RF tune to 7.1 sets current_service to 1003 and current_source to TV, then
            // launches the TV viewer.
            TuneUtil(host).CallAPI("SetTuneWithAOVChecking", new object[] { "7.1", "SRC-7-1" });
            Assert.Equal("1003", Vconf.GetString("memory/tvservice/current_service"));
            Assert.Equal("TV", Vconf.GetString("memory/tvservice/current_source"));
            Assert.Contains("launch org.tizen.tv-viewer", host.Output);

            // An MBR tune writes the number, dash included, to memory/mbr/channel.
            TuneUtil(host, "MBR", "13").CallAPI("SetTune", new object[] { "11-2", "" });
            Assert.Equal("11-2", Vconf.GetString("memory/mbr/channel"));

            // The IP tune with an MVPD finishes in the background. The loop polls up to 100 × 50
            // ms = 5 s until the output, which grows over the whole test, holds three viewer
            // launches in all.
            TuneUtil(host, "IP", "13", "livetv_directv").CallAPI("SetTune", new object[] { "206", "" });
            for (int i = 0; i < 100 && host.Output.Split('\n').Count(l => l.StartsWith("launch org.tizen.tv-viewer")) < 3; i++)
            {
                Thread.Sleep(50);
            }
            Assert.Equal("directv/206", (string)Servers.ServerHost.Data["mvpd"]["tuned"]);
            Assert.Equal(3, host.Output.Split('\n').Count(l => l.StartsWith("launch org.tizen.tv-viewer")));

            // With aov_normal_off set, the AOV-checking tune asks the AOV service to tune instead.
            // It passes service 1002, the service ID the lookup test below gives for SRC-4-1.
            host.Set("db/multi-assistant/aov_normal_off", true);
            TuneUtil(host).CallAPI("SetTuneWithAOVChecking", new object[] { "4.1", "SRC-4-1" });
            Assert.Contains("launch com.quavilor.tv.aov-service tune_cmd=tune_live_tv service=1002", host.Output);
        }

        [Fact]
        public void TuneUtil_TvPlusDeepLink_AndServiceLookups()
        {
            using var host = new PluginHost();
            var tune = TuneUtil(host);
            // For a known channel ID, SetTVPlusChannel returns true and sets current_service; for
            // an unknown ID it returns false.
            Assert.True((bool)tune.CallAPI("SetTVPlusChannel", new object[] { null, "tvplus", "USBC0001", "channel", null, "News" }));
            Assert.Equal("5001", Vconf.GetString("memory/tvservice/current_service"));
            Assert.False((bool)tune.CallAPI("SetTVPlusChannel", new object[] { null, "tvplus", "NOPE", "channel", null, "News" }));

            // Looks up between source ID, service ID and channel number in both directions;
            // service 1003 splits into major 7 and minor 1, matching channel 7.1 above.
            Assert.Equal(1002UL, (ulong)tune.CallAPI("GetServiceIDBYProgramSourceID", new object[] { "SRC-4-1" }));
            var majorMinor = (Dictionary<string, int>)tune.CallAPI("GetMajorAndMinorBYServiceID", new object[] { "1003" });
            Assert.Equal(7, majorMinor["major"]);
            Assert.Equal(1, majorMinor["minor"]);
            Assert.Equal("4", (string)tune.CallAPI("GetChannelNumber", new object[] { "1002" }));
            Assert.Equal(5001UL, (ulong)tune.CallAPI("GetTVPLUSServiceID", new object[] { "USBC0001", "tvplus" }));
        }
    }
}
