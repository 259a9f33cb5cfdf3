/*
 * Returns a hard-coded list of recommended app tiles for one section, chosen by sectionId. Section
 * 0 yields three tiles and section 1 yields five, and any other value yields an empty list. All
 * tiles launch the app directly ("LaunchApp"), use the "VPATDownloadaedAppTile" type and point
 * focused_icon at local file paths rather than remote URLs.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Inherits Singleton&lt;T&gt;, but the feed method is static and keeps no state between calls.
    /// </summary>
    public class ATDummyRecommended : Tizen.TV.Service.CoBA.Common.Singleton<ATDummyRecommended>
    {
        /// <summary>
        /// A sectionId outside 0 and 1 (for example 2 or -1) skips both blocks and returns an empty
        /// list rather than throwing.
        /// </summary>
        public static List<TileData> FeedDummyData(int sectionId)
        {
            List<TileData> tempList = new List<TileData> { };

            // Section 0 has three tiles with indices 0 to 2.
            if (sectionId == 0)
            {
                // "LaunchApp" differs from the "AppDetail" action the other app feeds use.
                // Subtitles are empty strings, not null.
                var dummydata = new TileData();
                dummydata.title = "Sheltering Tree"; dummydata.subtitle = "";
                dummydata.action_type = "LaunchApp";
                dummydata.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016535/152x152.png";
                dummydata.extra_app_id = "3201808016779";
                dummydata.type = "VPATDownloadaedAppTile";
                // The section number is embedded in InstanceID, so the same app in both sections
                // still gets distinct IDs, for example "RECOMMENDED-0-0" and "RECOMMENDED-1-0".
                dummydata.InstanceID  = "RECOMMENDED-0-0";
                tempList.Add(dummydata);

                var dummydata2 = new TileData();
                dummydata2.title = "Dynamic Filter"; dummydata2.subtitle = "";
                dummydata2.action_type = "LaunchApp";
                dummydata2.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006020962/152x152.png";
                dummydata2.extra_app_id = "3202006020962";
                dummydata2.InstanceID  = "RECOMMENDED-0-1";

                dummydata2.type = "VPATDownloadaedAppTile";

                tempList.Add(dummydata2);

                var dummydata3 = new TileData();
                dummydata3.title = "Apple TV"; dummydata3.subtitle = "";
                dummydata3.action_type = "LaunchApp";
                dummydata3.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016597/152x152.png";
                dummydata3.extra_app_id = "3201807016597";
                dummydata3.InstanceID  = "RECOMMENDED-0-2";

                dummydata3.type = "VPATDownloadaedAppTile";

                tempList.Add(dummydata3);
            }

            // A separate if rather than else-if, and since sectionId cannot equal both 0 and 1, at
            // most one block runs.
            if (sectionId == 1)
            {
                // The first three tiles of section 1 match section 0 field for field, except that
                // the section digit in InstanceID is 1.
                var dummydata = new TileData();
                dummydata.title = "Sheltering Tree"; dummydata.subtitle = "";
                dummydata.action_type = "LaunchApp";
                dummydata.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016535/152x152.png";
                dummydata.extra_app_id = "3201808016779";
                dummydata.type = "VPATDownloadaedAppTile";
                dummydata.InstanceID  = "RECOMMENDED-1-0";
                tempList.Add(dummydata);

                var dummydata2 = new TileData();
                dummydata2.title = "Dynamic Filter"; dummydata2.subtitle = "";
                dummydata2.action_type = "LaunchApp";
                dummydata2.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006020962/152x152.png";
                dummydata2.extra_app_id = "3202006020962";
                dummydata2.InstanceID  = "RECOMMENDED-1-1";

                dummydata2.type = "VPATDownloadaedAppTile";

                tempList.Add(dummydata2);

                var dummydata3 = new TileData();
                dummydata3.title = "Apple TV"; dummydata3.subtitle = "";
                dummydata3.action_type = "LaunchApp";
                dummydata3.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016597/152x152.png";
                dummydata3.extra_app_id = "3201807016597";
                dummydata3.InstanceID  = "RECOMMENDED-1-2";

                dummydata3.type = "VPATDownloadaedAppTile";

                tempList.Add(dummydata3);

                // Tiles 3 and 4 repeat tiles 1 and 2 in every field except InstanceID. Within this
                // list, app ids can therefore appear twice, and only InstanceID is unique.
                var dummydata4 = new TileData();
                dummydata4.title = "Dynamic Filter"; dummydata4.subtitle = "";
                dummydata4.action_type = "LaunchApp";
                dummydata4.focused_icon = "/opt/share/webappservice/apps_icon/all/3202006020962/152x152.png";
                dummydata4.extra_app_id = "3202006020962";
                dummydata4.InstanceID  = "RECOMMENDED-1-3";

                dummydata4.type = "VPATDownloadaedAppTile";

                tempList.Add(dummydata4);

                var dummydata5 = new TileData();
                dummydata5.title = "Apple TV"; dummydata5.subtitle = "";
                dummydata5.action_type = "LaunchApp";
                dummydata5.focused_icon = "/opt/share/webappservice/apps_icon/all/3201807016597/152x152.png";
                dummydata5.extra_app_id = "3201807016597";
                dummydata5.InstanceID  = "RECOMMENDED-1-4";

                dummydata5.type = "VPATDownloadaedAppTile";

                tempList.Add(dummydata5);
            }

            // Holds 3, 5 or 0 tiles depending on sectionId, and the caller owns the list.
            return tempList;
        }
    }
}
