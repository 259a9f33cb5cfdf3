/*
 * Holds shared constants for the widget popups. These are the keys and values used in command
 * parameter dictionaries, the unit sizes for tutorial tiles and the PIN popup, and the style names
 * passed to popup constructors. The BR PIN popup uses the basic-bottom style, the PIN_POPUP sizes
 * and the pin-line sizes.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.Service.AppsCommon.AppsCommonLogger;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabWidgetDefine
    {
        public enum ListHType
        {
            /// <summary>
            /// Set to -1 so that the first real type, WIDGET_LIST_TYPE_TUTORIAL, gets 0.
            /// </summary>
            WIDGET_LISTH_TYPE_NONE = -1,
            WIDGET_LIST_TYPE_TUTORIAL,
        }

        public const string KEY_CALLBACK_ID = "callbackId";
        public const string KEY_BUTTON_CLICKED = "button_clicked";
        public const string KEY_TYPE = "type";
        public const string KEY_COMMAND = "command";
        public const string KEY_SELECTED_RATING_INDEX = "selected_rating_index";
        public const string KEY_KEEP_CB = "KeepCB";

        public const string VALUE_UPDATE_TILE_RATING_LOCK = "UpdateTileRatingLock";
        public const string VALUE_SET_RATING_BY_INDEX = "SetRatingByIndex";

        public const int OSD_TUTORIAL_TILE_WIDTH = 33;
        public const int OSD_TUTORIAL_TILE_HEIGHT = 45;
        /// <summary>
        /// The BR PIN popup assigns these to its UnitSizeWidth and UnitSizeHeight.
        /// </summary>
        public static readonly int PIN_POPUP_W = 89;
        public static readonly int PIN_POPUP_H = 45;

        /// <summary>
        /// Unit size given to the Pin1Line inside the BR PIN popup.
        /// </summary>
        public static readonly int PIN_POPUP_PIN1LINE_W = 64;
        public static readonly int PIN_POPUP_PIN1LINE_H = 18;

        public const string POPUP_TYPE_BASIC_BOTTOM_01 = "P_PopupBasicBottom_01";
        public const string POPUP_TYPE_SMALL_BOTTOM = "P_PopupSmallBottom_01";
    }
}
