/*
 * Builds a fixed list of six app tiles for the popular-this-week row without any service call.
 * Each tile opens the app detail page ("AppDetail"), has an empty subtitle and uses the
 * "VPATDownloadaedAppTile" type. A new list is created on every call.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Inherits Singleton&lt;T&gt;, but FeedDummyData is static, so no instance is needed to get
    /// the data.
    /// </summary>
    public class ATDummyPopularThisWeek : Tizen.TV.Service.CoBA.Common.Singleton<ATDummyPopularThisWeek>
    {
        /// <summary>
        /// List order equals insertion order, and each tile's position matches the last number in
        /// its InstanceID.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {
            List<TileData> tempList = new List<TileData> { };
            // App tiles put the icon in focused_icon and never touch extension, unlike group and
            // what's-new tiles. extra_app_id is the numeric store id that also appears in the icon
            // path.
            var dummydata = new TileData();
            dummydata.title = "ScreenVitals"; dummydata.subtitle = "";
            dummydata.action_type = "AppDetail";
            dummydata.focused_icon = "https://media.example/tvstore/contents/3202208028248/icon_152x152_20221214062316060.png";
            dummydata.extra_app_id = "3202208028248";
            // The tile type string is kept exactly as spelled; the recommended feed uses the same
            // value.
            dummydata.type = "VPATDownloadaedAppTile";
            // InstanceID follows "POPULARTHISWEEK-0-<index>", with the index running 0 to 5.
            dummydata.InstanceID  = "POPULARTHISWEEK-0-0";

            tempList.Add(dummydata);
            var dummydata2 = new TileData();
            dummydata2.title = "ACR2DNATestApp"; dummydata2.subtitle = "";
            dummydata2.action_type = "AppDetail";
            dummydata2.focused_icon = "https://media.example/tvstore/contents/3202007021396/icon_152x152_20200728123656000.png";
            dummydata2.extra_app_id = "3202007021396";
            dummydata2.InstanceID  = "POPULARTHISWEEK-0-1";

            dummydata2.type = "VPATDownloadaedAppTile";

            tempList.Add(dummydata2);
            var dummydata3 = new TileData();
            dummydata3.title = "Gamepad"; dummydata3.subtitle = "";
            dummydata3.action_type = "AppDetail";
            dummydata3.focused_icon = "https://media.example/tvstore/contents/3202206027659/icon_152x152_20220607081433583.png";
            dummydata3.extra_app_id = "3202206027659";
            dummydata3.InstanceID  = "POPULARTHISWEEK-0-2";

            dummydata3.type = "VPATDownloadaedAppTile";

            tempList.Add(dummydata3);
            var dummydata4 = new TileData();
            dummydata4.title = "Gallery"; dummydata4.subtitle = "";
            dummydata4.action_type = "AppDetail";
            dummydata4.focused_icon = "https://media.example/tvstore/contents/3201710015037/icon_152x152_20200106070655000.png";
            dummydata4.extra_app_id = "3201710015037";
            dummydata4.InstanceID  = "POPULARTHISWEEK-0-3";

            dummydata4.type = "VPATDownloadaedAppTile";

            tempList.Add(dummydata4);
            var dummydata5 = new TileData();
            dummydata5.title = "LightWARPPreset"; dummydata5.subtitle = "";
            dummydata5.action_type = "AppDetail";
            dummydata5.focused_icon = "https://media.example/tvstore/contents/3202306031511/icon_152x152_20230628125005682.png";
            dummydata5.extra_app_id = "3202306031511";
            dummydata5.InstanceID  = "POPULARTHISWEEK-0-4";

            dummydata5.type = "VPATDownloadaedAppTile";

            tempList.Add(dummydata5);
            var dummydata6 = new TileData();
            dummydata6.title = "SeeTheWorld"; dummydata6.subtitle = "";
            dummydata6.action_type = "AppDetail";
            dummydata6.focused_icon = "https://media.example/tvstore/contents/111399001534/icon_152x152_20210923065502289.png";
            dummydata6.extra_app_id = "111399001534";
            dummydata6.InstanceID  = "POPULARTHISWEEK-0-5";

            dummydata6.type = "VPATDownloadaedAppTile";

            tempList.Add(dummydata6);

            // Six tiles, in the order they were added.
            return tempList;
        }
    }
}
