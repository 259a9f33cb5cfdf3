/*
 * Builds and tears down a full-screen test view: a root layout holding a header, an info text
 * tile, and a vertical scroll view that wraps a grid into which image tiles are added at runtime.
 * Init must run before Show, before tiles are added and before continue-watching items are
 * rendered, because it creates the root and the grid those calls use. Show hooks the Back key,
 * focuses the info tile and starts the test tool server; Hide gives focus back, disposes the views
 * and stops the server. Each tile carries its app id in its Name and a deeplink id or JSON payload
 * in SubText1, and pressing Return on a tile reads both back into a message box.
 */
using System;
using System.Text.Json;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.SAFTest
{
    public class SAFTestMainView
    {
        private FluxView lastFocusedView = null;
        private RootLayout bgView;
        private Layout textTileLayout;
        private ScrollView scrollLayout;
        private Layout mainLayout;
        private Header header;
        private string callerId;
        private TextTileSingleLine textTile;
        private TextArea desArea;
        /// <summary>
        /// Tile storage has a fixed capacity of 100; itemCount is the index of the next free slot,
        /// and Hide resets it to zero.
        /// </summary>
        private ImageTileBottom[] imageTile = new ImageTileBottom[100];
        int itemCount = 0;
        /// <summary>
        /// One shared instance. Hide nulls the view fields but keeps the instance, so Init can
        /// later rebuild the view on it.
        /// </summary>
        public static SAFTestMainView Instance = new SAFTestMainView();
        /// <summary>
        /// Creation order matters: CreateBG must come first because every later step adds to
        /// bgView, and the header, info tile row and scroll view become its children in that order.
        /// callerID is kept for the message boxes opened from tiles.
        /// </summary>
        public void Init(FluxView lastFcous, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("DeeplinkTestPlugin Version is " + CommonDefines.SAFTestPluginVersion);
            lastFocusedView = lastFcous;
            CreateBG();
            CreateHeader();
            CreateTextTileLayout();
            CreateScrollAndMainLayout();
            callerId = callerID;
            bgView.UpdateLayout();
        }
        private void CreateBG()
        {
            bgView = new RootLayout(Tizen.NUI.Window.Instance.GetDefaultLayer(), Tizen.TV.FLUX.Component.LayoutTypes.Normal, true)
            {
                Name = "TestToolRootLayout",
            };
            bgView.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.Center;
        }
        private void CreateHeader()
        {
            header = new Header("C_Header_01")
            {
                UnitSizeHeight = 16,
                Text = "SAF Test Tool"
            };
            bgView.Add(header);
        }
        private void CreateTextTileLayout() {
            textTileLayout = new Layout(LayoutTypes.Normal);
            textTileLayout.UnitSize = new UnitSize(160, 10);
            textTileLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            textTileLayout.LayoutParam.Align = Aligns.TopCenter;
            textTileLayout.LayoutParam.ItemGap = 10;
            bgView.Add(textTileLayout);

            // This tile is the one Show gives initial focus to, and Hide disposes it.
            textTile = new TextTileSingleLine("C_TextTileSingleLine_01",true)
            {
                MainText = "[INFO] 9075 port is opened. Please use SRV or Given WebPage!"
            };
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            textTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            textTile.Name = "CheckBoxSingle";
            textTile.UpdateLayout();
            textTileLayout.Add(textTile);
            textTileLayout.UpdateLayout();
        }
        /// <summary>
        /// The grid sits inside a vertical scroll view so that rows of tiles beyond the visible
        /// area can still be reached.
        /// </summary>
        private void CreateScrollAndMainLayout() {
            scrollLayout = new ScrollView("Vertical");
            scrollLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            scrollLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            scrollLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgView.Add(scrollLayout);

            mainLayout = new Layout(LayoutTypes.Grid)
            {
                UnitPosition = new UnitPosition(5, 5)
            };
            mainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToChildren;
            mainLayout.LayoutParam.Align = Aligns.BottomStart;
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
        /// The tile Name packs the app id ahead of a "+" and then the title and slot index. For
        /// example, appId "a.b", title "Movie" and slot 3 give "a.b+Movie3". OnClickEvent recovers
        /// the app id as the text before the first "+", so an appId containing "+" is read back cut
        /// short. The index suffix keeps names distinct when titles repeat.
        /// </summary>
        public void CreateItemBoxWithDeeplinkID(string appId, string title = "title", string imageUrl = "", string deeplinkID = "") {

            PluginLogger.I("appId = "+appId + " deeplinkId = "+deeplinkID);

            imageTile[itemCount] = new ImageTileBottom("C_ImageTileBottom_05");
            imageTile[itemCount].MainText = title;
            imageTile[itemCount].MainImageResourceURL = imageUrl;
            imageTile[itemCount].SubText1 = deeplinkID;
            imageTile[itemCount].Name = appId + "+" + title + itemCount.ToString();
            imageTile[itemCount].KeyEvent += OnClickEvent;
            imageTile[itemCount].Focusable = true;
            imageTile[itemCount].UnitSize = new UnitSize(50, 40);
            mainLayout.Add(imageTile[itemCount]);
            itemCount++;
            mainLayout.UpdateLayout();
        }
        /// <summary>
        /// Differs from CreateItemBoxWithDeeplinkID only in logging a payload rather than a
        /// deeplink id. OnClickEvent tells the two kinds apart by the text in SubText1.
        /// </summary>
        public void CreateItemBoxWithPayload(string appId, string title = "title", string imageUrl = "", string payload = "")
        {
            PluginLogger.I("appId = "+appId + " payload = "+payload);
            imageTile[itemCount] = new ImageTileBottom("C_ImageTileBottom_05");
            imageTile[itemCount].MainText = title;
            imageTile[itemCount].MainImageResourceURL = imageUrl;
            imageTile[itemCount].SubText1 = payload;
            imageTile[itemCount].Name = appId + "+" + title + itemCount.ToString();
            imageTile[itemCount].KeyEvent += OnClickEvent;
            imageTile[itemCount].Focusable = true;
            imageTile[itemCount].UnitSize = new UnitSize(50, 40);
            mainLayout.Add(imageTile[itemCount]);
            itemCount++;
            mainLayout.UpdateLayout();
        }
        /// <summary>
        /// Requires Init first, since bgView and textTile must exist. Each call adds another
        /// Back-key subscription, while Hide removes only one.
        /// </summary>
        public void Show()
        {
            PluginLogger.I("");
            bgView.KeyEvent += KeyEventHandler;
            bgView.RaiseToTop();
            bgView.Show();
            FocusManager.Instance.SetCurrentFocusView(textTile);
            bgView.UpdateLayout();
            SAFTestToolServer.Instance.StartTestToolServer(bgView);
        }
        private void AddUserLog(string newLine)
        {
        }
        /// <summary>
        /// Runs for every key event on a tile, but it returns false even after handling Return, so
        /// the event is never consumed here.
        /// </summary>
        private bool OnClickEvent(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.State = "+e.Key.State.ToString()+",e.Key.KeyPressedName = "+e.Key.KeyPressedName);
            ImageTileBottom tiletile = source as ImageTileBottom;
            if (tiletile == null) return false;
            ImageTileBottom i = source as ImageTileBottom;
            string appID = i.Name.Split("+")[0];
            PluginLogger.I("appId  "+appID);
            string deeplinkID = i.SubText1;
            bool isPayload = false;
            // SubText1 counts as a payload when it starts with {"values":. So "{\"values\":[1]}"
            // sets isPayload to true, and "abc" leaves it false and is treated as a deeplink id.
            if(i.SubText1.StartsWith("{\"values\":")) {
                isPayload = true;
            } else {
                isPayload = false;
            }

            // Acting only on the key-down of Return keeps the key release from opening a second
            // message box.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("Return"))
            {
                JObject msg = new JObject();
                msg["appID"] = appID;
                // The "payload" key carries either the deeplink id or the JSON payload, and
                // isUsedPayload tells the receiver which one it is.
                msg["payload"] = deeplinkID;
                msg["isUsedPayload"] = isPayload;
                CommonFunctions.ShowMSGBox(bgView, callerId, "DeeplinkTest", msg);
            }

            return false;
        }
        /// <summary>
        /// Builds the JSON description of a two-button popup and hands it to PopupView. For a
        /// deeplink id, the message also shows the payload that CommonFunctions.MakePayload derives
        /// from it. appId, payload and isUsedPayload are sent again as fields, separately from the
        /// display text.
        /// </summary>
        private void MakePopup(string appId, string payload, bool isUsedPayload)
        {
            JObject jobject = new JObject();
            jobject["popupType"] = "show";
            jobject["title"] = "Deeplink Test";
            string message = "App ID : " + appId + "\n";
            if (isUsedPayload)
            {
                message += "Payload : " + payload + "\n";
            }
            else
            {
                message += "Deeplink ID : " + payload + "\n";
                message += "Payload : " + CommonFunctions.MakePayload(appId, payload, false) + "\n";
            }
            jobject["message"] = message;
            jobject["buttonNum"] = 2;
            jobject["button0Text"] = "Launch";
            jobject["button1Text"] = "Cancel";
            jobject["defaultFocus"] = 0;
            jobject["timer"] = 60000;
            jobject["appId"] = appId;
            jobject["payload"] = payload;
            jobject["isUsedPayload"] = isUsedPayload;
            PluginLogger.I("message = " + message);
            PopupView.Instance.Show(jobject);
        }
        /// <summary>
        /// Handles keys on the root view: a Back key-down hides the view and returns true to
        /// consume the key, and every other key is passed on.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.KeyPressedName = "+e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                Hide();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Renders into the same grid that holds the tiles, so Init must already have created
        /// mainLayout.
        /// </summary>
        public void RenderContinueWatchingItem(JsonElement items)
        {
            ContinueWatchingView.Instance.Init(mainLayout, items);
        }
        /// <summary>
        /// Focus is restored before anything is disposed, so focus does not stay on a tile that is
        /// about to be destroyed. Each field is nulled after disposal, so a second call skips the
        /// views already released.
        /// </summary>
        public void Hide()
        {
            PluginLogger.I("");
            if(lastFocusedView != null) {
                PluginLogger.I("lastFocusView = "+lastFocusedView?.ToString());
                FocusManager.Instance.SetCurrentFocusView(lastFocusedView);
            }
            if (textTile != null)
            {
                textTile.Dispose();
                textTile = null;
            }
            // Only slots below itemCount were filled, so the loop stops there. The click handler
            // is detached before each tile is disposed.
            for(int i=0;i<itemCount;i++)
            {
                if (imageTile[i] != null)
                {
                    imageTile[i].KeyEvent -= OnClickEvent;
                    imageTile[i].Dispose();
                    imageTile[i] = null;
                }
            }
            itemCount = 0;

            if (textTileLayout != null) {
                textTileLayout.Dispose();
                textTileLayout = null;
            }

            if (scrollLayout != null) {
                scrollLayout.Dispose();
                scrollLayout = null;
            }

            if (mainLayout != null)
            {
                mainLayout.Dispose();
                mainLayout = null;
            }
                
            // The root is released last, after its children, and its Back-key handler is removed
            // first.
            if (bgView != null)
            {
                bgView.KeyEvent -= KeyEventHandler;
                bgView.Dispose();
                bgView = null;
            }
            ContinueWatchingView.Instance.Hide();

            // Stops the server that Show started with this view's root.
            SAFTestToolServer.Instance.EndTestToolServer();
        }
    }
}
