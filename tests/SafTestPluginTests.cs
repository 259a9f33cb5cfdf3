/*
 * Drives the SAFTest UI plug-in through its local web server on port 9075. Each test opens the
 * tool over a focused caller tile and sends HTTP requests to its endpoints. It then checks the
 * window's text dump and the host's output for the popups, tiles and app launches those requests
 * cause. Keys injected through PluginHost answer the popups. Each test ends with Back, which the
 * first test shows closes the screen and stops the server, so the next test can open the tool
 * again.
 */
using System.Linq;
using System.Net.Http;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Tests
{
    /// <summary>The SAFTest plug-in (016), created as CommonSearch's debug popup does: by the name SAFAPITestPlugin, Init, Show.</summary>
    [Collection("platform")]
    public class SafTestPluginTests
    {
        /// <summary>
        /// All tests share one client; Get blocks on Result, so a refused connection surfaces as an
        /// exception, which the close test expects.
        /// </summary>
        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Paths are appended to the tool's fixed address, so query strings must already be
        /// URL-encoded, as the %20 and %7B in the tests are.
        /// </summary>
        private static string Get(string path) => http.GetStringAsync("http://localhost:9075" + path).Result;

        /// <summary>
        /// Dump writes the whole window to the host output; returning only the text after the
        /// current length gives a snapshot of this moment alone.
        /// </summary>
        private static string Screen(PluginHost host)
        {
            int start = host.Output.Length;
            Window.Dump();
            return host.Output.Substring(start);
        }

        private static (UIPlugIn tool, TextTileSingleLine caller) Open()
        {
            var layer = Window.Instance.GetDefaultLayer();
            // Removes views that earlier tests left on the default layer, except those named
            // popupBgLayout, so dumps and tile lookups see only this test's layout.
            foreach (var v in layer.Views.Where(v => v.Name != "popupBgLayout").ToList())
            {
                layer.Remove(v);
            }
            var callerLayout = new RootLayout(layer);
            var caller = new TextTileSingleLine("C_TextTileSingleLine_01", true) { MainText = "Menu 7" };
            callerLayout.Add(caller);
            // The caller tile holds focus when the tool opens, and closing the tool hands focus
            // back to it.
            FocusManager.Instance.SetCurrentFocusView(caller);
            var tool = UIPlugInFactory.Instance.CreateUIPlugIn("SAFAPITestPlugin");
            // The tool is initialised with the caller as its parent, the searchall app ID and no
            // event handler, then shown.
            tool.Init(caller, "com.quavilor.tv.searchall", null);
            tool.Show(null);
            return (tool, caller);
        }

        [Fact]
        public void OpenAndClose_ServerStopsWithTheScreenAndStartsOnTheNextShow()
        {
            using var host = new PluginHost();
            var (tool, caller) = Open();
            string screen = Screen(host);
            Assert.Contains("Header #C_Header_01 \"SAF Test Tool\"", screen);
            Assert.Contains("\"[INFO] 9075 port is opened. Please use SRV or Given WebPage!\" *", screen);
            Assert.Contains("Client Test Tool", Get("/"));

            // Back closes the screen, restores the caller's focus and stops the server, so Get
            // throws; calling Init and Show again restarts the server.
            host.Key("XF86Back");
            Assert.DoesNotContain("SAF Test Tool", Screen(host));
            Assert.Same(caller, FocusManager.Instance.GetCurrentFocusView());
            Assert.ThrowsAny<System.Exception>(() => Get("/"));

            tool.Init(caller, "com.quavilor.tv.searchall", null);
            tool.Show(null);
            Assert.Contains("Client Test Tool", Get("/"));
            host.Key("XF86Back");
        }

        [Fact]
        public void PingTestMsgAndAppInfo_ShowTheirPopups_OkBackAndTimerClose()
        {
            using var host = new PluginHost();
            Open();
            // Each endpoint raises a popup over the tool, and Return or Back closes it.
            Get("/ping");
            Assert.Contains("PopupBottom #POPUP title=\"PING TEST\" \"PING TEST SUCCESS\"", Screen(host));
            host.Key("Return");
            Assert.DoesNotContain("#POPUP", Screen(host));

            Get("/testmsg?msg=hello%20TV");
            Assert.Contains("title=\"Test Msg\" \"hello TV\"", Screen(host));
            host.Key("XF86Back");
            Assert.DoesNotContain("#POPUP", Screen(host));

            Get("/getAppInfo");
            // The app info popup closes on its own: it is still shown at 59 s and gone by 60.5 s,
            // leaving the tool itself open.
            Assert.Contains("title=\"App List Info\" \"Title: VideoBox\nAppId: \nStoreId: 111299001912", Screen(host));
            host.Wait(59000);
            Assert.Contains("#POPUP", Screen(host));
            host.Wait(1500);
            Assert.DoesNotContain("#POPUP", Screen(host));
            Assert.Contains("SAF Test Tool", Screen(host));
            host.Key("XF86Back");
        }

        [Fact]
        public void TestAppLaunch_AsksFirst_CancelKeepsIt_OkLaunchesWithTheQueryAsExtras()
        {
            using var host = new PluginHost();
            // The installed-app list maps store ID 111299001912 to the tizen ID that appears in
            // the launch line.
            host.Set("db/was/apps", "[{\"app_id\":\"111299001912\",\"title\":\"VideoBox\",\"tizen_id\":\"vbox.VideoBox\"}]");
            Open();
            // The confirm popup lists the app ID, an empty store ID and the other query pair;
            // Right then Return picks the second button, and no launch follows.
            Get("/testAppLaunch?__tizenID=org.example.player&movie=42");
            Assert.Contains("title=\"Confirm\" \"Do you want to launch below App?\n\nAppID: org.example.player\nStoreID: \nmovie: 42\n\"", Screen(host));
            host.Key("Right");
            host.Key("Return");
            Assert.DoesNotContain("launch org.example.player", host.Output);

            // The store ID is resolved through db/was/apps; Return on the default button launches
            // the app, and q=news travels as an extra on the launch line.
            Get("/testAppControl?__storeID=111299001912&q=news");
            host.Key("Return");
            Assert.Contains("launch vbox.VideoBox", host.Output);
            Assert.Contains("q=news", host.Output.Split('\n').Single(l => l.StartsWith("launch vbox.VideoBox")));
            host.Key("XF86Back");
        }

        [Fact]
        public void DeepLinkTiles_ByContentIdAndPayload_LaunchAfterThePopup()
        {
            using var host = new PluginHost();
            host.Set("db/was/apps", "[{\"app_id\":\"111299001912\",\"title\":\"VideoBox\",\"tizen_id\":\"vbox.VideoBox\"}]");
            // The app's search.format metadata is a payload template in which %%CONTENT_ID%% is
            // replaced by the deep-link ID, so m42 yields a movie value of m42 in the popup's
            // payload.
            host.Set("app_metadata/vbox.VideoBox", "{\"http://quavilor.com/tv/metadata/search.format\":\"{\\\"movie\\\":\\\"%%CONTENT_ID%%\\\"}\"}");
            Open();
            Get("/deepLinkTestWithContentID?__appID=111299001912&__contentsTitle=Moon&deeplinkID=m42&IMAGEURL=moon.png");
            Get("/deeplinkTestWithPayload?__appID=111299001912&__contentsTitle=Sun&PAYLOAD=%7B%22values%22%3A%22s7%22%7D");
            // Tile names join the app ID, a plus sign, the title and the tile's index, for example
            // 111299001912+Moon0.
            Assert.Contains("ImageTileBottom #111299001912+Moon0 \"Moon\" \"m42\"", Screen(host));

            // Tiles are found by walking every RootLayout's subtree; the asserts show tiles[0] is
            // the content-ID tile and tiles[1] the payload tile.
            var tiles = Window.Instance.GetDefaultLayer().Views.OfType<RootLayout>().SelectMany(Descendants).OfType<ImageTileBottom>().ToList();
            FocusManager.Instance.SetCurrentFocusView(tiles[0]);
            host.Key("Return");
            Assert.Contains("title=\"Deeplink Test\" \"App ID : 111299001912\nDeeplink ID : m42\nPayload : {\"values\":\"{\\\"movie\\\":\\\"m42\\\"}\"}\n\"", Screen(host));
            host.Key("Return");
            string launch = host.Output.Split('\n').Last(l => l.StartsWith("launch vbox.VideoBox"));
            Assert.Contains("Operation=DeepLink", launch);
            Assert.Contains("CallerId=com.quavilor.tv.SAFCommonPlugin", launch);

            FocusManager.Instance.SetCurrentFocusView(tiles[1]);
            host.Key("Return");
            Assert.Contains("\"App ID : 111299001912\nPayload : {\"values\":\"s7\"}\n\"", Screen(host));
            // Right then Return cancels the payload tile's popup, so the launch count stays at
            // one.
            host.Key("Right");
            host.Key("Return");
            Assert.Single(host.Output.Split('\n').Where(l => l.StartsWith("launch vbox.VideoBox")));
            host.Key("XF86Back");
        }

        [Fact]
        public void ContinueWatching_AddedItemsAreKept_ListedAsTiles_AndLaunch()
        {
            using var host = new PluginHost();
            host.Set("db/was/apps", "[{\"app_id\":\"111299001912\",\"title\":\"VideoBox\",\"tizen_id\":\"vbox.VideoBox\"}]");
            Open();
            Get("/addCWItem?__appID=111299001912&__contentId=ep1&__contentTitle=Episode%201&__payload=%7B%22values%22%3A%22ep1%22%7D&__imageUrl=ep1.png");
            // The second item belongs to another app. getCWItem filters by app ID, so only the
            // VideoBox item becomes a tile, named from its title Episode 1 and index 0.
            Get("/addCWItem?__appID=3201608010191&__contentId=r1&__contentTitle=Radio");
            Get("/getCWItem?__appID=111299001912");
            string screen = Screen(host);
            Assert.Contains("ImageTileBottom #111299001912+Episode 10 \"Episode 1\" \"{\"values\":\"ep1\"}\"", screen);
            Assert.DoesNotContain("Radio", screen);

            var tile = Window.Instance.GetDefaultLayer().Views.OfType<RootLayout>().SelectMany(Descendants).OfType<ImageTileBottom>().Single();
            FocusManager.Instance.SetCurrentFocusView(tile);
            host.Key("Return");
            Assert.Contains("\"App ID : 111299001912\nPayload : {\"values\":\"ep1\"}\n\"", Screen(host));
            host.Key("Return");
            // The stored payload is passed on the launch as PayLoad.
            Assert.Contains("PayLoad={\"values\":\"ep1\"}", host.Output.Split('\n').Single(l => l.StartsWith("launch vbox.VideoBox")));
            host.Key("XF86Back");
        }

        /// <summary>
        /// Lists a view and all of its descendants depth-first, with the view itself first.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Tizen.NUI.BaseComponents.View> Descendants(Tizen.NUI.BaseComponents.View v) =>
            new[] { v }.Concat(v.Children.SelectMany(Descendants));
    }
}
