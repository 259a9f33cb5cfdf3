/*
 * Declares P/Invoke entry points for native functions: prctl, resolved through the named GLib
 * library, and the Streamline annotation calls in a shared library at a fixed absolute path. The
 * annotation functions use the C calling convention. They take a channel number, a colour and a
 * label, and return nothing to managed code.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Native calls of the device (copy of SearchAll's Interop): performance marks and Streamline annotations.
    /// </summary>
    internal static partial class Interop
    {
        internal static class HWClockLog
        {
            /// <summary>
            /// The string argument is marshaled as a null-terminated ANSI string. opt and size are
            /// passed to the native function as plain ints.
            /// </summary>
            [DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
            public static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)] string input, int size);
        }

        internal static class SearchStreamline
        {
            /// <summary>
            /// An absolute path, so loading this library does not depend on the library search
            /// path.
            /// </summary>
            public const string libstreamline_annotate = "/usr/lib/libstreamline_annotate.so";

            [DllImport(libstreamline_annotate, EntryPoint = "AnnotateChannelColor", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelColor(uint channel, Streamline.AnnotateColor annotateColor, string str);

            [DllImport(libstreamline_annotate, EntryPoint = "AnnotateChannelEnd", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelEnd(uint channel);

            [DllImport(libstreamline_annotate, EntryPoint = "AnnotateSetup", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateSetup();

            [DllImport(libstreamline_annotate, EntryPoint = "AnnotateEnd", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateEnd();
        }
    }
}
