/*
 * Writes one checkpoint message to several outputs: the internal error log, with caller file,
 * member and line filled in by the compiler; a native call and a trace value carrying the tagged
 * text; and a Streamline channel annotation that is opened and then ended.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CommonStore
{
    public class HWCLog
    {
        static readonly string TAG = "HWC-APPS#";

        public static void LogCheck(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, message, file, member, line);

            string msg = String.Format("[{0}{1}]", TAG, message);
            // Only the native call and the trace are guarded, so an exception there is logged and
            // the Streamline annotation still runs.
            try
            {
                Interop.HWClockLog.prctl(666, msg, msg.Length);
                Tracer.TraceValue(0, msg);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Catch Exception : " + e);
            }
            Streamline.Instance.AnnotateChannelColor(0x3F9, Streamline.AnnotateColor.Blue, message);
            Streamline.Instance.AnnotateChannelEnd(0x3F9);
        }
    }
}
