/*
 * Defines a content layer section with a title, a type and flags, plus a separate
 * FixedAreaExtension holding padding, scale and divider sizes with landscape and portrait
 * defaults.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// Defaults come from property initializers, so a new instance has values without any setter
    /// being called.
    /// </summary>
    public class FixedAreaExtension
    {
        public int padding_top { get; set; } = 5;

        public int padding_left { get; set; } = 10;

        public int padding_right { get; set; } = 1;

        public float focused_Scale { get; set; } = 1f;

        public int divider_height { get; set; } = 36;

        public int portrait_padding_top { get; set; } = 5;

        public int portrait_padding_left { get; set; } = 5;

        public int portrait_padding_right { get; set; } = 1;
        public float portrait_focused_Scale { get; set; } = 1f;

        public int portrait_divider_height { get; set; } = 21;
    }

    public class SectionData : AppsCommon.ATBaseModel
    {
        public string type { get; set; }
        public string title { get; set; }
        public bool ADSection { get; set; }
        public bool default_focus { get; set; }
        public bool fixed_position { get; set; }

        public FixedAreaExtension extension { get; set; }
        

        /// <summary>
        /// The constructor leaves extension null and fixed_position false; only type, title,
        /// default_focus, ADSection and ClassID get values.
        /// </summary>
        public SectionData()
        {
            type = "ContentLayer";
            default_focus = false;
            title = "";
            ADSection = false;
            ClassID = "d/apps.tab.content.layer";
        }
    }
}
