/*
 * Exposes one shared Instance with a set of annotation colors and per-channel annotation calls;
 * every call has an empty body, so calling them changes no state.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class Streamline
    {
        /// <summary>
        /// Backed by uint so each color holds its full 32-bit constant as given.
        /// </summary>
        public enum AnnotateColor : uint
        {
            Red = 0x0000FF1B,
            Blue = 0xFFB5001B,
            Green = 0x00FF001B,
            Purple = 0xFF00FF1B,
            Yellow = 0x00FFFF1B,
            Cyan = 0xFFFF001B,
            White = 0xFFFFFF1B,
            LightGrey = 0xBBBBBB1B,
            DarkGrey = 0x5555551B,
            Black = 0x0000001B,
        };

        public void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string tag)
        {
        }

        public void AnnotateChannelEnd(uint channel)
        {
        }

        public void AnnotateSetup()
        {
        }

        public void AnnotateEnd()
        {
        }

        public static readonly Streamline Instance = new Streamline();
    }
}
