/*
 * Builds a row of focusable image tiles from a JSON array of continue-watching items and opens a
 * deeplink-test popup when a tile is confirmed with Return. Init stores the target layout and the
 * array, then calls CreateItem, which adds one tile per element. Hide unhooks and disposes those
 * tiles and stops the test tool server. One shared Instance is exposed.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.SAFCommonPluginLog;
using System.Text.Json;

namespace Tizen.TV.Service.SAFTest
{
    internal class ContinueWatchingView
    {
        /// <summary>
        /// Tiles are kept by index so Hide can release them later; the array has 100 slots.
        /// </summary>
        private ImageTileBottom[] imageTile = new ImageTileBottom[100];
        private Layout rootLayout;
        private JsonElement cwItem;
        int itemCount;


        public static ContinueWatchingView Instance = new ContinueWatchingView();

        public ContinueWatchingView()
        {
        }

        public void Init(Layout bgView, JsonElement items)
        {
            rootLayout = bgView;
            cwItem = items;
            CreateItem();
        }

        public void CreateItem()
        {
            PluginLogger.I("");
            // GetArrayLength throws InvalidOperationException if cwItem is not a JSON array.
            // GetProperty below throws KeyNotFoundException when an element lacks one of the four
            // keys.
            itemCount = cwItem.GetArrayLength();
            PluginLogger.I("itemCount == " + itemCount.ToString());
            for (int i = 0; i < itemCount; i++)
            {
                imageTile[i] = new ImageTileBottom("C_ImageTileBottom_05");
                imageTile[i].MainText = cwItem[i].GetProperty("content_title").ToString();
                imageTile[i].MainImageResourceURL = cwItem[i].GetProperty("image_url").ToString();
                imageTile[i].SubText1 = cwItem[i].GetProperty("payload").ToString();
                // The name encodes app id, "+", title and index so OnClickEvent can recover the
                // app id. For example, app id "abc", title "Movie" and i = 2 give "abc+Movie2",
                // and Split("+")[0] yields "abc".
                imageTile[i].Name = cwItem[i].GetProperty("app_id").ToString() + "+" + cwItem[i].GetProperty("content_title").ToString() + i;
                imageTile[i].KeyEvent += OnClickEvent;
                imageTile[i].Focusable = true;
                imageTile[i].UnitSize = new UnitSize(50, 40);
                rootLayout.Add(imageTile[i]);
            }
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Every key event is logged, but only a Return key-down opens the popup. The method always
        /// returns false, so the event is never marked handled.
        /// </summary>
        private bool OnClickEvent(object source, View.KeyEventArgs e)
        {
            PluginLogger.I("e.Key.State = " + e.Key.State.ToString());
            PluginLogger.I("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            if (source as ImageTileBottom == null)
                return false;

            var v = source as ImageTileBottom;

            var appId = v.Name.Split("+")[0];
            var payload = v.SubText1;
            PluginLogger.I("appId = " + appId + " payload = " + payload);

            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("Return"))
            {
                JObject paramData = new JObject();
                paramData["appID"] = appId;
                paramData["payload"] = payload;
                // The tile's SubText1 already holds the item's finished payload, so the popup
                // shows it as is instead of building one with MakePayload.
                paramData["isUsedPayload"] = true;
                    CommonFunctions.ShowMSGBox(rootLayout, "callerId", "DeeplinkTest", paramData);
            }
            return false;
        }

        public void Hide()
        {
            PluginLogger.I("");

            // The loop runs only up to itemCount from the last CreateItem. Nulling each slot makes
            // a second Hide skip tiles that were already released.
            for (int i =0; i<itemCount;i++)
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
