/*
 * Runs the account nudge program as a separate process for each test through AppRunner.Run, types
 * commands on its standard input and checks the printed output. Nudge fixes the project folder and
 * program name. Lines picks output lines by prefix, while Screens and Focused, imported with
 * `using static`, pick out dumped screens and the focused view. Optional settings dictionaries set
 * the device state before launch, and extra arguments pass a caller and extras, so each test
 * compares the printed KPI, launch and speech lines for one device state.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>Account nudge (005), run as `dotnet run --project 005_comquavilortvAccountNudgeService` with typed commands.</summary>
    public class AccountNudgeTests
    {
        /// <summary>
        /// A null settings dictionary writes no overlay file, so the program starts with only the
        /// default settings.
        /// </summary>
        private static string Nudge(string input, string args = "", Dictionary<string, object> settings = null)
            => Run("005_comquavilortvAccountNudgeService", "AccountNudgeService", input, args, settings);

        /// <summary>
        /// Matching is a plain StartsWith, so a prefix such as "speak Checked" selects only those
        /// speech lines, and "speak " with its trailing space keeps the six-character prefix that
        /// the speech tests cut off.
        /// </summary>
        private static List<string> Lines(string output, string prefix) => output.Split('\n').Where(l => l.StartsWith(prefix)).ToList();

        [Fact]
        public void Start_SignedInExitsAtOnce_SignedOutShowsThePageAndLogsCallerCountAndWizardMode()
        {
            // A signed-in status makes the program print nothing at all, not even for the `dump`,
            // so the trimmed output is empty.
            Assert.Equal("", Nudge("dump\n", settings: new Dictionary<string, object> { ["memory/sso/login_status"] = 1 }).Trim());

            // The count extra, the caller and the wizard mode setting each end up in the show log
            // below: nudge_no=3, from=the caller id, fromtype=PNP_SETUP.
            string output = Nudge("dump\n", "--caller com.quavilor.tv.csfs --extra NUDGE_COUNT_FOR_BUNDLE=3", new Dictionary<string, object> { ["memory/wizard/wizard_mode"] = "PNP_SETUP" });
            // Single also proves that starting the page writes exactly one KPI line.
            Assert.Equal("kpi sso PG_LOGIN_NUDGE PG061 {action=show;nudge_no=3;from=com.quavilor.tv.csfs;fromtype=PNP_SETUP}", Lines(output, "kpi").Single());
            Assert.Contains("NudgeLayout #NudgePage", Screens(output).Single());
        }

        [Fact]
        public void Page_ShowsBenefits_FocusMovesBetweenButtonsAndCheckBox_EachFocusSpoken()
        {
            // Right, Down, Up and Left walk the focus from Sign in to Close, to the check box,
            // back to Close and back to Sign in, so the second dump shows Sign in focused again.
            string output = Nudge("dump\nkey Right\nkey Down\nkey Up\nkey Left\ndump\n");
            string screen = Screens(output)[0];
            Assert.Contains("NudgeTextBox #Title \"Sign in to your account\"", screen);
            // The page shows three benefits, each as one header line and one description line.
            Assert.Equal(3, screen.Split('\n').Count(l => l.Trim().StartsWith("NudgeTextBox #Header")));
            Assert.Equal(3, screen.Split('\n').Count(l => l.Trim().StartsWith("NudgeTextBox #Description")));
            Assert.Equal("ButtonText #SignIn \"Sign in\" *", Focused(screen));
            Assert.Contains("NudgeCheckBox #CheckBox \"Don't show again\" [ ]", screen);

            // Substring(6) drops the "speak " prefix.
            var speech = Lines(output, "speak ").Select(l => l.Substring(6).Trim()).ToList();
            // The first spoken line reads the whole page, from the title through the benefits, and
            // ends on the focused button.
            Assert.StartsWith("Sign in to your account, Recommendations for you, Get shows", speech[0]);
            Assert.EndsWith("Sign in,Button", speech[0]);
            // The four later lines match the four key presses in order.
            Assert.Equal(new[] { "Close,Button", "Checkbox Unchecked", "Close,Button", "Sign in,Button" }, speech.Skip(1));
            Assert.Equal("ButtonText #SignIn \"Sign in\" *", Focused(Screens(output)[1]));
        }

        [Fact]
        public void Ok_SignInOpensAccountAndCloses_CloseButtonCloses_CheckBoxToggles()
        {
            // Return on the initially focused Sign in launches the account app and closes the
            // page, so the dump prints no screen.
            string output = Nudge("key Return\ndump\n");
            Assert.Contains("launch com.quavilor.tv.account op=http://tizen.org/appcontrol/operation/default CallerId=AccountNudgeService", output);
            Assert.Empty(Screens(output));

            // Right moves to Close, whose Return closes the page without launching anything.
            output = Nudge("key Right\nkey Return\ndump\n");
            Assert.Empty(Lines(output, "launch"));
            Assert.Empty(Screens(output));

            // Down from Sign in reaches the check box; two Returns toggle it on and off, each
            // followed by a dump.
            output = Nudge("key Down\nkey Return\ndump\nkey Return\ndump\n");
            // Concat lists one checked line and then one unchecked line, so the assertion needs
            // exactly one of each.
            Assert.Equal(new[] { "speak Checked", "speak Unchecked" }, Lines(output, "speak Checked").Concat(Lines(output, "speak Unchecked")));
            Assert.Equal("NudgeCheckBox #CheckBox \"Don't show again\" [x] size=60x6 *", Focused(Screens(output)[0]));
            Assert.Equal("NudgeCheckBox #CheckBox \"Don't show again\" [ ] size=60x6 *", Focused(Screens(output)[1]));
        }

        [Fact]
        public void Duration_PageClosesByItselfAtItsEnd_LightVersionAtHalf()
        {
            // At 29999 ms the page still shows; one more millisecond reaches 30000 and closes it,
            // so only the first dump prints a screen.
            string output = Nudge("wait 29999\ndump\nwait 1\ndump\n");
            Assert.Single(Screens(output));
            Assert.Contains("{action=timeout;", output);

            // With IsHalfOfMaxDuration the limit is 15000 ms, so the same one-millisecond step
            // closes the page at 15000.
            output = Nudge("wait 14999\ndump\nwait 1\ndump\n", "--extra IsHalfOfMaxDuration=true");
            Assert.Single(Screens(output));
            Assert.Contains("{action=timeout;", output);
        }

        [Fact]
        public void ExitKey_ClosesTheApp()
        {
            string output = Nudge("key XF86Exit\ndump\n");
            Assert.Empty(Screens(output));
            Assert.Contains("{action=exit;", output);
        }

        [Fact]
        public void Kpi_LoginNudgeLogGivesNudgeNumberCallerAndTheUsersChoice()
        {
            // The box is ticked before the page is closed, so the last KPI line is the close log
            // with dont_show_again=1; with no wizard mode set, fromtype reads SSO_ALONE_SETUP.
            string output = Nudge("key Down\nkey Return\nkey Up\nkey Right\nkey Return\n", "--caller com.quavilor.tv.csfs --extra NUDGE_COUNT_FOR_BUNDLE=2");
            Assert.Equal("kpi sso PG_LOGIN_NUDGE PG061 {action=close;dont_show_again=1;nudge_no=2;from=com.quavilor.tv.csfs;fromtype=SSO_ALONE_SETUP}", Lines(output, "kpi").Last());

            // With no caller and no count extra, nudge_no is -1 and from is empty.
            Assert.Contains("{action=show;nudge_no=-1;from=;", Nudge(""));
        }

        [Fact]
        public void SignIn_WithoutNetworkShowsAToastAndKeepsThePage_NoSpeechWhenTtsIsOff()
        {
            // A gateway value of 0 counts as no network, and TTS off silences every focus
            // announcement.
            string output = Nudge("key Return\ndump\n", settings: new Dictionary<string, object> { ["memory/dnet/gateway"] = 0, ["db/setting/accessibility/tts"] = false });
            // The toast is shown by launching the alert popup app with a 4-second timeout, and the
            // account app is not started.
            Assert.Contains("launch org.tizen.alert-syspopup op=http://tizen.org/appcontrol/operation/default type=toast text=No network connection. Check your network settings. timeout=4", output);
            Assert.DoesNotContain("launch com.quavilor.tv.account", output);
            Assert.Contains("ButtonText #SignIn \"Sign in\" *", Screens(output).Single());
            Assert.Empty(Lines(output, "speak"));
        }
    }
}
