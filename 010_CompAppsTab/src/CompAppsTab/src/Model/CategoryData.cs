/*
 * Describes an Apps tab category layer. CategoryData carries its type, title, colors, icons and
 * priority, plus an Extension of layout settings and a DetailData of row details. The constructors
 * give most fields defaults so that a new category is ready to use, and callers such as
 * ATContentRowViewModel.SetCategoryData overwrite only the settings they need. The ClassID set
 * here is one of the two parts ATPreviewManager combines into the component id.
 */
using Tizen.TV.Service.AppsTab;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class CategoryData : ATBaseModel
    {
        /// <summary>
        /// Layout settings for the layer. Not every property gets a default:
        /// portrait_content_height, portrait_scroll_offset and expected_width start at 0, and
        /// layer_style starts at null, unless a caller sets them.
        /// </summary>
        public class Extension
        {
            public string title_type { get; set; }
            public int title_height { get; set; }
            public int layer_height { get; set; }
            public int portrait_layer_height { get; set; }
            public int content_height { get; set; }
            public int portrait_content_height { get; set; }
            public bool group_divider { get; set; }
            public int group_gap { get; set; }
            public string layer_focus_type { get; set; }
            public string layer_type { get; set; }
            public string layer_style { get; set; }
            public string description_type { get; set; }
            public string scroll_type { get; set; }
            public int scroll_offset { get; set; }
            public int portrait_scroll_offset { get; set; }
            public int list_top_padding { get; set; }
            public int item_gap { get; set; }
            public float focused_scale { get; set; }
            public string layer_colorchip { get; set; }
            public string title_color_chip { get; set; }
            public int title_font_size { get; set; }
            public float selected_scale { get; set; }
            public int expected_width { get; set; }
            public int title_gap { get; set; }  // Gap which is between box of category title and box of category list.

            public Extension()
            {
                group_divider = true;
                // Only group_gap takes its value from a shared constant; the other defaults are
                // literals written here.
                group_gap = AppsCommonDefine.APPS_RECOMMENDED_LIST_GROUP_GAP;
                layer_height = 55;

                layer_colorchip = "CC_BG200";

                content_height = 14;

                title_height = 5;
                title_color_chip = "CC_Basic180";
                title_font_size = 22;
                title_type = "group";
                layer_focus_type = "lastposition";
                description_type = "off";
                layer_type = "applist";
                focused_scale = 1.1f;
                selected_scale = 1.1f;
                scroll_type = "offset";
                scroll_offset = 57;
                list_top_padding = 4;
                item_gap = 3;
                portrait_layer_height = 45;
                title_gap = 1;
             }
        }

        public class DetailData
        {
            public string row_id { get; set; }
            public string row_title { get; set; }
            public string row_position { get; set; }
            public string row_identifier { get; set; }
            /// <summary>
            /// is_collection_row is a string flag that defaults to "n", not a bool.
            /// </summary>
            public string is_collection_row { get; set; }

            public DetailData()
            {
                row_id = "";
                row_title = "";
                row_position = "";
                row_identifier = "";
                is_collection_row = "n";
            }
        }

        public string type { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public string bg_color { get; set; }
        public string focused_bg_icon { get; set; }
        public string unfocused_bg_icon { get; set; }
        public int priority { get; set; }
        public Extension extension { get; set; }
        public DetailData content_detail { get; set; }

        /// <summary>
        /// Builds a category with defaults but leaves InstanceID to the caller.
        /// ATContentRowViewModel sets it to "CategoryID_Content_" followed by the category id.
        /// </summary>
        public CategoryData()
        {
            ClassID = "d/apps.tab.content";
            type = "CategoryLayer";
            title = "";
            subtitle = "";
            bg_color = "";
            focused_bg_icon = "";
            unfocused_bg_icon = "";
            content_detail = new DetailData();
            priority = 0;
            extension = new Extension();
        }
    }
}
