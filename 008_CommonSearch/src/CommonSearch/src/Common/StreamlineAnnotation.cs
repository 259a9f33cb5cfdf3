/*
 * A shared wrapper around the native Streamline annotation calls in Interop.SearchStreamline. Each
 * method forwards its arguments only when SUPPORT_DS5 is set; otherwise it does nothing. Any
 * exception from the call is logged rather than thrown, so annotation cannot interrupt the caller.
 */
using System;
using static Tizen.TV.Service.CommonSearch.CommonDefine;

namespace Tizen.TV.Service.CommonSearch
{
    public class Streamline
    {
        /// <summary>
        /// Shared instance that callers use instead of creating their own.
        /// </summary>
        public static readonly Streamline Instance = new Streamline();

        /// <summary>
        /// The uint values go to the native call unchanged, so each member's number is what the
        /// native side receives.
        /// </summary>
        public enum AnnotateColor : uint
        {
            Red = 0x0000ff1b,
            Blue = 0xffb5001b,
            Green = 0x00ff001b,
            Purple = 0xff00ff1b,
            Yellow = 0x00ffff1b,
            Cyan = 0xffff001b,
            White = 0xffffff1b,
            LightGrey = 0xbbbbbb1b,
            DarkGrey = 0x5555551b,
            Black = 0x0000001b
        }

        public void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string tag)
        {
            try
            {
                // With the flag off, the method returns without touching the interop layer.
                if (SUPPORT_DS5)
                {
                    Interop.SearchStreamline.AnnotateChannelColor(channel, annotateColor, tag);
                }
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
                if (SUPPORT_DS5)
                {
                    Interop.SearchStreamline.AnnotateChannelEnd(channel);
                }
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
                if (SUPPORT_DS5)
                {
                    // Logs an empty message so the setup call shows in the log before the native
                    // call runs.
                    SearchLogger.Log("");
                    Interop.SearchStreamline.AnnotateSetup();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public void AnnotateEnd()
        {
            try
            {
                if (SUPPORT_DS5)
                {
                    Interop.SearchStreamline.AnnotateEnd();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }            
        }
    }
}
