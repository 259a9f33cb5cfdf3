namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// OSD view class LaunchPlugin
    /// </summary>
    internal class LaunchPluginOSDDefines
    {
        /// <summary>
        /// width of multi screen
        /// </summary>
        public static int Multi_SCREEN_W;

        /// <summary>
        /// height of multi screen
        /// </summary>
        public static int Multi_SCREEN_H;

        /// <summary>
        /// POPUP_COMMON_W
        /// </summary>
        public static readonly int COMMON_POPUP_W = 105;

        /// <summary>
        /// POPUP_COMMON_H_OFFSET
        /// </summary>
        public static readonly int COMMON_POPUP_H_OFFSET = 29;

        /// <summary>
        /// POPUP_BASIC_BOTTOM_COMMON_H
        /// </summary>
        public static readonly int POPUP_BASIC_BOTTOM_COMMON_H = 55;

        /// <summary>
        /// PIN_POPUP_W
        /// </summary>
        public static readonly int PIN_POPUP_W = 121;

        /// <summary>
        /// PIN_POPUP_H
        /// </summary>
        public static readonly int PIN_POPUP_H = 54;

        /// <summary>
        /// POPUP_MSGTEXT_LEFT_PADDING
        /// </summary>
        public static readonly int POPUP_MSGTEXT_LEFT_PADDING = 9;

        /// <summary>
        /// POPUP_UPDATE_POPUP_TEXTTILE_H
        /// </summary>
        public static readonly int POPUP_UPDATE_POPUP_TEXTTILE_H = 15;

        /// <summary>
        ///POPUP_TOAST_SINGLELINE_H
        /// </summary>
        public static readonly int POPUP_TOAST_SINGLELINE_H = 10;

        /// <summary>
        /// POPUP_TOAST_W
        /// </summary>
        public static readonly int POPUP_TOAST_W = 110;

        /// <summary>
        /// VIEW_POPUP_MESSAGEBOX
        /// </summary>
        public const string VIEW_POPUP_MESSAGEBOX = "MessageBoxPopup";

    }
}
