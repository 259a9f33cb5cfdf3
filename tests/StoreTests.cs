/*
 * Runs the Store project end to end and checks its home rows, launch requests, key handling,
 * lifecycle, detail page and settings options, and for two tests queries the local server
 * directly. Store starts the server host and gives every run a local storage folder through the
 * local_storage_dir setting before calling Run. The settings tests reuse Store, Settle, SignedIn,
 * OpenSettings and Option from here. Tests that check cached data run Store several times over one
 * storage folder, first online to fill it, then with NoServer so only the stored data can appear.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>The Store (007 + 009), run as `dotnet run --project 009_CommonStore` against the server replacement.</summary>
    public class StoreTests
    {
        /// <summary>Server replies arrive in real time: each `wait` gives the loop a little of it.</summary>
        internal static readonly string Settle = string.Concat(Enumerable.Repeat("wait 100\n", 80));

        /// <summary>
        /// NoServer puts this into both server URL settings so a run cannot fetch fresh rows and
        /// must show what local storage holds.
        /// </summary>
        private const string Unreachable = "http://127.0.0.1:9";

        /// <summary>
        /// Each call makes a new folder with a random name under the temp path and returns its full
        /// path; nothing here deletes it.
        /// </summary>
        private static string NewStorage() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "store-" + Path.GetRandomFileName())).FullName;

        /// <summary>Runs the Store with its local storage in `storage` (a new folder if none).</summary>
        internal static string Store(string input, string args = "", Dictionary<string, object> settings = null, string storage = null)
        {
            // Runs before every Store call, so each test can rely on the local server whichever
            // test runs first.
            Servers.ServerHost.Start();
            settings ??= new Dictionary<string, object>();
            // Written into the caller's dictionary and overwritten on every call, so a dictionary
            // reused across calls gets a new folder unless storage is passed.
            settings["local_storage_dir"] = storage ?? NewStorage();
            return Run("009_CommonStore", "CommonStore", input, args, settings);
        }

        private static Dictionary<string, object> NoServer(Dictionary<string, object> more = null)
        {
            // Adds the server URLs to the given dictionary itself rather than a copy, so extra
            // settings such as a reset flag travel with it.
            var s = more ?? new Dictionary<string, object>();
            s["rtc/db/comss/gpmurl/store"] = Unreachable;
            s["rtc/db/comss/gpmurl/apps"] = Unreachable;
            return s;
        }

        [Fact]
        public void Start_ShowsTheHomeRowsFromTheServer()
        {
            // The last screen of the output is read, which is the only dump in this script.
            string screen = Screens(Store(Settle + "dump\n")).Last();
            Assert.Contains("MainView.PromotedAppsList,00", screen);
            Assert.Matches("MainAppItemView #MainView.AppList\\d,00 \"Space Racer\"", screen);
            Assert.Contains("/apps_icon/all/111299001912/icon.png", screen);
            Assert.Contains("TextBox \"Games\"", screen);
            // The regex includes the dump's line breaks and indentation, so it also checks that
            // the image box and the Puzzle text sit inside the same genre tile.
            Assert.Matches("MainGenreListItemView #MainView.GenreList\\d,00 size=36x15\n            Layout\n              ImageBox image=http://apps-cdn.example/store/genre/PUZZLE.svg\n              Layout\n                TextBox \"Puzzle\"", screen);
            Assert.Contains("MainDeeplinkListItemView #MainView.DeepLinkList,00 \"The Big Trip\"", screen);
        }

        /// <summary>
        /// The first run fills the storage folder from the server. The second, offline, still shows
        /// Space Racer from that storage. The third sets db/smarthub/reset/apps to 0, and the row
        /// is gone.
        /// </summary>
        [Fact]
        public void Start_NextStartShowsTheCachedRows_SmartHubResetClearsThem()
        {
            string storage = NewStorage();
            Store(Settle, storage: storage);
            string cached = Screens(Store(Settle + "dump\n", settings: NoServer(), storage: storage)).Last();
            Assert.Contains("\"Space Racer\"", cached);

            string reset = Screens(Store(Settle + "dump\n", settings: NoServer(new Dictionary<string, object> { ["db/smarthub/reset/apps"] = 0 }), storage: storage)).Last();
            Assert.DoesNotContain("\"Space Racer\"", reset);

            // a language change clears the server data kept, a country change all that is kept
            foreach (var change in new[] { ("db/menu_widget/language", "de"), ("db/comss/countrycode", "GB") })
            {
                // Refills the storage online before each change, otherwise the row cleared by the
                // previous iteration would make the next assertion pass without the change doing
                // anything.
                Store(Settle, storage: storage);
                string changed = Screens(Store(Settle + "dump\n", settings: NoServer(new Dictionary<string, object> { [change.Item1] = change.Item2 }), storage: storage)).Last();
                Assert.DoesNotContain("\"Space Racer\"", changed);
            }
        }

        [Fact]
        public void Start_RetailModeShowsOnlyTheDownloadedApps()
        {
            // Retail mode with the disclaimer setting at 0 leaves only the Downloaded row, so no
            // server app title may appear.
            string screen = Screens(Store(Settle + "dump\n", settings: new Dictionary<string, object> { ["system_settings/RetailMode"] = 1, ["db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"] = 0 })).Last();
            Assert.Contains("MainView.DownloadList,00", screen);
            Assert.DoesNotContain("Space Racer", screen);
        }

        [Fact]
        public void LaunchRequest_SubMenuOpensItsPage()
        {
            // Each Sub_Menu value opens its own page: detail, setting, group with a category_id,
            // insufficient with a widget_id, and smartHubInfo.
            Assert.Contains("TextBox #AppTitle \"Puzzle Town\"", Store(Settle + "dump\n", "--extra Sub_Menu=detail --extra widget_id=3202203026841"));
            Assert.Contains("Header #SettingHeader \"Settings\"", Store(Settle + "dump\n", "--extra Sub_Menu=setting"));
            string group = Store(Settle + "dump\n", "--extra Sub_Menu=group --extra category_id=GAME");
            Assert.Contains("Header #GroupHeader \"Games\"", group);
            Assert.Contains("GridAppItemView #MainGroupView.GridList,00 \"Space Racer\"", group);
            Assert.Contains("title=\"Insufficient storage space.\"", Store(Settle + "dump\n", "--extra Sub_Menu=insufficient --extra widget_id=111299001912"));
            Assert.Contains("[4] country : US", Store(Settle + "dump\n", "--extra Sub_Menu=smartHubInfo"));
        }

        [Fact]
        public void LaunchRequest_PreviewAppLaunchesAnInstalledAppElseOpensItsDetail()
        {
            // The payload is single-quoted JSON; app 111299001912 is in the default installed
            // list, so it launches, while 3202203026841 is not and opens its detail instead.
            Assert.Contains("launch 111299001912", Store(Settle, "--extra PayLoad={'values':{'PreviewAppId':'111299001912'}}"));
            string other = Store(Settle + "dump\n", "--extra PayLoad={'values':{'PreviewAppId':'3202203026841'}}");
            Assert.DoesNotContain("launch 3202203026841", other);
            Assert.Contains("TextBox #AppTitle \"Puzzle Town\"", other);
            // A payload that is not JSON opens the Store as a plain launch.
            Assert.Contains("MainView.PromotedAppsList,00", Screens(Store(Settle + "dump\n", "--extra PayLoad=notjson")).Last());
        }

        [Fact]
        public void LaunchRequest_BackHidesToBackground_ReopenInBrazilWithTheLockOnAsksThePin()
        {
            var brazil = new Dictionary<string, object> { ["db/comss/countrycode"] = "BR", ["db/appstore/brazil_lock_status"] = "1" };
            // Back on the group page hides the window instead of exiting. The appcontrol line then
            // relaunches from home, and because the Brazil lock is on, the PIN popup is shown
            // before Apps.
            var screens = Screens(Store(Settle + "key XF86Back\nwait 300\ndump\nappcontrol --extra launcherType=home\n" + Settle + "dump\n",
                "--extra Sub_Menu=group --extra category_id=GAME", brazil));
            Assert.Contains("(window hidden)", screens[0]);
            Assert.Contains("PopupBottom #PinPopupView title=\"Lock\" \"To open Apps, enter your PIN.\"", screens[1]);
        }

        [Fact]
        public void OpenItem_AnAppNotInstalledOpensItsDetail()
        {
            // Opens the first app tile's detail (dump 0) and presses Return to install it. After
            // Settle and Back, dump 1 shows the home page, where the installed app heads the
            // Downloaded row.
            var screens = Screens(Store(Settle + "key Down until #MainView.AppList\nkey Return\n" + Settle + "dump\nkey Return\n" + Settle + "key XF86Back\n" + Settle + "dump\n", settings: SignedIn));
            Assert.Contains("TextBox #AppTitle \"Space Racer\"", screens[0]);
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Install\"", screens[0]);
            // Installed there, it heads the Downloaded row.
            Assert.Contains("MainDownloadListItemView #MainView.DownloadList,00 size=18x18 image=/opt/share/webappservice/apps_icon/all/3202104023432/icon.png", screens[1]);
            // An app removed outside the Store after the app sync leaves the row.
            string removed = Screens(Store(Settle + "set db/was/apps [{\"app_id\": \"3201608010191\", \"title\": \"TuneIn Radio\"}]\nset memory/was/app_uninstall 111299001912\nwait 500\ndump\n",
                settings: new Dictionary<string, object> { ["memory/was/appsync_status"] = 4 })).Last();
            Assert.Contains("DownloadList,00", removed);
            Assert.DoesNotContain("apps_icon/all/111299001912", removed);
        }

        [Fact]
        public void GroupPage_CategoryTileOpensItsGrid_ATileOpensItsDetail()
        {
            // Opens the first category tile's grid (dump 0). Right and Return then open the detail
            // of the grid's second tile (dump 1).
            var screens = Screens(Store(Settle + "key Down until #MainView.CategoryList\nkey Return\n" + Settle + "dump\nkey Right\nkey Return\n" + Settle + "dump\n"));
            Assert.Contains("Header #GroupHeader \"Games\"", screens[0]);
            Assert.Contains("GridAppItemView #MainGroupView.GridList,02 \"Chess Master\"", screens[0]);
            Assert.Contains("TextBox #AppTitle \"Puzzle Town\"", screens[1]);
        }

        [Fact]
        public void Banner_ClickOpensTheGroupOfItsCampaign()
        {
            // Up from the first row reaches the banner; its campaign opens as a group page.
            string screen = Screens(Store(Settle + "key Up\nkey Return\n" + Settle + "dump\n")).Last();
            Assert.Contains("Header #GroupHeader \"Editor's Choice\"", screen);
            Assert.Contains("GridAppItemView #MainGroupView.GridList,00 \"Space Racer\"", screen);
        }

        [Fact]
        public void Header_SignInOpensTheAccountPanel_SettingsOpensTheSettingsPage()
        {
            // The first header button, reached with two Ups, launches the account panel with op
            // and caller arguments; no dump is needed.
            Assert.Contains("launch com.quavilor.tv.account op=show_account_view caller=com.quavilor.tv.store", Store(Settle + "key Up\nkey Up\nkey Return\n"));
            string settings = Screens(Store(Settle + "key Up\nkey Up\nkey Right\nkey Right\nkey Return\n" + Settle + "dump\n")).Last();
            Assert.Contains("SettingListItemView #SettingView.SettingList,00", settings);
        }

        [Fact]
        public void Keys_BackAsksToExit_ExitEndsTheApp()
        {
            // Back shows the Exit box, and Return confirms it, so the app ends before the second
            // dump and only one screen exists.
            string output = Store(Settle + "key XF86Back\nwait 300\ndump\nkey Return\nwait 300\ndump\n");
            var screens = Screens(output);
            Assert.Single(screens);
            Assert.Contains("title=\"Exit\" \"Do you want to exit Apps?\"", screens[0]);
            // from a tile: the OK press that closes the box ends there
            output = Store(Settle + "key Down\nkey XF86Back\nwait 300\nkey Right\nkey Return\nwait 300\ndump\nkey XF86Back\nwait 300\nkey Return\nwait 300\n");
            Assert.DoesNotContain("SAFMessageBox", Screens(output)[0]);
            Assert.DoesNotContain("launch 111299001912", output);
        }

        [Fact]
        public void Keys_DigitsTypedQuicklyOpenTheHiddenVersionBox_SlowlyNot()
        {
            // Digits 1 2 3 2 1 pressed back to back open the version box; with a 2000 ms pause
            // after the first two digits, the sequence must not count.
            Assert.Contains("Apps: 7.23.12111", Store(Settle + "key 1\nkey 2\nkey 3\nkey 2\nkey 1\nwait 300\ndump\n"));
            Assert.DoesNotContain("#SAFMessageBox", Store(Settle + "key 1\nkey 2\nwait 2000\nkey 3\nkey 2\nkey 1\nwait 300\ndump\n"));
        }

        [Fact]
        public void Bixby_OpenSettingsStateAndCloseSettings()
        {
            // OpenSettings is answered with SUCCESS and opens Settings (dump 0). The state request
            // reports the last action, and CloseSettings returns to the Apps header (dump 1).
            string output = Store(Settle + "bixby tvSettings.OpenSettings\n" + Settle + "dump\nbixby state\nbixby tvSettings.CloseSettings\n" + Settle + "dump\n");
            var screens = Screens(output);
            Assert.Contains("bixby-reply tvSettings.OpenSettings [{\"result_code\":\"SUCCESS\"}]", output);
            Assert.Contains("Header #SettingHeader \"Settings\"", screens[0]);
            Assert.Contains("bixby-state Action OpenSettings.", output);
            Assert.Contains("Header #MainHeader \"Apps\"", screens[1]);
        }

        [Fact]
        public void LifeCycle_TvMenuLockedWhileInFront()
        {
            string output = Store(Settle);
            // The disable line carries the app id and the menu items it blocks. EndsWith after
            // Trim requires the enable line to be the last output of the run.
            Assert.Contains("menu-disable com.quavilor.tv.store picturesize,3d,pip", output);
            Assert.EndsWith("menu-enable com.quavilor.tv.store", output.Trim());
        }

        [Fact]
        public void Install_SignedOutAsksToSignIn_OkOpensTheAccountPanel_AfterSignInTheInstallGoesOn()
        {
            // Opens the detail while signed out. The first Return (Install) asks to sign in, and
            // the second (OK) launches the account panel. Setting memory/sso/login_status to 1
            // then lets the install finish, and the button reads Open in dump 1.
            string output = Store(Settle + "key Return\nwait 300\ndump\nkey Return\nwait 300\nset memory/sso/login_status 1\n" + Settle + "dump\n", "--extra Sub_Menu=detail --extra widget_id=3202203026841");
            Assert.Contains("title=\"Sign In\"", Screens(output)[0]);
            Assert.Contains("launch com.quavilor.tv.account op=show_account_view", output);
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Open\"", Screens(output)[1]);
        }

        [Fact]
        public void Server_GroupPagesArePagedAndSortedNewestFirst()
        {
            Servers.ServerHost.Start();
            using var http = new System.Net.Http.HttpClient();
            // The server is asked directly for page 2 of the NEW category with 4 per page. 28 apps
            // at 4 per page give 7 pages, and page 2 holds the fifth to eighth newest titles.
            var page2 = Newtonsoft.Json.Linq.JObject.Parse(http.GetStringAsync(Servers.ServerHost.BackEnd + "store/marketplace/v2/categories/NEW/apps?page=2&perpage=4").Result);
            var apps = page2["rsp"]["apps"][0];
            Assert.Equal(7, (int)apps["lastPage"]);
            Assert.Equal(28, (int)apps["total"]);
            Assert.Equal(new[] { "Chess Master", "FitNow", "Kids Cartoons", "TuneIn Radio" }, apps["items"].Select(i => (string)i["title"]));
        }

        [Fact]
        public void LaunchRequest_SearchTakesTheKeywordIntoTheSearchField()
        {
            string screen = Screens(Store(Settle + "dump\n", "--extra Sub_Menu=search --extra keyword=news")).Last();
            Assert.Contains("InputFieldWide #InputFieldW input=\"news\"", screen);
        }

        [Fact]
        public void GroupPage_MovingDownLoadsTheNextPagesOf99()
        {
            // 95 Downs per step: the first dump shows one page of 99 tiles. After 95 Downs a
            // second page is loaded, giving 198 tiles, and after 190 the grid reaches index 0277.
            // Focus is expected at index 0190, matching the 2 × 95 presses.
            string down = string.Concat(Enumerable.Repeat("key Down\n", 95));
            var screens = Screens(Store(Settle + "dump\n" + down + Settle + "dump\n" + down + Settle + "dump\n", "--extra Sub_Menu=group --extra category_id=ALLAPPS"));
            Assert.Equal(99, screens[0].Split('\n').Count(l => l.Contains("GridAppItemView")));
            Assert.Equal(198, screens[1].Split('\n').Count(l => l.Contains("GridAppItemView")));
            Assert.Contains("GridAppItemView #MainGroupView.GridList,0277 \"App 250\"", screens[2]);
            Assert.Contains("GridList,0190 \"App 163\"", Focused(screens[2]));
        }

        [Fact]
        public void Keys_TheWheelMovesBetweenRows()
        {
            // The product.is_game_screen_monitor feature makes Left and Right from the
            // detent_key_device move between rows: Right goes to the Downloaded row, and Left
            // comes back to index 05 of the app row.
            var wheel = new Dictionary<string, object> { ["com.quavilor/featureconf/product.is_game_screen_monitor"] = true };
            var screens = Screens(Store(Settle + "key Down until #MainView.AppList\ndump\nkey Right detent_key_device\ndump\nkey Left detent_key_device\ndump\n", settings: wheel));
            Assert.Matches("#MainView.AppList\\d,00", Focused(screens[0]));
            Assert.Contains("#MainView.DownloadList,00", Focused(screens[1]));
            Assert.Matches("#MainView.AppList\\d,05", Focused(screens[2]));
        }

        [Fact]
        public void Header_CloseAndPreviousOnTouchModelsAskToExit()
        {
            // Product type 4 with both touch settings on adds Close and Previous buttons to the
            // header.
            var touch = new Dictionary<string, object>
            {
                ["com.quavilor/featureconf/product.product_type"] = 4,
                ["com.quavilor/featureconf/lfd_touch_support"] = true,
                ["db/menu/system/touch_control/touch_enable"] = true,
            };
            // Dump 0 has Close focused, and Return opens the Exit box (dump 1). Right and Return
            // leave the box. Dump 2 has Previous focused, and its Return gives the Exit box again
            // (dump 3).
            var screens = Screens(Store(Settle + "key Up\nkey Right\nkey Right\ndump\nkey Return\nwait 300\ndump\nkey Right\nkey Return\nwait 300\n"
                + "key Up\nkey Right\nkey Right\nkey Right\ndump\nkey Return\nwait 300\ndump\n", settings: touch));
            Assert.StartsWith("ButtonBasicIcon #MainView.Close", Focused(screens[0]));
            Assert.Contains("title=\"Exit\" \"Do you want to exit Apps?\"", screens[1]);
            Assert.StartsWith("ButtonBasicIcon #MainView.Previous", Focused(screens[2]));
            Assert.Contains("title=\"Exit\" \"Do you want to exit Apps?\"", screens[3]);
        }

        [Fact]
        public void LifeCycle_FocusSavedWhenAnotherAppComesInFront_GivenBackWhenTheStoreDoes()
        {
            // Dump 0 has index 01 of an app row focused. Another fullscreen app id clears the
            // focus (dump 1), and the Store's own id brings the same tile back (dump 2).
            var screens = Screens(Store(Settle + "key Down until #MainView.AppList\nkey Right\ndump\nset memory/appfw/current_fullscreen_appid org.tizen.browser\nwait 300\ndump\n"
                + "set memory/appfw/current_fullscreen_appid CommonStore\nwait 300\ndump\n"));
            Assert.Matches("MainView.AppList\\d,01", Focused(screens[0]));
            Assert.Null(Focused(screens[1]));
            Assert.Equal(Focused(screens[0]), Focused(screens[2]));
            // the row keeps the item the focus moved to (its ItemSelected), not its first item
            screens = Screens(Store(Settle + "key Right\ndump\nset memory/appfw/current_fullscreen_appid org.tizen.browser\nwait 300\n"
                + "set memory/appfw/current_fullscreen_appid CommonStore\nwait 300\ndump\n"));
            Assert.Contains("MainView.PromotedAppsList,01", Focused(screens[0]));
            Assert.Equal(Focused(screens[0]), Focused(screens[1]));
        }

        [Fact]
        public void Bixby_SearchAppAndLauncherOpenClose_OnlyWithoutTheAppsTab()
        {
            // With db/appstore/is_appstab_support false, SearchApp fills the search field and Open
            // reaches Settings. Close ends the visible app, so the third dump never gives a screen
            // and the count is 2.
            var noTab = new Dictionary<string, object> { ["db/appstore/is_appstab_support"] = false };
            string output = Store(Settle + "bixby tvApps.SearchApp name=news\n" + Settle + "dump\nbixby tvLauncher.Open item=settings\n" + Settle + "dump\nbixby tvLauncher.Close\nwait 300\ndump\n", settings: noTab);
            var screens = Screens(output);
            Assert.Contains("InputFieldWide #InputFieldW input=\"news\"", screens[0]);
            Assert.Contains("Header #SettingHeader \"Settings\"", screens[1]);
            Assert.Equal(2, screens.Count);
            Assert.Contains("bixby-reply tvLauncher.Close [{\"result_code\":\"SUCCESS\"}]", output);

            // Default settings keep the Apps tab, so SearchApp gets no reply and no search field.
            string withTab = Store(Settle + "bixby tvApps.SearchApp name=news\n" + Settle + "dump\n");
            Assert.DoesNotContain("bixby-reply tvApps.SearchApp", withTab);
            Assert.DoesNotContain("InputFieldW", withTab);
        }

        [Fact]
        public void OpenItem_ADeepLinkRowItemLaunchesWithItsContentId()
        {
            // The focused deep-link item launches its app with Operation=DeepLink and the item's
            // content id as PayLoad.
            string output = Store(Settle + "key Down until #MainView.DeepLinkList\ndump\nkey Return\nwait 2000\n");
            Assert.Contains("MainView.DeepLinkList,00 \"The Big Trip\"", Focused(Screens(output)[0]));
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.store Operation=DeepLink PayLoad=movie-1001", output);
        }

        /// <summary>
        /// A property, so each use builds a new dictionary; a test that adds keys to it does not
        /// change SignedIn for other tests.
        /// </summary>
        internal static Dictionary<string, object> SignedIn => new Dictionary<string, object> { ["memory/sso/login_status"] = 1 };

        [Fact]
        public void Detail_ShowsTheAppFromTheServer()
        {
            // Dump 0 is the detail page. Down and Return open More Information with the in-app
            // item prices (dump 1). Back, two Downs and Right then reach the second related app,
            // whose detail has no languages or price (dump 2).
            var screens = Screens(Store(Settle + "dump\nkey Down\nkey Return\nwait 300\ndump\nkey XF86Back\nwait 300\nkey Down\nkey Down\nkey Right\nkey Return\n" + Settle + "dump\n",
                "--extra Sub_Menu=detail --extra widget_id=3202203026841"));
            string screen = screens[0];
            Assert.Contains("ImageTileBasic #BigThumbnailView size=19x19 image=http://apps-cdn.example/store/icon/3202203026841.png", screen);
            Assert.Contains("TextBox #RateBox \"Rated: 7+\"", screen);
            Assert.Contains("Developer: Brainy Games", screen);
            Assert.Contains("TextBox #PrivilegeView \"Check the app permissions under More before you install this app.\"", screen);
            Assert.Contains("TextBox #VersionView \"Latest version: 1.4.2", screen);
            Assert.Contains("DetailView.ScreenList,00", screen);
            Assert.Contains("DetailView.ReleatedList,01 size=28x28 image=http://apps-cdn.example/store/icon/3202201025678.png", screen);
            // languages and in-app items from the server's data, for the apps that have them
            Assert.Contains("TextBox #LanguageView \"Languages: English, Korean, Spanish\"", screen);
            Assert.Contains("TextBox #PriceBox \"|  Price: In app purchases", screen);
            Assert.Contains("Hint pack: USD 0.99\nAll towns: USD 4.99", screens[1]);
            Assert.Contains("TextBox #AppTitle \"Chess Master\"", screens[2]);
            Assert.Contains("TextBox #LanguageView \"Languages: \"", screens[2]);
            Assert.DoesNotContain("PriceBox", screens[2]);
        }

        [Fact]
        public void Detail_InstallShowsCancelWhileInstallingThenOpen()
        {
            // The dump 50 ms after Install catches the install in progress, when the button reads
            // Cancel; after Settle it reads Open.
            var screens = Screens(Store(Settle + "key Return\nwait 50\ndump\n" + Settle + "dump\n", "--extra Sub_Menu=detail --extra widget_id=3202203026841", SignedIn));
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Cancel\"", screens[0]);
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Open\"", screens[1]);

            // Cancel while it installs: it stays uninstalled.
            var slow = SignedIn;
            // With install_time 3000, Cancel pressed 50 ms into the install stops it, and after a
            // further 4000 ms, more than the install time, the button still reads Install.
            slow["db/was/install_time"] = 3000;
            screens = Screens(Store(Settle + "key Return\nwait 50\nkey Return\nwait 300\ndump\nwait 4000\ndump\n", "--extra Sub_Menu=detail --extra widget_id=3202203026841", slow));
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Install\"", screens[0]);
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Install\"", screens[1]);
        }

        [Fact]
        public void Detail_OpenLaunchesTheInstalledAppThroughTheAppLaunchPlugin()
        {
            string output = Store(Settle + "key Return\nwait 2000\n", "--extra Sub_Menu=detail --extra widget_id=111299001912");
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.store Operation=default", output);
        }

        [Fact]
        public void Detail_UpdateAddToHomeAndRate()
        {
            // once on Home (the launcher list), Add to Home reads "Added to Home"; the rating popup opens again on the user's rating
            const string onHome = "set db/eden/launcher/list {\"app_layer\":{\"list\":[{\"id\":\"3201608010191\"}]}}\n";
            // The update is started on the first button, with Cancel focused 50 ms in (dump 1) and
            // the Update button gone after Settle (dump 2). Add to Home then launches home, and
            // onHome puts the app on the launcher list. Rating then sends a PUT of the grade.
            // Reopening the rating popup focuses 4 stars (dump 3) and the button reads Added to
            // Home.
            string output = Store(Settle + "dump\nkey Right\nkey Return\nwait 50\ndump\n" + Settle + "dump\nkey Right\nkey Return\n" + onHome + "key Right\nkey Return\nwait 300\nkey Left\nkey Return\n"
                + Settle + "key Return\nwait 300\ndump\nkey XF86Back\nwait 300\n", "--extra Sub_Menu=detail --extra widget_id=3201608010191", SignedIn);
            var screens = Screens(output);
            Assert.Contains("ButtonBasicText #DetailView.UpdateButton \"Update\"", screens[0]);
            Assert.Contains("speak Update\n", output);
            Assert.Contains("speak Add to Home\n", output);
            Assert.Contains("speak Rate\n", output);
            Assert.StartsWith("ButtonBasicText #DetailView.InstallButton \"Cancel\"", Focused(screens[1]));
            Assert.DoesNotContain("UpdateButton", screens[2]);
            Assert.Contains("launch com.quavilor.tv.home --root=/usr/apps/com.quavilor.tv.home/ type=web_app appId=3201608010191 title=TuneIn Radio", output);
            // Reads the server's request list under a lock on the list itself, so it is not walked
            // while another thread holding the same lock adds to it.
            lock (Servers.ServerHost.Requests)
            {
                Assert.Contains(Servers.ServerHost.Requests, r => r.StartsWith("PUT /store/marketplace/v2/3201608010191/gradepoint"));
            }
            Assert.Contains("ButtonBasicText #DetailView.AddToHomeButton \"Added to Home\"", screens[3]);
            Assert.StartsWith("ButtonBasicText \"4 stars\"", Focused(screens[3]));
            using var http = new System.Net.Http.HttpClient();
            // Fetches the detail from the server again to check that the user rating sent by the
            // PUT was kept as 4.
            var detail = Newtonsoft.Json.Linq.JObject.Parse(http.GetStringAsync(Servers.ServerHost.BackEnd + "store/marketplace/v2/detail/3201608010191").Result);
            Assert.Equal("4", (string)detail["rsp"]["apps"][0]["userRating"]);
        }

        [Fact]
        public void Detail_ScreenshotOpensThePhotoPlayer_RelatedAppOpensItsDetail()
        {
            const string page = "--extra Sub_Menu=detail --extra widget_id=3202203026841";
            // Two Downs reach the first screenshot, and Return launches the photo player with a
            // play list starting at index 0.
            Assert.Contains("launch org.tizen.photo-player-tv __K_RELOCATE_BELOW=com.quavilor.tv.store play_list_data={\"app_id\":\"com.quavilor.tv.store\",\"play_index\":0",
                Store(Settle + "key Down\nkey Down\nkey Return\nwait 300\n", page));
            string related = Screens(Store(Settle + "key Down\nkey Down\nkey Down\nkey Right\nkey Return\n" + Settle + "dump\n", page)).Last();
            Assert.Contains("TextBox #AppTitle \"Chess Master\"", related);
            string more = Screens(Store(Settle + "key Down\nkey Return\nwait 300\ndump\n", page)).Last();
            Assert.Contains("PopupBottom #DetailMorePopupView title=\"More Information\"", more);
        }

        [Fact]
        public void Detail_OpenAnAppThatNeedsUninstallingShowsAMessageBoxInsteadOfLaunching()
        {
            var apps = Newtonsoft.Json.Linq.JArray.Parse("[{'app_id':'111299001912','title':'VideoBox','app_category':'VIDEO','is_removable':1,'is_need_uninstall':1}]");
            // An installed app marked is_need_uninstall shows the Error box when opened, and no
            // launch line may appear.
            string output = Store(Settle + "key Return\nwait 1000\ndump\n", "--extra Sub_Menu=detail --extra widget_id=111299001912", new Dictionary<string, object> { ["db/was/apps"] = apps });
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Error\" \"This app is not supported on your device.\"", output);
            Assert.DoesNotContain("launch 111299001912", output);
        }

        [Fact]
        public void Detail_HotelModeOffersNoAddToHome()
        {
            // The hotel launch request with hotel factory mode on opens the first app's detail
            // without an Add to Home button.
            string screen = Screens(Store(Settle + "key Down until #MainView.AppList\nkey Return\n" + Settle + "dump\n", "--extra Sub_Menu=hotel",
                new Dictionary<string, object> { ["memory/ephotel/hotelmenu/hotelfactorymode"] = 1 })).Last();
            Assert.Contains("TextBox #AppTitle \"Space Racer\"", screen);
            Assert.DoesNotContain("AddToHomeButton", screen);
        }

        /// <summary>
        /// Header route to Settings from the home page: two Ups reach the header, and two Rights
        /// its Settings button.
        /// </summary>
        internal const string OpenSettings = "key Up\nkey Up\nkey Right\nkey Right\nkey Return\n";

        /// <summary>Settings page: OK on the first app opens its options; `down` steps to the option.</summary>
        internal static string Option(int down) => "key Down\nkey Return\nwait 500\n" + string.Concat(Enumerable.Repeat("key Down\n", down)) + "key Return\nwait 500\n";

        [Fact]
        public void Settings_OptionsOfAnApp_DeleteLockAddToHomeMove()
        {
            // Left moves to the confirming button, and Return on it deletes the app, so its icon
            // leaves the page.
            string deleted = Store(Settle + OpenSettings + Settle + Option(0) + "dump\nkey Left\nkey Return\nwait 300\ndump\n");
            var screens = Screens(deleted);
            Assert.Contains("title=\"Delete\" \"Do you want to delete TuneIn Radio?\"", screens[0]);
            Assert.Contains("PopupToast \"Deleted successfully.\"", screens[1]);
            Assert.DoesNotContain("apps_icon/all/3201608010191", screens[1]);

            var parental = new Dictionary<string, object> { ["db/menu/security/parental-lock"] = true };
            // With parental lock on, Lock asks for a PIN, entered as four 0 keys. The app then
            // shows the lock icon beside the update icon, and focus lands on the option now named
            // Unlock; Up moves it to Add to Home.
            var locked = Screens(Store(Settle + OpenSettings + Settle + Option(2) + "dump\nkey 0\nkey 0\nkey 0\nkey 0\nwait 300\ndump\nkey Up\nwait 300\ndump\n", settings: parental));
            Assert.Contains("#SAFPinPopup", locked[0]);
            Assert.Contains("icons=i_icon_thumbnailinfo_update,i_icon_thumbnailinfo_lock", locked[1]);
            Assert.Equal("TextTileSingleLine \"Unlock\" *", Focused(locked[1]));
            Assert.Equal("TextTileSingleLine \"Add to Home\" *", Focused(locked[2]));
            // Cancel on the message box gives the focus back to the option
            Assert.Contains("TextTileSingleLine \"Delete\"", Focused(Screens(Store(Settle + OpenSettings + Settle + Option(0) + "key Return\nwait 300\ndump\n"))[0]));

            // Delete of a locked app: the PIN, then the Delete box
            parental["db/was/apps"] = Newtonsoft.Json.Linq.JArray.Parse("[{'app_id':'3201608010191','title':'TuneIn Radio','is_removable':1,'is_lock':1}]");
            // A locked app asks for the PIN before Delete, and only after it shows the
            // confirmation.
            string lockedDelete = Screens(Store(Settle + OpenSettings + Settle + Option(0) + "key 0\nkey 0\nkey 0\nkey 0\nwait 300\ndump\n", settings: parental)).Last();
            Assert.Contains("title=\"Delete\" \"Do you want to delete TuneIn Radio?\"", lockedDelete);

            Assert.Contains("launch com.quavilor.tv.home --root=/usr/apps/com.quavilor.tv.home/ type=web_app appId=3201608010191", Store(Settle + OpenSettings + Settle + Option(1)));
            var onHome = new Dictionary<string, object> { ["db/eden/launcher/list"] = Newtonsoft.Json.Linq.JObject.Parse("{'app_layer':{'list':[{'id':'3201608010191'}]}}") };
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Add to Home\" \"This app is already on the Home Screen.\"", Store(Settle + OpenSettings + Settle + Option(1) + "dump\n", settings: onHome));

            // The regex allows one or more spaces before complete, so the spoken text may have
            // several spaces there.
            Assert.Matches("speak TuneIn Radio Reinstall +complete\\.", Store(Settle + OpenSettings + Settle + Option(4) + "wait 1000\n", settings: SignedIn));

            // Move with one Right shifts the first app one place, so after Back VideoBox heads the
            // Downloaded row.
            string moved = Screens(Store(Settle + OpenSettings + Settle + Option(3) + "key Right\nkey Return\nwait 300\nkey XF86Back\n" + Settle + "dump\n")).Last();
            Assert.Contains("DownloadList,00 size=18x18 image=/opt/share/webappservice/apps_icon/all/111299001912", moved);
        }
    }
}
