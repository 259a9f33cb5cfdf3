/*
 * Runs the quick-launch bar through AppRunner with typed commands and optional settings, then
 * checks its launch requests, speech and dumped screens. QuickLaunch wraps Run for the project,
 * Last takes the final screen, and FocusedIcon cuts out the focused item so a test can check which
 * icon image it shows. Most scripts start with wait 500 so the bar is up before keys arrive. Each
 * settings dictionary switches features, region, source or network state for one run, and some
 * tests change a dictionary between runs.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>QuickLaunch (014), run as `dotnet run --project 014_QuickLaunch` with typed commands.</summary>
    public class QuickLaunchTests
    {
        /// <summary>
        /// The optional settings are handed to Run unchanged.
        /// </summary>
        private static string QuickLaunch(string input, string args = "", Dictionary<string, object> settings = null)
            => Run("014_QuickLaunch", "QuickLaunch", input, args, settings);

        /// <summary>
        /// A hidden window dumps as "(window hidden)", which several tests compare against.
        /// </summary>
        private static string Last(string output) => Screens(output).Last();

        private static string FocusedIcon(string screen)
        {
            var lines = screen.Split('\n').ToList();
            // Focused lines end in " *"; the index is -1 when nothing is focused.
            int i = lines.FindIndex(l => l.EndsWith(" *"));
            // For lines [a, "b *", c, d, e, f], i is 1 and the result joins b, c, d and e; null
            // comes back when nothing is focused, which makes the callers' Contains checks fail.
            return i < 0 ? null : string.Join("\n", lines.Skip(i).Take(4));
        }

        [Fact]
        public void Start_PlainLaunchPreloadsQuickSettingsAndShowsTheBar_PreloadHides()
        {
            // A plain launch preloads quick settings in the background and starts function-osd,
            // then speaks the three-item summary with the 123 pad first.
            string output = QuickLaunch("wait 500\ndump\n");
            Assert.Contains("launch com.quavilor.tv.quicksetting op=http://tizen.org/appcontrol/operation/default launch_mode=init __K_BG_LAUNCH=enable", output);
            Assert.Contains("launch org.tizen.function-osd", output);
            Assert.Contains("speak Quick settings and control pads, 3 items, 123 Pad, button", output);
            string screen = Last(output);
            Assert.Contains("MainLayout bg=res/quicklaunch_bg.png", screen);
            Assert.Contains("quicklaunch_button_smartthings_unfocused", screen);

            // launch_type=preload keeps the window hidden and silent.
            string preload = QuickLaunch("wait 500\ndump\n", "--extra launch_type=preload");
            Assert.Equal("(window hidden)", Last(preload));
            Assert.DoesNotContain("speak", preload);
        }

        [Fact]
        public void Buttons_ColorPadWhereColorKeysAreSeparate_SmartThingsByFeature_FocusBySource()
        {
            // This setting pair adds a color pad, giving four items with the color button focused.
            var europe = new Dictionary<string, object> { ["com.quavilor/featureconf/sc_type"] = 10, ["db/system/country"] = 23 };
            string screen = Last(QuickLaunch("wait 500\ndump\n", settings: europe));
            Assert.Equal(4, screen.Split('\n').Count(l => l.Trim().StartsWith("AppsItemView")));
            Assert.Contains("quicklaunch_button_color.svg", FocusedIcon(screen));

            // Adding the DTV type flag to the same dictionary moves the starting focus to the 123
            // pad.
            europe["SYSTEM_INFO_FEATURE_DTV_TYPE"] = 1;
            Assert.Contains("quicklaunch_button_123_focused", FocusedIcon(Last(QuickLaunch("wait 500\ndump\n", settings: europe))));

            // On HDMI1 with the butler feature off only two items remain, and focus starts on
            // settings.
            var hdmiNoButler = new Dictionary<string, object> { ["memory/tvservice/current_source"] = "HDMI1", ["com.quavilor/featureconf/digitalbutler.support"] = false };
            screen = Last(QuickLaunch("wait 500\ndump\n", settings: hdmiNoButler));
            Assert.Equal(2, screen.Split('\n').Count(l => l.Trim().StartsWith("AppsItemView")));
            Assert.Contains("quicklaunch_button_settings_focused", FocusedIcon(screen));

            screen = Last(QuickLaunch("wait 500\ndump\n", settings: new Dictionary<string, object> { ["db/menu/maintenance_mode"] = 1 }));
            // Maintenance mode drops the third, sign-in-backed button.
            Assert.DoesNotContain("smartthings", screen);
        }

        [Fact]
        public void Ok_OnColor123AndQuickSettings_SendsTheirLaunchRequests()
        {
            var europe = new Dictionary<string, object> { ["com.quavilor/featureconf/sc_type"] = 10, ["db/system/country"] = 23 };
            // OK, Right, OK, Right, OK walks the color, 123 and quick-settings items in the
            // four-item layout.
            string output = QuickLaunch("wait 500\nkey Return\nkey Right\nkey Return\nkey Right\nkey Return\n", settings: europe);
            // Skip(3) drops the launches sent during start-up, so only the three from the OK
            // presses are left.
            var launches = output.Split('\n').Where(l => l.StartsWith("launch ")).Skip(3).ToList();
            Assert.Equal(3, launches.Count);
            Assert.StartsWith("launch org.tizen.function-osd", launches[0]);
            Assert.Contains("type=color", launches[0]);
            Assert.StartsWith("launch org.tizen.function-osd", launches[1]);
            Assert.Contains("type=NUM_DEFAULT", launches[1]);
            Assert.StartsWith("launch com.quavilor.tv.quicksetting", launches[2]);
        }

        /// <summary>
        /// From the first of the three default items, two Rights reach the panel button that the
        /// next tests exercise.
        /// </summary>
        private const string OkOnSmartThings = "wait 500\nkey Right\nkey Right\nkey Return\n";

        [Fact]
        public void SmartThings_ChecksTermsSignInAndNetworkBeforeLaunchingThePanel()
        {
            // Each run sets one blocking condition: terms not agreed opens the nudge popup, and
            // enforced login with an account opens account sign-in.
            string output = QuickLaunch(OkOnSmartThings, settings: new Dictionary<string, object> { ["db/smarthub/disclaimer_agreed"] = false });
            Assert.Contains("launch org.tizen.alert-syspopup op=http://tizen.org/appcontrol/operation/default type=nudge app_name=QuickLaunch", output);

            var enforced = new Dictionary<string, object> { ["db/sso/enforce_login"] = true, ["db/sso/account_count"] = 1 };
            output = QuickLaunch(OkOnSmartThings, settings: enforced);
            Assert.Contains("launch com.quavilor.tv.account op=http://tizen.org/appcontrol/operation/default CallerId=QuickLaunch", output);

            // With enforced login and no accounts the nudge is sent instead, carrying
            // user_param=sso.
            enforced["db/sso/account_count"] = 0;
            output = QuickLaunch(OkOnSmartThings, settings: enforced);
            Assert.Contains("launch org.tizen.alert-syspopup op=http://tizen.org/appcontrol/operation/default type=nudge user_param=sso", output);

            // After login_status turns 1 a second OK launches the panel exactly once; preload
            // launches are not counted.
            output = QuickLaunch(OkOnSmartThings + "set memory/sso/login_status 1\nkey Return\n", settings: enforced);
            Assert.Single(output.Split('\n'), l => l.StartsWith("launch com.quavilor.tv.stpreview-quickpanel") && !l.Contains("preload"));

            // With dnet status 0 a Network Error popup appears and the panel is never launched.
            output = QuickLaunch(OkOnSmartThings + "dump\n", settings: new Dictionary<string, object> { ["memory/dnet/status"] = 0 });
            Assert.Contains("PopupBottom title=\"Network Error\"", Last(output));
            Assert.DoesNotContain(output.Split('\n'), l => l.StartsWith("launch com.quavilor.tv.stpreview-quickpanel") && !l.Contains("preload"));
        }

        [Fact]
        public void NudgeAnswer_OpensTermsOrAccountSetUp()
        {
            // The nudge's answer comes back as an app control: button=0 from the alert popup opens
            // the terms app, button=0 under enforced login opens account set-up, and button=1
            // opens nothing.
            string output = QuickLaunch(OkOnSmartThings + "appcontrol --caller org.tizen.alert-syspopup --extra button=0\n",
                settings: new Dictionary<string, object> { ["db/smarthub/disclaimer_agreed"] = false });
            Assert.Contains("launch com.quavilor.tv.smarthub-terms op=http://tizen.org/appcontrol/operation/default launch_type=LaucnhForce", output);

            output = QuickLaunch(OkOnSmartThings + "appcontrol --extra button=0\n", settings: new Dictionary<string, object> { ["db/sso/enforce_login"] = true });
            Assert.Contains("launch com.quavilor.tv.account op=http://tizen.org/appcontrol/operation/default CallerId=QuickLaunch", output);

            output = QuickLaunch(OkOnSmartThings + "appcontrol --extra button=1\n", settings: new Dictionary<string, object> { ["db/sso/enforce_login"] = true });
            Assert.DoesNotContain("launch com.quavilor.tv.account", output);
        }

        [Fact]
        public void NetworkErrors_NoSavedNetwork_WifiOff_OtherErrors()
        {
            // Disconnected, wireless, Wi-Fi off and no saved network gives "No Network
            // Connection"; OK opens the wireless network settings page.
            var wireless = new Dictionary<string, object> { ["memory/dnet/status"] = 0, ["memory/dnet/gateway"] = 0, ["db/menu/network/network_type"] = "Wireless", ["db/wifi/enabled"] = 0 };
            string output = QuickLaunch(OkOnSmartThings + "dump\nkey Return\n", settings: wireless);
            Assert.Contains("PopupBottom title=\"No Network Connection\"", Last(output));
            Assert.Contains("launch org.tizen.NetworkSetting-Tizen op=http://tizen.org/appcontrol/operation/default caller_id=QuickLaunch start_page=NetworkWireless", output);

            wireless["db/wifi/saved_networks"] = "Home";
            // With a saved network the popup becomes "No Wi-Fi Connection"; OK shows a connecting
            // toast, and 1500 ms later a connected toast.
            output = QuickLaunch(OkOnSmartThings + "dump\nkey Return\ndump\nwait 1500\ndump\n", settings: wireless);
            var screens = Screens(output);
            Assert.Contains("PopupBottom title=\"No Wi-Fi Connection\"", screens[0]);
            Assert.Contains("PopupToast \"Connecting to the Wi-Fi network...\"", screens[1]);
            Assert.Contains("PopupToast \"Connected.\"", screens[2]);

            // Right then OK chooses the other popup button, which closes it without connecting.
            output = QuickLaunch(OkOnSmartThings + "key Right\nkey Return\ndump\n", settings: wireless);
            Assert.DoesNotContain("Popup", Last(output));
            Assert.DoesNotContain("Connecting", output);

            // With only dnet status 0, OK on the Network Error popup starts the connection test.
            output = QuickLaunch(OkOnSmartThings + "key Return\n", settings: new Dictionary<string, object> { ["memory/dnet/status"] = 0 });
            Assert.Contains("launch org.tizen.smarthub-connection-test op=http://tizen.org/appcontrol/operation/default caller_id=QuickLaunch", output);
        }

        [Fact]
        public void Keys_BackHides_ChannelHidesOnLiveTvOnly_MoreMovesFocus_OtherKeysRestartAutoHide()
        {
            // Back hides the bar; a channel key hides it on live TV but not on HDMI1.
            Assert.Equal("(window hidden)", Last(QuickLaunch("wait 500\nkey XF86Back\nwait 300\ndump\n")));
            Assert.Equal("(window hidden)", Last(QuickLaunch("wait 500\nkey XF86RaiseChannel\nwait 300\ndump\n")));
            var hdmi = new Dictionary<string, object> { ["memory/tvservice/current_source"] = "HDMI1" };
            Assert.NotEqual("(window hidden)", Last(QuickLaunch("wait 500\nkey XF86RaiseChannel\nwait 300\ndump\n", settings: hdmi)));

            // XF86More moves focus to the settings item.
            string screen = Last(QuickLaunch("wait 500\nkey XF86More\ndump\n"));
            Assert.Contains("quicklaunch_button_settings_focused", FocusedIcon(screen));

            // Any key restarts auto-hide: a key at 9000 ms keeps the bar up for another 9000 ms,
            // and 1500 ms more hides it, so the limit lies between 9000 and 10500 ms after the
            // last key.
            var screens = Screens(QuickLaunch("wait 9000\nkey 5\nwait 9000\ndump\nwait 1500\ndump\n"));
            Assert.NotEqual("(window hidden)", screens[0]);
            Assert.Equal("(window hidden)", screens[1]);
        }

        [Fact]
        public void FullScreenAppChangeHidesTheBar_OverlappingPanelIsPaused()
        {
            // Switching the full-screen app hides the bar and pauses the partial app set as
            // overlapping it.
            string output = QuickLaunch("wait 500\nset memory/appfw/current_fullscreen_appid org.tizen.browser\nwait 300\ndump\n",
                settings: new Dictionary<string, object> { ["memory/appfw/current_partial_appid"] = "com.quavilor.tv.quicksetting" });
            Assert.Contains("pause com.quavilor.tv.quicksetting", output);
            Assert.Equal("(window hidden)", Last(output));
        }

        [Fact]
        public void HighContrastSwapsPlates_RotationResizesTheHintRow()
        {
            // High contrast swaps the button plates to their acc images.
            var screens = Screens(QuickLaunch("wait 500\nset db/menu/system/accessibility/highcontrast 1\ndump\n"));
            Assert.Contains("quicklaunch_button_plate_acc_focused", screens[0]);

            var rotator = new Dictionary<string, object> { ["com.quavilor/featureconf/display_rotator.support"] = true };
            // Turning the display to Portrait narrows the hint row from 221 to 116.
            screens = Screens(QuickLaunch("wait 500\ndump\nset memory/display_rotator/orientation Portrait\ndump\n", settings: rotator));
            Assert.Contains("AIHintListView size=221x8", screens[0]);
            Assert.Contains("AIHintListView size=116x8", screens[1]);
        }

        [Fact]
        public void LocaleChange_ReloadsTheStrings()
        {
            // After the language change, Back hides the bar and a new app control shows it again,
            // so the summary is spoken in German.
            string output = QuickLaunch("wait 500\nset db/menu_widget/language de_DE.UTF-8\nkey XF86Back\nwait 300\nappcontrol\nwait 500\n");
            Assert.Contains("speak Schnelleinstellungen und Steuertasten, 3 Elemente", output);
        }

        [Fact]
        public void AIHintRow_UpReachesTheHints_OkSendsTheVoiceCommand_DownReturns()
        {
            // Up reaches the hint row, Right then OK sends the second hint's voice command, and
            // Down returns focus to the item row.
            string output = QuickLaunch("wait 500\nkey Up\ndump\nkey Right\nkey Return\nkey Down\ndump\n");
            var screens = Screens(output);
            Assert.Contains("AIHintItemView", Focused(screens[0]));
            Assert.Contains("launch org.tizen.voice-app op=http://tizen.org/appcontrol/operation/default cmd_from_mybixby=NumberOption Mock2", output);
            Assert.Contains("AppsItemView", Focused(screens[1]));
        }
    }
}
