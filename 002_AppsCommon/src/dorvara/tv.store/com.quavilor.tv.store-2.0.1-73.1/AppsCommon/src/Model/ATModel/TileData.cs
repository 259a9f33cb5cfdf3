/*
 * Tile model for the apps tab. TileData inherits UIJson from ATBaseModel, so its public properties
 * are serialized with their property names as JSON keys, and DetailData and ExtensionData are
 * nested under content_detail and extension. Renaming a property therefore changes the produced
 * JSON. The constructors give defaults so that a fresh tile serializes without null strings, apart
 * from the members noted below. ClassID is fixed per tile and is combined with an InstanceID set
 * by the caller to form the component id.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    public class TileData : ATBaseModel
    {
        public string age { get; set; }
        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string subtitle2 { get; set; }
        public string description { get; set; }
        public string focused_icon { get; set; }
        /// <summary>
        /// Read-only mirror of focused_icon, so both icons always serialize to the same value.
        /// </summary>
        public string unfocused_icon { get { return focused_icon; } }
        public string genre { get; set; }
        public string genre_audio { get; set; }
        public string genre_video { get; set; }
        /// <summary>
        /// Height and width default to 9 and 16 in the constructor, a 16:9 shape.
        /// </summary>
        public int image_height { get; set; }
        public int image_width { get; set; }
        public string action_type { get; set; }
        public string extra_app_id { get; set; }
        public string action_play_url { get; set; }

        /// <summary>
        /// The constructor creates both nested objects, so a new tile holds null here only if a
        /// caller replaces them.
        /// </summary>
        public DetailData content_detail { get; set; }
        public ExtensionData extension { get; set; }

        public bool default_focus { get; set; }
        /// <summary>
        /// Starts at -1 rather than 0.
        /// </summary>
        public int install_progress { get; set; }
        public bool is_installed { get; set; }
        public bool is_lock { get; set; }
        public bool is_need_update { get; set; }
        public bool is_usb_installed { get; set; }
        public bool is_multi_screen2 { get; set; }
        public bool is_removable { get; set; }
        public bool is_hidden { get; set; }
        public bool is_reinstall { get; set; }
        public int app_featured { get; set; }
        /// <summary>
        /// A string that defaults to "1".
        /// </summary>
        public string app_size { get; set; }
        public bool AdminApp { get; set; }
        public int group_index { get; set; }
        public int sort_index { get; set; }
        /// <summary>
        /// Sets type to "ContentPreview" and action_type to "EXTRA_APP_LAUNCH"; every bool starts
        /// false, and group_index and sort_index start at 0.
        /// </summary>
        public TileData()
        {
            age = "";
            type = "ContentPreview";
            title = "";
            subtitle = "";
            subtitle2 = "";
            description = "";
            focused_icon = "";
            genre = "";
            genre_audio = "";
            genre_video = "";
            action_type = "EXTRA_APP_LAUNCH";
            image_width = 16;
            image_height = 9;
            extra_app_id = "";
            action_play_url = "";
            default_focus = false;
            content_detail = new DetailData();
            extension = new ExtensionData();

            // Fixed class id; ComponentID combines it with InstanceID, which this constructor
            // leaves null.
            ClassID = "d/apps.tab.content.layer.tile";
            install_progress = -1;
            is_installed = false;
            is_lock = false;
            is_need_update = false;
            is_usb_installed = false;
            is_multi_screen2 = false;
            is_removable = false;
            is_hidden = false;
            is_reinstall = false;
            app_featured = 0;
            app_size = "1";
            AdminApp = false;
            group_index = 0;
            sort_index = 0;
        }

        /// <summary>
        /// Content details serialized under content_detail; several yes/no flags here are strings
        /// rather than bools.
        /// </summary>
        public class DetailData
        {
            public string content_title { get; set; }
            public string year { get; set; }
            public string genre { get; set; }
            public string running_time { get; set; }
            public string release_date { get; set; }

            public string content_description { get; set; }
            public string ch_num { get; set; }
            public string ch_name { get; set; }
            public string airtime { get; set; }
            public string season { get; set; }
            public string episode { get; set; }
            public string parental_rating { get; set; }
            public bool on_air { get; set; }
            public string price { get; set; }

            public string number_of_seasons { get; set; }
            public string number_of_episodes { get; set; }

            /// <summary>
            /// The only member this constructor leaves null.
            /// </summary>
            public List<string> logo_icon_list { get; set; }
            public int extra_logo_count { get; set; }
            /// <summary>
            /// Starts at -1, unlike the other numbers here, which start at 0.
            /// </summary>
            public int metacritic_score { get; set; }
            public string hdr { get; set; }


            //for moretitle detail page
            public string source_id { get; set; }
            public string provider_id { get; set; }

            public string default_image { get; set; }
            public string app_id { get; set; }
            public string app_name { get; set; }
            public string app_logo_url { get; set; }
            public string content_id { get; set; }
            public string content_position { get; set; }
            public string content_type { get; set; }
            /// <summary>
            /// A string, unlike the bool is_installed on the tile itself; it starts as "".
            /// </summary>
            public string is_installed { get; set; }
            public string is_collection_tile { get; set; }
            public string program_id { get; set; }
            public string program_title { get; set; }
            public string track_id { get; set; }
            public string row_id { get; set; }
            public string row_title { get; set; }
            public string row_position { get; set; }
            public string row_identifier { get; set; }
            public string action_info { get; set; }

            public string IsTVPlus { get; set; }
            public string is_header { get; set; }
            public string row_has_live { get; set; }

            public string ratio { get; set; }
            /// <summary>
            /// The string flags use different forms: is_collection_tile starts "n", IsTVPlus and
            /// is_header start "false", and row_has_live starts "no". Code reading them must
            /// compare against the matching form.
            /// </summary>
            public DetailData()
            {
                content_title = "";
                year = "";
                release_date = "";
                genre = "";
                content_description = "";
                running_time = "";
                ch_num = "";
                ch_name = "";
                airtime = "";
                season = "";
                episode = "";
                parental_rating = "";
                on_air = false;
                price = "";

                number_of_seasons = "";
                number_of_episodes = "";

                logo_icon_list = null;
                extra_logo_count = 0;

                metacritic_score = -1;
                hdr = "";

                source_id = "";
                provider_id = "";

                default_image = "";
                app_id = "";
                app_name = "";
                app_logo_url = "";
                content_id = "";
                content_position = "";
                content_type = "";
                is_installed = "";
                is_collection_tile = "n";
                program_id = "";
                program_title = "";
                track_id = "";
                row_id = "";
                row_title = "";
                row_position = "";
                row_identifier = "";
                action_info = "";
                IsTVPlus = "false";
                is_header = "false";
                row_has_live = "no";

                ratio = "";
            }
        }

        /// <summary>
        /// Extra display settings serialized under extension; its is_lock is separate from the
        /// tile's own is_lock.
        /// </summary>
        public class ExtensionData
        {
            public bool is_lock { get; set; }
            public string display_from { get; set; }
            public string display_until { get; set; }
            public string is_progress { get; set; }
            public string action_type { get; set; }
            public int svg_width { get; set; }
            public int svg_height { get; set; }
            public int duration { get; set; }
            public int playback { get; set; }
            public string appicon { get; set; }
            public string tooltip_text { get; set; }
            public string info_icon_resource { get; set; }
            public string game_rating { get; set; }
            public string tile_image { get; set; }
            public string tooltip_msg { get; set; }
            public string btn_text { get; set; }

            /// <summary>
            /// Sets every member except btn_text, which stays null and serializes as null.
            /// </summary>
            public ExtensionData()
            {
                is_lock = false;
                display_from = "";
                display_until = "";
                is_progress = "";
                action_type = "";
                svg_width = 0;
                svg_height = 0;
                duration = 0;
                playback = 0;
                appicon = "";
                tooltip_text = "";
                info_icon_resource = "";
                game_rating = "";
                tile_image = "";
                tooltip_msg = "";
            }
        }
    }
}
