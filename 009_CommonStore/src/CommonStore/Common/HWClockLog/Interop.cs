/*
 * Declares the native prctl entry for the Store, resolved through the named GLib library, with the
 * string marshaled as ANSI.
 */
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.CommonStore
{
    internal static partial class Interop
    {
        internal static class HWClockLog
        {
            [DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
            public static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)] string input, int size);
        }
    }
}
