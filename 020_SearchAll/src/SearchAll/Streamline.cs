/*
 * Wraps the native Streamline annotation calls so that each runs only while SUPPORT_DS5 is true.
 * Any exception from a native call is logged instead of thrown, so a failed or missing library
 * never stops the app. Use goes through the shared Instance: setup in Main, then a color-then-end
 * pair for each marker in PerformanceCheck.
 */
using System;

namespace Tizen.TV.Service.SearchAll
{
    public class Streamline
    {
        /// <summary>
        /// Gates every native call; while it is false, every method here returns without calling
        /// into the library.
        /// </summary>
        private bool SUPPORT_DS5;

        public static readonly Streamline Instance = new Streamline();

        /// <summary>
        /// Values are passed through unchanged as uint to AnnotateChannelColor.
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
            Black = 0x0000001B
        }

        /// <summary>
        /// A tag is drawn on the given channel in the given color; PerformanceCheck uses channel
        /// 1017 with Blue and the marker text.
        /// </summary>
        public void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string tag)
        {
            try
            {
                // P/Invoke loads the library only on the first real call, so a missing library
                // fails here and ends up in the catch.
                if(SUPPORT_DS5)
                    Interop.SearchStreamline.AnnotateChannelColor(channel, annotateColor, tag);
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public void AnnotateChannelEnd(uint channel)
        {
            try
            {
                if(SUPPORT_DS5)
                    Interop.SearchStreamline.AnnotateChannelEnd(channel);
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public void AnnotateSetup()
        {
            try
            {
                if(SUPPORT_DS5)
                {
                    SearchLogger.Log();
                    // Called once from Main before any channel annotation.
                    Interop.SearchStreamline.AnnotateSetup();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        /// <summary>
        /// Nothing in the program shown calls this method.
        /// </summary>
        public void AnnotateEnd()
        {
            try
            {
                if(SUPPORT_DS5)
                    Interop.SearchStreamline.AnnotateEnd();
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }
    }
}
