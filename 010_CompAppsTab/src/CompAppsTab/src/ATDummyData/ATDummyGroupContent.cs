/*
 * Builds a fixed list of six app-group tiles for the apps tab without contacting any service.
 * Every tile uses the "AppGroup" action and the "VPATGroupContentTile" type, and carries its group
 * key in extra_app_id. Callers get a new list on each call.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Derives from Singleton&lt;T&gt;, but its only member is static, so callers reach the data
    /// through the class name and need no instance.
    /// </summary>
    public class ATDummyGroupContent : Tizen.TV.Service.CoBA.Common.Singleton<ATDummyGroupContent>
    {
        /// <summary>
        /// The order of the Add calls sets the list order, and that order matches the last number
        /// of each InstanceID, from 0 through 5.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {
            List<TileData> tempList = new List<TileData> { };

            // Group tiles keep their icon in extension.appicon and leave focused_icon unset, which
            // differs from the app tiles in the other dummy feeds; this assumes a new TileData
            // already holds an extension object.
            var dummyData = new TileData();
            dummyData.title = "Music & Radio"; dummyData.subtitle = "You can listen to music and radio through various apps.";
            dummyData.action_type = "AppGroup";
            dummyData.extension.appicon = "https://catalog.example/store/category/2024/2024_apps_group_radiomusic_20230526.svg";
            // For "AppGroup" tiles, extra_app_id holds a group key string rather than a numeric
            // store id.
            dummyData.extra_app_id = "AP.LBL.MUSIC";

            // The fields are independent, so assigning type before or after InstanceID makes no
            // difference.
            dummyData.type = "VPATGroupContentTile";
            // InstanceID follows "GROUPCONTENT-<section>-<index>"; the section is always 0 in this
            // feed.
            dummyData.InstanceID  = "GROUPCONTENT-0-0";
            tempList.Add(dummyData);

            var dummyData2 = new TileData();
            dummyData2.title = "Apps to Kill Time"; dummyData2.subtitle = "Engaging apps to help beat boredom";
            dummyData2.action_type = "AppGroup";
            dummyData2.extension.appicon = "https://catalog.example/store/category/2023/2023_apps_group_appstokilltime_20220823.svg";
            dummyData2.extra_app_id = "AP.LBL.KILLTM";
            dummyData2.InstanceID  = "GROUPCONTENT-0-1";
            dummyData2.type = "VPATGroupContentTile";
            tempList.Add(dummyData2);

            var dummyData3 = new TileData();
            dummyData3.title = "Smart View Enabled"; dummyData3.subtitle = "Connect your mobile device to use various apps more conveniently";
            dummyData3.action_type = "AppGroup";
            dummyData3.extension.appicon = "https://catalog.example/store/category/2023/2023_apps_group_smartviewenabled_20220823.svg";
            dummyData3.extra_app_id = "MULTISCREEN";
            dummyData3.InstanceID  = "GROUPCONTENT-0-2";
            dummyData3.type = "VPATGroupContentTile";
            tempList.Add(dummyData3);

            var dummyData4 = new TileData();
            dummyData4.title = "News & Weather"; dummyData4.subtitle = "Do you want to know today's news and weather?";
            dummyData4.action_type = "AppGroup";
            dummyData4.extension.appicon = "https://catalog.example/store/category/2023/2023_apps_group_newsweather_20220823.svg";
            dummyData4.extra_app_id = "AP.LBL.NEWS";
            dummyData4.InstanceID  = "GROUPCONTENT-0-3";
            dummyData4.type = "VPATGroupContentTile";
            tempList.Add(dummyData4);

            var dummyData5 = new TileData();
            dummyData5.title = "Smart Life"; dummyData5.subtitle = "Collection of apps that will make your life smarter";
            dummyData5.action_type = "AppGroup";
            dummyData5.extension.appicon = "https://catalog.example/store/category/2023/2023_apps_group_smartlife_20220823.svg";
            dummyData5.extra_app_id = "AP.LBL.SMART";
            dummyData5.InstanceID  = "GROUPCONTENT-0-4";
            dummyData5.type = "VPATGroupContentTile";
            tempList.Add(dummyData5);

            var dummyData6 = new TileData();
            dummyData6.title = "Content Preview"; dummyData6.subtitle = "When you add an app to Home, a preview of its content appears";
            dummyData6.action_type = "AppGroup";
            dummyData6.extension.appicon = "https://catalog.example/store/category/2023/2023_apps_group_contentpreview_20220823.svg";
            dummyData6.extra_app_id = "ACCELERATOR";
            dummyData6.InstanceID  = "GROUPCONTENT-0-5";
            dummyData6.type = "VPATGroupContentTile";
            tempList.Add(dummyData6);

            // Always six tiles, and the caller owns the returned list.
            return tempList;
        }
    }
}
