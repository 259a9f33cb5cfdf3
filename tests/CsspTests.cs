/*
 * Drives the provider-setup app end to end through AppRunner. Each test builds one script of wait,
 * key, text, set, get, dump and wizard message commands, runs the app once, and checks the printed
 * output and the screens split from its dumps. Cssp starts the reply server and puts Settle ahead
 * of the script, so the launch-time replies come before scripted input. The entry type it appends
 * to Launch changes behaviour: the tests expect Monopoly priority and type=init for 0, and no
 * priority, type=menu and a change-provider popup for 6. Most tests repeat the ZIP-then-provider
 * path before the step under test.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>CSSP (006), run as `dotnet run --project 006_comquavilortvCSSP` with the wizard's launch request and messages.</summary>
    public class CsspTests
    {
        /// <summary>
        /// Wizard_Entry_Type is left last and empty so Cssp can append the entry type; the Start
        /// test also strips the Oobe_Restart_Case extra with a literal Replace, so that text must
        /// stay exactly as written here.
        /// </summary>
        private const string Launch = "--extra Native_AppID=org.tizen.wizard --extra CSharp_AppID=com.quavilor.tv.CSSP --extra Oobe_Restart_Case=0 --extra Wizard_Entry_Type=";
        /// <summary>
        /// Prefix of messages the wizard sends to the app; the trailing space lets callers append
        /// key=value fields directly.
        /// </summary>
        private const string Port = "message org.tizen.wizard_CSServiceProvider_MessagePort ";
        /// <summary>
        /// Prefix of the app's replies as printed; ending at Current_Csharp_Page= lets tests append
        /// the page and Message_From_Csharp value, and the watcher test strips it to compare only
        /// the remainders.
        /// </summary>
        private const string Reply = "message org.tizen.wizard org.tizen.wizard_UGProviderSetup_MessagePort Current_Csharp_Page=";

        /// <summary>Server replies arrive in real time: each `wait` gives the loop a little of it.</summary>
        private static readonly string Settle = string.Concat(Enumerable.Repeat("wait 100\n", 40));

        /// <summary>
        /// The step numbers are fixed at 2 of 5, which is why the device test expects the speech
        /// "Step 2 of 5"; the trailing Settle gives the page time to build and reply before the
        /// next command.
        /// </summary>
        private static string Show(string page, string direction = "next") => Port + $"Message_Type=Show_Page_Name Show_Page_Name={page} Page_Direction={direction} Total_Step_Count=5 Current_Step_Num=2 First_Showing_Page=ZipCodePage\n" + Settle;

        /// <summary>OK on the ZIP field opens the number pad (org.tizen.function-osd); it types the ZIP and closes with Done (0) or Return (2).</summary>
        private static string NumPad(string zip, int close = 0) => $"key Return\nset memory/function-osd/number_pad_show 1\ntext {zip}\nset memory/function-osd/number_pad_show {close}\n" + Settle;

        /// <summary>
        /// A null country leaves settings null, so Run gets no setting overrides; passing KR or CA
        /// writes db/comss/countrycode, which switches the ZIP page to the location popup or the
        /// letter keyboard.
        /// </summary>
        private static string Cssp(string input, string entryType = "0", string country = null)
        {
            // The ZIP, lineup and provider steps send requests to this server, so it is started
            // before each app run.
            Servers.ServerHost.Start();
            var settings = country == null ? null : new Dictionary<string, object> { ["db/comss/countrycode"] = country };
            // Launch plus the entry type forms the full launch request, e.g.
            // "...Wizard_Entry_Type=6" for the menu entry.
            return Run("006_comquavilortvCSSP", "CSSP", Settle + input, Launch + entryType, settings);
        }

        [Fact]
        public void Start_PnpEntryTakesMonopolyAndReportsSupportAfterTheConfiguration()
        {
            string output = Cssp("");
            Assert.Contains("priority Monopoly", output);
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Support", output);
            Assert.Contains(Reply + "ProviderSelPage Message_From_Csharp=Support", output);

            // Entry type 6 must request no priority at all, so the whole output is checked for the
            // word.
            string menu = Cssp("", "6");
            Assert.DoesNotContain("priority", menu);

            // A launch request without Oobe_Restart_Case still starts the app.
            string noRestartCase = Run("006_comquavilortvCSSP", "CSSP", Settle, Launch.Replace("--extra Oobe_Restart_Case=0 ", "") + "0");
            // Replace removes the extra together with its trailing space, leaving
            // "...CSharp_AppID=... --extra Wizard_Entry_Type=0", and Settle is the only input.
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Support", noRestartCase);
        }

        [Fact]
        public void Wizard_ShowZipCodePageThenHideItThenExit()
        {
            // Three dumps are taken but only two screens are expected: after Exit_Csharp_App the
            // last dump adds no screen.
            string output = Cssp(Show("ZipCodePage") + "dump\n"
                + Port + "Message_Type=Hide_Csharp_App Hide_Page_Name=ZipCodePage\ndump\n" + Port + "Message_Type=Exit_Csharp_App\ndump\n");
            var screens = Screens(output);
            Assert.Contains("\"Find your service provider\"", screens[0]);
            Assert.Contains("CSSPCheckBox \"All locations\" [ ]", screens[0]);
            Assert.Contains("\"Example: 10001\"", screens[0]);
            // Show_Skip_Btn is reported while the ZIP page is shown.
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Show_Skip_Btn", output);
            // After Hide_Csharp_App the second snapshot no longer holds the page title.
            Assert.DoesNotContain("Find your service provider", screens[1]);
            Assert.Equal(2, screens.Count);
        }

        [Fact]
        public void Zip_NumberPadEntryRequestsLineupsWritesTheZipAndGoesNext()
        {
            // OK launches function-osd with type NUM_ZIP; typing the ZIP and closing with Done (0)
            // submits it, and the final get prints what was stored.
            string output = Cssp(Show("ZipCodePage") + NumPad("10001") + "get db/provider_setup/entered_zipcode\n");
            Assert.Contains("launch org.tizen.function-osd launch_mode=launch_no_toggle skipdone=skip type=NUM_ZIP", output);
            // The KPI says input=manual even though the ZIP came through the number pad.
            Assert.Contains("kpi 21_tvpnp INPUTZIP EV082 {fnlzip=10001;input=manual}", output);
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Goto_Next", output);
            Assert.Contains("setting db/provider_setup/entered_zipcode 10001", output);
        }

        [Fact]
        public void Zip_KoreaPicksRegionThenCityFromTheLocationPopup()
        {
            // With country KR, OK opens a location popup instead of the pad; after Right then Down
            // the dump shows the Jung-gu tile focused (the trailing *), and OK stores 11020 as the
            // ZIP.
            string output = Cssp(Show("ZipCodePage") + "key Return\n" + Settle + "key Right\n" + Settle + "key Down\n" + Settle + "dump\nkey Return\n" + Settle + "get db/provider_setup/entered_zipcode\n", country: "KR");
            Assert.Contains("LocationPopupListTile \"Jung-gu\" size=43x10 *", Screens(output)[0]);
            Assert.Contains("speak Popup, Jung-gu", output);
            Assert.Contains("kpi 21_tvpnp INPUTZIP EV082 {fnlzip=11020;input=manual}", output);
            Assert.Contains("setting db/provider_setup/entered_zipcode 11020", output);
        }

        [Fact]
        public void Provider_ListsLineupsWithTwoTrailingRowsAndWritesTheChoice()
        {
            string output = Cssp(Show("ZipCodePage") + NumPad("10001") + Show("ProviderSelPage") + "dump\nkey Down\nkey Return\n" + Settle + "get db/mw/mso_config\n");
            // Each ProviderListTile line carries its label as the first quoted text, so for
            // `ProviderListTile "X" size=...` the split on '"' gives ["ProviderListTile ", "X", "
            // size=..."] and index 1 is the name.
            var rows = Screens(output)[0].Split('\n').Where(l => l.Contains("ProviderListTile")).Select(l => l.Trim().Split('"')[1]);
            // The two lineups returned for 10001 come first, then the two fixed rows; Down from
            // the first row and OK picks the second lineup.
            Assert.Equal(new[] { "Spectrum Cable Box", "DIRECTV Satellite", "My service provider is not listed", "I don't have a service provider" }, rows);
            Assert.Contains("kpi 21_tvpnp PROVIDER EV006 {zc=Y;provider=DIRECTV Satellite;device=X;autoselected=N}", output);
            Assert.Contains(Reply + "ProviderSelPage Message_From_Csharp=Goto_Next", output);
            // The choice is saved to db/mw/mso_config as JSON holding the provider name and its
            // lineup ID.
            Assert.Contains("\"strProviderName\":\"DIRECTV Satellite\",\"strLineUpID\":\"L-200-1\"", output);
        }

        [Fact]
        public void Complete_ShowsTheSummaryAndOkGoesNext()
        {
            // OK with no move takes the first row, which the summary then names as the provider.
            string output = Cssp(Show("ZipCodePage") + NumPad("10001") + Show("ProviderSelPage") + "key Return\n" + Settle
                + Show("ProviderCompletePage") + "dump\nkey Return\n");
            string page = Screens(output)[0];
            Assert.Contains("\"Setup Complete\"", page);
            // The summary is one label whose lines are joined by \n, so the expected text embeds
            // the breaks.
            Assert.Contains("\"Location: 10001\nService Provider: Spectrum Cable Box\nSource: Cable or satellite box\"", page);
            // The trailing * marks OK as the focused button.
            Assert.Contains("ButtonBasicText \"OK\" size=49x9 *", page);
            Assert.Contains(Reply + "ProviderCompletePage Message_From_Csharp=Goto_Next", output);
        }

        [Fact]
        public void Popup_InvalidZipShowsItsOkButtonAndHidesAfterTheTimeOut()
        {
            // The server answers 99999 as invalid; wait 31000 runs the loop past the popup's
            // time-out so the second dump shows it gone.
            string output = Cssp(Show("ZipCodePage") + NumPad("99999") + "dump\nwait 31000\ndump\n");
            var screens = Screens(output);
            Assert.Contains("CSSPPopup #popup \"The ZIP code is invalid. Try again.\"\n    ButtonBasicText \"OK\" *", screens[0]);
            Assert.DoesNotContain("CSSPPopup", screens[1]);
            // An invalid ZIP must not advance the wizard.
            Assert.DoesNotContain("Goto_Next", output);
        }

        [Fact]
        public void Mobile_GetUiDataSetAddressAndGetProviders()
        {
            // Mobile requests travel as single-quoted JSON in Mobile_Oobe_Setup: getUiData on the
            // ZIP page returns a sample ZIP, setAddress submits 90001, and getUiData on the
            // provider page lists the lineups for that ZIP.
            string m = Port + "Message_Type=Mobile_Oobe_Setup ";
            string output = Cssp(m + "Show_Page_Name=ZipCodePage Mobile_Oobe_Setup={'step':'ZipCodePage','request':{'action':'getUiData'}}\n" + Settle
                + m + "Show_Page_Name=ZipCodePage Mobile_Oobe_Setup={'step':'ZipCodePage','submit':{'action':'setAddress','data':{'strZipCode':'90001','strCityName':''}}}\n" + Settle
                + m + "Show_Page_Name=ProviderSelPage Mobile_Oobe_Setup={'step':'ProviderSelPage','request':{'action':'getUiData'}}\n" + Settle);
            Assert.Contains("\"sample_zipcode\": \"10001\"", output);
            Assert.Contains(Reply + "Mobile_Oobe_Setup Message_From_Csharp={\"step\":\"ZipCodePage\",\"response\":{\"action\":\"setAddress\",\"data\":\"\",\"status\":\"OK\"", output);
            Assert.Contains("\"DEVICE_DISPLAY_NAME\": \"DIRECTV Satellite\"", output);
            // Only one lineup exists for 90001, so the first-row provider of 10001 must be absent;
            // the same ZIP lets the last test pick its provider by itself.
            Assert.DoesNotContain("Spectrum", output);
        }

        [Fact]
        public void Bnr_RestoreFillsTheZipAndChoosesTheRestoredProvider()
        {
            // Backup payload written to the BNR key before the restore trigger; its ZIP and
            // provider are what the ZIP field and the summary show afterwards.
            string backup = "{\"zipcode\":{\"zipcode\":\"10001\",\"cityname\":\"10001\"},\"devicetype\":\"X\",\"mbrname\":\"DIRECTV\",\"lineupid\":\"L-200-1\",\"providername\":\"DIRECTV Satellite\","
                + "\"source\":{\"etvsource\":9,\"etvsourcetype\":2,\"antennamode\":0,\"servicemode\":1},\"mso\":{\"id\":\"200\",\"name\":\"DIRECTV\"},\"countrycode\":\"US\"}";
            // The restore runs before the ZIP page is shown; the backup trigger between pages
            // makes the app write success to the report key, which get prints.
            string output = Cssp($"set db/bnr/<BNR_APP_ID> {backup}\nset memory/bnr/trigger restore\n" + Settle + Show("ZipCodePage") + "dump\n" + Show("ProviderSelPage")
                + "set memory/bnr/trigger backup\nget memory/bnr/report/<BNR_APP_ID>\n" + Show("ProviderCompletePage") + "dump\n");
            Assert.Contains("CSSPInputFieldS input=\"10001\"", Screens(output)[0]);
            Assert.Contains("Service Provider: DIRECTV Satellite", Screens(output)[1]);
            // autoselected=Y because the restored provider is chosen without any key press.
            Assert.Contains("kpi 21_tvpnp PROVIDER EV006 {zc=Y;provider=DIRECTV Satellite;device=X;autoselected=Y}", output);
            Assert.Contains("setting memory/bnr/report/<BNR_APP_ID> success", output);
        }

        [Fact]
        public void Watchers_PnpSourceCountryAndNetworkChanges()
        {
            // Watched settings change in order: pnp_source to DISPLAY_ONLY then HDMI, country and
            // locale to KR, then network off just before the ZIP page is shown.
            string output = Cssp("set db/wizard/pnp_source DISPLAY_ONLY\nset db/wizard/pnp_source HDMI\nset db/comss/countrycode KR\nset system_settings/LocaleCountry KR\n" + Settle
                + "set system_settings/NetworkStatus 0\n" + Show("ZipCodePage"));
            // Keeps only reply lines and cuts the prefix, leaving e.g. "ZipCodePage
            // Message_From_Csharp=Support".
            var replies = output.Split('\n').Where(l => l.StartsWith(Reply)).Select(l => l.Substring(Reply.Length)).ToList();
            // Skip(2) passes the two launch-time Support replies; the next three are the replies
            // to the watched changes, in the order they were set.
            Assert.Equal(new[] { "ProviderSelPage Message_From_Csharp=NotSupport", "ProviderSelPage Message_From_Csharp=Support", "ZipCodePage Message_From_Csharp=Support" }, replies.Skip(2).Take(3));
            // Showing the ZIP page with the network off ends with Goto_Next, and a NotSupport for
            // that page also appears among the replies.
            Assert.Contains("ZipCodePage Message_From_Csharp=Goto_Next", replies.Last());
            Assert.Contains("ZipCodePage Message_From_Csharp=NotSupport", replies);
        }

        [Fact]
        public void Device_MbrSourceEventExitKeyRotationAndSpeech()
        {
            // Entry type 5: after a provider is chosen, an MBR event with SourceType 10 rewrites
            // mso_config; then the ZIP page is shown going back, Left twice, rotation to Portrait,
            // and Exit.
            string output = Cssp(Show("ZipCodePage") + NumPad("10001") + Show("ProviderSelPage") + "key Return\n" + Settle
                + "set memory/mbr/event {\"EventType\":1,\"OnTVValue\":1,\"SourceType\":\"10\"}\nget db/mw/mso_config\n"
                + Show("ZipCodePage", "prev") + "key Left\nkey Left\nset memory/display_rotator/orientation Portrait\nwait 100\ndump\nkey XF86Exit\n", "5");
            // The MBR event's source is merged into the saved JSON next to the chosen provider's
            // name.
            Assert.Contains("\"source\":\"10\",\"strProviderName\":\"Spectrum Cable Box\"", output);
            Assert.Contains("speak Step 2 of 5, Find your service provider", output);
            // Only the last screen is checked, taken after the Portrait change and a 100 ms wait.
            Assert.Contains("Layout size=219x30", Screens(output).Last());
            Assert.Contains("kpi 21_tvpnp L01_LOCATION PG024 {du=1;type=universal_remote;terminate=complete}", output);
            // XF86Exit both logs the exit KPI and sends Exit_App for the ZIP page.
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Exit_App", output);
        }

        [Fact]
        public void Rule_NumberPadReturnKeepsThePageAndRequestsNothing()
        {
            // Closing the pad with Return (2) sends no Goto_Next, and the dumped field shows an
            // empty hint.
            string output = Cssp(Show("ZipCodePage") + NumPad("10001", 2) + "dump\n");
            Assert.DoesNotContain("Goto_Next", output);
            Assert.Contains("CSSPInputFieldS hint=\"\" size=118x10", Screens(output)[0]);
        }

        [Fact]
        public void Rule_LettersInTheSampleZipOpenTheKeyboardInstead()
        {
            // With country CA the sample ZIP has letters, so OK focuses the wide input field and
            // never launches function-osd; typed text and Return submit it.
            string output = Cssp(Show("ZipCodePage") + "key Return\n" + Settle + "dump\ntext K1A0B1\nkey Return\n" + Settle, "0", "CA");
            Assert.Contains("InputFieldWide #C_InputFieldW_01 hint=\"\" size=115x6 *", Screens(output)[0]);
            Assert.DoesNotContain("function-osd", output);
            Assert.Contains("kpi 21_tvpnp INPUTZIP EV082 {fnlzip=K1A0B1;input=manual}", output);
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Goto_Next", output);
        }

        [Fact]
        public void Rule_ChangeProviderPopupOnlyWhenEnteredFromProviderSetup()
        {
            // Shared script: choose the first provider, then return to the ZIP page with direction
            // prev and dump it.
            string again = Show("ZipCodePage") + NumPad("10001") + Show("ProviderSelPage") + "key Return\n" + Settle + Show("ZipCodePage", "prev") + "dump\n";
            // From entry type 6 the returned page shows a change-provider popup naming the current
            // source and provider with Yes focused, and the output carries type=menu.
            string setup = Cssp(again, "6");
            Assert.Contains("\"Current source: Cable or satellite box, provider: Spectrum Cable Box\"", Screens(setup).Last());
            Assert.Contains("ButtonBasicText \"Yes\" *", Screens(setup).Last());
            Assert.Contains("type=menu", setup);

            // From entry type 0 no such popup appears and the output carries type=init instead.
            string pnp = Cssp(again, "0");
            Assert.DoesNotContain("Current source", pnp);
            Assert.Contains("type=init", pnp);
        }

        [Fact]
        public void Rule_OneProviderForTheZipIsChosenByItself()
        {
            // 90001 has a single lineup, so showing the provider page picks it and sends Goto_Next
            // with no key press.
            string output = Cssp(Show("ZipCodePage") + NumPad("90001") + Show("ProviderSelPage") + "dump\n");
            Assert.Contains("provider=DIRECTV Satellite;device=X;autoselected=Y", output);
            Assert.Contains(Reply + "ProviderSelPage Message_From_Csharp=Goto_Next", output);
        }
    }
}
