/*
 * Drives the Apps tab of the stubs/Home program through text scripts and checks the screen dumps
 * and the printed launch, reply and kpi lines. Each test builds a script of set, key, wait,
 * message and dump commands, optionally seeds settings, and runs it through AppRunner's Run.
 * Screens splits the output so that index n holds the nth dump. ServerHost is started once for the
 * class and its request log is read back by one test. StartupHook is loaded into the Home process
 * by one test so the two-hour refresh timer can be read and fired on demand.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>The Apps-tab widget (003) over AppsCommon (002), run by the home program's stand-in (stubs/Home).</summary>
    public class AppsTabTests
    {
        /// <summary>
        /// Runs once before any test in the class, so every Home run finds the server host already
        /// listening.
        /// </summary>
        static AppsTabTests()
        {
            Servers.ServerHost.Start();
        }

        /// <summary>
        /// Shorthand for the common run: the same program and entry name, with only the script and
        /// the optional seeded settings changing between tests.
        /// </summary>
        private static string Home(string input, Dictionary<string, object> settings = null)
            => Run("stubs/Home", "Home", input, settings: settings);

        /// <summary>Switches to the Apps tab and lets its data arrive from the server replacement.</summary>
        private const string AppsTab = "set memory/eden/current_tab d/apps.tab\nwait 3000\nwait 3000\n";
        /// <summary>
        /// Five Down presses move the focus from the tab title to the fifth row. In the default
        /// order that row is Downloaded Apps, after Recommended, Provided by…, Popular This Week
        /// and New Apps.
        /// </summary>
        private const string ToDownloaded = "key Down\nkey Down\nkey Down\nkey Down\nkey Down\n";

        /// <summary>
        /// Cuts out one row of a dump: it starts at "View #" plus the id and stops at the next line
        /// indented by two spaces and starting with T, which is the next row's TextBox title. An
        /// unknown id makes IndexOf return -1, and Substring then throws.
        /// </summary>
        private static string Row(string screen, string id) => screen.Substring(screen.IndexOf("View #" + id)).Split("\n  T")[0];

        /// <summary>
        /// Takes every row title line and keeps the text between its first pair of quotes, so `
        /// TextBox #row "Genres"` gives Genres. The result follows the dump's top-to-bottom order,
        /// so Assert.Equal also checks the row order.
        /// </summary>
        private static IEnumerable<string> RowTitles(string screen) => screen.Split('\n').Where(l => l.StartsWith("  TextBox #row")).Select(l => l.Split('"')[1]);

        /// <summary>
        /// Turns (key, value) pairs into the settings map; a repeated key makes ToDictionary throw
        /// ArgumentException.
        /// </summary>
        private static Dictionary<string, object> Set(params (string Key, object Value)[] values) => values.ToDictionary(v => v.Key, v => v.Value);

        [Fact]
        public void HomeData_RowsFromTheServer_EditorsChoiceUntil20_RetailOnlyDownloaded()
        {
            // With no seeded settings, the rows come entirely from the server host's default data.
            string screen = Screens(Home(AppsTab + "dump\n"))[0];
            string[] rows = { "Recommended", "Provided by Quavilor", "Popular This Week", "New Apps", "Downloaded Apps", "Categories", "Genres", "Continue Watching", "Editor's Choice", "Settings" };
            Assert.Equal(rows, RowTitles(screen));
            // The Editor's Choice row is capped by counting its FluxView lines: exactly 20 tiles.
            Assert.Equal(20, Row(screen, "EDITORSCHOICE-0").Split('\n').Count(l => l.Contains("FluxView")));
            // This id is an installed app (other tests launch it from the Downloaded row), so it
            // must be filtered out of Editor's Choice.
            Assert.DoesNotContain("111299001912", Row(screen, "EDITORSCHOICE-0"));
            // Confirms the row was filled from the dynamic EDITORSCHOICE endpoint; the query
            // string is left open.
            Assert.Contains("GET /apps/marketplace/v2/dynamic/EDITORSCHOICE/apps?", string.Join("\n", Servers.ServerHost.Requests));

            // The nine best-rated apps installed: page 1 leaves 19 to show, page 2 fills the row.
            string nine = string.Join(", ", new[] { "3202104023432", "111299001912", "3202201025678", "3202203026841", "3201807016597", "3201608010191", "3201710015037", "3201909019271", "3202012022345" }
                .Select(id => "{\"app_id\": \"" + id + "\", \"title\": \"" + id + "\"}"));
            // JRaw stores the JSON array as written, so nine installed apps are seeded whose
            // titles equal their ids.
            screen = Screens(Home(AppsTab + "dump\n", Set(("db/was/apps", new Newtonsoft.Json.Linq.JRaw("[" + nine + "]")))))[0];
            Assert.Equal(20, Row(screen, "EDITORSCHOICE-0").Split('\n').Count(l => l.Contains("FluxView")));
            // Any title shown here that is not one of the nine ids came from the server. "App 1"
            // is expected to appear while the count still reaches 20.
            Assert.Contains("ImageTileBottom #AppsTab_AppContent_ImageTile \"App 1\"", Row(screen, "EDITORSCHOICE-0"));

            // Demo store mode together with an unagreed disclaimer cuts the tab down to two rows.
            screen = Screens(Home(AppsTab + "dump\n", Set(("system_settings/StoreDemomode", 1), ("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", 0))))[0];
            Assert.Equal(new[] { "Downloaded App", "Settings" }, RowTitles(screen));
        }

        [Fact]
        public void Start_RefreshesTheHomeDataWhenTwoHoursHavePassed()
        {
            // Retail mode without the terms shows only the Downloaded row once the data is fetched again; a resume
            // before the timer has fired keeps the rows. `test/apps_tab_hours_passed` is StartupHook's (below).
            string retail = "set system_settings/StoreDemomode 1\nset db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree 0\nkey XF86Home\nkey XF86Home\nwait 3000\ndump\n";
            // Passing this assembly's path as the startup hook makes StartupHook.Initialize run
            // inside the Home process. The script resumes once in retail mode, then sets the hook
            // key and resumes again.
            string output = Run("stubs/Home", "Home", AppsTab + retail + "set test/apps_tab_hours_passed 2\n" + retail, startupHook: typeof(StartupHook).Assembly.Location);
            var screens = Screens(output);
            // 7200000 ms is 2 h × 3600 s × 1000 ms, printed by the hook from the live timer.
            Assert.Contains("refresh timer 7200000 ms", output);
            // The first resume comes before the timer fires, so the full rows from the first load
            // survive even in retail mode.
            Assert.Contains("TextBox #row \"Editor's Choice\"", screens[0]);
            // After the hook forces the timer, the refetched data obeys retail mode, leaving
            // Downloaded Apps and Settings.
            Assert.Equal(new[] { "Downloaded Apps", "Settings" }, RowTitles(screens[1]));
        }

        [Fact]
        public void ServerError_RetriesTheHomeDataAfter30Seconds()
        {
            // Port 1 on the loopback address refuses the connection, so the first home-data
            // request fails.
            var closed = Set(("rtc/db/comss/gpmurl/store", "http://127.0.0.1:1"));
            // The first dump is taken while the server is unreachable; the store URL is then
            // pointed back at the working server. The 32 s pause outlasts the 30 s retry before
            // the second dump.
            var screens = Screens(Run("stubs/Home", "Home", AppsTab + "dump\nset rtc/db/comss/gpmurl/store http://127.0.0.1:18080\n", settings: closed,
                afterPause: "wait 3000\nwait 3000\ndump\n", pauseMs: 32000));
            // A failed fetch leaves the tab with no rows at all rather than partial ones.
            Assert.DoesNotContain("TextBox #row", screens[0]);
            Assert.Contains("TextBox #row \"Editor's Choice\"", screens[1]);
        }

        [Fact]
        public void Rows_TilesDrawnByTheirViewPlugins()
        {
            string screen = Screens(Home(AppsTab + "dump\n"))[0];
            // Each tile kind is matched on its full line, covering the drawn widget, id, size,
            // icon and image URL, so a change in any of these fails the test.
            Assert.Contains("ImageTileBottom #AppsTab_AppContent_ImageTile \"Puzzle Town\" size=40x35 image=http://apps-cdn.example/store/screenshot/3202203026841_352x198.png", screen);
            Assert.Contains("ImageTileBasic #AppsTab_Downloaded_ImageTile size=14x14 icons=i_icon_thumbnailinfo_update image=/opt/share/webappservice/apps_icon/all/3201608010191/icon.png", screen);
            // The Row scope ties each check to its row, since the same image or text could appear
            // elsewhere in the dump.
            Assert.Contains("ImageBox image=http://apps-cdn.example/store/category/GAME.png", Row(screen, "GROUPCONTENT-0"));
            Assert.Contains("TextBox #subTitle \"6 apps\"", Row(screen, "GROUPCONTENT-0"));
            Assert.Contains("TextBox \"Puzzle\"", Row(screen, "GENRE-0"));
            Assert.Contains("ImageTileBottom #AppsTab_SettingOption_imageTile \"App Settings\"", Row(screen, "SETTING-0"));
            Assert.Contains("ImageTileBottom #AppsTab_AppContent_ImageTile \"Kids Cartoons\" size=40x35 image=http://apps-cdn.example/store/screenshot/3201807016597_352x198.png", Row(screen, "CONTINUE-0"));
        }

        [Fact]
        public void Start_BrazilLocked_OnlySettings_UnlockAsksThePinThenShowsAll()
        {
            // A Brazil country code with the lock status set shows the tab locked.
            var brazil = Set(("db/comss/countrycode", "BR"), ("db/appstore/brazil_lock_status", "1"));
            // Four zeros entered at the PIN popup, with waits before and after so the popup can
            // open and close.
            string pin = "wait 300\nkey 0\nkey 0\nkey 0\nkey 0\nwait 500\n";
            // The dumps are, in order: the locked tab, the PIN popup after selecting a Settings
            // tile, and the tab after the second PIN.
            string output = Home(AppsTab + "dump\nkey Down\nkey Return\nwait 300\ndump\n" + pin + "key Right\nkey Return\n" + pin + "dump\n", brazil);
            var screens = Screens(output);
            // While locked only the Settings row remains, and it carries an Unlock tile (checked
            // below).
            Assert.Equal(new[] { "Settings" }, RowTitles(screens[0]));
            Assert.Contains("Pin1Line", screens[1]);
            Assert.Contains("launch com.quavilor.tv.store Sub_Menu=setting", output);
            Assert.Contains("\"Unlock\"", screens[0]);
            Assert.Contains("TextBox #row \"Editor's Choice\"", screens[2]);
        }

        [Fact]
        public void ShowHide_ResumeRechecksBrazilLock_FirstVisitSyncsTheAccountApps()
        {
            // A logged-in account makes the first visit pull db/was/account_apps into the
            // Downloaded row.
            var settings = Set(("db/comss/countrycode", "BR"), ("memory/sso/login_status", 1),
                ("db/was/account_apps", new Newtonsoft.Json.Linq.JRaw("[{\"app_id\": \"3202203026841\", \"title\": \"Puzzle Town\"}]")));
            // Setting the lock while the tab is up has no effect until the tab is hidden with Home
            // and shown again; the resume re-reads the lock status.
            var screens = Screens(Home(AppsTab + "wait 1000\ndump\nkey Down\nset db/appstore/brazil_lock_status 1\nkey XF86Home\ndump\nkey XF86Home\nwait 300\ndump\nkey Down\ndump\n", settings));
            Assert.Contains("FluxView #DOWNLOADED-0-3202203026841", screens[0]);
            // When hidden, the dump holds only the home view and the focused Apps tab title.
            Assert.Equal("View #home\n  TextBox #tab \"Apps\" *", screens[1]);
            Assert.Equal(new[] { "Settings" }, RowTitles(screens[2]));
            // shown again after a tile had the focus, Down moves from the tab title to the row
            Assert.Matches("\n    FluxView #\\S+ \\*", screens[3]);
        }

        [Fact]
        public void SelectTiles_OpenStorePages_SettingsAndLogKpi()
        {
            // A ready data service is set first. The keys then select an Editor's Choice tile, the
            // Categories and Genres tiles and the settings tile, moving down through the rows
            // between selections.
            string output = Home(AppsTab + "set memory/data-service/ready 1\nkey Down\nkey Return\n" + "key Down\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\nkey Down\nkey Return\nkey Down\nkey Down\nkey Down\nkey Return\nwait 300\n");
            // Only the launch lines are kept, in output order, so the assertion also checks the
            // order of the selections.
            var launches = output.Split('\n').Where(l => l.StartsWith("launch")).ToList();
            Assert.Equal(new[]
            {
                "launch com.quavilor.tv.store Sub_Menu=detail widget_id=111299001912",
                "launch com.quavilor.tv.store Sub_Menu=group category_id=GAME",
                "launch com.quavilor.tv.store Sub_Menu=group category_id=PUZZLE",
                "launch com.quavilor.tv.store Sub_Menu=setting",
            }, launches);
            // Selecting the category tile also writes a usage log line, printed as a kpi line.
            Assert.Contains("kpi 24_apps GROUPCONTENTSCLICK", output);
        }

        [Fact]
        public void SelectTheTab_AsksTheContentHomeForTheDefaultRow()
        {
            // Return on the tab title itself hands off to another app with the defaultrow focus
            // argument instead of opening a tile.
            Assert.Contains("launch com.quavilor.tv.csfs op=http://tizen.org/appcontrol/operation/default focustotab=defaultrow", Home(AppsTab + "key Return\n"));
        }

        [Fact]
        public void SelectDownloaded_LaunchesIt_OrAsksToUpdate_ThenShowsProgress()
        {
            // Seeds a catalog entry of size 20 so the update of this app can start.
            var catalog = Set(("db/was/catalog", new Newtonsoft.Json.Linq.JRaw("[{\"app_id\": \"3201608010191\", \"title\": \"TuneIn Radio\", \"size\": 20}]")));
            // Right then Return launches the second downloaded tile. Left then Return on the first
            // tile, which is marked for update, asks to update; Return accepts. The dumps come at
            // 150 ms and after a further 1 s.
            string output = Home(AppsTab + ToDownloaded + "key Right\nkey Return\nkey Left\nkey Return\nwait 300\ndump\nkey Return\nwait 150\ndump\nwait 1000\ndump\n", catalog);
            var screens = Screens(output);
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.store", output);
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Update\" \"A new version is available. Update now?\"", screens[0]);
            // Midway through the update the tile shows a progress circle at 50.
            Assert.Contains("ProgressCircle progress=50", Row(screens[1], "DOWNLOADED-0"));
            // After the update completes the circle is gone and the tile stays.
            Assert.DoesNotContain("ProgressCircle", screens[2]);
            Assert.Contains("FluxView #DOWNLOADED-0-3201608010191", screens[2]);
        }

        [Fact]
        public void FailedInstall_RemovesTheTile()
        {
            // With an empty catalog the update that is accepted cannot start, and the tile is
            // removed.
            var notInCatalog = Set(("db/was/catalog", new Newtonsoft.Json.Linq.JRaw("[]")));
            var screens = Screens(Home(AppsTab + ToDownloaded + "key Return\nwait 300\nkey Return\nwait 1000\ndump\n", notInCatalog));
            Assert.DoesNotContain("DOWNLOADED-0-3201608010191", screens[0]);
            Assert.Contains("FluxView #DOWNLOADED-0-111299001912", screens[0]);

            // An update that does not fit (3 MB free): the app stays, its progress goes.
            var full = Set(("db/was/catalog", new Newtonsoft.Json.Linq.JRaw("[{\"app_id\": \"3201608010191\", \"title\": \"TuneIn Radio\", \"size\": 20}]")), ("db/was/free_space", 3));
            screens = Screens(Home(AppsTab + ToDownloaded + "key Return\nwait 300\nkey Return\nwait 150\ndump\nwait 1000\ndump\n", full));
            // The failure comes after the progress reached 50, as the first dump shows.
            Assert.Contains("ProgressCircle progress=50", Row(screens[0], "DOWNLOADED-0"));
            Assert.Contains("FluxView #DOWNLOADED-0-3201608010191", screens[1]);
            Assert.DoesNotContain("ProgressCircle", screens[1]);
        }

        [Fact]
        public void PreviewGuide_WhenTermsAreNotAgreed_OpensTheTermsSetUp()
        {
            // With the disclaimer unagreed, the first row shows a sign-in prompt, and selecting it
            // launches the terms app with launch_type=FIRST.
            string output = Home(AppsTab + "dump\nkey Down\nkey Return\n", Set(("db/smarthub/disclaimer_agreed", false)));
            Assert.Contains("TextBox \"Sign in to your Quavilor account\"", Screens(output)[0]);
            Assert.Contains("launch com.quavilor.tv.smarthub-terms op=http://tizen.org/appcontrol/operation/default launch_type=FIRST", output);
        }

        [Fact]
        public void LongPressMenu_LockAsksThePin_AddToHome_ViewDetails()
        {
            // Parental lock on makes the menu's Lock item enabled; a login is also seeded.
            var settings = Set(("db/menu/security/parental-lock", 1), ("memory/sso/login_status", 1));
            // The long-press menu lists Add to Home, Delete, Lock, Reinstall and View Details. Two
            // Downs reach Lock, which asks for the PIN. Return alone then picks Add to Home, and
            // four Downs reach View Details.
            string output = Home(AppsTab + ToDownloaded + "key Right\nkey LongReturn\nkey Down\nkey Down\nkey Return\nwait 300\ndump\nkey 0\nkey 0\nkey 0\nkey 0\nwait 1000\ndump\n"
                + "key LongReturn\nkey Return\nkey LongReturn\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\nwait 300\n", settings);
            var screens = Screens(output);
            Assert.Contains("PopupBottom title=\"Lock\"", screens[0]);
            // After the PIN the tile's icon changes to the lock marker.
            Assert.Contains("ImageTileBasic #AppsTab_Downloaded_ImageTile size=14x14 icons=i_icon_thumbnailinfo_lock image=/opt/share/webappservice/apps_icon/all/111299001912/icon.png", screens[1]);
            Assert.Contains("launch com.quavilor.tv.home --root=/usr/apps/com.quavilor.tv.home/ type=web_app appId=111299001912 title=VideoBox", output);
            Assert.Contains("launch com.quavilor.tv.store Sub_Menu=detail widget_id=111299001912", output);
        }

        [Fact]
        public void LongPressMenu_Delete_ConfirmsAndUninstalls()
        {
            // With parental lock off the menu lists Lock as disabled. Down, Return picks Delete;
            // Left, Return moves from the default Cancel button to Delete.
            var screens = Screens(Home(AppsTab + ToDownloaded + "key Right\nkey LongReturn\ndump\nkey Down\nkey Return\nwait 300\nkey Left\nkey Return\nwait 1000\ndump\n"));
            // The menu opens with the focus on its first item, shown by the trailing asterisk.
            Assert.Equal("View #menu\n  TextBox \"Add to Home\" *\n  TextBox \"Delete\"\n  TextBox \"Lock (disabled)\"\n  TextBox \"Reinstall\"\n  TextBox \"View Details\"",
                screens[0].Substring(screens[0].IndexOf("View #menu")));
            Assert.DoesNotContain("DOWNLOADED-0-111299001912", screens[1]);
        }

        [Fact]
        public void LongPressMenu_Reinstall_ShowsProgressOnTheTile()
        {
            var catalog = Set(("db/was/catalog", new Newtonsoft.Json.Linq.JRaw("[{\"app_id\": \"111299001912\", \"title\": \"VideoBox\", \"size\": 20}]")));
            // Three Downs reach Reinstall; the catalog entry lets the reinstall run to completion.
            var screens = Screens(Home(AppsTab + ToDownloaded + "key Right\nkey LongReturn\nkey Down\nkey Down\nkey Down\nkey Return\nwait 150\ndump\nwait 1000\ndump\n", catalog));
            Assert.Contains("ProgressCircle progress=50", Row(screens[0], "DOWNLOADED-0"));
            Assert.DoesNotContain("ProgressCircle", Row(screens[1], "DOWNLOADED-0"));
            Assert.Contains("FluxView #DOWNLOADED-0-111299001912", screens[1]);
        }

        [Fact]
        public void UsbPlugAndUnplug_RefreshTheDownloadedRow()
        {
            // The second app's installed_path is on a USB drive, so its tile depends on the USB
            // connected flag.
            var apps = Set(("db/was/apps", new Newtonsoft.Json.Linq.JRaw("[{\"app_id\": \"111299001912\", \"title\": \"VideoBox\"}, "
                + "{\"app_id\": \"3202104023432\", \"title\": \"Space Racer\", \"installed_path\": \"/opt/media/USBDriveA1/apps/3202104023432\"}]")));
            // The flag is toggled on and then off, with a dump after each change, so the row is
            // rebuilt both ways.
            var screens = Screens(Home(AppsTab + "dump\nset memory/usb/connected 1\nwait 300\ndump\nset memory/usb/connected 0\nwait 300\ndump\n", apps));
            Assert.DoesNotContain("3202104023432", Row(screens[0], "DOWNLOADED-0"));
            Assert.Contains("ImageTileBasic #AppsTab_Downloaded_ImageTile size=14x14 icons=i_icon_thumbnailinfo_usb image=/opt/share/webappservice/apps_icon/all/3202104023432/icon.png", Row(screens[1], "DOWNLOADED-0"));
            Assert.DoesNotContain("3202104023432", Row(screens[2], "DOWNLOADED-0"));
        }

        [Fact]
        public void LongPressMenu_DeleteALockedApp_AsksThePinFirst()
        {
            // The seeded app is locked (is_lock 1), so Delete must pass the PIN first.
            var locked = Set(("db/menu/security/parental-lock", 1), ("db/was/apps", new Newtonsoft.Json.Linq.JRaw("[{\"app_id\": \"111299001912\", \"title\": \"VideoBox\", \"is_lock\": 1}]")));
            // The dumps taken are the PIN popup and then the delete confirmation it leads to.
            const string deleteWithPin = "key LongReturn\nkey Down\nkey Return\nwait 300\ndump\nkey 0\nkey 0\nkey 0\nkey 0\nwait 500\ndump\n";
            // The first confirmation is cancelled with Return on the default Cancel button, and
            // the get prints the stored apps. The second round confirms with Left, Return.
            string output = Home(AppsTab + ToDownloaded + deleteWithPin + "key Return\nwait 300\nget db/was/apps\n" + deleteWithPin + "key Left\nkey Return\nwait 1000\ndump\n", locked);
            var screens = Screens(output);
            Assert.Contains("Pin1Line \"Enter your PIN.\" pin=---- *", screens[0]);
            Assert.Contains("title=\"Delete\" \"Do you want to delete VideoBox?\"", screens[1]);
            // Cancel keeps the app locked: the next delete asks the PIN again.
            Assert.Matches("setting db/was/apps .*\"is_lock\": ?1", output);
            // screens[2] is the second round's PIN popup, and screens[4] is the row after the
            // confirmed delete.
            Assert.Contains("Pin1Line \"Enter your PIN.\" pin=---- *", screens[2]);
            Assert.DoesNotContain("DOWNLOADED-0-111299001912", screens[4]);
        }

        [Fact]
        public void LongPressMenu_AddToHome_AppAlreadyOnHome_SaysSoInAMessageBox()
        {
            // The launcher list already holds this id under app_layer, so Add to Home only shows a
            // message.
            var onHome = Set(("db/eden/launcher/list", new Newtonsoft.Json.Linq.JRaw("{\"app_layer\": {\"list\": [{\"id\": \"111299001912\"}]}}")));
            string output = Home(AppsTab + ToDownloaded + "key Right\nkey LongReturn\nkey Return\nwait 500\ndump\n", onHome);
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Add to Home\" \"This app is already on the Home Screen.\"", Screens(output)[0]);
            Assert.DoesNotContain("launch com.quavilor.tv.home", output);
        }

        [Fact]
        public void DownloadedRow_FollowsTheStoresAppOrder_InstallStartedByTheStore_OpensItsDetail()
        {
            string output = Home(AppsTab + "set db/appstore/apps_cache {\"appList\":[{\"app_id\":\"3201608010191\"},{\"app_id\":\"111299001912\"}]}\nwait 300\ndump\n"
                + "set memory/appstore/apps_icon {\"InstallAppIcon\":[{\"appId\":\"3202203026841\",\"appIcon\":\"\"}]}\nwait 300\ndump\n" + ToDownloaded + "key Return\nwait 300\n");
            var screens = Screens(output);
            // The checked order is 111299001912 first, then 3201608010191, so the row's order
            // follows the new order.
            Assert.Equal(new[] { "DOWNLOADED-0-111299001912", "DOWNLOADED-0-3201608010191" }, Row(screens[0], "DOWNLOADED-0").Split('\n').Where(l => l.Contains("FluxView")).Select(l => l.Split('#')[1]));
            // The new install's tile comes first in the row and starts at progress 0.
            Assert.StartsWith("View #DOWNLOADED-0\n    FluxView #DOWNLOADED-0-3202203026841\n      ImageTileBasic #AppsTab_Downloaded_ImageTile size=14x14 image=/opt/share/webappservice/apps_icon/all/3202203026841/icon.png\n        ProgressCircle progress=0", Row(screens[1], "DOWNLOADED-0"));
            Assert.Contains("launch com.quavilor.tv.store Sub_Menu=detail widget_id=3202203026841", output);
        }

        /// <summary>
        /// Sends the popup channel a type 12 request carrying the app's title and id, then dumps
        /// the box it opens.
        /// </summary>
        private const string DeleteConfirm = "message AppsTabMessageBoxPopupInfo type=12 extraParams={'app_title':'VideoBox','app_id':'111299001912'}\nwait 500\ndump\n";

        [Fact]
        public void MessageBox_DeleteConfirm_RepliesTheAppOnDelete_NothingOnCancel()
        {
            // Left, Return picks Delete (button index 0), and the extraParams come back in the
            // reply.
            string output = Home(DeleteConfirm + "key Left\nkey Return\nwait 300\ndump\n");
            var screens = Screens(output);
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Delete\" \"Do you want to delete VideoBox?\"", screens[0]);
            // The last line of the dump is the Cancel button with the focus, so a bare Return
            // cancels.
            Assert.EndsWith("\"Cancel\" *", screens[0].Split('\n').Last().TrimEnd());
            Assert.Contains("reply AppsTabMessageBoxPopupInfo button_clicked={\"buttonIdx\": 0,\"param\": {\"app_title\": \"VideoBox\",\"app_id\": \"111299001912\"}} KeepCB=false", output);
            Assert.DoesNotContain("Popup", screens[1]);

            // Cancelling closes the box without any reply.
            output = Home(DeleteConfirm + "key Return\nwait 300\n");
            Assert.DoesNotContain("reply", output);
        }

        [Fact]
        public void MessageBox_EachTypeItsText_UpdateRepliesTheButton_BackHides()
        {
            // Each type number selects its own title; type 26 takes its body text from
            // contentText.
            string screen = Screens(Home("message AppsTabMessageBoxPopupInfo type=31\nwait 300\ndump\n"))[0];
            Assert.Contains("title=\"Too Many Items\"", screen);
            screen = Screens(Home("message AppsTabMessageBoxPopupInfo type=26 extraParams={'contentText':'Unavailable'}\nwait 300\ndump\n"))[0];
            Assert.Contains("title=\"Information\" \"Unavailable\"", screen);

            // Right, Return moves to the second button, Update, and the reply carries its index,
            // 1.
            string output = Home("message AppsTabMessageBoxPopupInfo type=50\nwait 300\ndump\nkey Right\nkey Return\nwait 300\n");
            Assert.Contains("\"Update\" *", Screens(output)[0]);
            Assert.Contains("reply AppsTabMessageBoxPopupInfo button_clicked=1 KeepCB=false", output);
            // The confirm box replies the button too.
            Assert.Contains("reply AppsTabMessageBoxPopupInfo button_clicked={\"button_title\": \"n\"} KeepCB=false", Home("message AppsTabMessageBoxPopupInfo type=51\nwait 300\nkey Return\nwait 300\n"));


            // Back closes the box without sending a reply.
            output = Home("message AppsTabMessageBoxPopupInfo type=27\nwait 300\nkey XF86Back\nwait 300\ndump\n");
            Assert.DoesNotContain("Popup", Screens(output)[0]);
            Assert.DoesNotContain("reply", output);
        }

        [Fact]
        public void AppLockPin_WrongPinAsksAgain_RightPinRepliesPinAccepted()
        {
            // Sets the stored PIN to 2468, so 1234 is rejected first.
            var pin = new Dictionary<string, object> { ["db/menu/system/change_pin"] = "2468" };
            string output = Home("message AppsTabPinPopupInfo appId=111299001912 isLocked=True\nwait 300\nkey 1\nkey 2\nkey 3\nkey 4\ndump\nkey 2\nkey 4\nkey 6\nkey 8\nwait 300\ndump\n", pin);
            var screens = Screens(output);
            Assert.Contains("title=\"Unlock\"", screens[0]);
            // A wrong PIN keeps the popup open, shows the retry text and clears the four digits.
            Assert.Contains("Pin1Line \"Incorrect PIN. Try again.\" pin=---- *", screens[0]);
            Assert.Contains("reply AppsTabPinPopupInfo PIN_ACCEPTED=1", output);
            Assert.DoesNotContain("Popup", screens[1]);
        }

        [Fact]
        public void BrazilPin_RightPinClosesAndReplies_BackClosesWithoutReply()
        {
            // With no PIN seeded, 0000 is accepted here.
            string output = Home("message AppsTabBRPinPopupInfo\nwait 300\ndump\nkey 0\nkey 0\nkey 0\nkey 0\nwait 300\ndump\n");
            var screens = Screens(output);
            Assert.Contains("Pin1Line \"To load the available app list, enter your PIN.\" pin=---- *", screens[0]);
            Assert.Contains("reply AppsTabBRPinPopupInfo KeepCB=false", output);
            Assert.DoesNotContain("Popup", screens[1]);

            output = Home("message AppsTabBRPinPopupInfo\nwait 300\nkey XF86Back\nwait 300\ndump\n");
            Assert.DoesNotContain("Popup", Screens(output)[0]);
            Assert.DoesNotContain("reply", output);
        }
    }
}

/// <summary>
/// Loaded into the home stand-in before its Main by the 2-hour refresh test: on `set test/apps_tab_hours_passed N`
/// it prints the interval of the Apps tab's refresh timer and lets the timer fire.
/// </summary>
internal static class StartupHook
{
    /// <summary>
    /// Registers a change callback on the hook key. When the key is set, the callback finds
    /// AppsTabDataManager in whichever loaded assembly defines it, reads its singleton through the
    /// base type's static Instance property, and takes the private timer field. It prints the
    /// interval and then shrinks it to 1 ms. The callback blocks for up to 10 s until Elapsed
    /// fires, so the refresh has run before the script continues. The value written to the key is
    /// not read. First throws if no loaded assembly defines the type.
    /// </summary>
    public static void Initialize() => Tizen.TV.System.Vconf.NotifyKeyChanged("test/apps_tab_hours_passed", (node, data) =>
    {
        var type = System.AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Tizen.TV.Service.AppsTab.AppsTabDataManager")).First(t => t != null);
        var instance = type.BaseType.GetProperty("Instance").GetValue(null);
        var timer = (System.Timers.Timer)type.GetField("timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(instance);
        System.Console.WriteLine("refresh timer " + timer.Interval + " ms");
        using var elapsed = new System.Threading.ManualResetEventSlim();
        // The handler is attached before the interval changes, so the near-immediate firing that
        // follows cannot be missed.
        timer.Elapsed += (s, e) => elapsed.Set();
        timer.Interval = 1;
        elapsed.Wait(10000);
    });
}
