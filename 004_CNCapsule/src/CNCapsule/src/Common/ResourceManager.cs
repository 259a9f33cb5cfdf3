/*
 * Absolute paths of shared image resources, all under res/images/ in the app's install path, with
 * the weather images in a weather/ subfolder.
 */
namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>Image paths, under the app's res/images/ folder.</summary>
    class ResourceManager
    {
        /// <summary>
        /// DomainIcons and QAIcons read this too, so FunctionProvider.Instance must be able to
        /// answer before any of these classes is first touched. No separator is added, so the
        /// install path must end with one for the resulting paths to be valid.
        /// </summary>
        public static readonly string RESOURCE_PATH = FunctionProvider.Instance.GetAppInstallPath() + "res/images/";

        public static readonly string UTTERANCE_BG_N = RESOURCE_PATH + "utterance_bg_n.png";
        public static readonly string SHADOW_UP = RESOURCE_PATH + "shadow_up.png";
        public static readonly string SHADOW_DOWN = RESOURCE_PATH + "shadow_down.png";
        public static readonly string ICON_ARROW_FULLQUE = RESOURCE_PATH + "icon_arrow_fullque.png";
        public static readonly string SEARCH_NUMBER_TAG = RESOURCE_PATH + "search_number_tag.png";
        public static readonly string TEMP_LINE_DOT = RESOURCE_PATH + "weather/temp_line_dot.png";
        public static readonly string DIVIDER_VERTICAL = RESOURCE_PATH + "divider_vertical.png";
        public static readonly string RESTAURANT_DEFAULT_THUMBNAIL = RESOURCE_PATH + "restaurant_default_thumbnail.png";
        public static readonly string WEATHER_LIFE_INDEX_BG = RESOURCE_PATH + "weather/weather_life_index_bg.png";

        /// <summary>
        /// The six indicator images differ only by colour name; this class does not define which
        /// value maps to which colour.
        /// </summary>
        public static readonly string WEATHER_INDICATOR_BLUE = RESOURCE_PATH + "weather/indicator_blue.png";
        public static readonly string WEATHER_INDICATOR_GREEN = RESOURCE_PATH + "weather/indicator_green.png";
        public static readonly string WEATHER_INDICATOR_YELLOW = RESOURCE_PATH + "weather/indicator_yellow.png";
        public static readonly string WEATHER_INDICATOR_ORANGE = RESOURCE_PATH + "weather/indicator_orange.png";
        public static readonly string WEATHER_INDICATOR_RED = RESOURCE_PATH + "weather/indicator_red.png";
        public static readonly string WEATHER_INDICATOR_BROWN = RESOURCE_PATH + "weather/indicator_brown.png";
    }
}
