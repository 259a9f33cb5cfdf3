/*
 * Holds shared constants: a name string, a plugin version string, and four width and height values
 * for a PIN popup layout.
 */
namespace Tizen.TV.Service.SAFTest
{
    public static class CommonDefines
    {
        public const string NAME_SAF_TEST = "SAF_TEST";
        public static readonly string SAFTestPluginVersion = "3.22.09230";

        public static readonly int PIN_POPUP_W = 121;
        public static readonly int PIN_POPUP_H = 65;
        public static readonly int PIN_POPUP_PIN1LINE_W = 109;
        public static readonly int PIN_POPUP_PIN1LINE_H = 34;
    }
}
