using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// This class is responsible for defining commonly used OSD constants across the Smart Hub for screen as per the different Screen resolutions.
    /// </summary>
    public static class OSDDefines
    {
        /// <summary>
        /// Defines the unit constant.
        /// </summary>
        public const int UNIT = 1;

        // Size units in bytes.
        public const long KILOBYTE = 1024;
        /// <summary>
        /// Declared long rather than int so that expressions like count * MEGABYTE are computed in
        /// 64-bit arithmetic. Here 1024 * 1024 = 1,048,576 bytes. These are binary units (1024),
        /// not decimal ones (1000).
        /// </summary>
        public const long MEGABYTE = 1024 * KILOBYTE;
        /// <summary>
        /// 1024 * 1,048,576 = 1,073,741,824 bytes. That still fits in an int, but 2 * GIGABYTE
        /// would not, which is why all three size units are long. Because these are const, their
        /// values are copied into every assembly that uses them, so changing one means rebuilding
        /// those assemblies as well.
        /// </summary>
        public const long GIGABYTE = 1024 * MEGABYTE;
        /// <summary>
        /// Defines the Multi screen width.
        /// </summary>
        public static int Multi_SCREEN_W;
        /// <summary>
        /// Defines the Multi screen height.
        /// </summary>
        public static int Multi_SCREEN_H;
        /// <summary>
        /// Defines the window screen width.
        /// </summary>
        public static readonly int WINDOW_SCREEN_W_FLIP = 116;
        /// <summary>
        /// Defines the window screen height.
        /// </summary>
        public static readonly int WINDOW_SCREEN_H_FLIP = 77;
        /// <summary>
        /// Defines the widget window screen width.
        /// </summary>
        public static readonly int WINDOW_SCREEN_APPS_W_FLIP = 240;
        /// <summary>
        /// Defines the widget window screen height.
        /// </summary>
        public static readonly int WINDOW_SCREEN_APPS_H_FLIP = 135;
        /// <summary>
        /// Defines the screen height.
        /// </summary>
        public static readonly int SCREEN_H = 135;
        /// <summary>
        /// Defines the 9:16 ratio.
        /// </summary>
        public static readonly float RATIO_9_16 = 0.562500f;
        /// <summary>
        /// Defines the 16:9 ratio.
        /// </summary>
        public static readonly float RATIO_16_9 = 1.7777778f;

        /// <summary>
        /// Width of a large screenshot.
        /// </summary>
        public static readonly string SCREENSHOT_LARGE_W = "1206";
        /// <summary>
        /// Height of a large screenshot.
        /// </summary>
        public static readonly string SCREENSHOT_LARGE_H = "678";
        /// <summary>
        /// Width of a screenshot.
        /// </summary>
        public static readonly string SCREENSHOT_W = "312";
        /// <summary>
        /// Height of a screenshot.
        /// </summary>
        public static readonly string SCREENSHOT_H = "175";
        /// <summary>
        /// Width of an app icon.
        /// </summary>
        public static readonly string APPICON_W = "80";
        /// <summary>
        /// Height of an app icon.
        /// </summary>
        public static readonly string APPICON_H = "80";
        /// <summary>
        /// Width of a promoted icon.
        /// </summary>
        public static readonly string PROMOTED_ICON_W = "304";
        /// <summary>
        /// Height of a promoted icon.
        /// </summary>
        public static readonly string PROMOTED_ICON_H = "304";
        /// <summary>
        /// Width of the big thumbnail in detail page.
        /// </summary>
        public static readonly string DETAIL_BIG_THUMBNAIL_W = "152";
        /// <summary>
        /// Height of the big thumbnail in detail page.
        /// </summary>
        public static readonly string DETAIL_BIG_THUMBNAIL_H = "152";
        /// <summary>
        /// Height of the rated icon in detail page.
        /// </summary>
        public static readonly int DETAIL_RATEDICON_H = 26;
        /// <summary>
        /// Width of the rated icon in detail page.
        /// </summary>
        public static readonly int DETAIL_RATEDICON_W = 26;
        /// <summary>
        /// Unit height of the desktop window header.
        /// </summary>
        public static readonly int DESKTOP_WINDOW_HEADER_UINT_HEIGHT = 5;
        /// <summary>
        /// Gap of the desktop window header.
        /// </summary>
        public static readonly int DESKTOP_WINDOW_HEADER_GAP = 1;

        #region Font Channels
        /// <summary>
        /// Defines the One UI Regular Base Font.
        /// </summary>
        public static readonly string FONT_TYPE_400 = "QuavilorOneUI_400";

        /// <summary>
        /// Defines the One UI Bold Base Font
        /// </summary>
        public static readonly string FONT_TYPE_500 = "QuavilorOneUI_500";

        /// <summary>
        /// Defines the One UI SemiBold Base Font.
        /// </summary>
        public static readonly string FONT_TYPE_600 = "QuavilorOneUI_600";

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_18 = 18;

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_20 = 20;

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_24 = 24;

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_28 = 28;

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_32 = 32;

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_36 = 36;

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_60 = 50;

        /// <summary>
        /// Defines the Font Size
        /// </summary>
        public static readonly int FONT_SIZE_72 = 72;

        /// <summary>
        /// This is an enumeration of the different text font style constants used on the OSD.
        /// </summary>
        public enum FontStyle
        {
            /// <summary>
            /// The default value of a text font style
            /// </summary>
            eFontStyleNone = -1,
            /// <summary>
            /// The text font style of black Display
            /// </summary>
            eRBlackTextDisplay = 0,
            /// <summary>
            /// The text font style of black Headline1
            /// </summary>
            eRBlackTextHeadline1,
            /// <summary>
            /// The text font style of black Headline2
            /// </summary>
            eRBlackTextHeadline2,
            /// <summary>
            /// The text font style of black Title1
            /// </summary>
            eRBlackTextTitle1,
            /// <summary>
            /// The text font style of black Title2
            /// </summary>
            eRBlackTextTitle2,
            /// <summary>
            /// The text font style of black Body1
            /// </summary>
            eRBlackTextBody1,
            /// <summary>
            /// The text font style of black Body2
            /// </summary>
            eRBlackTextBody2,
            /// <summary>
            /// The text font style of black Body3
            /// </summary>
            eRBlackTextBody3,
            /// <summary>
            /// The text font style of black Callout1
            /// </summary>
            eRBlackTextCallout1,
            /// <summary>
            /// The text font style of black Callout2
            /// </summary>
            eRBlackTextCallout2,
            /// <summary>
            /// The text font style of black Caption
            /// </summary>
            eRBlackTextCaption,
            /// <summary>
            /// The text font style of white Display
            /// </summary>
            eRWhiteTextDisplay,
            /// <summary>
            /// The text font style of white Headline1
            /// </summary>
            eRWhiteTextHeadline1,
            /// <summary>
            /// The text font style of white Headline2
            /// </summary>
            eRWhiteTextHeadline2,
            /// <summary>
            /// The text font style of white Title1
            /// </summary>
            eRWhiteTextTitle1,
            /// <summary>
            /// The text font style of white Title2
            /// </summary>
            eRWhiteTextTitle2,
            /// <summary>
            /// The text font style of white Body1
            /// </summary>
            eRWhiteTextBody1,
            /// <summary>
            /// The text font style of white Body2
            /// </summary>
            eRWhiteTextBody2,
            /// <summary>
            /// The text font style of white Body3
            /// </summary>
            eRWhiteTextBody3,
            /// <summary>
            /// The text font style of white Callout1
            /// </summary>
            eRWhiteTextCallout1,
            /// <summary>
            /// The text font style of white Callout2
            /// </summary>
            eRWhiteTextCallout2,
            /// <summary>
            /// The text font style of white Caption
            /// </summary>
            eRWhiteTextCaption,
            /// <summary>
            /// Style Magic Number Max
            /// </summary>
            eFontStyleMax,
        };
        #endregion

        #region SubControl Style

        /// <summary>
        /// This is an enumeration of the different SubControl architectures implemented on the OSD.
        /// </summary>
        public enum SubControlStyle
        {
            /// <summary>
            /// The default value of a SubControl style used in the application
            /// </summary>
            eSubControlNone = -1,
            /// <summary>
            /// The SubControl style of SplitLine
            /// </summary>
            eSubControlSplitLine = 0,
            /// <summary>
            /// The SubControl Split style of Image
            /// </summary>
            eSubControlSplitImage,
            /// <summary>
            /// The SubControl 5 star
            /// </summary>
            eSubControl5Star,
            /// <summary>
            /// The SubControl style in max
            /// </summary>
            eSubControlMax,
        };
        #endregion

        #region Text Color
        /// <summary>
        /// Basic Color Chip #1100 for text color theme
        /// </summary>
        public static readonly string TEXT_COLOR_CHIP_BASIC_1100 = "CC_Basic1100";

        /// <summary>
        /// Basic Color Chip #160 for text color theme
        /// </summary>
        public static readonly string TEXT_COLOR_CHIP_BASIC_160 = "CC_Basic160";

        /// <summary>
        /// Basic Color Chip #170 for text color theme
        /// </summary>
        public static readonly string TEXT_COLOR_CHIP_BASIC_170 = "CC_Basic170";

        /// <summary>
        /// Basic Color Chip #180 for text color theme
        /// </summary>
        public static readonly string TEXT_COLOR_CHIP_BASIC_180 = "CC_Basic180";

        /// <summary>
        /// Point Color Chip #3100 for text color theme
        /// </summary>
        public static readonly string TEXT_COLOR_CHIP_POINT_3100 = "CC_Point3100";

        /// <summary>
        /// Point Color Chip #380 for text color theme
        /// </summary>
        public static readonly string TEXT_COLOR_CHIP_POINT_380 = "CC_Point380";
        #endregion

        #region Plane Color

        /// <summary>
        /// Color Chip BG #210 for backgound color theme
        /// </summary>
        public static readonly string BACKGROUND_COLOR_CHIP_210 = "CC_BG210";

        /// <summary>
        /// Color Chip BG #220 for backgroung color theme
        /// </summary>
        public static readonly string BACKGROUND_COLOR_CHIP_220 = "CC_BG220";

        /// <summary>
        /// Preset Color #220 Plane for backgroung / button color theme (between #210 and #280)
        /// </summary>
        public static readonly string BACKGROUND_COLOR_PRESET_220 = "CP_Plane220";

        /// <summary>
        /// Color Chip Dim #50 for backgroung shadow color theme
        /// </summary>
        public static readonly string BACKGROUND_COLOR_CHIP_DIM_50 = "CC_Dim50";

        /// <summary>
        /// Preset Color #270 Plane for backgroung / button color theme (between #210 and #280)
        /// </summary>
        public static readonly string BACKGROUND_COLOR_PRESET_270 = "CP_Plane270";

        /// <summary>
        /// Preset Color #110 Plane
        /// </summary>
        public static readonly string BACKGROUND_COLOR_PRESET_110 = "CP_Plane110";

        /// <summary>
        /// Preset Color #1100 Info Plane(Toast messages)
        /// </summary>
        public static readonly string BACKGROUND_COLOR_PRESET_INFO_1100 = "CP_Info1100";

        #endregion

        #region Common

        /// <summary>
        /// Padding Left of the common functional area.
        /// </summary>
        public static readonly int COMMON_PADDING_LEFT = UNIT * 10;

        /// <summary>
        /// Padding Right of the common functional area.
        /// </summary>
        public static readonly int COMMON_PADDING_RIGHT = UNIT * 10;

        /// <summary>
        /// Padding Right of the function area.
        /// </summary>
        public static readonly int FUNCTIONAREA_PADDING_RIGHT = UNIT * 5;

        /// <summary>
        /// It defines a main header height.
        /// </summary>
        public static readonly int MAIN_HEADER_H = UNIT * 16;

        /// <summary>
        /// Define the button's width in header area.
        /// </summary>
        public static readonly int MAIN_HEADER_BUTTON_W = UNIT * 9;

        /// <summary>
        /// It defines a height of header icon.
        /// </summary>
        public static readonly int MAIN_HEADER_IMAGEICON_H = UNIT * 11;

        /// <summary>
        /// Define the icon's width in header area.
        /// </summary>
        public static readonly int MAIN_HEADER_BUTTON_ICON_W = UNIT * 5;

        /// <summary>
        /// It defines a gap between each buttons in header area.
        /// </summary>
        public static readonly int MAIN_HEADER_BUTTON_GAP = UNIT * 3;

        /// <summary>
        /// It defines a width of component area in header area.
        /// CONNECTION button W + set up button W + network button W + space between 3 buttons
        /// </summary>
        public static readonly int MAIN_HEADER_COMPONENTAREA_W =
                                   ((MAIN_HEADER_BUTTON_W * 3) + (MAIN_HEADER_BUTTON_GAP * 3));

        /// <summary>
        /// Define the button's padding in header area.
        /// </summary>
        public static readonly int MAIN_HEADER_BTLAYOUT_PADDING_RIGHT = UNIT * 1;

        /// <summary>
        /// Define the width of button layout in header area.
        /// </summary>
        public static readonly int MAIN_HEADER_BUTTON_LAYOUT_W = UNIT * 50;

        /// <summary>
        /// Define the height of button layout in header area.
        /// </summary>
        public static readonly int MAIN_HEADER_BUTTON_LAYOUT_H = UNIT * 15;

        /// <summary>
        /// It defines a padding top of the content area.
        /// </summary>
        public static readonly int MAIN_CONTENT_TOP_PADDING = UNIT * 2;

        /// <summary>
        /// It defines a padding bottom of the content area.
        /// </summary>
        public static readonly int MAIN_CONTENT_BOTTOM_PADDING = UNIT * 15;

        /// <summary>
        /// It defines a gap between each items in the content area.
        /// </summary>
        public static readonly int MAIN_CONTENT_ITEMGAP = UNIT * 5;

        /// <summary>
        /// It defines a height of banner area.
        /// </summary>
        public static readonly int MAIN_BANNER_HEIGHT = UNIT * 58;

        /// <summary>
        /// It defines a height of banner area.
        /// </summary>
        public static readonly int MAIN_BANNER_HEIGHT_SERO = UNIT * 35;

        /// <summary>
        /// It defines a height of banner area.
        /// </summary>
        public static readonly int MAIN_BANNER_LFD_HEIGHT = UNIT * 49;

        /// <summary>
        /// It defines a width of banner item.
        /// </summary>
        public static readonly int MAIN_BANNER_ITEM_W = UNIT * 229;

        /// <summary>
        /// It defines a height of banner item.
        /// </summary>
        public static readonly int MAIN_BANNER_ITEM_H = UNIT * 50;

        /// <summary>
        /// It defines a height of banner ad area.
        /// </summary>
        public static readonly int AD_AREA_SIZE2D_Y = UNIT * 4;

        /// <summary>
        /// It defines a width of banner item.
        /// </summary>
        public static readonly int MAIN_BANNER_VIDEO_W = (UNIT * 945);

        /// <summary>
        /// It defines a height of banner item.
        /// </summary>
        public static readonly int MAIN_BANNER_VIDEO_H = MAIN_BANNER_ITEM_H - (UNIT * 2);

        /// <summary>
        /// It defines a padding left of linear box area.
        /// </summary>
        public static readonly int MAIN_LINEAR_LEFT_PADDING = UNIT * 78;

        /// <summary>
        /// It defines the main linear title height.
        /// </summary>
        public static readonly int MAIN_LINEAR_TITLE_H = UNIT * 5;

        /// <summary>
        /// It defines gap between the title and icon King in Title area.
        /// </summary>
        public static readonly int MAIN_LINEAR_TITLE_GAP = UNIT * 1;

        /// <summary>
        /// It defines a list height of promoted area.
        /// </summary>
        public static readonly int MAIN_PROMOTED_LIST_H = UNIT * 28;

        /// <summary>
        /// It defines a item width of promoted area.
        /// </summary>
        public static readonly int MAIN_PROMOTED_ITEM_W = UNIT * 18;

        /// <summary>
        /// It defines a item height of promoted area.
        /// </summary>
        public static readonly int MAIN_PROMOTED_ITEM_H = UNIT * 18;

        /// <summary>
        /// It defines a list height of recommendation row area.
        /// </summary>
        public static readonly int MAIN_RECOMMENDATION_ROW_LIST_H = UNIT * 28;

        /// <summary>
        /// It defines a item width of recommendation row area.
        /// </summary>
        public static readonly int MAIN_RECOMMENDATION_ROW_ITEM_W = UNIT * 18;

        /// <summary>
        /// It defines a item height of recommendation row area.
        /// </summary>
        public static readonly int MAIN_RECOMMENDATION_ROW_ITEM_H = UNIT * 18;

        /// <summary>
        /// It defines a width of APP item area.
        /// </summary>
        public static readonly int MAIN_APP_ITEM_W = UNIT * 39;

        /// <summary>
        /// It defines a height of APP item area.
        /// </summary>
        public static readonly int MAIN_APP_ITEM_H = UNIT * 34;

        /// <summary>
        /// It defines a list height of APPs area.
        /// </summary>
        public static readonly int MAIN_APP_LIST_H = UNIT * 44;

        /// <summary>
        /// It defines a gap between the items of APPs area and main info area in each item.
        /// </summary>
        public static readonly int MAIN_APP_LIST_MAININFO_ITEM_GAP = UNIT * 2;

        /// <summary>
        /// It defines a left padding of main info area in each item.
        /// </summary>
        public static readonly int MAIN_APP_LIST_MAININFO_LEFT_PADING = UNIT * 2;

        /// <summary>
        /// It defines a width of text area in main info area in each item.
        /// </summary>
        public static readonly int MAIN_APP_LIST_MAININFO_TEXT_W = UNIT * 25;

        /// <summary>
        /// It defines a width of WIDGET list / item area.
        /// </summary>
        public static readonly int MAIN_DOWNLOAD_ITEM_W = UNIT * 18;

        /// <summary>
        /// It defines a height of widget list / item area .
        /// </summary>
        public static readonly int MAIN_DOWNLOAD_ITEM_H = UNIT * 18;

        /// <summary>
        /// It defines a list height of WIDGET area.
        /// height = 7 + 5 + 1 + 5 + 16
        /// </summary>
        public static readonly int MAIN_DOWNLOAD_LIST_H = UNIT * 34;

        /// <summary>
        /// Thumbnail width of progress circle of download item.
        /// </summary>
        public static readonly int PROGRESS_CIRCLE_W = UNIT * 16;

        /// <summary>
        /// Define unit value for the padding top of download.
        /// </summary>
        public static readonly int MAIN_DOWNLOAD_PADDING_TOP = UNIT * 5;

        /// <summary>
        /// Define unit value for the padding bottom of download.
        /// </summary>
        public static readonly int MAIN_DOWNLOAD_PADDING_BOTTOM = UNIT * 7;

        /// <summary>
        /// It defines a item width of category area.
        /// </summary>
        public static readonly int MAIN_CATEGORY_ITEM_W = UNIT * 69;

        /// <summary>
        /// It defines a item height of category area.
        /// </summary>
        public static readonly int MAIN_CATEGORY_ITEM_H = UNIT * 30;

        /// <summary>
        /// It defines a category list height
        /// </summary>
        public static readonly int MAIN_CATEGORY_LIST_H = UNIT * 38;

        /// <summary>
        /// It defines a item width of genre area.
        /// </summary>
        public static readonly int MAIN_GENRE_ITEM_W = UNIT * 36;

        /// <summary>
        /// It defines a item height of genre area.
        /// </summary>
        public static readonly int MAIN_GENRE_ITEM_H = UNIT * 15;

        /// <summary>
        /// It defines a genre list height
        /// </summary>
        public static readonly int MAIN_GENRE_LIST_H = UNIT * 22;

        /// <summary>
        /// It defines a item width of genre text area.
        /// </summary>
        public static readonly int MAIN_GENRE_TEXT_W = UNIT * 21;

        /// <summary>
        /// It defines a item height of genre text area.
        /// </summary>
        public static readonly int MAIN_GENRE_TEXT_H = UNIT * 6;

        /// <summary>
        /// It defines a item width of genre image area.
        /// </summary>
        public static readonly int MAIN_GENRE_IMAGE_W = UNIT * 9;

        /// <summary>
        /// It defines a item height of genre image area.
        /// </summary>
        public static readonly int MAIN_GENRE_IMAGE_H = UNIT * 9;

        /// <summary>
        /// It defines a item width of deeplink area.
        /// </summary>
        public static readonly int MAIN_DEEPLINK_ITEM_W = UNIT * 39;

        /// <summary>
        /// It defines a item height of deeplink area.
        /// </summary>
        public static readonly int MAIN_DEEPLINK_ITEM_H = UNIT * 30;

        /// <summary>
        /// It defines a deeplink list height
        /// </summary>
        public static readonly int MAIN_DEEPLINK_LIST_H = UNIT * 37;

        /// <summary>
        /// It defines left padding of grid
        /// </summary>
        public static readonly int MAIN_GRID_PADDING_LEFT = UNIT * 14;

        /// <summary>
        /// It defines right padding of grid
        /// </summary>
        public static readonly int MAIN_GRID_PADDING_RIGHT = UNIT * 9;

        /// <summary>
        /// It defines top padding of grid
        /// </summary>
        public static readonly int MAIN_GRID_PADDING_TOP = UNIT * 9;

        /// <summary>
        /// It defines bottom padding of grid
        /// </summary>
        public static readonly int MAIN_GRID_PADDING_BOTTOM = UNIT * 5;

        /// <summary>
        /// It defines a gap between items
        /// </summary>
        public static readonly int MAIN_GRID_ROW_GAP = UNIT * 10;

        /// <summary>
        /// It defines a gap between items
        /// </summary>
        public static readonly int MAIN_GRID_COLUMN_GAP = UNIT * 2;

        /// <summary>
        /// It defines height of Pre-installed app title area
        /// </summary>
        public static readonly int DETAIL_PRE_CLOSE_LAYOUT_HEIGHT = UNIT * 9;

        /// <summary>
        /// It defines height of info layout at Category vs Recommendation
        /// </summary>
        public static readonly int DETAIL_INFO_LAYOUT_HEIGHT_SHARED = UNIT * 24;

        /// <summary>
        /// It defines height of description main layout at Category vs Recommendation
        /// </summary>
        public static readonly int DETAIL_DESCRIPTION_MAIN_LAYOUT_HEIGHT_SHARED = UNIT * 33;

        /// <summary>
        /// It defines height of scroll view at Category vs Recommendation
        /// </summary>
        public static readonly int DETAIL_LIST_SCROLL_VIEW_SHARED = UNIT * 42;

        /// <summary>
        /// It defines left padding of detail area
        /// </summary>
        public static readonly int DETAIL_COMMON_PADDING_LEFT = UNIT * 10;

        /// <summary>
        /// It defines right padding of detail area
        /// </summary>
        public static readonly int DETAIL_COMMON_PADDING_RIGHT = UNIT * 10;

        /// <summary>
        /// It defines a width of big thumbnail.
        /// </summary>
        public static readonly int DETAIL_BIG_THUMBNAIL_UNIT_WIDTH = UNIT * 19;

        /// <summary>
        /// It defines a height of big thumbnail.
        /// </summary>
        public static readonly int DETAIL_BIG_THUMBNAIL_UNIT_HEIGHT = UNIT * 19;

        /// <summary>
        /// It defines padding top of info.
        /// </summary>
        public static readonly int DETAIL_INFO_PADDING_TOP = UNIT * 9;

        /// <summary>
        /// It defines padding top of info when flip busy.
        /// </summary>
        public static readonly int DETAIL_INFO_PADDING_TOP_FLIP = UNIT * 3;

        /// <summary>
        /// It defines padding bottom of info.
        /// </summary>
        public static readonly int DETAIL_INFO_PADDING_BOTTOM = UNIT * 3;

        /// <summary>
        /// It defines a gap between each item in info.
        /// </summary>
        public static readonly int DETAIL_INFO_ITEM_GAP = UNIT * 5;

        /// <summary>
        /// It defines a height of text in title.
        /// </summary>
        public static readonly int DETAIL_INFO_TITLE_HEIGHT = (UNIT * 13);

        /// <summary>
        /// It defines a category area's height in detail scene.
        /// </summary>
        public static readonly int DETAIL_CATEGORY_VIEW_HEIGHT = UNIT * 6;

        /// <summary>
        /// It defines a category rate star unit height in detail scene.
        /// </summary>
        public static readonly int DETAIL_START_UNIT_HEIGHT = UNIT * 6;

        /// <summary>
        /// It defines a category rate star unit width in detail scene.
        /// </summary>
        public static readonly int DETAIL_START_UNIT_WIDTH = UNIT * 39;

        /// <summary>
        /// It defines a width of button in detail info area.
        /// </summary>
        public static readonly int DETAIL_INFO_BUTTON_WTDTH = UNIT * 9;

        /// <summary>
        /// It defines a Max width of button's layout in detail info area.
        /// </summary>
        public static readonly int DETAIL_BUTTON_LAYOUT_MAX_WIDTH = UNIT * 203;

        /// <summary>
        /// It defines a Min width of button's layout in detail info area.
        /// </summary>
        public static readonly int DETAIL_BUTTON_LAYOUT_MIN_WIDTH = UNIT * 83;

        /// <summary>
        /// It defines a height of button's layout in detail info area.
        /// </summary>
        public static readonly int DETAIL_BUTTON_LAYOUT_HEIGHT = UNIT * 14;

        /// <summary>
        /// It defines a height of button's in detail info area.
        /// </summary>
        public static readonly int DETAIL_BUTTON_VIEW_HEIGHT = UNIT * 9;

        /// <summary>
        /// It defines a padding top of button's layout in detail info area.
        /// </summary>
        public static readonly int DETAIL_BUTTON_PADDING_TOP = UNIT * 2;

        /// <summary>
        /// It defines a padding bottom of button's layout in detail info area.
        /// </summary>
        public static readonly int DETAIL_BUTTON_PADDING_BOTTOM = UNIT * 2;

        /// <summary>
        /// It defines a gap between each button in detail info area.
        /// </summary>
        public static readonly int DETAIL_BUTTON_ITEM_GAP = UNIT * 3;

        /// <summary>
        /// It defines a height of draw the line in description area.
        /// </summary>
        public static readonly int DETAIL_DESCRIPTION_LINEVIEW_HEIGHT = UNIT * 6;

        /// <summary>
        /// It defines a height of privilege in description area.
        /// </summary>
        public static readonly int DETAIL_DES_PRIVILEGE_VIEW_HEIGHT = UNIT * 4;

        /// <summary>
        /// It defines a height of description area in description.
        /// </summary>
        public static readonly int DETAIL_DES_DESCRIPTION_VIEW_HEIGHT = UNIT * 14;

        /// <summary>
        /// It defines a width of age icon in description area.
        /// </summary>
        public static readonly int DETAIL_AGE_ICON_WIDTH = UNIT * 3;

        /// <summary>
        /// It defines a height of age icon in description area.
        /// </summary>
        public static readonly int DETAIL_AGE_ICON_HEIGHT = UNIT * 3;

        /// <summary>
        /// It defines a height of padding in bottom.
        /// </summary>
        public static readonly int DETAIL_DESCRIPTION_PADDING_BOTTOM = UNIT * 5;

        /// <summary>
        /// It defines a gap between each text in description area.
        /// </summary>
        public static readonly int DETAIL_DESCRIPTION_ITEM_GAP = UNIT * 3;

        /// <summary>
        /// It defines a padding top of detail list.
        /// </summary>
        public static readonly int DETAIL_LIST_PADDING_TOP = UNIT * 3;

        /// <summary>
        /// It defines a list height of detail area.
        /// </summary>
        public static readonly int DETAIL_LIST_H = UNIT * 42;

        /// <summary>
        /// It defines a list width of screenshots.
        /// </summary>
        public static readonly int DETAIL_LIST_SCREENSHOTS_WIDTH = UNIT * 50;

        /// <summary>
        /// It defines a list height of list item
        /// </summary>
        public static readonly int DETAIL_LIST_ITEM_H = UNIT * 28;

        /// <summary>
        /// It defines a list width of related app item
        /// </summary>
        public static readonly int DETAIL_LIST_RELATEDAPP_WIDTH = UNIT * 28;

        /// <summary>
        /// Size of screenshot to use in detail view (Detail Page)
        /// </summary>
        public static readonly string DETAIL_SCREENSHOT_W = UNIT * 392 + string.Empty;

        /// <summary>
        /// Size of screenshot to use in detail view (Detail Page)
        /// </summary>
        public static readonly string DETAIL_SCREENSHOT_H = UNIT * 221 + string.Empty;

        /// <summary>
        /// Size of Relatediapp to use in detail view (Detail Page)
        /// </summary>
        public static readonly string DETAIL_RELATEDAPP_W = UNIT * 224 + string.Empty;

        /// <summary>
        /// It defines a width of rate icon in detail area.
        /// </summary>
        public static readonly int DETAIL_RATE_ICON_WIDTH = UNIT * 5;

        /// <summary>
        /// It defines a height of rate icon in detail area.
        /// </summary>
        public static readonly int DETAIL_RATE_ICON_HEIGHT = UNIT * 5;

        /// <summary>
        /// Define the row height of rate list (Detail Page)
        /// </summary>
        public static readonly int DETAIL_RATE_ITEM_HEIGHT = UNIT * 10;

        /// <summary>
        /// Define the list height of rate list (Detail Page)
        /// </summary>
        public static readonly int DETAIL_RATE_LIST_HEIGHT = UNIT * 58;

        /// <summary>
        /// It defines a padding left of download area.
        /// </summary>
        public static readonly int DETAIL_LIST_OPTION_PADDING_LEFT = UNIT * 5;

        /// <summary>
        /// It defines a padding right of download area.
        /// </summary>
        public static readonly int DETAIL_LIST_OPTION_PADDING_RIGHT = UNIT * 2;

        /// <summary>
        /// It defines a padding top of download area.
        /// </summary>
        public static readonly int DETAIL_LIST_OPTION_PADDING_TOP = UNIT * 1;

        /// <summary>
        /// It defines a padding bottom of download area.
        /// </summary>
        public static readonly int DETAIL_LIST_OPTION_PADDING_BOTTOM = UNIT * 1;

        /// <summary>
        /// Offset to view "More..." button in Details page's Description (when there are 3 lines that can be read in Description)
        /// </summary>
        public static readonly int DETAIL_MORE_TTS_OFFSET = (UNIT * 20);

        /// <summary>
        /// It defines a common width of button area.
        /// </summary>
        public static readonly int BUTTON_COMMON_WIDTH = UNIT * 39;

        /// <summary>
        /// It defines a common height of button area.
        /// </summary>
        public static readonly int BUTTON_COMMON_HEIGHT = UNIT * 9;

        /// <summary>
        /// It defines a width of no content layout.
        /// </summary>
        public static readonly int NO_CONTENT_LAYOUT_W = UNIT * 99;

        /// <summary>
        /// It defines a height of no content layout.
        /// </summary>
        public static readonly int NO_CONTENT_LAYOUT_H = UNIT * 7;

        /// <summary>
        /// It defines a gap of no content items.
        /// </summary>
        public static readonly int NO_CONTENT_ITEM_GAP = UNIT * 45;

        /// <summary>
        /// It defines a minimum gap of no content items when flip.
        /// </summary>
        public static readonly int NO_CONTENT_ITEM_GAP_MIN_FLIP = UNIT * 15;
        /// <summary>
        /// It defines a header area height.
        /// </summary>
        public static readonly int SETTING_HEADER_H = UNIT * 25;

        /// <summary>
        /// It defines a padding top of memory layout in header area.
        /// </summary>
        public static readonly int SETTING_HEADER_MEMORY_LAYOUT_PADDING_TOP = UNIT * 2;

        /// <summary>
        /// It defines a right space of memory layout in header area.
        /// </summary>
        public static readonly int SETTING_MEMORY_RIGHT_SPACE = UNIT * 6;

        /// <summary>
        /// This Value can be same as Meter bar width.
        /// </summary>
        public static readonly int SETTING_PROGRESSBAR_H = UNIT * 11;

        /// <summary>
        /// Width value of the component area including Function Area and SwitchArea
        /// </summary>
        public static readonly int SETTING_COMPONENT_AREA_W = UNIT * 51;

        /// <summary>
        /// This Value can be same as Meter Bar's text width.
        /// This is not including Memory meter
        /// </summary>
        public static readonly int SETTING_PROGRESSBAR_TEXT_W = UNIT * 25;

        /// <summary>
        /// Can be same as Function Area's button width
        /// </summary>
        public static readonly int SETTING_BUTTON_LAYOUT_W = UNIT * 10;

        /// <summary>
        /// Can be same as Function Area's Text Tile width
        /// </summary>
        public static readonly int SETTING_UPDATEALL_TT_W = UNIT * 49;

        /// <summary>
        /// Can be same as Function Area's Text Tile width
        /// </summary>
        public static readonly int SETTING_COPYRIGHT_TT_W = UNIT * 49;

        /// <summary>
        /// The width of option item(Text tile in function Area, Switch item width)
        /// </summary>
        public static readonly int SETTING_TEXTTILE_WIDTH = UNIT * 49;

        /// <summary>
        /// The gap size between items in the function area.
        /// </summary>
        public static readonly int SETTING_FUNCTION_AREA_ITEM_GAP = UNIT * 1;

        /// <summary>
        /// The sum of the option item widths plus the gaps between them.
        /// </summary>
        public static readonly int SETTING_FUNCTION_AREA_W = SETTING_UPDATEALL_TT_W + SETTING_TEXTTILE_WIDTH
                                                            + SETTING_COPYRIGHT_TT_W + (SETTING_FUNCTION_AREA_ITEM_GAP * 2);

        /// <summary>
        /// Can be same as heigth value of Swithc layout
        /// </summary>
        public static readonly int SETTING_SWITCHAREA_H = UNIT * 10;

        /// <summary>
        /// Can be same as Switch Button width
        /// </summary>
        public static readonly int SETTING_SWITCHER_W = UNIT * 5;

        /// <summary>
        /// Width of Switch background
        /// </summary>
        public static readonly int SETTING_SWITCHER_WIDTH = UNIT * 8;

        /// <summary>
        /// Item gap between Switch Background and Switch button
        /// </summary>
        public static readonly int SETTING_SWITCH_LAYOUT_ITEM_GAP = UNIT * 2;

        /// <summary>
        /// It detects a top padding of setting list.
        /// </summary>
        public static readonly int SETTING_LIST_TOP_PADDING = UNIT * 16;

        /// <summary>
        /// It detects a item height of setting list.
        /// </summary>
        public static readonly int SETTING_LIST_ITEM_H = UNIT * 38;

        /// <summary>
        /// It detects a item width of setting list.
        /// </summary>
        public static readonly int SETTING_LIST_ITEM_W = UNIT * 38;

        /// <summary>
        /// It detects a item gap of setting list.
        /// </summary>
        public static readonly int SETTING_LIST_ITEM_GAP = UNIT * 2;

        /// <summary>
        /// It detects a list height of setting list.
        /// </summary>
        public static readonly int SETTING_LIST_H = SETTING_LIST_TOP_PADDING
                                             + SETTING_LIST_ITEM_H + (UNIT * 5);

        /// <summary>
        /// It detects a option padding left of setting list.
        /// The margin of each button type to be set.
        /// </summary>
        public static readonly int SETTING_OPTION_BG_PADDING_LEFT = 5 * UNIT;

        /// <summary>
        /// It detects a option padding top of setting list.
        /// </summary>
        public static readonly int SETTING_OPTION_BG_PADDING_TOP = UNIT * 1;

        /// <summary>
        /// Height of item(ex.button) to be drawn in vertically Sorted List
        /// </summary>
        public static readonly int SETTING_OPTION_LIST_ITEM_H = (UNIT * 10);

        /// <summary>
        /// Offset (gap) between items of vertically Sorted list
        /// </summary>
        public static readonly int SETTING_OPTION_LIST_OFFSET_HEIGHT = (UNIT * 10);

        /// <summary>
        /// The minimized size of the popup option of the button option
        /// </summary>
        public static readonly int SETTING_OPTION_LIST_H = (UNIT * 40);

        /// <summary>
        /// The width of the option
        /// </summary>
        public static readonly int SETTING_OPTION_LIST_W = (UNIT * 45);

        /// <summary>
        /// The height of button option
        /// </summary>
        public static readonly int SETTING_OPTION_LIST_H_FULLY = (UNIT * 70);

        /// <summary>
        /// The default position of the button option
        /// </summary>
        public static readonly int SETTING_OPTION_LIST_POSTITON_OFFSET = (UNIT * 4);

        /// <summary>
        /// It defines the text tile height of copyright area.
        /// If this value is below 10, Copyright text contents would not be appear properly
        /// </summary>
        public static readonly int SETTING_COPYRIGHT_TT_H = UNIT * 10;

        /// <summary>
        /// width of focus item
        /// </summary>
        public static readonly int SETTING_MOVEPROMOTION_W = SETTING_LIST_ITEM_W;

        /// <summary>
        /// height of focus item
        /// </summary>
        public static readonly int SETTING_MOVEPROMOTION_H = UNIT * 40;

        /// <summary>
        /// value between focus item's top and screen's top
        /// </summary>
        public static readonly int SETTING_MOVEPROMOTION_TOP_GAP = UNIT * 3;

        /// <summary>
        /// font size of setting option item texts
        /// </summary>
        public static readonly int SETTING_MOVEPROMOTION_POINTSIZE = UNIT * 20;

        /// <summary>
        /// right position of first item at screen
        /// </summary>
        public static readonly int SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_LTR = 14 * UNIT;
        /// <summary>
        /// lelf position of first item at screen
        /// </summary>
        public static readonly int SETTING_LIST_FIRSTITEM_SCREEN_POS_LANDSCAPE_RTL = 188 * UNIT;

        /// <summary>
        /// lelf position of first item at screen
        /// </summary>
        public static readonly int SETTING_LIST_FIRSTITEM_SCREEN_POS_PORTRIAIT_RTL = 83 * UNIT;
        #endregion

        #region List Option
        /// <summary>
        /// The padding left of the option
        /// </summary>
        public static readonly int LIST_OPTION_PADDING_LEFT = UNIT * 4;

        /// <summary>
        /// The padding right of the option
        /// </summary>
        public static readonly int LIST_OPTION_PADDING_RIGHT = UNIT * 1;

        /// <summary>
        /// The padding top of the option
        /// </summary>
        public static readonly int LIST_OPTION_PADDING_TOP = UNIT * 2;

        /// <summary>
        /// The padding bottom of the option
        /// </summary>
        public static readonly int LIST_OPTION_PADDING_BOTTOM = UNIT * 2;

        #endregion

        #region Long Press popup
        /// <summary>
        /// It defines a width of long press popup.
        /// </summary>
        public static readonly int LONG_PRESS_POPUP_WIDTH = UNIT * 55;

        /// <summary>
        /// It defines a height of long press popup.
        /// </summary>
        public static readonly int LONG_PRESS_POPUP_HEIGHT = UNIT * 46;

        /// <summary>
        /// It defines a heihgt of long press popup item.
        /// </summary>
        public static readonly int LONG_PRESS_POPUP_ITEM_HEIGHT = UNIT * 10;

        /// <summary>
        /// It defines a offset of long press popup item.
        /// </summary>
        public static readonly int LONG_PRESS_POPUP_ITEM_OFFSET = UNIT * 6;

        /// <summary>
        /// It defines a height of long press popup item when there are one item.
        /// </summary>
        public static readonly int LONG_PRESS_POPUP_ONE_ITEM_H = UNIT * 11;

        #endregion

        #region Popup
        /// <summary>
        /// It defines a common shadow color of the popup.
        /// </summary>
        public static readonly Color POPUP_SHADOW_COLOR = new Color(0.0f, 0.0f, 0.0f, 0.04f);
        /// <summary>
        /// Padding left of the message text in popup
        /// </summary>
        public static readonly int POPUP_MSGTEXT_LEFT_PADDING = UNIT * 9;
        /// <summary>
        /// Basic Bottom button type popup's Width
        /// </summary>
        public static readonly int POPUP_BASIC_BOTTOM_W = UNIT * 121;
        /// <summary>
        /// Min Height of basic popup with bottom button
        /// </summary>
        public static readonly int POPUP_BASIC_BOTTOM_H = UNIT * 101;
        /// <summary>
        /// Min Height for all the popups of common height
        /// </summary>
        public static readonly int POPUP_BASIC_BOTTOM_COMMON_H = UNIT * 55;
        /// <summary>
        /// Basic Right button type popup's Width
        /// </summary>
        public static readonly int POPUP_BASIC_RIGHT_W = UNIT * 121;
        /// <summary>
        /// Min Height of basic right button type popup
        /// </summary>
        public static readonly int POPUP_BASIC_RIGHT_H = UNIT * 94;
        /// <summary>
        /// Large Bottom button type popup's Width
        /// </summary>
        public static readonly int POPUP_LARGE_BOTTOM_W = UNIT * 161;
        /// <summary>
        /// Min Height of large popup with bottom button
        /// </summary>
        public static readonly int POPUP_LARGE_BOTTOM_H = UNIT * 99;
        /// <summary>
        /// Large Right button type popup's Width
        /// </summary>
        public static readonly int POPUP_LARGE_RIGHT_W = UNIT * 161;
        /// <summary>
        /// Large Right button type popup's Height
        /// </summary>
        public static readonly int POPUP_LARGE_RIGHT_H = UNIT * 97;
        /// <summary>
        /// Toast popup minimun width
        /// </summary>
        public static readonly int POPUP_TOAST_MIN_W = UNIT * 39;
        /// <summary>
        /// Toast popup maximun width
        /// </summary>
        public static readonly int POPUP_TOAST_MAX_W = UNIT * 110;
        /// <summary>
        /// Toast popup single line height
        /// </summary>
        public static readonly int POPUP_TOAST_SINGLELINE_H = UNIT * 10;

        /// <summary>
        /// Toast popup multi line height
        /// </summary>
        public static readonly int POPUP_TOAST_MULTILINE_H = UNIT * 18;

        /// <summary>
        /// Toast popup width
        /// </summary>
        public static readonly int POPUP_TOAST_W = UNIT * 112;

        /// <summary>
        /// defines the height of the detail's more popup
        /// </summary>
        public static readonly int DETAIL_MORE_POPUP_H = POPUP_BASIC_BOTTOM_H;

        /// <summary>
        /// defines the width of the detail's more popup
        /// </summary>
        public static readonly int DETAIL_MORE_POPUP_W = POPUP_BASIC_BOTTOM_W;

        /// <summary>
        /// defines the text area padding of the detail's more popup
        /// </summary>
        public static readonly int DETAIL_MORE_POPUP_TEXTAREA_PADDING = UNIT * 2;

        /// <summary>
        /// defines the height of the Copyright popup
        /// </summary>
        public static readonly int COPYRIGHT_POPUP_H = POPUP_LARGE_BOTTOM_H;

        /// <summary>
        /// defines the width of the Copyright popup
        /// </summary>
        public static readonly int COPYRIGHT_POPUP_W = POPUP_LARGE_BOTTOM_W;

        /// <summary>
        /// defines the height of the auto update popup
        /// </summary>
        public static readonly int AUTO_UPDATE_POPUP_H = POPUP_BASIC_BOTTOM_H;

        /// <summary>
        /// defines the width of the auto update popup
        /// </summary>
        public static readonly int AUTO_UPDATE_POPUP_W = POPUP_BASIC_BOTTOM_W;

        /// <summary>
        /// Defines Auto Update Popup's Custom layout width
        /// </summary>
        public static readonly int AUTO_UPDATE_POPUP_CONTENT_W = AUTO_UPDATE_POPUP_W - (POPUP_MSGTEXT_LEFT_PADDING * 2);

        /// <summary>
        /// It defines a height of list item in auto update popup.
        /// </summary>
        public static readonly int AUTO_UPDATE_POPUP_LIST_ITEM_H = UNIT * 10;

        /// <summary>
        /// defines the height of the usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_H = POPUP_LARGE_RIGHT_H;

        /// <summary>
        /// defines the width of the usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_W = POPUP_LARGE_RIGHT_W;

        /// <summary>
        /// defines the padding of custom layout in the usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_CUSTOM_LAYOUT_PADDING = UNIT * 4;

        /// <summary>
        /// defines the itemgap of custom layout in the usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_CUSTOM_LAYOUT_ITEM_GAP = UNIT * 3;

        /// <summary>
        /// defines the width of the contant view in usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_CONTENT_W = UNIT * 55;

        /// <summary>
        /// defines the height of the appInfoView in usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_APPINFO_H = UNIT * 10;

        /// <summary>
        /// defines the padding Top of the appInfoView in usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_APPINFO_LAYOUT_PADDING_TOP = UNIT * 3;

        /// <summary>
        /// defines the padding bottom of the appInfoView in usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_APPINFO_LAYOUT_PADDING_BOTTOM = UNIT * 3;

        /// <summary>
        /// defines the padding left of the appInfoView in usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_APPINFO_LAYOUT_PADDING_LEFT = UNIT * 3;

        /// <summary>
        /// defines the itemgap of the appInfoView in usb install popup
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_APPINFO_LAYOUT_ITEM_GAP = UNIT * 2;

        /// <summary>
        /// defines the width of the AppInfoView Title component
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_APPINFO_TITILE_W = UNIT * 52;

        /// <summary>
        /// It defines a height of list component.
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_LIST_ITEM_H = UNIT * 10;

        /// <summary>
        /// It defines a top padding of list component.
        /// </summary>
        public static readonly int USB_INSTALL_POPUP_LIST_PADDING_TOP = UNIT * 1;

        /// <summary>
        /// It defines a width of delete application popup.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_W = POPUP_LARGE_RIGHT_W;

        /// <summary>
        /// It defines a height of delete application popup.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_H = POPUP_LARGE_RIGHT_H;
        /// <summary>
        /// It defines a height of custom layout in delete application popup.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_CUSTOM_H = UNIT * 73;

        /// <summary>
        /// It defines a padding of custom layout in delete application popup.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_CUSTOM_LAYOUT_PADDING = UNIT * 4;

        /// <summary>
        /// It defines a padding of custom layout offset delete application popup.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_OFFSET = UNIT * 13;

        /// <summary>
        /// It defines a height of memory layout in app info layout.
        /// padding top (4) + text height (5) + bar (5) + padding bottom (2)
        /// </summary>
        public static readonly int DELETE_APP_POPUP_MEMORY_LAYOUT_H = UNIT * 16;

        /// <summary>
        /// It defines a padding top of memory layout in app info layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_MEMORY_LAYOUT_PADDING_TOP = UNIT * 4;

        /// <summary>
        /// It defines a padding bottom of memory layout in app info layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_MEMORY_LAYOUT_PADDING_BOTTOM = UNIT * 2;

        /// <summary>
        /// It defines a item gap of menory layout in memory layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_MEMORY_LAYOUT_ITEM_GAP = UNIT * 2;

        /// <summary>
        /// It defines a padding top of avilable app area layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_AVAILABLE_LAYOUT_PADDING_TOP = UNIT * 1;

        /// <summary>
        /// It defines a height of text layout in avilable app layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_AVAILABLE_LAYOUT_LAYOUT_TEXT_H = UNIT * 4;

        /// <summary>
        /// It defines a width of drop down button in select application area layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_DROPDOWN_BTN_W = UNIT * 40;

        /// <summary>
        /// It defines a height of drop down button in select application area layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_DROPDOWN_BTN_H = UNIT * 9;

        /// <summary>
        /// It defines a width of list item in drop down button.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_DROPDOWN_LIST_ITEM_W = DELETE_APP_POPUP_DROPDOWN_BTN_W - (UNIT * 6);

        /// <summary>
        /// It defines a height offset of list item in drop down button.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_DROPDOWN_LIST_ITEM_H_OFFSET = UNIT * 6;

        /// <summary>
        /// It defines a item gap of select area info layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_ITEM_GAP = UNIT * 2;

        /// <summary>
        /// It defines a padding top of select area info layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_TOP = UNIT * 2;

        /// <summary>
        /// It defines a padding botoom of select area info layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_BOTTOM = UNIT * 3;

        /// <summary>
        /// It defines a padding left of select area info layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_SELECTAPPINFO_LAYOUT_PADDING_LEFT = UNIT * 3;

        /// <summary>
        /// It defines a width of selected info text layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_SELECTAPPINFO_SELECTED_TEXT_W = UNIT * 52;

        /// <summary>
        /// It defines a height of selected info text layout.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_SELECTAPPINFO_H = UNIT * 11;

        /// <summary>
        /// It defines a width of dimmed list item in uninstallable list item.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_LIST_ITEM_DIM_W = UNIT * 102;

        /// <summary>
        /// It defines a height of list component.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_LIST_ITEM_H = UNIT * 10;

        /// <summary>
        /// It defines a top padding of list component.
        /// </summary>
        public static readonly int DELETE_APP_POPUP_LIST_PADDING_TOP = UNIT * 1;

        /// <summary>
        /// It defines a width of developer option popup.
        /// </summary>
        public static readonly int DEVELOPER_POPUP_W = UNIT * 120;

        /// <summary>
        /// It defines a height of developer option popup.
        /// </summary>
        public static readonly int DEVELOPER_POPUP_H = UNIT * 67;

        /// <summary>
        /// It defines a height of one line in developer option popup.
        /// </summary>
        public static readonly int DEVELOPER_PER_LINE_H = UNIT * 10;

        /// <summary>
        /// It defines a width of text area in developer option popup.
        /// </summary>
        public static readonly int DEVELOPER_STATUS_W = UNIT * 45;

        /// <summary>
        /// It defines a width of Param type Top Button in developer option popup.
        /// </summary>
        public static readonly int DEVELOPER_TopBtn_W = UNIT * 20;

        /// <summary>
        /// It defines a width of Param type input box gap in developer option popup.
        /// </summary>
        public static readonly int DEVELOPER_Input_Box_GAP = UNIT * 2;


        /// <summary>
        /// It defines a width of Param type input box in developer option popup.
        /// </summary>
        public static readonly int DEVELOPER_Input_Box_W = UNIT * 20;

        /// <summary>
        /// It defines a width of Deeplink 3rd & Prelaunch popup.
        /// </summary>
        public static readonly int DEEPLINK_3RD_POPUP_W = UNIT * 1500;

        /// <summary>
        /// It defines a height of Deeplink 3rd & Prelaunch popup.
        /// </summary>
        public static readonly int DEEPLINK_3RD_POPUP_H = UNIT * 740;
        /// <summary>
        /// Defines the pin popup width.
        /// </summary>
        public static readonly int PIN_POPUP_W = POPUP_BASIC_BOTTOM_W;
        /// <summary>
        /// Defines the pin popup height.
        /// Minimum value of region should be 61 even though all items are only 50.
        /// In that case, popup height is 101.
        /// </summary>
        public static readonly int PIN_POPUP_H = UNIT * 61;
        /// <summary>
        /// Defines the pin popup height offset.
        /// </summary>
        public static readonly int PIN_POPUP_H_OFFSET = UNIT * 49;
        /// <summary>
        /// It defines a height of PIN 1 line.
        /// </summary>
        public static readonly int PIN_POPUP_PIN1LINE_H = UNIT * 11;

        /// <summary>
        /// It defines a width of PIN custom layout.
        /// 9(margin) + 36(text:1line) + 6(padding) + 9(padding) + 36(text:1line) + 9(margin) >> popup: 121. Decided minimum value of this to 109.
        /// </summary>
        public static readonly int PIN_POPUP_CUSTOM_W = UNIT * 109;

        /// <summary>
        /// It defines a height of PIN custom layout.
        /// Maximum height of region would be 50 in case of typing PIN with keyboard.
        /// </summary>
        public static readonly int PIN_POPUP_CUSTOM_H = UNIT * 50;

        /// <summary>
        /// Static readonly initializers run in textual order. POPUP_BASIC_BOTTOM_W must stay
        /// declared above this line; if it were moved below, this field would read 0. The width is
        /// 121, the same as the basic bottom popup, MSGBOX_W and PIN_POPUP_W.
        /// </summary>
        public static readonly int ACTIVATION_POPUP_W = POPUP_BASIC_BOTTOM_W;
        /// <summary>
        /// Takes the common minimum height of 55 rather than POPUP_BASIC_BOTTOM_H (101), so this
        /// popup starts shorter than the other basic bottom popups.
        /// </summary>
        public static readonly int ACTIVATION_POPUP_H = POPUP_BASIC_BOTTOM_COMMON_H;

        /// <summary>
        /// UNIT is the constant 1, so this width is 102. Subtracting POPUP_MSGTEXT_LEFT_PADDING on
        /// both sides of the 121-wide popup gives 121 - 2 * 9 = 103, the same way
        /// AUTO_UPDATE_POPUP_CONTENT_W is derived. This field is one unit narrower than that.
        /// </summary>
        public static readonly int ACTIVATION_POPUP_INPUTFIELD_W = UNIT * 102;
        /// <summary>
        /// 9 units high, the same value as BUTTON_COMMON_HEIGHT, DETAIL_BUTTON_VIEW_HEIGHT and
        /// DELETE_APP_POPUP_DROPDOWN_BTN_H.
        /// </summary>
        public static readonly int ACTIVATION_POPUP_INPUTFIELD_H = UNIT * 9;

        /// <summary>
        /// Copied from POPUP_BASIC_BOTTOM_W (121) when the class is initialized, so it depends on
        /// that field being declared above it.
        /// </summary>
        public static readonly int MSGBOX_W = POPUP_BASIC_BOTTOM_W;
        /// <summary>
        /// 36 units. Like the other sizes in this class, it is a multiple of UNIT.
        /// </summary>
        public static readonly int MSGBOX_H_OFFSET = UNIT * 36;
        /// <summary>
        /// 18 units, the same value as POPUP_TOAST_MULTILINE_H.
        /// </summary>
        public static readonly int MSGBOX_TEXT_MINI_H = UNIT * 18;
        #endregion
    }
}
