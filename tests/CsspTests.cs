using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>CSSP (006), run as `dotnet run --project 006_comquavilortvCSSP` with the wizard's launch request and messages.</summary>
    public class CsspTests
    {
        private const string Launch = "--extra Native_AppID=org.tizen.wizard --extra CSharp_AppID=com.quavilor.tv.CSSP --extra Oobe_Restart_Case=0 --extra Wizard_Entry_Type=";
        private const string Port = "message org.tizen.wizard_CSServiceProvider_MessagePort ";
        private const string Reply = "message org.tizen.wizard org.tizen.wizard_UGProviderSetup_MessagePort Current_Csharp_Page=";

        /// <summary>Server replies arrive in real time: each `wait` gives the loop a little of it.</summary>
        private static readonly string Settle = string.Concat(Enumerable.Repeat("wait 100\n", 80));

        private static string Cssp(string input, string entryType = "0")
        {
            Servers.ServerHost.Start();
            return Run("006_comquavilortvCSSP", "CSSP", input, Launch + entryType);
        }

        [Fact]
        public void Start_PnpEntryTakesMonopolyAndReportsSupportAfterTheConfiguration()
        {
            string output = Cssp(Settle);
            Assert.Contains("priority Monopoly", output);
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Support", output);
            Assert.Contains(Reply + "ProviderSelPage Message_From_Csharp=Support", output);

            string menu = Cssp(Settle, "6");
            Assert.DoesNotContain("priority", menu);
        }

        [Fact]
        public void Wizard_ShowZipCodePageThenHideIt()
        {
            string output = Cssp(Settle + Port + "Message_Type=Show_Page_Name Show_Page_Name=ZipCodePage Page_Direction=next Total_Step_Count=5 Current_Step_Num=2 First_Showing_Page=ZipCodePage\n" + Settle + "dump\n"
                + Port + "Message_Type=Hide_Csharp_App Hide_Page_Name=ZipCodePage\ndump\n");
            var screens = Screens(output);
            Assert.Contains("\"Find your service provider\"", screens[0]);
            Assert.Contains("CSSPCheckBox \"All locations\" [ ]", screens[0]);
            Assert.Contains("\"Example: 10001\"", screens[0]);
            Assert.Contains(Reply + "ZipCodePage Message_From_Csharp=Show_Skip_Btn", output);
            Assert.DoesNotContain("Find your service provider", screens.Last());
        }
    }
}
