/*
 * Builds a fixed list of four sample tiles for the downloaded apps row. Each tile launches an app
 * and points at a local icon file. The tiles differ mainly in their status flags (locked,
 * installed from USB, update needed, multi-screen), so each combination can be shown without real
 * data. Every call returns a new list with new tile objects.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.AppsTab
{
    public class ATDummyDownloaded : Singleton<ATDummyDownloaded>
    {
        /// <summary>
        /// Static, so callers use the type directly instead of going through the singleton
        /// instance.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {
            List<TileData> tiles = new List<TileData>();

            TileData tile1 = new TileData();
            tile1.title = "Sheltering Tree";
            tile1.subtitle = string.Empty;
            tile1.action_type = "LaunchApp";
            tile1.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016535/152x152.png";
            tile1.extra_app_id = "3201808016779";
            tile1.type = ATDBHelper.Type.VPATDownloadaedAppTile.ToString();
            // Instance IDs follow DOWNLOADED-0-n, where n is the tile's position in the list, from
            // 0 to 3.
            tile1.InstanceID = "DOWNLOADED-" + 0 + "-" + 0;
            tile1.is_installed = true;
            tile1.is_lock = true;
            tiles.Add(tile1);

            TileData tile2 = new TileData();
            tile2.title = "Dynamic Filter";
            tile2.subtitle = string.Empty;
            tile2.action_type = "LaunchApp";
            tile2.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006020962/152x152.png";
            tile2.extra_app_id = "3202006020962";
            tile2.InstanceID = "DOWNLOADED-" + 0 + "-" + 1;
            tile2.type = ATDBHelper.Type.VPATDownloadaedAppTile.ToString();
            tile2.is_installed = true;
            tile2.is_usb_installed = true;
            // This is the only tile with the multi-screen flag set.
            tile2.is_multi_screen2 = true;
            tiles.Add(tile2);

            TileData tile3 = new TileData();
            tile3.title = "Apple TV";
            tile3.subtitle = string.Empty;
            tile3.action_type = "LaunchApp";
            tile3.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016597/152x152.png";
            tile3.extra_app_id = "3201807016597";
            tile3.InstanceID = "DOWNLOADED-" + 0 + "-" + 2;
            tile3.type = ATDBHelper.Type.VPATDownloadaedAppTile.ToString();
            tile3.is_installed = true;
            tile3.is_lock = true;
            // This tile and the next both carry the lock, update needed and USB install flags
            // together.
            tile3.is_need_update = true;
            tile3.is_usb_installed = true;
            tiles.Add(tile3);

            TileData tile4 = new TileData();
            tile4.title = "Dynamic Filter";
            tile4.subtitle = string.Empty;
            tile4.action_type = "LaunchApp";
            tile4.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006021119/152x152.png";
            tile4.extra_app_id = "3202006021119";
            tile4.InstanceID = "DOWNLOADED-" + 0 + "-" + 3;
            tile4.type = ATDBHelper.Type.VPATDownloadaedAppTile.ToString();
            tile4.is_installed = true;
            tile4.is_usb_installed = true;
            tile4.is_need_update = true;
            tile4.is_lock = true;
            tiles.Add(tile4);

            return tiles;
        }
    }
}
