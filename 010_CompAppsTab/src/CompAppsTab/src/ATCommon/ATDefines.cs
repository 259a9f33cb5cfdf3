using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class ATDBHelper
    {
        /// <summary>Tile types: the view plug-in class that draws a tile.</summary>
        public enum Type
        {
            VPATAppContentTile,
            VPATDownloadaedAppTile,
            VPATGroupContentTile,
            VPATGenreContentTile,
            VPATSettingOptionTile,
            VPATPreviewGuide
        }
    }

    public class MessageBoxDefine
    {
        /// <summary>Message box types of the Apps-tab widget (AppsTabMessageBoxPopupInfo).</summary>
        public enum MessageBoxPopupType
        {
            YELLOW_TYPE_YES_NO = AppsCommonDefine.MsgBoxType.AppUpdateMsgBox
        }
    }
}

namespace Tizen.TV.Service.AppsTab.PageManager
{
    /// <summary>State of the Apps-tab page: shown (resumed) or not.</summary>
    public static class CurrentState
    {
        public static bool IsResume { get; set; }
    }

    public enum PopupType
    {
        MESSAGEBOX = AppsCommonDefine.MsgBoxType.ConfirmMsgBox
    }
}

namespace Tizen.TV.Service.AppsTab.TileManager
{
}

namespace Tizen.TV.Service.AppsTab.Orientation
{
}

namespace Tizen.TV.Service.AppsTab.KeyEventCenter
{
}
