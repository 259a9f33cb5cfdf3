/*
 * Builds a fixed list of eleven sample tiles for the editor's choice row. Each tile opens an app
 * detail view instead of launching the app. Each uses a remote screenshot as its focused image and
 * a separate remote icon in extension.appicon, and carries the app ID that also appears in both
 * image paths. Tiles are numbered EDITORSCHOICE-0-0 through EDITORSCHOICE-0-10 in list order. A
 * new list and new tile objects are created on every call, so callers may change them freely.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class ATDummyEditorChoice : Singleton<ATDummyEditorChoice>
    {
        /// <summary>
        /// Static, like the other sample feeds, so callers use the type directly and need no
        /// singleton instance to get the data.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {
            List<TileData> tiles = new List<TileData>();

            TileData tile1 = new TileData();
            tile1.title = "ConnecTime";
            tile1.subtitle = "Installed";
            tile1.action_type = "AppDetail";
            // focused_icon holds a screenshot sized for the focused tile, and extension.appicon
            // holds the small app icon shown with it.
            tile1.focused_icon = "https://content-cdn.example/tvstore/contents/3202208028261/screenshot1_312x175_20230113081220260.jpg";
            // extension is used here without being created, so TileData must provide a non-null
            // extension when it is constructed.
            tile1.extension.appicon = "https://content-cdn.example/tvstore/contents/3202208028261/icon_80x80_20230117044452000.png";
            tile1.extra_app_id = "3202208028261";
            // Every tile in this list uses the app content tile type, so the row renders them all
            // the same way.
            tile1.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            // The middle 0 is the same for every tile, and the last number is the position. For
            // example, tile1 is index 0 and tile11 is index 10.
            tile1.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 0;
            tiles.Add(tile1);

            TileData tile2 = new TileData();
            tile2.title = "Privacy Choices";
            // Tiles without subtitle text get string.Empty, not null, so every tile has a subtitle
            // value.
            tile2.subtitle = string.Empty;
            tile2.action_type = "AppDetail";
            tile2.focused_icon = "https://content-cdn.example/tvstore/contents/3202001019999/screenshot1_312x175_20200120052938000.jpg";
            tile2.extension.appicon = "https://content-cdn.example/tvstore/contents/3202001019999/icon_80x80_20200115191342000.png";
            tile2.extra_app_id = "3202001019999";
            tile2.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 1;
            tile2.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile2);

            TileData tile3 = new TileData();
            tile3.title = "Internet";
            tile3.subtitle = "Installed";
            tile3.action_type = "AppDetail";
            tile3.focused_icon = "https://content-cdn.example/tvstore/contents/3202010022079/screenshot1_312x175_20201106091808000.jpg";
            tile3.extension.appicon = "https://content-cdn.example/tvstore/contents/3202010022079/icon_80x80_20201112135434000.png";
            tile3.extra_app_id = "3202010022079";
            tile3.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 2;
            tile3.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            // This is the only tile in this list with is_installed set to true; the other tiles
            // keep the TileData default.
            tile3.is_installed = true;
            tiles.Add(tile3);

            TileData tile4 = new TileData();
            tile4.title = "Security Center";
            tile4.subtitle = "Installed";
            tile4.action_type = "AppDetail";
            tile4.focused_icon = "https://content-cdn.example/tvstore/contents/3202009021877/screenshot1_312x175_20210112074325000.jpg";
            tile4.extension.appicon = "https://content-cdn.example/tvstore/contents/3202009021877/icon_80x80_20201104081736000.png";
            tile4.extra_app_id = "3202009021877";
            tile4.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 3;
            tile4.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile4);

            TileData tile5 = new TileData();
            tile5.title = "HealthMdeWorkoutTracker";
            tile5.subtitle = "Installed";
            tile5.action_type = "AppDetail";
            tile5.focused_icon = "https://content-cdn.example/tvstore/contents/3202306031423/screenshot1_312x175_20230808083326531.jpg";
            tile5.extension.appicon = "https://content-cdn.example/tvstore/contents/3202306031423/icon_80x80_20230808084257653.png";
            tile5.extra_app_id = "3202306031423";
            // Index 4 here matches this tile's place as the fifth entry.
            tile5.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 4;
            tile5.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile5);

            TileData tile6 = new TileData();
            tile6.title = "Quavilor Health";
            tile6.subtitle = string.Empty;
            tile6.action_type = "AppDetail";
            tile6.focused_icon = "https://content-cdn.example/tvstore/contents/3201909019211/screenshot1_312x175_20201221055106000.jpg";
            tile6.extension.appicon = "https://content-cdn.example/tvstore/contents/3201909019211/icon_80x80_20220413074221000.png";
            tile6.extra_app_id = "3201909019211";
            tile6.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 5;
            tile6.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile6);

            TileData tile7 = new TileData();
            tile7.title = "HealthMdeSetting";
            tile7.subtitle = string.Empty;
            tile7.action_type = "AppDetail";
            tile7.focused_icon = "https://content-cdn.example/tvstore/contents/3202306031424/screenshot1_312x175_20230808081159885.jpg";
            tile7.extension.appicon = "https://content-cdn.example/tvstore/contents/3202306031424/icon_80x80_20230808081152491.png";
            tile7.extra_app_id = "3202306031424";
            tile7.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 6;
            tile7.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            // The remaining tiles repeat the same set of fields and change only the title, images,
            // app ID and index.
            tiles.Add(tile7);

            TileData tile8 = new TileData();
            tile8.title = "HealthMdeDeviceConnector";
            tile8.subtitle = string.Empty;
            tile8.action_type = "AppDetail";
            tile8.focused_icon = "https://content-cdn.example/tvstore/contents/3202306031425/screenshot1_312x175_20230808073014767.jpg";
            tile8.extension.appicon = "https://content-cdn.example/tvstore/contents/3202306031425/icon_80x80_20230808073008607.png";
            tile8.extra_app_id = "3202306031425";
            tile8.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 7;
            tile8.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile8);

            TileData tile9 = new TileData();
            tile9.title = "virtual-channel-drm-test";
            tile9.subtitle = string.Empty;
            tile9.action_type = "AppDetail";
            tile9.focused_icon = "https://content-cdn.example/tvstore/contents/3202305031194/screenshot1_312x175_20230530052912741.jpg";
            tile9.extension.appicon = "https://content-cdn.example/tvstore/contents/3202305031194/icon_80x80_20230530052907410.png";
            tile9.extra_app_id = "3202305031194";
            tile9.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 8;
            tile9.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile9);

            TileData tile10 = new TileData();
            tile10.title = "ACR2DNATestApp";
            tile10.subtitle = string.Empty;
            tile10.action_type = "AppDetail";
            tile10.focused_icon = "https://content-cdn.example/tvstore/contents/3202007021396/screenshot1_312x175_20200728123656000.jpg";
            tile10.extension.appicon = "https://content-cdn.example/tvstore/contents/3202007021396/icon_80x80_20200728123656000.png";
            tile10.extra_app_id = "3202007021396";
            tile10.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 9;
            tile10.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile10);

            TileData tile11 = new TileData();
            tile11.title = "Gamepad";
            tile11.subtitle = string.Empty;
            tile11.action_type = "AppDetail";
            tile11.focused_icon = "https://content-cdn.example/tvstore/contents/3202206027659/screenshot1_312x175_20220607081441393.jpg";
            tile11.extension.appicon = "https://content-cdn.example/tvstore/contents/3202206027659/icon_80x80_20220607081433583.png";
            tile11.extra_app_id = "3202206027659";
            // The last tile brings the list to eleven entries. A tile added after it would
            // continue the index at 11.
            tile11.InstanceID = "EDITORSCHOICE-" + 0 + "-" + 10;
            tile11.type = ATDBHelper.Type.VPATAppContentTile.ToString();
            tiles.Add(tile11);

            // Tiles are returned in insertion order, which matches the index in each InstanceID.
            return tiles;
        }

    }
}
