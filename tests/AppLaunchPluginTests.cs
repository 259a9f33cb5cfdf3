/*
 * Tests the AppLaunchPlugin in the test process, created once through UtilityPlugInFactory and
 * reused by every test through the Lazy field. Each test opens a PluginHost, which records output
 * and settings and is disposed at the end of the test. Launch seeds the installed-app list, builds
 * a focused caller tile, sets the switches and calls LaunchApp with a callback that collects
 * result objects. Tests then press keys or wait on the host and compare the growing list of result
 * codes, the printed launch lines and the dumped screens. The "platform" collection keeps these
 * tests from running in parallel with the others in it, since the plug-in and the window are
 * shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;
using Xunit;

namespace Tests
{
    /// <summary>The AppLaunchPlugin (001), created and called as the Store's AppLaunchPluginWrapper does.</summary>
    [Collection("platform")]
    public class AppLaunchPluginTests
    {
        // The Store creates the plug-in once and keeps it.
        private static readonly Lazy<IUtilityPlugInBase> plugin = new Lazy<IUtilityPlugInBase>(() => UtilityPlugInFactory.Instance.CreateUtilityPlugIn("AppLaunchPlugin"));

        /// <summary>
        /// Writes a one-element JSON array as db/was/apps, so the given app is the only installed
        /// one, and passes a focused text tile on a new root layout as the calling view.
        /// </summary>
        private static List<JObject> Launch(PluginHost host, string app, string type = "normal", string payload = "", bool noNeedCheckUpdate = false)
        {
            host.Set("db/was/apps", "[" + app + "]");
            var layer = Window.Instance.GetDefaultLayer();
            var caller = new TextTileSingleLine("C_TextTileSingleLine_01", true) { MainText = "Open" };
            new RootLayout(layer).Add(caller);
            FocusManager.Instance.SetCurrentFocusView(caller);
            var results = new List<JObject>();
            // The second switch is noNeedCheckUpdate; the other three switches are false for every
            // launch here.
            plugin.Value.CallAPI("SetSwitchersAvailable", new object[] { false, noNeedCheckUpdate, false, false });
            // The bundle is sent as a JSON string, with relocateApp explicitly null and the
            // deep-link payload as given.
            var bundle = new JObject { ["callerId"] = "com.quavilor.tv.store", ["contentId"] = "", ["amazonType"] = "", ["payload"] = payload, ["relocateApp"] = null };
            // results.Add is the callback, so every result, including ones reported later after
            // key presses, is appended in order to the list that Launch returns.
            plugin.Value.CallAPI("LaunchApp", new object[] { type, (string)JObject.Parse(app)["app_id"], bundle.ToString(), (Action<JObject>)results.Add, caller });
            return results;
        }

        /// <summary>
        /// Reads each result's "result" field as an int; a missing field throws.
        /// </summary>
        private static int[] Codes(List<JObject> results) => results.Select(r => (int)r["result"]).ToArray();

        /// <summary>
        /// Remembers the output length before Window.Dump and returns only the text the dump added.
        /// </summary>
        private static string Screen(PluginHost host)
        {
            int start = host.Output.Length;
            Window.Dump();
            return host.Output.Substring(start);
        }

        /// <summary>
        /// The space after the app id keeps a longer id that shares the prefix from being counted.
        /// </summary>
        private static int Launches(PluginHost host, string appId) => host.Output.Split('\n').Count(l => l.StartsWith("launch " + appId + " "));

        [Fact]
        public void Launch_InstalledApp_NormalAndDeepLink_NotInstalledGoesToDetail()
        {
            using var host = new PluginHost();
            // A normal launch of an installed app prints the launch line and reports only 150.
            var results = Launch(host, "{\"app_id\":\"111299001912\",\"title\":\"VideoBox\"}");
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.store Operation=default", host.Output);
            Assert.Equal(new[] { 150 }, Codes(results));

            // The deeplink type adds Operation=DeepLink and passes the payload string through
            // unchanged.
            Launch(host, "{\"app_id\":\"111299001912\",\"title\":\"VideoBox\"}", "deeplink", "{\"values\":\"m42\"}");
            Assert.Contains("launch 111299001912 CallerId=com.quavilor.tv.store Operation=DeepLink PayLoad={\"values\":\"m42\"}", host.Output);

            // With an empty installed list, a direct LaunchApp call with an empty bundle and no
            // caller view reports 17.
            host.Set("db/was/apps", "[]");
            results = new List<JObject>();
            plugin.Value.CallAPI("LaunchApp", new object[] { "normal", "3202203026841", "{}", (Action<JObject>)results.Add, null });
            Assert.Equal(new[] { 17 }, Codes(results));
        }

        [Fact]
        public void LockedApp_PinPopup_WrongPinRetries_RightPinUnlocksAndLaunches_CancelStops()
        {
            using var host = new PluginHost();
            const string locked = "{\"app_id\":\"111299001912\",\"title\":\"VideoBox\",\"is_lock\":1}";
            var results = Launch(host, locked);
            // The lock popup is reported with 15 before any key press.
            Assert.Equal(new[] { 15 }, Codes(results));
            Assert.Contains("title=\"Unlock\" \"Enter your PIN to unlock the selected item.\"", Screen(host));
            // Back cancels the PIN popup: 155 follows 15 and nothing is launched.
            host.Key("XF86Back");
            Assert.Equal(new[] { 15, 155 }, Codes(results));
            Assert.Equal(0, Launches(host, "111299001912"));

            results = Launch(host, locked);
            // Each digit is a separate key press; the 100 ms wait lets the fourth digit's check
            // run before the screen is read.
            foreach (var d in "1234")
            {
                host.Key(d.ToString());
            }
            host.Wait(100);
            Assert.Contains("Incorrect PIN", Screen(host));
            // 0000 is accepted where 1234 was refused, so the list ends 15, 150, the app launches
            // once and its stored entry loses is_lock.
            foreach (var d in "0000")
            {
                host.Key(d.ToString());
            }
            host.Wait(100);
            Assert.Equal(new[] { 15, 150 }, Codes(results));
            Assert.Equal(1, Launches(host, "111299001912"));
            Assert.DoesNotContain("is_lock\":1", Vconf.GetString("db/was/apps"));

            // A PIN changed since is the one that unlocks.
            host.Set("system_settings/SecurityLockPasswordString", "1357");
            // Launch writes the locked entry back, so the popup shows again and the changed PIN
            // 1357 is checked.
            results = Launch(host, locked);
            foreach (var d in "1357")
            {
                host.Key(d.ToString());
            }
            host.Wait(100);
            Assert.Equal(new[] { 15, 150 }, Codes(results));
        }

        [Fact]
        public void UpdatePopup_LaterLaunchesTheOldVersion_UpdateInstallsThenLaunches()
        {
            using var host = new PluginHost();
            // The catalog entry for the same app id gives the update popup its size.
            host.Set("db/was/catalog", "[{\"app_id\":\"3201608010191\",\"title\":\"TuneIn Radio\",\"size\":10}]");
            const string old = "{\"app_id\":\"3201608010191\",\"title\":\"TuneIn Radio\",\"is_need_update\":1}";
            var results = Launch(host, old);
            Assert.Contains("title=\"Information\" \"A new version of this app is available. Update now?\"", Screen(host));
            // Right then Return picks the second button, which reports 14, 19 and then 150, with
            // kpi.update 2 on the middle result.
            host.Key("Right");
            host.Key("Return");
            Assert.Equal(new[] { 14, 19, 150 }, Codes(results));
            Assert.Equal(2, (int)results[1]["kpi"]["update"]);

            results = Launch(host, old);
            // Return on the first button reports 110 during the update and still ends with 150;
            // the stored entry then has is_need_update 0, and the app has launched twice in this
            // test.
            host.Key("Return");
            Assert.Contains(110, Codes(results));
            Assert.Equal(150, Codes(results).Last());
            Assert.Equal(2, Launches(host, "3201608010191"));
            Assert.Contains("\"is_need_update\":0", Vconf.GetString("db/was/apps"));

            // With noNeedCheckUpdate the popup is skipped and only 150 is reported.
            results = Launch(host, old, noNeedCheckUpdate: true);
            Assert.Equal(new[] { 150 }, Codes(results));
        }

        [Fact]
        public void SignInPopup_CancelStops_SignInOpensTheAccountPanel_LaunchesAfterSignIn()
        {
            using var host = new PluginHost();
            // A login status of 0 makes the app's is_need_login flag show the sign-in popup.
            host.Set("memory/sso/login_status", 0);
            const string app = "{\"app_id\":\"111299001912\",\"title\":\"VideoBox\",\"is_need_login\":1}";
            var results = Launch(host, app);
            Assert.Contains("title=\"Sign In\" \"You need to sign in to your Quavilor account to use this app. Sign in now?\"", Screen(host));
            // Right then Return cancels: 13 and 19, with kpi.login 2 on the second result, and no
            // launch.
            host.Key("Right");
            host.Key("Return");
            Assert.Equal(new[] { 13, 19 }, Codes(results));
            Assert.Equal(2, (int)results[1]["kpi"]["login"]);
            Assert.Equal(0, Launches(host, "111299001912"));

            results = Launch(host, app);
            // Return on Sign in opens the account panel without launching the app yet.
            host.Key("Return");
            Assert.Contains("launch com.quavilor.tv.account op=show_account_view caller=Tizen.TV.Service.AppLaunchPlugin", host.Output);
            Assert.Equal(0, Launches(host, "111299001912"));
            // Setting the login status to 1 alone lets the pending launch go on, so 150 appears
            // after the Set with no further call.
            host.Set("memory/sso/login_status", 1);
            Assert.Equal(new[] { 13, 19, 150 }, Codes(results));
            Assert.Equal(1, Launches(host, "111299001912"));
        }

        [Fact]
        public void GamepadPopup_WhenNoPadIsConnected_CancelRunAndAConnectedPad()
        {
            using var host = new PluginHost();
            host.Set("memory/gamepad/connected_count", 0);
            const string game = "{\"app_id\":\"3202203026841\",\"title\":\"Puzzle Town\",\"gamepad\":1}";
            var results = Launch(host, game);
            Assert.Contains("\"Connect a gamepad to enjoy Puzzle Town.\"", Screen(host));
            // Right then Return cancels, reporting 16 then 13.
            host.Key("Right");
            host.Key("Return");
            Assert.Equal(new[] { 16, 13 }, Codes(results));

            results = Launch(host, game);
            // Return on the first button runs the game without a pad, reporting 16 then 150.
            host.Key("Return");
            Assert.Equal(new[] { 16, 150 }, Codes(results));

            // With one pad connected no popup shows; both runs count as launches, two in all.
            host.Set("memory/gamepad/connected_count", 1);
            Assert.Equal(new[] { 150 }, Codes(Launch(host, game)));
            Assert.Equal(2, Launches(host, "3202203026841"));
        }

        [Fact]
        public void KoreanAgeRestrictedGame_WithoutAgeInfo_ShowsTheNotice_AndStops_StopHidesPopups()
        {
            using var host = new PluginHost();
            // A Korean country code with is_age_auth and an age limit shows the age notice when no
            // age information is set.
            host.Set("system_settings/LocationCountryIso3166Alpha2", "KR");
            const string game = "{\"app_id\":\"3202203026841\",\"title\":\"Puzzle Town\",\"is_age_auth\":1,\"app_age_limit\":19}";
            var results = Launch(host, game);
            Assert.Contains("본인인증이 필요합니다", Screen(host));
            // Return on the notice reports 9 then 155, and the game is not launched.
            host.Key("Return");
            Assert.Equal(new[] { 9, 155 }, Codes(results));
            Assert.Equal(0, Launches(host, "3202203026841"));

            host.Set("system_settings/LocationCountryIso3166Alpha2", "US");
            Launch(host, "{\"app_id\":\"111299001912\",\"title\":\"VideoBox\",\"is_lock\":1}");
            Assert.Contains("Pin1Line", Screen(host));
            // Stop removes a PIN popup that is still open.
            plugin.Value.CallAPI("Stop", null);
            Assert.DoesNotContain("Pin1Line", Screen(host));
        }
    }
}
