/*
 * A singleton that shows continue-watching items as image tiles in a given layout. Init stores the
 * layout and a JSON array, then CreateItem builds one focusable tile per element, keeping the app
 * ID and title in the tile name and the payload in SubText1. Pressing Return on a tile opens the
 * DeeplinkTest popup with that payload marked as already built. Hide detaches the key handlers,
 * disposes the tiles and ends the test tool server.
 */
using System;
using System.Text.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Builder;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.SAFCommonPluginLog;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.SAFTest
{
    class ContinueWatchingView
    {
        public static ContinueWatchingView Instance = new ContinueWatchingView();
        private Layout rootLayout;
        /// <summary>
        /// Holds at most 100 tiles; an item array with more elements makes CreateItem throw
        /// IndexOutOfRangeException.
        /// </summary>
        private ImageTileBottom[] imageTile = new ImageTileBottom[100];
        private JsonElement cwItem;
        private int itemCount = 0;

        public void Init(Layout bgView, JsonElement items)
        {
            rootLayout = bgView;
            cwItem = items;
            CreateItem();
        }

        public void CreateItem()
        {
            PluginLogger.I("");

            // GetArrayLength throws unless the stored element is a JSON array. Each element must
            // have content_title, image_url, payload and app_id, or GetProperty throws
            // KeyNotFoundException.
            itemCount = cwItem.GetArrayLength();
            PluginLogger.I("itemCount == "+itemCount);
            for (int i = 0; i < itemCount; i++)
            {
                imageTile[i] = new ImageTileBottom("C_ImageTileBottom_05");
                imageTile[i].MainText = cwItem[i].GetProperty("content_title").ToString();
                imageTile[i].MainImageResourceURL = cwItem[i].GetProperty("image_url").ToString();
                imageTile[i].SubText1 = cwItem[i].GetProperty("payload").ToString();
                // For example, app x.y with title Movie at index 3 gives x.y+Movie3. The index
                // keeps names distinct for repeated items, and OnClickEvent splits on + to get the
                // app ID back.
                imageTile[i].Name = cwItem[i].GetProperty("app_id").ToString() + "+" + cwItem[i].GetProperty("content_title").ToString()+i.ToString();
                imageTile[i].KeyEvent += OnClickEvent;
                imageTile[i].Focusable = true;
                imageTile[i].UnitSize = new TV.FLUX.UnitSize(50, 40);

                rootLayout.Add(imageTile[i]);
            }

            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Only a Return key press in the Down state opens the popup. The handler always returns
        /// false, so the key event is never marked as consumed.
        /// </summary>
        private bool OnClickEvent(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.State = " + e.Key.State);
            PluginLogger.I("e.Key.KeyPressedName = " + e.Key.KeyPressedName);

            ImageTileBottom img = source as ImageTileBottom;
            if (img == null)
            {
                return false;
            }

            ImageTileBottom imageTile = source as ImageTileBottom;

            // Only the part before the first + is taken, so an app ID that itself contains + would
            // be cut short.
            string appId = imageTile.Name.Split("+")[0];
            string payload = imageTile.SubText1;

            PluginLogger.I("appId = " + appId + " payload = " + payload);

            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("Return"))
            {
                JObject param = new JObject();
                param["appID"] = appId;
                param["payload"] = payload;
                // Setting isUsedPayload to true makes the popup show, and LaunchApp send, the
                // stored payload unchanged instead of rebuilding it through MakePayload.
                param["isUsedPayload"] = true;
                CommonFunctions.ShowMSGBox(rootLayout, "callerId", "DeeplinkTest", param);
            }

            return false;
        }

        /// <summary>
        /// Only the first itemCount slots are cleared, and each is set to null so a repeated Hide
        /// skips it. The test tool server is ended on every call.
        /// </summary>
        public void Hide()
        {
            PluginLogger.I("");

            for (int i = 0; i < itemCount; i++)
            {
                if (imageTile[i] != null)
                {
                    imageTile[i].KeyEvent -= OnClickEvent;
                    imageTile[i].Dispose();
                    imageTile[i] = null;
                }
            }
            SAFTestToolServer.Instance.EndTestToolServer();
        }
    }
}
