/*
 * Builds and manages the test tool's screen as one shared instance: a header, an info tile, and a
 * scrollable grid of image tiles that the HTTP test server adds, one per deep-link or payload
 * request. Init must run before Show, because Show dereferences the root layout and focuses the
 * info tile that Init creates. Show starts the test server and listens for Back. Hide disposes the
 * views, resets the tile count, returns focus to the view passed to Init and stops the server, so
 * Init must run again before the next Show. Pressing Return on a tile opens a message box with the
 * tile's app ID and its deep-link ID or payload.
 */
using System;
using System.Net.Sockets;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using System.Text.Json;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using System.Xml.Serialization;
#nullable enable
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Tizen.TV.Service.SAFTest
{
    public class SAFTestMainView
    {
        /// <summary>
        /// The plugin and the test server both reach the UI through this shared instance.
        /// </summary>
        static public SAFTestMainView Instance = new SAFTestMainView();
        private RootLayout? bgView;
        private Layout? textTileLayout;
        private ScrollView? scrollLayout;
        private Layout? mainLayout;
        /// <summary>
        /// Hide returns focus to this view, which was given to Init.
        /// </summary>
        private FluxView? lastFocusedView = null;
        private Header? header;
        /// <summary>
        /// Kept from Init and passed to CommonFunctions.ShowMSGBox when a tile is activated.
        /// </summary>
        private string? callerId;

        private TextTileSingleLine? textTile = null;
        private TextArea? desArea = null;
        /// <summary>
        /// Fixed store of 100 tile slots. itemCount is both the next free slot and the number of
        /// tiles shown, and Hide disposes slots 0 to itemCount-1.
        /// </summary>
        ImageTileBottom[] imageTile = new ImageTileBottom[100];
        private int itemCount = 0;

        /// <summary>
        /// Builds the tree starting with the root layout, because the header, the info row and the
        /// scroll area are each added to it. The final UpdateLayout lays out the whole tree once
        /// every child is attached.
        /// </summary>
        public void Init(FluxView lastFcous, string callerID, UIPlugInEventHandler? callback = null)
        {
            PluginLogger.I("DeeplinkTestPlugin Version is " + CommonDefines.SAFTestPluginVersion);
            lastFocusedView = lastFcous;

            CreateBG();
            CreateHeader();
            CreateTextTileLayout();
            CreateScrollAndMainLayout();
            callerId = callerID;
            bgView!.UpdateLayout();
        }

        private void CreateBG() {
            // The root is placed on the window's default layer, aligned top-center, and every
            // other view of the tool is added beneath it.
            bgView = new RootLayout(Window.Instance.GetDefaultLayer())
            {
                Name = "TestToolRootLayout"
            };
            bgView.LayoutParam.Align = Aligns.TopCenter;
        }

        private void CreateHeader()
        {
            header = new Header("C_Header_01")
            {
                UnitSizeHeight = 16,
                Text = "SAF Test Tool"
            };

            bgView!.Add(header);
        }

        /// <summary>
        /// One-row horizontal layout that holds the info tile; Show gives this tile the initial
        /// focus.
        /// </summary>
        private void CreateTextTileLayout() {
            textTileLayout = new Layout(LayoutTypes.HLayout)
            {
                UnitSize = new UnitSize(160, 10)
            };

            textTileLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            textTileLayout.LayoutParam.Align = Aligns.Center;
            textTileLayout.LayoutParam.ItemGap = 10;

            bgView?.Add(textTileLayout);

            // The port in this text matches the server's listen prefix in SAFTestToolServer, so
            // both must change together.
            textTile = new TextTileSingleLine("C_TextTileSingleLine_01", true)
            {
                MainText = "[INFO] 9075 port is opened. Please use SRV or Given WebPage!",
            };
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            textTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            textTile.Name = "CheckBoxSingle";
            textTile.UpdateLayout();
            textTileLayout.Add(textTile);
            textTileLayout.UpdateLayout();
        }

        /// <summary>
        /// Vertical scroll view that fills the width and the height left by its siblings; the grid
        /// inside is where the tiles go.
        /// </summary>
        private void CreateScrollAndMainLayout() {
            scrollLayout = new ScrollView("Vertical");
            scrollLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            scrollLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentMinusSiblingMargin;
            scrollLayout.LayoutParam.ExpandWidthToUIArea = true;

            bgView?.Add(scrollLayout);

            mainLayout = new Layout(LayoutTypes.GridLayout)
            {
                UnitPosition = new UnitPosition(5, 5)
            };

            mainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSizeAndExpandToUpperBoundAndScrollToLowerBound;
            mainLayout.LayoutParam.Align = Aligns.TopLeft;
            mainLayout.LayoutParam.ItemGap = 10;
            mainLayout.LayoutParam.Padding = new Padding()
            {
                All = 10
            };
            scrollLayout.Add(mainLayout);

            mainLayout.UpdateLayout();
            scrollLayout.UpdateLayout();

        }

        /// <summary>
        /// The server's /deepLinkTestWithContentID handler calls this, and each call appends one
        /// tile in the next array slot. The name puts the app ID before the first '+': appId "a.b",
        /// title "Movie" and itemCount 3 give "a.b+Movie3", which OnClickEvent splits back to
        /// "a.b". SubText1 holds the deep-link ID, which is shown on the tile and read back when it
        /// is activated.
        /// </summary>
        public void CreateItemBoxWithDeeplinkID(string appId, string title = "title", string imageUrl = "", string deeplinkID = "")
        {
            PluginLogger.I("appId = " + appId + " deeplinkId = " + deeplinkID);
            imageTile[itemCount] = new ImageTileBottom("C_ImageTileBottom_05");
            imageTile[itemCount].MainText = title;
            imageTile[itemCount].MainImageResourceURL = imageUrl;
            imageTile[itemCount].SubText1 = deeplinkID;
            imageTile[itemCount].Name = appId + "+" + title + itemCount.ToString();
            imageTile[itemCount].KeyEvent += OnClickEvent;
            imageTile[itemCount].Focusable = true;
            imageTile[itemCount].UnitSize = new UnitSize(50, 40);
            mainLayout?.Add(imageTile[itemCount]);
            itemCount++;
            mainLayout?.UpdateLayout();
        }

        /// <summary>
        /// Same as CreateItemBoxWithDeeplinkID, except that SubText1 holds the raw payload.
        /// OnClickEvent tells the two kinds apart only by whether that text starts with {"values":,
        /// not by which method made the tile.
        /// </summary>
        public void CreateItemBoxWithPayload(string appId, string title = "title", string imageUrl = "", string payload = "")
        {
            PluginLogger.I("appId = " + appId + " payload = " + payload);
            imageTile[itemCount] = new ImageTileBottom("C_ImageTileBottom_05");
            imageTile[itemCount].MainText = title;
            imageTile[itemCount].MainImageResourceURL = imageUrl;
            imageTile[itemCount].SubText1 = payload;
            imageTile[itemCount].Name = appId + "+" + title + itemCount.ToString();
            imageTile[itemCount].KeyEvent += OnClickEvent;
            imageTile[itemCount].Focusable = true;
            imageTile[itemCount].UnitSize = new UnitSize(50, 40);
            mainLayout?.Add(imageTile[itemCount]);
            itemCount++;
            mainLayout?.UpdateLayout();
        }   

        /// <summary>
        /// Requires Init first, since bgView is dereferenced and textTile becomes the focus. The
        /// server starts here, so it serves requests only between Show and Hide;
        /// StartTestToolServer does nothing if its listener already exists.
        /// </summary>
        public void Show()
        {
            PluginLogger.I("");
            // Paired with the removal in Hide.
            bgView!.KeyEvent += KeyEventHandler;
            bgView.RaiseToTop();
            bgView.Show();
            FocusManager.Instance.SetCurrentFocusView(textTile);
            bgView.UpdateLayout();
            SAFTestToolServer.Instance.StartTestToolServer(bgView);
        }

        private void AddUserLog(string newLine) {
        }

        /// <summary>
        /// Receives every key event on a tile but acts only on Return key-down. It returns false in
        /// every case, so the key is never marked as handled.
        /// </summary>
        private bool OnClickEvent(object? source, View.KeyEventArgs e) {
            PluginLogger.I("e.Key.State = " + e.Key.State
                    + ",e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            // Ignores events from anything other than an ImageTileBottom.
            if (source as ImageTileBottom == null) {
                return false;
            }
            var imagetile = source as ImageTileBottom;
            // Recovers the app ID from the tile name, which CreateItemBox* built as appId + "+" +
            // title + index.
            string appId = imagetile!.Name.Split("+")[0];
            PluginLogger.I("appId  " + appId);
            string deeplinkId = imagetile.SubText1;
            bool isUsedPayload = false;
            
           
            // Payload mode is decided by a text prefix: a SubText1 like {"values":[...]} counts as
            // a payload, and any other text counts as a deep-link ID.
            if (imagetile.SubText1.StartsWith("{\"values\":")) {
                isUsedPayload = true;
            } else {
                isUsedPayload = false;
            }

            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("Return"))
            {
                JObject data = new JObject();
                data["appID"] = appId;
                data["payload"] = deeplinkId;
                data["isUsedPayload"] = isUsedPayload;
                // The JSON sends the tile text under "payload" for both kinds, and isUsedPayload
                // tells the receiver how to read it.
                CommonFunctions.ShowMSGBox(bgView!, callerId!, "DeeplinkTest", data);
            }
            return false;
        }

        /// <summary>
        /// Builds a two-button Launch/Cancel popup with a 60000 ms timer. A payload is shown as it
        /// is. A deep-link ID is shown together with the payload CommonFunctions.MakePayload builds
        /// from the app ID and that ID. The raw text and the flag are also stored in the popup data
        /// next to the display message.
        /// </summary>
        private void MakePopup(string appId, string payload, bool isUsedPayload) {
            JObject dataJobject = new JObject();
            dataJobject["popupType"] = "show";
            dataJobject["title"] = "Deeplink Test";
            var msgString = "App ID : " + appId + "\n";
            if (isUsedPayload) {
                msgString += "Payload : " + payload + "\n";
            } else {
                msgString += "Deeplink ID : " + payload + "\n";
                msgString += "Payload : " + CommonFunctions.MakePayload(appId, payload, false) + "\n";
            }
            dataJobject["message"] = msgString;
            dataJobject["buttonNum"] = 2;
            dataJobject["button0Text"] = "Launch";
            dataJobject["button1Text"] = "Cancel";
            dataJobject["defaultFocus"] = 0;
            dataJobject["timer"] = 60000;
            dataJobject["appId"] = appId;
            dataJobject["payload"] = payload;
            dataJobject["isUsedPayload"] = isUsedPayload;
            PluginLogger.I("message = " + msgString);
            PopupView.Instance.Show(dataJobject);
        }

        /// <summary>
        /// Root-level key handler, active between Show and Hide. Back key-down closes the tool and
        /// returns true to consume the key; all other keys pass through.
        /// </summary>
        private bool KeyEventHandler(object? source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                Hide();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Hands the grid layout and the items to ContinueWatchingView. mainLayout must exist, so
        /// this works only between Init and Hide.
        /// </summary>
        public void RenderContinueWatchingItem(JsonElement items) {
            ContinueWatchingView.Instance.Init(mainLayout!, items);
        }

        /// <summary>
        /// Focus goes back to the saved view before anything is disposed. Then the info tile, every
        /// tile (with its key handler removed), the layouts and the root are disposed and nulled.
        /// Last, the continue-watching view is hidden and the server stopped. After this, Init must
        /// run again before Show.
        /// </summary>
        public void Hide()
        {
            PluginLogger.I("");
            if (lastFocusedView != null)
            {
                PluginLogger.I("lastFocusView = " + lastFocusedView);
                FocusManager.Instance.SetCurrentFocusView(lastFocusedView);
            }

            if (textTile != null)
            {
                textTile.Dispose();
                textTile = null;
            }

            // Visits only the slots below itemCount; resetting the count to 0 lets the next Init
            // fill the array again from slot 0.
            for(int i = 0; i < itemCount; i ++) {
                if (imageTile[i] != null) {
                    imageTile[i].KeyEvent -= OnClickEvent;
                    imageTile[i].Dispose();
                    imageTile[i] = null;
                }
            }
            itemCount = 0;

            if (textTileLayout != null)
            {
                textTileLayout.Dispose();
                textTileLayout = null;
            }

            if (scrollLayout != null) {
                scrollLayout.Dispose();
                scrollLayout = null;
            }

            if (mainLayout != null) {
                mainLayout.Dispose();
                mainLayout = null;
            }

            if (bgView != null)
            {
                // Removes the handler added in Show, so a later Show adds it to the new root only
                // once.
                bgView.KeyEvent -= KeyEventHandler;
                bgView.Dispose();
                bgView = null;
            }
            ContinueWatchingView.Instance.Hide();
            SAFTestToolServer.Instance.EndTestToolServer();
        }
    }
}
