/*
 * Drives the Store app with scripted key input and checks its settings page, long-press menus,
 * popups for delete, auto update and USB install, and its message boxes. Each test passes an input
 * script and a settings dictionary to StoreTests.Store, then asserts on the text the run returns.
 * That text holds the screens from each dump, read with Screens, plus lines such as setting,
 * launch and speak. Scripts begin with Settle so server data has arrived before the first key.
 * UpdateTooBig and App build settings for a failing auto update and an installed-app list, and
 * Options reads a context menu's entries from a screen.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.AppRunner;
using static Tests.StoreTests;

namespace Tests
{
    /// <summary>The Store's Settings header, long-press menu, delete/auto-update/USB popups and their message boxes.</summary>
    public class StoreSettingsTests
    {
        /// <summary>
        /// Launch arguments that open the Store straight on its Settings page rather than the home
        /// rows; the header and Brazil checks use it, while the Germany run reaches Settings from
        /// home with the header keys.
        /// </summary>
        private const string SettingsPage = "--extra Sub_Menu=setting";

        /// <summary>Return held on the focused tile until the long-press timer (1 s) fires.</summary>
        private const string LongPress = "keydown Return\nwait 1500\nkeyup Return\nwait 300\n";

        [Fact]
        public void Header_UpdateAllAutoUpdateMemoryCopyright_EuUserCount_BrazilLockSwitch()
        {
            string output = Store(Settle + "dump\nkey Up\nkey Return\nwait 3000\nkey Return\nwait 300\ndump\nkey Down\nkey Down\nkey Return\nget db/apps/auto_update\nkey Up\nkey Return\nwait 300\ndump\n", SettingsPage);
            var screens = Screens(output);
            Assert.Matches(@"speak Settings, Used [\d.]+ GB, AVAILABLE [\d.]+ GB, \d+%, ", output);
            Assert.Contains("ProgressBarStack #SettingProgressBar value=", screens[0]);
            Assert.Contains("\"Used\"", screens[0]);
            Assert.Contains("SettingList,00 size=18x18 icons=i_icon_thumbnailinfo_update image=/opt/share/webappservice/apps_icon/all/3201608010191", screens[0]);
            Assert.Contains("PopupToast \"This function is unavailable: your apps are up to date.\"", screens[1]);
            Assert.DoesNotContain("i_icon_thumbnailinfo_update", screens[2]);
            Assert.Contains("setting db/apps/auto_update 1", output);
            Assert.Contains("TextTileSingleLine #SettingView.AutoUpdate \"Auto Update : ON\"", screens[2]);
            Assert.Contains("PopupBottom #SettingCopyRightPopupView title=\"Copyright\"", screens[2]);
            Assert.Contains("TextArea \"Report a copyright infringement", screens[2]);

            var germany = new Dictionary<string, object> { ["db/comss/countrycode"] = "DE" };
            // Starts on the home page, and the key sequence up, up, right, right, Return opens
            // Settings from the header. The second Settle lets that page load before Up reaches
            // the info tile.
            string eu = Screens(Store(Settle + "key Up\nkey Up\nkey Right\nkey Right\nkey Return\n" + Settle + "key Up\nkey Return\nwait 500\ndump\n", settings: germany)).Last();
            Assert.DoesNotContain("SettingView.CopyRight", eu);
            Assert.Contains("PopupBottom #SettingUserCountPopupView title=\"Information\"", eu);
            Assert.Contains("TextArea \"Average monthly active users of Apps in the EU", eu);

            var brazil = new Dictionary<string, object> { ["db/comss/countrycode"] = "BR" };
            // No dump before the toggle, so only one screen exists; the assertions search the
            // whole output, which also contains the line written by the get command.
            string locked = Store(Settle + "key Up\nkey Return\nwait 300\ndump\nget db/appstore/brazil_lock_status\n", SettingsPage, brazil);
            Assert.Contains("TextTileSingleLine #SettingView.LockSwitch \"Lock Apps Panel : ON\"", locked);
            Assert.Contains("Switch #LockSwitcher size=8x5 [on]", locked);
            Assert.Contains("setting db/appstore/brazil_lock_status 1", locked);
        }

        /// <summary>
        /// One long script over the first Downloaded tile, with login on and db/was/install_time at
        /// 5000. Dump 0 shows the menu, and Return on its first entry, Add to Home, launches home.
        /// Reinstall (two Downs) is then picked, and a long press 50 ms later shows only Cancel in
        /// dump 1. After cancelling and 6000 ms, dump 2 still shows the update badge. Delete gives
        /// the confirmation in dump 3 and the toast in dump 4. The last menu's fourth entry opens
        /// the details of VideoBox in dump 5.
        /// </summary>
        [Fact]
        public void LongPress_AddToHomeReinstallOrCancelDeleteViewDetails()
        {
            var settings = new Dictionary<string, object> { ["memory/sso/login_status"] = 1, ["db/was/install_time"] = 5000 };
            string output = Store(Settle + "key Down until #MainView.DownloadList\n" + LongPress + "dump\nkey Return\nwait 300\n"
                + LongPress + "key Down\nkey Down\nkey Return\nwait 50\n" + LongPress + "dump\nkey Return\nwait 6000\ndump\n"
                + LongPress + "key Down\nkey Return\nwait 300\ndump\nkey Left\nkey Return\nwait 500\ndump\n"
                + LongPress + "key Down\nkey Down\nkey Down\nkey Return\n" + Settle + "dump\n", settings: settings);
            var screens = Screens(output);
            Assert.Contains("ListOption #ContextMenuPopup.List", screens[0]);
            Assert.Equal(new[] { "Add to Home", "Delete", "Reinstall", "View Details" }, Options(screens[0]));
            Assert.Contains("launch com.quavilor.tv.home --root=/usr/apps/com.quavilor.tv.home/ type=web_app appId=3201608010191", output);
            Assert.Equal(new[] { "Cancel" }, Options(screens[1]));
            Assert.Contains("DownloadList,00 size=18x18 icons=i_icon_thumbnailinfo_update", screens[2]);
            Assert.Contains("title=\"Delete\" \"Do you want to delete TuneIn Radio?\"", screens[3]);
            Assert.Contains("PopupToast \"Deleted successfully.\"", screens[4]);
            Assert.Contains("TextBox #AppTitle \"VideoBox\"", screens[5]);
        }

        /// <summary>TuneIn's update (catalogue size 100 TB) cannot fit: the auto update fails for lack of memory.</summary>
        private static Dictionary<string, object> UpdateTooBig(string apps = null)
        {
            // Turns auto update on and gives app 3201608010191 a catalogue entry whose size the
            // update check compares with free memory; apps, when given, becomes the installed list
            // under db/was/apps.
            var s = new Dictionary<string, object> { ["db/apps/auto_update"] = 1, ["db/was/catalog"] = JArray.Parse("[{'app_id':'3201608010191','title':'TuneIn Radio','size':100000000}]") };
            if (apps != null)
            {
                s["db/was/apps"] = JArray.Parse(apps);
            }
            return s;
        }

        /// <summary>
        /// Builds one installed app as single-quoted JSON: installed_path is path followed by the
        /// id, and size is mb × 1048576, so 45 gives 47185920. more is pasted before the closing
        /// brace and must start with a comma.
        /// </summary>
        private static string App(string id, string title, string path, int mb, string more = "") =>
            "{'app_id':'" + id + "','title':'" + title + "','installed_path':'" + path + id + "','size':" + (mb * 1048576) + ",'is_removable':1" + more + "}";

        /// <summary>
        /// With developer mode on and the server type development, the long-press menu gains a last
        /// entry, Open With Inspector. The four Downs from the top reach that entry. Choosing it
        /// stores the app's tizen_id under db/rwi/inspected_appid and launches the app as a default
        /// operation.
        /// </summary>
        [Fact]
        public void LongPress_InDeveloperModeOnADevelopmentServer_OpenWithInspector()
        {
            var apps = JArray.Parse("[{'app_id':'3201608010191','title':'TuneIn Radio','tizen_id':'tunein.Main'},{'app_id':'111299001912','title':'VideoBox','tizen_id':'videobox.Main'}]");
            var developer = new Dictionary<string, object> { ["system_settings/DeveloperModeEnable"] = 1, ["db/was/server_type"] = "development", ["db/was/apps"] = apps };
            string output = Store(Settle + "key Down until #MainView.DownloadList\n" + LongPress + "dump\nkey Down\nkey Down\nkey Down\nkey Down\nkey Return\nwait 500\nget db/rwi/inspected_appid\n", settings: developer);
            Assert.Equal("Open With Inspector", Options(Screens(output)[0]).Last());
            Assert.Contains("setting db/rwi/inspected_appid videobox.Main", output);
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.store Operation=default", output);
        }

        /// <summary>
        /// Three runs check background work. Account apps from the app sync head the Downloaded row
        /// without an update badge. A too-big update opens the Auto Update popup, and Return on it
        /// opens the Delete App popup. With db/cobalt/evergreen/update at 0, the popup shows and
        /// the setting is written as 2.
        /// </summary>
        [Fact]
        public void Background_AppSyncAndAutoUpdate_MemoryFailureOpensItsPopupWhoseDeleteOpensTheDeletePopup_YouTubeFailure()
        {
            var synced = new Dictionary<string, object> { ["memory/sso/login_status"] = 1, ["db/apps/auto_update"] = 1,
                ["db/was/account_apps"] = JArray.Parse("[{'app_id':'3202203026841','title':'Puzzle Town'}]") };
            string home = Screens(Store(Settle + "dump\n", settings: synced)).Last();
            Assert.Contains("DownloadList,00 size=18x18 image=/opt/share/webappservice/apps_icon/all/3202203026841/icon.png", home);
            Assert.DoesNotContain("i_icon_thumbnailinfo_update", home);

            // UpdateTooBig without apps keeps the default installed list, so the only failing
            // piece is the catalogue size.
            var failed = Screens(Store(Settle + "dump\nkey Return\nwait 500\ndump\n", settings: UpdateTooBig()));
            Assert.Contains("PopupBottom #AutoUpdatePopupView title=\"Auto Update\" \"Automatic update could not be completed: not enough memory.", failed[0]);
            Assert.Contains("ListItemView #AutoUpdatePopupView.DeviceList,00 \"Internal memory :", failed[0]);
            Assert.Contains("PopupRight #DeleteAppPopupView title=\"Delete App\"", failed[1]);

            string youTube = Store(Settle + "dump\nget db/cobalt/evergreen/update\n", settings: new Dictionary<string, object> { ["db/apps/auto_update"] = 1, ["db/cobalt/evergreen/update"] = 0 });
            Assert.Contains("PopupBottom #AutoUpdatePopupView title=\"Auto Update\"", youTube);
            Assert.Contains("setting db/cobalt/evergreen/update 2", youTube);
        }

        /// <summary>
        /// Four removable apps: three under the internal apps path and one on the USB mount. Dump 0
        /// shows the Delete App popup on internal memory with Cook Along unchecked. Right and
        /// Return tick it, and the header in dump 1 counts 2 selected. The assertions on
        /// db/was/apps show VideoBox was the other selected entry, while the app with id
        /// 3201608010191 stays. The second run switches the drop-down to the USB drive.
        /// </summary>
        [Fact]
        public void DeleteApps_MultiSelectStorageDropDownMemoryInfo_DeleteRemovesThem()
        {
            const string home = "/opt/usr/home/owner/apps_rw/";
            string apps = "[" + string.Join(",", App("111299001912", "VideoBox", home, 45), App("3201608010191", "TuneIn Radio", home, 30, ",'is_need_update':1"),
                App("3201710015037", "Cook Along", home, 25), App("3202203026841", "Puzzle Town", "/opt/media/USBDriveA1/apps/", 40)) + "]";
            // The same dictionary serves both runs below; Store replaces local_storage_dir on each
            // call, so the second run does not start with the first run's stored data.
            var settings = UpdateTooBig(apps);
            settings["memory/usb/mount_paths"] = "/opt/media/USBDriveA1";
            settings["memory/usb/connected"] = 1;
            settings["memory/usb/free_kb"] = 2000000;
            const string open = "key Return\nwait 500\n";
            string output = Store(Settle + open + "dump\nkey Right\nkey Return\ndump\nkey Down\nkey Return\nwait 1000\ndump\nget db/was/apps\n", settings: settings);
            var screens = Screens(output);
            Assert.Contains("ButtonDropDown #DeleteAppPopupView.DropDown \"Internal memory\"", screens[0]);
            Assert.Contains("TextBox \"Available space", screens[0]);
            Assert.True(screens[0].Contains("\"Cook Along\" [ ]"), screens[0]);
            Assert.Contains("TextBox \"2 App Selected\"", screens[1]);
            Assert.Contains("\"Cook Along\" [x]", screens[1]);
            Assert.Contains("\"TuneIn Radio\" [ ]", screens[1]);
            Assert.Contains("PopupToast \"Deleted successfully.\"", screens[2]);
            // First throws if no line starts with setting db/was/apps, so the test fails when the
            // Store never writes the list back after deleting.
            string left = output.Split('\n').First(l => l.StartsWith("setting db/was/apps"));
            Assert.DoesNotContain("Cook Along", left);
            Assert.DoesNotContain("VideoBox", left);
            Assert.Contains("TuneIn Radio", left);

            // Up reaches the storage drop-down, and Return opens it. Down and Return then pick the
            // second entry, the drive named after the last part of the mount path.
            string usb = Screens(Store(Settle + open + "key Up\nkey Return\nwait 300\nkey Down\nkey Return\nwait 500\ndump\n", settings: settings)).Last();
            Assert.Contains("ButtonDropDown #DeleteAppPopupView.DropDown \"USBDriveA1\"", usb);
            Assert.Contains("DeleteAppsItemView #DeleteAppPopupView.List,00 \"Puzzle Town\"", usb);
            // Only the text from the popup onward is searched, because a VideoBox tile earlier in
            // the dump belongs to the page behind it; if the popup name were missing, IndexOf
            // would give -1 and Substring would throw.
            Assert.DoesNotContain("\"VideoBox\"", usb.Substring(usb.IndexOf("DeleteAppPopupView")));
        }

        [Fact]
        public void UsbInstall_TheTvLacksTheSpace_ThePopupInstallsToTheChosenUsbDevice()
        {
            // Kids Cartoons (1 TB in the server data) cannot fit on the TV; the USB drive has 2 TB free.
            var settings = new Dictionary<string, object> { ["memory/sso/login_status"] = 1, ["memory/usb/mount_paths"] = "/opt/media/USBDriveA1",
                ["memory/usb/connected"] = 1, ["memory/usb/free_kb"] = 2100000000, ["db/was/catalog"] = JArray.Parse("[{'app_id':'3201807016597','title':'Kids Cartoons','size':35}]") };
            // The first Return presses Install, which opens the storage choice because the
            // catalogue size does not fit. The second Return picks the listed drive. After 2000 ms
            // the button reads Open, and the stored app record carries the mount path as
            // installed_path.
            string output = Store(Settle + "key Return\nwait 500\ndump\nkey Return\nwait 2000\ndump\nget db/was/apps\n", "--extra Sub_Menu=detail --extra widget_id=3201807016597", settings);
            var screens = Screens(output);
            Assert.Contains("PopupRight #UsbInstallPopupView title=\"Install\" \"Choose the storage to install to.\"", screens[0]);
            Assert.Contains("TextBox \"Kids Cartoons\"", screens[0]);
            Assert.Contains("UsbListItemView #UsbInstallPopupView.UsbList,00 \"USBDriveA1\"", screens[0]);
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Open\"", screens[1]);
            Assert.Contains("\"app_id\":\"3201807016597\",\"title\":\"Kids Cartoons\",\"size\":35,\"is_need_update\":0,\"installed_path\":\"/opt/media/USBDriveA1\"", output);

            // unplugging the drive while the popup shows empties its list
            string unplugged = Screens(Store(Settle + "key Return\nwait 500\nset memory/usb/connected 0\nwait 800\ndump\n", "--extra Sub_Menu=detail --extra widget_id=3201807016597", settings)).Last();
            // Setting memory/usb/connected to 0 while the popup is open must refresh its list
            // within the 800 ms wait.
            Assert.Contains("TextTileSingleLine \"No storage devices found\"", unplugged);
            Assert.DoesNotContain("USBDriveA1", unplugged);

            // without a USB drive the install gives the insufficient-storage box instead
            string noUsb = Store(Settle + "key Return\nwait 500\ndump\n", "--extra Sub_Menu=detail --extra widget_id=3201807016597", SignedIn);
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Insufficient storage space.\"", Screens(noUsb).Last());
        }

        [Fact]
        public void MessageBoxes_InsufficientStorageDeleteAppOpensTheDeletePopup_ReinstallSignedOutAsksToSignIn()
        {
            // The insufficient launch request shows the box for widget 111299001912; its default
            // Delete App button opens the Delete App popup listing that app.
            var screens = Screens(Store(Settle + "dump\nkey Return\nwait 500\ndump\n", "--extra Sub_Menu=insufficient --extra widget_id=111299001912"));
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Insufficient storage space.\" \"Not enough storage space on the TV. Delete apps to free up space.", screens[0]);
            Assert.Contains("Space required : 45", screens[0]);
            Assert.Contains("ButtonBasicText \"Delete App\" *", screens[0]);
            Assert.Contains("PopupRight #DeleteAppPopupView title=\"Delete App\"", screens[1]);
            Assert.Contains("DeleteAppsItemView #DeleteAppPopupView.List,00 \"VideoBox\"", screens[1]);

            // Signed out by default. Two Downs in the long-press menu reach Reinstall, per the
            // entry order asserted in the long-press test, and it asks for sign-in instead of
            // reinstalling.
            string signIn = Screens(Store(Settle + "key Down until #MainView.DownloadList\n" + LongPress + "key Down\nkey Down\nkey Return\nwait 300\ndump\n")).Last();
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Sign In\" \"You need to sign in to your Quavilor account to use this app. Sign in now?\"", signIn);
        }

        /// <summary>
        /// Keeps only lines indented by exactly six spaces that start with TextTileSingleLine and a
        /// quote, and returns the text up to the next quote. For example, the line
        /// TextTileSingleLine "Delete" gives Delete; tiles at other depths are ignored.
        /// </summary>
        private static string[] Options(string screen) => screen.Split('\n').Where(l => l.StartsWith("      TextTileSingleLine \"")).Select(l => l.Split('"')[1]).ToArray();
    }
}
