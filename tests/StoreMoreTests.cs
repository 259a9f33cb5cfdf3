/*
 * Drives the Store app with text scripts and checks the results, one Store job per test. Each
 * script is a run of commands: key presses, typed text, waits, relaunches, setting reads and
 * screen dumps. It goes to Store together with a launch argument and, in some tests, preset
 * settings. The returned output is checked directly for logged setting and kpi lines, and split by
 * Screens into dumps that are indexed in script order. The detail plug-in test skips the script
 * and drives a PluginHost directly: it creates the page by name, renders it, then sends a key.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Xunit;
using static Tests.AppRunner;
using static Tests.StoreTests;

namespace Tests
{
    /// <summary>More Store jobs: Brazil lock, beta programme, developer mode, Smart Hub info, search.</summary>
    public class StoreMoreTests
    {
        [Fact]
        public void BrazilLock_OnReopenTheTvPinUnlocks_CancelExits()
        {
            // The lock is switched on in the settings and applies with the BR country code.
            var brazil = new Dictionary<string, object> { ["db/comss/countrycode"] = "BR", ["db/appstore/brazil_lock_status"] = "1" };
            // Backs out, then relaunches from home, so the lock view appears when the Store
            // reopens.
            const string reopen = "key XF86Back\nwait 300\nappcontrol --extra launcherType=home\n";
            const string group = "--extra Sub_Menu=group --extra category_id=GAME";
            // The first dump follows the PIN 1234, which is refused. The second follows 0000,
            // which unlocks, so screens[1] shows the main page with no PIN popup.
            var screens = Screens(Store(Settle + reopen + Settle + "key 1\nkey 2\nkey 3\nkey 4\nwait 300\ndump\nkey 0\nkey 0\nkey 0\nkey 0\n" + Settle + "dump\n", group, brazil));
            Assert.Contains("Header #LockViewHeader \"Apps\"", screens[0]);
            Assert.Contains("Pin1Line \"Incorrect PIN. Try again.\"", screens[0]);
            Assert.Contains("Header #MainHeader \"Apps\"", screens[1]);
            Assert.DoesNotContain("PinPopupView", screens[1]);

            var cancelled = Screens(Store(Settle + reopen + Settle + "dump\nkey XF86Back\nwait 300\ndump\n", group, brazil));
            // Back on the lock view closes the Store, so the second dump captures nothing and only
            // one screen is expected.
            Assert.Single(cancelled);
            Assert.Contains("ButtonBasicText \"Close\"", cancelled[0]);
        }

        /// <summary>
        /// Key sequence that opens the activation-code popup in settings.
        /// </summary>
        private const string ActivationKeys = "key XF86Info\nkey XF86AudioRewind\nkey XF86AudioNext\nwait 500\n";

        [Fact]
        public void Beta_TheActivationCodeOpensTheBetaDetail_TermsInstall_LeaveGoesBackToTheNormalVersion()
        {
            // Dumps in order: activation popup, beta detail, terms popup after Install, then the
            // normal detail after leaving. After the install, the first get reads the beta id.
            // Option(6) leaves the beta, and the second get reads it again.
            string output = Store(Settle + ActivationKeys + "dump\ntext TUNEBETA\nkey Select\nkey Down\nkey Return\n" + Settle + "dump\n"
                + "key Return\nwait 500\ndump\nkey XF86Back\nwait 300\nkey Return\n" + Settle + "get db/was/btgid\n"
                + "key XF86Back\n" + Settle + Option(6) + Settle + "get db/was/btgid\nkey Return\n" + Settle + "dump\n", "--extra Sub_Menu=setting", SignedIn);
            var screens = Screens(output);
            Assert.Contains("PopupBottom #ActivationPopupView title=\"Enter Activation code\"", screens[0]);
            Assert.Contains("TextBox #BetaView \"App: Beta\"", screens[1]);
            Assert.Contains("TextBox #VersionView \"Latest version: 4.0.0b", screens[1]);
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Install\"", screens[1]);
            // Install shows the terms first (More); after them it installs the beta
            Assert.Contains("PopupBottom #DetailMorePopupView title=\"More Information\"", screens[2]);
            Assert.Contains("Beta test terms: a beta version may be unstable", screens[2]);
            Assert.Contains("ButtonBasicText #DetailView.InstallButton \"Install\"", screens[2]);
            // After install, the beta id is stored.
            Assert.Contains("setting db/was/btgid 3201608010191_CB01\n", output);
            // The install also marks the app as activated in the test server's data.
            Assert.True((bool)Servers.ServerHost.Data["store"]["beta"]["apps"][0]["activated"]);
            // After leaving the beta, the same setting reads back empty.
            Assert.Contains("setting db/was/btgid \n", output);
            Assert.Contains("TextBox #VersionView \"Latest version: 3.0.4", screens[3]);
            Assert.DoesNotContain("BetaView", screens[3]);

            // Without the signed-in preset, a wrong code yields an error box.
            string refused = Store(Settle + ActivationKeys + "text WRONG\nkey Select\nkey Down\nkey Return\n" + Settle + "dump\n", "--extra Sub_Menu=setting");
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Error\" \"Error code : AE0001\"", refused);
        }

        [Fact]
        public void DeveloperMode_OnAndTheHostPcIpAreWritten()
        {
            // The digit sequence opens the developer-mode popup, and Return picks On. Down moves
            // to the IP field, where Right steps between its four parts (10, 0, 0, 7). Down then
            // Return confirms.
            string output = Store(Settle + "key 2\nkey 0\nkey 2\nkey 0\nkey 0\nkey 7\nkey 0\nkey 6\nwait 300\ndump\nkey Return\nkey Down\nkey 1\nkey 0\nkey Right\nkey 0\nkey Right\nkey 0\nkey Right\nkey 7\n"
                + "key Down\nkey Return\nwait 300\ndump\nget db/sdk/develop/mode\nget db/sdk/develop/ip\n");
            var screens = Screens(output);
            Assert.Contains("TextBox \"Developer mode: Off\"", screens[0]);
            Assert.Contains("ButtonBasicText #DevModeSettingPopupView.On \"On\" size=20x0 *", screens[0]);
            Assert.Contains("setting db/sdk/develop/mode 1\n", output);
            Assert.Contains("setting db/sdk/develop/ip 10.0.0.7\n", output);
            Assert.Contains("PopupBottom #SAFMessageBox title=\"Information\" \"Develop Mode is in Off status.", screens[1]);
        }

        [Fact]
        public void SmartHubInfo_ShowsTheDiagnostics_BackClosesThem()
        {
            // The first Back closes the popup and the second leaves the page beneath it, giving
            // three dumps.
            var screens = Screens(Store(Settle + "dump\nkey XF86Back\nwait 300\ndump\nkey XF86Back\n" + Settle + "dump\n", "--extra Sub_Menu=smartHubInfo"));
            Assert.Contains("PopupBottom #SmartHubInfoPopup title=\"Information\"", screens[0]);
            Assert.Contains("[1] apps_db_status : ready\n[2] category_type", screens[0]);
            Assert.Contains("[13] model_id : QN65Q80C", screens[0]);
            Assert.DoesNotContain("SmartHubInfoPopup", screens[1]);
            // Back again, on the page under the popup, goes to the home page
            Assert.Contains("Header #MainHeader \"Apps\"", screens[2]);
            // Focus lands on the first promoted app of the home page.
            Assert.StartsWith("MainPromotedAppListItemView #MainView.PromotedAppsList,00", Focused(screens[2]));
        }

        [Fact]
        public void Search_TheHeaderOpensTheSearchPlugInForTheStore_BackReturnsToTheStore()
        {
            // Up, Up, Right reaches the header's search button. Two Back presses then return from
            // search to the Store.
            string output = Store(Settle + "key Up\nkey Up\nkey Right\nkey Return\n" + Settle + "text news\n" + Settle + "dump\nkey XF86Back\nwait 300\nkey XF86Back\nwait 300\ndump\n");
            var screens = Screens(output);
            // Opening the keyboard logs a kpi event tagged with the Store as caller.
            Assert.Contains("kpi 23_search OPEN_IME EV005 {appver=7.23.12040;target_group=;caller=com.quavilor.tv.store;", output);
            Assert.Contains("RootLayout #CommonSearchView", screens[0]);
            Assert.Contains("NList #best_match", screens[0]);
            Assert.DoesNotContain("CommonSearchView", screens[1]);
            Assert.StartsWith("ButtonBasicIcon #MainView.Search", Focused(screens[1]));
        }
    }

    /// <summary>CommonDetail: the Store's detail page as a UI plug-in that another app creates by name and shows.</summary>
    [Collection("platform")]
    public class StoreDetailPlugInTests
    {
        [Fact]
        public void CommonDetail_AHostShowsTheDetailPageOfAnApp_BackCallsTheHostBack()
        {
            using var host = new PluginHost();
            UIPlugIn detail = UIPlugInFactory.Instance.CreateUIPlugIn("CommonDetail");
            bool back = false;
            // The callback only sets back, so the test can see that Back reached the host.
            detail.Init(new RootLayout(Window.Instance.GetDefaultLayer()), "com.quavilor.tv.searchall", (s, e) => back = true);
            var info = new ViewInfo();
            info.navigateViewInfo.Parameter = new JsonData { ["appID"] = "3202203026841" };
            detail.Render(info);
            // Forty 100 ms waits, about four seconds, let the page load its data before the dump.
            for (int i = 0; i < 40; i++)
            {
                host.Wait(100);
            }
            // The dump text is collected in host.Output.
            Window.Dump();
            Assert.Contains("TextBox #AppTitle \"Puzzle Town\"", host.Output);
            host.Key("XF86Back");
            Assert.True(back);
            // Destroys the plug-in before host is disposed at the end of the using scope.
            detail.Destroy();
        }
    }
}
