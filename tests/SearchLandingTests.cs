/*
 * Runs the SearchAll app end to end through AppRunner. Each test feeds a script of commands (wait,
 * dump, key, text, set, message, bixby, appcontrol) together with settings. It then checks the
 * screens cut from the dumps, the launch, kpi and bixby lines in the output, and the stub server's
 * request log. SearchAll gives every run a fresh local storage folder and a list of installed
 * apps, and callers can override both; settings under local_storage/ pre-fill what the app keeps
 * between runs. Tests that need the server start the stub first and compare request counts before
 * and after, since its log outlives a single run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>SearchAll (020) with CommonSearch (008): landing page, history, USB, Bixby, voice, AOV, KPI, debug tools and SAFTest.</summary>
    public class SearchLandingTests
    {
        private const string UgConfig = "system_settings/SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG";

        /// <summary>
        /// TryAdd keeps any value the caller already put under these keys, and the new temp
        /// directory stops stored history and caches from passing between runs.
        /// </summary>
        private static string SearchAll(string input, string args = "", Dictionary<string, object> settings = null)
        {
            settings ??= new Dictionary<string, object>();
            settings.TryAdd("local_storage_dir", System.IO.Directory.CreateTempSubdirectory("search-").FullName);
            // The apps these results open are installed (an app that is not opens its Store detail page instead).
            settings.TryAdd("db/was/apps", Newtonsoft.Json.Linq.JArray.Parse("[{'app_id':'111299001912','title':'VideoBox'},{'app_id':'3201907018807','title':'News Now'},{'app_id':'3201601007625','title':'World Radio'}]"));
            return Run("020_SearchAll", "SearchAll", input, args, settings);
        }

        /// <summary>Server replies arrive in real time: each `wait` gives the loop a little of it.</summary>
        private static readonly string Settle = string.Concat(Enumerable.Repeat("wait 100\n", 30));

        /// <summary>
        /// Turns on the universal guide for the country, then copies the extra settings over it, so
        /// a key in more replaces the default.
        /// </summary>
        private static Dictionary<string, object> Ug(Dictionary<string, object> more = null)
        {
            var s = new Dictionary<string, object> { [UgConfig] = "{\\\"SupportUGCountry\\\":\\\"true\\\"}" };
            foreach (var kv in more ?? new Dictionary<string, object>())
            {
                s[kv.Key] = kv.Value;
            }
            return s;
        }

        /// <summary>
        /// Counts the landing-page row requests for US in the stub's shared log; callers compare
        /// counts taken before and after a run.
        /// </summary>
        private static int Rec4Search() => Servers.ServerHost.Requests.Count(r => r.StartsWith("GET /terra/service/v3/rec4search?countrycode=US"));

        [Fact]
        public void LandingPage_RowsFromTheServerForTheCountry_CachedForAnHour_ARowItemOpensItsDeepLink()
        {
            Servers.ServerHost.Start();
            int before = Rec4Search();
            // Once the replies settle, the first dump shows the rows, and Return opens the focused
            // first item by deep link with its payload.
            string output = SearchAll(Settle + "dump\nkey Return\nwait 500\n", settings: Ug());
            string screen = Screens(output).Last();
            // the server's image, or its copy once the image cache has stored it
            Assert.Matches(@"UGThumbView size=40x23 image=(http://127\.0\.0\.1:18080/img/m101\.png|\S+ImageCache/\S+) \*", screen);
            Assert.Matches(@"image=(http://127\.0\.0\.1:18080/img/m103\.png|\S+ImageCache/\S+)\n", screen);
            Assert.DoesNotContain("m201", screen);
            Assert.Contains("launch 3201907018807 CallerId=com.quavilor.tv.searchall Operation=DeepLink RelocateBelowApp=com.quavilor.tv.searchall PayLoad={\n  \"values\": \"m101\"\n}", output);
            Assert.True(Rec4Search() > before);
            // an item with several providers opens the detail view
            Assert.Contains("TextLabel #ContentsBrowserDetail \"content m102 ", Screens(SearchAll(Settle + "key Right\nkey Return\nwait 500\ndump\n", settings: Ug())).Last());
            // Down to the second row, Up back to the first, Up again to the entry field
            Assert.Contains("InputFieldWide #InputFieldW hint=\" \" size=131x8 *", Screens(SearchAll(Settle + "key Down\nkey Up\nkey Up\ndump\n", settings: Ug())).Last());

            // the rows the device kept: within the hour they show without asking the server; older, they are asked again
            var rsp = Servers.ServerHost.Data["searchall"]["rec4search"];
            // Builds a cache body from the stub's own reply, cut down to the first group's first
            // item.
            var cached = new JObject { ["id"] = "1", ["data"] = new JObject { ["rsp"] = new JObject { ["stat"] = "ok", ["payload"] = new JObject { ["groups"] = new JArray(rsp["groups"].Take(1).Select(g => new JObject { ["group_title"] = g["group_title"], ["items"] = new JArray(g["items"].Take(1)) })) } } } };
            // The stored entry holds the timestamp now minus ageMs, the country, the language and
            // the cache JSON. JsonConvert.ToString escapes it as a JSON string, and Trim removes
            // the outer quotes, giving the form these local_storage settings take.
            string Kept(long ageMs) => JsonConvert.ToString(new JObject { ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - ageMs, ["countrycode"] = "US", ["vdlangcode"] = "en_US", ["cache_data"] = cached.ToString(Formatting.None) }.ToString(Formatting.None)).Trim('"');
            before = Rec4Search();
            // An age of 600000 ms is 10 minutes, inside the hour, so the rows come from the entry
            // and the request count does not change.
            screen = Screens(SearchAll(Settle + "dump\n", settings: Ug(new Dictionary<string, object> { ["local_storage/ug_data"] = Kept(600000) }))).Last();
            // its image from the image cache (the first run above fetched it), not the default thumbnail with the title
            Assert.Single(screen.Split('\n'), l => l.Contains("UGThumbView ") && l.Contains("ImageCache/"));
            Assert.Equal(before, Rec4Search());
            // An age of 7200000 ms is two hours, so the entry is too old and exactly one new
            // request follows.
            SearchAll(Settle, settings: Ug(new Dictionary<string, object> { ["local_storage/ug_data"] = Kept(7200000) }));
            Assert.Equal(before + 1, Rec4Search());
        }
            [Fact]
        public void VoiceHints_TheCountrysHints_AfterTheCustomisedOnesFromTheCache()
        {
            // The cached hints are in the voice language en_GB and stamped now, so they fill the
            // first two slots; the third comes from the GB list below, in any order.
            string now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            string screen = Screens(SearchAll("wait 1000\ndump\n", settings: Ug(new Dictionary<string, object>
            {
                ["system_settings/ISO3166_COUNTRY_CODE"] = "GB", ["db/voice/language"] = "en_GB",
                ["local_storage/voicehint_cache_data"] = "Play jazz,Show cartoons", ["local_storage/voicehint_cache_time"] = now, ["local_storage/voicehint_cache_lang"] = "en_GB",
            }))).Last();
            Assert.Contains("TrySayingTextBox #trySayingText \"Try saying\"", screen);
            Assert.Contains("HintTextBox #hintText1 \"\"Play jazz\"\"", screen);
            Assert.Contains("HintTextBox #hintText2 \"\"Show cartoons\"\"", screen);
            // Each hint is dumped inside two pairs of quotes, so splitting the line on the quote
            // character puts its text at index 2.
            string third = screen.Split('\n').Single(l => l.Contains("#hintText3")).Split('"')[2];
            Assert.Contains(third, new[] { "Show me Peppa Pig", "Play Frozen", "Find films", "Watch Bollywood movies", "Show me TV shows", "Search for La la land", "Play The Grinch", "Show me something to watch that's free", "Search for a horror", "Find animes", "Show me something for children", "Search for TV show dramas" });
        }
            /// <summary>
            /// Builds a local_storage setting from JSON text, escaped and stripped of its outer
            /// quotes in the same way as the entry in the landing test.
            /// </summary>
            private static Dictionary<string, object> Kept(string key, string json) => new Dictionary<string, object> { ["local_storage/" + key] = JsonConvert.ToString(json).Trim('"') };

        /// <summary>
        /// The keywords list is itself a JSON string inside the stored object, holding two entries
        /// with their timestamps.
        /// </summary>
        private static readonly string Keywords = JsonConvert.SerializeObject(new { state = true, keywords = JsonConvert.SerializeObject(new[] { new { Name = "news", isVoice = false, timestamp = "1" }, new { Name = "weather", isVoice = false, timestamp = "2" } }), imekeywords = "" });

        [Fact]
        public void RecentKeywords_TheListShowsThem_OkSearchesOne_ClearAllAfterItsPopup()
        {
            Servers.ServerHost.Start();
            // The first keyword item holds focus, and Return searches for it, which fills the
            // input field and shows results.
            var screens = Screens(SearchAll("wait 1000\ndump\nkey Return\n" + Settle + "dump\n", settings: Kept("recent_keywords", Keywords)));
            Assert.Contains("KButtonBasicText #keyword_item \"news\" size=35x8 *", screens[0]);
            Assert.Contains("KButtonBasicText #keyword_item \"weather\"", screens[0]);
            Assert.Contains("InputFieldWide #InputFieldW input=\"news\"", screens[1]);
            Assert.Contains("AppsThumbView size=23x23 image=http://127.0.0.1:18080/img/3201907018807.png *", screens[1]);

            // Right twice reaches the Clear All button, Return on its popup empties the list, and
            // focus moves to Privacy Settings.
            screens = Screens(SearchAll("wait 1000\nkey Right\nkey Right\nkey Return\nwait 300\ndump\nkey Return\nwait 300\ndump\n", settings: Kept("recent_keywords", Keywords)));
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Clear All\"", screens[0]);
            Assert.DoesNotContain("keyword_item", screens[1]);
            Assert.StartsWith("SearchOptionView #Settings \"Privacy Settings\"", Focused(screens[1]));
        }
            [Fact]
        public void RecentKeywords_SavingOffInTheSettingsPopupClearsThem_ASearchThenAddsNone()
        {
            Servers.ServerHost.Start();
            // This path through the settings popup turns Show Recent Searches off, which also
            // empties the list; a later search that opens an app adds a recent app but no keyword.
            var screens = Screens(SearchAll("wait 1000\nkey Down\nkey Return\nwait 300\nkey Down\nkey Return\nwait 300\ndump\nkey XF86Back\nwait 300\nkey Up\ntext news\n" + Settle
                + "key Down\nkey Return\nwait 500\nappcontrol\nwait 300\nkey XF86Back\nwait 300\nappcontrol\nwait 500\ndump\n", settings: Kept("recent_keywords", Keywords)));
            Assert.Contains("TextTileSingleLine \"Show Recent Searches\" size=99x10\n        Layout\n          Switch size=8x5 [off] *", screens[0]);
            Assert.DoesNotContain("keyword_item", screens[0]);
            Assert.Contains("RecentAppsThumbView", screens[1]);
            Assert.DoesNotContain("keyword_item", screens[1]);
        }
            private static Dictionary<string, object> KeptGame()
        {
            // Stores the first game_hub entry from the stub's search data as the kept selection,
            // along with the rating lock settings under which its tile carries the lock icon.
            var game = Servers.ServerHost.Data["searchall"]["tvcontent"].First(c => (string)c["type"] == "game_hub");
            string items = JsonConvert.SerializeObject(new[] { new { search_id = (string)game["search_id"], title = "Quiz Night", thumbnail = "http://127.0.0.1:18080/img/quiz1.png", rawData = game.ToString(Formatting.None) } });
            var s = Kept("recent_search_selection", JsonConvert.SerializeObject(new { state = true, items }));
            s["db/gaminghub/rating/locked"] = "E";
            s["db/gaminghub/rating/full"] = "E,T,M";
            return s;
        }

        [Fact]
        public void RecentSelections_TheListOpensThemPinFirstWhenLocked_TheDeleteTileClearsThem_SavingOff()
        {
            Servers.ServerHost.Start();
            // Return on the locked tile asks for a PIN; four zeros are entered, and the game
            // launch line comes after the PIN text in the output.
            string output = SearchAll("wait 1000\ndump\nkey Return\nwait 300\ndump\nkey 0\nkey 0\nkey 0\nkey 0\nwait 500\n", settings: KeptGame());
            var screens = Screens(output);
            // the server's image, or its copy once the image cache has stored it
            Assert.Matches(@"RecentGameThumbView size=23x23 icons=r_icon_thumbnailinfo_lock image=(http://127\.0\.0\.1:18080/img/quiz1_sq\.png\?w=1&h=184|\S+ImageCache/\S+) \*", screens[0]);
            Assert.Contains("PopupBottom #GHRatingLockPinPopup title=\"PIN\" \"Enter your PIN.\"", screens[1]);
            Assert.True(output.IndexOf("launch com.quavilor.tv.gaminghub __K_SPLASH_SCREEN=LA_UI_DEFAULT DeeplinkType=detail DeeplinkId=quiz1") > output.IndexOf("Enter your PIN."));

            // Right reaches the delete tile, Return opens Clear All and Return confirms it. Return
            // on Privacy Settings then opens the popup, where a further Return turns Show Recently
            // Viewed off.
            screens = Screens(SearchAll("wait 1000\nkey Right\nkey Return\nwait 300\ndump\nkey Return\nwait 300\ndump\nkey Return\nwait 300\nkey Return\nwait 100\ndump\n", settings: KeptGame()));
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Clear All\" \"Clear recently viewed items from your screen.\"", screens[0]);
            Assert.DoesNotContain("RecentGameThumbView", screens[1]);
            Assert.StartsWith("SearchOptionView #Settings \"Privacy Settings\"", Focused(screens[1]));
            Assert.Contains("TextTileSingleLine \"Show Recently Viewed\" size=99x10\n        Layout\n          Switch size=8x5 [off] *", screens[2]);
        }
            [Fact]
        public void UsbSearch_MatchesInTheUsbRows_OkPlaysTheFile_RemovingTheStorageTakesThemAway()
        {
            Servers.ServerHost.Start();
            // Makes two mount folders with files; only names containing news match, and the second
            // drive's clip joins the same video row.
            string usb = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "usb-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(usb);
            System.IO.Directory.CreateDirectory(usb + "-2");
            foreach (var f in new[] { "/news_song.mp3", "/news_photo.jpg", "/other.mp4", "-2/news_clip.mp4" })
            {
                System.IO.File.WriteAllText(usb + f, "");
            }
            // Down three times then Return plays the music match; setting connected to 0 removes
            // the USB rows once appcontrol brings the app back.
            string output = SearchAll("wait 1000\ntext news\n" + Settle + "dump\nkey Down\nkey Down\nkey Down\nkey Return\nwait 300\nset memory/usb/connected 0\nwait 300\nappcontrol\nwait 300\ndump\n",
                settings: new Dictionary<string, object> { ["memory/usb/mount_paths"] = usb + "," + usb + "-2", ["memory/usb/connected"] = 1 });
            // A drive that is not plugged from the start gives no USB rows.
            string unplugged = SearchAll("wait 1000\ntext news\n" + Settle + "dump\n", settings: new Dictionary<string, object> { ["memory/usb/mount_paths"] = usb, ["memory/usb/connected"] = 0 });
            // The folders are deleted before any assert runs, so a failing assert leaves none
            // behind.
            System.IO.Directory.Delete(usb, true);
            System.IO.Directory.Delete(usb + "-2", true);
            var screens = Screens(output);
            Assert.DoesNotContain("USB_", Screens(unplugged)[0]);
            Assert.Contains("NList #app", Screens(unplugged)[0]);
            Assert.Contains("NList #USB_MUSIC size=0x39\n                USBThumbView size=23x23 icons=i_icon_thumbnailinfo_music", screens[0]);
            Assert.Contains("USBThumbView size=23x23 icons=i_icon_thumbnailinfo_gallery image=" + usb + "/news_photo.jpg", screens[0]);
            Assert.Contains("NList #USB_VIDEO size=0x39\n                USBThumbView size=23x23 icons=i_icon_thumbnailinfo_play", screens[0]);
            Assert.Contains("news_clip.mp4", screens[0]);
            Assert.DoesNotContain("other.mp4", screens[0]);
            Assert.Contains("launch com.quavilor.tv.mycontents caller_id=com.quavilor.tv.searchall deeplink_type=music_player music_info={\"title\":\"news_song\",\"filePath\":\"" + usb + "/news_song.mp3\"", output);
            Assert.DoesNotContain("USB_", screens[1]);
            Assert.Contains("NList #app", screens[1]);
        }
            [Fact]
        public void Bixby_DeepLinksLaunchTuneSearchTvInfoLauncherAndState()
        {
            Servers.ServerHost.Start();
            // The bixby commands run in order, with IP control settings shaping the TV info
            // replies; the keyword search and the post_search give the two dumps checked below.
            string output = SearchAll("wait 500\nbixby state\n"
                + "bixby TVSearchAll.CPSearchDeeplink type=webapp appid=3201907018807 param=news%20today caller=bixby\n"
                + "bixby TVSearchAll.Deeplink type=youtube appid=111299001912 contentid=cook1\n"
                + "bixby TVSearchAll.Launch appid=3201601007625\n"
                + "bixby TVSearchAll.Tune type=umd_channel channelnumber=7\n"
                + "bixby TVSearchAll.Search action=getTVStatus\nbixby TVSearchAll.Search action=getTVChannel\n"
                + "bixby TVSearchAll.Search action=getTVInfo\nbixby TVSearchAll.Search action=GetTVInfoWithTVPlus\n"
                + "bixby TVSearchAll.Search action=search keyword=news caller=bixby\n" + Settle + "dump\n"
                + "bixby TVSearchAll.Search action=post_search keyword=\"something scary\" body=\"{\\\"fields\\\":[{\\\"field\\\":\\\"genre\\\"},{\\\"field\\\":\\\"title\\\",\\\"keyword\\\":\\\"horror\\\"}]}\"\n" + Settle + "dump\n"
                + "bixby tvLauncher.Open\nwait 300\nbixby tvLauncher.Close\nwait 300\n",
                "--extra preloading=true",
                new Dictionary<string, object> { ["system_settings/TV_INFO_COUNTRY_IP_CONTROL"] = "IP", ["db/mvpd_list/is_ipcontrol"] = "IP", ["db/mw/mso_config"] = JsonConvert.ToString(JsonConvert.SerializeObject(new { config = new { source = "1", eTvSourceType = "1", strDeviceType = "", strHeadendId = "", strLineUpID = "", strTvSource = "TV" } })).Trim('"') });
            var lines = output.Split('\n').ToList();
            Assert.Contains("bixby-state SUCCESS", lines);
            Assert.Contains("launch 3201907018807 CallerId=bixby Operation=DeepLink RelocateBelowApp=bixby PayLoad={\n  \"values\": \"news today\"\n}", output);
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.searchall Operation=DeepLink RelocateBelowApp=com.quavilor.tv.searchall PayLoad=cook1", lines);
            Assert.Contains("launch 3201601007625 CallerId=com.quavilor.tv.searchall Operation=default RelocateBelowApp=com.quavilor.tv.searchall", lines);
            Assert.Contains("launch org.tizen.tv-viewer", lines);
            Assert.Contains(lines, l => l.StartsWith("bixby-reply TVSearchAll.Search {\"gpmurl_eden\"") && l.Contains("\"is_ipcontrol\":\"IP\"")
                && l.Contains("\"psid\":\"PSID-0001\",\"duid\":\"DUID-0001\",\"atoken\":\"atoken-0001\"") && l.Contains("\"modelid\":\"QN65Q80C\""));
            Assert.Contains(lines, l => l.StartsWith("bixby-reply TVSearchAll.Search [{\"ch_type\":\"IP\",\"ch_name\":\"KCBS\""));
            // Two of the Search action replies carry a tv_status with a non-empty channel array.
            Assert.Equal(2, lines.Count(l => l.StartsWith("bixby-reply TVSearchAll.Search {\"tv_status\":{") && l.Contains("\"channel_array\":[{")));
            string screen = Screens(output)[0];
            Assert.Contains("InputFieldWide #InputFieldW input=\"news\"", screen);
            Assert.Contains("AppsThumbView size=23x23 image=http://127.0.0.1:18080/img/3201907018807.png *", screen);
            Assert.DoesNotContain("LandingPageView", screen);
            // The post_search body's title field carries the keyword horror, and the stub matches
            // that to this title.
            Assert.Contains("TextBox #titleText \"Late Horror Hour\"", Screens(output)[1]);
            Assert.Equal(8, lines.Count(l => l.StartsWith("bixby-reply ") && l.EndsWith("{\"result_code\":\"SUCCESS\"}")));
        }
            [Fact]
        public void VoiceFramework_AnUtteranceBecomesTheVoiceSearch_MoreGoesFullScreen_AnOrdinalOpensThatItem()
        {
            Servers.ServerHost.Start();
            int before = Servers.ServerHost.Requests.Count(r => r.StartsWith("POST /searchall/service/v7/programs?") && r.Contains("&sentence=news&") && r.Contains("&method=voice&"));
            // The utterance opens the partial best-match view and sends its hint list to the
            // recommender. The fit message then switches to full screen, and selection 2 opens the
            // second item, World Radio.
            string output = SearchAll("wait 500\nmessage voice kind=search utterance=news title=news\n" + Settle + "dump\nmessage voice kind=fit value=FULL_SCREEN\nwait 800\ndump\nmessage voice kind=selection value=2\nwait 300\n", "--extra preloading=true");
            var screens = Screens(output);
            Assert.Contains("Layout #best_match_partial", screens[0]);
            Assert.Contains("launch com.quavilor.tv.utterance-recommender-core context_hint={\"app_id\":\"com.quavilor.tv.searchall\",\"state_id\":\"partialResultState\",\"hint_list\":[\"news\"]}", output);
            Assert.Contains("InputFieldWide #InputFieldW input=\"news\"", screens[1]);
            Assert.Contains("NList #best_match size=0x39\n                AppsThumbView size=23x23 image=http://127.0.0.1:18080/img/3201907018807.png *", screens[1]);
            Assert.Single(output.Split('\n'), l => l.StartsWith("launch 3201601007625 CallerId=com.quavilor.tv.searchall Operation=default"));
            Assert.True(Servers.ServerHost.Requests.Count(r => r.StartsWith("POST /searchall/service/v7/programs?") && r.Contains("&sentence=news&") && r.Contains("&method=voice&")) > before);
            // the server filters on the keywords of the request's fields, not on the whole sentence
            string fields = Screens(SearchAll("wait 500\nmessage voice kind=search utterance=\"find the ocean documentary\" title=ocean\n" + Settle + "dump\n", "--extra preloading=true")).Last();
            Assert.Contains("TextBox #titleText \"Ocean Deep\"", fields);
        }

        [Fact]
        public void Aov_VoiceWhileOffRaisesToTheNotificationLevel_OpeningNotifiesTheAovService_PowerOnHides_AmbientWithoutAovExits()
        {
            Servers.ServerHost.Start();
            var aov = new Dictionary<string, object> { ["db/multi-assistant/aov_normal_off"] = true, ["db/multi-assistant/aov_mode"] = 1 };
            var lines = SearchAll("wait 500\nset memory/pm/power_state Ambient\nwait 100\nmessage voice kind=search utterance=news title=news\n" + Settle
                + "message voice kind=selection value=1\nwait 300\nset memory/pm/power_state Normal\nwait 300\ndump\n", "--extra preloading=true", aov).Split('\n').ToList();
            // Ambient power plus a voice search raise the window to level Top, and it is lowered
            // to None before the app opens. The AOV service is told after the launch, and Normal
            // power then hides the window.
            int top = lines.IndexOf("window-level Top"), none = lines.IndexOf("window-level None");
            int open = lines.IndexOf("launch 3201907018807 CallerId=com.quavilor.tv.searchall Operation=default RelocateBelowApp=com.quavilor.tv.searchall");
            Assert.True(top >= 0 && none > top && open > none, string.Join("\n", lines.Where(l => l.StartsWith("window-level") || l.StartsWith("launch"))));
            Assert.True(lines.IndexOf("launch com.quavilor.tv.aov-service setstate=normal-open-launch-app") > open);
            Assert.Equal("(window hidden)", Screens(string.Join("\n", lines)).Last());

            // Without the AOV settings, Ambient power makes the app exit, so no dump is produced.
            string exited = SearchAll("wait 500\nset memory/pm/power_state Ambient\nwait 300\ndump\n");
            Assert.Empty(Screens(exited));
        }

        /// <summary>
        /// The key sequence typed on the landing page to open the debug menu.
        /// </summary>
        private const string DebugKeys = "key 2\nkey 0\nkey 2\nkey 0\nkey 0\nkey 7\nkey 0\nkey 6\nwait 300\n";

        [Fact]
        public void DebugTools_HiddenKeysOpenTheVersionPopupTheBixbyDebugPopupAndTvInfo_TogglesExportAndTheSafTestTool()
        {
            // 12321 opens the version popup and Return closes it; 54321 then shows the TV info
            // view.
            var screens = Screens(SearchAll("wait 500\nkey 1\nkey 2\nkey 3\nkey 2\nkey 1\nwait 300\ndump\nkey Return\nwait 300\nkey 5\nkey 4\nkey 3\nkey 2\nkey 1\nwait 300\ndump\n"));
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Search Version\" \"7.23.12040\"", screens[0]);
            Assert.Contains("FluxView #TvInfoBgView *", screens[1]);
            // The Info, Rewind and Next media keys open the same version popup.
            string media = Screens(SearchAll("wait 500\nkey XF86Info\nkey XF86AudioRewind\nkey XF86AudioNext\nwait 300\ndump\n")).Last();
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Search Version\"", media);

            string usb = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "usb-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(usb);
            // In the debug menu, Down and Return turn the tunable check off, and Return on item 4
            // exports TV info to the USB mount. Three more Downs and Return open the SAF Test
            // Tool; Back closes it and focus returns to the input field.
            string output = SearchAll("wait 500\n" + DebugKeys + "key Down\nkey Return\nkey Down\nkey Down\nkey Down\nkey Return\nwait 300\ndump\nkey Down\nkey Down\nkey Down\nkey Return\nwait 500\ndump\nkey XF86Back\nwait 300\ndump\n",
                settings: new Dictionary<string, object> { ["memory/usb/mount_paths"] = usb, ["memory/usb/connected"] = 1 });
            // The export is written to searchdebug/dummy_tvinfo.txt on the mount and holds
            // tv_status as escaped JSON.
            string exported = System.IO.File.ReadAllText(System.IO.Path.Combine(usb, "searchdebug", "dummy_tvinfo.txt"));
            System.IO.Directory.Delete(usb, true);
            screens = Screens(output);
            Assert.Contains("ButtonBasicText #Menu 1 \"1.Tunable check logic: OFF\"", screens[0]);
            Assert.Contains("ButtonBasicText #Menu 4 \"4. Export TV info data to USB\" size=80x7 *", screens[0]);
            Assert.Contains("\\\"tv_status\\\":{", exported);
            Assert.Contains("Header #C_Header_01 \"SAF Test Tool\"", screens[1]);
            Assert.Contains("TextTileSingleLine #CheckBoxSingle \"[INFO] 9075 port is opened. Please use SRV or Given WebPage!\" *", screens[1]);
            Assert.DoesNotContain("SAF Test Tool", screens[2]);
            Assert.StartsWith("InputFieldWide #InputFieldW", Focused(screens[2]));
        }

        [Fact]
        public void Kpi_PageInOutSearchSelectionAndRowImpressions_ThroughThePlatformLogger()
        {
            Servers.ServerHost.Start();
            // Keeps only the search page's kpi lines from a run that searches for news, goes Down
            // twice to the second app and opens it with Return.
            var lines = SearchAll("wait 500\ntext news\n" + Settle + "key Down\nkey Down\nkey Return\nwait 500\n").Split('\n').Where(l => l.StartsWith("kpi 23_search ")).ToList();
            // The page-in comes first, then the IME search with keyword length 4 and 2 results.
            // Impressions list each row's tag and its position as n/total, joined by |. The last
            // line is the page-out, with exit by select.
            Assert.StartsWith("kpi 23_search FULL_FIRSTSCREEN PG002 {appver=7.23.12040;", lines[0]);
            Assert.StartsWith("kpi 23_search IME_SEARCH EV002 {appver=7.23.12040;target_group=;keyword=news;keyword_length=4;result_n=2;", lines[1]);
            Assert.Contains(lines, l => l.StartsWith("kpi 23_search GROUP_IMPRESSION EV903 ") && l.Contains("group_tag=search_result_best_match|search_result_app;group_title=best_match|app;group_pos=1/2|2/2}"));
            Assert.Contains(lines, l => l.StartsWith("kpi 23_search CONTENT_IMPRESSION EV900 ") && l.Contains("group_title=app|app;group_pos=2/2|2/2;entity_pos=1/2|2/2}"));
            Assert.Contains(lines, l => l.StartsWith("kpi 23_search VW_SELECT EV003_VW ") && l.Contains("title=News Now;"));
            Assert.Contains(lines, l => l.StartsWith("kpi 23_search CONTENT_CLICK EV901 ") && l.Contains("group_title=app;group_pos=2/2;"));
            Assert.StartsWith("kpi 23_search FULL_RESULT PG003 {appver=7.23.12040;", lines.Last());
            Assert.EndsWith(";enter_method=na;exit_method=select;dms=n}", lines.Last());
        }
            [Fact]
        public void History_OpeningAResultAddsItsKeywordAndTheItemWithItsThumbnail()
        {
            Servers.ServerHost.Start();
            // Opening the first result and coming back records the app, with its thumbnail copied
            // under RecentSelectionImageCache, and the keyword news.
            string screen = Screens(SearchAll("wait 500\ntext news\n" + Settle + "key Down\nkey Return\nwait 500\nappcontrol\nwait 300\nkey XF86Back\nwait 300\nappcontrol\nwait 500\ndump\n")).Last();
            Assert.Contains("NList #RecentSearchSelection size=0x42\n              RecentAppsThumbView size=23x23 image=data/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/RecentSelectionImageCache/", screen);
            Assert.Contains("KButtonBasicText #keyword_item \"news\"", screen);
        }
    }
}
