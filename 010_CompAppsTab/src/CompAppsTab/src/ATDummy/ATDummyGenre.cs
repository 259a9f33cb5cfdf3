/*
 * Builds a fixed list of six sample genre tiles. Each tile opens an app group rather than a single
 * app and shows a remote SVG icon. Each tile carries an ID in extra_app_id and is numbered
 * GENRE-0-0 to GENRE-0-5 in list order. Unlike the other sample feeds, this one logs each call,
 * and no tile sets a subtitle or focused_icon.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class ATDummyGenre : Singleton<ATDummyGenre>
    {
        /// <summary>
        /// Static, so it is called on the type; the singleton base is not needed to get the list.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {
            AppsCommonLogger.Debug("ATDummyGenre, FeedDummyData");
            List<TileData> tiles = new List<TileData>();

            TileData tile1 = new TileData();
            tile1.title = "Video";
            tile1.action_type = "AppGroup";
            // Only extension.appicon is set as the image, so focused_icon keeps its TileData
            // default. extension must already exist on a new TileData for this assignment to work.
            tile1.extension.appicon = "https://store-stg.example/store/category/2023/2023_apps_genre_video_20221107.svg";
            tile1.extra_app_id = "1000000019";
            // All six tiles share the genre content tile type.
            tile1.type = ATDBHelper.Type.VPATGenreContentTile.ToString();
            // The InstanceID index follows the tile's list position, not its extra_app_id value.
            tile1.InstanceID = "GENRE-" + 0 + "-" + 0;
            tiles.Add(tile1);

            TileData tile2 = new TileData();
            tile2.title = "Sports";
            tile2.action_type = "AppGroup";
            tile2.extension.appicon = "https://store-stg.example/store/category/2023/2023_apps_genre_sports_20221107.svg";
            tile2.extra_app_id = "1000000020";
            tile2.InstanceID = "GENRE-" + 0 + "-" + 1;
            tile2.type = ATDBHelper.Type.VPATGenreContentTile.ToString();
            tiles.Add(tile2);

            TileData tile3 = new TileData();
            tile3.title = "Game";
            tile3.action_type = "AppGroup";
            tile3.extension.appicon = "https://store-stg.example/store/category/2023/2023_apps_genre_game_20221107.svg";
            tile3.extra_app_id = "1000000021";
            tile3.InstanceID = "GENRE-" + 0 + "-" + 2;
            tile3.type = ATDBHelper.Type.VPATGenreContentTile.ToString();
            tiles.Add(tile3);

            TileData tile4 = new TileData();
            tile4.title = "Lifestyle";
            tile4.action_type = "AppGroup";
            tile4.extension.appicon = "https://store-stg.example/store/category/2023/2023_apps_genre_lifestyle_20220823.svg";
            tile4.extra_app_id = "1000000022";
            tile4.InstanceID = "GENRE-" + 0 + "-" + 3;
            tile4.type = ATDBHelper.Type.VPATGenreContentTile.ToString();
            tiles.Add(tile4);

            TileData tile5 = new TileData();
            tile5.title = "Information";
            tile5.action_type = "AppGroup";
            tile5.extension.appicon = "https://store-stg.example/store/category/2023/2023_apps_genre_information_20221107.svg";
            tile5.extra_app_id = "1000000023";
            tile5.InstanceID = "GENRE-" + 0 + "-" + 4;
            tile5.type = ATDBHelper.Type.VPATGenreContentTile.ToString();
            tiles.Add(tile5);

            TileData tile6 = new TileData();
            tile6.title = "Education";
            tile6.action_type = "AppGroup";
            tile6.extension.appicon = "https://store-stg.example/store/category/2023/2023_apps_genre_education_20220823.svg";
            // Education comes sixth, so it takes index 5 in its InstanceID.
            tile6.extra_app_id = "1000000025";
            tile6.InstanceID = "GENRE-" + 0 + "-" + 5;
            tile6.type = ATDBHelper.Type.VPATGenreContentTile.ToString();
            tiles.Add(tile6);

            // A new list is built on each call, so a caller's changes do not carry over to later
            // calls.
            return tiles;
        }
    }
}
