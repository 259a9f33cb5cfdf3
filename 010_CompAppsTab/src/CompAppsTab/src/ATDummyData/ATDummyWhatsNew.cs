/*
 * Produces a fixed list of eleven what's-new tiles, each opening an app detail page ("AppDetail")
 * and typed "VPATAppContentTile". Unlike the other dummy feeds, every tile sets two images:
 * focused_icon is a wide screenshot, and extension.appicon is a small app icon. Subtitles are
 * either the literal text "Installed" or empty. No install state is checked here, so these are
 * fixed labels. A fresh list is built on every call.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Inherits Singleton&lt;T&gt;, but all its data comes from the static method, so no instance
    /// state is involved.
    /// </summary>
    public class ATDummyWhatsNew : Tizen.TV.Service.CoBA.Common.Singleton<ATDummyWhatsNew>
    {
        /// <summary>
        /// Tiles are appended in display order, and each InstanceID ends with its list position, 0
        /// through 10.
        /// </summary>
        public static List<TileData> FeedDummyData()
        {
            List<TileData> tempList = new List<TileData> { };
            var dummydata = new TileData();
            // "Installed" is plain subtitle text set by hand, not the result of any lookup.
            dummydata.title = "Disney+"; dummydata.subtitle = "Installed";
            dummydata.action_type = "AppDetail";
            // For content tiles, focused_icon holds the screenshot image rather than the app icon
            // used by the other app feeds.
            dummydata.focused_icon = "https://media.example/tvstore/contents/3201901017640/screenshot1_312x175_20230622032535755.jpg";
            // Writing extension.appicon assumes a new TileData already holds an extension object;
            // otherwise this line would throw.
            dummydata.extension.appicon = "https://media.example/tvstore/contents/3201901017640/icon_80x80_20210810114324670.png";
            dummydata.extra_app_id = "3201901017640";
            // This type value differs from the "VPATDownloadaedAppTile" used by the popular and
            // recommended feeds.
            dummydata.type = "VPATAppContentTile";
            // InstanceID follows "WHATSNEW-0-<index>", with section 0 only.
            dummydata.InstanceID  = "WHATSNEW-0-0";

            tempList.Add(dummydata);
            var dummydata2 = new TileData();
            dummydata2.title = "Google Meet"; dummydata2.subtitle = "";
            dummydata2.action_type = "AppDetail";
            dummydata2.focused_icon = "https://media.example/tvstore/contents/3202008021439/screenshot1_312x175_20221025081758000.jpg";
            dummydata2.extension.appicon = "https://media.example/tvstore/contents/3202008021439/icon_80x80_20221005021529000.png";
            dummydata2.extra_app_id = "3202008021439";
            dummydata2.InstanceID  = "WHATSNEW-0-1";

            dummydata2.type = "VPATAppContentTile";

            tempList.Add(dummydata2);
            var dummydata3 = new TileData();
            dummydata3.title = "Sling TV"; dummydata3.subtitle = "Installed";
            dummydata3.action_type = "AppDetail";
            dummydata3.focused_icon = "https://media.example/tvstore/contents/3201707014448/screenshot1_312x175_20230626043950059.jpg";
            dummydata3.extension.appicon = "https://media.example/tvstore/contents/3201707014448/icon_80x80_20220728021145352.png";
            dummydata3.extra_app_id = "3201707014448";
            dummydata3.InstanceID  = "WHATSNEW-0-2";

            dummydata3.type = "VPATAppContentTile";

            tempList.Add(dummydata3);
            var dummydata4 = new TileData();
            dummydata4.title = "Netflix"; dummydata4.subtitle = "Installed";
            dummydata4.action_type = "AppDetail";
            dummydata4.focused_icon = "https://media.example/tvstore/contents/3201907018807/screenshot1_312x175_20220125021332000.jpg";
            dummydata4.extension.appicon = "https://media.example/tvstore/contents/3201907018807/icon_80x80_20220913014109378.png";
            dummydata4.extra_app_id = "3201907018807";
            dummydata4.InstanceID  = "WHATSNEW-0-3";

            dummydata4.type = "VPATAppContentTile";

            tempList.Add(dummydata4);
            var dummydata5 = new TileData();
            dummydata5.title = "ZEE5 - Movies, shows, LIVE TV ＆ latest originals"; dummydata5.subtitle = "Installed";
            dummydata5.action_type = "AppDetail";
            dummydata5.focused_icon = "https://media.example/tvstore/contents/3201810017104/screenshot1_312x175_20221203053444853.jpg";
            dummydata5.extension.appicon = "https://media.example/tvstore/contents/3201810017104/icon_80x80_20210908064150405.png";
            dummydata5.extra_app_id = "3201810017104";
            dummydata5.InstanceID  = "WHATSNEW-0-4";

            dummydata5.type = "VPATAppContentTile";

            tempList.Add(dummydata5);
            var dummydata6 = new TileData();
            dummydata6.title = "Prime Video"; dummydata6.subtitle = "Installed";
            dummydata6.action_type = "AppDetail";
            dummydata6.focused_icon = "https://media.example/tvstore/contents/3201910019365/screenshot1_312x175_20220831014837000.jpg";
            dummydata6.extension.appicon = "https://media.example/tvstore/contents/3201910019365/icon_80x80_20230604091402467.png";
            dummydata6.extra_app_id = "3201910019365";
            dummydata6.InstanceID  = "WHATSNEW-0-5";

            dummydata6.type = "VPATAppContentTile";

            tempList.Add(dummydata6);
            var dummydata7 = new TileData();
            dummydata7.title = "Xbox"; dummydata7.subtitle = "";
            dummydata7.action_type = "AppDetail";
            dummydata7.focused_icon = "https://media.example/tvstore/contents/3202203026799/screenshot1_312x175_20220609105805846.jpg";
            dummydata7.extension.appicon = "https://media.example/tvstore/contents/3202203026799/icon_80x80_20220609112120450.png";
            dummydata7.extra_app_id = "3201810017104";
            dummydata7.InstanceID  = "WHATSNEW-0-6";

            dummydata7.type = "VPATAppContentTile";

            tempList.Add(dummydata7);
            var dummydata8 = new TileData();
            dummydata8.title = "GeForce NOW"; dummydata8.subtitle = "";
            dummydata8.action_type = "AppDetail";
            dummydata8.focused_icon = "https://media.example/tvstore/contents/3202102023078/screenshot1_312x175_20220613051848055.jpg";
            dummydata8.extension.appicon = "https://media.example/tvstore/contents/3202102023078/icon_80x80_20220906073028108.png";
            dummydata8.extra_app_id = "3201810017104";
            dummydata8.InstanceID  = "WHATSNEW-0-7";

            dummydata8.type = "VPATAppContentTile";

            tempList.Add(dummydata8);
            var dummydata9 = new TileData();
            dummydata9.title = "Spotify - Music and Podcasts"; dummydata9.subtitle = "";
            dummydata9.action_type = "AppDetail";
            dummydata9.focused_icon = "https://media.example/tvstore/contents/3201606009684/screenshot1_312x175_20220926110639734.jpg";
            dummydata9.extension.appicon = "https://media.example/tvstore/contents/3201606009684/icon_80x80_20210901091547082.png";
            dummydata9.extra_app_id = "3201606009684";
            dummydata9.InstanceID  = "WHATSNEW-0-8";

            dummydata9.type = "VPATAppContentTile";

            tempList.Add(dummydata9);
            var dummydata10 = new TileData();
            dummydata10.title = "YouTube"; dummydata10.subtitle = "Installed";
            dummydata10.action_type = "AppDetail";
            dummydata10.focused_icon = "https://media.example/tvstore/contents/111299001912/screenshot1_312x175_20210506202455000.jpg";
            dummydata10.extension.appicon = "https://media.example/tvstore/contents/111299001912/icon_80x80_20170921013733000.png";
            dummydata10.extra_app_id = "111299001912";
            dummydata10.InstanceID  = "WHATSNEW-0-9";
            // From this tile on, type is set straight after InstanceID; the order of these
            // independent assignments does not matter.
            dummydata10.type = "VPATAppContentTile";
            tempList.Add(dummydata10);

            var dummydata11 = new TileData();
            dummydata11.title = "wavve"; dummydata11.subtitle = "";
            dummydata11.action_type = "AppDetail";
            dummydata11.focused_icon = "https://media.example/tvstore/contents/111399000128/screenshot1_312x175_20210512093853000.jpg";
            dummydata11.extension.appicon = "https://media.example/tvstore/contents/111399000128/icon_80x80_20220818051451793.png";
            dummydata11.extra_app_id = "111399000128";
            // The index reaches two digits here, so InstanceIDs in this feed are not fixed width.
            dummydata11.InstanceID  = "WHATSNEW-0-10";
            dummydata11.type = "VPATAppContentTile";
            tempList.Add(dummydata11);

            // Eleven tiles; the caller owns the list.
            return tempList;
        }
    }
}
