using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>The Apps-tab widget (003) over AppsCommon (002), run by the home program's stand-in (stubs/Home).</summary>
    public class AppsTabTests
    {
        private static string Home(string input, Dictionary<string, object> settings = null)
            => Run("stubs/Home", "Home", input, settings: settings);

        private const string DeleteConfirm = "message AppsTabMessageBoxPopupInfo type=12 extraParams={'app_title':'VideoBox','app_id':'111299001912'}\nwait 500\ndump\n";

        [Fact]
        public void MessageBox_DeleteConfirm_RepliesTheAppOnDelete_NothingOnCancel()
        {
            string output = Home(DeleteConfirm + "key Left\nkey Return\nwait 300\ndump\n");
            var screens = Screens(output);
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Delete\" \"Do you want to delete VideoBox?\"", screens[0]);
            Assert.EndsWith("\"Cancel\" *", screens[0].Split('\n').Last().TrimEnd());
            Assert.Contains("reply AppsTabMessageBoxPopupInfo button_clicked={\"buttonIdx\": 0,\"param\": {\"app_title\": \"VideoBox\",\"app_id\": \"111299001912\"}} KeepCB=false", output);
            Assert.Equal("", screens[1]);

            output = Home(DeleteConfirm + "key Return\nwait 300\n");
            Assert.DoesNotContain("reply", output);
        }

        [Fact]
        public void MessageBox_EachTypeItsText_UpdateRepliesTheButton_BackHides()
        {
            string screen = Screens(Home("message AppsTabMessageBoxPopupInfo type=31\nwait 300\ndump\n"))[0];
            Assert.Contains("title=\"Too Many Items\"", screen);
            screen = Screens(Home("message AppsTabMessageBoxPopupInfo type=26 extraParams={'contentText':'Unavailable'}\nwait 300\ndump\n"))[0];
            Assert.Contains("title=\"Information\" \"Unavailable\"", screen);

            string output = Home("message AppsTabMessageBoxPopupInfo type=50\nwait 300\ndump\nkey Right\nkey Return\nwait 300\n");
            Assert.Contains("\"Update\" *", Screens(output)[0]);
            Assert.Contains("reply AppsTabMessageBoxPopupInfo button_clicked=1 KeepCB=false", output);

            output = Home("message AppsTabMessageBoxPopupInfo type=27\nwait 300\nkey XF86Back\nwait 300\ndump\n");
            Assert.Equal("", Screens(output)[0]);
            Assert.DoesNotContain("reply", output);
        }

        [Fact]
        public void AppLockPin_WrongPinAsksAgain_RightPinRepliesPinAccepted()
        {
            var pin = new Dictionary<string, object> { ["db/menu/system/change_pin"] = "2468" };
            string output = Home("message AppsTabPinPopupInfo appId=111299001912 isLocked=True\nwait 300\nkey 1\nkey 2\nkey 3\nkey 4\ndump\nkey 2\nkey 4\nkey 6\nkey 8\nwait 300\ndump\n", pin);
            var screens = Screens(output);
            Assert.Contains("title=\"Unlock\"", screens[0]);
            Assert.Contains("Pin1Line \"Incorrect PIN. Try again.\" pin=---- *", screens[0]);
            Assert.Contains("reply AppsTabPinPopupInfo PIN_ACCEPTED=1", output);
            Assert.Equal("", screens[1]);
        }

        [Fact]
        public void BrazilPin_RightPinClosesAndReplies_BackClosesWithoutReply()
        {
            string output = Home("message AppsTabBRPinPopupInfo\nwait 300\ndump\nkey 0\nkey 0\nkey 0\nkey 0\nwait 300\ndump\n");
            var screens = Screens(output);
            Assert.Contains("Pin1Line \"To load the available app list, enter your PIN.\" pin=---- *", screens[0]);
            Assert.Contains("reply AppsTabBRPinPopupInfo KeepCB=false", output);
            Assert.Equal("", screens[1]);

            output = Home("message AppsTabBRPinPopupInfo\nwait 300\nkey XF86Back\nwait 300\ndump\n");
            Assert.Equal("", Screens(output)[0]);
            Assert.DoesNotContain("reply", output);
        }
    }
}
