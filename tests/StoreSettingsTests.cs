using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;
using static Tests.StoreTests;

namespace Tests
{
    /// <summary>The Store's Settings header, long-press menu, delete/auto-update/USB popups and their message boxes.</summary>
    public class StoreSettingsTests
    {
        private const string SettingsPage = "--extra Sub_Menu=setting";

        /// <summary>Return held on the focused tile until the long-press timer (1 s) fires.</summary>
        private const string LongPress = "keydown Return\nwait 1500\nkeyup Return\nwait 300\n";

        [Fact]
        public void Header_UpdateAllAutoUpdateMemoryCopyright_EuUserCount_BrazilLockSwitch()
        {
            string output = Store(Settle + "dump\nkey Up\nkey Return\nwait 500\nkey Down\nkey Down\nkey Return\nget db/apps/auto_update\nkey Up\nkey Return\nwait 300\ndump\n", SettingsPage);
            var screens = Screens(output);
            Assert.Contains("ProgressBarStack #SettingProgressBar value=", screens[0]);
            Assert.Contains("\"Used\"", screens[0]);
            Assert.Contains("SettingList,00 size=18x18 icons=i_icon_thumbnailinfo_update image=/opt/share/webappservice/apps_icon/all/3201608010191", screens[0]);
            Assert.DoesNotContain("i_icon_thumbnailinfo_update", screens[1]);
            Assert.Contains("setting db/apps/auto_update 1", output);
            Assert.Contains("TextTileSingleLine #SettingView.AutoUpdate \"Auto Update : ON\"", screens[1]);
            Assert.Contains("PopupBottom #SettingCopyRightPopupView title=\"Copyright\"", screens[1]);
            Assert.Contains("TextArea \"Report a copyright infringement", screens[1]);

            var germany = new Dictionary<string, object> { ["db/comss/countrycode"] = "DE" };
            string eu = Screens(Store(Settle + "key Up\nkey Up\nkey Right\nkey Right\nkey Return\n" + Settle + "key Up\nkey Return\nwait 500\ndump\n", settings: germany)).Last();
            Assert.DoesNotContain("SettingView.CopyRight", eu);
            Assert.Contains("PopupBottom #SettingUserCountPopupView title=\"Information\"", eu);
            Assert.Contains("TextArea \"Average monthly active users of Apps in the EU", eu);

            var brazil = new Dictionary<string, object> { ["db/comss/countrycode"] = "BR" };
            string locked = Store(Settle + "key Up\nkey Return\nwait 300\ndump\nget db/appstore/brazil_lock_status\n", SettingsPage, brazil);
            Assert.Contains("Switch #LockSwitcher size=8x5 [on]", locked);
            Assert.Contains("setting db/appstore/brazil_lock_status 1", locked);
        }

        [Fact]
        public void LongPress_AddToHomeReinstallOrCancelDeleteViewDetails()
        {
            var settings = new Dictionary<string, object> { ["memory/sso/login_status"] = 1, ["db/was/install_time"] = 5000 };
            string output = Store(Settle + "key Down\nkey Down\n" + LongPress + "dump\nkey Return\nwait 300\n"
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

        private static string[] Options(string screen) => screen.Split('\n').Where(l => l.StartsWith("      TextTileSingleLine \"")).Select(l => l.Split('"')[1]).ToArray();
    }
}
