/*
 * Holds fixed width and height values for entry, content and input-field areas as static readonly
 * ints, plus one font family name. Each _MIN value is smaller than the value it pairs with, for
 * example 181 and 131.
 */
namespace CSServiceProvider
{
    public static class OSDDefines
    {
        public static readonly int Entry_BgLayout_W = 181;
        public static readonly int Entry_BgLayout_W_MIN = 131;
        public static readonly int Entry_BgLayout_H = 17;

        public static readonly int Entry_BgContent_W = 124;
        public static readonly int Entry_BgContent_W_MIN = 80;

        public static readonly int INPUTFIELD_W = 115;
        public static readonly int INPUTFIELD_W_MIN = 71;
        public static readonly int INPUTFIELD_H = 6;

        public static readonly int Entry_BgLPLayout_W = 33;
        public static readonly int Entry_BgLPLayout_W_MIN = 30;

        public static readonly int Entry_BgRPLayout_W = 24;
        public static readonly int Entry_BgRPLayout_W_MIN = 21;

        public static readonly int Entry_Count_W = 9;
        public static readonly int Entry_Count_H = 5;

        /// <summary>
        /// The only string member; the other members are all ints.
        /// </summary>
        public static readonly string TEXT_FONTFAMILY_ONE400 = "QuavilorOneUI_400";
    
    }

}
