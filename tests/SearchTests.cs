/*
 * Drives the SearchAll app end to end through typed command scripts (wait, key, text, set, get,
 * dump, appcontrol, message, ime) and checks the text the run prints: screen dumps, launch lines,
 * setting lines and ime-data lines. Each test picks launch arguments such as a keyword or the
 * preloading flag, and seeds settings the app reads as its environment. The SearchAll helper gives
 * every run its own new local storage folder. Tests that need results start the local server host
 * first and pad scripts with Settle so real-time replies land before the next command.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>SearchAll (020) hosting CommonSearch (008, 021), run as `dotnet run --project 020_SearchAll` with typed commands.</summary>
    public class SearchTests
    {
        /// <summary>Runs SearchAll with its local storage in a new folder (what it keeps lives on between runs).</summary>
        private static string SearchAll(string input, string args = "", Dictionary<string, object> settings = null)
        {
            // A null settings map becomes an empty one; otherwise the caller's dictionary is
            // changed in place. Because TryAdd never replaces an existing key, passing one
            // dictionary to two runs gives both runs the same storage folder. The Reset test
            // depends on this.
            settings ??= new Dictionary<string, object>();
            // CreateTempSubdirectory makes a uniquely named folder under the system temp path, so
            // history, caches and recent items from one run never reach a run given a fresh
            // dictionary.
            settings.TryAdd("local_storage_dir", System.IO.Directory.CreateTempSubdirectory("search-").FullName);
            // Returns everything the app printed as one string, which the tests split into dumps
            // with Screens or search line by line.
            return Run("020_SearchAll", "SearchAll", input, args, settings);
        }

        /// <summary>Server replies arrive in real time: each `wait` gives the loop a little of it.</summary>
        private static readonly string Settle = string.Concat(Enumerable.Repeat("wait 100\n", 80));

        /// <summary>
        /// Without arguments the first dump shows the landing page with the input field focused.
        /// With preloading=true the window stays hidden until an appcontrol request arrives, and
        /// then the entry view shows.
        /// </summary>
        [Fact]
        public void Start_HostsCommonSearchOnTheLandingPage_PreloadStaysHiddenUntilTheNextRequest()
        {
            string screen = Screens(SearchAll("wait 1000\ndump\n")).Last();
            Assert.Contains("LandingPageView #landingPageScrollView", screen);
            Assert.Contains("TextBox #PromotionTitle \"Find your favorite content.\"", screen);
            Assert.StartsWith("InputFieldWide #InputFieldW", Focused(screen));

            // Two dumps are taken around the appcontrol command, so index 0 is before the request
            // and index 1 after it.
            var preload = Screens(SearchAll("wait 1000\ndump\nappcontrol\nwait 1000\ndump\n", "--extra preloading=true"));
            Assert.Equal("(window hidden)", preload[0]);
            Assert.Contains("EntryView #entryBg", preload[1]);
        }

        /// <summary>
        /// A keyword passed by a calling app fills the input field and replaces the landing page
        /// with the result scroll view. No server is started here, so only the layout is checked.
        /// </summary>
        [Fact]
        public void EnterPoint_AKeywordFromAnotherAppShowsItsResultsInsteadOfTheLandingPage()
        {
            string screen = Screens(SearchAll("wait 1000\ndump\n", "--caller com.quavilor.tv.eden --extra keyword=news")).Last();
            Assert.Contains("InputFieldWide #InputFieldW input=\"news\"", screen);
            Assert.Contains("ScrollView #scrollViewV", screen);
            Assert.DoesNotContain("LandingPageView", screen);
        }

        /// <summary>
        /// Writing Portrait to the rotator key while the app runs makes the second dump use the
        /// portrait background image, whose file name ends in _p.
        /// </summary>
        [Fact]
        public void Screen_HasTheEntryFieldLogoAreaAndViews_AndTurnsWithTheScreen()
        {
            var screens = Screens(SearchAll("wait 1000\ndump\nset memory/display_rotator/orientation Portrait\nwait 500\ndump\n"));
            Assert.Contains("Layout #entryViewBg", screens[0]);
            Assert.Contains("Layout #providedBg", screens[0]);
            Assert.Contains("bg=/opt/usr/apps/com.quavilor.tv.searchall/shared/res/images/search_bg_promotion.png", screens[0]);
            Assert.Contains("search_bg_promotion_p.png", screens[1]);
        }

        /// <summary>
        /// FindIndex returns -1 when no line matches. The second check therefore also fails when
        /// the enable line is missing: for example, -1 &gt; 3 is false.
        /// </summary>
        [Fact]
        public void MenuItems_GreyedWhileInFront_GivenBackOnPause()
        {
            var lines = SearchAll("wait 1000\n").Split('\n').ToList();
            // The disable line must name exactly these items in this order, because StartsWith
            // compares the whole prefix.
            int disable = lines.FindIndex(l => l.StartsWith("menu-disable com.quavilor.tv.searchall picturesize,3d,pip,resetpicture,broadcasting,setup,osd-language,self-diagnosis-reset,sm-zoom-to-fill"));
            Assert.True(disable >= 0);
            Assert.True(lines.FindIndex(l => l == "menu-enable com.quavilor.tv.searchall") > disable);
        }

        /// <summary>
        /// The OPEN_API_BASE setting set to 1 turns on lite mode, which prints ime-prelaunch. The
        /// default run must not print it.
        /// </summary>
        [Fact]
        public void LiteMode_PrelaunchesTheIme()
        {
            Assert.Contains("ime-prelaunch", SearchAll("wait 1000\n", settings: new Dictionary<string, object> { ["OPEN_API_BASE"] = 1 }));
            Assert.DoesNotContain("ime-prelaunch", SearchAll("wait 1000\n"));
        }

        /// <summary>
        /// Down moves focus from the input field to the Privacy Settings option, Up moves it back,
        /// and Back hides the window. The 300 ms wait gives the hide time to happen before the last
        /// dump.
        /// </summary>
        [Fact]
        public void Keys_DownToTheLandingPage_UpToTheEntry_BackHides()
        {
            var screens = Screens(SearchAll("wait 1000\nkey Down\ndump\nkey Up\ndump\nkey XF86Back\nwait 300\ndump\n"));
            Assert.StartsWith("SearchOptionView #Settings \"Privacy Settings\"", Focused(screens[0]));
            Assert.StartsWith("InputFieldWide #InputFieldW", Focused(screens[1]));
            Assert.Equal("(window hidden)", screens[2]);
        }

        /// <summary>
        /// The locale is changed while the app is already showing, so the German title proves the
        /// views are relabelled at run time and not only at start.
        /// </summary>
        [Fact]
        public void Language_AChangeRelabelsTheViews()
        {
            string screen = Screens(SearchAll("wait 1000\nset system_settings/LOCALE_LANGUAGE de_DE.UTF-8\nwait 300\ndump\n")).Last();
            Assert.Contains("TextBox #PromotionTitle \"Finden Sie Ihre Lieblingsinhalte.\"", screen);
        }

        /// <summary>
        /// After the search key the app re-enables the menu items and ends. The later dump prints
        /// no screen, so Screens returns an empty list.
        /// </summary>
        [Fact]
        public void Exit_TheSearchKeyHidesAndEndsTheApp()
        {
            string output = SearchAll("wait 1000\nkey XF86Search\nwait 300\ndump\n");
            Assert.Contains("menu-enable com.quavilor.tv.searchall", output);
            Assert.Empty(Screens(output));
        }

        /// <summary>
        /// ServerHost.Start is called at the top of every server test. Settle then gives the
        /// replies 80 waits of 100 ms before the dump.
        /// </summary>
        [Fact]
        public void Search_AKeywordShowsTheServersMatchesInTheBestMatchAndAppRows_NoMatchShowsNoResult()
        {
            Servers.ServerHost.Start();
            string screen = Screens(SearchAll(Settle + "dump\n", "--extra keyword=news")).Last();
            Assert.Contains("NList #best_match", screen);
            Assert.Contains("NList #app", screen);
            // Contains compares plain text, so the trailing asterisk must appear literally at the
            // end of the thumbnail line; it is not a wildcard.
            Assert.Contains("AppsThumbView size=23x23 image=http://127.0.0.1:18080/img/3201907018807.png *", screen);
            // One image id must be present and another must be absent, so the rows hold only the
            // matches for this keyword and not every item the server knows.
            Assert.Contains("img/3201601007625.png", screen);
            Assert.DoesNotContain("img/3201910019365.png", screen);

            // A keyword with no matches still needs the server reply, so the same Settle padding
            // is used before the dump.
            string none = Screens(SearchAll(Settle + "dump\n", "--extra keyword=zzz")).Last();
            Assert.Contains("No search results found.", none);
        }

        /// <summary>
        /// JsonConvert.ToString turns the JSON text into a quoted JSON string literal with its
        /// quotes escaped, and Trim removes the outer quotes. The keywords field is itself a JSON
        /// array stored as a string inside that object.
        /// </summary>
        [Fact]
        public void Reset_AFactoryResetClearsTheKeptSearchHistory()
        {
            string kept = Newtonsoft.Json.JsonConvert.ToString("{\"state\":true,\"keywords\":\"[{\\\"Name\\\":\\\"news\\\",\\\"isVoice\\\":false,\\\"timestamp\\\":\\\"1\\\"}]\",\"imekeywords\":\"\"}").Trim('"');
            var settings = new Dictionary<string, object> { ["local_storage/recent_keywords"] = kept };
            Assert.Contains("KButtonBasicText #keyword_item \"news\"", SearchAll("wait 1000\ndump\n", settings: settings));
            // The same dictionary is reused, so the second run keeps the seeded history and shares
            // the first run's storage folder. The missing keyword_item can then only come from the
            // reset flag clearing it.
            settings["system_settings/SYSTEM_SETTINGS_KEY_SEARCH_ALL_RESET"] = 1;
            Assert.DoesNotContain("keyword_item", SearchAll("wait 1000\ndump\n", settings: settings));
        }

        /// <summary>
        /// Return opens the first result and Back leaves the app. The appcontrol request then shows
        /// search again, and the last dump is the landing page with the new history.
        /// </summary>
        [Fact]
        public void Open_AnInstalledAppResultLaunchesIt_AndIsKeptInTheHistory()
        {
            Servers.ServerHost.Start();
            // Each Settle gives the launch, the return and the redraw time to finish before the
            // next step.
            string output = SearchAll(Settle + "key Return\n" + Settle + "key XF86Back\nappcontrol\n" + Settle + "dump\n", "--extra keyword=youtube");
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.searchall Operation=default", output);
            string landing = Screens(output).Last();
            Assert.Contains("RecentAppsThumbView size=23x23 image=data/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/RecentSelectionImageCache/", landing);
            Assert.Contains("KButtonBasicText #keyword_item \"youtube\"", landing);
            Assert.Contains("hint=\"Search Movies, TV Shows, YouTube, Apps and more\"", landing);
        }

        [Fact]
        public void Hint_TheSearchDomainsKeptFromTheLastWeekNameTheInputFieldsHint()
        {
            // The cache time is the current Unix time in milliseconds, so the kept domains count
            // as recent. With 150 idle waits of at least 30 ms each, the dump comes no sooner than
            // 4.5 s into the run.
            var kept = new Dictionary<string, object> { ["local_storage/domain_cache_data"] = "umd_show", ["local_storage/domain_cache_time"] = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(), ["local_storage/domain_cache_country"] = "US" };
            // the kept domains are read 3 s (real time) after the start: each idle `wait` lasts at least 30 ms
            Assert.Contains("InputFieldWide #InputFieldW hint=\"TV Shows, Apps\"", Screens(SearchAll(string.Concat(Enumerable.Repeat("wait 100\n", 150)) + "dump\n", settings: kept)).Last());
        }

        /// <summary>
        /// The world keyword yields an app result that is not installed. Return on it launches the
        /// store with the detail submenu and that app's widget id.
        /// </summary>
        [Fact]
        public void Open_AnAppThatIsNotInstalledOpensItsStoreDetailPage()
        {
            Servers.ServerHost.Start();
            Assert.Contains("launch com.quavilor.tv.store Sub_Menu=detail widget_id=3201601007625", SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=world"));
        }

        /// <summary>
        /// The local function presses Return on the first result for a keyword, then reads
        /// current_service. The get command prints the value as a "setting" line, which is what the
        /// checks match.
        /// </summary>
        [Fact]
        public void Open_LiveVcAndTvodChannelResultsTuneThroughTheTuneUtilPlugin()
        {
            Servers.ServerHost.Start();
            // The 300 ms wait lets the tune write the service value before it is read.
            string Tuned(string keyword) => SearchAll(Settle + "key Return\nwait 300\nget memory/tvservice/current_service\n", "--extra keyword=" + keyword);
            Assert.Contains("setting memory/tvservice/current_service 1002", Tuned("evening"));
            Assert.Contains("setting memory/tvservice/current_service 5001", Tuned("nature"));
            // The rally result goes through the deeplink line instead of a plain service write.
            Assert.Contains("tvplus-deeplink 5001 rally7", Tuned("rally"));
        }

        /// <summary>
        /// The result type decides the action. moon has one offer and deep-links it, storm has one
        /// channel and tunes it, and ocean has neither and opens the detail view.
        /// </summary>
        [Fact]
        public void Open_MovieOrShowResultsDeepLinkTheirOneOfferTuneTheirOneChannelOrShowTheDetailView()
        {
            Servers.ServerHost.Start();
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.searchall Operation=DeepLink RelocateBelowApp=com.quavilor.tv.searchall PayLoad=moon9", SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=moon"));
            Assert.Contains("setting memory/tvservice/current_service 1001", SearchAll(Settle + "key Return\nwait 300\nget memory/tvservice/current_service\n", "--extra keyword=storm"));
            // Two dumps are taken: one with the detail view open, and one after Back returns to
            // the results.
            var detail = Screens(SearchAll(Settle + "key Return\nwait 300\ndump\nkey XF86Back\nwait 300\ndump\n", "--extra keyword=ocean"));
            Assert.Contains("TextLabel #ContentsBrowserDetail \"content ocean3 {\"uuid\":", detail[0]);
            // Back on the detail view calls search's exit callback: the results show again, the focus on the item
            Assert.Contains("NList #best_match", detail[1]);
            Assert.DoesNotContain("ContentsBrowserDetail", detail[1]);
            // The pattern needs a thumbnail line containing ocean that ends in " *" right before
            // the newline.
            Assert.Matches("ProgramThumbView .*ocean.* \\*\n", detail[1]);
        }

        /// <summary>
        /// The web result's address is passed to the browser as its uri argument.
        /// </summary>
        [Fact]
        public void Open_AWebResultOpensTheBrowserWithItsAddress()
        {
            Servers.ServerHost.Start();
            Assert.Contains("launch org.tizen.browser launchType=Volt AppUserType=Yes SignalUseType=No __K_RELOCATE_BELOW=com.quavilor.tv.csfs uri=www.example.com", SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=example"));
        }

        /// <summary>
        /// These settings lock the parental rating that applies to the horror result. 1111 is typed
        /// first and must fail, then 0000 is typed and must tune.
        /// </summary>
        [Fact]
        public void Lock_ALockedParentalRatingAsksForThePin_AWrongPinKeepsItClosed_TheRightOneTunes()
        {
            Servers.ServerHost.Start();
            var locked = new Dictionary<string, object> { ["db/menu/security/parental-lock"] = true, ["db/menu/broadcasting/program-rating-lock"] = true, ["db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma"] = 1 };
            // current_service is read twice, once after each PIN. The dump between them captures
            // the error popup, which is the last screen in the output.
            string output = SearchAll(Settle + "key Return\nwait 300\nkey 1\nkey 1\nkey 1\nkey 1\nwait 300\nget memory/tvservice/current_service\ndump\nkey 0\nkey 0\nkey 0\nkey 0\nwait 300\nget memory/tvservice/current_service\n", "--extra keyword=horror", locked);
            Assert.Contains("PopupBottom #SAFPinPopup title=\"PIN\" \"The PIN you entered is incorrect. Try again.\"", Screens(output).Last());
            // Comparing the two IndexOf results checks the order: the read after the wrong PIN
            // shows 0, and only the later read shows the tuned service.
            Assert.True(output.IndexOf("setting memory/tvservice/current_service 0") < output.IndexOf("setting memory/tvservice/current_service 1003"));
        }

        /// <summary>
        /// The server URL setting is pointed at a path that answers 404. OK on the error popup ends
        /// the search, so the dump after Return prints no screen and only one screen remains.
        /// </summary>
        [Fact]
        public void ServerError_ShowsItsPopup_ItsOkEndsTheSearch()
        {
            Servers.ServerHost.Start();
            string output = SearchAll(Settle + "dump\nkey Return\nwait 300\ndump\n", "--extra keyword=news", new Dictionary<string, object> { ["rtc/db/comss/gpmurl/searchall"] = "http://127.0.0.1:18080/down" });
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Error\" \"The server is under maintenance (404).\"", Screens(output)[0]);
            Assert.Single(Screens(output));
        }

        /// <summary>
        /// A gateway of 0 means no network. Return on the popup's first button launches the
        /// connection test, while Right then Return picks Cancel and the dump after it prints
        /// nothing.
        /// </summary>
        [Fact]
        public void Popups_NetworkErrorTroubleshootLaunchesTheConnectionTest_CancelEndsTheSearch()
        {
            var noNetwork = new Dictionary<string, object> { ["memory/dnet/gateway"] = 0 };
            // Typing two characters is enough to start a search request, and that request is what
            // raises the popup.
            Assert.Contains("launch org.tizen.smarthub-connection-test", SearchAll("wait 500\ntext ne\nwait 300\nkey Return\nwait 300\n", settings: noNetwork));
            Assert.Empty(Screens(SearchAll("wait 500\ntext ne\nwait 300\nkey Right\nkey Return\nwait 300\ndump\n", settings: noNetwork)));
            // Back reaches the popup's own handler too and closes it
            Assert.DoesNotContain("NetErrorPopup", Screens(SearchAll("wait 500\ntext rally\nwait 300\nkey XF86Back\nwait 300\ndump\n", settings: noNetwork))[0]);
        }

        /// <summary>
        /// With the terms not agreed, Right then Return picks Cancel. Search ends without the setup
        /// wizard, so only the dump taken before the choice shows a screen.
        /// </summary>
        [Fact]
        public void Popups_TermsCancelEndsTheSearch_WiFiConnectTurnsWiFiOnAndLaunchesTheConnectionTest()
        {
            string terms = SearchAll("wait 500\ntext ne\nwait 300\ndump\nkey Right\nkey Return\nwait 300\ndump\n",
                settings: new Dictionary<string, object> { ["system_settings/TermsAgreedForDataCollectionForImprovingProduct"] = 0 });
            Assert.Single(Screens(terms));
            Assert.DoesNotContain("launch org.tizen.wizard", terms);

            // A wireless network type with Wi-Fi off and a saved network turns the network popup
            // into the Wi-Fi variant.
            var wifiOff = new Dictionary<string, object> { ["memory/dnet/gateway"] = 0, ["db/menu/network/network_type"] = "Wireless", ["db/wifi/enabled"] = 0, ["db/wifi/saved_networks"] = "home" };
            string wifi = SearchAll("wait 500\ntext ne\nwait 300\ndump\nkey Return\nwait 300\nget db/wifi/enabled\n", settings: wifiOff);
            Assert.Contains("PopupBottom #NetErrorPopup title=\"No Wi-Fi Connection\"", Screens(wifi)[0]);
            // The newline inside the expected text requires the launch line to be directly
            // followed by the Wi-Fi write, in that order.
            Assert.Contains("launch org.tizen.smarthub-connection-test\nsetting db/wifi/enabled 1", wifi);
        }

        /// <summary>
        /// While the app sync status is syncing, opening an installed app shows an information
        /// notice. Return closes the notice and no launch happens.
        /// </summary>
        [Fact]
        public void Popups_AppsStillSyncingShowsItsNotice_AnExpiredTokenShowsTheRecoverableErrorAndItsOkEndsTheSearch()
        {
            Servers.ServerHost.Start();
            string sync = SearchAll(Settle + "key Return\nwait 300\ndump\nkey Return\nwait 300\ndump\n", "--extra keyword=youtube", new Dictionary<string, object> { ["memory/was/appsync_status"] = "syncing" });
            var screens = Screens(sync);
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Information\" \"Smart Hub is being updated. Try again later.\"", screens[0]);
            Assert.DoesNotContain("SAFMessageBox", screens[1]);
            Assert.DoesNotContain("launch 111299001912", sync);

            // An expired token shows the recoverable error. Its OK ends the search, so only the
            // first dump shows a screen.
            string token = SearchAll(Settle + "dump\nkey Return\nwait 300\ndump\n", "--extra keyword=news", new Dictionary<string, object> { ["db/comss/atoken"] = "expired" });
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Error\" \"Unable to connect to the server. Unplug the TV's power cord, then plug it in again.\"", Screens(token)[0]);
            Assert.Single(Screens(token));
        }

        /// <summary>
        /// The history is seeded without an imekeywords field. Up and Return open the input.
        /// Clear_current_str empties the typed text, and IME_F34 clears the history.
        /// </summary>
        [Fact]
        public void Ime_HistoryWordsWhenEmpty_ClearEntryEmptiesTheField_ClearHistoryForgetsThem()
        {
            Servers.ServerHost.Start();
            string kept = Newtonsoft.Json.JsonConvert.ToString("{\"state\":true,\"keywords\":\"[{\\\"Name\\\":\\\"news\\\",\\\"isVoice\\\":false,\\\"timestamp\\\":\\\"1\\\"}]\"}").Trim('"');
            string output = SearchAll("wait 1000\nkey Up\nkey Return\nwait 300\ntext ne\n" + Settle + "ime Clear_current_str\nwait 300\ndump\nime IME_F34\nwait 500\ndump\n",
                settings: new Dictionary<string, object> { ["local_storage/recent_keywords"] = kept });
            // Only ime-data lines are kept, in output order, so index 0 is the first word list
            // sent to the IME.
            var lines = output.Split('\n').Where(l => l.StartsWith("ime-data ignorecaller")).ToList();
            Assert.Equal(new[] { "news", "News Now", "news" }, lines.Take(3).Select(l => l.Substring(l.IndexOf("autoword=") + 9).Split('\u0007')[0]));
            var screens = Screens(output);
            // The field line shows a hint right after its id, which means it holds no input text
            // after the clear.
            Assert.Contains("InputFieldWide #InputFieldW hint=", screens[0]);
            Assert.Contains("keyword_item \"news\"", screens[0]);
            Assert.DoesNotContain("keyword_item", screens[1]);
            // After the history is cleared, the last list sent to the IME is empty.
            Assert.EndsWith("ime-data ignorecaller=1&autoword=", lines.Last());
        }

        /// <summary>A voice request as the voice framework delivers it: the raw query with its search terms.</summary>
        private static string Voice(string keyword, string more = "")
            => "message voice kind=search raw={\\\"assistant_id\\\":\\\"org.tizen.voice-client\\\",\\\"search_terms\\\":[{\\\"field\\\":\\\"utterance\\\",\\\"keyword\\\":\\\"" + keyword
                + "\\\"},{\\\"field\\\":\\\"title\\\",\\\"keyword\\\":\\\"" + keyword + "\\\"}" + more + "]}\n" + Settle;

        /// <summary>
        /// A voice search while preloaded and hidden shows only the partial best-match view with an
        /// up arrow. Two Up presses, or the MORE navigation message, switch to the full view with
        /// the keyword in the input field.
        /// </summary>
        [Fact]
        public void Voice_WhileHiddenShowsThePartialView_UpOrMoreGoesToTheFullView()
        {
            Servers.ServerHost.Start();
            // The 500 ms wait after the Up keys gives the view switch time before the second dump.
            var screens = Screens(SearchAll("wait 1000\n" + Voice("news") + "dump\nkey Up\nkey Up\nwait 500\ndump\n", "--extra preloading=true"));
            Assert.Contains("Layout #best_match_partial", screens[0]);
            Assert.Contains("UpArrow #upArrowLayout", screens[0]);
            Assert.DoesNotContain("#app_Layout", screens[0]);
            Assert.DoesNotContain("InputFieldW", screens[0]);
            Assert.Contains("ResultListLayout #app_Layout", screens[1]);
            Assert.Contains("InputFieldWide #InputFieldW input=\"news\"", screens[1]);
            string more = Screens(SearchAll("wait 1000\n" + Voice("news") + "message voice kind=navigation value=MORE\nwait 500\ndump\n", "--extra preloading=true")).Last();
            Assert.Contains("ResultListLayout #app_Layout", more);
        }

        /// <summary>
        /// Selection value 2 opens the second item, which is the store page for the app that is not
        /// installed. An is_play_utterance term of True with a single exact match opens that match
        /// with no selection.
        /// </summary>
        [Fact]
        public void Voice_AnOrdinalSelectionOpensTheNthItem_ASingleExactMatchOpensAtOnce_ThePartialViewTimesOut()
        {
            Servers.ServerHost.Start();
            Assert.Contains("launch com.quavilor.tv.store Sub_Menu=detail widget_id=3201601007625", SearchAll("wait 1000\n" + Voice("news") + "message voice kind=selection value=2\nwait 500\n", "--extra preloading=true"));
            // The extra search term is appended by the more parameter of Voice, inside the
            // search_terms array.
            string exact = SearchAll("wait 1000\n" + Voice("sunflowers", ",{\\\"field\\\":\\\"is_play_utterance\\\",\\\"keyword\\\":\\\"True\\\"}"), "--extra preloading=true");
            Assert.Contains("launch org.tizen.art-app PayLoad=art://artwork/sun1", exact);
            // After 61 s of waiting the partial view is gone, so the second dump prints no screen
            // and only one screen remains.
            var timedOut = Screens(SearchAll("wait 1000\n" + Voice("news") + "dump\nwait 61000\ndump\n", "--extra preloading=true"));
            Assert.Single(timedOut);
        }

        /// <summary>
        /// Each keyword focuses a first result of a different kind: a movie with one free offer, a
        /// title with two offers, and a live channel.
        /// </summary>
        [Fact]
        public void InfoStrip_TheFocusedItemShowsTitleLogoPriceOrChannel_AChannelShowsItsLiveProgress()
        {
            Servers.ServerHost.Start();
            string movie = Screens(SearchAll(Settle + "dump\n", "--extra keyword=moon")).Last();
            Assert.Contains("TextBox #titleText \"Moon Voyage\"", movie);
            Assert.Contains("ImageBox #cpLogos_0 image=http://127.0.0.1:18080/img/videobox.png", movie);
            Assert.Contains("TextBox #priceText \"Free\"", movie);
            // The deep result has two offers. The second logo is at index 1, and the extra offer
            // count is shown as +1.
            string offers = Screens(SearchAll(Settle + "dump\n", "--extra keyword=deep")).Last();
            Assert.Contains("ImageBox #cpLogos_1 image=http://127.0.0.1:18080/img/tunein.png", offers);
            Assert.Contains("TextBox #moreCountText \"+1\"", offers);
            Assert.Contains("TextBox #addtionalInfoText_1 \"TV-G\"", offers);
            // The channel result shows its number and the live progress, which the bar prints as
            // value 30/60.
            string channel = Screens(SearchAll(Settle + "dump\n", "--extra keyword=evening")).Last();
            Assert.Contains("TextBox #channelNumText \"Channel 4-1\"", channel);
            Assert.Contains("ProgressBarStack value=30/60", channel);
        }

        /// <summary>
        /// Back in the full result view hides the window. The next appcontrol shows the landing
        /// page with the field focused, and the field carries no input text before its hint.
        /// </summary>
        [Fact]
        public void Back_InTheFullResultViewHidesTheSearch_TheNextShowStartsWithoutTheKeyword()
        {
            Servers.ServerHost.Start();
            var screens = Screens(SearchAll(Settle + "key XF86Back\nwait 300\ndump\nappcontrol\nwait 1000\ndump\n", "--extra keyword=news"));
            Assert.Equal("(window hidden)", screens[0]);
            Assert.Contains("LandingPageView", screens.Last());
            Assert.StartsWith("InputFieldWide #InputFieldW hint=", Focused(screens.Last()));
        }

        /// <summary>
        /// Return focuses the input, and typing "ne" sends the server's completions to the IME as
        /// one autoword string, with the control characters shown separating the two words.
        /// </summary>
        [Fact]
        public void AutoComplete_TypedTextSendsTheServersKeywordsToTheIme()
        {
            Servers.ServerHost.Start();
            string output = SearchAll("wait 500\nkey Return\ntext ne\n" + Settle);
            Assert.Contains("ime-data ignorecaller=1&autoword=News Now\u0007\u0006World News Live", output);
        }

        /// <summary>
        /// With the terms not agreed, typing shows the Terms &amp; Conditions popup, and Return on
        /// it launches the setup wizard. With no network, the same typing shows the network error
        /// popup instead.
        /// </summary>
        [Fact]
        public void Gates_TermsNotAgreedAsksAndLaunchesTheSetUp_NoNetworkShowsItsPopup()
        {
            string terms = SearchAll("wait 500\ntext ne\nwait 300\ndump\nkey Return\nwait 300\n",
                settings: new Dictionary<string, object> { ["system_settings/TermsAgreedForDataCollectionForImprovingProduct"] = 0 });
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Terms & Conditions\"", Screens(terms)[0]);
            Assert.Contains("launch org.tizen.wizard type=SMARTHUB_SETUP", terms);

            string net = Screens(SearchAll("wait 500\ntext ne\nwait 300\ndump\n", settings: new Dictionary<string, object> { ["memory/dnet/gateway"] = 0 }))[0];
            Assert.Contains("PopupBottom #NetErrorPopup title=\"Network Error\"", net);
        }

        /// <summary>
        /// A video result deep-links its payload into the video app. A game opens the gaming hub at
        /// its detail page. An art result opens the art app with its artwork path.
        /// </summary>
        [Fact]
        public void Open_AYouTubeResultDeepLinksTheVideo_AGameOpensTheGamingHub_ArtOpensTheArtApp()
        {
            Servers.ServerHost.Start();
            string video = SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=cooking");
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.searchall Operation=DeepLink RelocateBelowApp=com.quavilor.tv.searchall PayLoad=cook1", video);
            string game = SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=quiz");
            Assert.Contains("launch com.quavilor.tv.gaminghub __K_SPLASH_SCREEN=LA_UI_DEFAULT DeeplinkType=detail DeeplinkId=quiz1", game);
            string art = SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=sunflowers");
            Assert.Contains("launch org.tizen.art-app PayLoad=art://artwork/sun1 caller_id=com.quavilor.tv.searchall", art);
        }

        /// <summary>
        /// The gaming hub lock settings name a locked rating and the full rating list. 1234 is
        /// typed first and fails, then 0000 opens the game.
        /// </summary>
        [Fact]
        public void Lock_ALockedGameRatingAsksForThePin_AWrongPinKeepsItClosed_TheRightOneOpensIt()
        {
            Servers.ServerHost.Start();
            var locked = new Dictionary<string, object> { ["db/gaminghub/rating/locked"] = "E", ["db/gaminghub/rating/full"] = "E,T,M" };
            string output = SearchAll(Settle + "key Return\nwait 300\nkey 1\nkey 2\nkey 3\nkey 4\nwait 300\ndump\nkey 0\nkey 0\nkey 0\nkey 0\n" + Settle, "--extra keyword=quiz", locked);
            string screen = Screens(output).Last();
            Assert.Contains("PopupBottom #GHRatingLockPinPopup title=\"PIN\" \"The PIN you entered is incorrect. Try again.\"", screen);
            // Exactly one gaming hub launch is printed, and it comes after the "incorrect" text of
            // the popup dump. This shows the wrong PIN launched nothing.
            Assert.Equal(1, output.Split('\n').Count(l => l.StartsWith("launch com.quavilor.tv.gaminghub ")));
            Assert.True(output.IndexOf("launch com.quavilor.tv.gaminghub") > output.IndexOf("incorrect"));
        }

        /// <summary>
        /// The server host records requests across tests, so the check counts only the sentences
        /// sent after the before value was read.
        /// </summary>
        [Fact]
        public void Feedback_WithViewingHistoryAgreedOpeningAResultSendsTheSentence_WithoutItDoesNot()
        {
            Servers.ServerHost.Start();
            // The local function counts recorded POSTs to the sentences path.
            int Sent() => Servers.ServerHost.Requests.Count(r => r.StartsWith("POST /searchall/service/v7/sentences"));
            int before = Sent();
            // With viewing history agreed, opening the cooking result sends exactly one sentence.
            SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=cooking", new Dictionary<string, object> { ["db/terms/viewing"] = 1 });
            Assert.Equal(1, Sent() - before);
            // Without that setting the count difference stays at 1, so the second run sent none.
            SearchAll(Settle + "key Return\n" + Settle, "--extra keyword=cooking");
            Assert.Equal(1, Sent() - before);
        }
    }
}
